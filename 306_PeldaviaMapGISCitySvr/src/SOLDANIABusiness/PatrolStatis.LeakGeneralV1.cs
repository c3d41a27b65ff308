/*
 * Builds two gas-pipe leak reports for one department over a time window: patrolled pipe length by
 * pipe material and pressure class, and reported leak counts by material and leak location. The
 * length report runs as a chain of queries. It reads the department's users, keeps the
 * leak-detection tasks in the window that include at least one of those users, and collects the
 * tasks' distinct area IDs. It then reads those areas' patrol records from a second database named
 * in the PatrolStatis.xml settings. The count report uses one query and in-memory row filters.
 * Each method fills a fresh result object, writes totals only when they are positive, and on any
 * exception logs the message and returns whatever it had filled so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Robot;


namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    public partial class PatrolStatis
    {
        #region 检漏一般情况统计
        /// <summary>
        /// Returns patrolled length per material/pressure cell, plus row, column and grand totals,
        /// for tasks that lie fully inside [startTime, endTime] and involve departID's users. An
        /// empty result object comes back when no task matches.
        /// </summary>
        private LeakGeneralData StatisticsLeakGeneralDataV1(int departID, string startTime, string endTime)
        {
            // Created before the try block so the catch path can still return it, possibly partly
            // filled.
            LeakGeneralData data = new LeakGeneralData();
            try
            {
                //配置文件读取数据库配置
                string patrolPipeTableName = GetInfoItem("PatrolStatis.xml", "PatrolPipeTableName");
                // The table name and connection string come from PatrolStatis.xml and are used
                // only by the patrol-record query further down, which goes through its own
                // SqlDataAdapter rather than the shared DatabaseHelper.
                string patrolGISConnString = GetInfoItem("PatrolStatis.xml", "PatrolGISConnString");

                // Doubling each apostrophe keeps the value inside the quoted SQL literal; a null
                // time becomes an empty string, for example "2020'x" becomes "2020''x".
                string safeStartTime = (startTime ?? "").Replace("'", "''");
                string safeEndTime = (endTime ?? "").Replace("'", "''");

                // A task counts only if it starts at or after startTime and ends at or before
                // endTime, so a task that overlaps either edge of the window is dropped; Code must
                // also begin with JL.
                string strSql = "  select * from CIV_PATROL_TASK where StartTime >= '" + safeStartTime + "' and EndTime <= '" + safeEndTime + "' and Code like 'JL%'";
                DataTable taskTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql);
                // departID is an int, so it is formatted straight into the query without escaping.
                strSql = string.Format("select 用户ID from FLOW_USER_ROLE where 机构ID = '{0}'", departID);
                DataTable userTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql);
                // Holds the department's user IDs as strings so they can be compared against the
                // comma-separated UserIDs field of each task.
                List<string> userIDList = new List<string>();
                if (userTable != null && userTable.Rows.Count > 0)
                {
                    foreach (DataRow row in userTable.Rows)
                    {
                        userIDList.Add(CityServer.Lawer.DBTool.ToString(row["用户ID"]));
                    }
                }

                // Accumulates matching task IDs as "12,15,"; the trailing comma is stripped after
                // the loop.
                string taskIDs = "";
                if (taskTable != null && taskTable.Rows.Count > 0)
                {
                    foreach (DataRow row in taskTable.Rows)
                    {
                        bool isInDepart = false;
                        // UserIDs is split on commas with no trimming, so "3, 4" yields " 4",
                        // which will not equal "4".
                        string[] userIDsInTask = CityServer.Lawer.DBTool.ToString(row["UserIDs"]).Split(',');
                        for (int i = 0; i < userIDsInTask.Length; i++)
                        {
                            for (int j = 0; j < userIDList.Count; j++)
                            {
                                // The loops do not stop at the first match; one shared user is
                                // enough to mark the task, and further matches change nothing.
                                if (userIDsInTask[i] == userIDList[j])
                                {
                                    isInDepart = true;
                                }
                            }
                        }
                        if (isInDepart)
                        {
                            // Each task is visited once, so the ID list has no repeats unless the
                            // task table itself returns the same row twice.
                            taskIDs += CityServer.Lawer.DBTool.ToString(row["ID"]) + ",";
                        }
                    }
                }
                //安全判断
                //（1）无任务时--返回
                if (string.IsNullOrEmpty(taskIDs)) { return data; }
                // Strips the trailing comma, e.g. "12,15," becomes "12,15", so the IN list below
                // is well formed.
                taskIDs = taskIDs.Trim(',');
                // Re-reads the kept tasks by ID; only their AreaID column is used afterwards.
                strSql = "select * from CIV_PATROL_TASK where ID in (" + taskIDs + ")";
                DataTable areaTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql);
                // If this second read returns nothing, no patrol records are read and every field
                // keeps its initial value.
                if (areaTable != null && areaTable.Rows.Count > 0)//（2）有任务
                {
                    string areaIDs = "";
                    //获取区域ID集合
                    List<int> areaIDsList = new List<int>();
                    // Collects distinct area IDs in first-seen order; three tasks in areas 5, 7, 5
                    // give [5, 7]. A null AreaID makes Convert.ToInt32 throw, which ends the
                    // method through the catch.
                    for (int i = 0; i < areaTable.Rows.Count; i++)
                    {
                        if (!areaIDsList.Contains(Convert.ToInt32(areaTable.Rows[i]["AreaID"])))
                        {
                            areaIDsList.Add(Convert.ToInt32(areaTable.Rows[i]["AreaID"]));
                        }
                    }
                    // Produces the IN-list text, e.g. [5, 7] becomes "5,7".
                    areaIDs = String.Join(",", areaIDsList.ToArray());
                    DataTable patrolGridDataTable = new DataTable();
                    // Patrol records must lie in one of the collected areas and also fully inside
                    // the same time window used for the tasks.
                    strSql = string.Format("select * from {0} where 区域ID in ({1}) and 开始时间>='{2}' and 结束时间<='{3}'", patrolPipeTableName, areaIDs, safeStartTime, safeEndTime); ;
                    // The adapter opens and closes its own connection to the patrol database
                    // during Fill; the using block disposes the adapter afterwards.
                    using (SqlDataAdapter dataAdapter = new SqlDataAdapter(strSql, patrolGISConnString))
                    {
                        dataAdapter.Fill(patrolGridDataTable);
                    }
                    // Each patrol record adds its length to exactly one material/pressure cell. A
                    // record whose material or pressure matches none of the tests is skipped
                    // silently.
                    for (int i = 0; i < patrolGridDataTable.Rows.Count; i++)
                    {
                        // The stored length is divided by 1000 before it is added, so 1234 becomes
                        // 1.234. A null or non-numeric value throws and aborts the whole statistic
                        // through the catch.
                        double patrolDistance = Convert.ToDouble(patrolGridDataTable.Rows[i]["巡检管长"].ToString()) / 1000.0;
                        // Upper-casing lets the "G" and "PE" tests match lower-case entries; the
                        // Chinese tests are not affected.
                        string material = patrolGridDataTable.Rows[i]["材质"].ToString().ToUpper();
                        string pressure = patrolGridDataTable.Rows[i]["压力级别"].ToString().ToUpper();
                        // Zero-length records are skipped, so they cannot change any cell.
                        if (patrolDistance != 0)
                        {
                            // Materials are tested in order and the first hit wins. Any material
                            // containing the letter G, including a value that also contains PE, is
                            // counted as steel before the PE test is reached.
                            if (material.IndexOf("G") >= 0 || material.IndexOf("钢管") >= 0)   //钢管
                            {
                                // Pressure tests also run in order. 高压A and 高压B come first, then
                                // 中压A and 低压, but only when they are not part of the
                                // centralised-inspection labels, then those two labels themselves.
                                if (pressure.IndexOf("高压A") >= 0)
                                {
                                    // Each addition reads the string cell back as a number, adds
                                    // the length, rounds to two decimals and stores it as text.
                                    // For example, 1.23 plus 0.567 gives 1.797, stored as "1.8",
                                    // so rounding happens at every step rather than once at the
                                    // end.
                                    data.GG_Gy = Math.Round(Convert.ToDouble(data.GG_Gy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("高压B") >= 0)
                                {
                                    data.GG_Cgy = Math.Round(Convert.ToDouble(data.GG_Cgy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("中压A") >= 0 && pressure.IndexOf("集中检测中压A") < 0)
                                {
                                    // "集中检测中压A" also contains "中压A", so it is excluded here and
                                    // falls through to the centralised 中压A cell two branches
                                    // below.
                                    data.GG_ZyA = Math.Round(Convert.ToDouble(data.GG_ZyA) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("中压B") >= 0)
                                {
                                    data.GG_ZyB = Math.Round(Convert.ToDouble(data.GG_ZyB) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("低压") >= 0 && pressure.IndexOf("集中检测低压") < 0)
                                {
                                    // "集中检测低压" contains "低压", so the exclusion sends it on to the
                                    // last branch. A plain "低压" lands here.
                                    data.GG_Dy = Math.Round(Convert.ToDouble(data.GG_Dy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("集中检测中压A") >= 0)
                                {
                                    // Reached only by pressures containing "集中检测中压A". The earlier
                                    // branches do not catch them, because their labels do not
                                    // contain 高压A, 高压B or 中压B.
                                    data.GG_CszyA = Math.Round(Convert.ToDouble(data.GG_CszyA) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("集中检测低压") >= 0)
                                {
                                    data.GG_Csdy = Math.Round(Convert.ToDouble(data.GG_Csdy) + patrolDistance, 2).ToString();
                                }
                            }
                            else if (material.IndexOf("PE") >= 0)   //PE
                            {
                                // The PE branch uses the same seven-way pressure split as steel,
                                // so each material keeps the same seven columns.
                                if (pressure.IndexOf("高压A") >= 0)
                                {
                                    data.PE_Gy = Math.Round(Convert.ToDouble(data.PE_Gy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("高压B") >= 0)
                                {
                                    data.PE_Cgy = Math.Round(Convert.ToDouble(data.PE_Cgy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("中压A") >= 0 && pressure.IndexOf("集中检测中压A") < 0)
                                {
                                    data.PE_ZyA = Math.Round(Convert.ToDouble(data.PE_ZyA) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("中压B") >= 0)
                                {
                                    data.PE_ZyB = Math.Round(Convert.ToDouble(data.PE_ZyB) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("低压") >= 0 && pressure.IndexOf("集中检测低压") < 0)
                                {
                                    data.PE_Dy = Math.Round(Convert.ToDouble(data.PE_Dy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("集中检测中压A") >= 0)
                                {
                                    data.PE_CszyA = Math.Round(Convert.ToDouble(data.PE_CszyA) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("集中检测低压") >= 0)
                                {
                                    data.PE_Csdy = Math.Round(Convert.ToDouble(data.PE_Csdy) + patrolDistance, 2).ToString();
                                }
                            }
                            else if (material.IndexOf("球铁") >= 0)   //球铁
                            {
                                // Ductile iron cells are filled the same way. The material is
                                // matched by substring, so any value containing 球铁 lands here
                                // unless an earlier material test has already matched.
                                if (pressure.IndexOf("高压A") >= 0)
                                {
                                    data.QT_Gy = Math.Round(Convert.ToDouble(data.QT_Gy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("高压B") >= 0)
                                {
                                    data.QT_Cgy = Math.Round(Convert.ToDouble(data.QT_Cgy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("中压A") >= 0 && pressure.IndexOf("集中检测中压A") < 0)
                                {
                                    data.QT_ZyA = Math.Round(Convert.ToDouble(data.QT_ZyA) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("中压B") >= 0)
                                {
                                    data.QT_ZyB = Math.Round(Convert.ToDouble(data.QT_ZyB) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("低压") >= 0 && pressure.IndexOf("集中检测低压") < 0)
                                {
                                    data.QT_Dy = Math.Round(Convert.ToDouble(data.QT_Dy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("集中检测中压A") >= 0)
                                {
                                    data.QT_CszyA = Math.Round(Convert.ToDouble(data.QT_CszyA) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("集中检测低压") >= 0)
                                {
                                    data.QT_Csdy = Math.Round(Convert.ToDouble(data.QT_Csdy) + patrolDistance, 2).ToString();
                                }
                            }
                            else if (material.IndexOf("灰口铸铁") >= 0)   //灰口铸铁
                            {
                                // Grey cast iron uses the same pressure chain. Its material test
                                // comes after the ductile-iron test, so a value containing both
                                // names is counted as ductile iron.
                                if (pressure.IndexOf("高压A") >= 0)
                                {
                                    data.HKZT_Gy = Math.Round(Convert.ToDouble(data.HKZT_Gy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("高压B") >= 0)
                                {
                                    data.HKZT_Cgy = Math.Round(Convert.ToDouble(data.HKZT_Cgy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("中压A") >= 0 && pressure.IndexOf("集中检测中压A") < 0)
                                {
                                    data.HKZT_ZyA = Math.Round(Convert.ToDouble(data.HKZT_ZyA) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("中压B") >= 0)
                                {
                                    data.HKZT_ZyB = Math.Round(Convert.ToDouble(data.HKZT_ZyB) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("低压") >= 0 && pressure.IndexOf("集中检测低压") < 0)
                                {
                                    data.HKZT_Dy = Math.Round(Convert.ToDouble(data.HKZT_Dy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("集中检测中压A") >= 0)
                                {
                                    data.HKZT_CszyA = Math.Round(Convert.ToDouble(data.HKZT_CszyA) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("集中检测低压") >= 0)
                                {
                                    data.HKZT_Csdy = Math.Round(Convert.ToDouble(data.HKZT_Csdy) + patrolDistance, 2).ToString();
                                }
                            }
                            else if (material.IndexOf("镀锌") >= 0)   //镀锌
                            {
                                // Galvanised pipe is the last material tested. A record whose
                                // material matches none of the five is skipped.
                                if (pressure.IndexOf("高压A") >= 0)
                                {
                                    data.DX_Gy = Math.Round(Convert.ToDouble(data.DX_Gy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("高压B") >= 0)
                                {
                                    data.DX_Cgy = Math.Round(Convert.ToDouble(data.DX_Cgy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("中压A") >= 0 && pressure.IndexOf("集中检测中压A") < 0)
                                {
                                    data.DX_ZyA = Math.Round(Convert.ToDouble(data.DX_ZyA) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("中压B") >= 0)
                                {
                                    data.DX_ZyB = Math.Round(Convert.ToDouble(data.DX_ZyB) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("低压") >= 0 && pressure.IndexOf("集中检测低压") < 0)
                                {
                                    data.DX_Dy = Math.Round(Convert.ToDouble(data.DX_Dy) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("集中检测中压A") >= 0)
                                {
                                    data.DX_CszyA = Math.Round(Convert.ToDouble(data.DX_CszyA) + patrolDistance, 2).ToString();
                                }
                                else if (pressure.IndexOf("集中检测低压") >= 0)
                                {
                                    data.DX_Csdy = Math.Round(Convert.ToDouble(data.DX_Csdy) + patrolDistance, 2).ToString();
                                }
                            }
                        }
                    }

                    //不同材质数据统计---合计
                    double sum = Convert.ToDouble(data.GG_Gy) + Convert.ToDouble(data.GG_Cgy) + Convert.ToDouble(data.GG_ZyA) + Convert.ToDouble(data.GG_ZyB) + Convert.ToDouble(data.GG_Dy) + Convert.ToDouble(data.GG_CszyA) + Convert.ToDouble(data.GG_Csdy);
                    // The row subtotal is the plain sum of the seven already-rounded cells and is
                    // not rounded again. It is written only when positive, so a material with no
                    // length keeps its initial subtotal.
                    if (sum > 0) data.GG_Xj = sum.ToString();
                    sum = Convert.ToDouble(data.PE_Gy) + Convert.ToDouble(data.PE_Cgy) + Convert.ToDouble(data.PE_ZyA) + Convert.ToDouble(data.PE_ZyB) + Convert.ToDouble(data.PE_Dy) + Convert.ToDouble(data.PE_CszyA) + Convert.ToDouble(data.PE_Csdy);
                    if (sum > 0) data.PE_Xj = sum.ToString();
                    sum = Convert.ToDouble(data.QT_Gy) + Convert.ToDouble(data.QT_Cgy) + Convert.ToDouble(data.QT_ZyA) + Convert.ToDouble(data.QT_ZyB) + Convert.ToDouble(data.QT_Dy) + Convert.ToDouble(data.QT_CszyA) + Convert.ToDouble(data.QT_Csdy);
                    if (sum > 0) data.QT_Xj = sum.ToString();
                    sum = Convert.ToDouble(data.HKZT_Gy) + Convert.ToDouble(data.HKZT_Cgy) + Convert.ToDouble(data.HKZT_ZyA) + Convert.ToDouble(data.HKZT_ZyB) + Convert.ToDouble(data.HKZT_Dy) + Convert.ToDouble(data.HKZT_CszyA) + Convert.ToDouble(data.HKZT_Csdy);
                    if (sum > 0) data.HKZT_Xj = sum.ToString();
                    sum = Convert.ToDouble(data.DX_Gy) + Convert.ToDouble(data.DX_Cgy) + Convert.ToDouble(data.DX_ZyA) + Convert.ToDouble(data.DX_ZyB) + Convert.ToDouble(data.DX_Dy) + Convert.ToDouble(data.DX_CszyA) + Convert.ToDouble(data.DX_Csdy);
                    if (sum > 0) data.DX_Xj = sum.ToString();
                    // Column totals add the same pressure cell across the five materials; for
                    // example, steel 1.2 and PE 0.5 in 高压A give HZ_Gy "1.7".
                    double totalSum = Convert.ToDouble(data.GG_Gy) + Convert.ToDouble(data.PE_Gy) + Convert.ToDouble(data.QT_Gy) + Convert.ToDouble(data.HKZT_Gy) + Convert.ToDouble(data.DX_Gy);
                    if (totalSum > 0) data.HZ_Gy = totalSum.ToString();
                    totalSum = Convert.ToDouble(data.GG_Cgy) + Convert.ToDouble(data.PE_Cgy) + Convert.ToDouble(data.QT_Cgy) + Convert.ToDouble(data.HKZT_Cgy) + Convert.ToDouble(data.DX_Cgy);
                    if (totalSum > 0) data.HZ_Cgy = totalSum.ToString();
                    totalSum = Convert.ToDouble(data.GG_ZyA) + Convert.ToDouble(data.PE_ZyA) + Convert.ToDouble(data.QT_ZyA) + Convert.ToDouble(data.HKZT_ZyA) + Convert.ToDouble(data.DX_ZyA);
                    if (totalSum > 0) data.HZ_ZyA = totalSum.ToString();
                    totalSum = Convert.ToDouble(data.GG_ZyB) + Convert.ToDouble(data.PE_ZyB) + Convert.ToDouble(data.QT_ZyB) + Convert.ToDouble(data.HKZT_ZyB) + Convert.ToDouble(data.DX_ZyB);
                    if (totalSum > 0) data.HZ_ZyB = totalSum.ToString();
                    totalSum = Convert.ToDouble(data.GG_Dy) + Convert.ToDouble(data.PE_Dy) + Convert.ToDouble(data.QT_Dy) + Convert.ToDouble(data.HKZT_Dy) + Convert.ToDouble(data.DX_Dy);
                    if (totalSum > 0) data.HZ_Dy = totalSum.ToString();
                    totalSum = Convert.ToDouble(data.GG_CszyA) + Convert.ToDouble(data.PE_CszyA) + Convert.ToDouble(data.QT_CszyA) + Convert.ToDouble(data.HKZT_CszyA) + Convert.ToDouble(data.DX_CszyA);
                    if (totalSum > 0) data.HZ_CszyA = totalSum.ToString();
                    totalSum = Convert.ToDouble(data.GG_Csdy) + Convert.ToDouble(data.PE_Csdy) + Convert.ToDouble(data.QT_Csdy) + Convert.ToDouble(data.HKZT_Csdy) + Convert.ToDouble(data.DX_Csdy);
                    if (totalSum > 0) data.HZ_Csdy = totalSum.ToString();
                    // This grand total adds all seven column totals, the two 集中检测 columns too.
                    totalSum = Convert.ToDouble(data.HZ_Gy) + Convert.ToDouble(data.HZ_Cgy) + Convert.ToDouble(data.HZ_ZyA) + Convert.ToDouble(data.HZ_ZyB) + Convert.ToDouble(data.HZ_Dy) + Convert.ToDouble(data.HZ_CszyA) + Convert.ToDouble(data.HZ_Csdy);
                    if (totalSum > 0) data.HZ_Xj = totalSum.ToString();
                }
            }
            catch (Exception ex)
            {
                // Any failure, from a query, a conversion or a missing column, is logged with a
                // fixed label and swallowed; the caller gets a partly filled object and cannot
                // tell it apart from real results.
                WriteTextLog(ex.Message + "-检漏一般情况统计执行结果--Error", DateTime.Now);
            }
            // Reached both on success and after a logged failure.
            return data;
        }
        #endregion

        #region 泄漏类型统计
        /// <summary>
        /// Counts leak events reported by departID's users within the window, by material and leak
        /// location, and adds row, column and grand totals. Unlike the length report, it does not
        /// go through tasks or areas.
        /// </summary>
        private LeakageTypeData StatisticsLeakageTypeData(int departID, string startTime, string endTime)
        {
            // Fields the method does not set keep their initial values, so a cell with no matching
            // events is left as created.
            LeakageTypeData data = new LeakageTypeData();
            try
            {
                // Apostrophes are doubled so the times stay inside their quoted literals; null
                // becomes an empty string.
                string safeStartTime = (startTime ?? "").Replace("'", "''");
                string safeEndTime = (endTime ?? "").Replace("'", "''");
                // Both ends of the REPORTTIME range are inclusive. The reporter must be a user
                // whose role row belongs to the department, and the subquery joins FLOW_GROUPS on
                // the same 机构ID. NOLOCK lets the read proceed without waiting for locks held by
                // other transactions.
                string strSql = @"select * from CIV_GD_LEAKEVENT WITH (NOLOCK) where REPORTTIME>='{0}' and REPORTTIME<='{1}' 
                            and REPORTERID in (select b.用户ID from FLOW_GROUPS a WITH (NOLOCK),FLOW_USER_ROLE b WITH (NOLOCK) where a.机构ID={2} 
                            and a.机构ID=b.机构ID)";
                // Placeholder order matters: {0} is the start time, {1} the end time and {2} the
                // numeric department ID, which is inserted unquoted.
                strSql = string.Format(strSql, safeStartTime, safeEndTime, departID);
                DataTable leakEventTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql);
                // With no events, every field keeps its initial value and the totals are skipped.
                if (leakEventTable != null && leakEventTable.Rows.Count > 0)
                {
                    //钢管
                    DataRow[] rows;
                    // DataTable.Select filters the rows already loaded, without another database
                    // call. The test is exact equality, so a value such as "钢管 " with a trailing
                    // space, or any location outside the seven listed, is not counted in any cell.
                    rows = leakEventTable.Select("MATERIAL = '钢管' and 泄漏部位='接口'");
                    if (rows.Length != 0)
                    {
                        // The count is stored as text only when it is non-zero; for example, 3
                        // joint leaks on steel give GG_Jk "3".
                        data.GG_Jk = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '钢管' and 泄漏部位='腐蚀'");
                    if (rows.Length != 0)
                    {
                        data.GG_Fs = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '钢管' and 泄漏部位='不均匀沉降'");
                    if (rows.Length != 0)
                    {
                        data.GG_Bjycj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '钢管' and 泄漏部位='阀门'");
                    if (rows.Length != 0)
                    {
                        data.GG_Fm = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '钢管' and 泄漏部位='水井'");
                    if (rows.Length != 0)
                    {
                        data.GG_Sj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '钢管' and 泄漏部位='放散井'");
                    if (rows.Length != 0)
                    {
                        data.GG_Fsj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '钢管' and 泄漏部位='其它'");
                    if (rows.Length != 0)
                    {
                        data.GG_Qt = rows.Length.ToString();
                    }

                    //PE
                    rows = leakEventTable.Select("MATERIAL = 'PE' and 泄漏部位='接口'");
                    // The PE block reuses the same seven location filters, and each Select scans
                    // the whole table again, so the method makes 35 scans in total.
                    if (rows.Length != 0)
                    {
                        data.PE_Jk = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = 'PE' and 泄漏部位='腐蚀'");
                    if (rows.Length != 0)
                    {
                        data.PE_Fs = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = 'PE' and 泄漏部位='不均匀沉降'");
                    if (rows.Length != 0)
                    {
                        data.PE_Bjycj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = 'PE' and 泄漏部位='阀门'");
                    if (rows.Length != 0)
                    {
                        data.PE_Fm = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = 'PE' and 泄漏部位='水井'");
                    if (rows.Length != 0)
                    {
                        data.PE_Sj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = 'PE' and 泄漏部位='放散井'");
                    if (rows.Length != 0)
                    {
                        data.PE_Fsj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = 'PE' and 泄漏部位='其它'");
                    if (rows.Length != 0)
                    {
                        data.PE_Qt = rows.Length.ToString();
                    }

                    //球铁
                    rows = leakEventTable.Select("MATERIAL = '球铁' and 泄漏部位='接口'");
                    // Unlike the length report, material here must equal 球铁 exactly rather than
                    // merely contain it.
                    if (rows.Length != 0)
                    {
                        data.QT_Jk = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '球铁' and 泄漏部位='腐蚀'");
                    if (rows.Length != 0)
                    {
                        data.QT_Fs = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '球铁' and 泄漏部位='不均匀沉降'");
                    if (rows.Length != 0)
                    {
                        data.QT_Bjycj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '球铁' and 泄漏部位='阀门'");
                    if (rows.Length != 0)
                    {
                        data.QT_Fm = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '球铁' and 泄漏部位='水井'");
                    if (rows.Length != 0)
                    {
                        data.QT_Sj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '球铁' and 泄漏部位='放散井'");
                    if (rows.Length != 0)
                    {
                        data.QT_Fsj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '球铁' and 泄漏部位='其它'");
                    if (rows.Length != 0)
                    {
                        data.QT_Qt = rows.Length.ToString();
                    }

                    //灰口铸铁
                    rows = leakEventTable.Select("MATERIAL = '灰口铸铁' and 泄漏部位='接口'");
                    // Grey cast iron events are counted only when MATERIAL is exactly 灰口铸铁.
                    if (rows.Length != 0)
                    {
                        data.HKZT_Jk = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '灰口铸铁' and 泄漏部位='腐蚀'");
                    if (rows.Length != 0)
                    {
                        data.HKZT_Fs = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '灰口铸铁' and 泄漏部位='不均匀沉降'");
                    if (rows.Length != 0)
                    {
                        data.HKZT_Bjycj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '灰口铸铁' and 泄漏部位='阀门'");
                    if (rows.Length != 0)
                    {
                        data.HKZT_Fm = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '灰口铸铁' and 泄漏部位='水井'");
                    if (rows.Length != 0)
                    {
                        data.HKZT_Sj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '灰口铸铁' and 泄漏部位='放散井'");
                    if (rows.Length != 0)
                    {
                        data.HKZT_Fsj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '灰口铸铁' and 泄漏部位='其它'");
                    if (rows.Length != 0)
                    {
                        data.HKZT_Qt = rows.Length.ToString();
                    }

                    //镀锌
                    rows = leakEventTable.Select("MATERIAL = '镀锌' and 泄漏部位='接口'");
                    // Galvanised events are counted only when MATERIAL is exactly 镀锌. Events with
                    // any other material appear in no cell or total.
                    if (rows.Length != 0)
                    {
                        data.DX_Jk = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '镀锌' and 泄漏部位='腐蚀'");
                    if (rows.Length != 0)
                    {
                        data.DX_Fs = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '镀锌' and 泄漏部位='不均匀沉降'");
                    if (rows.Length != 0)
                    {
                        data.DX_Bjycj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '镀锌' and 泄漏部位='阀门'");
                    if (rows.Length != 0)
                    {
                        data.DX_Fm = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '镀锌' and 泄漏部位='水井'");
                    if (rows.Length != 0)
                    {
                        data.DX_Sj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '镀锌' and 泄漏部位='放散井'");
                    if (rows.Length != 0)
                    {
                        data.DX_Fsj = rows.Length.ToString();
                    }
                    rows = leakEventTable.Select("MATERIAL = '镀锌' and 泄漏部位='其它'");
                    if (rows.Length != 0)
                    {
                        data.DX_Qt = rows.Length.ToString();
                    }


                    //不同材质数据统计---合计
                    double sum = Convert.ToDouble(data.GG_Jk) + Convert.ToDouble(data.GG_Fs) + Convert.ToDouble(data.GG_Bjycj) + Convert.ToDouble(data.GG_Fm) + Convert.ToDouble(data.GG_Sj) + Convert.ToDouble(data.GG_Fsj) + Convert.ToDouble(data.GG_Qt);
                    // The material subtotal adds the seven location counts, e.g. 3 joint plus 2
                    // corrosion gives GG_Xj "5". It is written only when positive.
                    if (sum > 0) data.GG_Xj = sum.ToString();
                    sum = Convert.ToDouble(data.PE_Jk) + Convert.ToDouble(data.PE_Fs) + Convert.ToDouble(data.PE_Bjycj) + Convert.ToDouble(data.PE_Fm) + Convert.ToDouble(data.PE_Sj) + Convert.ToDouble(data.PE_Fsj) + Convert.ToDouble(data.PE_Qt);
                    if (sum > 0) data.PE_Xj = sum.ToString();
                    sum = Convert.ToDouble(data.QT_Jk) + Convert.ToDouble(data.QT_Fs) + Convert.ToDouble(data.QT_Bjycj) + Convert.ToDouble(data.QT_Fm) + Convert.ToDouble(data.QT_Sj) + Convert.ToDouble(data.QT_Fsj) + Convert.ToDouble(data.QT_Qt);
                    if (sum > 0) data.QT_Xj = sum.ToString();
                    sum = Convert.ToDouble(data.HKZT_Jk) + Convert.ToDouble(data.HKZT_Fs) + Convert.ToDouble(data.HKZT_Bjycj) + Convert.ToDouble(data.HKZT_Fm) + Convert.ToDouble(data.HKZT_Sj) + Convert.ToDouble(data.HKZT_Fsj) + Convert.ToDouble(data.HKZT_Qt);
                    if (sum > 0) data.HKZT_Xj = sum.ToString();
                    sum = Convert.ToDouble(data.DX_Jk) + Convert.ToDouble(data.DX_Fs) + Convert.ToDouble(data.DX_Bjycj) + Convert.ToDouble(data.DX_Fm) + Convert.ToDouble(data.DX_Sj) + Convert.ToDouble(data.DX_Fsj) + Convert.ToDouble(data.DX_Qt);
                    if (sum > 0) data.DX_Xj = sum.ToString();


                    // The location totals add one location across the five materials; they are
                    // independent of the subtotals just computed.
                    double totalSum = Convert.ToDouble(data.GG_Jk) + Convert.ToDouble(data.PE_Jk) + Convert.ToDouble(data.QT_Jk) + Convert.ToDouble(data.HKZT_Jk) + Convert.ToDouble(data.DX_Jk);
                    if (totalSum > 0) data.HZ_Jk = totalSum.ToString();
                    totalSum = Convert.ToDouble(data.GG_Fs) + Convert.ToDouble(data.PE_Fs) + Convert.ToDouble(data.QT_Fs) + Convert.ToDouble(data.HKZT_Fs) + Convert.ToDouble(data.DX_Fs);
                    if (totalSum > 0) data.HZ_Fs = totalSum.ToString();
                    totalSum = Convert.ToDouble(data.GG_Bjycj) + Convert.ToDouble(data.PE_Bjycj) + Convert.ToDouble(data.QT_Bjycj) + Convert.ToDouble(data.HKZT_Bjycj) + Convert.ToDouble(data.DX_Bjycj);
                    if (totalSum > 0) data.HZ_Bjycj = totalSum.ToString();
                    totalSum = Convert.ToDouble(data.GG_Fm) + Convert.ToDouble(data.PE_Fm) + Convert.ToDouble(data.QT_Fm) + Convert.ToDouble(data.HKZT_Fm) + Convert.ToDouble(data.DX_Fm);
                    if (totalSum > 0) data.HZ_Fm = totalSum.ToString();
                    totalSum = Convert.ToDouble(data.GG_Sj) + Convert.ToDouble(data.PE_Sj) + Convert.ToDouble(data.QT_Sj) + Convert.ToDouble(data.HKZT_Sj) + Convert.ToDouble(data.DX_Sj);
                    if (totalSum > 0) data.HZ_Sj = totalSum.ToString();
                    totalSum = Convert.ToDouble(data.GG_Fsj) + Convert.ToDouble(data.PE_Fsj) + Convert.ToDouble(data.QT_Fsj) + Convert.ToDouble(data.HKZT_Fsj) + Convert.ToDouble(data.DX_Fsj);
                    if (totalSum > 0) data.HZ_Fsj = totalSum.ToString();
                    totalSum = Convert.ToDouble(data.GG_Qt) + Convert.ToDouble(data.PE_Qt) + Convert.ToDouble(data.QT_Qt) + Convert.ToDouble(data.HKZT_Qt) + Convert.ToDouble(data.DX_Qt);
                    if (totalSum > 0) data.HZ_Qt = totalSum.ToString();
                    // The grand total is built from the material subtotals, not from the location
                    // totals. Both cover the same counted events, so the two routes give the same
                    // number.
                    totalSum = Convert.ToDouble(data.GG_Xj) + Convert.ToDouble(data.PE_Xj) + Convert.ToDouble(data.QT_Xj) + Convert.ToDouble(data.HKZT_Xj) + Convert.ToDouble(data.DX_Xj);
                    if (totalSum > 0) data.HZ_Xj = totalSum.ToString();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged under this report's own label and swallowed, as in the
                // length report.
                WriteTextLog(ex.Message + "-泄漏类型统计执行结果--Error", DateTime.Now);
            }
            // The caller receives the object whether the method completed or was cut short by an
            // exception.
            return data;
        }
        #endregion


    }
}
