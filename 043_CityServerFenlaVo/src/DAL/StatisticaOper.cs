/*
 * Computes pipeline-project statistics by lifecycle stage, region and time window, returning
 * counts of distinct project codes and lengths in kilometres. The public entry points build
 * per-stage results by calling GetCountAndLen. GetCountAndLen either queries the project tables
 * through the shared conn string or reads a GIS feature layer through GetGisCountAndLen and
 * GetGisCountAndLenForRuning. Region lists come from the data-dictionary entry 区域名称 as one
 * comma-separated string. Caller text passes through SqlText before it is concatenated into SQL.
 * Failures surface as an errMsg out value, as a response errMsg field, or as exceptions that the
 * entry points catch.
 */
using CityServer.FenlaVo.Model;
using CityServer.Lawer;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.FenlaVo.DAL
{
    public partial class StatisticaOper
    {

        /// <summary>
        /// Connection string for every query against the project tables, read once from the key
        /// proGis when the class is first used. GIS layer queries do not use it; they resolve a
        /// separate connection per stage or per region.
        /// </summary>
        public static string conn = ConnectionStringManager.GetConnString("proGis");
        /// <summary>
        /// 获取项目（管线）生命周期阶段统计
        /// </summary>
        /// <returns>项目（管线）生命周期阶段统计Modal</returns>
        public LifeCycleResModal GetLifeCycleData(string status )
        {
            // str receives the database error text from each call. After a GIS lookup, a non-empty
            // value ends the method early with that text in errMsg, and res.data then holds the
            // unrounded totals of the stages already processed.
            string str = "";
            LifeCycleResModal res = new LifeCycleResModal();
            res.data = new LifeCycleModal();
            try
            {
                List<DataDict> dictList = new List<DataDict>();
                // Only these four stages are walked. A non-blank status narrows the walk to the
                // one stage it equals, and a status that equals none of them leaves every total at
                // zero.
                string[] cycleStr = new string[] { "规划", "设计", "施工", "竣工" };

                foreach (string item in cycleStr)
                {
                    if (!string.IsNullOrWhiteSpace(status) && item != status)
                    {
                        continue;
                    }

                    string gisLayerName = "";
                    string cycle = item;
                    LifeCycleModal entity = new LifeCycleModal();
                    // 规划 and 竣工 treat the SQL rows as the full project set and the GIS layer as
                    // the recorded part, so unrecorded is the difference. 设计 and 施工 instead treat
                    // the SQL rows as unrecorded and add the GIS figures to them.
                    if (cycle == "规划")
                    {
                        gisLayerName = "管段_规划";
                        //统计本数
                        string sql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS  A 
                                        left join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode where A.ProjectNode = '规划管理' and (A.IsDelete is NULL or 
                                        A.IsDelete <> '1')";
                        // The left join keeps projects that have no line row; their blank Distance
                        // adds to the count but not to the length. A project with several line
                        // rows appears several times, so it is counted once but every one of its
                        // lengths is added.
                        DataTable temp = DataBaseHelper.ExecuteDataTable(sql, conn, out str);
                        List<String> projectCodeLs = new List<string>();
                        foreach (DataRow row in temp.Rows)
                        {
                            if (!projectCodeLs.Contains(DBTool.ToString(row["ProjectCode"])))
                                projectCodeLs.Add(DBTool.ToString(row["ProjectCode"]));
                            string distanceStr = DBTool.ToString(row["Distance"]);
                            if (string.IsNullOrWhiteSpace(distanceStr))
                                continue;
                            // Distance is free text. A value containing 公里 is read as kilometres,
                            // and any other value as metres divided by 1000. For example, 长1.2公里
                            // becomes 1.2 km and 长800米 becomes 800 / 1000 = 0.8 km.
                            bool isK = distanceStr.Contains("公里");
                            distanceStr = distanceStr.Replace("长", "");
                            distanceStr = distanceStr.Replace("公里", "");
                            distanceStr = distanceStr.Replace("米", "");
                            double temLen = isK ? DBTool.ToDouble(distanceStr) : DBTool.ToDouble(distanceStr) / 1000;
                            entity.totalLength += DBTool.ToDouble(temLen);
                        }
                        entity.sum = projectCodeLs.Count;
                        // Uses the stage name as the connection key and 管段_规划 as the layer to look
                        // up.
                        CountAndLenModal temp1 = GetGisCountAndLen(gisLayerName, cycle, out str);
                        if (!string.IsNullOrWhiteSpace(str))
                        {
                            res.errMsg = str;
                            return res;
                        }
                        entity.recordNum = temp1.count;
                        entity.recordLength = temp1.len;
                        // For example, 10 projects in SQL with 7 in GIS gives 3 unrecorded. If GIS
                        // holds more projects or length than the SQL set, these values go
                        // negative.
                        entity.unRecordNum = entity.sum - temp1.count;
                        entity.unRecordLength = entity.totalLength - temp1.len;
                    }
                    else if (cycle == "设计" || cycle == "施工")
                    {
                        //统计本数

                        gisLayerName = "管段_" + cycle;
                        List<String> projectCodeLs = new List<string>();
                        // The node name is built from the stage, so 设计 matches 设计管理 and 施工 matches
                        // 施工管理. cycle always comes from the fixed array, because status only
                        // selects among its entries.
                        string sql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS  A 
                                        left join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode where A.ProjectNode = '" + cycle + @"管理' and (A.IsDelete is NULL or 
                                        A.IsDelete <> '1')";
                        DataTable temp = DataBaseHelper.ExecuteDataTable(sql, conn, out str);
                        foreach (DataRow row in temp.Rows)
                        {
                            if (!projectCodeLs.Contains(DBTool.ToString(row["ProjectCode"])))
                            {
                                projectCodeLs.Add(DBTool.ToString(row["ProjectCode"]));
                            }
                            string distanceStr = DBTool.ToString(row["Distance"]);
                            if (string.IsNullOrWhiteSpace(distanceStr))
                                continue;
                            bool isK = distanceStr.Contains("公里");
                            distanceStr = distanceStr.Replace("长", "");
                            distanceStr = distanceStr.Replace("公里", "");
                            distanceStr = distanceStr.Replace("米", "");
                            double temLen = isK ? DBTool.ToDouble(distanceStr) : DBTool.ToDouble(distanceStr) / 1000;
                            // For these two stages the parsed SQL lengths count as unrecorded, not
                            // as the total.
                            entity.unRecordLength += DBTool.ToDouble(temLen);
                        }
                        entity.unRecordNum = projectCodeLs.Count;

                        CountAndLenModal temp1 = GetGisCountAndLen(gisLayerName, cycle, out str);
                        if (!string.IsNullOrWhiteSpace(str))
                        {
                            res.errMsg = str;
                            return res;
                        }
                        entity.recordNum = temp1.count;
                        entity.recordLength = temp1.len;
                        // Sum and total are the GIS figures plus the SQL figures. For example, 4
                        // projects in GIS and 6 in SQL gives sum 10.
                        entity.sum = entity.recordNum + entity.unRecordNum;
                        entity.totalLength = entity.recordLength + entity.unRecordLength;
                    }
                    else if (cycle == "竣工")
                    {
                        // Follows the 规划 path, with node 竣工管理 and layer 管段_竣工.
                        gisLayerName = "管段_竣工";
                        //统计本数
                        string sql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS  A 
                                        left join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode where A.ProjectNode = '竣工管理' and (A.IsDelete is NULL or 
                                        A.IsDelete <> '1')";
                        DataTable temp = DataBaseHelper.ExecuteDataTable(sql, conn, out str);
                        List<String> projectCodeLs = new List<string>();
                        foreach (DataRow row in temp.Rows)
                        {
                            if (!projectCodeLs.Contains(DBTool.ToString(row["ProjectCode"])))
                            {
                                projectCodeLs.Add(DBTool.ToString(row["ProjectCode"]));
                            }
                            string distanceStr = DBTool.ToString(row["Distance"]);
                            if (string.IsNullOrWhiteSpace(distanceStr))
                                continue;
                            bool isK = distanceStr.Contains("公里");
                            distanceStr = distanceStr.Replace("长", "");
                            distanceStr = distanceStr.Replace("公里", "");
                            distanceStr = distanceStr.Replace("米", "");
                            double temLen = isK ? DBTool.ToDouble(distanceStr) : DBTool.ToDouble(distanceStr) / 1000;
                            entity.totalLength += DBTool.ToDouble(temLen);
                        }
                        entity.sum = projectCodeLs.Count;
                        CountAndLenModal temp1 = GetGisCountAndLen(gisLayerName, cycle, out str);
                        if (!string.IsNullOrWhiteSpace(str))
                        {
                            res.errMsg = str;
                            return res;
                        }
                        entity.recordNum = temp1.count;
                        entity.recordLength = temp1.len;
                        entity.unRecordNum = entity.sum - temp1.count;
                        entity.unRecordLength = entity.totalLength - temp1.len;
                    }
                    else if (cycle == "报废")
                    {
                        string recordSql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS A left join PROJECT_SCRAP_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is NULL or A.IsDelete <> '1')  and A.ProjectNode = '报废管理' and A.AuditStatus = '已审核'";

                        string unrecordSql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS A left join PROJECT_SCRAP_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is NULL or A.IsDelete <> '1')  and A.ProjectNode = '报废管理' and A.AuditStatus <> '已审核'";
                        DataTable rt = DataBaseHelper.ExecuteDataTable(recordSql, conn, out str);
                        DataTable ut = DataBaseHelper.ExecuteDataTable(unrecordSql, conn, out str);

                        List<string> tmpStrLs = new List<string>();
                        foreach (DataRow row in rt.Rows)
                        {
                            if (!tmpStrLs.Contains(DBTool.ToString(row["ProjectCode"]))) tmpStrLs.Add(DBTool.ToString(row["ProjectCode"]));
                            entity.recordLength += (DBTool.ToDouble(row["Distance"]) / 1000);
                        }
                        entity.recordNum = tmpStrLs.Count;
                        tmpStrLs.Clear();
                        foreach (DataRow row in ut.Rows)
                        {
                            if (!tmpStrLs.Contains(DBTool.ToString(row["ProjectCode"]))) tmpStrLs.Add(DBTool.ToString(row["ProjectCode"]));
                            entity.unRecordLength += (DBTool.ToDouble(row["Distance"]) / 1000);
                        }
                        entity.unRecordNum = tmpStrLs.Count;

                        entity.sum = entity.recordNum + entity.unRecordNum;
                        entity.totalLength = entity.recordLength + entity.unRecordLength;
                    }
                    
                    // Adds each stage into the response. When status selects a single stage, the
                    // response equals that stage's values.
                    res.data.sum += entity.sum;
                    res.data.totalLength += entity.totalLength;
                    res.data.recordNum += entity.recordNum;
                    res.data.recordLength += entity.recordLength;
                    res.data.unRecordNum += entity.unRecordNum;
                    res.data.unRecordLength += entity.unRecordLength;
                }


                // Lengths are rounded to two decimals only after all stages are summed; counts are
                // left as they are. For example, 1.234 + 0.5 gives 1.73.
                res.data.totalLength = Math.Round(res.data.totalLength, 2);
                res.data.unRecordLength = Math.Round(res.data.unRecordLength, 2);
                res.data.recordLength = Math.Round(res.data.recordLength, 2);
            }
            catch (Exception ex)
            {
                // Any exception, including one from parsing a GIS connection string, becomes
                // errMsg. res.data keeps whatever was summed before the failure.
                res.errMsg = "程序异常；" + ex.Message;
            }
            return res;
        }

        /// <summary>
        /// 获取区域阶段汇总统计   --现在只有计量长度 ，使用这个接口传区域名称
        /// </summary>
        /// <returns>区域阶段汇总统计Modal</returns>
        public StageQuantity GetRegionStageQuantity(string startTime = "", string endTime = "" , string name="" , string area = "" )
        {
            // name is a stage name. It is passed to GetCountAndLen with the status fixed at 已完成
            // and area as the region filter, and the time window applies only when both bounds are
            // given. Only len is filled in.
            string str = "";
            StageQuantity res = new StageQuantity();
            try
            {
                CountAndLenModal temp = new CountAndLenModal();
                temp = GetCountAndLen(name, "已完成", out str, startTime, endTime, area);
                // str carries only GIS-side errors. SQL errors are thrown inside GetCountAndLen
                // and reach the catch below.
                if (!string.IsNullOrWhiteSpace(str))
                {
                    res.errMsg = str;
                    return res;
                }
                // GetCountAndLen already rounds to two places; this rounds again to one, so 3.46
                // becomes 3.5.
                res.len = Math.Round(temp.len, 1);
            }
            catch (Exception ex)
            {
                res.errMsg = "程序异常，异常信息为：" + ex.Message;
                return res;
            }
            return res;
        }

        /// <summary>
        /// 获取阶段数量统计
        /// </summary>
        /// <returns>阶段数量统计Modal</returns>
        public StageQuantityResModal GetStageQuantity(string status , string startTime, string endTime)
        {
            // Counts all six stages with the given status and time window. Indexing [0] works
            // because GetStageQuantityItem always returns exactly one element.
            StageQuantityResModal res = new StageQuantityResModal();
            try
            {
                StageQuantityModal modal = new StageQuantityModal();
                string[] cycleStr = new string[] { "规划", "设计", "施工", "竣工", "运行", "报废" };
                modal = GetStageQuantityItem(cycleStr, status, startTime, endTime)[0];
                res.data = modal;
            }
            catch (Exception ex)
            {
                res.errMsg = "程序异常，异常信息为：" + ex.Message;
                return res;
            }
            return res;
        }

        /// <summary>
        /// 获取阶数量项
        /// </summary>
        /// <returns></returns>
        public List<StageQuantityModal> GetStageQuantityItem(string[] arr, string status,string timeFrom = "" , string timeTo ="")
        {
            // Fills one modal for every stage name in arr. Names outside the six known stages
            // leave their fields at zero, and a repeated name overwrites the earlier value.
            List<StageQuantityModal> dataArr = new List<StageQuantityModal>();
            string str = "";
            string startTime = timeFrom;
            string endTime = timeTo;
            StageQuantityModal item = new StageQuantityModal();

            for (int i = 0; i < arr.Length; i++)
            {
                string cycle = arr[i];
                CountAndLenModal temp = new CountAndLenModal();
                // A status other than 已完成 or 进行中 gives zero for the stage. GIS-side failures also
                // yield a zero result, while SQL failures throw out of this method.
                temp = GetCountAndLen(cycle, status, out str, startTime, endTime);

                if (cycle == "规划")
                {
                    item.planCount = temp.count;
                    item.planLen = temp.len;
                }
                else if (cycle == "设计")
                {
                    item.designCount = temp.count;
                    item.designLen = temp.len;
                }
                else if (cycle == "施工")
                {
                    item.buildCount = temp.count;
                    item.buildLen = temp.len;
                }
                else if (cycle == "竣工")
                {
                    item.conpleteCount = temp.count;
                    item.conpleteLen = temp.len;
                }
                else if (cycle == "运行")
                {
                    item.runningCount = temp.count;
                    item.runningLen = temp.len;
                }
                else if (cycle == "报废")
                {
                    item.scrapCount = temp.count;
                    item.scrapLen = temp.len;
                }
            }
            // Sums all six stage fields, including stages absent from arr, which stay zero. Each
            // stage length is already rounded to two places before this total is rounded again.
            item.totalCount = item.planCount + item.designCount + item.buildCount + item.conpleteCount + item.runningCount + item.scrapCount;
            item.totalLen = item.planLen + item.designLen + item.buildLen + item.conpleteLen + item.runningLen + item.scrapLen;
            item.totalLen = Math.Round(item.totalLen,2);
            dataArr.Add(item);
            return dataArr;
        }

        /// <summary>
        /// 获取趋势分析数据
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public TrendAnalysisResModal GetTrendAnalysis(string status)
        {
            // Builds three month-by-month series: the current year by the server's local clock,
            // and the two years before it. All three use the same status.
            TrendAnalysisResModal res = new TrendAnalysisResModal();
            try
            {
                string[] cycleStr = new string[] { "规划", "设计", "施工", "竣工", "运行", "报废" };
                TrendAnalysisItem data = new TrendAnalysisItem();
                int year = DateTime.Now.Year;
                // isMonth must be true and the year positive; otherwise GetTrendAnalysisItem
                // returns an empty list.
                data.thisYear = GetTrendAnalysisItem(cycleStr, status, year, true);
                data.lastYear = GetTrendAnalysisItem(cycleStr, status, year - 1, true);
                data.preYear = GetTrendAnalysisItem(cycleStr, status, year - 2, true);
                res.data = data;
                } catch (Exception ex)
            {
                res.errMsg = "错误：" + ex.Message;
                return res;
            }
            return res;
        }


       

        /// <summary>
        /// 构造趋势分析
        /// </summary>
        /// <param name="year"></param>
        /// <param name="isMonth"></param>
        /// <returns></returns>
        public List<TrendAnalysisModal> GetTrendAnalysisItem(string[] arr, string status,int year = 0, bool isMonth = false, string area = "", string timeFrom = "", string timeTo = "")
        {
            // Returns 12 monthly entries only when isMonth is true and year > 0. Every other
            // combination returns an empty list.
            List<TrendAnalysisModal> tempArr = new List<TrendAnalysisModal>();
            string str = "";

            if (isMonth && year > 0)//按月计算
            {
                for (int j = 1; j <= 12; j++)
                {
                    // For month j of year Y the window starts at Y-j-01 00:00:00 and ends at the
                    // first day of the following month. The month after December rolls into
                    // January of Y+1.
                    string startStr = String.Format("{0}-{1}-01 00:00:00", year, j);
                    string endStr;
                    DateTime temp = Convert.ToDateTime(startStr);
                    temp = temp.AddMonths(1);
                    // GetCountAndLen compares with >= start and < end, so each SQL-side month is
                    // half-open. The GIS query includes its end bound.
                    endStr = temp.ToString("yyyy-MM-dd") + " 00:00:00";
                    TrendAnalysisModal item = new TrendAnalysisModal();
                    item.time = String.Format("{0}月", j);
                    StageQuantityModal itemM = new StageQuantityModal();
                    for (int i = 0; i < arr.Length; i++)
                    {
                        string cycle = arr[i];
                        CountAndLenModal temp1 = new CountAndLenModal();
                        // Each month issues one lookup per stage, so a six-stage year costs 12 × 6
                        // = 72 calls and GetTrendAnalysis costs 216. The running stage also loops
                        // over every configured region inside its call.
                        temp1 = GetCountAndLen(cycle, status, out str, startStr, endStr, area);

                        if (cycle == "规划")
                        {
                            itemM.planCount = temp1.count;
                            itemM.planLen = temp1.len;
                        }
                        else if (cycle == "设计")
                        {
                            itemM.designCount = temp1.count;
                            itemM.designLen = temp1.len;
                        }
                        else if (cycle == "施工")
                        {
                            itemM.buildCount = temp1.count;
                            itemM.buildLen = temp1.len;
                        }
                        else if (cycle == "竣工")
                        {
                            itemM.conpleteCount = temp1.count;
                            itemM.conpleteLen = temp1.len;
                        }
                        else if (cycle == "运行")
                        {
                            itemM.runningCount = temp1.count;
                            itemM.runningLen = temp1.len;
                        }
                        else if (cycle == "报废")
                        {
                            itemM.scrapCount = temp1.count;
                            itemM.scrapLen = temp1.len;
                        }
                    }
                    // Monthly totals are summed but not rounded, unlike GetStageQuantityItem.
                    itemM.totalCount = itemM.planCount + itemM.designCount + itemM.buildCount + itemM.conpleteCount + itemM.runningCount + itemM.scrapCount;
                    itemM.totalLen = itemM.planLen + itemM.designLen + itemM.buildLen + itemM.conpleteLen + itemM.runningLen + itemM.scrapLen;
                    item.data = itemM;
                    tempArr.Add(item);
                }
            }
            return tempArr;
        }



        #region 区域统计分析

        


        /// <summary>
        /// 获取区域统计分析数据
        /// </summary>
        /// <returns></returns>
        public DataForAreaResModal GetAreaAnalyseData()
        {
            // For each configured region, builds a six-stage summary for 已完成 and another for 进行中,
            // with no time window.
            DataForAreaResModal res = new DataForAreaResModal();
            try
            {

                List<DataDict> dictList = WorkFlowSupport.getDataDict("统计分析功能配置信息");
                // If the dictionary has no 区域名称 entry, Find returns null, and the resulting
                // exception ends up in errMsg. Names are split on commas without trimming, so a
                // list written as "A, B" filters on " B", leading space included.
                string areaNameStr = dictList.Find(item => item.NODENAME == "区域名称").NODEVALUE;
                string[] cycleStr = new string[] { "规划", "设计", "施工", "竣工", "运行", "报废" };
                List<DataForAreaModal> tempArr = new List<DataForAreaModal>();
                //构造每个区域
                for (int i = 0; i < areaNameStr.Split(',').Length; i++)
                {
                    DataForAreaModal dataArr = new DataForAreaModal();
                    string areaName = areaNameStr.Split(',')[i];
                    dataArr.area = areaName;
                    // Each region costs two full six-stage passes.
                    dataArr.complete = GetAreaAnalyseDataItem(cycleStr, "已完成", areaName);
                    dataArr.proceed = GetAreaAnalyseDataItem(cycleStr, "进行中", areaName);
                    tempArr.Add(dataArr);
                }
                res.data = tempArr;
                } catch (Exception ex)
            {
                res.errMsg = ex.Message;
            }
            return res;
        }
        /// <summary>
        /// 获取区域统计分析数据
        /// </summary>
        /// <returns></returns>
        public DataForAreaOverResModal GetAreaAnalyseOverViewData(string year)
        {
            // Only the 竣工 stage is counted per region, optionally limited to one calendar year.
            DataForAreaOverResModal res = new DataForAreaOverResModal();
            try
            {

                List<DataDict> dictList = WorkFlowSupport.getDataDict("统计分析功能配置信息");
                string areaNameStr = dictList.Find(item => item.NODENAME == "区域名称").NODEVALUE;
                string[] cycleStr = new string[] { "竣工" };
                List<DataForAreaOverModal> tempArr = new List<DataForAreaOverModal>();
                string startStr = "";
                string endStr = "";
                // A blank year leaves both bounds empty, so no time filter is applied. A year that
                // Convert.ToDateTime cannot parse throws, and the message is caught into errMsg.
                if (!string.IsNullOrWhiteSpace(year) )
                {
                    startStr = year + "-01-01 00:00:00";
                    DateTime temp = Convert.ToDateTime(startStr);
                    temp = temp.AddYears(1);//添加一年
                    // The window runs from year Y-01-01 00:00:00 up to (Y+1)-01-01 00:00:00.
                    endStr = temp.ToString("yyyy-MM-dd HH:mm:ss");
                }
                //构造每个区域
                for (int i = 0; i < areaNameStr.Split(',').Length; i++)
                {
                    DataForAreaOverModal dataArr = new DataForAreaOverModal();
                    string areaName = areaNameStr.Split(',')[i];
                    dataArr.area = areaName;
                    StageQuantityModal item = GetAreaAnalyseDataItem(cycleStr, "已完成", areaName, startStr, endStr);
                    StageQuantityModal item1 = GetAreaAnalyseDataItem(cycleStr, "进行中", areaName, startStr, endStr);
                    // The recorded figures are completed 竣工 projects only. The sum adds the 竣工
                    // projects that are still in progress.
                    dataArr.recordNum = item.conpleteCount;
                    dataArr.recordLen = Math.Round(item.conpleteLen,2);
                    dataArr.sum = item.conpleteCount + item1.conpleteCount;
                    dataArr.totalLen = item.conpleteLen + item1.conpleteLen;
                    // Math.Round with no digits rounds to whole kilometres, while recordLen keeps
                    // two decimals. For example, 3.46 + 1.2 = 4.66 becomes 5.
                    dataArr.totalLen = Math.Round(dataArr.totalLen);
                    tempArr.Add(dataArr);
                }
                res.data = tempArr;
            }
            catch (Exception ex)
            {
                res.errMsg = ex.Message;
            }
            return res;
        }

        /// <summary>
        /// 获取区域统计分析数据
        /// </summary>
        /// <returns></returns>
        public StageQuantityModal GetAreaAnalyseDataItem(string[] arr, string status, string area, string startTime = "", string endTime = "")
        {
            // Maps stages to fields in the same way as GetStageQuantityItem, but passes area
            // through as well. For SQL stages the area adds a Region filter, and for 运行 it selects
            // which regions are summed. Totals are not rounded.
            string str = "";
            StageQuantityModal item = new StageQuantityModal();
            for (int i = 0; i < arr.Length; i++)
            {
                string cycle = arr[i];
                CountAndLenModal temp = new CountAndLenModal();
                temp = GetCountAndLen(cycle, status, out str, startTime, endTime, area);

                if (cycle == "规划")
                {
                    item.planCount = temp.count;
                    item.planLen = temp.len;
                }
                else if (cycle == "设计")
                {
                    item.designCount = temp.count;
                    item.designLen = temp.len;
                }
                else if (cycle == "施工")
                {
                    item.buildCount = temp.count;
                    item.buildLen = temp.len;
                }
                else if (cycle == "竣工")
                {
                    item.conpleteCount = temp.count;
                    item.conpleteLen = temp.len;
                }
                else if (cycle == "运行")
                {
                    item.runningCount = temp.count;
                    item.runningLen = temp.len;
                }
                else if (cycle == "报废")
                {
                    item.scrapCount = temp.count;
                    item.scrapLen = temp.len;
                }
            }
            item.totalCount = item.planCount + item.designCount + item.buildCount + item.conpleteCount + item.runningCount + item.scrapCount;
            item.totalLen = item.planLen + item.designLen + item.buildLen + item.conpleteLen + item.runningLen + item.scrapLen;
            return item;
        }
        #endregion


        /// <summary>
        /// 获取GIS中统计数据 --未开始存在GIS的图层没有搞提取
        /// </summary>
        /// <param name="name">阶段的名称</param>
        /// <param name="status">阶段的状态：已完成、进行中</param>
        /// <returns></returns>
        public CountAndLenModal GetCountAndLen(string name, string status, out string errMsg, string startTime = "", string endTime = "", string area = "")
        {
            // Dispatches on status, then stage. 已完成 reads 规划, 竣工 and 报废 from SQL, reads 设计 and 施工
            // from GIS, and sends any other name to the running-stage sum. 进行中 reads every stage
            // from SQL. Any other status returns count 0 and len 0.
            errMsg = "";
            CountAndLenModal res = new CountAndLenModal() { len = 0 };
            if (status == "已完成")
            {

                // Completed means PlanStatus 规划转设计 for 规划, CompleteStatus 竣工完结 for 竣工, and
                // AuditStatus 已审核 for 报废.
                if (name == "规划" || name == "竣工" || name == "报废")
                {
                    //从工程编号和状态判断
                    string sql = "";
                    if (name == "规划")
                    {
                        sql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS A left join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is NULL or A.IsDelete <> '1')  and A.ProjectNode = '规划管理' and A.PlanStatus = '规划转设计' ";
                    }
                    else if (name == "竣工")
                    {
                        sql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS A left join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is NULL or A.IsDelete <> '1')  and A.ProjectNode = '竣工管理' and A.CompleteStatus = '竣工完结'";
                    }
                    else if (name == "报废")
                    {
                        // 报废 takes its Distance from PROJECT_SCRAP_INFO instead of
                        // PROJECT_LINE_INFO.
                        sql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS A left join PROJECT_SCRAP_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is NULL or A.IsDelete <> '1')  and A.ProjectNode = '报废管理' and A.AuditStatus = '已审核'";
                    }

                    // The time filter applies only when both bounds are non-blank. The bounds are
                    // passed as quoted text and compared by the database, start inclusive and end
                    // exclusive.
                    if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
                    {
                        sql = sql + " and A.CreateDate >='" + SqlText(startTime) + "' and A.CreateDate < '" + SqlText(endTime) + "'";
                    }
                    if (!string.IsNullOrWhiteSpace(area))
                    {
                        sql = sql + " and A.Region = '" + SqlText(area) + "'";
                    }

                    DataTable temp = DataBaseHelper.ExecuteDataTable(sql, conn, out errMsg);
                    // SQL failures throw here, whereas GIS failures come back through errMsg.
                    if (!string.IsNullOrWhiteSpace(errMsg)) throw new Exception(errMsg);
                    List<string> tmpStrLs = new List<string>();
                    foreach (DataRow row in temp.Rows)
                    {
                        if (!tmpStrLs.Contains(DBTool.ToString(row["ProjectCode"]))) tmpStrLs.Add(DBTool.ToString(row["ProjectCode"]));
                        string distanceStr = DBTool.ToString(row["Distance"]);
                        if (string.IsNullOrWhiteSpace(distanceStr))
                            continue;
                        bool isK = distanceStr.Contains("公里");
                        distanceStr = distanceStr.Replace("长", "");
                        distanceStr = distanceStr.Replace("公里", "");
                        distanceStr = distanceStr.Replace("米", "");
                        double temLen = isK ? DBTool.ToDouble(distanceStr) : DBTool.ToDouble(distanceStr) / 1000;
                        res.len += DBTool.ToDouble(temLen);
                    }
                    // count is the number of distinct project codes; rows with blank Distance
                    // still count toward it.
                    res.count = tmpStrLs.Count;
                }
                else if (name == "设计" || name == "施工")
                {
                    //查找对应图层，从图层中获取需要的数据
                    res = GetGisCountAndLen("管段_" + name, name, out errMsg, startTime, endTime , area);
                }
                else
                {
                    //运行特殊处理
                    res = GetGisCountAndLenForRuning(out errMsg, startTime, endTime,area);
                }
            }
            else if (status == "进行中")
            {
                // In-progress conditions invert the completed ones with <>. 设计 and 施工 take every
                // non-deleted row at their node, since they have no completion condition here.
                string sql = "";
                if (name == "规划")
                {
                    sql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS A left join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is NULL or A.IsDelete <> '1')  and A.ProjectNode = '规划管理' and A.PlanStatus <> '规划转设计'";
                }
                else if (name == "设计")
                {
                    sql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS A left join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is NULL or A.IsDelete <> '1')  and A.ProjectNode = '设计管理'";
                }
                else if (name == "施工")
                {
                    sql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS A left join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is NULL or A.IsDelete <> '1')  and A.ProjectNode = '施工管理'";
                }
                else if (name == "竣工")
                {
                    sql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS A left join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is NULL or A.IsDelete <> '1')  and A.ProjectNode = '竣工管理' and A.CompleteStatus <> '竣工完结'";
                }
                else if (name == "报废")
                {
                    sql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS A left join PROJECT_SCRAP_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is NULL or A.IsDelete <> '1')  and A.ProjectNode = '报废管理' and A.AuditStatus <> '已审核'";
                }
                else
                {
                    // Any other name, 运行 included, uses the same condition as completed 竣工: node
                    // 竣工管理 with CompleteStatus 竣工完结.
                    sql = @"select A.ProjectCode,B.Distance from PROJECT_INFO_GIS A left join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is NULL or A.IsDelete <> '1')  and A.ProjectNode = '竣工管理' and A.CompleteStatus = '竣工完结'";
                }

                if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
                {
                    sql = sql + " and A.CreateDate >='" + SqlText(startTime) + "' and A.CreateDate < '" + SqlText(endTime) + "'";
                }
                if (!string.IsNullOrWhiteSpace(area))
                {
                    sql = sql + " and A.Region = '" + SqlText(area) + "'";
                }

                DataTable temp = DataBaseHelper.ExecuteDataTable(sql, conn, out errMsg);
                List<string> tmpStrLs = new List<string>();
                // As in the completed branch, a query error is raised as an exception.
                if (!string.IsNullOrWhiteSpace(errMsg)) throw new Exception(errMsg);
                
                foreach (DataRow row in temp.Rows)
                {
                    string distanceStr = DBTool.ToString(row["Distance"]);
                    if (!tmpStrLs.Contains(DBTool.ToString(row["ProjectCode"])))
                    {
                        tmpStrLs.Add(DBTool.ToString(row["ProjectCode"]));
                    }
                    if (string.IsNullOrWhiteSpace(distanceStr))
                        continue;
                    bool isK = distanceStr.Contains("公里");
                    distanceStr = distanceStr.Replace("长", "");
                    distanceStr = distanceStr.Replace("公里", "");
                    distanceStr = distanceStr.Replace("米", "");
                    double temLen = isK ? DBTool.ToDouble(distanceStr) : DBTool.ToDouble(distanceStr) / 1000;
                    res.len += DBTool.ToDouble(temLen);
                }
                res.count = tmpStrLs.Count;
            }
            // Runs for every path, including the GIS results, which are already rounded.
            res.len = Math.Round(res.len, 2);
            return res;
        }

        /// <summary>
        /// 通过GIS数据库获取统计数据
        /// </summary>
        /// <param name="layerName"></param>
        /// <param name="name"></param>
        /// <param name="errMsg"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public CountAndLenModal GetGisCountAndLen(string layerName, string name, out string errMsg, string startTime = "", string endTime = "", string area = "")
        {
            // Resolves a GIS connection by name, finds the feature-class id of layerName, and then
            // sums pipe length and distinct project codes from the feature table MA plus that id.
            // Errors leave the result at zero and set errMsg.
            errMsg = "";
            CountAndLenModal res = new CountAndLenModal();
            // The key is a stage name when called for 设计, 施工, 规划 or 竣工, and a region name when
            // called from the running-stage sum.
            string connStr = ConnectionStringManager.GetConnString(name); //根据阶段获取对应的gis数据库
            if (string.IsNullOrWhiteSpace(connStr))
            {
                errMsg = "未获取到" + name + "对应的数据库，请联系系统管理员";
                return res;
            }
            // The text between the first two single quotes of the connection string becomes the
            // prefix for MPDB_FCLS. A connection string with no single quote makes this index
            // throw, which propagates to the caller.
            string gisconn = connStr.Split('\'')[1];
            // top 1 takes the first matching feature class if several share the layer name.
            string sql = "select top 1 [FCLSID] from [" + gisconn + "].[MPDB_FCLS] where Name='" + SqlText(layerName) + "'";
            string tableCode = DBTool.ToString(DataBaseHelper.ExecuteScalar(sql, connStr, out errMsg));

            string FeatureTableName = "MA" + tableCode;
            // The join drops features whose project is marked deleted and keeps only features with
            // a region set. It names the project database explicitly because it runs on the GIS
            // connection.
            string tempSql = "select 管长,工程编号 from " + FeatureTableName + "  A join DemoProGis.dbo.PROJECT_INFO_GIS B on A.工程编号 = B.ProjectCode" +
                @"
                            where (B.IsDelete is NULL or B.IsDelete <> '1') and A.region is not NULL ";

            if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
            {
                // Unlike the SQL-side filters, both bounds are inclusive here.
                tempSql = tempSql + " and A.录入时间 >= '" + SqlText(startTime) + "' and A.录入时间 <= '" + SqlText(endTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(area))
            {
                tempSql = tempSql + " and A.Region = '" + SqlText(area) + "'";
            }
            DataTable temp = DataBaseHelper.ExecuteDataTable(tempSql, connStr, out errMsg);
            // On a null table or any error text, returns zero count and length with errMsg left
            // set.
            if (temp == null || errMsg != "")
            {
                return res;
            }
            List<String> projectCodeLs = new List<string>();
            foreach (DataRow row in temp.Rows)
            {
                // 管长 is summed raw and divided by 1000 once at the end. For example, 1250 + 830 =
                // 2080 gives 2.08.
                res.len += DBTool.ToDouble(row["管长"]);
                if (!projectCodeLs.Contains(DBTool.ToString(row["工程编号"])))
                {
                    projectCodeLs.Add(DBTool.ToString(row["工程编号"]));
                }
            }

            res.len = Math.Round(res.len / 1000, 2);
            // Counts distinct 工程编号 values, so several features of one project count once.
            res.count = projectCodeLs.Count;
            return res;
        }


        /// <summary>
        /// Running-stage totals are summed over every configured region, or only over area when it
        /// is given. Each region name is passed
        /// as the connection key, so each region is read from its own GIS database, using the layer
        /// named 管段.
        /// </summary>
        public CountAndLenModal GetGisCountAndLenForRuning(out string errMsg, string startTime = "", string endTime = "" ,string area = "")
        {
            errMsg = "";
            CountAndLenModal res = new CountAndLenModal();
            List<DataDict> dictList = WorkFlowSupport.getDataDict("统计分析功能配置信息");
            // A missing 区域名称 entry throws here. This method has no catch, so the exception reaches
            // the calling entry point.
            string areaNameStr = dictList.Find(dict => dict.NODENAME == "区域名称").NODEVALUE;
            for (int i = 0; i < areaNameStr.Split(',').Length; i++)
            {
                // An area that matches no configured name skips every region and returns zeros.
                if (!string.IsNullOrWhiteSpace(area) && areaNameStr.Split(',')[i] != area)
                    continue;
                string todoLayerName = "管段";
                CountAndLenModal temp = new CountAndLenModal();
                // The region filter is left empty because the connection already selects the
                // region. The area argument only selects which regions are summed.
                temp = GetGisCountAndLen(todoLayerName, areaNameStr.Split(',')[i], out errMsg, startTime, endTime,"");
                // A region whose lookup failed adds zeros. errMsg is overwritten on each pass, so
                // it reflects only the last region processed.
                res.count += temp.count;
                res.len += temp.len;
            }
            return res;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal; for example,
        /// a'b becomes a''b. A null value becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
