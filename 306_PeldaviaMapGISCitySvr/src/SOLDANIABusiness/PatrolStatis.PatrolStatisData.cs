/*
 * Builds monthly patrol statistics for one organisation by running SQL Server queries over leak
 * reports, leak cases, third-party construction records and pipe connection records, then counting
 * rows per category with DataTable.Select. Each method takes a group number and a start and end
 * time string, places them into its SQL with string.Format, and fills a result object whose counts
 * are stored as strings. On an exception the private helpers log it and the public method discards
 * it; both still return the partly filled object. GetPatrolStatisData turns month strings into a
 * whole-month window, reads the group name, counts construction records and their follow-ups
 * itself, and passes the same window to StatisticsPatrolGeneralData. PhoneSoftRecordResult and
 * PhoneSoftData only carry a list of app records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Runtime.Serialization;
using System.Data;
using Robot;
using Peldavia.MapGISCitySvr.SOLDANIAEmergency;
using TalreLia;

namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    /// <summary>
    /// 天然气输配巡检数据统计
    /// </summary>
    public partial class PatrolStatis
    {
        /// <summary>
        /// 统计泄漏类型
        /// </summary>
        /// <param name="departID">机构ID</param>
        /// <param name="startTime">统计开始时间</param>
        /// <param name="endTime">统计结束时间</param>
        /// <returns>泄漏类型数量</returns>
        private LeakageTypeData StatisticsLeakageTypeDataV1(int departID, string startTime, string endTime)
        {
            // Created before the try so the caller gets an object back even when the query or a
            // conversion throws; fields never assigned below keep whatever LeakageTypeData sets on
            // construction.
            LeakageTypeData leakageTypeData = new LeakageTypeData();
            try
            {
                // Selects every leak report in the inclusive window whose reporter name equals the
                // name of a user holding a role in the given group, so matching is by name, not by
                // user ID; WITH (NOLOCK) lets SQL Server read without waiting on locks.
                string sql = @"select * from 检漏事件上报表 WITH (NOLOCK) where 上报时间>='{0}' and 上报时间<='{1}' 
                            and 上报人名称 in (select c.名称 from FLOW_GROUPS a WITH (NOLOCK),FLOW_USER_ROLE b WITH (NOLOCK),FLOW_USERS c WITH (NOLOCK) where a.机构ID={2} 
                            and a.机构ID=b.机构ID and b.用户ID= c.用户ID)";
                // {0} and {1} take the time strings and {2} the group number; the values go
                // straight into the SQL text, so the times must be in a form SQL Server compares
                // as dates, such as the yyyy-MM-dd HH:mm:ss text GetPatrolStatisData builds.
                sql = string.Format(sql, startTime, endTime, departID);
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // A null or empty table skips all counting and every count and total keeps its
                // initial value.
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    #region 统计钢管
                    // Each Select keeps rows with one material and one leak part; only rows whose
                    // 材质 and 泄漏部位 exactly equal one of the five materials and seven parts used
                    // below are counted anywhere.
                    DataRow[] rows = dataTable.Select("材质 = '钢管' and 泄漏部位='接口'");
                    // A zero count is not written, so the field keeps its initial value instead of
                    // becoming "0"; every count in this file follows that pattern.
                    if (rows.Length > 0)
                    {
                        leakageTypeData.GG_Jk = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '钢管' and 泄漏部位='腐蚀'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.GG_Fs = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '钢管' and 泄漏部位='不均匀沉降'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.GG_Bjycj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '钢管' and 泄漏部位='阀门'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.GG_Fm = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '钢管' and 泄漏部位='水井'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.GG_Sj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '钢管' and 泄漏部位='放散井'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.GG_Fsj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '钢管' and 泄漏部位='其它'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.GG_Qt = rows.Length.ToString();
                    }
                    #endregion

                    #region 统计PE
                    // The PE_ fields use the same seven part literals as the 钢管 block; a change to
                    // the part list must be made in all five material blocks and in both kinds of
                    // totals below.
                    rows = dataTable.Select("材质 = 'PE' and 泄漏部位='接口'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.PE_Jk = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = 'PE' and 泄漏部位='腐蚀'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.PE_Fs = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = 'PE' and 泄漏部位='不均匀沉降'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.PE_Bjycj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = 'PE' and 泄漏部位='阀门'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.PE_Fm = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = 'PE' and 泄漏部位='水井'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.PE_Sj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = 'PE' and 泄漏部位='放散井'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.PE_Fsj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = 'PE' and 泄漏部位='其它'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.PE_Qt = rows.Length.ToString();
                    }
                    #endregion

                    #region 统计球铁
                    // Same seven-part pattern for 球铁, filling the QT_ fields.
                    rows = dataTable.Select("材质 = '球铁' and 泄漏部位='接口'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.QT_Jk = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '球铁' and 泄漏部位='腐蚀'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.QT_Fs = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '球铁' and 泄漏部位='不均匀沉降'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.QT_Bjycj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '球铁' and 泄漏部位='阀门'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.QT_Fm = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '球铁' and 泄漏部位='水井'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.QT_Sj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '球铁' and 泄漏部位='放散井'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.QT_Fsj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '球铁' and 泄漏部位='其它'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.QT_Qt = rows.Length.ToString();
                    }
                    #endregion

                    #region 统计灰口铸铁
                    // Same seven-part pattern for 灰口铸铁, filling the HKZT_ fields.
                    rows = dataTable.Select("材质 = '灰口铸铁' and 泄漏部位='接口'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.HKZT_Jk = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '灰口铸铁' and 泄漏部位='腐蚀'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.HKZT_Fs = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '灰口铸铁' and 泄漏部位='不均匀沉降'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.HKZT_Bjycj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '灰口铸铁' and 泄漏部位='阀门'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.HKZT_Fm = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '灰口铸铁' and 泄漏部位='水井'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.HKZT_Sj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '灰口铸铁' and 泄漏部位='放散井'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.HKZT_Fsj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '灰口铸铁' and 泄漏部位='其它'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.HKZT_Qt = rows.Length.ToString();
                    }
                    #endregion

                    #region 统计镀锌
                    // Same seven-part pattern for 镀锌, filling the DX_ fields.
                    rows = dataTable.Select("材质 = '镀锌' and 泄漏部位='接口'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.DX_Jk = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '镀锌' and 泄漏部位='腐蚀'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.DX_Fs = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '镀锌' and 泄漏部位='不均匀沉降'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.DX_Bjycj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '镀锌' and 泄漏部位='阀门'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.DX_Fm = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '镀锌' and 泄漏部位='水井'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.DX_Sj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '镀锌' and 泄漏部位='放散井'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.DX_Fsj = rows.Length.ToString();
                    }
                    rows = dataTable.Select("材质 = '镀锌' and 泄漏部位='其它'");
                    if (rows.Length > 0)
                    {
                        leakageTypeData.DX_Qt = rows.Length.ToString();
                    }
                    #endregion

                    #region 统计小计
                    double sum = Convert.ToDouble(leakageTypeData.GG_Jk) + Convert.ToDouble(leakageTypeData.GG_Fs) +
                                 Convert.ToDouble(leakageTypeData.GG_Bjycj) + Convert.ToDouble(leakageTypeData.GG_Fm) +
                                 Convert.ToDouble(leakageTypeData.GG_Sj) + Convert.ToDouble(leakageTypeData.GG_Fsj) +
                                 Convert.ToDouble(leakageTypeData.GG_Qt);
                    // Only a positive subtotal is written, keeping the same convention as the
                    // counts.
                    if (sum > 0)
                    {
                        leakageTypeData.GG_Xj = sum.ToString();
                    }

                    // The same seven-part subtotal for the PE_ fields; the three that follow do
                    // the same for QT_, HKZT_ and DX_.
                    sum = Convert.ToDouble(leakageTypeData.PE_Jk) + Convert.ToDouble(leakageTypeData.PE_Fs) +
                          Convert.ToDouble(leakageTypeData.PE_Bjycj) + Convert.ToDouble(leakageTypeData.PE_Fm) +
                          Convert.ToDouble(leakageTypeData.PE_Sj) + Convert.ToDouble(leakageTypeData.PE_Fsj) +
                          Convert.ToDouble(leakageTypeData.PE_Qt);
                    if (sum > 0)
                    {
                        leakageTypeData.PE_Xj = sum.ToString();
                    }

                    sum = Convert.ToDouble(leakageTypeData.QT_Jk) + Convert.ToDouble(leakageTypeData.QT_Fs) +
                          Convert.ToDouble(leakageTypeData.QT_Bjycj) + Convert.ToDouble(leakageTypeData.QT_Fm) +
                          Convert.ToDouble(leakageTypeData.QT_Sj) + Convert.ToDouble(leakageTypeData.QT_Fsj) +
                          Convert.ToDouble(leakageTypeData.QT_Qt);
                    if (sum > 0)
                    {
                        leakageTypeData.QT_Xj = sum.ToString();
                    }

                    sum = Convert.ToDouble(leakageTypeData.HKZT_Jk) + Convert.ToDouble(leakageTypeData.HKZT_Fs) +
                          Convert.ToDouble(leakageTypeData.HKZT_Bjycj) + Convert.ToDouble(leakageTypeData.HKZT_Fm) +
                          Convert.ToDouble(leakageTypeData.HKZT_Sj) + Convert.ToDouble(leakageTypeData.HKZT_Fsj) +
                          Convert.ToDouble(leakageTypeData.HKZT_Qt);
                    if (sum > 0)
                    {
                        leakageTypeData.HKZT_Xj = sum.ToString();
                    }

                    sum = Convert.ToDouble(leakageTypeData.DX_Jk) + Convert.ToDouble(leakageTypeData.DX_Fs) +
                          Convert.ToDouble(leakageTypeData.DX_Bjycj) + Convert.ToDouble(leakageTypeData.DX_Fm) +
                          Convert.ToDouble(leakageTypeData.DX_Sj) + Convert.ToDouble(leakageTypeData.DX_Fsj) +
                          Convert.ToDouble(leakageTypeData.DX_Qt);
                    if (sum > 0)
                    {
                        leakageTypeData.DX_Xj = sum.ToString();
                    }
                    #endregion

                    #region 统计横向求和
                    // Column totals: each HZ_ field adds one part across the five materials.
                    // Continuing the example with PE_Fs="1", HZ_Jk becomes "3" and HZ_Fs becomes
                    // "3".
                    double sum_Jk = Convert.ToDouble(leakageTypeData.GG_Jk) + Convert.ToDouble(leakageTypeData.PE_Jk) +
                         Convert.ToDouble(leakageTypeData.QT_Jk) + Convert.ToDouble(leakageTypeData.HKZT_Jk) +
                         Convert.ToDouble(leakageTypeData.DX_Jk);
                    if (sum_Jk > 0)
                    {
                        leakageTypeData.HZ_Jk = sum_Jk.ToString();
                    }

                    double sum_Fs = Convert.ToDouble(leakageTypeData.GG_Fs) + Convert.ToDouble(leakageTypeData.PE_Fs) +
                         Convert.ToDouble(leakageTypeData.QT_Fs) + Convert.ToDouble(leakageTypeData.HKZT_Fs) +
                         Convert.ToDouble(leakageTypeData.DX_Fs);
                    if (sum_Fs > 0)
                    {
                        leakageTypeData.HZ_Fs = sum_Fs.ToString();
                    }

                    double sum_Bjycj = Convert.ToDouble(leakageTypeData.GG_Bjycj) + Convert.ToDouble(leakageTypeData.PE_Bjycj) +
                         Convert.ToDouble(leakageTypeData.QT_Bjycj) + Convert.ToDouble(leakageTypeData.HKZT_Bjycj) +
                         Convert.ToDouble(leakageTypeData.DX_Bjycj);
                    if (sum_Bjycj > 0)
                    {
                        leakageTypeData.HZ_Bjycj = sum_Bjycj.ToString();
                    }

                    double sum_Fm = Convert.ToDouble(leakageTypeData.GG_Fm) + Convert.ToDouble(leakageTypeData.PE_Fm) +
                         Convert.ToDouble(leakageTypeData.QT_Fm) + Convert.ToDouble(leakageTypeData.HKZT_Fm) +
                         Convert.ToDouble(leakageTypeData.DX_Fm);
                    if (sum_Fm > 0)
                    {
                        leakageTypeData.HZ_Fm = sum_Fm.ToString();
                    }

                    double sum_Sj = Convert.ToDouble(leakageTypeData.GG_Sj) + Convert.ToDouble(leakageTypeData.PE_Sj) +
                         Convert.ToDouble(leakageTypeData.QT_Sj) + Convert.ToDouble(leakageTypeData.HKZT_Sj) +
                         Convert.ToDouble(leakageTypeData.DX_Sj);
                    if (sum_Sj > 0)
                    {
                        leakageTypeData.HZ_Sj = sum_Sj.ToString();
                    }

                    double sum_Fsj = Convert.ToDouble(leakageTypeData.GG_Fsj) + Convert.ToDouble(leakageTypeData.PE_Fsj) +
                         Convert.ToDouble(leakageTypeData.QT_Fsj) + Convert.ToDouble(leakageTypeData.HKZT_Fsj) +
                         Convert.ToDouble(leakageTypeData.DX_Fsj);
                    if (sum_Fsj > 0)
                    {
                        leakageTypeData.HZ_Fsj = sum_Fsj.ToString();
                    }

                    double sum_Qt = Convert.ToDouble(leakageTypeData.GG_Qt) + Convert.ToDouble(leakageTypeData.PE_Qt) +
                         Convert.ToDouble(leakageTypeData.QT_Qt) + Convert.ToDouble(leakageTypeData.HKZT_Qt) +
                         Convert.ToDouble(leakageTypeData.DX_Qt);
                    if (sum_Qt > 0)
                    {
                        leakageTypeData.HZ_Qt = sum_Qt.ToString();
                    }

                    // Grand total from the five row subtotals, so those must be computed first; it
                    // equals the sum of the seven HZ_ part totals. In the example GG_Xj="5" and
                    // PE_Xj="1" give HZ_Xj "6".
                    double sum_Xj = Convert.ToDouble(leakageTypeData.GG_Xj) + Convert.ToDouble(leakageTypeData.PE_Xj) +
                         Convert.ToDouble(leakageTypeData.QT_Xj) + Convert.ToDouble(leakageTypeData.HKZT_Xj) + Convert.ToDouble(leakageTypeData.DX_Xj);
                    if (sum_Xj > 0)
                    {
                        leakageTypeData.HZ_Xj = sum_Xj.ToString();
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any exception from the query or a conversion is written to the text log with
                // this method's label, and the partly filled object is still returned, so callers
                // cannot tell a failure from a quiet period.
                WriteTextLog(ex.Message + "-泄漏类型统计执行结果--Error", DateTime.Now);
            }
            return leakageTypeData;
        }

        /// <summary>
        /// 统计漏点
        /// </summary>
        /// <param name="departID">机构ID</param>
        /// <param name="startTime">统计开始时间</param>
        /// <param name="endTime">统计结束时间</param>
        /// <returns>漏点数量</returns>
        private LeakStatisData StatisticsLeakStatisData(int departID, string startTime, string endTime)
        {
            // Returned even on failure, like the other statistics objects in this file.
            LeakStatisData leakStatisData = new LeakStatisData();
            try
            {
                // Lists each distinct case number with its pressure text and self-check value,
                // reported in the window and handled by a user with a role in the group; DISTINCT
                // collapses repeats produced when a case has several flow rows or its handler
                // several roles. Cases with no self-check value or '无' are left out.
                string sql = @"select distinct a.CASENO,a.PIPEPRESS,a.是否自检 from CIV_GD_CASELIST a WITH (NOLOCK),
                                LANDFLOWGLOB b WITH (NOLOCK),FLOW_USER_ROLE c,FLOW_GROUPS d where a.是否自检 is not null and a.是否自检<>'无' 
                                and a.REPORTTIME>='{0}' and a.REPORTTIME<='{1}' and a.CASENO=b.案件编号 and b.承办人ID=c.用户ID and 
                                c.机构ID=d.机构ID and d.机构ID={2}";
                sql = string.Format(sql, startTime, endTime, departID);
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // '次高压' contains '高压', so the not-like keeps those cases out of the 高压 count
                    // and leaves them to the next filter; the 他报 half below repeats all five
                    // pressure filters.
                    DataRow[] rows = dataTable.Select("PIPEPRESS like '%高压%' and PIPEPRESS not like '%次高压%' and 是否自检='自检'");
                    if (rows.Length > 0)
                    {
                        leakStatisData.ZJ_Gy = rows.Length.ToString();
                    }
                    rows = dataTable.Select("PIPEPRESS like '%次高压%' and 是否自检='自检'");
                    if (rows.Length > 0)
                    {
                        leakStatisData.ZJ_Cgy = rows.Length.ToString();
                    }
                    // Only a value exactly equal to '中压A' is counted here, whereas 中压B below
                    // accepts any text containing it.
                    rows = dataTable.Select("PIPEPRESS = '中压A' and 是否自检='自检'");
                    if (rows.Length > 0)
                    {
                        leakStatisData.ZJ_ZyA = rows.Length.ToString();
                    }
                    rows = dataTable.Select("PIPEPRESS like '%中压B%' and 是否自检='自检'");
                    if (rows.Length > 0)
                    {
                        leakStatisData.ZJ_ZyB = rows.Length.ToString();
                    }
                    // 低压 also needs an exact match.
                    rows = dataTable.Select("PIPEPRESS = '低压' and 是否自检='自检'");
                    if (rows.Length > 0)
                    {
                        leakStatisData.ZJ_Dy = rows.Length.ToString();
                    }
                    // The 他报 rows fill the TB_ fields; cases whose 是否自检 is neither '自检' nor '他报'
                    // are counted in neither half.
                    rows = dataTable.Select("PIPEPRESS like '%高压%' and PIPEPRESS not like '%次高压%' and 是否自检='他报'");
                    if (rows.Length > 0)
                    {
                        leakStatisData.TB_Gy = rows.Length.ToString();
                    }
                    rows = dataTable.Select("PIPEPRESS like '%次高压%' and 是否自检='他报'");
                    if (rows.Length > 0)
                    {
                        leakStatisData.TB_Cgy = rows.Length.ToString();
                    }
                    rows = dataTable.Select("PIPEPRESS = '中压A' and 是否自检='他报'");
                    if (rows.Length > 0)
                    {
                        leakStatisData.TB_ZyA = rows.Length.ToString();
                    }
                    rows = dataTable.Select("PIPEPRESS like '%中压B%' and 是否自检='他报'");
                    if (rows.Length > 0)
                    {
                        leakStatisData.TB_ZyB = rows.Length.ToString();
                    }
                    rows = dataTable.Select("PIPEPRESS = '低压' and 是否自检='他报'");
                    if (rows.Length > 0)
                    {
                        leakStatisData.TB_Dy = rows.Length.ToString();
                    }

                    // The 自检 subtotal also adds ZJ_CszyA and ZJ_Csdy, which this method never
                    // assigns, so they contribute only their initial value (0 when null). Example:
                    // ZJ_Gy="1" and ZJ_ZyB="4" give ZJ_Xj "5".
                    double sum = Convert.ToDouble(leakStatisData.ZJ_Gy) + Convert.ToDouble(leakStatisData.ZJ_Cgy) +
                                 Convert.ToDouble(leakStatisData.ZJ_ZyA) + Convert.ToDouble(leakStatisData.ZJ_ZyB) +
                                 Convert.ToDouble(leakStatisData.ZJ_Dy) + Convert.ToDouble(leakStatisData.ZJ_CszyA) +
                                 Convert.ToDouble(leakStatisData.ZJ_Csdy);
                    if (sum > 0)
                    {
                        leakStatisData.ZJ_Xj = sum.ToString();
                    }

                    // Same subtotal for the 他报 side, including TB_CszyA and TB_Csdy at their
                    // initial values.
                    sum = Convert.ToDouble(leakStatisData.TB_Gy) + Convert.ToDouble(leakStatisData.TB_Cgy) +
                          Convert.ToDouble(leakStatisData.TB_ZyA) + Convert.ToDouble(leakStatisData.TB_ZyB) +
                          Convert.ToDouble(leakStatisData.TB_Dy) + Convert.ToDouble(leakStatisData.TB_CszyA) +
                          Convert.ToDouble(leakStatisData.TB_Csdy);
                    if (sum > 0)
                    {
                        leakStatisData.TB_Xj = sum.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the caller receives whatever counts were set before the
                // failure.
                WriteTextLog(ex.Message + "-漏点统计执行结果--Error", DateTime.Now);
            }
            return leakStatisData;
        }

        /// <summary>
        /// 统计第三方施工
        /// </summary>
        /// <param name="departID">机构ID</param>
        /// <param name="startTime">统计开始时间</param>
        /// <param name="endTime">统计结束时间</param>
        /// <returns>第三方施工信息</returns>
        private ConstructConData StatisticsConstructConData(int departID, string startTime, string endTime)
        {
            // Returned even on failure; each field is filled by its own query, so one failing
            // query leaves the fields of later queries unset.
            ConstructConData constructConData = new ConstructConData();
            try
            {
                // Loads existing construction records reported in the window by a user with a role
                // in the group; the Lxd and Xys counts come from this table in memory.
                string sql = @"select * from CIV_THREEPART_CONSTRUCTION a WITH (NOLOCK),
                        FLOW_GROUPS b WITH (NOLOCK),FLOW_USER_ROLE c WITH (NOLOCK) where a.是否存在=1 and 
                        a.上报时间>='{0}' and a.上报时间<='{1}' and a.上报人ID=c.用户ID and b.机构ID=c.机构ID and c.机构ID={2} ";
                sql = string.Format(sql, startTime, endTime, departID);
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // Both the null test and the empty-string test are needed to leave out records
                    // without a 工作联系单编号.
                    DataRow[] rows = dataTable.Select("工作联系单编号 is not null and 工作联系单编号<>''");
                    if (rows.Length > 0)
                    {
                        constructConData.Lxd = rows.Length.ToString();
                    }
                    rows = dataTable.Select("保护协议编号 is not null and 保护协议编号<>''");
                    if (rows.Length > 0)
                    {
                        constructConData.Xys = rows.Length.ToString();
                    }
                }

                // Counts the same record set as the query above, giving the total Kgzs for the
                // window from COUNT(*) rather than from the earlier table.
                sql = @"select COUNT(*) from CIV_THREEPART_CONSTRUCTION a WITH (NOLOCK),
                        FLOW_GROUPS b WITH (NOLOCK),FLOW_USER_ROLE c WITH (NOLOCK) where a.是否存在=1 and 
                        a.上报时间>='{0}' and a.上报时间<='{1}' and a.上报人ID=c.用户ID and b.机构ID=c.机构ID and c.机构ID={2}";
                sql = string.Format(sql, startTime, endTime, departID);
                // num is reused for the later counts; Convert.ToInt32 turns the COUNT(*) scalar
                // into an int.
                int num = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql));
                if (num > 0)
                {
                    constructConData.Kgzs = num.ToString();
                }

                // Counts follow-ups by their own follow-up time rather than the parent's report
                // time, so a record reported before the window but followed up inside it is
                // included; here the follow-up's reporter must belong to the group. {2} appears
                // before {0} and {1} in the text, which string.Format resolves by index.
                sql = @"select COUNT(*) from CIV_THREEPART_CONSTRUCTION a WITH (NOLOCK),
                        CIV_THREEPART_CONSTUCTION_FOLLOW d WITH (NOLOCK),FLOW_GROUPS b WITH (NOLOCK),
                        FLOW_USER_ROLE c WITH (NOLOCK) where a.是否存在=1 and d.上报人ID=c.用户ID and b.机构ID=c.机构ID 
                        and a.事件编号=d.事件编号 and c.机构ID={2} and d.跟进时间>='{0}' and d.跟进时间 <= '{1}'";
                sql = string.Format(sql, startTime, endTime, departID);
                int num1 = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql));
                if (num1 > 0)
                {
                    constructConData.Gjzs = num1.ToString();
                }

                // Counts records marked '已完工' whose completion date falls in the window, whenever
                // they were reported.
                sql = @"select COUNT(*) from CIV_THREEPART_CONSTRUCTION a WITH (NOLOCK),
                        FLOW_GROUPS b WITH (NOLOCK),FLOW_USER_ROLE c WITH (NOLOCK) where a.是否存在=1 and 
                        a.工程状态='已完工' and a.完工日期>='{0}' and a.完工日期<='{1}' and a.上报人ID=c.用户ID and 
                        b.机构ID=c.机构ID and c.机构ID={2}";
                sql = string.Format(sql, startTime, endTime, departID);
                num = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql));
                if (num > 0)
                {
                    constructConData.Ywg = num.ToString();
                }

                // Counts records reported before the end of the window with no completion date or
                // one after it. Only the end time is used, so {0} is endTime (twice) and {1} the
                // group, and the Format call passes arguments in that order. Example: a record
                // reported in June and completed in September counts as open for a window ending
                // in August.
                sql = @"select COUNT(*) from CIV_THREEPART_CONSTRUCTION a WITH (NOLOCK),
                        FLOW_GROUPS b WITH (NOLOCK),FLOW_USER_ROLE c WITH (NOLOCK) where a.是否存在=1 and 
                        a.上报时间<'{0}' and (a.完工日期 is null or a.完工日期>'{0}') and a.上报人ID=c.用户ID and 
                        b.机构ID=c.机构ID and c.机构ID={1}";
                sql = string.Format(sql, endTime, departID);
                num = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sql));
                if (num > 0)
                {
                    constructConData.Wwg = num.ToString();
                }

                // Loads existing follow-ups in the window whose parent record was reported by a
                // group member; the parent's own 是否存在 flag is not tested here.
                sql = @"select * from CIV_THREEPART_CONSTUCTION_FOLLOW WITH (NOLOCK) where 是否存在=1 
                        and 跟进时间>='{0}' and 跟进时间<='{1}' and 事件编号 in 
                        (select a.事件编号 from CIV_THREEPART_CONSTRUCTION a WITH (NOLOCK),FLOW_GROUPS b WITH (NOLOCK),
                        FLOW_USER_ROLE c WITH (NOLOCK) where a.上报人ID=c.用户ID and b.机构ID=c.机构ID and c.机构ID={2})";
                sql = string.Format(sql, startTime, endTime, departID);
                // A separate table keeps these follow-up rows apart from the parent records loaded
                // at the start.
                DataTable dataTable1 = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dataTable1 != null && dataTable1.Rows.Count > 0)
                {
                    DataRow[] rows = dataTable1.Select("工作联系单编号 is not null and 工作联系单编号<>''");
                    if (rows.Length > 0)
                    {
                        constructConData.Gzs = rows.Length.ToString();
                    }
                    // 喷漆标志, 插旗 and 现场交底 each count follow-ups whose column is exactly '是'; any
                    // other value, null included, is not counted.
                    rows = dataTable1.Select("喷漆标志='是'");
                    if (rows.Length > 0)
                    {
                        constructConData.Pq = rows.Length.ToString();
                    }
                    rows = dataTable1.Select("插旗='是'");
                    if (rows.Length > 0)
                    {
                        constructConData.Cq = rows.Length.ToString();
                    }
                    rows = dataTable1.Select("现场交底='是'");
                    if (rows.Length > 0)
                    {
                        constructConData.Xcjd = rows.Length.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed like the other helpers.
                WriteTextLog(ex.Message + "-第三方施工统计执行结果--Error", DateTime.Now);
            }
            return constructConData;
        }

        /// <summary>
        /// 统计工程/抢修
        /// </summary>
        /// <param name="departID">机构ID</param>
        /// <param name="startTime">统计开始时间</param>
        /// <param name="endTime">统计结束时间</param>
        /// <returns>工程/抢修信息</returns>
        private ProjectRepairData StatisticsProjectRepairData(int departID, string startTime, string endTime)
        {
            // Returned even on failure; only the JLS_ fields are filled by this method.
            ProjectRepairData projectRepairData = new ProjectRepairData();
            try
            {
                #region 已完成
                // Selects existing connection records dated in the window whose tester has a role
                // in the group.
                string sql = @"select * from CIV_TOUCHPASS WITH (NOLOCK) where 是否存在=1 and 碰通日期>='{0}' and 碰通日期<='{1}' 
                            and 检测人员ID in (select b.用户ID from FLOW_GROUPS a WITH (NOLOCK),FLOW_USER_ROLE b WITH (NOLOCK) where a.机构ID={2} 
                            and a.机构ID=b.机构ID)";
                sql = string.Format(sql, startTime, endTime, departID);
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // Pressure matching here uses only like, so a '次高压' value also contains '高压'
                    // and lands in JLS_Gy, and a value containing two of these texts is counted
                    // under each.
                    DataRow[] rows = dataTable.Select("压力级制 like '%高压%'");
                    if (rows.Length > 0)
                    {
                        projectRepairData.JLS_Gy = rows.Length.ToString();
                    }
                    rows = dataTable.Select("压力级制 like '%中压A%'");
                    if (rows.Length > 0)
                    {
                        projectRepairData.JLS_ZyA = rows.Length.ToString();
                    }
                    rows = dataTable.Select("压力级制 like '%中压B%'");
                    if (rows.Length > 0)
                    {
                        projectRepairData.JLS_ZyB = rows.Length.ToString();
                    }
                    rows = dataTable.Select("压力级制 like '%低压%'");
                    if (rows.Length > 0)
                    {
                        projectRepairData.JLS_Dy = rows.Length.ToString();
                    }

                    // JLS_Xj adds the four pressure counts, so a row counted under two pressures
                    // adds twice and a row matching none adds nothing. Example: JLS_Gy="2" and
                    // JLS_Dy="3" give "5".
                    double sum = Convert.ToDouble(projectRepairData.JLS_Gy) + Convert.ToDouble(projectRepairData.JLS_ZyA) +
                                 Convert.ToDouble(projectRepairData.JLS_ZyB) + Convert.ToDouble(projectRepairData.JLS_Dy);
                    if (sum > 0)
                    {
                        projectRepairData.JLS_Xj = sum.ToString();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the object comes back with the counts set so far.
                WriteTextLog(ex.Message + "-工程/抢修统计执行结果--Error", DateTime.Now);
            }
            return projectRepairData;
        }

        /// <summary>
        /// 统计泄漏类型、漏点、第三方施工统计、工程/抢修统计
        /// </summary>
        /// <param name="departID">机构ID</param>
        /// <param name="reportStartMonth">上报开始时间(格式：2017/7)</param>
        /// <param name="reportEndMonth">上报结束时间(格式：2017/8)</param>
        /// <returns>统计信息</returns>
        public PatrolStatisDataResult GetPatrolStatisData(string departID, string reportStartMonth, string reportEndMonth)
        {
            // Returned in every case; when an input is blank or a step throws, it holds only what
            // was filled before that point.
            PatrolStatisDataResult result = new PatrolStatisDataResult();
            try
            {
                // All three inputs must be non-blank; otherwise no query runs and the empty result
                // is returned.
                if (!(string.IsNullOrWhiteSpace(departID) || string.IsNullOrWhiteSpace(reportStartMonth) || string.IsNullOrWhiteSpace(reportEndMonth)))
                {
                    // Convert.ToInt32 throws on non-numeric text, which the catch at the end turns
                    // into an empty result.
                    int departNo = Convert.ToInt32(departID);
                    // Turns a month such as "2017/7" into "2017-7-1 00:00:00", the first second of
                    // the start month, then reformats it as "2017-07-01 00:00:00" for the SQL
                    // text.
                    DateTime startDate = Convert.ToDateTime(reportStartMonth.Replace('/', '-') + "-1 00:00:00");
                    string startTime = startDate.ToString("yyyy-MM-dd HH:mm:ss");
                    // The end month is parsed as its first day at 23:59:59, moved forward one
                    // month and back one day, giving the last whole second of that month whatever
                    // its length: "2017/8" becomes 2017-09-01 23:59:59, then 2017-08-31 23:59:59.
                    DateTime datetime = Convert.ToDateTime(reportEndMonth.Replace('/', '-') + "-1 23:59:59");
                    datetime = datetime.AddMonths(1);
                    datetime = datetime.AddDays(-1);
                    string endTime = datetime.ToString("yyyy-MM-dd HH:mm:ss");

                    #region 获取单位名称
                    // Reads the group name; if the scalar comes back null because no group
                    // matches, ToString throws and the method returns with nothing filled.
                    string sql = string.Format("select 名称 from FLOW_GROUPS where 机构ID={0}", departNo);
                    result.team = DatabaseHelper.Instance.ExecuteScalar(sql).ToString();
                    #endregion

                    #region 上报月份
                    // Year and month are read back from the formatted window strings; datetime is
                    // reused for each.
                    datetime = Convert.ToDateTime(startTime); int startYear = datetime.Year;
                    datetime = Convert.ToDateTime(startTime); int startMonth = datetime.Month;
                    datetime = Convert.ToDateTime(endTime); int endYear = datetime.Year;
                    datetime = Convert.ToDateTime(endTime); int endMonth = datetime.Month;
                    // The label compares the raw input strings, not the parsed dates: "2017/7" to
                    // "2017/7" gives 2017年7月, "2017/7" to "2017/8" gives 2017年7-8月, and "2016/11"
                    // to "2017/2" gives 2016年11月-2017年2月. "2017/7" and "2017/07" differ as strings
                    // and so give 2017年7-7月.
                    if (reportStartMonth == reportEndMonth)
                    {
                        result.reportMonth = startYear + "年" + startMonth + "月";
                    }
                    else
                    {
                        if (startYear == endYear)
                        {
                            result.reportMonth = startYear + "年" + startMonth + "-" + endMonth + "月";
                        }
                        else
                        {
                            result.reportMonth = startYear + "年" + startMonth + "月-" + endYear + "年" + endMonth + "月";
                        }
                    }
                    #endregion

                    #region 统计第三方施工(工程状态：已完工、未完工)
                    // Loads existing construction records reported in the window by users with a
                    // role in the group. PATROL_PLANAREA c is joined with no condition; duplicates
                    // do not change which IDs the IN list holds, but the list is empty when that
                    // table has no rows.
                    sql = @"select * from CIV_THREEPART_CONSTRUCTION where 上报人ID 
                                        in (select b.用户ID from FLOW_GROUPS a,FLOW_USER_ROLE b,
                                        PATROL_PLANAREA c where a.机构ID={0} and a.机构ID=b.机构ID) and 
                                        上报时间>='{1}' and 上报时间<='{2}' and 是否存在=1";
                    // Here the group number is {0} and the times {1} and {2}, the reverse of the
                    // private helpers' order.
                    sql = string.Format(sql, departNo, startTime, endTime);
                    DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        // Kgzs is the table's row count and Wwg the remainder after the 已完工 rows:
                        // 10 records with 4 completed give Kgzs "10", Ywg "4" and Wwg "6". Writing
                        // into result.constructConData needs the result object to have created
                        // that member.
                        result.constructConData.Kgzs = dataTable.Rows.Count.ToString();
                        DataRow[] rows = dataTable.Select("工程状态 ='已完工'");
                        if (rows.Length > 0)
                        {
                            result.constructConData.Ywg = rows.Length.ToString();
                        }
                        if((dataTable.Rows.Count - rows.Length)>0)
                        {
                            result.constructConData.Wwg = (dataTable.Rows.Count - rows.Length).ToString();
                        }
                    }
                    #endregion

                    #region 统计第三方施工--跟进(工作联系单编号、喷漆标志、插旗、现场交底)
                    // Follow-ups are tied to parents through CONSTRUCTIONID = ID and chosen by the
                    // parent's report time, not their own, so a follow-up made after the window
                    // for a record reported inside it is counted.
                    sql = @"select * from CIV_THREEPART_CONSTUCTION_FOLLOW where 是否存在=1 
                                and CONSTRUCTIONID in (select ID from CIV_THREEPART_CONSTRUCTION where 
                                上报人ID in (select b.用户ID from FLOW_GROUPS a,FLOW_USER_ROLE b,PATROL_PLANAREA c 
                                where a.机构ID={0} and a.机构ID=b.机构ID) and 上报时间>='{1}' and 上报时间<='{2}' and 是否存在=1)";
                    sql = string.Format(sql, departNo, startTime, endTime);
                    dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    if (dataTable != null && dataTable.Rows.Count > 0)
                    {
                        // Lxd here comes from the follow-up rows, while Kgzs, Ywg and Wwg above
                        // came from the parent records.
                        DataRow[] rows = dataTable.Select("工作联系单编号 is not null and 工作联系单编号<>''");
                        if (rows.Length > 0)
                        {
                            result.constructConData.Lxd = rows.Length.ToString();
                        }
                        rows = dataTable.Select("喷漆标志='是'");
                        if (rows.Length > 0)
                        {
                            result.constructConData.Pq = rows.Length.ToString();
                        }
                        rows = dataTable.Select("插旗='是'");
                        if (rows.Length > 0)
                        {
                            result.constructConData.Cq = rows.Length.ToString();
                        }
                        rows = dataTable.Select("现场交底='是'");
                        if (rows.Length > 0)
                        {
                            result.constructConData.Xcjd = rows.Length.ToString();
                        }
                    }
                    #endregion

                    #region 统计巡检
                    // Passes the same group number and window to StatisticsPatrolGeneralData and
                    // stores its result.
                    result.patrolGeneralData = StatisticsPatrolGeneralData(Convert.ToInt32(departID), startTime, endTime);
                    #endregion
                }
            }
            catch
            {
            }
            // Exceptions above are dropped without logging, unlike in the private helpers, so the
            // caller sees only the fields filled before one occurred.
            return result;
        }
    }

    /// <summary>
    /// APP上传记录统计
    /// </summary>
    [DataContract]
    public class PhoneSoftRecordResult : Rnt
    {
        /// <summary>
        /// Starts RecordList as an empty list, so a result built with no records carries an empty
        /// list rather than null and callers can add records without a null check.
        /// </summary>
        public PhoneSoftRecordResult()
        {
            this.RecordList = new List<PhoneSoftData>();
        }
        /// <summary>
        /// 记录列表
        /// </summary>
        [DataMember]
        public List<PhoneSoftData> RecordList { get; set; }
    }

    /// <summary>
    /// 手机APP信息
    /// </summary>
    public class PhoneSoftData
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 手机编号
        /// </summary>
        public string PhoneSerialNum { get; set; }

        /// <summary>
        /// 巡线员ID
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// 巡检员
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 手机app版本
        /// </summary>
        public string PhoneAppVersion { get; set; }

        /// <summary>
        /// 安装时间
        /// </summary>
        public string AppInStallTime { get; set; }

        /// <summary>
        /// 其他识别
        /// </summary>
        public int OtherSoftCount { get; set; }

        /// <summary>
        /// 其他软件
        /// </summary>
        public string OtherSoftDetail { get; set; }
    }
}
