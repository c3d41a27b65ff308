namespace TordaNia
{
    /// <summary>
    /// Dispatch form posted from the PC client. These are plain fields with no initialisation, so
    /// any value the client omits arrives as null.
    /// </summary>
    public class PcAssignInfo
    {
        public string station;//站点
        public string dept;//反馈单位
        public string reportor;//反馈人
        public string reportTime;//反馈时间
        public string gisLayer;//设施类别
        public string address;//地址
        public string type;//措施类型
        public string whContent;//拆改类型
        public string eventContent;//案件上报类型
        public string timely;//时效果
        public string assignTime;//派工时间
        public string liaison;//联系人
        public string tel;//联系电话
        public string assignPerson;//派工人
        public string source;//案件来源
        public string dealStation;//处理部门
        public string remark;//备注
        public string equipChoose;//设施选择
        public string GisNo;//事件编号
        public string pic;//图片
        /// <summary>
        /// xy holds the coordinates as one string, and it is not parsed here.
        /// </summary>
        public string xy;//坐标
        public string facilitiesNo;//设施编号
        public string facilitiesCaliber;//设施口径
    }
}
