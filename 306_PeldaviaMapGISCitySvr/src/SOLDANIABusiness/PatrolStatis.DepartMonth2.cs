/*
 * Builds one department's monthly patrol report as a single result object. It reads the
 * department's statistics row for the requested year and month from CIV_REPORT_PATROLSTATISTICS.
 * Every figure in that row is copied as text into the result's data blocks. The method then
 * converts some of those text fields back to numbers to compute row totals (Xj) and column totals
 * (HZ). Copying must finish before any summing starts, and each grand total must run after the
 * totals it adds. When no row is found, only the department name is looked up, from FLOW_GROUPS.
 * Any exception is logged, and the partly filled result is still returned.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.Linq;

namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    // 巡检填报业务类
    public partial class PatrolStatis
    {
        #region 月报表

        /// <summary>
        /// 部门巡检月报
        /// </summary>
        public PatrolStatisDataResult GetDepartMonthStatisticsData2(string departID, string reportMonth)
        {
            // The same object is returned on every path. When departID or reportMonth is blank it
            // comes back with all fields unset, and callers must allow for that.
            PatrolStatisDataResult result = new PatrolStatisDataResult();
            // The try covers parsing, both database calls and all of the copying and summing. A
            // bad date, a missing column or a failed query all end in the catch block, so the
            // caller never sees an exception from this method.
            try
            {
                // Only departID is trimmed, and only later, for parsing. reportMonth goes into the
                // date text exactly as given, so this check only turns away null, empty or
                // whitespace-only text.
                if (!string.IsNullOrWhiteSpace(departID) && !string.IsNullOrWhiteSpace(reportMonth))
                {
                    // The same parsed number is used in both queries: the statistics lookup and,
                    // when that finds no row, the FLOW_GROUPS name lookup. Both therefore always
                    // refer to the same department.
                    long departNo;
                    // The department ID is parsed to a long before it is placed into the SQL text,
                    // so only a number ever reaches the query. An ID that does not parse returns
                    // the empty result, with no report month and no team.
                    if (!long.TryParse(departID.Trim(), out departNo))
                        return result;

                    // A month written as "yyyy/M" becomes "yyyy-M-1 00:00:00", which is midnight
                    // on the first day of that month. Convert.ToDateTime reads this with the
                    // current culture. If the text cannot be read as a date, the exception goes to
                    // the catch block, and the result comes back with every field empty.
                    string dateParam = reportMonth.Replace('/', '-') + "-1 00:00:00";
                    // The date is parsed twice from the same string, once for the year and once
                    // for the month. Both parses read the same text, so the two values always
                    // agree.
                    int year = Convert.ToDateTime(dateParam).Year;
                    // Only the year and month parts of the parsed date are used. They go into the
                    // SQL text and into the label, so the label always names the month that was
                    // queried.
                    int month = Convert.ToDateTime(dateParam).Month;

                    // The label uses the month number without zero padding. For example, month 5
                    // appears as "5月".
                    result.reportMonth = year + "年" + month + "月";

                    // Only rows whose ISEDIT is 0 or NULL are read. If several rows match one
                    // department, year and month, only the first row returned is used below. The
                    // row order is whatever the database returns, because the query has no ORDER
                    // BY.
                    string sqlFlowStep = string.Format("select * from CIV_REPORT_PATROLSTATISTICS where DEPARTID={0} and YEAR={1} and MONTH={2} and (ISEDIT=0 or ISEDIT is null)",
                        departNo, year, month);

                    // The query text is sent as built. The table it returns is the only source for
                    // every field copied and summed below.
                    var dtFlowStep = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlFlowStep); //CIV_REPORT_PATROLSTATISTICS
                    // A null table and a table with no rows are handled the same way. Both take
                    // the else branch, which fills in only the team name.
                    if (dtFlowStep != null && dtFlowStep.Rows.Count > 0)
                    {
                        #region  巡检统计 CIV_REPORT_PATROLSTATISTICS
                        // In this branch the team name comes from the DEPARTNAME column of the
                        // statistics row, not from FLOW_GROUPS. If the table has no column by a
                        // requested name, the DataRow indexer throws. Copying then stops at that
                        // point, and every later field stays unassigned.
                        result.team = dtFlowStep.Rows[0]["DEPARTNAME"].ToString();
                       
                        // Bz is free text taken straight from XX_BZ. It takes no part in any
                        // total.
                        result.patrolGeneralData.GG_Gy = dtFlowStep.Rows[0]["XX_GG_GY"].ToString();
                        // Each patrol row follows one pattern: column XX_<row>_<col> fills
                        // property <row>_<col>, over the five columns GY, CGY, ZYA, ZYB and DY. A
                        // NULL value in the database becomes an empty string through DBNull's
                        // ToString, never null.
                        result.patrolGeneralData.GG_Cgy = dtFlowStep.Rows[0]["XX_GG_CGY"].ToString();
                        result.patrolGeneralData.GG_ZyA = dtFlowStep.Rows[0]["XX_GG_ZYA"].ToString();
                        result.patrolGeneralData.GG_ZyB = dtFlowStep.Rows[0]["XX_GG_ZYB"].ToString();
                        result.patrolGeneralData.GG_Dy = dtFlowStep.Rows[0]["XX_GG_DY"].ToString();
                   
                        // The PE row has the same five columns as the GG row. These fields feed
                        // PE_Xj and PE's share of every HZ column total below.
                        result.patrolGeneralData.PE_Gy = dtFlowStep.Rows[0]["XX_PE_GY"].ToString();
                        result.patrolGeneralData.PE_Cgy = dtFlowStep.Rows[0]["XX_PE_CGY"].ToString();
                        result.patrolGeneralData.PE_ZyA = dtFlowStep.Rows[0]["XX_PE_ZYA"].ToString();
                        result.patrolGeneralData.PE_ZyB = dtFlowStep.Rows[0]["XX_PE_ZYB"].ToString();
                        result.patrolGeneralData.PE_Dy = dtFlowStep.Rows[0]["XX_PE_DY"].ToString();
                    
                        // QT here is a row key. The leakage-type block later also has a Qt column,
                        // which is why names such as QT_Qt appear there.
                        result.patrolGeneralData.QT_Gy = dtFlowStep.Rows[0]["XX_QT_GY"].ToString();
                        result.patrolGeneralData.QT_Cgy = dtFlowStep.Rows[0]["XX_QT_CGY"].ToString();
                        result.patrolGeneralData.QT_ZyA = dtFlowStep.Rows[0]["XX_QT_ZYA"].ToString();
                        result.patrolGeneralData.QT_ZyB = dtFlowStep.Rows[0]["XX_QT_ZYB"].ToString();
                        result.patrolGeneralData.QT_Dy = dtFlowStep.Rows[0]["XX_QT_DY"].ToString();
                      
                        // The HKZT row is the fourth of the five patrol rows. Its values are added
                        // both into HKZT_Xj and into each HZ column total.
                        result.patrolGeneralData.HKZT_Gy = dtFlowStep.Rows[0]["XX_HKZT_GY"].ToString();
                        result.patrolGeneralData.HKZT_Cgy = dtFlowStep.Rows[0]["XX_HKZT_CGY"].ToString();
                        result.patrolGeneralData.HKZT_ZyA = dtFlowStep.Rows[0]["XX_HKZT_ZYA"].ToString();
                        result.patrolGeneralData.HKZT_ZyB = dtFlowStep.Rows[0]["XX_HKZT_ZYB"].ToString();
                        result.patrolGeneralData.HKZT_Dy = dtFlowStep.Rows[0]["XX_HKZT_DY"].ToString();
                  
                        // DX is the last of the five patrol rows. Every row and column sum in this
                        // block assumes exactly the rows GG, PE, QT, HKZT and DX. Adding a row
                        // means adding it to each HZ sum as well as giving it its own Xj.
                        result.patrolGeneralData.DX_Gy = dtFlowStep.Rows[0]["XX_DX_GY"].ToString();
                        result.patrolGeneralData.DX_Cgy = dtFlowStep.Rows[0]["XX_DX_CGY"].ToString();
                        result.patrolGeneralData.DX_ZyA = dtFlowStep.Rows[0]["XX_DX_ZYA"].ToString();
                        result.patrolGeneralData.DX_ZyB = dtFlowStep.Rows[0]["XX_DX_ZYB"].ToString();
                        result.patrolGeneralData.DX_Dy = dtFlowStep.Rows[0]["XX_DX_DY"].ToString();
              
                        result.patrolGeneralData.Bz = dtFlowStep.Rows[0]["XX_BZ"].ToString();
                      
                        // The construction and equipment values are copied through as text only.
                        // No totals are computed for these two blocks.
                        result.constructConData.Zdgzqy = dtFlowStep.Rows[0]["ZDGZQY"].ToString();
                        // constructConData properties take the column of the same name in upper
                        // case. For example, KGZS fills Kgzs and XCJD fills Xcjd.
                        result.constructConData.Kgzs = dtFlowStep.Rows[0]["KGZS"].ToString();
                        result.constructConData.Wwg = dtFlowStep.Rows[0]["WWG"].ToString();
                        result.constructConData.Ywg = dtFlowStep.Rows[0]["YWG"].ToString();
                        result.constructConData.Dsfph = dtFlowStep.Rows[0]["DSFPH"].ToString();
                        result.constructConData.Lxd = dtFlowStep.Rows[0]["LXD"].ToString();
                        result.constructConData.Gzs = dtFlowStep.Rows[0]["GZS"].ToString();
                        result.constructConData.Xys = dtFlowStep.Rows[0]["XYS"].ToString();
                        result.constructConData.Ysqll = dtFlowStep.Rows[0]["YSQLL"].ToString();
                        result.constructConData.Cq = dtFlowStep.Rows[0]["CQ"].ToString();
                        result.constructConData.Pq = dtFlowStep.Rows[0]["PQ"].ToString();
                        result.constructConData.Xcjd = dtFlowStep.Rows[0]["XCJD"].ToString();

                        // pipeDeviceConData uses the same same-name mapping. Like constructConData
                        // it gets no totals, so its values reach the caller exactly as each
                        // column's ToString produced them.
                        result.pipeDeviceConData.Szxcs = dtFlowStep.Rows[0]["SZXCS"].ToString();
                        result.pipeDeviceConData.Yjcs = dtFlowStep.Rows[0]["YJCS"].ToString();
                        result.pipeDeviceConData.Tyq = dtFlowStep.Rows[0]["TYQ"].ToString();
                        result.pipeDeviceConData.Bzt = dtFlowStep.Rows[0]["BZT"].ToString();
                        result.pipeDeviceConData.Bzz = dtFlowStep.Rows[0]["BZZ"].ToString();
                        result.pipeDeviceConData.Fmj = dtFlowStep.Rows[0]["FMJ"].ToString();
                        result.pipeDeviceConData.Fsj = dtFlowStep.Rows[0]["FSJ"].ToString();
                        result.pipeDeviceConData.Sj = dtFlowStep.Rows[0]["SJ"].ToString();
                        result.pipeDeviceConData.Csj = dtFlowStep.Rows[0]["CSJ"].ToString();

                        // Column names in the database differ from the property names in these
                        // rows. CszyA is read from JZJCZYA and Csdy from JZJCDY, so a rename must
                        // change both sides together.
                        result.leakGeneralData.GG_Gy = dtFlowStep.Rows[0]["JL_GG_GY"].ToString();
                        // The first five leak columns use the JL_ prefix with the same suffixes as
                        // the patrol rows. For example, JL_GG_CGY fills GG_Cgy.
                        result.leakGeneralData.GG_Cgy = dtFlowStep.Rows[0]["JL_GG_CGY"].ToString();
                        result.leakGeneralData.GG_ZyA = dtFlowStep.Rows[0]["JL_GG_ZYA"].ToString();
                        result.leakGeneralData.GG_ZyB = dtFlowStep.Rows[0]["JL_GG_ZYB"].ToString();
                        result.leakGeneralData.GG_Dy = dtFlowStep.Rows[0]["JL_GG_DY"].ToString();
                        result.leakGeneralData.GG_CszyA = dtFlowStep.Rows[0]["JL_GG_JZJCZYA"].ToString();
                        result.leakGeneralData.GG_Csdy = dtFlowStep.Rows[0]["JL_GG_JZJCDY"].ToString();
                      
                        // Each leak row reads seven columns in the same order. All seven feed both
                        // the row total and the matching HZ column total further down.
                        result.leakGeneralData.PE_Gy = dtFlowStep.Rows[0]["JL_PE_GY"].ToString();
                        result.leakGeneralData.PE_Cgy = dtFlowStep.Rows[0]["JL_PE_CGY"].ToString();
                        result.leakGeneralData.PE_ZyA = dtFlowStep.Rows[0]["JL_PE_ZYA"].ToString();
                        result.leakGeneralData.PE_ZyB = dtFlowStep.Rows[0]["JL_PE_ZYB"].ToString();
                        result.leakGeneralData.PE_Dy = dtFlowStep.Rows[0]["JL_PE_DY"].ToString();
                        result.leakGeneralData.PE_CszyA = dtFlowStep.Rows[0]["JL_PE_JZJCZYA"].ToString();
                        result.leakGeneralData.PE_Csdy = dtFlowStep.Rows[0]["JL_PE_JZJCDY"].ToString();
                    
                        result.leakGeneralData.QT_Gy = dtFlowStep.Rows[0]["JL_QT_GY"].ToString();
                        result.leakGeneralData.QT_Cgy = dtFlowStep.Rows[0]["JL_QT_CGY"].ToString();
                        result.leakGeneralData.QT_ZyA = dtFlowStep.Rows[0]["JL_QT_ZYA"].ToString();
                        result.leakGeneralData.QT_ZyB = dtFlowStep.Rows[0]["JL_QT_ZYB"].ToString();
                        result.leakGeneralData.QT_Dy = dtFlowStep.Rows[0]["JL_QT_DY"].ToString();
                        result.leakGeneralData.QT_CszyA = dtFlowStep.Rows[0]["JL_QT_JZJCZYA"].ToString();
                        result.leakGeneralData.QT_Csdy = dtFlowStep.Rows[0]["JL_QT_JZJCDY"].ToString();
                    
                        result.leakGeneralData.HKZT_Gy = dtFlowStep.Rows[0]["JL_HKZT_GY"].ToString();
                        result.leakGeneralData.HKZT_Cgy = dtFlowStep.Rows[0]["JL_HKZT_CGY"].ToString();
                        result.leakGeneralData.HKZT_ZyA = dtFlowStep.Rows[0]["JL_HKZT_ZYA"].ToString();
                        result.leakGeneralData.HKZT_ZyB = dtFlowStep.Rows[0]["JL_HKZT_ZYB"].ToString();
                        result.leakGeneralData.HKZT_Dy = dtFlowStep.Rows[0]["JL_HKZT_DY"].ToString();
                        result.leakGeneralData.HKZT_CszyA = dtFlowStep.Rows[0]["JL_HKZT_JZJCZYA"].ToString();
                        result.leakGeneralData.HKZT_Csdy = dtFlowStep.Rows[0]["JL_HKZT_JZJCDY"].ToString();
                      
                        result.leakGeneralData.DX_Gy = dtFlowStep.Rows[0]["JL_DX_GY"].ToString();
                        result.leakGeneralData.DX_Cgy = dtFlowStep.Rows[0]["JL_DX_CGY"].ToString();
                        result.leakGeneralData.DX_ZyA = dtFlowStep.Rows[0]["JL_DX_ZYA"].ToString();
                        result.leakGeneralData.DX_ZyB = dtFlowStep.Rows[0]["JL_DX_ZYB"].ToString();
                        result.leakGeneralData.DX_Dy = dtFlowStep.Rows[0]["JL_DX_DY"].ToString();
                        result.leakGeneralData.DX_CszyA = dtFlowStep.Rows[0]["JL_DX_JZJCZYA"].ToString();
                        result.leakGeneralData.DX_Csdy = dtFlowStep.Rows[0]["JL_DX_JZJCDY"].ToString();

                        // ZJ, TB and XLDJKS share the seven-column layout of the leak rows and use
                        // the same JZJC column mapping.
                        result.leakStatisData.ZJ_Gy = dtFlowStep.Rows[0]["ZJ_GY"].ToString();
                        // leakStatisData columns have no prefix before the row key. For example,
                        // ZJ_GY fills ZJ_Gy directly.
                        result.leakStatisData.ZJ_Cgy = dtFlowStep.Rows[0]["ZJ_CGY"].ToString();
                        result.leakStatisData.ZJ_ZyA = dtFlowStep.Rows[0]["ZJ_ZYA"].ToString();
                        result.leakStatisData.ZJ_ZyB = dtFlowStep.Rows[0]["ZJ_ZYB"].ToString();
                        result.leakStatisData.ZJ_Dy = dtFlowStep.Rows[0]["ZJ_DY"].ToString();
                        result.leakStatisData.ZJ_CszyA = dtFlowStep.Rows[0]["ZJ_JZJCZYA"].ToString();
                        result.leakStatisData.ZJ_Csdy = dtFlowStep.Rows[0]["ZJ_JZJCDY"].ToString();
                       
                        // The TB row is copied in full but never summed. Its seven values are
                        // returned only as stored.
                        result.leakStatisData.TB_Gy = dtFlowStep.Rows[0]["TB_GY"].ToString();
                        result.leakStatisData.TB_Cgy = dtFlowStep.Rows[0]["TB_CGY"].ToString();
                        result.leakStatisData.TB_ZyA = dtFlowStep.Rows[0]["TB_ZYA"].ToString();
                        result.leakStatisData.TB_ZyB = dtFlowStep.Rows[0]["TB_ZYB"].ToString();
                        result.leakStatisData.TB_Dy = dtFlowStep.Rows[0]["TB_DY"].ToString();
                        result.leakStatisData.TB_CszyA = dtFlowStep.Rows[0]["TB_JZJCZYA"].ToString();
                        result.leakStatisData.TB_Csdy = dtFlowStep.Rows[0]["TB_JZJCDY"].ToString();
                     
                        // The XLDJKS row is copied the same way as TB, with seven values and no
                        // total computed for it.
                        result.leakStatisData.XLDJKS_Gy = dtFlowStep.Rows[0]["XLDJKS_GY"].ToString();
                        result.leakStatisData.XLDJKS_Cgy = dtFlowStep.Rows[0]["XLDJKS_CGY"].ToString();
                        result.leakStatisData.XLDJKS_ZyA = dtFlowStep.Rows[0]["XLDJKS_ZYA"].ToString();
                        result.leakStatisData.XLDJKS_ZyB = dtFlowStep.Rows[0]["XLDJKS_ZYB"].ToString();
                        result.leakStatisData.XLDJKS_Dy = dtFlowStep.Rows[0]["XLDJKS_DY"].ToString();
                        result.leakStatisData.XLDJKS_CszyA = dtFlowStep.Rows[0]["XLDJKS_JZJCZYA"].ToString();
                        result.leakStatisData.XLDJKS_Csdy = dtFlowStep.Rows[0]["XLDJKS_JZJCDY"].ToString();
                  
                        // leakageTypeData columns have no prefix and use the type suffixes JK, FS,
                        // BJYCJ, FM, SJ, FSJ and QT. For example, GG_BJYCJ fills GG_Bjycj.
                        result.leakageTypeData.GG_Jk = dtFlowStep.Rows[0]["GG_JK"].ToString();
                        result.leakageTypeData.GG_Fs = dtFlowStep.Rows[0]["GG_FS"].ToString();
                        result.leakageTypeData.GG_Bjycj = dtFlowStep.Rows[0]["GG_BJYCJ"].ToString();
                        result.leakageTypeData.GG_Fm = dtFlowStep.Rows[0]["GG_FM"].ToString();
                        result.leakageTypeData.GG_Sj = dtFlowStep.Rows[0]["GG_SJ"].ToString();
                        result.leakageTypeData.GG_Fsj = dtFlowStep.Rows[0]["GG_FSJ"].ToString();
                        result.leakageTypeData.GG_Qt = dtFlowStep.Rows[0]["GG_QT"].ToString();
                     
                        result.leakageTypeData.PE_Jk = dtFlowStep.Rows[0]["PE_JK"].ToString();
                        result.leakageTypeData.PE_Fs = dtFlowStep.Rows[0]["PE_FS"].ToString();
                        result.leakageTypeData.PE_Bjycj = dtFlowStep.Rows[0]["PE_BJYCJ"].ToString();
                        result.leakageTypeData.PE_Fm = dtFlowStep.Rows[0]["PE_FM"].ToString();
                        result.leakageTypeData.PE_Sj = dtFlowStep.Rows[0]["PE_SJ"].ToString();
                        result.leakageTypeData.PE_Fsj = dtFlowStep.Rows[0]["PE_FSJ"].ToString();
                        result.leakageTypeData.PE_Qt = dtFlowStep.Rows[0]["PE_QT"].ToString();
                   
                        // In this row both the material key and one type are QT, which gives
                        // column QT_QT and property QT_Qt. That value is counted once in QT_Xj and
                        // once in HZ_Qt.
                        result.leakageTypeData.QT_Jk = dtFlowStep.Rows[0]["QT_JK"].ToString();
                        result.leakageTypeData.QT_Fs = dtFlowStep.Rows[0]["QT_FS"].ToString();
                        result.leakageTypeData.QT_Bjycj = dtFlowStep.Rows[0]["QT_BJYCJ"].ToString();
                        result.leakageTypeData.QT_Fm = dtFlowStep.Rows[0]["QT_FM"].ToString();
                        result.leakageTypeData.QT_Sj = dtFlowStep.Rows[0]["QT_SJ"].ToString();
                        result.leakageTypeData.QT_Fsj = dtFlowStep.Rows[0]["QT_FSJ"].ToString();
                        result.leakageTypeData.QT_Qt = dtFlowStep.Rows[0]["QT_QT"].ToString();
                    
                        result.leakageTypeData.HKZT_Jk = dtFlowStep.Rows[0]["HKZT_JK"].ToString();
                        result.leakageTypeData.HKZT_Fs = dtFlowStep.Rows[0]["HKZT_FS"].ToString();
                        result.leakageTypeData.HKZT_Bjycj = dtFlowStep.Rows[0]["HKZT_BJYCJ"].ToString();
                        result.leakageTypeData.HKZT_Fm = dtFlowStep.Rows[0]["HKZT_FM"].ToString();
                        result.leakageTypeData.HKZT_Sj = dtFlowStep.Rows[0]["HKZT_SJ"].ToString();
                        result.leakageTypeData.HKZT_Fsj = dtFlowStep.Rows[0]["HKZT_FSJ"].ToString();
                        result.leakageTypeData.HKZT_Qt = dtFlowStep.Rows[0]["HKZT_QT"].ToString();
                     
                        // DX is the last material row. The five rows GG to DX are exactly the ones
                        // added in every leakage-type row and column total.
                        result.leakageTypeData.DX_Jk = dtFlowStep.Rows[0]["DX_JK"].ToString();
                        result.leakageTypeData.DX_Fs = dtFlowStep.Rows[0]["DX_FS"].ToString();
                        result.leakageTypeData.DX_Bjycj = dtFlowStep.Rows[0]["DX_BJYCJ"].ToString();
                        result.leakageTypeData.DX_Fm = dtFlowStep.Rows[0]["DX_FM"].ToString();
                        result.leakageTypeData.DX_Sj = dtFlowStep.Rows[0]["DX_SJ"].ToString();
                        result.leakageTypeData.DX_Fsj = dtFlowStep.Rows[0]["DX_FSJ"].ToString();
                        result.leakageTypeData.DX_Qt = dtFlowStep.Rows[0]["DX_QT"].ToString();

                        // Only four JLS columns are read here. There is no JLS_CGY and there are
                        // no JZJC columns, and the total below matches these four.
                        result.projectRepairData.JLS_Gy = dtFlowStep.Rows[0]["JLS_GY"].ToString();
                        result.projectRepairData.JLS_ZyA = dtFlowStep.Rows[0]["JLS_ZYA"].ToString();
                        result.projectRepairData.JLS_ZyB = dtFlowStep.Rows[0]["JLS_ZYB"].ToString();
                        result.projectRepairData.JLS_Dy = dtFlowStep.Rows[0]["JLS_DY"].ToString();
                       
                        #endregion
                        #region 合计

                        #region 巡检人员情况
                        // The GG row total converts the five text values just copied back to
                        // numbers and adds them. For example, Gy "2", Cgy "0", ZyA "1", ZyB "0"
                        // and Dy "3" give 6, written as "6".
                        double num = DBTool.ToDouble(result.patrolGeneralData.GG_Gy) + DBTool.ToDouble(result.patrolGeneralData.GG_Cgy) + DBTool.ToDouble(result.patrolGeneralData.GG_ZyA) + DBTool.ToDouble(result.patrolGeneralData.GG_ZyB) + DBTool.ToDouble(result.patrolGeneralData.GG_Dy);
                        // A sum that is not above zero is never written, so GG_Xj keeps whatever
                        // it held when the result was created. num.ToString uses the current
                        // culture, so a fractional sum is written with that culture's decimal
                        // separator.
                        if (num > 0)
                            result.patrolGeneralData.GG_Xj = num.ToString();

                        // num is reused for each row, and each assignment replaces the earlier
                        // value. Nothing carries over from one row's sum into the next.
                        num = DBTool.ToDouble(result.patrolGeneralData.PE_Gy) + DBTool.ToDouble(result.patrolGeneralData.PE_Cgy) + DBTool.ToDouble(result.patrolGeneralData.PE_ZyA) + DBTool.ToDouble(result.patrolGeneralData.PE_ZyB) + DBTool.ToDouble(result.patrolGeneralData.PE_Dy);
                        if (num > 0)
                            result.patrolGeneralData.PE_Xj = num.ToString();

                        // The QT row total follows the same rule. For example, 0, 0, 4, 1 and 0
                        // give QT_Xj "5".
                        num = DBTool.ToDouble(result.patrolGeneralData.QT_Gy) + DBTool.ToDouble(result.patrolGeneralData.QT_Cgy) + DBTool.ToDouble(result.patrolGeneralData.QT_ZyA) + DBTool.ToDouble(result.patrolGeneralData.QT_ZyB) + DBTool.ToDouble(result.patrolGeneralData.QT_Dy);
                        if (num > 0)
                            result.patrolGeneralData.QT_Xj = num.ToString();

                        // The HKZT row total is written only when its five values add up to more
                        // than zero.
                        num = DBTool.ToDouble(result.patrolGeneralData.HKZT_Gy) + DBTool.ToDouble(result.patrolGeneralData.HKZT_Cgy) + DBTool.ToDouble(result.patrolGeneralData.HKZT_ZyA) + DBTool.ToDouble(result.patrolGeneralData.HKZT_ZyB) + DBTool.ToDouble(result.patrolGeneralData.HKZT_Dy);
                        if (num > 0)
                            result.patrolGeneralData.HKZT_Xj = num.ToString();

                        // After the DX row total, all five row totals are done. The column totals
                        // below read the copied fields directly, not these Xj values.
                        num = DBTool.ToDouble(result.patrolGeneralData.DX_Gy) + DBTool.ToDouble(result.patrolGeneralData.DX_Cgy) + DBTool.ToDouble(result.patrolGeneralData.DX_ZyA) + DBTool.ToDouble(result.patrolGeneralData.DX_ZyB) + DBTool.ToDouble(result.patrolGeneralData.DX_Dy);
                        if (num > 0)
                            result.patrolGeneralData.DX_Xj = num.ToString();

                      
                        // Each column total (HZ) adds the same column across the five rows GG, PE,
                        // QT, HKZT and DX. For example, Gy values 2, 1, 0, 4 and 0 give HZ_Gy "7".
                        // The same rule applies: zero leaves the field unset.
                        double hz = DBTool.ToDouble(result.patrolGeneralData.GG_Gy) + DBTool.ToDouble(result.patrolGeneralData.PE_Gy) + DBTool.ToDouble(result.patrolGeneralData.QT_Gy) + DBTool.ToDouble(result.patrolGeneralData.HKZT_Gy) + DBTool.ToDouble(result.patrolGeneralData.DX_Gy);
                        // HZ_Gy depends only on the copied Gy fields, so it is the same whether or
                        // not any row total above was written.
                        if (hz > 0)
                            result.patrolGeneralData.HZ_Gy = hz.ToString();

                        // HZ_Cgy adds the Cgy column across the five rows. For example, 1, 0, 0, 2
                        // and 0 give "3".
                        hz = DBTool.ToDouble(result.patrolGeneralData.GG_Cgy) + DBTool.ToDouble(result.patrolGeneralData.PE_Cgy) + DBTool.ToDouble(result.patrolGeneralData.QT_Cgy) + DBTool.ToDouble(result.patrolGeneralData.HKZT_Cgy) + DBTool.ToDouble(result.patrolGeneralData.DX_Cgy);
                        if (hz > 0)
                            result.patrolGeneralData.HZ_Cgy = hz.ToString();

                        // HZ_ZyA adds the ZyA column across the five rows in the same way.
                        hz = DBTool.ToDouble(result.patrolGeneralData.GG_ZyA) + DBTool.ToDouble(result.patrolGeneralData.PE_ZyA) + DBTool.ToDouble(result.patrolGeneralData.QT_ZyA) + DBTool.ToDouble(result.patrolGeneralData.HKZT_ZyA) + DBTool.ToDouble(result.patrolGeneralData.DX_ZyA);
                        if (hz > 0)
                            result.patrolGeneralData.HZ_ZyA = hz.ToString();

                        // HZ_ZyB adds the ZyB column across the five rows in the same way.
                        hz = DBTool.ToDouble(result.patrolGeneralData.GG_ZyB) + DBTool.ToDouble(result.patrolGeneralData.PE_ZyB) + DBTool.ToDouble(result.patrolGeneralData.QT_ZyB) + DBTool.ToDouble(result.patrolGeneralData.HKZT_ZyB) + DBTool.ToDouble(result.patrolGeneralData.DX_ZyB);
                        if (hz > 0)
                            result.patrolGeneralData.HZ_ZyB = hz.ToString();

                        // HZ_Dy is the last of the five column totals and must be written before
                        // the grand total reads it.
                        hz = DBTool.ToDouble(result.patrolGeneralData.GG_Dy) + DBTool.ToDouble(result.patrolGeneralData.PE_Dy) + DBTool.ToDouble(result.patrolGeneralData.QT_Dy) + DBTool.ToDouble(result.patrolGeneralData.HKZT_Dy) + DBTool.ToDouble(result.patrolGeneralData.DX_Dy);
                        if (hz > 0)
                            result.patrolGeneralData.HZ_Dy = hz.ToString();

                        // The grand total is built from the HZ column totals just written, so it
                        // must run after them. If a column total was left unset because it was
                        // zero, it adds nothing here.
                        hz = DBTool.ToDouble(result.patrolGeneralData.HZ_Gy) + DBTool.ToDouble(result.patrolGeneralData.HZ_Cgy) + DBTool.ToDouble(result.patrolGeneralData.HZ_ZyA) + DBTool.ToDouble(result.patrolGeneralData.HZ_ZyB) + DBTool.ToDouble(result.patrolGeneralData.HZ_Dy);
                        // For example, column totals 7, 3, 0, 2 and 0 give HZ_Xj "12". That is the
                        // same figure as adding the five row totals.
                        if (hz > 0)
                            result.patrolGeneralData.HZ_Xj = hz.ToString();

                        #endregion

                        #region 停水二次供水管网漏水情况
                        // Leak rows have seven columns. These are the five staffing-style columns
                        // plus CszyA and Csdy, which are read from the JZJCZYA and JZJCDY fields.
                        // A row total here includes all seven.
                        num = DBTool.ToDouble(result.leakGeneralData.GG_Gy) + DBTool.ToDouble(result.leakGeneralData.GG_Cgy) + DBTool.ToDouble(result.leakGeneralData.GG_ZyA)
                            + DBTool.ToDouble(result.leakGeneralData.GG_ZyB) + DBTool.ToDouble(result.leakGeneralData.GG_Dy) + DBTool.ToDouble(result.leakGeneralData.GG_CszyA)
                            + DBTool.ToDouble(result.leakGeneralData.GG_Csdy);
                        // For example, GG values Gy 1, Cgy 0, ZyA 2, ZyB 0, Dy 1, CszyA 3 and Csdy
                        // 0 give GG_Xj "7".
                        if (num > 0)
                            result.leakGeneralData.GG_Xj = num.ToString();

                        // The PE, QT, HKZT and DX leak rows repeat the same seven-term sum.
                        // Keeping the terms identical in every row is what lets the grand total
                        // match the sum of the row totals.
                        num = DBTool.ToDouble(result.leakGeneralData.PE_Gy) + DBTool.ToDouble(result.leakGeneralData.PE_Cgy) + DBTool.ToDouble(result.leakGeneralData.PE_ZyA)
                           + DBTool.ToDouble(result.leakGeneralData.PE_ZyB) + DBTool.ToDouble(result.leakGeneralData.PE_Dy) + DBTool.ToDouble(result.leakGeneralData.PE_CszyA)
                                  + DBTool.ToDouble(result.leakGeneralData.PE_Csdy);
                        if (num > 0)
                            result.leakGeneralData.PE_Xj = num.ToString();

                        // The QT leak row total is written only when its seven values add up to
                        // more than zero.
                        num = DBTool.ToDouble(result.leakGeneralData.QT_Gy) + DBTool.ToDouble(result.leakGeneralData.QT_Cgy) + DBTool.ToDouble(result.leakGeneralData.QT_ZyA)
                          + DBTool.ToDouble(result.leakGeneralData.QT_ZyB) + DBTool.ToDouble(result.leakGeneralData.QT_Dy) + DBTool.ToDouble(result.leakGeneralData.QT_CszyA)
                                  + DBTool.ToDouble(result.leakGeneralData.QT_Csdy);
                        if (num > 0)
                            result.leakGeneralData.QT_Xj = num.ToString();

                        // The HKZT leak row total uses the same seven values as the other rows.
                        num = DBTool.ToDouble(result.leakGeneralData.HKZT_Gy) + DBTool.ToDouble(result.leakGeneralData.HKZT_Cgy) + DBTool.ToDouble(result.leakGeneralData.HKZT_ZyA)
                          + DBTool.ToDouble(result.leakGeneralData.HKZT_ZyB) + DBTool.ToDouble(result.leakGeneralData.HKZT_Dy) + DBTool.ToDouble(result.leakGeneralData.HKZT_CszyA)
                                  + DBTool.ToDouble(result.leakGeneralData.HKZT_Csdy);
                        if (num > 0)
                            result.leakGeneralData.HKZT_Xj = num.ToString();

                        // The DX leak row total is the last leak row total. The column totals that
                        // follow read the copied fields, not these Xj values.
                        num = DBTool.ToDouble(result.leakGeneralData.DX_Gy) + DBTool.ToDouble(result.leakGeneralData.DX_Cgy) + DBTool.ToDouble(result.leakGeneralData.DX_ZyA)
                          + DBTool.ToDouble(result.leakGeneralData.DX_ZyB) + DBTool.ToDouble(result.leakGeneralData.DX_Dy) + DBTool.ToDouble(result.leakGeneralData.DX_CszyA)
                                  + DBTool.ToDouble(result.leakGeneralData.DX_Csdy);
                        if (num > 0)
                            result.leakGeneralData.DX_Xj = num.ToString();

                        // Leak column totals add one column over the five rows. There are seven of
                        // them, two more than in the patrol block.
                        hz = DBTool.ToDouble(result.leakGeneralData.GG_Gy) + DBTool.ToDouble(result.leakGeneralData.PE_Gy) + DBTool.ToDouble(result.leakGeneralData.QT_Gy)
                            + DBTool.ToDouble(result.leakGeneralData.HKZT_Gy) + DBTool.ToDouble(result.leakGeneralData.DX_Gy);
                        if (hz > 0)
                            result.leakGeneralData.HZ_Gy = hz.ToString();

                        // HZ_Cgy here adds the Cgy column of the leak rows and is independent of
                        // the patrol block's HZ_Cgy.
                        hz = DBTool.ToDouble(result.leakGeneralData.GG_Cgy) + DBTool.ToDouble(result.leakGeneralData.PE_Cgy) + DBTool.ToDouble(result.leakGeneralData.QT_Cgy)
                            + DBTool.ToDouble(result.leakGeneralData.HKZT_Cgy) + DBTool.ToDouble(result.leakGeneralData.DX_Cgy);
                        if (hz > 0)
                            result.leakGeneralData.HZ_Cgy = hz.ToString();

                        // HZ_ZyA adds the ZyA column of the leak rows across GG to DX.
                        hz = DBTool.ToDouble(result.leakGeneralData.GG_ZyA) + DBTool.ToDouble(result.leakGeneralData.PE_ZyA) + DBTool.ToDouble(result.leakGeneralData.QT_ZyA)
                            + DBTool.ToDouble(result.leakGeneralData.HKZT_ZyA) + DBTool.ToDouble(result.leakGeneralData.DX_ZyA);
                        if (hz > 0)
                            result.leakGeneralData.HZ_ZyA = hz.ToString();

                        // HZ_ZyB adds the ZyB column of the leak rows across GG to DX.
                        hz = DBTool.ToDouble(result.leakGeneralData.GG_ZyB) + DBTool.ToDouble(result.leakGeneralData.PE_ZyB) + DBTool.ToDouble(result.leakGeneralData.QT_ZyB)
                            + DBTool.ToDouble(result.leakGeneralData.HKZT_ZyB) + DBTool.ToDouble(result.leakGeneralData.DX_ZyB);
                        if (hz > 0)
                            result.leakGeneralData.HZ_ZyB = hz.ToString();

                        // HZ_Dy adds the Dy column of the leak rows across GG to DX.
                        hz = DBTool.ToDouble(result.leakGeneralData.GG_Dy) + DBTool.ToDouble(result.leakGeneralData.PE_Dy) + DBTool.ToDouble(result.leakGeneralData.QT_Dy)
                            + DBTool.ToDouble(result.leakGeneralData.HKZT_Dy) + DBTool.ToDouble(result.leakGeneralData.DX_Dy);
                        if (hz > 0)
                            result.leakGeneralData.HZ_Dy = hz.ToString();

                        // HZ_CszyA adds the values that came from the JL_*_JZJCZYA columns of the
                        // five rows.
                        hz = DBTool.ToDouble(result.leakGeneralData.GG_CszyA) + DBTool.ToDouble(result.leakGeneralData.PE_CszyA) + DBTool.ToDouble(result.leakGeneralData.QT_CszyA)
                            + DBTool.ToDouble(result.leakGeneralData.HKZT_CszyA) + DBTool.ToDouble(result.leakGeneralData.DX_CszyA);
                        if (hz > 0)
                            result.leakGeneralData.HZ_CszyA = hz.ToString();

                        // HZ_Csdy adds the values that came from the JL_*_JZJCDY columns of the
                        // five rows.
                        hz = DBTool.ToDouble(result.leakGeneralData.GG_Csdy) + DBTool.ToDouble(result.leakGeneralData.PE_Csdy) + DBTool.ToDouble(result.leakGeneralData.QT_Csdy)
                            + DBTool.ToDouble(result.leakGeneralData.HKZT_Csdy) + DBTool.ToDouble(result.leakGeneralData.DX_Csdy);
                        if (hz > 0)
                            result.leakGeneralData.HZ_Csdy = hz.ToString();

                        // This grand total adds all seven column totals HZ_Gy through HZ_Csdy.
                        // HZ_CszyA and HZ_Csdy are part of HZ_Xj, so HZ_Xj equals the
                        // sum of the GG to DX row totals. It must run after the column totals
                        // above.
                        hz = DBTool.ToDouble(result.leakGeneralData.HZ_Gy) + DBTool.ToDouble(result.leakGeneralData.HZ_Cgy) + DBTool.ToDouble(result.leakGeneralData.HZ_ZyA)
                            + DBTool.ToDouble(result.leakGeneralData.HZ_ZyB) + DBTool.ToDouble(result.leakGeneralData.HZ_Dy) + DBTool.ToDouble(result.leakGeneralData.HZ_CszyA)
                            + DBTool.ToDouble(result.leakGeneralData.HZ_Csdy);
                        // HZ_Xj is written only when the grand total is positive. For example,
                        // column totals 3, 0, 1, 0, 2, 1 and 0 give HZ_Xj "7".
                        if (hz > 0)
                            result.leakGeneralData.HZ_Xj = hz.ToString();

                        #endregion

                        #region 供水管网漏损检测与修复情况

                        // Only the ZJ row of leakStatisData gets a total. The TB and XLDJKS rows
                        // have no Xj computed here, and no column totals are produced for this
                        // block.
                        num = DBTool.ToDouble(result.leakStatisData.ZJ_Gy) + DBTool.ToDouble(result.leakStatisData.ZJ_Cgy) + DBTool.ToDouble(result.leakStatisData.ZJ_ZyA)
                           + DBTool.ToDouble(result.leakStatisData.ZJ_ZyB) + DBTool.ToDouble(result.leakStatisData.ZJ_Dy) + DBTool.ToDouble(result.leakStatisData.ZJ_CszyA)
                                  + DBTool.ToDouble(result.leakStatisData.ZJ_Csdy);
                        // For example, ZJ values 4, 1, 0, 0, 2, 0 and 1 give ZJ_Xj "8". A sum of
                        // zero leaves ZJ_Xj unassigned.
                        if (num > 0)
                            result.leakStatisData.ZJ_Xj = num.ToString();
                        #endregion

                        #region 供水管网漏损情况

                        // Leakage-type row totals add the seven types Jk, Fs, Bjycj, Fm, Sj, Fsj
                        // and Qt for one material row. A zero sum leaves Xj unset.
                        double num1 = DBTool.ToDouble(result.leakageTypeData.GG_Jk) + DBTool.ToDouble(result.leakageTypeData.GG_Fs) + DBTool.ToDouble(result.leakageTypeData.GG_Bjycj) + DBTool.ToDouble(result.leakageTypeData.GG_Fm) +
                          DBTool.ToDouble(result.leakageTypeData.GG_Sj) + DBTool.ToDouble(result.leakageTypeData.GG_Fsj) + DBTool.ToDouble(result.leakageTypeData.GG_Qt);
                        // num1 to num5 hold the five material row totals. Each is used only in its
                        // own check and is not read again. The grand total reads the written Xj
                        // fields instead.
                        if (num1 > 0)
                            result.leakageTypeData.GG_Xj = num1.ToString();

                        // For example, PE types 0, 2, 0, 1, 0, 0 and 0 give PE_Xj "3".
                        double num2 = DBTool.ToDouble(result.leakageTypeData.PE_Jk) + DBTool.ToDouble(result.leakageTypeData.PE_Fs) + DBTool.ToDouble(result.leakageTypeData.PE_Bjycj) + DBTool.ToDouble(result.leakageTypeData.PE_Fm) +
                          DBTool.ToDouble(result.leakageTypeData.PE_Sj) + DBTool.ToDouble(result.leakageTypeData.PE_Fsj) + DBTool.ToDouble(result.leakageTypeData.PE_Qt);
                        if (num2 > 0)
                            result.leakageTypeData.PE_Xj = num2.ToString();

                        // The QT row total includes QT_Qt, the QT type of the QT material.
                        double num3 = DBTool.ToDouble(result.leakageTypeData.QT_Jk) + DBTool.ToDouble(result.leakageTypeData.QT_Fs) + DBTool.ToDouble(result.leakageTypeData.QT_Bjycj) + DBTool.ToDouble(result.leakageTypeData.QT_Fm) +
                         DBTool.ToDouble(result.leakageTypeData.QT_Sj) + DBTool.ToDouble(result.leakageTypeData.QT_Fsj) + DBTool.ToDouble(result.leakageTypeData.QT_Qt);
                        if (num3 > 0)
                            result.leakageTypeData.QT_Xj = num3.ToString();

                        // The HKZT leakage-type row total is written only when its seven types add
                        // up to more than zero.
                        double num4 = DBTool.ToDouble(result.leakageTypeData.HKZT_Jk) + DBTool.ToDouble(result.leakageTypeData.HKZT_Fs) + DBTool.ToDouble(result.leakageTypeData.HKZT_Bjycj) + DBTool.ToDouble(result.leakageTypeData.HKZT_Fm) +
                         DBTool.ToDouble(result.leakageTypeData.HKZT_Sj) + DBTool.ToDouble(result.leakageTypeData.HKZT_Fsj) + DBTool.ToDouble(result.leakageTypeData.HKZT_Qt);
                        if (num4 > 0)
                            result.leakageTypeData.HKZT_Xj = num4.ToString();

                        // The DX leakage-type row total is the last row total and must be set
                        // before the grand total below reads it.
                        double num5 = DBTool.ToDouble(result.leakageTypeData.DX_Jk) + DBTool.ToDouble(result.leakageTypeData.DX_Fs) + DBTool.ToDouble(result.leakageTypeData.DX_Bjycj) + DBTool.ToDouble(result.leakageTypeData.DX_Fm) +
                         DBTool.ToDouble(result.leakageTypeData.DX_Sj) + DBTool.ToDouble(result.leakageTypeData.DX_Fsj) + DBTool.ToDouble(result.leakageTypeData.DX_Qt);
                        if (num5 > 0)
                            result.leakageTypeData.DX_Xj = num5.ToString();

                        // Each leakage-type column total adds one type across the five rows GG to
                        // DX.
                        double num_1 = DBTool.ToDouble(result.leakageTypeData.GG_Jk) + DBTool.ToDouble(result.leakageTypeData.PE_Jk) + DBTool.ToDouble(result.leakageTypeData.QT_Jk) +
                        DBTool.ToDouble(result.leakageTypeData.HKZT_Jk) + DBTool.ToDouble(result.leakageTypeData.DX_Jk);
                        // num_1 to num_7 are column totals, one for each type. This one adds Jk
                        // across GG, PE, QT, HKZT and DX. For example, 1, 0, 2, 0 and 0 give HZ_Jk
                        // "3".
                        if (num_1 > 0)
                            result.leakageTypeData.HZ_Jk = num_1.ToString();

                        // HZ_Fs adds the Fs type across the five material rows.
                        double num_2 = DBTool.ToDouble(result.leakageTypeData.GG_Fs) + DBTool.ToDouble(result.leakageTypeData.PE_Fs) + DBTool.ToDouble(result.leakageTypeData.QT_Fs) +
                       DBTool.ToDouble(result.leakageTypeData.HKZT_Fs) + DBTool.ToDouble(result.leakageTypeData.DX_Fs);
                        if (num_2 > 0)
                            result.leakageTypeData.HZ_Fs = num_2.ToString();

                        // HZ_Bjycj adds the Bjycj type across the five material rows.
                        double num_3 = DBTool.ToDouble(result.leakageTypeData.GG_Bjycj) + DBTool.ToDouble(result.leakageTypeData.PE_Bjycj) + DBTool.ToDouble(result.leakageTypeData.QT_Bjycj) +
                      DBTool.ToDouble(result.leakageTypeData.HKZT_Bjycj) + DBTool.ToDouble(result.leakageTypeData.DX_Bjycj);
                        if (num_3 > 0)
                            result.leakageTypeData.HZ_Bjycj = num_3.ToString();

                        // HZ_Fm adds the Fm type across the five material rows.
                        double num_4 = DBTool.ToDouble(result.leakageTypeData.GG_Fm) + DBTool.ToDouble(result.leakageTypeData.PE_Fm) + DBTool.ToDouble(result.leakageTypeData.QT_Fm) +
                      DBTool.ToDouble(result.leakageTypeData.HKZT_Fm) + DBTool.ToDouble(result.leakageTypeData.DX_Fm);
                        if (num_4 > 0)
                            result.leakageTypeData.HZ_Fm = num_4.ToString();

                        // HZ_Sj adds the Sj type across the five material rows.
                        double num_5 = DBTool.ToDouble(result.leakageTypeData.GG_Sj) + DBTool.ToDouble(result.leakageTypeData.PE_Sj) + DBTool.ToDouble(result.leakageTypeData.QT_Sj) +
                     DBTool.ToDouble(result.leakageTypeData.HKZT_Sj) + DBTool.ToDouble(result.leakageTypeData.DX_Sj);
                        if (num_5 > 0)
                            result.leakageTypeData.HZ_Sj = num_5.ToString();

                        // HZ_Fsj adds the Fsj type across the five material rows.
                        double num_6 = DBTool.ToDouble(result.leakageTypeData.GG_Fsj) + DBTool.ToDouble(result.leakageTypeData.PE_Fsj) + DBTool.ToDouble(result.leakageTypeData.QT_Fsj) +
                     DBTool.ToDouble(result.leakageTypeData.HKZT_Fsj) + DBTool.ToDouble(result.leakageTypeData.DX_Fsj);
                        if (num_6 > 0)
                            result.leakageTypeData.HZ_Fsj = num_6.ToString();

                        // HZ_Qt adds the Qt type across the rows, including QT_Qt from the QT
                        // material row.
                        double num_7 = DBTool.ToDouble(result.leakageTypeData.GG_Qt) + DBTool.ToDouble(result.leakageTypeData.PE_Qt) + DBTool.ToDouble(result.leakageTypeData.QT_Qt) +
                    DBTool.ToDouble(result.leakageTypeData.HKZT_Qt) + DBTool.ToDouble(result.leakageTypeData.DX_Qt);
                        if (num_7 > 0)
                            result.leakageTypeData.HZ_Qt = num_7.ToString();

                        // The leakage-type grand total adds the five row totals and not the column
                        // totals. Because every part is a non-negative sum, both routes give the
                        // same figure. For example, row totals 3, 0, 2, 0 and 1 give HZ_Xj "6".
                        // This must run after the row totals have been set.
                        double nnum_8 = DBTool.ToDouble(result.leakageTypeData.GG_Xj) + DBTool.ToDouble(result.leakageTypeData.PE_Xj) + DBTool.ToDouble(result.leakageTypeData.QT_Xj) +
                    DBTool.ToDouble(result.leakageTypeData.HKZT_Xj) + DBTool.ToDouble(result.leakageTypeData.DX_Xj);
                        // nnum_8 reads GG_Xj to DX_Xj back as text from the result rather than
                        // using num1 to num5. It therefore sees only the row totals that were
                        // actually written.
                        if (nnum_8 > 0)
                            result.leakageTypeData.HZ_Xj = nnum_8.ToString();

                        #endregion

                        #region 抢修工程情况
                        // The repair row has no Cgy column, so its total adds only four values:
                        // Gy, ZyA, ZyB and Dy.
                        num = DBTool.ToDouble(result.projectRepairData.JLS_Gy) + DBTool.ToDouble(result.projectRepairData.JLS_ZyA) + DBTool.ToDouble(result.projectRepairData.JLS_ZyB) + DBTool.ToDouble(result.projectRepairData.JLS_Dy);
                        // For example, Gy 1, ZyA 2, ZyB 0 and Dy 4 give JLS_Xj "7". This block has
                        // no column total or grand total.
                        if (num > 0)
                            result.projectRepairData.JLS_Xj = num.ToString();

                        #endregion

                        #endregion
                    }
                    else
                    {
                        // The department number goes into the text the same way as in the
                        // statistics query. The lookup reads the 名称 column of the FLOW_GROUPS row
                        // whose 机构ID equals that number.
                        sqlFlowStep = string.Format("select 名称 from FLOW_GROUPS where 机构ID={0}", departNo);

                        // No statistics row exists for this month, so only the department name is
                        // filled in. All figures and totals stay unset. An exception raised here
                        // is caught and logged like any other.
                        result.team= DatabaseHelper.Instance.ExecuteScalar(sqlFlowStep).ToString(); //获取部门名称
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is only logged. The caller still gets whatever had been filled in
                // before the exception, so a partial result cannot be told apart from a successful
                // one.
                WriteTextLog(ex.Message + "-月报表结果查询--Error", DateTime.Now);
            }

            // The result is returned from here on every path except the early return after a
            // failed department ID parse. The caller cannot tell an empty result from a failed one
            // except by which fields are set.
            return result;
        }
        #endregion
    }
}
