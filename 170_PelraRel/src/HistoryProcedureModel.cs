/*
 * Holds one step of a case's handling history as seven strings: case number, operation time,
 * opinion, operator, node name, handling time and department. The constructor empties each one, so
 * none is null.
 */
using Newtonsoft.Json;


namespace PelraRel
{
    public class HistoryProcedureModel
    {
        public string CaseNo;
        public string OperTime;
        public string OperOpinion;
        public string OperMan;
        public string NodeName;
        public string DealTime;
        public string Depart;

        public HistoryProcedureModel()
        {
            CaseNo
                = "";
            OperTime
                = "";
            OperOpinion
                = "";
            OperMan
                = "";
            NodeName
                = "";
            DealTime
                = "";
            Depart
                = "";

        }
    }
}
