namespace PelraRel
{
    /// <summary>
    /// 多户改一户监管上报工程
    /// </summary>
    public class CheckWatermeterPoj
    {
        /// <summary>
        /// 管线编号/工程编号
        /// </summary>
        public string pojID;

        /// <summary>
        /// 事件编号
        /// </summary>
        public string eventCode;
        /// <summary>
        /// 流水号
        /// </summary>
        public string caseno;
        /// <summary>
        /// 受理编号
        /// </summary>
        public string acceptCode;
        /// <summary>
        /// 工程名称
        /// </summary>
        public string pojName;
        /// <summary>
        /// 工程地址
        /// </summary>
        public string pojAdd;
        /// <summary>
        /// 经纬度坐标  格式 x1,y1,x2,y2,x3,y3,x4,y4...
        /// </summary>
        public string xyStr;

        /// <summary>
        /// 工程驻留时间
        /// </summary>
        public string doingTime;
        /// <summary>
        /// 已联系用户数
        /// </summary>
        public string hasLinkUserCount;
        /// <summary>
        /// 已经巡视的户数
        /// </summary>
        public string hasCheckUserCount;
        
       
    }
}
