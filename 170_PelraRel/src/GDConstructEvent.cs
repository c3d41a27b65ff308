namespace PelraRel
{
    /// <summary>
    /// Pipe construction event. Its report count is an integer, while its other fields are text.
    /// </summary>
    public class GDConstructEvent
    {
        /// <summary>
        /// 工程名称
        /// </summary>
        public string pojName;
        /// <summary>
        /// 工程地址
        /// </summary>
        public string pojAdds;
        /// <summary>
        /// 事件编号
        /// <para>系统生成唯一</para>
        /// </summary>
        public string eventCode;
        /// <summary>
        /// 流水号
        /// </summary>
        public string caseno;
        /// <summary>
        /// 工程类型
        /// </summary>
        public string pojType;
        /// <summary>
        /// 上报人
        /// </summary>
        public string reportMan;
        /// <summary>
        /// 开工时间
        /// </summary>
        public string startTime;
        /// <summary>
        /// 单位户报装工单数  
        /// </summary>
        public int reportCount;
     
       
    }
}
