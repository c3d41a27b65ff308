namespace ValsaTix
{
    /// <summary>
    /// Model for a printed form. Its property names are the Chinese field labels, so any serializer
    /// or template that binds by name will see exactly those names. Renaming a property changes
    /// that binding.
    /// </summary>
    public class OneKeyPrintModel2
    {        
        /// <summary>
        /// 工程名称
        /// </summary>
        public string 工程名称 { get; set; }
        /// <summary>
        /// 项目代码
        /// </summary>
        public string 项目代码 { get; set; }
        /// <summary>
        /// 案卷编号
        /// </summary>
        public string 案卷编号 { get; set; }
        /// <summary>
        /// 施工单位
        /// </summary>
        public string 施工单位 { get; set; }
        /// <summary>
        /// 发起时间
        /// </summary>
        public string 发起时间 { get; set; }
        /// <summary>
        /// 建设单位意见
        /// </summary>
        public string 建设单位意见 { get; set; }
        /// <summary>
        /// 施工单位经办人意见
        /// </summary>
        public string 施工单位意见 { get; set; }
        /// <summary>
        /// 工程管理部经办人
        /// </summary>
        public string 工程管理部经办人 { get; set; }
        /// <summary>
        /// 施工单位经办人
        /// </summary>
        public string 施工单位经办人 { get; set; }
        /// <summary>
        /// 分管领导意见
        /// </summary>
        public string 分管领导意见 { get; set; }
        /// <summary>
        /// 监理
        /// </summary>
        public string 监理 { get; set; }
        /// <summary>
        /// 监理意见
        /// </summary>
        public string 监理意见 { get; set; }       
        /// <summary>
        /// 签证内容
        /// </summary>
        public string 签证内容 { get; set; }
       
    }
}
