/*
 * Holds one progress entry for a project's bid section: the construction date, length built,
 * progress text, remark, and who reported it and when. Every field, including ID and Exist, is a
 * string.
 */
using DatabaseDAL;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// 施工进度情况
    /// </summary>
    public class ConstructionProgress
    {
        /// <summary>
        /// Each property starts as an empty string rather than a number or null, even the
        /// numeric-looking ID, length and Exist.
        /// </summary>
        public ConstructionProgress()
        {
            ID = "";
            ProjectID = "";
            ProjectName = "";
            BidSectionID = "";
            ConstructionTime = "";
            ConstructionLength = "";
            ConstructionProgresses = "";
            Remark = "";
            ReportTime = "";
            Reporter = "";
            Exist = "";
        }


        public string ID { get; set; }
        public string ProjectID { get; set; }
        public string ProjectName { get; set; }
        public string BidSectionID { get; set; }
        /// <summary>
        ///施工日期
        /// </summary>
        public string ConstructionTime { get; set; }
        /// <summary>
        /// 施工长度
        /// </summary>
        public string ConstructionLength { get; set; }
        /// <summary>
        /// 施工进度
        /// </summary>
        public string ConstructionProgresses { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// 上报时间
        /// </summary>
        public string ReportTime { get; set; }
        /// <summary>
        /// 上报人
        /// </summary>
        public string Reporter { get; set; }
        /// <summary>
        /// Here Exist is a string that defaults to empty, while the bidding and acceptance records
        /// use an int that starts at 1.
        /// </summary>
        public string Exist { get; set; }
    }
}
