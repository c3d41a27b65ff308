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
        /// PNG24 is 0 and PNG8 is 1, the reverse of the Base formatEnum.
        /// </summary>
        PNG24,
        PNG8,
        PNG,
        JPG,
        DIB,
        TIFF,
        EMF,
        PS,
        PDF,
        GIF,
        SVG,
        SVGZ,
        AI,
        JPEG
    }
}
