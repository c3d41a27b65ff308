/*
 * Answers hydrant queries for a named map service. It picks the service's layers tagged with the
 * hydrant meta type, or failing that the layers named 消防栓 or 消火栓, and asks the GIS server for what
 * lies inside the given geometry. With returnIdsOnly set to "true", only the first matching layer
 * is queried, for object ids. Otherwise every matching layer is queried for features, and the
 * reply is described by the first layer's details and the fields outFields selects. The POST
 * variant reads the same parameters from a form body and calls the GET method. Every reply, errors
 * included, is JSON text.
 */
using System.Collections.Generic;
using System.IO;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.MapServer.supportClasses;
using Newtonsoft.Json;

namespace CityServer.MapServer
{
    /// <summary>
    /// The hydrants in an area: the map's hydrant layers (by their meta type, else by the names
    /// 消防栓/消火栓), their ids or their features with the fields asked, as 028's copy of this
    /// operation has it.
    /// </summary>
    public partial class REST
    {
        public Message QueryHydrant(string mapServerName, string geometryType, string geometry, string outFields, string returnIdsOnly)
        {
            CityServer.DataTypes.MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            // The first pass keeps only layers whose meta type marks them as hydrants. FindAll
            // returns an empty list rather than null, so in practice the Count test below decides
            // the fallback.
            List<CityServer.DataTypes.LayerInfo> layers = mapService.layers.FindAll(info =>
            {
                return info.civFeatureMetaType == "civFeatureMetaTypeHydrant";
            });
            if (layers == null || layers.Count < 1)
            {
                // The fallback also keeps the meta type test, so it returns the union of named and
                // tagged layers. When it is still empty, the client gets error 1001 and no GIS
                // call is made.
                layers = mapService.layers.FindAll(info =>
                {
                    return info.name == "消防栓" || info.name == "消火栓" || info.civFeatureMetaType == "civFeatureMetaTypeHydrant";
                });
                if (layers == null || layers.Count < 1)
                {
                    Message msg = WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"没有找到消防设施图层,可能元数据未设置\",\"code\":\"1001\"}}",
                        "application/json; charset=utf-8");
                    return msg;
                }
            }
            // The first match alone supplies the layer id for the id query. It also supplies the
            // details (fields, name, geometry type) that describe the feature set, even when
            // several layers are queried together.
            int layerId = layers[0].id;
            //返回结果的fields由outFields参数的fields参数指定.
            CityServer.DataTypes.LayerDetails layerDetail = mapService.GetLayerDetails(layerId);
            // The geometry is parsed once here and used as the spatial filter by both branches.
            CityServer.DataTypes.Geometry geo = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);
            QueryOperClient client = new QueryOperClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());
            // Only the exact lowercase string "true" selects the id branch; null or any other
            // value falls through to the feature query.
            if (returnIdsOnly == "true")
            {
                try
                {
                    List<long> queryResult = client.QueryDataIDs(mapService.mapName, layerId, null, geometryType, geo);
                    string json = Newtonsoft.Json.JsonConvert.SerializeObject(queryResult);
                    // For example, ids [3,7] from layer 5 produce {"objectIds":[3,7],
                    // "layerid":5}.
                    json = "{\"objectIds\":" + json + ", \"layerid\":" + layerId + "}";
                    Message msg = WebOperationContext.Current.CreateTextResponse(json,
                        "application/json; charset=utf-8");
                    return msg;
                }
                catch (GISServerException ex)
                {
                    // A GIS server error becomes the exception's own JSON fault text instead of
                    // propagating to the host.
                    Message msg = WebOperationContext.Current.CreateTextResponse(ex.ToJSONFault(),
                        "application/json; charset=utf-8");
                    return msg;
                }
            }
            else
            {
                // Collects the id of every matching layer so that a single feature query spans all
                // of them.
                List<int> layers1 = new List<int>();
                foreach (CityServer.DataTypes.LayerInfo data in layers)
                {
                    layers1.Add(data.id);
                }               
                // Field names key the alias dictionary, so a filter result holding the same name
                // twice would make Add throw.
                List<CityServer.DataTypes.Field> fields = GISServerK9ClientUtils.GetFieldsByFilter(outFields, layerDetail.fields);
                CityServer.DataTypes.FeatureSet feaSet = new CityServer.DataTypes.FeatureSet();
                feaSet.fieldAliases = new Dictionary<string, string>();
                foreach (var f in fields)
                {
                    feaSet.fieldAliases.Add(f.name, f.alias);
                }
                feaSet.fields = fields;
                feaSet.layerId = layerDetail.id;
                feaSet.layerName = layerDetail.name;
                feaSet.displayFieldName = layerDetail.displayField;
                // The spatial reference is always set to wkid 4526 and is not read from the layer
                // or the service.
                feaSet.spatialReference = new CityServer.DataTypes.SpatialReference { wkid = 4526 };
                feaSet.geometryType = layerDetail.geometryType;
                feaSet.relationships = layerDetail.relationships;
                feaSet.hasMediaFile = layerDetail.hasMediaFile;
                // 不用写where语句，这里传入的筛选几何会自动过滤。
                try
                {
                    // The where clause is null because the geometry alone restricts the result.
                    feaSet.features = client.AttHydrantQuery(mapService.mapName, layers1, layerDetail.geometryType, null, fields,  geometryType, geo,true);
                }
                catch (GISServerException ex)
                {
                    // The code ErrAttQuery is answered with a fault carrying the message 无查询结果;
                    // any other code keeps its own fault text.
                    if (ex.code == "ErrAttQuery")
                    {
                        Message nohydrantMsg = WebOperationContext.Current.CreateTextResponse(ex.ToJSONFault("无查询结果"),
                            "application/json; charset=utf-8");
                        return nohydrantMsg;
                    }
                    else
                    {
                        Message errorMsg = WebOperationContext.Current.CreateTextResponse(ex.ToJSONFault(),
                           "application/json; charset=utf-8");
                        return errorMsg;
                    }
                }
                Message msg = WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(feaSet),
                    "application/json; charset=utf-8");
                return msg;
            }
        }

        public Message QueryHydrantPost(string mapServerName, Stream requestStream)
        {
            string qstring;
            // The body is decoded with Encoding.Default and parsed as a URL-encoded form, so
            // absent keys reach QueryHydrant as null.
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default))
            {
                qstring = sr.ReadToEnd();
                System.Collections.Specialized.NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(qstring);
                return QueryHydrant(mapServerName, nvc["geometryType"], nvc["geometry"], nvc["outFields"], nvc["returnIdsOnly"]);
            }
        }
    }
}
