/*
 * Image formats a tile service can be asked for, serialized by member name through DataContract.
 */
namespace Peldavia.MapGISCitySvr.Lawer.Tile
{
    using System.CodeDom.Compiler;
    using System.Runtime.Serialization;

    /// <summary>
    /// Map服务图片类型枚举
    /// </summary>
    [DataContract]
    public enum formatEnum
    {
        /// <summary>
        /// PNG24 comes first, so it has the value 0 and is the default.
        /// </summary>
        [EnumMember] PNG24,
        [EnumMember] PNG8,
        [EnumMember] PNG,
        [EnumMember] JPG,
        [EnumMember] DIB,
        [EnumMember] TIFF,
        [EnumMember] EMF,
        [EnumMember] PS,
        [EnumMember] PDF,
        [EnumMember] GIF,
        [EnumMember] SVG,
        [EnumMember] SVGZ,
        [EnumMember] AI,
        /// <summary>
        /// JPEG is a separate member from JPG, with the value 13.
        /// </summary>
        [EnumMember] JPEG
    }
}
