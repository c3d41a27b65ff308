using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.IO;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using CityServer.DataTypes;
using CityServer.GPServer.supportClasses;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using ValveCoverageRtn = CityServer.Lawer.GISServerK9.supportClasses.Analysis.ValveCoverageRtn;
using Newtonsoft.Json;

namespace CityServer.GPServer
{
    /// <summary>
    /// The operations of the GP contract that no file of the part holds, written from their
    /// neighbours and the GIS server clients that do their work (048's ProfileMapClient and
    /// WaterCloseCoverRangeClient): the vertical sections (as ProfileMapAnly, the image in the
    /// same folder), the patrol areas' pipes and their patrolled length on the GIS server (the
    /// areas as TotalPatrolPipeLen reads them), and the closed-valve coverage.
    /// </summary>
    public partial class REST
    {
        #region 纵剖面分析
        public Message VertSurfaceAnly(string mapServerName, string objectInfo)
        {
            return VertSurface(mapServerName, objectInfo, false);
        }

        public Message VertSurfaceAnlyPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default))
            {
                return VertSurfaceAnly(mapServerName, HttpUtility.ParseQueryString(sr.ReadToEnd())["objectInfo"]);
            }
        }

        public Message DrainVertSurfaceAnly(string mapServerName, string objectInfo)
        {
            return VertSurface(mapServerName, objectInfo, true);
        }

        public Message DrainVertSurfaceAnlyPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default))
            {
                return DrainVertSurfaceAnly(mapServerName, HttpUtility.ParseQueryString(sr.ReadToEnd())["objectInfo"]);
            }
        }

        private Message VertSurface(string mapServerName, string objectInfo, bool drain)
        {
            MapServiceInfo server = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            ProfileMapClient client = new ProfileMapClient(server, ClientInfo.GetClientIP());
            string imageTemp = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "ProfileMapAnly");
            if (!Directory.Exists(imageTemp))
            {
                Directory.CreateDirectory(imageTemp);
            }
            string imgName = "纵断面-" + Guid.NewGuid().ToString() + ".jpg";
            // The drawing is saved by GDI+, which takes the path as it stands: its separators are the host's.
            string imgPath = Path.Combine(imageTemp, imgName).Replace('\\', Path.DirectorySeparatorChar);
            try
            {
                List<FeatureSet> fss = drain ? client.DrainVertSurfaceAnly(server, objectInfo, imgPath)
                    : client.VertSurfaceAnly(server, objectInfo, imgPath);
                return WebOperationContext.Current.CreateTextResponse("{\"imgPath\":\"ProfileMapAnly/" + imgName + "\", \"featureSets\":" + JsonConvert.SerializeObject(fss) + "}", "application/json; charset=utf-8");
            }
            catch (GISServerException gex)
            {
                return WebOperationContext.Current.CreateTextResponse(gex.ToJSONFault(), "application/json; charset=utf-8");
            }
        }
        #endregion

        #region 巡检分区
        /// <summary>The patrol areas in use of the first kind, as TotalPatrolPipeLen reads them; one area when a name is given.</summary>
        private static List<PatrolArea> ReadPatrolAreas(string areaName)
        {
            List<PatrolArea> patrolAreas = new List<PatrolArea>();
            using (SqlConnection conn = new SqlConnection(ConnectionStringManager.PatrolConnectionString))
            {
                conn.Open();
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select [ID], [NAME], [AREAPOLYGON] from [CIV_PATROL_AREA] where [ISEXIST] = 1 and AREATYPE = 0" + (areaName == null ? "" : " and [NAME] = @name");
                    if (areaName != null)
                    {
                        cmd.Parameters.AddWithValue("@name", areaName);
                    }
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            PatrolArea patrolArea = new PatrolArea();
                            patrolArea.id = int.Parse(dr["ID"].ToString());
                            patrolArea.areaName = dr["NAME"].ToString();
                            patrolArea.area = Polygon.fromJSON(dr["AREAPOLYGON"].ToString());
                            patrolAreas.Add(patrolArea);
                        }
                    }
                }
            }
            return patrolAreas;
        }

        /// <summary>The pipe layer the patrol is analysed on: the first water pipe layer, else the first gas pipe layer.</summary>
        private static LayerInfo PatrolPipeLayer(MapServiceInfo map)
        {
            List<LayerInfo> pipeLayerInfos = map.GetLayerInfosByCivFeatureType("civFeatureTypeJSLine");
            if (pipeLayerInfos == null || pipeLayerInfos.Count < 1)
            {
                pipeLayerInfos = map.GetLayerInfosByCivFeatureType("civFeatureTypeRQLine");
            }
            if (pipeLayerInfos == null || pipeLayerInfos.Count < 1)
            {
                throw new Exception("没有可支持的管网图层");
            }
            return pipeLayerInfos[0];
        }

        /// <summary>
        /// Gives the pipes of each patrol area their area's name in this month's patrol results of
        /// the pipe layer; the answer holds the GIS server's reply for each area.
        /// </summary>
        public Message UpdatePatrolRegInfo(string mapServerName)
        {
            MapServiceInfo map = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            LayerInfo layer = PatrolPipeLayer(map);
            ProfileMapClient client = new ProfileMapClient(map, ClientInfo.GetClientIP());
            DateTime now = DateTime.Now;
            Dictionary<string, string> ret = new Dictionary<string, string>();
            foreach (PatrolArea patrolArea in ReadPatrolAreas(null))
            {
                ret[patrolArea.areaName] = client.UpdatePatrolRegInfo(map, layer.id, patrolArea.area, now.Year, now.Month, patrolArea.areaName);
            }
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(ret), "application/json; charset=utf-8");
        }

        public Message UpdatePatrolRegInfoPost(string mapServerName, Stream requestStream)
        {
            return UpdatePatrolRegInfo(mapServerName);
        }

        /// <summary>
        /// The pipes of one patrol area and those patrolled in the period, on the GIS server: the
        /// lengths in kilometres and the coverage in percent, as TotalPatrolPipeLen2 gives them.
        /// </summary>
        public Message TotalPatrolPipeLenByArea(string mapServerName, string startDate, string endDate, string areaName)
        {
            MapServiceInfo map = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            LayerInfo layer = PatrolPipeLayer(map);
            List<PatrolArea> areas = ReadPatrolAreas(areaName ?? "");
            if (areas.Count < 1)
            {
                throw new Exception("巡检分区不存在：" + areaName);
            }
            ProfileMapClient client = new ProfileMapClient(map, ClientInfo.GetClientIP());
            // The GIS server answers "total,done" in metres.
            string[] lens = client.TotalPatrolPipeLen(map, layer.id, areas[0].area, startDate, endDate).Split(',');
            double totalLen = double.Parse(lens[0]);
            double donelen = double.Parse(lens[1]);
            Dictionary<string, object> retInfo = new Dictionary<string, object>();
            retInfo.Add("areaName", areas[0].areaName);
            retInfo.Add("totalPipeLen", Math.Round(totalLen / 1000, 2));
            retInfo.Add("donePipeLen", Math.Round(donelen / 1000, 2));
            retInfo.Add("coverRate", totalLen != 0 ? Math.Round(donelen / totalLen * 100, 2) : 0);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(retInfo), "application/json; charset=utf-8");
        }
        #endregion

        #region 关阀覆盖
        //模拟关阀分析：关闭阀门后停水的地物及其范围
        public Message WaterCloseCoverage(string mapServerName, string strValveInfo)
        {
            WaterCloseCoverRangeClient client = new WaterCloseCoverRangeClient(mapServerName);
            ValveCoverageRtn ret = client.WaterCloseCoverage(strValveInfo);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(ret), "application/json; charset=utf-8");
        }

        //关阀查询：关闭的阀门、受影响用户、受影响管段
        public Message WaterCloseSearch(string mapServerName, string strValveInfo)
        {
            WaterCloseCoverRangeClient client = new WaterCloseCoverRangeClient(mapServerName);
            List<IncidentResult> ret = client.WaterCloseSearch(mapServerName, strValveInfo);
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(ret), "application/json; charset=utf-8");
        }
        #endregion
    }
}
