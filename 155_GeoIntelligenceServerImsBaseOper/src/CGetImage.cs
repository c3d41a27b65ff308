/*
 * Holds the parameters of a request for a layer image over a display range: the range, the pixel
 * height and width, the image format and the layer access information. Each property reads and
 * writes its own field directly, with no checks or derived values.
 */
namespace GeoIntelligenceServer.ImsBaseOper
{
    /// <summary>
    /// 请求范围内的图层影像对象
    /// </summary>
    public class CGetImage
    {
        Rect disRect;
        /// <summary>
        /// Height and width start at 0 and accept any int, including zero or negative sizes.
        /// </summary>
        int height;
        int width;
        ImgFormat imgFormat;
        /// <summary>
        /// Stays null until LayerAccessInfo is assigned, since nothing in this class sets it.
        /// </summary>
        CLayerAccessInfo layerAccessInfo;

        /// <summary>
        /// 显示范围
        /// </summary>
        public Rect DisRect
        {
            set { disRect = value; }
            get { return disRect; }
        }

        /// <summary>
        /// 显示图片的高度
        /// </summary>
        public int Height
        {
            set { height = value; }
            get { return height; }
        }

        /// <summary>
        /// 影像格式
        /// </summary>
        public ImgFormat ImgFormat
        {
            set { imgFormat = value; }
            get { return imgFormat; }
        }

        /// <summary>
        /// 图层访问信息
        /// </summary>
        public CLayerAccessInfo LayerAccessInfo
        {
            set { layerAccessInfo = value; }
            get { return layerAccessInfo; }
        }

        /// <summary>
        /// 影像宽度
        /// </summary>
        public int Width
        {
            set { width = value; }
            get { return width; }
        }
    }
}
