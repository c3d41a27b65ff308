/*
 * Builds the general patrol statistics for one department over a time window. It keeps the patrol
 * tasks that meet three conditions: they lie inside the window, their code begins with RWXJ, and
 * they list at least one user of the department. It then pools their ArriveSum and TotalSum into
 * one rate. The areas of those tasks select pipe rows from a table read through its own connection
 * string. Each pipe's length divided by 1000, times the rate and a weight for its pressure level,
 * is added to a PatrolGeneralData cell picked by material and pressure level. Three department IDs
 * then blank fixed cells, and subtotals per material, totals per pressure level and a grand total
 * are filled in.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    /// <summary>
    /// 巡线统计
    /// </summary>
    public partial class PatrolStatis
    {
        private PatrolGeneralData StatisticsPatrolGeneralDataV1(int departID, string startTime, string endTime)
        {
            // Created before the try so that each early return and the catch path all hand back
            // this same object, with whatever cells were filled before a failure.
            PatrolGeneralData data = new PatrolGeneralData();
            try
            {
                // The table name is spliced straight into the pipe query further down. The
                // connection string is passed to SqlDataAdapter, so the pipe rows come from that
                // connection rather than through DatabaseHelper.
                string patrolPipeTableName = GetInfoItem("PatrolStatis.xml", "AreaPipeTableName");
                string gisConnString = GetInfoItem("PatrolStatis.xml", "PatrolGISConnString");

                // A task is kept only if its span lies within the window: StartTime not before
                // startTime and EndTime not after endTime. Null times become empty strings, and
                // single quotes are doubled so each value stays one SQL literal.
                string taskSql = "  select * from CIV_PATROL_TASK where StartTime >= '" + (startTime ?? "").Replace("'", "''") + "' and EndTime <= '" + (endTime ?? "").Replace("'", "''") + "' and Code like 'RWXJ%'";
                DataTable taskDt = DatabaseHelper.Instance.ExecuteDataTable(taskSql);
                // The department's members are read as user ID strings. departID is written into a
                // quoted literal.
                taskSql = string.Format("select 用户ID from FLOW_USER_ROLE where 机构ID = '{0}'", departID);
                DataTable deptDt = DatabaseHelper.Instance.ExecuteDataTable(taskSql);
                List<string> deptUser = new List<string>();
                if (deptDt != null && deptDt.Rows.Count > 0)
                {
                    foreach (DataRow row in deptDt.Rows)
                    {
                        deptUser.Add(DBTool.ToString(row["用户ID"]));
                    }
                }


                // Comma-separated IDs of the tasks that involve a department member. It is built
                // with a trailing comma that is trimmed below.
                string taskIDs = "";
                if (taskDt != null && taskDt.Rows.Count > 0)
                {
                    foreach (DataRow row in taskDt.Rows)
                    {
                        bool hasDept = false;
                        // UserIDs is split on commas without trimming, and IDs are compared as
                        // exact strings, so an entry such as " 7" does not match "7".
                        string[] users = DBTool.ToString(row["UserIDs"]).Split(',');
                        for (int i = 0; i < users.Length; i++)
                        {
                            // The scan goes on after a match. One shared user is enough to keep a
                            // task, and the task is appended only once because the append comes
                            // after both loops.
                            for (int j = 0; j < deptUser.Count; j++)
                            {
                                if (users[i] == deptUser[j])
                                {
                                    hasDept = true;
                                }
                            }
                        }
                        if (hasDept)
                        {
                            taskIDs += DBTool.ToString(row["ID"]) + ",";
                        }
                    }
                }

                // No task with a department member means no rate can be formed, so the object is
                // returned unchanged.
                if (string.IsNullOrEmpty(taskIDs))
                {
                    return data;
                }
                taskIDs = taskIDs.Trim(',');

                // The kept tasks are read again by their IDs, placed unquoted in the IN list. Only
                // these rows feed the sums and the area list.
                taskSql = "select * from CIV_PATROL_TASK where ID in (" + taskIDs + ")";
                DataTable areaTaskDt = DatabaseHelper.Instance.ExecuteDataTable(taskSql);
                if (areaTaskDt != null && areaTaskDt.Rows.Count > 0)
                {
                    // The filter "true" makes Compute sum over every row. Example: tasks with
                    // ArriveSum 30 and 50 and TotalSum 40 and 60 give 80 / 100, a rate of 0.8.
                    // This one pooled rate is applied to every pipe below.
                    double arriveSum = Convert.ToDouble(areaTaskDt.Compute("sum(ArriveSum)", "true"));
                    double totalSum = Convert.ToDouble(areaTaskDt.Compute("sum(TotalSum)", "true"));
                    double roadRate = arriveSum / (totalSum * 1.0);

                    // A zero total or a zero rate returns before the GIS table is read, leaving every
                    // field at its default.
                    if (totalSum == 0.0 || roadRate <= 0.0)
                    {
                        return data;
                    }

                    string areaID = "";
                    List<int> areaIDs = new List<int>();

                    // Distinct area IDs, parsed as integers, so the IN list holds only numbers.
                    // For example, areas 3, 7, 3 become "3,7". A null or non-numeric AreaID throws
                    // and ends in the catch.
                    for (int i = 0; i < areaTaskDt.Rows.Count; i++)
                    {
                        if (!areaIDs.Contains(Convert.ToInt32(areaTaskDt.Rows[i]["AreaID"])))
                        {
                            areaIDs.Add(Convert.ToInt32(areaTaskDt.Rows[i]["AreaID"]));
                        }
                    }
                    areaID = string.Join(",", areaIDs.ToArray());

                    DataTable pipeDt = new DataTable();
                    // 区域ID is matched against the kept tasks' areas. Every pipe row returned is
                    // weighted by the same pooled rate, not by the rate of its own area's tasks.
                    taskSql = string.Format("select * from {0} where 区域ID in ({1})", patrolPipeTableName, areaID);
                    // Fill opens and closes the connection itself, and the using block disposes
                    // the adapter afterwards.
                    using (SqlDataAdapter adapter = new SqlDataAdapter(taskSql, gisConnString))
                    {
                        adapter.Fill(pipeDt);
                    }

                    // The weight follows the pressure branch taken: 30 for 高压A and 高压B, 15 for
                    // 中压A, and 4 for 中压B and 低压. These same five values are used for every
                    // material, not only the GG cells.
                    int GG_Gy_Area = 30;
                    int GG_Cgy_Area = 30;
                    int GG_ZyA_Area = 15;
                    int GG_ZyB_Area = 4;
                    int GG_Dy_Area = 4;

                    for (int i = 0; i < pipeDt.Rows.Count; i++)
                    {
                        // 应巡管长 is divided by 1000, so 2500 becomes 2.5. An empty or non-numeric
                        // value throws, which ends the loop through the catch while keeping the
                        // sums from earlier rows.
                        double shouldPatrol = Convert.ToDouble(pipeDt.Rows[i]["应巡管长"].ToString()) / 1000.0;
                        // Both texts are upper-cased so that lower-case "g" or "pe" still match.
                        // The Chinese keywords are unaffected by this.
                        string cz = pipeDt.Rows[i]["材质"].ToString().ToUpper();
                        string yjjb = pipeDt.Rows[i]["压力级别"].ToString().ToUpper();
                        // A zero-length row adds nothing and also skips the department blanking
                        // below.
                        if (shouldPatrol != 0.0)
                        {
                            // Material tests run in order and the first hit wins. Any text
                            // containing the letter G lands in the GG cells before PE, 球铁, 铸铁 or
                            // 镀锌 are checked. A row that matches no material, or no pressure
                            // keyword, adds nothing.
                            if (cz.IndexOf("G") >= 0 || cz.IndexOf("钢管") >= 0)
                            {
                                if (yjjb.IndexOf("高压A") >= 0)
                                {
                                    // Each step adds length × rate × weight to the running cell
                                    // and rounds the total to two places. Example: 2.5 × 0.8 × 30
                                    // = 60, so a 高压A row lifts GG_Gy from unset (read as 0) to 60.
                                    // The cell is stored as text and parsed again on the next
                                    // addition.
                                    data.GG_Gy = Math.Round(Convert.ToDouble(data.GG_Gy) + shouldPatrol * roadRate * GG_Gy_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("高压B") >= 0)
                                {
                                    data.GG_Cgy = Math.Round(Convert.ToDouble(data.GG_Cgy) + shouldPatrol * roadRate * GG_Cgy_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("中压A") >= 0)
                                {
                                    data.GG_ZyA = Math.Round(Convert.ToDouble(data.GG_ZyA) + shouldPatrol * roadRate * GG_ZyA_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("中压B") >= 0)
                                {
                                    data.GG_ZyB = Math.Round(Convert.ToDouble(data.GG_ZyB) + shouldPatrol * roadRate * GG_ZyB_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("低压") >= 0)
                                {
                                    data.GG_Dy = Math.Round(Convert.ToDouble(data.GG_Dy) + shouldPatrol * roadRate * GG_Dy_Area, 2).ToString();
                                }
                            }
                            else if (cz.IndexOf("PE") >= 0)
                            {
                                // The PE, 球铁, 铸铁 and 镀锌 branches repeat the steel pattern with
                                // their own cells and the same five weights.
                                if (yjjb.IndexOf("高压A") >= 0)
                                {
                                    data.PE_Gy = Math.Round(Convert.ToDouble(data.PE_Gy) + shouldPatrol * roadRate * GG_Gy_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("高压B") >= 0)
                                {
                                    data.PE_Cgy = Math.Round(Convert.ToDouble(data.PE_Cgy) + shouldPatrol * roadRate * GG_Cgy_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("中压A") >= 0)
                                {
                                    data.PE_ZyA = Math.Round(Convert.ToDouble(data.PE_ZyA) + shouldPatrol * roadRate * GG_ZyA_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("中压B") >= 0)
                                {
                                    data.PE_ZyB = Math.Round(Convert.ToDouble(data.PE_ZyB) + shouldPatrol * roadRate * GG_ZyB_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("低压") >= 0)
                                {
                                    data.PE_Dy = Math.Round(Convert.ToDouble(data.PE_Dy) + shouldPatrol * roadRate * GG_Dy_Area, 2).ToString();
                                }
                            }
                            else if (cz.IndexOf("球铁") >= 0)
                            {
                                if (yjjb.IndexOf("高压A") >= 0)
                                {
                                    data.QT_Gy = Math.Round(Convert.ToDouble(data.QT_Gy) + shouldPatrol * roadRate * GG_Gy_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("高压B") >= 0)
                                {
                                    data.QT_Cgy = Math.Round(Convert.ToDouble(data.QT_Cgy) + shouldPatrol * roadRate * GG_Cgy_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("中压A") >= 0)
                                {
                                    data.QT_ZyA = Math.Round(Convert.ToDouble(data.QT_ZyA) + shouldPatrol * roadRate * GG_ZyA_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("中压B") >= 0)
                                {
                                    data.QT_ZyB = Math.Round(Convert.ToDouble(data.QT_ZyB) + shouldPatrol * roadRate * GG_ZyB_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("低压") >= 0)
                                {
                                    data.QT_Dy = Math.Round(Convert.ToDouble(data.QT_Dy) + shouldPatrol * roadRate * GG_Dy_Area, 2).ToString();
                                }
                            }
                            else if (cz.IndexOf("铸铁") >= 0)
                            {
                                if (yjjb.IndexOf("高压A") >= 0)
                                {
                                    data.HKZT_Gy = Math.Round(Convert.ToDouble(data.HKZT_Gy) + shouldPatrol * roadRate * GG_Gy_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("高压B") >= 0)
                                {
                                    data.HKZT_Cgy = Math.Round(Convert.ToDouble(data.HKZT_Cgy) + shouldPatrol * roadRate * GG_Cgy_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("中压A") >= 0)
                                {
                                    data.HKZT_ZyA = Math.Round(Convert.ToDouble(data.HKZT_ZyA) + shouldPatrol * roadRate * GG_ZyA_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("中压B") >= 0)
                                {
                                    data.HKZT_ZyB = Math.Round(Convert.ToDouble(data.HKZT_ZyB) + shouldPatrol * roadRate * GG_ZyB_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("低压") >= 0)
                                {
                                    data.HKZT_Dy = Math.Round(Convert.ToDouble(data.HKZT_Dy) + shouldPatrol * roadRate * GG_Dy_Area, 2).ToString();
                                }
                            }
                            else if (cz.IndexOf("镀锌") >= 0)
                            {
                                if (yjjb.IndexOf("高压A") >= 0)
                                {
                                    data.DX_Gy = Math.Round(Convert.ToDouble(data.DX_Gy) + shouldPatrol * roadRate * GG_Gy_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("高压B") >= 0)
                                {
                                    data.DX_Cgy = Math.Round(Convert.ToDouble(data.DX_Cgy) + shouldPatrol * roadRate * GG_Cgy_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("中压A") >= 0)
                                {
                                    data.DX_ZyA = Math.Round(Convert.ToDouble(data.DX_ZyA) + shouldPatrol * roadRate * GG_ZyA_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("中压B") >= 0)
                                {
                                    data.DX_ZyB = Math.Round(Convert.ToDouble(data.DX_ZyB) + shouldPatrol * roadRate * GG_ZyB_Area, 2).ToString();
                                }
                                else if (yjjb.IndexOf("低压") >= 0)
                                {
                                    data.DX_Dy = Math.Round(Convert.ToDouble(data.DX_Dy) + shouldPatrol * roadRate * GG_Dy_Area, 2).ToString();
                                }
                            }


                            // Blanking runs inside the loop after every nonzero-length row. A
                            // blanked cell restarts from 0 at the next row and is nulled again, so
                            // it ends null whenever such a row was processed. Null cells then read
                            // as 0 in all the totals.
                            if (departID == 13)
                            {
                                data.GG_ZyB = data.GG_Dy = null;
                                data.QT_ZyB = data.QT_Dy = data.QT_Gy = data.QT_Cgy = data.QT_ZyA = null;
                                data.HKZT_ZyB = data.HKZT_Dy = data.HKZT_Gy = data.HKZT_Cgy = data.HKZT_ZyA = null;
                                data.DX_ZyB = data.DX_Gy = data.DX_Cgy = data.DX_ZyA = null;
                                data.PE_ZyB = data.PE_Cgy = data.PE_Gy = null;
                            }
                            else if (departID == 28)
                            {
                                // Department 28 blanks a different set of cells than 13;
                                // department 29 below does the same with its own set. Any other
                                // department keeps every cell.
                                data.GG_Gy = data.GG_Cgy = null;
                                data.PE_Gy = data.PE_Cgy = null;
                                data.QT_Gy = data.QT_Cgy = data.QT_ZyA = data.QT_Dy = null;
                                data.HKZT_Gy = data.HKZT_Cgy = null;
                                data.DX_Gy = data.DX_Cgy = data.DX_ZyB = data.DX_ZyA = null;
                                data.HKZT_ZyA = null;
                            }
                            else if (departID == 29)
                            {
                                data.QT_Gy = data.GG_Gy = data.PE_Gy = data.GG_Cgy = data.PE_Cgy = null;
                                data.HKZT_Gy = data.QT_Dy = data.QT_ZyB = data.QT_ZyA = data.QT_Cgy = null;
                                data.HKZT_Cgy = data.HKZT_ZyA = data.DX_ZyB = data.DX_Cgy = data.DX_ZyA = data.DX_Gy = null;
                            }
                        }
                    }

                    // Subtotal for the GG cells across the five pressure levels. It is set only
                    // when positive, so a material with nothing patrolled stays unset rather than
                    // showing 0. The sum of rounded cells is not rounded again.
                    double zj = Convert.ToDouble(data.GG_Gy) + Convert.ToDouble(data.GG_Cgy)
                                + Convert.ToDouble(data.GG_ZyA) + Convert.ToDouble(data.GG_ZyB)
                                + Convert.ToDouble(data.GG_Dy);
                    if (zj > 0.0)
                    {
                        data.GG_Xj = zj.ToString();
                    }

                    // The same positive-only subtotal follows for PE, then for 球铁, 铸铁 and 镀锌.
                    zj = Convert.ToDouble(data.PE_Gy) + Convert.ToDouble(data.PE_Cgy)
                            + Convert.ToDouble(data.PE_ZyA) + Convert.ToDouble(data.PE_ZyB)
                            + Convert.ToDouble(data.PE_Dy);
                    if (zj > 0.0)
                    {
                        data.PE_Xj = zj.ToString();
                    }

                    zj = Convert.ToDouble(data.QT_Gy) + Convert.ToDouble(data.QT_Cgy)
                            + Convert.ToDouble(data.QT_ZyA) + Convert.ToDouble(data.QT_ZyB)
                            + Convert.ToDouble(data.QT_Dy);
                    if (zj > 0.0)
                    {
                        data.QT_Xj = zj.ToString();
                    }

                    zj = Convert.ToDouble(data.HKZT_Gy) + Convert.ToDouble(data.HKZT_Cgy)
                            + Convert.ToDouble(data.HKZT_ZyA) + Convert.ToDouble(data.HKZT_ZyB)
                            + Convert.ToDouble(data.HKZT_Dy);
                    if (zj > 0.0)
                    {
                        data.HKZT_Xj = zj.ToString();
                    }

                    zj = Convert.ToDouble(data.DX_Gy) + Convert.ToDouble(data.DX_Cgy)
                            + Convert.ToDouble(data.DX_ZyA) + Convert.ToDouble(data.DX_ZyB)
                            + Convert.ToDouble(data.DX_Dy);
                    if (zj > 0.0)
                    {
                        data.DX_Xj = zj.ToString();
                    }

                    // Totals per pressure level across all five materials. Like the subtotals,
                    // each is set only when positive.
                    double hz = 0.0;
                    hz = Convert.ToDouble(data.GG_Gy) + Convert.ToDouble(data.PE_Gy)
                         + Convert.ToDouble(data.QT_Gy) + Convert.ToDouble(data.HKZT_Gy)
                         + Convert.ToDouble(data.DX_Gy);
                    if (hz > 0.0)
                    {
                        data.HZ_Gy = hz.ToString();
                    }

                    hz = Convert.ToDouble(data.GG_Cgy) + Convert.ToDouble(data.PE_Cgy)
                         + Convert.ToDouble(data.QT_Cgy) + Convert.ToDouble(data.HKZT_Cgy)
                         + Convert.ToDouble(data.DX_Cgy);
                    if (hz > 0.0)
                    {
                        data.HZ_Cgy = hz.ToString();
                    }

                    hz = Convert.ToDouble(data.GG_ZyA) + Convert.ToDouble(data.PE_ZyA)
                         + Convert.ToDouble(data.QT_ZyA) + Convert.ToDouble(data.HKZT_ZyA)
                         + Convert.ToDouble(data.DX_ZyA);
                    if (hz > 0.0)
                    {
                        data.HZ_ZyA = hz.ToString();
                    }

                    hz = Convert.ToDouble(data.GG_ZyB) + Convert.ToDouble(data.PE_ZyB)
                         + Convert.ToDouble(data.QT_ZyB) + Convert.ToDouble(data.HKZT_ZyB)
                         + Convert.ToDouble(data.DX_ZyB);
                    if (hz > 0.0)
                    {
                        data.HZ_ZyB = hz.ToString();
                    }

                    hz = Convert.ToDouble(data.GG_Dy) + Convert.ToDouble(data.PE_Dy)
                         + Convert.ToDouble(data.QT_Dy) + Convert.ToDouble(data.HKZT_Dy)
                         + Convert.ToDouble(data.DX_Dy);
                    if (hz > 0.0)
                    {
                        data.HZ_Dy = hz.ToString();
                    }

                    // The grand total adds the five pressure-level totals, with unset ones read as
                    // 0; the material subtotals are not used. Because both groups cover the same
                    // cells, it equals the sum of the positive material subtotals.
                    hz = Convert.ToDouble(data.HZ_Gy) + Convert.ToDouble(data.HZ_Cgy)
                                + Convert.ToDouble(data.HZ_ZyA) + Convert.ToDouble(data.HZ_ZyB)
                                + Convert.ToDouble(data.HZ_Dy);
                    if (hz > 0.0)
                    {
                        data.HZ_Xj = hz.ToString();
                    }
                }

            }
            catch (Exception e)
            {
                // Failures are only logged. The method still returns the object filled up to the
                // failing step, and the caller gets no sign that it is incomplete.
                WriteTextLog(e.Message + "-巡线一般情况统计执行结果--Error", DateTime.Now);
            }
            // Every path ends here with the same object, except the two early returns above, which
            // return it before any cell is set.
            return data;
        }
    }
}
