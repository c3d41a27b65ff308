/*
 * Serves map tiles from an IMS backend through ITileFactory. GetTile checks level, row and column,
 * gets a viewport and map info for the tile service, flips the row to a bottom-origin index and
 * reads the image, retrying up to five times. GetTileByBound parses a bbox and size, chooses
 * either a fixed output size or the level nearest a computed resolution, and lets TileTool build a
 * bitmap by calling back into GetTile through _GetTile_1. iowrite, writeio, judgetile and
 * ThreadOperation save tile bytes to a cache directory under a lock.
 */
using System;
using System.IO;
using System.Linq;
using DORVANIA.EnterpriseLib;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Tile;
namespace Peldavia.MapGISCitySvr.Plug.IMS//命名空间
{
    public class iowrite
    {
        /// <summary>
        /// Creates or truncates the file at wi.path and writes the whole buffer; File.Create throws
        /// if the directory does not exist yet.
        /// </summary>
        public void write(writeio wi)
        {
            FileStream fs = File.Create(wi.path);
            fs.Write(wi.img, 0, wi.img.Length);
            fs.Close();

        }
    }

    /// <summary>
    /// Pairs encoded tile bytes with the file path that iowrite.write saves them to.
    /// </summary>
    public struct writeio
    {
        public byte[] img;
        public string path;

    }

    public class Tile : ITileFactory
    {
        /// <summary>
        /// Tile has no instance fields, so a fresh instance is a full copy.
        /// </summary>
        public object Clone()
        {
            Tile obj = new Tile();
            return obj;
        }

        public MapInfo GetTileInfo(string tileServerName)
        {
            return SvrTool.GetMapInfo(tileServerName);
        }

