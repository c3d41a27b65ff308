/*
 * Computes water loss rates for DMA areas from the CIV_DMA2_AREA_WATER_BALANCE table, lets callers
 * edit the inputs of that calculation, and serves hourly sensor curves and area-linked sensor
 * lists from the SCADA database. Both rate methods share one formula: (供水总量 − 注册总量) / 供水总量, minus
 * four correction terms R1–R4 from LeakCorrect, rounded to four decimals, with 0 when supply is
 * zero. R3 and R4 come from BaseParam values. Monthly queries use the current values, and yearly
 * ones use each year's historical values. The update method writes to the same balance, area and
 * config tables those reads use. Every method builds SQL text by concatenation, passes string
 * inputs through EscapeSqlValue, and reports database errors through statusCode 0001 and errMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using CityWorkFlow.Model;
using CityServer.DMA2.SupportClasses;
using CityWorkFlow.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CityWorkFlow.Module;

namespace CityServer.DMA2.DAL
{
    public partial class DMAQuery
    {
        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubling each single quote keeps a quote inside a value from ending the SQL string
            // literal it is placed in. Null passes through as null, so a caller that then calls
            // Split on the result needs a non-null input.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// （1）计算区域漏损率数据
        /// </summary>
        /// <param name="areaID">区域ID(多个用，隔开)</param>
        /// <param name="startTime">查询开始时间</param>
        /// <param name="endTime">查询结束时间</param>
        /// <param name="type">月或年查询</param>
        public JObject GetAreaLeakageRate(string areaID, string startTime, string endTime, string type)
        {
            // The response always carries errMsg, statusCode (0000 on success) and data. Every
            // early return below overwrites errMsg and sets statusCode to 0001.
            JObject result = new JObject();
            result["errMsg"] = "";
            result["statusCode"] = "0000";
            result["data"] = new JObject();
            string errMsg = "";
            //1.1更新表结构（修改原数据表结构）
            if (!DataBaseHelper.ExistColumn("CIV_DMA2_AREA_WATER_BALANCE", "dataType", DMA, out errMsg))
            {
                // Adds the dataType column when the table lacks it, so the month and year filters
                // below can reference it. The errMsg from this step is overwritten by the next
                // query.
                DataBaseHelper.InsertColumn(new string[] { "CIV_DMA2_AREA_WATER_BALANCE" }, new string[] { "dataType" }, new string[] { "VarChar(50)" }, DMA, out errMsg);
            }
            //1.1查询水平衡数据
            string sqlStatistics = "select *,MONTH(年月) as m,Year(年月) as y from CIV_DMA2_AREA_WATER_BALANCE where 1=1";
            // areaID is a comma list. After escaping, it is split and rejoined inside IN, so an
            // input of 1,2 yields AreaID in ('1','2'). With no areaID, the rows of every area are
            // read.
            if (!string.IsNullOrWhiteSpace(areaID))
            {
                string[] areaIDs = EscapeSqlValue(areaID).Split(',');
                sqlStatistics += " and AreaID in ('" + string.Join("','", areaIDs) + "')";
            }
            if (!string.IsNullOrWhiteSpace(type))
            {
                // Monthly queries accept rows tagged 月表 as well as rows whose dataType is empty or
                // null, so untagged rows count as monthly. Any other non-blank type selects 年表
                // rows only.
                if (type == "month")
                {
                    sqlStatistics += " and (dataType='月表' or dataType='' or dataType is null)";
                }
                else//年查询数据
                {
                    sqlStatistics += " and dataType='年表'";
                }
            }
            // The date range is applied only when both ends are given. A missing end is rejected
            // later at step 4.1, after both queries have already run.
            if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(endTime))
            {
                sqlStatistics += " and 年月 between '" + EscapeSqlValue(startTime) + "' and '" + EscapeSqlValue(endTime) + "'";
            }
            sqlStatistics += " order by AreaID,年月";
            // The whole slice of the balance table is loaded once and then filtered in memory per
            // area and period, instead of being queried per month.
            DataTable dtStatistics = DataBaseHelper.ExecuteDataTable(sqlStatistics, DMA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result["errMsg"] = errMsg;
                result["statusCode"] = "0001";
                return result;
            }
            //2.1查询区域数据
            string sqlArea = "select * from CIV_DMA2_AREA where IsDel=0";
            // Areas are filtered by the same id list, but against CIV_DMA2_AREA.ID and only where
            // IsDel=0. The output is keyed by these areas, so an area with balance rows but no
            // live area row does not appear.
            if (!string.IsNullOrWhiteSpace(areaID))
            {
                string[] areaIDs = EscapeSqlValue(areaID).Split(',');
                sqlArea += " and ID in ('" + string.Join("','", areaIDs) + "')";
            }
            DataTable dtArea = DataBaseHelper.ExecuteDataTable(sqlArea, DMA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result["errMsg"] = errMsg;
                result["statusCode"] = "0001";
                return result;
            }
            //3.1训练修正参数值
            double R3 = LeakCorrect.CalcR3(BaseParam.YearAvgFacPress);
            double R4 = LeakCorrect.CalcR4(BaseParam.MaxFrozenDepth);

            //4.1计算漏损率
            if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
            {
                // Both times are needed for the period loops below. Because this check comes after
                // the queries, a missing time still runs both queries and then returns no data.
                result["errMsg"] = "查询时间参数缺失";
                result["statusCode"] = "0001";
                return result;
            }
            // Any type other than month, including an empty one, takes the yearly branch. The 年表
            // filter, however, is only added to the query when type is non-blank.
            if (type == "month")
            {
                JObject jobAllData = new JObject();
                foreach (DataRow drArea in dtArea.Rows)
                {
                    string areaName = DBTool.ToString(drArea["AreaName"]);
                    // AreaLineLen75 is divided by 1000 to give the kilometre figure passed to
                    // CalcR2. UpdateAreaLeakageRateAndParameter multiplies by 1000 when storing
                    // it.
                    double DN75Len = DBTool.ToDouble(drArea["AreaLineLen75"]) / 1000;
                    jobAllData[areaName] = new JObject();
                    JObject joData = new JObject();
                    // The loop steps one calendar month at a time from the start date, keeping its
                    // day of month, and stops once past endTime. So a start on day 15 and an end
                    // on day 10 of a later month leaves that final month out. Each month is keyed
                    // as yyyyMM.
                    for (DateTime dt = DateTime.Parse(startTime); dt <= DateTime.Parse(endTime); dt = dt.AddMonths(1))
                    {
                        // Rows are matched on area ID and on the y and m columns computed in the
                        // SQL. When several rows share a month, only the first is used.
                        DataRow[] drFilter = dtStatistics.Select(string.Format("AreaID='{0}' and y='{1}' and m='{2}'", DBTool.ToString(drArea["ID"]), dt.Year, dt.Month));
                        if (drFilter.Length == 0)
                        {
                            // A month with no balance row is reported as 0, the same value given
                            // to a month whose 供水总量 is zero.
                            joData[dt.ToString("yyyyMM")] = 0;
                        }
                        else
                        {
                            double gs = DBTool.ToDouble(drFilter[0]["供水总量"]);
                            double zj = DBTool.ToDouble(drFilter[0]["注册总量"]);
                            double live = DBTool.ToDouble(drFilter[0]["居民抄表到户水量"]);
                            double R1 = LeakCorrect.CalcR1(live, gs);
                            double R2 = LeakCorrect.CalcR2(DN75Len, gs);
                            // Worked example: gs 1000 and zj 800 give (1000 − 800) / 1000 = 0.2.
                            // With R1 0.03, R2 0.01, R3 0.02 and R4 0, the rate is 0.14. Zero gs
                            // short-circuits to 0 instead of dividing, and a negative result is
                            // kept as it is.
                            double lxl = gs == 0 ? 0 : Math.Round((gs - zj) / gs - R1 - R2 - R3 - R4, 4);
                            joData[dt.ToString("yyyyMM")] = lxl;
                        }
                    }
                    jobAllData[areaName] = joData;
                }
                result["data"] = jobAllData;
            }
            else
            {
                JObject jobAllData = new JObject();
                foreach (DataRow drArea in dtArea.Rows)
                {
                    string areaName = DBTool.ToString(drArea["AreaName"]);
                    double DN75Len = DBTool.ToDouble(drArea["AreaLineLen75"]) / 1000;
                    jobAllData[areaName] = new JObject();
                    JObject joData = new JObject();
                    // Only the year parts of startTime and endTime matter here. Every year from
                    // the first to the last, inclusive, gets a key made of the year followed by 年.
                    int begineYear = DateTime.Parse(startTime).Year;
                    int endYear = DateTime.Parse(endTime).Year;
                    for (int year = begineYear; year <= endYear; year++)
                    {
                        // Year mode replaces the shared R3 and R4 with BaseParam's historical
                        // values for that year, so each year is corrected with its own pressure
                        // and frozen-depth figures.
                        R3 = LeakCorrect.CalcR3(BaseParam.HisYearAvgFacPress(year.ToString()));
                        R4 = LeakCorrect.CalcR4(BaseParam.HisMaxFrozenDepth(year.ToString()));
                        // Only area and year are matched. Every row the query returned for that
                        // year is used: 年表 rows when type is non-blank, and rows of any dataType
                        // when it is blank.
                        DataRow[] drFilter = dtStatistics.Select(string.Format("AreaID='{0}' and y='{1}'", DBTool.ToString(drArea["ID"]), year));
                        if (drFilter.Length == 0)
                        {
                            joData[year + "年"] = 0;
                        }
                        else
                        {
                            double gs = 0;
                            double zj = 0;
                            // 供水总量 and 注册总量 are summed over all matched rows, which gives one
                            // yearly ratio rather than an average of monthly ratios.
                            foreach (DataRow r in drFilter)
                            {
                                gs += DBTool.ToDouble(r["供水总量"]);
                                zj += DBTool.ToDouble(r["注册总量"]);
                            }

                            // 居民抄表到户水量 is taken from the first matched row only, while the other
                            // two columns are summed.
                            double live = DBTool.ToDouble(drFilter[0]["居民抄表到户水量"]);
                            double R1 = LeakCorrect.CalcR1(live, gs);
                            double R2 = LeakCorrect.CalcR2(DN75Len, gs);
                            double lxl = gs == 0 ? 0 : Math.Round((gs - zj) / gs - R1 - R2 - R3 - R4, 4);
                            joData[year + "年"] = lxl;

                        }
                    }
                    jobAllData[areaName] = joData;
                }
                result["data"] = jobAllData;
            }

            return result;
        }


        /// <summary>
        /// （18）查询区域漏损率及漏损率参数
        /// </summary>
        /// <param name="areaID">区域ID</param>
        /// <param name="time">时间</param>
        /// <param name="type">年（year）或月（month）</param>
        public JObject GetAreaLeakageRateAndParameter(string areaID, string time, string type)
        {
            // Returns one area's rate for one period together with every input and correction
            // term, so the values can be shown and later edited through
            // UpdateAreaLeakageRateAndParameter.
            JObject result = new JObject();
            result["errMsg"] = "";
            result["statusCode"] = "0000";
            result["data"] = new JObject();
            JObject jobAllData = new JObject();
            string errMsg = "";

            //1.1更新表结构（修改原数据表结构）
            if (!DataBaseHelper.ExistColumn("CIV_DMA2_AREA_WATER_BALANCE", "dataType", DMA, out errMsg))
            {
                DataBaseHelper.InsertColumn(new string[] { "CIV_DMA2_AREA_WATER_BALANCE" }, new string[] { "dataType" }, new string[] { "VarChar(50)" }, DMA, out errMsg);
            }
            //1.1查询水平衡数据
            string sqlStatistics = "select * from CIV_DMA2_AREA_WATER_BALANCE where 1=1";
            // Unlike GetAreaLeakageRate, this method handles a single area and requires its ID
            // before any query runs.
            if (string.IsNullOrWhiteSpace(areaID))
            {
                result["errMsg"] = "区域ID参数缺失";
                result["statusCode"] = "0001";
                return result;
            }
            sqlStatistics += " and AreaID='" + EscapeSqlValue(areaID) + "'";
            string startDateTime = "";
            string endDateTime = "";
            if (!string.IsNullOrWhiteSpace(time))
            {
                if (type == "month")
                {
                    // For month, time is expected as yyyy-MM. The range runs from the first second
                    // of that month to one second before the next, so a 31-day month ends on day
                    // 31 at 23:59:59.
                    startDateTime = time + "-01 00:00:00";

                    DateTime dtTemp = DateTime.Parse(startDateTime);
                    dtTemp = dtTemp.AddMonths(1);
                    dtTemp = dtTemp.AddSeconds(-1);
                    endDateTime = dtTemp.ToString("yyyy-MM-dd HH:mm:ss");
                }
                if (type == "year")
                {
                    // For year, time is a four-digit year, and the range covers the whole calendar
                    // year.
                    startDateTime = time + "-01-01 00:00:00";
                    endDateTime = time + "-12-31 23:59:59";
                }
            }
            // The between clause is always appended. When time is blank, or type is neither month
            // nor year, both bounds are empty strings.
            sqlStatistics += " and 年月 between '" + EscapeSqlValue(startDateTime) + "' and '" + EscapeSqlValue(endDateTime) + "'";
            if (!string.IsNullOrWhiteSpace(type))
            {
                if (type == "month")
                {
                    sqlStatistics += " and (dataType='月表' or dataType='' or dataType is null)";
                }
                else//年查询数据
                {
                    sqlStatistics += " and dataType='年表'";
                }
            }
            DataTable dtStatistics = DataBaseHelper.ExecuteDataTable(sqlStatistics, DMA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result["errMsg"] = errMsg;
                result["statusCode"] = "0001";
                return result;
            }

            // An empty result is an error here, whereas GetAreaLeakageRate reports 0 for a period
            // with no rows.
            if (dtStatistics.Rows.Count == 0)
            {
                result["errMsg"] = "未查询到当前时间水平衡表数据";
                result["statusCode"] = "0001";
                return result;
            }
            double gs = 0;
            double zj = 0;
            double live = 0;
            //2.1训练修正参数值
            double R3 = LeakCorrect.CalcR3(BaseParam.YearAvgFacPress);//出厂压力
            jobAllData["年平均压力"] = BaseParam.YearAvgFacPress;
            double R4 = LeakCorrect.CalcR4(BaseParam.MaxFrozenDepth);//冻土深度
            jobAllData["最大冻土深度"] = BaseParam.MaxFrozenDepth;
            if (type == "year")
            {
                DateTime dt = DateTime.Parse(startDateTime);
                string year = dt.Year.ToString();
                R3 = LeakCorrect.CalcR3(BaseParam.HisYearAvgFacPress(year));//出厂压力
                jobAllData["年平均压力"] = BaseParam.HisYearAvgFacPress(year);
                R4 = LeakCorrect.CalcR4(BaseParam.HisMaxFrozenDepth(year));//冻土深度
                jobAllData["最大冻土深度"] = BaseParam.HisMaxFrozenDepth(year);
            }
            jobAllData["R3"] = R3;
            jobAllData["R4"] = R4;

            //2.2计算R1 R2等值
            foreach (DataRow drArea in dtStatistics.Rows)
            {
                gs += DBTool.ToDouble(drArea["供水总量"]);
                zj += DBTool.ToDouble(drArea["注册总量"]);
                live += DBTool.ToDouble(drArea["居民抄表到户水量"]);
            }
            jobAllData["供水总量"] = gs;
            jobAllData["注册总量"] = zj;
            jobAllData["居民抄表到户水量"] = live;

            //3.1查询区域数据
            DataTable dtArea = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA2_AREA where ID='" + EscapeSqlValue(areaID) + "' and IsDel=0", DMA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result["errMsg"] = errMsg;
                result["statusCode"] = "0001";
                return result;
            }
            double DN75Len = DBTool.ToDouble(dtArea.Rows[0]["AreaLineLen75"]) / 1000; //单位km
            jobAllData["DN75以上管道长度"] = DN75Len;

            // R1 and R2 use the summed totals, so they are computed only after the loop and after
            // the area length is known. The rate formula matches GetAreaLeakageRate.
            double R1 = LeakCorrect.CalcR1(live, gs);
            double R2 = LeakCorrect.CalcR2(DN75Len, gs);
            double lxl = gs == 0 ? 0 : Math.Round((gs - zj) / gs - R1 - R2 - R3 - R4, 4);

            jobAllData["R1"] = R1;
            jobAllData["R2"] = R2;
            jobAllData["漏损率"] = lxl;
            result["data"] = jobAllData;
            return result;
        }


        /// <summary>
        /// （19）更新区域漏损率及漏损率参数
        /// </summary>
        /// <param name="areaID">区域ID</param>
        /// <param name="time">时间</param>
        /// <param name="type">年（year）或月（month）</param>
        /// <param name="avgPress">年平均出厂压力</param>
        /// <param name="supply">供水总量</param>
        /// <param name="register">注册总量</param>
        /// <param name="maxDepth">最大冻土深度</param>
        /// <param name="jmSupply">居民抄表到户水量</param>
        /// <param name="DN75">DN75以上管道长度(单位km)</param>
        /// <returns></returns>
        public Status UpdateAreaLeakageRateAndParameter(string areaID, string time, string type, string avgPress, string supply, string register, string maxDepth, string jmSupply, string DN75)
        {
            // Builds one batch of UPDATE statements from whichever arguments are non-blank and
            // runs it in a single ExecuteNonQuery call. A blank argument leaves its value
            // unchanged, and nothing runs when every argument is blank.
            Status status = new Status();
            string errMsg = "";
            string sqlUpdateStatistics = "";//修改水平衡表

            areaID = EscapeSqlValue(areaID);
            time = EscapeSqlValue(time);
            avgPress = EscapeSqlValue(avgPress);
            supply = EscapeSqlValue(supply);
            register = EscapeSqlValue(register);
            maxDepth = EscapeSqlValue(maxDepth);
            jmSupply = EscapeSqlValue(jmSupply);

            // time is yyyy-MM for month or yyyy for year. The text before the first '-' is the
            // year used for the history config rows, so yyyy-MM gives yyyy.
            string updateYear = time.Split('-')[0];
            if (!string.IsNullOrWhiteSpace(DN75))
            {
                // DN75 arrives in kilometres and is stored multiplied by 1000, so 2.5 becomes
                // 2500; the read methods divide it back. This area update is not tied to time or
                // type.
                sqlUpdateStatistics += string.Format("update CIV_DMA2_AREA set AreaLineLen75='{0}' where ID='{1}';", (DBTool.ToDouble(DN75) * 1000), areaID);
            }
            if (!string.IsNullOrWhiteSpace(avgPress))
            {
                // The history row for the parsed year is always updated. The live
                // CIV_DMA2_SYSCONFIG row is also updated for month edits, or when the parsed year
                // equals the current year.
                sqlUpdateStatistics += "update CIV_DMA2_SYSCONFIG_HIS set ConfigVal='" + avgPress + "' where ConfigName='年平均出厂压力' and Year='" + updateYear + "';";
                if (type == "month" || (DBTool.ToInt(updateYear) == DateTime.Now.Year))//如果是月或当年则修改实时数据
                {
                    sqlUpdateStatistics += "update CIV_DMA2_SYSCONFIG set ConfigVal='" + avgPress + "' where ConfigName='年平均出厂压力';";
                }
            }
            if (!string.IsNullOrWhiteSpace(maxDepth))
            {
                // Frozen depth follows the same rule as pressure: the history row is always
                // updated, and the live row is updated for month edits or the current year.
                sqlUpdateStatistics += "update CIV_DMA2_SYSCONFIG_HIS set ConfigVal='" + maxDepth + "' where ConfigName='最大冻土深度' and Year='" + updateYear + "';";
                if (type == "month" || (DBTool.ToInt(updateYear) == DateTime.Now.Year))//如果是月或当年则修改实时数据
                {
                    sqlUpdateStatistics += "update CIV_DMA2_SYSCONFIG set ConfigVal='" + maxDepth + "' where ConfigName='最大冻土深度';";
                }
            }

            if (!string.IsNullOrWhiteSpace(supply))
            {
                //更新供水总量
                if (type == "month")
                {
                    // Month edits match rows whose 年月 falls on the first day of that month and
                    // whose dataType is monthly or blank, mirroring the read filter. Year edits
                    // match 年表 rows dated on 1 January of that year.
                    sqlUpdateStatistics += "update CIV_DMA2_AREA_WATER_BALANCE set 供水总量='" + supply + "' where AreaID='" + areaID + "' and 年月 between '" + time + "-01' and '" + time + "-01 23:59:59' and (dataType='月表' or dataType='' or dataType is null)";
                }
                if (type == "year")
                {
                    sqlUpdateStatistics += "update CIV_DMA2_AREA_WATER_BALANCE set 供水总量='" + supply + "' where AreaID='" + areaID + "' and 年月 between '" + time + "-01-01' and '" + time + "-01-01 23:59:59' and dataType='年表'";
                }
            }
            if (!string.IsNullOrWhiteSpace(register))
            {
                //更新注册总量
                if (type == "month")
                {
                    // 注册总量 uses the same row selection as 供水总量, so all three balance edits for one
                    // call hit the same rows.
                    sqlUpdateStatistics += "update CIV_DMA2_AREA_WATER_BALANCE set 注册总量='" + register + "' where AreaID='" + areaID + "' and 年月 between '" + time + "-01' and '" + time + "-01 23:59:59' and (dataType='月表' or dataType='' or dataType is null)";
                }
                if (type == "year")
                {
                    sqlUpdateStatistics += "update CIV_DMA2_AREA_WATER_BALANCE set 注册总量='" + register + "' where AreaID='" + areaID + "' and 年月 between '" + time + "-01-01' and '" + time + "-01-01 23:59:59' and dataType='年表'";
                }
            }
            if (!string.IsNullOrWhiteSpace(jmSupply))
            {
                //更新居民抄表到户水量
                if (type == "month")
                {
                    sqlUpdateStatistics += "update CIV_DMA2_AREA_WATER_BALANCE set 居民抄表到户水量='" + jmSupply + "' where AreaID='" + areaID + "' and 年月 between '" + time + "-01' and '" + time + "-01 23:59:59' and (dataType='月表' or dataType='' or dataType is null)";
                }
                if (type == "year")
                {
                    sqlUpdateStatistics += "update CIV_DMA2_AREA_WATER_BALANCE set 居民抄表到户水量='" + jmSupply + "' where AreaID='" + areaID + "' and 年月 between '" + time + "-01-01' and '" + time + "-01-01 23:59:59' and dataType='年表'";
                }
            }
            // All statements go to the database in one command string. A database error is
            // returned in status with code 0001; otherwise the default Status is returned.
            if (!string.IsNullOrWhiteSpace(sqlUpdateStatistics))
            {
                DataBaseHelper.ExecuteNonQuery(sqlUpdateStatistics, DMA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    status.errMsg = errMsg;
                    status.statusCode = "0001";
                    return status;
                }
            }
            return status;
        }


        /// <summary>
        /// （20）夜间最小值传感器值曲线
        /// </summary>
        /// <param name="IDs">传感器ID(多个逗号分开)</param>
        /// <param name="startTime">开始时间：yyyy-MM-dd HH:mm:ss</param>
        /// <param name="endTime">结束时间：yyyy-MM-dd HH:mm:ss</param>
        public JObject GetSensorValueCurve(string IDs, string startTime, string endTime)
        {
            // For each sensor, returns its hourly values in the range plus one minimum per night
            // window. Both sets are keyed by timestamp strings in yyyy-MM-dd HH:mm:ss form.
            JObject result = new JObject();
            result["errMsg"] = "";
            result["statusCode"] = "0000";
            result["data"] = new JObject();
            JObject job = new JObject();
            string errMsg = "";
            try
            {
                string[] ids = EscapeSqlValue(IDs).Split(',');

                //0.1获取夜间最小值起止时间
                string startMNFTime = BaseParam.StartMNFTime;
                string endMNFTime = BaseParam.EndMNFTime;

                //1.1查询传感器名称
                DataTable dtSnesorData = DataBaseHelper.ExecuteDataTable("select st.Name,s.ID from Station st join Sensor s on st.ID = s.StationID where s.ID in ('" + string.Join("','", ids) + "')", SCADA, out errMsg);
                Dictionary<string, string> dicSensorName = new Dictionary<string, string>();
                foreach (DataRow r in dtSnesorData.Rows)
                {
                    dicSensorName[DBTool.ToString(r["ID"])] = DBTool.ToString(r["Name"]);
                }

                //2.1查询原始小时数据
                string sqlData = "select * from HourCacheData where 1=1";
                if (string.IsNullOrWhiteSpace(IDs))
                {
                    result["errMsg"] = "请选择传感器！";
                    result["statusCode"] = "0001";
                    return result;
                }
                sqlData += " and SensorID in ('" + string.Join("','", ids) + "')";
                if (string.IsNullOrWhiteSpace(startTime) || string.IsNullOrWhiteSpace(endTime))
                {
                    // When either time is missing, the range defaults to the start of the day
                    // three days ago through the end of today.
                    startTime = DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd") + " 00:00:00";
                    endTime = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";
                }
                sqlData += " and PT between '" + EscapeSqlValue(startTime) + "' and '" + EscapeSqlValue(endTime) + "'";
                sqlData += " order by PT";
                DataTable dtSensorData = DataBaseHelper.ExecuteDataTable(sqlData, SCADA, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result["errMsg"] = errMsg;
                    result["statusCode"] = "0001";
                    return result;
                }

                foreach (string sensorID in ids) //循环传感器
                {
                    // Each sensor's rows come from the single HourCacheData result, which is
                    // ordered by PT, so the minimum tracking below sees readings in time order.
                    DataRow[] drSensorData = dtSensorData.Select("SensorID='" + sensorID + "'");
                    string key = sensorID;
                    if (dicSensorName.ContainsKey(sensorID))
                    {
                        key = dicSensorName[sensorID];
                    }

                    JObject jodata = new JObject();
                    jodata["指标值"] = new JObject();
                    jodata["夜间最小值"] = new JObject();

                    // mnf starts at double.MaxValue so the first in-window reading always becomes
                    // the minimum. It returns to that value after each window closes.
                    double mnf = double.MaxValue;//最小值
                    string xsfTime = "";//最小值时间

                    JObject jotime = new JObject();
                    JObject jomnf = new JObject();
                    if (drSensorData.Length == 0)//没有传感器数据
                    {
                        mnf = 0;
                    }
                    foreach (DataRow dr in drSensorData)
                    {
                        DateTime dt = DateTime.Parse(DBTool.ToString(dr["PT"]));
                        jotime[dt.ToString("yyyy-MM-dd HH:mm:ss")] = DBTool.ToDouble(dr["PV"]);
                        // A reading is inside the night window when its hour lies between the
                        // start and end hours, inclusive. With a window of 02:00 to 04:00,
                        // readings at hours 2, 3 and 4 are compared.
                        if (dt.Hour >= DBTool.ToInt(startMNFTime.Split(':')[0]) && dt.Hour <= DBTool.ToInt(endMNFTime.Split(':')[0]))
                        {

                            if (mnf > DBTool.ToDouble(dr["PV"]))
                            {
                                mnf = DBTool.ToDouble(dr["PV"]);
                                xsfTime = dt.ToString("yyyy-MM-dd HH:mm:ss");
                            }
                            // The reading at the end hour closes a window, and the minimum so far
                            // is stored under the time it occurred. If a night has no reading at
                            // the end hour, its readings carry over into the next night's minimum.
                            if (dt.Hour == DBTool.ToInt(endMNFTime.Split(':')[0]))
                            {
                                jomnf[xsfTime] = mnf;
                                mnf = double.MaxValue;

                            }
                        }
                    }


                    jodata["夜间最小值"] = jomnf;
                    jodata["指标值"] = jotime;
                    job[key] = jodata;
                }
                result["data"] = job;
            }
            catch (Exception ex)
            {
                // Any exception, such as DateTime.Parse failing on a PT value, is returned as
                // errMsg with code 0001 instead of propagating.
                result["errMsg"] = ex.Message;
                result["statusCode"] = "0001";
                return result;
            }
            return result;
        }

        /// <summary>
        /// （38）查询已加入DMA区域的传感器信息
        /// </summary>
        /// <param name="IDs">区域IDs(多个逗号分开)</param>
        /// <param name="sensorTypes">传感器类型</param>
        /// <param name="DMASensorTypes">DMA传感器类型</param>
        /// <returns>DMA传感器类型：1.进水流量；2.进水压力；3.最小收费流量；4.用户水压；5.出厂压力；6.调蓄池液位；7. 出水流量；8. 出水压力；9.其他；10.失效 ；22.水泵信息；23.投加药剂；24.管网压力监视点；25.独立水源进水压力；26.加压泵站流量；27.加压泵站压力；28.清水池池内水位；29.浊度监测；30.反冲洗监测；31.余氯监测</returns>
        public Results<StationData> GetSensorListOfStationID(string IDs, string sensorTypes, string DMASensorTypes)
        {
            // Lists enabled SCADA sensors that are linked to at least one DMA area. The list can
            // be narrowed by area IDs, by SCADA sensor type names and by DMA sensor type codes.
            Results<StationData> result = new Results<StationData>();

            string errMsg = "";
            // Links are read from the DMA database and sensor details from the SCADA database, so
            // the two are matched in memory on StationId and sensorId.
            string sqlAreaTotalSensor = "select AreaId,StationId,sensorId,DMASensorType,MeterPosition from CIV_DMA2_AREA_SENSOR where 1=1 ";
            //（2）查询已加入DMA的站点Name和sensorName
            if (!string.IsNullOrWhiteSpace(IDs))
            {
                List<string> listID = EscapeSqlValue(IDs).Split(',').ToList();
                sqlAreaTotalSensor += " and AreaId in ('" + string.Join("','", listID) + "')";
            }
            DataTable dtAreaTotalSensor = DataBaseHelper.ExecuteDataTable(sqlAreaTotalSensor, DMA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.say.errMsg = errMsg;
                result.say.statusCode = "0001";
                return result;
            }

            #region 查询全部站点和站点下的全部传感器信息(16.4新权限)
            //（3）查询全部站点和站点下的全部传感器信息
            string sqlAllSensorInfo = "select t.*,t1.Name as SensorType,(select name from Station where ID = t.StationID) AS StationName from Sensor t join SensorType t1 on t.SensorTypeID=t1.ID where  是否停用<>1";
            // sensorTypes filters on the SensorType name, not its ID. Rows whose 是否停用 equals 1 are
            // excluded.
            if (!string.IsNullOrWhiteSpace(sensorTypes))
            {
                string[] types = EscapeSqlValue(sensorTypes).Split(',');
                sqlAllSensorInfo += " and t1.Name in ('" + string.Join("','", types) + "')";
            }
            DataTable dtAllSensorInfo = DataBaseHelper.ExecuteDataTable(sqlAllSensorInfo, SCADA, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.say.errMsg = errMsg;
                result.say.statusCode = "0001";
                return result;
            }

            //（4）循环所有传感器信息
            //16.4所有传感器类型名称采用数据字典配置
            DataDict node = WorkFlowSupport.getNodeFromDataDic("传感器类型", "SCADA配置");
            // The dictionary node holds comma-separated key:value pairs that map a sensor type
            // name to the label used in display names. A later pair with the same key wins, and a
            // missing node leaves the map empty.
            Dictionary<string, string> dicName = new Dictionary<string, string>();
            if (node != null)
            {
                foreach (var s in node.NODEVALUE.Split(','))
                {
                    var v = s.Split(':');
                    dicName[v[0]] = v[1];
                }
            }

            foreach (DataRow drAllSensorInfo in dtAllSensorInfo.Rows)
            {
                // The optional DMASensorTypes filter is appended to the per-sensor filter, so it
                // is rebuilt for every sensor row.
                string filter = "StationId='" + DBTool.ToString(drAllSensorInfo["StationID"]) + "' and sensorId='" + DBTool.ToString(drAllSensorInfo["ID"]) + "'";
                if (!string.IsNullOrWhiteSpace(DMASensorTypes))
                {
                    string[] types = EscapeSqlValue(DMASensorTypes).Split(',');
                    filter += " and DMASensorType in ('" + string.Join("','", types) + "')";
                }
                DataRow[] drAreaTotalSensorLastly = dtAreaTotalSensor.Select(filter);
                List<int> inArea = new List<int>();
                JObject jo = new JObject();
                // inArea keeps each area ID once. When a sensor is linked to the same area more
                // than once, jo keeps only the first link's MeterPosition.
                foreach (DataRow dr in drAreaTotalSensorLastly)
                {
                    if (inArea.IndexOf(DBTool.ToInt(dr["AreaId"])) == -1)
                    {
                        inArea.Add(DBTool.ToInt(dr["AreaId"]));
                        jo[DBTool.ToString(dr["AreaId"])] = DBTool.ToString(dr["MeterPosition"]);
                    }
                }
                //（5）对比结果：只返回已加入DMA区域的传感器
                if (inArea.Count != 0)
                {
                    string sensorTypeStr = DBTool.ToString(drAllSensorInfo["SensorType"]);
                    string stationName = DBTool.ToString(drAllSensorInfo["StationName"]);
                    string name = stationName + "-" + DBTool.ToString(drAllSensorInfo["Name"]);
                    // The display name is the station name plus the sensor's own Name. When the
                    // sensor type has a dictionary label, that label replaces the sensor name.
                    if (dicName.ContainsKey(sensorTypeStr))
                    {
                        name = stationName + "-" + dicName[sensorTypeStr];
                    }
                    StationData sensor = new StationData();
                    sensor.ID = DBTool.ToString(drAllSensorInfo["StationID"]);
                    sensor.name = name;
                    sensor.type = "sensor";
                    sensor.sensorID = DBTool.ToString(drAllSensorInfo["ID"]);
                    sensor.sensorName = DBTool.ToString(drAllSensorInfo["name"]);
                    sensor.sensorType = DBTool.ToString(drAllSensorInfo["sensorType"]);
                    sensor.isChecked = 0;
                    // areaID becomes a comma list such as 3,7. meterPosition becomes a JSON object
                    // mapping each area ID to its meter position, such as {"3":"A","7":"B"}.
                    sensor.areaID = string.Join(",", inArea);
                    sensor.meterPosition = JsonConvert.SerializeObject(jo);

                    result.getMe.Add(sensor);
                }
            }
            #endregion
            return result;
        }
    }
}
