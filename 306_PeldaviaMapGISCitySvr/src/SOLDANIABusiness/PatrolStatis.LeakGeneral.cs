/*
 * Builds a leak-detection summary of patrolled pipe length for one department over a time window.
 * A first query on the main database finds the plan areas of patrol task units with PLANLB=1 that
 * fall inside the window and belong to users of the department. A second query, on the GIS
 * connection named in PatrolStatis.xml, loads the pipe rows of those areas for the same window.
 * Each row's length is divided by 1000 and added to a bucket chosen by material and pressure
 * label. Subtotals per material, totals per pressure class and a grand total are then derived from
 * the buckets. Any exception is logged and the partly filled result is still returned.
 */
using Robot;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    public partial class PatrolStatis
    {
        #region 检漏一般情况统计
        /// <summary>
        /// 检漏一般情况统计
        /// </summary>
        /// <param name="departID">机构ID</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <returns></returns>
        private LeakGeneralData StatisticsLeakGeneralData(int departID, string startTime, string endTime)
        {
            // The result is created outside the try so it can be returned even after an exception.
            // Fields the run never assigns keep whatever initial values LeakGeneralData gives
            // them.
            LeakGeneralData leakGeneralData = new LeakGeneralData();
            try
            {
                // Both settings come from PatrolStatis.xml. The table name is pasted into the
                // second query's text because an identifier cannot be a SQL parameter. The
                // connection string is used only for that second query, apart from the connection
                // DatabaseHelper uses.
                string patrolPipeTableName = GetInfoItem("PatrolStatis.xml", "PatrolPipeTableName");
                string gisConn = GetInfoItem("PatrolStatis.xml", "PatrolGISConnString");
                // Joins task unit to plan flow, plan and plan area. A task counts only if it
                // starts at or after the window start and ends at or before the window end. A task
                // that only partly overlaps the window is left out.
                string strSQL = @"select distinct PATROL_PLANAREA.ID as AREAID from PATROL_TASKUNIT with(nolock),PATROL_PLANFLOW with(nolock),PATROL_PLANTBL with(nolock),PATROL_PLANAREA with(nolock) 
                            where PATROL_TASKUNIT.PLANLB=1 and PATROL_TASKUNIT.TASKSTART>='{0}' and PATROL_TASKUNIT.TASKEND<='{1}' and 
                            PATROL_TASKUNIT.USERID in (select b.用户ID from FLOW_GROUPS a WITH (NOLOCK),FLOW_USER_ROLE b WITH (NOLOCK) where a.机构ID={2} and a.机构ID=b.机构ID) 
                            and PATROL_TASKUNIT.PLANFLOWID=PATROL_PLANFLOW.ID and PATROL_PLANFLOW.PLAN_ID=PATROL_PLANTBL.ID and PATROL_PLANTBL.AREAID=PATROL_PLANAREA.ID";
                // The two times go inside quoted literals, so their single quotes are doubled
                // first. departID is an int and is written as plain digits.
                strSQL = string.Format(strSQL, EscapeSqlLiteral(startTime), EscapeSqlLiteral(endTime), departID);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSQL);
                // When no area matches, or the query returns null, all classification is skipped.
                // The result then comes back with its initial values.
                if (dt != null && dt.Rows.Count > 0)
                {
                    String areaStrId = "";
                    List<int> areaList = new List<int>();
                    //获取该检漏一般情况统计使用的区域
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The query already uses distinct, so this check is a second guard that
                        // keeps the list unique. A DBNull AREAID makes Convert.ToInt32 throw, and
                        // the catch below ends the whole run.
                        if (areaList.Contains(Convert.ToInt32(dt.Rows[i]["AREAID"])) != true)
                        {
                            areaList.Add(Convert.ToInt32(dt.Rows[i]["AREAID"]));
                        }
                    }
                    // For example, areas 3, 7 and 12 give "3,7,12". The list holds at least one id
                    // here because dt had rows, so the IN list is never empty.
                    areaStrId = string.Join<int>(",", areaList.ToArray());


                    DataTable gispipeDT = new DataTable();
                    // The window is applied again, this time to the GIS rows' own start and end
                    // columns. The times are passed as string parameters, so how they compare
                    // depends on those columns' types.
                    strSQL = string.Format(@"select * from {0} where 区域ID in ({1}) and 开始时间>=@startTime and 结束时间<=@endTime", patrolPipeTableName, areaStrId);
                    // Fill opens and closes the connection itself. The using block disposes the
                    // adapter afterwards.
                    using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(strSQL, gisConn))
                    {
                        // A null time is sent as DBNull. A comparison with NULL is unknown in SQL,
                        // so no row passes the filter.
                        sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@startTime", (object)startTime ?? DBNull.Value);
                        sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@endTime", (object)endTime ?? DBNull.Value);
                        sqlDataAdapter.Fill(gispipeDT);
                    }
                    //对得到的数据进行归类统计
                    for (int i = 0; i < gispipeDT.Rows.Count; i++)
                    {
                        double pipeLen = Convert.ToDouble(gispipeDT.Rows[i]["巡检管长"].ToString()) / 1000;
                        // Upper-casing lets "pe" match "PE" and "g" match "G" in the checks below.
                        String pipeCZ = gispipeDT.Rows[i]["材质"].ToString().ToUpper();
                        String pipeYL = gispipeDT.Rows[i]["压力级别"].ToString().ToUpper();
                        // Rows of zero length are skipped before any bucket is touched.
                        if (pipeLen != 0)
                        {
                            // Materials are tried in a fixed order and the first match wins. A
                            // label that contains "G" or 钢管 always lands in steel before PE is
                            // tried. A label that matches none of the five materials is counted
                            // nowhere.
                            if (pipeCZ.IndexOf("G") >= 0 || pipeCZ.IndexOf("钢管") >= 0)
                            {
                                // Pressure labels are tested in order: 高压A, 高压B, 中压A, 中压B, 低压,
                                // then the two 集中检测 labels. "集中检测中压A" contains "中压A" and "集中检测低压"
                                // contains "低压". The negative checks keep those rows out of the
                                // plain buckets; without them the 集中检测 branches could never be
                                // reached. A label that matches nothing is dropped.
                                if (pipeYL.IndexOf("高压A") >= 0)
                                {
                                    // Buckets are stored as strings and parsed back on every
                                    // addition. A null string converts to 0. Rounding happens
                                    // after each addition: 1.25 + 0.333 = 1.583 is stored as
                                    // "1.58". A run of lengths under 0.005 each therefore never
                                    // rises above 0.
                                    leakGeneralData.GG_Gy = Math.Round(Convert.ToDouble(leakGeneralData.GG_Gy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("高压B") >= 0)
                                {
                                    leakGeneralData.GG_Cgy = Math.Round(Convert.ToDouble(leakGeneralData.GG_Cgy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("中压A") >= 0 && pipeYL.IndexOf("集中检测中压A") < 0)
                                {
                                    leakGeneralData.GG_ZyA = Math.Round(Convert.ToDouble(leakGeneralData.GG_ZyA) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("中压B") >= 0)
                                {
                                    leakGeneralData.GG_ZyB = Math.Round(Convert.ToDouble(leakGeneralData.GG_ZyB) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("低压") >= 0 && pipeYL.IndexOf("集中检测低压") < 0)
                                {
                                    leakGeneralData.GG_Dy = Math.Round(Convert.ToDouble(leakGeneralData.GG_Dy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("集中检测中压A") >= 0)
                                {
                                    leakGeneralData.GG_CszyA = Math.Round(Convert.ToDouble(leakGeneralData.GG_CszyA) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("集中检测低压") >= 0)
                                {
                                    leakGeneralData.GG_Csdy = Math.Round(Convert.ToDouble(leakGeneralData.GG_Csdy) + pipeLen, 2).ToString();
                                }
                            }
                            else if (pipeCZ.IndexOf("PE") >= 0)
                            {
                                if (pipeYL.IndexOf("高压A") >= 0)
                                {
                                    leakGeneralData.PE_Gy = Math.Round(Convert.ToDouble(leakGeneralData.PE_Gy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("高压B") >= 0)
                                {
                                    leakGeneralData.PE_Cgy = Math.Round(Convert.ToDouble(leakGeneralData.PE_Cgy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("中压A") >= 0 && pipeYL.IndexOf("集中检测中压A") < 0)
                                {
                                    leakGeneralData.PE_ZyA = Math.Round(Convert.ToDouble(leakGeneralData.PE_ZyA) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("中压B") >= 0)
                                {
                                    leakGeneralData.PE_ZyB = Math.Round(Convert.ToDouble(leakGeneralData.PE_ZyB) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("低压") >= 0 && pipeYL.IndexOf("集中检测低压") < 0)
                                {
                                    leakGeneralData.PE_Dy = Math.Round(Convert.ToDouble(leakGeneralData.PE_Dy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("集中检测中压A") >= 0)
                                {
                                    leakGeneralData.PE_CszyA = Math.Round(Convert.ToDouble(leakGeneralData.PE_CszyA) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("集中检测低压") >= 0)
                                {
                                    leakGeneralData.PE_Csdy = Math.Round(Convert.ToDouble(leakGeneralData.PE_Csdy) + pipeLen, 2).ToString();
                                }
                            }
                            else if (pipeCZ.IndexOf("球铁") >= 0)
                            {
                                if (pipeYL.IndexOf("高压A") >= 0)
                                {
                                    leakGeneralData.QT_Gy = Math.Round(Convert.ToDouble(leakGeneralData.QT_Gy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("高压B") >= 0)
                                {
                                    leakGeneralData.QT_Cgy = Math.Round(Convert.ToDouble(leakGeneralData.QT_Cgy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("中压A") >= 0 && pipeYL.IndexOf("集中检测中压A") < 0)
                                {
                                    leakGeneralData.QT_ZyA = Math.Round(Convert.ToDouble(leakGeneralData.QT_ZyA) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("中压B") >= 0)
                                {
                                    leakGeneralData.QT_ZyB = Math.Round(Convert.ToDouble(leakGeneralData.QT_ZyB) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("低压") >= 0 && pipeYL.IndexOf("集中检测低压") < 0)
                                {
                                    leakGeneralData.QT_Dy = Math.Round(Convert.ToDouble(leakGeneralData.QT_Dy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("集中检测中压A") >= 0)
                                {
                                    leakGeneralData.QT_CszyA = Math.Round(Convert.ToDouble(leakGeneralData.QT_CszyA) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("集中检测低压") >= 0)
                                {
                                    leakGeneralData.QT_Csdy = Math.Round(Convert.ToDouble(leakGeneralData.QT_Csdy) + pipeLen, 2).ToString();
                                }
                            }
                            else if (pipeCZ.IndexOf("灰口铸铁") >= 0)
                            {
                                if (pipeYL.IndexOf("高压A") >= 0)
                                {
                                    leakGeneralData.HKZT_Gy = Math.Round(Convert.ToDouble(leakGeneralData.HKZT_Gy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("高压B") >= 0)
                                {
                                    leakGeneralData.HKZT_Cgy = Math.Round(Convert.ToDouble(leakGeneralData.HKZT_Cgy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("中压A") >= 0 && pipeYL.IndexOf("集中检测中压A") < 0)
                                {
                                    leakGeneralData.HKZT_ZyA = Math.Round(Convert.ToDouble(leakGeneralData.HKZT_ZyA) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("中压B") >= 0)
                                {
                                    leakGeneralData.HKZT_ZyB = Math.Round(Convert.ToDouble(leakGeneralData.HKZT_ZyB) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("低压") >= 0 && pipeYL.IndexOf("集中检测低压") < 0)
                                {
                                    leakGeneralData.HKZT_Dy = Math.Round(Convert.ToDouble(leakGeneralData.HKZT_Dy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("集中检测中压A") >= 0)
                                {
                                    leakGeneralData.HKZT_CszyA = Math.Round(Convert.ToDouble(leakGeneralData.HKZT_CszyA) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("集中检测低压") >= 0)
                                {
                                    leakGeneralData.HKZT_Csdy = Math.Round(Convert.ToDouble(leakGeneralData.HKZT_Csdy) + pipeLen, 2).ToString();
                                }
                            }
                            else if (pipeCZ.IndexOf("镀锌") >= 0)
                            {
                                if (pipeYL.IndexOf("高压A") >= 0)
                                {
                                    leakGeneralData.DX_Gy = Math.Round(Convert.ToDouble(leakGeneralData.DX_Gy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("高压B") >= 0)
                                {
                                    leakGeneralData.DX_Cgy = Math.Round(Convert.ToDouble(leakGeneralData.DX_Cgy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("中压A") >= 0 && pipeYL.IndexOf("集中检测中压A") < 0)
                                {
                                    leakGeneralData.DX_ZyA = Math.Round(Convert.ToDouble(leakGeneralData.DX_ZyA) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("中压B") >= 0)
                                {
                                    leakGeneralData.DX_ZyB = Math.Round(Convert.ToDouble(leakGeneralData.DX_ZyB) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("低压") >= 0 && pipeYL.IndexOf("集中检测低压") < 0)
                                {
                                    leakGeneralData.DX_Dy = Math.Round(Convert.ToDouble(leakGeneralData.DX_Dy) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("集中检测中压A") >= 0)
                                {
                                    leakGeneralData.DX_CszyA = Math.Round(Convert.ToDouble(leakGeneralData.DX_CszyA) + pipeLen, 2).ToString();
                                }
                                else if (pipeYL.IndexOf("集中检测低压") >= 0)
                                {
                                    leakGeneralData.DX_Csdy = Math.Round(Convert.ToDouble(leakGeneralData.DX_Csdy) + pipeLen, 2).ToString();
                                }
                            }
                        }
                    }

                    //统计数据结果
                    double lenTemp = Convert.ToDouble(leakGeneralData.GG_Gy) + Convert.ToDouble(leakGeneralData.GG_Cgy) + Convert.ToDouble(leakGeneralData.GG_ZyA) + Convert.ToDouble(leakGeneralData.GG_ZyB) + Convert.ToDouble(leakGeneralData.GG_Dy) + Convert.ToDouble(leakGeneralData.GG_CszyA) + Convert.ToDouble(leakGeneralData.GG_Csdy);
                    // The material subtotal sums its seven pressure buckets. It is written only
                    // when positive, so a material with no counted length keeps its initial
                    // subtotal.
                    if (lenTemp > 0)
                    {
                        // The subtotal is not rounded. Adding already rounded strings can produce
                        // output such as 3.3000000000000003, while the buckets show two decimals.
                        leakGeneralData.GG_Xj = lenTemp.ToString();
                    }
                    lenTemp = Convert.ToDouble(leakGeneralData.PE_Gy) + Convert.ToDouble(leakGeneralData.PE_Cgy) + Convert.ToDouble(leakGeneralData.PE_ZyA) + Convert.ToDouble(leakGeneralData.PE_ZyB) + Convert.ToDouble(leakGeneralData.PE_Dy) + Convert.ToDouble(leakGeneralData.PE_CszyA) + Convert.ToDouble(leakGeneralData.PE_Csdy);
                    // PE subtotal, built the same way from its seven buckets.
                    if (lenTemp > 0)
                    {
                        leakGeneralData.PE_Xj = lenTemp.ToString();
                    }
                    lenTemp = Convert.ToDouble(leakGeneralData.QT_Gy) + Convert.ToDouble(leakGeneralData.QT_Cgy) + Convert.ToDouble(leakGeneralData.QT_ZyA) + Convert.ToDouble(leakGeneralData.QT_ZyB) + Convert.ToDouble(leakGeneralData.QT_Dy) + Convert.ToDouble(leakGeneralData.QT_CszyA) + Convert.ToDouble(leakGeneralData.QT_Csdy);
                    // Ductile-iron subtotal, built the same way from its seven buckets.
                    if (lenTemp > 0)
                    {
                        leakGeneralData.QT_Xj = lenTemp.ToString();
                    }
                    lenTemp = Convert.ToDouble(leakGeneralData.HKZT_Gy) + Convert.ToDouble(leakGeneralData.HKZT_Cgy) + Convert.ToDouble(leakGeneralData.HKZT_ZyA) + Convert.ToDouble(leakGeneralData.HKZT_ZyB) + Convert.ToDouble(leakGeneralData.HKZT_Dy) + Convert.ToDouble(leakGeneralData.HKZT_CszyA) + Convert.ToDouble(leakGeneralData.HKZT_Csdy);
                    // Grey cast-iron subtotal, built the same way from its seven buckets.
                    if (lenTemp > 0)
                    {
                        leakGeneralData.HKZT_Xj = lenTemp.ToString();
                    }
                    lenTemp = Convert.ToDouble(leakGeneralData.DX_Gy) + Convert.ToDouble(leakGeneralData.DX_Cgy) + Convert.ToDouble(leakGeneralData.DX_ZyA) + Convert.ToDouble(leakGeneralData.DX_ZyB) + Convert.ToDouble(leakGeneralData.DX_Dy) + Convert.ToDouble(leakGeneralData.DX_CszyA) + Convert.ToDouble(leakGeneralData.DX_Csdy);
                    // 镀锌 subtotal, built the same way from its seven buckets.
                    if (lenTemp > 0)
                    {
                        leakGeneralData.DX_Xj = lenTemp.ToString();
                    }

                    lenTemp = Convert.ToDouble(leakGeneralData.GG_Gy) + Convert.ToDouble(leakGeneralData.PE_Gy) + Convert.ToDouble(leakGeneralData.QT_Gy) + Convert.ToDouble(leakGeneralData.HKZT_Gy) + Convert.ToDouble(leakGeneralData.DX_Gy);
                    // Pressure-class totals add one bucket from each of the five materials. They
                    // do not add the material subtotals. A high-pressure-A total is written only
                    // when some material holds a positive length in that class.
                    if (lenTemp > 0)
                    {
                        leakGeneralData.HZ_Gy = lenTemp.ToString();
                    }
                    lenTemp = Convert.ToDouble(leakGeneralData.GG_Cgy) + Convert.ToDouble(leakGeneralData.PE_Cgy) + Convert.ToDouble(leakGeneralData.QT_Cgy) + Convert.ToDouble(leakGeneralData.HKZT_Cgy) + Convert.ToDouble(leakGeneralData.DX_Cgy);
                    // The same cross-material total for the 高压B class.
                    if (lenTemp > 0)
                    {
                        leakGeneralData.HZ_Cgy = lenTemp.ToString();
                    }
                    lenTemp = Convert.ToDouble(leakGeneralData.GG_ZyA) + Convert.ToDouble(leakGeneralData.PE_ZyA) + Convert.ToDouble(leakGeneralData.QT_ZyA) + Convert.ToDouble(leakGeneralData.HKZT_ZyA) + Convert.ToDouble(leakGeneralData.DX_ZyA);
                    // The same cross-material total for 中压A, without the 集中检测 rows. Those are
                    // totalled separately below.
                    if (lenTemp > 0)
                    {
                        leakGeneralData.HZ_ZyA = lenTemp.ToString();
                    }
                    lenTemp = Convert.ToDouble(leakGeneralData.GG_ZyB) + Convert.ToDouble(leakGeneralData.PE_ZyB) + Convert.ToDouble(leakGeneralData.QT_ZyB) + Convert.ToDouble(leakGeneralData.HKZT_ZyB) + Convert.ToDouble(leakGeneralData.DX_ZyB);
                    // The same cross-material total for 中压B.
                    if (lenTemp > 0)
                    {
                        leakGeneralData.HZ_ZyB = lenTemp.ToString();
                    }
                    lenTemp = Convert.ToDouble(leakGeneralData.GG_Dy) + Convert.ToDouble(leakGeneralData.PE_Dy) + Convert.ToDouble(leakGeneralData.QT_Dy) + Convert.ToDouble(leakGeneralData.HKZT_Dy) + Convert.ToDouble(leakGeneralData.DX_Dy);
                    // The same cross-material total for plain 低压, without 集中检测低压.
                    if (lenTemp > 0)
                    {
                        leakGeneralData.HZ_Dy = lenTemp.ToString();
                    }
                    lenTemp = Convert.ToDouble(leakGeneralData.GG_CszyA) + Convert.ToDouble(leakGeneralData.PE_CszyA) + Convert.ToDouble(leakGeneralData.QT_CszyA) + Convert.ToDouble(leakGeneralData.HKZT_CszyA) + Convert.ToDouble(leakGeneralData.DX_CszyA);
                    // Cross-material total for the 集中检测中压A buckets.
                    if (lenTemp > 0)
                    {
                        leakGeneralData.HZ_CszyA = lenTemp.ToString();
                    }
                    lenTemp = Convert.ToDouble(leakGeneralData.GG_Csdy) + Convert.ToDouble(leakGeneralData.PE_Csdy) + Convert.ToDouble(leakGeneralData.QT_Csdy) + Convert.ToDouble(leakGeneralData.HKZT_Csdy) + Convert.ToDouble(leakGeneralData.DX_Csdy);
                    // Cross-material total for the 集中检测低压 buckets.
                    if (lenTemp > 0)
                    {
                        leakGeneralData.HZ_Csdy = lenTemp.ToString();
                    }
                    // This total adds the seven HZ fields listed here. Like the others, it is set
                    // only when the sum is positive.
                    lenTemp = Convert.ToDouble(leakGeneralData.HZ_Gy) + Convert.ToDouble(leakGeneralData.HZ_Cgy) + Convert.ToDouble(leakGeneralData.HZ_ZyA) + Convert.ToDouble(leakGeneralData.HZ_ZyB) + Convert.ToDouble(leakGeneralData.HZ_Dy) + Convert.ToDouble(leakGeneralData.HZ_CszyA) + Convert.ToDouble(leakGeneralData.HZ_Csdy);
                    if (lenTemp > 0)
                    {
                        // It is built from the per-class totals, not the per-material subtotals.
                        // Both cover the same buckets, but they are summed in a different order,
                        // so floating-point noise can differ between them.
                        leakGeneralData.HZ_Xj = lenTemp.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message and a timestamp are logged, and nothing is rethrown. A caller
                // cannot tell a failed run from one that found no data.
                WriteTextLog(ex.Message + "-检漏一般情况统计执行结果--Error", DateTime.Now);
            }
            // The object returned may be fully computed, partly filled before an exception, or
            // untouched when no area matched.
            return leakGeneralData;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal: "a'b"
        /// becomes "a''b". Null is returned as null, which string.Format writes as an empty string,
        /// leaving an empty literal in the query.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }

}
