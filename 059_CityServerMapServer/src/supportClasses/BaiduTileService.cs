/*
 * Fetches map tiles and coordinate conversions from a remote web service by relaying each request
 * through a proxy endpoint. Every outgoing request is built as a complete target URL, encoded to
 * bytes and POSTed to the proxy's /CommonProxy path, and the proxy's response is either returned
 * as a stream or read as text. GetTile takes its style value from the map service info looked up
 * by name, while GeoConv2 fills a configured URL template with a key and encoded coordinates and
 * deserializes the JSON reply into GeoConvData. A static TileInfo describes a grid of 256-pixel
 * tiles whose resolution halves with each level.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9.supportClasses;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Web;

namespace CityServer.MapServer.supportClasses
{
    public class BaiduTileService
    {
        public static Stream GetTile(string mapServerName, int level, int row, int col)
        {
           // Placeholders are filled as {0} column, {1} row, {2} zoom level and {3} the style
           // taken from the service's mapName.
           string Url = "http://online2.map.bdimg.com/tile/?qt=tile&x={0}&y={1}&z={2}&scaler=1&&styles={3}";
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            // The caller's level is shifted by ten before it goes into the URL, so level 0
            // requests zoom 10 and level 5 requests zoom 15.
            level = level + 10;
            Url = string.Format(Url, col, row, level, msi.mapName);
            // The proxy receives the target URL itself as the POST body, encoded with the system
            // default code page.
            byte[] byteArray = Encoding.Default.GetBytes(Url); //转化
            HttpWebRequest webRequest = WebRequest.Create(CityServerProxyConfig.Url + @"/CommonProxy") as HttpWebRequest;
            webRequest.Method = "POST";
            Stream postStream = webRequest.GetRequestStream();
            postStream.Write(byteArray, 0, byteArray.Length);
            // The caller gets the proxy's response stream and is responsible for reading and
            // disposing it.
            var Response = webRequest.GetResponse();
            return Response.GetResponseStream();
        }
        /// <summary>
        /// Returns null both when no URL template is configured and when proxy use is switched off;
        /// a request is made only on the proxied path.
        /// </summary>
        private static GeoConvData GeoConv2(string coords)
        {
            string responseStr = string.Empty;
            string url = BaiduAPIConfig.GeoConvUrl2;
            if (url != null)
            {
                // The key goes into the template's first placeholder and the URL-encoded
                // coordinate string into the second.
                url = string.Format(url, BaiduAPIConfig.AK, HttpUtility.UrlEncode(coords));
                if (CityServerProxyConfig.UseProxy)
                {
                    byte[] byteArray = Encoding.Default.GetBytes(url); //转化
                    HttpWebRequest webRequest = WebRequest.Create(CityServerProxyConfig.Url + @"/CommonProxy") as HttpWebRequest;
                    webRequest.Method = "POST";
                    Stream postStream = webRequest.GetRequestStream();
                    postStream.Write(byteArray, 0, byteArray.Length);
                    var Response = webRequest.GetResponse();
                    Stream postData = Response.GetResponseStream();
                    using (StreamReader sr = new StreamReader(postData))
                    {
                        responseStr = sr.ReadToEnd();
                    }
                    // The reply is expected to carry a numeric status and a result array of x/y
                    // pairs, matching the GeoConvData shape.
                    return JsonConvert.DeserializeObject(responseStr, typeof(GeoConvData)) as GeoConvData;
                }
            }
            return null;
        }

        
        /// <summary>
        /// Each level halves the resolution of the one before, from 262144 at level 0 down to 0.5
        /// at level 19, and the scale halves alongside it; level 0 leaves scale unset.
        /// </summary>
        static TileInfo bdTileInfo = new TileInfo
        {
            dpi = 96,
            format = "png",
            rows = 256,
            cols = 256,
            origin = new MapPoint { x = 0, y = 0 },
            lods = new List<LOD> {                
                new LOD { level = 0, resolution = 262144, },
                new LOD { level = 1, resolution = 131072, scale = 295828763.795777 },
                new LOD { level = 2, resolution = 65536, scale = 147914381.897889 },
                new LOD { level = 3, resolution = 32768, scale = 73957190.9489445 },
                new LOD { level = 4, resolution = 16384, scale = 36978595.4744723  },
                new LOD { level = 5, resolution = 8192, scale = 18489297.7372361  },
                new LOD { level = 6, resolution = 4096, scale = 9244648.86861804  },
                new LOD { level = 7, resolution = 2048, scale = 4622324.43430903 },
                new LOD { level = 8, resolution = 1024, scale = 2311162.21715451  },
                new LOD { level = 9, resolution = 512, scale = 1155581.10857726  },
                new LOD { level = 10, resolution = 256, scale = 577790.554288629  },
                new LOD { level = 11, resolution = 128, scale = 288895.277144314  },
                new LOD { level = 12, resolution = 64, scale = 144447.638572157  },
                new LOD { level = 13, resolution = 32, scale = 72223.8192860786  },
                new LOD { level = 14, resolution = 16, scale = 36111.9096430393  },
                new LOD { level = 15, resolution = 8, scale = 18055.9548215196  },
                new LOD { level = 16, resolution = 4, scale = 9027.97741075982  },
                new LOD { level = 17, resolution = 2, scale = 4513.98870537991  },
                new LOD { level = 18, resolution = 1, scale = 2256.99435268995  },
                new LOD { level = 19, resolution = 0.5, scale = 1128.49717634498 },
            }
        };

    }

    /// <summary>
    /// Target shape for the JSON reply of the coordinate conversion call.
    /// </summary>
    class GeoConvData
    {
        public int status { set; get; }
        public List<XYLocation> result { set; get; }
    }

    class XYLocation
    {
        public double x { set; get; }
        public double y { set; get; }
    }

    public class ServicePlaceInfo
    {
        public int ID;
        public string Name;
        public string State;
        public string Geometry;
    }
}
