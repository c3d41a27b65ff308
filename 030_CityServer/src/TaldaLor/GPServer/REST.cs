/*
 * Exposes the REST endpoints that export map data to files. The map export methods validate the
 * request and build a PwOutPutOpr, then send it to the GIS server through ClipOutOperClient. The
 * reply is split at the first '#' into an XML header and file bytes, and the bytes are saved under
 * the CityTemp CADExport folder; the caller gets back an ExportResult naming the file and
 * subfolder. The Excel methods build a query, save the spreadsheet bytes under
 * app_data\fileDowmload and return its name as JSON, which QueryExportToExcelFile later streams
 * back. Each *Post method only parses a form-encoded body into arguments and calls its matching
 * method, and the folders on disk are the only state the calls share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.ServiceModel.Channels; 
using System.ServiceModel.Web;
using CityServer.GPServer.supportClasses;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer;
using CityServer.Lawer.ExportExcel;
using CityServer.Lawer.Aspose.Cells;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.FileDownload;
using Newtonsoft.Json;
using CityServer.Lawer.GISServerK9.ClipOutOperTable;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip;

namespace CityServer.GPServer
{
    public partial class REST : IREST
    {

        #region 数据导出

        /// <summary>
        /// 
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="geometryType">点、线或面</param>
        /// <param name="geometry">坐标串</param>
        /// <param name="bboxSR">bboxsr为4544</param>
        /// <param name="direction">方向</param>
        /// <param name="layers">图层顺序，以逗号分隔</param>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="pageEdge">输出页面边距</param>
        /// <param name="paperScale"></param>
        /// <param name="printSR">坐标系</param>
        /// <param name="dpi"></param>
        /// <param name="printType">显示类型保存类型</param>
        /// <param name="dScale">屏幕比例尺</param>
        /// <param name="isUnzip">解压缩（若是压缩包）</param>
        /// <param name="format"></param>
        /// <param name="tempvar">模板文件路径,文件在服务器上的路径</param>
        /// <param name="tileServerURL">瓦片地图服务Url</param>
        /// <param name="screenSize">浏览器的宽高</param>
        /// <param name="imgSize">内存中创建的宽高</param>
        /// <param name="framevar">边框代码</param>
        /// <param name="bRapidOut">是否是快速出图</param>
        /// <param name="mutPolygon">多个面片范围[new [ new[ new[{"x_coord":112.3076,"y_coord":38.01256},{"x_coord":112.3076,"y_coord":38.01256},{"x_coord":112.3076,"y_coord":38.01256}]]],[new [ new[ new[{"x_coord":112.3076,"y_coord":38.01256},{"x_coord":111.3076,"y_coord":39.01256},{"x_coord":11.3076,"y_coord":38.01256}]]]]]</param>
        /// <param name="where">可选参数，导出的条件，必须是标准sql，用于大量数据导出</param>
        /// <returns></returns>
        public ExportResult MapDownload(
            string mapServerName,
            string geometryType,
            string geometry,
            int bboxSR,
            string direction,
            string layers,
            string paperSize,
            string pageEdge,
            string paperScale,
            int printSR,
            int dpi,
            string printType,
            string dScale,
            bool isUnzip,
            string format,
            string tempvar,
            string tileServerURL,
            string screenSize,
            string imgSize,
            string framevar,
            bool bRapidOut,
            string mutPolygon,
            string where)
        {
            //where是base64编码
            if (!string.IsNullOrWhiteSpace(where))
            {
                // The filter is decoded in three steps: base64 to bytes, bytes to text with the
                // system default code page, then URL decoding. An invalid base64 string throws
                // FormatException here, before any other parameter is checked.
                byte[] outputb = Convert.FromBase64String(where);
                where = Encoding.Default.GetString(outputb);
                where = System.Web.HttpUtility.UrlDecode(where);
                // These two bytes are decoded as UTF-8, and every occurrence of the resulting text
                // in the filter is replaced with an ordinary space. The condition then reaches the
                // GIS server with plain spaces only.
                byte[] escape = { 0xC2, 0xA0 };
                string str = Encoding.GetEncoding("UTF-8").GetString(escape);
                where = where.Replace(str, " ");
            }
            
            // Every failure path returns this object with only msg set. isSuccess, fileName and
            // subFolder are assigned only on the success path at the end of the method.
            ExportResult result = new ExportResult();

            // The map service metadata is looked up by name. It supplies mapName and the GIS
            // server address used further down, and a null result means the name is unknown.
            MapServiceInfo info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (info == null)
            {
                result.msg = "没有找到对应工程的元数据，请检查";
                return result;
            }
            // The layer list is comma separated, so "1,3,5" becomes {1,3,5}. An empty entry such
            // as in "1,,3", or a non-numeric one, makes int.Parse throw, and this method does not
            // catch it.
            string[] layerStrs = layers.Split(',');
            int[] layersInt = new int[layerStrs.Length];
            for (int j = 0; j < layerStrs.Length; j++)
            {
                layersInt[j] = int.Parse(layerStrs[j]);
            }

            // polygonCoord collects a flat "x,y,x,y,..." string for both single-geometry types.
            // shShape keeps its default of 1 when neither type matches, so the multi-polygon
            // request later fails both coordinate checks and reaches the mutPolygon branch.
            string polygonCoord = "";
            short shShape = 1;

            if (geometryType == "civGeometryEnvelope")//矩形
            {
                shShape = (short)OGC_SHAPETYPE.rectangle;
                // The envelope is reduced to "xmin,ymin,xmax,ymax", which the rectangle check
                // below expects to split into exactly four values.
                CityServer.DataTypes.Extent ext = Extent.fromJSON(geometry);
                polygonCoord = ext.xmin.ToString() + "," + ext.ymin.ToString() + "," + ext.xmax.ToString() + "," + ext.ymax.ToString();

            }
            else if (geometryType == "civGeometryPolygon")//多边形
            {
                shShape = (short)OGC_SHAPETYPE.polygon;
                // The first nine characters and the last character are dropped before parsing. For
                // example, a 50-character geometry leaves the 40 characters starting at index 9. A
                // string shorter than ten characters throws ArgumentOutOfRangeException.
                string polyjson = geometry.Substring(9, geometry.Length - 9 - 1);//删除绘制对象标记
                List<List<List<double>>> arrx = null;

                using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(polyjson)))
                {
                    // The remaining text must be a JSON array of rings, where each ring is an
                    // array of points and each point is an array of numbers.
                    System.Runtime.Serialization.Json.DataContractJsonSerializer ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<List<List<double>>>));

                    arrx = (List<List<List<double>>>)ser.ReadObject(ms);
                }

                // A null result or a polygon with no rings ends the request with a parse error
                // message.
                if (arrx == null || arrx.Count < 1)
                {
                    result.msg = "所传区域坐标解析错误,请检查";
                    return result;
                }
                
                // Only the first ring is used, and only the first two numbers of each point. For
                // example, [[[1,2],[3,4],[5,6]]] gives "1,2,3,4,5,6," before the trailing comma is
                // trimmed.
                foreach (List<double> coordarr in arrx[0])//解析坐标
                {
                    polygonCoord = polygonCoord + coordarr[0].ToString() + "," + coordarr[1].ToString() + ",";
                }
                polygonCoord = polygonCoord.TrimEnd(',');
                
            }
            else //增加多边形多范围导出MAPGIS内部格式
            {
                // Any other geometryType is accepted only when mutPolygon carries the areas.
                // Otherwise the request is rejected here.
                if (string.IsNullOrEmpty(mutPolygon))
                {
                    result.msg = "传入的区域类型错误，请检查";
                    return result;
                }
            }


            // The screen scale is mandatory. It is parsed with double.Parse further down, so a
            // non-numeric value throws there.
            if (string.IsNullOrWhiteSpace(dScale))
            {
                result.msg = "没有检测到屏幕比例尺参数,请检查";
                return result;
            }


            //创建控制类
            CityServer.Lawer.GISServerK9.supportClasses.ClipOutOper.PwOutPutOpr param = new CityServer.Lawer.GISServerK9.supportClasses.ClipOutOper.PwOutPutOpr();

            // Only the path without a tile service URL is implemented. A non-empty tileServerURL
            // returns the "in development" message without contacting the GIS server.
            if (string.IsNullOrWhiteSpace(tileServerURL))//渲染头图
            {
                param.mapName = info.mapName;

                param.dScale = double.Parse(dScale);//屏幕比例尺
                // The format comparison ignores case, so "dwg" and "DWG" select the same export
                // type. Any other value returns an error.
                switch (format.ToUpper())
                {
                    case "DWG":
                        param.outType = (short)CLIP_EXPORT_TYPE.CAD_NORMAL;
                        break;

                    case "MAPGIS":
                        param.outType = (short)CLIP_EXPORT_TYPE.MAPGIS_EXPORT;
                        break;

                    default:
                        result.msg = "错误的输出类型,请检查";
                        return result;

                }

                // The branches below compare rType with 1 for a rectangle and 4 for a polygon.
                param.rType = shShape;

                // In the multi-polygon case polygonCoord is still empty, and splitting it yields
                // one empty element. That single element fails both the rectangle and the polygon
                // length checks.
                string[] arrdot = polygonCoord.Split(',');

                // A rectangle needs exactly four values. A polygon string split this way never has
                // exactly four values, because the polygon check below needs more than five.
                if (param.rType == 1 && arrdot.Length == 4)//矩形
                {
                    param.rect = new CityServer.Lawer.GISServerK9.supportClasses.D_Rect()
                    {
                        xmin = double.Parse(arrdot[0]),
                        ymin = double.Parse(arrdot[1]),
                        xmax = double.Parse(arrdot[2]),
                        ymax = double.Parse(arrdot[3])
                    };
                }
                else if (param.rType == 4 && arrdot.Length > 5 && (arrdot.Length % 2 == 0))//多边形
                {
                    // The polygon branch needs more than five values and an even count, which
                    // means at least three x,y pairs. For example, "0,0,10,0,10,10" gives 6 values
                    // and 3 dots. lenPoly is set to half the value count here and is overwritten
                    // with the same number after the loop.
                    param.lenPoly = arrdot.Length / 2;

                    List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot> dots = new List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot>();
                    // Each pass reads two entries, because the ++dotidx inside the initializer
                    // advances the index a second time. x comes from even positions and y from odd
                    // ones.
                    for (int dotidx = 0; dotidx < arrdot.Length; dotidx++)
                    {
                        dots.Add(new CityServer.Lawer.GISServerK9.supportClasses.D_Dot()
                        {
                            x = double.Parse(arrdot[dotidx]),
                            y = double.Parse(arrdot[++dotidx])
                        });
                    }
                    param.pPolyXy = dots;
                    param.lenPoly = dots.Count;
                }
                else if (!string.IsNullOrEmpty(mutPolygon))//多面片
                {
                    // mutPolygon is a JSON list of polygons, and only the first ring of each is
                    // used. Points become "x,y" joined by ';' and polygons are joined by '|'. For
                    // example, two triangles give "1,1;2,2;3,3|4,4;5,5;6,6". If strMutPolygon
                    // starts as null, C# string concatenation treats it as empty.
                    List<DataTypes.Polygon> polyList = JsonConvert.DeserializeObject<List<DataTypes.Polygon>>(mutPolygon);

                    foreach (var polygon in polyList)
                    {
                        foreach (var coord in polygon.rings[0])//解析坐标
                        {
                            param.strMutPolygon = param.strMutPolygon + coord[0].ToString() + "," + coord[1].ToString() + ";";
                        }
                        param.strMutPolygon = param.strMutPolygon.TrimEnd(';');
                        param.strMutPolygon += "|";
                    }
                    // This removes the '|' left after the last polygon. The TrimEnd(';') inside
                    // the loop has already removed each polygon's trailing point separator.
                    param.strMutPolygon = param.strMutPolygon.TrimEnd('|');

                }
                else
                {
                    // This is reached when the coordinates do not fit their declared type, for
                    // example a polygon with an odd number of values, or neither geometry nor
                    // mutPolygon usable.
                    result.msg = "传入的几何参数与其类型不符,请检查";
                    return result;
                }


                // One query layer is created per requested id, in the order given in layers. When
                // a filter was supplied, the same decoded where condition is attached to every
                // layer.
                List<CityServer.Lawer.GISServerK9.supportClasses.PwQueryLayer> dataLst =
                    new List<CityServer.Lawer.GISServerK9.supportClasses.PwQueryLayer>();
                for (int i = 0; i < layersInt.Length; i++)
                {
                    CityServer.Lawer.GISServerK9.supportClasses.PwQueryLayer queryLayer = new CityServer.Lawer.GISServerK9.supportClasses.PwQueryLayer();
                    queryLayer.layerid = layersInt[i];
                    if (!string.IsNullOrWhiteSpace(where))
                    {
                        queryLayer.strCondition = where;
                    }
                    dataLst.Add(queryLayer);
                }
                param.dataLst = dataLst;
                // count mirrors the list length and must stay in step with dataLst.
                param.count = param.dataLst.Count;
                //是否是快速出图
                param.bRapidOut = bRapidOut;
            }
            else
            {
                result.msg = "正在开发,敬请期待...";
                return result;
            }

            // The client connects to the GIS server address and port taken from the service
            // metadata, and also passes the calling client's IP.
            ClipOutOperClient clientOper = new ClipOutOperClient(info.GetGISServerIP(), info.GetGISServerPort(), ClientInfo.GetClientIP());
            // The reply holds an XML header fragment, then a single '#', then the raw file bytes,
            // as the sample below shows.
            byte[] data = clientOper.MapOutPut(param);

            // flag starts at -1, so a reply without a ZFlg element counts as neither 1 nor any
            // value the server sent.
            int outSize = 0, idx = 0, fileLen = 0, flag = -1;
            string srcName = string.Empty;
            byte[] rtndata;

            // <?xml version="1.0" standalone="yes"?><xmlDocument><VPromptPrint><Name>C:\Data\530100\Download\20141022162101\20141022162101.dwg</Name><Len>160270</Len><ZFlg>0</ZFlg></VPromptPrint></xmlDocument>#
            while ((idx < data.Length) && (data[idx] != (byte)'#'))
                idx++;

            try
            {
                // The bytes before the first '#' are the header. If the reply contains no '#', the
                // scan stops at data.Length and the whole buffer is treated as header.
                byte[] topdata = new byte[idx];
                Array.Copy(data, 0, topdata, 0, idx);
                string metaData = Encoding.Default.GetString(topdata);
                // The fragment is wrapped in a declaration and an xmlDocument root so that LoadXml
                // accepts it. The first child of that root is the element whose Name, Len and ZFlg
                // children are read.
                metaData = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + metaData + "</xmlDocument>";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(metaData);

                XmlNode head1 = xmlDoc.SelectSingleNode("/xmlDocument");
                XmlNode xmlNode = head1.FirstChild;
                // Child elements with other names are ignored. A non-numeric Len or ZFlg throws,
                // and the catch below turns that into the returned message.
                foreach (XmlNode node in xmlNode.ChildNodes)
                {
                    if (node.LocalName == "Name")
                    {
                        srcName = node.InnerText;
                    }
                    else if (node.LocalName == "Len")
                    {
                        fileLen = Int32.Parse(node.InnerText);
                    }
                    else if (node.LocalName == "ZFlg")
                    {
                        flag = Int32.Parse(node.InnerText);
                    }
                }

                // Len only decides whether a file was returned, and the payload length comes from
                // the buffer. For example, in a 1000-byte reply with '#' at index 120, idx becomes
                // 121 and 879 bytes are copied.
                if (fileLen > 0)
                {
                    outSize = data.Length - (++idx);
                    // A ZFlg of 1 is not handled and returns the "in development" message. Any
                    // other flag value is saved as the raw file.
                    if (flag == 1)
                    {
                        result.msg = "正在开发,敬请期待...";
                        return result;
                    }
                    rtndata = new byte[outSize];
                    Array.Copy(data, idx, rtndata, 0, outSize);
                }
                else
                {
                    result.msg = "GIS服务器返回文件失败,请检查";
                    return result;
                }
            }
            catch (Exception rmxex)
            {
                // Any failure while reading the header or copying the payload is returned to the
                // caller as the exception message.
                result.msg = rmxex.Message;
                return result;
            }
            // A payload shorter than ten bytes is treated as a failed conversion and no file is
            // written.
            if (rtndata == null || rtndata.Length < 10)
            {
                result.msg = "文件转换失败,请检查";
                return result;
            }
            #region 文件名格式   图标名-标准分幅号-年月日-时分秒

            // The export folder lives under CityTemp, then the solution name, then CADExport, and
            // it is created on first use.
            string DirPath = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\CADExport";

            // The name follows the pattern "CADExport-" + date + "-" + time + ".dwg", for example
            // CADExport-20141022-162101.dwg. The extension is fixed whatever format was requested.
            string fileName = "CADExport-" + DateTime.Now.ToString("yyyyMMdd") + "-" + DateTime.Now.ToString("HHmmss") + ".dwg";
            if (!Directory.Exists(DirPath))
                Directory.CreateDirectory(DirPath);
            File.WriteAllBytes(DirPath + "\\" + fileName, rtndata);
            // The caller locates the saved file from subFolder plus fileName.
            result.isSuccess = true;
            result.fileName = fileName;
            result.subFolder = "CADExport";
            #endregion

            return result;
        }

        /// <summary>
        /// post表单提交
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public ExportResult MapDownloadPost(string mapServerName, Stream requestStream)
        {
            // The body is read as form-encoded text in the default code page, and ParseQueryString
            // URL-decodes each value. bboxSR and dpi default to 0 when absent. printSR, isUnzip
            // and bRapidOut must be present, because int.Parse and bool.Parse throw on null.
            using (StreamReader rd = new StreamReader(requestStream, Encoding.Default))
            {
                var ps = System.Web.HttpUtility.ParseQueryString(rd.ReadToEnd());
                int bboxSR = string.IsNullOrEmpty(ps["bboxSR"]) ? 0 : int.Parse(ps["bboxSR"]);
                int dpi = string.IsNullOrEmpty(ps["dpi"]) ? 0 : int.Parse(ps["dpi"]);
                return MapDownload(mapServerName, ps["geometryType"], ps["geometry"], bboxSR, ps["direction"], ps["layers"], ps["paperSize"], ps["pageEdge"], ps["paperScale"], int.Parse(ps["printSR"]), dpi, ps["printType"], ps["dScale"], bool.Parse(ps["isUnzip"]), ps["format"], ps["tempvar"], ps["tileServerURL"], ps["screenSize"], ps["imgSize"], ps["framevar"], bool.Parse(ps["bRapidOut"]), ps["mutPolygon"], ps["where"]);
            }
        }

        /// <summary>
        /// 导出到CAD,MapGis,OBJ,shp,E00,压缩包
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="geometryType">点、线或面</param>
        /// <param name="geometry">坐标串</param>
        /// <param name="bboxSR">bboxsr为4544</param>
        /// <param name="direction">方向</param>
        /// <param name="layers">图层顺序，以逗号分隔(格式示例：1,3,5)</param>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="pageEdge">输出页面边距</param>
        /// <param name="paperScale"></param>
        /// <param name="printSR">坐标系</param>
        /// <param name="dpi">设备分辨率dpi</param>
        /// <param name="printType">显示类型保存类型</param>
        /// <param name="dScale">屏幕比例尺</param>
        /// <param name="isUnzip">解压缩（若是压缩包）</param>
        /// <param name="format">生成类型（''DWG''、''MAPGIS''、''OBJ''、''SHAPE''）</param>
        /// <param name="tempvar">模板文件路径,文件在服务器上的路径</param>
        /// <param name="tileServerURL">瓦片地图服务Url</param>
        /// <param name="screenSize">浏览器的宽高</param>
        /// <param name="imgSize">内存中创建的宽高</param>
        /// <param name="framevar">边框代码</param>
        /// <param name="bRapidOut">是否是快速出图(who call this method and pass it a value)</param>
        /// <param name="mapFrame">地图框类型('图幅(省、地、市州、县市区、工程图、城市设计)'、'自由框'、'单图幅'、'分区框'、 '经纬网框')</param>
        /// <param name="labelText">二级噪点注记开关2为开1为关0不变</param>
        /// <param name="scaleText">比例尺注记开关2为开1为关0不变</param>
        /// <param name="unit">比例尺单位(1：十万分之一，2：二十五万分之一，3：五十万分之一，4：百万分之一，5：千万分之一')</param>
        /// <param name="caption">加标题</param>
        /// <param name="subhead">加副标题</param>
        /// <param name="security">加密级别</param>
        /// <param name="authority">发图单位</param>
        /// <param name="source">数据源</param>
        /// <param name="person">编辑人</param>
        /// <param name="linkTable">EXCEL属性数据表链接(包括全路径的文件名)</param>
        /// <param name="manualLinkTable">人工选择联接表(当linkTable为非空时本项有效)(1人工选择，0系统自动创建)</param>
        /// <returns></returns>
        public ExportResult MapDownloadNew(
            string mapServerName,
            string geometryType,
            string geometry,
            int bboxSR,
            string direction,
            string layers,
            string paperSize,
            string pageEdge,
            string paperScale,
            int printSR,
            int dpi,
            string printType,
            string dScale,
            bool isUnzip,
            string format,
            string tempvar,
            string tileServerURL,
            string screenSize,
            string imgSize,
            string framevar,
            bool bRapidOut,
            int mapFrame,
            int labelText,
            int scaleText,
            int unit,
            string caption,
            string subhead,
            string security,
            string authority,
            string source,
            string person,
            string linkTable,
            int manualLinkTable,
            string userID,
            string recieverName,
            string recieverDepart,
            string recieverPhone,
            string usage,
            string layerNames)
        {

            // This follows the same validate, build, call and save sequence as MapDownload. It
            // adds the map-frame options and an export log, and drops the where filter and the
            // multi-polygon input.
            ExportResult result = new ExportResult();
            MapServiceInfo info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            if (info == null)
            {
                result.msg = "没有找到对应工程的元数据，请检查";
                return result;
            }

            #region 解析请求参数
            // The layer list is parsed exactly as in MapDownload, and a malformed entry throws
            // from int.Parse.
            string[] layerStrs = layers.Split(',');
            int[] layersInt = new int[layerStrs.Length];
            for (int j = 0; j < layerStrs.Length; j++)
            {
                layersInt[j] = int.Parse(layerStrs[j]);
            }

            string polygonCoord = "";
            short shShape = 1;

            if (geometryType == "civGeometryEnvelope")//矩形
            {
                shShape = (short)OGC_SHAPETYPE.rectangle;
                CityServer.DataTypes.Extent ext = Extent.fromJSON(geometry);
                polygonCoord = ext.xmin.ToString() + "," + ext.ymin.ToString() + "," + ext.xmax.ToString() + "," + ext.ymax.ToString();

            }
            else if (geometryType == "civGeometryPolygon")//多边形
            {
                shShape = (short)OGC_SHAPETYPE.polygon;
                string polyjson = geometry.Substring(9, geometry.Length - 9 - 1);//删除绘制对象标记
                List<List<List<double>>> arrx = null;

                using (MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(polyjson)))
                {
                    System.Runtime.Serialization.Json.DataContractJsonSerializer ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<List<List<double>>>));

                    arrx = (List<List<List<double>>>)ser.ReadObject(ms);
                }

                if (arrx == null || arrx.Count < 1)
                {
                    result.msg = "所传区域坐标解析错误,请检查";
                    return result;
                }

                foreach (List<double> coordarr in arrx[0])//解析坐标
                {
                    polygonCoord = polygonCoord + coordarr[0].ToString() + "," + coordarr[1].ToString() + ",";
                }
                polygonCoord = polygonCoord.TrimEnd(',');

            }
            else
            {
                // Unlike MapDownload, any geometryType other than envelope or polygon is rejected
                // here, because this method has no multi-polygon input.
                result.msg = "传入的区域类型错误，请检查";
                return result;
            }


            if (string.IsNullOrWhiteSpace(dScale))
            {
                result.msg = "没有检测到屏幕比例尺参数,请检查";
                return result;
            }


            //创建控制类
            CityServer.Lawer.GISServerK9.supportClasses.ClipOutOper.PwOutPutOpr param = new CityServer.Lawer.GISServerK9.supportClasses.ClipOutOper.PwOutPutOpr();

            if (string.IsNullOrWhiteSpace(tileServerURL))//渲染头图
            {
                param.mapName = info.mapName;

                // The screen scale is parsed here, and a non-numeric dScale throws
                // FormatException.
                param.dScale = double.Parse(dScale);//屏幕比例尺

                switch (format.ToUpper())
                {
                    case "DWG":
                        param.outType = (short)CLIP_EXPORT_TYPE.CAD_NORMAL;
                        break;

                    case "MAPGIS":
                        param.outType = (short)CLIP_EXPORT_TYPE.MAPGIS_EXPORT;
                        break;

                    default:
                        result.msg = "错误的输出类型,请检查";
                        return result;

                }


                #region  //设置出图图幅范围信息   shShape == 1 矩形    shShape == 4 多边形

                param.rType = shShape;

                string[] arrdot = polygonCoord.Split(',');

                // A rectangle needs exactly four values, and a polygon needs an even count above
                // five, which is at least three points.
                if (param.rType == 1 && arrdot.Length == 4)//矩形
                {
                    param.rect = new CityServer.Lawer.GISServerK9.supportClasses.D_Rect()
                    {
                        xmin = double.Parse(arrdot[0]),
                        ymin = double.Parse(arrdot[1]),
                        xmax = double.Parse(arrdot[2]),
                        ymax = double.Parse(arrdot[3])
                    };
                }
                else if (param.rType == 4 && arrdot.Length > 5 && (arrdot.Length % 2 == 0))//多边形
                {
                    param.lenPoly = arrdot.Length / 2;

                    List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot> dots = new List<CityServer.Lawer.GISServerK9.supportClasses.D_Dot>();
                    // The loop consumes two entries per pass through ++dotidx, pairing x and y
                    // from consecutive values.
                    for (int dotidx = 0; dotidx < arrdot.Length; dotidx++)
                    {
                        dots.Add(new CityServer.Lawer.GISServerK9.supportClasses.D_Dot()
                        {
                            x = double.Parse(arrdot[dotidx]),
                            y = double.Parse(arrdot[++dotidx])
                        });
                    }
                    param.pPolyXy = dots;
                    param.lenPoly = dots.Count;
                }
                else
                {
                    result.msg = "传入的几何参数与其类型不符,请检查";
                    return result;
                }

                #endregion

                #region //设置出图图层信息

                // The query layers carry no condition here, so every requested layer is exported
                // over the whole area.
                List<CityServer.Lawer.GISServerK9.supportClasses.PwQueryLayer> dataLst =
                    new List<CityServer.Lawer.GISServerK9.supportClasses.PwQueryLayer>();
                for (int i = 0; i < layersInt.Length; i++)
                {
                    CityServer.Lawer.GISServerK9.supportClasses.PwQueryLayer queryLayer = new CityServer.Lawer.GISServerK9.supportClasses.PwQueryLayer();
                    queryLayer.layerid = layersInt[i];
                    dataLst.Add(queryLayer);
                }
                param.dataLst = dataLst;
                param.count = param.dataLst.Count;
                //是否是快速出图
                param.bRapidOut = bRapidOut;
            }
            else
            {
                result.msg = "正在开发,敬请期待...";
                return result;
            }
            #endregion

            #region GIS出图专用

            // The map-frame, annotation, title and link-table settings are copied to the request
            // unchanged. Their meaning is left to the GIS server, for example labelText 2 for on,
            // 1 for off and 0 for unchanged.
            param.bMapFrame = mapFrame;
            param.bLabelText = labelText;
            param.bScaleText = scaleText;
            param.nUnit = unit;
            param.strCaption = caption;
            param.strSubhead = subhead;
            param.strSecurity = security;
            param.strAuthority = authority;
            param.strSource = source;
            param.strPerson = person;
            param.strLinkTable = linkTable;
            param.bManualLinkTable = manualLinkTable;

            #endregion

            #region 调用GIS出图接口，返回CAD文件流

            // The GIS server is called the same way as in MapDownload, and the reply layout is the
            // same: an XML header, then '#', then the file bytes.
            ClipOutOperClient clientOper = new ClipOutOperClient(info.GetGISServerIP(), info.GetGISServerPort(), ClientInfo.GetClientIP());
            byte[] data = clientOper.MapOutPut(param);

            int outSize = 0, idx = 0, fileLen = 0, flag = -1;
            string srcName = string.Empty;
            byte[] rtndata;

            // <?xml version="1.0" standalone="yes"?><xmlDocument><VPromptPrint><Name>C:\Data\530100\Download\20141022162101\20141022162101.dwg</Name><Len>160270</Len><ZFlg>0</ZFlg></VPromptPrint></xmlDocument>#
            while ((idx < data.Length) && (data[idx] != (byte)'#'))
                idx++;

            try
            {
                // The header is everything before the first '#'. It is wrapped in a root element
                // so that LoadXml accepts it.
                byte[] topdata = new byte[idx];
                Array.Copy(data, 0, topdata, 0, idx);
                string metaData = Encoding.Default.GetString(topdata);
                metaData = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + metaData + "</xmlDocument>";
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(metaData);

                XmlNode head1 = xmlDoc.SelectSingleNode("/xmlDocument");
                XmlNode xmlNode = head1.FirstChild;
                foreach (XmlNode node in xmlNode.ChildNodes)
                {
                    if (node.LocalName == "Name")
                    {
                        srcName = node.InnerText;
                    }
                    else if (node.LocalName == "Len")
                    {
                        fileLen = Int32.Parse(node.InnerText);
                    }
                    else if (node.LocalName == "ZFlg")
                    {
                        flag = Int32.Parse(node.InnerText);
                    }
                }

                // A positive Len marks success. The '#' is then skipped and the rest of the buffer
                // becomes the file, unless ZFlg is 1, which returns the "in development" message.
                if (fileLen > 0)
                {
                    outSize = data.Length - (++idx);
                    if (flag == 1)
                    {
                        result.msg = "正在开发,敬请期待...";
                        return result;
                    }
                    rtndata = new byte[outSize];
                    Array.Copy(data, idx, rtndata, 0, outSize);
                }
                else
                {
                    result.msg = "GIS服务器返回文件失败,请检查";
                    return result;
                }
            }
            catch (Exception rmxex)
            {
                result.msg = rmxex.Message;
                return result;
            }
            // A payload shorter than ten bytes is rejected before anything is written to disk.
            if (rtndata == null || rtndata.Length < 10)
            {
                result.msg = "文件转换失败,请检查";
                return result;
            }
            #endregion

            #region 文件名格式   图标名-标准分幅号-年月日-时分秒

            string DirPath = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\CADExport";

            // This name has no separators, for example CADExport20141022162101.dwg, unlike the
            // dashed name used by MapDownload.
            string fileName = "CADExport" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".dwg";
            if (!Directory.Exists(DirPath))
                Directory.CreateDirectory(DirPath);
            File.WriteAllBytes(DirPath + "\\" + fileName, rtndata);
            result.isSuccess = true;
            result.fileName = fileName;
            result.subFolder = "CADExport";
            #endregion
            #region 记录CAD导出情况
            // The export is recorded only when a user ID is supplied. Anonymous exports still
            // produce the file.
            if (!string.IsNullOrEmpty(userID))
            {
                using (var con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))//记录请求表数据
                {
                    con.Open();
                    // Every value goes in through SQL parameters, so quotes in names or geometry
                    // text cannot change the statement.
                    string cmdString = "insert into 导出CAD记录表(用户ID,导出时间,地图服务名,导出图层,范围,文件名,接收人,接收人部门,接收人电话,用途,IP地址) values(@userID,@exportTime,@mapServerName,@layerNames,@geometry,@fileName,@recieverName,@recieverDepart,@recieverPhone,@usage,@clientIP)";
                    using (var cmd = new SqlCommand(cmdString, con))
                    {
                        cmd.Parameters.AddWithValue("@userID", userID);
                        // The export time is stored as text, formatted with the server's current
                        // culture.
                        cmd.Parameters.AddWithValue("@exportTime", DateTime.Now.ToString());
                        cmd.Parameters.AddWithValue("@mapServerName", mapServerName ?? string.Empty);
                        cmd.Parameters.AddWithValue("@layerNames", layerNames ?? string.Empty);
                        cmd.Parameters.AddWithValue("@geometry", geometry ?? string.Empty);
                        // The stored file name is the relative path "CADExport/" + fileName, which
                        // matches subFolder and fileName in the result.
                        cmd.Parameters.AddWithValue("@fileName", result.subFolder + "/" + fileName);
                        cmd.Parameters.AddWithValue("@recieverName", recieverName ?? string.Empty);
                        cmd.Parameters.AddWithValue("@recieverDepart", recieverDepart ?? string.Empty);
                        cmd.Parameters.AddWithValue("@recieverPhone", recieverPhone ?? string.Empty);
                        cmd.Parameters.AddWithValue("@usage", usage ?? string.Empty);
                        // The client IP recorded here comes from DBTool.GetClientIP, not from the
                        // ClientInfo call used to reach the GIS server.
                        cmd.Parameters.AddWithValue("@clientIP", DBTool.GetClientIP() ?? string.Empty);
                        // The insert runs after the file has been saved, so a database error
                        // throws out of the method even though the file already exists.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            #endregion

            // The result reaches the caller only after both the file write and the optional log
            // insert have completed.
            return result;
            #endregion
        }

        /// <summary>
        /// post表单提交
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public ExportResult MapDownloadNewPost(string mapServerName, Stream requestStream)
        {
            // Most numeric options default to 0 when absent, but dpi defaults to 96 and isUnzip to
            // false. printSR and bRapidOut are still required, because their parse calls throw on
            // a missing value.
            using (StreamReader rd = new StreamReader(requestStream, Encoding.Default))
            {
                var ps = System.Web.HttpUtility.ParseQueryString(rd.ReadToEnd());
                int labelText = string.IsNullOrEmpty(ps["labelText"]) ? 0 : int.Parse(ps["labelText"]);
                int scaleText = string.IsNullOrEmpty(ps["scaleText"]) ? 0 : int.Parse(ps["scaleText"]);
                int unit = string.IsNullOrEmpty(ps["unit"]) ? 0 : int.Parse(ps["unit"]);
                int mapFrame = string.IsNullOrEmpty(ps["mapFrame"]) ? 0 : int.Parse(ps["mapFrame"]);
                int manualLinkTable = string.IsNullOrEmpty(ps["manualLinkTable"]) ? 0 : int.Parse(ps["manualLinkTable"]);
                int bboxSR = string.IsNullOrEmpty(ps["bboxSR"]) ? 0 : int.Parse(ps["bboxSR"]);
                int dpi = string.IsNullOrEmpty(ps["dpi"]) ? 96 : int.Parse(ps["dpi"]);
                bool isUnzip = string.IsNullOrEmpty(ps["isUnzip"]) ? false : bool.Parse(ps["isUnzip"]);
                return MapDownloadNew(mapServerName, ps["geometryType"], ps["geometry"], bboxSR, ps["direction"], ps["layers"], ps["paperSize"], ps["pageEdge"], ps["paperScale"], int.Parse(ps["printSR"]), dpi, ps["printType"], ps["dScale"], isUnzip, ps["format"], ps["tempvar"], ps["tileServerURL"], ps["screenSize"], ps["imgSize"], ps["framevar"], bool.Parse(ps["bRapidOut"]), mapFrame, labelText, scaleText, unit, ps["caption"], ps["subhead"], ps["security"], ps["authority"], ps["source"], ps["person"], ps["linkTable"], manualLinkTable, ps["userID"], ps["recieverName"], ps["recieverDepart"], ps["recieverPhone"], ps["usage"], ps["layerNames"]);
            }
        }

        #endregion 数据导出

        /// <summary>
        /// 导出查询的结果记录到excel中
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="geometryType"></param>
        /// <param name="geometry"></param>
        /// <param name="inSR"></param>
        /// <param name="bufDistance"></param>
        /// <param name="text"></param>
        /// <param name="where"></param>
        /// <param name="spatialRel"></param>
        /// <param name="outSR"></param>
        /// <param name="outFields"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Message QueryExportToExcel(
            string mapServerName,
            string layerId,
            string geometryType, string geometry,
            int inSR, double bufDistance, string text, string where, string spatialRel,
            int outSR, string outFields, string orderby)
        {
            // The attribute query is sent to the GIS server, which returns spreadsheet bytes.
            // These are saved unchanged, and only the file name goes back to the caller.
            MapServiceInfo info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            string myWhere = "";
            // The layer's display field decides how a free-text search is matched.
            LayerDetails layerSel = info.GetLayerDetails(int.Parse(layerId));
            // A search text takes precedence over where. When both are supplied, where is ignored.
            if (!string.IsNullOrEmpty(text))
            {
                long oid;
                // The text is compared with the display field, with single quotes doubled. For
                // example, a'b becomes displayField = 'a''b'. Without a display field, a numeric
                // text selects by OID and any other text becomes OID = -1, which selects nothing.
                if (!string.IsNullOrEmpty(layerSel.displayField))
                    myWhere = layerSel.displayField + " = '" + text.Replace("'", "''") + "'";
                else myWhere = "OID = " + (long.TryParse(text, out oid) ? oid.ToString() : "-1");
            }
            else if (!string.IsNullOrEmpty(where))
            {
                // A supplied where condition is passed to the GIS server as written.
                myWhere = where;
            }
            QueryOperClient clientOper = new QueryOperClient(mapServerName, ClientInfo.GetClientIP());
            // The geometry JSON is interpreted according to geometryType and is sent along with
            // the attribute condition.
            Geometry geom = GISServerK9ClientUtils.GetGeometryFromJSON(geometry, geometryType);
            LayerDetails layer = info.GetLayerDetails(int.Parse(layerId));
            // Only the layer fields named in outFields are requested for the export.
            List<Field> fields = GISServerK9ClientUtils.GetFieldsByFilter(outFields, layer.fields);


            byte[] exceldata = clientOper.AttQuery(info.mapName, int.Parse(layerId), layer.geometryType, myWhere, fields, geometryType, geom);

            // The name has the form queryExport-yyyyMMdd-HHmmss.xls, for example
            // queryExport-20160718-130843.xls, in the folder that QueryExportToExcelFile reads
            // from.
            string ExcelFileName = "queryExport-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".xls";
            if (!System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\app_data\\fileDowmload\\"))
                System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\app_data\\fileDowmload\\");

            File.WriteAllBytes(AppDomain.CurrentDomain.BaseDirectory + "\\app_data\\fileDowmload\\" + ExcelFileName, exceldata);
            // The response is a small JSON object holding only the saved file name, which the
            // client then requests through QueryExportToExcelFile.
            return WebOperationContext.Current.CreateTextResponse("{\"fileName\":\"" + ExcelFileName + "\"}", "application/json; charset=utf-8");
        }

        /// <summary>
        /// post表单提交
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message QueryExportToExcelPost(string mapServerName, string layerId, Stream requestStream)
        {
            using (StreamReader rd = new StreamReader(requestStream, Encoding.Default))
            {
                var ps = System.Web.HttpUtility.ParseQueryString(rd.ReadToEnd());
                // Missing inSR, bufdistance and outSR values are replaced by "1" before parsing.
                // Any other missing values are passed on as null.
                return QueryExportToExcel(mapServerName, layerId, ps["geometryType"], ps["geometry"], int.Parse(string.IsNullOrEmpty(ps["inSR"]) ? "1" : ps["inSR"]), double.Parse(string.IsNullOrEmpty(ps["bufdistance"]) ? "1" : ps["bufdistance"]), ps["text"], ps["where"], ps["spatialRel"], int.Parse(string.IsNullOrEmpty(ps["outSR"]) ? "1" : ps["outSR"]), ps["outFields"], ps["orderby"]);
            }
        }

        /// <summary>
        /// /data/mapservers/730100/query/export/20160718130843s4iFOIkZ.xls
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="id"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public Stream QueryExportToExcelFile(string mapServerName, string id, string fileName)
        {
            // The suffix is the text after the first dot, so "queryExport-20160718-130843.xls"
            // gives "xls".
            string suffix = fileName.Split('.')[1];
            // The download folder is resolved to an absolute path so the comparison below works on
            // normalized paths.
            string downloadDir = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "\\app_data\\fileDowmload\\");
            string filePath = Path.GetFullPath(Path.Combine(downloadDir, fileName));
            // A requested name that resolves outside the download folder, such as
            // "..\\web.config", makes the method return null and no file is opened.
            if (!filePath.StartsWith(downloadDir, StringComparison.OrdinalIgnoreCase)) return null;
            if (!File.Exists(filePath)) return null;
            // Only an XLS suffix sets an Excel content type. Other files are streamed with the
            // response's existing content type.
            switch (suffix.ToUpper())
            {
                case "XLS":
                    WebOperationContext.Current.OutgoingResponse.ContentType = "application/vnd.ms-excel";
                    break;
            }
            // The opened stream is handed to WCF as the response body.
            return File.Open(filePath, FileMode.Open); ;
        }

        /// <summary>
        /// 导出查询的结果记录到excel中，根据objectids查询
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="objectIds"></param>
        /// <param name="outFields"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Message QueryExportToExcelbyObjectIDs(
            string mapServerName,
            string layerId,
            string objectIds,
            string outFields, string orderby)
        {
            // This works like QueryExportToExcel, except the features are chosen by an objectIds
            // list instead of a condition or a geometry.
            MapServiceInfo info = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            LayerDetails layerSel = info.GetLayerDetails(int.Parse(layerId));

            QueryOperClient clientOper = new QueryOperClient(mapServerName, ClientInfo.GetClientIP());
            LayerDetails layer = info.GetLayerDetails(int.Parse(layerId));
            List<Field> fields = GISServerK9ClientUtils.GetFieldsByFilter(outFields, layer.fields);

            // objectIds is passed to the GIS server exactly as received, and the returned
            // spreadsheet bytes are saved unchanged.
            byte[] exceldata = clientOper.AttQuery(info.mapName, int.Parse(layerId), objectIds, fields);

            string ExcelFileName = "queryExport-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".xls";
            if (!System.IO.Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\app_data\\fileDowmload\\"))
                System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\app_data\\fileDowmload\\");

            File.WriteAllBytes(AppDomain.CurrentDomain.BaseDirectory + "\\app_data\\fileDowmload\\" + ExcelFileName, exceldata);
            // The caller receives only the saved file name and downloads the file through
            // QueryExportToExcelFile.
            return WebOperationContext.Current.CreateTextResponse("{\"fileName\":\"" + ExcelFileName + "\"}", "application/json; charset=utf-8");
        }

        /// <summary>
        /// post表单提交
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layerId"></param>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Message QueryExportToExcelbyObjectIDsPost(string mapServerName, string layerId, Stream requestStream)
        {
            using (StreamReader rd = new StreamReader(requestStream, Encoding.Default))
            {
                var ps = System.Web.HttpUtility.ParseQueryString(rd.ReadToEnd());
                // The field list is read from the form key "outField" and forwarded as outFields.
                return QueryExportToExcelbyObjectIDs(mapServerName, layerId, ps["objectIds"], ps["outField"], ps["orderby"]);
            }
        }


        /// <summary>
        /// Copies a task description and each of its parameters into the given JSON object, which
        /// the caller receives back filled in. Parameters keep the order of taskInfo.parameters.
        /// </summary>
        private void FillJsonObjectByTaskInfo(TaskInfo taskInfo, ref NetServ.Net.Json.JsonObject rtnJsonObject)
        {
            rtnJsonObject.Add("name", taskInfo.name);
            rtnJsonObject.Add("displayName", taskInfo.displayName);
            rtnJsonObject.Add("description", taskInfo.description);
            rtnJsonObject.Add("category", taskInfo.category);
            rtnJsonObject.Add("helpUrl", taskInfo.helpUrl);
            rtnJsonObject.Add("executionType", taskInfo.executionType);
            NetServ.Net.Json.JsonArray paramsArray = new NetServ.Net.Json.JsonArray();
            foreach (TaskInfoParameter param in taskInfo.parameters)
            {
                NetServ.Net.Json.JsonObject jsonParam = new NetServ.Net.Json.JsonObject();
                jsonParam.Add("name", param.name);
                jsonParam.Add("dataType", param.dataType);
                jsonParam.Add("displayName", param.displayName);
                jsonParam.Add("description", param.description);
                jsonParam.Add("direction", param.direction);
                jsonParam.Add("defaultValue", param.defaultValue);
                jsonParam.Add("parameterType", param.parameterType);
                jsonParam.Add("category", param.category);
                // A choiceList array is written only for parameters typed
                // esriGPParameterTypeOptional. Other parameters carry no choices in the JSON.
                if (param.parameterType == "esriGPParameterTypeOptional")
                {
                    NetServ.Net.Json.JsonArray choices = new NetServ.Net.Json.JsonArray();
                    foreach (string st in param.choiceList)
                    {
                        choices.Add(st);
                    }
                    jsonParam.Add("choiceList", choices);
                }
                paramsArray.Add(jsonParam);
            }
            rtnJsonObject.Add("parameters", paramsArray);
        }

        /// <summary>
        /// Returns the buffer analysis metadata built by getBufferAnalyseMetaData for the named map
        /// service.
        /// </summary>
        public Message BufferAnalyse(string mapServerName, string f)
        {
            return getBufferAnalyseMetaData(mapServerName);
        }


    }
}
