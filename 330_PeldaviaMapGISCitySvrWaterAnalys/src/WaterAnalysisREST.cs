/*
 * Exposes water analysis operations as WCF REST endpoints. Each call goes to the matching
 * underscore method inherited from WaterAnalyzerService, which picks a plugin factory by map
 * server name. Plain methods pass their query arguments straight through. Post variants first read
 * the request body as UTF-8 and turn it into a NameValueCollection, then percent-decode each
 * expected key and default absent keys to an empty string before making the same forward. Only
 * GetRealtimeDataAll and GetHistoryTop post-process the result: they trim the first table to the
 * requested columns and serialize it to JSON. The class has no fields, so concurrent calls share
 * none of its own state.
 */
namespace Peldavia.MapGISCitySvr.WaterAnalysis
{
    using Robot;
    using System;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Collections.Specialized;
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using Peldavia.MapGISCitySvr.Lawer.Base;


    /// <summary>
    /// Multiple concurrency lets WCF run several requests on one instance at once. Every method
    /// here keeps its data in locals, so nothing in this class needs locking. ASP.NET compatibility
    /// is allowed but not required, so the service runs with it on or off.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple), AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class WaterAnalysisREST : WaterAnalyzerService, IWaterAnalysisREST
    {
        /// <summary>
        /// Lowercases the map server name before forwarding, so the plugin method also receives the
        /// lowercase form. InstanceWaterAnalysis lowercases only its own copy for the lookup. A
        /// null name throws NullReferenceException here, before any lookup happens.
        /// </summary>
        public string GetRealtimeDataByStationName(string mapServerName, string stationName, string tag)
        {
            return base._GetRealtimeDataByStationName(mapServerName.ToLower(), stationName, tag);
        }

        /// <summary>
        /// Uses the same lowercasing as GetRealtimeDataByStationName. start and end are forwarded
        /// as raw strings, so the plugin alone decides which formats it accepts.
        /// </summary>
        public string GetHistoryByNameAndTimespan(string mapServerName, string stationName, string start, string end, string tag)
        {
            return base._GetHistoryByNameAndTimespan(mapServerName.ToLower(), stationName, start, end, tag);
        }

        /// <summary>
        /// Follows the same lowercase-and-forward pattern as GetHistoryByNameAndTimespan, but takes
        /// no tag argument.
        /// </summary>
        public string GetYYHistoryByNameAndTimespan(string mapServerName, string stationName, string start, string end)
        {
            return base._GetYYHistoryByNameAndTimespan(mapServerName.ToLower(), stationName, start, end);
        }

        public SingleUserWaterUseHistory GetUserWaterUseHistory(string mapServerName, string UserNo, string StartDate, string EndDate)
        {
            // Lowercasing into the parameter has the same effect as the inline ToLower in the
            // methods above: the plugin sees the lowercase name.
            mapServerName = mapServerName.ToLower();
            return base._GetUserWaterUseHistory(mapServerName, UserNo, StartDate, EndDate);
        }

        /// <summary>
        /// Returns the realtime rows as JSON. When fields is non-empty, only the columns it names
        /// are kept. The server name is not lowercased here, so the plugin receives it exactly as
        /// sent.
        /// </summary>
        public string GetRealtimeDataAll(string mapServerName, string fields, string xy, string tag)
        {
            try
            {
                // Only the first table of the returned DataSet is used and any further tables are
                // ignored. A DataSet with no tables makes Tables[0] throw, which ends in the catch
                // below.
                DataTable dt = _GetRealtimeDataAll(mapServerName, fields, xy, tag).Tables[0];
                if (!string.IsNullOrEmpty(fields))
                {
                    // Names are matched exactly and case-sensitively, with no trimming. Fields
                    // "ID,Name" on columns ID, Name, X, Y removes X and Y. Fields "ID, Name" keeps
                    // only ID, because " Name" with its leading space matches no column.
                    string[] fs = fields.Split(',');
                    // Columns to drop are collected first and removed afterwards, because removing
                    // from dt.Columns inside the foreach over it would throw
                    // InvalidOperationException.
                    System.Collections.Generic.List<DataColumn> dcs = new System.Collections.Generic.List<DataColumn>();
                    foreach (DataColumn d in dt.Columns)
                    {
                        if (!fs.Contains<string>(d.ColumnName))
                        {
                            dcs.Add(d);
                        }
                    }
                    dcs.ForEach(r => dt.Columns.Remove(r));
                }
                return dt.ToJson();
            }
            catch
            { 
            // Every exception ends here as an empty string, including the FaultException raised
            // for an unknown server name. A caller therefore gets "" rather than a fault.
            return "";
            }
        }
        /// <summary>
        /// Works like GetRealtimeDataAll, but also keeps the sort column even when field does not
        /// name it. field, top, sortfield, stationfield and station all reach the plugin as
        /// unparsed strings.
        /// </summary>
        public string GetHistoryTop(string mapServerName, string field, string top, string sortfield, string stationfield, string station, string tag)
        {
            try
            {
                DataTable dt = _GetHistoryTop(mapServerName, field, top, sortfield, stationfield, station, tag).Tables[0];
                if (!string.IsNullOrEmpty(field))
                {
                    string[] fs = field.Split(',');
                    System.Collections.Generic.List<DataColumn> dcs = new System.Collections.Generic.List<DataColumn>();
                    foreach (DataColumn d in dt.Columns)
                    {
                        if (!fs.Contains<string>(d.ColumnName))
                        {
                            // Example: field "Value" and sortfield "Time" on columns Station,
                            // Time, Value keeps Time and Value and drops Station.
                            if (d.ColumnName != sortfield)
                                dcs.Add(d);
                        }
                    }
                    dcs.ForEach(r => dt.Columns.Remove(r));
                }
                return dt.ToJson();
            }
            catch
            {
                // As in GetRealtimeDataAll, any failure, an invalid server name included, yields
                // an empty string.
                return "";
            }
        }

        /// <summary>
        /// (Restful方法)增加水司绑定关系，
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="UserIDs"></param>
        /// <param name="LayerName"></param>
        /// <param name="EquipID"></param>
        /// <param name="operatorID"></param>
        /// <param name="operatorName"></param>
        /// <returns></returns>
        public Rnt BindUserToEquip(string mapServerName, string UserIDs, string LayerName, string EquipID, string operatorID, string operatorName)
        {
            // mapServerName is forwarded without lowercasing. The underscore method lowercases it
            // only for validation and plugin lookup and does not hand it to the plugin's
            // BindUserToEquip.
            return base._BindUserToEquip(mapServerName, UserIDs, LayerName, EquipID, operatorID, operatorName);
        }

        /// <summary>
        /// (Restful方法 Post方式调用)增加水司绑定关系，
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Rnt BindUserToEquipPost(string mapServerName, Stream stream)
        {
            // Reads the whole body as UTF-8 and gives the text to Tools.FillFromString, whose
            // NameValueCollection supplies the keys read below. Every Post method in this class
            // starts with this same read.
            NameValueCollection p = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            // A key missing from the body becomes an empty string instead of null. A present value
            // goes through Uri.UnescapeDataString, which decodes %XX escapes but leaves a plus
            // sign alone: "a%20b" becomes "a b" while "a+b" stays "a+b".
            string UserIDs =p["UserIDs"] != null ? Uri.UnescapeDataString(p["UserIDs"].ToString()) : "";
            string LayerName = p["LayerName"] != null ? Uri.UnescapeDataString(p["LayerName"].ToString()) : "";
            string EquipID = p["EquipID"] != null ? Uri.UnescapeDataString(p["EquipID"].ToString()) : "";
            string operatorID = p["operatorID"] != null ? Uri.UnescapeDataString(p["operatorID"].ToString()) : "";
            string operatorName = p["operatorName"] != null ? Uri.UnescapeDataString(p["operatorName"].ToString()) : "";
            // Ends in the same call as the GET form, so both routes share one binding path with
            // identical arguments.
            return base._BindUserToEquip(mapServerName, UserIDs, LayerName, EquipID, operatorID, operatorName);
        }

        /// <summary>
        /// (Restful方法)解绑水司绑定关系，
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="UserIDs"></param>
        /// <param name="operatorID"></param>
        /// <param name="operatorName"></param>
        /// <returns></returns>
        public Rnt UnbindUserToEquip(string mapServerName, string UserIDs, string operatorID, string operatorName)
        {
            // Forwards without lowercasing, the same as BindUserToEquip.
            return base._UnbindUserToEquip(mapServerName, UserIDs, operatorID, operatorName);
        }

        /// <summary>
        /// (Restful方法 Post方式调用)解绑水司绑定关系，
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Rnt UnbindUserToEquipPost(string mapServerName, Stream stream)
        {
            // Reads only UserIDs, operatorID and operatorName. Any other keys in the body are
            // ignored.
            NameValueCollection p = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            string UserIDs = p["UserIDs"] != null ? Uri.UnescapeDataString(p["UserIDs"].ToString()) : "";
            string operatorID = p["operatorID"] != null ? Uri.UnescapeDataString(p["operatorID"].ToString()) : "";
            string operatorName = p["operatorName"] != null ? Uri.UnescapeDataString(p["operatorName"].ToString()) : "";
            return base._UnbindUserToEquip(mapServerName, UserIDs, operatorID, operatorName);
        }

        /// <summary>
        /// (Restful方法)查询绑定操作日志
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public BindLogResult QueryBindLog(string mapServerName, string startDate, string endDate)
        {
            // The date strings are forwarded unparsed, so their accepted format is decided by the
            // plugin.
            return base._QueryBindLog(mapServerName, startDate, endDate);
        }

        /// <summary>
        /// (Restful方法)查询用户信息
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="IsBinded"></param>
        /// <param name="Paging"></param>
        /// <param name="MeterBook"></param>
        /// <param name="Address"></param>
        /// <param name="UserName"></param>
        /// <param name="UserID"></param>
        /// <param name="MeterNum"></param>
        /// <param name="WhereStr"></param>
        /// <param name="OrderBy"></param>
        /// <param name="SortType"></param>
        /// <returns></returns>
        public QueryUserResult QueryUserInfo(string mapServerName, string IsBinded, string Paging, string MeterBook, string Address, string UserName, string UserID, string MeterNum, string WhereStr, string OrderBy, string SortType)
        {
            // All eleven filters arrive as strings and are forwarded without parsing. Empty or
            // omitted query values reach the plugin as they came in.
            return base._QueryUserInfo(mapServerName, IsBinded, Paging, MeterBook, Address, UserName, UserID, MeterNum, WhereStr, OrderBy, SortType);
        }

        /// <summary>
        /// (Restful方法 Post方式调用)查询用户信息
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public QueryUserResult QueryUserInfoPost(string mapServerName, Stream stream)
        {
            NameValueCollection p = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            // Key names match the GET parameter names. MeterNum is read last but is passed in its
            // GET position, right after UserID.
            string IsBinded = p["IsBinded"] != null ? Uri.UnescapeDataString(p["IsBinded"].ToString()) : "";
            string Paging = p["Paging"] != null ? Uri.UnescapeDataString(p["Paging"].ToString()) : "";
            string MeterBook = p["MeterBook"] != null ? Uri.UnescapeDataString(p["MeterBook"].ToString()) : "";
            string Address = p["Address"] != null ? Uri.UnescapeDataString(p["Address"].ToString()) : "";
            string UserName = p["UserName"] != null ? Uri.UnescapeDataString(p["UserName"].ToString()) : "";
            string UserID = p["UserID"] != null ? Uri.UnescapeDataString(p["UserID"].ToString()) : "";
            string WhereStr = p["WhereStr"] != null ? Uri.UnescapeDataString(p["WhereStr"].ToString()) : "";
            string OrderBy = p["OrderBy"] != null ? Uri.UnescapeDataString(p["OrderBy"].ToString()) : "";
            string SortType = p["SortType"] != null ? Uri.UnescapeDataString(p["SortType"].ToString()) : "";
            string MeterNum = p["MeterNum"] != null ? Uri.UnescapeDataString(p["MeterNum"].ToString()) : "";
            return base._QueryUserInfo(mapServerName, IsBinded, Paging, MeterBook, Address, UserName, UserID, MeterNum, WhereStr, OrderBy, SortType);
        }
        /// <summary>
        /// Combines attribute filters with a spatial filter (Geometry, GeometryType, InSR) and GIS
        /// options (Where, LayerNames, GisFields). Unlike most forwards, this one hands the server
        /// name on to the plugin's QueryUserIDs as well.
        /// </summary>
        public QueryUserIDResult QueryUserIDs(string mapServerName, string IsBinded, string MeterBook, string Address, string UserName, string UserID, string MeterNum, string Geometry, string GeometryType, string InSR, string Where, string LayerNames, string GisFields, string MeterLocation)
        {
            return base._QueryUserIDs(mapServerName, IsBinded, MeterBook, Address, UserName, UserID, MeterNum,
                Geometry, GeometryType, InSR, Where, LayerNames, GisFields, MeterLocation);

        }

        /// <summary>
        /// (Restful方法 Post方式调用)查询多个用户ID
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public QueryUserIDResult QueryUserIDsPost(string mapServerName, Stream stream)
        {
            NameValueCollection p = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            string IsBinded = p["IsBinded"] != null ? Uri.UnescapeDataString(p["IsBinded"].ToString()) : "";
            string MeterBook = p["MeterBook"] != null ? Uri.UnescapeDataString(p["MeterBook"].ToString()) : "";
            string Address = p["Address"] != null ? Uri.UnescapeDataString(p["Address"].ToString()) : "";
            string UserName = p["UserName"] != null ? Uri.UnescapeDataString(p["UserName"].ToString()) : "";
            string UserID = p["UserID"] != null ? Uri.UnescapeDataString(p["UserID"].ToString()) : "";
            string MeterNum = p["MeterNum"] != null ? Uri.UnescapeDataString(p["MeterNum"].ToString()) : "";
            // The spatial and GIS keys are looked up in camel case (geometry, geometryType, inSR,
            // where, layerNames, gisFields), while the attribute keys before them and
            // MeterLocation are capitalized. Body keys must match these spellings as
            // FillFromString stores them.
            string Geometry = p["geometry"] != null ? Uri.UnescapeDataString(p["geometry"].ToString()) : "";
            string GeometryType = p["geometryType"] != null ? Uri.UnescapeDataString(p["geometryType"].ToString()) : "";
            string InSR = p["inSR"] != null ? Uri.UnescapeDataString(p["inSR"].ToString()) : "";
            string Where = p["where"] != null ? Uri.UnescapeDataString(p["where"].ToString()) : "";
            string LayerNames = p["layerNames"] != null ? Uri.UnescapeDataString(p["layerNames"].ToString()) : "";
            string GisFields = p["gisFields"] != null ? Uri.UnescapeDataString(p["gisFields"].ToString()) : "";
            string MeterLocation = p["MeterLocation"] != null ? Uri.UnescapeDataString(p["MeterLocation"].ToString()) : "";
            return base._QueryUserIDs(mapServerName, IsBinded, MeterBook, Address, UserName, UserID, MeterNum,
                Geometry, GeometryType, InSR, Where, LayerNames, GisFields, MeterLocation);

        }

        /// <summary>
        /// 根据用户ID 查询污水户信息
        /// </summary>
        /// <param name="MapServerName"></param>
        /// <param name="UserIDs"></param>
        /// <returns></returns>
        public QueryUserResult QueryUserInfoByUserIDs(string MapServerName, string UserIDs)
        {
            // UserIDs is passed through as a single string. How multiple IDs are separated is left
            // to the plugin.
            return base._QueryUserInfoByUserIDs(MapServerName, UserIDs);
        }
        /// <summary>
        /// 导出用户信息
        /// </summary>
        /// <param name="MapServerName"></param>
        /// <param name="UserIDs"></param>
        /// <returns></returns>
        public QueryUserResult ExportUserInfoByUserIDs(string MapServerName, string UserIDs)
        {
            return base._ExportUserInfoByUserIDs(MapServerName, UserIDs);
        }
        /// <summary>
        /// Reads only UserIDs from the body and ends in the same export call as the GET form.
        /// </summary>
        public QueryUserResult ExportUserInfoByUserIDsPost(string MapServerName, Stream stream)
        {
            NameValueCollection p = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            string UserIDs = p["UserIDs"] != null ? Uri.UnescapeDataString(p["UserIDs"].ToString()) : "";
            return base._ExportUserInfoByUserIDs(MapServerName, UserIDs);
        }

        /// <summary>
        /// 根据库名获取字段信息
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public GetTableFieldInfoResult GetTableFieldInfo(string mapServerName, string TableName)
        {
            // Forwards only the table name, because the plugin's GetTableFieldInfo takes no server
            // name.
            return base._GetTableFieldInfo(mapServerName, TableName);
        }

        /// <summary>
        /// 根据输入值，获取对应字段匹配项
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="FieldName"></param>
        /// <param name="InputValue"></param>
        /// <param name="TopNum"></param>
        /// <returns></returns>
        public GetMatchingResult GetMatching(string mapServerName, string TableName, string FieldName, string InputValue, string TopNum)
        {
            // TopNum stays a string here. Any numeric conversion or range check happens in the
            // plugin.
            return base._GetMatching(mapServerName, TableName, FieldName, InputValue, TopNum);
        }
        /// <summary>
        /// 查询用户用水情况
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public QueryWaterUseResult QueryWaterUseInfo(string mapServerName, string startTime, string endTime, string userId)
        {
            // The time bounds and userId are forwarded as plain strings.
            return base._QueryWaterUseInfo(mapServerName, startTime, endTime, userId);
        }

        /// <summary>
        /// 查询同一类型多总表的总用水量
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="userIds"></param>
        /// <returns></returns>
        public QueryMetersTotalWaterUseResult QueryMetersTotalWaterUse(string mapServerName, string startTime, string endTime, string userIds)
        {
            // userIds is forwarded as one string and is not split here.
            return base._QueryMetersTotalWaterUse(mapServerName, startTime, endTime, userIds);
        }
        /// <summary>
        /// 查询权限泵站实时数据
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="siteIds"></param>
        /// <param name="layerNames"></param>
        /// <param name="policeIsAllShow"></param>
        /// <returns></returns>
        public QueryScadaRealDataResult QueryScadaRealtimeData(string mapServerName, string siteIds, string layerNames, string policeIsAllShow)
        {
            // GET form of the SCADA realtime query. See the Post variant's doc comment for the
            // meaning of each argument.
            return base._QueryScadaRealtimeData(mapServerName, siteIds, layerNames, policeIsAllShow);
        }

        /// <summary>
        /// 查询权限泵站实时数据,Post方式请求
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream">
        /// siteIds  查询的范围numeric{36}
        /// layerNames   视图图层名
        /// policeIsAllShow   1：所有权限图层，2：政务图层</param>
        /// <returns></returns>
        public QueryScadaRealDataResult QueryScadaRealtimeDataPost(string mapServerName, Stream stream)
        {
            NameValueCollection p = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            // An absent policeIsAllShow reaches the plugin as an empty string, which matches
            // neither the 1 nor the 2 listed in the doc comment.
            string siteIds = p["siteIds"] != null ? Uri.UnescapeDataString(p["siteIds"].ToString()) : "";
            string layerNames = p["layerNames"] != null ? Uri.UnescapeDataString(p["layerNames"].ToString()) : "";
            string policeIsAllShow = p["policeIsAllShow"] != null ? Uri.UnescapeDataString(p["policeIsAllShow"].ToString()) : "";
            return base._QueryScadaRealtimeData(mapServerName, siteIds, layerNames, policeIsAllShow);
        }

        /// <summary>
        /// GET form of the single-site history query. The Post variant's doc comment describes each
        /// argument.
        /// </summary>
        public QueryScadaHistorySingleDataResult QueryScadaHistorySingleData(string mapServerName, string siteId, string sName, string startTime, string endTime)
        {
            return base._QueryScadaHistorySingleData(mapServerName, siteId, sName, startTime, endTime);
        }
        /// <summary>
        /// 查询单泵站历史数据,Post方式请求
        /// </summary>
        /// <param name="mapServerName"></param>        
        /// <param name="stream">
        /// siteId  泵站ID
        /// sName   表名称
        /// startTime   开始时间
        /// endTime 结束时间
        /// </param>
        /// <returns></returns>
        public QueryScadaHistorySingleDataResult QueryScadaHistorySingleDataPost(string mapServerName, Stream stream)
        {
            NameValueCollection p = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            // The key names here are the same as the GET parameter names.
            string siteId = p["siteId"] != null ? Uri.UnescapeDataString(p["siteId"].ToString()) : "";
            string sName = p["sName"] != null ? Uri.UnescapeDataString(p["sName"].ToString()) : "";
            string startTime = p["startTime"] != null ? Uri.UnescapeDataString(p["startTime"].ToString()) : "";
            string endTime = p["endTime"] != null ? Uri.UnescapeDataString(p["endTime"].ToString()) : "";
            return base._QueryScadaHistorySingleData(mapServerName, siteId, sName, startTime, endTime);
        }
        /// <summary>
        /// 据月份统水方量
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="userIds"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public StatisticsTotalWaterUseByMonthResult StatisticsTotalWaterUseByMonth(string mapServerName, string userIds, string startDate, string endDate)
        {
            // startDate and endDate are forwarded without parsing, so the yyyyMMdd form described
            // in the Post doc comment is not enforced here.
            return base._StatisticsTotalWaterUseByMonth(mapServerName, userIds, startDate, endDate);
        }
        /// <summary>
        /// 根据月份统水方量
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream">
        /// userIds 终端用户表ID Integer array[numberic(36)]
        /// startDate   查询开始的时间 Date(yyyyMMdd)
        /// endDate 查询结束的时间 Date(yyyyMMdd)
        /// </param>
        /// <returns></returns>
        public StatisticsTotalWaterUseByMonthResult StatisticsTotalWaterUseByMonthPost(string mapServerName, Stream stream)
        {
            NameValueCollection p = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            // userIds arrives as one string and is not split into IDs before forwarding.
            string userIds = p["userIds"] != null ? Uri.UnescapeDataString(p["userIds"].ToString()) : "";
            string startDate = p["startDate"] != null ? Uri.UnescapeDataString(p["startDate"].ToString()) : "";
            string endDate = p["endDate"] != null ? Uri.UnescapeDataString(p["endDate"].ToString()) : "";
            return base._StatisticsTotalWaterUseByMonth(mapServerName, userIds, startDate, endDate);
        }

        /// <summary>
        /// 查询泵站
        /// </summary>
        /// <returns></returns>
        public GetScadaInfoResult GetScadaInfo(string mapServerName)
        {
            // Only the server name is used, for plugin selection. The plugin's GetScadaInfo
            // receives no arguments.
            return base._GetScadaInfo(mapServerName);
        }

        /// <summary>
        /// 项目负荷查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="Name"></param>
        /// <param name="Type"></param>
        /// <param name="UserNum"></param>
        /// <param name="BoxNum"></param>
        /// <param name="Paging"></param>
        /// <returns></returns>
        public QueryMeterProjectResult QueryMeterProject(string mapServerName, string Name, string Type, string UserNum, string BoxNum, string Paging)
        {
            // The connection string is not taken from the request. WaterAnalyzerService adds it
            // from app settings before calling the plugin.
            return base._QueryMeterProject(mapServerName, Name, Type, UserNum, BoxNum, Paging);
        }
        /// <summary>
        /// GET form of adding a meter project. Area and Schedule are passed as strings, like the
        /// other arguments.
        /// </summary>
        public Rnt AddMeterProject(string mapServerName, string Name, string Type, string UserNum, string BoxNum, string Area, string Schedule)
        {
            return base._AddMeterProject(mapServerName, Name, Type, UserNum, BoxNum, Area, Schedule);
        }

        /// <summary>
        /// 项目负荷添加
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Rnt AddMeterProjectPost(string mapServerName, Stream stream)
        {
            NameValueCollection p = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            // An absent key becomes "", so an incomplete body still reaches AddMeterProject rather
            // than failing here.
            string Name = p["Name"] != null ? Uri.UnescapeDataString(p["Name"].ToString()) : "";
            string Type = p["Type"] != null ? Uri.UnescapeDataString(p["Type"].ToString()) : "";
            string UserNum = p["UserNum"] != null ? Uri.UnescapeDataString(p["UserNum"].ToString()) : "";
            string BoxNum = p["BoxNum"] != null ? Uri.UnescapeDataString(p["BoxNum"].ToString()) : "";
            string Area = p["Area"] != null ? Uri.UnescapeDataString(p["Area"].ToString()) : "";
            string Schedule = p["Schedule"] != null ? Uri.UnescapeDataString(p["Schedule"].ToString()) : "";
            return base._AddMeterProject(mapServerName, Name, Type, UserNum, BoxNum, Area, Schedule);
        }

        /// <summary>
        /// 项目负荷修改
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public Rnt EditMeterProjectPost(string mapServerName, Stream stream)
        {
            NameValueCollection p = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            // Uses the same keys as AddMeterProjectPost plus ID, which names the project being
            // edited.
            string ID = p["ID"] != null ? Uri.UnescapeDataString(p["ID"].ToString()) : "";
            string Name = p["Name"] != null ? Uri.UnescapeDataString(p["Name"].ToString()) : "";
            string Type = p["Type"] != null ? Uri.UnescapeDataString(p["Type"].ToString()) : "";
            string UserNum = p["UserNum"] != null ? Uri.UnescapeDataString(p["UserNum"].ToString()) : "";
            string BoxNum = p["BoxNum"] != null ? Uri.UnescapeDataString(p["BoxNum"].ToString()) : "";
            string Area = p["Area"] != null ? Uri.UnescapeDataString(p["Area"].ToString()) : "";
            string Schedule = p["Schedule"] != null ? Uri.UnescapeDataString(p["Schedule"].ToString()) : "";
            return base._EditMeterProject(mapServerName, ID, Name, Type, UserNum, BoxNum, Area, Schedule);
        }


        /// <summary>
        /// 项目负荷修改
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="ID"></param>
        /// <param name="Name"></param>
        /// <param name="Type"></param>
        /// <param name="UserNum"></param>
        /// <param name="BoxNum"></param>
        /// <param name="Area"></param>
        /// <param name="Schedule"></param>
        /// <returns></returns>
        public Rnt EditMeterProject(string mapServerName, string ID, string Name, string Type, string UserNum, string BoxNum, string Area, string Schedule)
        {
            // Ends in the same edit call as EditMeterProjectPost, with the same argument order.
            return base._EditMeterProject(mapServerName, ID, Name, Type, UserNum, BoxNum, Area, Schedule);
        }

        /// <summary>
        /// 项目负荷删除
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="IDs">项目ID用逗号分隔</param>
        /// <returns></returns>
        public Rnt DeleteMeterProjects(string mapServerName, string IDs)
        {
            // IDs stays one comma-separated string and is not split here.
            return base._DeleteMeterProjects(mapServerName, IDs);
        }
        /// <summary>
        /// 按条件查询表状态（粗略查询）
        /// </summary>
        /// <param name="MapServerName">网络地图名称</param>
        /// <param name="Geometry">空间范围字符串，为空则为全局范围</param>
        /// <param name="GeometryType">几何类型(点point,线polyline,面polygon)</param>
        /// <param name="InSR">空间投影系数</param>
        /// <returns></returns>
        public MeterInfoListResult QueryMeterState(string mapServerName, string Geometry, string GeometryType, string LayerName, string InSR)
        {
            // An empty Geometry, described above as global scope, is passed on unchanged.
            // LayerName sits between GeometryType and InSR in both this signature and the forward.
            return base._QueryMeterState(mapServerName, Geometry, GeometryType, LayerName, InSR);
        }

        /// <summary>
        /// 按ID获取表和用户状态信息
        /// </summary>
        /// <param name="MapServerName">网络地图名称</param>
        /// <param name="MeterId">表设备ID</param>
        /// <returns></returns>
        public UserStateInforesult QueryUserStateInfo(string mapServerName, string LayerName, string MeterId)
        {
            // The server name only selects the plugin. QueryUserStateInfo receives just LayerName
            // and MeterId.
            return base._QueryUserStateInfo(mapServerName, LayerName, MeterId);
        }

        /// <summary>
        /// (Restful方法)根据用户ID修改用户和表的状态
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="UserId">用户ID</param>
        /// <param name="Oper">操作类型 true 关闭 ，false 开启</param>
        /// <returns></returns>
        public Rnt ModifyUserState(string mapServerName, string UserId, string Oper)
        {
            // Oper stays a string. Its true/false meaning is interpreted by the plugin, so no
            // other value is rejected at this layer.
            return base._ModifyUserState(mapServerName, UserId, Oper);
        }
        /// <summary>
        /// 开关表状态验证
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        public ValidEquipResult ValidEquip(string mapServerName, Stream stream)
        {
            NameValueCollection p = Peldavia.MapGISCitySvr.Lawer.Base.Tools.FillFromString(new StreamReader(stream, System.Text.Encoding.UTF8).ReadToEnd());
            string layerName = p["layerName"] != null ? Uri.UnescapeDataString(p["layerName"].ToString()) : "";
            // The body key is equipEntity, but its value fills the equipIDs parameter of
            // _ValidEquip.
            string equipEntity = p["equipEntity"] != null ? Uri.UnescapeDataString(p["equipEntity"].ToString()) : "";
            return base._ValidEquip(mapServerName, layerName, equipEntity);
        }
    }
}