        /// <summary>
        /// Non-numeric level, row or col makes int.Parse throw before any work; negative values or
        /// an empty tileName return null instead.
        /// </summary>
        public Stream GetTile(string tileName, string level, string row, string col)
        {
            //验证输入
            if (string.IsNullOrEmpty(tileName) || int.Parse(level) < 0 || int.Parse(row) < 0 || int.Parse(col) < 0)
                return null;
            CMapViewPort cmapviewport = null;
            MapInfo mapinfo = null;
            try
            {
                //考虑多线程
                cmapviewport = TileOper.GetInstance().InstanceOper(tileName);
                mapinfo = SvrTool.GetMapInfo(tileName);
            }
            catch (Exception e)
            {
                throw new FaultException("瓦片连接IMS实例化失败，可能是以下原因:" + e.Message);
            }

            // Either lookup coming back null is reported as a fault, not as a missing tile.
            if (cmapviewport == null || mapinfo == null)
            {
                throw new FaultException("获取连接IMS对象失败");
            }
            else
            {
                //获取IMS瓦片数据,这里是直接获取瓦片本身，
                // 如果每一级需要做插值之类的，需要多次调用IMSGetImageByRect这个接口

                if (mapinfo.MapTileInfo == null || mapinfo.MapTileInfo.Lods == null || mapinfo.MapTileInfo.Lods.Count < 1)
                {
                    throw new FaultException("服务中不包含瓦片信息,请检查服务配置");
                }
                
                int curlevel = int.Parse(level), currow = int.Parse(row), curcol = int.Parse(col);

                //瓦片起始级数
                int TileStartLevel = mapinfo.MapTileInfo.Lods[0].Level;
                //瓦片宽度
                int curWidth = mapinfo.MapTileInfo.Width;

                //计算行号
                int hang = 0;
                // The row is converted only when the level appears in Lods; otherwise hang stays
                // 0. For example, level 3 and row 0 give 2^3 - 0 - 1 = 7, counting rows from the
                // other edge.
                for (int i = 0; i < mapinfo.MapTileInfo.Lods.Count; i++)
                {
                    if (curlevel == mapinfo.MapTileInfo.Lods[i].Level)
                    {
                        hang = (int)Math.Pow(2.0, curlevel) - currow - 1;
                        break;
                    }
                }

                byte[] img = null;
                try
                {
                    // Only an image longer than 512 bytes counts as a tile. After five attempts 20
                    // ms apart, the method falls through and returns null.
                    for (int tryInt = 0; tryInt < 5; tryInt++)
                    {
                        img = cmapviewport.GetMapImage(mapinfo.MapTileInfo.TileDataSource.Aux2 + ".HDF", TileStartLevel, hang, curcol, curlevel, 2048, curWidth);
                        if (img != null && img.Length > 512)
                        {
                            // Any format other than exactly "PNG" is passed through
                            // Tools.FileToStream with the content type set to image/jpeg.
                            // WebOperationContext.Current being null here throws, and that error
                            // is rewrapped by the catch below.
                            if (mapinfo.MapTileInfo.Format != "PNG")
                            {
                                WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                                return Peldavia.MapGISCitySvr.Lawer.Base.Tools.FileToStream(new ImageFormat() { Format = "png", TransParent = false }, new MemoryStream(img));
                            }
                            else
                            {
                                MemoryStream ret = new MemoryStream(img);
                                ret.Flush();
                                return ret;
                            }
                        }
                        System.Threading.Thread.Sleep(20);
                    }
                }
                catch (Exception e)
                {
                    throw new FaultException("取瓦片数据失败，请检查IMS的配置，或者注意以下原因:" + e.Message);
                }

                return null;
            }
        }
        /// <summary>
        /// Matches the TileTool.DeleGate_GetTile signature so TileTool can fetch single tiles; the
        /// ints are turned back into strings for GetTile to parse again.
        /// </summary>
        public Stream _GetTile_1(string tileName, int level, int row, int col)
        {
            return GetTile(tileName, level.ToString(), row.ToString(), col.ToString());
        }
        //按照bbox取瓦片
        public Stream GetTileByBound(string tileServerName, string bbox, string size, string format, bool transparent, int imageSR, int bboxSR, ExportEnum f)
        {
            //验证输入
            if (string.IsNullOrEmpty(tileServerName) || string.IsNullOrEmpty(format))
                return null;
            // bbox needs at least four comma-separated numbers in XMin,YMin,XMax,YMax order; a
            // null bbox or size throws.
            string[] bs = bbox.Split(new char[] { ',' });
            string[] si = size.Split(new char[] { ',' });

            MapInfo InfoMap = SvrTool.GetMapInfo(tileServerName);

            MemoryStream mss = new MemoryStream();

            //组织输入Envelope;
            //如果有同比例的宽高点，那么代表是标准输出，直接获取相应级数的瓦片
            TileTool ctiletool = new TileTool();
            Envelope env = new Envelope();
            env.XMin = double.Parse(bs[0]);
            env.YMin = double.Parse(bs[1]);
            env.XMax = double.Parse(bs[2]);
            env.YMax = double.Parse(bs[3]);

            TileTool.DeleGate_GetTile detegate = new TileTool.DeleGate_GetTile(_GetTile_1);
            System.Drawing.Bitmap bmap;
            // A two-part size is the output width and height, and level -1 is passed to
            // GetTileByRect. Otherwise parts 2 and 3 give the output size and a level is chosen
            // first.
            if (si.Count() == 2)
            {
                ImageFormat format0 = new ImageFormat();
                format0.Weight = int.Parse(si[0]);
                format0.Height = int.Parse(si[1]);
                format0.TransParent = transparent;
                format0.Format = format;

                bmap = ctiletool.GetTileByRect(tileServerName, InfoMap.MapTileInfo, env, format0, -1, detegate, 0);
            }
            else
            {
                //动态投影

                //计算最小的分辨率
                double resolution = clipResolution(Math.Max((env.XMax - env.XMin) * Double.Parse(si[0]) / Double.Parse(si[2]) / Double.Parse(si[0]), (env.YMax - env.YMin) * Double.Parse(si[1]) / Double.Parse(si[3]) / Double.Parse(si[1])), InfoMap);
                //获取最近分辨率的层级
                int curlevel = getLevelByNearestPixelsize(resolution, InfoMap);
                // In the resolution above, si[0] and si[1] cancel, leaving extent divided by
                // output pixels per axis. An extent 1000 wide at si[2]=500 gives 2, and the larger
                // of the x and y values is clamped and then matched to a level.
                ImageFormat format0 = new ImageFormat();
                format0.Weight = int.Parse(si[2]);
                format0.Height = int.Parse(si[3]);
                format0.TransParent = transparent;
                format0.Format = format;
                bmap = ctiletool.GetTileByRect(tileServerName, InfoMap.MapTileInfo, env, format0, curlevel, detegate, 0);
            }
            // The result is always PNG whatever format was asked for; copying the bytes into a new
            // stream gives a stream positioned at its start.
            bmap.Save(mss, System.Drawing.Imaging.ImageFormat.Png);
            byte[] iii = mss.ToArray();
            mss.Flush();
            bmap.Dispose();
            return new MemoryStream(iii);
        }




