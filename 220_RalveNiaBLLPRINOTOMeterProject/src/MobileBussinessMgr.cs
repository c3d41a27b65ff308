using System;
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PelvoTo;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using RalveNia.DAL.PRINOTO_Model.MobileDataModel;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;

namespace RalveNia.BLL.PRINOTO_MeterProject
{
    /// <summary>
    /// 移动端相关业务
    /// </summary>
    public class MobileBussinessMgr
    {
        /// <summary>
        /// This is a single shared data access instance for all mobile calls, and each method
        /// delegates to it directly.
        /// </summary>
        private static readonly IMobileBussinessMgr dal = DataAccess.CreateMobileBussinessMgr();

        /// <summary>
        /// 获取正在进行的水表工程的详细信息的集合
        /// </summary>
        /// <returns></returns>
        public List<MeterProjectCaseInfo> GetDonigTaskInfo(string UserID, string applyNo, string acceptNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Paging and sorting are passed through unchanged.
            return dal.GetDonigTaskInfo(UserID, applyNo, acceptNo, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取简略信息
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<TaskProjectBrief> GetDonigProjectList(string UserID, out int totalNum, out string statusCode, out string errMsg)
        {
            // This returns brief project records, and totalNum is filled by the data layer.
            return dal.GetDonigProjectList(UserID, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>
        /// 上报项目状态
        /// </summary>
        /// <param name="proState"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool ReportProjectState(ProjectState proState, out string errMsg)
        {
            // Success is reported as a bool, with the detail in errMsg. There is no status code
            // here.
            return dal.ReportProjectState(proState, out errMsg);
        }
        /// <summary>
        /// 查看项目状态
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="total"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public List<ProjectState> GetProjectStateList(string projectID, DateTime startDate, DateTime endDate, int pageSize, int pageIndex, out string total, out string errorMsg)
        {
            // The total count is returned as a string, not an int, unlike the other paged queries.
            return dal.GetProjectStateList(projectID, startDate, endDate, pageSize, pageIndex, out total, out errorMsg);
        }
        /// <summary>
        /// 过得监管人的报告
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="total"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public List<ProjectState> GetJianGuanReportList(string projectID, DateTime startDate, DateTime endDate, int pageSize, int pageIndex, out string total, out string errorMsg)
        {
            // This has the same signature and paging as GetProjectStateList, but reads the
            // supervisor's reports.
            return dal.GetJianGuanReportList(projectID, startDate, endDate, pageSize, pageIndex, out total, out errorMsg);
        }
        /// <summary>
        /// 汇报人获取水表拆卸工程列表
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<HookProjectItem> GetWaterMeterHookProjectList(string UserID, out int totalNum, out string statusCode, out string errMsg)
        {
            return dal.GetWaterMeterHookProjectList(UserID, out totalNum, out statusCode, out errMsg);
        }
        /// <summary>
        /// 获取水表拆卸水表列表
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public List<HookUserItem> GetHookUserList(string projectID)
        {
            return dal.GetHookUserList(projectID);
        }

        /// <summary>
        /// 汇报拆表情况
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="cid"></param>
        /// <param name="barcode"></param>
        /// <param name="Surveyor"></param>
        /// <param name="MeterReading"></param>
        /// <param name="URL"></param>
        /// <returns></returns>
        public bool ReportHookSign(string projectId, string cid, string barcode, string Surveyor, string MeterReading, string URL,string IsSupplyWater)
        {
            // All values, including the meter reading and the water supply flag, arrive as strings
            // from the mobile client and are passed on unconverted.
            return dal.ReportHookSign(projectId, cid, barcode, Surveyor, MeterReading, URL,IsSupplyWater);
        }

        /// <summary>
        /// 汇报拆表情况
        /// </summary>
        /// <param name="hookItem"></param>
        /// <returns></returns>
        public string ReportHookSign(HookUserItem hookItem)
        {
            // This overload takes the whole item and returns a string result, not a bool.
            return dal.ReportHookSign(hookItem);
        }

        /// <summary>
        /// 获取工程实体信息
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string GetProjectExtend(string projectId, out string statusCode, out string errMsg)
        {
            // The project's geometry is returned as a string, as the data layer supplies it.
            return dal.GetProjectExtend(projectId, out statusCode, out errMsg); 
        }
        /// <summary>
        /// 更新工程实体信息
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="geometryStr"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool ReportProjectExtend(string projectId, string geometryStr, out string statusCode, out string errMsg)
        {
            // The geometry string is stored as given, with no parsing in this layer.
            return dal.ReportProjectExtend(projectId, geometryStr, out statusCode, out errMsg);
        }

        #region 巡查事件上报

        /// <summary>
        /// 获取水表工程巡查事件
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public List<PatrolEventItem> GetPatrolEventList(string pageSize, string pageIndex, string startTime, string endTime, string reporterName, out int totalNum)
        {
            // The page size, page index and time bounds arrive as strings, and their conversion is
            // left to the data layer.
            return dal.GetPatrolEventList(pageSize, pageIndex, startTime, endTime, reporterName, out totalNum);
        }

        /// <summary>
        /// 按照时间范围和上报类型获取事件的坐标集合
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="reporterName"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public List<HeatMapItem> GetHeatMapGeometryList(string startTime, string endTime, string reporterName, out int total)
        {
            // This returns event coordinates for the time range and reporter, and total is filled
            // by the data layer.
            return dal.GetHeatMapGeometryList(startTime, endTime, reporterName, out total);
        }
        #endregion
    }
}
