/*
 * Holds one patrol piece: an id, the plan it belongs to, an area, the patrol man and district, a
 * planned time window, and a series of status flags, most paired with a nullable time. It declares
 * no constructor, so objects start from the default one and are filled property by property.
 * Nothing is computed here, and unlike the hydrant and line models it is not marked Serializable.
 */
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    public class PatrolPieceModel
    {
        /// <summary>
        /// Non-nullable ids such as this one and NPlanID default to 0 in a fresh object.
        /// </summary>
        private int nID;
        public int NID {
            get { return nID; }
            set { nID = value; }
        }

        private int nPlanID;
        public int NPlanID {
            get { return nPlanID; }
            set { nPlanID = value; }
        }

        /// <summary>
        /// The area is stored as a plain string; this class neither parses nor checks its format.
        /// </summary>
        private string strGeoArea;
        public string StrGeoArea {
            get { return strGeoArea; }
            set { strGeoArea = value; }
        }

        private int nPatrolManID;
        public int NPatrolManID {
            get { return nPatrolManID; }
            set { nPatrolManID = value; }
        }

        private string strPatrolManName;
        public string StrPatrolManName {
            get { return strPatrolManName; }
            set { strPatrolManName = value; }
        }

        private string strPatrolDept;
        public string StrPatrolDept {
            get { return strPatrolDept; }
            set { strPatrolDept = value; }
        }

        /// <summary>
        /// Start and end are independent nullables. Either can be null, and nothing checks that
        /// start comes before end.
        /// </summary>
        private System.DateTime? dtmPlanTimeStart;
        public System.DateTime? DtmPlanTimeStart {
            get { return dtmPlanTimeStart; }
            set { dtmPlanTimeStart = value; }
        }

        private System.DateTime? dtmPlanTimeEnd;
        public System.DateTime? DtmPlanTimeEnd {
            get { return dtmPlanTimeEnd; }
            set { dtmPlanTimeEnd = value; }
        }

        /// <summary>
        /// bIsAssigned, bIsGeted, bIsArrived and bIsFeeded each sit next to a nullable time, but
        /// setting one does not set the other. A true flag with a null time is therefore possible.
        /// </summary>
        private bool bIsAssigned;
        public bool BIsAssigned {
            get { return bIsAssigned; }
            set { bIsAssigned = value; }
        }

        private System.DateTime? dtmAssignTime;
        public System.DateTime? DtmAssignTime {
            get { return dtmAssignTime; }
            set { dtmAssignTime = value; }
        }

        private string strAssignMan;
        public string StrAssignMan {
            get { return strAssignMan; }
            set { strAssignMan = value; }
        }

        private string strAssignType;
        public string StrAssignType {
            get { return strAssignType; }
            set { strAssignType = value; }
        }

        private bool bIsGeted;
        public bool BIsGeted {
            get { return bIsGeted; }
            set { bIsGeted = value; }
        }

        private System.DateTime? dtmGetTime;
        public System.DateTime? DtmGetTime {
            get { return dtmGetTime; }
            set { dtmGetTime = value; }
        }

        private bool bIsArrived;
        public bool BIsArrived {
            get { return bIsArrived; }
            set { bIsArrived = value; }
        }

        private System.DateTime? dtmArriveTime;
        public System.DateTime? DtmArriveTime {
            get { return dtmArriveTime; }
            set { dtmArriveTime = value; }
        }

        private bool bIsFeeded;
        public bool BIsFeeded {
            get { return bIsFeeded; }
            set { bIsFeeded = value; }
        }

        private System.DateTime? dtmFeedTime;
        public System.DateTime? DtmFeedTime {
            get { return dtmFeedTime; }
            set { dtmFeedTime = value; }
        }

        /// <summary>
        /// Stored, not derived: it is not computed from dtmPlanTimeEnd or any other time field
        /// here.
        /// </summary>
        private bool bIsOverTime;
        public bool BIsOverTime {
            get { return bIsOverTime; }
            set { bIsOverTime = value; }
        }

        private string strAddMan;
        public string StrAddMan {
            get { return strAddMan; }
            set { strAddMan = value; }
        }

        private System.DateTime? dtmAddTime;
        public System.DateTime? DtmAddTime {
            get { return dtmAddTime; }
            set { dtmAddTime = value; }
        }

        private bool bIsNormal;
        public bool BIsNormal {
            get { return bIsNormal; }
            set { bIsNormal = value; }
        }

        private bool bIsUsed;
        public bool BIsUsed {
            get { return bIsUsed; }
            set { bIsUsed = value; }
        }

        /// <summary>
        /// Kept as a string, so no number or percentage range is enforced, and arithmetic on it
        /// needs parsing first.
        /// </summary>
        private string strCompeteRate;
        public string StrCompeteRate {
            get { return strCompeteRate; }
            set { strCompeteRate = value; }
        }
    }
}
