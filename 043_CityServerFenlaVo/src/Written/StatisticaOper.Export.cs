/*
 * Builds the lifecycle statistics export. It checks the start and end times and cuts the range
 * into periods of 12, 3 or 1 months, starting on the first day of the start month. For every
 * period and every group it fills one spreadsheet row from GetAreaAnalyseDataItem. AddUp merges
 * the two state results when grouping by area, Figures turns raw counts and lengths into rounded
 * values and length shares, and Stamp formats each period boundary for the query. The workbook is
 * saved as an .xls file and zipped beside itself, and the folder is reported back in the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CityServer.FenlaVo.Model;
using CityServer.Lawer;
using CityWorkFlow.Module;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace CityServer.FenlaVo.DAL
{
    public partial class StatisticaOper
    {
        /// <summary>
        /// 生命周期数据导出：开始到结束时间按时间维度（年、季、月）分段，每段按区县（统计分析功能配置信息/区域名称）或按状态（已完成、进行中）
        /// 统计规划、设计、施工、竣工与报废各阶段的数量、长度与长度占比（ExportLifeCycleResModal），写成工作簿，压缩在本方案临时目录的
        /// LifeCycleExport 下一个新文件夹里（subFolder，压缩包名 fileName）
        /// </summary>
        public ExportResult LifeCycleDataExport(string startTime, string endTime, string statisticsType, string timeDimension)
        {
            // subFolder starts empty, so every early return carries an empty folder; success is
            // set only once the zip has been written.
            ExportResult result = new ExportResult { subFolder = "" };
            DateTime start, end;
            // Both times must parse and end may not be earlier than start; equal times still
            // produce one period.
            if (!DateTime.TryParse(startTime, out start) || !DateTime.TryParse(endTime, out end) || end < start)
            {
                result.message = "开始时间或结束时间不正确";
                return result;
            }
            // Gives the number of months per period; any other dimension value maps to 0 and is
            // rejected below, because a step of 0 months would leave the period loop never
            // advancing.
            int months = timeDimension == "年" ? 12 : timeDimension == "季" ? 3 : timeDimension == "月" ? 1 : 0;
            if (months == 0)
            {
                result.message = "时间维度只能是年、季或月";
                return result;
            }
            List<string> groups;
            bool byArea = statisticsType == "按区县统计";
            if (byArea)
            {
                var area = WorkFlowSupport.getDataDict("统计分析功能配置信息").Find(item => item.NODENAME == "区域名称");
                // Area names come from one comma-separated dictionary value, with empty entries
                // dropped; a missing entry gives no groups, so the sheet holds only its header
                // row.
                groups = area == null ? new List<string>() : area.NODEVALUE.Split(',').Where(a => a != "").ToList();
            }
            else if (statisticsType == "按状态统计")
            {
                groups = new List<string> { "已完成", "进行中" };
            }
            else
            {
                result.message = "统计类型只能是按区县统计或按状态统计";
                return result;
            }
            string[] stages = { "规划", "设计", "施工", "竣工", "报废" };
            try
            {
                HSSFWorkbook book = new HSSFWorkbook();
                ISheet sheet = book.CreateSheet("生命周期统计");
                // The column order here must match the values array built for each data row.
                string[] heads = { "时间", byArea ? "区县" : "状态", "规划数量", "规划长度", "规划占比", "设计数量", "设计长度", "设计占比", "施工数量", "施工长度", "施工占比",
                    "竣工数量", "竣工长度", "竣工占比", "报废数量", "报废长度", "报废占比" };
                IRow head = sheet.CreateRow(0);
                for (int i = 0; i < heads.Length; i++)
                {
                    head.CreateCell(i).SetCellValue(heads[i]);
                }
                int r = 1;
                // Example: start 2021-02-15, end 2021-05-03, dimension 月; periods begin on 02-01,
                // 03-01, 04-01 and 05-01, the last kept because 05-01 is not after end, giving
                // four periods times the number of groups as rows.
                for (DateTime from = new DateTime(start.Year, start.Month, 1); from <= end; from = from.AddMonths(months))
                {
                    DateTime to = from.AddMonths(months);
                    // Labels: 年 gives 2021年 and 月 gives 2021年02月; 季 names the quarter of the
                    // period's first month, so a period starting 2021-04-01 gives 2021年第2季度.
                    string period = months == 12 ? from.ToString("yyyy年") : months == 3 ? from.Year + "年第" + ((from.Month - 1) / 3 + 1) + "季度" : from.ToString("yyyy年MM月");
                    foreach (string group in groups)
                    {
                        // By area, the 已完成 and 进行中 results for the same area and period are
                        // summed; by state, the group itself is the state and the area argument is
                        // empty.
                        StageQuantityModal item = byArea
                            ? AddUp(GetAreaAnalyseDataItem(stages, "已完成", group, Stamp(from), Stamp(to)), GetAreaAnalyseDataItem(stages, "进行中", group, Stamp(from), Stamp(to)))
                            : GetAreaAnalyseDataItem(stages, group, "", Stamp(from), Stamp(to));
                        ExportLifeCycleResModal figures = Figures(item);
                        IRow row = sheet.CreateRow(r++);
                        object[] values = { period, group, figures.ghsum, figures.ghtotalLength, figures.ghzb, figures.sjsum, figures.sjtotalLength, figures.sjzb, figures.sgsum, figures.sgtotalLength,
                            figures.sgzb, figures.jgsum, figures.jgtotalLength, figures.jgzb, figures.bfsum, figures.bftotalLength, figures.bfzb };
                        for (int i = 0; i < values.Length; i++)
                        {
                            if (values[i] is string)
                            {
                                row.CreateCell(i).SetCellValue((string)values[i]);
                            }
                            else
                            {
                                row.CreateCell(i).SetCellValue(Convert.ToDouble(values[i]));
                            }
                        }
                    }
                }
                // A fresh GUID in N format (32 hex digits, no hyphens) gives each export its own
                // folder, so two exports do not share files.
                string subFolder = "LifeCycleExport\\" + Guid.NewGuid().ToString("N");
                string folder = AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\" + subFolder;
                Directory.CreateDirectory(folder);
                string xls = folder + "\\生命周期统计.xls";
                using (FileStream fs = new FileStream(xls, FileMode.Create))
                {
                    book.Write(fs);
                }
                // The zip holds only the .xls file and is written next to it; both files stay in
                // the folder.
                File.WriteAllBytes(folder + "\\生命周期统计.zip", Robot.ZipOper.ZipFiles(new[] { xls }));
                result.success = true;
                result.fileName = "生命周期统计.zip";
                // The returned folder uses '/' separators, while the paths on disk use '\\'.
                result.subFolder = subFolder.Replace('\\', '/');
            }
            catch (Exception ex)
            {
                // Any failure while building or writing leaves success unset and returns only the
                // exception message; a folder already created is left in place.
                result.message = ex.Message;
            }
            return result;
        }

        private static string Stamp(DateTime time)
        {
            // Uses a fixed 24-hour format, for example 2021-02-01 00:00:00, for both period
            // bounds.
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private static StageQuantityModal AddUp(StageQuantityModal a, StageQuantityModal b)
        {
            // Sums each of the ten stage counts and lengths pairwise; any other field of the
            // result keeps its default.
            return new StageQuantityModal
            {
                planCount = a.planCount + b.planCount, planLen = a.planLen + b.planLen, designCount = a.designCount + b.designCount, designLen = a.designLen + b.designLen,
                buildCount = a.buildCount + b.buildCount, buildLen = a.buildLen + b.buildLen, conpleteCount = a.conpleteCount + b.conpleteCount, conpleteLen = a.conpleteLen + b.conpleteLen,
                scrapCount = a.scrapCount + b.scrapCount, scrapLen = a.scrapLen + b.scrapLen
            };
        }

        /// <summary>
        /// 各阶段的数量、长度（两位小数）与其长度占五个阶段总长的比例
        /// </summary>
        private static ExportLifeCycleResModal Figures(StageQuantityModal item)
        {
            // The share denominator is the total length over all five stages.
            double total = item.planLen + item.designLen + item.buildLen + item.conpleteLen + item.scrapLen;
            // Shares are rounded to four places, so lengths 1 and 2 give 0.3333 and 0.6667; a
            // total of zero or less gives a share of 0 for every stage instead of a division by
            // it.
            Func<double, double> share = len => total > 0 ? Math.Round(len / total, 4) : 0;
            return new ExportLifeCycleResModal
            {
                ghsum = item.planCount, sjsum = item.designCount, sgsum = item.buildCount, jgsum = item.conpleteCount, bfsum = item.scrapCount,
                ghtotalLength = Math.Round(item.planLen, 2), sjtotalLength = Math.Round(item.designLen, 2), sgtotalLength = Math.Round(item.buildLen, 2),
                jgtotalLength = Math.Round(item.conpleteLen, 2), bftotalLength = Math.Round(item.scrapLen, 2),
                ghzb = share(item.planLen), sjzb = share(item.designLen), sgzb = share(item.buildLen), jgzb = share(item.conpleteLen), bfzb = share(item.scrapLen)
            };
        }
    }
}
