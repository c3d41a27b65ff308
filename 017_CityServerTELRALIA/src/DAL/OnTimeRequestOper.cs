/*
 * Synchronises data between databases, an HTTP meter service and a map service.
 * UpdateEventTableDMAInfo gives event and work-order feedback rows a DMA partition name. It does
 * this through GetDmaArea, which tests a point against every polygon in CIV_DMA2_AREA using
 * IsPolygonContainPoint. SyncStationInfo and SyncSensorData fetch paged JSON from an endpoint held
 * in the data dictionary and write it into Station, Sensor, SensorRealTime and a daily HIS table
 * on the scada connection. SyncSensorData then calls SyncCacheData to fill the hour and day
 * caches. SyncUpdateValveState finds closed-valve features with Identify2 and edits their
 * attributes; the shared state is the static connection strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Net;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using TelnoDex;
using Point = SyraTix.Code.Entity.Point;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Runtime.Serialization.Json;
using CityWorkFlow.Module;
using CityServer.DataTypes;
using CityWorkFlow.Entity;
using CityServer.LogManager;

namespace CityServer.TELRALIA.DAL
{
    public class OnTimeRequestOper
    {
        /// <summary>
        /// Resolved once, when the class is first used. GetDmaArea reads the area table through
        /// connect. Every meter and sensor statement below goes through scada.
        /// </summary>
        public static string connect = ConnectionStringManager.GetConnString("dma");
        public static string scada = ConnectionStringManager.GetConnString("scada");
        public static string usercharge = ConnectionStringManager.GetConnString("usercharge");

        /// <summary>
        /// 转义拼接到SQL或筛选表达式中的字符串值
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubling quotes lets the value sit inside a '...' literal: O'Neil becomes O''Neil. A
            // null input stays null, and string concatenation then adds nothing for it.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 更新事件表的DMA分区信息
        /// <summary>
        /// Two passes. The first gives every non-deleted row that has a coordinate in the three
        /// event tables a fresh DMA value. The second does the same for every row in each
        /// configured feedback table and also copies that row's patrol arrival time. Any exception
        /// inside the try stops the run and sets only errMsg. Rows already updated stay updated.
        /// </summary>
        public CityServer.Lawer.Status UpdateEventTableDMAInfo()
        {
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            string[] eventTablesList = { "检漏_暗漏事件表", "检漏_明漏事件表", "维修_抢维修事件工单表" };
            string[] eventDealTablesList = {
                                               "维修_抢维修事件工单表" 
                                           };//工单对应事件表
            string ex = "";
            // This column check runs before the try block. An exception thrown while checking or
            // adding the column leaves the method instead of being reported in status. Only the
            // work-order table gets the column added here.
            for (int i = 0; i < eventDealTablesList.Length; i++) {
                if (!DataBaseHelper.ExistColumn(eventDealTablesList[i], "DMA分区", out ex)) {
                    DataBaseHelper.InsertColumn(new string[]{eventDealTablesList[i]},new string[]{"DMA分区"},new string[]{"VarChar(50)"} , out ex);
                }
            }
            try
            {
                #region 更新事件表DMA分区信息
                // Each table is read in full and updated one row at a time. There is one UPDATE
                // per row, matched by ID.
                for (int i = 0; i < eventTablesList.Length; i++)
                {
                    //1.查出非删除状态的记录，成遍历
                    DataTable eventDT = DataBaseHelper.ExecuteDataTable("select * from " + eventTablesList[i] + " where (是否删除 is NULL or 是否删除 <> '1')");
                    foreach (DataRow eventDR in eventDT.Rows)
                    {
                        //2.获取坐标位置
                        string xy = DBTool.ToString(eventDR["坐标位置"]);
                        // Rows with a blank coordinate are skipped and keep whatever DMA value
                        // they already had.
                        if (string.IsNullOrWhiteSpace(xy)) { continue; }
                        // GetDmaArea reads and parses every area polygon again for each row, so
                        // the cost grows with rows times areas.
                        string dmaName = GetDmaArea(xy);
                        // A point outside every area yields an empty string. That empty value
                        // overwrites any earlier partition name.
                        DataBaseHelper.ExecuteNonQuery("update " + eventTablesList[i] + " set DMA分区 = '" + SqlText(dmaName) + "' where ID = '" + SqlText(eventDR["ID"].ToString()) + "'");
                    }
                }
                #endregion


                #region 更新更新事件工单表DMA分区信息

                // Each non-deleted row of the configuration table names one feedback table in
                // 反馈表名. Each of those tables is processed in turn.
                DataTable eventFeedbackTableInfoDT = DataBaseHelper.ExecuteDataTable("select *  from 工单设备反馈配置表  where (是否删除 is NULL or 是否删除 <> '1')");
                //根据工单设备反馈配置表
                foreach (DataRow itemdr in eventFeedbackTableInfoDT.Rows) 
                {
                    string feedBackTableName = DBTool.ToString(itemdr["反馈表名"]);
                    // Both columns are added before the select * below, so the UPDATE that follows
                    // can set them.
                    if (!DataBaseHelper.ExistColumn(feedBackTableName,"DMA分区" , out ex)) {
                        DataBaseHelper.InsertColumn(new string[]{feedBackTableName},new string[]{"DMA分区"},new string[]{"VarChar(50)"} , out ex);
                    }
                    if (!DataBaseHelper.ExistColumn(feedBackTableName,"ArriveTime" , out ex)) {
                        DataBaseHelper.InsertColumn(new string[]{feedBackTableName},new string[]{"ArriveTime"},new string[]{"datetime"} , out ex);
                    }
                    // Unlike the event tables, this read has no delete filter, so every feedback
                    // row is processed.
                    DataTable eventDT = DataBaseHelper.ExecuteDataTable("select * from " + feedBackTableName);
                    foreach (DataRow eventDR in eventDT.Rows)
                    {
                        string xy = DBTool.ToString(eventDR["GIS坐标"]);
                        if (string.IsNullOrWhiteSpace(xy)) { continue; }
                        string patrol_id = DBTool.ToString(eventDR["ID"]);
                        // The arrival time comes from the patrol task point whose feedbackTable
                        // and FeedbackID point back at this row. It is later written as a quoted
                        // literal, so the column receives the text form of that value.
                        string arriveTime = DBTool.ToString(DataBaseHelper.ExecuteScalar("select ArriveTime from CIV_PATROL_TASK_POINT where feedbackTable = '" + SqlText(feedBackTableName) + "' and FeedbackID = '"+SqlText(patrol_id)+"'"));
                        string dmaName = GetDmaArea(xy);
                        // One statement sets both the partition and the arrival time, matched by
                        // the row's ID.
                        DataBaseHelper.ExecuteNonQuery("update " + feedBackTableName + " set DMA分区 = '" + SqlText(dmaName) + "',ArriveTime = '" + SqlText(arriveTime) + "' where ID = '" + SqlText(eventDR["ID"].ToString()) + "'");
                   }
                }
                #endregion
            }
            catch (Exception ex1)
            {
                // Only the message is set here. statusCode keeps the value Status starts with.
                status.errMsg = ex1.Message;
            }
            return status;
        }

        /// <summary>
        /// Takes "x,y" text and returns every matching area name, with commas around each. A point
        /// in areas A and B gives ",A,B,"; a point in no area gives "". Because every name is
        /// enclosed by commas, a search for ",A," finds A and does not match a name that merely
        /// contains A.
        /// </summary>
        public string GetDmaArea(string xy)
        {
            string dmaAreas = "";
            string sql = "select * from CIV_DMA2_AREA where (IsDel is NULL or IsDel <> '1')";
            Point point = new Point(Convert.ToDouble(xy.Split(',')[0]), Convert.ToDouble(xy.Split(',')[1]));
            string ex = "";
            // Reads non-deleted areas through the connect string. Overlapping areas are all
            // tested; none is preferred.
            foreach (DataRow dr in DataBaseHelper.ExecuteDataTable(sql , connect , out ex).Rows)
            {
                // Keeps the text between the first ':' and the first '}'. For example
                // {"k":[[[1,2],[3,4],[5,6]]]} becomes [[[1,2],[3,4],[5,6]]]. AreaPos must hold
                // exactly one such key followed by the coordinate array.
                string positon = DBTool.ToString(dr["AreaPos"]).Split(':')[1].Split('}')[0];
                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(positon));
                DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(List<List<List<double>>>));
                // The JSON is read as rings of [x,y] pairs, and only ring 0 is used. Any further
                // rings in the array are ignored.
                List<List<double>> jsonpoints = ((List<List<List<double>>>)ds.ReadObject(ms))[0];
                List<Point> points = new List<Point>();
                for (int i = 0; i < jsonpoints.Count; i++)
                {
                    // Element 0 of each pair is X and element 1 is Y. Extra elements in a pair are
                    // ignored.
                    Point pointitem = new Point(jsonpoints[i][0], jsonpoints[i][1]);
                    points.Add(pointitem);
                }
                if (IsPolygonContainPoint(point, points))
                {
                    // Every containing area is appended, so a point on shared ground collects
                    // several names.
                    dmaAreas += dr["AreaName"].ToString() + ",";
                }
            }
            if (!string.IsNullOrWhiteSpace(dmaAreas))
            {
                dmaAreas = "," + dmaAreas;
            }
            return dmaAreas;
        }

        /// <summary>
        /// 给定一个点，判断点是否在一个空间范围内
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="polygon">空间范围的顶点集合</param>
        /// <returns></returns>
        public static bool IsPolygonContainPoint(Point point, List<Point> polygon)
        {
            // Ray casting. It counts edges that cross a horizontal ray going from the point toward
            // +X. Take the square (0,0),(10,0),(10,10),(0,10) and the point (5,5). The two
            // horizontal edges are skipped. Edge (10,0)-(10,10) gives x=10>5 and counts. Edge
            // (0,10)-(0,0) gives x=0 and does not count. One crossing is odd, so the point is
            // inside. The point (15,5) gets no crossings and is outside. An empty list never
            // enters the loop and returns false.
            int nCross = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                Point p1 = polygon[i];
                Point p2 = polygon[(i + 1) % polygon.Count]; // 取余运算可以在到达path最后一点时回到起始点

                // 如果线段两端点的y坐标相等，则跳过即可
                if (p1.Y == p2.Y)
                    continue;
                // 点的y坐标小于线段最小y值时，射线与线段无交点
                if (point.Y < Math.Min(p1.Y, p2.Y))
                    continue;
                // 当射线y与点的y相等时，此时射线与线段的交点必然在线段最小y值的点，要么在最大y值点
                if (point.Y >= Math.Max(p1.Y, p2.Y))
                    continue;

                //走到这一步，说明y一定在线段的区间内
                //x = (y - y1) * (x2 - x1) / (y2 - y1) + x1
                double x = (point.Y - p1.Y) * (p2.X - p1.X) / (p2.Y - p1.Y) + p1.X;
                // The test is strict. A point on the square's right edge (10,5) gets x=10, which
                // is not >10, so it is outside. A point on the left edge (0,5) still crosses the
                // right edge and is inside.
                if (x > point.X)
                {
                    nCross++; // 只统计单边交点
                }
            }
            // 相交点个数为奇数在内部,为偶数在外部
            return (nCross % 2 == 1);
        }
        #endregion


        #region 同步计量数据
        /// <summary>
        /// 同步计量档案信息
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.Status SyncStationInfo()
        {
            // Pulls meter records page by page. Each record updates the Station row whose
            // StationNo equals the record id, or inserts a new row. Statements are batched and
            // sent on the scada connection. Any database error, or a reply that is not a success,
            // stops the sync. Pages already written stay written.
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            try
            {
                string url;
                DataDict httpConfig = WorkFlowSupport.getDataDict("计量数据对接配置").Find(item => item.NODENAME == "url");
                // The base URL from the data dictionary loses any trailing '/' before the meter
                // path is appended. This avoids a double slash.
                url = httpConfig.NODEVALUE.TrimEnd('/') + "/dlwms/gis/meter";
                int curPage = 1;
                // Starting totalPage at 1 guarantees page 1 is requested. Each reply then replaces
                // totalPage. A reply of 3 gives pages 1, 2 and 3; a reply of 0 ends the run after
                // page 1.
                int totalPage = 1;
                string insertSql = "";
                string updateSql = "";
                string err;
                // Existence checks below use this snapshot, taken before any page is written. Rows
                // inserted during this run are not in it.
                DataTable stationDT = DataBaseHelper.ExecuteDataTable("select * from Station" , scada, out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    status.errMsg = err;
                    status.statusCode = "0001";
                    return status;
                }
                while (curPage <= totalPage)
                {
                    JObject jsonObj = new JObject();
                    // Up to 100 attempts, 30 seconds apart; break leaves on the first reply that
                    // parses. If every attempt fails, jsonObj stays empty. The success check below
                    // then sees a missing value, which Convert.ToBoolean turns into false.
                    for (int retry = 0; retry < 100; retry++)
                    {
                        try
                        {
                            HttpWebRequest httpwebrequest = WebRequest.Create(url) as HttpWebRequest;
                            httpwebrequest.Method = "POST";
                            httpwebrequest.ContentType = "application/json";
                            httpwebrequest.Timeout = 100000;
                            // With Expect100Continue off, the body is sent at once instead of
                            // waiting for a 100-continue reply.
                            httpwebrequest.ServicePoint.Expect100Continue = false;
                            // Page and page size travel as strings, 1000 records per request.
                            string json = "{\"page\":{\"page\":\"" + curPage + "\",\"pageSize\":\"1000\"}}";
                            Logger.Append(DateTime.Now, "计量数据对接", "开始", 1.0, "档案信息", "url：" + url + ";json:" + json, DBTool.GetClientIP());
                            byte[] data = Encoding.UTF8.GetBytes(json);
                            // ContentLength must be set before GetRequestStream is called.
                            httpwebrequest.ContentLength = data.Length;
                            using (Stream requestStream = httpwebrequest.GetRequestStream()) {
                                requestStream.Write(data, 0, data.Length);
                                requestStream.Close();
                            }
                            using (HttpWebResponse response = httpwebrequest.GetResponse() as HttpWebResponse)
                            {
                                // A reply that is not a JSON object fails the cast. Because that
                                // happens inside the try, it counts as a failed attempt and is
                                // retried.
                                jsonObj = (JObject) JObject.ReadFrom(new Newtonsoft.Json.JsonTextReader(new StreamReader(response.GetResponseStream())));
                                Logger.Append(DateTime.Now, "计量数据对接", "Result", 1.0, "档案信息", "结果：" + jsonObj.ToString(), DBTool.GetClientIP());
                            }
                            break;
                        }catch (Exception ex2)
                        {
                            Logger.Append(DateTime.Now, "计量数据对接", "重试", 1.0, "档案信息", "第" + curPage + "页请求发送错误：" + ex2.Message + "，进行重试", DBTool.GetClientIP());
                            Thread.Sleep(30000);//间隔30秒重试
                        }
                    }
                    // An unsuccessful reply ends the whole sync with the server's code and msg.
                    // Pages before it are already committed.
                    if (!Convert.ToBoolean(jsonObj["success"]))
                    {
                        status.statusCode = DBTool.ToString(jsonObj["code"]);
                        status.errMsg = DBTool.ToString(jsonObj["msg"]);
                        return status;
                    }
                    JToken data1 = jsonObj["data"];
                    // totalPage is refreshed from every page, so the loop follows the latest count
                    // the server reports.
                    totalPage = DBTool.ToInt(data1["totalPage"].ToString());
                    JArray meterArray = JArray.Parse(data1["result"].ToString());
                    int n = 0;
                    foreach (JToken item in meterArray)
                    {
                        double x, y;
                        // Converts latitude and longitude into projected coordinates. The
                        // statements below put the y output into column X and the x output into
                        // column Y.
                        CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransForward(DBTool.ToDouble(item["latitude"]), DBTool.ToDouble(item["longitude"]), out x, out y);
                        // Matches on StationNo against the snapshot. The filter expression also
                        // uses doubled quotes for escaping.
                        DataRow[] dr = stationDT.Select("StationNo='" + SqlText(item["id"].ToString()) + "'");
                        // Only the literal text "null" is turned into an empty address. Other
                        // fields are stored as they arrive.
                        string add = item["address"].ToString() == "null" ? "" : item["address"].ToString();
                        if (dr.Count() > 0)
                        {
                            // Updates also reset 是否停用 to 0 and StationTypeID to 3, so a station
                            // that appears in the feed is active again.
                            updateSql += string.Format(@"update Station set Name='{0}',StationTypeID='3',是否停用=0,partition='{1}',userCode='{2}',Address='{3}',
                                                book='{4}',userState='{5}',waterType='{6}',usage='{7}',installDate='{8}',X='{9}',Y='{10}',
                                                meterType='{11}',meterCode='{12}',brand='{13}',model='{14}',caliber='{15}',sn='{16}' where StationNo='{17}';",
                                SqlText(item["name"].ToString()), SqlText(item["partition"].ToString()), SqlText(item["userCode"].ToString()), SqlText(add), SqlText(item["book"].ToString()), SqlText(item["userState"].ToString()), SqlText(item["waterType"].ToString()),
                                SqlText(item["usage"].ToString()), SqlText(item["installDate"].ToString()), y, x, SqlText(item["meterType"].ToString()), SqlText(item["meterCode"].ToString()), SqlText(item["brand"].ToString()), SqlText(item["model"].ToString()),
                                SqlText(item["caliber"].ToString()), SqlText(item["sn"].ToString()), SqlText(item["id"].ToString()));
                        }
                        else
                        {
                            // New stations get StationTypeID 3, 是否停用 0 and [Order] 0. StationNo
                            // holds the feed id.
                            insertSql += string.Format(@"insert into Station (Name,StationTypeID,StationNo,是否停用,[Order],partition,userCode,Address,book,userState,waterType,usage,installDate,X,Y,meterType,meterCode,brand,model,caliber,sn)values('{0}','3',
                                                '{1}','0','0','{2}','{3}','{4}','{5}','{6}','{7}','{8}',
                                                '{9}','{10}','{11}','{12}','{13}','{14}','{15}','{16}','{17}');",
                                     SqlText(item["name"].ToString()), SqlText(item["id"].ToString()), SqlText(item["partition"].ToString()), SqlText(item["userCode"].ToString()), SqlText(add), SqlText(item["book"].ToString()), SqlText(item["userState"].ToString()), SqlText(item["waterType"].ToString()),
                                SqlText(item["usage"].ToString()), SqlText(item["installDate"].ToString()), y, x, SqlText(item["meterType"].ToString()), SqlText(item["meterCode"].ToString()), SqlText(item["brand"].ToString()), SqlText(item["model"].ToString()),
                                SqlText(item["caliber"].ToString()), SqlText(item["sn"].ToString()));
                        }
                        n++;
                        // Flushes every 500 records so a batch never grows past 500 statements.
                        // The statements are joined by ';' into one ExecuteNonQuery. For a full
                        // page of 1000, flushes happen at records 500 and 1000, and the flush
                        // after the loop finds nothing left.
                        if (n % 500 == 0)
                        {
                            if (!string.IsNullOrWhiteSpace(updateSql))
                            {
                                DataBaseHelper.ExecuteNonQuery(updateSql, scada, out err);
                                if (!string.IsNullOrWhiteSpace(err))
                                {
                                    status.errMsg = err;
                                    status.statusCode = "0001";
                                    return status;
                                }
                                updateSql = "";
                            }
                            if (!string.IsNullOrWhiteSpace(insertSql))
                            {
                                DataBaseHelper.ExecuteNonQuery(insertSql, scada, out err);
                                if (!string.IsNullOrWhiteSpace(err))
                                {
                                    status.errMsg = err;
                                    status.statusCode = "0001";
                                    return status;
                                }
                                insertSql = "";
                            }
                        }
                    }
                    // Sends whatever is left of the page, so each page is committed before the
                    // next request.
                    if (!string.IsNullOrWhiteSpace(updateSql))
                    {
                        DataBaseHelper.ExecuteNonQuery(updateSql, scada, out err);
                        if (!string.IsNullOrWhiteSpace(err))
                        {
                            status.errMsg = err;
                            status.statusCode = "0001";
                            return status;
                        }
                        updateSql = "";
                    }
                    if (!string.IsNullOrWhiteSpace(insertSql))
                    {
                        DataBaseHelper.ExecuteNonQuery(insertSql, scada, out err);
                        if (!string.IsNullOrWhiteSpace(err))
                        {
                            status.errMsg = err;
                            status.statusCode = "0001";
                            return status;
                        }
                        insertSql = "";
                    }
                    curPage++;
                    // One second between page requests.
                    Thread.Sleep(1000);
                }
                return status;
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "计量数据对接", "错误", 1.0, "档案信息", ex.Message, DBTool.GetClientIP());
                status.errMsg = ex.Message;
                status.statusCode = "0001";
                return status;
            }
        }



        /// <summary>
        /// 同步传感器信息
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.Status SyncSensorData()
        {
            // Pulls daily readings page by page. The Sensor row for each station/type pair is
            // created or refreshed, and its latest value goes into SensorRealTime. Every reading
            // is stored in the previous day's HIS table. The run then fills the hour and day
            // caches from that table.
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            string sql = "";
            try
            {
                #region 同步数据初始化
                string url;
                DataDict httpConfig = WorkFlowSupport.getDataDict("计量数据对接配置").Find(item => item.NODENAME == "url");
                url = httpConfig.NODEVALUE.TrimEnd('/') + "/dlwms/gis/daily";
                int curPage = 1;
                int totalPage = 1;
                string insertRealSql = "";
                string updateRealSql = "";
                string insertHisSql = "";
                string err;
                // sql is used here as the error out-parameter. Any non-blank text after a read
                // aborts with 0001.
                DataTable stationDT = DataBaseHelper.ExecuteDataTable("select * from Station", scada, out sql);
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    status.errMsg = sql;
                    status.statusCode = "0001";
                    return status;
                }
                DataTable sensorDT = DataBaseHelper.ExecuteDataTable("select * from Sensor", scada, out sql);
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    status.errMsg = sql;
                    status.statusCode = "0001";
                    return status;
                }
                DataTable sensor1DT = DataBaseHelper.ExecuteDataTable("select * from SensorRealTime order by LastTime desc", scada, out sql);
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    status.errMsg = sql;
                    status.statusCode = "0001";
                    return status;
                }
                DataTable sensorTypeDT = DataBaseHelper.ExecuteDataTable("select * from SensorType", scada, out sql);
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    status.errMsg = sql;
                    status.statusCode = "0001";
                    return status;
                }
                // Maps a SensorType name to its ID. Types first seen during the run are added to
                // this map as they are created.
                JObject sensorTypeObj = new JObject();
                foreach (DataRow typeDR in sensorTypeDT.Rows)
                {
                    sensorTypeObj[DBTool.ToString(typeDR["Name"])] = DBTool.ToString(typeDR["ID"]);
                }
                // A run always writes to the table for the previous calendar day. An existing
                // table is emptied first, so running again replaces that day's history instead of
                // duplicating it.
                string hisTableName = "HIS" + DateTime.Now.AddDays(-1).ToString("yyyyMMdd");
                if (!DataBaseHelper.ExistTable(hisTableName, scada, out sql))
                {
                    DataBaseHelper.ExecuteNonQuery(@"CREATE TABLE [dbo].[" + hisTableName + @"](
	                                        [ID] [int] IDENTITY(1,1) NOT NULL,
	                                        [SensorID] [varchar](50) NOT NULL,
	                                        [PV] [float] NULL,
	                                        [PT] [datetime] NULL
                                        ) ON [PRIMARY]", scada, out sql);
                    if (!string.IsNullOrWhiteSpace(sql))
                    {
                        status.errMsg = sql;
                        status.statusCode = "0001";
                        return status;
                    }
                }
                else
                {
                    DataBaseHelper.ExecuteNonQuery("delete from " + hisTableName, scada, out sql);
                    if (!string.IsNullOrWhiteSpace(sql))
                    {
                        status.errMsg = sql;
                        status.statusCode = "0001";
                        return status;
                    }
                }
                // State kept across items and pages. lstSensor holds sensor IDs that already have
                // a Sensor statement. stationno is the station being scanned. sensor1nos and
                // realtimes hold each sensor's pending SensorRealTime statement and newest time.
                // sensor1no is their concatenation. realtime is the oldest reading time accepted.
                List<string> lstSensor = new List<string>();
                string stationno = "";
                string sensor1no = "";
                // The first station never triggers the reset further down, because stationno is
                // filled from item 0 before the comparison. Its readings are therefore compared
                // against 1970. Every later station uses the previous day's midnight.
                DateTime realtime = DateTime.Parse("1970-01-01 00:00:00");
                Dictionary<string, string> sensor1nos = new Dictionary<string, string>();
                Dictionary<string, DateTime> realtimes = new Dictionary<string, DateTime>();
                #endregion
                while (curPage <= totalPage)
                {
                    JObject jsonObj = new JObject();
                    for (int retry = 0; retry < 100; retry++)
                    {
                        try
                        {
                            HttpWebRequest httpwebrequest = WebRequest.Create(url) as HttpWebRequest;
                            httpwebrequest.Method = "POST";
                            httpwebrequest.Timeout = 100000;
                            httpwebrequest.ContentType = "application/json";
                            httpwebrequest.ServicePoint.Expect100Continue = false;
                            string json = "{\"page\":{\"page\":\"" + curPage + "\",\"pageSize\":\"1000\"}}";
                            Logger.Append(DateTime.Now, "计量数据对接", "开始", 1.0, "用水信息", "url：" + url + ";json:" + json, DBTool.GetClientIP());
                            byte[] data = Encoding.UTF8.GetBytes(json);
                            httpwebrequest.ContentLength = data.Length;
                            using (Stream requestStream = httpwebrequest.GetRequestStream()) {
                                requestStream.Write(data, 0, data.Length);
                                requestStream.Close();
                            }
                            using (HttpWebResponse response = httpwebrequest.GetResponse() as HttpWebResponse)
                            {
                                jsonObj = (JObject)JObject.ReadFrom(new Newtonsoft.Json.JsonTextReader(new StreamReader(response.GetResponseStream())));
                                Logger.Append(DateTime.Now, "计量数据对接", "Result", 1.0, "用水信息", "结果：" + jsonObj.ToString(), DBTool.GetClientIP());
                            }
                            break;
                        }
                        catch (Exception retryErr)
                        {
                            Logger.Append(DateTime.Now, "计量数据对接", "重试", 1.0, "用水信息", "第" + curPage + "页请求发送错误：" + retryErr.Message + "，进行重试", DBTool.GetClientIP());
                            Thread.Sleep(30000);//间隔30秒重试
                        }
                    }
                    if (!Convert.ToBoolean(jsonObj["success"]))
                    {
                        status.statusCode = DBTool.ToString(jsonObj["code"]);
                        status.errMsg = DBTool.ToString(jsonObj["message"]);
                        return status;
                    }
                    JToken data1 = jsonObj["data"];
                    totalPage = DBTool.ToInt(data1["totalPage"].ToString());
                    JArray dataArray = JArray.Parse(data1["result"].ToString());
                    foreach (var item in dataArray)
                    {
                        if (string.IsNullOrWhiteSpace(stationno))
                        {
                            stationno = dataArray[0]["mid"].ToString();
                        }
                        //查询站点表，根据mid站点编号查询站点ID
                        DataRow[] dsStation = stationDT.Select("stationNo='" + SqlText(item["mid"].ToString()) + "'");
                        // A reading whose mid has no Station row is dropped completely, history
                        // included.
                        if (dsStation.Length == 0)
                        {
                            continue;
                        }
                        string stationID = DBTool.ToString(dsStation[0]["ID"]);
                        //查询传感器表，根据站点Id和类型查询是否有此记录
                        string type = item["type"].ToString();
                        // The sensor ID joins the station ID and the reading type. For example,
                        // station ID 12 with type flow gives 12_flow.
                        string sensorId = stationID + "_" + type;
                        DataRow[] dsSensor = sensorDT.Select("ID='" + SqlText(sensorId) + "'");
                        // An unknown type gets a DataKind row and a SensorType row at once, rather
                        // than in a batch. The new IDs are read back by Name (first row), so the
                        // statements built for this item can use them.
                        if (sensorTypeObj.Property(type) == null)
                        {
                            //插入类别
                            DataBaseHelper.ExecuteNonQuery("insert into DataKind(Name,ExName,ShortName,Style)values('" + SqlText(type) + "','" + SqlText(type) + "','" + SqlText(type) + "','标签')", scada, out err);
                            DataTable sensorKindDT = DataBaseHelper.ExecuteDataTable("select * from DataKind where Name='" + SqlText(type) + "'", scada, out err);
                            string sensorKindID = DBTool.ToString(sensorKindDT.Rows[0]["ID"]);
                            //插入类型
                            DataBaseHelper.ExecuteNonQuery("insert into SensorType(Name,DecimalPoint,Style,DataKindID)values('" + SqlText(type) + "','3','标签','" + SqlText(sensorKindID) + "')", scada, out err);
                            sensorTypeDT = DataBaseHelper.ExecuteDataTable("select * from SensorType where Name='" + SqlText(type) + "'", scada, out err);
                            sensorTypeObj[type] = DBTool.ToString(sensorTypeDT.Rows[0]["ID"]);
                        }
                        // lstSensor allows one Sensor update or insert per sensor ID for the whole
                        // run, across pages. It is chosen by whether the ID is in the sensorDT
                        // snapshot.
                        if (dsSensor.Length > 0 && lstSensor.IndexOf(sensorId) == -1)
                        {
                            lstSensor.Add(sensorId);
                            updateRealSql += string.Format(@"update Sensor set Name='{0}',ShortName='{1}',StationID='{2}',SensorTypeID='{3}',是否停用=0 where ID='{4}';",
                                SqlText(Convert.ToString(dsStation[0]["Name"])), SqlText(Convert.ToString(dsStation[0]["Name"])), SqlText(stationID), sensorTypeObj[type], SqlText(sensorId));
                        }
                        if (dsSensor.Length == 0 && lstSensor.IndexOf(sensorId) == -1)
                        {
                            lstSensor.Add(sensorId);
                            insertRealSql += string.Format(@"insert into Sensor(ID,Name,ShortName,StationID,SensorTypeID,TipVisible,是否停用)values('{0}','{1}','{2}','{3}','{4}','1','0');",
                                SqlText(sensorId), SqlText(Convert.ToString(dsStation[0]["Name"])), SqlText(Convert.ToString(dsStation[0]["Name"])), SqlText(stationID), sensorTypeObj[type]);
                        }

                        // Whether SensorRealTime already has a row for this sensor decides between
                        // an UPDATE and an INSERT of the latest value.
                        DataRow[] ds1 = sensor1DT.Select("SensorID='" + SqlText(sensorId) + "'");
                        if (ds1.Length > 0)
                        {
                            // Latest values assume the feed lists each station's readings
                            // together. When mid changes, the pending statement in sensor1no is
                            // committed and realtime resets to yesterday's midnight. Within one
                            // station, a reading with an equal or later time replaces that
                            // sensor's pending statement.
                            if (stationno != item["mid"].ToString())
                            {
                                // The pending statements are moved into the batch of whichever
                                // branch notices the station change. Both batches run at the end
                                // of the page, so they are executed either way.
                                updateRealSql += sensor1no;
                                sensor1no = "";
                                sensor1nos.Clear();
                                realtimes.Clear();
                                stationno = item["mid"].ToString();
                                realtime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 00:00:00");
                            }
                            // Example: sensor A gets 08:00, then 07:00. 08:00 passes the floor and
                            // is stored. 07:00 is earlier than A's 08:00 and is skipped. A later
                            // 09:00 replaces A's pending statement. sensor1no is then rebuilt from
                            // every sensor's pending statement.
                            if (DateTime.Parse(item["time"].ToString()) >= (realtimes.ContainsKey(sensorId) ? realtimes[sensorId] : realtime))
                            {
                                realtimes[sensorId] = DateTime.Parse(item["time"].ToString());
                                sensor1nos[sensorId] = "update SensorRealTime set LastValue='" + SqlText(item["value"].ToString()) + "',LastTime='" + SqlText(item["time"].ToString()) + "' where SensorID='" + SqlText(sensorId) + "';";
                                sensor1no = string.Concat(sensor1nos.Values);
                            }
                        }
                        else
                        {
                            if (stationno != item["mid"].ToString())
                            {
                                // Same hand-off as the update branch, into the insert batch.
                                insertRealSql += sensor1no;
                                sensor1no = "";
                                sensor1nos.Clear();
                                realtimes.Clear();
                                stationno = item["mid"].ToString();
                                realtime = DateTime.Parse(DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + " 00:00:00");
                            }
                            if (DateTime.Parse(item["time"].ToString()) >= (realtimes.ContainsKey(sensorId) ? realtimes[sensorId] : realtime))
                            {
                                realtimes[sensorId] = DateTime.Parse(item["time"].ToString());
                                sensor1nos[sensorId] = "insert into SensorRealTime(SensorID,LastValue,LastTime,FirstValue)values('" + SqlText(sensorId) + "','" + SqlText(item["value"].ToString()) + "','" + SqlText(item["time"].ToString()) + "','" + SqlText(item["value"].ToString()) + "');";
                                sensor1no = string.Concat(sensor1nos.Values);
                            }
                        }
                        // Every accepted reading goes to history, whatever its time. Only the
                        // latest-value statements are filtered by time.
                        insertHisSql += "insert into " + hisTableName + "(SensorID,PV,PT)values('" + SqlText(sensorId) + "','" + SqlText(item["value"].ToString()) + "','" + SqlText(item["time"].ToString()) + "');";
                    }
                    // Per-page flush order: Sensor and SensorRealTime updates, then their inserts,
                    // then history.
                    if (!string.IsNullOrWhiteSpace(updateRealSql))
                    {
                        DataBaseHelper.ExecuteNonQuery(updateRealSql, scada, out err);
                        if (!string.IsNullOrWhiteSpace(err))
                        {
                            status.errMsg = err;
                            status.statusCode = "0001";
                            return status;
                        }
                        updateRealSql = "";
                    }
                    if (!string.IsNullOrWhiteSpace(insertRealSql))
                    {
                        DataBaseHelper.ExecuteNonQuery(insertRealSql, scada, out err);
                        if (!string.IsNullOrWhiteSpace(err))
                        {
                            status.errMsg = err;
                            status.statusCode = "0001";
                            return status;
                        }
                        insertRealSql = "";
                    }
                    if (!string.IsNullOrWhiteSpace(insertHisSql))
                    {
                        DataBaseHelper.ExecuteNonQuery(insertHisSql, scada, out err);
                        if (!string.IsNullOrWhiteSpace(err))
                        {
                            status.errMsg = err;
                            status.statusCode = "0001";
                            return status;
                        }
                        insertHisSql = "";
                    }
                    curPage++;
                    Thread.Sleep(1000);
                }
                // The last station's pending statements never see a station change, so they are
                // sent once all pages are done.
                if (!string.IsNullOrWhiteSpace(sensor1no))
                {
                    DataBaseHelper.ExecuteNonQuery(sensor1no, scada, out err);
                    if (!string.IsNullOrWhiteSpace(err))
                    {
                        status.errMsg = err;
                        status.statusCode = "0001";
                        return status;
                    }
                }
                //同步缓存数据
                status = SyncCacheData(hisTableName);
                return status;
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "计量数据对接", "错误", 1.0, "用水信息", ex.Message, DBTool.GetClientIP());
                status.errMsg = ex.Message;
                status.statusCode = "0001";
                return status;
            }
        }
        /// <summary>
        /// 同步缓存数据
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.Status SyncCacheData(string HISTable)
        {
            // Copies rows from the given history table into the cache tables. Both steps append. A
            // database error stops before the next step.
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            try
            {
                string err;
                // Keeps readings taken on the hour. 10:00 and 10:00:30 both pass because seconds
                // are not checked; 10:15 does not.
                DataBaseHelper.ExecuteNonQuery("insert into HourCacheData(SensorID,PV,PT) select SensorID,PV,PT from (select SensorID,PV,PT,DATEPART(mi,PT) as mi from " + HISTable + ")t where mi=0", scada, out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    status.errMsg = err;
                    status.statusCode = "0001";
                    return status;
                }
                // Keeps each sensor's earliest reading in the table, one row per SensorID.
                DataBaseHelper.ExecuteNonQuery("insert into DayCacheData(SensorID,PV,PT) select SensorID,PV,PT from (select SensorID,PV,PT,row_number()over(partition by SensorID order by PT) as r from " + HISTable + ")t where r=1", scada, out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    status.errMsg = err;
                    status.statusCode = "0001";
                    return status;
                }
                return status;
            }
            catch (Exception ex)
            {
                status.errMsg = ex.Message;
                status.statusCode = "0001";
                return status;
            }
        }
        #endregion


        #region 同步阀门状态
        /// <summary>
        /// 同步阀门状态，阀门关闭
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.Status SyncUpdateValveState(string startTime, string endTime)
        {
            // For every 'direct close' valve update in the range, the feature at its coordinate is
            // found on the configured map service. That feature's state fields are then rewritten.
            // The run stops at the first feature not found or the first exception. Edits already
            // sent stay applied.
            CityServer.Lawer.Status status = new CityServer.Lawer.Status();
            try {
                string mapserverName = CityWorkFlow.Module.WorkFlowSupport.getDataDict("同步阀门状态配置").Find(item => item.NODENAME == "mapServerName").NODEVALUE;
                //1.从阀门状态更新表中查出开启状态==关闭的信息
                if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
                {
                    startTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    endTime = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                }
                startTime = startTime + " 00:00:00";
                endTime = endTime + " 23:59:59";
                string ex = "";
                DataTable gateInfoUpdateEventDT = DataBaseHelper.ExecuteDataTable("select * from 维修_阀门启闭状态更新表 where 更新时间 between '"+SqlText(startTime)+"' and '"+SqlText(endTime)+"' and 事件状态='直接关闭' and (是否删除=0 or 是否删除 is null)" , out ex);
                if (!string.IsNullOrWhiteSpace(ex)) {
                    status.statusCode = "0001";
                    status.errMsg = ex;
                    return status;
                }
                foreach (DataRow updateDR in gateInfoUpdateEventDT.Rows) {
                    // 坐标位置 must be "x,y". A value without a comma throws and ends the run in the
                    // catch.
                    string x = DBTool.ToString(updateDR["坐标位置"]).Split(',')[0];
                    string y = DBTool.ToString(updateDR["坐标位置"]).Split(',')[1];
                    // Identifies the feature at the point across all layers of the service.
                    IdentifyResult result = this.Identify2(mapserverName , x , y);
                    object ooid;
                    ((IDictionary<string, object>)result.attributes).TryGetValue("OID", out ooid);
                    if (string.IsNullOrWhiteSpace(result.layerId.ToString())) {
                        status.statusCode = "0001";
                        status.errMsg = DBTool.ToString("设备编号") + "设备未找到";
                        return status;
                    }
                    // These three values are paired by position with the field list passed to
                    // Edit3, and joined with commas the same way.
                    List<string> beRemovedValues = new List<string>();
                    beRemovedValues.Add(DBTool.ToString(updateDR["开闭状态"]));
                    beRemovedValues.Add(DBTool.ToString(updateDR["开启扣数"]));
                    beRemovedValues.Add(DBTool.ToString(updateDR["总扣数"]));
                    string geom = x+","+y;
                    // Sends the attribute edit for the identified layer and OID, keeping the same
                    // point as geometry.
                    new Peldavia.MapGISCitySvr.Edit.EditREST().Edit3(mapserverName,result.layerId.ToString(),false,false,ooid.ToString(),geom,1, "开关状态,开启扣数,总扣数",string.Join(",", beRemovedValues),"","",1,"admin");
                    // One second between edits.
                    Thread.Sleep(1000);
                }
            } catch (Exception ex) {
                status.statusCode = "0001";
                status.errMsg = ex.Message;
                return status;
            }

            return status;
        }

        public IdentifyResult Identify2(string mapServerName, string x , string y)
        {
            // Collects the service's layer IDs, so the query covers every layer. The point is
            // queried with tolerance 100.0. Double.Parse follows the current culture.
            string layerIds = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName).GetLayerIds();
            QueryOperClient queryOperClient = new QueryOperClient(mapServerName);
            IdentifyResult result = queryOperClient.PntQuerOpr(mapServerName, Double.Parse(x), Double.Parse(y), layerIds, 100.0);
            return result;
        }
        #endregion
    }
}
