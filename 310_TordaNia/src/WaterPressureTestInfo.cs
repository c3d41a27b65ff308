namespace TordaNia
{
    /// <summary>
    /// 给水管网管道水压试验签证单
    /// </summary>
    public class WaterPressureTestInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 抢修单号
        /// </summary>
        public string 工单编号 { get; set; }

        /// <summary>
        /// 工程编号
        /// </summary>
        public string 工程编号 { get; set; }

        /// <summary>
        /// 工程名称
        /// </summary>
        public string 工程名称 { get; set; }

        /// <summary>
        /// 工程地址
        /// </summary>
        public string 工程地址 { get; set; }

        /// <summary>
        /// 施工单位
        /// </summary>
        public string 施工单位 { get; set; }

        /// <summary>
        /// 建设部门
        /// </summary>
        public string 建设部门 { get; set; }

        /// <summary>
        /// 申请试压时间
        /// </summary>
        public string 申请试压时间 { get; set; }

        /// <summary>
        /// 起止地址
        /// </summary>
        public string 起止地址 { get; set; }
        /// <summary>
        /// 管材名称
        /// </summary>
        public string 管材名称 { get; set; }
        /// <summary>
        /// 生产厂家
        /// </summary>
        public string 生产厂家 { get; set; }
        /// <summary>
        /// 管径
        /// </summary>
        public string 管径 { get; set; }
        /// <summary>
        /// 接口方式
        /// </summary>
        public string 接口方式 { get; set; }
        /// <summary>
        /// 试压标准
        /// </summary>
        public string 试压标准 { get; set; }
        /// <summary>
        /// 试压长度
        /// </summary>
        public string 试压长度 { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string 开始时间 { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string 结束时间 { get; set; }
        /// <summary>
        /// 管道始端压力
        /// </summary>
        public string 管道始端压力 { get; set; }
        /// <summary>
        /// 管道末端压力
        /// </summary>
        public string 管道末端压力 { get; set; }
        /// <summary>
        /// 试压时间
        /// </summary>
        public string 试压时间 { get; set; }
        /// <summary>
        /// 落压值
        /// </summary>
        public string 落压值 { get; set; }
        /// <summary>
        /// 表针值
        /// </summary>
        public string 表针值 { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string 状态 { get; set; }
    }
}
