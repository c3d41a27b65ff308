using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.StatOper;
using CityServer.MapServer.supportClasses;
using Newtonsoft.Json;

namespace CityServer.MapServer
{
    /// <summary>
    /// The GIS server's collection of a layer's devices (EquipmentCollect) area by area, and of every
    /// layer over the whole map; the pipe networks' devices by the values of fields.
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// The layer's devices in each area: the areas are the features of the layer areaLayerName of the map
        /// service areaServerName (this one when none is given), each named by its field areaNameField, or with
        /// isPatrolArea true the patrol areas in use (CIV_PATROL_AREA, as 030 reads them). A list of
        /// {areaName, featureSet}; an area layer the service lacks is not found, a name field it lacks is refused.
        /// </summary>
        public Message EquipmentCollect2(string mapServerName, string layerId, string areaServerName, string areaLayerName, string areaNameField, string isPatrolArea)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            List<KeyValuePair<string, Geometry>> areas = new List<KeyValuePair<string, Geometry>>();
            if (isPatrolArea == "true")
            {
                string err;
                DataTable dt = DataBaseHelper.ExecuteDataTable("select [NAME], [AREAPOLYGON] from [CIV_PATROL_AREA] where [ISEXIST] = 1 and AREATYPE = 0 order by [ID]", out err);
                foreach (DataRow dr in dt.Rows)
                {
                    areas.Add(new KeyValuePair<string, Geometry>(dr["NAME"].ToString(), Polygon.fromJSON(dr["AREAPOLYGON"].ToString())));
                }
            }
            else
            {
                MapServiceInfo areaService = string.IsNullOrEmpty(areaServerName) ? msi : GISServerK9ClientUtils.GetMapServiceInfoByName(areaServerName);
                LayerDetails areaLayer = areaService.GetLayerDetails(areaLayerName);
                if (areaLayer == null)
                    throw new WebFaultException(System.Net.HttpStatusCode.NotFound);
                List<Field> nameField = areaLayer.fields.Where(fd => fd.name == areaNameField).ToList();
                if (nameField.Count == 0)
                    throw new WebFaultException(System.Net.HttpStatusCode.BadRequest);
                QueryOperClient areaClient = new QueryOperClient(areaService.GetGISServerIP(), areaService.GetGISServerPort(), ClientInfo.GetClientIP());
                foreach (Feature area in areaClient.AttQuery(areaService.mapName, areaLayer.id, areaLayer.geometryType, null, nameField, null, null, true))
                {
                    areas.Add(new KeyValuePair<string, Geometry>(Convert.ToString(area.attributes[areaNameField]), area.geometry));
                }
            }
            var results = areas.Where(a => a.Value is Polygon)
                .Select(a => new { areaName = a.Key, featureSet = qoc.EquipmentCollect(msi.mapName, Int32.Parse(layerId), a.Value, "civGeometryPolygon") }).ToList();
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
        }

        public Message EquipmentCollect2Post(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return EquipmentCollect2(mapServerName, layerId, p["areaServerName"], p["areaLayerName"], p["areaNameField"], p["isPatrolArea"]);
        }

        /// <summary>
        /// The layer's devices in the area whose date (the field staDateField) lies from startTime to endTime (either
        /// may be left out): a feature set of a row, the layer's name (图层名称) and 统计结果, the lines' length or
        /// the other devices' count, as EquipmentCollect answers.
        /// </summary>
        public Message EquipmentCollect4(string mapServerName, string layerId, string startTime, string endTime, string geometryType, string geometry, string staDateField)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            LayerDetails details = msi.GetLayerDetails(Int32.Parse(layerId));
            if (details == null)
                throw new WebFaultException(System.Net.HttpStatusCode.NotFound);
            List<string> where = new List<string>();
            if (!string.IsNullOrEmpty(staDateField) && !string.IsNullOrEmpty(startTime))
                where.Add(staDateField + " >= '" + startTime.Replace("'", "''") + "'");
            if (!string.IsNullOrEmpty(staDateField) && !string.IsNullOrEmpty(endTime))
                where.Add(staDateField + " <= '" + endTime.Replace("'", "''") + "'");
            bool lines = details.geometryType == "civGeometryPolyline";
            List<Field> fields = details.fields.Where(fd => fd.name != "OID" && fd.name != "ElemID").ToList();
            List<Feature> found = qoc.AttQuery(msi.mapName, details.id, details.geometryType, string.Join(" and ", where), fields, geometryType,
                GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType), lines);
            double result = lines
                ? found.Select(f => f.geometry as Polyline).Where(l => l != null).Sum(l => l.paths.Sum(p => p.Zip(p.Skip(1), (a, b) => Math.Sqrt((a[0] - b[0]) * (a[0] - b[0]) + (a[1] - b[1]) * (a[1] - b[1]))).Sum()))
                : found.Count;
            FeatureSet set = new FeatureSet
            {
                fields = new List<Field> { new Field { name = "图层名称", alias = "图层名称", type = "civFieldTypeString", visible = true }, new Field { name = "统计结果", alias = "统计结果", type = "civFieldTypeString", visible = true } },
                features = new List<Feature> { new Feature { attributes = new Dictionary<string, object> { { "图层名称", details.name }, { "统计结果", Math.Round(result, 3).ToString() } } } }
            };
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(set), "application/json; charset=utf-8");
        }

        public Message EquipmentCollect4Post(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return EquipmentCollect4(mapServerName, layerId, p["startTime"], p["endTime"], p["geometryType"], p["geometry"], p["staDateField"]);
        }

        /// <summary>
        /// The devices of the pipe networks named (comma-separated) in the area that meet the condition, by the
        /// values of each field asked: a network's lines' length a value and its other devices' count a value.
        /// </summary>
        public Message DevCollectByNetComField(string mapServerName, string netNames, string fields, string geometry, string geometryType, string where)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            List<NetStatResult> results = qoc.DevCollectByNetComField(msi.mapName, GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType), geometryType, netNames, fields, where);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results ?? new List<NetStatResult>()), "application/json; charset=utf-8");
        }

        public Message DevCollectByNetComFieldPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return DevCollectByNetComField(mapServerName, p["netNames"], p["fields"], p["geometry"], p["geometryType"], p["where"]);
        }

        /// <summary>The devices of every layer of the map over the whole map: one feature set of their rows (图层名称, 统计结果).</summary>
        public Message EquipmentCollect3(string mapServerName)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            FeatureSet all = null;
            foreach (LayerInfo layer in msi.layers.Where(l => l.subLayerIds == null || l.subLayerIds.Count == 0))
            {
                FeatureSet set = qoc.EquipmentCollect(msi.mapName, layer.id, null, null);
                if (set == null)
                    continue;
                if (all == null)
                    all = set;
                else
                    all.features.AddRange(set.features);
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(all), "application/json; charset=utf-8");
        }
    }
}
