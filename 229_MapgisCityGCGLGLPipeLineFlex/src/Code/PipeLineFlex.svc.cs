/*
 * Implements the WCF contract by passing each operation to one PipeLineFlexManager instance and
 * wrapping its output in a Result<T>. The manager returns data plus two out strings, a short
 * errMsg and a longer errDetail, which become ResultMessage and ResultErrorDetail. Only
 * savePipeProjExtent chooses ResultCode from the manager's outcome (1 or -1). The query operations
 * set 1 whatever happens and show failure only through the messages and an empty array, or, for
 * getProjExtent, a single null element.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using MapgisCity_GCGL_GL_PipeLine_Flex.DAL;
using MapgisCity_GCGL_GL_PipeLine_Flex.Entity;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace MapgisCity_GCGL_GL_PipeLine_Flex.Code
{
    /// <summary>
    /// 管道线工程施工动态监管接口
    /// </summary>
    public class PipeLineFlex : IPipeLineFlex
    {
        /// <summary>
        /// The manager has no fields of its own, so one instance per service object serves every
        /// operation below.
        /// </summary>
        public PipeLineFlexManager pipeLineFlexManager = new PipeLineFlexManager();

        #region 其他方法
        public Result<string> svcTest(string userID)
        {
            // The parsed userID becomes ResultCode, e.g. "7" gives 7. A value int.Parse rejects,
            // such as "abc" or a missing one, raises an exception instead of producing a Result.
            Result<string> result = new Result<string>
            {
                ResultCode = int.Parse(userID),
                ResultMessage = "Flex服务测试成功"
            };

            return result;
        }
        #endregion
        #region 工程范围相关信息
     
        public Result<string> savePipeProjExtent(ReportProjExtent reportProjExtent)
        {
            Result<string> result = new Result<string>();
            string returnID;

            string errMsg = "";
            string errDetail = "";
            // 调用DAL保存工程范围
            if (pipeLineFlexManager.savePipeProjExtent(reportProjExtent, out returnID, out errMsg, out errDetail))
            {
                // 1表示成功，其他表示失败
                result.ResultCode = 1;
                result.ResultMessage = "保存成功";
                // resultContent carries the new or updated row's ID as its single element, e.g.
                // {"57"}.
                result.resultContent = new string[] { returnID };
            }
            else
            {
                // On failure only the manager's errDetail is passed on; its short errMsg is
                // replaced by a fixed message, and resultContent stays unset.
                result.ResultCode = -1;
                result.ResultMessage = "保存失败";
                result.ResultErrorDetail = errDetail;
            }
            return result;
        }
        /// <summary>
        /// 获取工程范围
        /// </summary>
        /// <param name="geomID">工程范围的记录ID</param>
        /// <returns></returns>
        public Result<string> getProjExtent(string geomID)
        {
            Result<string> result = new Result<string>();
            string strErrMsg = "";
            string strErrDetail = "";
            // ResultCode is 1 even when no extent was found; the failure shows only in
            // ResultMessage and ResultErrorDetail.
            result.ResultCode = 1;
            // A missing extent yields an array with one null element rather than an empty array.
            result.resultContent = new string[] { pipeLineFlexManager.getProjExtent(geomID, out strErrMsg, out strErrDetail) };
            result.ResultMessage = strErrMsg;
            result.ResultErrorDetail = strErrDetail;
            return result;
        }


        #endregion
        #region 工程相关信息
        /// <summary>
        /// 获取所有管线工程、标段信息的信息列表
        /// </summary>
        /// <returns></returns>
        public Result<PipeProjInfo> getAllPipeProjList()
        {
            Result<PipeProjInfo> result = new Result<PipeProjInfo>();
            string strErrMsg = "";
            string strErrDetail = "";

            List<PipeProjInfo> pipeProjInfoList = pipeLineFlexManager.getAllPipeProjList(out strErrMsg, out strErrDetail);
            result.ResultCode = 1;
            // The manager returns an empty list on failure, so resultContent becomes an empty
            // array while ResultCode stays 1.
            result.resultContent = pipeProjInfoList.ToArray();
            result.ResultMessage = strErrMsg;
            result.ResultErrorDetail = strErrDetail;
            return result;
        }

        /// <summary>
        /// 根据工程ID和标段ID获取工程和标段的相关信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="bidID"></param>
        /// <returns></returns>
        public Result<PipeProjInfo> getProj_BidInfo(string projectID, string bidID)
        {
            Result<PipeProjInfo> result = new Result<PipeProjInfo>();
            string strErrMsg = "";
            string strErrDetail = "";

            // Input checks, such as numeric IDs and the "-1" bid rule, are done in the manager;
            // this layer only copies its outputs.
            List<PipeProjInfo> pipeProjInfoList = pipeLineFlexManager.getProj_BidInfo(projectID, bidID, out strErrMsg, out strErrDetail);
            result.ResultCode = 1;
            result.resultContent = pipeProjInfoList.ToArray();
            result.ResultMessage = strErrMsg;
            result.ResultErrorDetail = strErrDetail;
            return result;
        }

        /// <summary>
        /// 获取工程施工过程中的监管上报记录
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="bidID">标段ID，如果该值为null或者空字符串或者字符串"-1"则查询的是整个工程的上报详情，
        /// 否则是查询指定的标段的上报详情</param>
        /// <param name="startTime">上报时间的开始时间，如果开始时间或者结束时间为null或者空字符串，那么就不查询上报时间的信息</param>
        /// <param name="endTime">上报时间的结束时间</param>
        /// <returns></returns>
        public Result<PipeReportInfo> getPipeReportList(string projectID, string bidID, string startTime, string endTime)
        {
            Result<PipeReportInfo> result = new Result<PipeReportInfo>();
            string strErrMsg = "";
            string strErrDetail = "";

            // A missing or one-sided time range makes the manager drop the time filter. On success
            // the manager sets no text, so ResultMessage is empty.
            List<PipeReportInfo> pipeReportInfoList = pipeLineFlexManager.getPipeReportList(projectID, bidID, startTime, endTime, out strErrMsg, out strErrDetail);
            result.ResultCode = 1;
            result.resultContent = pipeReportInfoList.ToArray();
            result.ResultMessage = strErrMsg;
            result.ResultErrorDetail = strErrDetail;
            return result;
        }

        /// <summary>
        /// 获取工程施工状态列表
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="bidID">标段ID，如果为空或者等于 -1则查询工程的施工状态报告</param>
        /// <param name="startTime">上报时间的开始时间</param>
        /// <param name="endTime">上报时间的结束时间</param>
        /// <returns></returns>
        public Result<ProjectState> getPipeStateList(string projectID, string bidID, string startTime, string endTime)
        {
            Result<ProjectState> result = new Result<ProjectState>();
            string strErrMsg = "";
            string strErrDetail = "";

            // Same flow as getPipeReportList, but against the state table, whose bid filter uses
            // its BIDID column.
            List<ProjectState> projectStateList = pipeLineFlexManager.getPipeStateList(projectID, bidID, startTime, endTime, out strErrMsg, out strErrDetail);
            result.ResultCode = 1;
            result.resultContent = projectStateList.ToArray();
            result.ResultMessage = strErrMsg;
            result.ResultErrorDetail = strErrDetail;
            return result;
        }

        #endregion
    }
}
