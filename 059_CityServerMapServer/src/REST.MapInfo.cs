/*
 * Answers the map service's metadata requests. Every GetMapInfo variant, whether from a GET query,
 * a POST form or the fixed OpenLayers call, goes through GetMapInfo. GetMapInfo clones the service
 * info from GISServerK9ClientUtils, narrows its layers with LayerFilter and writes JSON or JSONP.
 * The dynamic annotation list also starts with LayerFilter, so annotation layers come only from
 * layers the caller's roles keep. Legend and layer details read the service info directly, with no
 * role filtering. PostParams decodes POST bodies as UTF-8 form fields.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;
using Newtonsoft.Json;

namespace CityServer.MapServer
{
    /// <summary>
    /// The map service's metadata: the service (its layers as the caller's layer roles grant them,
    /// or its dynamic annotation layers), a layer's details, the legend and the dynamic annotation
    /// layers that the GIS server keeps for the map.
    /// </summary>
    public partial class REST
    {
        public Message GetMapInfo(string mapServerName, string callback, string client, string token, string f, string annotation)
        {
            // LayerFilter reassigns layers and subLayerIds on the object it is given, so it works
            // on the clone rather than on the object GetMapInfoByName returns.
            MapServiceInfo msinfo = LayerFilter(mapServerName, GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName).Clone(), client, token);
            // Any non-empty annotation value switches the reply to the annotation list and reports
            // hasAnnotation as false. A service whose layers are null keeps them null.
            if (!string.IsNullOrEmpty(annotation))
            {
                msinfo.hasAnnotation = false;
                if (msinfo.layers != null)
                {
                    // This builds its own filtered clone, so the role filter is applied again
                    // rather than reusing msinfo's layers.
                    msinfo.layers = GetDynamicAnnotationListForGetMapInfo(mapServerName, client, token, f);
                }
            }
            return JsonOrJsonp(JsonConvert.SerializeObject(msinfo), callback);
        }

        public Message GetMapInfo2(string mapServerName, string callback, string client, string token, string f, string annotation)
        {
            return GetMapInfo(mapServerName, callback, client, token, f, annotation);
        }

        public Message GetMapInfoPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return GetMapInfo(mapServerName, p["callback"], p["client"], p["token"], p["f"], p["annotation"]);
        }

        /// <summary>
        /// With no token LayerFilter keeps every layer, and with no callback the reply is plain
        /// JSON.
        /// </summary>
        public Message GetMapInfoforOpenLayers(string mapServerName)
        {
            return GetMapInfo(mapServerName, null, null, null, "json", null);
        }

        public Message GetMapInfoSuperMap(string mapServerName, string callback, string client, string token, string f, string annotation, string superIp, string superPort, string superRestName)
        {
            return GetMapInfo(mapServerName, callback, client, token, f, annotation);
        }

        /// <summary>
        /// The service's layers that the caller's layer roles of the client's map service
        /// (LayerRole_Info.visible "client_mapServerName") hold; all of them when the token has no
        /// such role. A group layer stays while one of its sub-layers does.
        /// </summary>
        public MapServiceInfo LayerFilter(string mapServerName, MapServiceInfo msinfo, string client, string token)
        {
            // Without a token, or without layers, there is nothing to filter and every layer is
            // returned.
            if (string.IsNullOrEmpty(token) || msinfo.layers == null)
                return msinfo;
            // Collects the layer names granted through the token's user and roles, counting only
            // roles whose visible field is client + "_" + map name. For example, client "web" and
            // map "city" match "web_city", and a null client matches "_city".
            DataTable granted = DataBaseHelper.ExecuteDataTable(
                "select LayerName from LayerRole_Role_Layer where MapServerName = @map and LayerRoleID in (select r.LayerRoleID from LayerRole_User_LayerRole r, LayerRole_Info i, FLOW_USERS u " +
                "where r.LayerRoleID = i.LayerRoleID and r.UserID = u.用户ID and u.token = @token and i.visible = @system)",
                DbPara.New("map", mapServerName), DbPara.New("token", token), DbPara.New("system", (client ?? "") + "_" + mapServerName));
            // A token with no grant for this client and map sees every layer, not none.
            if (granted == null || granted.Rows.Count == 0)
                return msinfo;
            HashSet<string> names = new HashSet<string>(granted.Rows.Cast<DataRow>().Select(r => r["LayerName"].ToString()));
            List<LayerInfo> kept = msinfo.layers.Where(l => names.Contains(l.name)).ToList();
            // The candidate groups are fixed by ToList before any are added, so only parents of
            // directly granted layers join. For example, if layer 3 is granted and group 1 has
            // subLayerIds [2, 3], group 1 is kept, but a group above group 1 is not unless it is
            // granted itself.
            foreach (LayerInfo group in msinfo.layers.Where(l => l.subLayerIds != null && l.subLayerIds.Any(id => kept.Exists(k => k.id == id))).ToList())
            {
                if (!kept.Contains(group))
                    kept.Add(group);
            }
            // Filtering msinfo.layers rather than returning kept keeps the service's own layer
            // order.
            msinfo.layers = msinfo.layers.Where(kept.Contains).ToList();
            foreach (LayerInfo layer in msinfo.layers.Where(l => l.subLayerIds != null))
            {
                // Continuing the example, group 1 now lists only [3], so clients never see an id
                // that is missing from layers.
                layer.subLayerIds = layer.subLayerIds.Where(id => kept.Exists(k => k.id == id)).ToList();
            }
            return msinfo;
        }

        /// <summary>
        /// The layers of the service (as the caller's layer roles grant them) that carry the GIS
        /// server's dynamic annotation, named and shown as the server keeps them.
        /// </summary>
        public List<LayerInfo> GetDynamicAnnotationListForGetMapInfo(string mapServerName, string client, string token, string f)
        {
            MapServiceInfo msinfo = LayerFilter(mapServerName, GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName).Clone(), client, token);
            MapServerClient mapClient = new MapServerClient(mapServerName, ClientInfo.GetClientIP());
            // A null reply from the GIS server becomes an empty list, so callers serialise []
            // rather than null.
            return mapClient.GetDynamicAnnotationList(msinfo.mapName, msinfo.layers) ?? new List<LayerInfo>();
        }

        public List<LayerInfo> GetDynamicAnnotationList(string mapServerName, string client, string token, string f)
        {
            return GetDynamicAnnotationListForGetMapInfo(mapServerName, client, token, f);
        }

        public Message GetDynamicAnnotationListPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(GetDynamicAnnotationList(mapServerName, p["client"], p["token"], p["f"])), "application/json; charset=utf-8");
        }

        public LayerDetails GetLayerDetails(string mapServerName, string layerId, string f)
        {
            int id;
            // Both a non-numeric id and an id the service has no details for give 404.
            LayerDetails details = int.TryParse(layerId, out id) ? GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName).GetLayerDetails(id) : null;
            if (details == null)
                throw new WebFaultException(System.Net.HttpStatusCode.NotFound);
            return details;
        }

        public LayerDetails GetLayerDetailsPost(string mapServerName, string layerId, Stream requestStream)
        {
            return GetLayerDetails(mapServerName, layerId, PostParams(requestStream)["f"]);
        }

        /// <summary>
        /// The legend of each layer that has a symbol image (the service file's base64 icon), in
        /// the service's layer order: {"layers": [{layerId, layerName, legend: [{label, imageData}]}]}.
        /// </summary>
        public Message Legend(string mapServerName, string f)
        {
            MapServiceInfo msinfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            List<LayerLegend> legends = new List<LayerLegend>();
            foreach (LayerInfo layer in msinfo.layers ?? new List<LayerInfo>())
            {
                // A layer without an icon gets no legend entry at all.
                if (string.IsNullOrEmpty(layer.base64IconData))
                    continue;
                LayerDetails details = msinfo.GetLayerDetails(layer.id);
                legends.Add(new LayerLegend
                {
                    layerId = layer.id,
                    layerName = layer.name,
                    layerType = details != null ? details.type : null,
                    minScale = layer.minScale,
                    maxScale = layer.maxScale,
                    legend = new List<LegendInfo> { new LegendInfo { label = "", url = "", imageData = layer.base64IconData, contentType = "image/png", width = 16, height = 16 } }
                });
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(new { layers = legends }), "application/json; charset=utf-8");
        }

        /// <summary>The form fields of a POST body.</summary>
        private static NameValueCollection PostParams(Stream requestStream)
        {
            // Disposing the reader also closes the request stream. Keys missing from the body
            // later read as null.
            using (StreamReader reader = new StreamReader(requestStream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
        }

        /// <summary>JSON, or with a callback the script that calls it with the JSON.</summary>
        private static Message JsonOrJsonp(string json, string callback)
        {
            // The callback name is placed around the JSON as given, so callback "cb" yields
            // cb({...}) as JavaScript.
            if (!string.IsNullOrEmpty(callback))
                return WebOperationContext.Current.CreateTextResponse(callback + "(" + json + ")", "application/javascript; charset=utf-8");
            return WebOperationContext.Current.CreateTextResponse(json, "application/json; charset=utf-8");
        }
    }
}
