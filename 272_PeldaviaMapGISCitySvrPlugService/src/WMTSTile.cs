/*
 * Serves map tiles by fetching them from a remote WMTS server whose address, credentials and layer
 * settings come from the tile service's stored MapInfo. GetTile builds a key-value GetTile request
 * for one level, row and column, downloads the bytes and returns them as a stream. GetTileByBound
 * turns a bounding box and output size into a choice of level, then hands _GetTile_1 to TileTool
 * as the per-tile callback so TileTool can assemble the mosaic. The two private helpers clamp a
 * resolution to the configured Lods and pick the nearest level.
 */
using System;
using System.Linq;
using System.Net;
using System.IO;
using Peldavia.MapGISCitySvr.Sample;  // 146's tile service holds ITileFactory
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Log;
using System.Drawing;
using Peldavia.MapGISCitySvr.Lawer.Map.CSets;
using Peldavia.MapGISCitySvr.Lawer.Base.CSets;
using Peldavia.MapGISCitySvr.Diagnostic;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Database;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public class WMTSTile : ITileFactory, IServiceFactory, ICloneable
    {
        #region IServiceFactory 成员

        private static Object syncRoot = new Object();

        #endregion

        #region IClone 成员

        /// <summary>
        /// The class keeps no instance fields, so a fresh instance is an exact copy.
        /// </summary>
        public object Clone()
        {
            return new WMTSTile();
        }


        #endregion
        #region ITileFactory 成员




        /// <summary>
        /// 获取瓦片数据集
        /// </summary>
        /// <param name="tileServerName">瓦片服务名称</param>
        /// <returns>瓦片信息类</returns>
        public MapInfo GetTileInfo(string tileServerName)
        {
            return  SvrTool.GetMapInfo(tileServerName);
        }
        /// <summary>
        /// 响应瓦片请求
        /// </summary>
        /// <param name="tileName">预览瓦片名称</param>
        /// <param name="level">瓦片查询等级</param>
        /// <param name="row">瓦片查询行</param>
        /// <param name="col">瓦片查询列</param>
        /// <returns>瓦片图像流</returns>
        public Stream GetTile(string tileName,string level, string row, string col)
        {
            // int.Parse throws on text that is not an integer, so only numeric, non-negative
            // level, row and col get past this check; an empty name or any negative value yields
            // null.
            if (string.IsNullOrEmpty(tileName) || int.Parse(level) < 0 ||
                int.Parse(row) < 0 || int.Parse(col) < 0)
            {
                return null;
            }

            MapInfo TileInfo = null;
            TileInfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(tileName);
            byte[] TileData = null;

            // Maps data source fields onto WMTS parameters: DSN is the base address, LoginID and
            // Psd go in as username and password, GDB becomes VERSION, MapPath the LAYER, Aux1 the
            // STYLE and Aux2 the TILEMATRIXSET; level, row and col are inserted as given.
            string url = TileInfo.MapTileInfo.TileDataSource.DSN + "?username=" +
                TileInfo.MapTileInfo.TileDataSource.LoginID + "&password=" + TileInfo.MapTileInfo.TileDataSource.Psd + "&SERVICE=WMTS&REQUEST=GetTile&VERSION=" + TileInfo.MapTileInfo.TileDataSource.GDB + "&LAYER=" + TileInfo.MapTileInfo.TileDataSource.MapPath + "&STYLE=" + TileInfo.MapTileInfo.TileDataSource.Aux1 + "&TILEMATRIXSET=" + TileInfo.MapTileInfo.TileDataSource.Aux2 + "&TILEMATRIX=" + level + "&TILEROW=" + row + "&TILECOL=" + col + "&FORMAT=image/" + TileInfo.MapTileInfo.TileDataSource.Format.ToLower();
            WebClient wc = new WebClient();
            try
            {
                 // Any download exception is swallowed, leaving TileData null, so the method then
                 // returns null instead of failing.
                 TileData = wc.DownloadData(new Uri(url));
            }
            catch { }
            try
            {
                for (int i = 0; i < 5; i++)
                {
                    // Responses of 512 bytes or fewer are not treated as a tile, so such a reply
                    // also ends in a null return.
                    if (TileData != null && TileData.Length > 512)
                    {
                        if (TileInfo.MapTileInfo.Format != "PNG")
                        {
                            WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                            return Tools.FileToStream(new ImageFormat() { Format = "png", TransParent=false}, new MemoryStream(TileData));
                        }
                        else
                        {
                            // The stream wraps the downloaded bytes and starts at position 0,
                            // ready to be read by the caller.
                            MemoryStream ms = new MemoryStream(TileData);
                            ms.Flush();
                            return ms;
                        }
                    }
                    System.Threading.Thread.Sleep(20);
                }
            }
            catch (Exception ex)
            {
                // Errors raised while building the response reach the client as a FaultException
                // carrying the original message.
                throw new System.ServiceModel.FaultException("取瓦片数据失败，请检查IMS的配置，或者注意以下原因:" + ex.Message);
            }
            return null;
        }
        /// <summary>
        /// 响应瓦片请求
        /// </summary>
        /// <param name="tileName">预览瓦片名称</param>
        /// <param name="level">瓦片查询等级</param>
        /// <param name="row">瓦片查询行</param>
        /// <param name="col">瓦片查询列</param>
        /// <returns>瓦片图像流</returns>
        public Stream _GetTile_1(string tileName, int level, int row, int col)
        {
            // Has the int signature that TileTool's delegate needs, and just forwards to GetTile
            // as strings.
            return GetTile(tileName, level.ToString(), row.ToString(), col.ToString());
        }

        /// <summary>
        ///  根据范围获取瓦片数据
        /// </summary>
        /// <param name="tileServerName"></param>
        /// <param name="bbox"></param>
        /// <param name="size"></param>
        /// <param name="format"></param>
        /// <param name="transparent"></param>
        /// <param name="imageSR"></param>
        /// <param name="bboxSR"></param>
        /// <returns></returns>
        public Stream GetTileByBound(string tileServerName, string bbox, string size, string format, bool transparent, int imageSR, int bboxSR, ExportEnum f)
        {
            if (string.IsNullOrEmpty(tileServerName) || string.IsNullOrEmpty(format))
            {
                return null;
            }
            // bbox is read as xmin,ymin,xmax,ymax; fewer than four parts throws
            // IndexOutOfRangeException.
            string[] arrbox = bbox.Split(',');
            string[] arrsize = size.Split(',');
            MapInfo TileInfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(tileServerName);


            MemoryStream mStream = new MemoryStream();

            TileTool tiletool = new TileTool();
            Envelope ext = new Envelope();
            ext.XMin = double.Parse(arrbox[0]);
            ext.YMin = double.Parse(arrbox[1]);
            ext.XMax = double.Parse(arrbox[2]);
            ext.YMax = double.Parse(arrbox[3]);
            TileTool.DeleGate_GetTile getTile = _GetTile_1;
            Bitmap map;
            // Two size values mean width and height, and level -1 is passed to TileTool instead of
            // a chosen level.
            if (arrsize.Count() == 2)//宽高
            {
                ImageFormat tileformat = new ImageFormat();
                tileformat.Weight = int.Parse(arrsize[0]);
                tileformat.Height = int.Parse(arrsize[1]);
                tileformat.TransParent = transparent;
                tileformat.Format = format;
                map = tiletool.GetTileByRect(tileServerName, TileInfo.MapTileInfo, ext, tileformat, -1, getTile, 0);
            }
            else//分辨率
            {
                // arrsize[0] and arrsize[1] cancel out, leaving map units per output pixel from
                // indexes 2 and 3; e.g. bbox 1000 wide and 500 high with pixel size 256,256 gives
                // max(3.906, 1.953) = 3.906.
                double resolution = Math.Max(((ext.XMax - ext.XMin) * double.Parse(arrsize[0]) / double.Parse(arrsize[2]) / double.Parse(arrsize[0])), ((ext.YMax - ext.YMin) * double.Parse(arrsize[1]) / double.Parse(arrsize[3]) / double.Parse(arrsize[1])));
                resolution = clipResolution(resolution, TileInfo);//裁剪
                int level = getLevelByNearestPixelsize(resolution, TileInfo);
                ImageFormat tileformat = new ImageFormat();
                tileformat.Weight = int.Parse(arrsize[2]);
                tileformat.Height = int.Parse(arrsize[3]);
                tileformat.TransParent = transparent;
                tileformat.Format = format;
                map = tiletool.GetTileByRect(tileServerName, TileInfo.MapTileInfo, ext, tileformat, level, getTile, 0);

            }

            // The mosaic is always encoded as PNG, whatever the format argument says.
            map.Save(mStream, System.Drawing.Imaging.ImageFormat.Png);
            byte[] bytes = mStream.ToArray();
            mStream.Flush();
            map.Dispose();
            // A fresh stream over the copied bytes starts at position 0, and the bitmap is already
            // disposed.
            return new MemoryStream(bytes);
        }

        //对分辨率进行裁剪，超出瓦片级别的范围的分辨率改为端点值
        private double clipResolution(double resolution, MapInfo tileInfo)
        {
            // Clamps between the last Lod and the first Lod, e.g. resolutions 10, 5, 2.5 turn 1
            // into 2.5 and 20 into 10; a NaN end skips that bound, and an empty Lods list throws.
            if (!double.IsNaN(tileInfo.MapTileInfo.Lods[tileInfo.MapTileInfo.Lods.Count - 1].resolution))
            {
                resolution = Math.Max(resolution, tileInfo.MapTileInfo.Lods[tileInfo.MapTileInfo.Lods.Count - 1].resolution);
            }
            if (!double.IsNaN(tileInfo.MapTileInfo.Lods[0].resolution))
            {
                resolution = Math.Min(resolution, tileInfo.MapTileInfo.Lods[0].resolution);
            }

            // Keeps the result strictly positive even when the Lods allow zero or less.
            if (resolution < double.Epsilon)
            {
                resolution = double.Epsilon;
            }
            return resolution;
        }
        //增加通过分辨率查询最近一级的pixelsize
        private int getLevelByNearestPixelsize(double resolution, MapInfo tileInfo)
        {
            // Starts from Lod 0 and moves only on a strictly smaller gap, so ties keep the earlier
            // level; with 10, 5, 2.5 and 3.9 the gaps are 6.1, 1.1, 1.4, giving level 1.
            int count = 0;
            for (int i = 0; i < tileInfo.MapTileInfo.Lods.Count; i++)
            {

                if (Math.Abs(tileInfo.MapTileInfo.Lods[i].resolution - resolution) < Math.Abs(tileInfo.MapTileInfo.Lods[count].resolution - resolution))
                {
                    count = i;
                }
            }
            return count;
        }
        #endregion


    }
}
