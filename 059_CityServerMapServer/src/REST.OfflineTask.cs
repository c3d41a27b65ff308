/*
 * Creates and downloads offline tasks for a named map service. Each method resolves the service by
 * name and opens an OfflineTaskClient on that service's GIS server IP and port, tagged with the
 * address ClientInfo.GetClientIP returns. It then passes the service's map name and the task name
 * to the client and returns the resulting OfflineTaskResult serialized as JSON. Neither method
 * catches anything, so client failures reach the service host.
 */
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;
using Newtonsoft.Json;

namespace CityServer.MapServer
{
    /// <summary>
    /// The offline tasks' check-out and download, handed to the GIS server's offline task client as
    /// their reply (ReplyOfflineTask) and upload (UploadOfflineTask) are.
    /// </summary>
    public partial class REST
    {
        public Message CreateOfflineTask(string mapServerName, string taskName)
        {
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            OfflineTaskClient offlineClient = new OfflineTaskClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());
            OfflineTaskResult result = offlineClient.CreateOfflineTask(mapService.mapName, taskName);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        public Message DownloadOfflineTask(string mapServerName, string taskName)
        {
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            OfflineTaskClient offlineClient = new OfflineTaskClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());
            // Download differs from create only in which client call it makes; it returns the
            // result object as JSON, not a file stream.
            OfflineTaskResult result = offlineClient.DownloadOfflineTask(mapService.mapName, taskName);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }
    }
}
