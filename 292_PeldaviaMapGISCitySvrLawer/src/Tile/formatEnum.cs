using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Tile
{
    /// <summary>
    /// 图片输出格式
    /// </summary>
    [DataContract]
    public enum formatEnum
    {
        /// <summary>
        /// PNG24
        /// </summary>
        [EnumMember]
        PNG24 = 0,
        /// <summary>
        /// PNG8
        /// </summary>
        [EnumMember]
        PNG8 = 1,
        /// <summary>
        /// PNG
        /// </summary>
        [EnumMember]
        PNG = 2,
        /// <summary>
        /// JPG
        /// </summary>
        [EnumMember]
        JPG = 3,
        /// <summary>
        /// DIB
        /// </summary>
        [EnumMember]
        DIB = 4,
        /// <summary>
        /// TIFF
        /// </summary>
        [EnumMember]
        TIFF = 5,
        /// <summary>
        /// EMF
        /// </summary>
        [EnumMember]
        EMF = 6,
        /// <summary>
        /// PS
        /// </summary>
        [EnumMember]
        PS = 7,
        /// <summary>
        /// PDF
        /// </summary>
        [EnumMember]
        PDF = 8,
        /// <summary>
        /// GIF
        /// </summary>
        [EnumMember]
        GIF = 9,
        /// <summary>
        /// SVG
        /// </summary>
        [EnumMember]
        SVG = 10,
        /// <summary>
        /// SVGZ
        /// </summary>
        [EnumMember]
        SVGZ = 11,
        /// <summary>
        /// AI
        /// </summary>
        [EnumMember]
        AI = 12,
        /// <summary>
        /// JPEG
        /// </summary>
        [EnumMember]
        JPEG = 13

    }
}
