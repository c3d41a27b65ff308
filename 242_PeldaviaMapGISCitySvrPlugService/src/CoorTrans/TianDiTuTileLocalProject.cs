/*
 * Reprojects a tile image whose geographic extent is LMin..LMax (longitude) and BMin..BMax
 * (latitude) into the local plane of a TianDiTuGeoToLocalCoordConvert. The local extent comes from
 * converting four corners and taking their bounding box, and the output pixel grid is derived from
 * that box. CalcTileLocalProjectRect writes only this extent into the tile's XMin, XMax, YMin and
 * YMax. ExcuteTileLocalProject computes the same extent, then fills a new bitmap by mapping each
 * output pixel back to the source image. The converter passed to the constructor is used by both
 * methods and returned unchanged by GetCoordConvert.
 */
using System;
using Plug.Tile.GoogleLocalProject.CoordTrans;  // 239's PointD, PointPair and RectangleD, the same as this part's Geometry/PointD.cs
using System.Drawing;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    public class TianDiTuTileLocalProject
    {
        TianDiTuGeoToLocalCoordConvert coordConvert;

        public TianDiTuTileLocalProject(TianDiTuGeoToLocalCoordConvert _coordConvert)
        {
            if (_coordConvert == null)
            {
                throw new Exception("TianDiTuTileLocalProject 坐标转换对象为空");
            }
            coordConvert = _coordConvert;
        }

        /// <summary>
        /// 计算瓦片所在屏幕矩形范围
        /// </summary>
        /// <param name="tile"></param>
        /// <returns></returns>
        public bool CalcTileLocalProjectRect(ref TileProjectInfo tile)
        {
            Bitmap src = new Bitmap(tile.tile);
            // Degrees of longitude per source pixel. For example, 1 degree over 256 pixels gives
            // about 0.0039. The resampling also uses this value as the latitude step per row.
            double dRes = (tile.LMax-tile.LMin)/src.Width;

            double lx=0, ly = 0;
            coordConvert.GeoCoordToLocal(tile.LMin, tile.BMin, out lx, out ly);
            tile.XMin = lx;
            tile.XMax = lx;
            tile.YMin = ly;
            tile.YMax = ly;

            // The east and north edges are pushed out by four source pixels' worth of degrees,
            // matching the four extra columns and rows of the output grid. Projected edges need
            // not stay axis-aligned, so the minimum and maximum over all four converted corners is
            // taken.
            coordConvert.GeoCoordToLocal(tile.LMax + dRes * 4, tile.BMax + dRes * 4, out lx, out ly);
            tile.XMin = tile.XMin > lx ? lx : tile.XMin;
            tile.XMax = tile.XMax > lx ? tile.XMax : lx;
            tile.YMin = tile.YMin > ly ? ly : tile.YMin;
            tile.YMax = tile.YMax > ly ? tile.YMax : ly;

            coordConvert.GeoCoordToLocal(tile.LMin, tile.BMax + dRes * 4, out lx, out ly);
            tile.XMin = tile.XMin > lx ? lx : tile.XMin;
            tile.XMax = tile.XMax > lx ? tile.XMax : lx;
            tile.YMin = tile.YMin > ly ? ly : tile.YMin;
            tile.YMax = tile.YMax > ly ? tile.YMax : ly;

            coordConvert.GeoCoordToLocal(tile.LMax + dRes * 4, tile.BMin, out lx, out ly);
            tile.XMin = tile.XMin > lx ? lx : tile.XMin;
            tile.XMax = tile.XMax > lx ? tile.XMax : lx;
            tile.YMin = tile.YMin > ly ? ly : tile.YMin;
            tile.YMax = tile.YMax > ly ? tile.YMax : ly;

            // Local units per output pixel: the X span spread over the source width plus four
            // columns.
            double newRes = (tile.XMax - tile.XMin) / (src.Width + 4);

            int oldHeight = tile.tile.Width;
            int newHeight = (int)Math.Floor((tile.YMax - tile.YMin) / newRes + 4);
            // YMin is lowered so that YMax − YMin is exactly newHeight × newRes. For example, a Y
            // span of 100 with newRes 0.4 gives floor(250 + 4) = 254 rows, so YMin becomes YMax −
            // 101.6.
            tile.YMin = tile.YMax - newHeight * newRes;
            return true;

        }

        /// <summary>
        /// 对瓦片进行地理坐标重投影
        /// </summary>
        /// <param name="tile"></param>
        /// <returns></returns>
        public bool ExcuteTileLocalProject(ref TileProjectInfo tile)
        {
            Bitmap src = new Bitmap(tile.tile);
            // Alpha 0 makes pixels that fall outside the tile fully transparent.
            Color transparentColor = Color.FromArgb(0, 255, 255, 255);

            //寻找瓦片重投影屏幕范围
            double dRes = (tile.LMax - tile.LMin) / src.Width;

            // These steps give the same extent as CalcTileLocalProjectRect, so either call leaves
            // identical XMin, XMax, YMin and YMax in the tile.
            double lx = 0, ly = 0;
            coordConvert.GeoCoordToLocal(tile.LMin, tile.BMin, out lx, out ly);
            tile.XMin = lx;
            tile.XMax = lx;
            tile.YMin = ly;
            tile.YMax = ly;

            coordConvert.GeoCoordToLocal(tile.LMax + dRes * 4, tile.BMax + dRes * 4, out lx, out ly);
            tile.XMin = tile.XMin > lx ? lx : tile.XMin;
            tile.XMax = tile.XMax > lx ? tile.XMax : lx;
            tile.YMin = tile.YMin > ly ? ly : tile.YMin;
            tile.YMax = tile.YMax > ly ? tile.YMax : ly;

            coordConvert.GeoCoordToLocal(tile.LMin, tile.BMax + dRes * 4, out lx, out ly);
            tile.XMin = tile.XMin > lx ? lx : tile.XMin;
            tile.XMax = tile.XMax > lx ? tile.XMax : lx;
            tile.YMin = tile.YMin > ly ? ly : tile.YMin;
            tile.YMax = tile.YMax > ly ? tile.YMax : ly;

            coordConvert.GeoCoordToLocal(tile.LMax + dRes * 4, tile.BMin, out lx, out ly);
            tile.XMin = tile.XMin > lx ? lx : tile.XMin;
            tile.XMax = tile.XMax > lx ? tile.XMax : lx;
            tile.YMin = tile.YMin > ly ? ly : tile.YMin;
            tile.YMax = tile.YMax > ly ? tile.YMax : ly;

            double newRes = (tile.XMax - tile.XMin)/ (src.Width+4);

            // The width matches the width + 4 divisor of newRes, so column i lies at XMin + i ×
            // newRes.
            int newWidth = tile.tile.Width+4; 
            int newHeight = (int)Math.Floor((tile.YMax - tile.YMin) / newRes + 4);
            tile.YMin = tile.YMax - newHeight * newRes;

            //建立投影后的瓦片
            Bitmap dst = new Bitmap(src,newWidth,newHeight);

            //图像重采样，以上设置一定范围需要投影的屏幕点
            for (int i = 0; i < dst.Width; i++)
            {
                for (int j = 0; j < dst.Height; j++)
                {
                    //计算投影后屏幕点对应的坐标
                    double x = i * newRes + tile.XMin;
                    // Row 0 sits at YMax and y falls as j grows, which is top-down bitmap order.
                    // Every destination pixel is overwritten, so the scaled copy of src made when
                    // dst was created never shows.
                    double y = tile.YMax - j * newRes;
                    double lon, lat;
                    // Each output pixel is mapped back to longitude and latitude, rather than
                    // pushing source pixels forward, so the output has no unfilled gaps.
                    coordConvert.LocalToGeoCoord(x, y, out lon,out lat);


                    // Points outside the tile's geographic box, including the padded strip, become
                    // transparent.
                    if (lon<tile.LMin || lon>tile.LMax || lat<tile.BMin || lat>tile.BMax)
                    {
                        dst.SetPixel(i, j, transparentColor);
                        continue;
                    }

                    //计算投影前的屏幕像素行列
                    int row = (int)Math.Floor((tile.BMax - lat) / dRes);
                    int col = (int)Math.Floor((lon - tile.LMin) / dRes);

                    // The floor can land one past the edge. For example, lon equal to LMax gives
                    // col = width, which is pulled back to width − 1. Row is kept in range the
                    // same way.
                    if (col<0)
                    {
                        col = 0;
                    }
                    if (col>src.Width-1)
                    {
                        col = src.Width - 1;
                    }

                    if (row<0)
                    {
                        row = 0;
                    }
                    if (row > src.Height-1)
                    {
                        row = src.Height - 1;
                    }

                    //取出投影前比例的颜色
                    Color clr = src.GetPixel(col, row);

                    // Nearest-neighbour sampling with no interpolation, done through per-pixel
                    // GetPixel and SetPixel.
                    dst.SetPixel(i, j, clr);
                }
            }

            // The result is stored on the tile. The method returns true whenever it completes, so
            // failures appear only as exceptions.
            tile.TileProject = dst;
            return true;
        }

        public TianDiTuGeoToLocalCoordConvert GetCoordConvert()
        {
            return coordConvert;
        }

    }
}
