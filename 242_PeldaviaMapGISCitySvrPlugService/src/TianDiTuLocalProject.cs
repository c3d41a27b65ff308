/*
 * Implements ITileFactory by passing work on to other helpers. Map metadata comes from
 * SvrTool.GetMapInfo, and tile images come from WMTSLocalHelper, either by level, row and column
 * or by a bounding box. The class keeps no per-instance data, so Clone just returns a new
 * instance.
 */
using Peldavia.MapGISCitySvr.Sample;  // 146's tile service holds ITileFactory
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public class TianDiTuLocalProject : ITileFactory
    {
        private static object syncRoot = new object();

        public object Clone()
        {
            return new TianDiTuLocalProject();
        }
        //获取瓦片地图（切片服务）的空间参考信息
        public MapInfo GetTileInfo(string tileServerName)
        {
            return SvrTool.GetMapInfo(tileServerName);
        }

        /// <summary>
        /// 获取指定瓦片地图的一帧瓦片图像
        /// </summary>
        /// <param name="tileName">瓦片地图名称</param>
        /// <param name="level">图像级数</param>
        /// <param name="row">图像条带号</param>
        /// <param name="col">图像列带号</param>
        /// <returns></returns>
        public Stream GetTile(string tileName, string level, string row, string col)
        {
            // level, row and col arrive as strings. int.Parse throws FormatException on
            // non-numeric text instead of returning null. Because || short-circuits, an empty
            // tileName returns null before any parsing, and a negative value such as "-1" also
            // returns null.
            if (string.IsNullOrEmpty(tileName) || int.Parse(level) < 0 || int.Parse(row) < 0 || int.Parse(col) < 0) return null;

            return WMTSLocalHelper.GetTile(tileName, level, row, col);
        }

        /// <summary>
        /// 获取指定瓦片地图的一帧瓦片图像(通过外部指定的范围进行提取)
        /// </summary>
        /// <param name="tileServerName">瓦片地图名称</param>
        /// <param name="bbox">图像地理范围</param>
        /// <param name="size">图像大小,宽x高,单位像素</param>
        /// <param name="format">图像格式</param>
        /// <param name="transparent">是否背景透明</param>
        /// <param name="imageSR">图像空间参考</param>
        /// <param name="bboxSR">范围空间参考</param>
        /// <param name="f"></param>
        /// <returns></returns>
        public Stream GetTileByBound(string tileServerName, string bbox, string size, string format, bool transparent, int imageSR, int bboxSR, ExportEnum f)
        {
            // Only the name and bbox are checked here; size, format and the other arguments are
            // passed on unchanged.
            if (string.IsNullOrEmpty(tileServerName) || string.IsNullOrEmpty(bbox)) return null;
            return WMTSLocalHelper.GetTileByBound(tileServerName, bbox, size, format, transparent, imageSR, bboxSR, f);
        }
    }
}
