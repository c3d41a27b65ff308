/*
 * Checks and sets up tile map services. Two methods probe the tile REST service under a site
 * address: one fetches a named service's MapServer description and the other fetches one tile
 * image. A third reads the tile list from an IMS server into a ListBox. The last two fill a
 * MapInfo with the data-source ip, port and GIS name and hand it to Tile to write the service
 * configuration. No method shares state with another, so they can be called in any order. Most
 * failures come back as an empty string, false, or a ReturnInfo with success false and a message.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Net;
using System.IO;
using System.Text;

using Peldavia.MapGISCitySvr.Lawer.Map;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public class TileTool
    {
        /// <summary>
        /// 测试瓦片是否创建成功
        /// </summary>
        /// <param name="serverName">服务名</param>
        /// <param name="virtualPath">站点地址</param>
        /// <returns></returns>
        public string TestTileInforFromServerName(string serverName, string virtualPath)
        {

            // The text is decoded as UTF-8. Any failure, from building the Uri to downloading,
            // returns "", so callers cannot tell a failed request from an empty reply.
            WebClient web = new WebClient();
            string str = "";
            try
            {

                web.Encoding = Encoding.UTF8;
                Uri serverURI = new Uri(virtualPath + "/Services/Peldavia_MapGISCitySvr_Tile/REST/TileREST.svc/" + serverName + "/MapServer");
                str = web.DownloadString(serverURI);
            }
            catch
            {
                return "";
            }
            return str;
        }

        public bool TestTileImgFromServerName(string serverName,string level,string row,string col,string virtualPath,string appPath)
        {
            WebClient web = new WebClient();
            try
            {
                // The tile address is the service's MapServer path followed by Tile/level/row/col.
                // The strings are joined as given, so for level 0, row 1 and col 2 it ends in
                // /Tile/0/1/2.
                Uri serverURI = new Uri(virtualPath + "/Services/Peldavia_MapGISCitySvr_Tile/REST/TileREST.svc/" + serverName + "/MapServer/Tile/" + level + "/" + row + "/" + col);
                byte[] pic = web.DownloadData(serverURI);
                // A reply of 10 bytes or fewer counts as no tile. Only a larger reply is saved to
                // pic/TileTest.png under appPath.
                if (pic != null && pic.Length > 10)
                {
                    // Any earlier test image is deleted first, so the file left on disk always
                    // comes from this probe.
                    if (System.IO.File.Exists(appPath + "/pic/TileTest.png"))
                    {
                        System.IO.File.Delete(appPath + "/pic/TileTest.png");
                    }
                    Helptool tool = new Helptool();
                    if (tool.CreateFile(appPath + "/pic/TileTest.png", pic))
                        return true;
                    return false;
                }
                return false;
            }
            catch
            {
                return false;
            }

        }
        //读取IMS服务器上的瓦片列表
        public ReturnInfo GetTileInfoListFromIMS(string ip, string port, ListBox listBox)
        {
            string m_TileSvr_IP = ip;
            string m_TileSvr_Port = port;
            // The list is requested over plain HTTP from the sds/0 path with
            // methodName=gethdflist, using the process's default credentials.
            WebRequest request = WebRequest.Create(@"http://" + @m_TileSvr_IP + ":" + @m_TileSvr_Port + @"/sds/0/?methodName=gethdflist");
            request.Credentials = CredentialCache.DefaultCredentials;
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch
            {
                return new ReturnInfo(false, "读取瓦片服务器错误,可能是ip或端口不正确");
            }
            string strInfo;
            // Only a status description of exactly "OK" is accepted; any other status returns the
            // same error as a connection failure.
            if ("OK" == response.StatusDescription)
            {
                Stream dataStream = response.GetResponseStream();		//得到回写的字节流
                StreamReader reader = new StreamReader(dataStream);
                strInfo = reader.ReadToEnd();
                dataStream.Close();
                response.Close();
                reader.Close();
            }
            else
            {
                return new ReturnInfo(false, "读取瓦片服务器错误,可能是ip或端口不正确");
            }
            // The reply is one comma-separated list. Each piece becomes a ListBox item, appended
            // after any items already there. An empty reply adds one empty item, and a trailing
            // comma adds an empty item at the end.
            string[] t = strInfo.Split(',');
            for (int i = 0; i < t.Length; i++)
            {
                listBox.Items.Add(t[i].ToString());
            }
            return new ReturnInfo(true, "");
        }
        //创建瓦片服务配置文件
        public ReturnInfo CreateTileConfig(string serverName, string describe, string ip, string port, string gisname, string path_config, string type, string arcgisCachePath, string arcgisCacheExtent)
        {
            // The ip, port and GIS name travel to Tile inside the MapInfo's TileDataSource fields
            // DSN, Aux1 and Aux2.
            MapInfo info = new MapInfo();
            info.MapTileInfo.TileDataSource.DSN = ip;
            info.MapTileInfo.TileDataSource.Aux1 = port;
            info.MapTileInfo.TileDataSource.Aux2 = gisname;
            Tile m_Tile = new Tile();
            try
            {
                return m_Tile._SetTileConfig(info, serverName, describe, path_config, type, arcgisCachePath, arcgisCacheExtent);
            }
            catch (Exception er)
            {
                return new ReturnInfo(false, er.Message);
            }
        }


        //新瓦片配置服务
        public ReturnInfo CreateTileConfig_Reset(string serverName, string describe, string ip, string port, string gisname, string path_config, string type, string arcgisCachePath, string arcgisCacheExtent)
        {
            MapInfo info = new MapInfo();
            info.MapTileInfo.TileDataSource.DSN = ip;
            info.MapTileInfo.TileDataSource.Aux1 = port;
            info.MapTileInfo.TileDataSource.Aux2 = gisname;
            Tile m_Tile = new Tile();
            ReturnInfo returnInfo;
            try
            {
                // The type must match exactly and is case-sensitive. The ArcGIS cache path and
                // extent are used only for "ARCGISCache", and every branch passes true as the
                // final flag.
                switch (type)
                {
                    case "IMS":
                        returnInfo = m_Tile.CreateTileConfig_IMS(info, serverName, describe, path_config, true);
                        break;
                    case "MAPGISK9":
                        returnInfo = m_Tile.CreateTileConfig_MAPGISK9(info, serverName, describe, path_config, true);
                        break;
                    case "ARCGISCache":
                        returnInfo = m_Tile.CreateTileConfig_ARCGISCache(info, serverName, describe, path_config, arcgisCachePath, arcgisCacheExtent, true);
                        break;
                    default:
                        returnInfo = new ReturnInfo(false, "类型错误");
                        break;
                }
            }
            catch (Exception e)
            {
                // An exception from Tile becomes a failed ReturnInfo carrying the exception
                // message.
                returnInfo = new ReturnInfo(false, e.Message);
            }
            return returnInfo;
        }
    }
}
