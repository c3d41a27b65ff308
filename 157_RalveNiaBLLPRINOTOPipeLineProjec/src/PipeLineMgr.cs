using System.Collections.Generic;
namespace RalveNia.BLL.PRINOTO_PipeLineProject
{
    /// <summary>
    /// Thin pass-through to the data layer. The two list methods take pageIndex before pageSize but
    /// hand pageSize first to the data layer, so keep that order when editing either call.
    /// </summary>
    public class PipeLineMgr
    {
        /// <summary>
        /// Static, so one data-layer object is created by the factory when the type is first used
        /// and is shared by every instance and thread.
        /// </summary>
        public static RalveNia.DAL.PRINOTO_IDAL.IPipeLineMgr dal = RalveNia.DAL.PelvoTo.DataAccess.createPipeLineMgr();

        /// <summary>
        /// 流程审批发起
        /// </summary>
        /// <param name="ppa">事件属性信息</param>
        /// <returns>返回事件的唯一ID</returns>
        public int approvalProject(DAL.PRINOTO_Model.PipeLine.PipeProjectApproval ppa, string userID
          , out string statusCode, out string errMsg)
        {
            // Nothing is checked here; the returned ID, statusCode and errMsg come from the data
            // layer unchanged, so callers must read statusCode themselves.
            return dal.InsertPipeProjectApprovalInfo(ppa, userID, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取管线项目申请的流程编号，返回空说明获取用户ID错误或获取该类型流程编码失败
        /// errMsg 将会给出错误原因
        /// projectType管线项目类型
        /// </summary>
        /// <param name="projectType">管线项目类型</param>
        /// <param name="errMsg">错误信息</param>
        public string GetPipeLineApprovalNumber(string projectType, out string statusCode, out string errMsg)
        {
            // An empty result means the number could not be made, and errMsg holds the reason.
            // statusCode is passed through unchanged.
            return dal.CreatePipeLineProjectNumber(projectType,out statusCode, out errMsg);
        }

        /// <summary>
        /// 只能获得正在走流程的项目（正在执行的和未执行的）
        /// </summary>
        /// <param name="userID">输入的关键字</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="pageSize">每页的大小</param>
        /// <param name="sortFields">排序条件</param>
        /// <param name="direction">排序类型</param>
        /// <param name="totalNum">总记录数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">状态的描述信息</param>
        public List<DAL.PRINOTO_Model.PipeLine.PipeLineProjectCaseInfo> GetPipeLineProjectDoingBox(string userID, string projectName, string projectNo, int pageIndex, int pageSize
            , string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            //只有输入人的名字才是准确的
            return dal.GetDonigPipeLineCaseInfo(userID, projectName, projectNo, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>
        /// 只能获得正在走流程的项目（已经执行完的）
        /// </summary>
        /// <param name="userID">输入的关键字</param>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="pageSize">每页的大小</param>
        /// <param name="sortFields">排序条件</param>
        /// <param name="direction">排序类型</param>
        /// <param name="totalNum">总记录数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">状态的描述信息</param>
        public List<DAL.PRINOTO_Model.PipeLine.PipeLineProjectCaseInfo> GetPipeLineProjectDoneBox(string userID, string projectName, string projectNo, int pageIndex, int pageSize
            , string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            //只有输入人的名字才是准确的
            return dal.GetDonePipeLineCaseInfo(userID, projectName, projectNo, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }
    }
}
