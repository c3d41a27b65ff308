using System;
using CitySupport;
using CityWorkFlow;

namespace PelraRel
{
    /// <summary>
    /// 施工部分- 施工监管
    /// </summary>
    public class ConstructSupervision
    {
        /// <summary>
        /// 巡线||旁站
        /// <para>巡线|旁站</para>
        /// </summary>
        public string Type;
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
        public ConstructSupervision()
        {
            // Expected values are 巡线 or 旁站; nothing here enforces that.
            Type = "";
            ReportTime = "";
            Reporter = "";
            // Holds an image key rather than image data.
            Photo = "";
            XY = "";
        }
    }
}
