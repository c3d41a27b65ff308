namespace Peldavia.MapGISCitySvr.Sample
{
    using System;
    using System.IO;
    using Peldavia.MapGISCitySvr.Lawer.Base;
    using Peldavia.MapGISCitySvr.Lawer.Map;

    /// <summary>
    /// 切片服务工厂接口
    /// </summary>
    public interface ITileFactory : IServiceFactory, ICloneable
    {
        /// <summary>
        /// 获取切片服务信息
        /// </summary>
        /// <param name="tileServerName">切片服务名</param>
        /// <returns></returns>
        MapInfo GetTileInfo(string tileServerName);

        /// <summary>
        /// 提供瓦片。
        /// </summary>
        /// <param name="tileName">切片服务名</param>
        /// <param name="level">级别</param>
        /// <param name="row">行号</param>
        /// <param name="col">列号</param>
        /// <returns>图像数据流</returns>
        Stream GetTile(string tileName, string level, string row, string col);
        /// <summary>
        /// 提供瓦片。
        /// </summary>
        /// <param name="tileServerName">切片服务名</param>
        /// <returns>图像数据流</returns>
        Stream GetTileByBound(string tileServerName, string bbox, string size, string format, bool transparent, int imageSR, int bboxSR, ExportEnum f);
    }
}
