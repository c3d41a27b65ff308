/*
 * Exposes GIS pipe-network operations as WCF web endpoints. Each GET-style method takes string or
 * int arguments and passes them to a remote GIS operation client or a geodatabase query. It then
 * serializes the outcome with Json.NET and returns it as a UTF-8 JSON text message. Most ...Post
 * twins read a URL-encoded form body from the request stream and forward the same named fields to
 * their counterpart, so the two forms share all behaviour. Map services are resolved by name
 * through GISServerK9ClientUtils to get the map name, layers and server address. The
 * maintenance-map exports write .xls files under the city temp folder and return only the file
 * name and subfolder, while the 3D flow queries build polylines with Z values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using CityServer.DataTypes;
using CityServer.GPServer.supportClasses;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using Newtonsoft.Json;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

using System.Data;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Drawing;

using System.Drawing.Imaging;
namespace CityServer.GPServer
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    public partial class REST : IREST {

        /// <summary>
        /// Runs the isolated-line check on the GIS server for the given layer inside the geometry,
        /// which is parsed from JSON. The resulting string list is returned as a JSON array, and
        /// the map service name goes both to the client constructor and to the call.
        /// </summary>
        public Message CheckiIsolatedLine(string mapServerName, string nlayerId, string geometry) {
            CheckiIsolatedPntClient sc = new CheckiIsolatedPntClient(mapServerName);
            List<string> resultArr = sc.CheckiIsolatedLine(mapServerName, nlayerId, Geometry.fromJSON(geometry));
            var jsonResult = JsonConvert.SerializeObject(resultArr);



            return WebOperationContext.Current.CreateTextResponse(jsonResult, "application/json; charset=utf-8");




          
        }

        /// <summary>
        /// The body is read with Encoding.Default and parsed as a URL-encoded form; a field missing
        /// from the body arrives as null and is forwarded unchanged.
        /// </summary>
        public Message CheckiIsolatedLinePost(string mapServerName, Stream requestStream) {
            StreamReader sr = new StreamReader(requestStream, Encoding.Default);
            NameValueCollection paramcoll = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return CheckiIsolatedLine(mapServerName, paramcoll["nlayerId"], paramcoll["geometry"]);
        }
        public Message CheckNullValue(string mapServerName, string nlayerId, string strFieldName, string geometry)
        {
            // A failed lookup is turned into a FaultException before msi.mapName is read, so the
            // caller gets a service-not-found fault rather than a null dereference.
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (msi == null)
            {
                throw new FaultException("服务不存在");
            }
            CheckFieldOperClient cf = new CheckFieldOperClient(mapServerName);
            // nlayerId must parse as Int32; a null or non-numeric value throws before the GIS call
            // is made. The result is a list of long values serialized as a JSON array.
            List<long> resultArr = cf.CheckFieldNullValue(msi.mapName, Int32.Parse(nlayerId), strFieldName, Geometry.fromJSON(geometry));
            var jsonResult = JsonConvert.SerializeObject(resultArr);
            return WebOperationContext.Current.CreateTextResponse(jsonResult, "application/json; charset=utf-8");
        }

        public Message CheckNullValuePost(string mapServerName, Stream requestStream)
        {
            StreamReader sr = new StreamReader(requestStream, Encoding.Default);
            NameValueCollection paramcoll = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return CheckNullValue(mapServerName, paramcoll["nlayerId"], paramcoll["strFieldName"], paramcoll["geometry"]);
        }
        public Message CheckPipeDiameter(string mapServerName, string strCheckLayerID, string bConsiderCorner, string bThree, string bFour, string bBigSmall, string bEqualNo, string geometry)
        {
            CheckPipeDiameterClient cppd = new CheckPipeDiameterClient(mapServerName);
            // Each flag string goes through Convert.ToBoolean and then to 0 or 1. "true" or "True"
            // gives 1, "false" or a null field gives 0, and any other text throws FormatException.
            List<string> resultArr = cppd.CheckPipeDiameter(mapServerName, strCheckLayerID, Convert.ToInt32(Convert.ToBoolean(bConsiderCorner)), Convert.ToInt32(Convert.ToBoolean(bThree)), Convert.ToInt32(Convert.ToBoolean(bFour)), Convert.ToInt32(Convert.ToBoolean(bBigSmall)), Convert.ToInt32(Convert.ToBoolean(bEqualNo)), Geometry.fromJSON(geometry));
            var jsonResult = JsonConvert.SerializeObject(resultArr);
            return WebOperationContext.Current.CreateTextResponse(jsonResult, "application/json; charset=utf-8");
        }

        public Message CheckPipeDiameterPost(string mapServerName, Stream requestStream)
        {
            StreamReader sr = new StreamReader(requestStream, Encoding.Default);
            NameValueCollection paramcoll = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return CheckPipeDiameter(mapServerName, paramcoll["strCheckLayerID"], paramcoll["bConsiderCorner"], paramcoll["bThree"], paramcoll["bFour"], paramcoll["bBigSmall"], paramcoll["bEqualNo"], paramcoll["geometry"]);
        }

        public Message CheckRepeatValue(string mapServerName, string nlayerId, string strFieldName) {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (msi == null) {
                throw new FaultException("服务不存在");
            }
            // The check covers the whole layer with no geometry filter, and the client is built
            // from the resolved map name.
            CheckRepeatValueClient cf = new CheckRepeatValueClient(msi.mapName);
            List<string> resultArr = cf.CheckRepeatValue(msi.mapName, Int32.Parse(nlayerId), strFieldName);
            var jsonResult = JsonConvert.SerializeObject(resultArr);
            return WebOperationContext.Current.CreateTextResponse(jsonResult, "application/json; charset=utf-8");
        }
        public Message CheckRepeatValuePost(string mapServerName, Stream requestStream) {
            StreamReader sr = new StreamReader(requestStream, Encoding.Default);
            NameValueCollection paramcoll = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return CheckRepeatValue(mapServerName, paramcoll["nlayerId"], paramcoll["strFieldName"]);
        }
        public Message ConnectionJudge3D(string mapServerName, int layerId0, int objectId0, int layerId1, int objectId1)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            ProfileMapClient pmc = new ProfileMapClient(msi, ClientInfo.GetClientIP());

            try
            {
                // Only GISServerException is caught; it is turned into a JSON fault body returned
                // as a normal response. Other exceptions propagate to WCF.
                ConnectionJudge3DPath result = pmc.ConnectionJudge3D(msi, layerId0, objectId0, layerId1, objectId1);
                string jresult = JsonConvert.SerializeObject(result);
                return WebOperationContext.Current.CreateTextResponse(jresult, "application/json; charset=utf-8");
            }
            catch (GISServerException ex)
            {
                return WebOperationContext.Current.CreateTextResponse(ex.ToJSONFault(), "application/json; charset=utf-8");
            }
        }

        public Message ConnectionJudge3DPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection args = HttpUtility.ParseQueryString(sr.ReadToEnd());
                // All four ids go through Int32.Parse, so a missing field throws
                // ArgumentNullException before any GIS call.
                return ConnectionJudge3D(mapServerName, Int32.Parse(args["layerId0"]), Int32.Parse(args["objectId0"]), Int32.Parse(args["layerId1"]), Int32.Parse(args["objectId1"]));
            }
        }
        public Message ConnectionJudgeNew(string mapServerName, int layerId0, int objectId0, int layerId1, int objectId1)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            ProfileMapClient pmc = new ProfileMapClient(msi, ClientInfo.GetClientIP());

            try
            {
                // Same flow as ConnectionJudge3D, but the server answers with a list of feature
                // sets instead of a single path object.
                List<FeatureSet> result = pmc.ConnectionJudgeNew(msi, layerId0, objectId0, layerId1, objectId1);
                string jresult = JsonConvert.SerializeObject(result);
                return WebOperationContext.Current.CreateTextResponse(jresult, "application/json; charset=utf-8");
            }
            catch (GISServerException ex)
            {
                return WebOperationContext.Current.CreateTextResponse(ex.ToJSONFault(), "application/json; charset=utf-8");
            }
        }

        public Message ConnectionJudgeNewPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection args = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return ConnectionJudgeNew(mapServerName, Int32.Parse(args["layerId0"]), Int32.Parse(args["objectId0"]), Int32.Parse(args["layerId1"]), Int32.Parse(args["objectId1"]));
            }
        }

        public Message DeepDetec(string mapServerName, string hitType, string ruleName, string geometry) {
            HitDetectOperClient hd = new HitDetectOperClient(mapServerName);
            // hitType is parsed to Int32; each result row is a dictionary and serializes as a JSON
            // object.
            List<Dictionary<string, Object>> resultArr = hd.DeepDetec(Int32.Parse(hitType), ruleName, Geometry.fromJSON(geometry));
            var jsonResult = JsonConvert.SerializeObject(resultArr);
            return WebOperationContext.Current.CreateTextResponse(jsonResult, "application/json; charset=utf-8");
        }

        public Message DeepDetecPost(string mapServerName, Stream requestStream) {
            StreamReader sr = new StreamReader(requestStream, Encoding.Default);
            NameValueCollection paramcoll = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return DeepDetec(mapServerName, paramcoll["hitType"], paramcoll["ruleName"], paramcoll["geometry"]);
        }
        /// <summary>
        /// 现场维修图导出
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="geometry"></param>
        /// <param name="imageDisplay"></param>
        /// <param name="mapExtent"></param>
        /// <param name="isexactAcc"></param>
        /// <param name="tolerance"></param>
        /// <param name="invalidateValves"></param>
        /// <returns></returns>
        public Message ExportMaintenanceMap(string mapServerName, string geometry, string imageDisplay, string mapExtent,string isexactAcc, int tolerance, string invalidateValves) {
            // Converts a pixel tolerance into a square map-unit search box around the clicked
            // point and asks the GIS server for the workbook bytes. The bytes are stored in the
            // temp area, and only the file location is returned.
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            IncidentOperClient io = new IncidentOperClient(mapServerName, ClientInfo.GetClientIP());
            MapPoint pnt = MapPoint.fromJSON(geometry);
            Extent mapExt = Extent.fromJSON(mapExtent);

            string[] arrImgDisplay = imageDisplay.Split(',');

            // Map units per image pixel are the extent width divided by the first imageDisplay
            // value. For example, 1000 units over 800 px gives 1.25, and tolerance 5 then gives
            // tor 6.25, a box 12.5 units square centred on the point.
            double oneImgPixelForMap = (mapExt.xmax - mapExt.xmin) / Double.Parse(arrImgDisplay[0]);
            double tor = oneImgPixelForMap * tolerance;
            Extent minerExtent = new Extent();
            minerExtent.xmin = pnt.x - tor;
            minerExtent.ymin = pnt.y - tor;
            minerExtent.xmax = pnt.x + tor;
            minerExtent.ymax = pnt.y + tor;

            // Only the exact lowercase string "true" selects 1; "True" or a null value gives 0.
            int SexactAcc = isexactAcc =="true"? 1:0;
            byte[] content=  io.ExportMaintenanceMap(msi.mapName, msi.layers, msi.GetLayerIds(), pnt, minerExtent, invalidateValves,SexactAcc);
            // A null or empty byte array from the GIS server counts as failure and is thrown as a
            // plain Exception.
            if(content == null || content.Length < 1){
                throw new Exception("GIS服务器生成现场维修图失败");
            }
            string fileName = "现场维修图-" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";
            // The IncidentOperNew folder under CityTemp and the solution name is created on first
            // use, before the bytes are written into it.
            if(!Directory.Exists(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\IncidentOperNew"))
             {
                 Directory.CreateDirectory(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\IncidentOperNew");
             }
            File.WriteAllBytes(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\IncidentOperNew\\" + fileName, content);

            // The response JSON carries only fileName and subFolder. The file name is inserted
            // without escaping, and its fixed pattern contains no quotes.
            return WebOperationContext.Current.CreateTextResponse("{\"fileName\":\"" + fileName + "\", \"subFolder\":\"IncidentOperNew\"}", "application/json; charset=utf-8");
        }

        public Message ExportMaintenanceMapPost(string mapServerName, Stream requestStream) {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default)) {
                NameValueCollection args = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return ExportMaintenanceMap(mapServerName, args["geometry"], args["imageDisplay"], args["mapExtent"],args["isexactAcc"], Int32.Parse(args["tolerance"]), args["invalidateValves"]);
            }
        }

        public ExportMaintenanceMapResult ExportMaintenanceMap2(string mapServerName, Stream requestStream) {
           
            // The request body is the map image itself. It is re-encoded as PNG, scaled to fit a
            // fixed area of the first sheet of the template workbook, and the workbook is saved
            // under CityTemp. Failures at any step are caught and reported through success=false
            // and the exception message instead of a thrown fault.
            ExportMaintenanceMapResult result = new ExportMaintenanceMapResult();

            try
            {
                Bitmap mapBack = (Bitmap)Bitmap.FromStream(requestStream);
                byte[] imageMap = StreamToBytes(mapBack);
                double waterMarkWidth = (double)mapBack.Width;
                double waterMarkHeight = (double)mapBack.Height;
                //原Excel中信息
                double point = 72.0;//一个样式的长度
                // The picture area is 9 columns taken as 72 units wide and 38 rows taken as 20
                // units tall, starting at row index 6, with a 3-unit margin. leastScale is that
                // area's width-to-height ratio: 648/760 ≈ 0.853.
                double widthPix = 20.0;
                double verticalPix = 9.0;//9的长度
                double horizonalPix = 38.0;//38个的长度
                int verticalStart = 6;
                double onePixOfImg = 3.0;
                double leastScale = (verticalPix * point) / (horizonalPix * widthPix);
                string templeteFilePath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet\\现场维修图.xls";
                string appendFilePath = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\ExportMaintenanceMap\\";

                HSSFWorkbook hssfWorkbook = null;
                // The template is opened read-only, and its stream is closed once HSSFWorkbook has
                // loaded it, so the file is not held while the sheet is edited.
                using (FileStream streamO = new FileStream(templeteFilePath, FileMode.Open, FileAccess.Read))
                {
                    hssfWorkbook = new HSSFWorkbook(streamO);
                }
                //先为Excel用来存图片的样式数组绑定图片

                int picIndex = hssfWorkbook.AddPicture(imageMap, NPOI.SS.UserModel.PictureType.PNG);//注意返回类型
                //获取第一个sheet表
                HSSFSheet sheetM = (HSSFSheet)hssfWorkbook.GetSheetAt(0);
                // AddPicture above returns the picture's index in the workbook, which
                // CreatePicture needs to reference the image from the drawing patriarch.
                HSSFPatriarch patriarch = (HSSFPatriarch)sheetM.CreateDrawingPatriarch();
                // Images at least as wide, relative to their height, as the area are fitted to its
                // width and centred vertically. Narrower images are fitted to its height and
                // centred horizontally.
                if ((waterMarkWidth / waterMarkHeight) >= leastScale)
                {
                    // Example 1000x800 image: ratio 1.25 ≥ 0.853, valid width 642, height 513.6,
                    // restHeight 246.4. The half of 123.2 gives 6 whole rows (differLines 12) plus
                    // differHeight 3.2, so rightDownRow is 37 and rightDownHeight 16.8.
                    double picValidHeight = (((verticalPix * point) - (onePixOfImg * 2)) / waterMarkWidth) * waterMarkHeight;
                    double picValidWidth = (verticalPix * point) - (onePixOfImg * 2);
                    double restHeight = (horizonalPix * widthPix) - picValidHeight;
                    double differLines = Math.Floor((restHeight / 2) / widthPix) + verticalStart;
                    double differHeight = (restHeight / 2.0) - ((differLines - verticalStart) * widthPix);
                    double rightDownRow = horizonalPix - (differLines - verticalStart) + verticalStart - 1;
                    double rightDownHeight = widthPix - differHeight;
                    // HSSFClientAnchor takes dx1, dy1, dx2, dy2, col1, row1, col2, row2, with dx
                    // in 1/1024 of a column and dy in 1/256 of a row. The example gives dx1 42,
                    // dy1 40, dx2 981, dy2 215, columns 0 to 8 and rows 12 to 37, six spare rows
                    // above and below.
                    HSSFClientAnchor anchorM = new HSSFClientAnchor((int)(onePixOfImg / point * 1024), (int)(differHeight / widthPix * 256), (int)((point - onePixOfImg) / point * 1024), (int)(rightDownHeight / widthPix * 256), 0, (int)differLines, (int)verticalPix - 1, (int)rightDownRow);
                    HSSFPicture patriarchM = (HSSFPicture)patriarch.CreatePicture(anchorM, picIndex);

                }
                else
                {
                    // Example 400x800 image: valid width (760 - 6) / 800 * 400 = 377 and restWidth
                    // 271. The half of 135.5 gives differCols 1 and differWidth 63.5, so
                    // rightDownCols is 7 and rightDownWidth 8.5.
                    double picValidWidth = (((horizonalPix * widthPix) - (onePixOfImg * 2)) / waterMarkHeight) * waterMarkWidth;
                    double picValidHeight = (horizonalPix * point) - (onePixOfImg * 2);
                    double restWidth = (verticalPix * point) - picValidWidth;
                    double differCols = Math.Floor((restWidth / 2) / point);
                    double differWidth = (restWidth / 2.0) - (differCols) * point;
                    double rightDownCols = verticalPix - differCols - 1;
                    double rightDownWidth = point - differWidth;
                    // For that example the anchor spans columns 1 to 7 and rows 6 to 43, with dx1
                    // 903, dy1 38, dx2 120, dy2 217, leaving equal margins left and right.
                    HSSFClientAnchor anchorM = new HSSFClientAnchor((int)(differWidth / point * 1024), (int)(onePixOfImg / widthPix * 256), (int)(rightDownWidth / point * 1024), (int)((widthPix - onePixOfImg) / widthPix * 256), (int)differCols, verticalStart, (int)rightDownCols, (int)(verticalStart + horizonalPix - 1));
                    HSSFPicture patriarchM = (HSSFPicture)patriarch.CreatePicture(anchorM, picIndex);
                }
                // The bitmap can be disposed here because its PNG bytes were already copied into
                // the workbook.
                mapBack.Dispose();
                MemoryStream output = new MemoryStream();
                hssfWorkbook.Write(output);
                if (!Directory.Exists(appendFilePath))
                    Directory.CreateDirectory(appendFilePath);
                // The single "s" specifier writes seconds without zero padding.
                string fileName = "现场维修图" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-s");
                File.WriteAllBytes(appendFilePath + fileName + ".xls", output.ToArray());
                result.fileName = fileName + ".xls";
                result.subFolder = "ExportMaintenanceMap";
            }
            catch (Exception e)
            {
                result.success = false;
                result.message = e.Message;
                return result;
            }
            result.success = true;
            result.message = "";
            return result;
        }

        
        public ExportMaintenanceMapResult ExportMaintenanceMap2Post(string mapServerName, Stream requestStream) {

            // Forwards the raw stream unchanged; here the body is the image data, not a form.
            return this.ExportMaintenanceMap2(mapServerName, requestStream);
        }
        /// <summary>
        /// Saves the bitmap as PNG into memory and returns the bytes; ToArray copies them out, so
        /// closing the stream afterwards leaves the returned array intact.
        /// </summary>
        public byte[] StreamToBytes(Bitmap b)
        {
            //将Bitmap转换成Byte[]
            MemoryStream MS = new MemoryStream();
            b.Save(MS, System.Drawing.Imaging.ImageFormat.Png);
            byte[] bytes = MS.ToArray();
            MS.Close();
            return bytes;
        }
        public ExportMaintenanceMapResult ExportMaintenanceMap2(string mapServerName)
        {
            // Passes a null stream into the image load inside the try block. Any exception that
            // results is returned as success=false with its message rather than thrown.
            return this.ExportMaintenanceMap2(mapServerName,null);
        }
        public Message Flow3DInfoQuery(string mapServerName,string layerNames, string xmin,string ymin,string xmax,string ymax ) {
            // Reads 3D flow data straight from the geodatabase. It keeps the requested polyline
            // layers, looks up their feature-class ids in MPDB_FCLS, and for each class joins
            // table MA{id} to MF{id} by OID and FID within the query box. Each matching row
            // becomes a two-point line with Z values.
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            string[] arrLayers = layerNames.Split(',');
            if (arrLayers.Count() < 1) return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"未传入管段图层\",\"code\":\"1001\"}}", "application/json; charset=utf-8");
            // Coordinates are parsed with Double.Parse using the current culture, and a missing
            // value throws before any query runs.
            double  iXMax = Double.Parse(xmax);
            double  iXMin = Double.Parse(xmin);
            double  iYMax = Double.Parse(ymax);
            double  iYMin = Double.Parse(ymin);
            string sLayerIDs = string.Empty;
       
                for (int j = 0; j < arrLayers.Count(); j++)
                {
                    LayerDetails newPWLayers = msi.GetLayerDetails(arrLayers[j]);
                    if (newPWLayers.geometryType != "Polyline" && newPWLayers.geometryType != "civGeometryPolyline")
                    {
                        continue;
                    }

                   
                    
                    
                    // Single quotes in each name are doubled so it forms a valid SQL string
                    // literal. The names build up as 'a','b', and the trailing comma is removed
                    // below.
                    sLayerIDs = sLayerIDs + "'" +arrLayers[j].Replace("'", "''") + "',";

                }
                // When no requested layer is a polyline, an empty JSON array is returned without
                // touching the database.
                if (sLayerIDs.Length == 0) return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(new List<object>()), "application/json; charset=utf-8");
                sLayerIDs = sLayerIDs.Substring(0, sLayerIDs.Length - 1);
            
            
            string sStr = ConnectionStringManager.GDBConnectionString;
            // The schema used in the query is the text between the first and second single quote
            // of the connection string. A string without a single quote makes arrs[1] throw
            // IndexOutOfRangeException.
            String[] arrs = sStr.Split('\'');
            string dbUser = arrs[1];

            string strFeaSQL = string.Format("select FClsID,Name from [{0}].[MPDB_FCLS] where {1}", dbUser, "Name in (" + sLayerIDs+")");
            string errMsg;
            DataTable dtFeatureInfo = DataBaseHelper.ExecuteDataTable(strFeaSQL, ConnectionStringManager.GDBConnectionString, out errMsg);    
            // Only a null table counts as an error here; an empty table falls through, and the
            // method returns an empty array.
            if (dtFeatureInfo == null ) return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"管线图层信息查询失败\",\"code\":\"1010\"}}", "application/json; charset=utf-8");


            List<object> result = new List<object>();
     
            for (int i = 0; i < dtFeatureInfo.Rows.Count; i++)
            {
                string strSql = string.Empty;

                DataRow drfeainfo = dtFeatureInfo.Rows[i];
                
                int FclsID = Convert.ToInt32(drfeainfo["FClsID"]);
                string traName = drfeainfo["Name"].ToString();
                // The layer id in the response comes from the map service, matched by the layer
                // name, not from the database.
                int layerid = msi.GetLayerDetails(traName).id;
                strSql = strSql + string.Format("(SELECT '{0}' name, {1} id ,a.模型信息,a.流向,b.data ", traName.Replace("'", "''"), layerid); 
                strSql = strSql + string.Format("FROM MA{0} a, MF{1} b where a.模型信息 IS NOT NULL and a.OID = b.FID ", FclsID, FclsID);
                // (a + b - |a - b|) / 2 is min(a, b) and (a + b + |a - b|) / 2 is max(a, b). The
                // filter therefore keeps features whose box overlaps the query box: min(xmax,
                // b.xmax) > max(xmin, b.xmin) - 0.000001, and the same for y. Query x 0..10 and
                // feature x 8..20 give 10 > 8 - 0.000001, so the feature is kept.
                strSql = strSql + string.Format("and(({0} + b.xmax - ABS({1} - b.xmax)) / 2 > ({2} + b.xmin + ABS({3} - b.xmin) - 0.000002) / 2 ",iXMax,iXMax,iXMin,iXMin);
                strSql = strSql + string.Format("AND({0} + b.ymax - ABS({1} - b.ymax)) / 2 > ({2} + b.ymin + ABS({3} - b.ymin) - 0.000002) / 2)",iYMax,iYMax,iYMin,iYMin);
                strSql = strSql + ") ";

               

                string sqlerr;

                DataTable traItemDt = DataBaseHelper.ExecuteDataTable(strSql, sStr, out sqlerr);

                // A failed or empty query for one class is skipped, and sqlerr is not reported.
                if (traItemDt == null || traItemDt.Rows.Count < 1)
                {
                    continue;
                }
                for (int j = 0; j < traItemDt.Rows.Count; j++)
                {
                    DataRow drtra = traItemDt.Rows[j];

                    
                    string modelData = drtra["模型信息"].ToString();
                    int flow = int.Parse(drtra["流向"].ToString());
                    string name = drtra["name"].ToString(); 
                    int id = int.Parse(drtra["id"].ToString());

                    string[] modelSplit = modelData.Split(':');
                    // The model text must be "C:" followed by exactly five comma-separated
                    // numbers, or the row is skipped. The third and fourth numbers become the
                    // start and end Z, and the fifth is doubled into the output width.
                    if (modelSplit.Length != 2 || modelSplit[0] != "C")
                    {
                        
                        continue;
                    }

                    string[] arrData = modelSplit[1].Split(',');
                    if (arrData.Length != 5) continue;

                    

                    double goToY = double.Parse(arrData[0]);
                    double backToY = double.Parse(arrData[1]);
                    double goToHeight = double.Parse(arrData[2]);
                    double backToHeight = double.Parse(arrData[3]);
                    double radius = double.Parse(arrData[4]);
                    // width = d * 2


                    Polyline goLine = new Polyline() { paths = new List<List<List<Double>>>(), hasZ = true};
                    byte[] blob = (byte[])drtra["data"];

                    // A 16-bit value at byte 2 is used as the count n of 16-byte XY pairs starting
                    // at byte 6. The first pair is read at bytes 6 and 14, and the last at 6 + (n
                    // - 1) * 16; for n = 3 that is x at 38 and y at 46. Only these two ends are
                    // used, so the output line is straight.
                    int firstLen = BitConverter.ToInt16(blob, 2);
                    List<List<Double>> goOnePath = new List<List<Double>>()
                        //上行，从起点到终点
                    {
                        new List<Double>() { BitConverter.ToDouble(blob, 6), BitConverter.ToDouble(blob, 14), goToHeight},
                        new List<Double>() { BitConverter.ToDouble(blob, 6 + (firstLen - 2)*16 + 16), BitConverter.ToDouble(blob, 6 + (firstLen - 2)*16 + 16 + 8), backToHeight}
                    };
                    goLine.paths.Add(goOnePath);
                    // Each entry is an anonymous object with id, name, width, geometry and flow,
                    // the same shape that DDFlow3DInfoQuery produces.
                    result.Add(new
                    {
                        id = id,
                        name = name,
                        width = radius * 2,
                        geometry = goLine,                       
                        flow = flow
                    });


                }

            }
            if (result.Count < 0) return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"查询结果为空!\",\"code\":\"1001\"}}", "application/json; charset=utf-8");
            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");


        }

        public Message Flow3DInfoQueryPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader sr = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection args = HttpUtility.ParseQueryString(sr.ReadToEnd());
                return Flow3DInfoQuery(mapServerName, args["layerNames"], args["xmin"], args["ymin"], args["xmax"], args["ymax"]);
            }
        }
        /// <summary>
        /// 查询地底流向三维需求的数据
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerNames"></param>
        /// <param name="queryGeometry"></param>
        /// <param name="geometryType"></param>
        /// <returns></returns>
        public Message DDFlow3DInfoQuery(string mapServerName, string layerNames, string queryGeometry, string geometryType)
        {
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);

            // The query client is addressed by the GIS server IP and port taken from the map
            // service info.
            QueryOperClient qcOper = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), ClientInfo.GetClientIP());

            Geometry geometry = GISServerK9ClientUtils.GetGeometryFromJSON(queryGeometry, geometryType);//用户选择的点
            List<Field> flds = new List<Field>();


            string[] arrLayers = layerNames.Split(',');
            if (arrLayers.Count() < 1) return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"未传入管段图层\",\"code\":\"1001\"}}", "application/json; charset=utf-8");

            ArrayList result = new ArrayList();
            Dictionary<long, string> id2layerName = new Dictionary<long, string>();
            for (int j = 0; j < arrLayers.Count(); j++)
            {
                List<CityServer.Lawer.GISServerK9.supportClasses.PwQueryLayer> queryLayers = new List<CityServer.Lawer.GISServerK9.supportClasses.PwQueryLayer>();
                LayerDetails newPWLayers = msi.GetLayerDetails(arrLayers[j]);
                if (newPWLayers.geometryType != "Polyline" && newPWLayers.geometryType != "civGeometryPolyline")
                {
                    continue;
                }
                // Maps the layer id back to its requested name so that returned rows can be
                // labelled; a repeated name keeps its first entry.
                if (!id2layerName.ContainsKey((long)newPWLayers.id)) id2layerName.Add((long)newPWLayers.id, arrLayers[j]);



                flds = GISServerK9ClientUtils.GetFieldsByFilter(null, newPWLayers.fields);

                CityServer.Lawer.GISServerK9.supportClasses.PwQueryLayer rtnLayer = new CityServer.Lawer.GISServerK9.supportClasses.PwQueryLayer();
                rtnLayer.layerid = newPWLayers.id;
                rtnLayer.strCondition = string.Empty;
                rtnLayer.bRtnAll = 1;
                queryLayers.Add(rtnLayer);
                DataSet dtset = new DataSet();
                try
                {
                    dtset = qcOper.AttQuery(mapServerName, queryLayers, geometryType, geometry, true);
                }
                catch (Exception ex)
                {
                    // A failed query for one layer is dropped, and the loop moves on to the next
                    // layer.
                    continue;
                }
                if (dtset == null) continue;
                DataTable dt = dtset.Tables[0];
                if (dt == null || dt.Rows.Count < 1) continue;
                // The layer id is read from the first row, which assumes every row in the table
                // belongs to the same layer. Empty tables are skipped above.
                DataRow rowLayer = dt.Rows[0];
                // The layer id is read from the result itself and checked against the map built
                // above; an id not in that map skips the table.
                int nlayerid = int.Parse(rowLayer["LayerID"].ToString());
                string layerName;
                if (!id2layerName.TryGetValue(nlayerid, out layerName))
                    continue;



















                // Layers in this list use centre elevations directly as Z. Diameter / 1000 / 2 is
                // a radius that is doubled back for the width, so 管径 300 gives width 0.3. Layers
                // in neither list add nothing to the result.
                if (layerName == "管线_室内消火栓压力管" || layerName == "管线_高压细水雾" || layerName == "管线_喷淋给水管线" || layerName == "管线_市政压力给水管线" || layerName == "管线_室外低压消防管线" || layerName == "管线_中水管线" || layerName == "管线_变频压力给水管线" || layerName == "管线_暖通管线")
                {
                    foreach (DataRow childRow in dt.Rows)
                    {
                        Polyline polyline = (Polyline)GISServerK9ClientUtils.XYPoints2Geometry(childRow["xyPoints"].ToString(), "civGeometryPolyline");
                        double pipaRadius = double.Parse(childRow["管径"].ToString()) / 1000 / 2;
                        double stageStartY = double.Parse(childRow["起点管中心高程"].ToString());
                        double stageEndY = double.Parse(childRow["终点管中心高程"].ToString());
                        double NstageStartY = stageStartY;
                        double NstageEndY = stageEndY;
                        int flow = int.Parse(childRow["流向"].ToString());
                        // Z is appended only to the first and last vertex of the first path; any
                        // middle vertices keep two coordinates.
                        polyline.paths[0][0].Add(NstageStartY);//起点的高度
                        polyline.paths[0][polyline.paths[0].Count - 1].Add(NstageEndY);//终点的高度
                        polyline.hasZ = true;
                        result.Add(new { id = nlayerid, name = layerName, width = pipaRadius * 2, geometry = polyline, flow = flow });

                    }
                }
                else if (layerName == "管线_污水管线" || layerName == "管线_雨水管线")
                {
                    foreach (DataRow childRow in dt.Rows)
                    {
                        Polyline polyline = (Polyline)GISServerK9ClientUtils.XYPoints2Geometry(childRow["xyPoints"].ToString(), "civGeometryPolyline");
                        // For these two layers pipaRadius holds the full diameter / 1000, and half
                        // of it lifts the bottom elevation to the pipe centre. 管径 600 with a
                        // bottom of 10.0 gives Z 10.3 and width 0.6.
                        double pipaRadius = double.Parse(childRow["管径"].ToString()) / 1000;
                        double stageStartY = double.Parse(childRow["起点管底高程"].ToString());
                        double stageEndY = double.Parse(childRow["终点管底高程"].ToString());
                        double NstageStartY = stageStartY + pipaRadius / 2;
                        double NstageEndY = stageEndY + pipaRadius / 2;
                        int flow = int.Parse(childRow["流向"].ToString());
                        polyline.paths[0][0].Add(NstageStartY);//起点的高度
                        polyline.paths[0][polyline.paths[0].Count - 1].Add(NstageEndY);//终点的高度
                        polyline.hasZ = true;
                        result.Add(new { id = nlayerid, name = layerName, width = pipaRadius, geometry = polyline, flow = flow });

                    }
                }





            }
            if (result.Count < 0) return WebOperationContext.Current.CreateTextResponse("{\"error\":{\"message\":\"查询结果为空!\",\"code\":\"1001\"}}", "application/json; charset=utf-8");
            // The collected entries are serialized as a JSON array; when nothing matched, the
            // array is empty.
            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");

        }
        /// <summary>
        ///(新)
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="hitType"></param>
        /// <returns></returns>
        public Message GetHitDetectRulInfo(string mapServerName, string hitType) {
            HitDetectOperClient hd = new HitDetectOperClient(mapServerName);
            // hitType must parse as Int32; the returned string list goes back as a JSON array.
            List<string> resultArr = hd.GetHitDetectRulInfo(Int32.Parse(hitType));
            var jsonResult = JsonConvert.SerializeObject(resultArr);
            return WebOperationContext.Current.CreateTextResponse(jsonResult, "application/json; charset=utf-8");
        }

        public Message GetHitDetectRulInfoPost(string mapServerName, Stream requestStream) {
            // The form body is parsed like the other Post variants, and only the hitType field is
            // forwarded.
            StreamReader sr = new StreamReader(requestStream, Encoding.Default);
            NameValueCollection paramcoll = HttpUtility.ParseQueryString(sr.ReadToEnd());
            return GetHitDetectRulInfo(mapServerName, paramcoll["hitType"]);
        }
    }
}
