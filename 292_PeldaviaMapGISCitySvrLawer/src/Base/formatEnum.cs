using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// 图片输出格式
    /// </summary>
    [DataContract]
    public enum formatEnum
    {
        /// <summary>
        /// PNG8
        /// </summary>
        [EnumMember]
        png8,
        /// <summary>
        /// PNG24
        /// </summary>
        [EnumMember]
        png24,
        /// <summary>
        /// PNG
        /// </summary>
        [EnumMember]
        png,
        /// <summary>
        /// JPG
        /// </summary>
        [EnumMember]
        jpg,
        /// <summary>
        /// DIB
        /// </summary>
        [EnumMember]
        dib,
        /// <summary>
        /// TIFF
        /// </summary>
        [EnumMember]
        tiff,
        /// <summary>
        /// EMF
        /// </summary>
        [EnumMember]
        emf,
        /// <summary>
        /// PS
        /// </summary>
        [EnumMember]
        ps,
        /// <summary>
        /// PDF
        /// </summary>
        [EnumMember]
        pdf,
        /// <summary>
        /// GIF
        /// </summary>
        [EnumMember]
        gif,
        /// <summary>
        /// SVG
        /// </summary>
        [EnumMember]
        svg,
        /// <summary>
        /// SVGZ
        /// </summary>
        [EnumMember]
        svgz,
        /// <summary>
        /// AI
        /// </summary>
        [EnumMember]
        ai,
        /// <summary>
        /// BMP
        /// </summary>
        [EnumMember]
        bmp,
    }
}
