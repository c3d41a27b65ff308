/*
 * These are REST service operations for map printing, file upload, drainage plans stored in three
 * database tables, and queries for users affected by a set of devices. The export methods fetch a
 * rendered map for an extent from the map server client. When an offset or a paper size that
 * differs from the image is asked for, they redraw the image onto a paper-sized bitmap. Each Post
 * variant parses a form-encoded body and then calls its matching method with the parsed values.
 * The plan methods link one row in each of the three tables through a shared GUID, and the user
 * queries send an operation to the GIS server and turn its reply into result objects.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Collections.Specialized;

using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Drawing;
using System.Web;

using CityServer.GPServer.supportClasses;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.GISServerClientV2;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.QueryOper;
using CityServer.Lawer;
using CityServer.DataTypes;


using System.Drawing.Imaging;
using System.Data.SqlClient;
using ICSharpCode.SharpZipLib.Checksum; // SharpZipLib 1.x names it Checksum (0.86: Checksums)
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using CityServer.Lawer.CommunicationClass;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text.RegularExpressions;
using System.Data.Common;
using CityServer.ExportExcel;
using CityServer.GPServer.supportClasses.v2;

namespace CityServer.GPServer
{
    /// <summary>
    /// 该类实现REST接口，用于接受一个有Base64编码的地图图片
    /// </summary>
    public partial class REST : IREST
    {
        #region Export

        /// <summary>
        /// 向客户端返回Base64编码的地图图片
        /// 具体实现是从Spatial服务器读取地图图片，按纸张大小和偏移量重绘后以Base64编码传给客户端。
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layers"></param>
        /// <param name="geometry"></param>
        /// <param name="format"></param>
        /// <param name="transparent"></param>
        /// <param name="dpi"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="paperPixWidth"></param>
        /// <param name="paperPixHeight"></param>
        /// <param name="top"></param>
        /// <param name="left"></param>
        /// <returns></returns>
        public string ExportEx(string mapServerName, string layers, string geometry, string format, string transparent, int dpi, int width, int height, int paperPixWidth, int paperPixHeight, int top, int left)
        {

            // A new client is built on every call for the named map server, and it is given the
            // caller's IP.
            MapServerClient client = new MapServerClient(mapServerName, ClientInfo.GetClientIP());

            // The geometry parameter must be extent JSON, and only its xmin, ymin, xmax and ymax
            // values are used for the request.
            Extent extent = Extent.fromJSON(geometry);



            // The map is rendered at exactly width × height pixels, and transparency is on only
            // when the text is exactly "true" (case-sensitive).
            byte[] bs = client.GetMapEx(mapServerName, extent.xmin, extent.ymin, extent.xmax, extent.ymax,width, height, 1, layers, transparent == "true" ? 1 : 0, dpi, format, string.Empty);

            // Fast path: when there is no offset and the paper size equals the image size, the
            // server bytes are returned as they are, with no redraw.
            if (top == 0 && left == 0 && paperPixWidth == width && paperPixHeight == height)
            {
                // A reply shorter than 10 bytes is treated as no image, and the caller receives
                // null rather than an empty Base64 string.
                if (bs == null || bs.Length < 10)
                {
                    return null;
                }
                else
                {
                    return Convert.ToBase64String(bs);
                }
            }
            else
            {
                // 根据左右偏移量创建纸张大小的bitmap
                byte[] result = null;
                // The fetched bytes are decoded into an Image here, so the drawing below can place
                // them on the larger canvas.
                using (Stream imageStream = new MemoryStream(bs))
                {
                    imageStream.Seek(0, SeekOrigin.Begin);
                    using (Image curImage = Image.FromStream(imageStream))
                    {
                        // The canvas has the paper's pixel size, and any part not covered by the
                        // map image is left as the new bitmap's initial pixels.
                        using (Image target = new Bitmap(paperPixWidth, paperPixHeight))
                        {
                            using (Graphics g = Graphics.FromImage(target))
                            {
                                // The whole source image is copied 1:1 with its top-left corner at
                                // (left, top). For example, with left=50, top=20 and an 800×600
                                // image, it fills x 50–849 and y 20–619 of the paper.
                                Rectangle targetRect = new Rectangle(left, top, width, height);
                                Rectangle sourceRect = new Rectangle(0, 0, width, height);

                                g.DrawImage(curImage, targetRect, sourceRect, GraphicsUnit.Pixel);

                                ImageConverter myImage = new ImageConverter();
                                // ImageConverter encodes the composed bitmap to bytes, and these
                                // bytes are what gets Base64-encoded below.
                                result = (byte[])myImage.ConvertTo(target, typeof(byte[]));
                            }
                        }
                    }
                }

                // 发送相应前端
                if (result == null || result.Length < 10)
                {
                    // As on the fast path, an encoded result under 10 bytes is reported to the
                    // caller as null.
                    return null;
                }
                else
                {
                    return Convert.ToBase64String(result);
                }
            }
        }

        /// <summary>
        /// 客户端Post方式，获取制图
        /// 服务端接收并解析
        /// 返回Base流(同返回Json)
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="requestStream">客户端传递的流</param>
        /// <returns></returns>
        public string ExportExPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                // The body is decoded with the system default encoding and read as URL-encoded
                // form fields. A missing or non-numeric numeric field makes int.Parse throw before
                // any map is requested.
                NameValueCollection parms = HttpUtility.ParseQueryString(reader.ReadToEnd());

                // The parsed fields are passed through unchanged, so the behaviour matches a
                // direct ExportEx call with the same values.
                return ExportEx(
                    mapServerName,
                    parms["layers"],
                    parms["geometry"],
                    parms["format"],
                    parms["transparent"],
                    int.Parse(parms["dpi"]),
                    int.Parse(parms["width"]),
                    int.Parse(parms["height"]),
                    int.Parse(parms["paperPixWidth"]),
                    int.Parse(parms["paperPixHeight"]),
                    int.Parse(parms["top"]),
                    int.Parse(parms["left"])
                    );
            }
        }
        /// <summary>
        /// 向客户端返回从Spatial服务器获取的地图图片
        /// </summary>
        /// <param name="mapServerName"></param>
        /// <param name="layers"></param>
        /// <param name="geometry"></param>
        /// <param name="format"></param>
        /// <param name="transparent"></param>
        /// <param name="dpi"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public Stream ExportPrint(string mapServerName, string layers, string geometry, string format, string transparent, int dpi, int width, int height, int paperPixWidth, int paperPixHeight, int top, int left)
        {
            // The request is built the same way as in ExportEx, but this method returns raw image
            // bytes as a stream instead of Base64 text.
            MapServerClient client = new MapServerClient(mapServerName, ClientInfo.GetClientIP());

            Extent extent = Extent.fromJSON(geometry);

            
            
            byte[] bs = client.GetMapEx(mapServerName, extent.xmin, extent.ymin, extent.xmax, extent.ymax,width, height, 1, layers, transparent == "true" ? 1 : 0, dpi, format, string.Empty);

            // The response content type is picked by a case-insensitive substring test on format.
            // For example, "image/jpeg" contains JPEG and gets image/jpeg, "gif" gets image/gif,
            // and anything else gets image/png.
            if (format.ToUpper().IndexOf("GIF") != -1)
                {
                    WebOperationContext.Current.OutgoingResponse.ContentType = "image/gif";
                    format = "GIF";
                }
                else if (format.ToUpper().IndexOf("JPG") != -1 || format.ToUpper().IndexOf("JPEG") != -1)
                {
                    WebOperationContext.Current.OutgoingResponse.ContentType = "image/jpeg";
                    format = "JPG";
                }
                else
                {
                    WebOperationContext.Current.OutgoingResponse.ContentType = "image/png"; ;
                    format = "PNG";
                }

            // Same fast-path test as ExportEx: with no offset and matching sizes, the server's
            // bytes are returned unchanged.
            if (top == 0 && left == 0 && paperPixWidth == width && paperPixHeight == height)
            {
                

                if (bs == null || bs.Length < 10)
                {
                    return null;
                }
                else
                {
                    // A MemoryStream built over an array starts at position 0, so the host reads
                    // the whole image from the beginning.
                    Stream stream = new MemoryStream(bs);
                    stream.Flush();
                    return stream;
                } 
            }
            else
            {
                // 根据左右偏移量创建纸张大小的bitmap
                byte[] result = null;
                // The redraw path is the same as in ExportEx: the image is placed at (left, top)
                // on a paperPixWidth × paperPixHeight canvas.
                using (Stream imageStream = new MemoryStream(bs))
                {
                    imageStream.Seek(0, SeekOrigin.Begin);
                    using (Image curImage = Image.FromStream(imageStream))
                    {
                        using (Image target = new Bitmap(paperPixWidth, paperPixHeight))
                        {
                            using (Graphics g = Graphics.FromImage(target))
                            {
                                Rectangle targetRect = new Rectangle(left, top, width, height);
                                Rectangle sourceRect = new Rectangle(0, 0, width, height);

                                g.DrawImage(curImage, targetRect, sourceRect, GraphicsUnit.Pixel);

                                ImageConverter myImage = new ImageConverter();
                                result = (byte[])myImage.ConvertTo(target, typeof(byte[]));
                            }
                        }
                    }
                }

                // 发送相应前端
                if (result == null || result.Length < 10)
                {
                    return null;

                }
                else
                {
                    // The composed image is returned as a stream positioned at 0, and null is
                    // returned for results under 10 bytes.
                    Stream stream = new MemoryStream(result);
                    stream.Flush();
                    return stream;
                }
            }
        }


        /// <summary>
        /// 客户端Post方式，获取制图
        /// 服务端接收并解析
        /// 返回Base流(返回字节文件)
        /// </summary>
        /// <param name="mapServerName">地图服务名</param>
        /// <param name="requestStream">客户端传递的流</param>
        /// <returns></returns>
        public Stream ExportPrintPost(string mapServerName, Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.Default))
            {
                NameValueCollection parms = HttpUtility.ParseQueryString(reader.ReadToEnd());

                // Same form parsing as ExportExPost, with the default encoding and int.Parse on
                // the numeric fields, but the fields are forwarded to the stream-returning
                // ExportPrint.
                return ExportPrint(
                    mapServerName,
                    parms["layers"],
                    parms["geometry"],
                    parms["format"],
                    parms["transparent"],
                    int.Parse(parms["dpi"]),
                    int.Parse(parms["width"]),
                    int.Parse(parms["height"]),
                    int.Parse(parms["paperPixWidth"]),
                    int.Parse(parms["paperPixHeight"]),
                    int.Parse(parms["top"]),
                    int.Parse(parms["left"])
                    );
                    
            }
        }
        #endregion Export

        #region 获取大图
        /// <summary>
        /// Works out how a bbox maps onto a page and returns either one item named "printMap" or a
        /// grid of tiles, each with a pixel size and its own bbox. pageEdge holds
        /// left,right,up,down margins, and pageSize holds two sizes in the same unit as the
        /// margins. The 25.4 conversions treat that unit as millimetres, and scale is page mm per
        /// map unit divided by 1000.
        /// </summary>
        private List<pxSize> executeMapSize(string bbox, int dpi, double scale, string pageEdge, int pageDirection, string pageSize)
        {
            List<pxSize> result = new List<pxSize>();

            //权限裁剪后的地图显示范围
            string[] arrPageEdge = pageEdge.Split(',');
            // The margins are read by position: [0] left, [1] right, [2] up, [3] down, and fewer
            // than four values throws.
            double pageLeftEdge = double.Parse(arrPageEdge[0]);
            double pageRightEdge = double.Parse(arrPageEdge[1]);
            double pageUpEdge = double.Parse(arrPageEdge[2]);
            double pageDownEdge = double.Parse(arrPageEdge[3]);

            //纸张页面大小
            string[] arrpageSize = pageSize.Split(',');
            // With pageDirection 0, the second pageSize value becomes the width and the first the
            // height; any other value keeps the given order. For example, "210,297" with direction
            // 0 gives width 297 and height 210.
            double width = pageDirection == 0 ? double.Parse(arrpageSize[1]) : double.Parse(arrpageSize[0]);
            double height = pageDirection == 0 ? double.Parse(arrpageSize[0]) : double.Parse(arrpageSize[1]);

            // 计算出显示的地图
            double edgeW = width - pageLeftEdge - pageRightEdge;
            // The printable area is the page minus its margins. For example, 297×210 with 10 on
            // each side leaves edgeW 277 and edgeH 190.
            double edgeH = height - pageUpEdge - pageDownEdge;


            // The bbox text is read as xmin,ymin,xmax,ymax in map units.
            string[] arrBbox = bbox.Split(',');
            double xmin = double.Parse(arrBbox[0]);
            double ymin = double.Parse(arrBbox[1]);
            double xmax = double.Parse(arrBbox[2]);
            double ymax = double.Parse(arrBbox[3]);

            double mapWidth = xmax - xmin;
            double mapHeight = ymax - ymin;

            // 如果比例尺不存在，通过地图宽高和纸张宽高的比重算出比例尺
            if (double.IsNaN(scale))
            {
                // When scale is NaN, the smaller of the two fit ratios is chosen so the whole bbox
                // fits. For example, with bbox 0,0,1000,500 and edges 277×190: w=0.000277 and
                // h=0.00038, so scale is 0.000277.
                double w = edgeW / mapWidth / 1000;
                double h = edgeH / mapHeight / 1000;
                scale = Math.Min(w, h);
            }

            // 计算出相匹配的地图宽高
            double displayWidth = (mapWidth * scale) * 1000;
            // The map's size on paper is worked out with the scale. Continuing the example, the
            // width is 1000×0.000277×1000 = 277 and the height is 138.5.
            double displayHeight = (mapHeight * scale) * 1000;

            double epsmm = 0;

            // This tolerance is one pixel at 96 dpi in millimetres (about 0.265), so tiny rounding
            // overshoots still count as a fit.
            epsmm = 25.4 / 96;

            // If the map fits the printable area on both axes, one item is returned. In the
            // example, at 96 dpi its pixels are 277/25.4×96 ≈ 1047 wide and 138.5/25.4×96 ≈ 523
            // tall.
            if ((edgeH >= displayHeight || Math.Abs(edgeH - displayHeight) < epsmm) && (edgeW >= displayWidth || Math.Abs(edgeW - displayWidth) < epsmm))
            {
                pxSize item = new pxSize();
                item.width = displayWidth / 25.4 * dpi;
                item.height = displayHeight / 25.4 * dpi;
                item.box = bbox;
                item.name = "printMap";
                result.Add(item);
            }
            else
            {
                //为了打印的图片在纸张中心，需要减去边缘距离
                double minX = edgeW / 1000 / scale;
                // Otherwise each tile covers exactly one printable area. minX and minY are that
                // area's size in map units, for example 277/1000/0.001 = 277 and 190 at scale
                // 0.001.
                double minY = edgeH / 1000 / scale;

                // Full tiles share this pixel size, which works out to the printable area in mm
                // converted at dpi.
                double pxWidth = (minX * scale * 1000) / 25.4 * dpi;
                double pxHeight = (minY * scale * 1000) / 25.4 * dpi;
                // Rows are walked from ymax downward, and padX counts them from 1. With ymax 500,
                // ymin 0 and minY 190, rows start at 500, 310 and 120.
                for (double yi = ymax, padX = 1; yi > ymin; yi -= minY, padX++)
                {
                    // Columns are walked from xmin rightward, and padY counts them from 1 and
                    // restarts for each row. With minX 277 and xmax 1000, columns start at 0, 277,
                    // 554 and 831, which gives 12 tiles in all.
                    for (double xi = xmin, padY = 1; xi < xmax; xi += minX, padY++)
                    {
                        pxSize item = new pxSize();
                        item.width = pxWidth;
                        item.height = pxHeight;

                        double nextxi = xi + minX;
                        double nextyi = yi - minY;
                        // The last column is clipped to xmax, and its pixel width shrinks to
                        // match. In the example, 831→1108 becomes 831→1000, so w is 169.
                        if (nextxi > xmax)
                        {
                            nextxi = xmax;
                            double w = nextxi - xi;
                            double nextpxwidth = (w * scale * 1000) / 25.4 * dpi;
                            item.width = nextpxwidth;
                        }
                        // The last row is clipped to ymin the same way. In the example, 120→-70
                        // becomes 120→0, so its height covers 120 map units.
                        if (nextyi < ymin)
                        {
                            nextyi = ymin;
                            double h = (yi - nextyi);
                            double nextpxheight = (h * scale * 1000) / 25.4 * dpi;
                            item.height = nextpxheight;
                        }
                        // The tile name is "row-column", for example "3-4" for the bottom-right
                        // tile of the 12.
                        item.name = padX.ToString() + "-" + padY.ToString();
                        // The tile bbox is written in the same xmin,ymin,xmax,ymax order as the
                        // input bbox.
                        item.box = string.Format("{0},{1},{2},{3}", xi, nextyi, nextxi, yi);
                        result.Add(item);
                    }
                }
            }


            return result;
        }

        /// <summary>
        /// 将指定目录下的一组文件压缩为zip文件
        /// </summary>
        /// <param name="fileNames">文件名列表</param>
        /// <param name="filePath">文件所在目录</param>
        /// <param name="zipFileName">zip文件名</param>
        private void ZipFiles(List<string> fileNames, string filePath, string zipFileName)
        {
            // A null or empty list returns at once, and no zip file is created.
            if (fileNames == null || fileNames.Count == 0)
                return;

            string[] files = fileNames.ToArray();
            for (int i = 0; i < files.Length; i++)
            {
                // Names are joined to the folder with a backslash, so they must be plain file
                // names relative to filePath.
                files[i] = filePath + "\\" + files[i];
            }

            string zipFilePath = filePath + "\\" + zipFileName;
            Crc32 crc = new Crc32();
            // File.Create overwrites any existing zip with the same name.
            ZipOutputStream zipStream = new ZipOutputStream(File.Create(zipFilePath));
            // Level 6 is a middle setting on SharpZipLib's 0–9 deflate scale.
            zipStream.SetLevel(6);

            foreach (string file in files)
            {
                // Each file is read whole into memory with a single Read call sized to its length,
                // and then closed before the entry is written.
                FileStream fileStream = File.OpenRead(file);
                byte[] buffer = new byte[fileStream.Length];
                fileStream.Read(buffer, 0, buffer.Length);
                // The folder prefix is removed, so each entry sits at the archive root under its
                // own file name.
                ZipEntry entry = new ZipEntry(file.Replace(filePath + "\\", ""));
                entry.DateTime = DateTime.Now;
                entry.Size = fileStream.Length;
                fileStream.Close();

                // The checksum is reset for every file, so each entry's CRC covers only its own
                // bytes.
                crc.Reset();
                crc.Update(buffer);
                entry.Crc = crc.Value;
                zipStream.PutNextEntry(entry);
                zipStream.Write(buffer, 0, buffer.Length);
            }

            // Finish writes the archive's central directory, and the zip cannot be read without
            // it.
            zipStream.Finish();
            zipStream.Close();
        }

        /// <summary>
        /// 获取纸张大小
        /// </summary>
        /// <param name="paperSize"></param>
        /// <param name="orientation"></param>
        /// <param name="paperWidthmm"></param>
        /// <param name="paperHeightmm"></param>
        /// <param name="paperPixWidth"></param>
        /// <param name="paperPixHeight"></param>
        /// <returns></returns>
        private bool GetPaperSize(string paperSize, string orientation, out double paperWidthmm, out double paperHeightmm, out int paperPixWidth, out int paperPixHeight)
        {
            // Pixel sizes stay at -1 unless a named paper size is matched, so a custom "w,h" size
            // yields only millimetre values.
            paperPixWidth = paperPixHeight = -1;

            paperWidthmm = paperHeightmm = 0;
            // A custom size "a,b" gives both sides the value a, and then orientation sets the
            // second value b as the width when "landscape" or as the height otherwise. For
            // example, "200,300" in landscape gives 300 wide and 200 high.
            if (paperSize.IndexOf(',') != -1)
            {
                paperWidthmm = paperHeightmm = double.Parse(paperSize.Split(',')[0]);
                // Any orientation other than exactly "landscape" is treated as portrait.
                if (orientation == "landscape")
                {
                    paperWidthmm = double.Parse(paperSize.Split(',')[1]);
                }
                else
                {
                    paperHeightmm = double.Parse(paperSize.Split(',')[1]);
                }

            }
            else
            {
                // Only A3, A4, B4 and B5 are known. Names are matched exactly and are
                // case-sensitive, and each one has a fixed mm size and pixel size for each
                // orientation.
                switch (paperSize)
                {
                    case "A3":
                        {
                            if (orientation == "landscape")
                            {
                                paperWidthmm = 420;
                                paperHeightmm = 297;
                                paperPixWidth = 300;
                                paperPixHeight = 212;
                            }
                            else
                            {
                                paperWidthmm = 297;
                                paperHeightmm = 420;
                                paperPixWidth = 212;
                                paperPixHeight = 300;
                            }
                            break;
                        }
                    case "A4":
                        {
                            if (orientation == "landscape")
                            {
                                paperWidthmm = 297;
                                paperHeightmm = 210;
                                paperPixWidth = 297;
                                paperPixHeight = 210;
                            }
                            else
                            {
                                paperWidthmm = 210;
                                paperHeightmm = 297;
                                paperPixWidth = 210;
                                paperPixHeight = 297;
                            }
                            break;
                        }
                    case "B4":
                        {
                            if (orientation == "landscape")
                            {
                                paperWidthmm = 353;
                                paperHeightmm = 250;
                                paperPixWidth = 254;
                                paperPixHeight = 180;
                            }
                            else
                            {
                                paperWidthmm = 250;
                                paperHeightmm = 353;
                                paperPixWidth = 180;
                                paperPixHeight = 254;
                            }
                            break;
                        }
                    case "B5":
                        {
                            if (orientation == "landscape")
                            {
                                paperWidthmm = 250;
                                paperHeightmm = 176;
                                paperPixWidth = 250;
                                paperPixHeight = 176;
                            }
                            else
                            {
                                paperWidthmm = 176;
                                paperHeightmm = 250;
                                paperPixWidth = 176;
                                paperPixHeight = 250;
                            }
                            break;
                        }
                    default:
                        // An unknown name returns false, and the out values keep their initial
                        // values.
                        return false;
                } 
            }
            return true;
        }
        #endregion

        #region 文件传输
        //文件上传
        public Message FileUpload(string fileName, string subFolder, Stream stream)
        {
            // The type is the text between the first and second dot, so "task.civproj" gives
            // CIVPROJ. A name with no dot makes this index throw.
            string type = fileName.Split('.')[1];
            switch (type.ToUpper())
            {
                case "CIVPROJ":
                    {
                        if (subFolder.ToUpper() == "OFFLINEEDITTASK")
                        {
                            UpLoadOfflineEditTaskFile(fileName, stream);
                        }
                        break;
                    }
            }


            // The same success JSON is sent for every file type, whether or not a handler ran for
            // it.
            return WebOperationContext.Current.CreateTextResponse("{\"success\":true}", "application/json; charset=utf-8");
        }

        //上传服务端离线编辑任务文件
        private void UpLoadOfflineEditTaskFile(string fileName, Stream stream)
        {

            // Files go under a "task" folder of the configured app server path, in a subfolder
            // named by the text before the first dot of fileName.
            string taskFolder = AppServerSettings.AppServer + @"\task";
            string saveFloder = GetPathUnderFolder(taskFolder, fileName.Split('.')[0]);
            // Every upload also keeps a copy named by the upload time (yyMMddHHmmss) plus a marker
            // and the original name. The current file is then replaced, so earlier versions stay
            // as dated copies.
            string historyFile = GetPathUnderFolder(saveFloder, DateTime.Now.ToString("yyMMddHHmmss") + "_修改_" + fileName);
            string currentFile = GetPathUnderFolder(saveFloder, fileName);
            // The body is read as multipart data, and only the part named "filedata" is written,
            // into both files.
            HttpMultipartParser parser = new HttpMultipartParser(stream, "filedata");
            File.WriteAllBytes(historyFile, parser.FileContents);
            File.WriteAllBytes(currentFile, parser.FileContents);
        }

        //取得位于指定目录之下的完整路径
        private static string GetPathUnderFolder(string baseFolder, string relativePath)
        {
            // The base path is normalized and given exactly one trailing separator. Without it, a
            // sibling such as "task2" would also pass the prefix test for "task".
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments, and Path.Combine returns relativePath unchanged
            // when it is rooted, so both cases are checked in their final form.
            string fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
            // Any path that resolves outside baseFolder is rejected with a FaultException. For
            // example, "..\\x" under ...\\task resolves to ...\\x and fails this check.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new FaultException("文件名无效");
            }
            return fullPath;
        }

        #endregion

        #region 排水预案

        //创建排水预案表
        public Message CreatePlanTable(string mapServerName)
        {
            // When all three tables already exist, nothing is created. The joined rows are
            // returned instead as serialized JSON, or as an error text if the query reported one.
            if (DataBaseHelper.ExistTable(strTableName, out errMessage) && DataBaseHelper.ExistTable(strTableName1, out errMessage) && DataBaseHelper.ExistTable(strTableName2, out errMessage))
            {
                string strSql = "";
                // The three tables are joined on the main GUID, which equals GUID1 in the valve
                // table and GUID2 in the pipe table. These are the key columns the CREATE
                // statements below define.
                strSql = string.Format("select * from {0} as a,{1} as b ,{2} as c where a.GUID =b.GUID1 And a.GUID = c.GUID2", strTableName, strTableName1, strTableName2);
                DataTable dataTable = DataBaseHelper.ExecuteDataTable(strSql, out errMessage);

                if (errMessage == "")
                    return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(dataTable), "application/json; charset=utf-8");
                else
                    return WebOperationContext.Current.CreateTextResponse("错误信息:" + errMessage, "application/json; charset=utf-8");
            }
            else
            {
                // All three CREATE statements run whenever any one table is missing. Each reports
                // its own message, and an empty string means success.
                string strMessage1 = "";
                string strMessage2 = "";
                string strMessage3 = "";

                //创建预案业务数据表
                string strCreateDrinageOperateTable = "Create Table 排水预案表 (方案名 nvarchar(50),多媒体 nvarchar(50),原线路 nvarchar(20),切换线路 nvarchar(20),GUID nvarchar(128))";
                DataBaseHelper.ExecuteNonQuery(strCreateDrinageOperateTable, out strMessage1);

                //创建预案操作阀门表
                string strCreateDraiageValveTable = "Create Table 排水阀门表 (开启阀门OID text,关闭阀门OID text ,GUID1 varchar(128))";
                DataBaseHelper.ExecuteNonQuery(strCreateDraiageValveTable, out strMessage2);
                //创建预案操作管段表
                string strCreateDraiagePipeTable = "Create Table 排水管段表 (方案名称 nvarchar(50),挂接管段OID text,GUID2 varchar(128))"; ;
                DataBaseHelper.ExecuteNonQuery(strCreateDraiagePipeTable, out strMessage3);

                // Success is reported only when all three messages are empty; otherwise every
                // message is listed.
                if (strMessage1 == "" && strMessage2 == "" && strMessage3 == "")
                    return WebOperationContext.Current.CreateTextResponse("数据库表创建成功", "application/json; charset=utf-8");
                else
                    return WebOperationContext.Current.CreateTextResponse("错误信息1:" + strMessage1 + "/n错误信息2:" + strMessage2 + "/n错误信息3:" + strMessage3, "application/json; charset=utf-8");

            }
        }

        //添加预案
        public Message InsertData(string mapServerName, string strName, string strMetaData, string strSrcRoad, string strDesRoad, string strCloseOID, string strOpenOID, string strPipeOID)
        {
            string strMessage1 = "";
            string strMessage2 = "";
            string strMessage3 = "";
            // One new GUID links the plan row to its valve row and pipe row. DeleteData and the
            // joins rely on this GUID.
            string strGUID = Guid.NewGuid().ToString();
            //存入业务数据表
            string strInsert = string.Format("Insert InTo {0} Values ('{1}','{2}','{3}','{4}','{5}')", strTableName, EscapeSql(strName), EscapeSql(strMetaData), EscapeSql(strSrcRoad), EscapeSql(strDesRoad), strGUID);
            // The values are positional, with no column list, so their order must match the
            // table's column order: name, media, original route, switched route, GUID.
            DataBaseHelper.ExecuteNonQuery(strInsert, out strMessage1);

            //存入阀门表
            string strDelOpenValve = string.Format("Insert InTo {0} Values ('{1}','{2}','{3}')", strTableName1, EscapeSql(strOpenOID), EscapeSql(strCloseOID), strGUID);
            // The open-valve OIDs come first and the close-valve OIDs second, which matches the
            // order of the valve table's columns.
            DataBaseHelper.ExecuteNonQuery(strDelOpenValve, out strMessage2);


            //存入关联管段表
            string strDelPipe = string.Format("Insert Into {0} Values ('{1}','{2}','{3}')", strTableName2, EscapeSql(strName), EscapeSql(strPipeOID), strGUID);
            // The plan name is stored again in the pipe table. The pipe OIDs are kept as one text
            // value, which QueryData later splits on commas.
            DataBaseHelper.ExecuteNonQuery(strDelPipe, out strMessage3);


            // The three statements run one after another. A failure in one is reported but does
            // not undo the others.
            if (strMessage1 == "" && strMessage2 == "" && strMessage3 == "")
                return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject("数据保存成功"), "application/json; charset=utf-8");
            else
                return WebOperationContext.Current.CreateTextResponse("错误信息1:" + strMessage1 + "/n错误信息2:" + strMessage2 + "/n错误信息3:" + strMessage3, "application/json; charset=utf-8");
        }

        //删除预案
        public Message DeleteData(string mapServerName, string strGUID)
        {
            string strMessage1 = "";
            string strMessage2 = "";
            string strMessage3 = "";

            //删除业务数据表
            string strDelte1 = string.Format("Delete from {0} where {0}.GUID = '{1}'", strTableName, EscapeSql(strGUID));
            // Rows are removed from each table by its GUID column, so all three rows created by
            // one InsertData call go together.
            DataBaseHelper.ExecuteNonQuery(strDelte1, out strMessage1);

            //删除阀门记录表
            string strDelte2 = string.Format("Delete from {0} where {0}.GUID1 = '{1}'", strTableName1, EscapeSql(strGUID));
            DataBaseHelper.ExecuteNonQuery(strDelte2, out strMessage2);

            //删除管段记录表
            string strDelte3 = string.Format("Delete from {0} where {0}.GUID2 = '{1}'", strTableName2, EscapeSql(strGUID));
            DataBaseHelper.ExecuteNonQuery(strDelte3, out strMessage3);

            if (strMessage1 == "" && strMessage2 == "" && strMessage3 == "")
                return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject("数据删除成功"), "application/json; charset=utf-8");
            else
                return WebOperationContext.Current.CreateTextResponse("错误信息1:" + strMessage1 + "/n错误信息2:" + strMessage2 + "/n错误信息3:" + strMessage3, "application/json; charset=utf-8");
        }

        //根据OID查询预案
        public Message QueryData(string mapServerName, string strOID)
        {
            List<ResultSet> Table = new List<ResultSet>();

            string strSql = "";
            // Every joined plan row is loaded, and matching is done in memory rather than in SQL.
            strSql = string.Format("select * from {0} as a,{1} as b ,{2} as c where a.GUID =b.GUID1 And a.GUID = c.GUID2", strTableName, strTableName1, strTableName2);
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(strSql, out errMessage);
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // The stored pipe OIDs are split on commas. Since the pattern is a plain comma,
                // the IgnoreCase option has no effect.
                string[] newStrs = Regex.Split((dataTable.Rows[i]["挂接管段OID"]).ToString(), ",", RegexOptions.IgnoreCase);
                for (int j = 0; j < newStrs.Length; j++)
                {
                    // An OID matches only by exact string equality, so " 12" does not match "12".
                    // If the list holds the OID twice, the plan is added twice.
                    if (strOID == newStrs[j])
                    {
                        ResultSet set = new ResultSet();
                        set.strName = dataTable.Rows[i]["方案名"].ToString();
                        set.strSrcPump = dataTable.Rows[i]["原线路"].ToString();
                        set.strDesPump = dataTable.Rows[i]["切换线路"].ToString();
                        set.strPipeOID = dataTable.Rows[i]["挂接管段OID"].ToString();
                        set.strOpenValveOID = dataTable.Rows[i]["开启阀门OID"].ToString();
                        set.strCloseValveOID = dataTable.Rows[i]["关闭阀门OID"].ToString();
                        Table.Add(set);
                    }
                }
            }
            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(Table), "application/json; charset=utf-8");
        }

        //转义SQL字符串中的单引号
        private static string EscapeSql(string value)
        {
            // Single quotes are doubled so a value stays inside its SQL string literal; for
            // example, it's becomes it''s. Null stays null, and string.Format then writes it as an
            // empty value.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

        #region 工具方法

        #region 影响用户

        /// <summary>
        /// 根据一组设备id，获取影响用户ID
        /// </summary>
        /// <param name="MapServerName"></param>
        /// <param name="AuxTableName"></param>
        /// <param name="LayerID"></param>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public CityServer.GPServer.supportClasses.v2.SXUserIdsResult QueryUserIdsByDevIds(string MapServerName, string AuxTableName, string LayerID, string IDs)
        {
            SXUserIdsResult retV = new SXUserIdsResult();

            // An unknown service name ends the call with a FaultException before any GIS request
            // is made.
            MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(MapServerName);
            if (mapServiceInfo == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient curClient = new GisSeverClient();
            // The GIS client connects to the host and port recorded for this map service.
            curClient.InitWebSvr(mapServiceInfo.GetGISServerIP(), mapServiceInfo.GetGISServerPort(), "", false);

            PwQueryAuxAttOpr curOpt = new PwQueryAuxAttOpr();


            curOpt.mapName = mapServiceInfo.mapName;
            // The operation name tells the GIS server which query to run, here device IDs to user
            // IDs.
            curOpt.opName = "GVP_QueryOper.QueryByOIDSX";
            curOpt.IP = ClientInfo.GetClientIP();

            // LayerID must be an integer string, and an empty value makes this conversion throw.
            curOpt.nLayerID = System.Convert.ToInt32(LayerID);
            curOpt.strAuxTableName = AuxTableName;
            curOpt.strAuxIDs = IDs;

            BaseResultInfo result;
            // Any failure while sending returns a result with a fixed error message instead of
            // throwing.
            try
            {
                result = curClient.SendRequest(curOpt);
            }
            catch (Exception)
            {
                retV.IsSuccess = false;
                retV.Msg = "GIS服务器错误，请联系管理员";
                return retV;
            }


            // ErrFlag 1 marks success. Only then is the returned payload decoded with the system
            // default encoding and handed back as the ID text.
            if (result.ErrFlag == 1)
            {
                result.ResultStr = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);
                retV.IDs = result.ResultStr;
                retV.IsSuccess = true;
            }
            else
            {
                // On failure, the server's return code is passed back as the message.
                retV.Msg = result.RtnCode;
            }

            return retV;
        }



        /// <summary>
        /// 根据一组设备id，获取影响用户ID
        /// </summary>
        /// <param name="MapServerName"></param>
        /// <param name="AuxTableName"></param>
        /// <param name="LayerID"></param>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public CityServer.GPServer.supportClasses.v2.SXUserIdsResult QueryUserIdsByDevIdsPost(string MapServerName, Stream stream)
        {
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            string str = reader.ReadToEnd();
            // ParseQueryString already URL-decodes values, so the UnescapeDataString calls below
            // decode them a second time. For example, "%2541" becomes "%41" and then "A".
            NameValueCollection ncoll = HttpUtility.ParseQueryString(str);

            // Missing fields become empty strings, so an absent LayerID reaches the integer
            // conversion as "" and throws there.
            string _AuxTableName = ncoll["AuxTableName"] != null ? Uri.UnescapeDataString(ncoll["AuxTableName"].ToString()) : "";
            string _LayerID = ncoll["LayerID"] != null ? Uri.UnescapeDataString(ncoll["LayerID"].ToString()) : "";
            string _IDs = ncoll["IDs"] != null ? Uri.UnescapeDataString(ncoll["IDs"].ToString()) : "";


            // The decoded fields go to the same query as the direct call, so results and errors
            // match.
            return QueryUserIdsByDevIds(MapServerName, _AuxTableName, _LayerID, _IDs);
        }


        /// <summary>
        /// 根据一组设备id，获取影响用户ID
        /// </summary>
        /// <param name="MapServerName"></param>
        /// <param name="AuxTableName"></param>
        /// <param name="LayerID"></param>
        /// <param name="IDs"></param>
        /// <returns></returns>
        public CityServer.GPServer.supportClasses.v2.SXUserInfosResult QueryUserInfoByUserIds(string MapServerName, string AuxTableName, string LayerID, string IDs, string Fields, int ExportFlag)
        {
            SXUserInfosResult retV = new SXUserInfosResult();

            MapServiceInfo mapServiceInfo = GISServerK9ClientUtils.GetMapServiceInfoByName(MapServerName);
            if (mapServiceInfo == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient curClient = new GisSeverClient();
            curClient.InitWebSvr(mapServiceInfo.GetGISServerIP(), mapServiceInfo.GetGISServerPort(), "", false);

            PwQueryAuxAttOpr curOpt = new PwQueryAuxAttOpr();


            curOpt.mapName = mapServiceInfo.mapName;
            // Same request as QueryUserIdsByDevIds, but with the export operation and a field
            // list, and the reply is read as XML.
            curOpt.opName = "GVP_QueryOper.QueryExportSX";
            curOpt.IP = ClientInfo.GetClientIP();

            curOpt.nLayerID = System.Convert.ToInt32(LayerID);
            curOpt.strAuxTableName = AuxTableName;
            curOpt.strAuxIDs = IDs;

            // Fields selects which attribute columns the GIS server returns.
            curOpt.strDisplayFld = Fields;

            BaseResultInfo result;
            try
            {
                result = curClient.SendRequest(curOpt);
            }
            catch (Exception)
            {
                retV.IsSuccess = false;
                retV.Msg = "GIS服务器错误，请联系管理员";
                return retV;
            }

            // Only when ErrFlag is 1 is the payload decoded and parsed. Otherwise the return code
            // becomes the message.
            if (result.ErrFlag == 1)
            {
                result.ResultStr = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);

                DataSet set;
                // The XML reply is turned into a DataSet, and only its first table is used below.
                this.GetDSFromXML(result.ResultStr, out set);

                // ExportFlag 1 writes an Excel file and returns its URL; any other value returns
                // the rows inline.
                if (ExportFlag == 1)
                {
                    DataTable exportTable=set.Tables[0];
                    // These four system columns are removed so they do not appear in the sheet.
                    // DataColumnCollection.Remove throws if one of them is missing.
                    exportTable.Columns.Remove("OID");
                    exportTable.Columns.Remove("LayerID");
                    exportTable.Columns.Remove("ElemID");
                    exportTable.Columns.Remove("GeomType");

                    //导出文件名
                    string saveSheetName = "爆管影响用户 - " + this.GetTempFileName();
                    // The title table has the same columns as the data with two empty rows, and it
                    // is passed to the export along with the data.
                    DataTable tableTitle = exportTable.Clone();
                    tableTitle.Rows.Add(tableTitle.NewRow());
                    tableTitle.Rows.Add(tableTitle.NewRow());

                    string path = "";
                    string exportErrMsg = "";
                    // The export fills in the download URL, a path and an error text. A non-blank
                    // error text marks the call as failed.
                    retV.ExportURL = ExportOper.Export2Excel(
                        exportTable,
                        tableTitle,
                        "",
                         "",
                         false, //是否进行改名
                         "",
                         saveSheetName,
                         out path,
                        out exportErrMsg);



                    if (!string.IsNullOrWhiteSpace(exportErrMsg))
                    {
                        retV.IsSuccess = false;
                        retV.Msg = exportErrMsg;

                    }
                    else
                    {
                        retV.IsSuccess = true;

                    }

                   
   
                }
                else
                {
                    // All rows of the first table are converted, because GetRecord clamps the end
                    // index to the last row.
                    retV.UserInfos = this.GetRecord(0, set.Tables[0].Rows.Count, set);
                    retV.IsSuccess = true;
                }
            }
            else
            {
                retV.Msg = result.RtnCode;
            }

            return retV;
        }
        /// <summary>
        /// Post form of QueryUserInfoByUserIds: it parses the URL-encoded body, decodes each value
        /// twice, and defaults missing fields.
        /// </summary>
        public CityServer.GPServer.supportClasses.v2.SXUserInfosResult QueryUserInfoByUserIdsPost(string MapServerName, Stream stream)
        {
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            string str = reader.ReadToEnd();
            NameValueCollection ncoll = HttpUtility.ParseQueryString(str);

            string _AuxTableName = ncoll["AuxTableName"] != null ? Uri.UnescapeDataString(ncoll["AuxTableName"].ToString()) : "";
            string _LayerID = ncoll["LayerID"] != null ? Uri.UnescapeDataString(ncoll["LayerID"].ToString()) : "";
            string _IDs = ncoll["IDs"] != null ? Uri.UnescapeDataString(ncoll["IDs"].ToString()) : "";
            string _Fields = ncoll["Fields"] != null ? Uri.UnescapeDataString(ncoll["Fields"].ToString()) : "";
            // A missing ExportFlag means 0, which returns rows inline. A value present but
            // non-numeric throws here.
            int _ExportFlag = ncoll["ExportFlag"] != null ? System.Convert.ToInt32(Uri.UnescapeDataString(ncoll["ExportFlag"].ToString())) : 0;

            return QueryUserInfoByUserIds(MapServerName, _AuxTableName, _LayerID, _IDs, _Fields, _ExportFlag);
        }


        /// <summary>
        /// Parses GIS XML into a DataSet. Three characters are swapped for placeholder text before
        /// parsing and restored in string cells afterwards. Any exception yields a null DataSet
        /// rather than an error.
        /// </summary>
        public void GetDSFromXML(string xmlstr, out DataSet ds)
        {

            try
            {
                //数据集中包含了这些特殊符号，导致了格式错误
                xmlstr = xmlstr.Replace("$", "华丽的美元符号替换符");
                xmlstr = xmlstr.Replace("&", "华丽的邮件符号替换符");
                xmlstr = xmlstr.Replace("!", "华丽的惊叹号替换符");

                // Any existing XML declaration is removed, and one is added back at the very start
                // below, so the text has exactly one at the front.
                xmlstr = xmlstr.Replace(@"<?xml version=""1.0"" standalone=""yes""?>", "");

                // All double quotes become single quotes. This changes any double quotes inside
                // data values too, and they are not restored afterwards.
                xmlstr = xmlstr.Replace("\"", "'");

                string preStr = "<?xml version=\"1.0\" standalone=\"yes\"?>";

                xmlstr = preStr + xmlstr;

                // The text is read as an element fragment. With XmlResolver set to null, no
                // external resources are resolved while reading.
                XmlTextReader xr = new XmlTextReader(xmlstr, XmlNodeType.Element, null);
                xr.XmlResolver = null;

                ds = new DataSet("xmlString");
                ds.ReadXml(xr, XmlReadMode.InferSchema);
                xr.Close();

                //还原被替换的特殊符号
                foreach (DataTable table in ds.Tables)
                {
                    // Placeholders are restored only in cells that hold strings, so the original
                    // $, & and ! come back in text values.
                    foreach (DataRow row in table.Rows)
                    {
                        foreach (DataColumn col in table.Columns)
                        {
                            if (row[col] is string)
                            {
                                row[col] = ((string)row[col]).Replace("华丽的美元符号替换符", "$").Replace("华丽的邮件符号替换符", "&").Replace("华丽的惊叹号替换符", "!");
                            }
                        }
                    }
                }
            }
            catch
            {
                // On any failure the out DataSet is null, so callers must handle a null ds.
                ds = null;
            }

        }


        /// <summary>
        /// Builds a timestamp for export file names. The hh field uses the 12-hour clock and there
        /// is no AM/PM marker.
        /// </summary>
        public string GetTempFileName()
        {
            string tmpFileName = System.DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
            return tmpFileName;
        }

        /// <summary>
        /// Turns rows startRcd through endRcd (inclusive) of the first table into column-name→text
        /// dictionaries. It returns an empty list when the DataSet has no tables.
        /// </summary>
        private List<Dictionary<String, String>> GetRecord(int startRcd, int endRcd, DataSet dataSet)
        {
            List<Dictionary<String, String>> result = new List<Dictionary<string, string>>();
            if (dataSet.Tables.Count > 0)
            {
                DataTable dt = dataSet.Tables[0];
                // The end index is clamped to the last row. For example, called with endRcd equal
                // to a row count of 5, it becomes 4, so rows 0–4 are read; with 0 rows it becomes
                // -1, and the loop does not run.
                if ((endRcd + 1) > dt.Rows.Count)
                {
                    endRcd = dt.Rows.Count - 1;
                }
                for (int index = startRcd; index <= endRcd; index++)
                {
                    Dictionary<String, String> colData = new Dictionary<string, string>();
                    DataRow dr = dt.Rows[index];
                    for (int loop = 0; loop < dt.Columns.Count; loop++)
                    {
                        // Column names are unique within a DataTable, so Add never sees a
                        // duplicate key. DBNull values become empty strings through ToString.
                        string columnName = dt.Columns[loop].ToString();
                        string strField = dr[loop].ToString();
                        colData.Add(columnName, strField);
                    }
                    result.Add(colData);
                }
            }
            return result;
        }
        #endregion

        #endregion
    }
}
