/*
 * Fetches map tiles over HTTP from a remote tile server and gets a fresh token from a separate
 * token endpoint before each tile request. GetTile calls GetECityToken, adds the token to a URL
 * built from level, row and column, and returns the live response stream. Tile metadata comes from
 * SvrTool.GetMapInfo. Two private helpers clamp a resolution to the map's Lods and pick the
 * nearest Lods index.
 */
using System;
using System.IO;
using System.Net;
using Peldavia.MapGISCitySvr.Sample;  // 146's tile service holds ITileFactory
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.CtlCenter;
using Peldavia.MapGISCitySvr.Lawer.CtlCenter.DocConType;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 地图切片服务
    /// </summary>
    public class SelveLiaTile : ITileFactory, IServiceFactory, ICloneable
    {
        /// <summary>
        /// The shown class has no fields, so the shallow copy carries no state.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// eCityToken的字符串获取
        /// </summary>
        /// <returns>eCityToken 的字符串</returns>
        public string GetECityToken()
        {
            // If the app setting is missing, the built-in URL is used instead. The datetime query
            // value makes each request URL distinct.
            WebRequest wrtokenServer = WebRequest.Create((System.Configuration.ConfigurationManager.AppSettings["SelveLiaTokenUrl"] ?? "http://203.0.113.10:9091/token/tokentest.ashx") + "?datetime=" + DateTime.Now.ToString());
            wrtokenServer.Credentials = CredentialCache.DefaultCredentials;
            HttpWebResponse Tokenhttpres;
            try
            {
                Tokenhttpres = (HttpWebResponse)wrtokenServer.GetResponse();
            }
            catch
            {
                // Any exception from GetResponse returns an empty token. GetTile then still
                // requests the tile, with an empty token value.
                return "";
            }
            string sToken;
            // Only a status description of exactly "OK" counts as success. The whole response body
            // is taken as the token text.
            if (Tokenhttpres.StatusDescription == "OK")
            {
                Stream stream = Tokenhttpres.GetResponseStream();
                StreamReader sr = new StreamReader(stream);
                sToken = sr.ReadToEnd();
                stream.Close();
                Tokenhttpres.Close();
                sr.Close();
            }
            else
            {
                return "";
            }
            return sToken;
        }

        public MapInfo GetTileInfo(string tileServerName)
        {
            return SvrTool.GetMapInfo(tileServerName);
        }

        public Stream GetTile(string tileName, string level, string row, string col)
        {
            // A new token is requested for every tile, so each tile costs two HTTP round trips.
            string ecitytoken = GetECityToken();

            // For level "3", row "5", col "7" and token "abc", the path ends "3/5/7?token=abc".
            // The base URL must end with a slash.
            WebRequest wrtokenServer = WebRequest.Create((System.Configuration.ConfigurationManager.AppSettings["SelveLiaTileUrl"] ?? "http://203.0.113.11:8089/ServiceEngine/ecity/rest/services/dxt/MapServer/tile/") + level + "/" + row + "/" + col + "?token=" + ecitytoken);
            wrtokenServer.Credentials = CredentialCache.DefaultCredentials;
            HttpWebResponse Tokenhttpres;
            try
            {
                Tokenhttpres = (HttpWebResponse)wrtokenServer.GetResponse();
            }
            catch
            {
                return null;
            }
            if (Tokenhttpres.StatusDescription == "OK")
            {
                // The response is left open, so the caller owns the stream and must close it to
                // release the connection.
                return Tokenhttpres.GetResponseStream();
            }
            Tokenhttpres.Close();
            return null;
        }

        public Stream GetTileByBound(string tileServerName, string bbox, string size, string format, bool transparent, int imageSR, int bboxSR, ExportEnum f)
        {
            return null;
        }

        /// <summary>
        /// 裁剪比例尺
        /// </summary>
        /// <param name="resolution">图切片比例尺</param>
        /// <param name="tileInfo">含Lods层次集合的地图信息</param>
        /// <returns>裁剪后的比例尺</returns>
        private double clipResolution(double resolution, MapInfo tileInfo)
        {
            // The last Lods entry sets the lower bound and the first sets the upper bound. With
            // Lods[0]=100 and a last entry of 0.5, 200 clips to 100 and 0.1 clips to 0.5. Lods
            // must be non-empty, or the indexing throws.
            if (!double.IsNaN(tileInfo.MapTileInfo.Lods[tileInfo.MapTileInfo.Lods.Count - 1].resolution))
            {
                resolution = Math.Max(resolution, tileInfo.MapTileInfo.Lods[tileInfo.MapTileInfo.Lods.Count - 1].resolution);
            }

            if (!double.IsNaN(tileInfo.MapTileInfo.Lods[0].resolution))
            {
                resolution = Math.Min(resolution, tileInfo.MapTileInfo.Lods[0].resolution);
            }

            // If both bounds are NaN, a zero or negative input is raised to the smallest positive
            // double.
            if (resolution < double.Epsilon)
            {
                resolution = double.Epsilon;
            }

            return resolution;
        }

        /// <summary>
        /// 根据比例尺在切片图层集合中找到最接近的切片层次
        /// </summary>
        /// <param name="resolution">比例尺</param>
        /// <param name="tileInfo">含图切片图层集合的地图信息</param>
        /// <returns>切片层次</returns>
        private int getLevelByNearestPixelsize(double resolution, MapInfo tileInfo)
        {
            // Ties keep the earlier index because the comparison is strict. With Lods 100, 50, 25
            // and resolution 40, the distances are 60, 10 and 15, so the result is 1.
            int nearestRes = 0;
            for (int i = 0; i < tileInfo.MapTileInfo.Lods.Count; i++)
            {
                if (Math.Abs(tileInfo.MapTileInfo.Lods[i].resolution - resolution) < Math.Abs(tileInfo.MapTileInfo.Lods[nearestRes].resolution - resolution))
                {
                    nearestRes = i;
                }
            }
            return nearestRes;
        }
    }
}
