/*
 * Holds one feedback entry as three string auto-properties; the class converts and checks nothing,
 * so the photo and record formats described in its comments are not enforced here.
 */
namespace CitySvr_Repair_Standard.Entity.CaseManageEntity
{
    /// <summary>
    /// 在办工单中的上报、核实、以及按步骤的即时上报
    /// </summary>
    public class FeedbackV2
    {
        public string Desc
        {
            get;
            set;
        }
        
        /// <summary>
        /// 只有一张照片，无备注
        /// </summary>
        public string Photo
        {
            get;
            set;
        }

        /// <summary>
        /// 按年月日，多级对应
        /// </summary>
        public string Record
        {
            get;
            set;
        }
    }
}
