/*
 * Declares the WCF REST contract for patrol management: the patrol setup, plans, tasks, patrol
 * areas, staff and repair-report types. Each operation is an OperationContract mapped by WebInvoke
 * or WebGet to a relative URI under PatrolSet/ or PatrolPlan/. Each operation also carries the
 * CityOperationInterceptor attribute with InterceptionType.Web. WCF sends each request to the
 * class that implements this interface, binds UriTemplate variables to parameters by name, and
 * deserializes a POST body into the one parameter the template leaves unbound. Nearly all
 * parameters are strings, so the implementation has to parse paging values, ids, dates and lists
 * itself.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Security.Permissions;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;
using Microsoft.SqlServer.Server;
using System.IO;
using MelveTec.WorkFlowDotNet;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapgisCity_BRITENIX_Patrol
{
    /// <summary>
    /// The Namespace value sets the XML namespace of the contract and its messages, so changing it
    /// breaks any client built against the current namespace.
    /// </summary>
    [ServiceContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public interface IPatrolManageREST
    {
        #region 巡查工具
        /// <summary>
        /// The page size, page index, sort fields and direction arrive as raw query strings. Any
        /// numeric conversion or validation belongs to the implementation.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/GetPlanListWithPaging?planType={planType}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<PlanTypeItem> GetPlanListWithPaging(string planType, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// This update is exposed over GET, so both the id and the new name travel in the query
        /// string and must be URL-encoded by the caller.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/UpdatePlanNameByID?id={id}&planName={planName}")]
        Status UpdatePlanNameByID(string id, string planName);

        /// <summary>
        /// It returns a bare int rather than Status, unlike the neighbouring update operations, so
        /// clients read its result differently.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/DeletePlanType?id={id}")]
        int DeletePlanType(string id);


        /// <summary>
        /// pid and planName are passed through unparsed. Whether pid may be empty is decided by the
        /// implementation, not here.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/AddPatrolPlanType?pid={pid}&planName={planName}")]
        Status AddPatrolPlanType(string pid, string planName);

        /// <summary>
        /// This follows the same paging parameter set as GetPlanListWithPaging, filtered by
        /// planTypeID instead of planType.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/GetFeedbackInfoListWithPaging?planTypeID={planTypeID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<FeedbackSetItem> GetFeedbackInfoListWithPaging(string planTypeID, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// It returns the group names as Results&lt;string&gt; for a plan type. Those names are the
        /// values DeleteItemsInGroup expects.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/GetGroupInfoList?planTypeID={planTypeID}")]
        Results<string> GetGroupInfoList(string planTypeID);


        /// <summary>
        /// Items are addressed by the pair of plan type and group name, so the same group name
        /// under another plan type is a different target.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/DeleteItemsInGroup?planTypeID={planTypeID}&groupName={groupName}")]
        Status DeleteItemsInGroup(string planTypeID, string groupName);

        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/DeleteFeedbackItem?itemID={itemID}")]
        Status DeleteFeedbackItem(string itemID);

        /// <summary>
        /// This is a POST with no template variables, so the whole request body is deserialized
        /// into the FeedbackSetItem parameter.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "POST", UriTemplate = "PatrolSet/AddFeedbackItem")]
        Status AddFeedbackItem(FeedbackSetItem item);

        /// <summary>
        /// The ordering is passed as one opaque content string in the query string. Its format is
        /// defined only by the implementation.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/SortFeedbackItem?content={content}")]
        Status SortFeedbackItem(string content);

        #endregion

        #region 巡检计划
        /// <summary>
        /// selectDefault and planIds are plain strings, so any boolean or list parsing happens in
        /// the implementation. The result type comes from MelveTec.WorkFlowDotNet.Utility.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/PatrolersTree?userID={userID}&selectDefault={selectDefault}&planIds={planIds}")]
        Results<MelveTec.WorkFlowDotNet.Utility.TreeNodeSerializable> GetPatrolersTree(string userID,  string selectDefault,string planIds);



        /// <summary>
        /// This operation takes ten query variables, all optional strings. A variable missing from
        /// the URL binds as null, so the implementation must treat null as no filter.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/PlanDispatch?planName={planName}&planType={planType}&planClass={planClass}&patrolArea={patrolArea}&startCreateTime={startCreateTime}&endCreateTime={endCreateTime}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        Results<PatrolPlanItem> GetAllPatrolPlan(string planName, string planType, string planClass, string patrolArea, string startCreateTime, string endCreateTime, string pageIndex, string pageSize, string sortFields, string direction);

        /// <summary>
        /// Options are looked up by name, parentID and areaTypeID. These are the values used to
        /// fill selection lists in plan forms.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/Options?name={name}&parentID={parentID}&areaTypeID={areaTypeID}")]
        Results<SelectOption> GetSelectOPtions(string name, string parentID,string areaTypeID);

        /// <summary>
        /// ids is a single query string that can carry several identifiers. The result is
        /// Results&lt;int&gt;, not Status.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/DelPlan?ids={ids}")]
        Results<int> DelPatrolPlan(string ids);

        /// <summary>
        /// The POST body is deserialized into a PatrolPlanItem. Only the implementation decides
        /// which of its fields are read for the rename.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "POST", UriTemplate = "PatrolPlan/ModifyName")]
        Results<int> UpdatePatrolPlanName(PatrolPlanItem ppi);
        #endregion

        #region 巡检任务
        /// <summary>
        /// CreateTask and TaskPreview share the TaskParams body type, so a client can preview with
        /// the same object it later submits.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "POST", UriTemplate = "PatrolPlan/CreateTask")]
        Results<string> CreatePatrolPlanTask(TaskParams tp);

        /// <summary>
        /// The preview returns TaskUnit entries, while CreatePatrolPlanTask returns strings.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "POST", UriTemplate = "PatrolPlan/TaskPreview")]
        Results<TaskUnit> GetPatrolTaskPreview(TaskParams tp);

        /// <summary>
        /// These filter names match ExportTaskUnitsInfo. That operation drops only the paging and
        /// sorting variables.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/PatrolTask?planClass={planClass}&depart={depart}&patroler={patroler}&feedBack={feedBack}&startCreateTime={startCreateTime}&endCreateTime={endCreateTime}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
        Results<PatrolTask> GetAllPatrolTask(string planClass, string depart, string patroler, string feedBack, string startCreateTime, string endCreateTime, string pageIndex, string pageSize, string sortFields, string direction);

        /// <summary>
        /// The export has no paging, so it covers every row matching the filters and returns
        /// Results&lt;string&gt;.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/ExportTask?planClass={planClass}&depart={depart}&patroler={patroler}&feedBack={feedBack}&startCreateTime={startCreateTime}&endCreateTime={endCreateTime}")]
        Results<string> ExportTaskUnitsInfo(string planClass, string depart, string patroler, string feedBack, string startCreateTime, string endCreateTime);

        /// <summary>
        /// Tasks are addressed by flowID here, while DeleteTaskUnit below uses taskID.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/DelTask?flowID={flowID}")]
        Results<int> DeletePatrolTasks(string flowID);

        /// <summary>
        /// The route segment reads TaskIno. Clients must call it with exactly that spelling,
        /// because UriTemplate matching compares path segments literally.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/TaskIno?userID={userID}&planFlowID={planFlowID}&parentType={parentType}")]
        Results<TaskInfo> GetPlanTaskInfos(string userID, string planFlowID,string parentType);


          /// <summary>
          /// This is a second task-info query, filtered by time range, department, patrol man and
          /// plan type, and paged like the other list operations.
          /// </summary>
          [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/TaskInfo2?startTime={startTime}&endTime={endTime}&department={department}&patrolMan={patrolMan}&planTypeID={planTypeID}&pageIndex={pageIndex}&pageSize={pageSize}&sortFields={sortFields}&direction={direction}")]
          Results<TaskInfo> GetPlanTaskInfos2(string startTime, string endTime, string department, string patrolMan, string planTypeID, string pageIndex, string pageSize, string sortFields, string direction);


          /// <summary>
          /// It uses the filter set of GetPlanTaskInfos2 without paging or sorting, and returns
          /// Results&lt;string&gt;.
          /// </summary>
          [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/ExportTaskInfo2?startTime={startTime}&endTime={endTime}&department={department}&patrolMan={patrolMan}&planTypeID={planTypeID}")]
        Results<string> ExportPlanTaskInfos2(string startTime, string endTime, string department, string patrolMan, string planTypeID);

        /// <summary>
        /// Feedback is paged per task and plan type, with pageIndex and pageSize given as strings.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/FeedBackInfo?planTypeID={planTypeID}&taskID={taskID}&pageIndex={pageIndex}&pageSize={pageSize}")]
        Results<string> GetTaskUnitFeedBackInfo(string planTypeID, string taskID, string pageIndex, string pageSize);

        /// <summary>
        /// This deletes a single task unit by taskID and reports the outcome as Results&lt;int&gt;.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/DelUnit?taskID={taskID}")]
        Results<int> DeleteTaskUnit(string taskID);

        /// <summary>
        /// The picture is returned inside Results&lt;string&gt;, keyed by the feedback id fbID.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/FeedBackPic?fbID={fbID}")]
        Results<string> GetFeedBackPicture(string fbID);

        /// <summary>
        /// This takes no parameters, so the fixed URI PatrolPlan/GetPlanType is the only way to
        /// reach it.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/GetPlanType")]
        PlanTypeResult GetPlanType();

        /// <summary>
        /// The ID, planType and layers values are all taken from the query string. It returns a
        /// PlanTypeResult, the same type as GetPlanType.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/UpdatePlanType?ID={ID}&planType={planType}&layers={layers}")]
        PlanTypeResult UpdatePlanType(string ID, string planType, string layers);

        /// <summary>
        /// IDList is one query string holding the identifiers. The result type is
        /// PatrolAreaOperResult, the same one the area operations use.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/GetPatrolerInfo?IDList={IDList}")]
        PatrolAreaOperResult GetPatrolerInfo(string IDList);

        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/GetPatrolMenInfo")]
        PatrolMenResult GetPatrolMenInfo();

        /// <summary>
        /// Both AreaType and AreaID are optional query variables. Each binds as null when it is
        /// absent from the URL.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolPlan/GetPatrolAreaList?AreaType={AreaType}&AreaID={AreaID}")]
        PatrolAreaOperResult GetPatrolAreaList(string AreaType, string AreaID);

        /// <summary>
        /// Taking a Stream means WCF hands over the raw request body without deserializing it. The
        /// implementation must read and parse the whole stream itself.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "POST", UriTemplate = "PatrolPlan/AddPatrolArea")]
        PatrolAreaOperResult AddPatrolArea(Stream stream);

        /// <summary>
        /// This works like AddPatrolArea: the body arrives as an unparsed Stream.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "POST", UriTemplate = "PatrolPlan/UpdatePatrolArea")]
        PatrolAreaOperResult UpdatePatrolArea(Stream stream);

        /// <summary>
        /// WebGet is equivalent to WebInvoke with Method GET, so this deletion is also triggered by
        /// a plain GET request.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebGet(UriTemplate = "PatrolPlan/DeletePatrolArea?AreaID={AreaID}")]
        PatrolAreaOperResult DeletePatrolArea(string AreaID);

        /// <summary>
        /// Query variables bind by name, not by position. That is why the order of EquipIDs and
        /// EquipLayerName in the template can differ from the parameter order without breaking the
        /// binding.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebGet(UriTemplate = "PatrolPlan/InsertPlan?PlanName={PlanName}&PlanTypeID={PlanTypeID}&AreaID={AreaID}&UserID={UserID}&UserName={UserName}&EquipIDs={EquipIDs}&EquipCoordinate={EquipCoordinate}&EquipLayerName={EquipLayerName}&PlanCycleID={PlanCycleID}&IsOpen={IsOpen}&IsTemp={IsTemp}&PipeLayerName={PipeLayerName}&PipeIDs={PipeIDs}&PipeCoordinate={PipeCoordinate}")]
        Rnt InsertPlan(string PlanName,string PlanTypeID, string AreaID, string UserID, string UserName, string EquipLayerName, string EquipIDs, string EquipCoordinate, string PlanCycleID, string IsOpen, string IsTemp,string PipeLayerName, string PipeIDs, string PipeCoordinate);

        /// <summary>
        /// This shares the route PatrolPlan/InsertPlan with the GET operation above. WCF tells the
        /// two apart by HTTP method, and this one receives its body as a raw Stream.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "POST", UriTemplate = "PatrolPlan/InsertPlan")]
        Rnt InserPlanPost(Stream stream);

        /// <summary>
        /// Both lookups return PatrolPlanResult. One resolves the plan by its own ID and the other
        /// through a task's ID.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebGet(UriTemplate = "PatrolPlan/GetPatrolPlanByPlanID?ID={ID}")]
        PatrolPlanResult GetPatrolPlanByPlanID(string ID);

        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebGet(UriTemplate = "PatrolPlan/GetPatrolPlanByTaskID?ID={ID}")]
        PatrolPlanResult GetPatrolPlanByTaskID(string ID);

        /// <summary>
        /// onlyWorkTime is converted from the query string to bool, and it binds as false when the
        /// variable is omitted. The C# default value matters only to code calling the interface
        /// directly.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebGet(UriTemplate = "PatrolPlan/GetPerHisPosition?ID={ID}&startTime={startTime}&endTime={endTime}&onlyWorkTime={onlyWorkTime}")]
        PatrolerTraceResult GetPerHisPosition(string ID, string startTime, string endTime, bool onlyWorkTime = false);

        #endregion

        #region 人员管理
        /// <summary>
        /// This is the only paged staff query with a free-text searchInfo variable alongside the
        /// station filter.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/GetAllPatrolMan?station={station}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}&searchInfo={searchInfo}")]
        Results<PatrolMan> GetPatrolListWithPaging(string station, string pageSize, string pageIndex, string sortFields, string direction, string searchInfo);

        /// <summary>
        /// It returns Results&lt;PatrolMan&gt; even though it lists departments.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/GetAllPartment?pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<PatrolMan> GetAllPartment(string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// Partment_ID selects the department whose users are paged, sorted by sortFields and
        /// direction.
        /// </summary>
        [OperationContract]
        [Peldavia.MapGISCitySvr.Lawer.Base.CityOperationInterceptor(Peldavia.MapGISCitySvr.Lawer.Base.InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/GetAllPartmentUsers?Partment_ID={Partment_ID}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<PatrolMan> GetAllPartmentUsers(string Partment_ID, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// From here on the interceptor attribute is written with its short name, which resolves
        /// through the using directive to the same type as the fully qualified form above.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/GetAllPhoneNumber?P_NAME={P_NAME}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Results<PatrolMan> GetAllPhoneNumber(string P_NAME, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// The person is removed by Phone_ID, and the outcome comes back as a bare int.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/deletePatrolMan?Phone_ID={Phone_ID}")]
        int deletePatrolMan(string Phone_ID);

        /// <summary>
        /// UserID is bound from a path segment and not from the query string. The PatrolMan is
        /// deserialized from the POST body.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Web)]
        [WebInvoke(Method = "POST", UriTemplate = "PatrolSet/{UserID}/AddPatrolMan")]
        int AddPatrolMan(string UserID, PatrolMan patrolMan);

        /// <summary>
        /// Unlike AddPatrolMan, no user id appears in the route, so only the body's PatrolMan
        /// reaches the implementation.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Web)]
        [WebInvoke(Method = "POST", UriTemplate = "PatrolSet/UpdatePatrolMan")]
        int UpdatePatrolMan(PatrolMan patrolMan);
        #endregion

        #region 维修上报类型管理
        /// <summary>
        /// It returns a plain List of MaintenanceReportItem with no Results wrapper, as the other
        /// report-type operations do.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/GetReportTypeList")]
        List<MaintenanceReportItem> GetReportTypeList();

        /// <summary>
        /// nodeName chooses which entries are returned. It is passed through as a string.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/GetReportMainList?nodeName={nodeName}")]
        List<MaintenanceReportItem> GetReportMainList(string nodeName);

        /// <summary>
        /// judgeField accompanies every add, edit and delete of a report item, and the
        /// implementation decides how it is interpreted.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/AddReportItem?judgeField={judgeField}&nodeName={nodeName}&nodeValue={nodeValue}")]
        Status AddReportItem(string judgeField, string nodeName, string nodeValue);

        /// <summary>
        /// The delete needs both id and judgeField, and it returns an int rather than Status.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/DeleteReportItem?id={id}&judgeField={judgeField}")]
        int DeleteReportItem(string id, string judgeField);

        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/EditReportItem?id={id}&nodeName={nodeName}&nodeValue={nodeValue}&judgeField={judgeField}")]
        Status EditReportItem(string id, string nodeName, string nodeValue, string judgeField);

        /// <summary>
        /// Report items are reordered by one opaque content string, in the same way as
        /// SortFeedbackItem.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.Web)]
        [WebInvoke(Method = "GET", UriTemplate = "PatrolSet/SortReportItem?content={content}")]
        Status SortReportItem(string content);
        #endregion
    }
}
