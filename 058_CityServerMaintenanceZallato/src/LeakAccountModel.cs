using Newtonsoft.Json;

namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// 检漏台账
    /// </summary>
    public class LeakAccountModel
    {
        /// <summary>
        /// Leak ledger row. The property names are Chinese so that they can line up with the
        /// ledger's column headers. Every value, including areas, leak volumes and dates, is stored
        /// as a string and starts out blank. Renaming any property changes the name it is bound
        /// under.
        /// </summary>
        public LeakAccountModel()
        {
            this.漏点编号 = "";
            this.反应区名 = "";
            this.漏点地址 = "";
            this.管材 = "";
            this.管径 = "";
            this.埋深 = "";
            this.漏口位置 = "";
            this.腐蚀情况 = "";
            this.结垢情况 = "";
            this.漏点类型 = "";
            this.报漏日期 = "";
            this.是否已开挖 = "";
            this.修漏日期 = "";
            this.审核前面积 = "";
            this.审核后面积 = "";
            this.信息编号 = "";
            this.是否为小区 = "";
            this.估算漏量 = "";
            this.审核后漏量 = "";
            this.备注 = "";
        }

        /// <summary>
        /// 漏点编号
        /// </summary>
        public string 漏点编号 { get; set; }

        /// <summary>
        /// 反应区名
        /// </summary>
        public string 反应区名 { get; set; }

        /// <summary>
        /// 漏点地址
        /// </summary>
        public string 漏点地址 { get; set; }

        /// <summary>
        /// 管材
        /// </summary>
        public string 管材 { get; set; }

        /// <summary>
        /// 管径
        /// </summary>
        public string 管径 { get; set; }

        /// <summary>
        /// 埋深
        /// </summary>
        public string 埋深 { get; set; }

        /// <summary>
        /// 漏口位置
        /// </summary>
        public string 漏口位置 { get; set; }

        /// <summary>
        /// 腐蚀情况
        /// </summary>
        public string 腐蚀情况 { get; set; }

        /// <summary>
        /// 结垢情况
        /// </summary>
        public string 结垢情况 { get; set; }

        /// <summary>
        /// 漏点类型
        /// </summary>
        public string 漏点类型 { get; set; }

        /// <summary>
        /// 报漏日期
        /// </summary>
        public string 报漏日期 { get; set; }

        /// <summary>
        /// 是否已开挖
        /// </summary>
        public string 是否已开挖 { get; set; }

        /// <summary>
        /// 修漏日期
        /// </summary>
        public string 修漏日期 { get; set; }

        /// <summary>
        /// 审核前面积
        /// </summary>
        public string 审核前面积 { get; set; }

        /// <summary>
        /// 审核后面积
        /// </summary>
        public string 审核后面积 { get; set; }

        /// <summary>
        /// 信息编号
        /// </summary>
        public string 信息编号 { get; set; }

        /// <summary>
        /// 是否为小区
        /// </summary>
        public string 是否为小区 { get; set; }

        /// <summary>
        /// 估算漏量
        /// </summary>
        public string 估算漏量 { get; set; }

        /// <summary>
        /// 审核后漏量
        /// </summary>
        public string 审核后漏量 { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string 备注 { get; set; }
    }
}
