namespace CityServer.Maintenance.Zallato.DAL
{
    /// <summary>
    /// Field-only record of one maintenance feedback; the Chinese field names presumably act as the
    /// column or JSON key names, so renaming one changes the data mapping.
    /// </summary>
    public class FmCuring
    {
        /// <summary>
        /// 记录id
        /// </summary>
        public string ID;

        /// <summary>
        /// gis点坐标
        /// </summary>
        public string GIS坐标;
        /// <summary>
        /// 反馈坐标
        /// </summary>
        public string 反馈坐标;

        /// <summary>
        /// 反馈距离
        /// </summary>
        public string 反馈距离;

        /// <summary>
        /// 反馈时间
        /// </summary>
        public string 反馈时间;
        /// <summary>
        /// 反馈人
        /// </summary>
        public string 反馈人;

        /// <summary>
        /// Carries the reporter's department alongside the reporter.
        /// </summary>
        public string 反馈人部门;
        // 养护情况
        /// <summary>
        /// 是否养护
        /// </summary>
        public string 是否养护;

        /// <summary>
        /// 养护目标
        /// </summary>
        public string 养护目标;

        /// <summary>
        /// 养护描述
        /// </summary>
        public string 养护描述;

        /// <summary>
        /// 养护内容
        /// </summary>
        public string 养护内容;

        /// <summary>
        /// 更换设备
        /// </summary>
        public string 更换设备;

        /// <summary>
        /// 备注
        /// </summary>
        public string 备注;

        // 拍照
        public string 拍照;

        /// <summary>
        /// 养护开始照片
        /// </summary>
        public string 养护前照片;

        /// <summary>
        /// 养护中照片
        /// </summary>
        public string 养护中照片;

        /// <summary>
        /// 养护结束照片
        /// </summary>
        public string 养护后照片;
        
        /// <summary>
        /// Labour and material entries are kept as plain strings, with no unit or format fixed
        /// here.
        /// </summary>
        public string 人工;
        public string 材料;
    }
}
