/*
 * Reads the first sheet of an attendance export (.xlsx) into a DataTable, using the header row as
 * column names. It then walks the rows in sheet order and, for each person, sums minutes arrived
 * before 8:30 and left after 18:30 on workdays. Those minutes are grouped into weeks, and each
 * week over three hours adds two points. The result holds one summary line per person, or a single
 * error message. Weeks and people are detected only by changes between consecutive rows, so the
 * sheet must be grouped by person and ordered by date.
 */
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace CityServer.CaseCenter.DAL
{
    public class WorkTimeOper
    {
        /// <summary>
        /// 读取考勤机导出的excel,计算月度加班时间
        /// </summary>
        /// <param name="fileName">考勤异常明细的Excel名称必须为该名称</param>
        /// <param name="month">计算的月份，格式为yyyy-MM</param>
        public List<string> CaculateOutWorkTime(string fileName,string month,string userName)
        {
            List<string> lr = new List<string>();
            // month is matched as a substring of each row's date text, so it must use the yyyy-MM
            // shape that the date cells are rewritten into.
            if (string.IsNullOrWhiteSpace(month))
            {
                lr.Add("查询月份不能为空，格式为yyyy-MM");
                return lr;
            }
            if (string.IsNullOrWhiteSpace(fileName))
            {
                fileName = "考勤明细.xlsx";
            }
            string result = "";
            // The buffer folders are built from the directory two GetParent steps above the
            // application base directory.
            string rootPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
            string BufFilePath = rootPath + @"\BufFile\";
            string upLoadPath = BufFilePath + @"OutFiles\UpLoadFiles\";
            string filePath = upLoadPath + fileName;
            // The upload folder is tried first, then BufFile itself; IsUnderFolder rejects names
            // such as "..\x" that resolve outside the folder, and both failed paths go into the
            // message.
            if (!IsUnderFolder(filePath, upLoadPath) || !File.Exists(filePath))
            {
                result+=filePath + "未找到该路径对应的文件";
                filePath = BufFilePath + fileName;
                if (!IsUnderFolder(filePath, BufFilePath) || !File.Exists(filePath))
                {
                    result += filePath + "未找到该路径对应的文件";
                    lr.Add(result);
                    return lr;
                }                
            }
            DataTable dtable = new DataTable();
            try
            {
                // This empty workbook is only a placeholder and is replaced by the one read from
                // the stream.
                XSSFWorkbook work = new XSSFWorkbook();
                using (FileStream stm = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    work = new XSSFWorkbook(stm);      //Excel的版本为2007及以上
                }
                //获得表
                int sheetIndex = 0;
                // The loop bound of 1 means only the first sheet is ever read.
                while (sheetIndex < 1)
                {
                    var sheet = work.GetSheetAt(sheetIndex);
                    string sheetName = sheet.SheetName;
                    System.Collections.IEnumerator rows = sheet.GetRowEnumerator();
                    XSSFRow headerRow;
                    try
                    {
                        // An empty sheet throws on reading the first row; the catch moves past the
                        // sheet, and dtable stays empty, giving the "获取数据失败" message.
                        rows.MoveNext();
                        headerRow = (XSSFRow)rows.Current;
                    }
                    catch
                    {
                        sheetIndex = sheetIndex + 1;
                        continue;//如果文件没数据的话，会出异常，直接跳出
                    }
                    int cellCount = 0;
                    // Column count comes from row 0, and every data row is read across that many
                    // cells, with extra cells ignored.
                    cellCount = sheet.GetRow(0).LastCellNum;//header 列

                    for (int j = 0; j < cellCount; j++)
                    {
                        string header = headerRow.GetCell(j).ToString().Trim(' ');
                        // Column names must be unique in a DataTable, so one repeated header ends
                        // the whole run with just that message.
                        if (!dtable.Columns.Contains(header))
                        {
                            dtable.Columns.Add(header);
                        }
                        else {
                            lr.Add(header + "列头重复");
                            return lr;
                        }

                    }

                    while (rows.MoveNext())
                    {
                        headerRow = (XSSFRow)rows.Current;

                        DataRow dataRow = dtable.NewRow();
                        for (int cl = 0, j = 0; cl < cellCount; cl++)
                        {
                            var cell = headerRow.GetCell(cl);
                            dataRow[j] = CityServer.Lawer.DBTool.ToString(cell);
                            // A cell whose text contains 月 is treated as a date cell, and its
                            // DateCellValue replaces the text in yyyy-MM-dd HH:mm:ss form, which
                            // both Convert.ToDateTime and the month check below can read.
                            if (CityServer.Lawer.DBTool.ToString(cell).Contains("月"))
                            {
                                DateTime cellDate = Convert.ToDateTime(headerRow.GetCell(cl).DateCellValue);
                                dataRow[j] = cellDate.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            j++;
                        }
                        dtable.Rows.Add(dataRow);
                    }
                    sheetIndex = sheetIndex + 1;
                }

                if (dtable == null || dtable.Rows.Count < 1)
                {
                    lr.Add("获取数据失败！");
                    return lr;
                }
                //计算考勤机的时间
                string curName="";
                string curText="";
                int weeks = 1;
                string weekText = "";
                double perTotMinute = 0;
                string preWorkDayType = "";
                int bonus = 0;
                foreach (DataRow dr in dtable.Rows)
                {
                    // Columns 姓名, 日期类型, 进门时间, 出门时间 and 日期 must exist in the header; a missing one
                    // throws and ends in the catch.
                    string name = CityServer.Lawer.DBTool.ToString(dr["姓名"]);
                    string dayType = CityServer.Lawer.DBTool.ToString(dr["日期类型"]);
                    string InTime = CityServer.Lawer.DBTool.ToString(dr["进门时间"]);
                    string OutTime = CityServer.Lawer.DBTool.ToString(dr["出门时间"]);
                    string date = CityServer.Lawer.DBTool.ToString(dr["日期"]);
                    if (!date.Contains(month))
                    {
                        continue;
                    }
                    // With a userName given, other people's rows are skipped and at most that
                    // person's line is produced.
                    if (!string.IsNullOrWhiteSpace(userName))
                    {
                        if (name!=userName)
                        {
                            continue;
                        } 
                    }
                    if (string.IsNullOrWhiteSpace(curText))
                        curText = name + "-------";
                    #region 
                    if (curName == "")
                    {
                        curName = name;
                    }
                    else if (curName != name)
                    {
                        // A person change closes the previous person's open workday week, appends
                        // their bonus total and resets every per-person counter before this row is
                        // counted.
                        if (preWorkDayType == "工作日")
                        {
                            weekText += Math.Round(perTotMinute / 60, 2) + " hour,";
                            if (Math.Round(perTotMinute / 60, 2) > 3)
                                bonus += 2;//每周3个小时统计分数加2分，计算绩效用
                            curText += weekText;
                        }
                        curText += "总加分：" + bonus;
                        lr.Add(curText);
                        curName = name;
                        curText = name + "-------";
                        weeks = 1;
                        // The label is preset here for later people, while the first person gets
                        // it lazily when their first workday is seen.
                        weekText = "第1周：";
                        perTotMinute = 0;
                        bonus = 0;
                        preWorkDayType = "";
                    }
                    
                    if (dayType == "工作日")
                    {
                        if(weekText=="")
                            weekText = string.Format("第{0}周：", weeks);
                        if (!string.IsNullOrWhiteSpace(InTime))
                        {
                            DateTime inDate = Convert.ToDateTime(InTime);
                            DateTime dtTime = Convert.ToDateTime(date);
                            // The normal times are built from the row's date at midnight: 8h + 30m
                            // gives 8:30, so arriving at 7:45 adds 45 minutes.
                            dtTime = dtTime.AddHours(8);
                            DateTime InNormalTime = dtTime.AddMinutes(30);//早晨8:30正常
                            if (inDate < InNormalTime)
                                perTotMinute += GetMinutes(InNormalTime, inDate);
                        }
                        if (!string.IsNullOrWhiteSpace(OutTime))
                        {
                            DateTime outDate = Convert.ToDateTime(OutTime);
                            DateTime dtTime = Convert.ToDateTime(date);
                            // Likewise 18h + 30m gives 18:30, so leaving at 20:00 adds 90 minutes;
                            // arrival and departure add to the same weekly total.
                            dtTime = dtTime.AddHours(18);
                            DateTime outNormalTime = dtTime.AddMinutes(30);//晚上18:30正常
                            if (outDate > outNormalTime)
                                perTotMinute += GetMinutes(outDate, outNormalTime);
                        }
                        
                    }
                    else{
                        // A week is closed on the first non-workday after a workday; a week that
                        // ends a person's rows without a rest day is closed at the next person or
                        // at the end of the data.
                        if (preWorkDayType == "工作日")
                        {
                            //工作日数据统计，每周一汇总统计加班时间
                            if (perTotMinute > 0)
                            {
                                // Minutes are shown as hours rounded to two places, and the bonus
                                // needs strictly more than 3: 200 minutes gives 3.33 and adds 2,
                                // while 180 gives 3.0 and adds nothing.
                                weekText += Math.Round(perTotMinute / 60, 2) + " hour,";
                                if (Math.Round(perTotMinute / 60, 2) > 3)
                                    bonus += 2;//每周3个小时统计分数加2分，计算绩效用
                            }
                            else
                            {
                                // A week with no extra time is still written, as "0 hour", so week
                                // numbers stay continuous.
                                weekText += perTotMinute + " hour,";
                            }
                            curText += weekText;

                            // The week number advances only when a week is closed, so it counts
                            // closed weeks per person, not calendar weeks.
                            weeks++;
                            weekText = "";
                            perTotMinute = 0;
                        }
                        
                    }
                    preWorkDayType = dayType;
                    #endregion
                }
                // After the last row, a person whose data ends on a workday still has an open
                // week, which is closed here the same way before their line is added.
                if (curText != "" && preWorkDayType == "工作日")
                {
                    weekText += Math.Round(perTotMinute / 60, 2) + " hour,";
                    if (Math.Round(perTotMinute / 60, 2) > 3)
                        bonus += 2;//每周3个小时统计分数加2分，计算绩效用
                    curText += weekText;
                }
                if(curText!="")
                    lr.Add(curText + "总加分：" + bonus);     
            }
            catch (Exception e)
            {
                lr.Add("程序异常：" + e.Message);
                return lr;
            }
            return lr;
        }

        /// <summary>
        /// Both paths are made absolute first, and the folder gets a trailing separator so a
        /// sibling such as "UpLoadFilesX" does not pass the prefix test; the comparison ignores
        /// case, and any path that GetFullPath cannot resolve is rejected.
        /// </summary>
        private static bool IsUnderFolder(string path, string folder)
        {
            try
            {
                string full = Path.GetFullPath(path);
                string root = Path.GetFullPath(folder);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    root += Path.DirectorySeparatorChar;
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Duration makes the argument order irrelevant, and only the hour and minute parts of the
        /// gap are counted, so seconds are dropped: 8:30 against 7:45:50 gives 44.
        /// </summary>
        public int GetMinutes(DateTime time1,DateTime time2)
        {
            int result = 0;
            TimeSpan ts1 = new TimeSpan(time1.Ticks);
            TimeSpan ts2 = new TimeSpan(time2.Ticks);
            TimeSpan ts3 = ts1.Subtract(ts2).Duration();
            result = ts3.Hours*60+ts3.Minutes;
            return result;
        }
    }



}
