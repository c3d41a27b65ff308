/*
 * Serves the hydrant, valve and well-cover endpoints of the IREST service. The hydrant lookup and
 * history methods build SQL strings, quoting every caller value through SqlValue. They turn each
 * result row into a name-to-string dictionary inside a ResultsNew, which is serialized to JSON
 * with Json.NET and returned as a raw WCF text Message. The statistics methods mostly create a
 * FireHydrantEWM or ValveSpecial, receive errMsg and statusCode through out parameters, and copy
 * them into the say part of a Status or Results. getHydrantInfo can also query the GIS map service
 * through AppScanOper, write the feature's attributes back to 消防栓台账表 and then re-read that table.
 * The static dictionaryData field, read once, decides which keys getHydrantInfo returns.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.IO;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using Newtonsoft.Json;
using CityServer.Lawer;
using CityServer.LogManager;
using CityWorkFlow.Module;
using TelnoDex;
using CityServer.MelriLio.DAL;
namespace CityServer.MelriLio
{
    /// <summary>
    /// Holds no instance state: each call builds its own result object, so the static
    /// dictionaryData field is the only data shared between requests.
    /// </summary>
    public class REST : IREST
    {
        /// <summary>
        /// A comma-separated list of column names, read from the workflow data dictionary the first
        /// time the type is used. getHydrantInfo uses it both as the output keys and as the columns
        /// it reads. Any exception thrown while this initializer runs becomes a
        /// TypeInitializationException, and no member of REST can then be used.
        /// </summary>
        private static string dictionaryData = WorkFlowSupport.getNodeFromDataDic("消防栓微信扫描详情", "智能消防栓").NODEVALUE;

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlValue(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal; for
            // example a'b becomes a''b. Null stays null, and string concatenation or interpolation
            // then renders it as an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 根据二维码获取消火栓详情
        /// </summary>
        /// <param name="hydrantCode">中心识别码</param>
        /// <returns></returns>
        public Message  getHydrantInfo (string hydrantCode)
        {
            // The code is logged before it is checked, so blank and failing requests are recorded
            // too.
            Logger.Append("微信小程序扫码", "智能消防栓", 1, "info", "hydrantCode:" + hydrantCode);
            // Every exit path below, including the catch, serializes this object. Errors go into
            // say, and records are added to getMe as dictionaries.
            ResultsNew results = new ResultsNew();

            try
            {
                // Null, empty and whitespace-only codes are rejected by throwing. The catch below
                // turns this into status EX1001 with this message as errMsg.
                if (string.IsNullOrWhiteSpace(hydrantCode))
                {
                    throw new Exception("未识别到消防栓二维码");
                }
                string errMsg = "";
                // The names are split on every call. Each name is read as a column from each row,
                // so a name with no matching column in 消防栓台账表 makes the DataRow indexer throw. A
                // name listed twice makes Dictionary.Add throw. Both cases end in EX1001.
                string[] names = dictionaryData.Split(',');
                // A scanned code can hold either the identification code or the hydrant number, so
                // both columns are matched against the same value. sqlStr is kept so the same
                // query can be run again after the GIS write-back.
                string sqlStr = "select * from 消防栓台账表 where (消防栓识别码='" + SqlValue(hydrantCode) + "' or 消防栓编号 = '" + SqlValue(hydrantCode) + "')";

                // The code treats a null table as a failed query and passes errMsg through as the
                // error text.
                DataTable dt = DataBaseHelper.ExecuteDataTable(sqlStr,out errMsg);
                if (dt == null)
                {
                    results.say.errMsg = errMsg;
                    // The first query reports CX1001 on failure. The re-query after the GIS update
                    // reports CX1002, so the client can tell which read failed.
                    results.say.statusCode = "CX1001";
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
                }
                // When no ledger row matches, the result is not an error: the caller gets one
                // record with every configured key. All values are blank except 消防栓识别码, which
                // echoes the scanned code. For example, names "消防栓识别码,本点号" and code ABC give
                // {消防栓识别码: ABC, 本点号: ""}.
                if (dt.Rows.Count == 0)
                {
                    Dictionary<string, string> d = new Dictionary<string, string>();
                    foreach (string s in names)
                    {
                        string val = "";
                        if (s == "消防栓识别码")
                        {
                            val = hydrantCode;
                        }
                        d.Add(s, val);
                    }
                    results.getMe.Add(d);
                }
                else
                {
                    // Only the first matching row decides whether GIS enrichment runs. Every
                    // matching row is still returned later.
                    DataRow dr = dt.Rows[0];
                    string 本点号 = DBTool.ToString(dr["本点号"]);
                    string gis编号 = DBTool.ToString(dr["GIS编号"]);
                    // Enrichment runs only when the row has a GIS编号 but no 本点号. Rows that already
                    // have 本点号, or that have no GIS编号, never contact the map service.
                    if (string.IsNullOrWhiteSpace(本点号) && !string.IsNullOrWhiteSpace(gis编号))
                    {
                        //查询消防栓图层
                        CityServer.DataTypes.MapServiceInfo mapServiceInfo =
                            Lawer.GISServerK9.supportClasses.GISServerK9ClientUtils.GetMapServiceInfoByName(
                                ConfigurationManager.AppSettings["MapServerName"]);
                        // The map service is found by the MapServerName app setting. Its host and
                        // port, together with ClientInfo.GetClientIP(), set up the query client.
                        Lawer.GISServerK9.QueryOperClient queryOperClient =
                            new Lawer.GISServerK9.QueryOperClient(mapServiceInfo.GetGISServerIP(),
                                mapServiceInfo.GetGISServerPort(),
                                Common.supportClasses.ClientInfo.GetClientIP());
                        // The candidate layers come from the comma-separated
                        // AppScanOper.layerNames. GisQueryFeature receives all of them along with
                        // the GIS编号, and returns a feature or null. Through layerName it gives
                        // back the layer name that is later stored as GIS图层.
                        string[] layerNames = AppScanOper.layerNames.Split(',');
                        string layerName = "";
                        CityServer.DataTypes.Feature ft = AppScanOper.GisQueryFeature(layerNames, gis编号, mapServiceInfo, queryOperClient, out layerName);

                        if (ft != null) //如果中心系统中有对应的GIS编号，则处理
                        {
                            // Any attribute the feature lacks becomes an empty string, not null.
                            // The update below can therefore write '' over an existing ledger
                            // value.
                            本点号 = ft.attributes.Keys.Contains("本点号") ? DBTool.ToString(ft.attributes["本点号"]) : "";
                            var 安装日期 = ft.attributes.Keys.Contains("安装日期") ? DBTool.ToString(ft.attributes["安装日期"]) : "";
                            var 位置 = ft.attributes.Keys.Contains("位置") ? DBTool.ToString(ft.attributes["位置"]) : "";
                            var 所在位置 = ft.attributes.Keys.Contains("所在位置") ? DBTool.ToString(ft.attributes["所在位置"]) : "";
                            var 厂家 = ft.attributes.Keys.Contains("厂家") ? DBTool.ToString(ft.attributes["厂家"]) : "";
                            // Writes the layer name, 本点号, 厂家, 位置 and 所在位置 to every ledger row that
                            // shares this GIS编号, not only to the row that was scanned.
                            DataBaseHelper.ExecuteNonQuery($@"update [消防栓台账表] set GIS图层='{SqlValue(layerName)}'
                            , 本点号='{SqlValue(本点号)}',厂家='{SqlValue(厂家)}',位置='{SqlValue(位置)}',所在位置='{SqlValue(所在位置)}' 
                            where GIS编号='{SqlValue(gis编号)}'");
                        }
                        // The ledger is read again so the response shows the values just written.
                        // This runs even when no feature was found, and it replaces dt.
                        dt = DataBaseHelper.ExecuteDataTable(sqlStr, out errMsg);
                    }
                    // Only the re-query can make dt null at this point, because a null first
                    // result has already returned above.
                    if (dt == null)
                    {
                        results.say.errMsg = errMsg;
                        results.say.statusCode = "CX1002";
                        return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
                    }
                    // Each matching row becomes one dictionary, with the configured names as keys
                    // in their configured order.
                    foreach (DataRow getMe in dt.Rows)
                    {
                        Dictionary<string, string> d = new Dictionary<string, string>();
                        for (var i = 0; i < names.Length; i++)
                        {
                            string name = names[i];
                            // Each cell is converted with DBTool.ToString. Blank results then fall
                            // back to related ledger columns.
                            string val = DBTool.ToString(getMe[names[i]]);
                            if (string.IsNullOrWhiteSpace(val))
                            {
                                // The fallbacks are: 所在道路 takes 位置, 详细地址 takes 所在位置, 生产厂家 takes
                                // 厂家, and 消防栓识别码 takes the scanned code. Other blank names stay
                                // blank. For example, a row with an empty 所在道路 and 位置 = X is
                                // returned with 所在道路 = X.
                                switch (name)
                                {
                                    case "所在道路":
                                        val = DBTool.ToString(getMe["位置"]);
                                        break;
                                    case "详细地址":
                                        val = DBTool.ToString(getMe["所在位置"]);
                                        break;
                                    case "生产厂家":
                                        val = DBTool.ToString(getMe["厂家"]);
                                        break;
                                    case "消防栓识别码":
                                        val = hydrantCode;
                                        break;
                                }
                            }
                            d.Add(name, val);
                        }
                        results.getMe.Add(d);
                    }
                }
                // On success, say is left as ResultsNew created it. The JSON is sent as raw text
                // with an explicit UTF-8 content type rather than through WCF serialization.
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
            }
            catch (Exception ex)
            {
                // Every exception ends here with EX1001 and the bare exception message. This
                // covers the blank-code check, GIS and database errors, and missing columns.
                results.say.errMsg = ex.Message;
                results.say.statusCode = "EX1001";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
            }
        }

        /// <summary>
        /// 获取消火栓操作记录信息
        /// </summary>
        /// <param name="hydrantCode"></param> 消防栓识别码
        /// <param name="operateType"></param> 查询记录类型 1：巡检记录 2：设备养护记录 3：故障上报记录
        /// <returns></returns>
        public Message getHydrantOperations(string hydrantCode, int operateType)
        {
            ResultsNew results = new ResultsNew();

            string errMsg = "";
            try
            {
                
                // 1, 2 and 3 select 巡检消防栓记录表, 设备养护消防栓记录表 and 普查问题上报事件表, matching the record types
                // in the doc comment. The table name is built into the query text.
                string tableName = "";
                switch (operateType)
                {
                    case 1:
                        tableName = "巡检消防栓记录表";
                        break;
                    case 2:
                        tableName = "设备养护消防栓记录表";
                        break;
                    case 3:
                        tableName = "普查问题上报事件表";
                        break;
                }

                // Records are tied to the ledger by GIS编号. Because the where clause tests t1
                // columns, only records whose GIS编号 has a ledger row matching this code, by
                // identification code or by number, are returned.
                DataTable dt = DataBaseHelper.ExecuteDataTable($"select t.* from {tableName} t left join [消防栓台账表] t1 on t1.GIS编号=t.GIS编号 where (t1.消防栓识别码='{SqlValue(hydrantCode)}' or t1.消防栓编号 ='{SqlValue(hydrantCode)}')", out errMsg);
                // Here a failure is detected by a non-empty errMsg rather than by a null table,
                // unlike getHydrantInfo.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.errMsg = errMsg;
                    results.say.statusCode = "CX1001";
                    return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results),
                        "application/json; charset=utf-8");
                }
                // Event reports return a fixed set of 13 columns, and all of them must exist in
                // the table. The two record tables return every column they have.
                if (tableName == "普查问题上报事件表")
                {
                    //获取巡检事件
                    string[] dicNames = { "上报人部门","上报人名称", "上报时间", "联系人", "现场图片", "事件类型", "事件内容", "事件地址", "事件描述", "处理结果", "回复人", "回复时间", "现场负责人" };
                    foreach (DataRow dr in dt.Rows)
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        for (var i = 0; i < dicNames.Length; i++)
                        {
                            string name = dicNames[i];
                            string val = DBTool.ToString(dr[name]);
                            dic.Add(name, val);
                        }
                        results.getMe.Add(dic);
                    }
                }
                else
                {
                    // The keys are taken from the result's own columns, so they follow whatever
                    // t.* yields for the chosen table.
                    string[] dicNames = new string[dt.Columns.Count];
                    for (var i = 0; i < dt.Columns.Count; i++)
                    {
                        dicNames[i] = dt.Columns[i].ColumnName;
                    }
                    foreach (DataRow dr in dt.Rows)
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        for (var i = 0; i < dicNames.Length; i++)
                        {
                            string name = dicNames[i];
                            string val = DBTool.ToString(dr[name]);
                            dic.Add(name, val);
                        }
                        results.getMe.Add(dic);
                    }
                }
                //添加记录到小程序扫码记录表
                if (errMsg == "" && operateType == 3)
                {
                    // Formatted as yyyy-MM-dd HH:mm:ss so it can be placed directly in the SQL
                    // string literal.
                    string nowtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    DataBaseHelper.ExecuteNonQuery($"insert into 小程序扫码记录表 (recordTime,type,hydrantCode) values ('{nowtime}',1,'{SqlValue(hydrantCode)}')");
                }
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results),
                    "application/json; charset=utf-8");
            }
            catch (Exception ex)
            {
                // This method prefixes the exception message, whereas getHydrantInfo returns it
                // bare.
                results.say.errMsg = "异常报错：" + ex.Message;
                results.say.statusCode = "EX1001";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results),
                    "application/json; charset=utf-8");
            }
        }

        /// <summary>
        /// 获取最近消防栓上报记录
        /// </summary>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Message getHydrantOperationList(int pageSize)
        {
            ResultsNew results = new ResultsNew();

            string errMsg = "";
            try
            {

                // TOP(pageSize) caps the number of rows, and the newest 上报时间 comes first. A null
                // 是否删除 counts as not deleted. For example, pageSize 10 returns at most the ten
                // most recent non-deleted 消防栓 events.
                DataTable dt = DataBaseHelper.ExecuteDataTable($"select TOP({pageSize}) * from 普查问题上报事件表 where (是否删除= 0 or 是否删除 is null) and  事件类型 = '消防栓'  order by 上报时间 desc", out errMsg);
                // On a database error the response still goes out, with CX1001 and an empty getMe.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.errMsg = errMsg;
                    results.say.statusCode = "CX1001";
                }
                else
                {
                    //获取巡检事件
                    string[] dicNames = { "上报人名称", "上报时间", "联系人", "现场图片", "事件类型", "事件内容", "事件状态", "事件地址", "事件描述", "处理结果",  "回复人", "回复时间", "现场负责人" };
                    // Each row maps the same 13 names. Compared with the type-3 branch of
                    // getHydrantOperations, this list has 事件状态 and drops 上报人部门.
                    foreach (DataRow dr in dt.Rows)
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        for (var i = 0; i < dicNames.Length; i++)
                        {
                            string name = dicNames[i];
                            string val = DBTool.ToString(dr[name]);
                            dic.Add(name, val);
                        }
                        results.getMe.Add(dic);
                    }
                }
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results),
                    "application/json; charset=utf-8");
            }
            catch (Exception ex)
            {
                results.say.errMsg = "异常报错：" + ex.Message;
                results.say.statusCode = "EX1001";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results),
                    "application/json; charset=utf-8");
            }
        }

        /// <summary>
        /// 消火栓故障上报表
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public Status FireHydrantEventReport(Stream requestData)
        {
            // The initial values never reach the client, because C# requires FireHydrantEWM to
            // assign both out parameters.
            string statusCode = "0000";
            string errMsg = "";
            Status status = new Status();
            FireHydrantEWM fireHydrantEWM = new FireHydrantEWM();
            // The request body stream is handed to FireHydrantEWM without being read here. Its
            // outcome comes back only through errMsg and statusCode.
            fireHydrantEWM.FireHydrantEventReport(requestData, out errMsg, out statusCode);
            status.errMsg = errMsg;
            status.statusCode = statusCode;
            return status;
        }

        /// <summary>
        /// 消火栓巡检记录
        /// </summary>
        /// <returns></returns>
        public Status getHydrantRecordNum(string dateFrom, string dateTo)
        {
            string statusCode = "0000";
            string errMsg = "";
            Status status = new Status();
            FireHydrantEWM fireHydrantEWM = new FireHydrantEWM();
            // Whatever FireHydrantEWM returns is stored in info. The date strings pass through
            // unchanged.
            status.info = fireHydrantEWM.getHydrantRecordNum(dateFrom, dateTo, out errMsg, out statusCode);
            status.errMsg = errMsg;
            status.statusCode = statusCode;
            return status;
        }
        /// <summary>
        /// 消防栓扫码获取信息
        /// </summary>
        /// <param name="hydrantCode"></param> 消防栓编号，对应GIS编号或消防栓编号
        /// <returns></returns>
        public Message AppScanGetHydrantInfo(string hydrantCode, string xy, string tolerance)
        {
            // All three arguments pass to AppScanOper as unparsed strings, and its Message is
            // returned as built.
            Message message = AppScanOper.AppScanGetHydrantInfo(hydrantCode,xy,tolerance);

            return message;
        }
        /// <summary>
        /// 扫码修改消防栓信息
        /// </summary>
        /// <param name="userID"></param> 记录操作人姓名
        /// <param name="hydrantCode"></param> 消防栓编号
        /// <param name="gisCode"></param> GIS编号
        /// <param name="tvs"></param> 要修改的属性表
        /// <returns></returns>
        public Status AppScanUpdateHydrantInfo(string userID, string hydrantCode, string gisCode, List<TableValue> tvs)
        {
            // The update and the Status that reports it are both produced by AppScanOper.
            return AppScanOper.AppScanUpdateHydrantInfo(userID,hydrantCode,gisCode,tvs);
        }

        /// <summary>
        /// 扫码绑定消防栓信息并更新GIS本点号
        /// </summary>
        /// <param name="userID"></param> 记录操作人姓名
        /// <param name="hydrantCode"></param> 消防栓编号
        /// <param name="gisCode"></param> GIS编号
        /// <param name="tvs"></param> 要修改的属性表
        /// <returns></returns>
        public Status AppScanBindHydrantInfo(string userID, string hydrantCode, string gisCode, List<TableValue> tvs)
        {
            // Binding and the 本点号 update happen in AppScanOper, whose Status is returned
            // unchanged.
            return AppScanOper.AppScanBindHydrantInfo(userID,hydrantCode,gisCode,tvs);
        }

        /// <summary>
        /// 扫码解绑消防栓信息
        /// </summary>
        /// <param name="hydrantCode"></param>  消防栓编号
        /// <param name="gisCode"></param> GIS编号
        /// <returns></returns>
        public Status AppScanUnBindHydrantInfo(string hydrantCode, string gisCode)
        {
            // Unbinding needs no user or attributes, only the two codes.
            return AppScanOper.AppScanUnBindHydrantInfo(hydrantCode, gisCode);
        }

        /// <summary>
        /// 消火栓故障统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<FieldAndNumber> GetFaultDistribution(string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<FieldAndNumber> results = new Results<FieldAndNumber>();
            FireHydrantEWM fireHydrantEWM = new FireHydrantEWM();
            // getMe and say are filled through the same return-plus-out-parameter pattern as the
            // other statistics wrappers.
            results.getMe = fireHydrantEWM.GetFaultDistribution(dateFrom,dateTo, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 获取所有故障种类
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllDistribution()
        {
            string errMsg = "";
            List<string> Res = new List<string>();
            // Reads the NODEVALUE, aliased to 事件内容, of dictionary entries named 消防栓 whose parent
            // node is 普查故障上报内容. Each value is one fault kind.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select NODEVALUE AS 事件内容  from SYSDATADICTIONARY where  PARENTID in (select NODEID from  SYSDATADICTIONARY  where NODENAME='普查故障上报内容') and NODENAME='消防栓'");
            foreach (DataRow dr in dt.Rows)
            {
                // errMsg only holds each value in turn. This method produces no error text.
                errMsg = DBTool.ToString(dr["事件内容"]);
                Res.Add(errMsg) ;
            }
            return Res;
        }

        /// <summary>
        /// 消火栓故障状态统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<FieldAndNumber> GetFaultState(string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<FieldAndNumber> results = new Results<FieldAndNumber>();
            FireHydrantEWM fireHydrantEWM = new FireHydrantEWM();
            // The date strings are passed on unparsed, and FireHydrantEWM supplies both the data
            // and the status.
            results.getMe = fireHydrantEWM.GetFaultState(dateFrom, dateTo, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 消火栓普查情况统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<CensusTaskNumber> GetCensusTaskNumber(string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<CensusTaskNumber> results = new Results<CensusTaskNumber>();
            FireHydrantEWM fireHydrantEWM = new FireHydrantEWM();
            // This follows the same wrapper pattern as GetFaultState, with a CensusTaskNumber
            // payload.
            results.getMe = fireHydrantEWM.GetCensusTaskNumber(dateFrom, dateTo, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 获取有消火栓图成果的点位集合
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public List<string> GetHydrantWithGeom(string dateFrom, string dateTo, string type)
        {
            string errMsg = "";
            string center = "";
            List<string> Res = new List<string>();
            // type adds one extra filter: notCensus gives IsArrive=0, isCensus gives IsArrive=1
            // and IsFeedback=0, and isFeedback gives IsFeedback=1. Any other value, null included,
            // adds no filter and returns every matching point.
            if (type == "notCensus")
            {
                center = " and IsArrive=0";//未普查
            }
            else if (type == "isCensus")
            {
                center = " and IsArrive=1 and IsFeedback=0";//市政普查
            }
            else if (type == "isFeedback")
            {
                center = " and IsFeedback=1";//综合普查
            }

            // Returns each distinct Geom of the 市政消防栓 task points whose task has IsExist = 1 and
            // an EndTime within dateFrom to dateTo, both ends inclusive.
            DataTable dt = DataBaseHelper.ExecuteDataTable($"select  distinct Geom  FROM  (SELECT * FROM CIV_PATROL_TASK_POINT where GisLayer = '市政消防栓' {center}) A " +
                $"join(SELECT ID FROM CIV_PATROL_TASK where  IsExist = 1 AND EndTime >= '{SqlValue(dateFrom)}' and EndTime<= '{SqlValue(dateTo)}' ) B on A.TaskID = B.ID");
            foreach (DataRow dr in dt.Rows)
            {
                // errMsg only holds each geometry string in turn.
                errMsg = DBTool.ToString(dr["Geom"]);
                Res.Add(errMsg);
            }
            return Res;
        }

        /// <summary>
        ///  数据汇总-消火栓摘要信息统计
        /// </summary>
        /// <returns></returns>
        public Results<FaultNormal> getHydrantFaultAndNormalNum()
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<FaultNormal> results = new Results<FaultNormal>();
            FireHydrantEWM fireHydrantEWM = new FireHydrantEWM();
            results.getMe = fireHydrantEWM.getHydrantFaultAndNormalNum(out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 普查完成、未普查、已反馈统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public List<string> getHydrantStateNum(string dateFrom, string dateTo)
        {
            List<string> Res = new List<string>();
            // These filters mirror GetHydrantWithGeom. The Yes filter does not exclude feedback,
            // so the 已普查 count includes every point that is also counted as 已反馈.
            string No = "and IsArrive=0",Yes= " and IsArrive=1", Yes1 = " and IsArrive=1 and IsFeedback=1";
            // Each count is of distinct Geom values, so several task points at the same geometry
            // count once.
            string errMsg = DBTool.ToString(DataBaseHelper.ExecuteScalar(
                $" select count(*)  from (select  distinct Geom  FROM  (SELECT * FROM CIV_PATROL_TASK_POINT where GisLayer = '市政消防栓' {No}) A " +
                $"join(SELECT ID FROM CIV_PATROL_TASK where  IsExist = 1 AND EndTime >= '{SqlValue(dateFrom)}' and EndTime<= '{SqlValue(dateTo)}' ) B on A.TaskID = B.ID) temp"));
            // Each entry has the form label,count. For example, twelve distinct unvisited
            // geometries give "未普查,12".
            string errMsg1 = "未普查,"+errMsg;
            Res.Add(errMsg1);
            errMsg = DBTool.ToString(DataBaseHelper.ExecuteScalar(
                $" select count(*) from (select  distinct Geom  FROM  (SELECT * FROM CIV_PATROL_TASK_POINT where GisLayer = '市政消防栓' {Yes}) A " +
                $"join(SELECT ID FROM CIV_PATROL_TASK where  IsExist = 1 AND EndTime >= '{SqlValue(dateFrom)}' and EndTime<= '{SqlValue(dateTo)}' ) B on A.TaskID = B.ID) temp"));
            // The second entry is always 已普查 and the third always 已反馈, so a client can read them
            // by position.
            errMsg1 = "已普查," + errMsg;
            Res.Add(errMsg1);
            errMsg = DBTool.ToString(DataBaseHelper.ExecuteScalar(
                $" select count(*) from (select  distinct Geom  FROM  (SELECT * FROM CIV_PATROL_TASK_POINT where GisLayer = '市政消防栓' {Yes1}) A " +
                $"join(SELECT ID FROM CIV_PATROL_TASK where  IsExist = 1 AND EndTime >= '{SqlValue(dateFrom)}' and EndTime<= '{SqlValue(dateTo)}' ) B on A.TaskID = B.ID) temp"));
            errMsg1 = "已反馈," + errMsg;
            Res.Add(errMsg1);
            return Res;
        }

        /// <summary>
        /// 消防栓巡线任务执行情况统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public List<ArriveAndFeedModal> GetJZManArriveAndFeedNum(string dateFrom, string dateTo)
        {
            FireHydrantEWM fireHydrantEWM = new FireHydrantEWM();
            // Unlike the other wrappers, this returns no status or error text, only the list that
            // FireHydrantEWM builds.
            return fireHydrantEWM.GetJZManArriveAndFeedNum(dateFrom, dateTo);
        }
        /// <summary>
        /// 获取故障消火栓集合
        /// </summary>
        /// <returns></returns>
        public List<GSXY> GetFaultHydrantWithGeom()
        {
         
            List<GSXY> Res = new List<GSXY>();
            // Finds the distinct GIS编号 values with at least one 市政消防栓 report in state 待处理 or 处理中,
            // then joins them to the ledger for 坐标位置. A GIS编号 with several ledger rows yields one
            // entry per row.
            DataTable dt = DataBaseHelper.ExecuteDataTable($"select B.坐标位置,B.GIS编号 from  (select distinct GIS编号 from 普查问题上报事件表 where GIS图层='市政消防栓' and (事件状态='待处理' or 事件状态='处理中')) A join 消防栓台账表 B on A.GIS编号 = B.GIS编号 ");
            foreach (DataRow dr in dt.Rows)
            {
                GSXY gsxy = new GSXY();
                // geom holds the ledger's 坐标位置 text exactly as stored.
                gsxy.geom = DBTool.ToString(dr["坐标位置"]);
                gsxy.GIS编号 = DBTool.ToString(dr["GIS编号"]);
                Res.Add(gsxy);
            }
            return Res;
        }
        #region 阀门
        /// <summary>
        /// 阀门管理统计页面摘要信息
        /// </summary>
        /// <returns></returns>
        public Results<GSSummary> getVSGSSummary(string dateFrom, string dateTo)
        {
            Results<GSSummary> results = new Results<GSSummary>();
            string errMsg = "";
            string statusCode = "0000";
            ValveSpecial valveSpecial = new ValveSpecial();
            // ValveSpecial follows the FireHydrantEWM pattern: data comes back as the return
            // value, and errMsg and statusCode come through out parameters.
            results.getMe =valveSpecial.getVSGSSummary(dateFrom, dateTo, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// Like getVSGSSummary, but it also passes name and type to ValveSpecial and returns plain
        /// strings.
        /// </summary>
        public Results<string> getVSGSSummaryWithName(string dateFrom, string dateTo, string name, string type)
        {
            Results<string> results = new Results<string>();
            string errMsg = "";
            string statusCode = "0000";
            ValveSpecial valveSpecial = new ValveSpecial();
            results.getMe = valveSpecial.getVSGSSummaryWithName(dateFrom, dateTo, name, type, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 养护情况统计
        /// </summary>
        /// <returns></returns>
        public Results<BDSpread> getVSBDSpread()
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<BDSpread> results = new Results<BDSpread>();
            ValveSpecial valveSpecial = new ValveSpecial();
            // This takes no date range, so the figures come from ValveSpecial alone.
            results.getMe = valveSpecial.getVSBDSpread(out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 阀门按区县分布
        /// </summary>
        /// <returns></returns>
        public Results<BDSpreadType> GetVSDistribution()
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<BDSpreadType> results = new Results<BDSpreadType>();
            ValveSpecial valveSpecial = new ValveSpecial();
            // The distribution entries are built by ValveSpecial and returned unchanged.
            results.getMe = valveSpecial.GetVSDistribution(out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 阀门养护统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<ArriveAndFeedModal> GSStatistics(string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<ArriveAndFeedModal> results = new Results<ArriveAndFeedModal>();
            ValveSpecial valveSpecial = new ValveSpecial();
            // Both dates pass through as strings, and ValveSpecial builds the per-person entries.
            results.getMe = valveSpecial.GSStatistics(dateFrom, dateTo, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }
        #endregion
        #region 井盖
        /// <summary>
        /// 井盖数据汇总信息
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<NameAndValue> getBDSummary(string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<NameAndValue> results = new Results<NameAndValue>();
            ValveSpecial valveSpecial = new ValveSpecial();
            // The well-cover summary also comes from ValveSpecial, using the same out-parameter
            // pattern.
            results.getMe = valveSpecial.getBDSummary(dateFrom, dateTo, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// Like getBDSummary, but it also passes name and returns plain strings.
        /// </summary>
        public Results<string> getBDSummaryWithName(string dateFrom, string dateTo, string name)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<string> results = new Results<string>();
            ValveSpecial valveSpecial = new ValveSpecial();
            results.getMe = valveSpecial.getBDSummaryWithName(dateFrom, dateTo, name, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 井盖统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<NameAndValue> getBDStatistics(string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<NameAndValue> results = new Results<NameAndValue>();
            ValveSpecial valveSpecial = new ValveSpecial();
            // The NameAndValue pairs are built by ValveSpecial and copied into getMe unchanged.
            results.getMe = valveSpecial.getBDStatistics(dateFrom, dateTo, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 井盖更换、维护详情
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<List<string>> getBDDetails(string dateFrom, string dateTo)
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<List<string>> results = new Results<List<string>>();
            ValveSpecial valveSpecial = new ValveSpecial();
            // Each detail entry is itself a list of strings, as ValveSpecial returns it.
            results.getMe = valveSpecial.getBDDetails(dateFrom, dateTo, out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }
        #endregion

        #region 消火栓统计
        /// <summary>
        /// 管理业绩摘要信息
        /// </summary>
        /// <returns></returns>
        public Results<GSTaskManage> getGSTaskManage()
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<GSTaskManage> results = new Results<GSTaskManage>();
            ValveSpecial valveSpecial = new ValveSpecial();
            // This takes no arguments, so the summary covers whatever ValveSpecial selects.
            results.getMe = valveSpecial.getGSTaskManage(out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }

        /// <summary>
        /// 阀门正常/故障摘要信息
        /// </summary>
        /// <returns></returns>
        public Results<FaultNormal> getVSFaultAndNormalNum()
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<FaultNormal> results = new Results<FaultNormal>();
            ValveSpecial valveSpecial = new ValveSpecial();
            // The FaultNormal entries come from ValveSpecial, and its status is copied into say.
            results.getMe = valveSpecial.getVSFaultAndNormalNum(out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }
        /// <summary>
        /// 阀门图形
        /// </summary>
        /// <returns></returns>
        public Results<string> GetVSWithGeom()
        {
            string errMsg = "";
            string statusCode = "0000";
            Results<string> results = new Results<string>();
            ValveSpecial valveSpecial = new ValveSpecial();
            // The geometry strings come from ValveSpecial, wrapped in the same Results envelope.
            results.getMe = valveSpecial.GetVSWithGeom(out errMsg, out statusCode);
            results.say.errMsg = errMsg;
            results.say.statusCode = statusCode;
            return results;
        }
        #endregion
        /// <summary>
        /// 消火栓历史记录
        /// </summary>
        /// <param name="GIScode"></param>
        /// <returns></returns>
        public Message getfaultListALMELIX(string GIScode)
        {
            ResultsNew results = new ResultsNew();


            string errMsg = "";
            try
            {

                // TOP 1 with ORDER BY 更新时间 DESC keeps only the most recently updated open (待处理 or
                // 处理中), non-deleted 消防栓 report for this GIS编号. getMe therefore holds zero or one
                // entry. The embedded line break is only whitespace in the SQL.
                DataTable dt = DataBaseHelper.ExecuteDataTable($" select Top 1 * from 普查问题上报事件表 where GIS编号 = '{SqlValue(GIScode)}' and (是否删除= 0 or 是否删除 is null)\r\n  " +
                    $"and  事件类型 = '消防栓'and (事件状态='待处理' or 事件状态='处理中')  order by 更新时间 desc", out errMsg);
                // On a database error the response still goes out, with CX1001 and an empty getMe.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.errMsg = errMsg;
                    results.say.statusCode = "CX1001";
                }
                else
                {
                    //获取巡检事件
                    string[] dicNames = { "上报人名称", "上报时间", "上报人部门", "联系人", "现场图片", "事件类型", "事件内容", "事件状态", "事件地址", "事件描述", "处理结果", "回复人", "回复时间", "现场负责人" };
                    // This list has fourteen names, carrying both 上报人部门 and 事件状态. Every one must
                    // exist as a column, or the row lookup throws into the catch.
                    foreach (DataRow dr in dt.Rows)
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        for (var i = 0; i < dicNames.Length; i++)
                        {
                            string name = dicNames[i];
                            string val = DBTool.ToString(dr[name]);
                            dic.Add(name, val);
                        }
                        results.getMe.Add(dic);
                    }
                }
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results),
                    "application/json; charset=utf-8");
            }
            catch (Exception ex)
            {
                // The exception message gets the same prefix as in the other list methods, with
                // status EX1001.
                results.say.errMsg = "异常报错：" + ex.Message;
                results.say.statusCode = "EX1001";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results),
                    "application/json; charset=utf-8");
            }
        }
    }
}