        /// <summary>
        /// Keeps resolution no finer than the last Lod and no coarser than the first, skipping a
        /// bound that is NaN, and floors it at Double.Epsilon. With Lods running from 100 to 0.5, a
        /// request of 0.1 becomes 0.5.
        /// </summary>
        private double clipResolution(double resolution, MapInfo tileInfo)
        {
            if (!Double.IsNaN(tileInfo.MapTileInfo.Lods[tileInfo.MapTileInfo.Lods.Count - 1].resolution))
            {
                resolution = Math.Max(resolution, tileInfo.MapTileInfo.Lods[tileInfo.MapTileInfo.Lods.Count - 1].resolution);
            }
            if (!Double.IsNaN(tileInfo.MapTileInfo.Lods[0].resolution))
            {
                resolution = Math.Min(resolution, tileInfo.MapTileInfo.Lods[0].resolution);
            }
            if (resolution < Double.Epsilon)
            {
                resolution = Double.Epsilon;
            }
            return resolution;
        }


        /// <summary>
        /// Returns the position in Lods, not Lods[i].Level; on a tie the earlier entry is kept.
        /// </summary>
        private int getLevelByNearestPixelsize(double resolution,MapInfo tileInfo) 
        {
		    int index = 0;
		    for (int i = 0; i < tileInfo.MapTileInfo.Lods.Count; i++)
            {
                if (Math.Abs(tileInfo.MapTileInfo.Lods[i].resolution - resolution) < Math.Abs(tileInfo.MapTileInfo.Lods[index].resolution - resolution))
                {
                    index = i;
                }
		    }
		    return index;
	    }

        //判断瓦片是否存在
        private bool judgetile(string tileName, string level,
            string row, string col, string format)
        {
            // Tiles are stored as Cache\Layers\name\level\row\col.format under AppDataPath. On a
            // miss the row directory is created, a no-op if it already exists, so a following
            // write can succeed.
            string curpath = EnvironmentTool.AppDataPath + @"Cache\Layers\" + tileName + @"\" + level + @"\" + row + "";
            if (File.Exists(curpath + @"\" + col + "." + format + ""))
            {
                return true;
            }
            else
            {
                DirectoryInfo di = new DirectoryInfo(curpath);
                di.Create();
                return false;
            }
        }

        private static System.Object syncRoot = new System.Object();
        private void ThreadOperation(object sender, EventArgs e)
        {
            // sender must be a boxed writeio; locking on the iowrite type object makes every save
            // through this method run one at a time.
            lock (typeof(iowrite))
            {
                iowrite res = new iowrite();
                res.write((writeio)sender);
            }
        }
    }
}
