using CitySupport;
using CityWorkFlow;

namespace PelraRel
{
    /// <summary>
    /// 施工部分-施工进度
    /// </summary>
    public class ConstructProcess
    {
        /// <summary>
        /// 施工状态
        /// <para>挖槽|管材进场|试压|回填</para>
        /// </summary>
        public string ConstructState;
        /// <summary>
        /// 上报时间
        /// </summary>
        public string ReportTime;
        /// <summary>
        /// 上报人
        /// </summary>
        public string Reporter;
        /// <summary>
        /// 照片
        ///  图片key
        /// </summary>
        public string Photo;
        /// <summary>
        /// 坐标
        /// </summary>
        public string XY;

        /// <summary>
        /// Every field starts as an empty string.
        /// </summary>
        public ConstructProcess()
        {
            // Expected values are 挖槽, 管材进场, 试压 or 回填; nothing here enforces that.
            ConstructState = "";
            ReportTime = "";
            Reporter = "";
            // Holds an image key rather than image data.
            Photo = "";
            // Coordinate pair held as text.
            XY = "";
        }
    }
}
