/*
 * Describes one workflow step of a case: the current step, flow and step IDs with names, the next
 * step ID, the opinion, the acting user and three show flags. The constructor sets all twelve
 * strings to empty, IsOver to 0, direction to 1, showBack to false, and showForward and showLocal
 * to true. A new instance therefore has no null property, and callers only overwrite what differs.
 */
namespace ValsaTix
{
    public class StartCaseInfo
    {
        public StartCaseInfo() {
            CaseID = "";
            CaseNO = "";
            // Starts at 0, and the int accepts any value; nothing here ties it to direction or the
            // show flags.
            IsOver = 0;
            activeID = "";
            activeName = "";
            // The class fixes only the starting value 1 and does not limit which ints may be
            // stored.
            direction = 1;
            flowName = "";
            flowID = "";
            nextActiveID = "";
            opinion = "";
            // Of the three show flags, only this one starts false.
            showBack = false;
            showForward = true;
            showLocal = true;
            stepID = "";
            userID = "";
            userTrueName = "";
            undertakeman = "";
        }
       /// <summary>
       /// 对应流程扭转案件CaseID
       /// </summary>
        public string CaseID{ get; set; }
        public string CaseNO { get; set; }
        /// <summary>
        /// 流程是否结束
        /// </summary>
        public int IsOver { get; set; }
        /// <summary>
        /// 当前环节ID
        /// </summary>
        public string activeID { get; set; }
        /// <summary>
        /// 当前环节目前所在步骤
        /// </summary>
        public string activeName { get; set; }
        /// <summary>
        /// 操作类型，是退回还是提交
        /// </summary>
        public int direction { get; set; }
        /// <summary>
        /// 当前步骤所在的流程ID
        /// </summary>
        public string flowID { get; set; }
        /// <summary>
        /// 当前步骤所在的流程名称
        /// </summary>
        public string flowName { get; set; }
        /// <summary>
        /// 下一个步骤ID
        /// </summary>
        public string nextActiveID { get; set; }
        /// <summary>
        /// 审批意见
        /// </summary>
        public string opinion { get; set; }
        public bool showBack { get; set; }
        public bool showForward { get; set; }
        public bool showLocal { get; set; }
        /// <summary>
        /// 当前步骤的NODEID
        /// </summary>
        public string stepID { get; set; }
        /// <summary>
        /// 当前用户ID
        /// </summary>
        public string userID { get; set; }
        /// <summary>
        /// 当前操作人的姓名
        /// </summary>
        public string userTrueName { get; set; }
        /// <summary>
        /// 当前步骤的分派
        /// </summary>
        public string undertakeman{ get; set; }
    }
}
