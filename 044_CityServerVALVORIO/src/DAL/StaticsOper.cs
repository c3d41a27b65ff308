/*
 * Builds the pipe network operations monthly report from one SQL query and returns it either as
 * model objects or as an .xls workbook with embedded photos. The query selects finished repair
 * work orders that passed the field-repair workflow node, together with their latest repair
 * feedback. Both public report methods use the same SQL builder, so the export's by-index reads
 * depend on the column order that builder fixes. Results come back through two out parameters: a
 * status code, where "0000" means success, and a message. The export writes into a new GUID-named
 * folder and returns a relative slash-separated path; photos are re-encoded as low-quality JPEG
 * through CompressImg and GetEncoderInfo before they are embedded.
 */
using CityServer.VALVORIO.Model;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using System.Data.OleDb;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
namespace CityServer.VALVORIO.DAL
{
    /// <summary>
    /// Has no fields, so calls share nothing except the folders on disk.
    /// </summary>
    public class StaticsOper
    {
        /// <summary>
        /// 获取管网运维部月报表信息
        /// </summary>
        /// <param name="dateFrom">派单时间开始</param>
        /// <param name="dateTo">派单时间结束</param>
        /// <param name="info">上报区域或接收部门-如管网、燃气二队</param>
        /// <returns></returns>
        public List<PipesOMSMonthStaticModal> PipesOMSMonthStaticInfo(string dateFrom, string dateTo, string info,out string errMsg,out string statusCode)
        {
            errMsg = "";
            // The status stays "0000" unless the query reports an error.
            statusCode = "0000";
            List<PipesOMSMonthStaticModal> pmList = new List<PipesOMSMonthStaticModal>();
            string sql = getPipesOMSMonthStaticInfoSql(dateFrom, dateTo, info);
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // A non-empty errMsg from the query marks failure: the message gets a prefix and the
            // status becomes 1008.
            if (errMsg != "")
            {
                errMsg = "获取信息失败！" + errMsg;
                statusCode = "1008";
            }
            foreach (DataRow row in dt.Rows)
            {
                PipesOMSMonthStaticModal pm = new PipesOMSMonthStaticModal();
                // Values are read by column name, so this mapping, unlike the export, does not
                // depend on the column order of the query.
                pm.eventNo = DBTool.ToString(row["事件编号"]);
                // The dispatch and completion times are reduced to a year-month-day string, which
                // drops the time of day.
                pm.sendTime = Convert.ToDateTime(row["派单时间"]).ToString("yyyy-MM-dd");
                pm.repairTime = Convert.ToDateTime(row["办结时间"]).ToString("yyyy-MM-dd");
                pm.repairAddress = DBTool.ToString(row["维修地址"]);
                pm.pipeNum = DBTool.ToString(row["管段口径"]);
                // Photo columns can hold a comma-separated list, and only the first entry is kept:
                // "a.jpg,b.jpg" gives "a.jpg", and a value without a comma is kept whole.
                pm.beforePicture = DBTool.ToString(row["现场图片"]).Split(',')[0];
                pm.afterPicture = DBTool.ToString(row["修后照片"]).Split(',')[0];
                pm.area = DBTool.ToString(row["上报区域"]);
                pm.position = DBTool.ToString(row["漏水部位"]);
                pm.material = DBTool.ToString(row["管材"]);
                pm.reason = DBTool.ToString(row["漏水原因"]);
                pm.sendDept = DBTool.ToString(row["派单部门"]);
                pm.reciveDept = DBTool.ToString(row["接收部门"]);
                pmList.Add(pm);
            }
            return pmList;
        }

