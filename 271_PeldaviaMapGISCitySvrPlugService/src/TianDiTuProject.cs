using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System;
using System.IO;
using System.Web;
using Peldavia.MapGISCitySvr.Sample;  // 146's tile service holds ITileFactory

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// TianDiTu切片工厂
    /// </summary>
    public class TianDiTuProject : ITileFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// Declared but never locked in this class.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>TianDiTuProject</returns>
        public object Clone()
        {
            // Returns a fresh instance; no state is copied because the factory holds no instance
            // fields.
            return new TianDiTuProject();
        }

        /// <summary>
        /// 获取天地图切片信息，包括原点坐标、切片层级、切片边长、投影坐标系空间参考以及每层的分辨率
        /// </summary>
        /// <param name="tileServerName">地图切片服务名称</param>
        /// <returns></returns>
        public MapInfo GetTileInfo(string tileServerName)
        {
            return SvrTool.GetMapInfo(tileServerName);
        }

        /// <summary>
        /// 根据WMTS标准要求，获取指定层级、行列的切片图像
        /// </summary>
        /// <param name="tileName">切片服务名</param>
        /// <param name="level">WMTS切片标记-行数（TileMatrix）</param>
        /// <param name="row">WMTS切片标记-行数（TileRow）</param>
        /// <param name="col">WMTS切片标记-列数（TileCol）</param>
        /// <returns></returns>
        public Stream GetTile(string tileName, string level, string row, string col)
        {
            // Level, row and col are parsed here and throw on non-numeric or null text rather than
            // returning null; only negatives or an empty service name give null. The raw strings
            // are still what is passed on.
            if (!(!string.IsNullOrEmpty(tileName)
                && int.Parse(level) >= 0 && int.Parse(row) >= 0 && int.Parse(col) >= 0))
            {
                return null;
            }
            return WMTSHelper.GetTile(tileName, level, row, col);
        }

        /// <summary>
        /// 根据范围获取切片图像，可设置是否透明、输出指定格式等等，范围受tileServerName地物边界的限制
        /// </summary>
        /// <param name="tileServerName">切片服务名</param>
        /// <param name="bbox">范围数组</param>
        /// <param name="size">图片大小，格式为"width,height"</param>
        /// <param name="format">图片格式，图片格式包括{jpg,bmp,emf,gif,ico,png,wmf,tiff,jpeg}</param>
        /// <param name="transparent">图片是否透明，TRUE=是；FALSE=否</param>
        /// <param name="imageSR">输出空间参考</param>
        /// <param name="bboxSR">范围空间参考</param>
        /// <param name="f">返回是json还是其他格式</param>
        /// <returns></returns>
        public Stream GetTileByBound(string tileServerName, string bbox, string size, string format, bool transparent, int imageSR, int bboxSR, ExportEnum f)
        {
            // Only the service name and bbox are checked; size, format and the spatial references
            // reach the helper unvalidated.
            if ((!string.IsNullOrEmpty(tileServerName) && !string.IsNullOrEmpty(bbox)) == false)
            {
                return null;
            }
            return WMTSHelper.GetTileByBound(tileServerName, bbox, size, format, transparent, imageSR, bboxSR, f);
        }
    }


}
