/*
 * Computes monthly water balance figures and writes them into CIV_DMA_WATER_BALANCE.
 * CalcWaterBalance walks the DMA area tree and handles each area that has no live row for the
 * month. Supply comes from BaseQuery. Sale and free volumes come by station-name prefix for
 * top-level areas, or from the meters whose coordinates fall inside the area polygon for deeper
 * ones. The row is then merged and corrected by BaseOper.CorrectDMABalance. CalcWholeWaterBalance
 * does the same once for the whole city under AreaID -1. Yearly WaterUseInfo tables are chosen by
 * the year of the month, or both are summed when the sale cycle spans two years.
 */
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace CityServer.DMA
{
    public class SelveLia
    {
        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal. Null stays null,
        /// which string concatenation then treats as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 计算总供水量
        /// </summary>
        private double QueryWholeSupplyWaterByMonth(string queryMonth)
        {
            double supply = 0;
            try
            {
                string errMsg = "";
                // The supply-cycle bounds come from BaseParam. The window excludes its start and
                // includes its end (dTIME > start and dTIME <= end).
                string startDate = BaseParam.StartMonthSupplyCycle(queryMonth);
                string endDate = BaseParam.EndMonthSupplyCycle(queryMonth);
                // Sums the four supply columns CB_GS, DZ_GS, DJ_GS and WY_GS over the window,
                // reading each null as 0. On an empty window the sums are null, and the outer
                // ISNULL turns the total into 0.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select ISNULL(Sum(ISNULL(CB_GS,0))+Sum(ISNULL(DZ_GS,0))+Sum(ISNULL(DJ_GS,0))+Sum(ISNULL(WY_GS,0)),0) supply from SG_PRODUCE_QSGS where dTIME>'" + startDate + "' and dTIME<='" + endDate + "'", out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                {
                    // DataBaseHelper reports failure through errMsg instead of throwing, so a
                    // non-empty message becomes an exception here. The same pattern follows every
                    // query in this class.
                    throw new Exception(errMsg);
                }
                if (dt.Rows.Count > 0)
                {
                    supply = DBTool.ToDouble(dt.Rows[0]["supply"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return supply;
        }

        /// <summary>
        /// 计算总收费水量
        /// </summary>
        public double QueryWholeSaleWaterByMonth(string queryMonth)
        {
            // Sums I_KAIZHANGSL over the SG_WATER_SALE_STA rows whose S_ZHANGWUNY equals
            // queryMonth as text. The month must therefore match the stored form exactly, and no
            // match yields 0.
            double sale = 0;
            try
            {
                string errMsg = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable("select ISNULL(sum(I_KAIZHANGSL),0) sale from SG_WATER_SALE_STA where S_ZHANGWUNY='" + EscapeSql(queryMonth) + "'", out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                if (dt.Rows.Count > 0)
                {
                    sale = DBTool.ToDouble(dt.Rows[0]["sale"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return sale;
        }

        /// <summary>
        /// 计算分区计费量
        /// </summary>
        public double QueryStationSaleWaterByMonth(string stationName, string queryMonth)
        {
            // Same sum as the whole-city sale query, limited to rows whose S_ST starts with
            // stationName. An empty or null name becomes the pattern '%', which matches every
            // non-null S_ST.
            double sale = 0;
            try
            {
                string errMsg = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable("select ISNULL(sum(I_KAIZHANGSL),0) sale from SG_WATER_SALE_STA where S_ZHANGWUNY='" + EscapeSql(queryMonth) + "' and S_ST like '" + EscapeSql(stationName) + "%'", out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                if (dt.Rows.Count > 0)
                {
                    sale = DBTool.ToDouble(dt.Rows[0]["sale"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return sale;
        }

        /// <summary>
        /// 计算分区免费用水量
        /// </summary>
        public double QueryStationFreeWaterByMonth(string stationName,string queryMonth)
        {
            // Sums WATERVOLUME for sale-cycle readings flagged ISCHARGE = -1, on meters whose
            // BOOKNO ends in 17D and whose STATIONNAME starts with stationName.
            double free = 0;
            try
            {
                string errMsg = "";
                string strSql = "";
                // Sale-cycle bounds come from BaseParam. ds1 is the year of the month itself, and
                // ds2 and ds3 are the years of the cycle start and end; together they decide which
                // yearly WaterUseInfo tables are read.
                string date1 = BaseParam.StartMonthSaleCycle(queryMonth);
                string date2 = BaseParam.EndMonthSaleCycle(queryMonth);
                string ds1 = Convert.ToDateTime(queryMonth + "-01").ToString("yyyy");
                string ds2 = Convert.ToDateTime(date1).ToString("yyyy");
                string ds3 = Convert.ToDateTime(date2).ToString("yyyy");
                string sqlCon = "b.READDATE>='" + date1 + "' and b.READDATE<'" + date2 + "' and b.ISCHARGE=-1 and a.BOOKNO like '%17D' and a.STATIONNAME like '"+EscapeSql(stationName)+"%'";
                // When the cycle starts and ends in the same year, only the table for the month's
                // own year (ds1) is queried.
                if (ds2 == ds3)
                {
                    strSql = "select ISNULL(sum(b.WATERVOLUME),0) total from WaterMeterInfo a,WaterUseInfo" + ds1 + " b where a.USERID=b.USERID and " + sqlCon;
                }
                else
                {
                    // When the cycle starts in year Y and ends in Y+1, the same filter runs on
                    // WaterUseInfoY and on WaterUseInfo(Y+1), and the outer select adds the two
                    // totals.
                    strSql = "select sum(water) total from (select ISNULL(sum(b.WATERVOLUME),0) water from WaterMeterInfo a,WaterUseInfo" + ds2 + " b where a.USERID=b.USERID and " + sqlCon;
                    // UNION ALL keeps both years' sums, even when they are equal.
                    strSql += " UNION ALL select ISNULL(sum(b.WATERVOLUME),0) water from WaterMeterInfo a,WaterUseInfo" + ds3 + " b where a.USERID=b.USERID and " + sqlCon + ") x";
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                if (dt.Rows.Count > 0)
                {
                    free = DBTool.ToDouble(dt.Rows[0]["total"]);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return free;
        }

        /// <summary>
        /// 采用分区流量平衡方法计算DMA流量平衡
        /// </summary>
        public Status CalcWaterBalance(string month = "")
        {
            // The default Status is returned unchanged on success or when there is nothing to
            // compute. Failures set statusCode -1002 (the merge affected no rows) or -1003 (any
            // exception). Rows already merged for earlier areas stay in place either way.
            Status status = new Status();
            try
            {
                string sql = "";
                string errMsg = "";
                //1.查找需要计算流量平衡的dma
                if (String.IsNullOrEmpty(month))
                {
                    // An empty month defaults to the previous calendar month, formatted yyyy-MM.
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                // The recursive CTE starts at root areas (ParentID -1) and descends, skipping rows
                // with 是否删除 = 1. Because only kept rows are joined, children of a deleted area are
                // skipped too. Each row carries its depth in level, with roots at 1. Areas that
                // already have a live balance row for the month are dropped, so a rerun only fills
                // in the missing areas. Results follow 排序.
                sql = ";WITH cte AS (SELECT *,1 AS level FROM CIV_DMA_AREA WHERE ParentID=-1 and 是否删除<>1 UNION ALL SELECT CIV_DMA_AREA.*,cte.level + 1 FROM CIV_DMA_AREA JOIN cte ON cte.Id = CIV_DMA_AREA.ParentID where CIV_DMA_AREA.是否删除 <> 1) select cte.* FROM cte where not exists (select 1 from CIV_DMA_WATER_BALANCE where AreaID=cte.ID and 年月='" + EscapeSql(month) + "' and (是否删除=0 or 是否删除 is null)) order by cte.排序";
                DataTable dma = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                // An empty list means every area already has a row for the month, so nothing is
                // written.
                if (dma.Rows.Count <= 0)
                {
                    return status;
                }
                //2.获取水表XY
                sql = "select distinct 水表编号,X,Y from GISMeterRelation where x is not null and y is not null;";
                // The batch returns two result sets: Tables[0] from GISMeterRelation and Tables[1]
                // from GISMeterRelation_X, each listing distinct meters with non-null coordinates.
                // Level-2 areas later use Tables[1], deeper levels use Tables[0].
                sql += "select distinct 水表编号,X,Y from GISMeterRelation_X where x is not null and y is not null;";
                DataSet ds = DataBaseHelper.ExecuteDataSet(sql, out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                //3.计算总供售水量
                string startDate = BaseParam.StartMonthSaleCycle(month);
                // The sale-cycle bounds and the years d1 (the month's own year), d2 (cycle start)
                // and d3 (cycle end) are computed once and shared by every area in the loop.
                string endDate = BaseParam.EndMonthSaleCycle(month);
                string d1 = Convert.ToDateTime(month + "-01").ToString("yyyy");
                string d2 = Convert.ToDateTime(startDate).ToString("yyyy");
                string d3 = Convert.ToDateTime(endDate).ToString("yyyy");
                foreach (DataRow dr in dma.Rows)
                {
                    string areaId = DBTool.ToString(dr["ID"]);
                    string areaName = DBTool.ToString(dr["区域名称"]);
                    // level is the CTE depth. 1 takes the station-prefix branch; any other value
                    // takes the polygon branch.
                    int level = DBTool.ToInt(dr["level"]);
                    double supply = 0;
                    double sale = 0;
                    double free = 0;
                    // free2 is set only in the polygon branch, so level-1 areas always save it as
                    // 0.
                    double free2 = 0;
                    //供水判断
                    supply = BaseQuery.QueryDMASupplyWaterByMonth(areaId, month);
                    //计算水量平衡
                    if (level == 1)//一级DMA
                    {
                        // Level-1 areas are matched to a station prefix by a substring of the area
                        // name, tested in this order, and the first hit wins. A name containing 临桂
                        // also uses 城西. A name matching none leaves sale and free at 0, while
                        // supply is still saved.
                        if (areaName.IndexOf("城南") >= 0)
                        {
                            sale = QueryStationSaleWaterByMonth("城南", month);
                            free = QueryStationFreeWaterByMonth("城南", month);
                        }
                        else if (areaName.IndexOf("城北") >= 0)
                        {
                            sale = QueryStationSaleWaterByMonth("城北", month);
                            free = QueryStationFreeWaterByMonth("城北", month);
                        }
                        else if (areaName.IndexOf("城东") >= 0)
                        {
                            sale = QueryStationSaleWaterByMonth("城东", month);
                            free = QueryStationFreeWaterByMonth("城东", month);
                        }
                        else if (areaName.IndexOf("城中") >= 0)
                        {
                            sale = QueryStationSaleWaterByMonth("城中", month);
                            free = QueryStationFreeWaterByMonth("城中", month);
                        }
                        else if (areaName.IndexOf("城西") >= 0 || areaName.IndexOf("临桂") >= 0)
                        {
                            sale = QueryStationSaleWaterByMonth("城西", month);
                            free = QueryStationFreeWaterByMonth("城西", month);
                        }
                    }
                    else//二三级DMA
                    {
                        // Builds a one-column table of the meters whose X,Y fall inside this
                        // area's Geometry, each tested with BaseQuery.IsPtInPoly. The table's
                        // shape matches UserIdTemp so it can be bulk-copied below.
                        DataTable userId = new DataTable();
                        userId.Columns.AddRange(new DataColumn[] { new DataColumn("id", typeof(string)) });
                        //遍历每一个水表获得这个水表对应的用户ID
                        string geometry = DBTool.ToString(dr["Geometry"]);
                        foreach (DataRow dr1 in (level == 2 ? ds.Tables[1] : ds.Tables[0]).Rows)
                        {
                            if (BaseQuery.IsPtInPoly(geometry, DBTool.ToDouble(dr1["X"]), DBTool.ToDouble(dr1["Y"])))
                            {
                                DataRow tempDr = userId.NewRow();
                                tempDr[0] = DBTool.ToString(dr1["水表编号"]);
                                userId.Rows.Add(tempDr);
                            }
                        }
                        // If no meter lies inside the polygon, the queries are skipped and sale,
                        // free and free2 stay 0.
                        if (userId.Rows.Count > 0)
                        {
                            // UserIdTemp is an ordinary table with a fixed name. It is dropped if
                            // present and recreated, then filled by SqlBulkCopy over the Workflow
                            // connection. The three sums below join to it, and it is dropped again
                            // at the end of the same batch.
                            sql = "IF OBJECT_ID ('UserIdTemp', 'U') IS NOT NULL begin DROP TABLE UserIdTemp end;";
                            sql += "CREATE TABLE UserIdTemp(id varchar(50));";
                            DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                            if (!String.IsNullOrEmpty(errMsg))
                            {
                                throw new Exception(errMsg);
                            }
                            using (SqlConnection destinationConnection = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                            {
                                destinationConnection.Open();
                                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(destinationConnection))
                                {
                                    bulkCopy.DestinationTableName = "UserIdTemp";
                                    bulkCopy.WriteToServer(userId);
                                }
                            }
                            // Three filters over the sale cycle. sqlCon keeps charged readings
                            // (IsCharge <> -1 and ID <> '0'), sqlCon1 keeps free readings
                            // (IsCharge = -1) on 17D book numbers, and sqlCon2 keeps readings with
                            // ID '0'. Their sums become sale, free and free2, in that order.
                            string sqlCon = "a.READDATE>='" + startDate + "' and a.READDATE<'" + endDate + "' and a.ID<>'0' and a.IsCharge<>-1";
                            string sqlCon1 = "a.READDATE>='" + startDate + "' and a.READDATE<'" + endDate + "' and a.IsCharge=-1 and c.BOOKNO like '%17D'";
                            string sqlCon2 = "a.READDATE>='" + startDate + "' and a.READDATE<'" + endDate + "' and a.ID='0'";
                            // This is the same one-year or two-year table choice as in
                            // QueryStationFreeWaterByMonth: either the single table named by d1,
                            // or the d2 and d3 tables summed with UNION ALL.
                            if (d2 == d3)
                            {
                                sql = "select isnull(sum(WATERVOLUME),0) total from WaterUseInfo" + d1 + " a,UserIdTemp b where a.USERID=b.id and " + sqlCon + ";";
                                sql += "select isnull(sum(WATERVOLUME),0) total from WaterUseInfo" + d1 + " a,UserIdTemp b,WaterMeterInfo c where a.USERID=b.id and a.USERID=c.USERID and " + sqlCon1 + ";";
                                sql += "select isnull(sum(WATERVOLUME),0) total from WaterUseInfo" + d1 + " a,UserIdTemp b where a.USERID=b.id and " + sqlCon2 + ";";
                            }
                            else
                            {
                                sql = "select sum(water) total from (select isnull(sum(WATERVOLUME),0) water from WaterUseInfo" + d2 + " a,UserIdTemp b where a.USERID=b.id and " + sqlCon + " UNION ALL select isnull(sum(WATERVOLUME),0) water from WaterUseInfo" + d3 + " a,UserIdTemp b where a.USERID=b.id and " + sqlCon + ") x;";
                                sql += "select sum(water) total from (select isnull(sum(WATERVOLUME),0) water from WaterUseInfo" + d2 + " a,UserIdTemp b,WaterMeterInfo c where a.USERID=b.id and a.USERID=c.USERID and " + sqlCon1 + " UNION ALL select isnull(sum(WATERVOLUME),0) water from WaterUseInfo" + d3 + " a,UserIdTemp b,WaterMeterInfo c where a.USERID=b.id and a.USERID=c.USERID and " + sqlCon1+") x;";
                                sql += "select sum(water) total from (select isnull(sum(WATERVOLUME),0) water from WaterUseInfo" + d2 + " a,UserIdTemp b where a.USERID=b.id and " + sqlCon2 + " UNION ALL select isnull(sum(WATERVOLUME),0) water from WaterUseInfo" + d3 + " a,UserIdTemp b where a.USERID=b.id and " + sqlCon2 + ") x;";
                            }
                            // The drop runs in the same batch after the three selects. Result sets
                            // 0 to 2 therefore map, in order, to sale, free and free2.
                            sql += "IF OBJECT_ID ('UserIdTemp', 'U') IS NOT NULL begin DROP TABLE UserIdTemp end;";
                            DataSet ds1 = DataBaseHelper.ExecuteDataSet(sql, out errMsg);
                            if (!String.IsNullOrEmpty(errMsg))
                            {
                                throw new Exception(errMsg);
                            }
                            // A missing row in any result set reads as 0.
                            sale = ds1.Tables[0].Rows.Count > 0 ? DBTool.ToDouble(ds1.Tables[0].Rows[0]["total"]) : 0;
                            free = (ds1.Tables[1].Rows.Count > 0 ? DBTool.ToDouble(ds1.Tables[1].Rows[0]["total"]) : 0);
                            free2 = ds1.Tables[2].Rows.Count > 0 ? DBTool.ToDouble(ds1.Tables[2].Rows[0]["total"]) : 0;
                        }
                    }
                    //3.保存数据
                    sql = "merge into CIV_DMA_WATER_BALANCE a " +
                             $"using (select {areaId} AreaID,'{EscapeSql(month)}' 年月,getdate() 分析时间,getdate() 创建日期,{supply} 供水总量," +
                             $"{sale} 计费计量用水量,{free} 免费计量用水量,{free2} 计费未计量用水量) b " +
                             "on a.areaid=b.areaid and a.年月=b.年月 and (a.是否删除=0 or a.是否删除 is null) " +
                             "when not matched then insert(AreaID,年月,分析时间,创建日期,供水总量,计费计量用水量,免费计量用水量,计费未计量用水量) " +
                             "values(b.AreaID,b.年月,b.分析时间,b.创建日期,b.供水总量,b.计费计量用水量,b.免费计量用水量,b.计费未计量用水量) " +
                             "when matched then update set a.分析时间=b.分析时间,a.供水总量=b.供水总量,a.计费计量用水量=b.计费计量用水量," +
                             "a.免费计量用水量=b.免费计量用水量,a.计费未计量用水量=b.计费未计量用水量;";
                    // The merge above either inserts the row for areaId and month or updates the
                    // live one, with the computed numbers written into the SQL text. If it affects
                    // no rows, the method returns -1002 at once, and areas later in the list are
                    // not processed.
                    if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) <= 0)
                    {
                        status.statusCode = "-1002";
                        status.errMsg = errMsg;
                        return status;
                    }
                    //计算修正后的结果
                    BaseOper.CorrectDMABalance(areaId, month);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one raised from errMsg, ends the loop and reports -1003
                // with the message.
                status.statusCode = "-1003";
                status.errMsg = ex.Message;
            }
            return status;
        }

        /// <summary>
        /// 采用全市流量平衡方法计算DMA流量平衡，全市流量平衡传-1
        /// </summary>
        public Status CalcWholeWaterBalance(string month = "")
        {
            // Computes one city-wide row under AreaID -1. It writes nothing and returns the
            // default status when a live row for the month already exists or when supply is not
            // positive.
            Status status = new Status();
            try
            {
                string sql = "";
                string errMsg = "";
                string d1 = "";
                string d2 = "";
                string d3 = "";
                //1.查找是否已计算过流量平衡
                string areaId = "-1";
                if (String.IsNullOrEmpty(month))
                {
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                sql = "select * from CIV_DMA_WATER_BALANCE where AreaID=" + areaId + " and 年月='" + EscapeSql(month) + "' and (是否删除=0 or 是否删除 is null)";
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                // An existing live row ends the call, so a month that is already stored is never
                // recomputed here, even though the merge below could update it.
                if (dt.Rows.Count > 0)
                {
                    return status;
                }
                //2.查找已下发了的供水数据
                double supply = QueryWholeSupplyWaterByMonth(month);
                // A supply of 0, which is also what an empty supply window returns, ends the call
                // without writing.
                if (supply <= 0)
                {
                    return status;
                }
                //3.计算总供售水量
                double sale = QueryWholeSaleWaterByMonth(month);
                string startDate = BaseParam.StartMonthSaleCycle(month);
                string endDate = BaseParam.EndMonthSaleCycle(month);
                d1 = Convert.ToDateTime(month + "-01").ToString("yyyy");
                d2 = Convert.ToDateTime(startDate).ToString("yyyy");
                d3 = Convert.ToDateTime(endDate).ToString("yyyy");
                // where1 keeps free readings (IsCharge = -1) on 17D book numbers. where2 keeps
                // readings with ID '0'. where3 keeps readings for meters whose WATERNATURE matches
                // the pattern '%生活%阶梯%'. All three use the same sale-cycle window.
                string where1 = "b.READDATE>='" + startDate + "' and b.READDATE<'" + endDate + "' and b.IsCharge=-1 and a.BOOKNO like '%17D'";
                string where2 = "READDATE>='" + startDate + "' and READDATE<'" + endDate + "' and ID='0'";
                string where3 = "b.READDATE>='"+startDate+"' and b.READDATE<'"+endDate+"' and a.WATERNATURE like '%生活%阶梯%'";
                // This is the same one-year or two-year table choice as in CalcWaterBalance,
                // applied to all three filters.
                if (d2 == d3)
                {
                    sql = "select isnull(sum(WATERVOLUME),0) total from WaterMeterInfo a,WaterUseInfo" + d1 + " b where a.USERID=b.USERID and " + where1 + ";";
                    sql += "select isnull(sum(WATERVOLUME),0) total from WaterUseInfo" + d1 + " where " + where2 + ";";
                    sql += "select isnull(sum(WATERVOLUME),0) total from WaterMeterInfo a,WaterUseInfo" + d1 + " b where a.USERID=b.USERID and " + where3 + ";";
                }
                else
                {
                    sql = "select sum(water) total from (select ISNULL(sum(b.WATERVOLUME),0) water from WaterMeterInfo a,WaterUseInfo" + d2 + " b where a.USERID=b.USERID and " + where1 + " UNION ALL select ISNULL(sum(b.WATERVOLUME),0) water from WaterMeterInfo a,WaterUseInfo" + d3 + " b where a.USERID=b.USERID and " + where1 + ") x;";
                    sql += "select sum(water) total from (select isnull(sum(WATERVOLUME),0) water from WaterUseInfo" + d2 + " where " + where2 + " UNION ALL select isnull(sum(WATERVOLUME),0) water from WaterUseInfo" + d3 + " where " + where2 + ") x;";
                    sql += "select sum(water) total from (select isnull(sum(WATERVOLUME),0) water from WaterMeterInfo a,WaterUseInfo" + d2 + " b where a.USERID=b.USERID and " + where3 + " UNION ALL select isnull(sum(WATERVOLUME),0) water from WaterMeterInfo a,WaterUseInfo" + d3 + " b where a.USERID=b.USERID and " + where3 + ") x;";
                }
                DataSet ds = DataBaseHelper.ExecuteDataSet(sql, out errMsg);
                if (!String.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                // free (Tables[0]) is stored as 免费计量用水量 and free3 (Tables[2]) as 居民抄表到户水量. A
                // missing row reads as 0.
                double free = ds.Tables[0].Rows.Count > 0 ? DBTool.ToDouble(ds.Tables[0].Rows[0]["total"]) : 0;
                double free2 = 0;
                double free3 = ds.Tables[2].Rows.Count > 0 ? DBTool.ToDouble(ds.Tables[2].Rows[0]["total"]) : 0;
                //4.保存数据
                sql = "merge into CIV_DMA_WATER_BALANCE a " +
                         $"using (select {areaId} AreaID,'{EscapeSql(month)}' 年月,getdate() 分析时间,getdate() 创建日期,{supply} 供水总量,"+
                         $"{sale} 计费计量用水量,{free} 免费计量用水量,{free2} 计费未计量用水量,"+
                         $"{free3} 居民抄表到户水量) b " +
                         "on a.areaid=b.areaid and a.年月=b.年月 and (a.是否删除=0 or a.是否删除 is null) " +
                         "when not matched then insert(AreaID,年月,分析时间,创建日期,供水总量,计费计量用水量,免费计量用水量,计费未计量用水量,居民抄表到户水量) " +
                         "values(b.AreaID,b.年月,b.分析时间,b.创建日期,b.供水总量,b.计费计量用水量,b.免费计量用水量,b.计费未计量用水量,b.居民抄表到户水量) " +
                         "when matched then update set a.分析时间=b.分析时间,a.供水总量=b.供水总量,a.计费计量用水量=b.计费计量用水量," +
                         "a.免费计量用水量=b.免费计量用水量,a.计费未计量用水量=b.计费未计量用水量,a.居民抄表到户水量=b.居民抄表到户水量;";
                // A merge that affects no rows reports -1002 and skips the correction step.
                if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) <= 0)
                {
                    status.statusCode = "-1002";
                    status.errMsg = errMsg;
                    return status;
                }
                //计算修正后的结果
                BaseOper.CorrectDMABalance(areaId,month);
            }
            catch (Exception ex)
            {
                status.statusCode = "-1003";
                status.errMsg = ex.Message;
            }
            return status;
        }
    }
}
