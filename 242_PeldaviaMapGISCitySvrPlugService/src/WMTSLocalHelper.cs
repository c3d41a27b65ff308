/*
 * Serves map tiles from a remote WMTS source, re-projected into a local coordinate system, and
 * caches each projected tile as a PNG on disk. GetTile returns one tile by level, row and column:
 * it reads the cache, or downloads, projects through TianDiTuTileLocalProject and saves.
 * GetTileByBound renders any local extent: it picks the nearest level, back-projects the extent's
 * corners to geographic coordinates, and stitches every covering tile into one bitmap. A tile
 * set's projection is built from its MapInfo (the Aux1 ellipsoid and coefficients, the Aux3
 * control point pairs) and kept per tile name in static dictionaries, as are its scale-denominator
 * limits. Tile bounds and ranges come from the tile origin, the level's scale, the pixel size and
 * a fixed meters-per-degree factor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;  // the pictures' format, not the Lawer's Map.ImageFormat
using System.IO;
using System.Net;

using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Tile;
using Peldavia.MapGISCitySvr.Plug.ServiceManage.CoorTrans;
using PointD = Plug.Tile.GoogleLocalProject.CoordTrans.PointD;  // 239's, the same points as this part's Geometry/PointD.cs
using PointPair = Plug.Tile.GoogleLocalProject.CoordTrans.PointPair;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    // 271's plug-in holds a WMTSHelper of its own (Gauss projection from Aux1 "middle line,x offset,y offset"); this one, the local
    // projection from the point pairs of Aux3, goes by its own name so that both are built.
    public class WMTSLocalHelper
    {
        /// <summary>
        /// Builders per tile name; this dictionary is filled only through GetTileRequestBuilder.
        /// </summary>
        private static Dictionary<string, WMTSTileRequestBuilder> wmtsTileRequestDic = new Dictionary<string, WMTSTileRequestBuilder>();//存储瓦片请求构建器和瓦片名称
        /// <summary>
        /// Projection per tile name, built once by GetTileLocalProject. A tile name whose
        /// parameters fail to parse is never stored, so it is parsed again on every call.
        /// </summary>
        private static Dictionary<string, TianDiTuTileLocalProject> wmtsTileProjectDic = new Dictionary<string, TianDiTuTileLocalProject>();//存储瓦片投影和瓦片名称
        /// <summary>
        /// X holds the maximum scale denominator and Y the minimum; -1 means that limit is not set.
        /// </summary>
        private static Dictionary<string, PointF> wmtsTileScaleDenominatorDic = new Dictionary<string, PointF>();//存储瓦片最小、最大比例尺分母和瓦片名称
        /// <summary>
        /// 获取切片
        /// </summary>
        /// <param name="tileName">切片名称（没有扩展名）</param>
        /// <param name="level">级数</param>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <returns>切片流</returns>
        public static Stream GetTile(string tileName, string level, string row, string col)
        {
            // A negative level, row or column gives null. A non-numeric one throws FormatException
            // from int.Parse.
            if (string.IsNullOrEmpty(tileName) || int.Parse(level) < 0 || int.Parse(row) < 0 || int.Parse(col) < 0) return null;
            long c = int.Parse(col);
            long r = int.Parse(row);
            string cacheTileFilePath = GetTileCacheFilePath(tileName, level, row, col);
            // On a cache hit, the PNG is decoded and re-encoded into memory, so the file is
            // released before returning and the stream starts at 0.
            if (File.Exists(cacheTileFilePath))
            {
                System.Drawing.Image image = System.Drawing.Image.FromFile(cacheTileFilePath);
                MemoryStream mem = new MemoryStream();
                image.Save(mem, ImageFormat.Png);
                image.Dispose();
                mem.Flush();
                mem.Position = 0;
                return mem;
            }
            // A new builder is made per call; the level, row and column strings go into the
            // request as given.
            WMTSTileRequestBuilder builder = new WMTSTileRequestBuilder(tileName);
            Image downloadTile = null;
            // No proxy is used. A download error here is not caught and reaches the caller.
            WebClient client = new WebClient();
            client.Proxy = null;
            builder.TileMatrix = level;
            builder.TileRow = row;
            builder.TileCol = col;
            //下载天地图瓦片
            Stream tileStream = client.OpenRead(builder.ToString());
            downloadTile = Image.FromStream(tileStream, true);
            if (downloadTile == null) return null;
            // The tile's geographic bounds come from the tile origin and the level's scale. They
            // enter the projection as the L and B minimum and maximum.
            Envelope tileBound = GetTileBound(tileName, level, row, col);
            TileProjectInfo tileinfo = new TileProjectInfo
            {
                matrixIdentify = level,
                row = r,
                col = c,
                tile = downloadTile,
                LMin = tileBound.XMin,
                LMax = tileBound.XMax,
                BMin = tileBound.YMin,
                BMax = tileBound.YMax
            };
            TianDiTuTileLocalProject tileLocalProject = GetTileLocalProject(tileName);
            // Without a projection, because Aux1 or Aux3 could not be parsed, the download is
            // dropped and null is returned; nothing is cached.
            if (tileLocalProject == null)
            {
                downloadTile.Dispose();
                tileStream.Dispose();
                client.Dispose();
                return null;
            }
            // The ref call fills tileinfo.TileProject, which is then written both to the cache
            // file and to the returned stream.
            tileLocalProject.ExcuteTileLocalProject(ref tileinfo);
            string filepath = GetTileCacheFilePath(tileName, level, row, col);
            tileinfo.TileProject.Save(filepath, ImageFormat.Png);
            MemoryStream memory = new MemoryStream();
            tileinfo.TileProject.Save(memory, ImageFormat.Png);
            memory.Flush();
            memory.Position = 0;//这里必须要选中开始的位置，否则发布wcf后客户端接收不到数据
            tileinfo.TileProject.Dispose();
            downloadTile.Dispose();
            tileStream.Dispose();
            client.Dispose();
            return memory;
        }
        /// <summary>
        /// 根据瓦片包名称、坐标边界值、显示比例返回地图切片
        /// </summary>
        /// <param name="tileName">瓦片包名称</param>
        /// <param name="bbox">当前坐标边界值(xmin,ymin,xmax,ymax)</param>
        /// <param name="size">图片输出长宽(width,height)</param>
        /// <param name="format">瓦片格式image/png或image/jpg</param>
        /// <param name="transparent">背景是否透明false不透明,true透明</param>
        /// <param name="imageSR">图像坐标系默认副图层坐标系</param>
        /// <param name="bboxSR">入参坐标系</param>
        /// <param name="f">输出类型,支持json和image,默认为image</param>
        /// <returns>地图切片</returns>
        public static Stream GetTileByBound(string tileName, string bbox, string size, string format, bool transparent, int imageSR, int bboxSR, ExportEnum f)
        {
            // Only tileName and bbox are checked. size must still hold two integers, and bbox four
            // numbers.
            if (string.IsNullOrEmpty(tileName) || string.IsNullOrEmpty(bbox)) return null;
            string[] strBbox = bbox.Split(',');
            string[] strSize = size.Split(',');

            Envelope env = new Envelope();
            env.XMin = double.Parse(strBbox[0]);//请求的地理范围
            env.YMin = double.Parse(strBbox[1]);
            env.XMax = double.Parse(strBbox[2]);
            env.YMax = double.Parse(strBbox[3]);

            int width = int.Parse(strSize[0]);//分辨率转换
            int height = int.Parse(strSize[1]);
            // 3779.527559055118 is the reciprocal of the default pixel size 0.0002645833333333333
            // in GetPixelDimension. So width / 3779.53 is the output width in meters, and the
            // quotient is ground units per paper meter. For example, 1000 units drawn 378 pixels
            // wide: 378 / 3779.53 ≈ 0.1, giving a scale of about 10000.
            double requestResWidth = (env.XMax - env.XMin) / (width / 3779.527559055118);
            double requestResHeight = (env.YMax - env.YMin) / (height / 3779.527559055118);
            double requestScale = 0;
            double requestResolution = 0;
            // The smaller scale wins, and the resolution in units per pixel is taken along that
            // same axis. For example, 1000×500 units into 500×500 pixels gives a width scale of
            // about 7559 and a height scale of about 3780. Height is chosen, and the resolution is
            // 1 unit per pixel.
            if (requestResWidth < requestResHeight)
            {
                requestScale = requestResWidth;
                requestResolution = (env.XMax - env.XMin) / width;
            }
            else
            {
                requestScale = requestResHeight;
                requestResolution = (env.YMax - env.YMin) / height;
            }
            //根据切片范围初始化显示比例最小值和最大值

            PointF tileScaleDenominatorRange = GetTileScaleDenominatorRange(tileName);
            // A request coarser than the maximum denominator (X) or finer than the minimum (Y)
            // yields null. A value of -1 turns either check off.
            if (tileScaleDenominatorRange.X >= 0 && requestScale > tileScaleDenominatorRange.X) return null;//与最大值关系反转
            if (tileScaleDenominatorRange.Y >= 0 && requestScale < tileScaleDenominatorRange.Y) return null;
            //配置的切片服务缩放等级

            MapInfo mapInfoResult = SvrTool.GetMapInfo(tileName);

            // Picks the LOD closest in 1/scale, starting from Lods[0], and keeps the earlier level
            // on ties. For example, a request of 7000 against LODs 5000 and 10000 gives
            // differences of 0.0000571 and 0.0000429, so 10000 is chosen, although 5000 is nearer
            // in plain denominator terms.
            double defaultScale = Math.Abs(1 / requestScale - 1 / mapInfoResult.MapTileInfo.Lods[0].scale);
            LodInfo serviceLod = mapInfoResult.MapTileInfo.Lods[0];
            for (var i = 1; i < mapInfoResult.MapTileInfo.Lods.Count; i++)
            {
                if (defaultScale > Math.Abs(1 / requestScale - 1 / mapInfoResult.MapTileInfo.Lods[i].scale))
                {
                    defaultScale = Math.Abs(1 / requestScale - 1 / mapInfoResult.MapTileInfo.Lods[i].scale);
                    serviceLod = mapInfoResult.MapTileInfo.Lods[i];
                }
            }
            TianDiTuTileLocalProject tileLocalProject = GetTileLocalProject(tileName);
            if (tileLocalProject == null) return null;
            TianDiTuGeoToLocalCoordConvert convert = tileLocalProject.GetCoordConvert();
            // With no converter there is no way to map the request to geographic coordinates, so
            // nothing is drawn.
            if (convert == null) return null;
            //反投影地理范围
            Envelope projectRange = new Envelope();
            double x;
            double y;
            // Back-projects all four corners and keeps their minimum and maximum, because the
            // local-to-geographic mapping need not keep the rectangle axis-aligned. The first
            // corner seeds the box.
            convert.LocalToGeoCoord(env.XMin, env.YMin, out x, out y);
            projectRange.XMin = x;
            projectRange.XMax = x;
            projectRange.YMin = y;
            projectRange.YMax = y;
            //投影点，取得反投影后的地理范围
            convert.LocalToGeoCoord(env.XMax, env.YMax, out x, out y);
            projectRange.XMin = projectRange.XMin < x ? projectRange.XMin : x;
            projectRange.XMax = projectRange.XMax > x ? projectRange.XMax : x;
            projectRange.YMin = projectRange.YMin < y ? projectRange.YMin : y;
            projectRange.YMax = projectRange.YMax > y ? projectRange.YMax : y;

            convert.LocalToGeoCoord(env.XMin, env.YMax, out x, out y);
            projectRange.XMin = projectRange.XMin < x ? projectRange.XMin : x;
            projectRange.XMax = projectRange.XMax > x ? projectRange.XMax : x;
            projectRange.YMin = projectRange.YMin < y ? projectRange.YMin : y;
            projectRange.YMax = projectRange.YMax > y ? projectRange.YMax : y;

            convert.LocalToGeoCoord(env.XMax, env.YMin, out x, out y);
            projectRange.XMin = projectRange.XMin < x ? projectRange.XMin : x;
            projectRange.XMax = projectRange.XMax > x ? projectRange.XMax : x;
            projectRange.YMin = projectRange.YMin < y ? projectRange.YMin : y;
            projectRange.YMax = projectRange.YMax > y ? projectRange.YMax : y;
            //通过反投影得到的地理范围和请求的地理范围 求地图切片包的范围
            TileRange range = GetTileRange(tileName, serviceLod, projectRange);

            // The canvas has the requested pixel size and is cleared to transparent, so tiles that
            // fail to load leave holes instead of black areas.
            Bitmap bitmap = new Bitmap(width, height);//生成位图对象
            Graphics g = Graphics.FromImage(bitmap);//通过位图生成图形画布
            g.SmoothingMode = SmoothingMode.AntiAlias;//平滑模式，
            g.CompositingMode = CompositingMode.SourceOver;//图形画布画图时的混合模式
            // Nearest-neighbour interpolation scales tile pixels without blending them.
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.Clear(Color.Transparent);

            double tileScale = serviceLod.scale * GetPixelDimension(tileName) / metersPerUnit;

            // requestEnv is anchored at the request's top-left and spans exactly width by height
            // pixels at requestResolution. Along the axis that was not chosen, it may reach past
            // or fall short of the requested bbox.
            Envelope requestEnv = new Envelope();
            requestEnv.XMin = env.XMin;
            requestEnv.YMax = env.YMax;
            requestEnv.XMax = requestEnv.XMin + requestResolution * bitmap.Width;
            requestEnv.YMin = requestEnv.YMax - requestResolution * bitmap.Height;

            //initial tile request builder
            WMTSTileRequestBuilder builder = new WMTSTileRequestBuilder(tileName);
            // The LOD's Level number is used as the matrix id, both in the request and in the
            // cache path.
            string mat = serviceLod.Level.ToString();
            builder.TileMatrix = mat;
            Size tileSize = GetTileSize(tileName);

            for (long r = range.rmin; r <= range.rmax; r++)
            {
                for (long c = range.cmin; c <= range.cmax; c++)
                {
                    TileProjectInfo tileinfo = new TileProjectInfo();
                    tileinfo.TileProject = null;
                    Image downloadTile = null;
                    WebClient client = null;
                    Stream tileStream = null;
                    // The cache key is level, row and column, the same one GetTile uses, so both
                    // methods share cached tiles.
                    string filepath = GetTileCacheFilePath(tileName, mat, r.ToString(), c.ToString());
                    if (File.Exists(filepath))
                    {
                        // On a cache hit, CalcTileLocalProjectRect receives an empty bitmap of the
                        // tile size. The cached image is assigned to TileProject after the call,
                        // so it replaces whatever the call put there.
                        Image localImage = Image.FromFile(filepath);
                        Envelope tileBound = GetTileBound(tileName, mat, r.ToString(), c.ToString());
                        Image tile = new Bitmap(tileSize.Width, tileSize.Height);
                        tileinfo.matrixIdentify = mat;
                        tileinfo.row = r;
                        tileinfo.col = c;
                        tileinfo.tile = tile;
                        tileinfo.LMin = tileBound.XMin;
                        tileinfo.LMax = tileBound.XMax;
                        tileinfo.BMin = tileBound.YMin;
                        tileinfo.BMax = tileBound.YMax;
                        tileLocalProject.CalcTileLocalProjectRect(ref tileinfo);
                        tileinfo.TileProject = localImage;
                        tile.Dispose();
                    }
                    if (tileinfo.TileProject == null)
                    {
                        client = new WebClient();
                        client.Proxy = null;
                        builder.TileMatrix = mat;
                        builder.TileRow = r.ToString();
                        builder.TileCol = c.ToString();
                        // A failed download skips this tile and leaves that area of the canvas
                        // transparent.
                        try
                        {
                            tileStream = client.OpenRead(builder.ToString());
                            downloadTile = Image.FromStream(tileStream, true);
                        }
                        catch
                        {
                            if (tileStream != null) tileStream.Dispose();
                            client.Dispose();
                            continue;
                        }
                        if (downloadTile == null) continue;
                        Envelope tileBound = GetTileBound(tileName, mat, r.ToString(), c.ToString());
                        tileinfo.matrixIdentify = mat;
                        tileinfo.row = r;
                        tileinfo.col = c;
                        tileinfo.tile = downloadTile;
                        tileinfo.LMin = tileBound.XMin;
                        tileinfo.LMax = tileBound.XMax;
                        tileinfo.BMin = tileBound.YMin;
                        tileinfo.BMax = tileBound.YMax;
                        tileLocalProject.ExcuteTileLocalProject(ref tileinfo);
                        string filepath1 = GetTileCacheFilePath(tileName, mat, r.ToString(), c.ToString());
                        // The projected tile is saved to the cache before it is drawn.
                        tileinfo.TileProject.Save(filepath1, ImageFormat.Png);
                    }
                    // Pixel offsets of the projected tile's extent (tileinfo XMin to YMax, which
                    // only the ref calls above can set) from requestEnv's top-left. y grows
                    // downward, so it is measured from YMax. For example, tile XMin 105 against
                    // request XMin 100 at resolution 0.5 starts at x = 10.
                    double dx = (tileinfo.XMin - requestEnv.XMin) / requestResolution;
                    double dy = (requestEnv.YMax - tileinfo.YMax) / requestResolution;
                    double dx2 = (tileinfo.XMax - requestEnv.XMin) / requestResolution;
                    double dy2 = (requestEnv.YMax - tileinfo.YMin) / requestResolution;
                    //计算出绘制矩形
                    RectangleF destRect = new RectangleF();
                    destRect.X = (float)dx;
                    destRect.Y = (float)dy;
                    // Adding 0.5 widens each rectangle by half a pixel, so neighbouring tiles
                    // overlap slightly instead of leaving seams from rounding.
                    destRect.Width = (float)(dx2 - dx + 0.5);
                    destRect.Height = (float)(dy2 - dy + 0.5);
                    //需要绘制的矩形
                    RectangleF srcRect = new RectangleF();
                    srcRect.X = 0;
                    srcRect.Y = 0;
                    srcRect.Width = tileinfo.TileProject.Width;
                    srcRect.Height = tileinfo.TileProject.Height;
                    // A drawing error is swallowed, and only that tile is missing from the result.
                    try
                    {
                        g.DrawImage(tileinfo.TileProject, destRect, srcRect, GraphicsUnit.Pixel);//向位图对象增加切片
                    }
                    catch { }
                    // Per-tile images, streams and clients are disposed inside the loop, so only
                    // one tile's resources are held at a time.
                    tileinfo.TileProject.Dispose();
                    if (downloadTile != null) downloadTile.Dispose();
                    if (tileStream != null) tileStream.Dispose();
                    if (client != null) client.Dispose();
                }
            }
            MemoryStream memory = new MemoryStream();
            bitmap.Save(memory, ImageFormat.Png);
            memory.Flush();
            // Rewinding lets the caller read the PNG from the start.
            memory.Position = 0;
            bitmap.Dispose();
            g.Dispose();
            return memory;
        }
        /// <summary>
        /// 获取切片坐标范围
        /// </summary>
        /// <param name="tileName"></param>
        /// <param name="level"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        private static Envelope GetTileBound(string tileName, string level, string row, string col)
        {
            // Column c starts at origin.x plus c tile widths, and row r descends from origin.y.
            // For example, a pixel width of 0.5 with 256-pixel tiles and c = 2 gives XMin =
            // origin.x + 256.
            TileInfo.Origin origin = GetTileTopLeftCorner(tileName);
            LodInfo lod = GetTileLodInfo(tileName, level);
            // An unknown level gives an all-zero envelope instead of null.
            if (lod == null) return new Envelope(0, 0, 0, 0);
            int r = int.Parse(row);
            int c = int.Parse(col);
            // Ground size of one pixel in map units: the scale times meters per pixel, divided by
            // meters per degree.
            double pixelWidth = lod.scale * GetPixelDimension(tileName) / metersPerUnit;
            Size tileSize = GetTileSize(tileName);
            Envelope e = new Envelope();
            e.XMin = origin.x + pixelWidth * tileSize.Width * c;
            e.XMax = e.XMin + pixelWidth * tileSize.Width;
            e.YMax = origin.y - pixelWidth * tileSize.Height * r;
            e.YMin = e.YMax - pixelWidth * tileSize.Height;
            return e;
        }
        /// <summary>
        /// 瓦片切片范围
        /// </summary>
        private class TileRange
        {
            public long rmin;// 行最小
            public long cmin;// 列最小
            public long rmax;// 行最大
            public long cmax;// 列最大
        }
        /// <summary>
        /// 根据请求的显示范围确定切片范围
        /// </summary>
        /// <param name="tileName"></param>
        /// <param name="lod">显示范围对应的投影地图服务的缩放级数</param>
        /// <param name="envelope">显示范围</param>
        /// <returns></returns>
        private static TileRange GetTileRange(string tileName, LodInfo lod, Envelope envelope)
        {
            TileInfo.Origin tileTopLeft = GetTileTopLeftCorner(tileName);
            TileRange tileRange = new TileRange();
            double size = lod.scale * GetPixelDimension(tileName) / metersPerUnit;
            Size tileSize = GetTileSize(tileName);
            // Floor gives the index of the tile containing each edge. Rows count down from
            // origin.y, so YMax gives rmin and YMin gives rmax. For example, origin.x 0, pixel
            // size 0.5 and 256-pixel tiles: XMin 300 gives 300 / 0.5 / 256 ≈ 2.34, which is column
            // 2.
            tileRange.cmin = (long)Math.Floor((envelope.XMin - tileTopLeft.x) / size / tileSize.Width);
            tileRange.cmax = (long)Math.Floor((envelope.XMax - tileTopLeft.x) / size / tileSize.Width);
            tileRange.rmin = (long)Math.Floor((tileTopLeft.y - envelope.YMax) / size / tileSize.Height);
            tileRange.rmax = (long)Math.Floor((tileTopLeft.y - envelope.YMin) / size / tileSize.Height);
            return tileRange;
        }
        /// <summary>
        /// 获取图元像素物理尺寸，单位为米
        /// </summary>
        /// <returns></returns>
        private static double GetPixelDimension(string tileName)
        {
            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            if (mapInfo.MapTileInfo.DPI != 0)
            {
                // 0.0254 meters per inch divided by the DPI. At 96 DPI this gives 0.000264583…,
                // the same as the value returned when the DPI is 0.
                return 0.0254 / mapInfo.MapTileInfo.DPI;
            }
            return 0.0002645833333333333;
        }
        /// <summary>
        /// 获取瓦片宽高，字段TileSize
        /// </summary>
        /// <returns></returns>
        private static Size GetTileSize(string tileName)
        {
            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            // Every tile of a set has the size configured in its MapTileInfo.
            return new Size(mapInfo.MapTileInfo.Width, mapInfo.MapTileInfo.Height);
        }
        /// <summary>
        /// 米每经纬度
        /// </summary>
        private static double metersPerUnit
        {
            // Turns meters per pixel into degrees per pixel in GetTileBound, GetTileRange and
            // GetTileByBound.
            get { return 111319.49079327357; }
        }
        /// <summary>
        /// 根据级数获取切片LOD信息
        /// </summary>
        /// <param name="tileName"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        private static LodInfo GetTileLodInfo(string tileName, string level)
        {
            if (string.IsNullOrEmpty(tileName)) return null;
            int lev = int.Parse(level);
            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            foreach (LodInfo lod in mapInfo.MapTileInfo.Lods)
            {
                // Returns the first LOD whose Level equals the parsed level, or null when none
                // does.
                if (lod.Level == lev)
                {
                    return lod;
                }
            }
            return null;
        }
        /// <summary>
        /// 返回缓存文件名，根据级数、行、列（这里未考虑发布的服务中间有文件夹，涉及多级文件夹存储的情况）
        /// </summary>
        /// <param name="tileName">切片名称（没有扩展名）</param>
        /// <param name="level">级数</param>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <returns>缓存文件路径</returns>
        private static string GetTileCacheFilePath(string tileName, string level, string row, string col)
        {
            if (string.IsNullOrEmpty(tileName)) return "";
            string cacheDir = GetTileCacheDir();
            // The path is the cache root, then tileName\level\row\, then col_p.png; for example,
            // root\name\5\12\34_p.png.
            string path = cacheDir + tileName;
            path = path + "\\" + level + "\\" + row + "\\";
            // A path that resolves outside the cache root, for example through ".." in tileName or
            // level, gives "" and creates no folder.
            if (!IsPathUnderDir(path, cacheDir)) return "";
            if (!Directory.Exists(path))
            {
                // The row folder is created even when the caller only wants to read, so later
                // saves to this path find the folder in place.
                Directory.CreateDirectory(path);
            }
            path = path + col + "_p.png";
            // The picture is written and read by GDI+, which takes the path with the system's own separator.
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="dir">目录</param>
        /// <returns>位于目录之内返回true</returns>
        private static bool IsPathUnderDir(string path, string dir)
        {
            string fullDir = Path.GetFullPath(dir);
            // The full path ends with the system's own separator (on this host not "\\").
            if (!fullDir.EndsWith(Path.DirectorySeparatorChar.ToString())) fullDir = fullDir + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // The comparison ignores case, so paths that differ only in letter case still count as
            // inside.
            return fullPath.StartsWith(fullDir, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 获取天地图切片缓存目录
        /// </summary>
        /// <returns>缓存目录</returns>
        private static string GetTileCacheDir()
        {
            // All cached tiles live under TianDiTuCache in the buffer file path.
            return Lawer.Base.EnvironmentTool.BufFilePath + "\\TianDiTuCache\\";
        }
        /// <summary>
        /// 获取WMTSTileRequestBuilder对象,存储在缓冲对象中
        /// </summary>
        /// <param name="tileName">切片名称</param>
        /// <returns>WMTSTileRequestBuilder对象</returns>
        private static WMTSTileRequestBuilder GetTileRequestBuilder(string tileName)
        {
            if (string.IsNullOrEmpty(tileName)) return null;
            if (wmtsTileRequestDic.ContainsKey(tileName))
                return wmtsTileRequestDic[tileName];
            WMTSTileRequestBuilder builder = new WMTSTileRequestBuilder(tileName);
            wmtsTileRequestDic.Add(tileName, builder);
            return builder;
        }
        /// <summary>
        /// 获取TianDiTuTileLocalProject对象,存储在缓冲对象中
        /// </summary>
        /// <param name="tileName">切片名称</param>
        /// <returns>不存在该项目返回null</returns>
        private static TianDiTuTileLocalProject GetTileLocalProject(string tileName)
        {
            if (string.IsNullOrEmpty(tileName)) return null;
            // Projections are built once per tile name and reused by both GetTile and
            // GetTileByBound.
            if (wmtsTileProjectDic.ContainsKey(tileName))
                return wmtsTileProjectDic[tileName];
            List<PointPair> _PointPairList = null;
            //获取椭球体类型

            EllipseType _EllipseType = EllipseType.Unkonwn;

            double _LoctoGeoCoeffX;
            double _LoctoGeoCoeffY;
            double _CenLat;
            //格式类似：aux1=CGCS2000,6378137.000,120.000000,0.000000;aux3=248.431953,5191.611073,622.722401,120.000000;aux4=0

            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            if (mapInfo == null) return null;
            // Aux1 must have exactly four comma-separated parts: the ellipsoid name, a value read
            // as _CenLat, then the X and Y coefficients. Any parse failure returns null without
            // caching anything.
            string cpara = mapInfo.MapTileInfo.TileDataSource.Aux1;
            if (string.IsNullOrEmpty(cpara)) return null;
            string[] strs = cpara.Split(',');
            if (strs.Length != 4) return null;
            try
            {
                _LoctoGeoCoeffX = double.Parse(strs[2].Trim());
                _LoctoGeoCoeffY = double.Parse(strs[3].Trim());
            }
            catch { return null; }
            try
            {
                _CenLat = double.Parse(strs[1].Trim());
            }
            catch (Exception ex)
            {
                return null;
            }

            //提取椭球体类型

            string strEllipseType = strs[0].Trim();
            // Only these four names are recognised. Anything else stays Unkonwn, and the method
            // later returns null.
            switch (strEllipseType)
            {
                case "CGCS2000":
                    _EllipseType = EllipseType.CGCS2000;
                    break;
                case "WGS84":
                    _EllipseType = EllipseType.WGS84;
                    break;
                case "BeiJing54":
                    _EllipseType = EllipseType.BeiJing54;
                    break;
                case "XiAn80":
                    _EllipseType = EllipseType.XiAn80;
                    break;
                default:
                    _EllipseType = EllipseType.Unkonwn;
                    break;
            }

            _PointPairList = new List<PointPair>();
            // Aux3 holds semicolon-separated groups of local x, local y, geographic x and
            // geographic y. Nothing is read unless there are at least three groups. Groups without
            // exactly four parts, or with a bad number, are skipped.
            string cpara0 = mapInfo.MapTileInfo.TileDataSource.Aux3;
            if (!string.IsNullOrEmpty(cpara0.Trim()))
            {
                string[] strs1 = cpara0.Split(';');
                if (strs1.Length > 2)
                {
                    //中间用分号隔开
                    foreach (var item in strs1)
                    {
                        string[] less1 = item.Split(',');
                        if (less1.Length == 4)
                        {
                            double dLocalX, dLocalY, dGeoX, dGeoY;

                            try
                            {
                                dLocalX = double.Parse(less1[0].Trim());
                                dLocalY = double.Parse(less1[1].Trim());
                                dGeoX = double.Parse(less1[2].Trim());
                                dGeoY = double.Parse(less1[3].Trim());

                                PointPair _PointPair = new PointPair(new PointD(dLocalX, dLocalY), new PointD(dGeoX, dGeoY));
                                _PointPairList.Add(_PointPair);
                            }
                            catch (Exception ex)
                            {
                                continue;
                            }
                        }
                    }
                }
            }
            // At least three valid point pairs and a known ellipsoid are needed to build the
            // converter.
            if (_PointPairList == null || _PointPairList.Count < 3 || _EllipseType == EllipseType.Unkonwn)
            {
                return null;
            }

            TianDiTuTileLocalProject _TianDiTuTileLocalProject = new TianDiTuTileLocalProject(new TianDiTuGeoToLocalCoordConvert(_PointPairList, _EllipseType, _LoctoGeoCoeffX, _LoctoGeoCoeffY, _CenLat));
            // The projection is cached only when it was built successfully.
            wmtsTileProjectDic.Add(tileName, _TianDiTuTileLocalProject);
            return _TianDiTuTileLocalProject;

        }
        /// <summary>
        /// 获取切片左上角在投影坐标系下的坐标
        /// </summary>
        /// <param name="tileName">切片名称（没有扩展名）</param>
        /// <returns></returns>
        private static TileInfo.Origin GetTileTopLeftCorner(string tileName)
        {
            if (string.IsNullOrEmpty(tileName)) return null;
            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            // The origin is the tiles' top-left corner; every bound and range is measured from it.
            return mapInfo.MapTileInfo.TileOrigin;

        }
        /// <summary>
        /// 根据瓦片名获取瓦片服务显示比例最小值和显示比例最大值
        /// </summary>
        /// <param name="tileName"></param>
        /// <returns></returns>
        private static PointF GetTileScaleDenominatorRange(string tileName)
        {
            if (string.IsNullOrEmpty(tileName)) return new PointF(-1, -1);
            if (wmtsTileScaleDenominatorDic.ContainsKey(tileName))
                return wmtsTileScaleDenominatorDic[tileName];
            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            if (mapInfo == null) return new PointF(-1, -1);
            string connection = mapInfo.MapTileInfo.TileDataSource.ConnectType;
            // An empty connect string caches "no limits" (-1, -1) for this tile name.
            if (string.IsNullOrEmpty(connection.Trim()))
            {
                PointF maxValue = new PointF(-1, -1);
                wmtsTileScaleDenominatorDic.Add(tileName, maxValue);
                return maxValue;
            }
            // Read from ConnectType entries such as
            // maxscaledenominator=50000;minscaledenominator=1000. Keys are compared in lower case,
            // and a bad number leaves that limit at -1.
            PointF maxRang = new Point(-1, -1);
            string[] vars = connection.Split(';');
            foreach (var aux in vars)
            {
                var auxVars = aux.Split('=');
                if (auxVars.Length == 2)
                {
                    if (auxVars[0].ToLower() == "maxscaledenominator")
                    {
                        try
                        {
                            maxRang.X = (float)double.Parse(auxVars[1]);
                        }
                        catch (Exception ex)
                        { }
                    }
                    if (auxVars[0].ToLower() == "minscaledenominator")
                    {
                        try
                        {
                            maxRang.Y = (float)double.Parse(auxVars[1]);
                        }
                        catch (Exception ex)
                        { }
                    }
                }
            }
            // The result is cached even when neither key was found, so ConnectType is parsed only
            // once per tile name.
            wmtsTileScaleDenominatorDic.Add(tileName, maxRang);
            return maxRang;
        }

    }
}
