/*
 * Holds one bid section's case record as plain strings, joining project, section, case number,
 * acceptance time, current workflow node, current handler and section state into a single row that
 * a client can read without any conversion.
 */
using DatabaseDAL;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// 标段案卷信息
    /// </summary>为方便客户端创建报表，属性均序列为字符串类型
    public class BidSectionCaseInfo
    {
        /// <summary>
        /// Every property starts as an empty string, so a record that is only partly filled still
        /// reports empty text rather than null.
        /// </summary>
        public BidSectionCaseInfo()
        {
            ProjectID = "";
            ProjectName = "";
            BidSectionID = "";
            BidSectionName = "";
            BidCaseNO = "";
            AcceptTime = "";
            ActiveName = "";
            UserID = "";
            BidState = "";

        }

        public string ProjectID { get; set; }
        public string ProjectName { get; set; }
        public string BidSectionID { get; set; }
        public string BidSectionName { get; set; }
        public string BidCaseNO { get; set; }
        public string AcceptTime { get; set; }
        /// <summary>
        /// 当前节点名称
        /// </summary>
        public string ActiveName { get; set; }
        /// <summary>
        /// 当前办理人ID
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// 标段状态 1 为暂停。2为在建  3为完工
        /// </summary>
        public string BidState { get; set; }
    }

}
