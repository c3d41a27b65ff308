namespace CityServer.ELDANEX.Model
{
    /// <summary>
    /// 与燃气能管的接口的1行数据类型，字段全为字符串类型
    /// </summary>
    public class YAData
    {
        /// <summary>
        /// 现场指挥人员
        /// </summary>
        public string xzResponsible;
        /// <summary>
        /// 现场成员
        /// </summary>
        public string xzMember;
        /// <summary>
        /// 处置措施与缘由
        /// </summary>
        public string yuanName;
        /// <summary>
        /// 处置图片或视频档案
        /// </summary>
        public string yuanFile;
        /// <summary>
        /// 物资名称
        /// </summary>
        public string wuziName;        
        /// <summary>
        /// 物资数量
        /// </summary>
        public string wuziNum;
        /// <summary>
        /// 物资调出方
        /// </summary>
        public string wuziAddress;
    }
}
