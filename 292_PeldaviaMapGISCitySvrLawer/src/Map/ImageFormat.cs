/*
 * Describes the raster output of an export: two pixel dimensions, transparency, dpi, an output
 * format and an integer imageSR value, all serialized in a fixed order. The format is stored as
 * formatEnum and exchanged as its name. SysImageFormat maps it to the matching
 * System.Drawing.Imaging.ImageFormat.
 */
using System;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Drawing.Imaging;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class ImageFormat:IExtensibleDataObject
    {
        #region 私有字段
        /// <summary>
        /// Width and height take the first and second numbers of ExportInputCon's size string; no
        /// range is checked here.
        /// </summary>
        private int weight;
        private int height;
        private bool transparent;
        private int dpi;
        private formatEnum format;
        private int imagesr;
        #endregion

        #region 构造函数
        public ImageFormat()
        {
            // All other fields start at their defaults: 0 for the sizes, dpi and imageSR, and an
            // opaque background.
            format = formatEnum.png8;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 图像输出的列数
        /// </summary>
        [DataMember(Name="rows",Order=0)]
        public int Weight
        {
            // Exchanged under the name "rows" at position 0, and Height under "cols" at position
            // 1, so clients see those names rather than the property names.
            get { return this.weight; }
            set { weight = value; }
        }
        /// <summary>
        /// 图像输出的行数
        /// </summary>
        [DataMember(Name = "cols", Order = 1)]
        public int Height
        {
            get { return this.height; }
            set { height = value; }
        }
        /// <summary>
        /// 图像的背景色是否透明，Boolean型（false、true），缺省为false
        /// </summary>
        [DataMember(Order = 2)]
        public bool TransParent
        {
            get { return transparent; }
            set { transparent = value; }
        }
        /// <summary>
        /// 图像输出质量，单位为每英寸的点数
        /// </summary>
        [DataMember(Order = 3)]
        public int DPI
        {
            get { return dpi; }
            set { dpi = value; }
        }
        /// <summary>
        /// 图像的输出格式
        /// </summary>
        [DataMember(Order = 4)]
        public string Format
        {
            get { return format.ToString(); }
            // Enum.Parse is called with ignoreCase false, so the text must match an enum name
            // exactly.
            set { format = (formatEnum)Enum.Parse(typeof(formatEnum), value, false); }
        }
        [DataMember(Order = 5)]
        public int imageSR
        {
            get { return imagesr; }
            set { imagesr = value; }
        }
        #endregion
        #region 内部属性
        /// <summary>
        /// Not a data member, so only server code sees it; bmp, emf, gif, jpg and tiff map to their
        /// like-named formats, while png, png24 and every other value, including the png8 default,
        /// map to Png.
        /// </summary>
        public System.Drawing.Imaging.ImageFormat SysImageFormat
        {
            get
            {
                switch (format)
                {
                    case formatEnum.bmp: 
                        return System.Drawing.Imaging.ImageFormat.Bmp;
                    case formatEnum.png24: 
                        return System.Drawing.Imaging.ImageFormat.Png;
                    case formatEnum.emf: 
                        return System.Drawing.Imaging.ImageFormat.Emf;
                    case formatEnum.png: 
                        return System.Drawing.Imaging.ImageFormat.Png;
                    case formatEnum.gif: 
                        return System.Drawing.Imaging.ImageFormat.Gif;
                    case formatEnum.jpg: 
                        return System.Drawing.Imaging.ImageFormat.Jpeg;
                    case formatEnum.tiff: 
                        return System.Drawing.Imaging.ImageFormat.Tiff;
                    default: 
                        return System.Drawing.Imaging.ImageFormat.Png;
                }
            }
        }
        #endregion

    #region  IExtensibleDataObject 成员

        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

        #endregion
    }
}
