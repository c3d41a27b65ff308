/*
 * A picture marker symbol that carries an image source, rotation, size and offsets as plain
 * properties.
 */
namespace CityServer.DataTypes
{
    /**
   * 贴图标记符号，用来定义一个点由图片表示的符号。
   */
    public class PictureMarkerSymbol : Symbol
    {
        /// <summary>
        /// Reads back PICTURE_MARKER_SYMBOL whatever is assigned; the empty setter lets serializers
        /// write the property without altering it.
        /// </summary>
        public string type
        {
            get
            {
                return PICTURE_MARKER_SYMBOL;
            }
            set { }
        }

        /**
		 * 符号填充图片的来源。
		 */
        public PictureSource source { get; set; }

        /**
		 * 符号按照锚(anchorPoint)逆时针方向旋转的度数。
		 */
        public double angle { get; set; }

        /**
		 * 贴图符号宽度。
		 */
        public double width { get; set; }
        /**
		 * 贴图符号高度。
		 */
        public double height { get; set; }

        /**
		 * 符号在X方向上的偏移量。
		 */
        public double xoffset { get; set; }

        /**
		 * 符号在Y方向上的偏移量。
		 */
        public double yoffset { get; set; }
    }
}
