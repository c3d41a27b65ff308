/*
 * Exposes GIS facility, maintenance, material stock, cycle table, event, case, holiday and
 * overtime operations through one pattern. Each method builds a fresh response envelope and
 * creates a new backend operation object per call, or calls a static one. No state is kept between
 * requests. Page size and index arrive as strings and are turned into ints with int.TryParse
 * before the backend call. The backend fills the status code and error text through out arguments,
 * which are then copied onto the envelope. The two Post variants read a URL-encoded body and
 * forward its fields to their query-string siblings.
 */
using System.IO;
using System.Text;
using System.Web;
using System.ServiceModel;
using System.ServiceModel.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MelveTec.WorkFlowDotNet;
using System.Collections.Generic;
using MelveTec.WorkFlowModel;
using System.Collections.Specialized;
namespace TelnoDex
{
    /// <summary>
    /// 用于实现统计数据查询功能
    /// </summary>
    public partial class CaseManageREST : ICaseManageREST
    {
        /// <summary>
        /// 获取设施巡检记录(分页)
        /// </summary>
        /// <param name="bizName">业务模块名称</param>
        public CityServer.Lawer.Results<InspectRecordInfo> GetEquipmentProfessioGISList(string bizName, string layerCode, string pageSize, string pageIndex, string sortFields, string direction)
        { 
            // The envelope's getMe holds the rows, say carries statusCode and errMsg, and
            // currentPageIndex and totalRcdNum describe paging; every paged method here fills the
            // same four members in this order after the backend call.
            CityServer.Lawer.Results<InspectRecordInfo> result = new CityServer.Lawer.Results<InspectRecordInfo>();
            string getStatusCode = "";
            string getErrMsg = "";
            // totalSize starts at zero and is overwritten by the backend's out argument, so
            // totalRcdNum always reflects what the backend reported rather than the count of rows
            // in getMe.
            int nPageSize = 0, nPageIndex = 0, totalSize = 0; 
            // int.TryParse never throws: null, empty, "abc" or an overflowing value such as
            // "2147483648" leave the target at 0, while " 5 " parses to 5 and "-1" to -1; the
            // backend receives whatever results, unchecked.
            int.TryParse(pageIndex, out nPageIndex);
            int.TryParse(pageSize, out nPageSize); 
            EquipmentGISProfession serverObject = new EquipmentGISProfession();
            // Paging, sorting and layer filtering are all delegated; this method only converts the
            // two numeric strings and relays sortFields and direction exactly as received.
            result.getMe = serverObject.GetEquipmentProfessioGISList(bizName, layerCode, nPageSize, nPageIndex, sortFields, direction, out totalSize, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            // The parsed index is echoed back unconditionally, so a request with pageIndex "x"
            // reports currentPageIndex 0 rather than an error.
            result.currentPageIndex = nPageIndex;
            result.totalRcdNum = totalSize;
            return result;
        }

        /// <summary>
        /// 获取带图片的结构化数据
        /// </summary>
        /// <param name="bizName">业务模块名称(绿化,供热,燃气,自来水,排水,道路,桥梁,建筑,路灯、停车,桩点、水利,河道)</param>
        public CityServer.Lawer.Results<AllGISRecordInfo> GetProfessioAndPhotoGISList(string bizName, string layerCode)
        {
            // Unpaged variant of the same pattern: no size, index or total is parsed or set, so
            // currentPageIndex and totalRcdNum keep whatever values the envelope starts with.
            CityServer.Lawer.Results<AllGISRecordInfo> result = new CityServer.Lawer.Results<AllGISRecordInfo>();
            string getStatusCode = "";
            string getErrMsg = ""; 

            EquipmentGISProfession serverObject = new EquipmentGISProfession();
            // bizName selects the business module and layerCode the layer; both go to the backend
            // untouched, including null or empty values.
            result.getMe = serverObject.GetProfessioAndPhotoGISList(bizName, layerCode, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }

        /// <summary>
        /// 获取带图片的结构化数据
        /// </summary>
        public CityServer.Lawer.Results<AllGISRecordInfo> GetProfessioPhotoGISList(string layerName, string layerCode)
        {
            CityServer.Lawer.Results<AllGISRecordInfo> result = new CityServer.Lawer.Results<AllGISRecordInfo>();
            string getStatusCode = "";
            string getErrMsg = "";

            EquipmentGISProfession serverObject = new EquipmentGISProfession();
            // Same envelope and flow as GetProfessioAndPhotoGISList, but the first argument is a
            // layer name instead of a business module name and a different backend method is
            // called.
            result.getMe = serverObject.GetProfessioPhotoGISList(layerName, layerCode, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }
      
        /// <summary>
        /// 获取维修数据(日常养护模块)
        /// </summary>
        /// <param name="bizName">业务模块名称</param>
        public CityServer.Lawer.Results<MaintenanceRecordInfo> GetMaintenanceProfessioGISList(string bizName, string layerCode, string pageSize, string pageIndex, string sortFields, string direction)
        {
            // Maintenance counterpart of the inspection list: identical parsing and envelope
            // filling, differing only in the element type and the backend method.
            CityServer.Lawer.Results<MaintenanceRecordInfo> result = new CityServer.Lawer.Results<MaintenanceRecordInfo>();
            string getStatusCode = "";
            string getErrMsg = "";
            int nPageSize = 0, nPageIndex = 0, totalSize = 0;
            // Index is parsed before size here and in several methods below; the order has no
            // effect because the two TryParse calls are independent.
            int.TryParse(pageIndex, out nPageIndex);
            int.TryParse(pageSize, out nPageSize);
            EquipmentGISProfession serverObject = new EquipmentGISProfession(); 
            result.getMe = serverObject.GetMaintenanceProfessioGISList(bizName, layerCode, nPageSize, nPageIndex, sortFields, direction, out totalSize, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode; 
            result.say.errMsg = getErrMsg;
            // As with the inspection list, a non-numeric pageIndex still produces currentPageIndex
            // 0 and the backend's total in totalRcdNum.
            result.currentPageIndex = nPageIndex; 
            result.totalRcdNum = totalSize;
            return result; 
        }

        

        /// <summary>
        /// 获取突发事件与设施关联的设施类型别名、数据设施编码及别名
        /// </summary>
        /// <param name="eventName">事件类型</param>
        /// <param name="layerName">模块名称</param>
        public CityServer.Lawer.Results<FaultRecordInfo> GetFaultRecordGISList(string eventName, string layerName, string layerCode, string pageSize, string pageIndex, string sortFields, string direction)
        {
            // Fault records are filtered by event type, layer name and layer code on top of the
            // usual paging and sorting arguments.
            CityServer.Lawer.Results<FaultRecordInfo> result = new CityServer.Lawer.Results<FaultRecordInfo>();
            string getStatusCode = "";
            string getErrMsg = "";
            int nPageSize = 0, nPageIndex = 0, totalSize = 0;
            int.TryParse(pageIndex, out nPageIndex);
            int.TryParse(pageSize, out nPageSize);
            EquipmentGISProfession serverObject = new EquipmentGISProfession();
            // Seven inputs plus three out values; totalSize is read back into totalRcdNum two
            // lines below.
            result.getMe = serverObject.GetFaultRecordGISList(eventName, layerName, layerCode, nPageSize, nPageIndex, sortFields, direction, out totalSize, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.currentPageIndex = nPageIndex;
            result.totalRcdNum = totalSize;
            return result;
        }
        
        /// <summary>
        /// 获得数据中的设施ID、设施名称
        /// </summary>
        public CityServer.Lawer.Results<string> GetNameGIS()
        {
            // Takes no input; the backend decides the whole result set and the envelope gets only
            // rows and status, with no paging fields.
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string getStatusCode = "";
            string getErrMsg = "";
            EquipmentGISProfession serverObject = new EquipmentGISProfession();
            result.getMe = serverObject.GetNameGIS(out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }

        /// <summary>
        /// 获取养护单位(道路养护考核统计)
        /// </summary>
        public CityServer.Lawer.Results<string> GetMaintainDept()
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string getStatusCode = "0000";
            string getErrMsg = "";
            // Statistics calls go to StatisticManage instead of the GIS backend, but the envelope
            // handling is unchanged.
            StatisticManage serverObject = new StatisticManage();
            // The "0000" seed above is replaced by the callee, because an out argument must be
            // assigned before the called method returns.
            result.getMe = serverObject.GetMaintainDept(out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }

        /// <summary>
        /// 获取养护人员(道路养护考核统计计算)
        /// </summary>
        public CityServer.Lawer.Results<MaintainOfDetailSpssModel> GetMaintainOfDetailSpssInfo(string dateFrom, string dateTo, string dept)
        {
            CityServer.Lawer.Results<MaintainOfDetailSpssModel> result = new CityServer.Lawer.Results<MaintainOfDetailSpssModel>();
            string getStatusCode = "";
            string getErrMsg = "";

            StatisticManage serverObject = new StatisticManage();
            // The list is captured in a local first and then assigned to getMe; the result is the
            // same as assigning the call directly.
            List<MaintainOfDetailSpssModel> returnList=serverObject.GetMaintainOfDetailSpssInfo(dateFrom, dateTo, dept, out getStatusCode, out getErrMsg);
            result.getMe = returnList;
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }
        /// <summary>
        /// 获取养护考核统计详细信息
        /// </summary>
        public CityServer.Lawer.Results<MaintainOfDetailSpssDetailModel> GetOneMaintainOfDetailSpssInfo(string pageSize, string pageIndex, string sortFields, string direction, string user, string dept,  string dateFrom, string dateTo)
        {
            CityServer.Lawer.Results<MaintainOfDetailSpssDetailModel> result = new CityServer.Lawer.Results<MaintainOfDetailSpssDetailModel>();
            string getStatusCode = "0000";//返回给前台的状态码.
            string getErrMsg = "";//返回给前台的详细信息.
            int totalSize = 0;//用于分页的参数.
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            // Example: pageSize "20" and pageIndex "3" give 20 and 3; pageSize "" gives 0, which
            // the check below treats as an unpaged request.
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);

            StatisticManage serverObject = new StatisticManage();
            // The user, department and date range strings are passed through unparsed, so date
            // format checks happen, if at all, in the backend.
            List<MaintainOfDetailSpssDetailModel> list = serverObject.GetOneMaintainOfDetailSpssInfo(pageSizeInt, pageIndexInt, sortFields, direction, user, dept,  dateFrom, dateTo, out totalSize, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.getMe = list;
            // Paging fields are only reported when both numbers are positive and a sort field is
            // given; with pageSize 20, pageIndex 3 and sortFields "" the envelope keeps its
            // default index and total even though totalSize was filled.
            if (pageSizeInt > 0 && pageIndexInt > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = pageIndexInt;
                result.totalRcdNum = totalSize;
            }
            return result;
        }

        /// <summary>
        /// 材料库分页查询
        /// </summary> 
        public CityServer.Lawer.Results<MaterialDetail> FetchMaterialKuFP(string pageSize, string pageIndex, string sortFields, string direction, string name, string info)
        {
            CityServer.Lawer.Results<MaterialDetail> result = new CityServer.Lawer.Results<MaterialDetail>();
            string getStatusCode = "";//返回给前台的状态码.
            string getErrMsg = "";//返回给前台的详细信息.
            int totalSize = 0;//用于分页的参数.
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            // Material stock search: name and info are free-text filters relayed as given,
            // alongside the parsed paging values.
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            MaterialManageOper serverObject = new MaterialManageOper();
            // MaterialManageOper handles every material call in this file; a new instance is
            // created here and discarded when the method returns.
            result.getMe = serverObject.FetchMaterialKuFP(pageSizeInt, pageIndexInt, sortFields, direction, name, info, out totalSize, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            // Unlike the statistics methods, this paged call reports index and total
            // unconditionally, without checking for a sort field.
            result.currentPageIndex = pageIndexInt;
            result.totalRcdNum = totalSize;
            return result;
        }

        /// <summary>
        /// 批量导出库存管理
        /// </summary>
        /// <param name="sortFields">字段</param>
        /// <param name="direction">正倒序</param>
        /// <param name="ids">材料ID</param>
        public CityServer.Lawer.Results<string> ExportMaterialKuFP(string sortFields, string direction, string name, string info, string ids)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string getStatusCode = "";
            string getErrMsg = "";

            MaterialManageOper serverObject = new MaterialManageOper();
            // ids is relayed as one string together with the filters; how it is split or combined
            // with name and info is up to the backend, and the single-string result lands in
            // getMe.
            result.getMe = serverObject.ExportMaterialKuFP(sortFields, direction, name, info, ids, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }
        /// <summary>
        /// 更新编辑材料信息
        /// </summary>
        public CityServer.Lawer.Status EditMaterialInfoFP(MaterialDetail info)
        {
            CityServer.Lawer.Status result = new CityServer.Lawer.Status();
            string getStatusCode = "0000";
            string getErrMsg = "";

            MaterialManageOper serverObject = new MaterialManageOper();
            // Edits answer with a bare Status, not a Results envelope, so callers see only
            // statusCode and errMsg; the integer the backend returns does not reach them.
            int getCount = serverObject.EditMaterialInfoFP(info, out getStatusCode, out getErrMsg);
            result.statusCode = getStatusCode;
            result.errMsg = getErrMsg;
            return result;
        }


        /// <summary> 
        /// 新增材料信息
        /// </summary>
        public CityServer.Lawer.Status AddMaterialInfoFP(MaterialDetail info)
        {
            CityServer.Lawer.Status result = new CityServer.Lawer.Status();
            string getStatusCode = "0000";
            string getErrMsg = "";

            MaterialManageOper serverObject = new MaterialManageOper();
            // Adding a material mirrors editing: same Status shape, same relay of code and message
            // from the out arguments.
            int getCount = serverObject.AddMaterialInfoFP(info, out getStatusCode, out getErrMsg);
            result.statusCode = getStatusCode;
            result.errMsg = getErrMsg;
            return result;
        }

        /// <summary>
        /// 批量导入材料信息
        /// </summary>
        public CityServer.Lawer.Results<string> ImportMaterialInfoListFP(string filePath)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string getStatusCode = "";
            string getErrMsg = "";

            MaterialManageOper serverObject = new MaterialManageOper();
            // The import takes a file path string rather than a stream; the path is handed over
            // unchanged, so it must name a location the backend process can reach.
            result.getMe = serverObject.ImportMaterialInfoListFP(filePath, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }

        /// <summary>
        /// 查询材料库中的所有字段
        /// </summary>
        public CityServer.Lawer.Results<MaterialDetail> FetchAllMaterialKu()
        {
            CityServer.Lawer.Results<MaterialDetail> result = new CityServer.Lawer.Results<MaterialDetail>();
            string getStatusCode = "0000";
            string getErrMsg = "";

            MaterialManageOper serverObject = new MaterialManageOper();
            // Returns every material row with no paging or filtering arguments, so totalRcdNum and
            // currentPageIndex are not set.
            result.getMe = serverObject.FetchAllMaterialKu(out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }

        /// <summary>
        /// 查询没有材料分页的所有的材料
        /// </summary>
        public CityServer.Lawer.Results<MaterialDetail> FetchUsedMaterialsWithNoPage(string caseNo)
        {
            CityServer.Lawer.Results<MaterialDetail> result = new CityServer.Lawer.Results<MaterialDetail>();
            string getStatusCode = "0000";
            string getErrMsg = "";

            MaterialManageOper serverObject = new MaterialManageOper();
            // Materials used by one case, identified by caseNo, returned in a single unpaged list.
            result.getMe = serverObject.FetchUsedMaterialsWithNoPage(caseNo, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }

        /// <summary>
        /// 新增材料
        /// </summary> 
        public CityServer.Lawer.Status AddMaterials(string caseNo, MaterialDetail m)
        {
            CityServer.Lawer.Status result = new CityServer.Lawer.Status();
            string getStatusCode = "0000";
            string getErrMsg = "";

            MaterialManageOper serverObject = new MaterialManageOper();
            // AddMaterials' return value, if any, is not captured; success is judged only from the
            // status code copied below.
            serverObject.AddMaterials(caseNo, m, out getStatusCode, out getErrMsg);
            result.statusCode = getStatusCode;
            result.errMsg = getErrMsg;
            return result;
        }

        /// <summary>
        /// 批量查询有材料使用分页的所有的材料
        /// </summary>
        public CityServer.Lawer.Results<MaterialDetail> FetchUsedMaterialsWithPage(string pageSize, string pageIndex, string sortFields, string direction, string caseNo)
        {
            CityServer.Lawer.Results<MaterialDetail> result = new CityServer.Lawer.Results<MaterialDetail>();
            string getStatusCode = "0000";//返回给前台的状态码.
            string getErrMsg = "";//返回给前台的详细信息.
            int totalSize = 0;//用于分页的参数.
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            MaterialManageOper serverObject = new MaterialManageOper();
            // Paged version of the per-case material list: caseNo is combined with the parsed page
            // size and index, and the total comes back through totalSize.
            result.getMe = serverObject.FetchUsedMaterialsWithPage(pageSizeInt, pageIndexInt, sortFields, direction, caseNo, out totalSize, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.currentPageIndex = pageIndexInt;
            result.totalRcdNum = totalSize;
            return result;
        }

        /// <summary>
        /// 定制的事件上报的材料管理
        /// </summary> 
        public CityServer.Lawer.Results<MaterialDetail> FetchUsedMaterialsWithPageForSybeVan(string pageSize, string pageIndex, string sortFields, string direction, string caseNo)
        {
            CityServer.Lawer.Results<MaterialDetail> result = new CityServer.Lawer.Results<MaterialDetail>();
            string getStatusCode = "0000";//返回给前台的状态码.
            string getErrMsg = "";//返回给前台的详细信息.
            int totalSize = 0;//用于分页的参数.
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            MaterialManageOper serverObject = new MaterialManageOper();
            // Same inputs and envelope as FetchUsedMaterialsWithPage, but routed to a separate
            // backend method, so both must be updated together if the paging contract changes.
            result.getMe = serverObject.FetchUsedMaterialsWithPageForSybeVan(pageSizeInt, pageIndexInt, sortFields, direction, caseNo, out totalSize, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.currentPageIndex = pageIndexInt;
            result.totalRcdNum = totalSize;
            return result;
        }

        /// <summary>
        /// 获取周期表列表
        /// </summary>   
        public CityServer.Lawer.Results<CycleDetailInfo> GetCycleList(string pageSize, string pageIndex, string sortFields, string direction)
        {
            CityServer.Lawer.Results<CycleDetailInfo> result = new CityServer.Lawer.Results<CycleDetailInfo>();
            string getStatusCode = "";//返回给前台的状态码.
            string getErrMsg = "";//返回给前台的详细信息.
            int totalSize = 0;//用于分页的参数. 
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            CycleManageOper serverObject = new CycleManageOper();
            // Cycle table operations use CycleManageOper; this one is the paged list, reporting
            // index and total unconditionally.
            result.getMe = serverObject.GetCycleList(pageSizeInt, pageIndexInt, sortFields, direction, out totalSize, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.currentPageIndex = pageIndexInt;
            result.totalRcdNum = totalSize;
            return result;
        }

        /// <summary>
        /// 新增周期表信息
        /// </summary>
        public CityServer.Lawer.Status AddCycleInfo(CycleDetailInfo Info)
        {
            CityServer.Lawer.Status result = new CityServer.Lawer.Status();
            string getStatusCode = "0000";
            string getErrMsg = "";
            CycleManageOper serverObject = new CycleManageOper();
            // The whole CycleDetailInfo object is handed over; no fields are checked here, and a
            // null Info reaches the backend as null.
            int getCount = serverObject.AddCycleInfo(Info, out getStatusCode, out getErrMsg);
            result.statusCode = getStatusCode;
            result.errMsg = getErrMsg;
            return result;
        }

        /// <summary>
        /// 删除周期表信息
        /// </summary>
        public CityServer.Lawer.Status DeleteCycleInfo(int ID)
        {
            CityServer.Lawer.Status result = new CityServer.Lawer.Status();
            string getStatusCode = "0000";
            string getErrMsg = "";

            CycleManageOper serverObject = new CycleManageOper();
            // ID is already an int in the signature, so conversion from the request happens before
            // this method runs and no TryParse is needed.
            int getCount = serverObject.DeleteCycleInfo(ID, out getStatusCode, out getErrMsg);
            result.statusCode = getStatusCode;
            result.errMsg = getErrMsg;
            return result;
        }


        /// <summary>
        /// 编辑周期表信息
        /// </summary>
        public CityServer.Lawer.Status EditCycleInfo(CycleDetailInfo Info)
        {
            CityServer.Lawer.Status result = new CityServer.Lawer.Status();
            string getStatusCode = "0000";
            string getErrMsg = "";

            CycleManageOper serverObject = new CycleManageOper();
            // Editing follows the add pattern exactly; the Status carries the outcome.
            int getCount = serverObject.EditCycleInfo(Info, out getStatusCode, out getErrMsg);
            result.statusCode = getStatusCode;
            result.errMsg = getErrMsg;
            return result;
        }

        /// <summary>
        /// 获取立案中，已处置，办结状态的事件数量，用于首页展示
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="dateFrom">上报时间开始时间</param>
        /// <param name="dateTo">上报时间结束时间</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="station">当前用户部门类型</param>
        public CityServer.Lawer.Results<EventItemState> GetEventOverviewNum(string userID, string eventName, string dateFrom, string dateTo, string sysType, string station)
        {
            CityServer.Lawer.Results<EventItemState> result = new CityServer.Lawer.Results<EventItemState>();
            string getStatusCode = "";
            string getErrMsg = "";

            EventManageOper serverObject = new EventManageOper();
            // This method calls GetEventOverviewEventNum on the backend, a different name from the
            // service method; the resulting list of per-state counts goes to getMe.
            List<EventItemState> returnList = serverObject.GetEventOverviewEventNum(userID, eventName, dateFrom, dateTo, sysType, station, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.getMe = returnList;
            return result;
        }
        /// <summary>
        /// 获取立案中，已处置，办结状态的事件数量，用于首页展示
        /// </summary>
        public CityServer.Lawer.Results<EventItemState> GetEventOverviewNumPost(System.IO.Stream stream)
        {
            // Encoding.Default depends on the platform, so non-ASCII bytes that are not
            // percent-escaped decode differently across hosts. Disposing the reader when the block
            // ends also closes the request stream.
            using (StreamReader reader = new StreamReader(stream, Encoding.Default))
            {
                // The whole body is read as one string and parsed as a URL-encoded form; for
                // "userID=7&eventName=a%20b" the collection holds "7" and "a b".
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());

                // Missing keys come back as null and are forwarded as null. Repeated keys are
                // joined with commas, so "station=1&station=2" forwards "1,2". Lookups ignore key
                // case, so "UserID" also matches.
                return GetEventOverviewNum(nvc["userID"], nvc["eventName"], nvc["dateFrom"], nvc["dateTo"], nvc["sysType"], nvc["station"]);


            }


        }
        /// <summary>
        /// 获取立案中，已处置，办结状态的事件数量，用于首页展示
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="eventName">事件状态</param>
        /// <param name="dateFrom">上报时间开始时间</param>
        /// <param name="dateTo">上报时间结束时间</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="station">当前用户部门类型</param>
        public CityServer.Lawer.Results<EventItemState> GetEventStatesOverviewNum(string userID, string eventName, string dateFrom, string dateTo, string sysType, string station)
        {
            CityServer.Lawer.Results<EventItemState> result = new CityServer.Lawer.Results<EventItemState>();
            string getStatusCode = "";
            string getErrMsg = "";

            EventManageOper serverObject = new EventManageOper();
            // Same arguments as GetEventOverviewNum, but eventName is documented as an event state
            // and the counts come from GetEventStatesOverviewNum.
            List<EventItemState> returnList = serverObject.GetEventStatesOverviewNum(userID, eventName, dateFrom, dateTo, sysType, station, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.getMe = returnList;
            return result;
        }
        /// <summary>
        /// 获取立案中，已处置，办结状态的事件数量，用于首页展示
        /// </summary>
        public CityServer.Lawer.Results<EventItemState> GetEventStatesOverviewNumPost(System.IO.Stream stream)
        {
            // Body handling identical to GetEventOverviewNumPost, including the platform-dependent
            // encoding and the closing of the request stream.
            using (StreamReader reader = new StreamReader(stream, Encoding.Default))
            {
                NameValueCollection nvc = HttpUtility.ParseQueryString(reader.ReadToEnd());

                // Field names are the same six keys as the other Post variant, so one client form
                // can serve both endpoints.
                return GetEventStatesOverviewNum(nvc["userID"], nvc["eventName"], nvc["dateFrom"], nvc["dateTo"], nvc["sysType"], nvc["station"]);


            }


        }
        /// <summary>
        /// 首页上报列表中的上报事件统计图（综合监管统计和重点业务统计）
        /// </summary>
        /// <param name="userID">用户ID</param> 
        /// <param name="sysType">系统类型</param> 
        /// <param name="reporter">上报人</param>
        public CityServer.Lawer.Results<EventCaseStatModel> GetEventAndCaseStatistic(string userID, string sysType, string reporter)
        {
            CityServer.Lawer.Results<EventCaseStatModel> result = new CityServer.Lawer.Results<EventCaseStatModel>();
            string getStatusCode = "";
            string getErrMsg = "";

            EventManageOper serverObject = new EventManageOper();
            // Home-page chart data: userID, sysType and reporter are the only filters, and the
            // backend returns one list of statistic rows.
            List<EventCaseStatModel> returnList = serverObject.GetEventAndCaseStatistic(userID, sysType, reporter, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.getMe = returnList;
            return result;

        }

        /// <summary>
        /// 水务养护人员向列表显示(水务)
        /// </summary>
        public CityServer.Lawer.Results<CureTaskCheckInfo> GetRagulatorTaskInfoList(string pageSize, string pageIndex, string sortFields, string direction, string userID, string bizName, string dateFrom, string dateTo, string verifyState, string taskInfo)
        {
            CityServer.Lawer.Results<CureTaskCheckInfo> result = new CityServer.Lawer.Results<CureTaskCheckInfo>();
            string getStatusCode = "0000";//返回给前台的状态码.
            string getErrMsg = "";//返回给前台的详细信息.
            int totalSize = 0;//用于分页的参数.
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            // Water maintenance task list: the usual paging values plus user, module, date range,
            // verification state and a free-text task filter.
            int.TryParse(pageIndex, out pageIndexInt);
            int.TryParse(pageSize, out pageSizeInt);

            EquipmentMaintenance serverObject = new EquipmentMaintenance();
            // The out arguments here are listed with getErrMsg before getStatusCode, the reverse
            // of every other call in this file; they are copied into say below by name.
            result.getMe = serverObject.GetRagulatorTaskInfoList(pageSizeInt, pageIndexInt, sortFields, direction, userID, bizName, dateFrom, dateTo, verifyState, taskInfo, out totalSize, out getErrMsg, out getStatusCode);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.currentPageIndex = pageIndexInt;
            result.totalRcdNum = totalSize;
            return result;
        }
        /// <summary>
        /// 获得场景编码(文件镶套)
        /// </summary>
        public CityServer.Lawer.Results<string> GetProjectSceneInfo(string caseNo)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string getStatusCode = "";
            string getErrMsg = "";
            ProjectManageOperV3 serverObject = new ProjectManageOperV3();
            // Scene lookup for a case goes through ProjectManageOperV3 and returns strings in
            // getMe.
            result.getMe = serverObject.GetProjectSceneInfo(caseNo, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }
        /// <summary>
        /// 提交延时申请(工时管理)
        /// </summary>
        public CityServer.Lawer.Results<string> setApplyOverTime(ApplyModel applyInfo)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string getStatusCode = "";
            string getErrMsg = "";
            WorkTimeManageOper serverObject = new WorkTimeManageOper();
            // The backend returns one message string rather than a list.
            string returnMsg = serverObject.setApplyOverTime(applyInfo, out getStatusCode, out getErrMsg);
            // The message is appended to getMe instead of replacing it, so the reply carries it as
            // a list element.
            result.getMe.Add(returnMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }

        /// <summary>
        /// 延时申请的信息查询(工时管理)
        /// </summary>
        public CityServer.Lawer.Results<ApplyModel> GetApplyOverTimeInfo(string userId, string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string applyInfo, string applyStates)
        {
            CityServer.Lawer.Results<ApplyModel> result = new CityServer.Lawer.Results<ApplyModel>();
            string getStatusCode = "";//返回给前台的状态码.
            string getErrMsg = "";//返回给前台的详细信息.
            int totalSize = 0;//用于分页的参数. 
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int.TryParse(pageSize, out pageSizeInt);
            int.TryParse(pageIndex, out pageIndexInt);
            WorkTimeManageOper serverObject = new WorkTimeManageOper();
            // userId leads the argument list here, ahead of the paging values, unlike most paged
            // calls in this file.
            List<ApplyModel> returnList = serverObject.GetApplyOverTimeInfo(userId, pageSizeInt, pageIndexInt, sortFields, direction, dateFrom, dateTo, applyInfo, applyStates, out totalSize, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.getMe = returnList;

            // Same rule as the statistics detail query: index and total are only reported when
            // size and index are positive and a sort field is given.
            if (pageSizeInt > 0 && pageIndexInt > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = pageIndexInt;
                result.totalRcdNum = totalSize;
            }

            return result;
        }
        /// <summary>
        /// 修改状态(工时管理)
        /// </summary>
        /// <param name="ID">ID</param>
        public CityServer.Lawer.Results<string> AgreeApplyDelay(string ID, string replyName, string isAgree, string oPinion)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string getStatusCode = "";
            string getErrMsg = "";
            WorkTimeManageOper serverObject = new WorkTimeManageOper();
            // Approval passes isAgree and oPinion as strings unchanged; their allowed values are
            // decided by the backend, and its message is wrapped into getMe as above.
            string returnMsg = serverObject.AgreeApplyDelay(ID, replyName, isAgree, oPinion, out getStatusCode, out getErrMsg);
            result.getMe.Add(returnMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }
        /// <summary>
        /// Holiday setting: isChecked is a string flag relayed with the Holiday object, and the
        /// single returned message is appended to getMe.
        /// </summary>
        public CityServer.Lawer.Results<string> SetHolidays(string isChecked, Holiday dateInfo)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string getStatusCode = "";
            string getErrMsg = "";
            WorkTimeManageOper serverObject = new WorkTimeManageOper();
            string returnMsg = serverObject.SetHolidays(isChecked, dateInfo, out getStatusCode, out getErrMsg);
            result.getMe.Add(returnMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }
        /// <summary>
        /// Holidays between two date strings, returned as a list with no paging fields set.
        /// </summary>
        public CityServer.Lawer.Results<Holiday> GetHolidays(string dateFrom, string dateTo)
        {
            CityServer.Lawer.Results<Holiday> result = new CityServer.Lawer.Results<Holiday>();
            string getStatusCode = "";
            string getErrMsg = "";
            WorkTimeManageOper serverObject = new WorkTimeManageOper();
            List<Holiday> returnList = serverObject.GetHolidays(dateFrom, dateTo, out getStatusCode, out getErrMsg);
            result.getMe = returnList;
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }
        /// <summary>
        /// Clears the holidays in the given list; an empty or null list is forwarded as is, and the
        /// backend's message is appended to getMe.
        /// </summary>
        public CityServer.Lawer.Results<string> ClearHolidays(List<Holiday> datas)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string getStatusCode = "";
            string getErrMsg = "";
            WorkTimeManageOper serverObject = new WorkTimeManageOper();
            string returnMsg = serverObject.ClearHolidays(datas, out getStatusCode, out getErrMsg);
            result.getMe.Add(returnMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }



        /// <summary>
        /// 分页获取可编辑的案件列表
        /// </summary>
        /// <param name="param">参数实体（详见CaseOverviewParam）</param>
        public CityServer.Lawer.Results<CaseEditableItem> GetCaseEditableOverviewBoxWithPaging(CaseOverviewParam param)
        {
            CityServer.Lawer.Results<CaseEditableItem> result = new CityServer.Lawer.Results<CaseEditableItem>();
            string getStatusCode = "0000";
            string getErrMsg = "";
            int pageSizeInt = 0, pageIndexInt = 0, totalCount = 0;
            // Paging strings come from the CaseOverviewParam body; a null param throws here before
            // any backend call.
            int.TryParse(param.pageIndex, out pageIndexInt);
            int.TryParse(param.pageSize, out pageSizeInt);

            CaseEditableModelOper serverObject = new CaseEditableModelOper();
            // Every filter on the parameter object is spread into positional arguments, so adding
            // a field to CaseOverviewParam also requires changing this call.
            result.getMe = serverObject.GetCaseEditableOverviewBoxWithPaging(pageSizeInt, pageIndexInt, param.sortFields, param.direction, param.sysType, param.eventType, param.businessType, param.operType, param.station, param.eventState, param.eventInfo, param.dateFrom, param.dateTo, param.flowName, param.flowNodeName, param.caseState, param.userId, param.reporDateFrom, param.reporDateTo, param.filerList, out totalCount, out getStatusCode, out getErrMsg);
            result.totalRcdNum = totalCount;
            result.currentPageIndex = pageIndexInt;
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;

        }
        /// <summary>
        /// Twin of GetCaseEditableOverviewBoxWithPaging with the same parsing and argument list,
        /// routed to the New backend method.
        /// </summary>
        public CityServer.Lawer.Results<CaseEditableItem> GetCaseEditableOverviewBoxWithPagingNew(CaseOverviewParam param)
        {
            CityServer.Lawer.Results<CaseEditableItem> result = new CityServer.Lawer.Results<CaseEditableItem>();
            string getStatusCode = "0000";
            string getErrMsg = "";
            int pageSizeInt = 0, pageIndexInt = 0, totalCount = 0;
            int.TryParse(param.pageIndex, out pageIndexInt);
            int.TryParse(param.pageSize, out pageSizeInt);

            CaseEditableModelOper serverObject = new CaseEditableModelOper();
            result.getMe = serverObject.GetCaseEditableOverviewBoxWithPagingNew(pageSizeInt, pageIndexInt, param.sortFields, param.direction, param.sysType, param.eventType, param.businessType, param.operType, param.station, param.eventState, param.eventInfo, param.dateFrom, param.dateTo, param.flowName, param.flowNodeName, param.caseState, param.userId, param.reporDateFrom, param.reporDateTo, param.filerList, out totalCount, out getStatusCode, out getErrMsg);
            result.totalRcdNum = totalCount;
            result.currentPageIndex = pageIndexInt;
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }
        /// <summary>
        /// 获取过滤列表
        /// </summary>
        public CityServer.Lawer.Results<FlowNodeMeta> GetCaseEditableFilter(string flowName)
        {
            CityServer.Lawer.Results<FlowNodeMeta> result = new CityServer.Lawer.Results<FlowNodeMeta>();
            string getStatusCode = "0000";
            string getErrMsg = "";

            CaseEditableModelOper serverObject = new CaseEditableModelOper();
            // Filter metadata for one flow, returned as FlowNodeMeta rows; no paging applies.
            result.getMe = serverObject.GetCaseEditableFilter(flowName, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }
        /// <summary>
        /// 导出案件查询列表
        /// </summary>
        public Robot.ResultsEx<string> ExportCase(CaseOverviewParam param)
        {
            // Case export answers with Robot.ResultsEx rather than the CityServer envelope used
            // elsewhere, so clients read it through a different type.
            Robot.ResultsEx<string> result = new Robot.ResultsEx<string>();
            string getStatusCode = "";
            string getErrMsg = "";

            CaseEditableModelOper serverObject = new CaseEditableModelOper();
            // The whole parameter object is passed, unlike the paged case list, which spreads its
            // fields.
            string getMe = serverObject.ExportCase(param, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            // The single string the export returns is appended to getMe.
            result.getMe.Add(getMe);
            return result;
        }

        /// <summary>
        /// 获取编辑现场事件正在办理的值（业务系统使用）
        /// </summary>
        public CityServer.Lawer.Results<CaseEditableItem> GetEditStardEventDoingBox(StardEventDoingParam param)
        {
            CityServer.Lawer.Results<CaseEditableItem> result = new CityServer.Lawer.Results<CaseEditableItem>();
            string getStatusCode = "0000";
            string getErrMsg = "";
            int pageSizeInt = 0, pageIndexInt = 0, totalCount = 0;
            int.TryParse(param.pageIndex, out pageIndexInt);
            int.TryParse(param.pageSize, out pageSizeInt);

            CaseEditableModelOper serverObject = new CaseEditableModelOper();
            // The user's in-progress box is queried with param.caseStatus passed last, after the
            // three out arguments, and the totals are then set unconditionally.
            result.getMe = serverObject.GetCurrentUserDoingBox(param.UserId, pageSizeInt, pageIndexInt, param.sortFields, param.direction, param.sysType, param.businessType, param.operType, param.eventState, param.flowName, param.flowNodeName, param.eventInfo, param.dateFrom, param.dateTo, param.isReaded, param.isFav, param.filerList, out totalCount, out getStatusCode, out getErrMsg, param.caseStatus);
            result.totalRcdNum = totalCount;

            result.currentPageIndex = pageIndexInt;
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;

        }

        /// <summary>
        /// 获取可编辑状态下的所有事件列表
        /// </summary>
        /// <param name="param">查询参数</param>
        public CityServer.Lawer.Results<EventEditableItem> GetEventEditOverviewWithPaging(EventParam param)
        {
            CityServer.Lawer.Results<EventEditableItem> result = new CityServer.Lawer.Results<EventEditableItem>();
            string getStatusCode = "";
            string getErrMsg = "";
            int totalSize = 0;//用于分页的参数.
            int pageSizeInt = 0;
            int pageIndexInt = 0;
            int.TryParse(param.pageSize, out pageSizeInt);
            int.TryParse(param.pageIndex, out pageIndexInt);

            EventManageOper serverObject = new EventManageOper();
            // Editable event list: sixteen filters taken from EventParam plus parsed paging
            // values; sameStation and filerList are relayed untouched.
            List<EventEditableItem> returnList = serverObject.GetEventEditOverviewWithPaging(pageSizeInt, pageIndexInt, param.sortFields, param.direction, param.userID, param.station, param.businessType, param.eventState, param.eventName, param.eventInfo, param.reportDepart, param.reporter, param.dateFrom, param.dateTo, param.sameStation, param.sysType, param.filerList, out totalSize, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.getMe = returnList;

            // Index and total are reported only when the request is truly paged: positive size and
            // index and a non-blank param.sortFields.
            if (pageSizeInt > 0 && pageIndexInt > 0 && !string.IsNullOrWhiteSpace(param.sortFields))
            {
                result.currentPageIndex = pageIndexInt;
                result.totalRcdNum = totalSize;

            }
            return result;
        }
        /// <summary>
        /// 获取过滤列表
        /// </summary>
        public CityServer.Lawer.Results<FlowNodeMeta> GetEventEditableFilter(string eventName)
        {
            CityServer.Lawer.Results<FlowNodeMeta> result = new CityServer.Lawer.Results<FlowNodeMeta>();
            string getStatusCode = "0000";
            string getErrMsg = "";

            EventManageOper serverObject = new EventManageOper();
            // The event filter list reuses a backend method named GetCaseEditableFilter on
            // EventManageOper, keyed by eventName instead of a flow name.
            result.getMe = serverObject.GetCaseEditableFilter(eventName, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }
        /// <summary>
        /// 获取可编辑状态下的所有事件不同状态类型的数量
        /// </summary>
        /// <param name="param">查询参数</param>
        public CityServer.Lawer.Results<EventItemState> GetEventEditOverviewStateNum(EventParam param)
        {
            CityServer.Lawer.Results<EventItemState> result = new CityServer.Lawer.Results<EventItemState>();
            string getStatusCode = "";
            string getErrMsg = "";

            EventManageOper serverObject = new EventManageOper();
            // Counts per state for the same filters as the editable event list, minus paging and
            // sorting; filerList comes first in this call.
            List<EventItemState> returnList = serverObject.GetEventEditOverviewStateNum(param.filerList, param.userID, param.sysType, param.station, param.businessType, param.eventState, param.eventName, param.eventInfo, param.reportDepart, param.reporter, param.dateFrom, param.dateTo, param.sameStation, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.getMe = returnList;
            return result;
        }

        /// <summary>
        /// 导出可编辑事件信息
        /// </summary>
        /// <param name="param">查询参数</param>
        public CityServer.Lawer.Results<string> ExportEventEditOverviewInfo(EventParam param)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string getStatusCode = "";
            string getErrMsg = "";
            int pageSizeInt = 0, pageIndexInt = 0;
            int.TryParse(param.pageSize, out pageSizeInt);
            int.TryParse(param.pageIndex, out pageIndexInt);
            EventManageOper serverObject = new EventManageOper();
            // Export receives paging values and ChoiceEvent along with the list filters; no total
            // is returned, and the single result string is appended to getMe.
            string getMe = serverObject.ExportEventEditOverviewInfo(pageSizeInt, pageIndexInt, param.sortFields, param.direction, param.userID, param.station, param.businessType, param.eventState, param.eventName, param.eventInfo, param.reportDepart, param.reporter, param.dateFrom, param.dateTo, param.sameStation, param.sysType, param.filerList, param.ChoiceEvent, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.getMe.Add(getMe);
            return result;
        }

        /// <summary>
        /// 信访首页的保存状态
        /// </summary>
        /// <param name="caseNo">件号</param>
        public CityServer.Lawer.Results<TelnoDex.Model.CaseDepositModal.HistoryProcedureModel> GetDepositTableData(string caseNo)
        {
            CityServer.Lawer.Results<TelnoDex.Model.CaseDepositModal.HistoryProcedureModel> result = new CityServer.Lawer.Results<TelnoDex.Model.CaseDepositModal.HistoryProcedureModel>();
            string getStatusCode = "";
            string getErrMsg = "";

            ProjectManageOperV3 serverObject = new ProjectManageOperV3();
            // Saved-state history rows for one case number, taken straight from the backend list.
            List<TelnoDex.Model.CaseDepositModal.HistoryProcedureModel> returnList = serverObject.GetDepositTableData(caseNo, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.getMe = returnList;
            return result;
        }
        /// <summary>
        /// 信访首页的延期状态
        /// </summary>
        /// <param name="caseNo">件号</param>
        public CityServer.Lawer.Results<TelnoDex.Model.CaseDepositModal.HistoryProcedureModel> GetCancelTableData(string caseNo)
        {
            CityServer.Lawer.Results<TelnoDex.Model.CaseDepositModal.HistoryProcedureModel> result = new CityServer.Lawer.Results<TelnoDex.Model.CaseDepositModal.HistoryProcedureModel>();
            string getStatusCode = "";
            string getErrMsg = "";

            ProjectManageOperV3 serverObject = new ProjectManageOperV3();
            // Deferral history for the case, shaped like the saved-state query but from a
            // different backend method.
            List<TelnoDex.Model.CaseDepositModal.HistoryProcedureModel> returnList = serverObject.GetCancelTableData(caseNo, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.getMe = returnList;
            return result;
        }

        /// <summary>
        /// 获取案件流转信息
        /// </summary>
        /// <param name="flowName">流程实例名称</param> 
        /// <param name="caseNo">案件县级编号</param>
        public CityServer.Lawer.Results<TelnoDex.Model.ProjectManage.ProjectFlowDataModal> GetProjectFlowData(string flowName, string caseNo)
        {
            CityServer.Lawer.Results<TelnoDex.Model.ProjectManage.ProjectFlowDataModal> result = new CityServer.Lawer.Results<TelnoDex.Model.ProjectManage.ProjectFlowDataModal>();
            string getStatusCode = "";
            string getErrMsg = "";
            int totalNum = 0;
            ProjectManageOperV3 serverObject = new ProjectManageOperV3();
            // totalNum is the last out argument here, after the error message, and is then copied
            // to totalRcdNum.
            List<TelnoDex.Model.ProjectManage.ProjectFlowDataModal> returnList = serverObject.GetProjectFlowData(flowName, caseNo, out getStatusCode, out getErrMsg, out totalNum);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            result.getMe = returnList;
            // Only the total is set; currentPageIndex is left untouched because this query has no
            // paging input.
            result.totalRcdNum = totalNum;
            return result;
        }

        /// <summary>
        /// 获取流程节点处理人信息
        /// </summary>
        /// <param name="flowName">流程实例名称</param> 
        /// <param name="ActiveName">节点实例名称</param>
        public CityServer.Lawer.Results<CityWorkFlow.Entity.GroupsAndStaffUser> GetNodeMenCCTree(string flowName, string ActiveName)
        {
            CityServer.Lawer.Results<CityWorkFlow.Entity.GroupsAndStaffUser> result = new CityServer.Lawer.Results<CityWorkFlow.Entity.GroupsAndStaffUser>();
            string getStatusCode = "";
            string getErrMsg = "";
            // Calls a static method on WorkFlowManageOper, so no backend instance is created for
            // this request.
            result.getMe = WorkFlowManageOper.GetNodeMenCCTree(flowName, ActiveName, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            result.say.errMsg = getErrMsg;
            return result;
        }

        /// <summary>
        /// 查询具体养护人的任务位置列表
        /// </summary>
        ///<returns>字符串结果</returns>
        public string FetchYHPositionList(string bizName, int userID, string taskType, string dateFrom, string dateTo)
        {
            // Returns the backend string directly, without an envelope, so callers get no separate
            // status code or error message.
            return YangHuTaskList.FetchYHPositionList(bizName, userID, taskType, dateFrom, dateTo);
        }

        /// <summary>
        /// 既往账户饱和度
        /// </summary>
        public CityServer.Lawer.Results<string> GetAccountScreening(string accountName, string fields)
        {
            CityServer.Lawer.Results<string> result = new CityServer.Lawer.Results<string>();
            string getStatusCode = "";
            string getErrMsg = "";
            FlowConfigOper serverObject = new FlowConfigOper();
            // Only statusCode is copied from the backend here; errMsg is filled by the call but
            // not placed in say.
            result.getMe = serverObject.GetAccountScreening(accountName, fields, out getStatusCode, out getErrMsg);
            result.say.statusCode = getStatusCode;
            return result;
        }

        /// <summary>
        /// 核查反馈数据和事件案件进行绑定
        /// </summary>
        public CityServer.Lawer.Status BindEventFeedBackData(string tableName, string dataIds, string eventId, string eventTable)
        {
            CityServer.Lawer.Status result = new CityServer.Lawer.Status();
            string getStatusCode = "";
            string getErrMsg = "";
            // Binding goes through a static EventManageOper method; dataIds is one string holding
            // the feedback record IDs, relayed unsplit.
            EventManageOper.BindEventFeedBackData(tableName, dataIds, eventId, eventTable, out getStatusCode, out getErrMsg);
            result.errMsg = getErrMsg;
            result.statusCode = getStatusCode;
            return result;
        }

        /// <summary>
        /// 批量编辑编辑材料信息
        /// </summary> 
        public CityServer.Lawer.Status BatchEditMaterialInfoFP(MaterialDetail info, string IDs)
        {
            CityServer.Lawer.Status result = new CityServer.Lawer.Status();
            string getStatusCode = "0000";
            string getErrMsg = "";

            MaterialManageOper serverObject = new MaterialManageOper();
            // info supplies the new values and IDs the target rows as one string; the count
            // returned is not passed on, only the status.
            int getCount = serverObject.BatchEditMaterialInfoFP(info,IDs, out getStatusCode, out getErrMsg);
            result.statusCode = getStatusCode;
            result.errMsg = getErrMsg;
            return result;
        }


    }
}
