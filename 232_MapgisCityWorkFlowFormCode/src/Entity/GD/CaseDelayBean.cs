/*
 * Holds one case delay record in public fields: case numbers, step, applicant, application and
 * current end times, delay length and reason.
 */
using System;

namespace MapgisCity_WorkFlowForm.Code.Entity.GD
{
    public class CaseDelayBean
    {
        public int ID;
        public int UserID;
        public String CaseNo;
        public String CaseStep;
        public String DelayCaseNo;
        public String Applicator;
        public String ApplicationTime;
        public String CurrentEndTime;
        public int DelayTimeLength;
        public String Reason;
    }
}
