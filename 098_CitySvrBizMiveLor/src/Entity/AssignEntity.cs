/*
 * Dispatch record for a work order, with task, dispatch and PDA fields. The string fields start
 * empty and exist starts at 1, so a new instance has no null strings.
 */
namespace CitySvr_Biz_MiveLor.Entity
{
    /// <summary>
    /// 告诉PDA，工单已经分配
    /// </summary>
    public class AssignEntity
    {
        public int GDID;
        public int taskID;
        public string taskTime = "";
        public string taskMemo = "";

        public int dispatchPeopleID;
        public int disPatchToID;
        public string dispatchTime = "";
        public string dispatchMemo = "";

        public int state ;
        public string PDAGetTime = "";
        public string PDAReadTime = "";
        public string PDAStates = "";

        public int PDAID;
        public int exist =1;
    }
}
