using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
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
    /// The statistics of a layer's features by the Lawer's statistics client: one statistic
    /// grouped by a field, in an area (the GIS server's) or over the whole layer (the GIS
    /// database's class table); the line and point layers' statistics together.
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// The statistic (count, sum, avg, max, min, stddev) of statisticField grouped by
        /// groupField, of the features that meet the condition in the area: a feature set with a
        /// row a group ("field_计数", "_求和", ...).
        /// </summary>
        public Message SimpleStatistics(string mapServerName, string layerId, string statisticField, string statisticType, string groupField, string geometry, string geometryType, string where)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            StatOperClient soc = new StatOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            string outStatistics = JsonConvert.SerializeObject(new[] { new { statisticType = statisticType, onStatisticField = statisticField } });
            FeatureSet set = soc.TotalStat(mapServerName, Int32.Parse(layerId), GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType), geometryType, where,
                outStatistics, groupField ?? "", null);
            if (set != null)
            {
                LayerDetails details = msi.GetLayerDetails(Int32.Parse(layerId));
                set.layerId = details.id;
                set.layerName = details.name;
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(set), "application/json; charset=utf-8");
        }

        public Message SimpleStatisticsPost(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return SimpleStatistics(mapServerName, layerId, p["statisticField"], p["statisticType"], p["groupField"], p["geometry"], p["geometryType"], p["where"]);
        }

        /// <summary>
        /// The line layers' and the point layers' statistics in one area: outStatistics gives the
        /// lines' statistic first and the points' second; each layer's group fields are its part
        /// of linStatFlds / pntStatFlds (separated by '|'). A feature set a layer.
        /// </summary>
        public Message MulitStatistics(string mapServerName, string linLayerIds, string linStatFlds, string pntLayerIds, string pntStatFlds, string geometry, string geometryType, string where, string outStatistics)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            StatOperClient soc = new StatOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            List<FeatureSet> sets = soc.MuiltTotalStat(mapServerName, linLayerIds ?? "", linStatFlds ?? "", pntLayerIds ?? "", pntStatFlds ?? "",
                GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType), geometryType, where, outStatistics);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(sets), "application/json; charset=utf-8");
        }

        public Message MulitStatisticsPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return MulitStatistics(mapServerName, p["linLayerIds"], p["linStatFlds"], p["pntLayerIds"], p["pntStatFlds"], p["geometry"], p["geometryType"], p["where"], p["outStatistics"]);
        }

        /// <summary>A field's maximum, minimum, average, sum and values over the layer's features in the area (a polygon): a feature set with a row.</summary>
        public Message GetStatFieldInfo(string mapServerName, string layerId, string geometry, string field)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            StatOperClient soc = new StatOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            FeatureSet set = soc.GetStatFieldInfo(msi.mapName, layerId, string.IsNullOrEmpty(geometry) ? null : geometry, field);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(set), "application/json; charset=utf-8");
        }

        public Message GetStatFieldInfoPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return GetStatFieldInfo(mapServerName, p["layerId"], p["geometry"], p["field"]);
        }

        /// <summary>The limits of each field asked (maximum, minimum, average, sum and the values there are) over the layer's features in the area.</summary>
        public Message GetFieldLimit(string mapServerName, string layerId, string geometry, string geometryType, string fields)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            StatOperClient soc = new StatOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            FieldLimitResult result = soc.GetFieldLimit(msi.mapName, layerId, GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType), geometryType, fields);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        public Message GetFieldLimitPost(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return GetFieldLimit(mapServerName, layerId, p["geometry"], p["geometryType"], p["fields"]);
        }

        /// <summary>The GIS server's collection of the layer's devices in the area: a feature set of its rows (those whose 统计结果 is not 0).</summary>
        public Message EquipmentCollect(string mapServerName, string layerId, string geometryType, string geometry)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            FeatureSet set = qoc.EquipmentCollect(msi.mapName, Int32.Parse(layerId), GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType), geometryType);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(set), "application/json; charset=utf-8");
        }

        public Message EquipmentCollectPost(string mapServerName, string layerId, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return EquipmentCollect(mapServerName, layerId, p["geometryType"], p["geometry"]);
        }

        /// <summary>The devices of the layers asked (comma-separated) in the area (a polygon), counted by the GIS server: a feature set of its rows.</summary>
        public Message DevCollect(string mapServerName, string layerIds, string geometry)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            QueryOperClient qoc = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());
            FeatureSet set = qoc.DevCollect(msi.mapName, Polygon.fromJSON(geometry), layerIds);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(set), "application/json; charset=utf-8");
        }

        public Message DevCollectPost(string mapServerName, Stream requestStream)
        {
            NameValueCollection p = PostParams(requestStream);
            return DevCollect(mapServerName, p["layerIds"], p["geometry"]);
        }
    }
}
