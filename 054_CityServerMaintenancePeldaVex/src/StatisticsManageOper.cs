/*
 * Sets print layout and page breaks on NPOI worksheets for both .xls (HSSF) and .xlsx (XSSF)
 * sheets, and builds per-road drainage pipe statistics from GIS tables. GetPipeStatisticsInfo maps
 * configured layer names to table names and builds one SQL query. That query joins a road list
 * with pipe lengths grouped by diameter band, check-well counts and intake-well counts, and runs
 * against the GDB connection. It then walks the road-ordered rows, turns each run of rows for one
 * road into a PipeStatisticsInfo, and appends a 合计 entry with grand totals and per-drainage-type
 * sums. The print helpers share no state with the query method.
 */
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// Gives an .xls sheet the same page setup as the XSSF overload: margins in inches,
        /// landscape, and no fit-to-page scaling, so content prints at normal size over as many
        /// pages as needed.
        /// </summary>
        public void SetPrintStyle(HSSFSheet hssfSheet)
        {
            hssfSheet.SetMargin(MarginType.RightMargin, 0.7);//右边距 RightMargin
            hssfSheet.SetMargin(MarginType.TopMargin, 0.75);//上边距 TopMargin
            hssfSheet.SetMargin(MarginType.LeftMargin, 0.7);//左边距 LeftMargin
            hssfSheet.SetMargin(MarginType.BottomMargin, 0.75);//下边距 BottomMargin
            hssfSheet.SetMargin(MarginType.HeaderMargin, 0.3);//页眉距离 HeaderMargin
            hssfSheet.SetMargin(MarginType.FooterMargin, 0.3);//页脚距离 FooterMargin

            hssfSheet.PrintSetup.PaperSize = 9;//设置打印纸是A4
            hssfSheet.PrintSetup.Landscape = true;//设置横打
            hssfSheet.FitToPage = false;//缩放
        }


        /// <summary>
        /// The .xlsx counterpart of the overload above; keep both value sets in step so .xls and
        /// .xlsx exports print alike.
        /// </summary>
        public void SetPrintStyle(XSSFSheet hssfSheet)
        {
            hssfSheet.SetMargin(MarginType.RightMargin, 0.7);//右边距 RightMargin
            hssfSheet.SetMargin(MarginType.TopMargin, 0.75);//上边距 TopMargin
            hssfSheet.SetMargin(MarginType.LeftMargin, 0.7);//左边距 LeftMargin
            hssfSheet.SetMargin(MarginType.BottomMargin, 0.75);//下边距 BottomMargin
            hssfSheet.SetMargin(MarginType.HeaderMargin, 0.3);//页眉距离 HeaderMargin
            hssfSheet.SetMargin(MarginType.FooterMargin, 0.3);//页脚距离 FooterMargin


            hssfSheet.PrintSetup.PaperSize = 9;//设置打印纸是A4
            hssfSheet.PrintSetup.Landscape = true;//设置横打                                                
            hssfSheet.FitToPage = false;//缩放
        }

        /// <summary>
        /// Adds a manual page break at the given zero-based row index. Fit-to-page is switched off
        /// first because a sheet scaled to fit a page does not paginate at manual breaks.
        /// </summary>
        public void SetPageSymbol(HSSFSheet hssfSheet,int rowIndex)
        {
            hssfSheet.FitToPage = false;//缩放
            hssfSheet.SetRowBreak(rowIndex);
        }

        /// <summary>
        /// Same as the HSSF overload, for .xlsx sheets.
        /// </summary>
        public void SetPageSymbol(XSSFSheet hssfSheet, int rowIndex)
        {
            hssfSheet.FitToPage = false;//缩放
            hssfSheet.SetRowBreak(rowIndex);
        }
        /// <summary>
        /// Returns one entry per road plus a final 合计 entry. On a layer-name configuration error it
        /// returns null with errMsg set. On a query error it sets statusCode 1008 and returns an
        /// empty list. checkWell must hold two comma-separated layer names, combined first and rain
        /// second; with fewer parts the indexing below throws IndexOutOfRangeException.
        /// </summary>
        public List<PipeStatisticsInfo> GetPipeStatisticsInfo(string roadRange, string rainSection, string sewageSection,
            string combineSection, string checkWell, string IntoWsterWell, out string statusCode, out string errMsg)
        {
      
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            List<PipeStatisticsInfo> pipeStatisticsInfos = new List<PipeStatisticsInfo>();
            // Each layer name is mapped to its physical table name; an empty result means the
            // layer is not configured.
            CityServer.Lawer.GISServerK9.directOperateGISDatabase.GisDataHelp gisDataHelp = new CityServer.Lawer.GISServerK9.directOperateGISDatabase.GisDataHelp();
            string roadRangeTableName = gisDataHelp.GetTableName(roadRange, Lawer.GISServerK9.directOperateGISDatabase.ClsType.Catalog, Lawer.GISServerK9.directOperateGISDatabase.TableType.Line);
            string combineSectionTableName = gisDataHelp.GetTableName(combineSection, Lawer.GISServerK9.directOperateGISDatabase.ClsType.Catalog, Lawer.GISServerK9.directOperateGISDatabase.TableType.Line);
            string rainSectionTableName = gisDataHelp.GetTableName(rainSection, Lawer.GISServerK9.directOperateGISDatabase.ClsType.Catalog, Lawer.GISServerK9.directOperateGISDatabase.TableType.Line);
            string sewageSectionTableName = gisDataHelp.GetTableName(sewageSection, Lawer.GISServerK9.directOperateGISDatabase.ClsType.Catalog, Lawer.GISServerK9.directOperateGISDatabase.TableType.Line);

            string[] checkWellArr = checkWell.Split(',');
            string combineCheckWellTableName = gisDataHelp.GetTableName(checkWellArr[0], Lawer.GISServerK9.directOperateGISDatabase.ClsType.Catalog, Lawer.GISServerK9.directOperateGISDatabase.TableType.Line);
            string rainCheckWellTableName = gisDataHelp.GetTableName(checkWellArr[1], Lawer.GISServerK9.directOperateGISDatabase.ClsType.Catalog, Lawer.GISServerK9.directOperateGISDatabase.TableType.Line);
            string IntoWsterWellTableName = gisDataHelp.GetTableName(IntoWsterWell, Lawer.GISServerK9.directOperateGISDatabase.ClsType.Catalog, Lawer.GISServerK9.directOperateGISDatabase.TableType.Line);
			
			 // The combined-section table is not required here; when it is missing, its union
			 // branch is left out below.
			 if(string.IsNullOrWhiteSpace(roadRangeTableName)
				 ||  string.IsNullOrWhiteSpace(rainSectionTableName)
				 ||  string.IsNullOrWhiteSpace(sewageSectionTableName)
				 ||  string.IsNullOrWhiteSpace(combineCheckWellTableName)
				 ||  string.IsNullOrWhiteSpace(rainCheckWellTableName)
				 ||  string.IsNullOrWhiteSpace(IntoWsterWellTableName))
            {
                errMsg = "图层名配置信息有误，请核对!";
                return null;
            }


            // Cross joins each distinct road record with the three drainage types, so every road
            // yields one row per type even where it has no pipe of that type. The left joins below
            // then fill in lengths or leave nulls.
            string NumberSql = string.Format(@"select distinct 道路名称,道路长度,道路起点,道路终点,排水性质 from {0}t cross  join 
                                 (select '雨水'排水性质 union all select '合流'排水性质 union all select '污水'排水性质)t1", roadRangeTableName);

            // Template run once per section table. Per location, pipe length is split into four
            // diameter bands for both 圆管 and 方沟: below 600, 600 to under 1000, 1000 to under 1500,
            // and 1500 and up. 小计 is the sum of all eight columns; for example a 圆管 with 管径 800
            // and 管长 50 adds 50 to 圆管2 and to 小计. Rows with a blank location or structure type are
            // dropped.
            string s1 = @"select 位置,SUM(圆管1) 圆管1,SUM(圆管2) 圆管2,SUM(圆管3) 圆管3,SUM(圆管4) 圆管4 ,
                                SUM(方沟1) 方沟1,SUM(方沟2) 方沟2,SUM(方沟3) 方沟3,SUM(方沟4) 方沟4 
                               ,SUM(方沟1+方沟2+方沟3+方沟4+圆管1+圆管2+圆管3+圆管4) 小计
                                from (select 位置,管径,管段结构类型, 
                                case when (管径<600 and 管段结构类型 = '圆管' ) then 管长 else 0 end 圆管1,
                                case when (管径>=600  and 管径<1000 and 管段结构类型 = '圆管' ) then 管长 else 0 end 圆管2,
                                case when (管径>=1000  and 管径<1500 and 管段结构类型 = '圆管' ) then 管长 else 0 end 圆管3,
                                case when (管径>=1500 and 管段结构类型 = '圆管'  ) then 管长 else 0 end 圆管4,
                                case when (管径<600 and 管段结构类型 = '方沟' ) then 管长 else 0 end 方沟1,
                                case when (管径>=600  and 管径<1000 and 管段结构类型 = '方沟' ) then 管长 else 0 end 方沟2,
                                case when (管径>=1000  and 管径<1500 and 管段结构类型 = '方沟' ) then 管长 else 0 end 方沟3,
                                case when (管径>=1500 and 管段结构类型 = '方沟'  ) then 管长 else 0 end 方沟4
                                from {0} where (位置!='' and 位置 is not null) and (管段结构类型!='' and 管段结构类型 is not null)
                                    ) t group by 位置";
            // Each section's grouped result is tagged with its drainage type so the final query
            // can join on both road name and type.
            sql = string.Format(s1, rainSectionTableName);
            string runoffUnionSql = string.Format("select '雨水' 排水性质, T.* from ({0})T", sql);
            sql = string.Format(s1, sewageSectionTableName);
            string SlopUnionSql = string.Format("select '污水' 排水性质, T.* from ({0})T", sql);

            string unionSql = string.Format("{0} union all {1}"
               , runoffUnionSql, SlopUnionSql);

            // Only appended when the combined layer resolved; without it, the 合流 rows from the
            // cross join get no pipe lengths.
            if (!string.IsNullOrWhiteSpace(combineSectionTableName))
            {
                sql = string.Format(s1, combineSectionTableName);
                string combineUnionSql = string.Format("select '合流' 排水性质, T.* from ({0})T", sql);

                unionSql = unionSql + string.Format(" union all {0}"
                   , combineUnionSql);
            }


            // Counts check wells per location over the combined and rain well tables together.
            // Union all keeps every row, so a location's count is the sum of both tables.
            string weelCountSql = string.Format(@"select 位置 ,COUNT(*)检查井个数 from
                                         ( select 位置 from {0}
                                          where 位置!='' and 位置 is not null 
                                          union all 
                                          select 位置 from {1}
                                          where 位置!='' and 位置 is not null )T
                                          group by 位置", combineCheckWellTableName, rainCheckWellTableName);

            // Intake wells per location, from a single table.
            string intakeCountSql = string.Format(@"select 位置,COUNT(*)进水井个数 from {0} 
                                        where 位置!='' and 位置 is not null 
                                        group by 位置", IntoWsterWellTableName);

            // Well counts join on road name only, so the same counts repeat on all three
            // drainage-type rows of a road. Ordering by road name keeps each road's rows adjacent,
            // which the grouping loop below depends on.
            DataTable dataTable = Lawer.DataBaseHelper.ExecuteDataTable(string.Format(@"select t.道路名称,t.道路长度,t.道路起点,t.道路终点,t.排水性质,
                             t1.圆管1,t1.圆管2,t1.圆管3,t1.圆管4,t1.方沟1,t1.方沟2,t1.方沟3,t1.方沟4,t1.小计,t2.检查井个数,t3.进水井个数
                             from ({0})t
                             left join ({1})t1 on t.道路名称 = t1.位置 and t.排水性质 = t1.排水性质
                             left join ({2})t2 on t.道路名称 = t2.位置
                             left join ({3})t3 on t.道路名称 = t3.位置
                             order by t.道路名称,t.排水性质
                             ", NumberSql, unionSql, weelCountSql, intakeCountSql), Lawer.ConnectionStringManager.GDBConnectionString, out errMsg);

            // ExecuteDataTable reports failure through errMsg; any message ends the call.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                return pipeStatisticsInfos;
            }

            // Grand-total accumulators. The summary entry adds road length, totals and well counts
            // once per emitted road, while the three pipeDetail objects sum lengths per drainage
            // type across all roads.
            PipeStatisticsInfo pipeStatisticsInfoSum = new PipeStatisticsInfo();
            pipeDetail SewageSum = new pipeDetail();
            pipeDetail combinSum = new pipeDetail();
            pipeDetail RunoffSum = new pipeDetail();
            List<pipeDetail> pipeDetails = new List<pipeDetail>();
            double totalSum = 0;
            // Rows are consumed as runs of equal 道路名称. Each row's detail is collected, and the
            // road entry is emitted only when the next row belongs to another road or this is the
            // last row.
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow dataRow = dataTable.Rows[i];
                // At the last row dataRowNext stays a new detached row that is not added to the
                // table; the bounds check before the continue keeps it from being compared.
                DataRow dataRowNext = dataTable.NewRow();
                if (i + 1 < dataTable.Rows.Count)
                {
                    dataRowNext = dataTable.Rows[i + 1];
                  
                }

                if (i < dataTable.Rows.Count)
                {
                    pipeDetail pDetail = new pipeDetail();
                    pDetail.排水性质 = dataRow["排水性质"].ToString();
                    pDetail.圆管1 = Lawer.DBTool.ToDouble(dataRow["圆管1"].ToString());
                    pDetail.圆管2 = Lawer.DBTool.ToDouble(dataRow["圆管2"].ToString());
                    pDetail.圆管3 = Lawer.DBTool.ToDouble(dataRow["圆管3"].ToString());
                    pDetail.圆管4 = Lawer.DBTool.ToDouble(dataRow["圆管4"].ToString());
                    pDetail.方沟1 = Lawer.DBTool.ToDouble(dataRow["方沟1"].ToString());
                    pDetail.方沟2 = Lawer.DBTool.ToDouble(dataRow["方沟2"].ToString());
                    pDetail.方沟3 = Lawer.DBTool.ToDouble(dataRow["方沟3"].ToString());
                    pDetail.方沟4 = Lawer.DBTool.ToDouble(dataRow["方沟4"].ToString());
                    pDetail.小计 = Lawer.DBTool.ToDouble(dataRow["小计"].ToString());
                    // Every sum is rounded to three decimals after each addition so floating-point
                    // drift does not build up; 0.1 + 0.2 gives 0.30000000000000004 and is stored
                    // as 0.3.
                    totalSum = Math.Round(totalSum + pDetail.小计,3);
                    pipeDetails.Add(pDetail);
                    // Each row adds to the one per-type sum matching its drainage type, as well as
                    // to the road total.
                    if(pDetail.排水性质.Equals("雨水"))
                    {
                        RunoffSum.排水性质 = "雨水";
                        RunoffSum.圆管1 = Math.Round(RunoffSum.圆管1 + pDetail.圆管1, 3);
                        RunoffSum.圆管2 = Math.Round(RunoffSum.圆管2 + pDetail.圆管2, 3);
                        RunoffSum.圆管3 = Math.Round(RunoffSum.圆管3 + pDetail.圆管3, 3);
                        RunoffSum.圆管4 = Math.Round(RunoffSum.圆管4 + pDetail.圆管4, 3);
                        RunoffSum.方沟1 = Math.Round(RunoffSum.方沟1 + pDetail.方沟1, 3);
                        RunoffSum.方沟2 = Math.Round(RunoffSum.方沟2 + pDetail.方沟2, 3);
                        RunoffSum.方沟3 = Math.Round(RunoffSum.方沟3 + pDetail.方沟3, 3);
                        RunoffSum.方沟4 = Math.Round(RunoffSum.方沟4 + pDetail.方沟4, 3);
                        RunoffSum.小计 = Math.Round(RunoffSum.小计 + pDetail.小计, 3);

                    }
                    if (pDetail.排水性质.Equals("合流"))
                    {
                        combinSum.排水性质 = "合流";
                        combinSum.圆管1 = Math.Round(combinSum.圆管1 + pDetail.圆管1, 3);
                        combinSum.圆管2 = Math.Round(combinSum.圆管2 + pDetail.圆管2, 3);
                        combinSum.圆管3 = Math.Round(combinSum.圆管3 + pDetail.圆管3, 3);
                        combinSum.圆管4 = Math.Round(combinSum.圆管4 + pDetail.圆管4, 3);
                        combinSum.方沟1 = Math.Round(combinSum.方沟1 + pDetail.方沟1, 3);
                        combinSum.方沟2 = Math.Round(combinSum.方沟2 + pDetail.方沟2, 3);
                        combinSum.方沟3 = Math.Round(combinSum.方沟3 + pDetail.方沟3, 3);
                        combinSum.方沟4 = Math.Round(combinSum.方沟4 + pDetail.方沟4, 3);
                        combinSum.小计 = Math.Round(combinSum.小计 + pDetail.小计, 3);
                    }

                    if (pDetail.排水性质.Equals("污水"))
                    {
                        SewageSum.排水性质 = "污水";
                        SewageSum.圆管1 = Math.Round(SewageSum.圆管1 + pDetail.圆管1, 3);
                        SewageSum.圆管2 = Math.Round(SewageSum.圆管2 + pDetail.圆管2, 3);
                        SewageSum.圆管3 = Math.Round(SewageSum.圆管3 + pDetail.圆管3, 3);
                        SewageSum.圆管4 = Math.Round(SewageSum.圆管4 + pDetail.圆管4, 3);
                        SewageSum.方沟1 = Math.Round(SewageSum.方沟1 + pDetail.方沟1, 3);
                        SewageSum.方沟2 = Math.Round(SewageSum.方沟2 + pDetail.方沟2, 3);
                        SewageSum.方沟3 = Math.Round(SewageSum.方沟3 + pDetail.方沟3, 3);
                        SewageSum.方沟4 = Math.Round(SewageSum.方沟4 + pDetail.方沟4, 3);
                        SewageSum.小计 = Math.Round(SewageSum.小计 + pDetail.小计, 3);
                    }

                    // Still inside the same road, so keep collecting; the entry is built only on
                    // the road's last row.
                    if (i + 1 < dataTable.Rows.Count && dataRow["道路名称"].ToString().Equals(dataRowNext["道路名称"].ToString()))
                    {
                        continue;
                    }
                }
            
                PipeStatisticsInfo pipeStatisticsInfo = new PipeStatisticsInfo();
                // Details are copied into the entry's own list because pipeDetails is cleared and
                // reused for the next road.
                for (int x = 0; x < pipeDetails.Count; x++)
                {
                    pipeStatisticsInfo.道路信息.Add(pipeDetails[x]);
                }
                pipeStatisticsInfo.总计 = totalSum;
                // Fields are read from the road's last row; the well counts match on every row of
                // the road because they join on name only.
                pipeStatisticsInfo.道路名称 = dataRow["道路名称"].ToString();
                pipeStatisticsInfo.起点 = dataRow["道路起点"].ToString();
                pipeStatisticsInfo.止点 = dataRow["道路终点"].ToString();
                pipeStatisticsInfo.道路长度 = Lawer.DBTool.ToFloat(dataRow["道路长度"]);
                pipeStatisticsInfo.检查井 = Lawer.DBTool.ToInt(dataRow["检查井个数"]);
                pipeStatisticsInfo.进水井 = Lawer.DBTool.ToInt(dataRow["进水井个数"]);

                pipeStatisticsInfos.Add(pipeStatisticsInfo);

      

                // The summary adds each road once, so well counts are not tripled by the three
                // type rows.
                pipeStatisticsInfoSum.道路长度 = Math.Round(pipeStatisticsInfoSum.道路长度 + pipeStatisticsInfo.道路长度, 3);
                pipeStatisticsInfoSum.总计 = Math.Round(pipeStatisticsInfoSum.总计 + pipeStatisticsInfo.总计, 3);
                pipeStatisticsInfoSum.检查井 = pipeStatisticsInfoSum.检查井 + pipeStatisticsInfo.检查井;
                pipeStatisticsInfoSum.进水井 = pipeStatisticsInfoSum.进水井 + pipeStatisticsInfo.进水井;

                // Reset for the next road's run.
                pipeDetails.Clear();
                totalSum = 0;
            }
            // The summary entry is always appended last; when the query returns no rows, the list
            // holds only this entry.
            pipeStatisticsInfoSum.道路名称 = "合计";

            // Per-type sums go in rain, combined, sewage order; a type that never matched keeps
            // default values and its 排水性质 is never assigned.
            pipeStatisticsInfoSum.道路信息.Add(RunoffSum);
            pipeStatisticsInfoSum.道路信息.Add(combinSum);
            pipeStatisticsInfoSum.道路信息.Add(SewageSum);

            pipeStatisticsInfos.Add(pipeStatisticsInfoSum);

            return pipeStatisticsInfos;
        }
    }
}
