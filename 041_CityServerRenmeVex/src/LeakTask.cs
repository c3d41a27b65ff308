namespace CityServer.RenmeVex
{
    /// <summary>
    /// 检漏统计信息
    /// </summary>
    public class LeakTaskStaticInfo
    {
        /// <summary>
        /// Row number for display, separate from the record ID.
        /// </summary>
        public int 序号;
        /// <summary>
        /// Record identifier; lengths are doubles, while the coverage rate is kept as text.
        /// </summary>
        public int ID;
        //检漏公司部门
        public string 检漏公司;
        //区域
        public string 区域;
        //开始日期
        public string 开始时间;
        //结束时间
        public string 结束时间;
        //管线长
        public double 管线长度;
        //覆盖长度
        public double 覆盖长度;
        //管线覆盖率
        public string 管线覆盖率;
        //上报漏点数
        public int 上报漏点数;
        //区域坐标
        public string 区域坐标;
        //任务名称
        public string 任务名称;

    }

    /// <summary>
    /// Leak repair case row; every field except the ID is text.
    /// </summary>
    public class LeakRepair
    {
        /// <summary>
        /// Record identifier.
        /// </summary>
        public int ID;
        // 事件编号
        public string 事件编号;
        // 工单编号
        public string 工单编号;
        // 上报人
        public string 上报人;
        // 上报人部门
        public string 上报人部门;
        // 上报时间
        public string 上报时间;
        // 承办人
        public string 承办人;
        // 承办时间
        public string 承办时间;
        // 检漏单位
        public string 检漏单位;
        // 定点编号
        public string 定点编号;
        // 漏水地址
        public string 漏水地址;
        // 漏水区域
        public string 漏水区域;
        // 报漏形式
        public string 报漏形式;
        // 故障类别
        public string 故障类别;
        // 节点名称
        public string 节点名称;
        // 回复
        public string 回复;
    }
}
