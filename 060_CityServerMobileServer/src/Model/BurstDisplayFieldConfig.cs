using System;

namespace CityServer.MobileServer.Model
{
    /// <summary>
    /// 爆管分析保存字段设置信息【BurstFieldConfig表】
    /// </summary>
    public class BurstDisplayFieldConfig
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        public int ID;

        /// <summary>
        /// 爆管分析类型
        /// </summary>
        public string BurstType;

        /// <summary>
        /// 爆管分析类型名称
        /// </summary>
        public string FeatureMetaTypeName;

        /// <summary>
        /// 图层名
        /// </summary>
        public string LayerName;

        /// <summary>
        /// 设施类图层需要显示的字段，|为分隔符
        /// </summary>
        public string DisplayFields;

        /// <summary>
        /// 巡检时定位设施可以显示的字段
        /// </summary>
        public String MobileDisplayFields;
    }
}
