/*
 * Handles a water-cut report for one point. CreateCutReportWater drives the flow. It converts the
 * incoming GCJ-02 latitude and longitude into map coordinates. GetEquip then asks the
 * incident-analysis service for affected user facilities, widening its search box step by step.
 * GetName turns each layer's object IDs into distinct name strings, and SendReport posts a JSON
 * notice to a configured URL. Settings come from the "停水报告配置" data dictionary, which each method
 * reads again on its own. GetEquipEffGps separately projects a point onto a located facility and
 * returns GCJ-02 "lng,lat". Failures are logged and rethrown as a plain Exception carrying the
 * original message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CityServer.GPServer.supportClasses;
using Peldavia_MapGISCitySvr_NewPatrol;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using TelnoDex;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using CityWorkFlow.DB;
using Newtonsoft.Json.Converters;
using MelveTec.WorkFlowDotNet;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;
using System.ServiceModel;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.LogManager;
using System.Net;
using Peldavia_MapGISCitySvr_Media;
using CityServer.CaseCenter;
using CityServer.Lawer.GISServerK9;

namespace CityServer.GeneralPorject.DAL.lanvirio
{
   public class bjOper
    {
       #region localie
       /// <summary>
       /// JSON body posted by SendReport. Json.NET serializes these public fields under their own
       /// names, so renaming a field changes the payload keys the receiving endpoint sees.
       /// </summary>
       public class SendModal
       {
           public bool levelAuto = false;
           /// <summary>
           /// Default only; SendReport overwrites it with 15 before serializing.
           /// </summary>
           public int sourceCode = 5;
           public string issueAddress;
           public string issueDate;
           public string issueDescribe;
           public int level;
           public string serviceId;

       }

       /**
        * 创建停水报告
        *  接口
        *  经  纬坐标
        *  受影响范围   级别(1--5)
        * */
       public Message CreateCutReportWater(double lat, double lng, string level, string mapServerName)
       {
           // Response shape is always {success, errMsg}; success turns false only when no affected
           // facility is found, while exceptions propagate instead of being reported here.
           JObject result = new JObject();
           result["success"] = true;
           result["errMsg"] = "";
           Logger.Append("停水报告", "CityServer.GeneralPorject", 0, "开始", "级别:" + level + ",坐标：" + lng + "," + lat, DBTool.GetClientIP());
           try
           {
               //坐标转换（GCJ02坐标转地图坐标）
               double x;
               double y;
               double tmpX;
               double tmpY;
               // Note the swapped argument order: FromGCJ02 takes lng first and fills tmpY then
               // tmpX, and CoorTransForward takes tmpX, tmpY and fills y then x. The resulting x/y
               // is the map-coordinate pair that GetEquip builds its search box around.
               WGS84Convert.FromGCJ02(lng, lat, out tmpY, out tmpX);
               CoorTrans.CoorTransForward(tmpX, tmpY, out y, out x);
               Logger.Append("停水报告", "CityServer.GeneralPorject", 0, "坐标转换接口", string.Format("坐标为：x={0},y={1}", x, y), DBTool.GetClientIP());
               //获取用户信息
               IncidentResult equipEff = new IncidentResult();
               // Starts at search level 1, so GetEquip may widen up to level 5 before giving up;
               // equipEff receives the incident-point result if the service returned one.
               List<QueryIdsResult> wgLayerInfo = this.GetEquip(mapServerName, x, y, 1, out equipEff);
               // An empty list means every level up to 5 found no user facilities, so nothing is
               // sent.
               if (wgLayerInfo.Count<1)
               {
                   result["success"] = false;
                   result["errMsg"] = "未查询到受影响的设备！";
                   return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
               }
               //返回值信息
               List<DataDict> datas = WorkFlowSupport.getDataDict("停水报告配置");
               //自定义要求设施类型
               string returnLayerIndex = datas.Find(item => item.NODENAME == "自定义返回坐标") == null ? ""
                   : datas.Find(item => item.NODENAME == "自定义返回坐标").NODEVALUE;
              
               //事件坐标
               double incidentX = 0, incidentY = 0;
               //返回小区相关信息
               List<string> names = new List<string>();
                // Each QueryIdsResult is one layer with its object IDs; layers without IDs or
                // without names are skipped, and names from all layers are merged into one list.
                for (int i = 0; i < wgLayerInfo.Count; i++)
                {
                    int layerId = wgLayerInfo[i].layerId;
                    List<int> OIDs = wgLayerInfo[i].objectIds;
                    if (OIDs.Count < 1)
                        continue;
                    List<string> temp_names = this.GetName(mapServerName, layerId, string.Join<int>(",", OIDs));
                    if (temp_names.Count < 1)
                        continue;
                    for (int j = 0; j < temp_names.Count; j++)
                    {
                        string item = temp_names[j];
                        if (string.IsNullOrWhiteSpace(item))
                            continue;
                        // Blank names are dropped and duplicates across layers are kept once, in
                        // first-seen order.
                        if (!names.Contains(item))
                            names.Add(item);
                    }

                }
                Logger.Append("停水报告", "CityServer.GeneralPorject", 0, "发送", "小区的信息：" + string.Join(",", names.ToArray()), DBTool.GetClientIP());
                // All names go out in a single comma-joined report. level is passed through as a
                // string and must parse as an integer, because SendReport calls int.Parse on it.
                this.SendReport(string.Join(",", names.ToArray()), level);

               return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
           }
           catch (Exception ex)
           {
               Logger.Append("停水报告", "CityServer.GeneralPorject", 0, "异常", "异常信息为：" + ex.Message, DBTool.GetClientIP());
               // Callers receive a new Exception with only the message, after it has been logged
               // under "异常".
               throw new Exception(ex.Message);
           }
       }

       /// <summary>
       /// 获取设备上距事件点最近位置的经纬度坐标
       /// </summary>
       /// <param name="mapServerName"></param>
       /// <param name="incident"></param>
       /// <param name="x"></param>
       /// <param name="y"></param>
       /// <returns>经度,纬度</returns>
       public string GetEquipEffGps(string mapServerName, IncidentResult incident, double x, double y)
       {
           double lat = 0;
           double lng = 0;
           double footX = x;
           double footY = y;
           MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
           // Only the first result entry and its first object ID are used; resultList must hold at
           // least one entry with at least one ID.
           LayerDetails ld = mapService.GetLayerDetails(incident.resultList[0].layerId);
           List<Field> fields = GISServerK9ClientUtils.GetFieldsByFilter("", ld.fields);
           QueryOperClient qoclient = new QueryOperClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());
           List<Feature> features = qoclient.QueryDataAttByIDs(mapService.mapName, incident.resultList[0].layerId, incident.resultList[0].objectIds[0].ToString(), fields, ld.geometryType);
           if (features.Count > 0)
           {
               Polyline line = features[0].geometry as Polyline;
               if (line != null)
               {
                   // Only the first two vertices of the first path are read, so the projection is
                   // onto the line through that first segment.
                   double x1 = line.paths[0][0][0];
                   double y1 = line.paths[0][0][1];
                   double x2 = line.paths[0][1][0];
                   double y2 = line.paths[0][1][1];
                   double dx = x2 - x1;
                   double dy = y2 - y1;
                   double outLat, outLng;
                   double[] gcj;
                   //求事件点在线段上的垂足
                   if (Math.Abs(dx) >= 1e-08 || Math.Abs(dy) >= 1e-08)
                   {
                       // u is the projection parameter ((P−A)·d)/|d|², and the foot is A+u·d. For
                       // example, A=(0,0), B=(10,0) and P=(3,4) give u=30/100=0.3 and foot (3,0).
                       // u is not clamped to 0..1, so the foot can fall on the line beyond the
                       // segment. When both dx and dy are under 1e-08, the segment is treated as a
                       // point and the foot stays at P.
                       double u = (x - x1) * dx + (y - y1) * dy;
                       u /= dx * dx + dy * dy;
                       footX = x1 + u * dx;
                       footY = y1 + u * dy;
                   }
                   // Map y/x go back through CoorTrans to WGS-84 and then through Wgs2gcj, whose
                   // array holds latitude at [0] and longitude at [1]; the string is longitude
                   // first.
                   CoorTrans.CoorTransBackward(footY, footX, out outLat, out outLng);
                   gcj = WGS84Convert.Wgs2gcj(outLat, outLng);
                   lat = gcj[0];
                   lng = gcj[1];
                   return lng + "," + lat;
               }
               else
               {
                   // Any geometry that is not a polyline is treated as a point, and its own
                   // coordinates are converted in the same way.
                   MapPoint point = features[0].geometry as MapPoint;
                   double outLat, outLng;
                   CoorTrans.CoorTransBackward(point.y, point.x, out outLat, out outLng);
                   double[] gcj = WGS84Convert.Wgs2gcj(outLat, outLng);
                   lat = gcj[0];
                   lng = gcj[1];
                   return lng + "," + lat;
               }
           }
           else
           {
               // No feature found yields a bare comma, so the caller still gets two empty fields
               // when splitting on ','.
               return ",";
           }
       }

       /// <summary>
       /// 获取受影响的小区信息
       /// </summary>
       /// <param name="mapServerName"></param>
       /// <param name="x"></param>
       /// <param name="y"></param>
       /// <param name="index">级别</param>
       /// <returns></returns>
       public List<QueryIdsResult> GetEquip(string mapServerName, double x, double y, int index, out IncidentResult equipEff)
       {
           try
           {
               equipEff = new IncidentResult();
               // 查找设施时的范围距离
               List<DataDict> datas = WorkFlowSupport.getDataDict("停水报告配置");
               // Half-width of the search box per level in map units; "范围距离" overrides the default
               // 200 and is parsed with DBTool.ToInt.
               int distance = 200;
               if (datas.Count > 0 && datas.Find(item => item.NODENAME == "范围距离") != null)
               {
                   distance = DBTool.ToInt(datas.Find(item => item.NODENAME == "范围距离").NODEVALUE);
               }
               List<QueryIdsResult> equips = new List<QueryIdsResult>();
               MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
               IncidentOperClient IncidentOper = new IncidentOperClient(mapServerName, ClientInfo.GetClientIP());

               string locationPosition = "{\"x\":" + x + ",\"y\":" + y + "}";
               // The square box grows linearly with index. With distance 200 and x=1000, level 1
               // gives xmin 800 and xmax 1200, and level 5 gives xmin 0 and xmax 2000.
               double xmin = x - index * distance, xmax = x + index * distance, ymin = y - index * distance, ymax = y + index * distance;
               string extent = "{\"xmin\":" + xmin + ",\"ymin\":" + ymin + ",\"xmax\":" + xmax + ",\"ymax\":" + ymax + "}";
               //地图坐标下的事件点及影响范围
               MapPoint point = MapPoint.fromJSON(locationPosition);
               Extent extentFix = Extent.fromJSON(extent);
               // 通过下层服务查找设施
               List<IncidentResult> incidentResults = IncidentOper.IncidentOperNew(mapService, point, extentFix, "", 1, 0, "", "");
               // Results are scanned in order. An incident-point result seen before the
               // user-facility result is reported through equipEff, and the first user-facility
               // result decides the return.
               for (int i = 0; i < incidentResults.Count; i++)
               {
                   IncidentResult result = incidentResults[i];
                   if (result.civFeatureMetaType == "civFeatureMetaTypeIncidentPoint")
                   {
                       equipEff = result;
                   }
                   // Only the "civFeatureMetaTypeSwieffect" result whose type name contains "用户"
                   // counts as the affected users.
                   if (result.civFeatureMetaType == "civFeatureMetaTypeSwieffect" && result.civFeatureMetaTypeName.Contains("用户"))
                   {
                       if (result.resultList.Count > 0)
                       {
                           // Found facilities end the search at the current level.
                           return result.resultList;
                       }
                       else if (index == 5)
                       {
                           // Level 5 is the widest search; an empty list here means nothing was
                           // found at any level.
                           return equips;
                       }
                       else
                       {
                           // Retries with the next larger box; the recursive call replaces
                           // equipEff with whatever that search finds.
                           index++;
                           return this.GetEquip(mapServerName, x, y, index, out equipEff);
                       }
                   }
               }
               // Also reached when the service returns no user-facility result at all, without
               // widening.
               return equips;

           }
           catch (Exception ex)
           {
               Logger.Append("停水报告", "CityServer.GeneralPorject", 0, "获取设备异常", "异常信息为：" + ex.Message, DBTool.GetClientIP());
               throw new Exception(ex.Message);
           }
       }
       /// <summary>
       /// 获取小区名称集合
       /// </summary>
       /// <param name="mapServerName"></param>
       /// <param name="layerId"></param>
       /// <param name="objectIds"></param>
       /// <returns></returns>
       public List<string> GetName(string mapServerName, int layerId,  string objectIds)
       {
           List<string> names = new List<string>();
           try
           {
               MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
               LayerDetails ld = mapService.GetLayerDetails(layerId);
               // 查询字段为空字符串表示查所有字段
               List<Field> cutZoneFields = GISServerK9ClientUtils.GetFieldsByFilter("", ld.fields);

               List<DataDict> datas = WorkFlowSupport.getDataDict("停水报告配置");
               //查询字段
               string dataName = "位置";
               // The attribute read as the name defaults to "位置" and can be changed via "查询字段";
               // every returned feature must carry that attribute.
               if (datas.Count > 0 && datas.Find(item => item.NODENAME == "查询字段") != null)
                   dataName = datas.Find(item => item.NODENAME == "查询字段").NODEVALUE;
               QueryOperClient qoclient = new QueryOperClient(mapService.GetGISServerIP(), mapService.GetGISServerPort(), ClientInfo.GetClientIP());
               // objectIds is a comma-separated ID list, as joined by CreateCutReportWater.
               List<Feature> features = qoclient.QueryDataAttByIDs(mapService.mapName, layerId, objectIds, cutZoneFields, ld.geometryType);
               for (int i = 0; i < features.Count; i++)
               {

                   // Duplicate names within the layer are kept once.
                   if (!names.Contains(features[i].attributes[dataName].ToString()))
                       names.Add(features[i].attributes[dataName].ToString());
               }
               return names;
           }
           catch (Exception ex)
           {
               Logger.Append("停水报告", "CityServer.GeneralPorject", 0, "获取小区异常", "异常信息为：" + ex.Message, DBTool.GetClientIP());
               throw new Exception(ex.Message);
           }
       }
       /// <summary>
       /// Builds a notice whose cut period starts now and lasts the hours configured for the level,
       /// then POSTs it as UTF-8 JSON and logs the response text. lat and lng are accepted but not
       /// read here.
       /// </summary>
       public void SendReport(string name, string level,double lat=0,double lng=0)
       {
           try
           {
               Logger.Append("停水报告", "CityServer.GeneralPorject", 0, "开始发送停水报告", "小区：" + name, DBTool.GetClientIP());
               //返回值信息
               List<DataDict> datas = WorkFlowSupport.getDataDict("停水报告配置");
               //发送接口地址
               string url = datas.Find(item => item.NODENAME == "url") == null ? ""
                  : datas.Find(item => item.NODENAME == "url").NODEVALUE;
               // A missing or blank "url" entry aborts before anything is sent.
               if (string.IsNullOrWhiteSpace(url))
                   throw new Exception("请配置发送停水报告的接口地址");
               //停水时间数据
               string watercut = datas.Find(item => item.NODENAME == "Level"+level) == null ? ""
                  : datas.Find(item => item.NODENAME == "Level" + level).NODEVALUE;
               // Looks up "Level"+level, for example "Level3"; an absent or blank entry falls back
               // to one hour.
               if (string.IsNullOrWhiteSpace(watercut))
                   watercut = "1";
               SendModal m = new SendModal();
               DateTime dateTime = DateTime.Now;
               // Only whole hours are added, since the value goes through DBTool.ToInt.
               DateTime dateTime2 = dateTime.AddHours(DBTool.ToInt(watercut));
               m.issueDate = dateTime.ToString("yyyy-MM-dd HH:mm:ss");//发布时间
               m.issueAddress = name+"停水公告";//发布地点
               string start = string.Format("{0}年{1}月{2}日{3}时", dateTime.Year, dateTime.Month, dateTime.Day,dateTime.Hour);
               string end = string.Format("{0}年{1}月{2}日{3}时", dateTime2.Year, dateTime2.Month, dateTime2.Day, dateTime2.Hour);
               TimeSpan span = new TimeSpan(dateTime2.Ticks - dateTime.Ticks);
               // Because the end is exactly N whole hours after the start, the ceiling equals N.
               // For example, level "3" with Level3="6" starting at 14:20 gives end 20:20 and 6
               // hours.
               double hours = Math.Ceiling(span.TotalHours); //时间差的小时数
               m.issueDescribe = "因爆管停水范围为" + name + "，停水时间从" + start + "到" + end + "，共计" + hours + "小时";//发布描述
               // Throws FormatException for a non-numeric level, which the catch logs and rethrows
               // before any request is made.
               m.level = int.Parse(level);//事件等级：1-5

               // Overrides the class default of 5 for every report sent from here.
               m.sourceCode = 15;
               // The body is logged before sending, so a failed request still leaves the attempted
               // payload in the log.
               string messageBody = JsonConvert.SerializeObject(m);
               Logger.Append("停水报告", "CityServer.GeneralPorject", 0, "发送停水报告结果", "小区："+name+",传入："+messageBody, DBTool.GetClientIP());

               HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
               request.Method = "POST";
               request.ContentType = "application/json";
               
               byte[] payload;
               payload = System.Text.Encoding.UTF8.GetBytes(messageBody);
               System.IO.Stream writer = request.GetRequestStream();
               writer.Write(payload, 0, payload.Length);
               writer.Close();

               // GetResponse throws on transport errors and on HTTP error statuses, which end up
               // in the catch; the response body is only logged, not checked.
               WebResponse response = request.GetResponse();
               System.IO.StreamReader responseReader = new System.IO.StreamReader(response.GetResponseStream(), Encoding.UTF8);
               string responseData = responseReader.ReadToEnd();//这是返回值
               responseReader.Close();

               Logger.Append("停水报告", "CityServer.GeneralPorject", 0, "发送停水报告结果", "小区：" + name + ",返回：" + responseData, DBTool.GetClientIP());

           }
           catch (Exception ex)
           {
               Logger.Append("停水报告", "CityServer.GeneralPorject", 0, "发送停水报告异常", "异常信息为：" + ex.Message, DBTool.GetClientIP());
               throw new Exception(ex.Message);
           }
       }
       #endregion
    }
}
