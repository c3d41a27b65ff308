namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// Transfer project record. Every field is a string with no initializer, so any field the
    /// caller does not fill stays null.
    /// </summary>
    public class TransList
    {
        /// <summary>
        /// The field comments must be read with care: money is described as the user count, while
        /// peopleNum holds the transfer household count.
        /// </summary>
        public string ID; //编号
        public string name; //工程名称
        public string produceName; //建设单位
        public string time; //施工时间
        public string construction; //施工单位
        public string supervision; //监理单位
        public string changeDetail; //转户情况
        public string protypes; //项目类型
        public string proStatus; //项目状态
        public string peopleNum; //转户户数
        public string money; //使用户数
        public string png; //图片路径
        public string AreaPolygon; //小区面域
    }
}
