/*
 * Builds requests for a map server's print and clip-output operations from a client's download
 * settings, and decorates a rendered map bitmap with frame, titles, scale and sheet labels.
 * Helpers fetch an exported image by URL, decode bytes into an image, apply opacity, write files
 * and run an external process. It also edits a layer attribute through a GIS client, and keeps
 * per-service XML files beside the configuration. One file holds hidden columns per layer; another
 * holds saved query conditions per layer and user. Every XML path is built from the configuration
 * folder plus a service name that IsConfigFileName must accept first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using Peldavia.MapGISCitySvr;
using Peldavia.MapGISCitySvr.Map;
using System.Drawing;
using System.Drawing.Text;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Data.OleDb;
using System.IO;
using System.Diagnostics;

using System.Globalization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using static Peldavia.MapGISCitySvr.Lawer.Base.Tools;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using System.Net;
using System.Xml;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    public partial class Map : IMapFactory
    {
        #region 方法实现
        #region 打印输出
        //切图打印输出
        #region 私有方法

        /// <summary>
        /// 转换参数 DownloadInputCon类型为PwPrintOpr类型
        /// </summary>
        /// <param name="downloadcon"></param>
        /// <returns></returns>
        private PwPrintOpr StructPwPrintOpr(DownloadInputCon downloadcon)
        {
            // Builds the print request for the server's CreatePrintPic operation, using the map
            // service's Aux2 value as the document name. It sets the page orientation, frame type,
            // scale ratios, margins, clip geometry, layer list, DPI and optional template. It
            // throws if the service name is unknown, because mapInfo is used without a null check.
            MapInfo mapInfo = SvrTool.GetMapInfo(downloadcon.mapServerName);
            PwPrintOpr pwopr = new PwPrintOpr();
            pwopr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;//将地图名称赋值文档名称
            pwopr.opName = "GVP_MapServer.CreatePrintPic";
            pwopr.oriFlg = downloadcon.direction;

            // Direction 0 swaps the paper sides. For example, a papersize of 210 by 297 gives prH
            // = 210 and prW = 297, so the long side becomes the width; any other direction keeps
            // Height and Width as given.
            if (downloadcon.direction == 0)   //横向
            {
                pwopr.prH = (int)downloadcon.papersize.Width;
                pwopr.prW = (int)downloadcon.papersize.Height;
            }
            else     //纵向
            {
                pwopr.prH = (int)downloadcon.papersize.Height;
                pwopr.prW = (int)downloadcon.papersize.Width;
            }

            // Only printtype 1 uses frame type 1, and that path sets no ratios or margins. Every
            // other value uses frame type 2 and needs the ratios and page margins computed below.
            if (downloadcon.printtype == 1)   //高清
            {
                pwopr.FrmType = 1;
            }
            else    //一般
            {
                pwopr.FrmType = 2;
                // For a polygon, the bounding box is taken from every point of every ring instead
                // of from Extent. The minimums start at double.MaxValue and the maximums at
                // double.MinValue, so the first point sets both of them.
                if (downloadcon.geometry.Geom.GeomtryType == "Polygon")
                {
                    double xmin = double.MaxValue;
                    double xmax = double.MinValue;
                    double ymin = double.MaxValue;
                    double ymax = double.MinValue;
                    foreach (PointCollection pointlst in (downloadcon.geometry.Geom as Peldavia.MapGISCitySvr.Lawer.Base.Polygon).Rings)
                    {
                        foreach (MapPoint item in pointlst)
                        {
                            if (item.X < xmin)
                                xmin = item.X;

                            if (item.X > xmax)
                                xmax = item.X;

                            if (item.Y < ymin)
                                ymin = item.Y;

                            if (item.Y > ymax)
                                ymax = item.Y;
                        }
                    }
                    // The ratio is page size divided by map span, scaled by 1/pagescale. For
                    // example, with pagescale 2, prW 297 and a span of 1000 map units, rX = 0.5 ×
                    // 297 / 1000 = 0.1485; rY follows the same rule with prH and the y span.
                    pwopr.rX = ((double)1 / (double)downloadcon.pagescale) * pwopr.prW / (xmax - xmin);
                    pwopr.rY = ((double)1 / (double)downloadcon.pagescale) * pwopr.prH / (ymax - ymin);
                }
                else
                {
                    // Geometry that is not a polygon uses its own Extent for the same ratio
                    // formula as the polygon branch.
                    pwopr.rX = ((double)1 / (double)downloadcon.pagescale) * pwopr.prW / (downloadcon.geometry.Geom.Extent.XMax - downloadcon.geometry.Geom.Extent.XMin);
                    pwopr.rY = ((double)1 / (double)downloadcon.pagescale) * pwopr.prH / (downloadcon.geometry.Geom.Extent.YMax - downloadcon.geometry.Geom.Extent.YMin);
                }
                // The four page-edge values are copied only in the frame-type-2 branch, so a
                // frame-type-1 request carries the default offsets.
                pwopr.loffset = downloadcon.pageedge.left;
                pwopr.toffset = downloadcon.pageedge.top;
                pwopr.roffset = downloadcon.pageedge.right;
                pwopr.boffset = downloadcon.pageedge.bottom;

            }

            // An envelope goes to the server as a rectangle with GemoType 1. Any other geometry
            // type becomes a point list with GemoType 4.
            if (downloadcon.geometry.Geom.GeomtryType == "Envelope")
            {
                D_Rect rect = new D_Rect();
                rect.xmin = downloadcon.geometry.Geom.Extent.XMin;
                rect.ymin = downloadcon.geometry.Geom.Extent.YMin;
                rect.xmax = downloadcon.geometry.Geom.Extent.XMax;
                rect.ymax = downloadcon.geometry.Geom.Extent.YMax;
                pwopr.rect = rect;
                pwopr.GemoType = 1;
            }
            else
            {
                // The point list comes from the query polygon's Pts(0). lenPoly must match the
                // array length, so both are set from the same list.
                pwopr.GemoType = 4;
                List<D_Dot> pPolyXy = new List<D_Dot>();
                MapPoint[] points = downloadcon.geometry.GetQueryPolygon().Pts(0);
                for (int i = 0; i < points.Length; i++)
                {
                    D_Dot d_dot = new D_Dot();
                    d_dot.x = points[i].X;
                    d_dot.y = points[i].Y;
                    pPolyXy.Add(d_dot);
                }
                pwopr.pPolyXy = pPolyXy.ToArray();
                pwopr.lenPoly = pPolyXy.Count;
            }
            // Each requested layer id becomes one entry with dataType 1 and subLayer -1. count is
            // set from the array, so the two always agree; an empty LayerLst gives count 0.
            PwLayerData[] dataLst = new PwLayerData[downloadcon.layers.LayerLst.Count];
            for (int i = 0; i < downloadcon.layers.LayerLst.Count; i++)
            {
                dataLst[i] = new PwLayerData();
                dataLst[i].dataType = 1;
                dataLst[i].layerid = downloadcon.layers.LayerLst[i];
                dataLst[i].subLayer = -1;
            }
            pwopr.dataLst = dataLst;
            pwopr.count = pwopr.dataLst.Length;
            // The DPI value is cast to short and sent as the print flag.
            pwopr.prFlg = (short)downloadcon.dpi;
            // Template settings are added only when tempvar is non-empty. Otherwise Templ and
            // TemplVar keep their defaults.
            if (!string.IsNullOrEmpty(downloadcon.tempvar))
            {
                // The switch maps the truncated paper width to a template name. A width that
                // matches no case leaves Templ unset, but TemplVar is still built below.
                switch ((int)downloadcon.papersize.Width)
                {
                    case 297:
                        pwopr.Templ = "A4";
                        break;
                    case 420:
                        pwopr.Templ = "A3";
                        break;
                    case 594:
                        pwopr.Templ = "A2";
                        break;
                    case 841:
                        pwopr.Templ = "A1";
                        break;
                    case 1189:
                        pwopr.Templ = "A0";
                        break;
                    case 237:
                        pwopr.Templ = "B5";
                        break;
                    case 354:
                        pwopr.Templ = "B4";
                        break;
                    case 707:
                        pwopr.Templ = "B2";
                        break;
                    case 1000:
                        pwopr.Templ = "B1";
                        break;
                }
                // The loop takes every eighth token, starting at index 0. For example, tempvar
                // "a|b|c|d|e|f|g|h|i" gives tokens 0 and 8, so TemplVar becomes "a,i,". The string
                // is split again on every pass and every check.
                for (int i = 0; i < downloadcon.tempvar.Split('|', '|').Count<string>(); i = i + 8)
                {
                    pwopr.TemplVar += downloadcon.tempvar.Split('|', '|')[i] + ",";
                }
                // Removes the trailing comma added by the loop, so "a,i," becomes "a,i". A
                // non-empty tempvar always adds at least token 0, so there is a comma to remove.
                pwopr.TemplVar = pwopr.TemplVar.Substring(0, pwopr.TemplVar.Length - 1);
            }

            return pwopr;
        }
        /// <summary>
        /// 转换参数 DownloadInputCon类型为 PwOutPutOpr 类型
        /// </summary>
        /// <param name="downloadcon"></param>
        /// <returns></returns>
        private PwOutPutOpr StructPwOutPutOpr(DownloadInputCon downloadcon)
        {
            // Builds the clip-output request for the MapOutPut operation. It uses the same service
            // lookup and document name as the print request, with a fixed output type and a fixed
            // lScale of 1000.
            MapInfo mapInfo = SvrTool.GetMapInfo(downloadcon.mapServerName);
            PwOutPutOpr pwopr = new PwOutPutOpr();
            pwopr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;//将地图名称赋值文档名称
            pwopr.opName = "GVP_ClipOutOper.MapOutPut";
            // The classification field is copied only when it is non-null, so a null value leaves
            // the request's default in place.
            if (downloadcon.classificationField != null)
            {
                pwopr.strLayerField = downloadcon.classificationField;
            }

            pwopr.outType = 3;
            pwopr.lScale = 1000;
            pwopr.dScale = downloadcon.dScale;
            // Mirrors the print request: an envelope is sent as a rectangle with rType 1, and
            // anything else is sent as the Pts(0) point list with rType 4.
            if (downloadcon.geometry.Geom.GeomtryType == "Envelope")
            {
                D_Rect rect = new D_Rect();
                rect.xmin = downloadcon.geometry.Geom.Extent.XMin;
                rect.ymin = downloadcon.geometry.Geom.Extent.YMin;
                rect.xmax = downloadcon.geometry.Geom.Extent.XMax;
                rect.ymax = downloadcon.geometry.Geom.Extent.YMax;
                pwopr.rect = rect;
                pwopr.rType = 1;
            }
            else
            {
                List<D_Dot> pPolyXy = new List<D_Dot>();
                MapPoint[] points = downloadcon.geometry.GetQueryPolygon().Pts(0);
                for (int i = 0; i < points.Length; i++)
                {
                    D_Dot d_dot = new D_Dot();
                    d_dot.x = points[i].X;
                    d_dot.y = points[i].Y;
                    pPolyXy.Add(d_dot);
                }
                pwopr.pPolyXy = pPolyXy.ToArray();
                pwopr.lenPoly = pPolyXy.Count;
                pwopr.rType = 4;
            }
            // Each requested layer id becomes one query-layer entry, and count is taken from the
            // finished array.
            PwQueryLayer[] dataLst = new PwQueryLayer[downloadcon.layers.LayerLst.Count];
            for (int i = 0; i < downloadcon.layers.LayerLst.Count; i++)
            {
                dataLst[i] = new PwQueryLayer();
                dataLst[i].layerid = downloadcon.layers.LayerLst[i];

            }
            pwopr.dataLst = dataLst;
            pwopr.count = pwopr.dataLst.Length;
            return pwopr;
        }

        private System.Drawing.Bitmap CreateFrameAndPageedge(string labeltype, string mappingCompany, string level, string jietu11, string jietu12, string jietu13, string jietu21, string jietu23, string jietu31, string jietu32, string jietu33, string frameMaintopic, string frameSubtopic, string informationsource, string duty, string sacle, bool ishascompass, System.Drawing.Bitmap bitmap, DownloadInputCon downloadcon)
        {
            // Each decoration object is created at the request's DPI. The frame uses the
            // geometry's Extent, so its corner values match the clipped area. Font pixel sizes are
            // fixed here: 20 for the main topic, 15 for the subtopic and 10 for the rest.
            AtlasOutMapFrame outMapFrame = new AtlasOutMapFrame(downloadcon.dpi);
            outMapFrame.xmin = downloadcon.geometry.Geom.Extent.XMin;
            outMapFrame.ymin = downloadcon.geometry.Geom.Extent.YMin;
            outMapFrame.xmax = downloadcon.geometry.Geom.Extent.XMax;
            outMapFrame.ymax = downloadcon.geometry.Geom.Extent.YMax;
            outMapFrame.fontPix = 10;

            AtlasOutMapName outMapName = new AtlasOutMapName(downloadcon.dpi);
            outMapName.caption = frameSubtopic;
            outMapName.captionFontPix = 15;

            AtlasOutMapName outMapName1 = new AtlasOutMapName(downloadcon.dpi);
            outMapName1.caption = frameMaintopic;
            outMapName1.captionFontPix = 20;

            AtlasOutSecret outSecret = new AtlasOutSecret(downloadcon.dpi);
            outSecret.caption = level;
            outSecret.captionFontPix = 10;

            AtlasOutAuthor outAuthor = new AtlasOutAuthor(downloadcon.dpi);
            outAuthor.caption = mappingCompany;
            outAuthor.captionFontPix = 10;

            AtlasOutPublish outPublish = new AtlasOutPublish(downloadcon.dpi);
            // Carriage returns become newlines in the two publish texts, so input with "\r" line
            // breaks still gives separate lines.
            outPublish.informationDescribe = informationsource.Replace("\r", "\n");
            outPublish.publishDescribe = duty.Replace("\r", "\n");

            AtlasOutScale outScale = new AtlasOutScale(downloadcon.dpi);
            outScale.scale = sacle;

            AtlasOutSheets outSheets = new AtlasOutSheets(downloadcon.dpi);
            // The sheet list is cleared and filled in the fixed order 11, 21, 31, 32, 33, 23, 13,
            // 12. The sheet decorator reads them in list order, and no 22 value is passed.
            outSheets.sheets.Clear();

            outSheets.sheets.Add(jietu11);
            outSheets.sheets.Add(jietu21);
            outSheets.sheets.Add(jietu31);

            outSheets.sheets.Add(jietu32);
            outSheets.sheets.Add(jietu33);
            outSheets.sheets.Add(jietu23);

            outSheets.sheets.Add(jietu13);
            outSheets.sheets.Add(jietu12);

            AtlasOutCompass outCompass = new AtlasOutCompass(downloadcon.dpi);

            AtlasOutMapOutLine outMapOutLine1 = new AtlasOutMapOutLine(downloadcon.dpi);
            // atlOut wraps the source bitmap and is the innermost layer. Each later Decorate call
            // wraps the previous object, so the call order sets the stacking order.
            AtlasOut atlOut = new AtlasOut(bitmap, (double)downloadcon.dpi);

            outMapFrame.Decorate(atlOut);
            outSecret.Decorate(outMapFrame);
            // The compass is put into the chain only when ishascompass is true. Otherwise the
            // subtopic wraps the secret label directly.
            if (ishascompass)
            {
                outCompass.Decorate(outSecret);
                outMapName.Decorate(outCompass);
            }
            else
            {
                outMapName.Decorate(outSecret);
            }

            outMapName1.Decorate(outMapName);
            outAuthor.Decorate(outMapName1);
            outPublish.Decorate(outAuthor);
            // The scale decorator is placed between publish and sheets only when sacle is
            // non-empty. In both cases outSheets is the outermost object.
            if (!string.IsNullOrEmpty(sacle))
            {
                outScale.Decorate(outPublish);
                outSheets.Decorate(outScale);
            }

            else
            {
                outSheets.Decorate(outPublish);
            }
            // OutMap is called only on the outermost decorator, outSheets, and its bitMap holds
            // the final picture.
            outSheets.OutMap();
            // The caller's input bitmap is disposed here, so the caller must not use it after this
            // call.
            bitmap.Dispose();
            // The result is copied into a new Bitmap before the decorator bitmaps are disposed,
            // because outSheets.bitMap is disposed a few lines later.
            System.Drawing.Bitmap tempbitmap = new System.Drawing.Bitmap(outSheets.bitMap);

            atlOut.bitMap.Dispose(); ;
            outMapFrame.bitMap.Dispose();
            outSecret.bitMap.Dispose();
            outCompass.bitMap.Dispose();
            outMapName.bitMap.Dispose();
            outMapName1.bitMap.Dispose();
            outAuthor.bitMap.Dispose();
            outPublish.bitMap.Dispose();
            outScale.bitMap.Dispose();
            outSheets.bitMap.Dispose();
            return tempbitmap;
        }

        private System.Drawing.Image GetTileImage(string baseurl, DownloadInputCon downloadcon)
        {
            // Downloads the exported image synchronously. A network error propagates to the
            // caller, and bytes that cannot be decoded give null through ToImage.
            WebClient webClient = new WebClient();
            byte[] bytes = null;

            bytes = webClient.DownloadData(GetTileUrl(baseurl, downloadcon));
            return ToImage(bytes);
        }

        /// <summary>
        /// 把byte数组转成Image对象实例
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public System.Drawing.Image ToImage(byte[] data)
        {
            // The stream is left open because Image.FromStream needs its source stream for as long
            // as the image is used. Disposing the stream would break the returned image.
            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data);
            {
                try
                {
                    System.Drawing.Image img = System.Drawing.Image.FromStream(memoryStream);

                    return img;
                }
                catch
                {
                    // Any decoding failure, such as bytes that are not an image, returns null
                    // instead of throwing, so callers must check the result.
                    return null;
                }
            }
        }

        private double Scale(double screenh, double screenw, double pich, double picw)
        {
            // Returns the larger of the two picture-to-screen ratios. For example, screen 600 ×
            // 800 and picture 1200 × 1000 give rateH 2 and rateW 1.25, so the result is 2.
            double rateH = pich / screenh;
            double rateW = picw / screenw;
            return Math.Max(rateH, rateW);
        }

        /// <summary>
        /// 获取单个瓦片地址
        /// </summary>
        /// <returns></returns>
        private string GetTileUrl(string baseurl, DownloadInputCon downloadcon)
        {
            // Builds a single export request over the geometry's Extent. For example, the URL ends
            // with
            // "/export?bbox=0,0,10,10&size=256,256&format=png&transparent=true&imageSR=…&bboxSR=…&f=image".
            StringBuilder url = new StringBuilder();
            url.AppendFormat("{0}/export?", baseurl);
            // The invariant culture keeps a dot as the decimal separator in the bbox values on any
            // server locale, so the commas only separate the four numbers.
            url.AppendFormat(CultureInfo.InvariantCulture, "bbox={0},{1},{2},{3}",
                                  downloadcon.geometry.Geom.Extent.XMin, downloadcon.geometry.Geom.Extent.YMin, downloadcon.geometry.Geom.Extent.XMax, downloadcon.geometry.Geom.Extent.YMax);

            // Image width and height are truncated to integers before they are joined with a
            // comma.
            string strimgSize = ((int)downloadcon.imgSize.Width).ToString() + "," + ((int)downloadcon.imgSize.Height).ToString();
            url.AppendFormat("&size={0}", strimgSize);
            url.AppendFormat("&format={0}", downloadcon.format);
            url.Append("&transparent=true");
            // The same printSR value is used for both the image and the bbox spatial reference, so
            // the output is not reprojected between them.
            url.AppendFormat("&imageSR={0}&bboxSR={0}", downloadcon.printSR);
            url.Append("&f=image");
            return url.ToString();
        }

        /// <summary>
        /// 图片透明度设置
        /// </summary>
        private System.Drawing.Image ApplyOpacity(System.Drawing.Image b, float opacity)
        {
            // An opacity of 1 or more returns the input image unchanged and keeps it alive. Below
            // 1, the input is disposed and a new image is returned, so the caller must switch to
            // the return value either way.
            if (opacity >= 1.0f)
                return b;

            Bitmap bmp = new Bitmap(b);
            // Identity color matrix except the alpha row, which scales each pixel's alpha by
            // opacity. For example, alpha 200 at opacity 0.5 becomes 100, while RGB stays the
            // same.
            float[][] matrixItems = { new float[] { 1, 0, 0, 0, 0 }, new float[] { 0, 1, 0, 0, 0 }, new float[] { 0, 0, 1, 0, 0 }, new float[] { 0, 0, 0, opacity, 0 }, new float[] { 0, 0, 0, 0, 1 } };
            ColorMatrix colorMatrix = new ColorMatrix(matrixItems);

            ImageAttributes imgAttributes = new ImageAttributes();
            imgAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, b.Width, b.Height);
            Bitmap bmpNew = new Bitmap(b.Width, b.Height);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmpNew))
            {
                // The target is cleared to transparent first, so areas left empty by the draw stay
                // fully clear.
                g.Clear(System.Drawing.Color.Transparent);
                g.DrawImage(bmp, rect, 0, 0, b.Width, b.Height, GraphicsUnit.Pixel, imgAttributes);
            }

            b.Dispose();
            b = null;
            bmp.Dispose();
            bmp = null;
            return bmpNew;
        }

        /// <summary>
        /// 输出文件
        /// </summary>
        /// <param name="fname"></param>
        /// <param name="recdData"></param>
        private void CreateFile(string fname, byte[] recdData)
        {
            // Replaces any existing file at fname with recdData. Every exception, whether from
            // delete, open or write, is swallowed, so the caller gets no sign of failure.
            try
            {
                if (File.Exists(fname))
                {
                    File.Delete(fname);
                }
                FileStream fs = new FileStream(fname, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                BinaryWriter w = new BinaryWriter(fs);
                w.Write(recdData, 0, recdData.Length);
                w.Close();
                fs.Close();
            }
            catch (System.Exception)
            {
            }
        }

        private static int system(string fileName, string args)
        {
            try
            {
                // Runs the executable without the shell and with a hidden window, then blocks
                // until it exits.
                ProcessStartInfo p = new ProcessStartInfo();
                p.UseShellExecute = false;
                p.WindowStyle = ProcessWindowStyle.Hidden;
                p.Arguments = args;
                p.FileName = fileName;
                Process process = Process.Start(p);

                process.WaitForExit();
                // After WaitForExit returns, HasExited is true, so the exit code is returned here.
                if (process.HasExited)
                {
                    return process.ExitCode;
                }
            }
            catch
            {

            }

            // An exception while starting or waiting also gives 0, which is the same value as a
            // normal zero exit code.
            return 0;
        }

        #endregion
        #endregion

        #region 图层种类
        public ModifyAttResult _ModifyAtt(ModifyAttInfo info)
        {
            ModifyAttResult result = new ModifyAttResult();
            // The service must exist; otherwise the call fails as a FaultException before any
            // client is created.
            MapInfo mapInfo = SvrTool.GetMapInfo(info.ServerName);
            if (mapInfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient client = new GisSeverClient();
            // Aux1 is parsed as an integer before the try block, so a non-numeric Aux1 throws here
            // instead of returning null.
            client.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwEditElemAtt opr = new PwEditElemAtt();
            opr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            opr.opName = "GVP_QueryOper.EditEleAtt";
            opr.LayerID = info.layerid;
            opr.OID = info.tag;
            // The attribute is sent as one "key|value" string, for example "NAME|River" for the
            // key NAME and the value River.
            opr.Att = info.fieldkey + "|" + info.fieldvalue;
            try
            {
                BaseResultInfo baseResult = client.SendRequest(opr);
                // ErrFlag 0 is treated as failure; any non-zero flag is reported as success.
                if (baseResult.ErrFlag == 0)
                {
                    result.Success = "false";
                    result.Message = "属性信息更新失败,请检查数据再试";

                }
                else
                {
                    result.Success = "true";
                }

            }
            catch
            {
                // Any exception from the request gives a null result instead of a result object,
                // so callers must handle null.
                return null;
            }
            return result;
        }
 

        //查询或修改图层隐藏字段
        public string _HideColumns(string mapServerName, string layerName, string columns, string oper, string f)
        {
            // Manages the per-service hidden-column file. oper "query" reads the columns value for
            // a layer; any other oper value writes columns for that layer, adding or replacing its
            // entry.
            MapService MapService = new MapService();
            string rootPath = MapService.GetConfigDic();

            // The name check runs before any file access, so a service name with path characters
            // never reaches File.Exists or CreateXmlFile.
            if (!IsConfigFileName(mapServerName + "_HiddenColumn.xml"))
            {
                throw new FaultException("服务名称无效");
            }
            string s = rootPath + mapServerName + "_HiddenColumn.xml";

            #region  创建
            // A missing file is created empty before validation, so it passes the schema check and
            // the first write can add to Columns.
            if (!File.Exists(s))
            {
                CreateXmlFile(s);
            }
            // The file must match HiddenColumnTemplate.xsd before it is loaded. An invalid file
            // stops both query and write.
            if (!CurXsdHelpTool.IsXmlValidate(s, EnvironmentTool.GISSchemaPath + "HiddenColumnTemplate.xsd"))
            {
                throw new FaultException(s + "加载失败");
            }
            XElement xElement;

            IEnumerable<XElement> columnLayerName;
            try
            {
                xElement = XElement.Load(s);
                // Selects column entries whose layerName child equals layerName. An entry without
                // a layerName element throws here, and the catch below reports it.
                columnLayerName = from report in xElement.Elements("Columns").Elements("column")
                                  where report.Element("layerName").Value == layerName
                                  select report;
                if (oper == "query")
                {
                    // Query returns the first match's columns text. With no match, First throws,
                    // and the catch turns that into a FaultException.
                    return columnLayerName.First().Element("columns").Value;
                }
                else
                {
                    // If the layer has no entry, a new column element is appended and saved. If it
                    // has one, only the first match is updated, so later duplicates keep their old
                    // value.
                    if (columnLayerName.Count() == 0)
                    {
                        xElement.Element("Columns").Add(new XElement("column",
                                                new XElement("layerName", layerName),
                                                new XElement("columns", columns)));
                        xElement.Save(s);
                        return "修改成功";
                    }
                    else
                    {
                        XElement col = columnLayerName.First();
                        col.Element("columns").SetValue(columns);
                        xElement.Save(s);
                        return "修改成功";
                    }

                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including a missing match on query, is reported as
                // one FaultException naming the layer and the original message.
                throw new FaultException("操作图层隐藏字段 " + layerName + " 失败,可能原因是" + ex.Message);
            }
            #endregion

        }

        //创建隐藏字段的xml
        public void CreateXmlFile(string path)
        {
            // Writes an indented UTF-8 document with a HiddenColumns root, schema attributes and
            // an empty Columns element. This is the shape _HideColumns searches and adds to.
            XmlTextWriter writer = new XmlTextWriter(path, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;

            // 根
            writer.WriteStartDocument();
            writer.WriteStartElement("HiddenColumns");
            writer.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
            writer.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            writer.WriteAttributeString("xsi:schemaLocation", "http://Peldavia.MapGISCitySvr.Xsd HiddenColumnTemplate.xsd");
            //Columns
            writer.WriteStartElement("Columns");
            writer.WriteEndElement();
            // 关闭根
            writer.WriteEndElement();
            writer.Flush();
            writer.Close();
        }

        //翻译
        private string traneng_chi(string eng)
        {
            // Maps the listed Chinese field-type labels to type constants. For example, "双精度型"
            // gives "DOUBLE_TYPE", and any unlisted label gives an empty string.
            switch (eng)
            {
                case "字符串":
                    return "STR_TYPE";
                case "字节型":
                    return "BYTE_TYPE";
                case "布尔型":
                    return "BOOL_TYPE";
                case "短整型":
                    return "SHORT_TYPE";
                case "长整型":
                    return "LONG_TYPE";
                case "64位长整型":
                    return "INT64_TYPE";
                case "浮点型":
                    return "FLOAT_TYPE";
                case "双精度型":
                    return "DOUBLE_TYPE";
                case "数值型":
                    return "NUMERIC_TYPE";
                case "日期型":
                    return "DATE_TYPE";
                case "时间型":
                    return "TIME_TYPE";
                case "邮戳型":
                    return "TIMESTAMP_TYPE";
                case "定长二进制型":
                    return "BINARY_TYPE";
                case "二进制大对象类型":
                    return "BLOB_TYPE";
                case "文本型":
                    return "TEXT_TYPE";
                case "图片型":
                    return "PICTURE_TYPE";
                case "地图型":
                    return "MAP_TYPE";
                case "声音型":
                    return "SOUND_TYPE";
                case "视频型":
                    return "VIDEO_TYPE";
                case "表格型":
                    return "TABLE_TYPE";
                case "扩展类型":
                    return "EXT_TYPE";
                case "IP地址类型":
                    return "IP_ADDRESS_TYPE";
                default:
                    return "";
            }
        }

        //插入一条查询条件
        public OperateQueryWhereStrResult InsertQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName, string whereStr)
        {
            OperateQueryWhereStrResult result = new OperateQueryWhereStrResult();
            // layerName, loginUserName and whereStr must all be non-blank, and isNet must be
            // non-blank; failing any of these returns failure without touching a file.
            if (!(!string.IsNullOrWhiteSpace(layerName) &&
                !string.IsNullOrWhiteSpace(loginUserName) &&
                !string.IsNullOrWhiteSpace(whereStr)) || string.IsNullOrWhiteSpace(isNet))
            {
                result.Success = false;
                result.Msg = "参数不能为空";
                return result;
            }
            if (isNet != "true" && isNet != "false")
            {
                result.Success = false;
                result.Msg = "参数isNet必须为 true 或者 false";
                return result;
            }
            // When isNet is "false", every caller is stored under "#localUser", so all local calls
            // share one list per layer.
            if (isNet == "false")
            {
                loginUserName = "#localUser";
            }
            MapService MapService = new MapService();
            string rootPath = MapService.GetConfigDic();
            if (!IsConfigFileName(mapServerName + "_WhereStr.xml"))
            {
                result.Success = false;
                result.Msg = "服务名称无效";
                return result;
            }
            string s = rootPath + mapServerName + "_WhereStr.xml";
            try
            {
                // A missing file is created with an XML declaration followed by an empty
                // TotalWhereStr root. GetWhereStrListNode depends on that node order.
                if (!File.Exists(s))
                {
                    XmlTextWriter writer = new XmlTextWriter(s, Encoding.UTF8);
                    writer.Formatting = Formatting.Indented;

                    // 根
                    writer.WriteStartDocument();
                    writer.WriteStartElement("TotalWhereStr");
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Flush();
                    writer.Close();
                }

                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(s);

                // The duplicate check runs before the list node is found or created, so a repeated
                // condition never adds an empty list or a second copy.
                if (HasWhereStr(xDoc, layerName, loginUserName, whereStr))
                {
                    result.Success = false;
                    result.Msg = "该条查询语句已经存在";
                    return result;
                }

                // One WhereStrList node is kept per layer and user pair, and it is created the
                // first time a condition is stored for that pair.
                XmlNode WhereStrListNode = GetWhereStrListNode(xDoc, layerName, loginUserName);

                if (WhereStrListNode == null)
                {
                    WhereStrListNode = CreateWhereListNode(xDoc, layerName, loginUserName);
                }
                XmlElement Where = xDoc.CreateElement("where");
                Where.InnerText = whereStr;
                (WhereStrListNode as XmlElement).AppendChild(Where);
                // The new condition is appended at the end of the list and the whole document is
                // saved. Any exception is returned as the message with Success false.
                xDoc.Save(s);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Msg = ex.Message;
                return result;
            }
            result.Success = true;
            result.Msg = "插入成功";
            return result;
        }

        //获取查询条件列表
        public GetQueryWhereStrResult GetQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName)
        {
            // Uses the same validation and local-user replacement as the insert, but it needs no
            // whereStr. A missing file or missing list is reported as "没有记录" with Success false.
            GetQueryWhereStrResult result = new GetQueryWhereStrResult();
            if (!(!string.IsNullOrWhiteSpace(layerName) &&
                !string.IsNullOrWhiteSpace(loginUserName)) || string.IsNullOrWhiteSpace(isNet))
            {
                result.Success = false;
                result.Msg = "参数不能为空";
                return result;
            }
            if (isNet != "true" && isNet != "false")
            {
                result.Success = false;
                result.Msg = "参数isNet必须为 true 或者 false";
                return result;
            }
            if (isNet == "false")
            {
                loginUserName = "#localUser";
            }

            MapService MapService = new MapService();
            string rootPath = MapService.GetConfigDic();
            if (!IsConfigFileName(mapServerName + "_WhereStr.xml"))
            {
                result.Success = false;
                result.Msg = "服务名称无效";
                return result;
            }
            string s = rootPath + mapServerName + "_WhereStr.xml";
            if (!File.Exists(s))
            {
                result.Success = false;
                result.Msg = "没有记录";
                return result;
            }

            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(s);
                XmlNode WhereStrListNode = GetWhereStrListNode(xDoc, layerName, loginUserName);
                if (WhereStrListNode == null)
                {
                    result.Success = false;
                    result.Msg = "没有记录";
                    return result;
                }
                foreach (XmlNode node in WhereStrListNode)
                {
                    result.StrList.Add(node.InnerText);
                }
                // Conditions are appended when inserted, so reversing the list returns the most
                // recent condition first.
                result.StrList.Reverse();
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Msg = ex.Message;
                return result;
            }
            result.Success = true;
            return result;
        }

        //删除图层的查询条件
        public OperateQueryWhereStrResult DeleteQueryWhereStr(string mapServerName, string layerName, string isNet, string loginUserName)
        {
            // Clears every stored condition for the layer and user pair. The empty WhereStrList
            // node itself stays in the file.
            OperateQueryWhereStrResult result = new OperateQueryWhereStrResult();
            if (!(!string.IsNullOrWhiteSpace(layerName) &&
                !string.IsNullOrWhiteSpace(loginUserName)) || string.IsNullOrWhiteSpace(isNet))
            {
                result.Success = false;
                result.Msg = "参数不能为空";
                return result;
            }
            if (isNet != "true" && isNet != "false")
            {
                result.Success = false;
                result.Msg = "参数isNet必须为 true 或者 false";
                return result;
            }
            if (isNet == "false")
            {
                loginUserName = "#localUser";
            }
            MapService MapService = new MapService();
            string rootPath = MapService.GetConfigDic();
            if (!IsConfigFileName(mapServerName + "_WhereStr.xml"))
            {
                result.Success = false;
                result.Msg = "服务名称无效";
                return result;
            }
            string s = rootPath + mapServerName + "_WhereStr.xml";

            if (!File.Exists(s))
            {
                result.Success = false;
                result.Msg = "没有记录";
                return result;
            }
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(s);
                XmlNode WhereStrListNode = GetWhereStrListNode(xDoc, layerName, loginUserName);

                // Always removes the first child until none remain. This avoids changing the
                // collection while stepping through it by index.
                while (WhereStrListNode.HasChildNodes)
                {
                    WhereStrListNode.RemoveChild(WhereStrListNode.ChildNodes[0]);
                }
                xDoc.Save(s);
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Msg = ex.Message;
                return result;
            }
            result.Success = true;
            result.Msg = "删除成功";
            return result;
        }

        #region Helpler

        //返回图层的查询语句列表节点
        private XmlNode GetWhereStrListNode(XmlDocument xmldoc, string layerName, string loginUserName)
        {
            // Reads the children of ChildNodes[1], the second top-level node. In files created
            // here that is the root, because the XML declaration comes first. Every child must
            // carry both the layerName and the loginUserName attributes.
            foreach (XmlNode node in xmldoc.ChildNodes[1])
            {
                if (node.Attributes["layerName"].Value == layerName && node.Attributes["loginUserName"].Value == loginUserName)
                {
                    return node;
                }
            }
            return null;
        }

        //创建图层的查询语句列表节点
        private XmlNode CreateWhereListNode(XmlDocument xmldoc, string layerName, string loginUserName)
        {
            // Appends the new list under the same second top-level node that GetWhereStrListNode
            // searches, so a later lookup finds it.
            XmlNode TotalWhere = xmldoc.ChildNodes[1];
            XmlElement WhereStrList = xmldoc.CreateElement("WhereStrList");
            WhereStrList.SetAttribute("layerName", layerName);
            WhereStrList.SetAttribute("loginUserName", loginUserName);
            (TotalWhere as XmlElement).AppendChild(WhereStrList);
            return WhereStrList;
        }

        private bool HasWhereStr(XmlDocument xmldoc, string layerName, string loginUserName, string whereStr)
        {
            XmlNode node = GetWhereStrListNode(xmldoc, layerName, loginUserName);
            if (node == null) return false;

            foreach (XmlNode child in node.ChildNodes)
            {
                // Comparison trims and upper-cases both sides, so " name = 'a' " matches "NAME =
                // 'A'" and counts as a duplicate.
                if (child.InnerText.Trim().ToUpper() == whereStr.Trim().ToUpper())
                {
                    return true;
                }
            }

            return false;
        }

        //配置文件名只能是单个文件名,不能包含目录
        private static bool IsConfigFileName(string fileName)
        {
            // Accepts only a non-empty bare file name. A name with invalid characters or any
            // directory part fails one of the two checks, so "sub\\x_WhereStr.xml" is rejected.
            return !string.IsNullOrEmpty(fileName)
                && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && Path.GetFileName(fileName) == fileName;
        }
        #endregion
        #endregion

        #endregion
    }
}
