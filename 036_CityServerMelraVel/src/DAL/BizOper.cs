/*
 * Builds the stay-point report for one user's trace: clustering results for the given time range
 * are copied into report items, and each item gets a readable stay duration and a street address
 * from a reverse-geocoding web service. If clustering throws, the call ends with its message and
 * an empty list. If geocoding fails, only that one point loses its address, so a partial report is
 * still returned.
 */
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.MelraVel.Model;
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard.Module;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace CityServer.MelraVel.DAL
{
    /// <summary>
    /// Has no fields, so an instance keeps no state between calls.
    /// </summary>
    public class BizOper
    {

        #region 轨迹聚类表单提交
        /// <summary>
        /// Returns one ClusterPointNew per clustered point, in the order the clustering call
        /// returns them; this method sets ResultMessage only when clustering throws.
        /// </summary>
        public ResultData<ClusterPointNew> ClusterTrace(int userID, string startTime, string endTime)
        {
            List<ClusterPoint> resultList = new List<ClusterPoint>();
            List<ClusterPointNew> resultPaList = new List<ClusterPointNew>();
            ResultData<ClusterPointNew> result = new ResultData<ClusterPointNew>();
            try
            {                
                // Any exception from the clustering call becomes the message of a result with an
                // empty list instead of propagating to the caller.
                resultList = MobileTrace.Cluster(userID, startTime, endTime).DataList;
            }
            catch(Exception ex)
            {
                result.ResultMessage = ex.Message;
                result.DataList = resultPaList;
                return result;
            }

            // Each stay point costs a coordinate conversion and a web request in sequence.
            for (int i = 0; i < resultList.Count; i++)
            {
                ClusterPointNew item = new ClusterPointNew();
                item.CenterX = resultList[i].CenterX;
                item.CenterY = resultList[i].CenterY;
                item.CentroidX = resultList[i].CentroidX;
                item.CentroidY = resultList[i].CentroidY;
                item.Count = resultList[i].Count;
                item.Duration = resultList[i].Duration;
                item.EndTime = resultList[i].EndTime;
                item.Radius = resultList[i].Radius;
                item.StartTime = resultList[i].StartTime;
                // Takes the integer part of Duration's text as whole minutes and divides by 60 for
                // hours, then prints the remainder with one decimal; e.g. 135.5 gives hour 2,
                // remainder 15.5 and stayTime "2时15.5分", while 45.5 gives hour 0, no hour part and
                // just "45.5分".
                int hour = DBTool.ToInt(item.Duration.ToString().Split('.')[0]) / 60;
                string minHour = hour > 0 ? hour + "时" : "";
                minHour = minHour + (item.Duration - hour * 60).ToString("0.0") + "分";
                item.stayTime = minHour;
                double py, px;
                // Converts the cluster center with identical source and target settings and a zero
                // two-parameter shift; the outputs go into the request's location parameter in
                // py,px order with coordtype wgs84ll.
                CoorTrans.CoorTransBackward(DBTool.ToDouble(item.CenterY), DBTool.ToDouble(item.CenterX), out py, out px, new CoorTransConfig()
                {
                    sourceProjectInfo = new ProjectInfo
                    {
                        L0 = 123,
                        EllipsoidType = "WGS84"
                    },
                    targetProjectInfo = new ProjectInfo
                    {
                        L0 = 123,
                        EllipsoidType = "WGS84"
                    },
                    transParam = new TwoParam()
                    {
                        DX = 0,
                        DY = 0
                    }
                });
                // One blocking reverse-geocoding request is made per stay point, so response time
                // grows with the number of clusters; a network or parse failure leaves this stay
                // point without an address.
                try
                {
                var httpWebRequest = WebRequest.Create("http://api.map.baidu.com/reverse_geocoding/v3/?ak=" + BaiduAPIConfig.AK + "&output=json&coordtype=wgs84ll&location=" + py + "," + px) as HttpWebRequest;
                httpWebRequest.Method = "GET";
                httpWebRequest.ContentType = "application/json";
                using (var httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse)
                {
                    JObject resultObject = (JObject)JToken.ReadFrom(new Newtonsoft.Json.JsonTextReader((new StreamReader(httpWebResponse.GetResponseStream()))));
                    // If the response has no "result" object, the first indexer yields null and
                    // the nested lookup throws, which the catch below absorbs.
                    item.address = DBTool.ToString(resultObject["result"]["formatted_address"]);
                }
                }
                catch (Exception)
                {
                    // The stay point is kept without an address.
                }
                // Added whether or not geocoding succeeded.
                resultPaList.Add(item);
            }
            result.DataList = resultPaList;
            return result;
        }
        #endregion
    }
}
