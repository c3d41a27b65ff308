/*
 * Builds an .xls periodic inspection report for one drainage device type and returns its relative
 * download path, and reads the inverted-siphon inspection records as entity objects. The export
 * first creates a unique output folder and the NPOI cell styles. It then pulls every matching
 * record through GetDrainageFacilityList and lays them out two per printed block. Each block has a
 * title, a unit/date line, a two-row header, the record rows and a signature footer, and photos
 * are embedded from the upload folder. Status codes and error text come back through out
 * parameters rather than exceptions; both methods return an empty list on failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
//using Com.ESRI.JSON;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.MapServer;
using CityServer.OMS;
//using Json;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
//using Peldavia.Database;
//using Peldavia.MapGISCitySvrRef;
//using Peldavia.MapGISCitySvrRef.CaseManagementService;
//using Peldavia.MapGISCitySvrRef.PatrolTaskService;
//using Peldavia.MapGISCitySvrRef.Stat;
//using Peldavia.MapGISCitySvrRef.Stat.Publin;
//using Peldavia.MapGISCitySvrRef.Stat.Thematic;
//using Peldavia.MapGISCitySvrRefCommon.PatrolTaskService;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {

        /// <summary>
        /// 导出排水设施定期检查记录
        /// </summary>
        public List<string> ExportDrainageFacilityUrl(string dateFrom,string dateTo,string location,string department,string patrolMan,string isDisease,string deviceType,out string statusCode,out string errMsg)
        {
            // "0000" is the success code; it can be overwritten by the record query or by the
            // catch block, which sets "13002".
            statusCode = "0000";

            errMsg = "";

            List<string> urlList = new List<string>();


            string dirPath = "";

          
            // A fresh GUID folder per call keeps concurrent exports from overwriting each other's
            // file, since the workbook file name itself is fixed per device type.
            string fileName = Guid.NewGuid().ToString();


            // The same relative folder is used twice: appended to the physical root for writing,
            // and returned as the URL, so both must stay in sync.
            string createDir = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\"+fileName;

            // The physical root is reached by applying GetParent twice from the application base
            // directory; the upload folder below is resolved the same way.
            dirPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + createDir;


            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
     

            // The default name covers device types other than 管道 and 闸阀; those two get their own
            // file names below.
            string outFile = dirPath + @"\排水设施定期检查记录表.xls";

            string outUrl = createDir + @"\排水设施定期检查记录表.xls";

            if(deviceType.Equals("管道"))
            {
                outFile = dirPath + @"\管道定期检查记录表.xls";

                outUrl = createDir + @"\管道定期检查记录表.xls";
            }

            if (deviceType.Equals("闸阀"))
            {
                outFile = dirPath + @"\闸阀定期检查记录表.xls";

                outUrl = createDir + @"\闸阀定期检查记录表.xls";
            }


            // Photo paths stored in the records are relative file names that get appended directly
            // to this folder, so it must keep its trailing backslash.
            string imgPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName+@"\BufFile\OutFiles\UploadFiles\";

            try
            {
                HSSFWorkbook xwork = new HSSFWorkbook();

                #region 表头及样式

                    //创建摘要  
                    xwork.DocumentSummaryInformation = PropertySetFactory.CreateDocumentSummaryInformation();
                    // Document summary properties only affect the file's metadata, not any cell
                    // content.
                    xwork.DocumentSummaryInformation.Company = "TalsaRa";
                    xwork.SummaryInformation = PropertySetFactory.CreateSummaryInformation();
                    xwork.SummaryInformation.Author = "TalsaRa";                  //填加xls文件作者信息
                    xwork.SummaryInformation.LastAuthor = "TalsaRa";              //填加xls文件最后保存者信息  
                    xwork.SummaryInformation.CreateDateTime = DateTime.Now;      //填加xls文件创建日期
                    //表头样式

                    HSSFCellStyle style = (HSSFCellStyle)xwork.CreateCellStyle();

                    // A bold 12-point font for the column header labels, shared through the style
                    // below.
                    HSSFFont TitlefontStyle = (HSSFFont)xwork.CreateFont();

                    TitlefontStyle.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                    TitlefontStyle.FontName = "宋体";
                    TitlefontStyle.FontHeightInPoints = 12;
                    //执行样式
                    style.Alignment = HorizontalAlignment.Center;
                    style.VerticalAlignment = VerticalAlignment.Center;
                    style.WrapText = true;
                    style.SetFont(TitlefontStyle);



                    //边框-细黑线
                    HSSFCellStyle HeaderLabelStyle = style;
                    // HeaderLabelStyle and HeaderStyle are the same object as style, not copies,
                    // so these two lines set all four thin borders on style itself.
                    HSSFCellStyle HeaderStyle = style;
                    style.BorderBottom = style.BorderLeft = BorderStyle.Thin;
                    HeaderStyle.BorderRight = HeaderLabelStyle.BorderTop = BorderStyle.Thin;



                    // TitleStyle is cloned after the borders are set, so it inherits them and only
                    // changes alignment to left for the unit/date and signer lines.
                    HSSFCellStyle TitleStyle = (HSSFCellStyle)xwork.CreateCellStyle();
                    TitleStyle.CloneStyleFrom(style);
                    TitleStyle.Alignment = HorizontalAlignment.Left;


                    //合计列样式              
                    HSSFCellStyle LineStyle = (HSSFCellStyle)xwork.CreateCellStyle();

                    // LineStyle and LineStyle1 are built from style with a grey fill, and
                    // LineStyle1 drops the borders; neither is assigned to a cell in this method.
                    LineStyle.CloneStyleFrom(style);

                    LineStyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;
                    LineStyle.FillPattern = FillPattern.LeastDots;
                    LineStyle.FillBackgroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;


                    HSSFCellStyle LineStyle1 = (HSSFCellStyle)xwork.CreateCellStyle();
  

                    LineStyle1.CloneStyleFrom(LineStyle);
              
                    LineStyle1.BorderBottom = LineStyle1.BorderLeft =  BorderStyle.None;
                    LineStyle1.BorderRight = LineStyle1.BorderTop = BorderStyle.None;


                    //下边样式    

                    HSSFCellStyle UnderlineStyle = (HSSFCellStyle)xwork.CreateCellStyle();


                    // A 10-point font with no bold, used for header cells and record cells via
                    // UnderlineStyle.
                    HSSFFont underFontStyle = (HSSFFont)xwork.CreateFont();

                    underFontStyle.FontName = "仿宋";
                    underFontStyle.FontHeightInPoints = 10;



                    UnderlineStyle.BorderBottom = UnderlineStyle.BorderLeft = BorderStyle.Thin;
                    UnderlineStyle.BorderRight = UnderlineStyle.BorderTop = BorderStyle.Thin;

                    UnderlineStyle.WrapText = true;


                    //执行样式
                    UnderlineStyle.Alignment = HorizontalAlignment.Center;
                    UnderlineStyle.VerticalAlignment = VerticalAlignment.Center;
                    UnderlineStyle.SetFont(underFontStyle);


                    HSSFCellStyle UnderlineStyle1 = (HSSFCellStyle)xwork.CreateCellStyle();

                    // UnderlineStyle1 copies UnderlineStyle and removes all borders; this method
                    // never assigns it to a cell.
                    UnderlineStyle1.CloneStyleFrom(UnderlineStyle);


                    //取消边框线
                    UnderlineStyle1.BorderBottom = UnderlineStyle1.BorderLeft = BorderStyle.None;
                    UnderlineStyle1.BorderRight = UnderlineStyle1.BorderTop = BorderStyle.None;


                    //标题样式    

                    HSSFCellStyle toplineStyle = (HSSFCellStyle)xwork.CreateCellStyle();

                    // A 20-point font used for the large report title at the top of each block.
                    HSSFFont toplineFontStyle = (HSSFFont)xwork.CreateFont();

                    toplineFontStyle.FontName = "黑体";
                    toplineFontStyle.FontHeightInPoints = 20;
         


                    //边框线

                    toplineStyle.BorderBottom = toplineStyle.BorderLeft = BorderStyle.None;
                    toplineStyle.BorderRight = toplineStyle.BorderTop = BorderStyle.None;

                    toplineStyle.WrapText = true;


                    //执行样式
                    toplineStyle.Alignment = HorizontalAlignment.Center;
                    toplineStyle.VerticalAlignment = VerticalAlignment.Center;

                    toplineStyle.SetFont(toplineFontStyle);

                #endregion

                #region 写表格

                {
                    // listIndex is the next free sheet row; every block writer advances it by
                    // exactly the number of rows it creates or merges.
                    int listIndex = 0;

                    string exportType = "";

                    string titleMessage = "";
                    // exportType names the sheet and titleMessage fills the title; for device
                    // types other than 管道 or 闸阀 both stay empty.
                    if (deviceType.Equals("管道"))
                    {
                        exportType = "详表-管道";
                        titleMessage = "排水设施定期检查记录表\n(详表二:管道)";
                    }

                    if (deviceType.Equals("闸阀"))
                    {
                        exportType = "详表-闸阀";
                        titleMessage = "排水设施定期检查记录表\n(详表三:闸阀)";
                    }


                    // The sheet name must match exportType exactly, because the drawing patriarch
                    // below looks the sheet up again by that name.
                    HSSFSheet xsheet = (HSSFSheet)xwork.CreateSheet(exportType);


                    int allCount = 0;

                    // Zero page size and index are passed so the whole result set comes back; in
                    // the paged queries shown here that combination skips paging. This call also
                    // overwrites statusCode and errMsg.
                    List<DrainageFacilityPatrolInfo> patrolList = GetDrainageFacilityList(0, 0, dateFrom, dateTo, location, department, patrolMan, isDisease, deviceType, out allCount, out statusCode, out errMsg);


                    // One drawing patriarch per sheet holds every embedded picture; each photo is
                    // attached to it with its own anchor.
                    HSSFPatriarch patriarch =  (HSSFPatriarch)((HSSFSheet)xwork.GetSheet(exportType)).CreateDrawingPatriarch();


                 


                    //列宽
                    for (int i = 0; i < 10; i++)
                    {
                        xsheet.SetColumnWidth(i, 3272);
                    }

                    // Records are laid out in pairs. An even index opens a new block with its
                    // title and header, and an odd index or the last record closes it with a
                    // footer.
                    for (int i = 0; i < patrolList.Count; i++)
                    {


                        // Trace with three records: i=0 takes the title at rows 0–3, unit/date at
                        // 4, header at 5–6 and the record at 7; i=1 takes the record at 8 and the
                        // footer at 9; i=2 starts again with the title at 10–13.
                        if (i % 2 ==0)
                        {
                            xsheet.CreateRow(listIndex);
                            xsheet.GetRow(listIndex).Height = 440;
                            xsheet.GetRow(listIndex).CreateCell(0).CellStyle = toplineStyle;
                            xsheet.GetRow(listIndex).GetCell(0).SetCellValue(titleMessage);

                            // The title cell is merged across four rows and all ten columns, which
                            // is why listIndex then jumps by 4.
                            xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex + 3, 0, 9));
                            xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex + 3, 0, 9), BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                            listIndex +=4;


                            // The unit/date line is a single row merged across all ten columns,
                            // using the left-aligned TitleStyle.
                            xsheet.CreateRow(listIndex);
                            xsheet.GetRow(listIndex).Height = 480;
                            xsheet.GetRow(listIndex).CreateCell(0).CellStyle = TitleStyle;
                            xsheet.GetRow(listIndex).GetCell(0).SetCellValue("填报单位：                                                                          填报时间：");
                            xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex, 0, 9));
                            xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex, 0, 9), BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);

                            listIndex++;

                            //写标题
                            xsheet.CreateRow(listIndex);
                            // Only the first header row is created; each label is merged down into
                            // the following row, so listIndex advances by 2 afterwards.
                            xsheet.GetRow(listIndex).Height = 1200;

                            for (int j = 0; j < 10; j++)
                            {
                                xsheet.GetRow(listIndex).CreateCell(j).CellStyle = UnderlineStyle;
                            }
                            xsheet.GetRow(listIndex).GetCell(0).SetCellValue("序号");
                            xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex + 1, 0, 0));
                            xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex + 1, 0, 0), BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                            xsheet.GetRow(listIndex).GetCell(1).SetCellValue("位置");
                            xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex + 1, 1, 1));
                            xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex + 1, 1, 1), BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                            xsheet.GetRow(listIndex).GetCell(2).SetCellValue("编号");
                            xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex + 1, 2, 2));
                            xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex + 1, 2, 2), BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                            xsheet.GetRow(listIndex).GetCell(3).SetCellValue("病害");
                            xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex + 1, 3, 3));
                            xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex, 3, 3), BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                            xsheet.GetRow(listIndex).CreateCell(4).CellStyle = UnderlineStyle;

                            xsheet.GetRow(listIndex).GetCell(4).SetCellValue("照片");
                            // The photo column spans columns 4 and 5, which matches the record-row
                            // merge and the picture anchor below.
                            xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex + 1, 4, 5));
                            xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex + 1, 4, 5), BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                            xsheet.GetRow(listIndex).GetCell(6).SetCellValue("检查人员");
                            xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex + 1, 6, 6));
                            xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex + 1, 6, 6), BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                            xsheet.GetRow(listIndex).GetCell(7).SetCellValue("检查时间");
                            xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex + 1, 7, 7));
                            xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex + 1, 7, 7), BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                            xsheet.GetRow(listIndex).GetCell(8).SetCellValue("处置建议");
                            xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex + 1, 8, 8));
                            xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex + 1, 8, 8), BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);


                            xsheet.GetRow(listIndex).GetCell(9).SetCellValue("备注");
                            xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex + 1, 9, 9));
                            xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex + 1, 9, 9), BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);


                            // After the header, listIndex points at the first record row of the
                            // block.
                            listIndex += 2;
                        }




                        //内容项
                        xsheet.CreateRow(listIndex);
                        // Record rows are tall so an embedded photo fits inside the row.
                        xsheet.GetRow(listIndex).Height = 3000;

                        for (int j = 0; j < 10; j++)
                        {
                            xsheet.GetRow(listIndex).CreateCell(j).CellStyle = UnderlineStyle;
                        }
                        //序号
                        xsheet.GetRow(listIndex).GetCell(0).SetCellValue(i + 1);

                        // The serial number is i + 1, so it counts across the whole report rather
                        // than restarting in each block.
                        xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex, 0, 0));
                        xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex, 0, 0), BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                        //位置
                        xsheet.GetRow(listIndex).GetCell(1).SetCellValue(patrolList[i].位置);

                        //编号
                        xsheet.GetRow(listIndex).GetCell(2).SetCellValue(patrolList[i].编号);


                        //病害
                        xsheet.GetRow(listIndex).GetCell(3).SetCellValue(patrolList[i].病害);

                        //写图片

                        if (!string.IsNullOrWhiteSpace(patrolList[i].照片) )
                        {
                            // Only the first comma-separated entry of 照片 is embedded; the file is
                            // read from imgPath plus that name.
                            var ptList = patrolList[i].照片.Split(',');

     
                            try
                            {
                                byte[] imgBytes = File.ReadAllBytes(string.Format("{0}{1}", imgPath, patrolList[i].照片.Split(',')[0]));



                                // The bytes are registered as JPEG whatever the actual file format
                                // is.
                                int pictureIdx = (int)xwork.AddPicture(imgBytes, PictureType.JPEG);

                                // The anchor starts in column 4 and ends in column 5 on the same
                                // row. The offsets are in HSSF units (0–1023 across a column,
                                // 0–255 down a row), so the picture fills most of the merged photo
                                // cell.
                                HSSFClientAnchor anchor = new HSSFClientAnchor(10, 10, 1010, 240, 4, listIndex, 5, listIndex);




                                HSSFPicture xpicture = (HSSFPicture)patriarch.CreatePicture(anchor, pictureIdx);

                            }
                            catch (Exception ex)
                            {
                                // If the photo can't be read or added, the loop moves on to the
                                // next record, so the rest of this row is not written.
                                continue;
                            }




                        }

                        // Columns 4 and 5 are merged for every record row, whether or not a photo
                        // was embedded.
                        xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex, 4, 5));

                        //检查人员
                        xsheet.GetRow(listIndex).GetCell(6).SetCellValue(patrolList[i].检查人员);

                        //检查时间
                        xsheet.GetRow(listIndex).GetCell(7).SetCellValue(patrolList[i].检查时间);


                        //处置建议
                        xsheet.GetRow(listIndex).GetCell(8).SetCellValue(patrolList[i].处置建议);


                        //备注
                        xsheet.GetRow(listIndex).GetCell(9).SetCellValue(patrolList[i].备注);



                        // The row pointer advances before the footer check so the footer lands
                        // directly below the last record of the block.
                        listIndex ++;

                        // The second clause closes a block that holds only one record, when the
                        // total count is odd.
                        if(i % 2 == 1 || (i + 1) == patrolList.Count)
                        {
                            xsheet.CreateRow(listIndex);
                            xsheet.GetRow(listIndex).Height = 480;
                            xsheet.GetRow(listIndex).CreateCell(0).CellStyle = TitleStyle;
                            xsheet.GetRow(listIndex).GetCell(0).SetCellValue("填表人：                                                                             审核人：");
                            xsheet.AddMergedRegion(new CellRangeAddress(listIndex, listIndex, 0, 9));

                            xsheet.SetEnclosedBorderOfRegion(new CellRangeAddress(listIndex, listIndex, 0, 9), BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                            // The footer's row index is handed to SetPageSymbol, which runs once
                            // per block.
                            SetPageSymbol(xsheet, listIndex);






                            listIndex++;
                        }





                    }
                    //设置打印格式
                    SetPrintStyle(xsheet);
                }



                #endregion

                //创建文件
                FileStream fs = new FileStream(outFile, FileMode.Create);
                // The file is written only after the whole sheet is built; any exception before
                // this point leaves no file and returns an empty list.
                xwork.Write(fs);
                fs.Close();

                // The returned entry is the relative path under the physical root, not the file
                // system path.
                urlList.Add(outUrl);
            }
            catch (Exception ex)
            {
                // "13002" replaces whatever status the record query set, and errMsg carries the
                // exception text.
                statusCode = "13002";
                errMsg = ex.Message;
            }


            return urlList;
        }





        /// <summary>
        /// 获取倒虹管定期巡检列表
        /// </summary>
        public List<InvertedSiphonPatrolInfo> GetInvertedSiphonInfoList(int pageSize, int pageIndex , string dateFrom, string dateTo, string location, string department, string patrolMan , string isDisease, out int totalNum, out string statusCode, out string errMsg)
        {
            // Defaults to success with a zero total; the database error path below resets both
            // status and message.
            statusCode = "0000";

            errMsg = "";

            totalNum = 0;


            string sql = "";

            List<InvertedSiphonPatrolInfo> returnList = new List<InvertedSiphonPatrolInfo>();

            // "where 1=1" lets GetConditionSql append its clauses, each starting with "and",
            // without a special case for the first clause.
            sql = "select * from 倒虹管定期检查记录表 where 1=1 ";

            // The device-type argument is passed empty because the table already holds only this
            // record kind.
            sql += GetConditionSql(dateFrom, dateTo, "", location, department, patrolMan, isDisease);




            // The total is counted on the unpaged query so callers get the full match count even
            // when only one page is returned.
            totalNum  = DataBaseHelper.GetRecordCount(sql, out errMsg);

            if (pageSize > 0 && pageIndex > 0)
            {
                //分页
                int start = pageSize * (pageIndex - 1) + 1;

                // Bounds are one-based: pageSize 10 and pageIndex 2 give start 11 and end 21,
                // which GetPagedQuerySql2 turns into a query ordered by ID.
                int end = pageSize * (pageIndex) + 1;

                // The true flag goes with ID as the order column, and the unpaged branch below
                // orders by ID descending.
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "ID", start, end, true);
            }
            else
            {
                //正常查询
                sql += " order by ID desc";
            }


            // errMsg from the count query is overwritten here, so only this query's error decides
            // the status.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            // A null table or any error text is reported as "1008" with a fixed message, and an
            // empty list is returned.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {

                statusCode = "1008";

                errMsg = "数据库查询错误！";

                return returnList;
            }


            //解析
            if (dt.Rows.Count > 0)
            {
                // Column names differ from property names in places: 拍照 fills 照片, and 反馈人 and 反馈时间
                // fill 检查人员 and 检查时间.
                foreach (DataRow row in dt.Rows)
                {
                    InvertedSiphonPatrolInfo pInfo = new InvertedSiphonPatrolInfo();


                    pInfo.ID = DBTool.ToInt(row["ID"]);

                    pInfo.位置 = DBTool.ToString(row["位置"]);

                    pInfo.上游井号 =  DBTool.ToString(row["上游井号"]);

                    pInfo.下游井号 = DBTool.ToString(row["下游井号"]);

                    pInfo.水位差 = DBTool.ToDouble(row["水位差"]);

                    pInfo.GIS坐标 = DBTool.ToString(row["GIS坐标"]);

                    pInfo.病害 = DBTool.ToString(row["病害"]);

                    pInfo.照片 = DBTool.ToString(row["拍照"]);

                    pInfo.检查人员  = DBTool.ToString(row["反馈人"]);

                    // The time is converted to a date string, so callers receive text rather than
                    // a DateTime.
                    pInfo.检查时间 = DBTool.ToDateString(row["反馈时间"]);

                    pInfo.备注 = DBTool.ToString(row["备注"]);

                    returnList.Add(pInfo);

                }
            }


            // Rows come back in the order of the SQL query; nothing is re-sorted here.
            return returnList;
        }





    }


}
