/*
 * Proxies tile and service-info requests to a remote tile REST service at a given host and port,
 * building the URL from the map service name and tile address and returning the remote response
 * stream to the caller.
 */
using System;
using System.IO;
using System.Net;
using Robot;
using System.ServiceModel.Web;

namespace CityServer.MapServer.supportClasses
{
    public class CivTileService
    {
        public static Stream GetTile(
                string mapServiceName,
                string ip,
                int port,
                string level,
                string row,
                string col,
                out string etag)
        {
            string url = "";
            etag = "";
            try
            {
                //强制缓存
                DateTime lastModifiedDate = new DateTime(2015, 1, 1);
                // When the client's conditional headers match the fixed last-modified value this
                // throws a WebFaultException with 304 Not Modified, which the catch below rethrows
                // so the client keeps its cached tile.
                WebOperationContext.Current.IncomingRequest.CheckConditionalRetrieve(lastModifiedDate);
                url = @"http://" + ip + ":" + port + @"/CityInterface/Services/Peldavia_MapGISCitySvr_Tile/REST/TileREST.svc/" + mapServiceName + "/MapServer/tile/" + level + "/" + row + "/" + col;
                
                HttpWebRequest webRequest = (HttpWebRequest)System.Net.WebRequest.Create(url);
                webRequest.Method = "GET";
                webRequest.Timeout = 3000;
                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                //由于小于1900年的时间写入报错，改为强制缓存,必须有数据不然会报错
                if (webResponse.StatusCode != HttpStatusCode.RequestTimeout)
                    WebOperationContext.Current.OutgoingResponse.LastModified = lastModifiedDate;

                // The remote ETag goes back through etag and the caller owns the returned stream;
                // other failures, including the 3-second timeout, are logged with the URL and give
                // null.
                etag = webResponse.Headers["ETag"];
                return webResponse.GetResponseStream();
            }
            catch (WebFaultException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Robot.AppUtil.WriteLog("[" + url + "]" + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Opens the service metadata URL with no error handling here, so network failures reach
        /// the caller.
        /// </summary>
        public static Stream GetTileInfo(string mapServiceName, string ip, int port)
        {
            string url = @"http://" + ip + ":" + port + @"/CityInterface/Services/Peldavia_MapGISCitySvr_Tile/REST/TileREST.svc/" + mapServiceName + "/MapServer";
            WebClient client = new WebClient();

            return client.OpenRead(url);
        }
    }
}
