/*
 * Produces downloadable map images or drawings for a named map service and reports where the files
 * were written under the download root. _MapDownload picks one of three paths. A plain print or
 * export request goes through GisSeverClient, and its byte reply carries a header and a file body.
 * A framed print renders at the printable size, then gets its frame and margins from
 * CreateFrameAndPageedge. An overlay stacks tile images under this service's own export, clipped
 * to the request polygon when there is one. Raster results go through Spilt, which cuts them into
 * pages and writes either one image or a folder zipped by an external program, while UnZip unpacks
 * archives returned by the server. Written results get DownloadFileDelete jobs on a TaskCenter
 * shared by the call, set to run ten minutes later and added before being started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Data;
using System.Drawing.Drawing2D;      //for GraphicsPath
using System.Drawing.Imaging;        //for ImageCodecInfo and Encoder
using System.ServiceModel;
//共有的库
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using System.Drawing;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using Downloadlist = Peldavia.MapGISCitySvr.Map.Downloadlist;



namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 地图类
    /// </summary>
    public partial class Map : Peldavia.MapGISCitySvr.Map.IMapFactory, Peldavia.MapGISCitySvr.Lawer.Base.IServiceFactory, System.ICloneable
    {

        #region 方法

        #region 打印相关
        /// <summary>
        /// 供图
        /// </summary>
        /// <param name="downloadcon">供图参数（格式jpg、png、dwg）</param>
        public Peldavia.MapGISCitySvr.Map.Downloadlist _MapDownload(DownloadInputCon downloadcon)
        {
            // An unknown service name fails with a FaultException before anything else runs.
            // Failures of the server request and of reading its reply come back as a Downloadlist
            // with Success false rather than as an exception.
            MapInfo mapInfo1 = SvrTool.GetMapInfo(downloadcon.mapServerName);
            if (mapInfo1 == null)
            {
                throw new FaultException("服务不存在");
            }
            // One TaskCenter serves the whole call: deletion jobs from the reply handling here and
            // from Spilt are all added to it.
            TaskCenter taskc = new TaskCenter();
            GisSeverClient gisSeverClient1 = new GisSeverClient();
            // Aux1 is parsed as an integer for the second argument, so a non-numeric value throws
            // here, outside any try.
            gisSeverClient1.InitWebSvr(mapInfo1.LayersInfo.MapDataSource.DSN, int.Parse(mapInfo1.LayersInfo.MapDataSource.Aux1), "", false);
            BaseResultInfo respon1 = new BaseResultInfo();
            // ErrFlag starts at 0, so a format other than jpg, png or dwg sends no request and
            // ends in the Success false branch below.
            respon1.ErrFlag = 0;

            Downloadlist rst = new Downloadlist();

            // No tile URLs means the GIS server alone renders the map; an empty frameVar then
            // selects a plain print rather than a framed one.
            if (downloadcon.tileServerUrl.Count == 0)
            {
                if (string.IsNullOrEmpty(downloadcon.frameVar))
                {
                    if (downloadcon.format.ToLower() == "jpg" || downloadcon.format.ToLower() == "png")
                    {
                        try
                        {
                            respon1 = gisSeverClient1.SendRequest(StructPwPrintOpr(downloadcon));
                        }
                        catch
                        {
                            rst.Success = false;
                            return rst;
                        }
                      

                    }
                    else if (downloadcon.format.ToLower() == "dwg")
                    {
                        try
                        {
                            respon1 = gisSeverClient1.SendRequest(StructPwOutPutOpr(downloadcon));
                        }
                        catch
                        {
                            rst.Success = false;
                            return rst;
                        }
                    }

                    // ErrFlag 1 is the only value taken as success; the reply bytes are then read
                    // as a text header, one 0x23 byte and the file body.
                    if (respon1.ErrFlag == 1)
                    {
                        int byteLength = respon1.rtnData.Length; //全部返回的字节长度
                        int koubiaoIndex = 0; //口标索引位置
                        int bodyIndex = 0;    //主体字节开始位置
                        int decompressed = 0;    //被压缩字节数，等于0表示没有压缩
                        int iscopyed = -1;  //是否被压缩
                        string filePath = string.Empty; //文件路径
                        string zipfilenames = string.Empty;
                        // If no 0x23 byte is present, koubiaoIndex ends at byteLength and the
                        // whole reply is treated as header.
                        while (koubiaoIndex < byteLength && respon1.rtnData[koubiaoIndex] != 0x23)
                        {
                            koubiaoIndex++;
                        }
                        bodyIndex = koubiaoIndex;
                        byte[] temp = new byte[koubiaoIndex];
                        Array.Copy(respon1.rtnData, 0, temp, 0, koubiaoIndex);

                        string str = string.Empty;
                        try
                        {
                            // The header bytes are decoded with the process's default encoding and
                            // wrapped in a single xmlDocument root so GetDSFromXML can read them
                            // as a DataSet.
                            str = System.Text.Encoding.Default.GetString(temp);
                            str = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + str + "</xmlDocument>";
                            DataSet dstemp = new DataSet();
                            Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(str, out dstemp);
                            if (dstemp.Tables.Count > 0)
                            {
                                // Only the first row is read, by column position: 7 gives the file
                                // name, 8 and 10 the two flags declared above, and 9, read later,
                                // a comma-separated list of names.
                                filePath = dstemp.Tables[0].Rows[0][7].ToString();
                                // Each reply gets its own GUID-named folder under MapDownload, so
                                // equal file names from separate requests do not land in the same
                                // place.
                                string newpath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + @"MapDownload\" + Guid.NewGuid().ToString() + @"\";

                                //判断下载路径是否存在
                                if (!System.IO.Directory.Exists(newpath))
                                {
                                    System.IO.Directory.CreateDirectory(newpath);
                                }

                                filePath = newpath + filePath;

                                decompressed = int.Parse(dstemp.Tables[0].Rows[0][8].ToString());
                                iscopyed = int.Parse(dstemp.Tables[0].Rows[0][10].ToString());
                            }

                            // When column 8 is 0 or the header held no table, nothing is written
                            // and control falls through to the Success false return.
                            if (decompressed > 0)
                            {
                                bodyIndex++;
                                // The body is everything after the marker. Example: a 1000-byte
                                // reply with the marker at index 200 gives bodyIndex 201 and
                                // length 799.
                                int length = byteLength - koubiaoIndex - 1;
                                byte[] buffter;
                                // With the archive flag set the buffer is one byte longer than the
                                // copied body, so the buffer passed to CreateFile ends with an
                                // extra zero byte.
                                if (iscopyed == 1)
                                    buffter = new byte[length + 1];
                                else
                                    buffter = new byte[length];

                                Array.Copy(respon1.rtnData, bodyIndex, buffter, 0, length);
                                CreateFile(filePath, buffter);

                                if (iscopyed == 1)
                                {
                                    // isUnzip false extracts the archive into the download root
                                    // and reports its names; isUnzip true returns the archive
                                    // itself as a single file.
                                    if (!downloadcon.isUnzip)
                                    {
                                        zipfilenames = dstemp.Tables[0].Rows[0][9].ToString();
                                        string[] args = { filePath, Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath };
                                        UnZip(args);
                                    }
                                    else
                                    {
                                        rst.Success = true;
                                        rst.HasFolder = false;
                                        // Pathroot is the path from the MapDownload segment on,
                                        // relative to the download root; a file at root +
                                        // MapDownload\{guid}\a.zip gives MapDownload\{guid}\a.zip.
                                        rst.Pathroot = filePath.Substring(filePath.IndexOf(@"MapDownload"));
                                        DateTime exectime1 = DateTime.Now.AddMinutes(10);
                                        // A one-shot job removes the file ten minutes from now; it
                                        // is added to the TaskCenter before being started.
                                        DownloadFileDelete Job1 = new DownloadFileDelete(new ScheduleExecutionOnce(exectime1));
                                        Job1.JobParam = filePath;
                                        taskc.AddTask(Job1);
                                        taskc.StartTask(Job1);
                                        return rst;
                                    }

                                }

                                // Empty when the archive flag was not set or column 9 was empty,
                                // which yields a single-file result.
                                if (zipfilenames == string.Empty)
                                {
                                    rst.Success = true;
                                    rst.HasFolder = false;
                                    rst.Pathroot = filePath.Substring(filePath.IndexOf(@"MapDownload"));
                                    DateTime exectime1 = DateTime.Now.AddMinutes(10);
                                    DownloadFileDelete Job1 = new DownloadFileDelete(new ScheduleExecutionOnce(exectime1));
                                    Job1.JobParam = filePath;
                                    taskc.AddTask(Job1);
                                    taskc.StartTask(Job1);
                                }
                                else
                                {
                                    string pathtemp = dstemp.Tables[0].Rows[0][7].ToString();
                                    // The folder name is the header's file name minus its last
                                    // four characters, so tiles.zip becomes tiles; a name shorter
                                    // than four characters throws and ends in Success false.
                                    pathtemp = pathtemp.Substring(0, pathtemp.Length - 4);
                                    rst.Success = true;
                                    rst.HasFolder = true;
                                    rst.Pathroot = pathtemp;
                                    string[] arr = zipfilenames.Split(',');
                                    foreach (string item in arr)
                                    {
                                        rst.Zipfilenames.Add(item);
                                    }
                                    DateTime exectime1 = DateTime.Now.AddMinutes(10);
                                    DownloadFileDelete Job1 = new DownloadFileDelete(new ScheduleExecutionOnce(exectime1));
                                    Job1.JobParam = filePath;
                                    taskc.AddTask(Job1);
                                    DateTime exectime2 = DateTime.Now.AddMinutes(10);
                                    DownloadFileDelete Job2 = new DownloadFileDelete(new ScheduleExecutionOnce(exectime2));
                                    // Two jobs are queued, one for the downloaded archive and one
                                    // for the root-relative folder name, and StartAllTask is then
                                    // called once for both.
                                    Job2.JobParam = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + rst.Pathroot;
                                    taskc.AddTask(Job2);
                                    taskc.StartAllTask();
                                }
                                return rst;
                            }
                        }
                        catch
                        {
                        }
                        // Any exception while parsing or writing is swallowed and reported the
                        // same way as an empty body.
                        rst.Success = false;
                        return rst;
                    }
                    else
                    {
                        rst.Success = false;
                        return rst;
                    }




                }
                else
                {
                    double height;
                    double width;
                    string path = "";
                    //判断打印方向
                    if (downloadcon.direction == 0)
                    {

                        // Printable size is the paper size minus the margins. Direction 0 keeps
                        // the paper's width and height, while any other value swaps them along
                        // with which margins apply. The paper sizes are truncated to whole units
                        // first.
                        width = (int)downloadcon.papersize.Width;
                        height = (int)downloadcon.papersize.Height;
                        width = width - downloadcon.pageedge.left - downloadcon.pageedge.right;
                        height = height - downloadcon.pageedge.bottom - downloadcon.pageedge.top;

                    }
                    else
                    {
                        width = (int)downloadcon.papersize.Height;
                        height = (int)downloadcon.papersize.Width;
                        width = width - downloadcon.pageedge.bottom - downloadcon.pageedge.top;
                        height = height - downloadcon.pageedge.left - downloadcon.pageedge.right;
                    }

                    // dpiScale is the larger of the printable width/height ratio and the extent's
                    // height/width ratio. If the printable ratio wins, width = height × ratio
                    // leaves width unchanged; otherwise height becomes width divided by the extent
                    // ratio. Example: printable 100 × 200 (ratio 0.5) and an extent 500 wide and
                    // 1000 high (ratio 2) give height 100 / 2 = 50.
                    double dpiScale = (width / height > (downloadcon.geometry.Geom.Extent.YMax - downloadcon.geometry.Geom.Extent.YMin) / (downloadcon.geometry.Geom.Extent.XMax - downloadcon.geometry.Geom.Extent.XMin)) ? (width / height) : (downloadcon.geometry.Geom.Extent.YMax - downloadcon.geometry.Geom.Extent.YMin) / (downloadcon.geometry.Geom.Extent.XMax - downloadcon.geometry.Geom.Extent.XMin);
                    if ((width / height) > (downloadcon.geometry.Geom.Extent.YMax - downloadcon.geometry.Geom.Extent.YMin) / (downloadcon.geometry.Geom.Extent.XMax - downloadcon.geometry.Geom.Extent.XMin))
                    {
                        width = height * dpiScale;
                    }
                    else
                    {
                        height = width / dpiScale;
                    }
                    DownloadInputCon downParam = new DownloadInputCon(downloadcon);
                    // The copied request gets the fitted sizes crossed over, width into
                    // papersize.Height and height into papersize.Width, plus zero margins and
                    // printtype 1.
                    downParam.papersize.Height = width;
                    downParam.papersize.Width = height;
                    downParam.pageedge = new Pageedge("0,0,0,0");
                    downParam.printtype = 1;
                    try
                    {
                        // This comparison is case-sensitive, unlike the plain branch, so a format
                        // of DWG is sent as a print request.
                        if (downParam.format != "dwg")
                            respon1 = gisSeverClient1.SendRequest(StructPwPrintOpr(downParam));
                        else
                            respon1 = gisSeverClient1.SendRequest(StructPwOutPutOpr(downParam));
                    }
                    catch
                    {
                        rst.Success = false;
                        return rst;
                    }

                    if (respon1.ErrFlag == 1)
                    {

                        int byteLength = respon1.rtnData.Length; //全部返回的字节长度
                        int koubiaoIndex = 0; //口标索引位置
                        int bodyIndex = 0;    //主体字节开始位置
                        int decompressed = 0;    //被压缩字节数，等于0表示没有压缩
                        int iscopyed = -1;  //是否被压缩
                        string filePath = string.Empty; //文件路径
                        string zipfilenames = string.Empty;
                        while (koubiaoIndex < byteLength && respon1.rtnData[koubiaoIndex] != 0x23)
                        {
                            koubiaoIndex++;
                        }
                        bodyIndex = koubiaoIndex;
                        byte[] temp = new byte[koubiaoIndex];
                        Array.Copy(respon1.rtnData, 0, temp, 0, koubiaoIndex);

                        string str = string.Empty;
                        try
                        {
                            str = System.Text.Encoding.Default.GetString(temp);
                            str = "<?xml version=\"1.0\" standalone=\"yes\"?><xmlDocument>" + str + "</xmlDocument>";
                            DataSet dstemp = new DataSet();
                            Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(str, out dstemp);
                            if (dstemp.Tables.Count > 0)
                            {
                                filePath = dstemp.Tables[0].Rows[0][7].ToString();
                                // Unlike the plain branch, the file lands directly in the download
                                // root under the header's file name, with no GUID folder.
                                filePath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + filePath;

                                decompressed = int.Parse(dstemp.Tables[0].Rows[0][8].ToString());
                                iscopyed = int.Parse(dstemp.Tables[0].Rows[0][10].ToString());
                            }
                            if (decompressed > 0)
                            {
                                bodyIndex++;
                                int length = byteLength - koubiaoIndex - 1;
                                byte[] buffter;
                                if (iscopyed == 1)
                                    buffter = new byte[length + 1];
                                else
                                    buffter = new byte[length];

                                Array.Copy(respon1.rtnData, bodyIndex, buffter, 0, length);
                                CreateFile(filePath, buffter);
                                // path keeps the root-relative name; it stays empty when column 8
                                // is 0, which makes the dwg result report failure.
                                path = dstemp.Tables[0].Rows[0][7].ToString();

                                DateTime exectime1 = DateTime.Now.AddMinutes(10);
                                DownloadFileDelete Job1 = new DownloadFileDelete(new ScheduleExecutionOnce(exectime1));
                                Job1.JobParam = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + dstemp.Tables[0].Rows[0][7].ToString();
                                taskc.AddTask(Job1);
                                taskc.StartTask(Job1);
                            }
                        }
                        catch
                        {
                            rst.Success = false;
                            return rst;
                        }
                    }
                    else
                    {
                        rst.Success = false;
                        return rst;
                    }

                    // frameVar is split on single '|' characters, and the indices assume fields
                    // separated by four bars, which yields three empty strings between fields.
                    // Example: a||||b splits to a, empty, empty, empty, b, putting b at index 4.
                    if (downParam.format != "dwg")
                    {
                        // Seventeen fields are read: sixteen strings at indices 0 to 60 and one at
                        // 64 that must parse as a bool. The map drawn inside the frame is the file
                        // just written by the server reply.
                        Bitmap image = CreateFrameAndPageedge(
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[0],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[4],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[8],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[12],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[16],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[20],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[24],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[28],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[32],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[36],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[40],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[44],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[48],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[52],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[56],
                                                             downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[60],
                                                             bool.Parse(downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[64]),
                                                             new Bitmap(EnvironmentTool.OutFilesDownloadPath + path),
                                                             downloadcon
                                                             );
                        // Millimetres become pixels by dividing by 25.4 and multiplying by dpi,
                        // with the two sizes crossed so the fitted height sets the bitmap width.
                        // Example: 254 mm at 300 dpi gives 3000 pixels.
                        Bitmap result = new Bitmap(image, new Size((int)(height / 25.4 * downloadcon.dpi), (int)(width / 25.4 * downloadcon.dpi)));
                        result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                        image.Dispose();
                        // Spilt copies result and then disposes it, so it must not be used
                        // afterwards.
                        return Spilt(result, downloadcon, taskc);
                    }
                    // For dwg only the server-written file is returned; success means the header
                    // named a file and its body flag was above 0.
                    rst.Success = !string.IsNullOrEmpty(path);
                    rst.HasFolder = false;
                    rst.Pathroot = path;
                    return rst;
                }
            }
            else//新增加为多个服务叠加供图
            {
                try
                {
                    Image imgBack = null;
                    Image img;
                    Graphics g = null;
                    // Each tile URL yields one image. The first non-null one becomes the base, and
                    // later ones are drawn over it at the origin without scaling, so later URLs
                    // cover earlier ones. The Graphics is created once, on the first overlay.
                    foreach (string url in downloadcon.tileServerUrl)
                    {
                        img = GetTileImage(url, downloadcon);
                        img = ApplyOpacity(img, 1);

                        if (img != null)
                        {
                            if (imgBack == null)
                            {
                                imgBack = img;
                            }
                            else
                            {
                                if (g == null) g = Graphics.FromImage(imgBack);
                                g.DrawImageUnscaled(img, new Point(0, 0));
                            }
                        }
                    }
                    // This service's own layers are exported for the geometry's extent with the
                    // requested size, spatial reference, format and dpi on a transparent
                    // background, and are drawn last, above all tiles.
                    ExportInputCon exportpara = new ExportInputCon();
                    exportpara.MapServer = downloadcon.mapServerName;
                    exportpara.Bbox = downloadcon.geometry.Geom.Extent;
                    exportpara.Bbox.SpatialReference.ReferenceID = downloadcon.printSR;
                    exportpara.Layers = downloadcon.layers;
                    exportpara.ImageFormat.Weight = (int)downloadcon.imgSize.Width;
                    exportpara.ImageFormat.Height = (int)downloadcon.imgSize.Height;
                    exportpara.ImageFormat.imageSR = downloadcon.printSR;
                    exportpara.ImageFormat.Format = downloadcon.format;
                    exportpara.ImageFormat.DPI = downloadcon.dpi;
                    exportpara.ImageFormat.TransParent = true;

                    // The export stream is read as an image; if that fails, the catch below
                    // returns Success false.
                    img = System.Drawing.Image.FromStream(this._MapExport(exportpara, ""));
                    img = ApplyOpacity(img, 1);

                    if (img != null)
                    {
                        if (imgBack == null)
                        {
                            imgBack = img;
                        }
                        else
                        {
                            if (g == null) g = Graphics.FromImage(imgBack);
                            g.DrawImageUnscaled(img, new Point(0, 0));
                        }
                    }
                    // The exported image is disposed only when it was drawn onto the base, not
                    // when it became the base itself.
                    if (img != imgBack) img.Dispose();
                    if (g != null)
                        g.Dispose();




                    // If neither the tiles nor the export produced an image, this block is skipped
                    // and the method returns null.
                    if (imgBack != null)
                    {
                        //判断要素类型

                        if (downloadcon.geometry.Geom.GeomtryType.Contains("Polygon"))
                        {
                            // For polygon geometries the image is redrawn into a same-size bitmap
                            // at the request dpi with the polygon as clip region. Only pixels
                            // inside the rings are copied, and the rest keep the new bitmap's
                            // initial pixels.
                            Bitmap bm = new Bitmap(imgBack.Width, imgBack.Height);
                            bm.SetResolution(downloadcon.dpi, downloadcon.dpi);
                            Graphics graphics = Graphics.FromImage(bm);
                            GraphicsPath graphpath = new GraphicsPath();
                            foreach (PointCollection item in (downloadcon.geometry.Geom as Polygon).Rings)
                            {
                                // The last point of each ring is left out, since AddPolygon closes
                                // the figure itself; a ring of 5 points gives 4 vertices.
                                Point[] ps = new Point[item.Count() - 1];
                                for (int i = 0; i < item.Count() - 1; i++)
                                {
                                    // Map coordinates map linearly onto pixels over the extent,
                                    // with Y flipped because image rows grow downward. Example: an
                                    // extent of 0–1000 on both axes and a 500 × 400 image take
                                    // (250, 250) to x 125, y 400 − 100 = 300.
                                    ps[i].X = (int)((item[i].X - downloadcon.geometry.Geom.Extent.XMin) * imgBack.Width / (downloadcon.geometry.Geom.Extent.XMax - downloadcon.geometry.Geom.Extent.XMin));
                                    ps[i].Y = imgBack.Height - (int)((item[i].Y - downloadcon.geometry.Geom.Extent.YMin) * imgBack.Height / (downloadcon.geometry.Geom.Extent.YMax - downloadcon.geometry.Geom.Extent.YMin));
                                }
                                // All rings share one path; under GraphicsPath's default alternate
                                // fill mode, a ring inside another excludes its area from the
                                // clip.
                                graphpath.AddPolygon(ps);
                            }
                            graphics.SetClip(graphpath);
                            Rectangle rect = new Rectangle(0, 0, imgBack.Width, imgBack.Height);
                            graphics.DrawImage(imgBack, 0, 0, imgBack.Width, imgBack.Height);
                            graphics.Dispose();
                            // The unclipped image is disposed and the clipped bitmap takes its
                            // place.
                            imgBack.Dispose();
                            imgBack = bm;
                        }



                        if (string.IsNullOrEmpty(downloadcon.frameVar))
                        {

                            // Without a frame the composite goes straight to Spilt, which disposes
                            // it after copying.
                            Downloadlist result0 = Spilt(imgBack, downloadcon, taskc);
                            return result0;
                        }
                        else
                        {//有框打印

                            // The framed variant passes a copy of the composite; the frameVar
                            // fields are read at the same indices as in the server-only framed
                            // branch.
                            Bitmap image = CreateFrameAndPageedge(
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[0],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[4],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[8],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[12],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[16],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[20],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[24],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[28],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[32],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[36],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[40],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[44],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[48],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[52],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[56],
                                                                 downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[60],
                                                                 bool.Parse(downloadcon.frameVar.Split(new char[] { '|', '|', '|', '|' })[64]),
                                                                 new Bitmap(imgBack),
                                                                 downloadcon
                                                                 );
                            //图片宽高是按照毫米计算的
                            double height;
                            double width;
                            //判断打印方向
                            if (downloadcon.direction == 0)
                            {
                                width = (int)downloadcon.papersize.Width;
                                height = (int)downloadcon.papersize.Height;
                                width = width - downloadcon.pageedge.left - downloadcon.pageedge.right;
                                height = height - downloadcon.pageedge.bottom - downloadcon.pageedge.top;

                            }
                            else
                            {
                                width = (int)downloadcon.papersize.Height;
                                height = (int)downloadcon.papersize.Width;
                                width = width - downloadcon.pageedge.bottom - downloadcon.pageedge.top;
                                height = height - downloadcon.pageedge.left - downloadcon.pageedge.right;

                            }
                            // Same fitting as the server-only framed branch: width is kept when
                            // the printable ratio exceeds the extent's height/width ratio, and
                            // otherwise height shrinks to width divided by that ratio.
                            double dpiScale = (width / height > (downloadcon.geometry.Geom.Extent.YMax - downloadcon.geometry.Geom.Extent.YMin) / (downloadcon.geometry.Geom.Extent.XMax - downloadcon.geometry.Geom.Extent.XMin)) ? (width / height) : (downloadcon.geometry.Geom.Extent.YMax - downloadcon.geometry.Geom.Extent.YMin) / (downloadcon.geometry.Geom.Extent.XMax - downloadcon.geometry.Geom.Extent.XMin);
                            if ((width / height) > (downloadcon.geometry.Geom.Extent.YMax - downloadcon.geometry.Geom.Extent.YMin) / (downloadcon.geometry.Geom.Extent.XMax - downloadcon.geometry.Geom.Extent.XMin))
                            {
                                width = height * dpiScale;
                            }
                            else
                            {
                                height = width / dpiScale;
                            }

                            // The framed image is resampled to the fitted millimetre sizes at the
                            // request dpi, crossed as before, and then paged.
                            Bitmap result1 = new Bitmap(image, new Size((int)(height / 25.4 * downloadcon.dpi), (int)(width / 25.4 * downloadcon.dpi)));
                            result1.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                            return Spilt(result1, downloadcon, taskc);
                        }
                    }
                }
                catch
                {
                    // Any failure in the overlay path, including tile fetch, export, clipping or
                    // framing, is reported as Success false.
                    rst.Success = false;
                    return rst;
                }



            }
            // Reached only when the overlay path produced no image at all.
            return null;
        }

        /// <summary>
        /// 解压缩
        /// </summary>
        /// <param name="args">targs[0]解压文件路径，targs[1]网站输出路径</param>
        public void UnZip(string[] args)
        {
            // args[0] is the archive and args[1] the destination folder, which must end with a
            // directory separator because it is joined to each entry name by plain concatenation.
            // Entries are read from the stream in order, and each file entry is copied to disk in
            // 2048-byte chunks.
            ZipInputStream zi = new ZipInputStream(File.OpenRead(args[0]));
            ZipEntry entry;
            // The destination's full path, with a trailing separator added, is the prefix that
            // each extracted file must resolve under.
            string baseFullPath = System.IO.Path.GetFullPath(args[1]);
            if (!baseFullPath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseFullPath += System.IO.Path.DirectorySeparatorChar;
            }
            while ((entry = zi.GetNextEntry()) != null)
            {
                // GetDirectoryName of args[1] is computed and created for every entry; when
                // args[1] ends with a separator, this is the destination folder itself.
                string dic = System.IO.Path.GetDirectoryName(args[1]);
                string fileName = System.IO.Path.GetFileName(entry.Name);
                System.IO.Directory.CreateDirectory(dic);
                // Entries with no file name part, such as directory entries, are not written.
                if (fileName != String.Empty)
                {
                    string targetPath = System.IO.Path.GetFullPath(args[1] + entry.Name);
                    // An entry whose resolved path leaves the destination, such as ..\a.png, is
                    // skipped rather than written.
                    if (!targetPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    //检查文件夹，如果文件不存在，则创建路径
                    string newdic = targetPath;
                    // The parent folder is taken up to the last backslash, so entries with nested
                    // paths get their folders created first.
                    int num = newdic.LastIndexOf('\\');
                    string newPath = newdic.Substring(0, num);
                    if (!Directory.Exists(newPath))
                    {
                        Directory.CreateDirectory(newPath);
                    }

                    FileStream f = System.IO.File.Create(targetPath);
                    int size = 2048;
                    byte[] d = new byte[2048];
                    while (true)
                    {
                        // Read returns 0 at the end of the current entry, which ends the copy loop
                        // for that file.
                        size = zi.Read(d, 0, d.Length);
                        if (size > 0)
                        {
                            f.Write(d, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    f.Close();
                }
            }
            zi.Close();
        }

        /// <summary>
        /// Cuts an image into print pages via MapPrintSplit and writes them under the download
        /// root: a single page becomes one GUID-named image, and several pages become a GUID-named
        /// folder that an external program zips. The caller's image is disposed here after being
        /// copied.
        /// </summary>
        private Downloadlist Spilt(Image image, DownloadInputCon downloadcon, TaskCenter taskc)
        {
            Downloadlist result = new Downloadlist();
            Bitmap image1 = new Bitmap(image);
            image1.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            image.Dispose();
            Peldavia.MapGISCitySvr.Lawer.Base.MapPrintSplit picturecol = new MapPrintSplit(image1);
            picturecol.DPI = image1.HorizontalResolution;
            picturecol.PageLeft = (int)downloadcon.pageedge.left;
            picturecol.PageRight = (int)downloadcon.pageedge.right;
            picturecol.PageTop = (int)downloadcon.pageedge.top;
            picturecol.PageBottom = (int)downloadcon.pageedge.bottom;
            // Direction 0 takes the paper's width as the vertical page size and its height as the
            // horizontal one; any other value swaps them.
            if (downloadcon.direction == 0)
            {
                picturecol.PageSize_Vertical = (int)downloadcon.papersize.Width;
                picturecol.PageSize_Horizontal = (int)downloadcon.papersize.Height;
            }
            else
            {
                picturecol.PageSize_Vertical = (int)downloadcon.papersize.Height;
                picturecol.PageSize_Horizontal = (int)downloadcon.papersize.Width;
            }
            picturecol.PrintScale = downloadcon.pagescale;
            //分幅
            Bitmap[] pictures = picturecol.Split();
            List<string> names = new List<string>();
            string resultString = System.Guid.NewGuid().ToString();
            // Several pages are saved into one folder, each under a fresh GUID name; any format
            // other than png is written as JPEG.
            if (pictures.Length > 1)
            {
                //此处为压缩
                List<string> zipfilenames = new List<string>();

                //判断文件加是否存在，不存在则创建
                DirectoryInfo info = new DirectoryInfo(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + resultString);
                if (!info.Exists)
                {
                    info.Create();
                }
                foreach (var item in pictures)
                {
                    string name = System.Guid.NewGuid().ToString();
                    if (downloadcon.format.ToLower().ToString() == "png")
                    {
                        zipfilenames.Add(name + ".png");
                        item.Save(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + resultString + @"\" + name + ".png", System.Drawing.Imaging.ImageFormat.Png);
                        item.Dispose();
                    }
                    else
                    {

                        zipfilenames.Add(name + ".jpg");
                        item.Save(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + resultString + @"\" + name + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                        item.Dispose();
                    }


                }

                // isUnzip true reports the zip as a single file, while false reports the folder
                // along with the page file names.
                if (downloadcon.isUnzip)
                {
                    result.Success = true;
                    result.HasFolder = false;
                    result.Pathroot = resultString + ".zip";
                }
                else
                {
                    result.Success = true;
                    result.HasFolder = true;
                    result.Pathroot = resultString;
                    foreach (string item in zipfilenames)
                    {
                        result.Zipfilenames.Add(item);
                    }
                }

                // ZipDecompData.exe must exist under bin. It is passed the folder to zip (quoted: a
                // program started under Mono takes an unquoted backslash as an escape), and the
                // archive path used below is that folder plus ".zip".
                string appPath = AppDomain.CurrentDomain.BaseDirectory + @"bin\ZipDecompData.exe";
                string appParam = " -Z \"" + Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + resultString + "\"";
                system(appPath, appParam);

                DateTime exectime1 = DateTime.Now.AddMinutes(10);
                DownloadFileDelete Job1 = new DownloadFileDelete(new ScheduleExecutionOnce(exectime1));
                // Both the zip and the page folder are deleted after ten minutes.
                Job1.JobParam = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + resultString + ".zip";
                taskc.AddTask(Job1);
                DateTime exectime2 = DateTime.Now.AddMinutes(10);
                DownloadFileDelete Job2 = new DownloadFileDelete(new ScheduleExecutionOnce(exectime2));
                Job2.JobParam = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + resultString;
                taskc.AddTask(Job2);
                taskc.StartAllTask();
            }
            else
            {
                // With no pages nothing is written, and result is returned without Success being
                // set here.
                if (pictures.Length > 0)
                {
                    if (downloadcon.format.ToLower().ToString() == "png")
                    {
                        pictures[0].Save(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + resultString + ".png", System.Drawing.Imaging.ImageFormat.Png);
                        pictures[0].Dispose();
                    }
                    else
                    {
                        pictures[0].Save(Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + resultString + ".jpg", System.Drawing.Imaging.ImageFormat.Jpeg);
                        pictures[0].Dispose();
                    }

                    result.Success = true;
                    result.HasFolder = false;
                    // Pathroot uses the requested format in lower case as its extension, while the
                    // file itself was saved as .png or .jpg.
                    result.Pathroot = resultString + "." + downloadcon.format.ToLower().ToString();
                    DateTime exectime1 = DateTime.Now.AddMinutes(10);
                    DownloadFileDelete Job1 = new DownloadFileDelete(new ScheduleExecutionOnce(exectime1));
                    Job1.JobParam = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.OutFilesDownloadPath + resultString + "." + downloadcon.format.ToLower().ToString();
                    taskc.AddTask(Job1);
                    taskc.StartTask(Job1);
                }

            }
            return result;
        }


        #endregion

        #endregion
    }
}
