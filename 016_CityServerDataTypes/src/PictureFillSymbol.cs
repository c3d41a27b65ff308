/*
 * A picture fill symbol whose outline, size, offsets, scale factors, image source and rotation are
 * plain properties set by callers; only type has logic.
 */
namespace CityServer.DataTypes
{
    /**
	 * 贴图填充符号，用来定义一个多边形由图片填充的符号。
	 */
    public class PictureFillSymbol : Symbol
    {
        /// <summary>
        /// Always reads the base class constant PICTURE_FILL_SYMBOL. The empty setter discards any
        /// assigned value, so a deserializer that writes type cannot change it.
        /// </summary>
        public string type
        {
            get
            {
                return PICTURE_FILL_SYMBOL;
            }
            set { }
        }

        /**
		 * 线符号样式。
		 */
        public SimpleLineSymbol outline { get; set; }

        /**
		 * 符号宽度。单位：像素
		 */
        public double width { get; set; }
        /**
		 * 符号高度。单位：像素
		 */
        public double height { get; set; }

        /**
		 * 符号边界范围内X方向的偏移量。单位：像素
		 */
        public double xoffset { get; set; }
        /**
		 * 符号边界范围内Y方向的偏移量。单位：像素
		 */
        public double yoffset { get; set; }

        /**
		 * X方向的缩放系数。
		 */
        public double xscale { get; set; }
        /**
		 * Y方向的缩放系数。
		 */
        public double yscale { get; set; }

        /**
		 * 符号填充图片的来源。
		 */
        public PictureSource source { get; set; }

        /**
		 * 图片按照锚(anchorPoint)逆时针方向旋转的度数。
		 */
        public double angle { get; set; }
    }
}
