/*
 * Exposes GIS and patrol-database queries as WCF REST operations. GetUserInfo, GetCloseValveInfo,
 * GetStopUserInfo and GetMeterNo each take the same path. They resolve the service name to a
 * MapInfo and build a fresh GisSeverClient from its data source. They then send a PwCloseValveOper
 * that names the remote operation and carries one string argument, and decode the returned bytes
 * into rows, raw XML or a split list. FetchMobileReportInfos and MobileReportInfos bypass the GIS
 * server and run SQL against DatabaseHelper.PatrolDBInstance, with text values passed through
 * EscapeSql. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using IxroTia.Code.Module;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapGISCitySvr.Lawer;
using System.Data;
using DatabaseDAL;

namespace IxroTia
{
    /// <summary>
    /// Every operation is marked WebGet, including the insert in MobileReportInfos, so all
    /// arguments arrive as query-string text.
    /// </summary>
    [ServiceContract]
    public class HighFloorREST
    {
        /// <summary>
        /// 获取住房用户信息
        /// </summary>
        /// <param name="svrName">服务名称</param>
        /// <param name="meterNo">表号</param>
        /// <returns></returns>
        [WebGet, OperationContract, CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ByServicePath)]
        public List<RtnRcdInfo> GetUserInfo(string svrName, string meterNo)
        {
            //1.根据服务名，找到其中对应的配置信息
            MapInfo mapInfo = SvrTool.GetMapInfo(svrName);
            // An unknown service name is the only case these GIS methods report as a fault; later
            // failures return null.
            if (mapInfo == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient gisSeverClient = new GisSeverClient();
            // Aux1 must hold an integer; int.Parse throws FormatException outside the try block,
            // so a bad value surfaces as an unhandled exception rather than null.
            gisSeverClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwCloseValveOper pwOper = new PwCloseValveOper();
            // opName selects which remote operation the GIS server runs, and mapName passes Aux2
            // from the same data source.
            pwOper.opName = "GVP_TorveZaOper.GetUserInfo";//查询方法
            pwOper.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;//数据库名 and owner
            // The single request argument always travels in strMeterNo, whatever the operation
            // expects.
            pwOper.strMeterNo = meterNo;
            List<RtnRcdInfo> xxList = new List<RtnRcdInfo>();
            BaseResultInfo pwRet;
            // Any exception from the request is swallowed. A transport failure, a non-success flag
            // and an unparsable reply therefore all reach the caller as null.
            try
            {
                pwRet = gisSeverClient.SendRequest(pwOper);
            }
            catch
            {
                return null;
            }

            // Only ErrFlag 1 counts as success; any other value gives null.
            if (pwRet.ErrFlag != 1)
            {
                return null;
            }

            int nbyte = pwRet.rtnData.Length;
            // Default is the static Encoding.Default reached through the UTF8Encoding type, so the
            // bytes are decoded with the platform default encoding.
            string xmlInfo = UTF8Encoding.Default.GetString(pwRet.rtnData, 0, nbyte);
            DataSet ds = new DataSet();
            // The out parameter replaces the DataSet created above, so the null and table-count
            // checks apply to what GetDSFromXML produced.
            Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(xmlInfo, out ds);
            if (ds == null)
            {
                return null;
            }
            if (ds.Tables.Count < 1)
            {
                return null;
            }

            // Only the first table of the reply is read; any further tables are ignored.
            DataTable dvResult = ds.Tables[0];
            if (dvResult == null)
            {
                return null;
            }

            // Each row becomes one RtnRcdInfo with one name/value pair per column, in column
            // order. For example, two rows over columns A and B give two records of two fields
            // each. A DBNull cell becomes an empty string.
            foreach (DataRow dr in dvResult.Rows)
            {
                RtnRcdInfo tmpInfo = new RtnRcdInfo();
                foreach (DataColumn dc in dvResult.Columns)
                {
                    FiledInfo tmpFiled = new FiledInfo();
                    tmpFiled.FiledName = dc.ColumnName;
                    tmpFiled.FiledVal = dr[dc].ToString();
                    tmpInfo.FildInfoList.Add(tmpFiled);
                }
                xxList.Add(tmpInfo);
            }

            // A reply whose first table has no rows yields an empty list, not null.
            return xxList;
        }



        /// <summary>
        /// 获取关阀信息
        /// </summary>
        /// <param name="svrName">服务名称</param>
        /// <param name="meterNo">表号</param>
        /// <returns></returns>
        [WebGet, OperationContract, CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ByServicePath)]
        public string GetCloseValveInfo(string svrName, string meterNo)
        {
            //1.根据服务名，找到其中对应的配置信息
            MapInfo mapInfo = SvrTool.GetMapInfo(svrName);
            if (mapInfo == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient gisSeverClient = new GisSeverClient();
            gisSeverClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwCloseValveOper pwOper = new PwCloseValveOper();
            // Unlike the other GIS methods, the reply here is returned as the decoded XML text
            // without parsing it into rows.
            pwOper.opName = "GVP_TorveZaOper.GetCloseValve";//查询方法
            pwOper.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;//数据库名 and owner
            pwOper.strMeterNo = meterNo;
            List<RtnRcdInfo> xxList = new List<RtnRcdInfo>();
            BaseResultInfo pwRet;
            try
            {
                pwRet = gisSeverClient.SendRequest(pwOper);
            }
            catch
            {
                return null;
            }

            if (pwRet.ErrFlag != 1)
            {
                return null;
            }

            int nbyte = pwRet.rtnData.Length;
            string xmlInfo = UTF8Encoding.Default.GetString(pwRet.rtnData, 0, nbyte);

            return xmlInfo;
        }


        /// <summary>
        /// 通过关阀信息，在用户图中查询停气用户
        /// </summary>
        /// <param name="svrName">服务名称</param>
        /// <param name="closeValveInfo">输入的关阀字符串</param>
        /// <returns></returns>
        [WebGet, OperationContract, CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ByServicePath)]
        public List<RtnRcdInfo> GetStopUserInfo(string svrName, string closeValveInfo)
        {
            //1.根据服务名，找到其中对应的配置信息
            MapInfo mapInfo = SvrTool.GetMapInfo(svrName);
            if (mapInfo == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient gisSeverClient = new GisSeverClient();
            gisSeverClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwCloseValveOper pwOper = new PwCloseValveOper();
            // The close-valve string is sent in strMeterNo; the reply is parsed exactly as in
            // GetUserInfo.
            pwOper.opName = "GVP_TorveZaOper.GetStopUserInfo";//查询方法
            pwOper.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;//数据库名 and owner
            pwOper.strMeterNo = closeValveInfo;
            List<RtnRcdInfo> xxList = new List<RtnRcdInfo>();
            BaseResultInfo pwRet;
            try
            {
                pwRet = gisSeverClient.SendRequest(pwOper);
            }
            catch
            {
                return null;
            }

            if (pwRet.ErrFlag != 1)
            {
                return null;
            }

            int nbyte = pwRet.rtnData.Length;
            string xmlInfo = UTF8Encoding.Default.GetString(pwRet.rtnData, 0, nbyte);
            DataSet ds = new DataSet();
            Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(xmlInfo, out ds);
            if (ds == null)
            {
                return null;
            }
            if (ds.Tables.Count < 1)
            {
                return null;
            }

            DataTable dvResult = ds.Tables[0];
            if (dvResult == null)
            {
                return null;
            }

            foreach (DataRow dr in dvResult.Rows)
            {
                RtnRcdInfo tmpInfo = new RtnRcdInfo();
                foreach (DataColumn dc in dvResult.Columns)
                {
                    FiledInfo tmpFiled = new FiledInfo();
                    tmpFiled.FiledName = dc.ColumnName;
                    tmpFiled.FiledVal = dr[dc].ToString();
                    tmpInfo.FildInfoList.Add(tmpFiled);
                }
                xxList.Add(tmpInfo);
            }

            return xxList;
        }


        /// <summary>
        /// 通过模糊查询，获取表号信息
        /// </summary>
        /// <param name="svrName">服务名称</param>
        /// <param name="likeVal">输入的字符串</param>
        /// <returns></returns>
        [WebGet, OperationContract, CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ByServicePath)]
        public List<string> GetMeterNo(string svrName, string likeVal)
        {
            //1.根据服务名，找到其中对应的配置信息
            MapInfo mapInfo = SvrTool.GetMapInfo(svrName);
            if (mapInfo == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient gisSeverClient = new GisSeverClient();
            gisSeverClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwCloseValveOper pwOper = new PwCloseValveOper();
            pwOper.opName = "GVP_TorveZaOper.GetMeterNo";//查询方法
            pwOper.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;//数据库名 and owner
            // The partial meter number is sent as is; any wildcard matching happens on the GIS
            // server.
            pwOper.strMeterNo = likeVal;
            List<string> xxList = new List<string>();
            BaseResultInfo pwRet;
            try
            {
                pwRet = gisSeverClient.SendRequest(pwOper);
            }
            catch
            {
                return null;
            }

            if (pwRet.ErrFlag != 1)
            {
                return null;
            }

            int nbyte = pwRet.rtnData.Length;
            string tmpVal = UTF8Encoding.Default.GetString(pwRet.rtnData, 0, nbyte);

            // A null, empty or whitespace-only reply returns null rather than an empty list.
            if (string.IsNullOrEmpty(tmpVal) || string.IsNullOrWhiteSpace(tmpVal))
            {
                return null;
            }

            // The reply is split on commas with no trimming and empty entries kept. For example,
            // "A1,,A2" gives "A1", "", "A2".
            string[] arrVal = tmpVal.Split(',');

            if (arrVal == null)
            {
                return null;
            }

            foreach (string val in arrVal)
            {
                xxList.Add(val);
            }




            return xxList;
        }

        /// <summary>
        /// 获取移动端上报信息
        /// </summary>
        /// <returns></returns>
        [WebGet, OperationContract, CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ByServicePath)]
        public List<MobileReportInfo> FetchMobileReportInfos(string start, string end, string bkh = "")
        {
            List<MobileReportInfo> mobileReportInfos = new List<MobileReportInfo>();
            // Single quotes are doubled before concatenation. ReportTime is compared to the start
            // and end strings as literals the database must convert. An empty or null bkh becomes
            // '%%', because EscapeSql keeps null and C# concatenates null as empty; that pattern
            // matches any non-null MeterNo.
            string strSql = "SELECT * FROM CIV_GC_EFFECTEDUSER_SX WHERE ReportTime BETWEEN '" + EscapeSql(start) + "' AND '" + EscapeSql(end) + "' AND MeterNo LIKE '%" + EscapeSql(bkh) + "%' ORDER BY ReportTime DESC";
            DataTable dt = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSql);
            // The counter restarts at zero on each call, so SN is a position within this result
            // only.
            int sn = 0;
            foreach (DataRow dr in dt.Rows)
            {
                MobileReportInfo mobileReportInfo = new MobileReportInfo();
                Mapper.CopyToEntity(mobileReportInfo, dr);
                // Pre-increment makes the first row SN 1.
                mobileReportInfo.SN = ++sn;
                mobileReportInfos.Add(mobileReportInfo);
            }
            return mobileReportInfos;
        }

        /// <summary>
        /// 移动端信息上报
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="position"></param>
        /// <param name="reportTime"></param>
        /// <param name="meterNo"></param>
        /// <param name="valveNum"></param>
        /// <param name="valvaList"></param>
        /// <returns></returns>
        [WebGet, OperationContract, CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.ByServicePath)]
        public string MobileReportInfos(string userID, string position, string reportTime, string meterNo, string valveNum, string valvaList)
        {
            // Parsing and re-formatting normalizes the numeric arguments before they go unquoted
            // into SQL. For example, "007" becomes "7", and non-numeric text throws
            // FormatException before any query runs.
            string safeUserID = int.Parse(userID).ToString();
            string safeValveNum = int.Parse(valveNum).ToString();
            string strSql1 = "select 名称 from FLOW_USERS where 用户ID = " + safeUserID;
            DataTable dtUser = DatabaseHelper.PatrolDBInstance.ExcuteDataTable(strSql1);
            // This takes the first column of the first row. If no user has that ID, Rows[0] throws
            // IndexOutOfRangeException and nothing is inserted.
            string userName = dtUser.Rows[0][0].ToString();//获取用户名
            // The user name read from the database is escaped as well, because it is concatenated
            // into a quoted literal like the caller's text. UserID and ValveNum stay unquoted
            // numbers.
            string strSql2 = "insert into CIV_GC_EFFECTEDUSER_SX (UserID,UserName,Position,ReportTime,MeterNo,ValveNum,ValveList) values ("
            + safeUserID + ",'" + EscapeSql(userName) + "','" + EscapeSql(position) + "','" + EscapeSql(reportTime) + "','" + EscapeSql(meterNo) + "'," + safeValveNum + ",'" + EscapeSql(valvaList) + "')";

            // Success means at least one row was affected; the two messages are the method's only
            // return values.
            if (DatabaseHelper.PatrolDBInstance.ExecuteNonQuery(strSql2) > 0)
            {
                return "上报成功";
            }
            else
            {
                return "插入数据库失败";
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Null passes through unchanged so callers' concatenation treats it as empty text.
            if (value == null)
            {
                return null;
            }
            // Each single quote is doubled, for example a'b becomes a''b, so it stays inside the
            // surrounding SQL string literal.
            return value.Replace("'", "''");
        }
    }
}
