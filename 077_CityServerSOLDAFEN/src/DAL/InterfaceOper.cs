/*
 * Serves a web request for the "用户附属数据" records of one map service and answers with a JSON
 * envelope holding success, message and data. It first resolves the matching object IDs through
 * the aux-data REST helper. It then queries their attributes on layer 9 through a QueryOperClient
 * built from the service's GIS server address. Every exit, the two failures included, writes the
 * same envelope as application/json through the current WebOperationContext, so the method only
 * works inside a WCF web call.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using CityServer.Lawer;
using System.ServiceModel.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;
using System.Data.Odbc;
using CityServer.SOLDAFEN.Model;
using CityServer.LogManager;
using System.Data.OleDb;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;

namespace CityServer.SOLDAFEN.DAL
{
    public class InterfaceOper
    {

        /// <summary>
        /// 根据条件获取用户附属数据
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="where">查询条件</param>
        /// <returns></returns>
        public Message GetAttacheData(string mapServerName, string where)
        {
            JObject resJson = new JObject();
         
            // A blank condition is refused before any lookup. On both failure paths data holds the
            // string "[]", not an empty JSON array as on the success path.
            if (string.IsNullOrWhiteSpace(where))
            {
                resJson["success"] = false;
                resJson["message"] = "接水点编号不能为空：";
                resJson["data"] = "[]";
                //返回
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resJson), "application/json; charset=utf-8");
            }

            // Layer "9" and the table name here must match the layer queried by QueryAuxAttByIDs
            // below, because the IDs found here are looked up there.
            List<long> objIDs = new CityServer.AuxDataServer.REST().GetObjectIdByStr(mapServerName, "9", "用户附属数据", "", "", "", where,"");
            string objids = "";
            // Joins the IDs into a comma list: 12 and 40 become "12,40,", and the trim turns that
            // into "12,40".
            for (int i = 0; i < objIDs.Count; i++)
            {
                objids = objids + objIDs[i] + ",";
            }
            objids = objids.Trim(',');

            MapServiceInfo serviceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);

            if (serviceInfo == null)
            {
                resJson["success"] = false;
                resJson["message"] = "获取数据失败：";
                resJson["data"] = "[]";
                //返回
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resJson), "application/json; charset=utf-8");
            }
            QueryOperClient client = new QueryOperClient(serviceInfo.GetGISServerIP(), serviceInfo.GetGISServerPort(), CityServer.AuxDataServer.supportClasses.ClientInfo.GetClientIP());
            //查询的图层编号
            LayerDetails LD = serviceInfo.GetLayerDetails(int.Parse("9"));
            FeatureSet set = client.QueryAuxAttByIDs(serviceInfo.mapName, int.Parse("9"), LD.name, LD.relationships, "用户附属数据", objids);

            JArray fataArray = new JArray();
            if (set != null && set.features.Count > 0)
            {
                for (int i = 0; i < set.features.Count; i++)
                {
                    JObject obj = new JObject();
                    for (int j = 0; j < set.fields.Count; j++)
                    {
                        // Hidden fields are dropped and the keys are aliases, so if two visible
                        // fields share one alias, only the later value remains.
                        if (!set.fields[j].visible)
                        {
                            continue;
                        }
                        string fieldname = set.fields[j].name;
                        string fieldAlias = set.fields[j].alias;
                        obj[fieldAlias] = set.features[i].attributes[fieldname].ToString();
                    }
                    fataArray.Add(obj);
                }
            }
            resJson["success"] = true;
            resJson["message"] = "";
            resJson["data"] = fataArray;
            //返回
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(resJson), "application/json; charset=utf-8");
        }
        
    }
}
