/*
 * Copies one FLOW_CASEMEETING record into public fields in the constructor. The start and end
 * values are stored as their ToString text, and the class gets a shallow Clone from MwEntityBase.
 */
using System;
using MelveTec.DataTblCtrlLayer;

namespace MelveTec.WorkFlowDotNet.Entity
{
    [Serializable]
    public class MwCaseMeeting : MwEntityBase
    {
        public int ActiveID;
        public string CaseNo;
        public int ChargeManID;
        public string EndTime;
        public int MeetingID0;
        public string Result;
        public string StartTime;
        public int State;
        public int SubmitManID;

        internal MwCaseMeeting(FLOW_CASEMEETING fc)
        {
            // The record must not be null; a null argument throws NullReferenceException on this
            // first field read.
            MeetingID0 = fc.ID0;
            CaseNo = fc.CASENO;
            ActiveID = fc.ACTIVEID;
            ChargeManID = fc.CHARGEMANID;
            EndTime = fc.ENDTIME.ToString();
            Result = fc.RESULTOPINION;
            StartTime = fc.STARTTIME.ToString();
            State = fc.STATE;
            SubmitManID = fc.SUBMITUSERID;
        }
    }
}