        /// <summary>
        /// 管网运维部月报表统计信息拼接SQL语句
        /// </summary>
        private string getPipesOMSMonthStaticInfoSql(string dateFrom, string dateTo, string info)
        {
            // rowIndex numbers each case's flow records newest first by ID0, and feedIndex numbers
            // each work order's feedback rows newest first by ID. The later filters keep only
            // number 1, so a work order yields one row even when it has several flow records or
            // feedbacks. The joins require an active flow (流程状态=1) that has a node named 现场维修.
            // Only events in state 已处理 whose 是否删除 is not 1, or is null, qualify.
            string infoSql = @"select * from (select t.*,feedback.管段口径,feedback.现场照片 修后照片,feedback.漏水部位,feedback.管材,feedback.漏水原因,row_number() OVER(partition BY  feedback.工单编号 ORDER BY feedback.ID DESC) feedIndex 
                        from (select eve.事件编号,statu.工单编号,eve.派单时间,done.办结时间,eve.维修地址,eve.现场图片,eve.上报区域,eve.派单部门,eve.接收部门,row_number() OVER(partition BY done.案件编号 ORDER BY done.ID0 DESC) rowIndex 
                        from 管网运维部派单信息表 eve 
                        join 工单流程状态表 statu on statu.事件编号 = eve.事件编号
                        join LANDFLOWGLOB done on done.案件编号 = statu.工单编号
                        join FLOWCTRLTBL flow on flow.流程名称 = done.案件名称 and flow.流程状态=1
                        join FLOWNODE node on flow.流程ID = node.流程ID and node.节点名称='现场维修'
                        where eve.事件状态='已处理' and (eve.是否删除<>1 or eve.是否删除 is null) ";
            // The date filter applies only when both bounds are given; with one bound missing
            // there is no date filter at all. Both ends are inclusive, and doubling single quotes
            // keeps a quote inside the value part of the string literal.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                infoSql += " and (eve.派单时间>='" + dateFrom.Replace("'", "''") + "' and eve.派单时间<='" + dateTo.Replace("'", "''") + "')";
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                // info is matched as a substring against either the receiving department or the
                // reported region, so "二队" matches any department whose name contains it.
                infoSql += " and (eve.接收部门 like '%" + info.Replace("'", "''") + "%' or eve.上报区域 like '%" + info.Replace("'", "''") + "%')";
            }
            // Closes the inner table t, which now also requires a completion time, then joins the
            // feedback rows and keeps the newest flow record and newest feedback.
            infoSql += @"and done.办结时间 is not null )t
                   join 维修处理反馈表 feedback on feedback.工单编号 =  t.工单编号
                   where t.rowIndex <= 1) t1
                   where t1.feedIndex<=1";
            // This list fixes 13 columns in order. The export reads them by index against its
            // reportHead array, so indexes 1 and 2 must stay the two date columns, and a
            // reordering on either side puts data under the wrong headers.
            string sql = "select 事件编号,派单时间,办结时间,维修地址,管段口径,现场图片,修后照片,上报区域,漏水部位,管材,漏水原因,派单部门,接收部门 from (" + infoSql + ")s";
            return sql;
        }


