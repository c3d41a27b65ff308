/*
 * Fetches a raster tile from a public online map service through the configured proxy: it builds
 * the tile URL for the Map, Image or POI layer, posts that URL as the request body to the proxy
 * endpoint and returns the proxy's response stream.
 */
using System.IO;
using System.Net;
using System.ServiceModel.Web;
using System.Text;
using CityServer.Lawer;

namespace CityServer.MapServer.supportClasses
{
    public class GoogleTileService
    {
        public static Stream GetTile(string mapName, int level, int row, int col)
        {

            // The s parameter is the first (3·col + row) mod 8 letters of a fixed word, from 0 to
            // 7 characters; col 1 and row 2 give five letters. col mod 4 picks one of four host
            // names.
            string serverLetter = @"Galileo".Substring(0, (3 * col + row) % 8);
            string url = "";
            if (mapName == "Map")
            {
                url = @"http://mt" + col % 4 + ".google.cn/vt/lyrs=m@158000000&hl=zh-CN&gl=cn&x=" + col + "&y=" + row + "&z=" + level + "&s=" + serverLetter;

            }
            else if (mapName == "Image")
            {
                url = @"http://mt" + col % 4 + ".google.cn/vt/lyrs=s@150&hl=zh-CN&gl=cn&x=" + col + "&y=" + row + "&z=" + level + "&s=" + serverLetter;
            }
            else if (mapName == "POI")
            {
                url = @"http://mt" + col % 4 + ".google.cn/vt/imgtp=png32&lyrs=h@169000000&hl=zh-CN&gl=cn&x=" + col + "&y=" + row + "&z=" + level + "&s=" + serverLetter;
            }

            // Any other mapName leaves url empty and the empty body is still posted; the URL text
            // is encoded with the system default code page.
            byte[] b = System.Text.Encoding.Default.GetBytes(url);
#pragma warning disable SYSLIB0014 // 类型或成员已过时
            HttpWebRequest httpRequset = WebRequest.Create(CityServerProxyConfig.Url + "/GoogleMapPorxy") as HttpWebRequest;
#pragma warning restore SYSLIB0014 // 类型或成员已过时
            httpRequset.Method = "POST";
            Stream stream = httpRequset.GetRequestStream();
            stream.Write(b, 0, b.Length);

            WebResponse httpResposne = httpRequset.GetResponse();

            Stream stream3 = httpResposne.GetResponseStream();

            return stream3;
        }
    }
}
