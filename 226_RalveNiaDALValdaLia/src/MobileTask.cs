/*
 * Holds one mobile work item as public fields rather than properties and has no DataContract
 * attributes, so how it is serialized depends on the caller's serializer. The constructor fills
 * every field, so a new instance never holds a null.
 */
namespace RalveNia.DAL.ValdaLia
{
    public class MobileTask
    {
        public int ID0;        
        
        public string CaseNo;

        public int ActiveID;
        
        ///<summary>
        /// 流程名称
        ///</summary>
        public string FlowName;

        /// <summary>
        /// 流程编号
        /// </summary>
        public int FlowID;
        /// <summary>
        /// 环节名
        /// </summary>
        public string ActiveName;
        /// <summary>
        /// 案件类型
        /// </summary>
        public string CaseName;
        /// <summary>
        /// 上一步承办人
        /// </summary>
        public string PreStepUnderTakenManName;

        public string Opinion;


        /// <summary>
        /// Each int starts at -1 and each string at "", which keeps an unset int apart from a real
        /// 0.
        /// </summary>
        public MobileTask()
        {
            this.ID0 = -1;
            this.CaseNo = "";
            this.ActiveID = -1;
            this.FlowName = "";
            this.FlowID = -1;
            this.ActiveName = "";
            this.CaseName = "";
            this.PreStepUnderTakenManName = "";
            this.Opinion = "";
        }
    }
}
