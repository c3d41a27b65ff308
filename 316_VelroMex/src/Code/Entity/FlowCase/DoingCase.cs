namespace VelroMex.Code.Entity.FlowCase
{
    /// <summary>
    /// 案件处理主要信息
    /// </summary>
    public class DoingCase
    {
        /// <summary>
        /// Public fields describing the current node of a case in its flow.
        /// </summary>
        public int ID0;             //处理表ID
        public string CaseNo;       //案件编号
        public int ActiveID;        //节点ID
        public string FlowName;     //流程名称
        public int FlowID;        //流程ID
        public string ActiveName;   //节点名称
        public string CaseName;     //案件名称
        public string PreStepUnderTakenManName; //可能是上节点办理人
        public string Opinion;      //办理意见
    }
}
