/*
 * Reprojects a raster tile, whose corners are given as longitude (L) and latitude (B) degrees,
 * into the Gauss plane of a supplied Project. TileProjectInfo carries both the source tile with
 * its geographic bounds and the results, and the TileGaussProject methods fill in its projected
 * extent and image through the ref argument. Both methods project the four corners to get a
 * bounding rectangle, size square pixels from its width and pad the grid by three pixels.
 * ExcuteTileGaussProject then inverse-projects each output pixel and copies the nearest source
 * pixel, leaving points outside the source bounds transparent. CalcTileGaussProjectRect repeats
 * only the extent step.
 */
using System;
using System.Drawing;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans
{
    /// <summary>
    /// 投影瓦片信息
    /// </summary>
    public class TileProjectInfo
    {
        /// <summary>
        /// 矩阵Id
        /// </summary>
        public string matrixIdentify;
        /// <summary>
        /// 行号
        /// </summary>
        public long row;
        /// <summary>
        /// 列号
        /// </summary>
        public long col;
        /// <summary>
        /// 瓦片图片
        /// </summary>
        public Image tile;
        /// <summary>
        /// 瓦片左下角X
        /// </summary>
        public double LMin;
        /// <summary>
        /// 瓦片右上角X
        /// </summary>
        public double LMax;
        /// <summary>
        /// 瓦片左下角Y
        /// </summary>
        public double BMin;
        /// <summary>
        /// 瓦片右上角Y
        /// </summary>
        public double BMax;

        /// <summary>
        /// 投影后图片
        /// </summary>
        public Image TileProject;
        /// <summary>
        /// 瓦片左下角X坐标投影后
        /// </summary>
        public double XMin;
        /// <summary>
        /// 瓦片右上角X坐标投影后
        /// </summary>
        public double XMax;
        /// <summary>
        /// 瓦片左下角Y坐标投影后
        /// </summary>
        public double YMin;
        /// <summary>
        /// 瓦片右上角Y坐标投影后
        /// </summary>
        public double YMax;
    }

    /// <summary>
    /// 平面投影到高斯投影
    /// </summary>
    public class TileGaussProject
    {
        /// <summary>
        /// 高斯投影
        /// </summary>
        private Project gaussProject;

        /// <summary>
        /// 平面金字塔瓦片投影类
        /// </summary>
        /// <param name="project">投影类型</param>
        public TileGaussProject(Project project)
        {
            // The Project supplies the central meridian and ellipsoid for every corner and pixel
            // conversion.
            gaussProject = project;
        }

        /// <summary>
        /// 计算投影后瓦片范围
        /// </summary>
        /// <param name="tile">投影前瓦片信息</param>
        /// <returns>true：成功，false：失败</returns>
        public bool CalcTileGaussProjectRect(ref TileProjectInfo tile)
        {
            Bitmap bitmap = new Bitmap(tile.tile);
            Size TileSize = new Size(tile.tile.Width, tile.tile.Height);
            Color transparentColor = Color.FromArgb(0, 255, 255, 255);

            double xstep = (tile.LMax - tile.LMin) / TileSize.Width;
            double ystep = (tile.BMax - tile.BMin) / TileSize.Height;
            double x = 0;
            double y = 0;

            // GaussProjectDegree writes the northing to its x output and the easting to its y
            // output, so passing out y, out x puts the easting in x and the northing in y for the
            // tile fields.
            gaussProject.GaussProjectDegree(tile.BMin, tile.LMin, out y, out x);
            // The extent starts at the first corner and widens with each of the other three,
            // because meridians converge in the Gauss plane and the lon/lat rectangle maps to a
            // skewed shape.
            tile.XMin = x;
            tile.XMax = x;
            tile.YMin = y;
            tile.YMax = y;
            gaussProject.GaussProjectDegree(tile.BMax, tile.LMax, out y, out x);
            tile.XMin = tile.XMin > x ? x : tile.XMin;
            tile.XMax = tile.XMax > x ? tile.XMax : x;
            tile.YMin = tile.YMin > y ? y : tile.YMin;
            tile.YMax = tile.YMax > y ? tile.YMax : y;
            gaussProject.GaussProjectDegree(tile.BMin, tile.LMax, out y, out x);
            tile.XMin = tile.XMin > x ? x : tile.XMin;
            tile.XMax = tile.XMax > x ? tile.XMax : x;
            tile.YMin = tile.YMin > y ? y : tile.YMin;
            tile.YMax = tile.YMax > y ? tile.YMax : y;
            gaussProject.GaussProjectDegree(tile.BMax, tile.LMin, out y, out x);
            tile.XMin = tile.XMin > x ? x : tile.XMin;
            tile.XMax = tile.XMax > x ? tile.XMax : x;
            tile.YMin = tile.YMin > y ? y : tile.YMin;
            tile.YMax = tile.YMax > y ? tile.YMax : y;

            // Pixel size in projected units, taken from the width and used for both axes so pixels
            // are square. Example: an extent 2560 wide over a 256-pixel tile gives 10 per pixel.
            double ystep2 = (tile.XMax - tile.XMin) / TileSize.Width;
            int col = tile.tile.Width + 3;
            // Height in pixels is the northing span plus three pixels of padding, floored.
            // Continuing the example, a span of 3000 gives floor(300 + 3) = 303 rows, and col is
            // 256 + 3 = 259.
            int row = (int)Math.Floor((tile.YMax - tile.YMin) / ystep2 + 3);
            // XMax and YMin are rebuilt from the padded grid, so the extent grows east and south.
            // In the example, XMax = XMin + 2590 and YMin = YMax − 3030, while XMin and YMax keep
            // the corner values.
            tile.XMax = tile.XMin + col * ystep2;
            tile.YMin = tile.YMax - row * ystep2;
            // No path returns false.
            return true;
        }

        /// <summary>
        /// 执行投影
        /// </summary>
        /// <param name="tile">投影前瓦片信息</param>
        /// <returns>true：成功，false：失败</returns>
        public bool ExcuteTileGaussProject(ref TileProjectInfo tile)
        {
            Bitmap bitmap = new Bitmap(tile.tile);
            Color transparentColor = Color.FromArgb(0, 255, 255, 255);

            // Source degrees per pixel along longitude and latitude, used to turn an
            // inverse-projected point back into a source column and row.
            double xstep = (tile.LMax - tile.LMin) / bitmap.Width;
            double ystep = (tile.BMax - tile.BMin) / bitmap.Height;
            double x = 0;
            double y = 0;

            // Repeats the extent computation of CalcTileGaussProjectRect step for step, so both
            // give the same XMin, XMax, YMin and YMax for the same tile.
            gaussProject.GaussProjectDegree(tile.BMin, tile.LMin, out y, out x);
            tile.XMin = x;
            tile.XMax = x;
            tile.YMin = y;
            tile.YMax = y;
            gaussProject.GaussProjectDegree(tile.BMax, tile.LMax, out y, out x);
            tile.XMin = tile.XMin > x ? x : tile.XMin;
            tile.XMax = tile.XMax > x ? tile.XMax : x;
            tile.YMin = tile.YMin > y ? y : tile.YMin;
            tile.YMax = tile.YMax > y ? tile.YMax : y;
            gaussProject.GaussProjectDegree(tile.BMin, tile.LMax, out y, out x);
            tile.XMin = tile.XMin > x ? x : tile.XMin;
            tile.XMax = tile.XMax > x ? tile.XMax : x;
            tile.YMin = tile.YMin > y ? y : tile.YMin;
            tile.YMax = tile.YMax > y ? tile.YMax : y;
            gaussProject.GaussProjectDegree(tile.BMax, tile.LMin, out y, out x);
            tile.XMin = tile.XMin > x ? x : tile.XMin;
            tile.XMax = tile.XMax > x ? tile.XMax : x;
            tile.YMin = tile.YMin > y ? y : tile.YMin;
            tile.YMax = tile.YMax > y ? tile.YMax : y;

            double ystep2 = (tile.XMax - tile.XMin) / bitmap.Width;
            int col = tile.tile.Width + 3;
            int row = (int)Math.Floor((tile.YMax - tile.YMin) / ystep2 + 3);
            tile.XMax = tile.XMin + col * ystep2;
            tile.YMin = tile.YMax - row * ystep2;

            // Output bitmap of col × row pixels. It starts as a resized copy of the source, but
            // the loops below overwrite each pixel.
            Bitmap bitmap1 = new Bitmap(tile.tile, col, row);
            for (int i = 0; i < bitmap1.Width; i++)
            {
                for (int j = 0; j < bitmap1.Height; j++)
                {
                    // Output pixel (i, j) maps to the plane point at its top-left corner, with
                    // rows counting south from YMax.
                    double Sx = i * ystep2 + tile.XMin;
                    double Sy = tile.YMax - j * ystep2;

                    double BRAD, LRAD;
                    // Northing goes first and easting second, matching the x and y of
                    // GaussProjectDegreeReverse. BRAD and LRAD come back in degrees, despite their
                    // names.
                    gaussProject.GaussProjectDegreeReverse(Sy,Sx, out BRAD, out LRAD);
                  
                    // Points outside the source lon/lat rectangle, including the padding, become
                    // fully transparent white.
                    if (BRAD < tile.BMin  || BRAD > tile.BMax || LRAD < tile.LMin || LRAD>tile.LMax)
                    {
                        bitmap1.SetPixel(i, j, transparentColor);
                        continue;
                    }

                    // Source rows count from BMax downward. Exactly BMin gives bb1 = Height, and
                    // exactly LMax gives ll1 = Width, which is one pixel past the edge, so
                    // both are clamped to the last pixel.
                    int bb1 = Math.Min((int)Math.Floor((tile.BMax - BRAD) / ystep), bitmap.Height - 1);
                    int ll1 = Math.Min((int)Math.Floor((LRAD - tile.LMin) / xstep), bitmap.Width - 1);
                    // Nearest-neighbour sampling copies the whole source pixel that contains the
                    // point, with no interpolation. Example: BMax 30, BMin 29 and 256 rows give
                    // ystep 1/256, and a latitude of 29.5 lands on row 128.
                    Color chakan1 = bitmap.GetPixel(ll1, bb1);
                    bitmap1.SetPixel(i, j, chakan1);
                }
            }
            // The reprojected image is stored on the tile, next to the padded extent set above,
            // which gives its placement in the plane.
            tile.TileProject = bitmap1;
            return true;
        }
    }
}
