/*
 * Holds twelve public string fields describing one case record. It has no logic, and every field
 * stays null until a caller sets it.
 */
namespace PelraRel
{
    public class CaseCostInfo
    {
        public string reportDate;
        public string eventNo;
        public string caseNo;
        public string station;
        public string eventType;
        public string eventAddress;
        public string userTel;
        public string dealCodition;
        public string eventSource;
        public string caliber;
        public string dealMethod;
        public string dealReason;
    }
}
