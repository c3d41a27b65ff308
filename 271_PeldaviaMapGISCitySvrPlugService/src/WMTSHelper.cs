/*
 * Serves tiles and composes bounding-box images from a remote WMTS tile grid laid out in degrees,
 * reprojecting each tile onto a Gauss plane. GetTile and GetTileByBound try the TileCache lookup,
 * then a PNG under the cache folder, then a URL from the per-service WMTSTileRequestBuilder; a
 * fetched tile is projected by the per-service TileGaussProject and saved to disk, so later calls
 * hit the file. GetTileByBound first inverts the projection on the box corners to find covering
 * rows and columns, then draws every projected tile into one bitmap. Grid geometry comes from
 * SvrTool.GetMapInfo and its Aux1 string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Tile;
using System.Drawing;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;  // the pictures' format, not the Lawer's Map.ImageFormat
using System.Drawing.Drawing2D;
using Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// All members are static; the only state is the two dictionaries below, keyed by the service
    /// name tileName and shared by every call.
    /// </summary>
    public class WMTSHelper
    {
        /// <summary>
        /// Inclusive row and column bounds of the tiles covering an area at one level, as filled by
        /// GetTileRange; rows grow downward from the tile origin.
        /// </summary>
        private class TileRange
        {
            public long rmin;
            public long cmin;
            public long rmax;
            public long cmax;
        }

        /// <summary>
        /// 地理坐标系统与投影坐标系统的WMTSTileRequestBuilder的Dictionary
        /// </summary>
        private static Dictionary<string, WMTSTileRequestBuilder> wmtsTileRequestDic = new Dictionary<string, WMTSTileRequestBuilder>();

        /// <summary>
        /// 地理坐标系统到投影坐标系统的TileProject的Dictionary
        /// </summary>
        private static Dictionary<string, Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans.TileGaussProject> wmtsTileProjectDic = new Dictionary<string, Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans.TileGaussProject>();


        /// <summary>
        /// 获取矩形范围瓦片图
        /// </summary>
        /// <param name="tileName">服务名称</param>
        /// <param name="bbox">矩形范围</param>
        /// <param name="size">图像大小</param>
        /// <param name="format">图像格式</param>
        /// <param name="transparent">是否透明</param>
        /// <param name="imageSR">图像坐标系</param>
        /// <param name="bboxSR">矩形范围坐标系</param>
        /// <returns>图像</returns>
        public static Stream GetTileByBound(string tileName, string bbox, string size, string format, bool transparent, int imageSR, int bboxSR, ExportEnum f)
        {
            // bbox must hold four comma-separated numbers xmin,ymin,xmax,ymax and size two
            // integers width,height; extra parts are ignored, while missing or non-numeric ones
            // throw, as does a null size.
            if (string.IsNullOrEmpty(tileName) || string.IsNullOrEmpty(bbox))
            {
                return null;
            }
            string[] bounds = bbox.Split(',');
            string[] sizes = size.Split(',');
            Envelope bound = new Envelope();
            bound.XMin = double.Parse(bounds[0]);
            bound.YMin = double.Parse(bounds[1]);
            bound.XMax = double.Parse(bounds[2]);
            bound.YMax = double.Parse(bounds[3]);
            int imageWidth = int.Parse(sizes[0]);
            int imageHeight = int.Parse(sizes[1]);
            //计算标准瓦片产品
            double xDimension = (bound.XMax - bound.XMin) / (imageWidth / 3779.527559055118);
            double yDimension = (bound.YMax - bound.YMin) / (imageHeight / 3779.527559055118);
            double dimension = 0;
            double tileDim = 0;
            // The axis with the smaller scale denominator, meaning fewer units per pixel, sets
            // both the level choice and tileDim, the bbox units per output pixel; in the example
            // tileDim = 1000/800 = 1.25.
            if (xDimension < yDimension)
            {
                dimension = xDimension;
                tileDim = (bound.XMax - bound.XMin) / imageWidth;
            }
            else
            {
                dimension = yDimension;
                tileDim = (bound.YMax - bound.YMin) / imageHeight;
            }

            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            // Picks the level whose 1/scale is nearest 1/dimension; Lods must be non-empty, and on
            // a tie the earlier level stays because the test is strict. Example: dimension 4724
            // against scales 4000 and 8000 gives differences 0.0000383 and 0.0000867, so the 4000
            // level wins.
            double min = Math.Abs(1 / dimension - 1 / mapInfo.MapTileInfo.Lods[0].scale);

            LodInfo lod = mapInfo.MapTileInfo.Lods[0];
            for (int i = 1; i < mapInfo.MapTileInfo.Lods.Count; i++)
            {
                if (min > Math.Abs(1 / dimension - 1 / mapInfo.MapTileInfo.Lods[i].scale))
                {
                    min = Math.Abs(1 / dimension - 1 / mapInfo.MapTileInfo.Lods[i].scale);
                    lod = mapInfo.MapTileInfo.Lods[i];
                }
            }

            double offsetX = 0;
            double offsetY = 0;
            // Gauss projection on the CGCS2000 ellipsoid with the central meridian from Aux1, or 0
            // when Aux1 is missing or malformed; GetTileGaussProject builds its projector with the
            // same settings.
            Project project = new Project(GetTileProjectMiddleLine(tileName), EllipseType.CGCS2000);
            Envelope lodBound = new Envelope();
            double lodXMin = 0.0;
            double lodYMin = 0.0;
            double lodXMax = 0.0;
            double lodYMax = 0.0;
            // Inverts the bottom-left and top-right corners from plane coordinates to degrees; the
            // call is given Y before X and fills the Y output before the X one, hence the swapped
            // order.
            project.GaussProjectDegreeReverse(bound.YMin + offsetY, bound.XMin + offsetX, out lodYMin, out lodXMin);
            project.GaussProjectDegreeReverse(bound.YMax + offsetY, bound.XMax + offsetX, out lodYMax, out lodXMax);
            lodBound.XMin = lodXMin;
            lodBound.XMax = lodXMax;
            lodBound.YMin = lodYMin;
            lodBound.YMax = lodYMax;

            // A plane rectangle maps to a curved shape in degrees, so the other two corners are
            // inverted too and the union of all four is kept; with two corners only, the range
            // could miss tiles under the top-left or bottom-right corner.
            project.GaussProjectDegreeReverse(bound.YMax + offsetY, bound.XMin + offsetX, out lodYMax, out lodXMin);
            project.GaussProjectDegreeReverse(bound.YMin + offsetY, bound.XMax + offsetX, out lodYMin, out lodXMax);
            lodBound.XMin = lodBound.XMin < lodXMin ? lodBound.XMin : lodXMin;
            lodBound.XMax = lodBound.XMax > lodXMax ? lodBound.XMax : lodXMax;
            lodBound.YMin = lodBound.YMin < lodYMin ? lodBound.YMin : lodYMin;
            lodBound.YMax = lodBound.YMax > lodYMax ? lodBound.YMax : lodYMax;

            //获取某一级的服务范围，计算瓦片号
            TileRange tileRange = GetTileRange(tileName, lod, lodBound);

            //结果图像
            Bitmap resultImage = new Bitmap(imageWidth, imageHeight);
            // The output starts fully transparent, so tiles that fail to load or draw leave clear
            // areas; nearest-neighbour sampling keeps tile pixels unblended when scaled.
            Graphics resultGraphics = Graphics.FromImage(resultImage);
            resultGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            resultGraphics.CompositingMode = CompositingMode.SourceOver;
            resultGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            resultGraphics.Clear(Color.Transparent);
            double imageDimension = lod.scale * GetPixelDimension(tileName) / metersPerUnit;
            // The output area is anchored at the bbox's top-left corner and sized by tileDim, so
            // with tileDim 1.25 an 800×600 image covers 1000 by 750 units; when the box's aspect
            // differs from the image's, the other axis is trimmed at the bottom or right rather
            // than stretched.
            Envelope requestEnvelop = new Envelope();
            requestEnvelop.XMin = bound.XMin;
            requestEnvelop.YMax = bound.YMax;
            requestEnvelop.XMax = requestEnvelop.XMin + tileDim * resultImage.Width;
            requestEnvelop.YMin = requestEnvelop.YMax - tileDim * resultImage.Height;

            // One builder per service name is shared with other calls; the level is written here
            // and again under the lock before each URL is built.
            WMTSTileRequestBuilder wmTileRequestBuilder = GetTileRequestBuilder(tileName);
            string level = lod.Level.ToString();
            wmTileRequestBuilder.TileMatrix = level;
            Size tileSize = GetTileSize(tileName);
            // Fields two and three of Aux1, subtracted from projected tile coordinates before they
            // are placed in the output.
            PointF projectOffset = GetTileProjectOffset(tileName);

            // Rows run top to bottom and columns left to right over the inclusive range; each pass
            // ends with a projected image plus a projected extent, which is then drawn.
            for (long r = tileRange.rmin; r <= tileRange.rmax; r++)
            {
                for (long c = tileRange.cmin; c <= tileRange.cmax; c++)
                {
                    //1. 尝试从缓存中拿出经过投影后的瓦片图
                    TileProjectInfo cacheTileProject = new TileProjectInfo();
                    // A null TileProject marks that no projected image is held yet; the later
                    // branches test it rather than the lookup result.
                    cacheTileProject.TileProject = null;
                    bool isCacheTile = TileCache.GetCacheProjectTile(tileName, level, c, r, ref cacheTileProject);

                    if (!isCacheTile)
                    {
                        //2. 尝试文件服务器获取原始瓦片图并投影
                        string cacheImageFilePath = GetTileCacheFilePath(tileName, level, r.ToString(), c.ToString());
                        if (File.Exists(cacheImageFilePath))
                        {
                            Image tileOrg = Image.FromFile(cacheImageFilePath);
                            Envelope cacheBound = GetTileBound(tileName, level, r.ToString(), c.ToString());

                            // The disk image lacks its projected extent, so the record gets the
                            // tile's degree bounds and a blank tile-sized bitmap and goes to
                            // CalcTileGaussProjectRect, which computes the planar rectangle that
                            // the drawing step reads from XMin to YMax.
                            Image tileProject = new Bitmap(tileSize.Width, tileSize.Height);
                            cacheTileProject.matrixIdentify = level;
                            cacheTileProject.row = r;
                            cacheTileProject.col = c;
                            cacheTileProject.tile = tileProject;
                            cacheTileProject.LMin = cacheBound.XMin;
                            cacheTileProject.LMax = cacheBound.XMax;
                            cacheTileProject.BMin = cacheBound.YMin;
                            cacheTileProject.BMax = cacheBound.YMax;

                            TileGaussProject tileProjector = GetTileGaussProject(tileName);
                            //计算瓦片平面投影的范围
                            tileProjector.CalcTileGaussProjectRect(ref cacheTileProject);
                            TileCache.CacheProjectTile(tileName, cacheTileProject);
                            cacheTileProject.TileProject = tileOrg;
                            tileProject.Dispose();
                        }
                    }

                    // Reached when neither the cache nor a disk file produced a projected image.
                    if (cacheTileProject.TileProject == null)
                    {
                        //3. 都没有则尝试从瓦片服务器拿出瓦片图并重新投影
                        Image tileOrg = null;
                        WebClient myWebClient = new WebClient();
                        //设置为空，不使用系统代理                        
                        myWebClient.Proxy = null;
                        string requestUrl;
                        // The shared builder is written and then read back as a URL, so both
                        // happen under one lock; without it a concurrent request could change the
                        // row or column between the assignments and ToString.
                        lock (wmTileRequestBuilder)
                        {
                            wmTileRequestBuilder.TileMatrix = level;
                            wmTileRequestBuilder.TileRow = r.ToString();
                            wmTileRequestBuilder.TileCol = c.ToString();
                            requestUrl = wmTileRequestBuilder.ToString();
                        }
                        try
                        {
                            // Any download or decode failure skips only this tile, leaving its
                            // area transparent; the image is read with embedded colour management.
                            tileOrg = Image.FromStream(myWebClient.OpenRead(requestUrl), true);
                        }
                        catch (System.Exception)
                        {
                            continue;
                        }
                        if (tileOrg == null)
                        {
                            continue;
                        }
                        // Degree bounds of the original tile, from the grid origin and level;
                        // ExcuteTileGaussProject uses them to reproject the tile into TileProject
                        // and to set the projected extent drawn below.
                        Envelope cacheBound = GetTileBound(tileName, level, r.ToString(), c.ToString());

                        cacheTileProject.matrixIdentify = level;
                        cacheTileProject.row = r;
                        cacheTileProject.col = c;
                        cacheTileProject.tile = tileOrg;
                        cacheTileProject.LMin = cacheBound.XMin;
                        cacheTileProject.LMax = cacheBound.XMax;
                        cacheTileProject.BMin = cacheBound.YMin;
                        cacheTileProject.BMax = cacheBound.YMax;

                        TileGaussProject tileProjector = GetTileGaussProject(tileName);
                        tileProjector.ExcuteTileGaussProject(ref cacheTileProject);
                        TileCache.CacheProjectTile(tileName, cacheTileProject);
                        // Saving the projected image means the next request for this tile takes
                        // the disk branch instead of the server.
                        string cacheImageFilePath = GetTileCacheFilePath(tileName, level, r.ToString(), c.ToString());
                        cacheTileProject.TileProject.Save(cacheImageFilePath, ImageFormat.Png);
                    }

                    //将获取到的投影瓦片绘制到结果图像上
                    double uLeft = (cacheTileProject.XMin - projectOffset.X - requestEnvelop.XMin) / tileDim;
                    double uTop = (requestEnvelop.YMax - (cacheTileProject.YMax - projectOffset.Y)) / tileDim;
                    double uRight = (cacheTileProject.XMax - projectOffset.X - requestEnvelop.XMin) / tileDim;
                    double uBottom = (requestEnvelop.YMax - (cacheTileProject.YMin - projectOffset.Y)) / tileDim;

                    RectangleF destRect = new RectangleF();
                    destRect.X = (float)uLeft;
                    destRect.Y = (float)uTop;
                    // The extra half pixel makes each drawn tile overlap its neighbour slightly,
                    // so fractional edges leave no hairline gaps.
                    destRect.Width = (float)(uRight - uLeft + 0.5);
                    destRect.Height = (float)(uBottom - uTop + 0.5);
                    // The whole projected image, measured in its own pixels, is scaled into
                    // destRect.
                    RectangleF srcRect = new RectangleF();
                    srcRect.X = 0;
                    srcRect.Y = 0;
                    srcRect.Width = cacheTileProject.TileProject.Width;
                    srcRect.Height = cacheTileProject.TileProject.Height;
                    // A drawing failure skips only this tile.
                    try
                    {
                        resultGraphics.DrawImage(cacheTileProject.TileProject, destRect, srcRect, GraphicsUnit.Pixel);
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            //释放资源
            MemoryStream ms = new MemoryStream();
            resultImage.Save(ms, ImageFormat.Png);
            resultImage.Dispose();
            resultGraphics.Dispose();
            // From its start, or the reply is empty (as GetTile below does).
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// 获取制定级别、行列的瓦片范围
        /// </summary>
        private static Envelope GetTileBound(string tileName, string level, string row, string col)
        {
            // Columns step right and rows step down from the top-left origin, each tile spanning
            // degrees per pixel times tile size. Example: origin (-180, 90), 1.1229e-5 degrees per
            // pixel and 256-pixel tiles give a span of ≈0.002875, so column 3 starts at -180 +
            // 0.008624. An unknown level returns an all-zero envelope; non-numeric row or col
            // throws.
            TileInfo.Origin tileOrigin = GetTileTopLeftCorner(tileName);
            LodInfo lodInfo = GetTileLodInfo(tileName, level);
            if (lodInfo == null)
            {
                return new Envelope(0, 0, 0, 0);
            }
            int r = int.Parse(row);
            int c = int.Parse(col);
            // Scale times metres per pixel gives ground metres per pixel, and dividing by
            // metersPerUnit turns that into degrees per pixel.
            double imageDimension = lodInfo.scale * GetPixelDimension(tileName) / metersPerUnit;
            Size tileSize = GetTileSize(tileName);
            Envelope cacheBound = new Envelope();
            cacheBound.XMin = tileOrigin.x + (imageDimension * tileSize.Width * c);
            cacheBound.XMax = cacheBound.XMin + imageDimension * tileSize.Width;
            cacheBound.YMax = tileOrigin.y - (imageDimension * tileSize.Height * r);
            cacheBound.YMin = cacheBound.YMax - imageDimension * tileSize.Height;
            return cacheBound;
        }

        /// <summary>
        /// 或取一定范围内的瓦片行列范围
        /// </summary>
        private static TileRange GetTileRange(string tileName, LodInfo lod, Envelope envelope)
        {
            // Turns envelope edges into tile indices by dividing their offset from the origin by
            // the tile span and flooring, so every tile the envelope touches is included, and an
            // edge lying exactly on a border also takes the tile beyond it. Rows count downward
            // from the origin, so YMax gives rmin and YMin gives rmax; the envelope must be in the
            // origin's degree units.
            TileInfo.Origin tileOrigin = GetTileTopLeftCorner(tileName);
            TileRange tileRange = new TileRange();
            // Example: scale 4724 at 0.0002645833 m per pixel is 1.25 m, and 1.25/111319.49 ≈
            // 1.1229e-5 degrees per pixel.
            double imageDimension = lod.scale * GetPixelDimension(tileName) / metersPerUnit;

            Size tileSize = GetTileSize(tileName);

            // Example: XMin -179.99 with origin x -180 and a tile span of 0.002875 gives
            // 0.01/0.002875 ≈ 3.48, floored to column 3.
            tileRange.cmin = (long)Math.Floor((envelope.XMin - tileOrigin.x) / imageDimension / tileSize.Width);
            tileRange.cmax = (long)Math.Floor((envelope.XMax - tileOrigin.x) / imageDimension / tileSize.Width);
            tileRange.rmin = (long)Math.Floor((tileOrigin.y - envelope.YMax) / imageDimension / tileSize.Height);
            tileRange.rmax = (long)Math.Floor((tileOrigin.y - envelope.YMin) / imageDimension / tileSize.Height);

            return tileRange;
        }

        /// <summary>
        /// 计算像素大小
        /// </summary>
        private static double GetPixelDimension(string tileName)
        {
            // Returns metres per pixel as 0.0254 m per inch over DPI, so 96 DPI gives
            // 0.0002645833; a DPI of 0 falls back to that same value.
            MapInfo mapPublishInfo = SvrTool.GetMapInfo(tileName);
            if (mapPublishInfo.MapTileInfo.DPI != 0)
            {
                return 0.0254 / mapPublishInfo.MapTileInfo.DPI;
            }
            return 0.0002645833333333333;
        }

        /// <summary>
        /// 获取瓦片大小
        /// </summary>
        private static Size GetTileSize(string tileName)
        {
            // Tile size in pixels as configured for the service; the bound and range calculations
            // use its width for columns and its height for rows.
            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            return new Size(mapInfo.MapTileInfo.Width, mapInfo.MapTileInfo.Height);
        }

        //##############################################下面这些函数全是都瓦片的全局参数设置###############################################//
        /// <summary>
        /// 米与单位
        /// </summary>
        private static double metersPerUnit
        {
            // 111319.49079327357 equals 6378137 × π / 180, one degree of arc in metres on a sphere
            // of that radius, so dividing metres by it yields degrees.
            get{ return 111319.49079327357; }
        }

        /// <summary>
        /// 获取等级信息
        /// </summary>
        private static LodInfo GetTileLodInfo(string tileName, string level)
        {
            // Linear search for the entry whose Level equals the parsed number; an empty name or
            // an unmatched level returns null, and a non-numeric level throws.
            if (string.IsNullOrEmpty(tileName))
            {
                return null;
            }
            int curlevel = int.Parse(level);
            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            foreach (LodInfo lod in mapInfo.MapTileInfo.Lods)
            {
                if (lod.Level == curlevel)
                {
                    return lod;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取投影的中央经线
        /// </summary>
        private static double GetTileProjectMiddleLine(string tileName)
        {
            // Aux1 must be exactly three comma-separated numbers: central meridian, x offset, y
            // offset. Example: "114, 12.5, -3" gives 114 here and (12.5, -3) from
            // GetTileProjectOffset. Any missing or malformed part yields 0.
            if (string.IsNullOrEmpty(tileName))
            {
                return 0;
            }
            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            if (mapInfo == null)
            {
                return 0;
            }
            string aux1 = mapInfo.MapTileInfo.TileDataSource.Aux1;
            if (string.IsNullOrEmpty(aux1))
            {
                return 0;
            }
            string[] quOffset = aux1.Split(',');
            if (quOffset.Length != 3)
            {
                return 0;
            }
            else
            {
                try
                {
                    double middleLine = double.Parse(quOffset[0].Trim());
                    return middleLine;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 获取投影偏移的显示
        /// </summary>
        private static PointF GetTileProjectOffset(string tileName)
        {
            // Reads the second and third Aux1 fields under the same rules; if either fails to
            // parse, both offsets fall back to 0, and the doubles are narrowed to float.
            if (string.IsNullOrEmpty(tileName))
            {
                return new PointF(0, 0);
            }
            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            if (mapInfo == null)
            {
                return new PointF(0, 0);
            }
            string aux1 = mapInfo.MapTileInfo.TileDataSource.Aux1;
            if (string.IsNullOrEmpty(aux1))
            {
                return new PointF(0, 0);
            }
            string[] quOffset = aux1.Split(',');
            if (quOffset.Length != 3)
            {
                return new PointF(0, 0);
            }
            else
            {
                try
                {
                    double OffsetX = double.Parse(quOffset[1].Trim());
                    double OffsetY = double.Parse(quOffset[2].Trim());
                    return new PointF((float)OffsetX, (float)OffsetY);
                }
                catch (Exception)
                {
                    return new PointF(0, 0);
                }
            }
        }

        /// <summary>
        /// 获取瓦片缓存图像的完整路径
        /// </summary>
        private static string GetTileCacheFilePath(string tileName, string level, string row, string col)
        {
            // Builds cache dir + tileName\level\row\col_p.png, so level 5, row 12, col 30 ends in
            // \5\12\30_p.png. Returns an empty string for an empty name, or when the resolved
            // folder leaves the cache directory or the resolved file leaves its row folder, for
            // example through '..' segments; callers then find no file.
            if (string.IsNullOrEmpty(tileName))
            {
                return "";
            }
            string cacheDir = GetTileCacheDir();
            string tileDir = cacheDir + tileName;
            string absFilePath;
            string[] PartPath = { level, row, "" };
            absFilePath = tileDir + "\\" + PartPath[0] + "\\" + PartPath[1] + "\\";
            // Full paths resolve '.' and '..' before the case-insensitive prefix checks.
            string fullCacheDir = Path.GetFullPath(cacheDir);
            string fullDirPath = Path.GetFullPath(absFilePath);
            string fullFilePath = Path.GetFullPath(absFilePath + col + "_p.png");
            if (!fullDirPath.StartsWith(fullCacheDir, StringComparison.OrdinalIgnoreCase)
                || !fullFilePath.StartsWith(fullDirPath, StringComparison.OrdinalIgnoreCase))
            {
                return "";
            }
            // Creates the level and row folders as a side effect, even when the caller only checks
            // for a file, so a later Save has a folder to write into.
            if (!Directory.Exists(absFilePath))
            {
                Directory.CreateDirectory(absFilePath);
            }
            absFilePath += col + "_p.png";
            // The picture is written and read by GDI+, which takes the path with the system's own separator.
            return absFilePath.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// 获取瓦片缓存图像的目录
        /// </summary>
        private static string GetTileCacheDir()
        {
            // A fixed subfolder of EnvironmentTool.BufFilePath; the trailing separator lets
            // GetTileCacheFilePath append tileName directly.
            return Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.BufFilePath + "\\TianDiTuCache\\";
        }

        /// <summary>
        /// 获取关联的瓦片请求构造器
        /// </summary>
        private static WMTSTileRequestBuilder GetTileRequestBuilder(string tileName)
        {
            // Creates one builder per service name on first use and returns that same instance
            // afterwards, which is why callers lock it while setting level, row and column.
            if (string.IsNullOrEmpty(tileName))
            {
                return null;
            }
            if (wmtsTileRequestDic.ContainsKey(tileName))
            {
                return wmtsTileRequestDic[tileName];
            }
            WMTSTileRequestBuilder request = new WMTSTileRequestBuilder(tileName);
            wmtsTileRequestDic.Add(tileName, request);
            return request;
        }

        /// <summary>
        /// 获取关联的瓦片投影工具
        /// </summary>
        private static TileGaussProject GetTileGaussProject(string tileName)
        {
            // One projector per service name, built on first use with the Aux1 central meridian; a
            // later change to Aux1 does not reach a projector already stored.
            if (string.IsNullOrEmpty(tileName))
            {
                return null;
            }
            if (wmtsTileProjectDic.ContainsKey(tileName))
            {
                return wmtsTileProjectDic[tileName];
            }
            Project proj = new Project(GetTileProjectMiddleLine(tileName), EllipseType.CGCS2000);
            TileGaussProject gaussProject = new TileGaussProject(proj);
            wmtsTileProjectDic.Add(tileName, gaussProject);
            return gaussProject;
        }

        /// <summary>
        /// 获取瓦片原点
        /// </summary>
        private static TileInfo.Origin GetTileTopLeftCorner(string tileName)
        {
            // Origin of the tile grid, from which columns count right and rows count down; null
            // for an empty name.
            if (string.IsNullOrEmpty(tileName))
            {
                return null;
            }
            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            return mapInfo.MapTileInfo.TileOrigin;
        }
        /// <summary>
        /// 获取瓦片图
        /// </summary>
        public static Stream GetTile(string tileName, string level, string row, string col)
        {
            // level, row and col must parse as integers or the call throws; an empty name or any
            // negative value returns null. The lookup order is memory cache, disk file, then
            // server, each step taken only on a miss.
            if (string.IsNullOrEmpty(tileName) || int.Parse(level) < 0 || int.Parse(row) < 0 || int.Parse(col) < 0)
            {
                return null;
            }

            //0. 尝试从缓存中拿出经过投影后的瓦片图
            TileProjectInfo cacheTileProject = new TileProjectInfo();
            // Parsed as int and widened to long to match the cache's key types.
            long c = int.Parse(col);
            long r = int.Parse(row);
            bool isCacheTile = TileCache.GetCacheProjectTile(tileName, level, c, r, ref cacheTileProject);
            if (isCacheTile && cacheTileProject.TileProject != null)
            {
                MemoryStream resultStream = new MemoryStream();
                cacheTileProject.TileProject.Save(resultStream, ImageFormat.Png);
                resultStream.Position = 0;
                return resultStream;
            }

            //1. 尝试文件服务器获取瓦片图
            string cacheImageFilePath = GetTileCacheFilePath(tileName, level, row, col);
            if (File.Exists(cacheImageFilePath))
            {
                // The disk file, already a projected PNG, is decoded and re-encoded into a fresh
                // stream rewound to its start.
                Image image = Image.FromFile(cacheImageFilePath);
                MemoryStream resultStream = new MemoryStream();
                image.Save(resultStream, ImageFormat.Png);
                resultStream.Flush();
                resultStream.Position = 0;
                return resultStream;
            }

            //2. 都没有则尝试从瓦片服务器拿出瓦片图并重新投影
            Image tileOrg = null;
            WebClient myWebClient = new WebClient();
            //设置为空，不使用系统代理
            myWebClient.Proxy = null;
            // The same shared builder and lock as in GetTileByBound keep concurrent requests from
            // mixing levels, rows and columns.
            WMTSTileRequestBuilder wmTileRequestBuilder = GetTileRequestBuilder(tileName);

            string requestUrl;
            lock (wmTileRequestBuilder)
            {
                wmTileRequestBuilder.TileMatrix = level;
                wmTileRequestBuilder.TileRow = row;
                wmTileRequestBuilder.TileCol = col;
                requestUrl = wmTileRequestBuilder.ToString();
            }
            try
            {
                // A failed download or decode returns null rather than throwing.
                tileOrg = Image.FromStream(myWebClient.OpenRead(requestUrl), true);
            }
            catch (System.Exception)
            {
                return null;
            }

            // The tile's degree bounds go to the projector, which produces TileProject; a null
            // result returns null and nothing is saved.
            Envelope cacheBound = GetTileBound(tileName, level, row, col);

            TileProjectInfo tileinfo = new TileProjectInfo();
            tileinfo.matrixIdentify = level;
            tileinfo.row = r;
            tileinfo.col = c;
            tileinfo.tile = tileOrg;
            tileinfo.LMin = cacheBound.XMin;
            tileinfo.LMax = cacheBound.XMax;
            tileinfo.BMin = cacheBound.YMin;
            tileinfo.BMax = cacheBound.YMax;

            TileGaussProject tileProjector = GetTileGaussProject(tileName);
            tileProjector.ExcuteTileGaussProject(ref tileinfo);
            if (tileinfo.TileProject == null)
            {
                return null;
            }

            // Saved to disk first, so the next call for this tile is served by the file branch,
            // then encoded again into the returned stream.
            cacheImageFilePath = GetTileCacheFilePath(tileName, level, row, col);
            tileinfo.TileProject.Save(cacheImageFilePath, ImageFormat.Png);
            MemoryStream ms = new MemoryStream();
            tileinfo.TileProject.Save(ms, ImageFormat.Png);
            ms.Flush();
            ms.Position = 0;
            return ms;
        }
    }
}
