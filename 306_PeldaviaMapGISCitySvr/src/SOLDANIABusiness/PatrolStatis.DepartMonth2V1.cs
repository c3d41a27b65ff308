/*
 * Builds one department's monthly heating-network patrol report from a single saved database row
 * for the requested year and month. The method first validates and parses its two text inputs. It
 * then copies every report column as text into the result's sections: patrol grid, construction,
 * pipe devices, leak grid, leak statistics, leak types and repair. After the copy it computes row
 * subtotals, column totals and grand totals, and writes each only when it is above zero. When no
 * row exists, only the team name is looked up; any exception is logged and the result is still
 * returned.
 */
using System;
using System.Linq;
using System.Data;
using Robot;
using CityServer.Lawer;
using Peldavia.MapGISCitySvr.SOLDANIAEntity;

namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    /// <summary>
    /// 供热管网--巡视工作月统计--月报表
    /// </summary>
    public partial class PatrolStatis
    {
        #region 月报表

        /// <summary>
        /// 本月数据，单位查询
        /// </summary>
        /// <param name="departID"></param>
        /// <param name="reportMonth"></param>
        /// <returns></returns>
        public PatrolStatisDataResult GetDepartMonthStatisticsData2V1(string departID, string reportMonth)
        {
            // The result is created before the try block, so it is returned even when the input is
            // rejected or a step throws. In those cases its fields keep whatever values the
            // constructor gave them.
            PatrolStatisDataResult statisResult = new PatrolStatisDataResult();
            // Every step from the month parse to the last total runs inside this one try block. An
            // exception at any step skips all later steps, and the fields filled before the
            // failure keep their values in the returned result.
            try
            {
                // This is set only by the TryParse in the condition below and is the numeric
                // department number used in both queries. Spaces around departID are trimmed
                // before parsing, so an input of " 12 " queries department 12.
                long departNo;
                // A blank department or month, or a department ID that is not a whole number after
                // trimming, skips every query and returns the unfilled result. Parsing into a long
                // means only digits (and an optional sign) reach the SQL text below.
                if (!string.IsNullOrWhiteSpace(departID) && !string.IsNullOrWhiteSpace(reportMonth) && long.TryParse(departID.Trim(), out departNo))
                {
                    // A slash-separated year/month value becomes "year-month-1 00:00:00" so it can
                    // be read as the first day of that month. A text that still fails to convert
                    // throws, and the catch block below handles it.
                    string tempDate = reportMonth.Replace('/', '-') + "-1 00:00:00";
                    // Only the year and month are used from the parsed value. The day is always
                    // fixed to 1.
                    int year = Convert.ToDateTime(tempDate).Year;
                    // This parses the same text a second time. If the conversion for the year
                    // succeeded, this one reads the same value, so the year and month always come
                    // from one consistent parse.
                    int month = Convert.ToDateTime(tempDate).Month;
                    // This is the display label in the report's own year/month wording, built from
                    // the parsed numbers rather than the raw input.
                    statisResult.reportMonth = year + "年" + month + "月";
                    // Rows whose ISEDIT is 0 or null are the only ones read. If several rows
                    // match, only the first one is used below.
                    string sql = string.Format(@"select * from CIV_REPORT_PATROLSTATISTICS where DEPARTID={0} and YEAR={1} and MONTH={2} and (ISEDIT=0 or ISEDIT is null)", departNo, year, month);
                    // The query text holds only numbers taken from parsed values: the department
                    // number and the parsed year and month. The raw reportMonth text never appears
                    // in it.
                    DataTable dttemp = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    // A null table or no matching row falls through to the else branch, which
                    // fills in only the team name.
                    if (dttemp != null && dttemp.Rows.Count > 0)
                    {
                        // Every value is copied as text. A null column value becomes an empty
                        // string through ToString, so the sums below must treat empty text as a
                        // number.
                        statisResult.team = dttemp.Rows[0]["DEPARTNAME"].ToString();
                        // The patrol block is a grid. Rows are GG, PE, QT, HKZT and DX; columns
                        // are Gy, Cgy, ZyA, ZyB and Dy. Every row must keep the same five columns,
                        // or the row and column totals below go out of step.
                        statisResult.patrolGeneralData.GG_Gy = dttemp.Rows[0]["XX_GG_GY"].ToString();
                        // Each XX_ column feeds the patrol field with the same row and column
                        // name. If a column name is missing from the table, the DataRow indexer
                        // throws, the copy stops here, and every later section stays unfilled.
                        statisResult.patrolGeneralData.GG_Cgy = dttemp.Rows[0]["XX_GG_CGY"].ToString();
                        statisResult.patrolGeneralData.GG_ZyA = dttemp.Rows[0]["XX_GG_ZYA"].ToString();
                        statisResult.patrolGeneralData.GG_ZyB = dttemp.Rows[0]["XX_GG_ZYB"].ToString();
                        statisResult.patrolGeneralData.GG_Dy = dttemp.Rows[0]["XX_GG_DY"].ToString();

                        // The PE row mirrors GG with the same five columns. It feeds PE_Xj and
                        // supplies the second term of every patrol HZ column total.
                        statisResult.patrolGeneralData.PE_Gy = dttemp.Rows[0]["XX_PE_GY"].ToString();
                        statisResult.patrolGeneralData.PE_Cgy = dttemp.Rows[0]["XX_PE_CGY"].ToString();
                        statisResult.patrolGeneralData.PE_ZyA = dttemp.Rows[0]["XX_PE_ZYA"].ToString();
                        statisResult.patrolGeneralData.PE_ZyB = dttemp.Rows[0]["XX_PE_ZYB"].ToString();
                        statisResult.patrolGeneralData.PE_Dy = dttemp.Rows[0]["XX_PE_DY"].ToString();

                        // The QT row has the same five columns and is the third term in each
                        // patrol column total.
                        statisResult.patrolGeneralData.QT_Gy = dttemp.Rows[0]["XX_QT_GY"].ToString();
                        statisResult.patrolGeneralData.QT_Cgy = dttemp.Rows[0]["XX_QT_CGY"].ToString();
                        statisResult.patrolGeneralData.QT_ZyA = dttemp.Rows[0]["XX_QT_ZYA"].ToString();
                        statisResult.patrolGeneralData.QT_ZyB = dttemp.Rows[0]["XX_QT_ZYB"].ToString();
                        statisResult.patrolGeneralData.QT_Dy = dttemp.Rows[0]["XX_QT_DY"].ToString();

                        // The HKZT row is the fourth term in each patrol column total and has its
                        // own subtotal, HKZT_Xj.
                        statisResult.patrolGeneralData.HKZT_Gy = dttemp.Rows[0]["XX_HKZT_GY"].ToString();
                        statisResult.patrolGeneralData.HKZT_Cgy = dttemp.Rows[0]["XX_HKZT_CGY"].ToString();
                        statisResult.patrolGeneralData.HKZT_ZyA = dttemp.Rows[0]["XX_HKZT_ZYA"].ToString();
                        statisResult.patrolGeneralData.HKZT_ZyB = dttemp.Rows[0]["XX_HKZT_ZYB"].ToString();
                        statisResult.patrolGeneralData.HKZT_Dy = dttemp.Rows[0]["XX_HKZT_DY"].ToString();

                        // DX is the last of the five rows that every patrol column total adds. A
                        // new row added to the grid would have to be added to each of those sums
                        // and given its own subtotal.
                        statisResult.patrolGeneralData.DX_Gy = dttemp.Rows[0]["XX_DX_GY"].ToString();
                        statisResult.patrolGeneralData.DX_Cgy = dttemp.Rows[0]["XX_DX_CGY"].ToString();
                        statisResult.patrolGeneralData.DX_ZyA = dttemp.Rows[0]["XX_DX_ZYA"].ToString();
                        statisResult.patrolGeneralData.DX_ZyB = dttemp.Rows[0]["XX_DX_ZYB"].ToString();
                        statisResult.patrolGeneralData.DX_Dy = dttemp.Rows[0]["XX_DX_DY"].ToString();
                        // Bz is copied as text only and appears in no sum, so any text stored in
                        // it cannot change a total.
                        statisResult.patrolGeneralData.Bz = dttemp.Rows[0]["XX_BZ"].ToString();

                        // The construction values are copied field by field and never summed or
                        // checked. They reach the caller exactly as the row's text, including
                        // empty text for null columns.
                        statisResult.constructConData.Zdgzqy = dttemp.Rows[0]["ZDGZQY"].ToString();
                        statisResult.constructConData.Kgzs = dttemp.Rows[0]["KGZS"].ToString();
                        statisResult.constructConData.Wwg = dttemp.Rows[0]["WWG"].ToString();
                        statisResult.constructConData.Ywg = dttemp.Rows[0]["YWG"].ToString();
                        statisResult.constructConData.Dsfph = dttemp.Rows[0]["DSFPH"].ToString();
                        statisResult.constructConData.Lxd = dttemp.Rows[0]["LXD"].ToString();
                        statisResult.constructConData.Gjzs = dttemp.Rows[0]["GJZS"].ToString();
                        statisResult.constructConData.Xys = dttemp.Rows[0]["XYS"].ToString();
                        statisResult.constructConData.Ysqll = dttemp.Rows[0]["YSQLL"].ToString();
                        statisResult.constructConData.Cq = dttemp.Rows[0]["CQ"].ToString();
                        statisResult.constructConData.Pq = dttemp.Rows[0]["PQ"].ToString();
                        statisResult.constructConData.Xcjd = dttemp.Rows[0]["XCJD"].ToString();

                        // The pipe-device values are, like the construction block, passed through
                        // as text with no subtotal or total computed from them.
                        statisResult.pipeDeviceConData.Szxcs = dttemp.Rows[0]["SZXCS"].ToString();
                        statisResult.pipeDeviceConData.Yjcs = dttemp.Rows[0]["YJCS"].ToString();
                        statisResult.pipeDeviceConData.Tyq = dttemp.Rows[0]["TYQ"].ToString();
                        statisResult.pipeDeviceConData.Bzt = dttemp.Rows[0]["BZT"].ToString();
                        statisResult.pipeDeviceConData.Bzz = dttemp.Rows[0]["BZZ"].ToString();
                        statisResult.pipeDeviceConData.Fmj = dttemp.Rows[0]["FMJ"].ToString();
                        statisResult.pipeDeviceConData.Fsj = dttemp.Rows[0]["FSJ"].ToString();
                        statisResult.pipeDeviceConData.Sj = dttemp.Rows[0]["SJ"].ToString();
                        statisResult.pipeDeviceConData.Csj = dttemp.Rows[0]["CSJ"].ToString();


                        // The leak grid has two more columns than the patrol grid. The database
                        // columns JZJCZYA and JZJCDY are stored in the CszyA and Csdy fields.
                        statisResult.leakGeneralData.GG_Gy = dttemp.Rows[0]["JL_GG_GY"].ToString();
                        // The leak GG row has seven values, and all seven feed GG_Xj below. The
                        // first five also feed the leak HZ column totals with the same names as in
                        // the patrol grid.
                        statisResult.leakGeneralData.GG_Cgy = dttemp.Rows[0]["JL_GG_CGY"].ToString();
                        statisResult.leakGeneralData.GG_ZyA = dttemp.Rows[0]["JL_GG_ZYA"].ToString();
                        statisResult.leakGeneralData.GG_ZyB = dttemp.Rows[0]["JL_GG_ZYB"].ToString();
                        statisResult.leakGeneralData.GG_Dy = dttemp.Rows[0]["JL_GG_DY"].ToString();
                        // These two extra values count in the row subtotal and also, through
                        // HZ_CszyA and HZ_Csdy, in the leak grand total.
                        statisResult.leakGeneralData.GG_CszyA = dttemp.Rows[0]["JL_GG_JZJCZYA"].ToString();
                        statisResult.leakGeneralData.GG_Csdy = dttemp.Rows[0]["JL_GG_JZJCDY"].ToString();

                        // The PE leak row follows the same seven-column layout as GG, in the same
                        // order of database columns.
                        statisResult.leakGeneralData.PE_Gy = dttemp.Rows[0]["JL_PE_GY"].ToString();
                        statisResult.leakGeneralData.PE_Cgy = dttemp.Rows[0]["JL_PE_CGY"].ToString();
                        statisResult.leakGeneralData.PE_ZyA = dttemp.Rows[0]["JL_PE_ZYA"].ToString();
                        statisResult.leakGeneralData.PE_ZyB = dttemp.Rows[0]["JL_PE_ZYB"].ToString();
                        statisResult.leakGeneralData.PE_Dy = dttemp.Rows[0]["JL_PE_DY"].ToString();
                        statisResult.leakGeneralData.PE_CszyA = dttemp.Rows[0]["JL_PE_JZJCZYA"].ToString();
                        statisResult.leakGeneralData.PE_Csdy = dttemp.Rows[0]["JL_PE_JZJCDY"].ToString();

                        // The QT leak row follows the same seven-column layout and feeds QT_Xj and
                        // each leak column total.
                        statisResult.leakGeneralData.QT_Gy = dttemp.Rows[0]["JL_QT_GY"].ToString();
                        statisResult.leakGeneralData.QT_Cgy = dttemp.Rows[0]["JL_QT_CGY"].ToString();
                        statisResult.leakGeneralData.QT_ZyA = dttemp.Rows[0]["JL_QT_ZYA"].ToString();
                        statisResult.leakGeneralData.QT_ZyB = dttemp.Rows[0]["JL_QT_ZYB"].ToString();
                        statisResult.leakGeneralData.QT_Dy = dttemp.Rows[0]["JL_QT_DY"].ToString();
                        statisResult.leakGeneralData.QT_CszyA = dttemp.Rows[0]["JL_QT_JZJCZYA"].ToString();
                        statisResult.leakGeneralData.QT_Csdy = dttemp.Rows[0]["JL_QT_JZJCDY"].ToString();

                        // The HKZT leak row follows the same seven-column layout and feeds HKZT_Xj
                        // and each leak column total.
                        statisResult.leakGeneralData.HKZT_Gy = dttemp.Rows[0]["JL_HKZT_GY"].ToString();
                        statisResult.leakGeneralData.HKZT_Cgy = dttemp.Rows[0]["JL_HKZT_CGY"].ToString();
                        statisResult.leakGeneralData.HKZT_ZyA = dttemp.Rows[0]["JL_HKZT_ZYA"].ToString();
                        statisResult.leakGeneralData.HKZT_ZyB = dttemp.Rows[0]["JL_HKZT_ZYB"].ToString();
                        statisResult.leakGeneralData.HKZT_Dy = dttemp.Rows[0]["JL_HKZT_DY"].ToString();
                        statisResult.leakGeneralData.HKZT_CszyA = dttemp.Rows[0]["JL_HKZT_JZJCZYA"].ToString();
                        statisResult.leakGeneralData.HKZT_Csdy = dttemp.Rows[0]["JL_HKZT_JZJCDY"].ToString();

                        // DX is the fifth and last row added into every leak column total,
                        // including HZ_CszyA and HZ_Csdy.
                        statisResult.leakGeneralData.DX_Gy = dttemp.Rows[0]["JL_DX_GY"].ToString();
                        statisResult.leakGeneralData.DX_Cgy = dttemp.Rows[0]["JL_DX_CGY"].ToString();
                        statisResult.leakGeneralData.DX_ZyA = dttemp.Rows[0]["JL_DX_ZYA"].ToString();
                        statisResult.leakGeneralData.DX_ZyB = dttemp.Rows[0]["JL_DX_ZYB"].ToString();
                        statisResult.leakGeneralData.DX_Dy = dttemp.Rows[0]["JL_DX_DY"].ToString();
                        statisResult.leakGeneralData.DX_CszyA = dttemp.Rows[0]["JL_DX_JZJCZYA"].ToString();
                        statisResult.leakGeneralData.DX_Csdy = dttemp.Rows[0]["JL_DX_JZJCDY"].ToString();

                        // ZJ, TB and XLDJKS share the seven leak columns. Only the ZJ row gets a
                        // subtotal below.
                        statisResult.leakStatisData.ZJ_Gy = dttemp.Rows[0]["ZJ_GY"].ToString();
                        // The ZJ values are copied here and later summed into ZJ_Xj. The leak
                        // statistics block gets no column totals.
                        statisResult.leakStatisData.ZJ_Cgy = dttemp.Rows[0]["ZJ_CGY"].ToString();
                        statisResult.leakStatisData.ZJ_ZyA = dttemp.Rows[0]["ZJ_ZYA"].ToString();
                        statisResult.leakStatisData.ZJ_ZyB = dttemp.Rows[0]["ZJ_ZYB"].ToString();
                        statisResult.leakStatisData.ZJ_Dy = dttemp.Rows[0]["ZJ_DY"].ToString();
                        statisResult.leakStatisData.ZJ_CszyA = dttemp.Rows[0]["ZJ_JZJCZYA"].ToString();
                        statisResult.leakStatisData.ZJ_Csdy = dttemp.Rows[0]["ZJ_JZJCDY"].ToString();

                        // The TB row is copied but never summed, so TB_Xj keeps its initial value
                        // whatever these numbers are.
                        statisResult.leakStatisData.TB_Gy = dttemp.Rows[0]["TB_GY"].ToString();
                        statisResult.leakStatisData.TB_Cgy = dttemp.Rows[0]["TB_CGY"].ToString();
                        statisResult.leakStatisData.TB_ZyA = dttemp.Rows[0]["TB_ZYA"].ToString();
                        statisResult.leakStatisData.TB_ZyB = dttemp.Rows[0]["TB_ZYB"].ToString();
                        statisResult.leakStatisData.TB_Dy = dttemp.Rows[0]["TB_DY"].ToString();
                        statisResult.leakStatisData.TB_CszyA = dttemp.Rows[0]["TB_JZJCZYA"].ToString();
                        statisResult.leakStatisData.TB_Csdy = dttemp.Rows[0]["TB_JZJCDY"].ToString();

                        // The XLDJKS row is copied but never summed either, so it has no computed
                        // subtotal.
                        statisResult.leakStatisData.XLDJKS_Gy = dttemp.Rows[0]["XLDJKS_GY"].ToString();
                        statisResult.leakStatisData.XLDJKS_Cgy = dttemp.Rows[0]["XLDJKS_CGY"].ToString();
                        statisResult.leakStatisData.XLDJKS_ZyA = dttemp.Rows[0]["XLDJKS_ZYA"].ToString();
                        statisResult.leakStatisData.XLDJKS_ZyB = dttemp.Rows[0]["XLDJKS_ZYB"].ToString();
                        statisResult.leakStatisData.XLDJKS_Dy = dttemp.Rows[0]["XLDJKS_DY"].ToString();
                        statisResult.leakStatisData.XLDJKS_CszyA = dttemp.Rows[0]["XLDJKS_JZJCZYA"].ToString();
                        statisResult.leakStatisData.XLDJKS_Csdy = dttemp.Rows[0]["XLDJKS_JZJCDY"].ToString();

                        // Each leak-type row uses the same seven columns: Jk, Fs, Bjycj, Fm, Sj,
                        // Fsj and Qt. Both the row subtotals and the HZ column totals depend on
                        // this layout.
                        statisResult.leakageTypeData.GG_Jk = dttemp.Rows[0]["GG_JK"].ToString();
                        // The GG leak-type row has seven values that feed GG_Xj. GG_Xj in turn
                        // feeds the leak-type grand total HZ_Xj.
                        statisResult.leakageTypeData.GG_Fs = dttemp.Rows[0]["GG_FS"].ToString();
                        statisResult.leakageTypeData.GG_Bjycj = dttemp.Rows[0]["GG_BJYCJ"].ToString();
                        statisResult.leakageTypeData.GG_Fm = dttemp.Rows[0]["GG_FM"].ToString();
                        statisResult.leakageTypeData.GG_Sj = dttemp.Rows[0]["GG_SJ"].ToString();
                        statisResult.leakageTypeData.GG_Fsj = dttemp.Rows[0]["GG_FSJ"].ToString();
                        statisResult.leakageTypeData.GG_Qt = dttemp.Rows[0]["GG_QT"].ToString();

                        // The PE leak-type row uses the same seven columns. Each value is also the
                        // second term of its HZ column total.
                        statisResult.leakageTypeData.PE_Jk = dttemp.Rows[0]["PE_JK"].ToString();
                        statisResult.leakageTypeData.PE_Fs = dttemp.Rows[0]["PE_FS"].ToString();
                        statisResult.leakageTypeData.PE_Bjycj = dttemp.Rows[0]["PE_BJYCJ"].ToString();
                        statisResult.leakageTypeData.PE_Fm = dttemp.Rows[0]["PE_FM"].ToString();
                        statisResult.leakageTypeData.PE_Sj = dttemp.Rows[0]["PE_SJ"].ToString();
                        statisResult.leakageTypeData.PE_Fsj = dttemp.Rows[0]["PE_FSJ"].ToString();
                        statisResult.leakageTypeData.PE_Qt = dttemp.Rows[0]["PE_QT"].ToString();

                        // The QT leak-type row uses the same seven columns and feeds QT_Xj.
                        statisResult.leakageTypeData.QT_Jk = dttemp.Rows[0]["QT_JK"].ToString();
                        statisResult.leakageTypeData.QT_Fs = dttemp.Rows[0]["QT_FS"].ToString();
                        statisResult.leakageTypeData.QT_Bjycj = dttemp.Rows[0]["QT_BJYCJ"].ToString();
                        statisResult.leakageTypeData.QT_Fm = dttemp.Rows[0]["QT_FM"].ToString();
                        statisResult.leakageTypeData.QT_Sj = dttemp.Rows[0]["QT_SJ"].ToString();
                        statisResult.leakageTypeData.QT_Fsj = dttemp.Rows[0]["QT_FSJ"].ToString();
                        statisResult.leakageTypeData.QT_Qt = dttemp.Rows[0]["QT_QT"].ToString();

                        // The HKZT leak-type row uses the same seven columns and feeds HKZT_Xj.
                        statisResult.leakageTypeData.HKZT_Jk = dttemp.Rows[0]["HKZT_JK"].ToString();
                        statisResult.leakageTypeData.HKZT_Fs = dttemp.Rows[0]["HKZT_FS"].ToString();
                        statisResult.leakageTypeData.HKZT_Bjycj = dttemp.Rows[0]["HKZT_BJYCJ"].ToString();
                        statisResult.leakageTypeData.HKZT_Fm = dttemp.Rows[0]["HKZT_FM"].ToString();
                        statisResult.leakageTypeData.HKZT_Sj = dttemp.Rows[0]["HKZT_SJ"].ToString();
                        statisResult.leakageTypeData.HKZT_Fsj = dttemp.Rows[0]["HKZT_FSJ"].ToString();
                        statisResult.leakageTypeData.HKZT_Qt = dttemp.Rows[0]["HKZT_QT"].ToString();

                        // DX is the last row added into each leak-type column total and into HZ_Xj
                        // through DX_Xj.
                        statisResult.leakageTypeData.DX_Jk = dttemp.Rows[0]["DX_JK"].ToString();
                        statisResult.leakageTypeData.DX_Fs = dttemp.Rows[0]["DX_FS"].ToString();
                        statisResult.leakageTypeData.DX_Bjycj = dttemp.Rows[0]["DX_BJYCJ"].ToString();
                        statisResult.leakageTypeData.DX_Fm = dttemp.Rows[0]["DX_FM"].ToString();
                        statisResult.leakageTypeData.DX_Sj = dttemp.Rows[0]["DX_SJ"].ToString();
                        statisResult.leakageTypeData.DX_Fsj = dttemp.Rows[0]["DX_FSJ"].ToString();
                        statisResult.leakageTypeData.DX_Qt = dttemp.Rows[0]["DX_QT"].ToString();

                        // The repair row has no Cgy column, so its subtotal below adds only four
                        // values.
                        statisResult.projectRepairData.JLS_Gy = dttemp.Rows[0]["JLS_GY"].ToString();
                        // Only JLS_Gy, JLS_ZyA, JLS_ZyB and JLS_Dy are read for the repair block.
                        // They are the four terms of JLS_Xj.
                        statisResult.projectRepairData.JLS_ZyA = dttemp.Rows[0]["JLS_ZYA"].ToString();
                        statisResult.projectRepairData.JLS_ZyB = dttemp.Rows[0]["JLS_ZYB"].ToString();
                        statisResult.projectRepairData.JLS_Dy = dttemp.Rows[0]["JLS_DY"].ToString();

                        #region 结果合计
                        //巡视工作--处理
                        double tempSum = DBTool.ToDouble(statisResult.patrolGeneralData.GG_Gy) + DBTool.ToDouble(statisResult.patrolGeneralData.GG_Cgy) + DBTool.ToDouble(statisResult.patrolGeneralData.GG_ZyA) + DBTool.ToDouble(statisResult.patrolGeneralData.GG_ZyB) + DBTool.ToDouble(statisResult.patrolGeneralData.GG_Dy);
                        // A subtotal is written only when the sum is above zero. A zero or
                        // negative sum leaves Xj at its initial value instead of writing "0". For
                        // example, a GG row of 3, 0, 2, 1, 4 gives GG_Xj = "10".
                        if (tempSum > 0)
                        {
                            // The sum is stored as text through the double's ToString, using the
                            // current culture. Whole numbers have no decimal part, so 10.0 becomes
                            // "10"; fractional inputs such as 1.5 and 2 give "3.5".
                            statisResult.patrolGeneralData.GG_Xj = tempSum.ToString();
                        }
                        // tempSum is reused for every row subtotal. Each sum recomputes it from
                        // scratch, so the order of these blocks does not matter.
                        tempSum = DBTool.ToDouble(statisResult.patrolGeneralData.PE_Gy) + DBTool.ToDouble(statisResult.patrolGeneralData.PE_Cgy) + DBTool.ToDouble(statisResult.patrolGeneralData.PE_ZyA) + DBTool.ToDouble(statisResult.patrolGeneralData.PE_ZyB) + DBTool.ToDouble(statisResult.patrolGeneralData.PE_Dy);
                        // The same positive-only rule applies to the PE row. For example, values
                        // of 0, 0, 0, 0, 0 leave PE_Xj unset rather than writing "0".
                        if (tempSum > 0)
                        {
                            statisResult.patrolGeneralData.PE_Xj = tempSum.ToString();
                        }
                        tempSum = DBTool.ToDouble(statisResult.patrolGeneralData.QT_Gy) + DBTool.ToDouble(statisResult.patrolGeneralData.QT_Cgy) + DBTool.ToDouble(statisResult.patrolGeneralData.QT_ZyA) + DBTool.ToDouble(statisResult.patrolGeneralData.QT_ZyB) + DBTool.ToDouble(statisResult.patrolGeneralData.QT_Dy);
                        // The QT row subtotal is written only when positive, like the other patrol
                        // rows.
                        if (tempSum > 0)
                        {
                            statisResult.patrolGeneralData.QT_Xj = tempSum.ToString();
                        }
                        tempSum = DBTool.ToDouble(statisResult.patrolGeneralData.HKZT_Gy) + DBTool.ToDouble(statisResult.patrolGeneralData.HKZT_Cgy) + DBTool.ToDouble(statisResult.patrolGeneralData.HKZT_ZyA) + DBTool.ToDouble(statisResult.patrolGeneralData.HKZT_ZyB) + DBTool.ToDouble(statisResult.patrolGeneralData.HKZT_Dy);
                        // The HKZT row subtotal is written only when positive, like the other
                        // patrol rows.
                        if (tempSum > 0)
                        {
                            statisResult.patrolGeneralData.HKZT_Xj = tempSum.ToString();
                        }
                        tempSum = DBTool.ToDouble(statisResult.patrolGeneralData.DX_Gy) + DBTool.ToDouble(statisResult.patrolGeneralData.DX_Cgy) + DBTool.ToDouble(statisResult.patrolGeneralData.DX_ZyA) + DBTool.ToDouble(statisResult.patrolGeneralData.DX_ZyB) + DBTool.ToDouble(statisResult.patrolGeneralData.DX_Dy);
                        // The DX row subtotal is written only when positive. It is the last of the
                        // five patrol row subtotals.
                        if (tempSum > 0)
                        {
                            statisResult.patrolGeneralData.DX_Xj = tempSum.ToString();
                        }

                        // Column totals add one column down the five pipe rows. For example, Gy
                        // values of 1, 2, 0, 0, 3 give HZ_Gy = "6".
                        double gySum = DBTool.ToDouble(statisResult.patrolGeneralData.GG_Gy) + DBTool.ToDouble(statisResult.patrolGeneralData.PE_Gy) + DBTool.ToDouble(statisResult.patrolGeneralData.QT_Gy) + DBTool.ToDouble(statisResult.patrolGeneralData.HKZT_Gy) + DBTool.ToDouble(statisResult.patrolGeneralData.DX_Gy);
                        // The five column-sum variables are declared here. They are reused later
                        // for the leak grid, each after being reassigned.
                        if (gySum > 0)
                        {
                            statisResult.patrolGeneralData.HZ_Gy = gySum.ToString();
                        }
                        double cgySum = DBTool.ToDouble(statisResult.patrolGeneralData.GG_Cgy) + DBTool.ToDouble(statisResult.patrolGeneralData.PE_Cgy) + DBTool.ToDouble(statisResult.patrolGeneralData.QT_Cgy) + DBTool.ToDouble(statisResult.patrolGeneralData.HKZT_Cgy) + DBTool.ToDouble(statisResult.patrolGeneralData.DX_Cgy);
                        // The Cgy column total adds the second column of all five patrol rows and
                        // is written only when positive.
                        if (cgySum > 0)
                        {
                            statisResult.patrolGeneralData.HZ_Cgy = cgySum.ToString();
                        }
                        double zyaSum = DBTool.ToDouble(statisResult.patrolGeneralData.GG_ZyA) + DBTool.ToDouble(statisResult.patrolGeneralData.PE_ZyA) + DBTool.ToDouble(statisResult.patrolGeneralData.QT_ZyA) + DBTool.ToDouble(statisResult.patrolGeneralData.HKZT_ZyA) + DBTool.ToDouble(statisResult.patrolGeneralData.DX_ZyA);
                        // The ZyA column total follows the same rule: five rows, written only when
                        // positive.
                        if (zyaSum > 0)
                        {
                            statisResult.patrolGeneralData.HZ_ZyA = zyaSum.ToString();
                        }
                        double zybSum = DBTool.ToDouble(statisResult.patrolGeneralData.GG_ZyB) + DBTool.ToDouble(statisResult.patrolGeneralData.PE_ZyB) + DBTool.ToDouble(statisResult.patrolGeneralData.QT_ZyB) + DBTool.ToDouble(statisResult.patrolGeneralData.HKZT_ZyB) + DBTool.ToDouble(statisResult.patrolGeneralData.DX_ZyB);
                        // The ZyB column total follows the same rule: five rows, written only when
                        // positive.
                        if (zybSum > 0)
                        {
                            statisResult.patrolGeneralData.HZ_ZyB = zybSum.ToString();
                        }
                        double dySum = DBTool.ToDouble(statisResult.patrolGeneralData.GG_Dy) + DBTool.ToDouble(statisResult.patrolGeneralData.PE_Dy) + DBTool.ToDouble(statisResult.patrolGeneralData.QT_Dy) + DBTool.ToDouble(statisResult.patrolGeneralData.HKZT_Dy) + DBTool.ToDouble(statisResult.patrolGeneralData.DX_Dy);
                        // The Dy column total is the last of the five patrol column totals that
                        // HZ_Xj reads next.
                        if (dySum > 0)
                        {
                            statisResult.patrolGeneralData.HZ_Dy = dySum.ToString();
                        }
                        // The grand total reads the HZ column totals written just above, so it
                        // must stay after them. A column total left unset because its sum was zero
                        // adds nothing here, provided its initial value converts to 0.
                        double tzxsum = DBTool.ToDouble(statisResult.patrolGeneralData.HZ_Gy) + DBTool.ToDouble(statisResult.patrolGeneralData.HZ_Cgy) + DBTool.ToDouble(statisResult.patrolGeneralData.HZ_ZyA) + DBTool.ToDouble(statisResult.patrolGeneralData.HZ_ZyB) + DBTool.ToDouble(statisResult.patrolGeneralData.HZ_Dy);
                        // This total reads HZ_Gy, HZ_Cgy, HZ_ZyA, HZ_ZyB and HZ_Dy. For example,
                        // column totals of 6, unset, 4, 2 and 3 give HZ_Xj = "15", provided the
                        // unset total converts to 0.
                        if (tzxsum > 0)
                        {
                            statisResult.patrolGeneralData.HZ_Xj = tzxsum.ToString();
                        }

                        //漏点数量--处理
                        tempSum = DBTool.ToDouble(statisResult.leakGeneralData.GG_Gy) + DBTool.ToDouble(statisResult.leakGeneralData.GG_Cgy) + DBTool.ToDouble(statisResult.leakGeneralData.GG_ZyA) + DBTool.ToDouble(statisResult.leakGeneralData.GG_ZyB) + DBTool.ToDouble(statisResult.leakGeneralData.GG_Dy) + DBTool.ToDouble(statisResult.leakGeneralData.GG_CszyA) + DBTool.ToDouble(statisResult.leakGeneralData.GG_Csdy);
                        // The leak row subtotal adds all seven columns. For example, GG values of
                        // 1, 0, 2, 0, 1, 1, 0 give GG_Xj = "5".
                        if (tempSum > 0)
                        {
                            statisResult.leakGeneralData.GG_Xj = tempSum.ToString();
                        }
                        tempSum = DBTool.ToDouble(statisResult.leakGeneralData.PE_Gy) + DBTool.ToDouble(statisResult.leakGeneralData.PE_Cgy) + DBTool.ToDouble(statisResult.leakGeneralData.PE_ZyA) + DBTool.ToDouble(statisResult.leakGeneralData.PE_ZyB) + DBTool.ToDouble(statisResult.leakGeneralData.PE_Dy) + DBTool.ToDouble(statisResult.leakGeneralData.PE_CszyA) + DBTool.ToDouble(statisResult.leakGeneralData.PE_Csdy);
                        // The PE leak subtotal uses the same seven terms and the same
                        // positive-only rule.
                        if (tempSum > 0)
                        {
                            statisResult.leakGeneralData.PE_Xj = tempSum.ToString();
                        }
                        tempSum = DBTool.ToDouble(statisResult.leakGeneralData.QT_Gy) + DBTool.ToDouble(statisResult.leakGeneralData.QT_Cgy) + DBTool.ToDouble(statisResult.leakGeneralData.QT_ZyA) + DBTool.ToDouble(statisResult.leakGeneralData.QT_ZyB) + DBTool.ToDouble(statisResult.leakGeneralData.QT_Dy) + DBTool.ToDouble(statisResult.leakGeneralData.QT_CszyA) + DBTool.ToDouble(statisResult.leakGeneralData.QT_Csdy);
                        // The QT leak subtotal uses the same seven terms and the same
                        // positive-only rule.
                        if (tempSum > 0)
                        {
                            statisResult.leakGeneralData.QT_Xj = tempSum.ToString();
                        }
                        tempSum = DBTool.ToDouble(statisResult.leakGeneralData.HKZT_Gy) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_Cgy) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_ZyA) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_ZyB) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_Dy) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_CszyA) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_Csdy);
                        // The HKZT leak subtotal uses the same seven terms and the same
                        // positive-only rule.
                        if (tempSum > 0)
                        {
                            statisResult.leakGeneralData.HKZT_Xj = tempSum.ToString();
                        }
                        tempSum = DBTool.ToDouble(statisResult.leakGeneralData.DX_Gy) + DBTool.ToDouble(statisResult.leakGeneralData.DX_Cgy) + DBTool.ToDouble(statisResult.leakGeneralData.DX_ZyA) + DBTool.ToDouble(statisResult.leakGeneralData.DX_ZyB) + DBTool.ToDouble(statisResult.leakGeneralData.DX_Dy) + DBTool.ToDouble(statisResult.leakGeneralData.DX_CszyA) + DBTool.ToDouble(statisResult.leakGeneralData.DX_Csdy);
                        // The DX leak subtotal is the last of the five leak row subtotals. None of
                        // them is read by the leak grand total, which uses the HZ column totals
                        // instead.
                        if (tempSum > 0)
                        {
                            statisResult.leakGeneralData.DX_Xj = tempSum.ToString();
                        }

                        // The column-sum variables from the patrol block are reused here. Each one
                        // is reassigned before it is read, so no patrol value carries over.
                        gySum = DBTool.ToDouble(statisResult.leakGeneralData.GG_Gy) + DBTool.ToDouble(statisResult.leakGeneralData.PE_Gy) + DBTool.ToDouble(statisResult.leakGeneralData.QT_Gy) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_Gy) + DBTool.ToDouble(statisResult.leakGeneralData.DX_Gy);
                        // The leak Gy column total adds the Gy values of the five leak rows. For
                        // example, 1, 0, 0, 2, 0 gives HZ_Gy = "3".
                        if (gySum > 0)
                        {
                            statisResult.leakGeneralData.HZ_Gy = gySum.ToString();
                        }
                        cgySum = DBTool.ToDouble(statisResult.leakGeneralData.GG_Cgy) + DBTool.ToDouble(statisResult.leakGeneralData.PE_Cgy) + DBTool.ToDouble(statisResult.leakGeneralData.QT_Cgy) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_Cgy) + DBTool.ToDouble(statisResult.leakGeneralData.DX_Cgy);
                        // The leak Cgy column total follows the same five-row, positive-only rule.
                        if (cgySum > 0)
                        {
                            statisResult.leakGeneralData.HZ_Cgy = cgySum.ToString();
                        }
                        zyaSum = DBTool.ToDouble(statisResult.leakGeneralData.GG_ZyA) + DBTool.ToDouble(statisResult.leakGeneralData.PE_ZyA) + DBTool.ToDouble(statisResult.leakGeneralData.QT_ZyA) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_ZyA) + DBTool.ToDouble(statisResult.leakGeneralData.DX_ZyA);
                        // The leak ZyA column total follows the same five-row, positive-only rule.
                        if (zyaSum > 0)
                        {
                            statisResult.leakGeneralData.HZ_ZyA = zyaSum.ToString();
                        }
                        zybSum = DBTool.ToDouble(statisResult.leakGeneralData.GG_ZyB) + DBTool.ToDouble(statisResult.leakGeneralData.PE_ZyB) + DBTool.ToDouble(statisResult.leakGeneralData.QT_ZyB) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_ZyB) + DBTool.ToDouble(statisResult.leakGeneralData.DX_ZyB);
                        // The leak ZyB column total follows the same five-row, positive-only rule.
                        if (zybSum > 0)
                        {
                            statisResult.leakGeneralData.HZ_ZyB = zybSum.ToString();
                        }
                        dySum = DBTool.ToDouble(statisResult.leakGeneralData.GG_Dy) + DBTool.ToDouble(statisResult.leakGeneralData.PE_Dy) + DBTool.ToDouble(statisResult.leakGeneralData.QT_Dy) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_Dy) + DBTool.ToDouble(statisResult.leakGeneralData.DX_Dy);
                        // The leak Dy column total follows the same five-row, positive-only rule.
                        if (dySum > 0)
                        {
                            statisResult.leakGeneralData.HZ_Dy = dySum.ToString();
                        }
                        // These two totals cover only the extra leak columns. They have no
                        // counterpart in the patrol grid.
                        double xcyasum = DBTool.ToDouble(statisResult.leakGeneralData.GG_CszyA) + DBTool.ToDouble(statisResult.leakGeneralData.PE_CszyA) + DBTool.ToDouble(statisResult.leakGeneralData.QT_CszyA) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_CszyA) + DBTool.ToDouble(statisResult.leakGeneralData.DX_CszyA);
                        // This adds the CszyA value of each of the five leak rows. For example, 0,
                        // 1, 0, 0, 2 gives HZ_CszyA = "3".
                        if (xcyasum > 0)
                        {
                            statisResult.leakGeneralData.HZ_CszyA = xcyasum.ToString();
                        }
                        double xcdysum = DBTool.ToDouble(statisResult.leakGeneralData.GG_Csdy) + DBTool.ToDouble(statisResult.leakGeneralData.PE_Csdy) + DBTool.ToDouble(statisResult.leakGeneralData.QT_Csdy) + DBTool.ToDouble(statisResult.leakGeneralData.HKZT_Csdy) + DBTool.ToDouble(statisResult.leakGeneralData.DX_Csdy);
                        // This adds the Csdy value of each of the five leak rows. It is the
                        // seventh and last column total read by the leak grand total.
                        if (xcdysum > 0)
                        {
                            statisResult.leakGeneralData.HZ_Csdy = xcdysum.ToString();
                        }
                        // This total is built from the HZ_Gy through HZ_Csdy totals computed above,
                        // so it must run after them.
                        tzxsum = DBTool.ToDouble(statisResult.leakGeneralData.HZ_Gy) + DBTool.ToDouble(statisResult.leakGeneralData.HZ_Cgy) + DBTool.ToDouble(statisResult.leakGeneralData.HZ_ZyA) + DBTool.ToDouble(statisResult.leakGeneralData.HZ_ZyB) + DBTool.ToDouble(statisResult.leakGeneralData.HZ_Dy) + DBTool.ToDouble(statisResult.leakGeneralData.HZ_CszyA) + DBTool.ToDouble(statisResult.leakGeneralData.HZ_Csdy);
                        // For example, leak column totals of 3, 0, 1, 0, 2, 3 and 1 sum to 10, so
                        // HZ_Xj = "10". Any total left unset adds nothing, provided its initial
                        // value converts to 0.
                        if (tzxsum > 0)
                        {
                            statisResult.leakGeneralData.HZ_Xj = tzxsum.ToString();
                        }

                        //漏点统计--处理
                        tempSum = DBTool.ToDouble(statisResult.leakStatisData.ZJ_Gy) + DBTool.ToDouble(statisResult.leakStatisData.ZJ_Cgy) + DBTool.ToDouble(statisResult.leakStatisData.ZJ_ZyA) + DBTool.ToDouble(statisResult.leakStatisData.ZJ_ZyB) + DBTool.ToDouble(statisResult.leakStatisData.ZJ_Dy) + DBTool.ToDouble(statisResult.leakStatisData.ZJ_CszyA) + DBTool.ToDouble(statisResult.leakStatisData.ZJ_Csdy);
                        // Only the ZJ row of the leak statistics is summed across its seven
                        // columns.
                        if (tempSum > 0)
                        {
                            // For example, ZJ values of 2, 1, 0, 0, 3, 0, 1 give ZJ_Xj = "7".
                            statisResult.leakStatisData.ZJ_Xj = tempSum.ToString();
                        }

                        //漏点类型--处理
                        tempSum = DBTool.ToDouble(statisResult.leakageTypeData.GG_Jk) + DBTool.ToDouble(statisResult.leakageTypeData.GG_Fs) + DBTool.ToDouble(statisResult.leakageTypeData.GG_Bjycj) + DBTool.ToDouble(statisResult.leakageTypeData.GG_Fm) + DBTool.ToDouble(statisResult.leakageTypeData.GG_Sj) + DBTool.ToDouble(statisResult.leakageTypeData.GG_Fsj) + DBTool.ToDouble(statisResult.leakageTypeData.GG_Qt);
                        // Leak-type subtotals must be written before HZ_Xj below, because that
                        // total adds these Xj values rather than the raw counts.
                        if (tempSum > 0)
                        {
                            // For example, GG leak-type counts of 1, 0, 2, 0, 0, 1, 0 give GG_Xj =
                            // "4".
                            statisResult.leakageTypeData.GG_Xj = tempSum.ToString();
                        }
                        tempSum = DBTool.ToDouble(statisResult.leakageTypeData.PE_Jk) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Fs) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Bjycj) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Fm) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Sj) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Fsj) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Qt);
                        if (tempSum > 0)
                        {
                            // The PE leak-type subtotal uses the same seven terms and is written
                            // only when positive.
                            statisResult.leakageTypeData.PE_Xj = tempSum.ToString();
                        }
                        tempSum = DBTool.ToDouble(statisResult.leakageTypeData.QT_Jk) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Fs) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Bjycj) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Fm) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Sj) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Fsj) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Qt);
                        if (tempSum > 0)
                        {
                            // The QT leak-type subtotal uses the same seven terms and is written
                            // only when positive.
                            statisResult.leakageTypeData.QT_Xj = tempSum.ToString();
                        }
                        tempSum = DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Jk) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Fs) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Bjycj) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Fm) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Sj) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Fsj) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Qt);
                        if (tempSum > 0)
                        {
                            // The HKZT leak-type subtotal uses the same seven terms and is written
                            // only when positive.
                            statisResult.leakageTypeData.HKZT_Xj = tempSum.ToString();
                        }
                        tempSum = DBTool.ToDouble(statisResult.leakageTypeData.DX_Jk) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Fs) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Bjycj) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Fm) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Sj) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Fsj) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Qt);
                        if (tempSum > 0)
                        {
                            // The DX leak-type subtotal is the last of the five subtotals that
                            // xjSum adds below.
                            statisResult.leakageTypeData.DX_Xj = tempSum.ToString();
                        }

                        // The leak-type column totals read only the raw counts, not the Xj
                        // subtotals just written. Only HZ_Xj depends on the subtotals, so only it
                        // must come after them.
                        double jkSum = DBTool.ToDouble(statisResult.leakageTypeData.GG_Jk) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Jk) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Jk) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Jk) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Jk);
                        if (jkSum > 0)
                        {
                            statisResult.leakageTypeData.HZ_Jk = jkSum.ToString();
                        }
                        // The Fs column total adds the five Fs values and is written only when
                        // positive.
                        double fsSum = DBTool.ToDouble(statisResult.leakageTypeData.GG_Fs) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Fs) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Fs) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Fs) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Fs);
                        if (fsSum > 0)
                        {
                            statisResult.leakageTypeData.HZ_Fs = fsSum.ToString();
                        }
                        // The Bjycj column total adds the five Bjycj values and is written only
                        // when positive.
                        double bjSum = DBTool.ToDouble(statisResult.leakageTypeData.GG_Bjycj) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Bjycj) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Bjycj) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Bjycj) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Bjycj);
                        if (bjSum > 0)
                        {
                            statisResult.leakageTypeData.HZ_Bjycj = bjSum.ToString();
                        }
                        // The Fm column total adds the five Fm values and is written only when
                        // positive.
                        double fmSum = DBTool.ToDouble(statisResult.leakageTypeData.GG_Fm) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Fm) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Fm) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Fm) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Fm);
                        if (fmSum > 0)
                        {
                            statisResult.leakageTypeData.HZ_Fm = fmSum.ToString();
                        }
                        // The Sj column total adds the five Sj values and is written only when
                        // positive.
                        double sjSum = DBTool.ToDouble(statisResult.leakageTypeData.GG_Sj) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Sj) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Sj) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Sj) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Sj);
                        if (sjSum > 0)
                        {
                            statisResult.leakageTypeData.HZ_Sj = sjSum.ToString();
                        }
                        // The Fsj column total adds the five Fsj values and is written only when
                        // positive.
                        double fsjSum = DBTool.ToDouble(statisResult.leakageTypeData.GG_Fsj) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Fsj) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Fsj) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Fsj) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Fsj);
                        if (fsjSum > 0)
                        {
                            statisResult.leakageTypeData.HZ_Fsj = fsjSum.ToString();
                        }
                        // The Qt column total adds the QT_Qt value along with the other four rows'
                        // Qt values.
                        double qtSum = DBTool.ToDouble(statisResult.leakageTypeData.GG_Qt) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Qt) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Qt) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Qt) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Qt);
                        if (qtSum > 0)
                        {
                            statisResult.leakageTypeData.HZ_Qt = qtSum.ToString();
                        }
                        // The grand total is the sum of the row subtotals. It therefore equals the
                        // sum of the HZ column totals only when every row subtotal was written,
                        // that is, when each was above zero.
                        double xjSum = DBTool.ToDouble(statisResult.leakageTypeData.GG_Xj) + DBTool.ToDouble(statisResult.leakageTypeData.PE_Xj) + DBTool.ToDouble(statisResult.leakageTypeData.QT_Xj) + DBTool.ToDouble(statisResult.leakageTypeData.HKZT_Xj) + DBTool.ToDouble(statisResult.leakageTypeData.DX_Xj);
                        // For example, subtotals of GG_Xj 4, PE_Xj unset, QT_Xj 1, HKZT_Xj unset
                        // and DX_Xj 2 give HZ_Xj = "7". This assumes the unset values convert to
                        // 0.
                        if (xjSum > 0)
                        {
                            statisResult.leakageTypeData.HZ_Xj = xjSum.ToString();
                        }

                        //项目维修--处理
                        tempSum = DBTool.ToDouble(statisResult.projectRepairData.JLS_Gy) + DBTool.ToDouble(statisResult.projectRepairData.JLS_ZyA) + DBTool.ToDouble(statisResult.projectRepairData.JLS_ZyB) + DBTool.ToDouble(statisResult.projectRepairData.JLS_Dy);
                        // The four repair values are added. For example, 2, 0, 1 and 3 give JLS_Xj
                        // = "6", and a total of zero leaves JLS_Xj unset.
                        if (tempSum > 0)
                        {
                            statisResult.projectRepairData.JLS_Xj = tempSum.ToString();
                        }
                        #endregion
                    }
                    else
                    {
                        // With no saved figures for the month, the team name is read from the
                        // group table by the same department number. All other fields stay
                        // unfilled.
                        sql = string.Format(@"select 名称 from FLOW_GROUPS where 机构ID={0}", departNo);
                        // If the query or the ToString call throws, the catch block below logs it
                        // and team keeps its initial value.
                        statisResult.team = DatabaseHelper.Instance.ExecuteScalar(sql).ToString();
                    }
                }
            }
            catch (Exception exp)
            {
                // Any failure, such as a month that cannot be parsed or a missing column, is
                // logged with its message and the current time. The partly filled result is still
                // returned.
                WriteTextLog(exp.Message + "-月报表结果查询--Error", DateTime.Now);
            }
            // This return is reached on every path. Rejected input returns an unfilled result, a
            // month with no saved row returns one with only team set, and an exception returns
            // whatever was filled before it.
            return statisResult;
        }
        #endregion

    }
}
