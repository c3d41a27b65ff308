/*
 * Serves map tiles from a tile cache laid out on disk as one folder per level, then one per row,
 * then one file per column. GetTile turns a level, row and column into that path under the
 * service's data source and opens the file. GetTileByBound builds one image for a bounding box. It
 * hands _GetTile_1 to TileTool as a delegate, so each tile it needs is read through GetTile. When
 * no explicit image size is given, it first picks the pyramid level whose resolution best fits the
 * box.
 */
using System;
using System.Linq;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Sample;  // 146's tile service holds ITileFactory
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Drawing;
using System.ServiceModel;
namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public class ArcgisTile : ITileFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// 克隆方法
        /// </summary>
        public object Clone()
        {
            // The class has no fields, so a memberwise copy is enough to produce an independent
            // instance.
            return this.MemberwiseClone();
        }
        /// <summary>
        /// 获得专题图信息
        /// </summary>
        /// <param name="tileServerName">专题图文件名</param>
        /// <returns></returns>
        public MapInfo GetTileInfo(string tileServerName)
        {

            return SvrTool.GetMapInfo(tileServerName);
        }
        /// <summary>
        /// 获得空间滑图数据
        /// 格式：L{两位十进制级数}\R{8位16进制行号}\C{8位16进制列号}.{格式}
        /// </summary>
        /// <param name="tileName">专题图服务名称</param>
        /// <param name="level">层数</param>
        /// <param name="row">行数</param>
        /// <param name="col">列数</param>
        /// <returns>当前层数 行数 列数切片图形的数据流</returns>
        public System.IO.Stream GetTile(string tileName, string level, string row, string col)
        {
            int ilevel;
            string dir, total, column, file_dir, format;
            try
            {
                // Only the parsing and hex formatting sit inside the try. A bad level, row or
                // column is reported to the service caller as a FaultException. Lookup and
                // file-open errors further down propagate unchanged.
                ilevel = int.Parse(level);
                if (ilevel < 10)
                {
                    dir = "L0" + ilevel.ToString();
                }
                else {
                    dir = "L" + ilevel.ToString();
                }
                //8位不足补零
                //行数的处理
                //得到16进制数
                total = Convert.ToString(int.Parse(row), 16);
                int leg = 8 - total.Length;
                for (int i = 0; i < leg; i++)
                {
                    total = "0" + total;
                }
                //加R表示是行数
                total = "R" + total;

                //列数的处理
                column = Convert.ToString(int.Parse(col), 16);
                leg = 8 - column.Length;
                for (int i = 0; i < leg; i++)
                {
                    column = "0" + column;
                }
                column = "C" + column;
            }
            catch (Exception ex)
            {
                throw new FaultException("瓦片级数无法转换成16进制,可能原因是:" + ex.Message);
            }
            MapInfo maptileServerInfo = SvrTool.GetMapInfo(tileName);

            format = maptileServerInfo.MapTileInfo.Format;
            // Both PNG variants are stored with a png extension. Any other format string is used
            // verbatim as the file extension.
            if (format == "PNG24" || format == "PNG8")
            {
                format = "png";
            }
            file_dir = maptileServerInfo.MapTileInfo.TileDataSource.DSN;
            file_dir = file_dir + "\\" + dir + "\\" + total + "\\" + column + "." + format;

            // FileShare.Read lets concurrent requests open the same tile file. The caller receives
            // the open stream and owns its disposal.
            FileStream fs = new FileStream(file_dir, FileMode.Open, FileAccess.Read, FileShare.Read);
            fs.Flush();
            return fs;
        }

        public Stream _GetTile_1(string tileName, int level, int row, int col)
        {
         // Adapts the integer signature required by TileTool.DeleGate_GetTile by converting back
         // to strings, so all path building stays in GetTile.
         return   GetTile(tileName, level.ToString(), row.ToString(), col.ToString());
        }
        public System.IO.Stream GetTileByBound(string tileServerName, string bbox, string size, string format, bool transparent, int imageSR, int bboxSR, ExportEnum f)
        {

            // An empty service name or format yields null instead of an image.
            if (string.IsNullOrEmpty(tileServerName) || string.IsNullOrEmpty(format))
            {
                return null;
            }
            string[] parameter_bbox = bbox.Split(',');
            string[] parameter_imageSize = size.Split(',');
            MapInfo mapInfo = SvrTool.GetMapInfo(tileServerName);
            MemoryStream stream = new MemoryStream();

            TileTool tileTool = new TileTool();

            Envelope enveloped = new Envelope();
            enveloped.XMin = double.Parse(parameter_bbox[0]);
            enveloped.YMin = double.Parse(parameter_bbox[1]);
            enveloped.XMax = double.Parse(parameter_bbox[2]);
            enveloped.YMax = double.Parse(parameter_bbox[3]);
            TileTool.DeleGate_GetTile deleGate_getTile = new TileTool.DeleGate_GetTile(_GetTile_1);
            Bitmap bitmap;
            // A two-part size is an explicit width,height, and level -1 is passed to TileTool.
            // Otherwise entries 2 and 3 supply the size and a level is chosen here.
            if (parameter_imageSize.Count() == 2)
            {
                ImageFormat imageFormat = new ImageFormat();
                imageFormat.Weight = int.Parse(parameter_imageSize[0]);
                imageFormat.Height = int.Parse(parameter_imageSize[1]);
                imageFormat.TransParent = transparent;
                imageFormat.Format = format;
                bitmap = tileTool.GetTileByRect(tileServerName, mapInfo.MapTileInfo, enveloped, imageFormat, -1, deleGate_getTile, 0);
            }
            else//两个空则又服务切图分辨率计算图片大小
            {
                // Uses map units per pixel, taking the coarser of the two axes so the whole box
                // fits. Example: box 0,0,1000,500 at 500×500 gives max(2, 1) = 2.
                double clipBaseResolution = Math.Max((enveloped.XMax - enveloped.XMin) / double.Parse(parameter_imageSize[2]), (enveloped.YMax - enveloped.YMin) / double.Parse(parameter_imageSize[3]));
                //给分辨率划范围
                clipBaseResolution = clipResolution(clipBaseResolution, mapInfo);
                //取当前最近级数
                int clipNeareastLevel = getLevelByNearestPixelsize(clipBaseResolution, mapInfo);

                ImageFormat imageFormat = new ImageFormat();
                imageFormat.Weight = int.Parse(parameter_imageSize[2]);
                imageFormat.Height = int.Parse(parameter_imageSize[3]);
                imageFormat.TransParent = transparent;
                imageFormat.Format = format;

                bitmap = tileTool.GetTileByRect(tileServerName, mapInfo.MapTileInfo, enveloped, imageFormat, clipNeareastLevel, deleGate_getTile, 0);
            }
            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);

            byte[] bytes = stream.ToArray();
            stream.Flush();
            bitmap.Dispose();
            // Copying into a fresh MemoryStream returns a stream positioned at 0, ready to read.
            // The PNG encoding above left the original stream at its end.
            return new MemoryStream(bytes);
        }

        /// <summary>
        /// 裁切资源到金字塔序列中
        /// </summary>
        private double clipResolution(double resolution, MapInfo tileInfo)
        {
            // Clamps the resolution between the last Lods entry (lower bound) and the first (upper
            // bound). A NaN entry skips its bound. The epsilon floor keeps the result positive.
            if (!double.IsNaN(tileInfo.MapTileInfo.Lods[tileInfo.MapTileInfo.Lods.Count - 1].resolution))
                resolution = Math.Max(resolution, tileInfo.MapTileInfo.Lods[tileInfo.MapTileInfo.Lods.Count - 1].resolution);
            if (!double.IsNaN(tileInfo.MapTileInfo.Lods[0].resolution))
                resolution = Math.Min(resolution, tileInfo.MapTileInfo.Lods[0].resolution);
            if (resolution < double.Epsilon)
            {
                resolution = double.Epsilon;
            }
            return resolution;
        }
        /// <summary>
        /// 取到一个最近级数
        /// </summary>
        private int getLevelByNearestPixelsize(double resolution, MapInfo tileInfo)
        {
            // Returns the index of the Lods entry closest in resolution, which the caller uses as
            // the level. The strict comparison keeps the earlier index on ties, and an empty list
            // returns 0. Example: resolutions 4, 2, 1 and target 1.6 give differences 2.4, 0.4 and
            // 0.6, so the result is 1.
            int nearest = 0;
            for (int i = 0; i < tileInfo.MapTileInfo.Lods.Count; i++)
            {
                if (Math.Abs(tileInfo.MapTileInfo.Lods[i].resolution - resolution) < Math.Abs(tileInfo.MapTileInfo.Lods[nearest].resolution - resolution))
                {
                    nearest = i;
                    continue;
                }
            }
            return nearest;
        }
    }
}
