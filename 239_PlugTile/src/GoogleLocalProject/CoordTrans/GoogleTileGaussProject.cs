/*
 * Reprojects a Web Mercator map tile into a Gauss plane raster. Both public methods first project
 * the tile's four Mercator corners to the Gauss plane and take the bounding box. They then pad it
 * by 4 output pixels on each side and store it in the tile's X/Y fields. ExcuteTileGaussProject
 * also builds the output bitmap: each output pixel is mapped back to Mercator and takes its colour
 * from the nearest source pixel. The caller must fill Tile and the wx/wy bounds before calling,
 * and TileProject holds the result afterwards.
 */
using System;
using System.Drawing;
using Plug.Tile.GoogleGaussProject.Google;
namespace Plug.Tile.GoogleLocalProject.CoordTrans
{
    public class GoogleTileGaussProject
    {
        private double middleLine = 0;
        private WebMercatorToGaussCoordConvert project = null;
        public  GoogleTileGaussProject(double _middleLine, double _xoffset, double _yoffset)
        {
            middleLine = _middleLine;
            project = new WebMercatorToGaussCoordConvert(middleLine,_xoffset,_yoffset);

        }
        
        /// <summary>
        /// Computes only the padded Gauss extent of the tile, with the same steps as
        /// ExcuteTileGaussProject but without building a bitmap.
        /// </summary>
        public bool CalcTileGaussProjectRect(ref GoogleTileInfo tile)
        {
            System.Drawing.Bitmap src_bm = new System.Drawing.Bitmap(tile.Tile);
            System.Drawing.Color color_tra = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            double wImgWidth = (tile.wxMax - tile.wxMin) / (double)src_bm.Width;
            double wImgHeight = (tile.wyMax - tile.wyMin) / (double)src_bm.Height;
         
            //计算高斯投影的范围
            double gx, gy;
            // The Gauss extent is the min/max over all four projected corners. A rectangle in
            // Mercator becomes a slightly rotated quadrilateral in the Gauss plane.
            project.WebMercatorToGauss(tile.wxMin, tile.wyMin, out gx, out gy);
            tile.XMin = gx;
            tile.XMax = gx;
            tile.YMin = gy;
            tile.YMax = gy;
            project.WebMercatorToGauss(tile.wxMax, tile.wyMax, out gx, out gy);
            tile.XMin = tile.XMin > gx ? gx : tile.XMin;
            tile.XMax = tile.XMax > gx ? tile.XMax : gx;
            tile.YMin = tile.YMin > gy ? gy : tile.YMin;
            tile.YMax = tile.YMax > gy ? tile.YMax : gy;
            project.WebMercatorToGauss(tile.wxMin, tile.wyMax, out gx, out gy);
            tile.XMin = tile.XMin > gx ? gx : tile.XMin;
            tile.XMax = tile.XMax > gx ? tile.XMax : gx;
            tile.YMin = tile.YMin > gy ? gy : tile.YMin;
            tile.YMax = tile.YMax > gy ? tile.YMax : gy;
            project.WebMercatorToGauss(tile.wxMax, tile.wyMin, out gx, out gy);
            tile.XMin = tile.XMin > gx ? gx : tile.XMin;
            tile.XMax = tile.XMax > gx ? tile.XMax : gx;
            tile.YMin = tile.YMin > gy ? gy : tile.YMin;
            tile.YMax = tile.YMax > gy ? tile.YMax : gy;

            //确定高斯投影的大小并生成影像
            double scale = (tile.XMax - tile.XMin) / src_bm.Width;
            int addwidth = 8;
            int wx = src_bm.Width + addwidth;
            int wy = (int)Math.Floor(((tile.YMax - tile.YMin) / scale + addwidth));
            tile.XMin = tile.XMin - addwidth / 2 * scale;
            tile.XMax = tile.XMin + wx * scale;
            tile.YMax = tile.YMax + addwidth / 2 * scale;
            tile.YMin = tile.YMax - wy * scale;
            return true;
        }
        public bool ExcuteTileGaussProject(ref GoogleTileInfo tile)
        {
            System.Drawing.Bitmap src_bm = new System.Drawing.Bitmap(tile.Tile);
            System.Drawing.Color color_tra = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            double wImgWidth = (tile.wxMax - tile.wxMin) / (double)src_bm.Width;
            double wImgHeight = (tile.wyMax - tile.wyMin) / (double)src_bm.Height;
         
            //计算高斯投影的范围
            double gx, gy;
            project.WebMercatorToGauss(tile.wxMin, tile.wyMin, out gx, out gy);
            tile.XMin = gx;
            tile.XMax = gx;
            tile.YMin = gy;
            tile.YMax = gy;
            project.WebMercatorToGauss(tile.wxMax, tile.wyMax, out gx, out gy);
            tile.XMin = tile.XMin > gx ? gx : tile.XMin;
            tile.XMax = tile.XMax > gx ? tile.XMax : gx;
            tile.YMin = tile.YMin > gy ? gy : tile.YMin;
            tile.YMax = tile.YMax > gy ? tile.YMax : gy;
            project.WebMercatorToGauss(tile.wxMin, tile.wyMax, out gx, out gy);
            tile.XMin = tile.XMin > gx ? gx : tile.XMin;
            tile.XMax = tile.XMax > gx ? tile.XMax : gx;
            tile.YMin = tile.YMin > gy ? gy : tile.YMin;
            tile.YMax = tile.YMax > gy ? tile.YMax : gy;
            project.WebMercatorToGauss(tile.wxMax, tile.wyMin, out gx, out gy);
            tile.XMin = tile.XMin > gx ? gx : tile.XMin;
            tile.XMax = tile.XMax > gx ? tile.XMax : gx;
            tile.YMin = tile.YMin > gy ? gy : tile.YMin;
            tile.YMax = tile.YMax > gy ? tile.YMax : gy;

            //确定高斯投影的大小并生成影像
            double scale = (tile.XMax - tile.XMin) / src_bm.Width;
            int addwidth = 8;
            int wx = src_bm.Width + addwidth;
            int wy = (int)Math.Floor(((tile.YMax - tile.YMin) / scale + addwidth));
            // addwidth / 2 is integer division, so the padding is 4 pixels per side. XMax and YMin
            // are recomputed from the pixel counts so that the extent matches the bitmap size
            // exactly.
            tile.XMin = tile.XMin - addwidth / 2 * scale;
            tile.XMax = tile.XMin + wx * scale;
            tile.YMax = tile.YMax + addwidth / 2 * scale;
            tile.YMin = tile.YMax - wy * scale;
            // Creates a bitmap of the output size. The loop below overwrites every pixel.
            System.Drawing.Bitmap des_bm = new System.Drawing.Bitmap(src_bm, wx, wy);

            for (int x = 0; x < des_bm.Width; x++)
            {
                for (int y = 0; y < des_bm.Height; y++)
                {
                    // Image rows run downward while Gauss Y grows upward, so row 0 sits at YMax.
                    double gx_p = x * scale + tile.XMin;
                    //y轴求反
                    double gy_p = tile.YMax - y * scale;

                    //根据高斯投影的范围，计算点所对应的墨卡托坐标
                    double wlon, wlat;
                    project.GaussToWebMercator(gx_p, gy_p, out wlon, out wlat);
                    //和瓦片的投影范围进行比较，判断是否超过
                    if (wlon < tile.wxMin - wImgWidth / 2 || wlon > tile.wxMax + wImgWidth / 2 ||
                        wlat < tile.wyMin - wImgWidth / 2 || wlat > tile.wyMax + wImgWidth / 2)
                    {
                        des_bm.SetPixel(x, y, color_tra);
                        continue;
                    }
                    // Nearest-neighbour lookup: source rows count down from wyMax. Example: wxMin
                    // = 0, a pixel width of 10 and wlon = 25 give px = 2. Indices are clamped to
                    // the image edge for points inside the half-pixel margin.
                    int py = (int)Math.Floor((tile.wyMax - wlat) / wImgHeight);
                    int px = (int)Math.Floor((wlon - tile.wxMin) / wImgWidth);
                    //和影像的范围进行比较，判断是否超过
                    if (px < 0)
                        px = 0;
                    if (px > src_bm.Width - 1)
                        px = src_bm.Width - 1;
                    if (py < 0)
                        py = 0;
                    if (py > src_bm.Height - 1)
                        py = src_bm.Height - 1;
                    System.Drawing.Color color = src_bm.GetPixel(px, py);
                    des_bm.SetPixel(x, y, color);
                }
            }
            tile.TileProject = des_bm;

            return true;
        }
    }
    /// <summary>
    /// Carries one tile through reprojection. The inputs are the source image and its Web Mercator
    /// bounds in metres. The outputs are the reprojected image and its Gauss extent.
    /// </summary>
    public class GoogleTileInfo
    {
        public int level;
        public int y;
        public int x;
        public System.Drawing.Image Tile;
        public double wxMin;
        public double wxMax;
        public double wyMin;
        public double wyMax;
        public GoogleTileInfo()
        {
        }
        public System.Drawing.Image TileProject;//待生成的瓦片
        public double XMin;//待生成高斯瓦片范围
        public double XMax;
        public double YMin;
        public double YMax;
    }
}
