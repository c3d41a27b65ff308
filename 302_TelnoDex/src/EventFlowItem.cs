/*
 * Flow data attached to an event: the linked event and case numbers, flow name, creator details,
 * creation and update times, whether the flow is over, and the closing opinion and mode. Every
 * field is a string, so IsOver is text and not a bool.
 */
namespace TelnoDex
{
    /// <summary>
    /// 事件生成者的流程信息
    /// </summary>
    public class EventFlowItem
    {
        public string EventCode;//关联的事件编号
        public string CaseNo;//关联的案件编号
        public string FlowName;//流程名称
        public string CreateManID;//创建人ID
        public string CreateName;//创建人
        public string CreateDepart;//创建部门
        public string CreateTime;//创建时间
        public string UpdateTime;//流程更新时间
        public string IsOver;//流程是否结束
        public string Opinion;//办结意见
        public string CloseCaseMode;//结案方式

        /// <summary>
        /// Sets every field to an empty string, in a different order from the declarations.
        /// </summary>
        public EventFlowItem()
        {
            EventCode = "";
            CaseNo = "";
            FlowName = "";
            CreateManID = "";
            CreateName = "";
            UpdateTime = "";//流程更新时间
            CreateDepart = "";
            CreateTime = "";
            IsOver = "";
            CloseCaseMode = "";
            Opinion = "";//办结意见
        }
    }
}
