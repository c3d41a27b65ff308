/*
 * Builds a patrol summary for one department over a time window. It reads the department's patrol
 * task units from the main database and turns their summed arrivals into one overall rate. It then
 * loads pipe rows for the areas those tasks cover from a separate GIS database. Each pipe's length
 * in kilometres is multiplied by that rate and by a fixed factor for its pressure class, and the
 * result is added into one string field per material and pressure pair on a PatrolGeneralData.
 * Some fields are blanked for three specific department IDs, and then material subtotals, pressure
 * totals and a grand total are derived from what remains. Failures are logged and whatever was
 * filled so far is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Robot;
using System.Data;
using Newtonsoft.Json;

namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    public partial class PatrolStatis
    {
        /// <summary>
        /// 一般情况巡视情况
        /// </summary>
        /// <param name="departID"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        private PatrolGeneralData StatisticsPatrolGeneralData(int departID,string startTime, string endTime)
        {
            // Every exit path, including the early return and the catch, hands back this same
            // object, so a caller sees only the fields filled before that exit.
            PatrolGeneralData ppd = new PatrolGeneralData();
            try
            {
                //获取GIS库相关 
                string areaPipeTableName = GetInfoItem("PatrolStatis.xml", "AreaPipeTableName");
                // Both settings come from the same configuration file. The table name is spliced
                // straight into SQL text later, and the connection string is used with its own
                // SqlDataAdapter rather than with DatabaseHelper.
                string gisConnString = GetInfoItem("PatrolStatis.xml", "PatrolGISConnString");

                //根据部门查询该部门下所有巡视任务
                string sql = @"select distinct PATROL_PLANAREA.ID as AREAID,PATROL_TASKUNIT.* from PATROL_TASKUNIT with(nolock),PATROL_PLANFLOW with(nolock),PATROL_PLANTBL with(nolock),PATROL_PLANAREA with(nolock) 
                            where PATROL_TASKUNIT.PLANLB=0 and PATROL_TASKUNIT.TASKSTART>='{0}' and PATROL_TASKUNIT.TASKEND<='{1}' and 
                            PATROL_TASKUNIT.USERID in (select b.用户ID from FLOW_GROUPS a WITH (NOLOCK),FLOW_USER_ROLE b WITH (NOLOCK) where a.机构ID={2} and a.机构ID=b.机构ID) 
                            and PATROL_TASKUNIT.PLANFLOWID=PATROL_PLANFLOW.ID and PATROL_PLANFLOW.PLAN_ID=PATROL_PLANTBL.ID and PATROL_PLANTBL.AREAID=PATROL_PLANAREA.ID";
                // The query keeps task units with PLANLB=0 whose start and end both fall inside
                // the window and whose user belongs to the department, joined through plan flow
                // and plan to the plan area so each row carries AREAID. Null times become empty
                // strings, and single quotes are doubled so the values stay inside their SQL
                // string literals. departID is an int, so it is formatted as plain digits.
                sql = string.Format(sql, (startTime ?? "").Replace("'", "''"), (endTime ?? "").Replace("'", "''"), departID);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // A null or empty table skips every step below, so ppd is returned as it was
                // created.
                if (dt != null && dt.Rows.Count > 0)
                {
                    double arriveValue = Convert.ToDouble(dt.Compute(@"sum(ARRIVE)", "true"));
                    double arrivesumValue = Convert.ToDouble(dt.Compute(@"sum(ARRIVESUM)", "true"));
                    // The rate is one figure over all matched tasks, not a per-area value. For
                    // example, ARRIVE summing to 40 and ARRIVESUM to 50 gives 0.8, and that 0.8
                    // then scales every pipe row below.
                    double rate = arriveValue / (arrivesumValue * 1.0); //到位率
                    // A rate of zero or below, or one that is not a finite number, means nothing is
                    // weighted, so the result is returned with all fields left null.
                    if (rate <= 0 || double.IsNaN(rate) || double.IsInfinity(rate))
                    {
                        return ppd;
                    }
                    //根据区域，查询该部门相应区域涉及管线
                    //拼sql  区域集合
                    string areaIDStr = "";
                    List<int> areaidlist = new List<int>();
                    // The same area can appear on many task rows, so IDs are deduplicated with a
                    // Contains check that keeps the order of first appearance. Rows with areas 3,
                    // 7, 3 give the list "3,7", which is never empty because dt had at least one
                    // row.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (!areaidlist.Contains(Convert.ToInt32(dt.Rows[i]["AREAID"])))
                        {
                            areaidlist.Add(Convert.ToInt32(dt.Rows[i]["AREAID"]));
                        }
                    }
                    areaIDStr = string.Join(",", areaidlist.ToArray());

                    //查询管线表中对应的 区域ID的区域 获取到相关类型 相关长度
                    DataTable dtGIS = new DataTable();
                    // The IN list holds only integers taken from AREAID. The table name is
                    // whatever the configuration supplied.
                    sql = string.Format(@"select * from {0} where 区域ID in ({1})", areaPipeTableName, areaIDStr);
                    using (SqlDataAdapter sda = new SqlDataAdapter(sql, gisConnString))
                    {
                        // Fill opens and closes the connection on its own when it is not already
                        // open, and the using block disposes the adapter afterwards.
                        sda.Fill(dtGIS);
                    }

                    //巡线要求
                    int tbGy = 30;
                    int tbCgy = 30;
                    int tbZya = 15;
                    int tbZyb = 4;
                    int tbDy = 4;
                    // The factors depend only on the pressure class: 高压A and 高压B use 30, 中压A uses
                    // 15, and 中压B and 低压 use 4. The material decides only which field receives the
                    // amount.
                    for (int i = 0; i < dtGIS.Rows.Count; i++)
                    {
                        // Dividing 应巡管长 by 1000 turns 2500 into 2.5. A value that does not parse
                        // as a number throws, which ends the loop through the catch below and
                        // leaves only the earlier rows' sums in ppd.
                        double length = Convert.ToDouble(dtGIS.Rows[i]["应巡管长"].ToString()) / 1000;
                        string mate = dtGIS.Rows[i]["材质"].ToString().ToUpper();
                        // Upper-casing lets lower-case "pe" or "g" in the material text match. The
                        // pressure strings are compared after the same conversion.
                        string pres = dtGIS.Rows[i]["压力级别"].ToString().ToUpper();
                        // Materials are tested in the order steel ("G" or 钢管), PE, 球铁, 铸铁, 镀锌, and
                        // pressures in the order 高压A, 高压B, 中压A, 中压B, 低压, and the first match wins.
                        // So a material text containing both "G" and "PE" counts as steel, and a
                        // row matching no material or no pressure adds nothing. Zero-length rows
                        // skip both the adding and the department blanking.
                        if (length != 0)
                        {
                            //钢管
                            if (mate.IndexOf("G") >= 0 || mate.IndexOf("钢管") >= 0)
                            {
                                //高压A
                                if (pres.IndexOf("高压A") >= 0)
                                {
                                    ppd.GG_Gy = Math.Round(Convert.ToDouble(ppd.GG_Gy) + length * rate * tbGy, 2).ToString();
                                }
                                //高压B
                                else if (pres.IndexOf("高压B") >= 0)
                                {
                                    ppd.GG_Cgy = Math.Round(Convert.ToDouble(ppd.GG_Cgy) + length * rate * tbCgy, 2).ToString();
                                }
                                //中压A
                                else if (pres.IndexOf("中压A") >= 0)
                                {
                                    // The 中压A factor is half the high-pressure one: 1.2 km at rate
                                    // 0.5 adds 1.2*0.5*15 = 9.
                                    ppd.GG_ZyA = Math.Round(Convert.ToDouble(ppd.GG_ZyA) + length * rate * tbZya, 2).ToString();
                                }
                                //中压B
                                else if (pres.IndexOf("中压B") >= 0)
                                {
                                    ppd.GG_ZyB = Math.Round(Convert.ToDouble(ppd.GG_ZyB) + length * rate * tbZyb, 2).ToString();
                                }
                                //低压
                                else if (pres.IndexOf("低压") >= 0)
                                {
                                    ppd.GG_Dy = Math.Round(Convert.ToDouble(ppd.GG_Dy) + length * rate * tbDy, 2).ToString();
                                }
                            }
                            //PE
                            else if (mate.IndexOf("PE") >= 0)
                            {
                                //高压A
                                if (pres.IndexOf("高压A") >= 0)
                                {
                                    // The PE branch is reached only when the material text held
                                    // neither "G" nor 钢管. It uses the same factors as steel, only
                                    // with PE fields.
                                    ppd.PE_Gy = Math.Round(Convert.ToDouble(ppd.PE_Gy) + length * rate * tbGy, 2).ToString();
                                }
                                //高压B
                                else if (pres.IndexOf("高压B") >= 0)
                                {
                                    ppd.PE_Cgy = Math.Round(Convert.ToDouble(ppd.PE_Cgy) + length * rate * tbCgy, 2).ToString();
                                }
                                //中压A
                                else if (pres.IndexOf("中压A") >= 0)
                                {
                                    ppd.PE_ZyA = Math.Round(Convert.ToDouble(ppd.PE_ZyA) + length * rate * tbZya, 2).ToString();
                                }
                                //中压B
                                else if (pres.IndexOf("中压B") >= 0)
                                {
                                    ppd.PE_ZyB = Math.Round(Convert.ToDouble(ppd.PE_ZyB) + length * rate * tbZyb, 2).ToString();
                                }
                                //低压
                                else if (pres.IndexOf("低压") >= 0)
                                {
                                    ppd.PE_Dy = Math.Round(Convert.ToDouble(ppd.PE_Dy) + length * rate * tbDy, 2).ToString();
                                }
                            }
                            //球铁
                            else if (mate.IndexOf("球铁") >= 0)
                            {
                                //高压A
                                if (pres.IndexOf("高压A") >= 0)
                                {
                                    ppd.QT_Gy = Math.Round(Convert.ToDouble(ppd.QT_Gy) + length * rate * tbGy, 2).ToString();
                                }
                                //高压B
                                else if (pres.IndexOf("高压B") >= 0)
                                {
                                    ppd.QT_Cgy = Math.Round(Convert.ToDouble(ppd.QT_Cgy) + length * rate * tbCgy, 2).ToString();
                                }
                                //中压A
                                else if (pres.IndexOf("中压A") >= 0)
                                {
                                    ppd.QT_ZyA = Math.Round(Convert.ToDouble(ppd.QT_ZyA) + length * rate * tbZya, 2).ToString();
                                }
                                //中压B
                                else if (pres.IndexOf("中压B") >= 0)
                                {
                                    ppd.QT_ZyB = Math.Round(Convert.ToDouble(ppd.QT_ZyB) + length * rate * tbZyb, 2).ToString();
                                }
                                //低压
                                else if (pres.IndexOf("低压") >= 0)
                                {
                                    ppd.QT_Dy = Math.Round(Convert.ToDouble(ppd.QT_Dy) + length * rate * tbDy, 2).ToString();
                                }
                            }
                            //铸铁
                            else if (mate.IndexOf("铸铁") >= 0)
                            {
                                //高压A
                                if (pres.IndexOf("高压A") >= 0)
                                {
                                    // 铸铁 rows accumulate into the HKZT fields, with the same
                                    // factors and per-row rounding as the other materials.
                                    ppd.HKZT_Gy = Math.Round(Convert.ToDouble(ppd.HKZT_Gy) + length * rate * tbGy, 2).ToString();
                                }
                                //高压B
                                else if (pres.IndexOf("高压B") >= 0)
                                {
                                    ppd.HKZT_Cgy = Math.Round(Convert.ToDouble(ppd.HKZT_Cgy) + length * rate * tbCgy, 2).ToString();
                                }
                                //中压A
                                else if (pres.IndexOf("中压A") >= 0)
                                {
                                    ppd.HKZT_ZyA = Math.Round(Convert.ToDouble(ppd.HKZT_ZyA) + length * rate * tbZya, 2).ToString();
                                }
                                //中压B
                                else if (pres.IndexOf("中压B") >= 0)
                                {
                                    ppd.HKZT_ZyB = Math.Round(Convert.ToDouble(ppd.HKZT_ZyB) + length * rate * tbZyb, 2).ToString();
                                }
                                //低压
                                else if (pres.IndexOf("低压") >= 0)
                                {
                                    ppd.HKZT_Dy = Math.Round(Convert.ToDouble(ppd.HKZT_Dy) + length * rate * tbDy, 2).ToString();
                                }
                            }
                            //镀锌
                            else if (mate.IndexOf("镀锌") >= 0)
                            {
                                //高压A
                                if (pres.IndexOf("高压A") >= 0)
                                {
                                    // 镀锌 is tested last, so it is reached only when none of the
                                    // earlier material texts matched.
                                    ppd.DX_Gy = Math.Round(Convert.ToDouble(ppd.DX_Gy) + length * rate * tbGy, 2).ToString();
                                }
                                //高压B
                                else if (pres.IndexOf("高压B") >= 0)
                                {
                                    ppd.DX_Cgy = Math.Round(Convert.ToDouble(ppd.DX_Cgy) + length * rate * tbCgy, 2).ToString();
                                }
                                //中压A
                                else if (pres.IndexOf("中压A") >= 0)
                                {
                                    ppd.DX_ZyA = Math.Round(Convert.ToDouble(ppd.DX_ZyA) + length * rate * tbZya, 2).ToString();
                                }
                                //中压B
                                else if (pres.IndexOf("中压B") >= 0)
                                {
                                    ppd.DX_ZyB = Math.Round(Convert.ToDouble(ppd.DX_ZyB) + length * rate * tbZyb, 2).ToString();
                                }
                                //低压
                                else if (pres.IndexOf("低压") >= 0)
                                {
                                    ppd.DX_Dy = Math.Round(Convert.ToDouble(ppd.DX_Dy) + length * rate * tbDy, 2).ToString();
                                }
                            }

                            //单位补全 不该有的 补全为null
                            if (departID == 13)
                            {
                                // Blanking runs inside the loop after every nonzero-length row, so
                                // an amount a later row adds to a blanked field is wiped again.
                                // Once any such row exists, the listed fields end null and count
                                // as 0 in the totals below. For 13, the surviving cells are steel
                                // 高压A, 高压B and 中压A, PE 中压A and 低压, and 镀锌 低压. Other department IDs
                                // keep every cell.
                                ppd.GG_ZyB = ppd.GG_Dy = ppd.PE_Gy = ppd.PE_Cgy = ppd.PE_ZyB = null;
                                ppd.QT_Gy = ppd.QT_Cgy = ppd.QT_ZyA = ppd.QT_ZyB = ppd.QT_Dy = null;
                                ppd.HKZT_Gy = ppd.HKZT_Cgy = ppd.HKZT_ZyA = ppd.HKZT_ZyB = ppd.HKZT_Dy = null;
                                ppd.DX_Gy = ppd.DX_Cgy = ppd.DX_ZyA = ppd.DX_ZyB = null;
                            }
                            else if (departID == 28)
                            {
                                // For 28, the surviving cells are steel and PE 中压A, 中压B and 低压, 球铁
                                // 中压B, HKZT 中压B and 低压, and 镀锌 低压.
                                ppd.GG_Gy = ppd.GG_Cgy = ppd.PE_Gy = ppd.PE_Cgy = ppd.QT_Gy = null;
                                ppd.QT_Cgy = ppd.QT_ZyA = ppd.QT_Dy = ppd.HKZT_ZyA = ppd.HKZT_Cgy = ppd.HKZT_Gy = null;
                                ppd.DX_Gy = ppd.DX_Cgy = ppd.DX_ZyA = ppd.DX_ZyB = null;
                            }
                            else if (departID == 29)
                            {
                                // This matches the 28 case except that 球铁 中压B is blanked as well,
                                // so no 球铁 cell survives for 29.
                                ppd.GG_Gy = ppd.GG_Cgy = ppd.PE_Gy = ppd.PE_Cgy = ppd.QT_Gy = null;
                                ppd.QT_Cgy = ppd.QT_ZyA = ppd.QT_ZyB = ppd.QT_Dy = null;
                                ppd.HKZT_Gy = ppd.HKZT_Cgy = ppd.HKZT_ZyA = null;
                                ppd.DX_Gy = ppd.DX_Cgy = ppd.DX_ZyA = ppd.DX_ZyB = null;
                            }
                        }
                    }

                    //统计
                    double obj;
                    //GG PE QT HKZT DX
                    obj=Convert.ToDouble(ppd.GG_Gy) + Convert.ToDouble(ppd.GG_Cgy) +Convert.ToDouble(ppd.GG_ZyA) + Convert.ToDouble(ppd.GG_ZyB) + Convert.ToDouble(ppd.GG_Dy);
                    // Each material subtotal adds its five pressure cells, with null cells
                    // counting as 0. It is written only when positive, so a row with nothing stays
                    // null rather than showing "0". The subtotal adds values already rounded per
                    // row and is not rounded again.
                    if (obj>0)
                        ppd.GG_Xj = obj.ToString();
                    obj = Convert.ToDouble(ppd.PE_Gy) + Convert.ToDouble(ppd.PE_Cgy) + Convert.ToDouble(ppd.PE_ZyA) + Convert.ToDouble(ppd.PE_ZyB) + Convert.ToDouble(ppd.PE_Dy);
                    if (obj > 0)
                        ppd.PE_Xj = obj.ToString();
                    obj = Convert.ToDouble(ppd.QT_Gy) + Convert.ToDouble(ppd.QT_Cgy) + Convert.ToDouble(ppd.QT_ZyA) + Convert.ToDouble(ppd.QT_ZyB) + Convert.ToDouble(ppd.QT_Dy);
                    if (obj > 0)
                        ppd.QT_Xj = obj.ToString();
                    obj = Convert.ToDouble(ppd.HKZT_Gy) + Convert.ToDouble(ppd.HKZT_Cgy) + Convert.ToDouble(ppd.HKZT_ZyA) + Convert.ToDouble(ppd.HKZT_ZyB) + Convert.ToDouble(ppd.HKZT_Dy);
                    if (obj > 0)
                        ppd.HKZT_Xj = obj.ToString();
                    obj = Convert.ToDouble(ppd.DX_Gy) + Convert.ToDouble(ppd.DX_Cgy) + Convert.ToDouble(ppd.DX_ZyA) + Convert.ToDouble(ppd.DX_ZyB) + Convert.ToDouble(ppd.DX_Dy);
                    if (obj > 0)
                        ppd.DX_Xj = obj.ToString();
                    //高压AB 中压AB 低压 合计
                    obj = Convert.ToDouble(ppd.GG_Gy) + Convert.ToDouble(ppd.PE_Gy) + Convert.ToDouble(ppd.QT_Gy) + Convert.ToDouble(ppd.HKZT_Gy) + Convert.ToDouble(ppd.DX_Gy);
                    // Pressure totals run down the same grid, adding one pressure class across all
                    // five materials under the same positive-only rule.
                    if (obj > 0)
                        ppd.HZ_Gy = obj.ToString();
                    obj = Convert.ToDouble(ppd.GG_Cgy) + Convert.ToDouble(ppd.PE_Cgy) + Convert.ToDouble(ppd.QT_Cgy) + Convert.ToDouble(ppd.HKZT_Cgy) + Convert.ToDouble(ppd.DX_Cgy);
                    if (obj > 0)
                        ppd.HZ_Cgy = obj.ToString();
                    obj = Convert.ToDouble(ppd.GG_ZyA) + Convert.ToDouble(ppd.PE_ZyA) + Convert.ToDouble(ppd.QT_ZyA) + Convert.ToDouble(ppd.HKZT_ZyA) + Convert.ToDouble(ppd.DX_ZyA);
                    if (obj > 0)
                        ppd.HZ_ZyA = obj.ToString();
                    obj = Convert.ToDouble(ppd.GG_ZyB) + Convert.ToDouble(ppd.PE_ZyB) + Convert.ToDouble(ppd.QT_ZyB) + Convert.ToDouble(ppd.HKZT_ZyB) + Convert.ToDouble(ppd.DX_ZyB);
                    if (obj > 0)
                        ppd.HZ_ZyB = obj.ToString();
                    obj = Convert.ToDouble(ppd.GG_Dy) + Convert.ToDouble(ppd.PE_Dy) + Convert.ToDouble(ppd.QT_Dy) + Convert.ToDouble(ppd.HKZT_Dy) + Convert.ToDouble(ppd.DX_Dy);
                    if (obj > 0)
                        ppd.HZ_Dy = obj.ToString();
                    //合计
                    obj = Convert.ToDouble(ppd.HZ_Gy) + Convert.ToDouble(ppd.HZ_Cgy) + Convert.ToDouble(ppd.HZ_ZyA) + Convert.ToDouble(ppd.HZ_ZyB) + Convert.ToDouble(ppd.HZ_Dy);
                    // The grand total adds the five pressure totals, which between them cover
                    // every material and pressure cell exactly once. A null pressure total counts
                    // as 0 here.
                    if (obj > 0)
                        ppd.HZ_Xj = obj.ToString();

                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from either query, a failed conversion or a missing
                // column, is logged with its message and the current time and then swallowed. The
                // method still returns ppd, partly filled or empty.
                WriteTextLog(ex.Message + "-巡线一般情况统计执行结果--Error", DateTime.Now);
            }
            // The no-rows path and the normal path both return here. Only the rate check returns
            // earlier.
            return ppd;
        }
    }
}
