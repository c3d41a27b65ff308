using System;

namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 保存缴费信息的实体
    /// </summary>
    public class PayingInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PayingInfo()
        {
            // N_JE is a float, which holds about 7 significant digits. For example, 12345678.9 is
            // stored as 12345679.
            this.N_JE = 0f;
            // The payment time defaults to the moment of construction.
            this.D_PayTime = DateTime.Now;
        }

        /// <summary>
        /// 金额
        /// </summary>
        public float N_JE { get; set; }

        /// <summary>
        /// 缴费时间
        /// </summary>
        public DateTime D_PayTime { get; set; }
    }
}
