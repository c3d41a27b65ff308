/*
 * Patrol event as a mobile client posts it to the ReportEvent and ReportSelfCase endpoints.
 * EventManage reads it to build the database row, and fills in DistrictName, ReportTime, Longitude
 * and Latitude on the same instance as it goes.
 */
namespace MapgisCity_BRITENIX_GL_Mobile
{
    public class EventItem
    {
        /// <summary>
        /// A freshly built item has every string set to empty, not null, while Longitude and
        /// Latitude stay 0, which ReportEvent treats as "no coordinates sent".
        /// </summary>
        public EventItem()
        {
            ID =  "";
            EventState = "";
            this.EventType = "";
            EventClass = "";
            DistrictName = "";
            Address = "";
            Description = "";
            ImageUrl = "";
            AudiosUrl = "";
            ReportID = "";
            ReportName = "";
            ReportTime = "";
            Position = "";

            Reason = "";

            LayerName = "";
            FieldName = "";
            FieldValue = "";

            UserCode = "";
            UserTel = "";
            UserTrueName = "";
        }
        public string ID { get; set; }

        public string EventState { get; set; }

        public string EventType { get; set; }

        public string EventClass { get; set; }

        public string  DistrictName { get; set; }

        public string Address { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public string AudiosUrl { get; set; }

        public string ReportID { get; set; }

        public string ReportName { get; set; }

        public string ReportTime { get; set; }

        /// <summary>
        /// ReportEvent only derives coordinates from this when it splits on a comma into exactly
        /// two parts.
        /// </summary>
        public string Position { get; set; }

        public double Longitude { get; set; }

        public double Latitude { get; set; }

        public string Reason { get; set; }

        public string LayerName { get; set; }

        public string FieldName { get; set; }

        public string FieldValue { get; set; }

        public string UserCode { get; set; }

        public string UserTel { get; set; }

        public string UserTrueName { get; set; }
    }
}
