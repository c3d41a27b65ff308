/*
 * Holds one case record in public fields: case number and step, applicant, application time,
 * reason, and several integer IDs.
 */
using System;

namespace MapgisCity_WorkFlowForm.Code.Entity.GD
{
    public class CaseBackBean
    {
        public int ID;
        public String CaseNo;
        public String CaseStep;
        public String Applicator;
        public String ApplicationTime;
        public String Reason;
        public int UserID;
        public int ID0;
        public int FlowID;
        public int ActiveID;
    }
}
