using System.Collections.Generic;

namespace ValsaTix
{
    /// <summary>
    /// 测绘任务查询返回结果类
    /// </summary>
    public class MappingTaskInfoResult
    {
        /// <summary>
        /// 操作结果
        /// </summary>
        public bool isSuccess;

        /// <summary>
        /// 如果执行失败，返回执行失败的具体原因
        /// </summary>
        public string errMsg;

        /// <summary>
        /// 操作成功返回的结果
        /// </summary>
        public List<MappingTaskInfo> list;

        /// <summary>
        /// 初始化方法
        /// </summary>
        public MappingTaskInfoResult()
        {
            // A new result starts as a failure with an empty message, so a caller sees failure
            // unless the handler sets isSuccess to true.
            isSuccess = false;
            errMsg = "";
            // The list is created up front and is never null, so a failed or empty query returns
            // an empty list.
            list = new List<MappingTaskInfo>();
        }
    }

    /// <summary>
    /// 测绘任务信息类
    /// </summary>
    public class MappingTaskInfo
    {
        /// <summary>
        /// All fields are plain strings with no initializer, so any field left unset stays null
        /// rather than empty.
        /// </summary>
        public string CaseNo, ActiveID, ActiveName, FlowID, FlowName, ProjectID, StepID, ProjectName, EasCode, AcceptTime,
            MappingType, MappingState, Geometry;
    }
}
