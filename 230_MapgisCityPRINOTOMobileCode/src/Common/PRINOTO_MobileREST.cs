/*
 * Exposes field-work operations to a mobile client as a WCF REST service. The interface binds each
 * operation to an HTTP verb and a URI template, and the class serves each call the same way: it
 * creates a fresh MobileBussinessMgr, calls the matching method, and wraps the outcome in a Result
 * whose ResultCode, ResultMessage and resultContent array form the reply. No state is kept between
 * calls. Paging, date, user and project filters go from the query string or body to the business
 * layer. ResultCode means different things per operation: some return a fixed 0 or 1 with -1 on
 * failure, and others pass through a number produced by the business layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.Text;
using System.ServiceModel.Description;
using MapgisCity_PRINOTO_Mobile.Code.Entity;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using RalveNia.DAL.PRINOTO_Model.MobileDataModel;
using RalveNia.BLL.PRINOTO_MeterProject;
using System.IO;

namespace MapgisCity_PRINOTO_Mobile.Code.Common
{
    #region 服 务 接 口
    /// <summary>
    /// 服务接口
    /// </summary>
    [ServiceContract(Namespace = "http://www.gis-vendor.example/civ")]
    public interface IGLGC_MobileREST
    {
        #region 基本测试接口
        /// <summary>
        /// 测试服务可达性
        /// </summary>
        /// <returns>测试结果</returns>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "VirtualPath/Test")]
        Result<string> Test();
        #endregion

        #region 获取外业任务服务
        /// <summary>
        /// 获取任务工程列表
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>用户负责的工程任务列表</returns>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetTaskList?UserID={UserID}&applyNo={applyNo}&acceptNo={acceptNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Result<MeterProjectCaseInfo> GetTaskList(string UserID, string applyNo, string acceptNo, string pageSize, string pageIndex, string sortFields, string direction);

        #region 工程情况
        /// <summary>
        /// 获取外业工程信息列表
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>工程基本信息列表</returns>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectList?UserID={UserID}&applyNo={applyNo}&acceptNo={acceptNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Result<TaskProjectBrief> GetProjectList(string UserID, string applyNo, string acceptNo, string pageSize, string pageIndex, string sortFields, string direction);


        #endregion

        #region 文档操作
        /// <summary>
        /// 文档结果上报文档操作(项目状态---->施工监管记录表)
        /// </summary>
        /// <param name="proState">项目状态</param>
        /// <returns>执行结果</returns>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReportProjectState")]
        Result<string> ReportProjectState(ProjectState proState);

        #endregion

        #region 监管部门人员

        /// <summary>
        /// 获取项目状态信息列表
        /// </summary>
        /// <param name="projectID">项目的ID</param>
        /// <returns>项目状态信息列表</returns>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectStateList?projectID={projectID}&startDate={startDate}&endDate={endDate}&pageSize={pageSize}&pageIndex={pageIndex}")]
        Result<ProjectState> GetProjectStateList(string projectID, DateTime startDate, DateTime endDate, int pageSize, int pageIndex);
        #endregion
        #region 查询监管审核日志表接口
        /// <summary>
        /// 获取监管上报记录列表
        /// </summary>
        /// <param name="projectID">项目的ID</param>
        /// <returns>监管上报记录列表</returns>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetJianGuanReportList?projectID={projectID}&startDate={startDate}&endDate={endDate}&pageSize={pageSize}&pageIndex={pageIndex}")]
        Result<ProjectState> GetJianGuanReportList(string projectID, DateTime startDate, DateTime endDate, int pageSize, int pageIndex);
        #endregion
        #endregion
        #region 施工管理水表挂接
        /// <summary>
        /// 获取外业水表挂接工程信息列表
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>外业水表挂接工程信息列表</returns>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetWaterMeterHookProjectList?UserID={UserID}&applyNo={applyNo}&acceptNo={acceptNo}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        Result<HookProjectItem> GetWaterMeterHookProjectList(string UserID, string applyNo, string acceptNo, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 获取工程下的待挂接的水表列表
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <returns>挂接水表列表集合</returns>
        [OperationContract]
        [CityOperationInterceptor(InterceptionType.One)]
        [WebGet]
        Result<HookUserItem> GetHookUserList(string projectID);

        /// <summary>
        /// 水表挂接施工结果上报
        /// </summary>
        /// <param name="projectId">工程ID</param>
        /// <param name="cid">用户编号</param>
        /// <param name="barcode">表条码</param>
        /// <param name="Surveyor">取水表信息人</param>
        /// <param name="SurveyTime">取水表时间</param>
        /// <param name="MeterReading">读数</param>
        /// <param name="S_CH">水表口径</param>
        /// <param name="S_MCID">口径编码</param>
        /// <param name="URL">URL</param>
        /// <param name="GISX">GIS_X</param>
        /// <param name="GISY">GIS_Y</param>
        /// <param name="IsSupplyWater">是否已供水</param>
        /// <returns>执行结果</returns>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ReportHookSign?projectID={projectID}&cid={cid}&barcode={barcode}&Surveyor={Surveyor}&SurveyTime={SurveyTime}&MeterReading={MeterReading}&S_CH={S_CH}&S_MCID={S_MCID}&URL={URL}&GISX={GISX}&GISY={GISY}&IsSupplyWater={IsSupplyWater}")]
        Result<string> ReportHookSign(string projectId, string cid, string barcode, string Surveyor, string SurveyTime, string MeterReading, string S_CH, string S_MCID, string URL, string GISX, string GISY, string IsSupplyWater);

        //以对象包装的方式上报水表挂接结果
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReportHookSign2")]
        Result<string> ReportHookSign2(HookUserItem proState);


        #endregion

        #region 施工管理工程范围
        /// <summary>
        /// 获取工程范围
        /// </summary>
        /// <param name="projectId">工程ID</param>
        /// <returns></returns>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetProjectExtend?projectId={projectId}")]
        Result<string> GetProjectExtend(string projectId);

        /// <summary>
        /// 将GET方式传过来的图形数据信息保存到数据库中
        /// </summary>
        /// <param name="projectId">工程ID</param>
        /// <param name="geometryStr">工程范围坐标</param>
        /// <returns></returns>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "ReportProjectExtend?projectId={projectId}&geometryStr={geometryStr}")]
        Result<string> ReportProjectExtend(string projectId, string geometryStr);

        /// <summary>
        /// 将POST方式传过来的图形数据信息保存到数据库中
        /// </summary>
        /// <param name="projectId">工程ID</param>
        /// <param name="postStream">工程范围坐标</param>
        /// <returns></returns>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReportProjectExtend?projectId={projectId}")]
        Result<string> ReportProjectExtendPost(string projectId, Stream postStream);

        #endregion

        #region 巡线事件上报
        /// <summary>
        /// 获取巡线事件列表
        /// </summary>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPatrolEventList?pageSize={pageSize}&pageIndex={pageIndex}&startTime={startTime}&endTime={endTime}&reporterName={reporterName}")]
        Result<PatrolEventItem> GetPatrolEventList(string pageSize, string pageIndex, string startTime, string endTime, string reporterName);
        #endregion

        #region 热词分析
        /// <summary>
        /// 获取巡线事件坐标列表
        /// </summary>
        [CityOperationInterceptor(InterceptionType.One)]
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetHeatMapGeometryList?startTime={startTime}&endTime={endTime}&reporterName={reporterName}")]
        Result<HeatMapItem> GetHeatMapGeometryList(string startTime, string endTime, string reporterName);
        #endregion
    }
    #endregion

    /// <summary>
    /// Allowed lets the service run with or without ASP.NET compatibility mode.
    /// ConcurrencyMode.Multiple lets one service instance serve several calls on different threads
    /// at once. The class has no fields and every method builds its own MobileBussinessMgr, so
    /// concurrent calls share no state through this class.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PRINOTO_MobileREST : IGLGC_MobileREST
    {

        #region 基本测试接口
        /// <summary>
        /// Reachability probe that never touches the business layer. It always returns code 0 with
        /// a two-element content array, so getting this reply shows that the host and URI routing
        /// work.
        /// </summary>
        public Result<string> Test()
        {
            var result = new Result<string>();
            result.ResultCode = 0;
            result.ResultMessage = "返回结果成功";
            result.resultContent = new string[2]
            {
                "测试服务可达性",
                "成功"
            };
            return result;
        }
        #endregion

        #region 获取外业任务
        /// <summary>
        /// 获取外业任务列表
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>任务列表</returns>
        public Result<MeterProjectCaseInfo> GetTaskList(string UserID, string applyNo, string acceptNo, string pageSize,
            string pageIndex, string sortFields, string direction)
        {
            string strErr = "", resultContent = "";
            int count = 0;
            Result<MeterProjectCaseInfo> result = new Result<MeterProjectCaseInfo>();
            int iPageSize = 0, iPageIndex = 0;
            // TryParse leaves 0 when the text is null, empty or not a number, so a missing or bad
            // page value reaches the business layer as 0. For example, pageSize "20" with
            // pageIndex "abc" gives 20 and 0.
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            
            // The returned list must not be null, because list.ToArray() below would throw and the
            // call would end in a service fault instead of a Result.
            List<MeterProjectCaseInfo> list = new MobileBussinessMgr().GetDonigTaskInfo(UserID, applyNo, acceptNo, iPageSize, iPageIndex, sortFields, direction, out count, out strErr, out resultContent);
            // ResultCode is always 0 here, so a client sees "no tasks" only as an empty content
            // array, not through the code.
            result.ResultCode = 0;
            result.ResultMessage = "获取任务列表成功";
            result.resultContent = list.ToArray();
            return result;
        }

        /// <summary>
        /// 获取工程基本信息列表
        /// </summary>
        /// <returns>外业施工入口需要用到的基本工程信息列表</returns>
        public Result<TaskProjectBrief> GetProjectList(string UserID, string applyNo, string acceptNo, string pageSize,
            string pageIndex, string sortFields, string direction)
        {
            string strErr = "", resultContent = "";
            int count = 0;
            Result<TaskProjectBrief> result = new Result<TaskProjectBrief>();
            int iPageSize = 0, iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);

            // The reply is always code 0, and the array holds whatever briefs the business layer
            // returns for UserID.
            List<TaskProjectBrief> list = new MobileBussinessMgr().GetDonigProjectList(UserID, out count, out strErr, out resultContent);
            result.ResultCode = 0;
            result.ResultMessage = "获取工程信息列表成功";
            result.resultContent = list.ToArray();
            return result;
        }

        #endregion

        #region 文档操作
        /// <summary>
        /// 文档结果上报操作
        /// </summary>
        /// <param name="proState">项目状态</param>
        /// <returns>执行结果</returns>
        public Result<string> ReportProjectState(ProjectState proState)
        {
            // The business layer fills strErr, and it is appended to the failure message so the
            // client sees the cause.
            string strErr = "";

            Result<string> result = new Result<string>();
            //文档结果上报操作
            if (new MobileBussinessMgr().ReportProjectState(proState, out strErr))
            {
                // This operation signals success with 1, not the 0 used by the list operations;
                // failure is -1.
                result.ResultCode = 1;
                result.ResultMessage = "施工状态上报成功";
            }
            else
            {
                result.ResultCode = -1;
                result.ResultMessage = "施工状态上报失败" + strErr;
            }
            return result;
        }

        #endregion

        #region 监管部门人员查看施工过程

        /// <summary>
        /// 获取工程状态列表
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">当前页码数(1开始)</param>
        /// <returns>工程状态列表</returns>
        public Result<ProjectState> GetProjectStateList(string projectID, DateTime startDate, DateTime endDate, int pageSize, int pageIndex)
        {
            string erron = "", resultContent = "";

            Result<ProjectState> result = new Result<ProjectState>();
            // WCF has already converted the dates and page numbers from the query string, so a
            // malformed value fails the request before this method runs. pageIndex counts from 1.
            var list = new MobileBussinessMgr().GetProjectStateList(projectID, startDate, endDate, pageSize, pageIndex, out resultContent, out erron);

            // The business layer returns resultContent as text, and it becomes ResultCode.
            // int.Parse throws on null or non-numeric text, which ends the call with a service
            // fault rather than a Result.
            result.ResultCode = int.Parse(resultContent);
            result.ResultMessage = "获取工程状态列表成功";
            result.resultContent = list.ToArray();

            return result;
        }

        #endregion



        #region 查询监管审核日志表接口

        /// <summary>
        ///查询监管上报日志列表
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="startDate">开始时间</param>
        /// <param name="endDate">结束时间</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">当前页码数(1开始)</param>
        /// <returns>工程状态列表</returns>
        public Result<ProjectState> GetJianGuanReportList(string projectID, DateTime startDate, DateTime endDate, int pageSize, int pageIndex)
        {
            string erron = "", resultContent = "";

            Result<ProjectState> result = new Result<ProjectState>();
            // Same flow as GetProjectStateList but reads the supervision report log. The same rule
            // applies: resultContent must hold an integer string or int.Parse throws.
            var list = new MobileBussinessMgr().GetJianGuanReportList(projectID, startDate, endDate, pageSize, pageIndex, out resultContent, out erron);

            result.ResultCode = int.Parse(resultContent);
            result.ResultMessage = "获取监管上报记录列表成功";
            result.resultContent = list.ToArray();

            return result;
        }
        #endregion

        #region 施工管理水表挂接

        /// <summary>
        /// 获取外业水表挂接工程信息列表
        /// </summary>
        /// <param name="UserID">用户ID</param>
        /// <returns>外业水表挂接工程信息列表</returns>
        public Result<HookProjectItem> GetWaterMeterHookProjectList(string UserID, string applyNo, string acceptNo, string pageSize, string pageIndex, string sortFields, string direction)
        {
            string strErr = "", resultContent = "";
            int count = 0;
            Result<HookProjectItem> result = new Result<HookProjectItem>();
            int iPageSize = 0, iPageIndex = 0;
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);
            //获取水表挂接工程信息列表
            List<HookProjectItem> list = new MobileBussinessMgr().GetWaterMeterHookProjectList(UserID, out count, out strErr, out resultContent);
            // The reply is always code 0, whatever the business layer reports through strErr.
            result.ResultCode = 0;
            result.ResultMessage = "获取挂接工程信息列表成功";
            result.resultContent = list.ToArray();
            return result;
        }

        /// <summary>
        /// 获取工程下的待挂接的水表列表
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <returns>挂接水表列表集合</returns>
        public Result<HookUserItem> GetHookUserList(string projectID)
        {

            // The success code and message are set before the query runs. If GetHookUserList
            // throws, this result is never returned; otherwise the reply is always code 0.
            Result<HookUserItem> result = new Result<HookUserItem>()
            {

                ResultCode = 0,
                ResultMessage = "获取挂接用户列表成功"
            };

            var list = new MobileBussinessMgr().GetHookUserList(projectID);

            // The LINQ ToArray works on any IEnumerable<HookUserItem> the business layer hands
            // back.
            result.resultContent = list.ToArray<HookUserItem>();

            return result;
        }

        /// <summary>
        /// 水表挂接施工结果上报
        /// </summary>
        /// <param name="projectId">工程ID</param>
        /// <param name="cid">用户编号</param>
        /// <param name="barcode">表条码</param>
        /// <param name="Surveyor">取水表信息人</param>
        /// <param name="SurveyTime">取水表时间</param>
        /// <param name="MeterReading">读数</param>
        /// <param name="S_CH">水表口径</param>
        /// <param name="S_MCID">口径编码</param>
        /// <param name="URL">URL</param>
        /// <param name="GISX">GIS_X</param>
        /// <param name="GISY">GIS_Y</param>
        /// <param name="IsSupplyWater">是否已供水</param>
        /// <returns>执行结果</returns>
        public Result<string> ReportHookSign(string projectId, string cid, string barcode, string Surveyor, string SurveyTime, string MeterReading, string S_CH, string S_MCID, string URL, string GISX, string GISY, string IsSupplyWater)
        {
            Result<string> result = new Result<string>();

            // The business call's outcome is not inspected. The reply is code 1 whenever
            // ReportHookSign returns without throwing.
            new MobileBussinessMgr().ReportHookSign(projectId, cid, barcode, Surveyor, MeterReading, URL, IsSupplyWater);
            result.ResultCode = 1;
            result.ResultMessage = "水表挂接签字确认成功";
            // Using an empty array rather than null makes resultContent serialize as an empty
            // list.
            result.resultContent = new string[0];

            return result;
        }


        //以对象包装的方式上报水表挂接结果
        public Result<string> ReportHookSign2(HookUserItem proState)
        {

            // The business layer returns error text; null or empty means the report was stored.
            string strErr = new MobileBussinessMgr().ReportHookSign(proState);

            Result<string> result = new Result<string>();

            if (string.IsNullOrEmpty(strErr))
            {


                result.ResultCode = 1;
                result.ResultMessage = "上报成功";
            }
            else
            {
                result.ResultCode = -1;
                // For example, strErr "timeout" produces code -1 with the message 上报失败[timeout].
                result.ResultMessage = "上报失败" + "[" + strErr + "]";
            }
            return result;
         }

        #endregion

        #region 施工管理工程范围
        /// <summary>
        /// 获取工程范围
        /// </summary>
        /// <param name="projectId">工程ID</param>
        /// <returns>数据库中的工程范围坐标</returns>
        public Result<string> GetProjectExtend(string projectId)
        {
            Result<string> result = new Result<string>();
            string erron = "", resultContent = "";
            // A null geometry means no extent is stored for projectId. resultContent is parsed
            // only in the found branch, so its value matters only then.
            var geometry = new MobileBussinessMgr().GetProjectExtend(projectId, out resultContent, out erron);

            if (geometry != null)
            {
                // ResultCode comes from the business layer's resultContent text, so int.Parse
                // throws if that text is not numeric.
                result.ResultCode = int.Parse(resultContent);
                result.ResultMessage = "获取工程范围成功";
                result.resultContent = new string[] { geometry };
            }
            else
            {
                result.ResultCode = -1;
                result.ResultMessage = "没有查询到此projectId的工程范围";
                result.resultContent = new string[0];
            }
            return result;
        }

        /// <summary>
        /// 将GET方式传过来的图形数据信息保存到数据库中
        /// </summary>
        /// <param name="projectId">工程ID</param>
        /// <param name="geometryStr">工程范围坐标</param>
        /// <returns></returns>
        public Result<string> ReportProjectExtend(string projectId, string geometryStr)
        {
            Result<string> result = new Result<string>();
            string erron = "", resultContent = "";

            // The result is true when the geometry was saved. On false, erron carries the detail
            // that is appended to the message.
            var geometry = new MobileBussinessMgr().ReportProjectExtend(projectId, geometryStr, out resultContent, out erron);

            if (geometry)
            {
                // Success is 0 here, unlike ReportProjectState and ReportHookSign2, which use 1;
                // failure is -1 in all three. The POST route shares these codes because it
                // delegates here.
                result.ResultCode = 0;
                result.ResultMessage = "工程范围保存成功";
                result.resultContent = new string[0];
            }
            else
            {
                result.ResultCode = -1;
                result.ResultMessage = "工程范围保存失败" + erron;
                result.resultContent = new string[0];
            }
            return result;
        }

        /// <summary>
        /// 将POST方式传过来的图形数据信息保存到数据库中
        /// </summary>
        /// <param name="projectId">工程ID</param>
        /// <param name="postStream">工程范围坐标</param>
        /// <returns></returns>
        public Result<string> ReportProjectExtendPost(string projectId, Stream postStream)
        {

            // The body is read as UTF-8 and then percent-decoded. After decoding, every '+'
            // becomes a space, as in form encoding.
            StreamReader sr = new StreamReader(postStream, Encoding.UTF8);
            //for jsonp  写法 以下防止直接返回结果报错。
            string s1 = Uri.UnescapeDataString(sr.ReadToEnd()).Replace("+", " ");
            // Everything before the first '{' and after the last '}' is dropped, which strips a
            // JSONP callback or form field name wrapped around the JSON. For example, cb({"x":1})
            // gives i1 = 3 and i2 = 9, so the substring is the 7 characters {"x":1}.
            int i1 = s1.IndexOf('{');
            int i2 = s1.LastIndexOf('}');

            // The body must contain a '{' followed later by a '}'. Without a '{', i1 is -1 and
            // Substring throws.
            string geometryStr = s1.Substring(i1, i2 - i1 + 1);

            // Hands the extracted text to the GET handler, so both routes save and answer the same
            // way.
            return ReportProjectExtend(projectId, geometryStr);
        }

        #endregion

        #region 巡线事件上报  
        /// <summary>
        /// 分页巡线事件上报记录
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">当前页码数(1开始)</param>
        /// <returns></returns>
        public Result<PatrolEventItem> GetPatrolEventList(string pageSize, string pageIndex,
            string startTime, string endTime, string reporterName)
        {
            int iCount = 0;
            Result<PatrolEventItem> result = new Result<PatrolEventItem>();
            int iPageSize = 0, iPageIndex = 0;
            // TryParse yields 0 for a missing or non-numeric page value; the business call below
            // receives the original strings.
            int.TryParse(pageSize, out iPageSize);
            int.TryParse(pageIndex, out iPageIndex);

            // The business layer reports the total matching record count through iCount.
            var list = new MobileBussinessMgr().GetPatrolEventList(pageSize,
                 pageIndex, startTime, endTime, reporterName, out iCount);
            // ResultCode holds iCount rather than a status code, so a client can read the total
            // from it for paging.
            result.ResultCode = iCount;
            result.ResultMessage = "获取工程信息列表成功";
            result.resultContent = list.ToArray();
            return result;
        }
        #endregion
         
        #region 热点分析
        /// <summary>
        /// 查询巡线事件上报记录
        /// </summary>
        /// <returns></returns>
        public Result<HeatMapItem> GetHeatMapGeometryList(string startTime, string endTime, string reporterName)
        {
            int iCount = 0;
            // No paging parameters are passed. As in GetPatrolEventList, the count from the
            // business layer becomes ResultCode instead of a status.
            var list = new MobileBussinessMgr().GetHeatMapGeometryList(startTime, endTime, reporterName, out iCount);

            Result<HeatMapItem> result = new Result<HeatMapItem>();
            result.ResultCode = iCount;
            result.ResultMessage = "获取巡线事件坐标列表成功";
            result.resultContent = list.ToArray();
            return result;           
        }
        #endregion
    }

}
