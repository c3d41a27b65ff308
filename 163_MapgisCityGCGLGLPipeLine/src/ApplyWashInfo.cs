/*
 * Records one request tied to ProjectID and BidSectionID, with a requested and an approved period,
 * each split into day and hour strings, plus area, cost and operator fields. The constructor sets
 * nothing, so strings start null and both IDs start at 0.
 */
namespace MapgisCity_GCGL_GL_PipeLine
{
    public class ApplyWashInfo
    {
        public string ID { set; get; }
        public int ProjectID { set; get; }
        public int BidSectionID { set; get; }
        public string WaterUnit { set; get; }
        public string ProjectMan { set; get; }
        public string ProjectManPhone { set; get; }
        public string Reason { set; get; }
        public string ActionMan { set; get; }
        public string ActionManPhone { set; get; }
        public string StartTime { set; get; }
        public string StartHour { set; get; }
        public string EndTime { set; get; }
        public string EndHour { set; get; }

        public string ApproveStartTime { set; get; }
        public string ApproveStartHour { set; get; }
        public string ApproveEndTime { set; get; }
        public string ApproveEndHour { set; get; }

        public string AffectedArea { set; get; }
        public string Remark { set; get; }

        /// <summary>
        /// These three cost values are independent strings. Nothing here derives WasteWaterSum from
        /// price and count, so a caller that changes one has to update the others.
        /// </summary>
        public string WasteWaterPrice { set; get; }
        public string WasteWaterNum { set; get; }
        public string WasteWaterSum { set; get; }
        public string OperatorID { set; get; }
        public string Operator { set; get; }
        public string OperateTime { set; get; }

        public ApplyWashInfo()
        {

        }
    }
}
