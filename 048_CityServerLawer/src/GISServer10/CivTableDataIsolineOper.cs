/*
 * Renders contour images from point values stored in SQL Server. The constructor loads a JSON
 * settings object into isolineInfo, and the export and read methods all take their connection,
 * field names, isovalues and colors from it. Each export method follows the same path: it fills
 * two parallel lists of map points and values, passes them to MarchingSquares to get lines or
 * polygons, maps those to pixels through GisTransformation, draws them on a transparent bitmap and
 * returns the PNG in a rewound MemoryStream. ExportIsoline and ExportIsoband read through
 * ReadData; ExportIsobandProduct reads through GeneralReadDataNew, which calls GeneralReadData
 * and, when the configured table exists, ReadDataFromFile. CivTableDataGetMapServicename stands
 * apart and reads a separate XML file.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.Web;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using CityServer.DataTypes;
using Newtonsoft.Json;

namespace CityServer.Lawer.GISServer10
{
    /// <summary>
    /// Each instance is bound to one map server's contour settings, loaded once in the constructor
    /// and reused by every export call.
    /// </summary>
    public class CivTableDataIsolineOper
    {
        /// <summary>
        /// Settings deserialized from the map server's .contour file; holds the data source, field
        /// names, isovalues, colors and optional mapExtent.
        /// </summary>
        public CivTableDataIsoline isolineInfo;

        /// <summary>
        /// The settings file is looked up by name under the solution's MapServers folder, so the
        /// mapServerName argument must match a file name without its .contour extension.
        /// </summary>
        public CivTableDataIsolineOper(string mapServerName)
        {
            string filepath = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "MapServers", mapServerName + ".contour");
            // A missing file throws, so no instance exists without its settings file; an existing
            // but empty file leaves isolineInfo null.
            if (File.Exists(filepath))
            {
                string json = "";
                using(FileStream fs = File.OpenRead(filepath))
                using (StreamReader sr = new StreamReader(fs))
                {
                    json = sr.ReadToEnd();
                }
                // Only a non-empty file is deserialized; any JSON error from DeserializeObject
                // propagates to the caller.
                if (!string.IsNullOrEmpty(json))
                {
                    isolineInfo = JsonConvert.DeserializeObject<CivTableDataIsoline>(json);
                }
            }
            else
            {
                // The message text holds the full path that was searched.
                throw new Exception("未找到文件：" + filepath);
            }
        }

        /// <summary>
        /// Returns the servicename attribute of a pipenet layer in Web4Config.xml, or an empty
        /// string when the file is absent or has no such layer.
        /// </summary>
        public string CivTableDataGetMapServicename()
        {
            string serverName = "";
            string pathFN = Path.Combine(AppHome.ConfigCenter, AppConfigXml.SolutionName, "Web4Config.xml");
            if (File.Exists(pathFN))
            {
                XmlDocument doc = new XmlDocument();
                var settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                using (XmlReader reader = XmlReader.Create(pathFN, settings))
                {
                    doc.Load(reader);
                }
                // Only operational layers under /configuration/map are scanned; comments are
                // already skipped by the reader settings.
                XmlNodeList xnl = doc.SelectNodes("/configuration/map/operationallayers/layer");
                foreach (XmlNode node in xnl)
                {
                    // The loop does not stop at the first match, so when several layers have type
                    // pipenet the last one in document order wins.
                    if (node.Attributes["type"].InnerText == "pipenet")
                    {
                        serverName = node.Attributes["servicename"].InnerText;
                    }
                }
            }
            return serverName;
        }

        /// <summary>
        /// Draws contour lines for the configured isovalues, using point values that ReadData
        /// selects for the time stamp vtime.
        /// </summary>
        public Stream ExportIsoline(Extent extent, int width, int height, string vtime)
        {
            // The grid cell is the map width of 8 pixels: for an extent 8000 units wide drawn at
            // 800 pixels, 800 / 8 = 100 cells across, so cellSize = 8000 / 100 = 80 map units.
            double cellSize =Convert.ToDouble( extent.width / (Convert.ToDouble(width)/8));

            // ReadData replaces both lists through its out parameters; these initial lists are not
            // used.
            List<MapPoint> points = new List<MapPoint>();
            List<double> pvs = new List<double>();
            //从sde数据库读取点位有压力密度数据
            ReadData(vtime,out points, out pvs);

            //执行算法
            List<Polyline> isolines = MarchingSquares.Isoline(points, pvs, isolineInfo.isovalues.ToArray(), extent, cellSize);

            //输出
            RectangleF rect = new RectangleF(0f, 0f, width, height);
            // Maps extent coordinates onto the full bitmap rectangle, so the image covers exactly
            // the requested extent.
            GisTransformation t = new GisTransformation(extent, rect);
            // A 32-bit ARGB bitmap starts fully transparent, so only the drawn lines show when the
            // image is laid over a map.
            Bitmap b = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(b);
            List<Pen> pens = new List<Pen>();
            foreach (var color in isolineInfo.colors)
            {
                // Colors may be written as "#RRGGBB", "0xRRGGBB" or bare "RRGGBB"; after the
                // prefix is removed the first six characters are read as hex pairs, and any
                // characters after them are ignored.
                string color1 = color.TrimStart(new char[] { '#' });
                if (color1.StartsWith("0x"))
                {
                    color1 = color1.Substring(2);
                }
                // Example: "#1E90FF" gives r = 0x1E = 30, gg = 0x90 = 144, bb = 0xFF = 255.
                int r = Convert.ToInt32(color1.Substring(0, 2),16);
                int gg = Convert.ToInt32(color1.Substring(2, 2), 16);
                int bb = Convert.ToInt32(color1.Substring(4, 2), 16);
                // Lines are opaque and 2 pixels wide; round caps keep the ends of short segments
                // from looking cut off.
                Pen p = new Pen(Color.FromArgb(r, gg, bb), 2F);
                p.StartCap = System.Drawing.Drawing2D.LineCap.Round;
                p.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                pens.Add(p);
            }
            // The scale and then the translate are both prepended to the world transform, so a
            // point is first shifted by -Height and then mirrored: device y becomes Height - y,
            // putting y = 0 on the bottom row and y = Height on the top row.
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.ScaleTransform(1, -1);
            g.TranslateTransform(0, -rect.Height);

            // The isoline index picks the pen, so the i-th isoline is drawn in the i-th configured
            // color; the colors list has to be at least as long as the list of isolines returned.
            for (int i = 0; i < isolines.Count; i++)
            {
                foreach (List<List<double>> path in isolines[i].paths)
                {
                    List<MapPoint> linePoint = new List<MapPoint>();
                    foreach (List<double> point in path)
                    {
                        linePoint.Add(new MapPoint { x = point[0], y = point[1] });
                    }
                    // Each path is turned from coordinate pairs (x at index 0, y at index 1) into
                    // map points and then into pixel points for DrawLines.
                    PointF[] clientPoints = (from n in t.LpToDp(linePoint) select n).ToArray();
                    g.DrawLines(pens[i], clientPoints);
                }
            }

            // The bitmap is encoded before pens, graphics and bitmap are disposed, since the
            // stream keeps only the PNG bytes.
            MemoryStream ms = new MemoryStream();
            b.Save(ms, ImageFormat.Png);
            //释放资源
            foreach (var pen in pens)
            {
                pen.Dispose();
            }
            g.Dispose();
            b.Dispose();
            // Rewinding lets the caller read the image from its first byte; the caller owns and
            // must dispose the returned stream.
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        /// <summary>
        /// 等值面输出
        /// </summary>
        /// <param name="extent">输出地图范围</param>
        /// <param name="width">图片宽</param>
        /// <param name="height">图片高</param>
        /// <param name="vtime">查询时间戳</param>
        public Stream ExportIsoband(Extent extent, int width,int height,string vtime)
        {
            // Same cell size as in ExportIsoline: the extent width divided by the number of
            // 8-pixel columns, so each grid cell spans 8 pixels.
            double denominator = extent.width / (Convert.ToDouble(width) / 8);

            List<MapPoint> points = new List<MapPoint>();
            List<double> pvs = new List<double>();
            //从sde数据库读取点位有压力密度数据
            ReadData(vtime,out points, out pvs);

            //执行算法
            List<Polygon> isobands = MarchingSquares.Isoband(points, pvs, isolineInfo.isovalues.ToArray(),extent,denominator);

            //输出
            RectangleF rect=new RectangleF(0f,0f,(float)width,(float)height);
            // Isobands are drawn the same way as isolines, with filled polygons in place of lines.
            GisTransformation t = new GisTransformation(extent, rect);
            Bitmap b = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(b);
            List<Brush> brushes = new List<Brush>();
            foreach (var color in isolineInfo.colors)
            {
                string color1 = color.TrimStart(new char[] { '#' });
                if (color1.StartsWith("0x"))
                {
                    color1 = color1.Substring(2);
                }
                int r = Convert.ToInt32(color1.Substring(0, 2), 16);
                int gg = Convert.ToInt32(color1.Substring(2, 2), 16);
                int bb = Convert.ToInt32(color1.Substring(4, 2), 16);
                // Alpha 180 of 255 makes the bands partly transparent so the base map stays
                // visible beneath them.
                SolidBrush sb = new SolidBrush(Color.FromArgb(180, r, gg, bb));
                brushes.Add(sb);
            }
            // The vertical flip here works exactly as in ExportIsoline, giving device y = Height -
            // y.
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.ScaleTransform(1, -1);
            g.TranslateTransform(0, -rect.Height);

            // Band i is filled with brush i, so the color list needs at least as many entries as
            // the bands MarchingSquares returns.
            for (int i = 0; i < isobands.Count; i++)
            {
                foreach (List<List<double>> ring in isobands[i].rings)
                {
                    List<MapPoint> pt = new List<MapPoint>();
                    foreach (List<double> point in ring)
                    {
                        pt.Add(new MapPoint { x = point[0], y = point[1] });
                    }
                    PointF[] clientPoints =(from n in t.LpToDp(pt) select n).ToArray();
                    // Every ring of a polygon is filled on its own with the same brush; inner
                    // rings are drawn as further fills, not cut out as holes.
                    g.FillPolygon(brushes[i],clientPoints);
                }
            }

            MemoryStream ms = new MemoryStream();
            b.Save(ms, ImageFormat.Png);
            //释放资源
            foreach (var brush in brushes)
            {
                brush.Dispose();
            }
            g.Dispose();
            b.Dispose();
            ms.Seek(0, SeekOrigin.Begin);
            // The caller owns the returned stream, which is positioned at its start.
            return ms;
        }

        /// <summary>
        /// 从SDE中读取要素数据
        /// </summary>
        private void ReadData(string vtime,out List<MapPoint> points, out List<double> pvs)
        {
            // Reads (x, y, value) rows from the configured table for the time stamp vtime; if none
            // are found it retries with the latest time stamp stored in that table.
            points = new List<MapPoint>();
            pvs = new List<double>();
            // The connection uses SQL Server authentication with the user id and password from the
            // contour settings, not Windows credentials.
            string cs = "server={0};database='{1}';User id={2};password={3};Integrated Security=false";
            cs = string.Format(cs, isolineInfo.dataSource.ip, isolineInfo.dataSource.dbName, isolineInfo.dataSource.userId, isolineInfo.dataSource.password);
            // Column and table names come from the settings and are placed into the text; only the
            // time value is passed as a parameter.
            string sql = string.Format("select {0}, {1} from {2} where {3} = @vtime",
                isolineInfo.geometryFieldNames, isolineInfo.valueField, isolineInfo.dataSource.tableName, isolineInfo.valueTimeField);
            using (SqlConnection connection = new SqlConnection(cs))
            {
                connection.Open();
                using (SqlCommand dboCmd = connection.CreateCommand())
                {
                    dboCmd.CommandText = sql;
                    // A null vtime is sent as an empty string, which usually matches no rows and
                    // so leads to the fallback query below.
                    dboCmd.Parameters.AddWithValue("@vtime", vtime ?? "");
                    using (SqlDataReader dr = dboCmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // geometryFieldNames holds either two column names such as "X,Y", read
                            // from separate columns, or one column whose text is "x,y"; in both
                            // cases x comes first.
                            if (isolineInfo.geometryFieldNames.IndexOf(',') != -1)//坐标是拆开的两个字段时
                            {
                                string[] fieldsTemp = isolineInfo.geometryFieldNames.Split(new char[] { ',' });
                                string x = dr[fieldsTemp[0]].ToString();
                                string y = dr[fieldsTemp[1]].ToString();
                                points.Add(new MapPoint { x = double.Parse(x), y = double.Parse(y) });
                            }
                            else //坐标是一个字段时
                            {
                                string xy = dr[isolineInfo.geometryFieldNames].ToString();
                                string[] xyTemp = xy.Split(new char[] { ',' });
                                points.Add(new MapPoint { x = double.Parse(xyTemp[0]), y = double.Parse(xyTemp[1]) });
                            }
                            //连接查询得到压力值
                            pvs.Add(double.Parse(dr[isolineInfo.valueField].ToString()));
                        }
                    }
                    //没有找到值？查询该图层最新时间值重新查询
                    if (pvs.Count == 0 && points.Count == 0)
                    {
                        // With no rows for the requested time, the newest time stamp in the table
                        // is fetched instead.
                        dboCmd.CommandText = string.Format("select max({0}) from {1}",isolineInfo.valueTimeField,isolineInfo.dataSource.tableName);
                        // ExecuteScalar returns DBNull for an empty table, and its ToString is
                        // empty, so the retry below is skipped and both lists stay empty.
                        vtime = dboCmd.ExecuteScalar().ToString();
                        if (!string.IsNullOrEmpty(vtime))
                        {
                            dboCmd.CommandText = string.Format("select {0}, {1} from {2} where {3} = @vtime",
                           isolineInfo.geometryFieldNames, isolineInfo.valueField, isolineInfo.dataSource.tableName, isolineInfo.valueTimeField);
                            // The same command and parameter are reused and only the parameter
                            // value changes, so the retry runs the first query again with the
                            // newest time stamp.
                            dboCmd.Parameters["@vtime"].Value = vtime;
                            using (SqlDataReader dr = dboCmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    if (isolineInfo.geometryFieldNames.IndexOf(',') != -1)//坐标是拆开的两个字段时
                                    {
                                        string[] fieldsTemp = isolineInfo.geometryFieldNames.Split(new char[] { ',' });
                                        string x = dr[fieldsTemp[0]].ToString();
                                        string y = dr[fieldsTemp[1]].ToString();
                                        points.Add(new MapPoint { x = double.Parse(x), y = double.Parse(y) });
                                    }
                                    else //坐标是一个字段时
                                    {
                                        string xy = dr[isolineInfo.geometryFieldNames].ToString();
                                        string[] xyTemp = xy.Split(new char[] { ',' });
                                        points.Add(new MapPoint { x = double.Parse(xyTemp[0]), y = double.Parse(xyTemp[1]) });
                                    }
                                    //连接查询得到压力值
                                    pvs.Add(double.Parse(dr[isolineInfo.valueField].ToString()));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="vtime">时间</param>
        /// <param name="points">点集</param>
        /// <param name="pvs">点值集</param>
        /// <param name="sql">SQL纪录</param>
        /// <returns>等值线的范围集</returns>
        public List<double> GeneralReadDataNew(string vtime, out List<MapPoint> points, out List<double> pvs,out string sql)
        {
            // Reads one value per station through GeneralReadData and builds evenly spaced
            // isovalues from 0 up to a rounded maximum, one for each configured color; sql returns
            // the query that was run.
            points = new List<MapPoint>();
            pvs = new List<double>();
            List<double> isovalues = new List<double>();
            sql = "";
            GeneralReadData(vtime, out points, out pvs, out sql);
            // Sorting puts the largest value last, which is all that is read below; pvs is sorted
            // in place, so the caller gets back the sorted list.
            pvs.Sort();
            if (pvs.Count > 0)
            {
                // The number of steps is one less than the number of colors, so the result has as
                // many values as there are colors.
                int paletteCount = isolineInfo.colors.Count - 1;
                double pv = pvs[pvs.Count - 1];
                // Maxima below 1 are raised by 0.1; larger ones are rounded up to a whole number,
                // so the top isovalue stays at or above every reading.
                if (pv < 1)
                {
                    pv += 0.1;
                }
                else
                {
                    pv = Math.Ceiling(pv);
                }
                // Example with 5 colors and a largest value of 3.27: paletteCount = 4, pv = 4, dif
                // = 1, giving isovalues 0, 1, 2, 3, 4.
                double dif = pv / paletteCount;
                for (int i = 0; i <= paletteCount; i++)
                {
                    // Each value is rounded to two decimals by formatting and parsing it back,
                    // which relies on the current culture reading its own output.
                    isovalues.Add(Convert.ToDouble((i * dif).ToString("0.00")));
                }
            }
            // With no readings the list comes back empty.
            return isovalues;
        }
        /// <summary>
        /// 输出等值面：给外部系统看的
        /// </summary>
        public Stream ExportIsobandProduct(Extent extent, int width, int height, string vtime)
        {
            // The isovalues and the data source here differ from ExportIsoband: the bands come
            // from station readings and from levels scaled to those readings rather than the
            // configured isovalues.
            double cellSize = extent.width / (Convert.ToDouble(width) / 8);

            List<MapPoint> points = new List<MapPoint>();
            List<double> pvs = new List<double>();
            //从sde数据库读取点位有压力密度数据
            string sql = "";
            // GeneralReadDataNew fills points and pvs and returns the isovalues; the returned sql
            // text is not used here.
            List<double> isovalues = GeneralReadDataNew(vtime, out points, out pvs,out sql);

            //执行算法
            List<Polygon> isobands = MarchingSquares.Isoband(points, pvs, isovalues.ToArray(), extent, cellSize);

            //输出
            RectangleF rect = new RectangleF(0f, 0f, (float)width, (float)height);
            GisTransformation t = new GisTransformation(extent, rect);
            Bitmap b = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(b);
            List<Brush> brushes = new List<Brush>();
            foreach (var color in isolineInfo.colors)
            {
                string color1 = color.TrimStart(new char[] { '#' });
                if (color1.StartsWith("0x"))
                {
                    color1 = color1.Substring(2);
                }
                int r = Convert.ToInt32(color1.Substring(0, 2), 16);
                int gg = Convert.ToInt32(color1.Substring(2, 2), 16);
                int bb = Convert.ToInt32(color1.Substring(4, 2), 16);
                SolidBrush sb = new SolidBrush(Color.FromArgb(180, r, gg, bb));
                brushes.Add(sb);
            }
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.ScaleTransform(1, -1);
            g.TranslateTransform(0, -rect.Height);

            for (int i = 0; i < isobands.Count; i++)
            {
                foreach (List<List<double>> ring in isobands[i].rings)
                {
                    List<MapPoint> pt = new List<MapPoint>();
                    foreach (List<double> point in ring)
                    {
                        double x = point[0];
                        double y = point[1];
                        // When mapExtent is set, any vertex outside it is dropped and the
                        // remaining vertices are joined directly, so a ring crossing the edge is
                        // drawn in a simplified shape rather than cut at the boundary.
                        if (isolineInfo.mapExtent != null)
                        {
                            if (isolineInfo.mapExtent.xmin > x || isolineInfo.mapExtent.xmax < x || isolineInfo.mapExtent.ymin > y || isolineInfo.mapExtent.ymax < y)
                            {
                                continue;
                            }
                        }
                        pt.Add(new MapPoint { x = point[0], y = point[1] });
                    }
                    // A ring with no vertex left inside mapExtent is not drawn.
                    if (pt.Count <= 0) continue;
                    PointF[] clientPoints = (from n in t.LpToDp(pt) select n).ToArray();
                    g.FillPolygon(brushes[i], clientPoints);
                }
            }

            MemoryStream ms = new MemoryStream();
            b.Save(ms, ImageFormat.Png);
            //释放资源
            foreach (var brush in brushes)
            {
                brush.Dispose();
            }
            g.Dispose();
            b.Dispose();
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        /// <summary>
        /// Collects one point and value per monitoring station, either from the configured table or
        /// from the station and sensor tables for the time vtime; sql receives the station query
        /// text, or stays empty when the configured table is used.
        /// </summary>
        private void GeneralReadData(string vtime, out List<MapPoint> points, out List<double> pvs,out string sql)
        {
            points = new List<MapPoint>();
            pvs = new List<double>();

            sql = "";
            string cs = "server={0};database='{1}';User id={2};password={3};Integrated Security=false";
            cs = string.Format(cs, isolineInfo.dataSource.ip, isolineInfo.dataSource.dbName, isolineInfo.dataSource.userId, isolineInfo.dataSource.password);
            // Empty settings fall back to built-in default station type and sensor type names;
            // both settings are comma-separated lists.
            string stationTypeNames = string.IsNullOrEmpty(isolineInfo.stationTypeNames) ? "压力监测点" : isolineInfo.stationTypeNames;
            string sensorTypeNames = string.IsNullOrEmpty(isolineInfo.sensorTypeNames) ? "出厂压力,进厂压力" : isolineInfo.sensorTypeNames;
            using (SqlConnection connection = new SqlConnection(cs))
            {
                connection.Open();
                using (SqlCommand dboCmd = connection.CreateCommand())
                {
                    //判断是用表还是配置文件信息
                    dboCmd.CommandText = "select count(*) from sysobjects where xtype='U' and name = @tableName";
                    // sysobjects with xtype 'U' lists user tables, so this counts whether a user
                    // table with the configured name exists.
                    dboCmd.Parameters.AddWithValue("@tableName", isolineInfo.dataSource.tableName ?? "");
                    // An existing configured table takes priority, and its rows are read by
                    // ReadDataFromFile; otherwise the station and sensor tables are queried.
                    if (!string.IsNullOrEmpty(isolineInfo.dataSource.tableName) && Convert.ToInt32(dboCmd.ExecuteScalar().ToString()) > 0)
                    {
                        // The lists are passed directly rather than as out parameters, so
                        // ReadDataFromFile adds its rows to the empty lists created above.
                        ReadDataFromFile(cs,vtime,points,pvs);
                    }
                    else
                    {
                        // History is kept in one table per day, named HIS followed by the year,
                        // month and day of vtime; Convert.ToDateTime throws if vtime is not a
                        // date.
                        string tableName = "HIS" + Convert.ToDateTime(vtime).ToString("yyyyMMdd");
                        // Checks whether that day's history table exists before reading from it.
                        dboCmd.CommandText = "select count(*) from sysobjects where xtype='U' and name = '" + tableName + "'";
                        string count = dboCmd.ExecuteScalar().ToString();
                        string whereStr = "";
                        dboCmd.CommandText = "select count(*) from syscolumns where id =  OBJECT_ID('Sensor') and name = '是否停用'";
                        // The filter column is added only when it exists in Sensor; rows are kept
                        // where it is 0 or NULL.
                        if (Convert.ToInt32(dboCmd.ExecuteScalar()) > 0) whereStr += " and (t1.是否停用 = 0 or t1.是否停用 is NULL) ";

                        dboCmd.CommandText = "select count(*) from syscolumns where id =  OBJECT_ID('Station') and name = '是否停用'";
                        // The same test for the Station table, applied to alias t3.
                        if (Convert.ToInt32(dboCmd.ExecuteScalar()) > 0) whereStr += " and (t3.是否停用 = 0 or t3.是否停用 is NULL) ";
                        string maxpt = "";
                        if (Convert.ToInt32(count) > 0)
                        {
                            // The latest PT in the day table marks how far its history reaches.
                            dboCmd.CommandText = "select max(pt) from " + tableName ?? "";
                            maxpt = dboCmd.ExecuteScalar().ToString();
                        }

                        // Real-time values are used when the day table is missing, holds no rows,
                        // or ends before vtime; otherwise history up to vtime is used.
                        if (Convert.ToInt32(count) == 0 || string.IsNullOrEmpty(maxpt) || (!string.IsNullOrEmpty(maxpt) && Convert.ToDateTime(vtime) > Convert.ToDateTime(maxpt)))
                        {
                            tableName = "SensorRealTime";
                            //取实时数据表最新值
                            dboCmd.CommandText = @"select 
                                                         t1.ID SensorID, t1.Name SensorName, t1.StationID, t1.SensorTypeID,
                                                         t2.Name SensorTypeName, t2.Unit, t3.Name StationName, t3.Address, t3.X, t3.Y, t4.LastValue, t4.LastTime, t5.Format, t5.Style
                                                     from Sensor t1, SensorType t2, Station t3, SensorRealTime t4, DataKind t5,StationType t6
                                                     where t2.Name in ('" + (sensorTypeNames.Contains(",") ? sensorTypeNames.Replace(",", "','") : sensorTypeNames) + @"')
                                                     and t2.ID = t1.SensorTypeID
                                                     and t1.StationID = t3.ID
                                                     and t4.SensorID = t1.ID
                                                     and t2.DataKindID = t5.ID
                                                     and t3.StationTypeID = t6.ID
                                                     and t6.Name in ('" + (stationTypeNames.Contains(",") ? stationTypeNames.Replace(",", "','") : stationTypeNames) + @"')
                                                    " + whereStr + @" order by t1.StationID,t2.ID";
                        }
                        else
                        {
                            //以时间范围取历史表中最新值
                            dboCmd.Parameters.AddWithValue("@vtime", vtime ?? "");
                            // row_number restarts for each SensorID and counts from the newest PT,
                            // so num = 1 picks each sensor's latest reading at or before vtime.
                            dboCmd.CommandText = @"select
                                                         t1.ID SensorID, t1.Name SensorName, t1.StationID, t1.SensorTypeID,
                                                         t2.Name SensorTypeName, t2.Unit, t3.Name StationName, t3.Address, t3.X, t3.Y, t4.PV LastValue, t4.PT LastTime, t5.Format, t5.Style
                                                     from Sensor t1, SensorType t2, Station t3, (select *
                                                                                                ,row_number()over(partition by SensorID
                                                                                                                 order by PT desc)
                                                                                                 num from " + tableName + @" where PT <= @vtime) 
                                                      t4, DataKind t5,StationType t6
                                                     where t2.Name in ('" + (sensorTypeNames.Contains(",") ? sensorTypeNames.Replace(",", "','") : sensorTypeNames) + @"')
                                                     and t2.ID = t1.SensorTypeID
                                                     and t1.StationID = t3.ID
                                                     and t4.SensorID = t1.ID
                                                     and t2.DataKindID = t5.ID
                                                     and t3.StationTypeID = t6.ID
                                                     and t6.Name in ('" + (stationTypeNames.Contains(",") ? stationTypeNames.Replace(",", "','") : stationTypeNames) + @"')
                                                     and t4.num = 1
                                                    " + whereStr + @" order by t1.StationID,t2.ID";
                        }
                        // The query text is returned to the caller through sql.
                        sql = dboCmd.CommandText;
                        using (SqlDataReader dr = dboCmd.ExecuteReader())
                        {
                            // The rows are ordered by station, so readings of one station arrive
                            // together and are merged into one point while stationID stays the
                            // same.
                            string stationID = "";
                            string value = "";
                            string xx = "";
                            string yy = "";

                            //通过压力计算
                            while (dr.Read())
                            {
                                string station = dr["StationID"].ToString();
                                string plotName = dr["SensorTypeName"].ToString();
                                // The first row only records its station; a change of station
                                // writes out the previous one.
                                if (string.IsNullOrEmpty(stationID)) stationID = station;
                                else if (stationID != station)
                                {
                                    // A finished group is written out when the station changes.
                                    // The value is then reset and the new station recorded.
                                    if (!string.IsNullOrEmpty(xx) && !string.IsNullOrEmpty(yy) && !string.IsNullOrEmpty(value))
                                    {
                                        // At this point xx and yy still hold the previous row's
                                        // coordinates, because they are overwritten only below;
                                        // that is why the write-out comes before reading the new
                                        // row.
                                        points.Add(new MapPoint { x = double.Parse(xx), y = double.Parse(yy) });
                                        pvs.Add(double.Parse(value));
                                    }
                                    value = "";
                                    stationID = station;
                                }
                                xx = dr["X"].ToString();
                                yy = dr["Y"].ToString();
                                string v = dr["LastValue"].ToString();

                                // Rows missing X, Y or a value are skipped, but xx and yy have
                                // already been set from them.
                                if (string.IsNullOrEmpty(xx) || string.IsNullOrEmpty(yy) || string.IsNullOrEmpty(v)) continue;
                                double dv = Math.Round(double.Parse(v), 3);
                                // The first usable reading of a station becomes its value; a later
                                // reading raises it only when its sensor type is the first name in
                                // the list.
                                if (string.IsNullOrEmpty(value))
                                {
                                    value = dv.ToString();
                                }
                                else if (sensorTypeNames.Contains(",") && plotName == sensorTypeNames.Split(',')[0])
                                {
                                    value = Math.Max(dv, double.Parse(value)).ToString();
                                }
                                else if (!sensorTypeNames.Contains(",") && plotName == sensorTypeNames)
                                {
                                    value = Math.Max(dv, double.Parse(value)).ToString();
                                }
                            }
                            // The last station has no following change of station, so it is
                            // written out after the loop.
                            if (!string.IsNullOrEmpty(xx) && !string.IsNullOrEmpty(yy) && !string.IsNullOrEmpty(value))
                            {
                                points.Add(new MapPoint { x = double.Parse(xx), y = double.Parse(yy) });
                                pvs.Add(double.Parse(value));
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Reads point rows from the configured table in the same way as ReadData, over its own
        /// connection built from the given connection string, and adds them to the lists supplied
        /// by the caller.
        /// </summary>
        private void ReadDataFromFile(string connectionString,string vtime, List<MapPoint> points, List<double> pvs)
        {
            // The time column is compared with the parameter, while the column and table names
            // come from the settings.
            string sql = string.Format("select {0}, {1} from {2} where {3} = @vtime",
                isolineInfo.geometryFieldNames, isolineInfo.valueField, isolineInfo.dataSource.tableName, isolineInfo.valueTimeField);
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand dboCmd = connection.CreateCommand())
                {
                    dboCmd.CommandText = sql;
                    dboCmd.Parameters.AddWithValue("@vtime", vtime ?? "");
                    using (SqlDataReader dr = dboCmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // A comma in geometryFieldNames means two coordinate columns; without
                            // one, a single column holds the text "x,y".
                            if (isolineInfo.geometryFieldNames.IndexOf(',') != -1)//坐标是拆开的两个字段时
                            {
                                string[] fieldsTemp = isolineInfo.geometryFieldNames.Split(new char[] { ',' });
                                string x = dr[fieldsTemp[0]].ToString();
                                string y = dr[fieldsTemp[1]].ToString();
                                points.Add(new MapPoint { x = double.Parse(x), y = double.Parse(y) });
                            }
                            else //坐标是一个字段时
                            {
                                string xy = dr[isolineInfo.geometryFieldNames].ToString();
                                string[] xyTemp = xy.Split(new char[] { ',' });
                                points.Add(new MapPoint { x = double.Parse(xyTemp[0]), y = double.Parse(xyTemp[1]) });
                            }
                            //连接查询得到压力值
                            pvs.Add(double.Parse(dr[isolineInfo.valueField].ToString()));
                        }
                    }
                    //没有找到值？查询该图层最新时间值重新查询
                    if (pvs.Count == 0 && points.Count == 0)
                    {
                        dboCmd.CommandText = string.Format("select max({0}) from {1}", isolineInfo.valueTimeField, isolineInfo.dataSource.tableName);
                        // An empty table yields DBNull, whose text is empty, so no retry query is
                        // run.
                        vtime = dboCmd.ExecuteScalar().ToString();
                        if (!string.IsNullOrEmpty(vtime))
                        {
                            dboCmd.CommandText = string.Format("select {0}, {1} from {2} where {3} = @vtime",
                           isolineInfo.geometryFieldNames, isolineInfo.valueField, isolineInfo.dataSource.tableName, isolineInfo.valueTimeField);
                            // The existing parameter is updated in place, since adding it a second
                            // time would duplicate its name on the command.
                            dboCmd.Parameters["@vtime"].Value = vtime;
                            using (SqlDataReader dr = dboCmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    if (isolineInfo.geometryFieldNames.IndexOf(',') != -1)//坐标是拆开的两个字段时
                                    {
                                        string[] fieldsTemp = isolineInfo.geometryFieldNames.Split(new char[] { ',' });
                                        string x = dr[fieldsTemp[0]].ToString();
                                        string y = dr[fieldsTemp[1]].ToString();
                                        points.Add(new MapPoint { x = double.Parse(x), y = double.Parse(y) });
                                    }
                                    else //坐标是一个字段时
                                    {
                                        string xy = dr[isolineInfo.geometryFieldNames].ToString();
                                        string[] xyTemp = xy.Split(new char[] { ',' });
                                        points.Add(new MapPoint { x = double.Parse(xyTemp[0]), y = double.Parse(xyTemp[1]) });
                                    }
                                    //连接查询得到压力值
                                    pvs.Add(double.Parse(dr[isolineInfo.valueField].ToString()));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
