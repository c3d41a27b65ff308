namespace CityServer.Maintenance.Zallato
{
    public class SuperviseInfo
    {
        /// <summary>
        /// Starts every field as an empty string, so a supervision record with no picture or
        /// description still serializes those fields as blank strings.
        /// </summary>
        public SuperviseInfo()
        {
            eventCode = "";
            caseNumber = "";
            feedbackTime = "";
            humanDestruction = "";
            dangerLevel = "";
            description = "";
            picture = "";
        }

        /// <summary>
        /// 事件编码
        /// </summary>
        public string eventCode { get; set; }

        /// <summary>
        /// 案卷编号
        /// </summary>
        public string caseNumber { get; set; }

        /// <summary>
        /// 发现时间
        /// </summary>
        public string feedbackTime { get; set; }

        /// <summary>
        /// 人为破坏
        /// </summary>
        public string humanDestruction { get; set; }

        /// <summary>
        /// 危险等级
        /// </summary>
        public string dangerLevel { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// 图片
        /// </summary>
        public string picture { get; set; }
    }
}
