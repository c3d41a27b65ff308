/*
 * Records one request tied to ProjectID and BidSectionID, with a requested period, a separately
 * held approved period, and area, cost, contact and department fields. The constructor sets
 * nothing, so strings begin null and both IDs begin at 0.
 */
namespace MapgisCity_GCGL_GL_PipeLine
{
    public class ApplyStopInfo
    {
        public string ID { set; get; }
        public int ProjectID { set; get; }
        public int BidSectionID { set; get; }

        public string WaterPauseUnit { set; get; }
        public string ProjectMan { set; get; }
        public string ProjectManPhone { set; get; }
        public string Reason { set; get; }
        public string ActionMan { set; get; }
        public string ActionManPhone { set; get; }
        /// <summary>
        /// Each requested day is kept apart from its hour. A full time is built by combining
        /// StartTime with StartHour and EndTime with EndHour.
        /// </summary>
        public string StartTime { set; get; }
        public string StartHour { set; get; }
        public string EndTime { set; get; }
        public string EndHour { set; get; }

        /// <summary>
        /// The approved period mirrors the requested one field for field. It is held separately, so
        /// setting it leaves the requested values unchanged.
        /// </summary>
        public string ApproveStartTime { set; get; }
        public string ApproveStartHour { set; get; }
        public string ApproveEndTime { set; get; }
        public string ApproveEndHour { set; get; }

        public string AffectedArea { set; get; }
        public string Remark { set; get; }

        /// <summary>
        /// WasteWaterPrice, WasteWaterNum and WasteWaterSum are independent strings, and nothing
        /// here keeps the sum in step with price and count.
        /// </summary>
        public string WasteWaterPrice { set; get; }
        public string WasteWaterNum { set; get; }
        public string WasteWaterSum { set; get; }
        public string OperatorID { set; get; }
        public string Operator { set; get; }
        public string OperateTime { set; get; }
        public string ProjectDepart { set; get; }
        public string ConstructDepart { set; get; }
        public string ConstructMan { set; get; }
        public string ConstructManPhone { set; get; }

        public string ActionGroup { set; get; }
        public string ConstructTech { set; get; }
        public string WaterLoss { set; get; }

        public ApplyStopInfo()
        {

        }
    }
}
