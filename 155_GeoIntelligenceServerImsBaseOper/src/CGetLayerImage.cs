/*
 * Carries the display range, pixel height and width, and image format for fetching one layer
 * image. It has the same fields as CGetImage but no layer access information, and each property
 * maps straight onto its field without validation.
 */
namespace GeoIntelligenceServer.ImsBaseOper
{
    /// <summary>
    /// Webclient 获得一个图层影像
    /// </summary>
    public class CGetLayerImage
    {
        Rect dispRect;
        /// <summary>
        /// Unset sizes stay 0, because nothing here supplies a default or rejects zero or negative
        /// values.
        /// </summary>
        int height;
        int width;
        ImgFormat imgFormat;

        /// <summary>
        /// 影像显示范围
        /// </summary>
        public Rect DispRect
        {
            set { dispRect = value; }
            get { return dispRect; }
        }

        /// <summary>
        /// 图层影像的高度
        /// </summary>
        public int Height
        {
            set { height = value; }
            get { return height; }
        }

        /// <summary>
        /// 返回的图像的形式。
        /// </summary>
        public ImgFormat ImgFormat
        {
            set { imgFormat = value; }
            get { return imgFormat; }
        }

        /// <summary>
        /// 图层影像的宽度
        /// </summary>
        public int Width
        {
            set { width = value; }
            get { return width; }
        }
    }
    
}
