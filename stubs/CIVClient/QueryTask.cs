// Stand-in for the CIVClient map service client (the GIS vendor's client library, not served by
// any registry). Only what RENRILIN.DatabaseDAL.OracleGisDBOper calls: a QueryTask on a map
// service layer's URL that sends a Query (where clause, fields, extent, page) as a GET to
// <url>/query with f=json, and raises ExecuteCompleted with the features' attributes as a
// DataSet and the total the service reports (else the number of features), or Failed.
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CIVClient
{
    public class Envelope
    {
        public double XMin { get; set; }
        public double YMin { get; set; }
        public double XMax { get; set; }
        public double YMax { get; set; }
        public int Wkid { get; set; }
    }

    public class Query
    {
        public Query()
        {
            OutFields = new List<string>();
        }

        public List<string> OutFields { get; private set; }
        public Envelope Geometry { get; set; }
        public string Where { get; set; }
        public bool ReturnGeometry { get; set; }
        /// <summary>The page, "mid:first,last" (1-based, inclusive).</summary>
        public string Paging { get; set; }
    }

    public class QueryEventArgs : EventArgs
    {
        public DataSet FeatureSet { get; set; }
        public int TotalRcdNum { get; set; }
    }

    public class TaskFailedEventArgs : EventArgs
    {
        public Exception Error { get; set; }
    }

    public class QueryTask
    {
        private readonly string url;

        public QueryTask(string url)
        {
            this.url = url;
        }

        public event EventHandler<QueryEventArgs> ExecuteCompleted;
        public event EventHandler<TaskFailedEventArgs> Failed;

        public void ExecuteAsync(Query query)
        {
            ThreadPool.QueueUserWorkItem(state => Execute(query));
        }

        private void Execute(Query query)
        {
            try
            {
                StringBuilder q = new StringBuilder(url.TrimEnd('/') + "/query?f=json");
                q.Append("&where=").Append(Uri.EscapeDataString(query.Where ?? ""));
                q.Append("&outFields=").Append(Uri.EscapeDataString(string.Join(",", query.OutFields)));
                q.Append("&returnGeometry=").Append(query.ReturnGeometry ? "true" : "false");
                if (query.Geometry != null)
                    q.Append("&geometry=").Append(Uri.EscapeDataString(string.Format("{0},{1},{2},{3}", query.Geometry.XMin, query.Geometry.YMin, query.Geometry.XMax, query.Geometry.YMax)));
                if (!string.IsNullOrEmpty(query.Paging))
                    q.Append("&paging=").Append(Uri.EscapeDataString(query.Paging));
                string json;
                using (WebClient wc = new WebClient { Encoding = Encoding.UTF8 })
                    json = wc.DownloadString(q.ToString());
                JObject reply = JObject.Parse(json);
                DataTable dt = new DataTable();
                JArray features = reply["features"] as JArray ?? new JArray();
                foreach (JToken feature in features)
                {
                    JObject attributes = feature["attributes"] as JObject ?? new JObject();
                    DataRow row = dt.NewRow();
                    foreach (JProperty p in attributes.Properties())
                    {
                        if (!dt.Columns.Contains(p.Name))
                            dt.Columns.Add(p.Name);
                        row[p.Name] = p.Value.Type == JTokenType.Null ? (object)DBNull.Value : p.Value.ToString();
                    }
                    dt.Rows.Add(row);
                }
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                JToken total = reply["totalRcdNum"];
                ExecuteCompleted?.Invoke(this, new QueryEventArgs { FeatureSet = ds, TotalRcdNum = total != null ? (int)total : dt.Rows.Count });
            }
            catch (Exception e)
            {
                Failed?.Invoke(this, new TaskFailedEventArgs { Error = e });
            }
        }
    }
}
