namespace ValsaTix
{
    /// <summary>
    /// 上报点自主巡检实体类
    /// </summary>
    public class EventReportCheckModel
    {
        //EAS编号
        public string EASCODE { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }
        /// <summary>
        /// 事件来源
        /// </summary>
        public string EVENTSOURCE { get; set; }
        /// <summary>
        /// 事件状态
        /// </summary>
        public string EVENTSTATE { get; set; }
        /// <summary>
        /// 事件类型
        /// </summary>
        public string EVENTTYPE { get; set; }
        /// <summary>
        /// 事件属类
        /// </summary>
        public string EVENTCLASS { get; set; }
        /// <summary>
        /// 区县名称
        /// </summary>
        public string DISTRICTNAME { get; set; }
        /// <summary>
        /// 事件地点
        /// </summary>
        public string ADDRESS { get; set; }
        /// <summary>
        /// 事件描述
        /// </summary>
        public string DESCRIPTION { get; set; }
        /// <summary>
        /// 事件图片
        /// </summary>
        public string IMAGES { get; set; }
        /// <summary>
        /// 事件录音
        /// </summary>
        public string AUDIOS { get; set; }
        /// <summary>
        /// 上报人编号
        /// </summary>
        public string REPORTERID { get; set; }
        /// <summary>
        /// 上报人姓名
        /// </summary>
        public string REPORTERNAME { get; set; }
        /// <summary>
        /// 上报人分组
        /// </summary>
        public string REPORTERGROUP { get; set; }
        /// <summary>
        /// 上报时间
        /// </summary>
        public string REPORTTIME { get; set; }
        /// <summary>
        /// 位置
        /// </summary>
        public string POSITION { get; set; }
        /// <summary>
        /// 事件处理结果
        /// </summary>
        public string REASON { get; set; }
        /// <summary>
        /// 用户编号
        /// </summary>
        public string USERCODE { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string USERNAME { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string USERTEL { get; set; }
        /// <summary>
        /// 检查部门
        /// </summary>
        public string CHECKEDDEPT { get; set; }
        /// <summary>
        /// 是否存在
        /// </summary>
        public string EXIST { get; set; }
        /// <summary>
        /// 事件编号
        /// </summary>
        public string EVENTCODE { get; set; }
        /// <summary>
        /// 奖励额度
        /// </summary>
        public string MONEY { get; set; }
        /// <summary>
        /// 工程项目编号
        /// </summary>
        public string PROJECTID { get; set; }

        /// <summary>
        /// There is no constructor, so every field starts null, ID included. ID is a string here,
        /// while EventAndLog uses an int for it. EXIST, MONEY and ISINSITE are strings as well, so
        /// compare them as text.
        /// </summary>
        public string PROJECTNAME { get; set; }

        /// <summary>
        /// projectIDS is a separate field from PROJECTID. Setting one does not fill the other.
        /// </summary>
        public string PROJECTADDR { get; set; }
        /// <summary>
        /// 工程项目编号集
        /// </summary>
        public string projectIDS { get; set; }

        /// <summary>
        /// 是否现场已处理
        /// </summary>
        public string ISINSITE { get; set; }

        /// <summary>
        /// 上传附件
        /// </summary>
        public string DOCURL { get; set; }
    }
}
