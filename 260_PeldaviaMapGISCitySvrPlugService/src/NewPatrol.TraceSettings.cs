/*
 * Thins patrol GPS traces and manages trace settings and short messages for patrol staff, as part
 * of the NewPatrol service class. Both CutTrace overloads walk consecutive point triples and use
 * GetAngleByThreePoints to measure the turn at the middle point. They drop middle points that are
 * near-straight or repeated, as long as they fall inside a time window after the last kept point.
 * Key/value settings per user are Parameter elements in Conf\TraceSettings.xml, read by
 * GetTraceSettings and merged by UpdateTraceSettings. Whole XML documents per user live in a
 * conf\TraceSettings folder, written by UpdateUserTraceSettings and read by GetUserTraceSettings,
 * which falls back to the shared default file. SendMessage inserts one PATROLSHORTMESSAGE row per
 * patroller ID.
 */
using System;
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.NewPatrol;
using System.Xml.Linq;
using System.IO;
using System.Linq;
using System.Data;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer.Base;
using NPOI.HSSF.UserModel;
using System.Data.SqlClient;
using Peldavia.MapGISCitySvr.Plug;
using DatabaseDAL;



namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 新巡查实现类
    /// </summary>
    public partial class NewPatrol : INewPatrolFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// Input is '|'-separated points, each 'time,x,y'. Traces of fewer than 10 points are
        /// returned unchanged. Otherwise the result always starts with the first point and ends
        /// with the last, each followed by '|', and the loop only decides the interior points.
        /// </summary>
        private string CutTrace(string pntStrlist, double angle, int iMinutes)
        {
            string strReturn = "";
            List<string> strlist = pntStrlist.TrimEnd('|').Split('|').ToList();
            if (strlist.Count < 10)
                return pntStrlist;
            try
            {
                strReturn = strlist[0].ToString() + "|";
                string preTime = "";
                if (strlist.Count > 0)
                    preTime = strlist[0].Split(',')[0].ToString();
                // Each pass judges the middle point i+1 of the triple (i, i+1, i+2), so the middle
                // covers indexes 1..Count-2 exactly once.
                for (int i = 0; i < strlist.Count - 2; i++)
                {
                    //轨迹去点，先进行距离筛选，再进行角度筛选
                    double[] X1Y1 = new double[2];
                    double[] X2Y2 = new double[2];
                    double[] X3Y3 = new double[2];
                    X1Y1[0] = Convert.ToDouble(strlist[i].Split(',')[1].ToString());
                    X1Y1[1] = Convert.ToDouble(strlist[i].Split(',')[2].ToString());
                    string T1 = strlist[i].Split(',')[0].ToString();
                    X2Y2[0] = Convert.ToDouble(strlist[i + 1].Split(',')[1].ToString());
                    X2Y2[1] = Convert.ToDouble(strlist[i + 1].Split(',')[2].ToString());
                    string T2 = strlist[i + 1].Split(',')[0].ToString();
                    X3Y3[0] = Convert.ToDouble(strlist[i + 2].Split(',')[1].ToString());
                    X3Y3[1] = Convert.ToDouble(strlist[i + 2].Split(',')[2].ToString());
                    string T3 = strlist[i + 2].Split(',')[0].ToString();
                    // The middle point is dropped when it is a near-straight continuation or a
                    // repeat of point i, but only while the third point's time is under iMinutes
                    // after preTime, the last kept point's time. 180 minus the middle angle in
                    // degrees is the change of direction: for (0,0),(1,0),(2,0.1) the angle is
                    // about 174.3°, the change about 5.7°, so with angle=10 the point is dropped.
                    // A repeated point gives a NaN angle, which never compares below angle, hence
                    // the separate equality test.
                    if ((180 - GetAngleByThreePoints(X1Y1[0], X1Y1[1], X2Y2[0], X2Y2[1], X3Y3[0], X3Y3[1]) * 180 / Math.PI < angle || X2Y2[0] == X1Y1[0] && X2Y2[1] == X1Y1[1]) && Convert.ToDateTime(T3) < Convert.ToDateTime(preTime).AddMinutes(iMinutes))
                    {
                        //轨迹中该点前后角度小于此时轨迹点角度大于270度，意味着该点是一个离谱的起伏点。
                        continue;
                    }
                    else
                    {
                        //此时的轨迹点是保存下来的点
                        preTime = T2;
                        // preTime now holds this kept point's time, so the next time window is
                        // measured from it; this bounds how long a run of dropped points can last.
                        strReturn = strReturn + strlist[i + 1] + "|";
                    }
                }
                strReturn = strReturn + strlist[strlist.Count - 1] + "|";
            }
            catch (Exception ex)
            {
                // A point lacking three comma fields, a non-numeric coordinate or an unparseable
                // time is rethrown as a plain Exception carrying only the original message.
                throw new Exception(ex.Message);
            }
            return strReturn;
        }
        /// <summary>
        /// 采用设定时间和角度和距离的方式进行轨迹去离群点，速度比前者快
        /// </summary>
        private List<TracePointDataRow> CutTrace(List<TracePointDataRow> pntStrlist, double angle, int iMinutes)
        {
            // Applies the same thinning rule to typed rows using x, y and reportTime. Null or
            // fewer than 10 rows return the very same list reference; longer input yields a new
            // list.
            if (pntStrlist == null || pntStrlist.Count < 10)
                return pntStrlist;
            List<TracePointDataRow> tresultlist = new List<TracePointDataRow>();
            tresultlist.Add(pntStrlist[0]);
            DateTime preTime = pntStrlist[0].reportTime;
            try
            {
                for (int i = 0; i < pntStrlist.Count - 2; i++)
                {
                    //轨迹去点，先进行距离筛选，再进行角度筛选
                    TracePointDataRow tptdr1 = pntStrlist[i];
                    TracePointDataRow tptdr2 = pntStrlist[i + 1];
                    TracePointDataRow tptdr3 = pntStrlist[i + 2];
                    if ((180 - GetAngleByThreePoints(tptdr1.x, tptdr1.y, tptdr2.x, tptdr2.y, tptdr3.x, tptdr3.y) * 180 / Math.PI < angle || tptdr2.x == tptdr1.x && tptdr2.y == tptdr1.y) && tptdr3.reportTime < preTime.AddMinutes(iMinutes))
                    {
                        //轨迹中该点前后角度小于此时轨迹点角度大于270度，意味着该点是一个离谱的起伏点。
                        continue;
                    }
                    else
                    {
                        //此时的轨迹点是保存下来的点
                        preTime = tptdr2.reportTime;
                        tresultlist.Add(pntStrlist[i + 1]);
                    }
                }
                // The final row is appended unconditionally, because the loop never judges it.
                tresultlist.Add(pntStrlist.Last());
                return tresultlist;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 以一个点为基准的三点求角
        /// </summary>
        private double GetAngleByThreePoints(double dX1, double dY1, double dX2, double dY2, double dX3, double dY3)
        {
            //C线段长度
            double iSideC = Math.Sqrt((dY3 - dY2) * (dY3 - dY2) + (dX3 - dX2) * (dX3 - dX2));
            //A线段长度
            double iSideA = Math.Sqrt((dY2 - dY1) * (dY2 - dY1) + (dX2 - dX1) * (dX2 - dX1));
            //B线段长度
            double iSideB = Math.Sqrt((dY3 - dY1) * (dY3 - dY1) + (dX3 - dX1) * (dX3 - dX1));

            // Law of cosines for the angle at the second point: A is p1–p2, C is p2–p3 and B is
            // the opposite side p1–p3. The result is in radians in [0, π], where π means p2 lies
            // straight between p1 and p3. If p1 equals p2 or p2 equals p3, a side is zero and dCos
            // and the result are NaN.
            double dCos = (iSideC * iSideC + iSideA * iSideA - iSideB * iSideB) / (2 * iSideC * iSideA);
            // Rounding can push dCos just past ±1, where Math.Acos also returns NaN.
            double dAngle = Math.Acos(dCos);
            return dAngle;
        }
        #region 参数配置管理
        /// <summary>
        /// Returns the Key→Value pairs stored for UserID in Conf\TraceSettings.xml, the file
        /// UpdateTraceSettings writes. ReadXml turns each Parameter element into a row of the first
        /// table. An unknown user gives an empty dictionary, and any failure, such as a missing
        /// file or column, gives null.
        /// </summary>
        public Dictionary<string, string> GetTraceSettings(string UserID)
        {
            Dictionary<string, string> resultDic = new Dictionary<string, string>();
            try
            {
                string strConfigPath = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_NewPatrol\\Conf\\TraceSettings.xml";
                StreamReader sr = new StreamReader(strConfigPath, Encoding.Default);
                DataSet ds = new DataSet();
                ds.ReadXml(sr);
                DataRow[] dr = null;

                // Single quotes are doubled because the value is embedded in a DataTable filter
                // expression; a null UserID is filtered as the empty string.
                dr = ds.Tables[0].Select("UserID='" + (UserID ?? "").Replace("'", "''") + "'");


                if (dr != null && dr.Length != 0)
                {
                    for (int i = 0; i < dr.Length; i++)
                    {
                        string strKey = dr[i]["Key"].ToString();
                        // If a user has the same Key more than once, the first row wins.
                        if (!resultDic.ContainsKey(strKey))
                        {
                            resultDic.Add(strKey, dr[i]["Value"].ToString());
                        }
                    }


                }
                sr.Close();
                sr.Dispose();
                return resultDic;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// 修改巡查相关配置参数
        /// </summary>
        public int UpdateTraceSettings(string Settings, string UserID)
        {
            try
            {
                // Settings is a '|'-separated list of 'key*value' pairs, e.g. 'a*1|b*2'. Returns 1
                // after saving and 0 for blank input without touching the file. Any failure
                // returns -1, including a pair with no '*' or a Parameter element lacking a UserID
                // child.
                if (!string.IsNullOrWhiteSpace(Settings))
                {
                    //1. load configuration XML file
                    string strConfigPath = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_NewPatrol\\Conf\\TraceSettings.xml";
                    string[] strArrSettings = Settings.Split('|');

                    XElement configXml = XElement.Load(strConfigPath);

                    // ie is a deferred query, so every Count() and ElementAt() re-scans configXml,
                    // and elements appended below are seen by later pairs.
                    var ie = configXml.Elements("Parameter").Where(allSettings => allSettings.Element("UserID").Value == UserID);
                    if (ie.Count() == 0)
                    {
                        // The user has no entries yet, so every pair is appended as is; a key
                        // repeated in Settings yields repeated Parameter elements here.
                        for (int i = 0; i < strArrSettings.Length; i++)
                        {
                            string[] strArrArg = strArrSettings[i].Split('*');
                            XElement xmlEle = new XElement("Parameter");
                            xmlEle.Add(new XElement("UserID", UserID));
                            xmlEle.Add(new XElement("Key", strArrArg[0]));
                            xmlEle.Add(new XElement("Value", strArrArg[1]));
                            configXml.Add(xmlEle);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < strArrSettings.Length; i++)
                        {
                            string[] strArrArg = strArrSettings[i].Split('*');
                            int iLength = 0;
                            // Linear search of the user's entries for this key, updating the first
                            // match. Because ie is re-evaluated, a key repeated in Settings
                            // updates the element added for its first occurrence.
                            for (iLength = 0; iLength < ie.Count(); iLength++)
                            {
                                XElement tempEle = ie.ElementAt(iLength);
                                if (tempEle.Element("Key").Value == strArrArg[0])
                                {
                                    tempEle.Element("Value").SetValue(strArrArg[1]);
                                    break;
                                }
                            }
                            // The scan finished without a match, so the key is new for this user.
                            if (iLength == ie.Count())
                            {
                                XElement xmlEle = new XElement("Parameter");
                                xmlEle.Add(new XElement("UserID", UserID));
                                xmlEle.Add(new XElement("Key", strArrArg[0]));
                                xmlEle.Add(new XElement("Value", strArrArg[1]));
                                configXml.Add(xmlEle);
                            }
                        }
                    }
                    // The document is written only after all pairs are applied, so a failure
                    // midway leaves the file unchanged.
                    configXml.Save(strConfigPath);

                    //4.返回成功序列号
                    return 1;
                }

                return 0;
            }
            catch (Exception ex)
            {
                return -1;
            }
        }
        /// <summary>
        /// 保存个人参数（XML格式），空白文本表示使用默认参数，用户ID传1表示默认参数
        /// </summary>
        public Status UpdateUserTraceSettings(string userID, string traceSettings)
        {
            // Stores traceSettings as a whole XML document in its own file, separate from the
            // Conf\TraceSettings.xml key/value file. Status codes: 3001 for blank input, 5001 for
            // a non-numeric userID (EX25001) or for text that does not parse or save (EX35001),
            // and 0000 on success.
            Status reStatus = new Status();
            if (string.IsNullOrWhiteSpace(traceSettings))
            {
                reStatus.StatusCode = "3001";
                reStatus.Message = "EX13001:为空的配置(save null or white space settings when updating settings)";
                return reStatus;
            }
            string strDir = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_NewPatrol\\conf\\TraceSettings";
            if (!Directory.Exists(strDir))
            {
                Directory.CreateDirectory(strDir);
            }
            strDir = strDir + "\\TraceSettings";
            // File naming shared with GetUserTraceSettings: a blank ID or a number below 1 selects
            // TraceSettings.xml, and a positive n selects TraceSettings_n.xml. For example '7' →
            // TraceSettings_7.xml, and '0' or '-3' → TraceSettings.xml. Text that Convert.ToInt32
            // rejects or that overflows Int32 is refused.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                try
                {
                    if (Convert.ToInt32(userID) < 1)
                    {
                        userID = "";
                    }
                    else
                    {
                        userID = "_" + userID;
                    }
                }
                catch (Exception ex)
                {
                    reStatus.StatusCode = "5001";
                    reStatus.Message = "EX25001:无效的用户ID(unavailible userid)";
                    return reStatus;
                }
            }
            else
            {
                userID = "";
            }
            strDir = strDir + userID + ".xml";
            try
            {
                // Parsing first means only well-formed XML reaches disk; the existing file for
                // this user is replaced.
                XElement xe = XElement.Parse(traceSettings);
                xe.Save(strDir);
            }
            catch (Exception ex)
            {
                reStatus.StatusCode = "5001";
                reStatus.Message = "EX35001:无效的配置(unavailible settings)";
                return reStatus;
            }
            reStatus.StatusCode = "0000";
            reStatus.Message = "";
            return reStatus;
        }

        /// <summary>
        /// Returns the XML text of the user's settings file in GetMe, using the same naming as
        /// UpdateUserTraceSettings.
        /// </summary>
        public StringResult GetUserTraceSettings(string userID)
        {
            StringResult sr = new StringResult();
            string strDir = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_NewPatrol\\conf\\TraceSettings";
            if (!Directory.Exists(strDir))
            {
                Directory.CreateDirectory(strDir);
            }
            strDir = strDir + "\\TraceSettings";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                try
                {
                    if (Convert.ToInt32(userID) < 1)
                    {
                        userID = "";
                    }
                    else
                    {
                        userID = "_" + userID;
                    }
                }
                catch (Exception ex)
                {
                    // A bad userID does not stop the call: the default file is read instead, and
                    // on success this 5001 is overwritten by 0000 below.
                    sr.Say.StatusCode = "5001";
                    sr.Say.Message = "EX15001:无效的用户ID(unavailible userid)";
                    userID = "";
                }
            }
            else
            {
                userID = "";
            }
            strDir = strDir + userID + ".xml";
            // A missing per-user file falls back to the default; if the default is missing too,
            // the load below fails with 2007.
            if (!File.Exists(strDir))
            {
                strDir = AppDomain.CurrentDomain.BaseDirectory + "Services\\Peldavia_MapGISCitySvr_NewPatrol\\conf\\TraceSettings\\TraceSettings.xml";
            }
            try
            {
                XElement xe = XElement.Load(strDir);
                sr.GetMe = xe.ToString();
            }
            catch (Exception ex)
            {
                sr.Say.StatusCode = "2007";
                sr.Say.Message = "EX22007:读取用户配置失败(ex got when load user config)";
                return sr;
            }
            sr.Say.StatusCode = "0000";
            sr.Say.Message = "";
            return sr;
        }
        #endregion

        #region 人员短信消息提示

        /// <summary>
        /// 向人员发送消息
        /// </summary>
        /// <param name="ConnMsg">连接信息</param>
        /// <param name="IDList">编号列表，以逗号分隔</param>
        /// <param name="MsgDetail">短信内容</param>
        /// <param name="SenderID">发送者ID</param>
        /// <returns>结果：成功：true 失败：false</returns>
        public Rnt SendMessage(string ConnMsg, string IDList, string MsgDetail, string SenderID="")
        {
            // Inserts one unread row (ISGET 0) per comma-separated patroller ID, adding SENDERID
            // only when a sender is given. Success, or the exception message, is reported through
            // Rnt rather than thrown.
            Rnt rnt = new Rnt();
            
             string sqlString = "";
            try
            {
                string safeMsgDetail = (MsgDetail ?? "").Replace("'", "''");
                string[] strIDLst = IDList.Split(',');
                for (int i = 0; i < strIDLst.Length; i++)
                {
                    // Parsing as long and re-printing rejects non-numeric IDs and normalises them,
                    // e.g. ' 007' becomes 7. An empty entry, such as one from a trailing comma,
                    // throws.
                    string patrolerId = long.Parse(strIDLst[i].Trim()).ToString();
                    if (string.IsNullOrWhiteSpace(SenderID))
                    {
                        // The GetDbSystemDate text goes unquoted into the values list, so the
                        // database evaluates it; message and sender have single quotes doubled for
                        // the SQL literals.
                        sqlString = @"insert into  PATROLSHORTMESSAGE(MSG_TIME,PATROLERID,MSG_DETAIL ,ISGET) values "
                                                    + "("
                                                    + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate()
                                                    + "," + patrolerId + ",'" + safeMsgDetail + "',"
                                                    + "0)";
                    }
                    else
                    {
                        sqlString = @"insert into  PATROLSHORTMESSAGE(MSG_TIME,PATROLERID,MSG_DETAIL ,ISGET,SENDERID) values "
                                               + "("
                                               + DatabaseHelper.PatrolDBInstance.Oper.GetDbSystemDate()
                                               + "," + patrolerId + ",'" + safeMsgDetail + "',"
                                               + "0,'" + SenderID.Replace("'", "''") + "')";
                    }
                    // Each insert runs as soon as it is built, so if a later ID fails, rows for
                    // earlier IDs are already written while IsSuccess ends false.
                    DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(sqlString);
                }
                rnt.IsSuccess = true;
            }
            catch (Exception ex)
            {
                rnt.IsSuccess = false;
                rnt.Msg = ex.Message;
            }
            return rnt;
        }
        #endregion

    }
}
