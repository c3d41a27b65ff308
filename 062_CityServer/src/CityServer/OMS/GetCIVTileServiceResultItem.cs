using System;

namespace CityServer.OMS
{
    /// <summary>
    /// GetCIVTileServiceResult 的摘要说明
    /// </summary>
    public class GetCIVTileServiceResultItem
    {
        /// <summary>
        /// serviceName
        /// </summary>
        public string serviceName;
        /// <summary>
        /// description
        /// </summary>
        public string description;

        /// <summary>
        /// GISServerIP
        /// </summary>
        public string GISServerIP;

        /// <summary>
        /// GISServerPort
        /// </summary>
        public string GISServerPort;
        /// <summary>
        /// GISServerProjectName
        /// </summary>
        public string GISServerProjectName;
        /// <summary>
        /// serverType
        /// </summary>
        public string serverType;


        /// <summary>
        /// publishTime
        /// </summary>
        public string publishTime;//英文单词发布时间的简写


        /// <summary>
        /// createTime
        /// </summary>
        public DateTime createTime;//创建时间。

    }
}
