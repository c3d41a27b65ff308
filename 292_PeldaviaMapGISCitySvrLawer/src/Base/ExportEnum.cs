using System.Runtime.Serialization;


namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 导出数据类型枚举
    /// </summary>
    [DataContract]
    public enum ExportEnum
    {
        /// <summary>
        /// html
        /// </summary>
        [EnumMember]
        html,
        /// <summary>
        /// json
        /// </summary>
        [EnumMember]
        json,
        /// <summary>
        /// image
        /// </summary>
        [EnumMember]
        image,
        /// <summary>
        /// kmz
        /// </summary>
        [EnumMember]
        kmz,
        /// <summary>
        /// xml
        /// </summary>
        [EnumMember]
        xml,
        // 257's location lines looked up for no output of their own.
        [EnumMember]
        OTHER
    }

}
