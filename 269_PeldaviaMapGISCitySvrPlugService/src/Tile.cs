/*
 * Serves map tiles by level, row and column. Each tile is fetched from a remote tile server
 * through a serialized request, and the result is kept in a process-wide byte cache. GetTile
 * checks its inputs, flips the row index and looks in the cache before asking the server; the
 * server is tried up to five times, and the image bytes are cut out of each reply by
 * GetImgByStream. GetTileByBound builds one image for a bounding box by handing GetTile_1 as a
 * delegate to TileTool, which then calls back into GetTile for every tile it needs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading;
using Peldavia.MapGISCitySvr;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Sample;  // 146's tile service holds ITileFactory
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;


namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public class Tile : ITileFactory
    {
        /// <summary>
        /// The cache is static, so every Tile, including those made by Clone, shares it. Keys are
        /// "name/level/row/col" built from the raw request strings. All access goes through lock on
        /// the dictionary itself.
        /// </summary>
        private static Dictionary<string, byte []> tileStatic= new Dictionary<string, byte[]>();
        public string _GetLoadCode()
        {
            return "MapGISServerK9";
        }
        public object Clone()
        {
            return new Tile();
        }

        /// <summary>
        /// 获取瓦片信息（样式，坐标系等）
        /// </summary>
        /// <param name="tileServerName"> 地图服务名称 </param>
        /// <returns>瓦片服务描述信息</returns>
        public MapInfo GetTileInfo(string tileServerName)
        {
            return SvrTool.GetMapInfo(tileServerName);
        }
        /// <summary>
        /// 获取瓦片信息（样式，坐标系等）
        /// </summary>
        /// <param name="tileName">瓦片名称</param>
        /// <param name="level">瓦片级别</param>
        /// <param name="row">瓦片行号</param>
        /// <param name="col">瓦片列号</param>
        /// <returns>图片流</returns>
        public Stream GetTile(string tileName, string level, string row, string col)
        {
            // This check runs before anything else, so negative or missing arguments return null
            // without a map lookup. int.Parse throws on text that is not a number.
            if (tileName==null || tileName == "" || int.Parse(level) < 0 || int.Parse(row) < 0 || int.Parse(col) < 0)
            {
                return null;
            }
            /* 1.定义数据 */
            MapInfo mapInfo = SvrTool.GetMapInfo(tileName);
            int intLevel = int.Parse(level);
            int intRow = int.Parse(row);
            int intCol = int.Parse(col);
            // Stays 0 when the level matches none of the map's LODs, so such a request asks the
            // server for row 0.
            int ROW = 0;
            for (int j = 0; j < mapInfo.MapTileInfo.Lods.Count; j++)
            {
                if (intLevel == mapInfo.MapTileInfo.Lods[j].Level)
                {
                    // Turns the row count from the other edge of the grid. For example, level 3
                    // has 8 rows, so request row 1 becomes 8 - 1 - 1 = 6.
                    ROW = (int)Math.Pow(2, intLevel) - intRow - 1;
                    break;
                }
            }

            /* 2.请求数据 */
            string cacheKey = tileName + "/" + level + "/" + row + "/" + col;
            byte[] cachedImg;
            lock (tileStatic)
            {
                tileStatic.TryGetValue(cacheKey, out cachedImg);
            }
            // A cache hit returns without building a server client. Only the server call itself is
            // skipped, because the MapInfo lookup has already run above.
            if (cachedImg != null)
            {
                if (mapInfo.MapTileInfo.Format != "PNG")
                {
                    WebOperationContext context = WebOperationContext.Current;
                    context.OutgoingResponse.ContentType = "image/jpeg";
                    return Tools.FileToStream(new ImageFormat() { Format = "png", TransParent = false }, new MemoryStream(cachedImg));
                }
                else
                {
                    MemoryStream ms = new MemoryStream(cachedImg);
                    ms.Flush();
                    return ms;
                }
            }
            GisSeverClient _sever = new GisSeverClient();
            // The data source's DSN, Aux1 (parsed as an int) and Aux2 (the map name) come from the
            // tile service's configuration. Aux1 must be a valid integer or this line throws.
            _sever.InitWebSvr(mapInfo.MapTileInfo.TileDataSource.DSN, int.Parse(mapInfo.MapTileInfo.TileDataSource.Aux1), "", false);
            PwTileOper markerOper = new PwTileOper
                                        {
                                            opName = "GVP_TileOper.GetTile",
                                            mapName = mapInfo.MapTileInfo.TileDataSource.Aux2,
                                            grade = intLevel,
                                            row = ROW,
                                            col = intCol,
                                        };
            
            // Makes at most five attempts. When ErrFlag is not 1, the loop retries at once without
            // waiting. If all five attempts fail, the method falls through to return null.
            for (int i = 0; i < 5; i++)
            {
                BaseResultInfo result = _sever.SendRequest(markerOper);

                if (result.ErrFlag == 1)
                {
                    

                    byte[] img = GetImgByStream(result);
                    if (img != null && img.Length != 0)
                    {
                        lock (tileStatic)
                        {
                            // New entries stop being added once the cache holds more than 10000
                            // tiles. Existing entries are never removed, so later tiles are
                            // fetched from the server on every request.
                            if (tileStatic.Count <= 10000 && !tileStatic.ContainsKey(cacheKey))
                            {
                                tileStatic.Add(cacheKey, img);
                            }
                        }
                        if (mapInfo.MapTileInfo.Format != "PNG")
                        {
                            WebOperationContext context = WebOperationContext.Current;
                            context.OutgoingResponse.ContentType = "image/jpeg";
                            return Tools.FileToStream(new ImageFormat() { Format = "png", TransParent = false }, new MemoryStream(img));
                        }
                        MemoryStream ms = new MemoryStream(img);
                        ms.Flush();
                        return ms;
                    }
                    // This point is reached only when the server reported success but no image
                    // bytes could be extracted; the loop then pauses before the next attempt.
                    Thread.Sleep(20);//休眠20毫秒

                }
            }
            return null;
        }
        
        /// <summary>
        /// 从K9返回的数据中提取纯图片部分的数据
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private byte[] GetImgByStream(BaseResultInfo result)
        {
            int length = result.rtnData.Length;
            int k = 0;
            // Scans for the first '#' byte (35). If none is found, k ends at length and then
            // becomes length + 1, so the length test below fails and null is returned.
            while (k < length)//K9返回结果中，返回图片的开始标志位“#”的下一个字节
            {
                if (result.rtnData[k] == (byte)35)
                {
                    break;
                }
                k++;
            }
            k++;
            // At least three bytes must follow the marker. For example, a 10-byte reply with '#'
            // at index 4 gives k = 5 and copies the last 5 bytes.
            if (length > k+2)
            {               
                int count = length - k;
                byte[] res = new byte[count];
                Array.Copy(result.rtnData, k, res, 0, count);
                return res;
            }
            else
            {
                return null;
            }
        }

      ///<summary>
      ///http下载文件
      ///</summary>
      ///<param name="ftppath">下载文件地址</param>
      ///<returns></returns>
        private byte[] DownloadfileFromFTPHTTP(string ftppath)
        {
            System.Net.WebClient client = new System.Net.WebClient();
            try
            {
                // Any download failure is caught and returned as null, not as an exception.
                var bytes=client.DownloadData(ftppath);
                return bytes;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Has the int signature that TileTool's delegate needs, and forwards to the string-based
        /// GetTile, so mosaic tiles also go through the cache.
        /// </summary>
        public Stream GetTile_1(string tileName, int level, int row, int col)
        {
            return GetTile(tileName, level.ToString(), row.ToString(), col.ToString());
        }
        /// <summary>
        /// 根据地理范围获取瓦片数据
        /// </summary>
        /// <param name="tileServerName"> 瓦片服务名称 </param>
        /// <param name="bbox">地理范围</param>
        /// <param name="size">图片大小</param>
        /// <returns>图片</returns>
        public Stream GetTileByBound(string tileServerName,string bbox,string size,string format,bool transparent ,int imageSR,int bboxSR,ExportEnum f)
        {
            if (string.IsNullOrEmpty(tileServerName) || string.IsNullOrEmpty(format))
            {
                return null;
            }
            // bbox must be "xmin,ymin,xmax,ymax". size holds either "width,height" or four values,
            // of which the third and fourth are the output width and height.
            string[] arrayBbox = bbox.Split(',');
            string[] arraySize = size.Split(',');
            MapInfo mapInfo = SvrTool.GetMapInfo(tileServerName);

            MemoryStream ms = new MemoryStream();
            TileTool tileTool = new TileTool();
            Envelope envelope = new Envelope();
            envelope.XMin = double.Parse(arrayBbox[0]);
            envelope.YMin = double.Parse(arrayBbox[1]);
            envelope.XMax = double.Parse(arrayBbox[2]);
            envelope.YMax = double.Parse(arrayBbox[3]);
            TileTool.DeleGate_GetTile d=new TileTool.DeleGate_GetTile(this.GetTile_1);
            //输出宽高比与所请求瓦片宽高比一致
            Bitmap bitmap;
            // With two size values, TileTool is given level -1 and the output size directly, so
            // the level is left to TileTool.
            if (arraySize.Count() == 2)
            {
                ImageFormat _format = new ImageFormat();
                _format.Weight = int.Parse(arraySize[0]);
                _format.Height = int.Parse(arraySize[1]);
                _format.TransParent = transparent;
                _format.Format = format;
                bitmap = tileTool.GetTileByRect(tileServerName, mapInfo.MapTileInfo, envelope, _format, -1, d, 0);
            }
            //输出宽高比与请求范围宽高比一致
            else
            {
                // The size[0] and size[1] factors cancel, so each term is extent / output pixels.
                // For example, bbox 0,0,1000,500 with size "256,256,500,250" gives max(1000/500,
                // 500/250) = 2 map units per pixel.
                double resolution = clipResolution(Math.Max((envelope.XMax - envelope.XMin) * double.Parse(arraySize[0]) / double.Parse(arraySize[2]) / double.Parse(arraySize[0]),
                                                         (envelope.YMax - envelope.YMin) * double.Parse(arraySize[1]) / double.Parse(arraySize[3]) / double.Parse(arraySize[1])), mapInfo);
                int level = getLevelByNearestPixelsize(resolution,mapInfo);
                ImageFormat _format = new ImageFormat();
                _format.Weight = int.Parse(arraySize[2]);
                _format.Height = int.Parse(arraySize[3]);
                _format.TransParent = transparent;
                _format.Format = format;
                bitmap = tileTool.GetTileByRect(tileServerName, mapInfo.MapTileInfo, envelope, _format, level, d, 0);
            }
            // The mosaic is always encoded as PNG, whatever format was requested. The bytes are
            // copied into a new stream so the result starts at position 0.
            bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
            byte[] buffer = ms.ToArray();
            ms.Flush();
            bitmap.Dispose();
            return new MemoryStream(buffer);
        }

        /// <summary>
        /// Keeps the resolution between the last LOD's value (the lower bound) and the first LOD's
        /// value (the upper bound); a bound whose value is NaN is skipped. The result is at least
        /// double.Epsilon.
        /// </summary>
        private double clipResolution(double resolution,MapInfo tileInfo)
        {
            if (!double.IsNaN(tileInfo.MapTileInfo.Lods[tileInfo.MapTileInfo.Lods.Count-1].resolution))
            {
                resolution = Math.Max(resolution, tileInfo.MapTileInfo.Lods[tileInfo.MapTileInfo.Lods.Count - 1].resolution);
            }
            if (!double.IsNaN(tileInfo.MapTileInfo.Lods[0].resolution))
            {
                resolution = Math.Min(resolution, tileInfo.MapTileInfo.Lods[0].resolution);
            }
            if (resolution < double.Epsilon)
            {
                resolution = double.Epsilon;
            }
            return resolution;
        }
        /// <summary>
        /// Returns the index of the LOD whose resolution is nearest, not that LOD's Level value. On
        /// a tie the earlier index is kept, because the comparison is strict.
        /// </summary>
        private int getLevelByNearestPixelsize(double resolution,MapInfo tileInfo)
        {
            int level = 0;
            for (int j = 0; j < tileInfo.MapTileInfo.Lods.Count; j++)
            {
                if (Math.Abs(tileInfo.MapTileInfo.Lods[j].resolution - resolution) <
                    Math.Abs(tileInfo.MapTileInfo.Lods[level].resolution - resolution))
                {
                    level = j;
                }
            }
            return level;
        }
    }

    /// <summary>
    /// Serialized and sent by GisSeverClient.SendRequest. grade, row and col carry the level and
    /// the already-flipped row and column set in GetTile.
    /// </summary>
    [Serializable]
    public class PwTileOper : BaseSerialOper
    {
        public string Title;
        public Int32 grade;
        public Int32 row;
        public Int32 col;
    }
}
