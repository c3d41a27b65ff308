/*
 * Carries one handled case as a data contract of string properties, each a plain read and write of
 * its own field. DoneEventProcessor fills it from a workflow step row and supplies defaults such
 * as "0,0" for EventPosition and placeholder names when the source is empty. Serialized names
 * follow the properties, not the fields, so _sendTo and _nextName go out as SentTo and
 * NextNodeName.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    [DataContract]
    public class DoneEvent
    {
        private string _caseNo;
        private string _caseState;
        private string _caseType;
        private string _caseName;
        private string _nowDing;
        private string _underDate;
        private string _preMan;
        private string _sendTo;
        private string _nextName;
        private string _eventPosition;

        [DataMember]
        public string CaseNo
        {
            get { return _caseNo; }
            set { _caseNo = value; }
        }

        [DataMember]
        public string CaseState
        {
            get { return _caseState; }
            set { _caseState = value; }
        }
        [DataMember]
        public string CaseType
        {
            get { return _caseType; }
            set { _caseType = value; }
        }
        [DataMember]
        public string CaseName
        {
            get { return _caseName; }
            set { _caseName = value; }
        }
        [DataMember]
        public string NowDing
        {
            get { return _nowDing; }
            set { _nowDing = value; }
        }
        [DataMember]
        public string UnderDate
        {
            get { return _underDate; }
            set { _underDate = value; }
        }
        [DataMember]
        public string PreMan
        {
            get { return _preMan; }
            set { _preMan = value; }
        }
        /// <summary>
        /// Filled by appending one name plus a space per part, so a filled value ends in a space;
        /// it stays null when nothing is appended.
        /// </summary>
        [DataMember]
        public string SentTo
        {
            get { return _sendTo; }
            set { _sendTo = value; }
        }
        [DataMember]
        public string NextNodeName
        {
            get { return _nextName; }
            set { _nextName = value; }
        }
        [DataMember]
        public string EventPosition
        {
            get { return _eventPosition; }
            set { _eventPosition = value; }
        }
    }
}
