using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.TileOper
{
    /// <summary>
    /// Tile job parameters serialized to XML; field names, misspellings included, must match the
    /// server's element names.
    /// </summary>
    [Serializable]
    public class PwTileInfo : BaseSerialOper
    {
        public string Flag;  // 标识
        public string Version;  // 版本号

        public int Function;
        /// <summary>
        /// 最大显隐地图切片大小
        /// </summary>
        public int BigMapSize;

        public int startfileID; // 根据 begin_level 和 lastfileID 计算得出. 起始文件

        public int lastfileID; // 根据最小级别而得出,最后生成的一张 JPEG 压缩的 JPEG 底图文件. 
        /// <summary>
        /// 分块高
        /// </summary>
        public int pageheigth;  // 分块高
        public int pagewidth;   // 分块宽
          
        public int filetipe;   // filetipe 文件格式"JPG/BMP/PNG/GIF"

        public int pagesizeindex;  // 不同级别有不同的标注。 
        /// <summary>
        /// 左下角像素坐标
        /// </summary>
        public int begin_level;  // 左下角像素坐标
        public int end_level;  // 右上角像素坐标
        /// <summary>
        /// 左下角经纬度坐标
        /// </summary>
        public double xMin;  // 左下角经纬度坐标
        public double yMin;
        /// <summary>
        /// 右上角经纬度坐标
        /// </summary>
        public double xMax;  // 右上角经纬度坐标
        public double yMax;
    }
}
