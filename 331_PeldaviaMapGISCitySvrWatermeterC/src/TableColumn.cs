using System.Collections.Generic;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// 属性表列信息类
    /// </summary>
    public class TableColumn
    {
        /// <summary>
        /// 列名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 列类型
        /// </summary>
        public string DataType { get; set; }

        /// <summary>
        /// 列长度
        /// </summary>
        public string Length { get; set; }

        /// <summary>
        /// 是否可以为空
        /// </summary>
        public bool CanBeNull { get; set; }

        /// <summary>
        ///默认值
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        ///值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 图片二进制
        /// </summary>
        public byte[] Images { get; set; }

        /// <summary>
        /// 图片路径素组
        /// </summary>
        public List<string> ImageUrls { get; set; }
    }
}
