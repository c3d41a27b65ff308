/*
 * Handles address-matching and location-line requests for a named map service by forwarding them
 * to a GIS server and turning its replies into candidate lists. It also keeps per-service user
 * tips in an XML file. Most queries follow one path: SvrTool.GetMapInfo resolves the service, a
 * GisSeverClient is set up from the map data source, and a request object is sent. The reply,
 * shaped as count#xml, is split and loaded into a DataSet whose rows TranDataRow or
 * TranDataRowToAdress convert. _Locator_mapgis dispatches on its type argument and applies
 * GetPaging only to tip results. Tip edits reload, schema-check, change and save the whole file on
 * every call, while the location-line edits report server errors through OperResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapGISCitySvr.Locator;
using Robot;
using System.Json;
using DBTool = CityServer.Lawer.DBTool;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 创建服务名为Locator的地址匹配服务
    /// </summary>
    public class Locator : ILocatorFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// Shallow copy: the clone shares every reference field with the original, and
        /// AddrGisServerNames is copied as it stands rather than read again from the database.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// 通过节点名字获取到在通用配置数据字典中该节点名字下的节点value值
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public static string GetDataDictValue(string nodeName)
        {
            // The inner query takes the first node named as the general-configuration parent, so
            // the value is looked up only among that node's children. If several nodes share that
            // name, TOP(1) with no ORDER BY takes whichever row the database returns first.
            string strSql = @"SELECT NODEVALUE FROM SYSDATADICTIONARY 
                              WHERE NODENAME = '{0}' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置')";
            // A null name becomes an empty one, and every single quote is doubled so it stays
            // inside the SQL string literal; for example a'b is written into the query as a''b.
            strSql = string.Format(strSql, (nodeName ?? string.Empty).Replace("'", "''"));
            // ExecuteScalar yields the first column of the first row, or nothing when no child
            // node matches; how that missing value turns into a string is left to DBTool.ToString.
            return DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSql));
        }


        /// <summary>
        /// 地址匹配服务
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <param name="keyfield">关键字</param>
        /// <param name="outfield">返回字段</param>
        /// <returns></returns>
        public Peldavia.MapGISCitySvr.Locator.ListAddress _Locator_address(string ServerName, string keyfield, string outfield, ExportEnum type )  
        {
            // Returns address-only matches as a ListAddress. An unknown service throws a
            // FaultException, while a failed request or a non-success flag returns an empty list,
            // so callers cannot tell a failure from a search with no hits.
            MapInfo mpinfo = SvrTool.GetMapInfo(ServerName);
            if (mpinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gs = new GisSeverClient();
            // The map data source carries the connection settings: DSN and the integer value of
            // Aux1 set up the client, and Aux2 is sent as the map name. A non-numeric Aux1 makes
            // Int32.Parse throw before any request is sent.
            gs.InitWebSvr(mpinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mpinfo.LayersInfo.MapDataSource.Aux1), "");
            // Round-tripping keyfield through UTF-8 returns the same text for well-formed strings;
            // only unpaired surrogates come back as U+FFFD, and a null keyfield makes GetBytes
            // throw.
            byte[] byt = System.Text.Encoding.UTF8.GetBytes(keyfield);
            string str = System.Text.Encoding.UTF8.GetString(byt);
            PwAddrNameOpr PwAOpr = new PwAddrNameOpr();
            PwAOpr.opName = "GVP_QueryOper.GetFitNameInfo";
            PwAOpr.mapName = mpinfo.LayersInfo.MapDataSource.Aux2;
            PwAOpr.fitName = str;
            // opFlg 1 limits the match to addresses; _Locator_positioning sends 2, _Locator_road
            // sends 3, and GetFitNameInfo asks for all three at once with 1,2,3.
            PwAOpr.opFlg = "1";
            DataSet ds = new DataSet();
            BaseResultInfo baseResultInfo;
            try
            {
                baseResultInfo = gs.SendRequest(PwAOpr);
                // ErrFlag 1 is the only value treated as success; every other value ends the
                // search with an empty list.
                if (baseResultInfo.ErrFlag != 1)
                {
                    return new ListAddress();
                }
            }
            catch 
            {
                return new ListAddress();
            }
            // Reply bytes are decoded with Encoding.Default rather than UTF-8, so the text must
            // arrive in the process default code page for names to survive.
            baseResultInfo.ResultStr = System.Text.Encoding.Default.GetString(baseResultInfo.rtnData, 0, baseResultInfo.rtnData.Length);
            // The reply is read as count#xml. With 3#<xml…> the prefix 3 is positive, so the text
            // after the # is parsed. A 0#… reply, one without # (index -1) or one starting with #
            // (index 0) yields an empty list. A non-numeric prefix makes Convert.ToInt32 throw,
            // and this step sits outside the try above.
            int index = baseResultInfo.ResultStr.IndexOf("#");
            if (index > 0 && Convert.ToInt32(baseResultInfo.ResultStr.Substring(0, index)) > 0)
            {
                baseResultInfo.ResultStr = baseResultInfo.ResultStr.Substring(index + 1);
                // Only the first table of the resulting DataSet is read by the converters.
                Tools.GetDSFromXML(baseResultInfo.ResultStr, out ds);
                return tranadress(ds);
            }
            return new ListAddress();
            
        }

        private ListAddress tranadress( DataSet dSet)
        {
            // Rows are converted in table order, one candidate each; an empty table gives an empty
            // list.
            ListAddress listaddress = new ListAddress();
            DataTable dt = dSet.Tables[0];
            for (int i = 0; i < dSet.Tables[0].Rows.Count; i++)
            {
                listaddress.lisadd.Add(TranDataRowToAdress(dt.Rows[i]));

            }
            return listaddress;
        }

        private AddressCandidate TranDataRowToAdress(DataRow row)
        {
            // Builds one address candidate tagged address with a fixed score of 1, using the row's
            // xmin and ymin as its point. A missing LocName, xmin or ymin column, or a non-numeric
            // coordinate, throws from the indexer or from double.Parse.
            LocPoint locpoint = new LocPoint();
           
            Dictionary<string,object>  attdic = new Dictionary<string,object>();
            attdic.Add("type", "address");
            string adress = row["LocName"].ToString();
            locpoint.X = double.Parse(row["xmin"].ToString());
            locpoint.Y = double.Parse(row["ymin"].ToString());
            return new AddressCandidate(adress, locpoint, 1, attdic);
        }
        /// <summary>
        /// 地址匹配服务
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <param name="keyfield">关键字</param>
        /// <param name="outfield">返回字段</param>
        /// <returns></returns>
        public ListCandidate _Locator_mapgis(string ServerName, string keyfield, string outfield, string userid, string type, Peldavia.MapGISCitySvr.Lawer.Base.ExportEnum f, string paging = "")  
        {
            // type selects the search: address, road, positionline, tip, or null/empty for the
            // combined search; any other value throws. The comparison is exact and case-sensitive,
            // so Address falls into the error branch. Only the tip branch reads paging, and only
            // the tip and empty branches can return a message instead of throwing.
            if ("address" == type)
            {
                ListCandidate listcand = new ListCandidate();
                // _Locator_address hides server errors behind an empty list, so a failing service
                // here looks like a search with no match.
                ListAddress mpresult = _Locator_address(ServerName, keyfield, outfield, f);
                // Each address match is rewrapped as a Candidate with an empty polyline and a
                // fresh attribute dictionary, keeping its address, point and score.
                for (int i = 0; i < mpresult.lisadd.Count; i++)
                {
                    Polyline polyline = new Polyline();
                    Dictionary<string, object> attdic = new Dictionary<string, object>();
                    attdic.Add("type", "address");
                    Candidate candi = new Candidate(mpresult.lisadd[i].Address, mpresult.lisadd[i].Location, mpresult.lisadd[i].Score, attdic, polyline);
                    listcand.lisadd.Add(candi);
                }

                return listcand;
            }
            else if ("road" == type)
            {
                return _Locator_road(ServerName, keyfield, outfield, f);
            }
            else if ("positionline" == type)
            {
                return _Locator_positioning(ServerName, keyfield, outfield, f);
            }
            else if ("tip" == type)
            {
                ListCandidate listcand = new ListCandidate();
                // Tip matches are rewrapped with no polyline; the cast relies on Attributes
                // holding the Dictionary that _Locator_findtip builds for every tip.
                _Locator_findtip(ServerName, keyfield, outfield, userid, f).lisadd.ForEach(ac => {
                    listcand.lisadd.Add(new Candidate(ac.Address, ac.Location, ac.Score, (Dictionary<string,object>)ac.Attributes, null));  
                });

                ListCandidate listpaging = new ListCandidate();
                int startRcd = 0, endRcd = 0;
                // GetPaging returns 0 for no paging, 1 for a malformed value and 2 for a usable
                // range in startRcd and endRcd; non-integer numbers inside an otherwise
                // well-formed value make it throw instead.
                int retValidate = GetPaging(paging, out startRcd, out endRcd);
                // The empty check comes before the paging check, so a search with no tips reports
                // no result even when the paging text is malformed.
                if (listcand.lisadd.Count == 0)
                {
                    listpaging.isSuccess = false;
                    listpaging.Msg = "没有查询到结果";
                    return listpaging;
                }

                if (retValidate == 1)
                {
                    listpaging.isSuccess = false;
                    listpaging.Msg = "分页参数不正确，正确的格式为：'mid:[起始位置],[结束位置]'或'top:[起始位置],[结束位置]'";
                    return listpaging;
                }
                else if (retValidate == 0)//分页参数空，默认返回全部
                {
                    // Without paging the full list is returned, with RcdNum set to its size.
                    listcand.isSuccess = true;
                    listcand.RcdNum = listcand.lisadd.Count;
                    return listcand;
                }
                else if (retValidate == 2)//处理分页参数
                {
                    listpaging.isSuccess = true;
                    listpaging.RcdNum = listcand.lisadd.Count;
                    // endRcd is clamped to the last index. With 5 tips and paging top:10, endRcd
                    // starts at 9; 9 + 1 > 5, so it becomes 4 and indexes 0 to 4 are returned.
                    // RcdNum still reports the full count of 5, not the page size.
                    endRcd = (endRcd + 1 > listpaging.RcdNum ? listpaging.RcdNum - 1 : endRcd);
                    if (endRcd + 1 > listcand.lisadd.Count)
                    {
                        endRcd = listcand.lisadd.Count;
                    }
                    // Both bounds are inclusive: mid:2,4 becomes startRcd 1 and endRcd 3, so three
                    // items are copied.
                    for (int i = startRcd; i <= endRcd; i++)
                    {
                        listpaging.lisadd.Add(listcand.lisadd[i]);
                    }
                    return listpaging;
                }
                else
                {
                    listpaging.isSuccess = false;
                    listpaging.Msg = "未知错误";
                    return listpaging;
                }
                
            }
            else if (string.IsNullOrEmpty(type))
            {

                // AddrGisServerNames is read once when this instance is built. When it is set, the
                // ServerName argument is ignored and every listed service is queried in turn, with
                // results concatenated in list order.
                if (!string.IsNullOrWhiteSpace(AddrGisServerNames))
                {
                    ListCandidate c = new ListCandidate();
                    // Names are split on commas and used without trimming, so spaces around a name
                    // stay part of it and are passed to SvrTool.GetMapInfo as they are.
                    var names = AddrGisServerNames.Split(',');
                    foreach (var name in names)
                    {
                        // GetFitNameInfo turns its own failures into a ListCandidate rather than
                        // throwing, so a failing service adds no rows and its message is not
                        // carried into the combined list.
                        ListCandidate r = GetFitNameInfo(name, keyfield);
                        if (r != null && r.lisadd != null)
                        {
                            c.lisadd.AddRange(r.lisadd);
                        }
                    }
                    return c;
                }
                else
                {
                    return GetFitNameInfo(ServerName, keyfield);
                }
            }
            else
            {
                throw new FaultException("定位类型错误,服务中不存在该类型");
               
            }
        }
        /// <summary>
        /// 地址匹配服务帮助方法
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <param name="keyfield">关键字</param>
        /// <returns></returns>
        public ListCandidate GetFitNameInfo(string ServerName, string keyfield)
        {
            // Queries addresses, positioning lines and roads in one request and sorts each
            // returned row by its opFlg column. Every exception, including the unknown-service
            // fault thrown just below and the wrapped transport fault, is caught at the end and
            // returned as isSuccess false with the message.
            ListCandidate listcand = new ListCandidate();
            try
            {
                MapInfo mpinfo = SvrTool.GetMapInfo(ServerName);
                if (mpinfo == null)
                {
                    throw new FaultException("服务不存在");
                }
                GisSeverClient gs = new GisSeverClient();
                gs.InitWebSvr(mpinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mpinfo.LayersInfo.MapDataSource.Aux1), "");
                byte[] byt = System.Text.Encoding.UTF8.GetBytes(keyfield);
                string str = System.Text.Encoding.UTF8.GetString(byt);
                PwAddrNameOpr PwAOpr = new PwAddrNameOpr();
                PwAOpr.opName = "GVP_QueryOper.GetFitNameInfo";
                PwAOpr.mapName = mpinfo.LayersInfo.MapDataSource.Aux2;
                PwAOpr.fitName = str;
                // 1,2,3 asks the server for all three match kinds at once, so one reply mixes rows
                // that need different conversions.
                PwAOpr.opFlg = "1,2,3";
                DataSet ds = new DataSet();
                BaseResultInfo baseResultInfo;
                int index = -1;
                try
                {
                    baseResultInfo = gs.SendRequest(PwAOpr);
                }
                catch (Exception e)
                {
                    // The transport error is rethrown with the server message appended, then
                    // caught by the outer handler and turned into a failed result.
                    throw new FaultException("查询失败,可能的原因是K9GIS服务器的配置有误或者:" + e.Message);
                }
                // A non-success flag, like a zero count, leaves listcand empty and carries no
                // message.
                if (baseResultInfo.ErrFlag == 1)
                {
                    baseResultInfo.ResultStr = System.Text.Encoding.Default.GetString(baseResultInfo.rtnData, 0, baseResultInfo.rtnData.Length);
                    index = baseResultInfo.ResultStr.IndexOf("#");
                    if (index > 0 && Convert.ToInt32(baseResultInfo.ResultStr.Substring(0, index)) > 0)
                    {
                        baseResultInfo.ResultStr = baseResultInfo.ResultStr.Substring(index + 1);
                        Tools.GetDSFromXML(baseResultInfo.ResultStr, out ds);

                        /*将查询出的结果转写到listcand中*/
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            // Rows with opFlg 1 go through the address conversion and get an empty
                            // polyline; 2 and 3 keep their line geometry through TranDataRow with
                            // the matching tag; rows with any other flag are dropped.
                            if (ds.Tables[0].Rows[i]["opFlg"].ToString() == "1")
                            {
                                AddressCandidate tempaddress = TranDataRowToAdress(ds.Tables[0].Rows[i]);
                                Polyline polyline = new Polyline();
                                Dictionary<string, object> attdic = new Dictionary<string, object>();
                                attdic.Add("type", "address");
                                Candidate candi = new Candidate(tempaddress.Address, tempaddress.Location, tempaddress.Score, attdic, polyline);
                                listcand.lisadd.Add(candi);
                            }
                            if (ds.Tables[0].Rows[i]["opFlg"].ToString() == "2")
                            {
                                listcand.lisadd.Add(TranDataRow(ds.Tables[0].Rows[i], "positionline"));
                            }
                            if (ds.Tables[0].Rows[i]["opFlg"].ToString() == "3")
                            {
                                listcand.lisadd.Add(TranDataRow(ds.Tables[0].Rows[i], "road"));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                return new ListCandidate { isSuccess = false, Msg = e.Message };
            }
            return listcand;

        }
        /// <summary>
        /// 文件查询
        /// </summary>
        /// <param name="infor">地址匹配信息</param>
        /// <returns></returns>
        public FindCandidateByFile _Locator_mapgisByFile(FindCandidateInfor infor)
        {            
            // Runs the normal search without paging, so tip results come back whole; an unknown
            // type throws here just as it does in _Locator_mapgis.
            ListCandidate listcand = _Locator_mapgis(infor.ServerName, infor.keyfield, infor.outfield,infor.userid, infor.type, infor.f);
            FindCandidateByFile filecand = new FindCandidateByFile();
            if (listcand.lisadd.Count > 0)
            {
                filecand.Sucess = true;
                // A new GUID names the file, so each call writes its own file under
                // OutFilesDownloadPath and concurrent calls do not overwrite each other.
                string guid = System.Guid.NewGuid().ToString();

                if (File.Exists(EnvironmentTool.OutFilesDownloadPath + guid + ".txt"))
                {
                    File.Delete(EnvironmentTool.OutFilesDownloadPath + guid + ".txt");

                }
                StreamWriter outfile = File.CreateText(EnvironmentTool.OutFilesDownloadPath + guid + ".txt");
                // The file holds the whole candidate list serialised by Tools.ToJsJson.
                outfile.Write(Tools.ToJsJson(listcand));
                outfile.Close();
                // The path handed back is relative, under DownLoadFiles with a backslash
                // separator, while the file itself was written under OutFilesDownloadPath.
                filecand.FilePath = "DownLoadFiles\\" + guid + ".txt";
                //历史文件定时清理
                DateTime date = DateTime.Now.AddMinutes(5);
                TaskCenter taskcenter = new TaskCenter();
                FileDelete taskdelbuffletfile = new FileDelete(new ScheduleExecutionOnce(date));
                taskdelbuffletfile.JobParam = EnvironmentTool.OutFilesDownloadPath + guid + ".txt";
                taskcenter.AddTask(taskdelbuffletfile);
                taskcenter.StartTask(taskdelbuffletfile);

            }
            else
            {
                filecand.Sucess = false;
            }
            return filecand;
        }


        /// <summary>
        /// 定位线查询
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <param name="keyfield">关键字</param>
        /// <param name="outfield">返回字段</param>
        /// <returns></returns>
        public ListCandidate _Locator_positioning(string ServerName, string keyfield, string outfield, ExportEnum type)
        {
            // Positioning-line search: same request flow as _Locator_address with opFlg 2, but
            // rows keep their polyline geometry and are tagged positionline. An unknown service
            // throws, and server errors return a default list.
            MapInfo mpinfo = SvrTool.GetMapInfo(ServerName);
            if (mpinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gs = new GisSeverClient();
            gs.InitWebSvr(mpinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mpinfo.LayersInfo.MapDataSource.Aux1), "");
            byte[] byt = System.Text.Encoding.UTF8.GetBytes(keyfield);
            string str = System.Text.Encoding.UTF8.GetString(byt);
            PwAddrNameOpr PwAOpr = new PwAddrNameOpr();
            PwAOpr.opName = "GVP_QueryOper.GetFitNameInfo";
            PwAOpr.mapName = mpinfo.LayersInfo.MapDataSource.Aux2;
            PwAOpr.fitName = str;
            PwAOpr.opFlg = "2";
            DataSet ds = new DataSet();
            BaseResultInfo baseResultInfo;
            try
            {
                baseResultInfo = gs.SendRequest(PwAOpr);
                if (baseResultInfo.ErrFlag != 1)
                {
                    return new ListCandidate();
                }
            }
            catch 
            {
                return new ListCandidate();
            }
            baseResultInfo.ResultStr = System.Text.Encoding.Default.GetString(baseResultInfo.rtnData, 0, baseResultInfo.rtnData.Length);
            int index = baseResultInfo.ResultStr.IndexOf("#");
            if (index > 0 && Convert.ToInt32(baseResultInfo.ResultStr.Substring(0, index)) > 0)
            {
                baseResultInfo.ResultStr = baseResultInfo.ResultStr.Substring(index + 1);
                Tools.GetDSFromXML(baseResultInfo.ResultStr, out ds);
                return trandataset(ds, "positionline");
            }
            // A zero-count reply is reported as success with no items, unlike the failure paths
            // above, which return a default list.
            return new ListCandidate { isSuccess = true };

        }

        /// <summary>
        /// 道路查询
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <param name="keyfield">关键字</param>
        /// <param name="outfield">返回字段</param>
        /// <returns></returns>
        public ListCandidate _Locator_road(string ServerName, string keyfield, string outfield, ExportEnum f) 
        {
            // Road search: the same as _Locator_positioning except for opFlg 3, the road tag, and
            // a zero-count reply returning a default list rather than one marked successful.
            MapInfo mpinfo = SvrTool.GetMapInfo(ServerName);
            if (mpinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gs = new GisSeverClient();
            gs.InitWebSvr(mpinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mpinfo.LayersInfo.MapDataSource.Aux1), "");
            byte[] byt = System.Text.Encoding.UTF8.GetBytes(keyfield);
            string str = System.Text.Encoding.UTF8.GetString(byt);
            PwAddrNameOpr PwAOpr = new PwAddrNameOpr();
            PwAOpr.opName = "GVP_QueryOper.GetFitNameInfo";
            PwAOpr.mapName = mpinfo.LayersInfo.MapDataSource.Aux2;
            PwAOpr.fitName = str;
            PwAOpr.opFlg = "3";
            DataSet ds = new DataSet();
            BaseResultInfo baseResultInfo;
            try
            {
                baseResultInfo = gs.SendRequest(PwAOpr);
                if (baseResultInfo.ErrFlag != 1)
                {
                    return new ListCandidate();
                }
            }
            catch 
            {
                return new ListCandidate();
            }
            baseResultInfo.ResultStr = System.Text.Encoding.Default.GetString(baseResultInfo.rtnData, 0, baseResultInfo.rtnData.Length);
            int index = baseResultInfo.ResultStr.IndexOf("#");
            if (index > 0 && Convert.ToInt32(baseResultInfo.ResultStr.Substring(0, index)) > 0)
            {
                baseResultInfo.ResultStr = baseResultInfo.ResultStr.Substring(index + 1);
                Tools.GetDSFromXML(baseResultInfo.ResultStr, out ds);
                return trandataset(ds, "road");
            }
            return new ListCandidate();
        }
        /// <summary>
        /// 标签
        /// </summary>
        /// <param name="ServerName">服务名称</param>
        /// <param name="keyfield">关键字</param>
        /// <param name="locationfield">位置</param>
        /// <param name="userid">用户ID</param>
        /// <param name="type">操作类型</param>
        /// <returns></returns>
        public TipCandidate _Locator_tip(string ServerName, string keyfield, string locationfield, string userid, string type, ExportEnum f)
        {
            // type chooses the edit: 1 adds a tip, 2 moves an existing one, 3 deletes, 4 renames.
            // Any other value returns a failure result without touching the file.
            if ("1" == type)
            {
                return addtip(ServerName, keyfield, locationfield, userid);
            }
            else if ("2" == type)
            {
                return Modifytip(ServerName, keyfield, locationfield, userid);

            }
            else if ("3" == type)
            {
                return Deletetip(ServerName, keyfield, locationfield, userid);
            }
            else if ("4" == type)
            {
                return ModifytipName(ServerName, keyfield, locationfield, userid);
            }
            return new TipCandidate(false, "无法添加修改删除", false);
        }
        /// <summary>
        /// 查询标签名列表
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="keyfield"></param>
        /// <param name="outfield"></param>
        /// <returns></returns>
        public ListAddress _Locator_findtip(string ServerName, string keyfield, string outfield, string userid, ExportEnum f)
        {
            
            // Tips are kept in one XML file per service in the config directory. Each file is
            // checked against LocatorTipTemplate.xsd from the same directory before it is read.
            string mapconfigdir = new LocatorService().GetConfigDic();

            // GetTipFilePath throws if ServerName would put the file outside the config directory.
            string tiptemplatedir = GetTipFilePath(mapconfigdir, ServerName);
            string tiptemplate = mapconfigdir + "LocatorTipTemplate.xsd";
            if (!File.Exists(tiptemplatedir))
            {
                // A missing file is created empty, so a first search returns no tips rather than
                // failing.
                CreateXmlFile(tiptemplatedir);
            }
            // Validation runs on every call, so a file edited by hand that breaks the schema makes
            // every tip operation on that service fail until it is repaired.
            if (!Tools.CurXsdHelpTool.IsXmlValidate(tiptemplatedir, tiptemplate))
            {
                throw new FaultException("加载失败");
            }
            ListAddress list = new ListAddress();
            //添加数据到totaltip中
            try
            {
                // userid 0 matches tips of all users, otherwise only the caller's own. The name
                // test is a case-sensitive substring match, so an empty keyfield lists every
                // visible tip and a null one throws.
                var load = XElement.Load(tiptemplatedir);
                //整理数据
                IEnumerable<XmlTip> totoltemplates =
                    from report in load.Elements("totaltip").Elements("tip")
                    where ((userid == "0" || report.Element("userid").Value == userid) && report.Element("name").Value.Contains(keyfield))
                    select new XmlTip
                    {
                        userid = report.Element("userid").Value,
                        name = report.Element("name").Value,
                        Location = report.Element("Location").Value,
                    };
                // Count() runs the query once and the foreach runs it again; both branches return
                // the same list, whether empty or not.
                if (totoltemplates.Count() > 0)
                {
                    foreach (var xmitip in totoltemplates)
                    {
                        // Each tip becomes a candidate with no point; its owner and stored
                        // Location text travel in the attributes instead, and _Locator_mapgis
                        // relies on this dictionary type.
                        Dictionary<string, object> attdic = new Dictionary<string, object>();
                        attdic.Add("type", "tip");
                        attdic.Add("userid", xmitip.userid);
                        attdic.Add("Location", xmitip.Location);
                        AddressCandidate adcand = new AddressCandidate(xmitip.name, null, 1, attdic);
                        list.lisadd.Add(adcand);
                    }
                    return list;
                }
                else
                {
                    return list;
                }
            }
            catch(Exception e)
            {
                // Any read or parse error, including a tip without a userid, name or Location
                // element, is wrapped in a FaultException with the cause in its message.
                throw new FaultException("列出所有标签失败,可能原因是"+e.Message);
            }

        }

        /// <summary>
        /// 查询服务中的所有标签
        /// </summary>
        /// <param name="ServerName"></param>
        /// <returns></returns>
        public ListAddress _Locator_tipall(string ServerName)
        {
            // Lists the service's tips with no user or name filter, each as an address candidate
            // tagged tip; the same file setup and schema check as _Locator_findtip come first.
            string mapconfigdir = new LocatorService().GetConfigDic();

            string tiptemplatedir = GetTipFilePath(mapconfigdir, ServerName);
            string tiptemplate = mapconfigdir + "LocatorTipTemplate.xsd";
            //验证数据
            if (!File.Exists(tiptemplatedir))
            {
                CreateXmlFile(tiptemplatedir);
            }
            if (!Tools.CurXsdHelpTool.IsXmlValidate(tiptemplatedir, tiptemplate))
            {
                throw new FaultException("加载失败");
            }
            ListAddress list = new ListAddress();
            //添加数据到totaltip中
            try
            {
                var load = XElement.Load(tiptemplatedir);
                //整理数据
                IEnumerable<XmlTip> totoltemplates =
                    from report in load.Elements("totaltip").Elements("tip")
                    where (report.Element("userid").Value == report.Element("userid").Value)
                    select new XmlTip
                    {
                        userid = report.Element("userid").Value,
                        name = report.Element("name").Value,
                        Location = report.Element("Location").Value,
                    };
                if (totoltemplates.Count() > 0)
                {
                    foreach (var xmitip in totoltemplates)
                    {
                        LocPoint locpoint = new LocPoint();
                       
                        string adressname = xmitip.name;
                        locpoint.X =double.Parse( xmitip.LocationX);
                        locpoint.Y =double.Parse( xmitip.LocationY);
                        Dictionary<string, object> attdic = new Dictionary<string, object>();
                        attdic.Add("type", "tip");
                        AddressCandidate adcand = new AddressCandidate(adressname, locpoint, 1, attdic);
                        list.lisadd.Add(adcand);
                    }

                    return list;
                }
                else
                {
                    return list;
                }
            }
            catch (Exception e)
            {
                throw new FaultException("列出所有标签失败,可能原因是" + e.Message);
            }

        }

        /// <summary>
        /// 添加标签
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="loc"></param>
        /// <param name="keyfield"></param>
        /// <param name="userid"></param>
        private TipCandidate addtip(string ServerName, string keyfield, string loc, string userid)
        {
            // Adds a tip unless the same user already has one with that exact name. Another user's
            // tip with the same name does not block it, and userid 0 is not treated as matching
            // all users here.
            string mapconfigdir = new LocatorService().GetConfigDic();
            string tiptemplatedir = GetTipFilePath(mapconfigdir, ServerName);
            string tiptemplate = mapconfigdir + "LocatorTipTemplate.xsd";
            if (!File.Exists(tiptemplatedir))
            {
                CreateXmlFile(tiptemplatedir);
            }
            if (!Tools.CurXsdHelpTool.IsXmlValidate(tiptemplatedir, tiptemplate))
            {
                throw new FaultException("加载失败");
            }
            //添加数据到totaltip中
            try
            {
                XElement xmlele = XElement.Load(tiptemplatedir);
                IEnumerable<XmlTip> totoltemplates =
                    from report in xmlele.Elements("totaltip").Elements("tip")
                    where (report.Element("name").Value == keyfield && report.Element("userid").Value == userid)
                    select new XmlTip
                    {
                        userid = report.Element("userid").Value,
                        name = report.Element("name").Value
                    };
                if (totoltemplates.Count()== 0)
                {

                    // The new tip is appended inside totaltip with userid, name and Location
                    // children, the elements every reader looks up, and the whole file is saved
                    // back.
                    xmlele.Element("totaltip").Add(new XElement("tip",
                                                        new XElement("userid", userid),
                                                        new XElement("name", keyfield),
                                                        new XElement("Location", loc)
                                                        ));
                    xmlele.Save(tiptemplatedir);
                    return new TipCandidate(true, "创建成功", false);
                    
                }
                else
                {
                    // The third TipCandidate argument is true only on this duplicate-name path.
                    return new TipCandidate(false, "该标签名已存在此次创建未成功", true);
                }
            }
            catch (Exception e)
            {
                throw new FaultException("添加标签录入信息失败,可能原因是" + e.Message);
            }

        }
        /// <summary>
        /// 修改标签名称
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="keyfield"></param>
        /// <param name="loc"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        private TipCandidate ModifytipName(string ServerName, string keyfield, string loc, string userid)
        {
            // Renames a tip and also overwrites its Location with loc; keyfield carries both names
            // as oldName,newName.
            string mapconfigdir = new LocatorService().GetConfigDic();
            string tiptemplatedir = GetTipFilePath(mapconfigdir, ServerName);
            string tiptemplate = mapconfigdir + "LocatorTipTemplate.xsd";
            //分离oldname,newname
            string[] strs = keyfield.Split(',');
            // Only the first two comma parts are used, so a,b,c renames a to b. Fewer than two
            // parts returns a failure before the file is touched, and a null keyfield throws at
            // the Split above.
            if (strs.Length < 2)
            {
                return new TipCandidate(false, "修改失败，keyfield参数不正确，应该为'oldName,newName'这样的形式", false);
            }
            string oldName = strs[0];
            string  newName= strs[1];

            if (!File.Exists(tiptemplatedir))
            {
                CreateXmlFile(tiptemplatedir);
            }
            if (!Tools.CurXsdHelpTool.IsXmlValidate(tiptemplatedir, tiptemplate))
            {
                throw new FaultException("加载失败");
            }
            ListAddress list = new ListAddress();
            //添加数据到totaltip中
            try
            {
                XElement xmlele = XElement.Load(tiptemplatedir);
                // userid 0 can rename any user's tip, otherwise only the caller's own. Only the
                // first matching tip is changed even if several share the old name.
                var totoltemplates =  xmlele.Elements("totaltip").Elements("tip").Where(  report =>  (userid == "0" || report.Element("userid").Value == userid) && report.Element("name").Value== oldName);
                if (totoltemplates.Count() > 0)
                {
                    XElement element = totoltemplates.First();
                    element.Element("Location").SetValue(loc);
                    element.Element("name").SetValue(newName);
                    // The full document is written back, replacing the file.
                    xmlele.Save(tiptemplatedir);
                    return new TipCandidate(true, "修改成功", false);
                }
                else
                {
                    return new TipCandidate(false, "修改不成功可能是修改项不存在", false);
                }
            }
            catch (Exception e)
            {
                throw new FaultException("列出所有标签失败,可能原因是" + e.Message);
            }
            

        }

        /// <summary>
        /// 修改标签
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="loc"></param>
        /// <param name="keyfield"></param>
        /// <param name="userid"></param>
        private TipCandidate Modifytip(string ServerName, string keyfield, string loc, string userid)
        {
            // Moves a tip by replacing its Location with loc; it matches on the exact name
            // keyfield under the same user rules as ModifytipName.
            string mapconfigdir = new LocatorService().GetConfigDic();

            string tiptemplatedir = GetTipFilePath(mapconfigdir, ServerName);
            string tiptemplate = mapconfigdir + "LocatorTipTemplate.xsd";
            
            if (!File.Exists(tiptemplatedir))
            {
                CreateXmlFile(tiptemplatedir);
            }
            if (!Tools.CurXsdHelpTool.IsXmlValidate(tiptemplatedir, tiptemplate))
            {
                throw new FaultException("加载失败");
            }
            ListAddress list = new ListAddress();
            //添加数据到totaltip中
            try
            {
                XElement xmlele = XElement.Load(tiptemplatedir);
                var totoltemplates = xmlele.Elements("totaltip").Elements("tip").Where(report => (userid == "0" || report.Element("userid").Value == userid) && report.Element("name").Value == keyfield);
                if (totoltemplates.Count() > 0)
                {
                    // Only the first match is updated; any later tip with the same name and owner
                    // keeps its old Location.
                    totoltemplates.First().Element("Location").SetValue(loc);
                    xmlele.Save(tiptemplatedir);
                    return new TipCandidate(true,"修改成功",false);
                }
                else
                {
                    return new TipCandidate(false, "修改不成功可能是修改项不存在", false);
                }
            }
            catch (Exception e)
            {
                throw new FaultException("列出所有标签失败,可能原因是" + e.Message);
            }
            

        }
        /// <summary>
        /// 删除标签
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="loc"></param>
        /// <param name="keyfield"></param>
        /// <param name="userid"></param>
        private TipCandidate Deletetip(string ServerName, string keyfield, string loc, string userid)
        {
            // Unlike the other tip edits, a missing file is reported as a failed delete rather
            // than created.
            string mapconfigdir = new LocatorService().GetConfigDic();
            string tiptemplatedir = GetTipFilePath(mapconfigdir, ServerName);
            string tiptemplate = mapconfigdir + "LocatorTipTemplate.xsd";
            if (!File.Exists(tiptemplatedir))
            {
                return new TipCandidate(false, "删除不成功标签不存在", false);
            }
            if (!Tools.CurXsdHelpTool.IsXmlValidate(tiptemplatedir, tiptemplate))
            {
                throw new FaultException("加载失败");
            }
            try
            {
                XElement xmlele = XElement.Load(tiptemplatedir);
                // userid 0 may delete any user's tip. A name that only another user holds gives no
                // match, which the message below reports as missing permission.
                var totoltemplates = xmlele.Elements("totaltip").Elements("tip").Where(report => (userid == "0" || report.Element("userid").Value == userid) && report.Element("name").Value == keyfield);
                if (totoltemplates.Count() > 0)
                {
                    // Only the first matching tip is removed, so a second tip with the same name
                    // and owner survives.
                    totoltemplates.First().Remove();
                    xmlele.Save(tiptemplatedir);
                    return new TipCandidate(true, "删除成功", false);
                }
                else
                {
                    return new TipCandidate(false, "删除不成功可能是无权限", false);
                }

            }
            catch (Exception e)
            {
                throw new FaultException("删除标签信息失败,可能原因是" + e.Message);
            }

        }
        /// <summary>
        /// 创建存储tip的xml文件
        /// </summary>
        /// <param name="path"></param>
        public void CreateXmlFile(string path)
        {
            // Writes an empty tip store: a Totaltips root carrying the schema namespace attributes
            // and one empty totaltip element, which the readers and addtip expect to find. An
            // existing file at path is overwritten.
            XmlTextWriter xtw = null;
            xtw = new XmlTextWriter(path, Encoding.UTF8);
            xtw.Formatting = Formatting.Indented;
            //写入声明
            xtw.WriteStartDocument();
            xtw.WriteStartElement("Totaltips");
            xtw.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            xtw.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            // schemaLocation pairs the namespace with LocatorTipTemplate.xsd, the same schema the
            // tip methods validate against.
            xtw.WriteAttributeString("xsi:schemaLocation", "http://Peldavia.MapGISCitySvr.Xsd LocatorTipTemplate.xsd");
            xtw.WriteStartElement("totaltip");
            xtw.WriteEndElement();
            xtw.WriteEndElement();
            xtw.Flush();
            xtw.Close();
        }
        /// <summary>
        /// 获取服务对应的标签xml文件路径
        /// </summary>
        private static string GetTipFilePath(string mapconfigdir, string ServerName)
        {
            // The directory of a dummy file in mapconfigdir is the reference, and the service's
            // file must resolve to that same directory. With mapconfigdir C:\cfg\ and ServerName
            // a, C:\cfg\a_tip.xml passes; sub\a resolves to C:\cfg\sub and throws, as does ..\a.
            // The directory comparison ignores case.
            string baseDir = Path.GetDirectoryName(Path.GetFullPath(mapconfigdir + "_tip.xml"));
            // mapconfigdir is joined by plain concatenation, so it has to end with a directory
            // separator.
            string path = mapconfigdir + ServerName + "_tip.xml";
            if (!string.Equals(Path.GetDirectoryName(Path.GetFullPath(path)), baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new FaultException("服务名称不正确");
            }
            return path;
        }
        /// <summary>
        /// paging分页
        /// </summary>
        public int GetPaging(string paging, out int startRcd, out int endRcd)
        {
            // Both outputs stay zero unless a valid range is parsed.
            startRcd = 0;
            endRcd = 0;
            if (string.IsNullOrWhiteSpace(paging))
            {
                return 0;
            }
            // The part before the first colon picks the mode and is compared case-insensitively;
            // text after a second colon is ignored.
            string[] strs = paging.Split(':');
            if (strs.Length < 2)
            { 
                return 1;//参数错误
            }
            if (strs[0].ToLower() == "top" && !string.IsNullOrEmpty(strs[1]))
            {
                startRcd = 0;
                // top:N returns the first N records: top:5 gives startRcd 0 and endRcd 4.
                endRcd = int.Parse(strs[1]) - 1;
                return 2;//正确的分页信息，可以处理
            }
            else if (strs[0].ToLower() == "mid" && !string.IsNullOrEmpty(strs[1]))
            {
                string[] strspage = strs[1].Split(',');
                if (strspage.Length < 2)//参数错误
                {
                    return 1;
                }
                // mid:A,B uses 1-based inclusive positions: mid:3,7 gives startRcd 2 and endRcd 6.
                // Non-integer parts make int.Parse throw rather than return 1.
                startRcd = int.Parse(strspage[0]) - 1;
                endRcd = int.Parse(strspage[1]) - 1;
                return 2;
            }
            else//参数错误
            {
                return 1;
            }
        }
        /// <summary>
        /// 将dataset转换为查询类型
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private ListCandidate trandataset(DataSet ds, string type)
        {
            // Converts every row of the first table with the given type tag and marks the list
            // successful, even when the table is empty.
            ListCandidate listcand = new ListCandidate();
            DataTable dt = ds.Tables[0];
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                listcand.lisadd.Add(TranDataRow(dt.Rows[i], type));
            }
            listcand.isSuccess = true;
            return listcand;
        }
        /// <summary>
        /// 将Datarow转换为Candidate
        /// </summary>
        /// <param name="row"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private Candidate TranDataRow(DataRow row, string type)
        {
            // The candidate's point is left at its default and its score fixed at 1. The location
            // comes from the polyline built from xyPoints, and objid becomes the candidate's id.
            LocPoint locpoint = new LocPoint();
            Dictionary<string, object> attdic = new Dictionary<string, object>();
            attdic.Add("type", type);
            Polyline polyline = new Polyline();
            string loctiotionname = row["LocName"].ToString();
            string locline = row["xyPoints"].ToString();
            // Semicolons are turned into commas so the point list reaches StringToGeom as one
            // comma-separated string.
            locline = locline.Replace(";",",");
            Lawer.Base.Geometry g = Filter_Con_Geom.StringToGeom("Polyline", locline, 1);
            // If StringToGeom does not return a Polyline the candidate gets a null line; a
            // non-numeric objid makes long.Parse throw.
            return new Candidate(loctiotionname, locpoint, 1, attdic, g as Polyline,long.Parse(row["objid"].ToString()));

            
        }
        

        /// <summary>
        /// Throws a FaultException naming the service's tip file when the element has no descendant
        /// with the given tag name.
        /// </summary>
        private void testxmlelement(XmlElement xmlelement, string node, string tileName)
        {
            if (xmlelement.GetElementsByTagName(node) == null || xmlelement.GetElementsByTagName(node).Count < 1)
            {
                throw new FaultException("在" + tileName + "_tip.xml中无法找到有效的" + node + "项");
            }
        }
        /// <summary>
        /// Throws the same FaultException when the node list is null or empty.
        /// </summary>
        private void testxmlnodelist(XmlNodeList xmlnodelist, string node, string tileName)
        {
            if (xmlnodelist == null || xmlnodelist.Count < 1)
            {
                throw new FaultException("在" + tileName + "_tip.xml中无法找到有效的" + node + "项");
            }
        }
        /// <summary>
        /// 热点区
        /// </summary>
        /// <param name="hotarea">热点区信息</param>
        /// <returns></returns>
        public HotArea _HotArea(HotArea hotarea)
        {
            // Operation is compared exactly with the OperationEnum names. QUERY returns
            // HotAreaOper.QueryHot's single result for the named area, and any other value returns
            // null.
            if (hotarea.Operation==OperationEnum.ADD.ToString())
            {
               return HotAreaOper.AddHot(hotarea);
            }
            else if (hotarea.Operation == OperationEnum.DELETE.ToString())
            {
             return HotAreaOper.DelHot(hotarea);
            }
            else if (hotarea.Operation == OperationEnum.UPDATE.ToString())
            {
                return HotAreaOper.UpdateHot(hotarea);
            }
            else if (hotarea.Operation == OperationEnum.QUERY.ToString())
            {
                return HotAreaOper.QueryHot(hotarea.ServerName,hotarea.HotAreaName);
            }
            return null;
        }
        /// <summary>
        /// 热点区
        /// </summary>
        /// <param name="mapServerName">服务名称</param>
        /// <returns></returns>
        public HotArea[] _AllHotArea(string mapServerName)
        {
            // Returns every hot area of the service as found by HotAreaOper.QueryHot.
            return HotAreaOper.QueryHot(mapServerName);
        }

        /// <summary>
        /// 添加定位点线
        /// </summary>
        /// <param name="mapServerName">地址匹配服务名</param>
        /// <param name="locName">定位点线的地址名称</param>
        /// <param name="geometry">定位点线的几何图形</param>
        /// <returns></returns>
        public OperResult _AddLocLinOper(string mapServerName, string locName, string geometry)
        {
            // Adds one location line built from a polygon string. GIS errors come back in the
            // OperResult, but an unknown service still throws.
            OperResult opRslt = new OperResult();
            MapInfo mpinfo = SvrTool.GetMapInfo(mapServerName);
            if (mpinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gs = new GisSeverClient();
            gs.InitWebSvr(mpinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mpinfo.LayersInfo.MapDataSource.Aux1), "");
            PwAddLocLinOper addLocLinOper = new PwAddLocLinOper();
            addLocLinOper.opName = "GVP_EditOper.G_AddLocLin";
            addLocLinOper.mapName = mpinfo.LayersInfo.MapDataSource.Aux2;
            addLocLinOper.strLocName = locName;
            // The level follows the number of |-separated parts: a|b|c has 3 parts and gets the
            // third-level label. A single part, or more than four parts, falls back to the
            // first-level label.
            int locNameLen = locName.Split(new char[]{'|'}).Length;
            switch(locNameLen){
                case 1:
                    addLocLinOper.strLevel="一级定位";
                    break;
                case 2:
                    addLocLinOper.strLevel="二级定位";
                    break;
                case 3:
                    addLocLinOper.strLevel="三级定位";
                    break;
                case 4:
                    addLocLinOper.strLevel="四级定位";
                    break;
                default:
                    addLocLinOper.strLevel="一级定位";
                    break;
            }
            Lawer.Base.Geometry geom = Filter_Con_Geom.StringToGeom("Polygon", geometry, 1);
            List<D_Dot> ptList = new List<D_Dot>();
            // All rings are flattened in order into one point list, so a polygon with several
            // rings is sent as a single run of dots.
            foreach (PointCollection pstList in (geom as Polygon).Rings)
            {
                foreach (MapPoint mapPt in pstList)
                {
                    D_Dot d_dot = new D_Dot();
                    d_dot.x = mapPt.X;
                    d_dot.y = mapPt.Y;
                    ptList.Add(d_dot);
                }
            }
            // nXYLen is taken from the same list as pXY so the two always agree.
            addLocLinOper.nXYLen = ptList.Count;
            addLocLinOper.pXY = ptList.ToArray();
            BaseResultInfo baseResultInfo;
            try
            {
                baseResultInfo = gs.SendRequest(addLocLinOper);
            }
            catch (Exception e)
            {
                opRslt.success = false;
                opRslt.message = "与GIS服务器交互时发生错误："+ e.Message;
                return opRslt;
            }
            // Transport exceptions and non-success flags both return success false; only the
            // non-success path quotes RtnCode.
            if (baseResultInfo.ErrFlag != 1)
            {
                opRslt.success=false;
                opRslt.message="GIS服务器返回错误："+ baseResultInfo.RtnCode;
                return opRslt;
            }
            // On success the decoded reply text is passed back as the message.
            baseResultInfo.ResultStr = System.Text.Encoding.Default.GetString(baseResultInfo.rtnData, 0, baseResultInfo.rtnData.Length);
            opRslt.success = true;
            opRslt.message=baseResultInfo.ResultStr;
            return opRslt;
        }

        /// <summary>
        /// 巡查区位置关系 转为 定位点线
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <returns></returns>
        public OperResult _PatrolAreaToLocLinOper(string mapServerName)
        {
             #region sqlX
            // Takes every existing patrol area with a non-empty polygon; when there are none the
            // method returns null rather than an OperResult.
            string sql = string.Format(@"select Name, AreaPolygon from CIV_PATROL_AREA where IsExist = 1 and AreaPolygon is not null and AreaPolygon <> ''");
            #endregion

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }
            OperResult opRslt = new OperResult();
            MapInfo mpinfo = SvrTool.GetMapInfo(mapServerName);
            if (mpinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gs = new GisSeverClient();
            // One client serves all rows; each area is sent as its own add request.
            gs.InitWebSvr(mpinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mpinfo.LayersInfo.MapDataSource.Aux1), "");
            //循环调用GIS服务，每调一次增加一个定位点线
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                //与GIS服务交互的操作对象
                PwAddLocLinOper addLocLinOper = new PwAddLocLinOper();
                addLocLinOper.opName = "GVP_EditOper.G_AddLocLin";
                addLocLinOper.mapName = mpinfo.LayersInfo.MapDataSource.Aux2;
                addLocLinOper.strLocName = dt.Rows[i]["Name"].ToString();
                // Every patrol area is added at the first level, whatever its name.
                addLocLinOper.strLevel = "一级定位";
                List<D_Dot> ptList = new List<D_Dot>();
                // AreaPolygon holds JSON with a rings array. Only the first ring is read, and each
                // of its entries supplies x at index 0 and y at index 1.
                foreach (JsonProperty item in JsonObject.Parse(dt.Rows[i]["AreaPolygon"].ToString().Trim())["rings"][0])
                {
                    D_Dot d_dot = new D_Dot();
                    d_dot.x = Convert.ToDouble((item[0]).ToString());
                    d_dot.y = Convert.ToDouble((item[1]).ToString());
                    ptList.Add(d_dot);
                }
                addLocLinOper.nXYLen = ptList.Count;
                addLocLinOper.pXY = ptList.ToArray();

                try
                {
                    // Only an exception stops the loop, and it returns at once, leaving rows
                    // already sent in place. The reply flag of each request is not read, so
                    // success means every request was sent.
                    gs.SendRequest(addLocLinOper);
                }
                catch (Exception e)
                {
                    opRslt.success = false;
                    opRslt.message = "与GIS服务器交互时发生错误：" + e.Message;
                    return opRslt;
                }
            }

            

            opRslt.success = true;
            opRslt.message = "";
            return opRslt;
        }

        /// <summary>
        /// 删除定位点线
        /// </summary>
        /// <param name="mapServerName">地址匹配服务名</param>
        /// <param name="OIDList">定位点线的OID</param>
        /// <returns></returns>
        public OperResult _DelLocLinOper(string mapServerName, string OIDList)
        {
            // Deletes the lines named in OIDList, which is passed to the server as one unchanged
            // string.
            OperResult opRslt = new OperResult();
            MapInfo mpinfo = SvrTool.GetMapInfo(mapServerName);
            if (mpinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gs = new GisSeverClient();
            gs.InitWebSvr(mpinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mpinfo.LayersInfo.MapDataSource.Aux1), "");
            PwDelLocLinOper delLocLinOper = new PwDelLocLinOper();
            delLocLinOper.opName = "GVP_EditOper.G_DelLocLin";
            delLocLinOper.mapName = mpinfo.LayersInfo.MapDataSource.Aux2;
            delLocLinOper.strLocLin = OIDList;
            BaseResultInfo baseResultInfo;
            try
            {
                baseResultInfo = gs.SendRequest(delLocLinOper);
            }
            catch (Exception e)
            {
                opRslt.success = false;
                opRslt.message = "与GIS服务器交互时发生错误：" + e.Message;
                return opRslt;
            }
            if (baseResultInfo.ErrFlag != 1)
            {
                opRslt.success = false;
                opRslt.message = "GIS服务器返回错误：" + baseResultInfo.RtnCode;
                return opRslt;
            }
            baseResultInfo.ResultStr = System.Text.Encoding.Default.GetString(baseResultInfo.rtnData, 0, baseResultInfo.rtnData.Length);
            // A successful delete returns no message text.
            opRslt.success = true;
            return opRslt;
        }

        /// <summary>
        /// 编辑定位点线属性
        /// </summary>
        /// <param name="mapServerName">地址匹配服务名称</param>
        /// <param name="OID"></param>
        /// <param name="level"></param>
        /// <param name="firstLoc"></param>
        /// <param name="secondLoc"></param>
        /// <param name="thirdLoc"></param>
        /// <param name="fourthLoc"></param>
        /// <returns></returns>
        public OperResult _EditLocLinAttOper(string mapServerName, string OID, string level, string firstLoc, string secondLoc, string thirdLoc, string fourthLoc)
        {
            // Edits a line's attributes only: bEditAtt is 1 here and 0 in _EditLocLinGeoOper,
            // which sends points instead of level and names.
            OperResult opRslt = new OperResult();
            MapInfo mpinfo = SvrTool.GetMapInfo(mapServerName);
            if (mpinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gs = new GisSeverClient();
            gs.InitWebSvr(mpinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mpinfo.LayersInfo.MapDataSource.Aux1), "");
            PwEditLocLinOper editLocLinOper = new PwEditLocLinOper();
            editLocLinOper.opName = "GVP_EditOper.G_EditLocLin";
            editLocLinOper.mapName =  mpinfo.LayersInfo.MapDataSource.Aux2;
            // OID must be an integer; otherwise Int64.Parse throws before any request is sent.
            editLocLinOper.nOID = Int64.Parse(OID);
            // level 1 to 4 selects the matching level label; any other value, including null,
            // falls back to the first level.
            switch (level)
            {
                case "1":
                    editLocLinOper.strLevel = "一级定位";
                    break;
                case "2":
                    editLocLinOper.strLevel = "二级定位";
                    break;
                case "3":
                    editLocLinOper.strLevel = "三级定位";
                    break;
                case "4":
                    editLocLinOper.strLevel = "四级定位";
                    break;
                default:
                    editLocLinOper.strLevel = "一级定位";
                    break;
            }
            editLocLinOper.strFirstLoc = firstLoc;
            editLocLinOper.strSecondLoc = secondLoc;
            editLocLinOper.strThirdLoc = thirdLoc;
            editLocLinOper.strFourthLoc = fourthLoc;
            editLocLinOper.bEditAtt = 1;
            BaseResultInfo baseResultInfo;
            try
            {
                baseResultInfo = gs.SendRequest(editLocLinOper);
            }
            catch (Exception e)
            {
                opRslt.success = false;
                opRslt.message = "与GIS服务器交互时发生错误：" + e.Message;
                return opRslt;
            }
            if (baseResultInfo.ErrFlag != 1)
            {
                opRslt.success = false;
                opRslt.message = "GIS服务器返回错误：" + baseResultInfo.RtnCode;
                return opRslt;
            }
            baseResultInfo.ResultStr = System.Text.Encoding.Default.GetString(baseResultInfo.rtnData, 0, baseResultInfo.rtnData.Length);
            opRslt.success = true;
            return opRslt;
        }

        /// <summary>
        /// 编辑定位点线几何
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="OID"></param>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public OperResult _EditLocLinGeoOper(string mapServerName, string OID, string geometry)
        {
            // Replaces the geometry of one line with the flattened rings of a polygon string,
            // built the same way _AddLocLinOper builds its points.
            OperResult opRslt = new OperResult();
            MapInfo mpinfo = SvrTool.GetMapInfo(mapServerName);
            if (mpinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gs = new GisSeverClient();
            gs.InitWebSvr(mpinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mpinfo.LayersInfo.MapDataSource.Aux1), "");
            PwEditLocLinOper editLocLinOper = new PwEditLocLinOper();
            editLocLinOper.opName = "GVP_EditOper.G_EditLocLin";
            editLocLinOper.mapName = mpinfo.LayersInfo.MapDataSource.Aux2;
            editLocLinOper.nOID =Int64.Parse(OID);
            editLocLinOper.bEditAtt = 0;
            Lawer.Base.Geometry geom = Filter_Con_Geom.StringToGeom("Polygon", geometry, 1);
            List<D_Dot> ptList = new List<D_Dot>();
            foreach (PointCollection pstList in (geom as Polygon).Rings)
            {
                foreach (MapPoint mapPt in pstList)
                {
                    D_Dot d_dot = new D_Dot();
                    d_dot.x = mapPt.X;
                    d_dot.y = mapPt.Y;
                    ptList.Add(d_dot);
                }
            }
            editLocLinOper.nXYLen = ptList.Count;
            editLocLinOper.pXY = ptList.ToArray();
            BaseResultInfo baseResultInfo;
            try
            {
                baseResultInfo = gs.SendRequest(editLocLinOper);
            }
            catch (Exception e)
            {
                opRslt.success = false;
                opRslt.message = "与GIS服务器交互时发生错误：" + e.Message;
                return opRslt;
            }
            if (baseResultInfo.ErrFlag != 1)
            {
                opRslt.success = false;
                opRslt.message = "GIS服务器返回错误：" + baseResultInfo.RtnCode;
                return opRslt;
            }
            baseResultInfo.ResultStr = System.Text.Encoding.Default.GetString(baseResultInfo.rtnData, 0, baseResultInfo.rtnData.Length);
            opRslt.success = true;
            return opRslt;
        }

        /// <summary>
        /// 移动定位点线
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="OIDList"></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <returns></returns>
        public OperResult _MoveLocLinOper(string mapServerName, string OIDList, double dx, double dy)
        {
            // Shifts the listed lines by dx and dy; OIDList is sent unchanged as one string.
            OperResult opRslt = new OperResult();
            MapInfo mpinfo = SvrTool.GetMapInfo(mapServerName);
            if (mpinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gs = new GisSeverClient();
            gs.InitWebSvr(mpinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mpinfo.LayersInfo.MapDataSource.Aux1), "");
            PwMoveLocLinOper moveLocLinOper = new PwMoveLocLinOper();
            moveLocLinOper.opName = "GVP_EditOper.G_MoveLocLin";
            moveLocLinOper.mapName = mpinfo.LayersInfo.MapDataSource.Aux2;
            moveLocLinOper.strLocLinOID = OIDList;
            moveLocLinOper.dx = dx;
            moveLocLinOper.dy = dy;
            BaseResultInfo baseResultInfo;
            try
            {
                baseResultInfo = gs.SendRequest(moveLocLinOper);
            }
            catch (Exception e)
            {
                opRslt.success = false;
                opRslt.message = "与GIS服务器交互时发生错误：" + e.Message;
                return opRslt;
            }
            if (baseResultInfo.ErrFlag != 1)
            {
                opRslt.success = false;
                opRslt.message = "GIS服务器返回错误：" + baseResultInfo.RtnCode;
                return opRslt;
            }
            baseResultInfo.ResultStr = System.Text.Encoding.Default.GetString(baseResultInfo.rtnData, 0, baseResultInfo.rtnData.Length);
            opRslt.success = true;
            return opRslt;
        }
        /// <summary>
        /// 道路匹配地址
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="keyfield"></param>
        /// <param name="paging"></param>
        /// <returns></returns>
        public ListCandidate _Locator_LordaZo(string mapServerName, string keyfield, string paging)
        {
            // Searching positioning lines with a single space as key gives the reference list used
            // to supply missing parent entries. With no keyfield that reference list is returned
            // as the whole result.
            ListCandidate roads = _Locator_positioning(mapServerName, " ", "", ExportEnum.OTHER);
            ListCandidate result = new ListCandidate() { lisadd = new List<Candidate>()};
            if (string.IsNullOrEmpty(keyfield))
            { 
                return roads;
            }
            ListCandidate addrs = _Locator_positioning(mapServerName, keyfield, "", ExportEnum.OTHER);
            // Addresses are colon-separated paths whose depth is their colon count. Depths 4 down
            // to 2 are walked in turn, and an entry at the current depth gets its parent from the
            // reference list when that parent is not already among the matches. For example, with
            // a:b:c matched and a:b present only in roads, a:b is added. Depth-1 entries are never
            // processed, so a top-level name is not added.
            for (int i = 4; i > 1; i--)
            {
                result = new ListCandidate() { lisadd = new List<Candidate>() };
                foreach (var item in addrs.lisadd)
                {
                    // Checking result as well stops two siblings from adding the same parent twice
                    // within one level.
                    if (item.Address.Split(new char[] { ':' }).Length - 1 == i && 
                        !HasNode(addrs, UpperAddress(item.Address)) && 
                        !HasNode(result, UpperAddress(item.Address)) &&
                        HasNode(roads, UpperAddress(item.Address)))
                    {
                        result.lisadd.Add(FindNode(roads, UpperAddress(item.Address)));
                    }
                }
                foreach (var item in result.lisadd)
                {
                    // Parents found at this depth are appended before the next pass, so a parent
                    // added at depth 3 can bring in its own parent at depth 2.
                    addrs.lisadd.Add(item);
                }
            }
            
            // The key matches come first, followed by the added parents in the order they were
            // found.
            return addrs;
        }

        /// <summary>
        /// Linear scan with an exact, case-sensitive comparison on Address.
        /// </summary>
        private bool HasNode(ListCandidate list, string address)
        {
            foreach (var item in list.lisadd)
            {
                if (item.Address == address)
                {
                     return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first candidate with exactly that address, or null when none has it.
        /// </summary>
        private Candidate FindNode(ListCandidate list, string address)
        {
            foreach (var item in list.lisadd)
            {
                if (item.Address == address)
                {
                    return item;
                }
            }
            return null;
        }

        private string UpperAddress(string address)
        { 
            // Drops the last colon-separated part: a:b:c gives a:b, and an address with no colon
            // gives an empty string.
            string[] items = address.Split(new char[] {':'});
            string result = "";
            for (int i = 0; i < items.Length -1; i++)
            {
                result += items[i] + ":" ;
            }     
            return result.TrimEnd(new char[] {':'});
        }

        /// <summary>
        /// 道路交叉位置查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="firstRoadName"></param>
        /// <param name="secondRoadName"></param>
        /// <returns></returns>
        public RoadCrossPos _GetRoadCrossPos(string mapServerName, string firstRoadName, string secondRoadName)
        {
            // Asks the server for the crossing points of two roads. Transport failures and
            // non-success flags set success false with a message rather than throwing, though an
            // unknown service still throws.
            RoadCrossPos result = new RoadCrossPos();
            result.firstRoadName = firstRoadName;
            result.secondRoadName = secondRoadName;
            MapInfo mpinfo = SvrTool.GetMapInfo(mapServerName);
            if (mpinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gs = new GisSeverClient();
            gs.InitWebSvr(mpinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mpinfo.LayersInfo.MapDataSource.Aux1), "");
            PwGetRoadCrosPosOpr roadCrossPos = new PwGetRoadCrosPosOpr();
            roadCrossPos.mapName = mpinfo.LayersInfo.MapDataSource.Aux2;
            roadCrossPos.opName = "GVP_QueryOper.GetRoadCrossPos";
            roadCrossPos.strRoadName1 = firstRoadName;
            roadCrossPos.strRoadName2 = secondRoadName;
            BaseResultInfo baseResultInfo;
            try
            {
                baseResultInfo = gs.SendRequest(roadCrossPos);
            }
            catch (Exception e)
            {
                result.success = false;
                result.message = e.Message;
                return result;
            }
            if (baseResultInfo.ErrFlag == 1)
            {
                DataSet ds = new DataSet();
                baseResultInfo.ResultStr = System.Text.Encoding.Default.GetString(baseResultInfo.rtnData, 0, baseResultInfo.rtnData.Length);
                // Wrapping the reply in a result element gives the text a single root, so several
                // sibling rows parse as one document.
                baseResultInfo.ResultStr = "<result>"+baseResultInfo.ResultStr+"</result>";
                Tools.GetDSFromXML(baseResultInfo.ResultStr, out ds);
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    RoadCrossPosItem item = new RoadCrossPosItem();
                    item.crossCode = ds.Tables[0].Rows[i]["crossCode"].ToString();
                    // Each row must have crossCode and both coordinate columns; a missing column
                    // or a non-numeric value throws.
                    item.X = Convert.ToDouble(ds.Tables[0].Rows[i]["X坐标"].ToString());
                    item.Y = Convert.ToDouble(ds.Tables[0].Rows[i]["Y坐标"].ToString());
                    result.result.Add(item);
                }
            }
            else
            {
                result.success = false;
                result.message = baseResultInfo.RtnCode;
                return result;
            }
            result.success = true;
            return result;
        }

        /// <summary>
        /// 定位点线查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="locLinKey"></param>
        /// <returns></returns>
        public ListCandidate _QueryLocLin(string mapServerName, string locLinKey) 
        {
            // Queries location lines by key and copies each row column by column. LocName, OID and
            // xyPoints fill the candidate, and every other column goes into its attributes; the
            // point stays at 0,0 and the score at 0.
            ListCandidate result = new ListCandidate();
            MapInfo mpinfo = SvrTool.GetMapInfo(mapServerName);
            if (mpinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient gs = new GisSeverClient();
            gs.InitWebSvr(mpinfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mpinfo.LayersInfo.MapDataSource.Aux1), "");
            PwAddrNameOpr locLin = new PwAddrNameOpr();
            locLin.mapName = mpinfo.LayersInfo.MapDataSource.Aux2;
            locLin.opName = "GVP_QueryOper.QueryLocLin";
            locLin.fitName = locLinKey;
            BaseResultInfo baseResultInfo;
            DataSet ds = new DataSet();
            try
            {
                baseResultInfo = gs.SendRequest(locLin);
            }
            catch (Exception e)
            {
                result.isSuccess = false;
                result.Msg = e.Message;
                return result;
            }
            if (baseResultInfo.ErrFlag == 1)
            {
                baseResultInfo.ResultStr = System.Text.Encoding.Default.GetString(baseResultInfo.rtnData, 0, baseResultInfo.rtnData.Length);
                int index = baseResultInfo.ResultStr.IndexOf("#");
                // A zero count or a malformed prefix leaves an empty list whose isSuccess is not
                // set here.
                if (index > 0 && Convert.ToInt32(baseResultInfo.ResultStr.Substring(0, index)) > 0)
                {
                    baseResultInfo.ResultStr = baseResultInfo.ResultStr.Substring(index + 1);
                    Tools.GetDSFromXML(baseResultInfo.ResultStr, out ds);
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        string locationName = string.Empty;
                        LocPoint locpoint = new LocPoint();
                        Dictionary<string, object> attdic = new Dictionary<string, object>();
                        Polyline polyline = new Polyline();
                        long oid = 0;
                        locpoint.X = 0;
                        locpoint.Y = 0;
                            
                        Candidate candidate; 
                        // Columns are matched by name, so their order in the reply does not
                        // matter.
                        for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                        {
                            if (ds.Tables[0].Columns[j].ColumnName == "LocName")
                            {
                                locationName = ds.Tables[0].Rows[i][j].ToString();
                            }
                            else if (ds.Tables[0].Columns[j].ColumnName == "OID")
                            {
                                oid = Int64.Parse(ds.Tables[0].Rows[i][j].ToString());
                            }
                            else if (ds.Tables[0].Columns[j].ColumnName == "xyPoints")
                            {
                                string locline = ds.Tables[0].Rows[i][j].ToString();
                                // As in TranDataRow, semicolons become commas before the line is
                                // parsed.
                                locline = locline.Replace(";", ",");
                                polyline = Filter_Con_Geom.StringToGeom("Polyline", locline, 1) as Polyline;
                            }
                            else
                            {
                                string key = ds.Tables[0].Columns[j].ColumnName;
                                object obj = ds.Tables[0].Rows[i][j];
                                // Column names are distinct within a DataTable, so each key is
                                // added once per row.
                                attdic.Add(key,obj);
                            }
                        }
                        candidate = new Candidate(locationName, locpoint, 0, attdic, polyline, oid);
                        result.lisadd.Add(candidate);
                    }
                    result.isSuccess = true;
                }
            }
            else
            {
                result.isSuccess = false;
                result.Msg = baseResultInfo.RtnCode;
                return result;
            }
            return result;
        }

        /// <summary>
        /// Holds one tip read from the XML file: owner, name and stored Location text. LocationX
        /// and LocationY have their own backing fields, separate from Location.
        /// </summary>
        public class XmlTip
        {
            string useridxml;
            string namexml;
            string pointx;
            string pointy;
            public string userid
            {
                get { return useridxml; }
                set { useridxml = value; }
            }
            public string name
            {
                get { return namexml; }
                set { namexml = value; }
            }
            public string LocationX
            {
                get { return pointx; }
                set { pointx = value; }
            }
            public string LocationY
            {
                get { return pointy; }
                set { pointy = value; }
            }
            public string Location { get; set; }

        }

        /// <summary>
        /// Set from the data dictionary each time a Locator is constructed, so every new instance
        /// runs a database query. It holds the comma-separated service names used by the combined
        /// search in _Locator_mapgis.
        /// </summary>
        public string AddrGisServerNames = GetDataDictValue("AddrGisServerNames");

        /// <summary>
        /// A scheduled task that deletes the file whose path arrives as its parameter.
        /// </summary>
        public class FileDelete : Task
        {
            public FileDelete(ISchedule schedule): base(schedule)
            { 
            }
            public override void Execute(object param)
            {
                // The base Execute runs first. The file is then deleted if it still exists, and
                // any error is swallowed so a locked or already-removed file does not fail the
                // task.
                base.Execute(param);
                try
                {
                     if (File.Exists(param as string))
                        {
                            File.Delete(param as string);
                        }
                }
                catch
                { }
            }
        }
    }
}