        /// <summary>
        /// 导出月报表统计信息
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="info"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public string ExportPipesOMSMonthStaticInfo(string dateFrom, string dateTo, string info, out string errMsg, out string statusCode)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = getPipesOMSMonthStaticInfoSql(dateFrom,dateTo,info);
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // Photo files are looked up under BufFile\OutFiles\UploadFiles in the folder two
            // levels above the application base directory, with the stored picture name appended.
            string path = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";
            try
            {
                string serverPath = "";
                // Each call gets its own GUID folder, because the file name inside it is always
                // the same.
                string guid = System.Guid.NewGuid().ToString();
                string url = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + guid;
                try
                {
                    serverPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + url;
                    if (!Directory.Exists(serverPath))
                    {
                        Directory.CreateDirectory(serverPath);
                    }
                }
                catch
                {
                    // The code and message are set before the rethrow, and the outer catch
                    // replaces only a "0000" status, so "2004" reaches the caller.
                    statusCode = "2004";
                    errMsg = "获取或创建下载目录失败";
                    throw new Exception(errMsg);
                }
                string fileName = @"管网运维部月报表";
                // Strips characters Windows forbids in file names; the fixed title contains none
                // of them.
                fileName = fileName.Replace("/", "").Replace("\\", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("<", "").Replace(">", "").Replace("|", "").Replace("\"", "");
                string xlsFile = serverPath + "\\" + fileName + ".xls";
                //创建工作簿
                HSSFWorkbook workbook = new HSSFWorkbook();//创建一个xls文件 
                NPOI.HPSF.DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "PeldaviaCyber";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "PeldaviaCyber"; //填加xls文件作者信息  
                si.LastAuthor = "PeldaviaCyber"; //填加xls文件最后保存者信息  
                si.CreateDateTime = DateTime.Now;//填加xls文件创建时间   
                //将DocumentSummaryInformation对象实体，写入到Excel文档对象中 
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si; //将Summ...Information对象实体，写入到Excel文档对象中
                HSSFSheet sheet1 = workbook.CreateSheet("Sheet1") as HSSFSheet;
                var cellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                var format = workbook.CreateDataFormat() as HSSFDataFormat;
                // "@" is Excel's text format, and it is set below as the default style of each of
                // the 13 columns.
                cellStyle.DataFormat = format.GetFormat("@");//格式为文本
                string[] reportHead = new string[] { "通知单编号", "派单时间", "维修时间", "地点（路段）", "管 径", "修前照片", "修后照片", "片区", "漏水部位", "材料", "漏水原因", "派单部门", "接收部门" };
                for (int i = 0; i < reportHead.Length; i++)
                {
                    workbook.GetSheet("Sheet1").SetDefaultColumnStyle(i, cellStyle);//设置为excel文本类型
                }
                HSSFPatriarch patriarch = sheet1.CreateDrawingPatriarch() as HSSFPatriarch;
                //设置表头
                if (reportHead != null)
                {
                    for (int i = 0; i < reportHead.Length; i++)
                    {
                        //设置首行
                        if (sheet1.GetRow(0) == null)
                            sheet1.CreateRow(0);
                        // Row 0 is created on the first pass only, and each header cell gets its
                        // own bold style.
                        ICell PRowCell0 = sheet1.GetRow(0).CreateCell(i);
                        PRowCell0.SetCellValue(reportHead[i]);
                        var Pcs = workbook.CreateCellStyle() as HSSFCellStyle;
                        var PFont = workbook.CreateFont() as HSSFFont;
                        PFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                        Pcs.SetFont(PFont);
                        sheet1.GetRow(0).GetCell(i).CellStyle = Pcs;//加粗标题
                        // Width is counted in 1/256 of a character, so 6400 is 25 characters.
                        sheet1.SetColumnWidth(i, 6400);
                    }
                    //出表
                    int picWidthX = 1;
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        // Data row j goes to sheet row j+1, below the header.
                        int tempRow = j + 1;
                        for (int k = 0; k < reportHead.Length; k++)
                        {
                            //创建数据行
                            if (sheet1.GetRow(tempRow) == null)
                                sheet1.CreateRow(tempRow);
                            // Reads by position: k is both the table column and the index into
                            // reportHead.
                            var value = DBTool.ToString(dt.Rows[j][k]);
                            if (k == 1 || k == 2) {
                                // Columns 1 and 2, the dispatch and completion times, are parsed
                                // and rewritten as a short date in the server's current culture.
                                value = Convert.ToDateTime(value).ToShortDateString().ToString();
                            }
                            //判断图片格式进入，该列为图片格式
                            if (value != "")
                            {
                                // Only the two photo columns with a non-empty value embed an
                                // image; every other cell falls through to a plain text value.
                                if (reportHead[k].Equals("修前照片") || reportHead[k].Equals("修后照片"))
                                {
                                    //创建,先创建列为求出图片的宽高，大于图片宽高
                                    var xx=sheet1.GetRow(tempRow).CreateCell(k);
                                    //根据前面的设置创建图片   
                                    var anchor = new HSSFClientAnchor(10, 10, 1010, 240, k, tempRow, k, tempRow) as HSSFClientAnchor;
                                    sheet1.SetColumnWidth(k, 6400 * picWidthX);
                                    byte[] bytes=null;
                                    // Takes the first entry of a comma-separated list and appends
                                    // it to the upload folder.
                                    string possiblePath = path + value.Split(',')[0];
                                    if (!File.Exists(possiblePath))
                                    {
                                        // If the file is missing, the cell gets no value and the
                                        // row keeps its default height.
                                        continue;
                                    }
                                    // Quality 10 on the 0–100 JPEG scale keeps the workbook small.
                                    bytes = CompressImg(possiblePath, 10);
                                    int pictureIdx = workbook.AddPicture(bytes, PictureType.JPEG);
                                    // HSSF anchor offsets run 0–1023 across a cell and 0–255 down
                                    // it, so 10..1023 by 10..240 fits the picture inside cell (k,
                                    // tempRow) with a small margin.
                                    anchor = new HSSFClientAnchor(10, 10, 1023, 240, k, tempRow, k, tempRow) as HSSFClientAnchor;
                                    var pict = patriarch.CreatePicture(anchor, pictureIdx) as HSSFPicture;
                                    // 1600 twips is 80 points; the height is set only on rows
                                    // where a picture was embedded.
                                    sheet1.GetRow(tempRow).Height = 1600;//设置固定行高
                                    continue;
                                }
                            }
                            //写入信息内容
                            sheet1.GetRow(tempRow).CreateCell(k).SetCellValue(value);
                        }
                    }
                }
                var sw = new FileStream(xlsFile, FileMode.Create);
                workbook.Write(sw);
                sw.Close();
                statusCode = "0000";
                errMsg = "";
                // Returns the folder part without the base, e.g.
                // "/BufFile/OutFiles/DownLoadFiles/ExportExcel/<guid>/管网运维部月报表.xls".
                return  (url + "\\" + fileName + ".xls").Replace("\\","/");
            }
            catch (Exception ex)
            {
                // On failure the caller gets "" and a failure statusCode; a failure without a more
                // specific code is reported as "0001".
                if (statusCode == "0000")
                {
                    statusCode = "0001";
                    errMsg = "导出失败" + ex.Message;
                }
                return "";
            }
        }

        //压缩图片
        public static byte[] CompressImg(string possiblePath, long value)
        {

            // A quality of 0 or below becomes 80; values above 100 pass through unchanged.
            if (value <= 0)
            {
                value = 80;
            }
            byte[] bytes;
            // The using block disposes the bitmap once it has been encoded.
            using (System.Drawing.Bitmap myBitMap = new System.Drawing.Bitmap(possiblePath))
            {
                System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
                System.Drawing.Imaging.EncoderParameter myEncoderParameter = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, value);
                myEncoderParameters.Param[0] = myEncoderParameter;
                System.Drawing.Imaging.ImageCodecInfo myImageCodecInfo = GetEncoderInfo(System.Drawing.Imaging.ImageFormat.Jpeg);
                var stream = new MemoryStream();
                myBitMap.Save(stream, myImageCodecInfo, myEncoderParameters);
                myEncoderParameter.Dispose();
                myEncoderParameters.Dispose();
                // After rewinding, the whole stream is copied into an array of exactly its length.
                bytes = new byte[stream.Length];
                stream.Position = 0;
                stream.Read(bytes, 0, (int)stream.Length);
                stream.Close();
            }
            return bytes;
        }
        private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(System.Drawing.Imaging.ImageFormat imageformat)
        {
            // Searches the codec list for the entry whose FormatID equals the format's Guid, and
            // returns null if none matches.
            System.Drawing.Imaging.ImageCodecInfo[] ImageEncoders = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders();
            foreach (System.Drawing.Imaging.ImageCodecInfo ImageEncoder in ImageEncoders)
            {
                if (ImageEncoder.FormatID == imageformat.Guid)
                {
                    return ImageEncoder;
                }
            }
            return null;
        }
    }
}
