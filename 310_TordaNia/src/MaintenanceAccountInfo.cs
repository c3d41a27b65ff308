namespace TordaNia
{
    /// <summary>
    /// Leak-repair ledger row. Times such as 派工时间 and 反馈时间 are held as text, so sorting or
    /// comparing them needs parsing first.
    /// </summary>
    public class MaintenanceAccountInfo
    {
        // <summary>
        // ID
        // </summary>
        public int ID;

        // <summary>
        // 抢修单号
        // </summary>
        public string 工单编号;

        // <summary>
        // 热线工单号
        // </summary>
        public string 热线工单号;
        // <summary>
        // 漏水地址
        // </summary>
        public string 漏水地址;

        // <summary>
        // 派工时间
        // </summary>
        public string 派工时间;
        // <summary>
        // 管材
        // </summary>
        public string 管材;
        // <summary>
        // 报漏形式
        // </summary>
        public string 报漏形式;
        // <summary>
        // 维修类别
        // </summary>
        public string 维修类别;

        // <summary>
        // 漏水区域
        // </summary>
        public string 漏水区域;
        // <summary>
        // 管道口径
        // </summary>
        public string 管道口径;

        // <summary>
        // 反馈时间
        // </summary>
        public string 反馈时间;

        // <summary>
        // 情况说明
        // </summary>
        public string 情况说明;
        /// <summary>
        /// 构造函数
        /// </summary>
        public MaintenanceAccountInfo()
        {
            // ID starts at 0 and every text field starts at "", so a fresh instance has no null
            // fields.
            this.ID = 0;
            this.工单编号 = "";
            this.热线工单号 = "";
            this.漏水地址 = "";
            this.派工时间 = "";
            this.管材 = "";
            this.报漏形式 = "";
            this.维修类别 = "";
            this.漏水区域 = "";
            this.管道口径 = "";
            this.反馈时间 = "";
            this.情况说明 = "";
        }
    }
}
