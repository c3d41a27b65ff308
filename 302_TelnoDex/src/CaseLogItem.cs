/*
 * One handling step of a case: which case, flow and node it belongs to, who handled it and when,
 * plus finish time, attachment names, description and state. Every field is a string, and the
 * constructor sets each one to an empty string, so a new instance has no null field.
 */
namespace TelnoDex
{
    /// <summary>
    /// 案件办理记录
    /// </summary>
    public class CaseLogItem
    {
        public string CaseNo;//案件编号
        public string FlowName;//流程名称
        public string NodeName;//节点名称
        public string Direction;
        public string OperName;//办理人
        public string OperDepart;//办理部门
        public string OperTime;//办理时间
        /// <summary>
        /// userName, userDept and userTime sit beside OperName, OperDepart and OperTime, and
        /// nothing here links the two groups.
        /// </summary>
        public string userName;
        public string userDept;
        public string userTime;
        public string FinishTime;
        public string Photos;
        public string Audios;
        public string Files;
        public string Description;
        public string State;

        public CaseLogItem()
        {
            CaseNo = "";
            FlowName = "";
            NodeName = "";
            Direction = "";
            OperName = "";
            OperDepart = "";
            OperTime = "";
            userName = "";
            userDept = "";
            userTime = "";
            FinishTime = "";
            Photos = "";
            Audios = "";
            Files = "";
            Description = "";
            State = "";
        }
    }
}
