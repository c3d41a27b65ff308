/*
 * Plain data carrier for one hand-over of a workflow step: which case and step, which flow
 * activity it leaves and reaches, who held it and who takes it, plus the direction and opinion;
 * HandOverInfoStru only adds the [Serializable] mark.
 */
using System;
namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 传输结构基类-处理移交中的TaskRuntime
    /// </summary>
    [Serializable]
    public class HandOverInfoStru : HandOverInfoStruBase
    {
    }
    /// <summary>
    /// 传输结构基类-处理移交 
    /// </summary>
    public class HandOverInfoStruBase
    {
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNo;

        /// <summary>
        /// ID0
        /// </summary>
        public int ID0;

        /// <summary>
        /// The step's ID0 under the name 322's hand-over sets it by.
        /// </summary>
        public long StepID
        {
            // StepID has no storage of its own; it reads and writes ID0, so setting either changes
            // both.
            get { return ID0; }
            // The long is narrowed to int, so a value outside int range does not come back
            // unchanged from the getter.
            set { ID0 = (int)value; }
        }


        /// <summary>
        ///  流程登记表
        /// </summary>
        public int FlowID;

        /// <summary>
        /// 活动ID
        /// </summary>
        public int ActiveID;

        /// <summary>
        /// 上一步活动id
        /// </summary>
        public int preActiveID;

        /// <summary>
        /// 当前承办人ID
        /// </summary>
        public int CurrentManCode;

        /// <summary>
        /// 当前步骤承办人
        /// </summary>
        public string CurrentnManName;

        /// <summary>
        /// 上一步承办人ID
        /// </summary>
        public int preUndertakeManCode;

        /// <summary>
        /// 转发后承办人ID
        /// </summary>
        public int UnderTakeMan;

        public HandoverDirection HandDirect;

        /// <summary>
        /// 移交意见
        /// </summary>
        public string CaseOption;

    }
}
