/*
 * Holds the completion-document record for one project: material settlement, completion
 * settlement, operator and operation time, all as strings.
 */
using DatabaseDAL;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// 竣工资料
    /// </summary>
    public class JGDataCheck
    {
        /// <summary>
        /// Each of the five properties starts as an empty string, so none is null until it is set.
        /// </summary>
        public JGDataCheck()
        {
            ProjectID = "";
            MaterialPay = "";
            SettleDay = "";
            OperateMan = "";
            OperateTime = "";
        }

        public string ProjectID { get; set; }
        /// <summary>
        ///材料结算
        /// </summary>
        public string MaterialPay { get; set; }
        /// <summary>
        /// 竣工结算
        /// </summary>
        public string SettleDay { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string OperateMan { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string OperateTime { get; set; }
    }
}
