/*
 * Serves the map-service REST endpoints for print output and for profile (cross-section) analysis.
 * Each form-post wrapper decodes the request body as a URL-encoded query string and forwards the
 * fields to a typed method. Print preview calls a remote print client and unpacks the image bytes
 * from its reply. Profile analysis has two paths: one asks a remote profile service for an image
 * and feature sets, and the other does the work locally. The local path finds the pipes in the SQL
 * tables that the section line crosses, draws the section image, and returns their attributes
 * grouped as feature sets. A separate method stamps a tiled text watermark onto an image file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;

using CityServer.DataTypes;
using CityServer.FileDownload;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.GPServer.supportClasses;

using Newtonsoft.Json;
using System.Data;
using System.Web;
using NPOI.HSSF.UserModel;
using System.Collections.Specialized;
using NPOI.SS.UserModel;
using System.Linq;
using System.Data.SqlClient;

using NetServ.Net.Json;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;

using CityServer.ExportExcel;

namespace CityServer.GPServer {
    public partial class REST : IREST {
        #region 添加水印

        /// <summary>
        /// Reads the whole file into memory, draws the watermark onto a bitmap copy of it, and
        /// writes the result as a new TIFF under baseUrl. The source file is never overwritten.
        /// </summary>
        public void MarkWater(string filePath, string baseUrl, string loadName) {
            byte[] ret = File.ReadAllBytes(filePath);
            //图片要修改的tif
            Image image = System.Drawing.Image.FromStream(new MemoryStream(ret));
            //图片修改内存图，也可以直接建在tif上
            Bitmap imagecp = new Bitmap(image);
            // All drawing targets the copy (imagecp), so the decoded source image stays unchanged
            // until it is disposed at the end.
            Graphics g = Graphics.FromImage(imagecp);
            // 设置高质量插值法 
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            // 设置高质量,低速度呈现平滑程度 
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // 在指定位置并且按照原图的大小绘制原始图片 
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.DrawImage(imagecp, new Point(0, 0));
            //设置水印字体
            Font font = new Font("微软雅黑", 22, FontStyle.Bold);
            // An alpha of 60 out of 255 keeps the grey text faint, so the map under it stays
            // readable.
            SolidBrush brush = new SolidBrush(Color.FromArgb(60, 137, 131, 131)); //水印颜色及透明度
            SizeF MaxSize = g.MeasureString(loadName + DateTime.Now.ToString("yyyyMMdd-HHmmss"), font);//计算宽度
            // The origin first moves down by one text height, and then the axes turn 45 degrees
            // counter-clockwise. Every later DrawString position is read in this rotated frame.
            g.TranslateTransform(0, MaxSize.Height);
            g.RotateTransform(-45);//旋转水印方向
            // On each of the 50 passes the five strings move by (-300, +300) in rotated
            // coordinates. This repeats the same row of five strings along the diagonal, so the
            // text covers a large image. At i = 49 the first string sits at (-14700, 14800).
            for (int i = 0; i < 50; i++) {
                g.DrawString(loadName + "  " + DateTime.Now.ToString("yyyyMMdd-HHmmss"), font, brush, new PointF(0 - i * 300, 100 + i * 300));//斜37度左上右下平铺，起点递减
                g.DrawString("本系统禁止处理涉密及敏感信息", font, brush, new PointF(150 - i * 300, 500 + i * 300));//斜37度左上右下平铺，起点递减
                g.DrawString(loadName + "  " + DateTime.Now.ToString("yyyyMMdd-HHmmss"), font, brush, new PointF(650 - i * 300, 600 + i * 300));//斜37度左上右下平铺，起点递减
                g.DrawString("本系统禁止处理涉密及敏感信息", font, brush, new PointF(1400 - i * 300, 500 + i * 300));//斜37度左上右下平铺，起点递减
                g.DrawString(loadName + "  " + DateTime.Now.ToString("yyyyMMdd-HHmmss"), font, brush, new PointF(2100 - i * 300, 600 + i * 300));//斜37度左上右下平铺，起点递减
            }
            // baseUrl is joined to the name by plain concatenation, so it must already end with a
            // directory separator. The name holds a timestamp down to the second.
            string path = "打印时间-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".tif";
            imagecp.Save(baseUrl + path, System.Drawing.Imaging.ImageFormat.Tiff);

            g.Dispose();
            imagecp.Dispose();
            image.Dispose();
        }

        #endregion

        #region 打印下载

        /// <summary>
        /// The body is read with Encoding.Default and parsed as form data. Any key missing from the
        /// body reaches PrintDownload as null.
        /// </summary>
        public PrintDownloadResult PrintDownloadPost(string mapServerName, Stream requestStream) {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default)) {
                NameValueCollection queryString = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return PrintDownload(mapServerName, queryString["paperName"], queryString["paperHigh"], queryString["paperWidth"], queryString["direction"], queryString["printQuality"], queryString["rect"], queryString["framType"], queryString["labelText"],
                     queryString["scaleText"], queryString["unit"], queryString["caption"], queryString["subhead"], queryString["security"], queryString["authority"], queryString["source"], queryString["person"], queryString["linkTable"], queryString["manualLinkTable"],
                     queryString["tmplName"], queryString["tmplInfo"], queryString["printLayerInfo"]);
            }
        }

        /// <summary>
        /// Takes the same form fields as PrintDownloadPost plus loadName, which is passed on as the
        /// last argument.
        /// </summary>
        public PrintDownloadResult PrintDownloadWatermarkPost(string mapServerName, Stream requestStream) {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default)) {
                NameValueCollection queryString = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return PrintDownloadWatermark(mapServerName, queryString["paperName"], queryString["paperHigh"], queryString["paperWidth"], queryString["direction"], queryString["printQuality"], queryString["rect"], queryString["framType"], queryString["labelText"],
                     queryString["scaleText"], queryString["unit"], queryString["caption"], queryString["subhead"], queryString["security"], queryString["authority"], queryString["source"], queryString["person"], queryString["linkTable"], queryString["manualLinkTable"],
                     queryString["tmplName"], queryString["tmplInfo"], queryString["printLayerInfo"], queryString["loadName"]);
            }
        }

        #endregion

        #region 出图预览

        /// <param name="mapServerName"></param>
        /// <param name="paperName">纸张名称</param>
        /// <param name="paperHigh">纸张长 单位：毫米</param>
        /// <param name="paperWidth">纸张宽 单位：毫米</param>
        /// <param name="direction">纸张方向 1：横向 0：竖向</param>
        /// <param name="printQuality">纸张质量</param>
        /// <param name="rect">打印范围</param>
        /// <param name="framType">外侧图框风格</param>
        /// <param name="labelText">凡例格字符串</param>
        /// <param name="scaleText">比例尺格字符串</param>
        /// <param name="unit">单位</param>
        /// <param name="caption">标题</param>
        /// <param name="subhead">副标题</param>
        /// <param name="security">密级</param>
        /// <param name="authority">保密单位</param>
        /// <param name="source">出图单位</param>
        /// <param name="person">设计人</param>
        /// <param name="linkTable">附表JSON字符串 类似于符号属性表那种</param>
        /// <param name="manualLinkTable">手工附表JSON字符串</param>
        /// <param name="tmplName">模板名称</param>
        /// <param name="tmplInfo">模板信息JSON字符串</param>
        /// <param name="printLayerInfo">备选图层信息</param>
        /// <returns></returns>
        public Stream PrintPreview(string mapServerName, string paperName, string paperHigh, string paperWidth, string direction, string printQuality, string rect, string framType, string labelText,
            string scaleText, string unit, string caption, string subhead, string security, string authority, string source, string person, string linkTable, string manualLinkTable,
                                                        string tmplName, string tmplInfo, string printLayerInfo) {
            // Sets the content type before the call, so it is already set even when the method
            // returns null.
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpg";
            try {
                PrintMapNewClient client = new PrintMapNewClient(mapServerName, supportClasses.ClientInfo.GetClientIP());
                byte[] bs = client.PrintPreview(mapServerName, paperName, paperHigh, paperWidth, direction, printQuality, rect, framType, labelText,
                                           scaleText, unit, caption, subhead, security, authority, source, person, linkTable, manualLinkTable,
                                           tmplName, tmplInfo, 1, printLayerInfo);
                // Replies shorter than 10 bytes are treated as a failed preview, and null is
                // returned.
                if (bs == null || bs.Length < 10) {
                    return null;
                }
                // The reply is parsed as "header,length,imagebytes". m records whether the first
                // comma has been seen, and p holds the index of the last comma found. For
                // "A,1234,..." the digits between the two commas give lenOfImg = 1234. p then
                // points at the second comma, and the image starts right after it. With only one
                // comma, lenOfImg stays 0 and the result is an empty stream.
                int m = 0;
                int p = 0;
                int lenOfImg = 0;
                for (int i = 0; i < bs.Length; i++) {
                    if (bs[i] == (byte)',' && m == 0) {
                        p = i;
                        m = 1;
                    } else if (bs[i] == (byte)',' && m == 1) {
                        lenOfImg = Convert.ToInt32(Encoding.Default.GetString(bs, p + 1, i - p - 1));
                        p = i;
                        break;
                    }
                }

                // Copies exactly lenOfImg bytes after the second comma. Any exception, such as a
                // reply shorter than the stated length or a non-numeric length, lands in the catch
                // below and returns null.
                byte[] imgs = new byte[lenOfImg];
                for (int j = 0; j < lenOfImg; j++) {
                    imgs[j] = bs[j + p + 1];
                }
                Stream stream = (Stream)(new MemoryStream(imgs));
                stream.Flush();

                return stream;
            } catch {
                return null;
            }

        }

        /// <summary>
        /// A form-post wrapper for PrintPreview. The content type set here is replaced by the one
        /// PrintPreview sets before it returns.
        /// </summary>
        public Stream PrintPreviewPost(string mapServerName, Stream requestStream) {
            WebOperationContext.Current.OutgoingResponse.ContentType = "image/png";
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default)) {
                NameValueCollection queryString = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return PrintPreview(mapServerName, queryString["paperName"], queryString["paperHigh"], queryString["paperWidth"], queryString["direction"], queryString["printQuality"], queryString["rect"], queryString["framType"], queryString["labelText"],
                     queryString["scaleText"], queryString["unit"], queryString["caption"], queryString["subhead"], queryString["security"], queryString["authority"], queryString["source"], queryString["person"], queryString["linkTable"], queryString["manualLinkTable"],
                     queryString["tmplName"], queryString["tmplInfo"], queryString["printLayerInfo"]);
            }
        }
        #endregion

        #region 断面分析

        /// <summary>
        /// Normalises a non-blank path to start with '/'. It then rejects paths that fail
        /// IsRelativeImagePath with 404, picks the MIME type from the extension, and streams the
        /// file from FileCenter.
        /// </summary>
        public Stream GetAnlyResultImge(string imgPath) {
            if (!string.IsNullOrWhiteSpace(imgPath) && !imgPath.StartsWith("/")) {
                imgPath = "/" + imgPath;
            }
            if (imgPath != null && !IsRelativeImagePath(imgPath)) {
                WebOperationContext.Current.OutgoingResponse.SetStatusAsNotFound();
                return null;
            }
            string fileExtension = Path.GetExtension(imgPath).ToLower();
            string type = FileContentType.GetMimeType(fileExtension);

            WebOperationContext.Current.OutgoingResponse.ContentType = type;
            return FileCenter.FetchFile(imgPath);
        }

        /// <summary>
        /// Splits on both '/' and '\\'. A segment made only of dots and spaces, such as "..", ".",
        /// or ". ", fails the check, and so does any segment containing ':'. Empty segments, for
        /// example from a leading or doubled slash, are allowed. So "/ProfileMapAnly/a.jpg" passes,
        /// while "/../x.jpg" and "/C:/x.jpg" fail.
        /// </summary>
        private static bool IsRelativeImagePath(string path) {
            foreach (string segment in path.Split('/', '\\')) {
                if (segment.Length > 0 && segment.TrimEnd('.', ' ').Length == 0) {
                    return false;
                }
                if (segment.IndexOf(':') >= 0) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Section analysis through the remote profile client. The client writes the image into the
        /// per-solution ProfileMapAnly temp folder and returns the crossed features, and both are
        /// wrapped into one JSON reply.
        /// </summary>
        public Message ProfileMapAnly(string mapServerName, string point0, string point1) {
            MapServiceInfo server = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            ProfileMapClient client = new ProfileMapClient(server, supportClasses.ClientInfo.GetClientIP());
            string imageTemp = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "ProfileMapAnly");
            if (!Directory.Exists(imageTemp)) {
                Directory.CreateDirectory(imageTemp);
            }
            // The name carries a timestamp to the second, so two requests in the same second get
            // the same file name.
            string imgName = "断面观察-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".jpg";
            try {
                // GDI+ saves the image under the path as it stands: its separators are the host's.
                List<FeatureSet> fss = client.ProfileMapAnly(server, MapPoint.fromJSON(point0), MapPoint.fromJSON(point1), Path.Combine(imageTemp, imgName).Replace('\\', Path.DirectorySeparatorChar));
                // imgPath is returned relative to the temp root as "ProfileMapAnly/<name>". This
                // is the form GetAnlyResultImge accepts after it adds the leading '/'.
                return WebOperationContext.Current.CreateTextResponse("{\"imgPath\":\"ProfileMapAnly/" + imgName + "\", \"featureSets\":" + Newtonsoft.Json.JsonConvert.SerializeObject(fss) + "}", "application/json; charset=utf-8");

            } catch (GISServerException gex) {
                // Only GISServerException is turned into a JSON fault. Any other exception
                // propagates to the service host.
                return WebOperationContext.Current.CreateTextResponse(gex.ToJSONFault(), "application/json; charset=utf-8");
            }
        }

        /// <summary>
        /// Reads point0 and point1 from the posted form. Each is parsed with MapPoint.fromJSON
        /// inside ProfileMapAnly.
        /// </summary>
        public Message ProfileMapAnlyPost(string mapServerName, Stream requestStream) {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default)) {
                NameValueCollection queryString = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return ProfileMapAnly(mapServerName, queryString["point0"], queryString["point1"]);
            }
        }

        /// <summary>
        /// Local section analysis. It collects the pipes crossed by the segment point0–point1 in
        /// the listed layers, draws the section image, and groups the pipes into one FeatureSet per
        /// layer name.
        /// </summary>
        public Message ProfileMapAnlySH(string mapServerName, string point0, string point1, string layerIds) {
            MapPoint mPoint0 = MapPoint.fromJSON(point0);
            MapPoint mPoint1 = MapPoint.fromJSON(point1);

            MapServiceInfo server = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            List<BasePipeAttribute> kk = GetIntersectPipeArray(server, mPoint0, mPoint1, layerIds);
            // When no pipe is crossed, a fault JSON is returned with the same text as message and
            // code, and no image is drawn.
            if (kk.Count == 0) {
                string errLog = "没有切中任何管线";
                return WebOperationContext.Current.CreateTextResponse(ToJSONFault(errLog, errLog, ""), "application/json; charset=utf-8");
            } else {
                string imageTemp = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "ProfileMapAnly");
                if (!Directory.Exists(imageTemp)) {
                    Directory.CreateDirectory(imageTemp);
                }
                // A GUID name is used here, so concurrent requests never share an image file.
                string imgName = Guid.NewGuid().ToString() + ".jpg";

                // Draw takes kk by reference: it replaces kk with a copy sorted by cross point,
                // and it restores the pipe coordinates to map space before returning. The features
                // built below therefore follow the sorted order and carry map coordinates.
                Draw(mPoint0, mPoint1, ref kk, Path.Combine(imageTemp, imgName));

                // One FeatureSet is made per distinct layer name, in the order the names first
                // appear in kk. Its schema comes from the server's layer details, and its features
                // list starts empty.
                List<FeatureSet> fss = new List<FeatureSet>();
                for (int i = 0; i < kk.Count; i++) {
                    string layerName = kk[i].FCLSName;
                    if (!fss.Exists(fs => fs.layerName == layerName)) {
                        LayerDetails ld = server.GetLayerDetails(layerName);
                        FeatureSet fs1 = new FeatureSet();
                        fs1.layerId = ld.id;
                        fs1.layerName = ld.name;
                        fs1.fields = ld.fields;
                        fs1.fieldAliases = ld.GetFieldAliases();
                        fs1.displayFieldName = "OID";
                        fs1.relationships = ld.relationships;
                        fs1.geometryType = ld.geometryType;
                        fs1.features = new List<Feature>();
                        fss.Add(fs1);
                    }
                }

                // For each set, every pipe of that layer is added once. Its attributes are taken
                // from the stored database row and mapped through the layer fields.
                foreach (FeatureSet fs in fss) {
                    for (int i = 0; i < kk.Count; i++) {
                        if (fs.layerName == kk[i].FCLSName) {
                            Feature feature1 = new Feature();
                            feature1.attributes = (Dictionary<string, object>)GISServerK9ClientUtils.DataRow2Dictionary(kk[i].attributeRow, fs.fields);
                            double[] startPoint = kk[i].startPoint;
                            double[] endPoint = kk[i].endPoint;
                            // The geometry string is "x0,y0|x1,y1" built from the pipe's end
                            // points, such as "10,20|30,40". XYPoints2Geometry turns it into a
                            // geometry of the layer's type.
                            string xyPoints = startPoint[0].ToString() + "," + startPoint[1].ToString() + "|" + endPoint[0].ToString() + "," + endPoint[1].ToString();
                            feature1.geometry = GISServerK9ClientUtils.XYPoints2Geometry(xyPoints, fs.geometryType);
                            fs.features.Add(feature1);
                        }
                    }
                }

                return WebOperationContext.Current.CreateTextResponse("{\"imgPath\":\"ProfileMapAnly/" + imgName + "\", \"featureSets\":" + Newtonsoft.Json.JsonConvert.SerializeObject(fss) + "}", "application/json; charset=utf-8");

            }
        }

        /// <summary>
        /// Builds a fault body shaped like the GIS server faults. The code field is always
        /// "GISServer", and the details array holds the code argument, errmsg and a fixed tag. The
        /// arguments are inserted into the JSON as they are.
        /// </summary>
        public string ToJSONFault(string message, string code, string errmsg) {
            return "{\"error\":{\"message\":\"" + message + "\",\"code\":\"GISServer\", \"details\":[\"" + code + "\",\"" + errmsg + "\",\"[GIS服务器消息]\"]}}";
        }

        /// <summary>
        /// Returns the pipes whose stored polyline ends form a segment touching the segment p0–p1.
        /// Only layers listed in layerIds are searched, and each layer must also have a model
        /// colour in MPDB_FCLS. Each hit becomes a typed attribute object chosen by the prefix of
        /// its model-info text.
        /// </summary>
        public List<BasePipeAttribute> GetIntersectPipeArray(MapServiceInfo server, MapPoint p0, MapPoint p1, String layerIds) {
            List<BasePipeAttribute> list = new List<BasePipeAttribute>();

            //求AABB
            double xmin = Math.Min(p0.x, p1.x);
            // The four values make up the axis-aligned box of the query segment. It is used to
            // pre-filter candidate rows before the exact segment test.
            double ymin = Math.Min(p0.y, p1.y);
            double xmax = Math.Max(p0.x, p1.x);
            double ymax = Math.Max(p0.y, p1.y);

            //获取传入的管线名称 得到模型信息表
            List<String> FCLSNameList = new List<string>();
            // layerIds is a comma list of layer ids. Empty entries, such as those from a trailing
            // comma, are skipped. Each id is resolved to a layer name, and matching below is done
            // by name.
            String[] LayerIdList = layerIds.Split(',');
            foreach (String str in LayerIdList) {
                if (!string.IsNullOrEmpty(str)) {
                    LayerDetails ld = server.GetLayerDetails(Convert.ToInt32(str));
                    FCLSNameList.Add(ld.name);
                }
            }

            // The database name is parsed from the GDB connection string so the queries can name
            // MPDB tables explicitly.
            DBConnectionInfo dbInfo = SplitConnectionString(ConnectionStringManager.GDBConnectionString, "GDB");

            //获取支持显示断面的所有管线
            DataTable dtFCLSMap = ExecuteDataTable("select FCLSID,Name,模型颜色 from [" + dbInfo.dbName + "].[MPDB_FCLS] where Ftype = 2 and 模型颜色 is not null and 模型颜色 <> ''");
            // Only rows with Ftype = 2 and a non-empty model colour are loaded. Each is kept only
            // if its name was requested.
            for (int j = 0; j < dtFCLSMap.Rows.Count; j++) {
                int FCLSID = Convert.ToInt32(dtFCLSMap.Rows[j]["FCLSID"]);
                string FCLSName = dtFCLSMap.Rows[j]["Name"].ToString();
                // The colour is taken from the text before the first '|' and split on ','.
                // "0,128,255|..." gives R=0, G=128, B=255 for every pipe of this class.
                string[] color = dtFCLSMap.Rows[j]["模型颜色"].ToString().Split('|')[0].Split(',');
                if (FCLSNameList.Contains(FCLSName)) {
                    //判断传入的管线是否在所有管线中
                    DataTable dtMaaARTree = ExecuteDataTable(string.Format("select FID,Data from MF{0} where xmin <= {1} and ymin <= {2} and xmax >= {3} and ymax >= {4}", FCLSID, xmax, ymax, xmin, ymin));
                    // The query keeps rows whose stored box overlaps the query box: each row box
                    // must start at or before the query max and end at or after the query min, on
                    // both axes.
                    for (int i = 0; i < dtMaaARTree.Rows.Count; i++) {
                        //选中的管线ID
                        int FID = Convert.ToInt32(dtMaaARTree.Rows[i]["FID"]);
                        byte[] globalBBox = (byte[])dtMaaARTree.Rows[i]["Data"];

                        // The blob holds an Int16 vertex count at offset 2 and 16-byte X,Y double
                        // pairs starting at offset 6. The first pair is read as the start point.
                        int nMaxCount = (int)BitConverter.ToInt16(globalBBox, 2);
                        double dMinX = (double)BitConverter.ToDouble(globalBBox, 6);
                        double dMinY = (double)BitConverter.ToDouble(globalBBox, 14);
                        // The offset 6 + (n - 2) * 16 + 16 equals 6 + (n - 1) * 16, which is the
                        // last pair. For n = 3 that is offset 38, with Y at 46. Any middle
                        // vertices are not used.
                        double dMaxX = (double)BitConverter.ToDouble(globalBBox, 6 + (nMaxCount - 2) * 16 + 16);
                        double dMaxY = (double)BitConverter.ToDouble(globalBBox, 6 + (nMaxCount - 2) * 16 + 16 + 8);

                        // The query segment and the pipe's first-to-last segment are compared in
                        // 2D, with z set to 0 inside Intersect.
                        double[] globalBBoxGetMbr_0 = { p0.x, p0.y};
                        double[] globalBBoxGetMbr_1 = { p1.x, p1.y};
                        
                        double[] RTREE_BBoxGetMbr_0 = { dMinX, dMinY};
                        double[] RTREE_BBoxGetMbr_1 = { dMaxX, dMaxY};

                        // A pipe counts as crossed only when the two segments come within 1e-6 map
                        // units of each other.
                        bool isResult = Intersect(globalBBoxGetMbr_0, globalBBoxGetMbr_1, RTREE_BBoxGetMbr_0, RTREE_BBoxGetMbr_1);
                        if (isResult) {
                            // The full attribute row is fetched by OID. It is kept on the result
                            // for the feature attributes built later.
                            DataRow dr = ExecuteDataTable(string.Format("select * from MA{0} where OID = {1}", FCLSID, FID)).Rows[0];
                            string GM = "";
                            if (dr["模型信息"] != null && dr["模型信息"].ToString() != "") {
                                GM = dr["模型信息"].ToString();
                            }

                            // The model-info prefix picks the shape: C, S, O or B. The comma
                            // fields after the colon are read by position. A row with any other
                            // prefix, or an empty value, is skipped without error.
                            if (GM.StartsWith("C:")) {
                                //截取模型信息
                                string[] GMString = GM.Split(':')[1].Split(',');
                                //获取模型信息中起点高程
                                double dStartHeight = Convert.ToDouble(GMString[0]);
                                //获取模型信息中终点高程
                                double dEndHeight = Convert.ToDouble(GMString[1]);
                                //获取模型信息中起点Z值
                                double dStartZHeight = Convert.ToDouble(GMString[2]);
                                //获取模型信息中终点Z值
                                double dEndZHeight = Convert.ToDouble(GMString[3]);
                                //获取模型信息中半径
                                double dRadius = Convert.ToDouble(GMString[4]);

                                // For a C entry such as "C:10.5,10.2,8.0,7.8,0.3", the ground
                                // heights are 10.5 and 10.2, the z values at start and end are 8.0
                                // and 7.8, and the radius is 0.3. Start and end points pair the
                                // blob's first and last vertices with those z values.
                                CirclePipeAttribute oCirclePipeAttribute = new CirclePipeAttribute();
                                oCirclePipeAttribute.起点地面高程 = dStartHeight;
                                oCirclePipeAttribute.终点地面高程 = dEndHeight;
                                oCirclePipeAttribute.FCLSID = FCLSID;
                                oCirclePipeAttribute.FCLSName = FCLSName;
                                oCirclePipeAttribute.OID = FID;
                                oCirclePipeAttribute.startPoint = new double[] { dMinX, dMinY, dStartZHeight };
                                oCirclePipeAttribute.endPoint = new double[] { dMaxX, dMaxY, dEndZHeight };
                                oCirclePipeAttribute.radius = dRadius;
                                oCirclePipeAttribute.color = Color.FromArgb(Convert.ToInt32(color[0]), Convert.ToInt32(color[1]), Convert.ToInt32(color[2]));
                                oCirclePipeAttribute.attributeRow = dr;
                                // Each optional field sits in its own empty catch, so a missing
                                // column or a failed lookup leaves only that field unset and the
                                // pipe is still added.
                                try {
                                    oCirclePipeAttribute.埋设方式 = dr["埋设方式"].ToString();
                                } catch {
                                }
                                try {
                                    oCirclePipeAttribute.管线类型 = GetNetNameByFCLSID(FCLSID, dbInfo);
                                } catch {
                                }
                                try {
                                    oCirclePipeAttribute.材质 = dr["材质"].ToString();
                                } catch {
                                }
                                try {
                                    // The size label is "DN" followed by the raw 管径 text, so a
                                    // value of 300 gives "DN300".
                                    oCirclePipeAttribute.规格 = "DN" + dr["管径"].ToString();
                                } catch {
                                }
                                list.Add(oCirclePipeAttribute);
                            } else if (GM.StartsWith("S:")) {
                                //截取模型信息
                                string[] GMString = GM.Split(':')[1].Split(',');
                                //获取模型信息中起点高程
                                double dStartHeight = Convert.ToDouble(GMString[0]);
                                //获取模型信息中终点高程
                                double dEndHeight = Convert.ToDouble(GMString[1]);
                                //获取模型信息中起点Z值
                                double dStartZHeight = Convert.ToDouble(GMString[2]);
                                //获取模型信息中终点Z值
                                double dEndZHeight = Convert.ToDouble(GMString[3]);
                                //获取模型信息中起点宽度
                                double dStartWidth = Convert.ToDouble(GMString[4]);
                                //获取模型信息中起点高度
                                double dStartHeightBySquare = Convert.ToDouble(GMString[5]);
                                //获取模型信息中终点宽度
                                double dEndWidth = Convert.ToDouble(GMString[6]);
                                //获取模型信息中终点高度
                                double dEndHeightBySquare = Convert.ToDouble(GMString[7]);
                                //获取模型信息中厚度
                                double dHeightBySquare = Convert.ToDouble(GMString[8]);

                                // S entries carry nine fields: two ground heights, two z values,
                                // start width and height, end width and height, and a thickness.
                                // The size label uses the start width and height, for example
                                // "0.8×0.6".
                                SquarePipeAttribute oSquarePipeAttribute = new SquarePipeAttribute();
                                oSquarePipeAttribute.起点地面高程 = dStartHeight;
                                oSquarePipeAttribute.终点地面高程 = dEndHeight;
                                oSquarePipeAttribute.FCLSID = FCLSID;
                                oSquarePipeAttribute.FCLSName = FCLSName;
                                oSquarePipeAttribute.OID = FID;
                                oSquarePipeAttribute.startPoint = new double[] { dMinX, dMinY, dStartZHeight };
                                oSquarePipeAttribute.endPoint = new double[] { dMaxX, dMaxY, dEndZHeight };
                                oSquarePipeAttribute.startWidth = dStartWidth;
                                oSquarePipeAttribute.startHeight = dStartHeightBySquare;
                                oSquarePipeAttribute.endWidth = dEndWidth;
                                oSquarePipeAttribute.endHeight = dEndHeightBySquare;
                                oSquarePipeAttribute.color = Color.FromArgb(Convert.ToInt32(color[0]), Convert.ToInt32(color[1]), Convert.ToInt32(color[2]));
                                oSquarePipeAttribute.thick = dHeightBySquare;
                                oSquarePipeAttribute.attributeRow = dr;
                                try {
                                    oSquarePipeAttribute.埋设方式 = dr["埋设方式"].ToString();
                                } catch {
                                }
                                try {
                                    oSquarePipeAttribute.管线类型 = GetNetNameByFCLSID(FCLSID, dbInfo);
                                } catch {
                                }
                                try {
                                    oSquarePipeAttribute.材质 = dr["材质"].ToString();
                                } catch {
                                }
                                try {
                                    // string.Format cannot throw here, since both values are
                                    // already parsed doubles.
                                    oSquarePipeAttribute.规格 = string.Format("{0}×{1}", dStartWidth, dStartHeightBySquare);
                                } catch {
                                }
                                list.Add(oSquarePipeAttribute);

                            } else if (GM.StartsWith("O:")) {
                                //截取模型信息
                                string[] GMString = GM.Split(':')[1].Split(',');
                                //获取模型信息中起点高程
                                double dStartHeight = Convert.ToDouble(GMString[0]);
                                //获取模型信息中终点高程
                                double dEndHeight = Convert.ToDouble(GMString[1]);
                                //获取模型信息中起点Z值
                                double dStartZHeight = Convert.ToDouble(GMString[2]);
                                //获取模型信息中终点Z值
                                double dEndZHeight = Convert.ToDouble(GMString[3]);
                                //获取模型信息中起点宽度
                                double dStartWidth = Convert.ToDouble(GMString[4]);
                                //获取模型信息中起点高度
                                double dStartHeightBySquare = Convert.ToDouble(GMString[5]);
                                //获取模型信息中终点宽度
                                double dEndWidth = Convert.ToDouble(GMString[6]);
                                //获取模型信息中终点高度
                                double dEndHeightBySquare = Convert.ToDouble(GMString[7]);
                                //获取模型信息中厚度
                                double dHeightBySquare = Convert.ToDouble(GMString[8]);

                                // O entries use the same nine-field layout and the same size label
                                // as S entries, but produce an OpenDrainAttribute.
                                OpenDrainAttribute oOpenDrainAttribute = new OpenDrainAttribute();
                                oOpenDrainAttribute.起点地面高程 = dStartHeight;
                                oOpenDrainAttribute.终点地面高程 = dEndHeight;
                                oOpenDrainAttribute.FCLSID = FCLSID;
                                oOpenDrainAttribute.FCLSName = FCLSName;
                                oOpenDrainAttribute.OID = FID;
                                oOpenDrainAttribute.startPoint = new double[] { dMinX, dMinY, dStartZHeight };
                                oOpenDrainAttribute.endPoint = new double[] { dMaxX, dMaxY, dEndZHeight };
                                oOpenDrainAttribute.startWidth = dStartWidth;
                                oOpenDrainAttribute.startHeight = dStartHeightBySquare;
                                oOpenDrainAttribute.endWidth = dEndWidth;
                                oOpenDrainAttribute.endHeight = dEndHeightBySquare;
                                oOpenDrainAttribute.color = Color.FromArgb(Convert.ToInt32(color[0]), Convert.ToInt32(color[1]), Convert.ToInt32(color[2]));
                                oOpenDrainAttribute.thick = dHeightBySquare;
                                oOpenDrainAttribute.attributeRow = dr;
                                try {
                                    oOpenDrainAttribute.埋设方式 = dr["埋设方式"].ToString();
                                } catch {
                                }
                                try {
                                    oOpenDrainAttribute.管线类型 = GetNetNameByFCLSID(FCLSID, dbInfo);
                                } catch {
                                }
                                try {
                                    oOpenDrainAttribute.材质 = dr["材质"].ToString();
                                } catch {
                                }
                                try {
                                    oOpenDrainAttribute.规格 = string.Format("{0}×{1}", dStartWidth, dStartHeightBySquare);
                                } catch {
                                }
                                list.Add(oOpenDrainAttribute);
                            } else if (GM.StartsWith("B:")) {
                                //截取模型信息
                                string[] GMString = GM.Split(':')[1].Split(',');
                                //获取模型信息中起点高程
                                double dStartHeight = Convert.ToDouble(GMString[0]);
                                //获取模型信息中终点高程
                                double dEndHeight = Convert.ToDouble(GMString[1]);
                                //获取模型信息中起点Z值
                                double dStartZHeight = Convert.ToDouble(GMString[2]);
                                //获取模型信息中终点Z值
                                double dEndZHeight = Convert.ToDouble(GMString[3]);
                                //获取模型信息中宽度
                                double dWidth = Convert.ToDouble(GMString[4]);
                                //获取模型信息中高度
                                double dHeight = Convert.ToDouble(GMString[5]);

                                // B entries carry six fields: two ground heights, two z values,
                                // then width and height.
                                BlockPipeAttribute oBlockPipeAttribute = new BlockPipeAttribute();
                                oBlockPipeAttribute.起点地面高程 = dStartHeight;
                                oBlockPipeAttribute.终点地面高程 = dEndHeight;
                                oBlockPipeAttribute.FCLSID = FCLSID;
                                oBlockPipeAttribute.FCLSName = FCLSName;
                                oBlockPipeAttribute.OID = FID;
                                oBlockPipeAttribute.startPoint = new double[] { dMinX, dMinY, dStartZHeight };
                                oBlockPipeAttribute.endPoint = new double[] { dMaxX, dMaxY, dEndZHeight };
                                oBlockPipeAttribute.width = dWidth;
                                oBlockPipeAttribute.height = dHeight;
                                oBlockPipeAttribute.color = Color.FromArgb(Convert.ToInt32(color[0]), Convert.ToInt32(color[1]), Convert.ToInt32(color[2]));
                                // Unlike the other optional fields, 排管信息 is read outside a try
                                // block, so a missing column there aborts the whole request.
                                oBlockPipeAttribute.holeInfo = dr["排管信息"].ToString();
                                oBlockPipeAttribute.attributeRow = dr;
                                try {
                                    oBlockPipeAttribute.埋设方式 = dr["埋设方式"].ToString();
                                } catch {
                                }
                                try {
                                    oBlockPipeAttribute.管线类型 = GetNetNameByFCLSID(FCLSID, dbInfo);
                                } catch {
                                }
                                try {
                                    oBlockPipeAttribute.材质 = dr["材质"].ToString();
                                } catch {
                                }
                                try {
                                    oBlockPipeAttribute.规格 = string.Format("{0}×{1}", dWidth, dHeight);
                                } catch {
                                }
                                list.Add(oBlockPipeAttribute);
                            }
                        }
                    }


                }
            }
            // The order follows the class rows and then the spatial query rows. Draw re-sorts its
            // own copy by cross point.
            return list;
        }

        /// <summary>
        /// 根据管线FCLSID获取所属管网MapMix中对应图层名称(无空格)
        /// </summary>
        /// <param name="FCLSID">管线FCLSID</param>
        /// <returns></returns>
        public static string GetNetNameByFCLSID(int FCLSID, DBConnectionInfo dbInfo) {
            // A two-step lookup: the network class id linked to the pipe class, then that network
            // class's name. Callers wrap this in try, so a failure only leaves the pipe type
            // unset.
            string NCLSID = ExecuteScalar(string.Format("select NCLSID from [{0}].[MPDB_NETFCLS] where FCLSID = {1}", dbInfo.dbName, FCLSID));
            return ExecuteScalar(string.Format("select Name from [" + dbInfo.dbName + "].[MPDB_NCLS] where NCLSID = {0}", NCLSID));
        }

        /// <summary>
        /// Pulls fields out of a connection string by searching for fixed, case-sensitive keys.
        /// Each value starts one character after its key, skipping the '=', and runs up to the next
        /// ';'. So every key must be present and every value must be followed by a ';', or
        /// Substring throws.
        /// </summary>
        public static DBConnectionInfo SplitConnectionString(String connectionString, String name) {
            DBConnectionInfo dbInfo = new DBConnectionInfo();
            dbInfo.dbType = "sqlserver";
            dbInfo.name = name;
            // "server=host;" gives ip = "host". The offset 7 is the length of "server" plus the
            // '='.
            int index = connectionString.IndexOf("server");
            dbInfo.ip = connectionString.Substring(index + 7, connectionString.IndexOf(";", index + 7) - (index + 7));
            index = connectionString.IndexOf("database");
            dbInfo.dbName = connectionString.Substring(index + 9, connectionString.IndexOf(";", index + 9) - (index + 9));
            // Single quotes around the database name are removed, so "'GDB'" becomes "GDB".
            dbInfo.dbName = dbInfo.dbName.Trim('\'');
            index = connectionString.IndexOf("User id");
            dbInfo.userName = connectionString.Substring(index + 8, connectionString.IndexOf(";", index + 8) - (index + 8));
            index = connectionString.IndexOf("password");
            dbInfo.password = connectionString.Substring(index + 9, connectionString.IndexOf(";", index + 9) - (index + 9));
            return dbInfo;
        }

        /// <summary>
        /// Treats the two segments as touching when their 3D distance, with all z values at 0, is
        /// below 1e-6.
        /// </summary>
        private bool Intersect(double[] globalBBoxGetMbr_0, double[] globalBBoxGetMbr_1, double[] RTREE_BBoxGetMbr_0, double[] RTREE_BBoxGetMbr_1) {
            double dist = DistanceSegmentToSegment(globalBBoxGetMbr_0[0], globalBBoxGetMbr_0[1], 0, globalBBoxGetMbr_1[0], globalBBoxGetMbr_1[1], 0, RTREE_BBoxGetMbr_0[0], RTREE_BBoxGetMbr_0[1], 0, RTREE_BBoxGetMbr_1[0], RTREE_BBoxGetMbr_1[1], 0);
            if (dist < 0.000001) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// 求两直线段之间的距离
        /// 参考论文Calculating the distance between two segment为例
        /// http://www.geometrictools.com/GTEngine/Include/GteDistSegmentSegment.h
        /// </summary>
        private static double DistanceSegmentToSegment(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3, double x4, double y4, double z4) {
            // u and v are the direction vectors of segments 1 and 2, and w runs from the start of
            // segment 2 to the start of segment 1. A closest pair is P(s) = P1 + s*u and Q(t) = P3
            // + t*v, with s and t clamped to [0,1].
            double ux = x2 - x1;
            double uy = y2 - y1;
            double uz = z2 - z1;

            double vx = x4 - x3;
            double vy = y4 - y3;
            double vz = z4 - z3;

            double wx = x1 - x3;
            double wy = y1 - y3;
            double wz = z1 - z3;

            // a and c are the squared lengths of u and v, b is their dot product, and d and e are
            // the dot products of u and v with w.
            double a = ux * ux + uy * uy + uz * uz;
            double b = ux * vx + uy * vy + uz * vz;
            double c = vx * vx + vy * vy + vz * vz;
            double d = ux * wx + uy * wy + uz * wz;
            double e = vx * wx + vy * wy + vz * wz;

            // D = a*c - b*b is zero exactly when the lines are parallel, or when a segment has
            // zero length. The numerators sN and tN are later divided by D1 and D2, which start
            // equal to D.
            double D = a * c - b * b;

            /// sD = sc
            /// tD = tc
            /// sc = sN / sD
            /// tc = tN / tD
            double D1 = D, D2 = D;
            double sc = 0.0, sN = 0.0, tc = 0.0, tN = 0.0;

            /// 如果D等于零的话，那么就是两个线段平行
            /// 那么就取sN = 0.0, sD = 1.0, tN = e, tD = cs;也就是取S1线段起始点S1P0 做为最近点
            if (Math.Abs(D) < 1.0e-6) {
                // For near-parallel segments, s is fixed at 0 (the start of segment 1), and t is
                // found for that point with denominator c.
                sN = 0.0;
                D1 = 1.0;
                tN = e;
                D2 = c;
            } else/// 就开始计是这个公式来计算了
              {
                // These are the unclamped line-to-line parameters: s = (b*e - c*d)/D and t = (a*e
                // - b*d)/D.
                sN = (b * e - c * d);
                tN = (a * e - b * d);
                /// 判断计算出的SN如果小于0的话
                /// 那么就取sN = 0.0, sD = 1.0, tN = e, tD = cs;也就是取S1线段起始点S1P0 做为最近点
                if (sN < 0.0) {
                    // When s falls below 0, the start of segment 1 is used, and t is recomputed
                    // for that point.
                    sN = 0.0;
                    tN = e;
                    D2 = c;
                } else if (sN > D1)/// 判断计算出的SN如果大于D的话
                {
                    // When s exceeds 1, meaning sN is above D, the end of segment 1 is used. t
                    // becomes (e + b)/c for that end point.
                    sN = D;
                    tN = e + b;
                    D2 = c;
                }
            }

            /// 计算出TN如果小于0的话，那么就取TN = 0.0
            if (tN < 0.0) {
                // When t falls below 0, the start of segment 2 is used. s is re-solved for that
                // point as -d/a and clamped to [0,1].
                tN = 0.0;
                /// 判断-d如果小于零的话，那就是最近点就S1线段起始点S1P0
                if (-d < 0.0)
                    sN = 0.0;
                else/// 判断-d如果大于线段a的话，那就是最近点就S1线段结束点S1P1
                  if (-d > a) {
                    sN = D1;
                }
                else {
                    sN = -d;
                    D1 = a;
                }
            } else if (tN > D2)/// 判断计算出的TN如果大于D2的话
            {
                // When t exceeds 1, the end of segment 2 is used. s is re-solved as (b - d)/a and
                // clamped the same way.
                tN = D2;
                /// 判断-d + b如果小于零的话，那就是最近点就S1线段起始点S1P0
                if (-d + b < 0.0)
                    sN = 0.0;
                else/// 判断-d + b如果大于线段a的话，那就是最近点就S1线段结束点S1P1
                  if (-d + b > a) {
                    sN = D1;
                }
                else {
                    sN = -d + b;
                    D1 = a;
                }
            }

            double sO = 0.0;
            double tO = 0.0;

            // Numerators below 1e-6 are treated as zero. This also keeps a zero-length segment,
            // where the denominator may be 0, from producing a division result.
            if (Math.Abs(sN) < 1.0e-6)
                sO = 0.0;
            else
                sO = sN / D1;

            if (Math.Abs(tN) < 1.0e-6)
                tO = 0.0;
            else
                tO = tN / D2;

            //求两垂直点坐标
            double X0 = wx + (sO * ux) - (tO * vx);
            // The vector between the two closest points is w + s*u - t*v. For (0,0)-(2,0) and
            // (1,-1)-(1,1): u = (2,0), v = (0,2), w = (-1,1), a = 4, b = 0, c = 4, d = -2, e = 2
            // and D = 16. Then sN = 8 and tN = 8, so s = t = 0.5. That gives the vector (0,0) and
            // a distance of 0.
            double Y0 = wy + (sO * uy) - (tO * vy);
            double Z0 = wz + (sO * uz) - (tO * vz);

            // The result is the Euclidean length of that vector, never negative.
            double dist = Math.Sqrt(X0 * X0 + Y0 * Y0 + Z0 * Z0);
            return dist;
        }

        #region 绘图相关代码
        /// <summary>
        /// Renders the section image to imgPath as PNG. Pipe points are first moved into a section
        /// frame and then moved back afterwards. list is sorted by cross point, and the sorted copy
        /// replaces the caller's list through the ref parameter.
        /// </summary>
        private void Draw(MapPoint p0, MapPoint p1, ref List<BasePipeAttribute> list, string imgPath) {
            // All layout sizes are set relative to a 4882-pixel reference width and scaled to the
            // 2000-pixel output. With a factor of about 0.41, PIPE_LINE_WIDTH is about 20.5 px and
            // BRACKET_WIDTH about 1333.5 px.
            int width = 2000;
            //计算尺寸参数
            float PIPE_LINE_WIDTH = 50f * width / 4882f;
            float ICON_HEIGHT = 255f * width / 4882f;
            float ICON_BORDER_WIDTH = 75f * width / 4882f;
            float ICON_WIDTH_PX = 3255f * width / 4882f;
            float BRACKET_WIDTH = 3255f * width / 4882f;
            float BRACKET_HEIGHT = 820f * width / 4882f;
            float PROFILE_WIDTH = 1000f * width / 4882f;
            float RULER_HEIGHT = 500f * width / 4882f;
            float NOTE_WIDTH = 1630f * width / 4882f;
            float MARGIN = 1260f * width / 4882f;
            float FRAME_WIDTH = 4475f * width / 4882f;
            float NOTE_MARGIN = 1400f * width / 4882f;
            float VERTICAL_FRAME_WIDTH = 120f * width / 4882f;
            float BOTTOM_HORIZONTAL_FRAME_TOP = 710f * width / 4882f;
            float GUIDE_LINE_LENGTH = 1000f * width / 4882f;
            float NOTE_MAX_WIDTH = 365f * width / 4882f;
            float NOTE_TO_SCALE_DISTANCE = 160f * width / 4882f;
            float NOTE_TO_COMPASS_DISTANCE = 135f * width / 4882f;
            float COMPASS_WIDTH = 630f * width / 4882f;
            float FONT_SIZE = 200f * width / 4882f;

            // The default icon row height is about 104.5 px, and BRACKET_WIDTH / ICON_HEIGHT + 1
            // is about 13.8. So from 14 pipes on, rows shrink to fit the bracket: with 20 pipes
            // each row gets about 66.7 px.
            ICON_HEIGHT = BRACKET_WIDTH / ICON_HEIGHT + 1 < list.Count ? BRACKET_WIDTH / list.Count : ICON_HEIGHT;

            // The matrix maps map coordinates into the section plane. TransformPipePoint changes
            // the pipe points in place, so the steps below work in section coordinates.
            double[,] matrixInverse = TransformationMatrix(p0, p1);
            TransformPipePoint(list, matrixInverse);

            // The order matters: cross points, then per-pipe section extents, then the total
            // extent, all computed on the transformed points before sorting and layout.
            CalculateCrossPoint(list);

            CrossSectionExtent(list);

            double[] totalExtent = TotalExtent(list);

            // Sorting by the first cross-point coordinate puts the pipes in order along the
            // section line, which sets their left-to-right order in the drawing.
            list = list.OrderBy(i => i.crossPoint[0]).ToList();

            // totalExtent is read as [xmin, ymin, xmax, ymax] here. The profile keeps its aspect
            // ratio: height = ceil(iconWidth / xRange * yRange).
            ICON_WIDTH_PX = AdjustICON_WIDTH_PX(list, totalExtent, ICON_HEIGHT, ICON_WIDTH_PX, BRACKET_WIDTH);

            float PROFILE_HEIGHT = (float)Math.Ceiling(ICON_WIDTH_PX / (totalExtent[2] - totalExtent[0]) * (totalExtent[3] - totalExtent[1]));
            // When the profile would be taller than PROFILE_WIDTH, the height is capped, and the
            // width is recomputed from the same aspect ratio. MARGIN then grows by half of the
            // width the notes no longer use, which centres them under the bracket.
            if (PROFILE_HEIGHT > PROFILE_WIDTH) {
                PROFILE_HEIGHT = PROFILE_WIDTH;
                ICON_WIDTH_PX = (float)Math.Ceiling(PROFILE_HEIGHT / (totalExtent[3] - totalExtent[1]) * (totalExtent[2] - totalExtent[0]));
                MARGIN += (BRACKET_WIDTH - CalculateTotalNoteWidth(list, totalExtent, ICON_HEIGHT, ICON_WIDTH_PX)) / 2;
            }

            // The image height stacks the ruler, the taller of the profile and the bracket, and
            // the note area.
            int imageHeight = (int)Math.Ceiling(RULER_HEIGHT + Math.Max(PROFILE_HEIGHT, BRACKET_HEIGHT) + NOTE_WIDTH);

            // BOTTOM is the baseline passed to DrawCompass. It lies above the bottom frame, the
            // note margin, and a further 465 reference pixels.
            float BOTTOM = imageHeight - VERTICAL_FRAME_WIDTH - NOTE_MARGIN - (465f * width / 4882f);
            // The layers are drawn in this order onto one bitmap, so later layers paint over
            // earlier ones. The bitmap is disposed when the block ends, even if a draw step
            // throws.
            using (Bitmap bitmap = new Bitmap(width, imageHeight)) {
                DrawFrame(bitmap, width, imageHeight, PIPE_LINE_WIDTH, FRAME_WIDTH, NOTE_MARGIN, VERTICAL_FRAME_WIDTH, BOTTOM_HORIZONTAL_FRAME_TOP, GUIDE_LINE_LENGTH, NOTE_TO_SCALE_DISTANCE);
                DrawCompass(bitmap, p0, p1, COMPASS_WIDTH, BOTTOM, NOTE_TO_COMPASS_DISTANCE);
                DrawIcon(bitmap, list, totalExtent, ICON_WIDTH_PX, RULER_HEIGHT, MARGIN);
                DrawNoteLine(bitmap, list, ICON_HEIGHT, ICON_BORDER_WIDTH, totalExtent, ICON_WIDTH_PX, RULER_HEIGHT, MARGIN, imageHeight, VERTICAL_FRAME_WIDTH, NOTE_MARGIN);
                DrawNote(bitmap, list, ICON_HEIGHT, totalExtent, ICON_WIDTH_PX, MARGIN, imageHeight, width, VERTICAL_FRAME_WIDTH, NOTE_MARGIN, FRAME_WIDTH, BOTTOM_HORIZONTAL_FRAME_TOP);
                DrawRoad(bitmap, list, totalExtent, ICON_WIDTH_PX, RULER_HEIGHT, MARGIN, imageHeight, VERTICAL_FRAME_WIDTH, NOTE_MARGIN);
                DrawRuler(bitmap, totalExtent, GUIDE_LINE_LENGTH, ICON_WIDTH_PX, RULER_HEIGHT, imageHeight, VERTICAL_FRAME_WIDTH, NOTE_MARGIN, NOTE_MAX_WIDTH);
                DrawScale(bitmap, totalExtent, ICON_WIDTH_PX, width, NOTE_MAX_WIDTH, FONT_SIZE);

                bitmap.Save(imgPath, ImageFormat.Png);
            }

            // Applies the inverse of the section matrix to put the pipe points back in map
            // coordinates. Callers then build feature geometries from them. This step is skipped
            // if any earlier step throws.
            TransformPipePoint(list, Inverse(matrixInverse));
        }

        /// <summary>
        /// Builds the world-to-section transform for the line p0–p1. Both points are placed at z =
        /// 0, and k is the horizontal unit normal to the line, from direction × up.
        /// </summary>
        private double[,] TransformationMatrix(MapPoint p0, MapPoint p1) {
            double[] i = Vec3(p0.x, p0.y, 0.0);
            double[] j = Vec3(p1.x, p1.y, 0.0);
            // If p0 and p1 are the same point, the cross product is zero, and the result depends
            // on what Normalize does with a zero vector.
            double[] k = Normalize(Cross(Subtract(j, i), Vec3(0.0, 0.0, 1.0)));

            // matrix1 turns 90° about X. matrix2 turns -Y onto k. If the angle lies between the
            // ep0D and ep180D thresholds, the rotation is about their common normal. If it exceeds
            // ep180R, it is a 180° turn about Z. Otherwise it stays the identity.
            double[,] matrix1 = SetRotateD(90.0, Vec3(1.0, 0.0, 0.0));
            double[,] matrix2 = EMatrix(4);
            double angle = AngleD(Vec3(0.0, -1.0, 0.0), k);
            if (angle > ep0D && angle < ep180D) {
                matrix2 = SetRotateD(angle, Normalize(Cross(Vec3(0.0, -1.0, 0.0), k)));
            } else if (angle > ep180R) {
                matrix2 = SetRotateD(180.0, Vec3(0.0, 0.0, 1.0));
            }
            // matrix3 moves the origin to the midpoint of p0 and p1. For p0 = (0,0) and p1 =
            // (10,0), that is (5,0,0).
            double[,] matrix3 = SetTranslate(MultiplyNumber(Add(i, j), 0.5));
            // The product of translate, rotate and rotate places the section frame in the world.
            // Inverting it gives the map that takes world points into that frame, and Draw later
            // inverts this result again to undo it.
            return Inverse(MM(new object[] { matrix3, matrix2, matrix1 }));
        }

        #endregion

        #endregion
    }
}
