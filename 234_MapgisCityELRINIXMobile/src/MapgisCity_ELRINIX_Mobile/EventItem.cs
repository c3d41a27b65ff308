/*
 * Input record for reporting a patrol event, sent by the mobile client and completed on the
 * server. EventManage.ReportEvent overwrites DistrictName when the reporter's group is found,
 * always replaces ReportTime, inserts the rest into the event table and then writes the new row's
 * identity into ID. ReportSelfCase copies most of these fields into a work-order case. Every value
 * is a string, including times and positions.
 */
namespace MapgisCity_ELRINIX_Mobile
{
    /// <summary>
    /// 事件信息
    /// </summary>
    public class EventItem
    {
        /// <summary>
        /// Set by ReportEvent from the inserted row's identity, even when that value is 0 and the
        /// insert counts as failed.
        /// </summary>
        private string _ID;

        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private string _EventState;

        public string EventState
        {
            get { return _EventState; }
            set { _EventState = value; }
        }

        /// <summary>
        /// EventType and EventClass become ReportType and ReportContent of a self-handled case.
        /// </summary>
        private string _EventType;

        public string EventType
        {
            get { return _EventType; }
            set { _EventType = value; }
        }

        private string _EventClass;

        public string EventClass
        {
            get { return _EventClass; }
            set { _EventClass = value; }
        }

        private string _DistrictName;

        public string DistrictName
        {
            get { return _DistrictName; }
            set { _DistrictName = value; }
        }

        /// <summary>
        /// Copied unchanged into both the event row and the self-handled case's address.
        /// </summary>
        private string _Address;

        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        private string _Description;

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// ImageUrl and AudiosUrl go into the IMAGES and AUDIOS columns and into the case's Picture
        /// and Recording fields.
        /// </summary>
        private string _ImageUrl;

        public string ImageUrl
        {
            get { return _ImageUrl; }
            set { _ImageUrl = value; }
        }

        private string _AudiosUrl;

        public string AudiosUrl
        {
            get { return _AudiosUrl; }
            set { _AudiosUrl = value; }
        }

        /// <summary>
        /// ReportEvent uses the reporter ID to look up the district and also stores it as
        /// REPORTERID.
        /// </summary>
        private string _ReportID;

        public string ReportID
        {
            get { return _ReportID; }
            set { _ReportID = value; }
        }

        private string _ReportName;

        public string ReportName
        {
            get { return _ReportName; }
            set { _ReportName = value; }
        }

        private string _ReportTime;

        public string ReportTime
        {
            get { return _ReportTime; }
            set { _ReportTime = value; }
        }

        private string _Position;

        public string Position
        {
            get { return _Position; }
            set { _Position = value; }
        }

        private string _Reason;

        public string Reason
        {
            get { return _Reason; }
            set { _Reason = value; }
        }
    }
}
