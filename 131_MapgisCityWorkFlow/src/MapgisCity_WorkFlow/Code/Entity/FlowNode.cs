/*
 * Data holder for one node of a flow definition: its ids within and across flows, name and type
 * codes, a set of boolean switches, role and filter settings, and time values held as doubles.
 * Every member is an auto-property with no validation, and the empty constructor leaves each at
 * its type default. Nothing here links nodes together; FlowID, IdInFlow, SequenceNo and SubFlowID
 * only record numbers supplied by the caller.
 */
using System.ComponentModel;

namespace MapgisCity_WorkFlow.Code.Entity
{
    ///<summary>
    ///WF_FlowNode
    ///</summary>
    public class FlowNode
    {
        ///<summary>
        ///<para>CalculateTime</para><para></para>
        ///</summary>
        public bool CalculateTime
        {
            // Each bool switch in this class starts false, so every behaviour flag is off until a
            // caller sets it.
            get;
            set;
        }

        ///<summary>
        ///<para>CanEnd</para><para></para>
        ///</summary>
        public bool CanEnd
        {
            get;
            set;
        }

        ///<summary>
        ///<para>CanReturnToWin</para><para></para>
        ///</summary>
        public bool CanReturnToWin
        {
            get;
            set;
        }

        ///<summary>
        ///<para>CheckFrontNodeDone</para><para></para>
        ///</summary>
        public bool CheckFrontNodeDone
        {
            get;
            set;
        }

        ///<summary>
        ///<para>CooperateFlag</para><para></para>
        ///</summary>
        public int CooperateFlag
        {
            // CooperateFlag and UnionFlag are ints rather than bools, so they can hold more than
            // two values; this class does not restrict them.
            get;
            set;
        }

        ///<summary>
        ///<para>FilterType</para><para></para>
        ///</summary>
        public int FilterType
        {
            // An int code defaulting to 0; its allowed values are not checked here.
            get;
            set;
        }

        ///<summary>
        ///<para>FlowID</para><para></para>
        ///</summary>
        public int FlowID
        {
            get;
            set;
        }

        ///<summary>
        ///<para>ID</para><para></para>
        ///</summary>
        public int ID
        {
            // ID, FlowID and IdInFlow are three separate integers; this class does not check that
            // they agree with each other.
            get;
            set;
        }

        ///<summary>
        ///<para>IdInFlow</para><para></para>
        ///</summary>
        public int IdInFlow
        {
            get;
            set;
        }

        ///<summary>
        ///<para>IsCollectionActivity</para><para></para>
        ///</summary>
        public bool IsCollectionActivity
        {
            get;
            set;
        }

        ///<summary>
        ///<para>JointMeeting</para><para></para>
        ///</summary>
        public bool JointMeeting
        {
            get;
            set;
        }

        ///<summary>
        ///<para>KeyNode</para><para></para>
        ///</summary>
        public bool KeyNode
        {
            get;
            set;
        }

        ///<summary>
        ///<para>MeetRole</para><para></para>
        ///</summary>
        public int MeetRole
        {
            // MeetRole, ReferActiveActivity and RoleFilterDeep are ints that default to 0 and are
            // stored unchecked.
            get;
            set;
        }

        ///<summary>
        ///<para>MinLimit</para><para></para>
        ///</summary>
        public double MinLimit
        {
            // MinLimit and TimeLimit are independent doubles, so nothing stops MinLimit from
            // exceeding TimeLimit or either from being negative.
            get;
            set;
        }

        ///<summary>
        ///<para>Name</para><para></para>
        ///</summary>
        public string Name
        {
            get;
            set;
        }

        ///<summary>
        ///<para>NodeType</para><para></para>
        ///</summary>
        public int NodeType
        {
            // An int code defaulting to 0; nothing here maps it to named node kinds.
            get;
            set;
        }

        ///<summary>
        ///<para>ReadOnly</para><para></para>
        ///</summary>
        public bool ReadOnly
        {
            get;
            set;
        }

        ///<summary>
        ///<para>ReferActiveActivity</para><para></para>
        ///</summary>
        public int ReferActiveActivity
        {
            get;
            set;
        }

        ///<summary>
        ///<para>Remark</para><para></para>
        ///</summary>
        public string Remark
        {
            get;
            set;
        }

        ///<summary>
        ///<para>RoleFilterDeep</para><para></para>
        ///</summary>
        public int RoleFilterDeep
        {
            get;
            set;
        }

        ///<summary>
        ///<para>SendMsm</para><para></para>
        ///</summary>
        public bool SendMsm
        {
            // SendMsm and SendSms are two separate flags, so setting one leaves the other
            // unchanged.
            get;
            set;
        }

        ///<summary>
        ///<para>SendSms</para><para></para>
        ///</summary>
        public bool SendSms
        {
            get;
            set;
        }

        ///<summary>
        ///<para>SequenceNo</para><para></para>
        ///</summary>
        public int SequenceNo
        {
            get;
            set;
        }

        ///<summary>
        ///<para>SubFlowID</para><para></para>
        ///</summary>
        public int SubFlowID
        {
            // Defaults to 0 when no sub-flow id is assigned.
            get;
            set;
        }

        ///<summary>
        ///<para>TimeLimit</para><para></para>
        ///</summary>
        public double TimeLimit
        {
            get;
            set;
        }

        ///<summary>
        ///<para>UnionFlag</para><para></para>
        ///</summary>
        public int UnionFlag
        {
            get;
            set;
        }

        ///<summary>
        ///<para>WakeTime</para><para></para>
        ///</summary>
        public double WakeTime
        {
            // A double defaulting to 0.0, unrelated to TimeLimit within this class.
            get;
            set;
        }
        
        
        /// <summary>
        /// Empty, so bools start false, numbers zero and Name and Remark null.
        /// </summary>
        public FlowNode()
        {
        }
    }









}
