using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    /// Describes one column with its value. Length and DefaultValue are kept as strings. Images and
    /// ImageUrls are set independently, and nothing here keeps them in step.
    /// </summary>
    public class TableColumn
    {
        /// <summary>
        /// 字段名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 字段数据类型
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// 字段长度
        /// </summary>
        public string Length { get; set; }
        /// <summary>
        /// 是否可以为空
        /// </summary>
        public bool CanBeNull { get; set; }
        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue { get; set; }
        /// <summary>
        /// 字段内容
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// 图片字典内容
        /// </summary>
        public byte[] Images { get; set; }
        /// <summary>
        /// 本地图片路径
        /// </summary>
        public List<string> ImageUrls { get; set; }
    }
}
