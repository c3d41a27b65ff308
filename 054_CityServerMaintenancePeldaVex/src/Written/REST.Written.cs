// Written from the contract (IREST), its comments and the files it names: the operations that no
// class of the part holds. Those whose data no file in the tree shows (the table or service they
// read or write) answer 501 Not Implemented; README's 054 row names them with the reason.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class REST
    {
        /// <summary>
        /// Serializes the value with Json.NET and returns it as a raw text message with a JSON
        /// content type. Operations that return Message, such as GetEquipmentInfo, therefore send
        /// Json.NET's output as it is rather than going through the WCF serializer. It reads
        /// WebOperationContext.Current, so it only works while a web request is being served.
        /// </summary>
        private static Message Json(object value)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(value), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Returns, rather than throws, a WebFaultException carrying HTTP 501. The operations below
        /// then write "throw Pending()", which lets an expression-bodied member of any return type
        /// compile. The WCF web stack turns the exception into a 501 response with no result body.
        /// </summary>
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>
        /// 测试
        /// </summary>
        public string test()
        {
            // Takes no input and touches no data, so a caller that gets "success" back knows only
            // that the operation was reached.
            return "success";
        }

        /// <summary>
        /// 测试对象：PersonModel的缺省对象
        /// </summary>
        public Results<PersonModel> GetTestModelList()
        {
            // The list holds exactly one PersonModel built by its default constructor; the status
            // code is never set here.
            var result = new Results<PersonModel>();
            result.getMe.Add(new PersonModel());
            return result;
        }

        /// <summary>
        /// 数据字典中nodeName下的项
        /// </summary>
        public Results<DataDict> GetSelectItemList(string nodeName)
        {
            var result = new Results<DataDict>();
            // A blank nodeName stops the call before the data dictionary is read: the reply
            // carries 1001 and an empty list.
            if (string.IsNullOrWhiteSpace(nodeName))
            {
                result.say.statusCode = "1001";
                result.say.errMsg = "nodeName不能为空";
                return result;
            }
            // Each workflow-entity DataDict is copied field by field into this service's own
            // DataDict, so the response uses the contract type. Items keep the order getDataDict
            // yields them in; an exception from it reaches the caller, and 0000 is never set.
            foreach (CityWorkFlow.Entity.DataDict item in CityWorkFlow.Module.WorkFlowSupport.getDataDict(nodeName))
            {
                result.getMe.Add(new DataDict { NODEID = item.NODEID, NODENAME = item.NODENAME, NODEVALUE = item.NODEVALUE, PARENTID = item.PARENTID, ORDERID = item.ORDERID });
            }
            result.say.statusCode = "0000";
            return result;
        }

        /// <summary>
        /// 巡检计划列表（181的巡检计划CIV_PATROL_PLAN：周期、区域、执行人、图层）：planType为计划分类或巡检类型，layerName为计划的图层名
        /// </summary>
        public Results<PatrolPlanInfo> GetPatrolPlanListInfo(string pageSize, string pageIndex, string planType, string layerName, string dateFrom, string dateTo)
        {
            var result = new Results<PatrolPlanInfo>();
            var paras = new List<DbPara>();
            // Rows with a null IsExist count as existing. Each optional filter below is appended
            // only for a non-blank argument, and every value travels as a parameter.
            string sql = @"select p.*, c.Name as CycleName, a.NAME as AreaName, a.AREAPOLYGON as AreaPolygon from CIV_PATROL_PLAN p
                left join CIV_PATROL_CYCLE c on c.ID = p.CycleID left join CIV_PATROL_AREA a on a.ID = p.AreaID
                where (p.IsExist is null or p.IsExist = 1)";
            if (!string.IsNullOrWhiteSpace(planType))
            {
                // The single @type value is tested against both the 计划分类 and PatrolType columns,
                // so a plan matches if either column equals it.
                sql += " and (p.计划分类 = @type or p.PatrolType = @type)";
                paras.Add(DbPara.New("type", planType));
            }
            if (!string.IsNullOrWhiteSpace(layerName))
            {
                sql += " and p.FilterNames like @layer";
                // The layer name is wrapped in % for a substring match, so "Pipe" matches a
                // FilterNames value of "Valve,Pipe".
                paras.Add(DbPara.New("layer", "%" + layerName + "%"));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                // With both dates given, the two conditions keep every plan whose
                // StartTime–EndTime span overlaps the requested range, not only plans lying wholly
                // inside it. Example: a plan running days 5–20 is kept for a range of days 10–30,
                // because its end (20) is not before 10 and its start (5) is not after 30.
                sql += " and p.EndTime >= @from";
                paras.Add(DbPara.New("from", dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += " and p.StartTime <= @to";
                paras.Add(DbPara.New("to", dateTo));
            }
            // Highest ID first; the whole filtered set is loaded, and paging happens in memory
            // below.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by p.ID desc", paras.ToArray());
            // A null table is the only failure this method tests for; it returns status 2001 with
            // an empty list.
            if (dt == null)
            {
                result.say.statusCode = "2001";
                result.say.errMsg = "查询巡检计划失败";
                return result;
            }
            // totalRcdNum is the count before paging, so a client can work out the number of pages
            // from it.
            result.totalRcdNum = dt.Rows.Count;
            IEnumerable<DataRow> rows = dt.Rows.Cast<DataRow>();
            int size = DBTool.ToInt(pageSize), index = DBTool.ToInt(pageIndex);
            // Paging applies only when both the size and the index are positive. Example: size 10,
            // index 3 skips 20 rows and takes rows 21–30. Otherwise every row is returned and
            // currentPageIndex is left untouched.
            if (size > 0 && index > 0)
            {
                rows = rows.Skip((index - 1) * size).Take(size);
                result.currentPageIndex = index;
            }
            foreach (DataRow dr in rows)
            {
                // Start and end times are sent as 24-hour "yyyy-MM-dd HH:mm:ss" strings; the
                // polygon is passed through as text.
                result.getMe.Add(new PatrolPlanInfo
                {
                    ID = DBTool.ToInt(dr["ID"]), Name = DBTool.ToString(dr["Name"]), CycleID = DBTool.ToInt(dr["CycleID"]), CycleName = DBTool.ToString(dr["CycleName"]),
                    AreaID = DBTool.ToInt(dr["AreaID"]), AreaName = DBTool.ToString(dr["AreaName"]), AreaPolygon = DBTool.ToString(dr["AreaPolygon"]),
                    UserIDs = DBTool.ToString(dr["UserIDs"]), UserNames = DBTool.ToString(dr["UserNames"]), FilterIDs = DBTool.ToString(dr["FilterIDs"]), FilterNames = DBTool.ToString(dr["FilterNames"]),
                    Station = DBTool.ToString(dr["Station"]), StartTime = DBTool.ToDateString(dr["StartTime"], "yyyy-MM-dd HH:mm:ss"), EndTime = DBTool.ToDateString(dr["EndTime"], "yyyy-MM-dd HH:mm:ss")
                });
            }
            result.say.statusCode = "0000";
            return result;
        }

        /// <summary>
        /// 同步工地关键点到GIS（CaseManageOper.SyncSitekeyDataToGIS）
        /// </summary>
        public Results<string> SyncSitekeyData()
        {
            var result = new Results<string>();
            string st, err;
            // Both the status code and the message come straight from CaseManageOper. getMe is
            // replaced only when the list is non-null, so a null result still yields an empty
            // list.
            var list = new CaseManageOper().SyncSitekeyDataToGIS(out st, out err);
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// 根据设备类型和设备编号获取设备信息（EquipmentOpr）
        /// </summary>
        public Message GetEquipmentInfo(string deviceType, string deviceNo)
        {
            string st, err;
            // The lookup works the same way as SyncSitekeyData, but the result is sent through
            // Json, so the payload is shaped by Json.NET's settings.
            var list = new EquipmentOpr().GetEquipmentInfoResult(deviceType, deviceNo, out st, out err);
            var result = new Results<DeviceInfo>();
            if (list != null) result.getMe = list;
            result.say.statusCode = st;
            result.say.errMsg = err;
            return Json(result);
        }

        /// <summary>
        /// 地图服务信息（059的地图服务）
        /// </summary>
        public Message GetMapInfo(string mapServerName, string callback, string client, string token, string f, string annotation)
        {
            // A new MapServer.REST instance is created on every call, and its answer is returned
            // unchanged.
            return new CityServer.MapServer.REST().GetMapInfo(mapServerName, callback, client, token, f, annotation);
        }

        /// <summary>
        /// 导出地图图像（059的地图服务）
        /// </summary>
        public Stream Export(string mapServerName, string f, string bbox, string size, string dpi, string imageSR, string bboxSR, string format, string layerDefs, string layers, string transparent, string time, string layerTimeOptions, string dynamicLayers, string gdbVersion, string mapScale, string annotation, string disableCache)
        {
            // All query parameters are forwarded in order, plus a trailing null for the last
            // argument of the MapServer signature.
            return new CityServer.MapServer.REST().Export(mapServerName, f, bbox, size, dpi, imageSR, bboxSR, format, layerDefs, layers, transparent, time, layerTimeOptions, dynamicLayers, gdbVersion, mapScale, annotation, disableCache, null);
        }

        public Stream ExportPost(string mapServerName, Stream requestStream)
        {
            return new CityServer.MapServer.REST().ExportPost(mapServerName, requestStream);
        }

        /// <summary>
        /// 获取片区范围: the polygon of a patrol area of CIV_PATROL_AREA (the areas SynPatrolArea keeps) by its name
        /// </summary>
        public Results<string> GetAreaPoints(string area)
        {
            var result = new Results<string>();
            string err;
            // The name is bound as a parameter, and a null name becomes DBNull. Unlike the plan
            // list, this query requires IsExist = 1, so areas with a null flag are not found.
            object polygon = DataBaseHelper.ExecuteScalar("select AreaPolygon from CIV_PATROL_AREA where Name = @area and IsExist = 1",
                new[] { new System.Data.SqlClient.SqlParameter("@area", (object)area ?? DBNull.Value) }, out err);
            // An unknown area and a database error give the same reply: 1004, with any error text
            // appended. On success the status code is not set here.
            if (polygon == null || err != "")
            {
                result.say.statusCode = "1004";
                result.say.errMsg = "EX1004：片区不存在" + err;
                return result;
            }
            result.getMe.Add(DBTool.ToString(polygon));
            return result;
        }

        // Nothing in the tree shows the tables or services these read or write (see README's 054 row).
        public Results<SiteModel> GetSiteDrainage(int pageNumber, int pageSize, string jobNumber) => throw Pending();
        public Status addSite(string Nature, string Type, string Path, string Length, string Numbers, string id, int operType, string Sewage, string Precipitation, string jobNumber) => throw Pending();
        public Results<EventStatisticsInfo> GetEventStatisticsInfo(string dateFrom, string dateTo) => throw Pending();
        public Results<string> GetTaskArriveRateInfo(string dateFrom, string dateTo) => throw Pending();
        public Results<string> GetDeviceArriveRateInfo(string dateFrom, string dateTo) => throw Pending();
        public Results<string> GetEventReportTimelyRateInfo(string dateFrom, string dateTo) => throw Pending();
        public Results<PressurePipeStatisticInfo> GetPressurepipeListInfo(string pageSize, string pageIndex) => throw Pending();
        public Results<PressurePipeComphInfo> GetPressurepipeInfo() => throw Pending();
        public Results<EventStatisticsInfo> GetEventStatisticInfoForMap(string dateFrom, string dateTo) => throw Pending();
        public Results<MainPlanPro> GetMaintenancePlanListInfo(string dateFrom, string dateTo) => throw Pending();
        public Results<MainPlanInfo> GetMaintenancePlanListMonth(string pageSize, string pageIndex, string direction, string sortFields, string dateFrom, string dateTo) => throw Pending();
        public Results<SpecialPlanInfo> GetMaintenancePlanListSpecial(string pageSize, string pageIndex, string direction, string sortFields, string dateFrom, string dateTo) => throw Pending();
        public Results<MainPlanPro> GetMainPlanComInfo(string dateFrom, string dateTo) => throw Pending();
        public Results<MainPlanPro> GetFacilityDealCom() => throw Pending();
        public Results<MainPlanPro> GetIllegalDeal() => throw Pending();
        public Results<TunnelPumpingPatrolPlan> GetTunnelPumpingPatrolPlan(int pageSize, int pageIndex, string dateFrom, string dateTo) => throw Pending();
        public Results<TunnelPumpingSituation> GetTunnelPumpingSituation() => throw Pending();
        public Results<TunnelPumpingMaintenance> GetTunnelPumpingMaintenance(int pageSize, int pageIndex, string dateFrom, string dateTo) => throw Pending();
        public Results<string> GetSituation(string labelType) => throw Pending();
        public Results<MtStatistics> GetMtStatistics(string dateFrom, string dateTo) => throw Pending();
        public Results<PerfectFacilities> GetPerfectFacilities(int pageSize, int pageIndex, string dateFrom, string dateTo) => throw Pending();
        public Results<string> GetFXMonitorType() => throw Pending();
        public Results<FXMonitorModel> GetFXMonitorInfo(int pageSize, int pageIndex, string type) => throw Pending();
        public Results<AlarmEventDetails> GetQXInfoByYear(string year, string flowName) => throw Pending();
        public Results<string> GetFXYuAnDoc() => throw Pending();
        public Results<MaterialStatistics> GetFXYuAnMaterials(CM_Table_ReloadFields fields) => throw Pending();
        public Results<PeopleStatistics> GetFXYuAnPeople(string datetime) => throw Pending();
        public List<Pupum>[][] GetPumpStressByDay(string date) => throw Pending();
        public Results<Electricity> GetElectricityByDay(string date, string pumpName) => throw Pending();
        public Status addElectricity(string operType, string date, string pumpName, float Electricity, string state, int id) => throw Pending();
        public string MaintainceTaskExpiredTip() => throw Pending();
        public Message GetUnConnectedVideoPipe(string mapServerName, string layerId, string roadName) => throw Pending();
        public Results<MonitorData> GetMonitorData() => throw Pending();
        public Results<MonitorHisData> GetMonitorHistroyData(string startTime, string endTime, string station, string type) => throw Pending();
        public int GetMonitorNum() => throw Pending();
        public Results<List<MonitorHisData>> GetMonitorComparedData(string startTime, string endTime, string station, string type) => throw Pending();
        public string SyncJDInfoToEventTable() => throw Pending();
    }
}
