/*
 * Records completion acceptance for a project's bid section. It holds the receivers on the network
 * and customer-service sides, the acceptance and hand-over times, the party-B person and the
 * fixed-asset entry. It also carries the project name, address, construction unit, cost,
 * MajorCode, start and end times, and FinishWord.
 */
using DatabaseDAL;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// 竣工验收情况
    /// </summary>
    public class FinishCheck
    {
        /// <summary>
        /// Strings start empty and Exist starts at 1, the same defaults the bidding records in this
        /// namespace use.
        /// </summary>
        public FinishCheck()
        {
            ProjectID = "";
            BidSectionID = "";
            NetWorkMan = "";
            KeFuMan = "";
            CheckTime = "";
            HandOverTime = "";
            PartBMan = "";
            FixedAssets = "";
            Exist = 1;
            ProjectName = "";
            ProjectAddress = "";
            ConstructionDepart = "";
            ProjectCost = "";
            MajorCode = "";
            StartTime = "";
            EndTime = "";
            FinishWord = "";
        }

        public string ProjectID { get; set; }
        public string BidSectionID { get; set; }
        /// <summary>
        ///管网接收人
        /// </summary>
        public string NetWorkMan { get; set; }
        /// <summary>
        /// 客服接收人
        /// </summary>
        public string KeFuMan { get; set; }
        /// <summary>
        /// 验收时间
        /// </summary>
        public string CheckTime { get; set; }
        /// <summary>
        /// 移交时间
        /// </summary>
        public string HandOverTime { get; set; }
        /// <summary>
        /// b方人员
        /// </summary>
        public string PartBMan { get; set; }
        /// <summary>
        /// 转入固定资产登记
        /// </summary>
        public string FixedAssets { get; set; }
        /// <summary>
        /// The members from ProjectName through FinishWord hold project-level data next to the
        /// acceptance fields, so one object carries both.
        /// </summary>
        public int Exist { get; set; }
        public string ProjectName { get; set; }
        public string ProjectAddress { get; set; }
        public string ConstructionDepart { get; set; }
        public string ProjectCost { get; set; }
        public string MajorCode { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string FinishWord { get; set; }
    }
}
