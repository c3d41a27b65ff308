/*
 * Describes one event step as a WCF data contract: fourteen private fields, each exposed by a
 * [DataMember] property that reads and writes it directly. Members are serialized under the
 * property names, so casing such as CASENAME, CaseNo and Event_Position is part of the contract,
 * and renaming any property changes it for clients. Value-typed members (EVENT_ID, ID0,
 * HAPPENTIME) are never null and serialize their defaults when unset, while the string members
 * default to null.
 */
using System;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    [DataContract]
    public class EventInfo
    {
        private int _EVENT_ID;
        /// <summary>
        /// ID0 is 64-bit while EVENT_ID is 32-bit, so int values assigned here widen without loss.
        /// </summary>
        private long _ID0;
        private string _StateFlag;
        private string _CASENAME;
        private string _CaseNo;
        private string _FlowName;
        /// <summary>
        /// Unset, this stays DateTime.MinValue and is still written out.
        /// </summary>
        private DateTime _HAPPENTIME;
        private string _EVENT_ROAD;
        private string _EVENT_DETAIL;
        private string _ActiveName;
        private string _REPORT_NAME;
        /// <summary>
        /// Held as text, not a number or time span, so any format the source supplies passes
        /// through unchanged.
        /// </summary>
        private string _TimeLimit;
        private string _PreStepUnderTakenManName;
        /// <summary>
        /// Spelled Event_Position here while DoneEvent uses EventPosition, so clients see different
        /// member names for the two types.
        /// </summary>
        private string _Event_Position;

        [DataMember]
        public int EVENT_ID
        {
            get {
                return _EVENT_ID;
            }
            set
            {
                _EVENT_ID = value;
            }
        }

        [DataMember]
        public long ID0
        {
            get
            {
                return _ID0;
            }
            set
            {
                _ID0 = value;
            }
        }
        [DataMember]
        public string StateFlag
        {
            get
            {
                return _StateFlag;
            }
            set
            {
                _StateFlag = value;
            }
        }

        [DataMember]
        public string CASENAME
        {
            get { return _CASENAME; }
            set { _CASENAME = value; }
        }
              
        [DataMember]
        public string CaseNo
        {
            get { return _CaseNo; }
            set { _CaseNo = value; }
        }
        
        [DataMember]
        public string FlowName
        {
            get { return _FlowName; }
            set { _FlowName = value; }
        }
        
        [DataMember]
        public DateTime HAPPENTIME
        {
            get { return _HAPPENTIME; }
            set { _HAPPENTIME = value; }
        }              
      
        [DataMember]
        public string EVENT_ROAD
        {
            get { return _EVENT_ROAD; }
            set { _EVENT_ROAD = value; }
        }

        [DataMember]
        public string EVENT_DETAIL
        {
            get { return _EVENT_DETAIL; }
            set { _EVENT_DETAIL = value; }
        }
        [DataMember]
        public string ActiveName
        {
            get { return _ActiveName; }
            set { _ActiveName = value; }
        }
        [DataMember]
        public string REPORT_NAME
        {
            get { return _REPORT_NAME; }
            set { _REPORT_NAME = value; }
        }
        [DataMember]
        public string TimeLimit
        {
            get { return _TimeLimit; }
            set { _TimeLimit = value; }
        }
        [DataMember]
        public string PreStepUnderTakenManName
        {
            get { return _PreStepUnderTakenManName; }
            set { _PreStepUnderTakenManName = value; }
        }
        [DataMember]
        public string Event_Position
        {
            get { return _Event_Position; }
            set { _Event_Position = value; }
        }
    }
}
