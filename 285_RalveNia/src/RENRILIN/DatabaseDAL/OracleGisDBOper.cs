/*
 * Loads the map service's layer name-to-ID table and full extent once per process, then runs paged
 * attribute queries against a named layer and waits for the result. The first constructor call
 * downloads the service description from the MapServiceUrl app setting and pulls the layers and
 * extent out with regular expressions into static fields that all later instances reuse. Query
 * looks up the layer ID, builds a query limited to that extent, starts it asynchronously and
 * blocks on an AutoResetEvent. One of the two handlers fills the instance's result set and total
 * count and then signals the event. Because that hand-over uses instance fields and one event, two
 * overlapping Query calls on the same instance would share them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Data;
using CIVClient;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Net;

namespace RENRILIN.DatabaseDAL
{
    public class OracleGisDBOper
    {

        /// <summary>
        /// Lock object that lets only one thread download and parse the service description.
        /// </summary>
        private static object syncRoot = new object();
        private static Dictionary<string, string> layers = null; //服务的图层名字，key为图层名称，value为图层ID
        private static Envelope extent = null;
        
        /// <summary>
        /// Created unsignaled so that Query blocks until a handler calls Set.
        /// </summary>
        private AutoResetEvent handle = null;
        private DataSet ds = null;
        private int total = 0;



        public OracleGisDBOper()
        {
            try
            {
                handle = new AutoResetEvent(false);
                // The outer check skips the lock once the data is loaded. The inner check stops a
                // second thread that waited on the lock from downloading again.
                if (layers == null || extent == null)
                {
                    lock (syncRoot)
                    {
                        if (layers == null || extent == null)
                        {
                            Dictionary<string, string> newLayers = new Dictionary<string, string>();
                            Envelope newExtent = new Envelope();

                            // Capture groups are 1 wkid, 2 xmin, 3 ymin, 4 xmax, 5 ymax; the
                            // assignments below depend on this order.
                            string fullExtentPattern = "\"fullExtent\"\\:\\{\"spatialReference\":\\{\"wkid\":(.*?)},\"xmin\":(.*?),\"ymin\":(.*?),\"xmax\":(.*?),\"ymax\":(.*?)}";
                            WebClient httpRequest = new WebClient() { Encoding = Encoding.UTF8 };
                            string rnx = httpRequest.DownloadString(ConfigurationManager.AppSettings["MapServiceUrl"]);
                            // Each match pairs group 1 (layer ID) with group 2 (layer name).
                            MatchCollection mc = Regex.Matches(rnx, "\"id\":\"(.*?)\",\"name\":\"(.*?)\"");
                            foreach (Match match in mc)
                            {
                                // A repeated name keeps the last ID seen. For example, two layers
                                // named "Roads" with IDs "3" then "7" leave "Roads" → "7".
                                if (!newLayers.ContainsKey(match.Groups[2].Value)) newLayers.Add(match.Groups[2].Value, match.Groups[1].Value); else newLayers[match.Groups[2].Value] = match.Groups[1].Value;
                            }
                            Match mc1 = Regex.Match(rnx, fullExtentPattern);
                            // Without a match the extent stays a default Envelope.
                            if (mc1.Success)
                            {
                                newExtent.XMin = Convert.ToDouble(mc1.Groups[2].Value);
                                newExtent.XMax = Convert.ToDouble(mc1.Groups[4].Value);
                                newExtent.YMin = Convert.ToDouble(mc1.Groups[3].Value);
                                newExtent.YMax = Convert.ToDouble(mc1.Groups[5].Value);
                                newExtent.Wkid = Convert.ToInt32(mc1.Groups[1].Value);
                            }
                            // Both objects are fully built before being published, and extent is
                            // set before layers, so a thread that sees layers set also sees the
                            // new extent.
                            Thread.MemoryBarrier();
                            extent = newExtent;
                            layers = newLayers;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// If loading failed, layers is still null; ContainsKey then throws, and the catch returns
        /// 0 with ds null.
        /// </summary>
        public int Query(string layerName, string where, string returnEle, int pageSize, int pageIndex, out DataSet ds)
        {
            ds = null;
            try
            {
                if (!layers.ContainsKey(layerName)) return 0;
                QueryTask queryTask = new QueryTask(ConfigurationManager.AppSettings["MapServiceUrl"] + "/" + layers[layerName]);
                queryTask.ExecuteCompleted += new EventHandler<QueryEventArgs>(queryTask_ExecuteCompleted);
                queryTask.Failed += new EventHandler<TaskFailedEventArgs>(queryTask_Failed);
                Query query = new Query();
                // Blank returnEle requests all fields; otherwise it is split on commas. A null
                // returnEle throws in Trim and ends in the catch.
                if (string.IsNullOrEmpty(returnEle.Trim())) query.OutFields.Add("*"); else query.OutFields.AddRange(returnEle.Split(','));
                query.Geometry = extent;
                query.Where = where;
                query.ReturnGeometry = true;
                // The page range is 1-based and inclusive. For example, pageSize 20 and pageIndex
                // 3 give "mid:41,60".
                query.Paging = "mid:" + ((pageIndex - 1) * pageSize + 1) + "," + (pageIndex * pageSize);
                queryTask.ExecuteAsync(query);
                // There is no timeout, so this waits until either handler signals.
                handle.WaitOne();
                ds = this.ds;
                return total;
            }
            catch
            {
                ds = null;
                return 0;
            }
        }

        /// <summary>
        /// On failure the result fields are reset before waking Query, so it returns 0 and a null
        /// DataSet.
        /// </summary>
        private void queryTask_Failed(object sender, TaskFailedEventArgs e)
        {
            ds = null;
            total = 0;
            handle.Set();
        }

        private void queryTask_ExecuteCompleted(object sender, QueryEventArgs e)
        {
            ds = e.FeatureSet;
            total = e.TotalRcdNum;
            handle.Set();
        }
    } 
}
