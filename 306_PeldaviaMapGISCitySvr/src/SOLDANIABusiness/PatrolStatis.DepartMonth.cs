/*
 * Builds a department's monthly patrol report as a PatrolStatisDataResult. It turns the month
 * string into a year and month and reads that month's saved row from CIV_REPORT_PATROLSTATISTICS.
 * It copies each column's text into the result's sections, then derives row subtotals and column
 * totals from those same strings. Department "8" is answered by one aggregate query over three
 * named teams instead of a row of its own. When no row exists, only the team name is looked up in
 * FLOW_GROUPS. Every failure is logged through WriteTextLog, and the partly filled result is still
 * returned rather than an exception being thrown.
 */
using System;
using System.Linq;
using System.Data;
using System.Web.SessionState;
using Peldavia.MapGISCitySvr.SOLDANIA;
using Peldavia.MapGISCitySvr.MIS.Enum;
using System.Linq.Expressions;
using System.ServiceModel.Channels;
using Peldavia.MapGISCitySvr.MIS;
using Robot;
using CityServer.Lawer;

namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    public partial class PatrolStatis
    {
        //部门月报数据获取service
        public PatrolStatisDataResult GetDepartMonthStatisticsData(string departID, string reportMonth)
        {
            // The result is returned even when input is blank, unparsable or the query fails, so
            // callers always get an object whose sections keep their initial values.
            PatrolStatisDataResult result = new PatrolStatisDataResult();
            // Everything that can fail sits inside this try. Convert.ToDateTime throws
            // FormatException on a string that is not a month. A DataRow indexer throws
            // ArgumentException if a named column is missing from the table. ToString on a null
            // scalar throws NullReferenceException. Each of these ends the filling at that point,
            // so sections read earlier keep their values and later ones stay at their initial
            // values.
            try
            {
                // Both inputs are required. If either is null, empty or whitespace, nothing is
                // parsed or queried, and the result comes back with reportMonth, team and every
                // figure at their initial values.
                if (!string.IsNullOrWhiteSpace(departID)&&!string.IsNullOrWhiteSpace(reportMonth))
                {
                    // Accepts "yyyy-MM" or "yyyy/MM" and appends day 1, e.g. "2023/7" becomes
                    // "2023-7-1 00:00:00"; a string that is not a month throws and lands in the
                    // catch below.
                    string temp = reportMonth.Replace('/', '-') + "-1 00:00:00";
                    // Year and month go into both the SQL filter and the displayed caption
                    // "2023年7月", so the two always describe the same month.
                    int year = Convert.ToDateTime(temp).Year;
                    // The month comes from a second parse of the same string, so it always belongs
                    // to the same date as the year. Example: "2023/07" gives temp "2023-07-1
                    // 00:00:00", Year 2023 and Month 7. The day and time only make the string a
                    // full date and are not used.
                    int month = Convert.ToDateTime(temp).Month;
                    result.reportMonth = year + "年" + month + "月";
                    // The special case below compares the raw string, not departNo, so only the
                    // exact text "8" takes the aggregate path. "08" or " 8" also parse to 8 here,
                    // but they then query DEPARTID=8 as a single department.
                    int departNo;
                    // departID is spliced into the SQL text; parsing it as an int first keeps
                    // anything but a number out of the query. On failure the result carries only
                    // reportMonth.
                    if (!int.TryParse(departID, out departNo))
                    {
                        return result;
                    }
                    // Only rows with ISEDIT=1 are read; a month that was never saved with that
                    // flag is treated as having no data and falls to the name-only branch below.
                    string sql = string.Format("select * from CIV_REPORT_PATROLSTATISTICS where DEPARTID={0} and YEAR={1} and MONTH={2} and ISEDIT=1",departNo,year,month);
                    // Department "8" has no saved report of its own: its figures are the sum of
                    // the three patrol teams named in the query, grouped by year and month so one
                    // row comes back.
                    if (departID == "8")
                    {
                        // Every figure column is converted to float before sum (the remark XX_BZ
                        // is taken with max instead), so the totals come back
                        // as floating point and print with ToString (e.g. 3 + 4.5 gives "7.5").
                        // The aggregate has no DEPARTNAME column, which is why the team name is
                        // set by hand for this department. GJZS is summed last but read in the
                        // construction section, so the reads go by column name, not position.
                        sql = string.Format(@"select YEAR
      ,MONTH
      , sum(convert(float,XX_GG_GY)
      ) as XX_GG_GY,sum (convert(float,XX_GG_CGY)
      ) as XX_GG_CGY,sum (convert(float,XX_GG_ZYA)
      ) as XX_GG_ZYA,sum (convert(float,XX_GG_ZYB)
      ) as XX_GG_ZYB,sum (convert(float,XX_GG_DY)
      ) as XX_GG_DY,sum (convert(float,XX_PE_GY)
      ) as XX_PE_GY,sum (convert(float,XX_PE_CGY)
      ) as XX_PE_CGY,sum (convert(float,XX_PE_ZYA)
      ) as XX_PE_ZYA,sum (convert(float,XX_PE_ZYB)
      ) as XX_PE_ZYB,sum (convert(float,XX_PE_DY)
      ) as XX_PE_DY,sum (convert(float,XX_QT_GY)
      ) as XX_QT_GY,sum (convert(float,XX_QT_CGY)
      ) as XX_QT_CGY,sum (convert(float,XX_QT_ZYA)
      ) as XX_QT_ZYA,sum (convert(float,XX_QT_ZYB)
      ) as XX_QT_ZYB,sum (convert(float,XX_QT_DY)
      ) as XX_QT_DY,sum (convert(float,XX_HKZT_GY)
      ) as XX_HKZT_GY,sum (convert(float,XX_HKZT_CGY)
      ) as XX_HKZT_CGY,sum (convert(float,XX_HKZT_ZYA)
      ) as XX_HKZT_ZYA,sum (convert(float,XX_HKZT_ZYB)
      ) as XX_HKZT_ZYB,sum (convert(float,XX_HKZT_DY)
      ) as XX_HKZT_DY,sum (convert(float,XX_DX_GY)
      ) as XX_DX_GY,sum (convert(float,XX_DX_CGY)
      ) as XX_DX_CGY,sum (convert(float,XX_DX_ZYA)
      ) as XX_DX_ZYA,sum (convert(float,XX_DX_ZYB)
      ) as XX_DX_ZYB,sum (convert(float,XX_DX_DY)
      ) as XX_DX_DY,max (XX_BZ
      ) as XX_BZ,sum (convert(float,ZDGZQY)
      ) as ZDGZQY,sum (convert(float,KGZS)
      ) as KGZS,sum (convert(float,WWG)
      ) as WWG,sum (convert(float,YWG)
      ) as YWG,sum (convert(float,DSFPH)
      ) as DSFPH,sum (convert(float,LXD)
      ) as LXD,sum (convert(float,GZS)
      ) as GZS,sum (convert(float,XYS)
      ) as XYS,sum (convert(float,YSQLL)
      ) as YSQLL,sum (convert(float,CQ)
      ) as CQ,sum (convert(float,PQ)
      ) as PQ,sum (convert(float,XCJD)
      ) as XCJD,sum (convert(float,SZXCS)
      ) as SZXCS,sum (convert(float,YJCS)
      ) as YJCS,sum (convert(float,TYQ)
      ) as TYQ,sum (convert(float,BZT)
      ) as BZT,sum (convert(float,BZZ)
      ) as BZZ,sum (convert(float,FMJ)
      ) as FMJ,sum (convert(float,FSJ)
      ) as FSJ,sum (convert(float,SJ)
      ) as SJ,sum (convert(float,CSJ)
      ) as CSJ,sum (convert(float,JL_GG_GY)
      ) as JL_GG_GY,sum (convert(float,JL_GG_CGY)
      ) as JL_GG_CGY,sum (convert(float,JL_GG_ZYA)
      ) as JL_GG_ZYA,sum (convert(float,JL_GG_ZYB)
      ) as JL_GG_ZYB,sum (convert(float,JL_GG_DY)
      ) as JL_GG_DY,sum (convert(float,JL_GG_JZJCZYA)
      ) as JL_GG_JZJCZYA,sum (convert(float,JL_GG_JZJCDY)
      ) as JL_GG_JZJCDY,sum (convert(float,JL_PE_GY)
      ) as JL_PE_GY,sum (convert(float,JL_PE_CGY)
      ) as JL_PE_CGY,sum (convert(float,JL_PE_ZYA)
      ) as JL_PE_ZYA,sum (convert(float,JL_PE_ZYB)
      ) as JL_PE_ZYB,sum (convert(float,JL_PE_DY)
      ) as JL_PE_DY,sum (convert(float,JL_PE_JZJCZYA)
      ) as JL_PE_JZJCZYA,sum (convert(float,JL_PE_JZJCDY)
      ) as JL_PE_JZJCDY,sum (convert(float,JL_QT_GY)
      ) as JL_QT_GY,sum (convert(float,JL_QT_CGY)
      ) as JL_QT_CGY,sum (convert(float,JL_QT_ZYA)
      ) as JL_QT_ZYA,sum (convert(float,JL_QT_ZYB)
      ) as JL_QT_ZYB,sum (convert(float,JL_QT_DY)
      ) as JL_QT_DY,sum (convert(float,JL_QT_JZJCZYA)
      ) as JL_QT_JZJCZYA,sum (convert(float,JL_QT_JZJCDY)
      ) as JL_QT_JZJCDY,sum (convert(float,JL_HKZT_GY)
      ) as JL_HKZT_GY,sum (convert(float,JL_HKZT_CGY)
      ) as JL_HKZT_CGY,sum (convert(float,JL_HKZT_ZYA)
      ) as JL_HKZT_ZYA,sum (convert(float,JL_HKZT_ZYB)
      ) as JL_HKZT_ZYB,sum (convert(float,JL_HKZT_DY)
      ) as JL_HKZT_DY,sum (convert(float,JL_HKZT_JZJCZYA)
      ) as JL_HKZT_JZJCZYA,sum (convert(float,JL_HKZT_JZJCDY)
      ) as JL_HKZT_JZJCDY,sum (convert(float,JL_DX_GY)
      ) as JL_DX_GY,sum (convert(float,JL_DX_CGY)
      ) as JL_DX_CGY,sum (convert(float,JL_DX_ZYA)
      ) as JL_DX_ZYA,sum (convert(float,JL_DX_ZYB)
      ) as JL_DX_ZYB,sum (convert(float,JL_DX_DY)
      ) as JL_DX_DY,sum (convert(float,JL_DX_JZJCZYA)
      ) as JL_DX_JZJCZYA,sum (convert(float,JL_DX_JZJCDY)
      ) as JL_DX_JZJCDY,sum (convert(float,ZJ_GY)
      ) as ZJ_GY,sum (convert(float,ZJ_CGY)
      ) as ZJ_CGY,sum (convert(float,ZJ_ZYA)
      ) as ZJ_ZYA,sum (convert(float,ZJ_ZYB)
      ) as ZJ_ZYB,sum (convert(float,ZJ_DY)
      ) as ZJ_DY,sum (convert(float,ZJ_JZJCZYA)
      ) as ZJ_JZJCZYA,sum (convert(float,ZJ_JZJCDY)
      ) as ZJ_JZJCDY,sum (convert(float,TB_GY)
      ) as TB_GY,sum (convert(float,TB_CGY)
      ) as TB_CGY,sum (convert(float,TB_ZYA)
      ) as TB_ZYA,sum (convert(float,TB_ZYB)
      ) as TB_ZYB,sum (convert(float,TB_DY)
      ) as TB_DY,sum (convert(float,TB_JZJCZYA)
      ) as TB_JZJCZYA,sum (convert(float,TB_JZJCDY)
      ) as TB_JZJCDY,sum (convert(float,XLDJKS_GY)
      ) as XLDJKS_GY,sum (convert(float,XLDJKS_CGY)
      ) as XLDJKS_CGY,sum (convert(float,XLDJKS_ZYA)
      ) as XLDJKS_ZYA,sum (convert(float,XLDJKS_ZYB)
      ) as XLDJKS_ZYB,sum (convert(float,XLDJKS_DY)
      ) as XLDJKS_DY,sum (convert(float,XLDJKS_JZJCZYA)
      ) as XLDJKS_JZJCZYA,sum (convert(float,XLDJKS_JZJCDY)
      ) as XLDJKS_JZJCDY,sum (convert(float,GG_JK)
      ) as GG_JK,sum (convert(float,GG_FS)
      ) as GG_FS,sum (convert(float,GG_BJYCJ)
      ) as GG_BJYCJ,sum (convert(float,GG_FM)
      ) as GG_FM,sum (convert(float,GG_SJ)
      ) as GG_SJ,sum (convert(float,GG_FSJ)
      ) as GG_FSJ,sum (convert(float,GG_QT)
      ) as GG_QT,sum (convert(float,PE_JK)
      ) as PE_JK,sum (convert(float,PE_FS)
      ) as PE_FS,sum (convert(float,PE_BJYCJ)
      ) as PE_BJYCJ,sum (convert(float,PE_FM)
      ) as PE_FM,sum (convert(float,PE_SJ)
      ) as PE_SJ,sum (convert(float,PE_FSJ)
      ) as PE_FSJ,sum (convert(float,PE_QT)
      ) as PE_QT,sum (convert(float,QT_JK)
      ) as QT_JK,sum (convert(float,QT_FS)
      ) as QT_FS,sum (convert(float,QT_BJYCJ)
      ) as QT_BJYCJ,sum (convert(float,QT_FM)
      ) as QT_FM,sum (convert(float,QT_SJ)
      ) as QT_SJ,sum (convert(float,QT_FSJ)
      ) as QT_FSJ,sum (convert(float,QT_QT)
      ) as QT_QT,sum (convert(float,HKZT_JK)
      ) as HKZT_JK,sum (convert(float,HKZT_FS)
      ) as HKZT_FS,sum (convert(float,HKZT_BJYCJ)
      ) as HKZT_BJYCJ,sum (convert(float,HKZT_FM)
      ) as HKZT_FM,sum (convert(float,HKZT_SJ)
      ) as HKZT_SJ,sum (convert(float,HKZT_FSJ)
      ) as HKZT_FSJ,sum (convert(float,HKZT_QT)
      ) as HKZT_QT,sum (convert(float,DX_JK)
      ) as DX_JK,sum (convert(float,DX_FS)
      ) as DX_FS,sum (convert(float,DX_BJYCJ)
      ) as DX_BJYCJ,sum (convert(float,DX_FM)
      ) as DX_FM,sum (convert(float,DX_SJ)
      ) as DX_SJ,sum (convert(float,DX_FSJ)
      ) as DX_FSJ,sum (convert(float,DX_QT)
      ) as DX_QT,sum (convert(float,JLS_GY)
      ) as JLS_GY,sum (convert(float,JLS_ZYA)
      ) as JLS_ZYA,sum (convert(float,JLS_ZYB)
      ) as JLS_ZYB,sum (convert(float,JLS_DY)
      ) as JLS_DY,sum (convert(float,GJZS)
      ) as GJZS from CIV_REPORT_PATROLSTATISTICS t left join FLOW_GROUPS t1 on t.DEPARTID = t1.机构ID where t1.名称 in ('高中压巡线班','市南巡检班','市北巡检班') and YEAR = {0} and MONTH = {1} and ISEDIT = 1 group by YEAR
            ,MONTH", year, month);
                    }
                    // The query is a plain format string; both branches depend on departNo, year
                    // and month being numeric to keep it well formed.
                    DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                    // Only the first row is read. For a normal department the filter is expected
                    // to give one row per month; for "8" the grouping guarantees at most one.
                    if (dt != null&&dt.Rows.Count>0)
                    {
                        // The aggregated query selects no DEPARTNAME, so reading it for "8" would
                        // throw; the fixed name is used instead.
                        if (departID == "8")
                        {
                            // This fixed name is used only when the aggregate returns a row. If
                            // none of the three teams saved the month, the else branch below looks
                            // up FLOW_GROUPS with 机构ID 8, so department 8 can show a different
                            // team name depending on whether data exists.
                            result.team = "管网运行部";
                        }
                        else
                        {
                            // A DBNull department name becomes "" through DBNull.ToString, so team
                            // is empty rather than null for a row saved without a name.
                            result.team = dt.Rows[0]["DEPARTNAME"].ToString();
                        }
                        #region patrolGeneralData

                        // Each figure is copied as the text of its column, so a DBNull cell
                        // becomes "" and a stored number keeps its formatting. The patrol section
                        // maps the XX_ columns by dropping that prefix. It covers five pipe kinds
                        // (GG, PE, QT, HKZT, DX) times five columns (GY, CGY, ZYA, ZYB, DY); for
                        // example XX_PE_ZYB goes to PE_ZyB. The Xj and HZ members of this section
                        // are not read from the table; they are derived further down.
                        result.patrolGeneralData.GG_Gy = dt.Rows[0]["XX_GG_GY"].ToString();
                        result.patrolGeneralData.GG_Cgy = dt.Rows[0]["XX_GG_CGY"].ToString();
                        result.patrolGeneralData.GG_ZyA = dt.Rows[0]["XX_GG_ZYA"].ToString();
                        result.patrolGeneralData.GG_ZyB = dt.Rows[0]["XX_GG_ZYB"].ToString();
                        result.patrolGeneralData.GG_Dy = dt.Rows[0]["XX_GG_DY"].ToString();

                        result.patrolGeneralData.PE_Gy = dt.Rows[0]["XX_PE_GY"].ToString();
                        result.patrolGeneralData.PE_Cgy = dt.Rows[0]["XX_PE_CGY"].ToString();
                        result.patrolGeneralData.PE_ZyA = dt.Rows[0]["XX_PE_ZYA"].ToString();
                        result.patrolGeneralData.PE_ZyB = dt.Rows[0]["XX_PE_ZYB"].ToString();
                        result.patrolGeneralData.PE_Dy = dt.Rows[0]["XX_PE_DY"].ToString();

                        result.patrolGeneralData.QT_Gy = dt.Rows[0]["XX_QT_GY"].ToString();
                        result.patrolGeneralData.QT_Cgy = dt.Rows[0]["XX_QT_CGY"].ToString();
                        result.patrolGeneralData.QT_ZyA = dt.Rows[0]["XX_QT_ZYA"].ToString();
                        result.patrolGeneralData.QT_ZyB = dt.Rows[0]["XX_QT_ZYB"].ToString();
                        result.patrolGeneralData.QT_Dy = dt.Rows[0]["XX_QT_DY"].ToString();

                        result.patrolGeneralData.HKZT_Gy = dt.Rows[0]["XX_HKZT_GY"].ToString();
                        result.patrolGeneralData.HKZT_Cgy = dt.Rows[0]["XX_HKZT_CGY"].ToString();
                        result.patrolGeneralData.HKZT_ZyA = dt.Rows[0]["XX_HKZT_ZYA"].ToString();
                        result.patrolGeneralData.HKZT_ZyB = dt.Rows[0]["XX_HKZT_ZYB"].ToString();
                        result.patrolGeneralData.HKZT_Dy = dt.Rows[0]["XX_HKZT_DY"].ToString();

                        // DX is the fifth and last pipe kind in this section. The column totals
                        // further down add exactly GG, PE, QT, HKZT and DX, so a pipe kind added
                        // here would also need adding to each HZ sum, or it would show in its own
                        // row but not in the totals.
                        result.patrolGeneralData.DX_Gy = dt.Rows[0]["XX_DX_GY"].ToString();
                        result.patrolGeneralData.DX_Cgy = dt.Rows[0]["XX_DX_CGY"].ToString();
                        result.patrolGeneralData.DX_ZyA = dt.Rows[0]["XX_DX_ZYA"].ToString();
                        result.patrolGeneralData.DX_ZyB = dt.Rows[0]["XX_DX_ZYB"].ToString();
                        result.patrolGeneralData.DX_Dy = dt.Rows[0]["XX_DX_DY"].ToString();

                        // Bz is a remark column, kept out of every total.
                        result.patrolGeneralData.Bz = dt.Rows[0]["XX_BZ"].ToString();

                        // The construction section takes thirteen columns by their own names. No
                        // total is computed for it anywhere below, so each value is exactly the
                        // text that was saved.
                        result.constructConData.Zdgzqy = dt.Rows[0]["ZDGZQY"].ToString();
                        result.constructConData.Kgzs = dt.Rows[0]["KGZS"].ToString();
                        // GJZS sits among the construction figures on screen though it is the last
                        // column in the aggregated query.
                        result.constructConData.Gjzs = dt.Rows[0]["GJZS"].ToString();
                        result.constructConData.Wwg = dt.Rows[0]["WWG"].ToString();
                        result.constructConData.Ywg = dt.Rows[0]["YWG"].ToString();
                        result.constructConData.Dsfph = dt.Rows[0]["DSFPH"].ToString();
                        result.constructConData.Lxd = dt.Rows[0]["LXD"].ToString();
                        result.constructConData.Gzs = dt.Rows[0]["GZS"].ToString();
                        result.constructConData.Xys = dt.Rows[0]["XYS"].ToString();
                        result.constructConData.Ysqll = dt.Rows[0]["YSQLL"].ToString();
                        result.constructConData.Cq = dt.Rows[0]["CQ"].ToString();
                        result.constructConData.Pq = dt.Rows[0]["PQ"].ToString();
                        result.constructConData.Xcjd = dt.Rows[0]["XCJD"].ToString();

                        // The pipe device section likewise copies nine columns as stored. No
                        // subtotal or column total is derived from them.
                        result.pipeDeviceConData.Szxcs = dt.Rows[0]["SZXCS"].ToString();
                        result.pipeDeviceConData.Yjcs = dt.Rows[0]["YJCS"].ToString();
                        result.pipeDeviceConData.Tyq = dt.Rows[0]["TYQ"].ToString();
                        result.pipeDeviceConData.Bzt = dt.Rows[0]["BZT"].ToString();
                        result.pipeDeviceConData.Bzz = dt.Rows[0]["BZZ"].ToString();
                        result.pipeDeviceConData.Fmj = dt.Rows[0]["FMJ"].ToString();
                        result.pipeDeviceConData.Fsj = dt.Rows[0]["FSJ"].ToString();
                        result.pipeDeviceConData.Sj = dt.Rows[0]["SJ"].ToString();
                        result.pipeDeviceConData.Csj = dt.Rows[0]["CSJ"].ToString();

                        // Leak sections carry two extra columns per pipe kind (JZJCZYA and JZJCDY,
                        // mapped to CszyA and Csdy) beyond the five used in the patrol section.
                        result.leakGeneralData.GG_Gy = dt.Rows[0]["JL_GG_GY"].ToString();
                        result.leakGeneralData.GG_Cgy = dt.Rows[0]["JL_GG_CGY"].ToString();
                        result.leakGeneralData.GG_ZyA = dt.Rows[0]["JL_GG_ZYA"].ToString();
                        result.leakGeneralData.GG_ZyB = dt.Rows[0]["JL_GG_ZYB"].ToString();
                        result.leakGeneralData.GG_Dy = dt.Rows[0]["JL_GG_DY"].ToString();
                        result.leakGeneralData.GG_CszyA = dt.Rows[0]["JL_GG_JZJCZYA"].ToString();
                        result.leakGeneralData.GG_Csdy = dt.Rows[0]["JL_GG_JZJCDY"].ToString();

                        result.leakGeneralData.PE_Gy = dt.Rows[0]["JL_PE_GY"].ToString();
                        result.leakGeneralData.PE_Cgy = dt.Rows[0]["JL_PE_CGY"].ToString();
                        result.leakGeneralData.PE_ZyA = dt.Rows[0]["JL_PE_ZYA"].ToString();
                        result.leakGeneralData.PE_ZyB = dt.Rows[0]["JL_PE_ZYB"].ToString();
                        result.leakGeneralData.PE_Dy = dt.Rows[0]["JL_PE_DY"].ToString();
                        result.leakGeneralData.PE_CszyA = dt.Rows[0]["JL_PE_JZJCZYA"].ToString();
                        result.leakGeneralData.PE_Csdy = dt.Rows[0]["JL_PE_JZJCDY"].ToString();

                        result.leakGeneralData.QT_Gy = dt.Rows[0]["JL_QT_GY"].ToString();
                        result.leakGeneralData.QT_Cgy = dt.Rows[0]["JL_QT_CGY"].ToString();
                        result.leakGeneralData.QT_ZyA = dt.Rows[0]["JL_QT_ZYA"].ToString();
                        result.leakGeneralData.QT_ZyB = dt.Rows[0]["JL_QT_ZYB"].ToString();
                        result.leakGeneralData.QT_Dy = dt.Rows[0]["JL_QT_DY"].ToString();
                        result.leakGeneralData.QT_CszyA = dt.Rows[0]["JL_QT_JZJCZYA"].ToString();
                        result.leakGeneralData.QT_Csdy = dt.Rows[0]["JL_QT_JZJCDY"].ToString();

                        result.leakGeneralData.HKZT_Gy = dt.Rows[0]["JL_HKZT_GY"].ToString();
                        result.leakGeneralData.HKZT_Cgy = dt.Rows[0]["JL_HKZT_CGY"].ToString();
                        result.leakGeneralData.HKZT_ZyA = dt.Rows[0]["JL_HKZT_ZYA"].ToString();
                        result.leakGeneralData.HKZT_ZyB = dt.Rows[0]["JL_HKZT_ZYB"].ToString();
                        result.leakGeneralData.HKZT_Dy = dt.Rows[0]["JL_HKZT_DY"].ToString();
                        result.leakGeneralData.HKZT_CszyA = dt.Rows[0]["JL_HKZT_JZJCZYA"].ToString();
                        result.leakGeneralData.HKZT_Csdy = dt.Rows[0]["JL_HKZT_JZJCDY"].ToString();

                        // As in the patrol section, DX closes the list of pipe kinds. Each leak
                        // column total below, including the extra HZ_CszyA and HZ_Csdy, adds these
                        // same five kinds.
                        result.leakGeneralData.DX_Gy = dt.Rows[0]["JL_DX_GY"].ToString();
                        result.leakGeneralData.DX_Cgy = dt.Rows[0]["JL_DX_CGY"].ToString();
                        result.leakGeneralData.DX_ZyA = dt.Rows[0]["JL_DX_ZYA"].ToString();
                        result.leakGeneralData.DX_ZyB = dt.Rows[0]["JL_DX_ZYB"].ToString();
                        result.leakGeneralData.DX_Dy = dt.Rows[0]["JL_DX_DY"].ToString();
                        result.leakGeneralData.DX_CszyA = dt.Rows[0]["JL_DX_JZJCZYA"].ToString();
                        result.leakGeneralData.DX_Csdy = dt.Rows[0]["JL_DX_JZJCDY"].ToString();

                        // leakStatisData gets only a row total for ZJ below; TB and XLDJKS rows
                        // are shown exactly as stored.
                        result.leakStatisData.ZJ_Gy = dt.Rows[0]["ZJ_GY"].ToString();
                        result.leakStatisData.ZJ_Cgy = dt.Rows[0]["ZJ_CGY"].ToString();
                        result.leakStatisData.ZJ_ZyA = dt.Rows[0]["ZJ_ZYA"].ToString();
                        result.leakStatisData.ZJ_ZyB = dt.Rows[0]["ZJ_ZYB"].ToString();
                        result.leakStatisData.ZJ_Dy = dt.Rows[0]["ZJ_DY"].ToString();
                        result.leakStatisData.ZJ_CszyA = dt.Rows[0]["ZJ_JZJCZYA"].ToString();
                        result.leakStatisData.ZJ_Csdy = dt.Rows[0]["ZJ_JZJCDY"].ToString();

                        // TB and XLDJKS are read under their own column prefixes, not under JL_.
                        // They follow the same seven-suffix pattern as ZJ, with JZJCZYA and JZJCDY
                        // mapped to CszyA and Csdy.
                        result.leakStatisData.TB_Gy = dt.Rows[0]["TB_GY"].ToString();
                        result.leakStatisData.TB_Cgy = dt.Rows[0]["TB_CGY"].ToString();
                        result.leakStatisData.TB_ZyA = dt.Rows[0]["TB_ZYA"].ToString();
                        result.leakStatisData.TB_ZyB = dt.Rows[0]["TB_ZYB"].ToString();
                        result.leakStatisData.TB_Dy = dt.Rows[0]["TB_DY"].ToString();
                        result.leakStatisData.TB_CszyA = dt.Rows[0]["TB_JZJCZYA"].ToString();
                        result.leakStatisData.TB_Csdy = dt.Rows[0]["TB_JZJCDY"].ToString();

                        result.leakStatisData.XLDJKS_Gy = dt.Rows[0]["XLDJKS_GY"].ToString();
                        result.leakStatisData.XLDJKS_Cgy = dt.Rows[0]["XLDJKS_CGY"].ToString();
                        result.leakStatisData.XLDJKS_ZyA = dt.Rows[0]["XLDJKS_ZYA"].ToString();
                        result.leakStatisData.XLDJKS_ZyB = dt.Rows[0]["XLDJKS_ZYB"].ToString();
                        result.leakStatisData.XLDJKS_Dy = dt.Rows[0]["XLDJKS_DY"].ToString();
                        result.leakStatisData.XLDJKS_CszyA = dt.Rows[0]["XLDJKS_JZJCZYA"].ToString();
                        result.leakStatisData.XLDJKS_Csdy = dt.Rows[0]["XLDJKS_JZJCDY"].ToString();

                        // The leakage type section uses seven type columns per pipe kind (JK, FS,
                        // BJYCJ, FM, SJ, FSJ, QT) with no prefix, mapped to Jk through Qt; for
                        // example PE_BJYCJ goes to PE_Bjycj. Its row subtotals add these seven
                        // type columns, not the pressure columns.
                        result.leakageTypeData.GG_Jk = dt.Rows[0]["GG_JK"].ToString();
                        result.leakageTypeData.GG_Fs = dt.Rows[0]["GG_FS"].ToString();
                        result.leakageTypeData.GG_Bjycj = dt.Rows[0]["GG_BJYCJ"].ToString();
                        result.leakageTypeData.GG_Fm = dt.Rows[0]["GG_FM"].ToString();
                        result.leakageTypeData.GG_Sj = dt.Rows[0]["GG_SJ"].ToString();
                        result.leakageTypeData.GG_Fsj = dt.Rows[0]["GG_FSJ"].ToString();
                        result.leakageTypeData.GG_Qt = dt.Rows[0]["GG_QT"].ToString();

                        result.leakageTypeData.PE_Jk = dt.Rows[0]["PE_JK"].ToString();
                        result.leakageTypeData.PE_Fs = dt.Rows[0]["PE_FS"].ToString();
                        result.leakageTypeData.PE_Bjycj = dt.Rows[0]["PE_BJYCJ"].ToString();
                        result.leakageTypeData.PE_Fm = dt.Rows[0]["PE_FM"].ToString();
                        result.leakageTypeData.PE_Sj = dt.Rows[0]["PE_SJ"].ToString();
                        result.leakageTypeData.PE_Fsj = dt.Rows[0]["PE_FSJ"].ToString();
                        result.leakageTypeData.PE_Qt = dt.Rows[0]["PE_QT"].ToString();

                        result.leakageTypeData.QT_Jk = dt.Rows[0]["QT_JK"].ToString();
                        result.leakageTypeData.QT_Fs = dt.Rows[0]["QT_FS"].ToString();
                        result.leakageTypeData.QT_Bjycj = dt.Rows[0]["QT_BJYCJ"].ToString();
                        result.leakageTypeData.QT_Fm = dt.Rows[0]["QT_FM"].ToString();
                        result.leakageTypeData.QT_Sj = dt.Rows[0]["QT_SJ"].ToString();
                        result.leakageTypeData.QT_Fsj = dt.Rows[0]["QT_FSJ"].ToString();
                        result.leakageTypeData.QT_Qt = dt.Rows[0]["QT_QT"].ToString();

                        result.leakageTypeData.HKZT_Jk = dt.Rows[0]["HKZT_JK"].ToString();
                        result.leakageTypeData.HKZT_Fs = dt.Rows[0]["HKZT_FS"].ToString();
                        result.leakageTypeData.HKZT_Bjycj = dt.Rows[0]["HKZT_BJYCJ"].ToString();
                        result.leakageTypeData.HKZT_Fm = dt.Rows[0]["HKZT_FM"].ToString();
                        result.leakageTypeData.HKZT_Sj = dt.Rows[0]["HKZT_SJ"].ToString();
                        result.leakageTypeData.HKZT_Fsj = dt.Rows[0]["HKZT_FSJ"].ToString();
                        result.leakageTypeData.HKZT_Qt = dt.Rows[0]["HKZT_QT"].ToString();

                        result.leakageTypeData.DX_Jk = dt.Rows[0]["DX_JK"].ToString();
                        result.leakageTypeData.DX_Fs = dt.Rows[0]["DX_FS"].ToString();
                        result.leakageTypeData.DX_Bjycj = dt.Rows[0]["DX_BJYCJ"].ToString();
                        result.leakageTypeData.DX_Fm = dt.Rows[0]["DX_FM"].ToString();
                        result.leakageTypeData.DX_Sj = dt.Rows[0]["DX_SJ"].ToString();
                        result.leakageTypeData.DX_Fsj = dt.Rows[0]["DX_FSJ"].ToString();
                        result.leakageTypeData.DX_Qt = dt.Rows[0]["DX_QT"].ToString();

                        // The repair row has no CGY column, so its total adds four values, not
                        // five.
                        result.projectRepairData.JLS_Gy = dt.Rows[0]["JLS_GY"].ToString();
                        result.projectRepairData.JLS_ZyA = dt.Rows[0]["JLS_ZYA"].ToString();
                        result.projectRepairData.JLS_ZyB = dt.Rows[0]["JLS_ZYB"].ToString();
                        result.projectRepairData.JLS_Dy = dt.Rows[0]["JLS_DY"].ToString();

                        //统计计算
                        double sum = DBTool.ToDouble(result.patrolGeneralData.GG_Gy) + DBTool.ToDouble(result.patrolGeneralData.GG_Cgy) + DBTool.ToDouble(result.patrolGeneralData.GG_ZyA) + DBTool.ToDouble(result.patrolGeneralData.GG_ZyB) + DBTool.ToDouble(result.patrolGeneralData.GG_Dy);
                        // A total is written only when it is positive; a row of zeros or blanks
                        // leaves the subtotal at its initial value instead of showing "0". The
                        // same rule holds for every total below.
                        if (sum > 0)
                        {
                            // Example: GG_Gy "1", GG_Cgy "2.5", GG_ZyA "0", GG_ZyB "0" and GG_Dy
                            // "3" give sum 6.5 and GG_Xj "6.5". The subtotal is computed from the
                            // strings just assigned above, so it has to run after the column
                            // copies; before them it would add the initial values instead.
                            result.patrolGeneralData.GG_Xj = sum.ToString();
                        }
                        // The PE, QT, HKZT and DX rows repeat the same five-column sum. Each one
                        // overwrites sum, so every row's test and assignment look only at that
                        // row's own total.
                        sum = DBTool.ToDouble(result.patrolGeneralData.PE_Gy) + DBTool.ToDouble(result.patrolGeneralData.PE_Cgy) + DBTool.ToDouble(result.patrolGeneralData.PE_ZyA) + DBTool.ToDouble(result.patrolGeneralData.PE_ZyB) + DBTool.ToDouble(result.patrolGeneralData.PE_Dy);
                        // Stored negative figures can cancel out. For example, PE_Gy "3" and PE_Dy
                        // "-3" with the rest 0 give 0, so PE_Xj is left at its initial value
                        // rather than showing "0".
                        if (sum > 0)
                        {
                            result.patrolGeneralData.PE_Xj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.patrolGeneralData.QT_Gy) + DBTool.ToDouble(result.patrolGeneralData.QT_Cgy) + DBTool.ToDouble(result.patrolGeneralData.QT_ZyA) + DBTool.ToDouble(result.patrolGeneralData.QT_ZyB) + DBTool.ToDouble(result.patrolGeneralData.QT_Dy);
                        if (sum > 0)
                        {
                            result.patrolGeneralData.QT_Xj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.patrolGeneralData.HKZT_Gy) + DBTool.ToDouble(result.patrolGeneralData.HKZT_Cgy) + DBTool.ToDouble(result.patrolGeneralData.HKZT_ZyA) + DBTool.ToDouble(result.patrolGeneralData.HKZT_ZyB) + DBTool.ToDouble(result.patrolGeneralData.HKZT_Dy);
                        if (sum > 0)
                        {
                            result.patrolGeneralData.HKZT_Xj = sum.ToString();
                        }

                        // DX is the last row subtotal. The column totals below read the single
                        // cells, not any Xj, so the row blocks and the column blocks could run in
                        // either order.
                        sum = DBTool.ToDouble(result.patrolGeneralData.DX_Gy) + DBTool.ToDouble(result.patrolGeneralData.DX_Cgy) + DBTool.ToDouble(result.patrolGeneralData.DX_ZyA) + DBTool.ToDouble(result.patrolGeneralData.DX_ZyB) + DBTool.ToDouble(result.patrolGeneralData.DX_Dy);
                        if (sum > 0)
                        {
                            result.patrolGeneralData.DX_Xj = sum.ToString();
                        }

                        // Column totals (HZ_*) add one pressure level across the five pipe kinds,
                        // e.g. GG_Gy 2 + PE_Gy 3 + the rest 0 gives HZ_Gy "5".
                        double sum1 = DBTool.ToDouble(result.patrolGeneralData.GG_Gy) + DBTool.ToDouble(result.patrolGeneralData.PE_Gy) + DBTool.ToDouble(result.patrolGeneralData.QT_Gy) + DBTool.ToDouble(result.patrolGeneralData.HKZT_Gy) + DBTool.ToDouble(result.patrolGeneralData.DX_Gy);
                        if (sum1 > 0)
                        {
                            result.patrolGeneralData.HZ_Gy = sum1.ToString();
                        }
                        // This is the CGY column total. The ZYA, ZYB and DY totals that follow add
                        // the same five pipe kinds for their own column.
                        sum1 = DBTool.ToDouble(result.patrolGeneralData.GG_Cgy) + DBTool.ToDouble(result.patrolGeneralData.PE_Cgy) + DBTool.ToDouble(result.patrolGeneralData.QT_Cgy) + DBTool.ToDouble(result.patrolGeneralData.HKZT_Cgy) + DBTool.ToDouble(result.patrolGeneralData.DX_Cgy);
                        if (sum1 > 0)
                        {
                            result.patrolGeneralData.HZ_Cgy = sum1.ToString();
                        }
                        sum1 = DBTool.ToDouble(result.patrolGeneralData.GG_ZyA) + DBTool.ToDouble(result.patrolGeneralData.PE_ZyA) + DBTool.ToDouble(result.patrolGeneralData.QT_ZyA) + DBTool.ToDouble(result.patrolGeneralData.HKZT_ZyA) + DBTool.ToDouble(result.patrolGeneralData.DX_ZyA);
                        if (sum1 > 0)
                        {
                            result.patrolGeneralData.HZ_ZyA = sum1.ToString();
                        }
                        sum1 = DBTool.ToDouble(result.patrolGeneralData.GG_ZyB) + DBTool.ToDouble(result.patrolGeneralData.PE_ZyB) + DBTool.ToDouble(result.patrolGeneralData.QT_ZyB) + DBTool.ToDouble(result.patrolGeneralData.HKZT_ZyB) + DBTool.ToDouble(result.patrolGeneralData.DX_ZyB);
                        if (sum1 > 0)
                        {
                            result.patrolGeneralData.HZ_ZyB = sum1.ToString();
                        }
                        sum1 = DBTool.ToDouble(result.patrolGeneralData.GG_Dy) + DBTool.ToDouble(result.patrolGeneralData.PE_Dy) + DBTool.ToDouble(result.patrolGeneralData.QT_Dy) + DBTool.ToDouble(result.patrolGeneralData.HKZT_Dy) + DBTool.ToDouble(result.patrolGeneralData.DX_Dy);
                        if (sum1 > 0)
                        {
                            result.patrolGeneralData.HZ_Dy = sum1.ToString();
                        }
                        sum1 = DBTool.ToDouble(result.patrolGeneralData.HZ_Gy) + DBTool.ToDouble(result.patrolGeneralData.HZ_Cgy) + DBTool.ToDouble(result.patrolGeneralData.HZ_ZyA) + DBTool.ToDouble(result.patrolGeneralData.HZ_ZyB) + DBTool.ToDouble(result.patrolGeneralData.HZ_Dy);
                        if (sum1 > 0)
                        {
                            result.patrolGeneralData.HZ_Xj = sum1.ToString();
                        }


                        // Leak row subtotals add seven columns, including the two CszyA and Csdy
                        // columns.
                        sum = DBTool.ToDouble(result.leakGeneralData.GG_Gy) + DBTool.ToDouble(result.leakGeneralData.GG_Cgy) + DBTool.ToDouble(result.leakGeneralData.GG_ZyA) + DBTool.ToDouble(result.leakGeneralData.GG_ZyB) + DBTool.ToDouble(result.leakGeneralData.GG_Dy) + DBTool.ToDouble(result.leakGeneralData.GG_CszyA) + DBTool.ToDouble(result.leakGeneralData.GG_Csdy);
                        if (sum > 0)
                        {
                            // Example: a GG leak row of 1, 0, 0, 2, 0, 1 and 1 across Gy, Cgy,
                            // ZyA, ZyB, Dy, CszyA and Csdy gives GG_Xj "5".
                            result.leakGeneralData.GG_Xj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakGeneralData.PE_Gy) + DBTool.ToDouble(result.leakGeneralData.PE_Cgy) + DBTool.ToDouble(result.leakGeneralData.PE_ZyA) + DBTool.ToDouble(result.leakGeneralData.PE_ZyB) + DBTool.ToDouble(result.leakGeneralData.PE_Dy) + DBTool.ToDouble(result.leakGeneralData.PE_CszyA) + DBTool.ToDouble(result.leakGeneralData.PE_Csdy);
                        if (sum > 0)
                        {
                            result.leakGeneralData.PE_Xj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakGeneralData.QT_Gy) + DBTool.ToDouble(result.leakGeneralData.QT_Cgy) + DBTool.ToDouble(result.leakGeneralData.QT_ZyA) + DBTool.ToDouble(result.leakGeneralData.QT_ZyB) + DBTool.ToDouble(result.leakGeneralData.QT_Dy) + DBTool.ToDouble(result.leakGeneralData.QT_CszyA) + DBTool.ToDouble(result.leakGeneralData.QT_Csdy);
                        if (sum > 0)
                        {
                            result.leakGeneralData.QT_Xj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakGeneralData.HKZT_Gy) + DBTool.ToDouble(result.leakGeneralData.HKZT_Cgy) + DBTool.ToDouble(result.leakGeneralData.HKZT_ZyA) + DBTool.ToDouble(result.leakGeneralData.HKZT_ZyB) + DBTool.ToDouble(result.leakGeneralData.HKZT_Dy) + DBTool.ToDouble(result.leakGeneralData.HKZT_CszyA) + DBTool.ToDouble(result.leakGeneralData.HKZT_Csdy);
                        if (sum > 0)
                        {
                            result.leakGeneralData.HKZT_Xj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakGeneralData.DX_Gy) + DBTool.ToDouble(result.leakGeneralData.DX_Cgy) + DBTool.ToDouble(result.leakGeneralData.DX_ZyA) + DBTool.ToDouble(result.leakGeneralData.DX_ZyB) + DBTool.ToDouble(result.leakGeneralData.DX_Dy) + DBTool.ToDouble(result.leakGeneralData.DX_CszyA) + DBTool.ToDouble(result.leakGeneralData.DX_Csdy);
                        if (sum > 0)
                        {
                            result.leakGeneralData.DX_Xj = sum.ToString();
                        }

                        // The leak column totals follow the patrol pattern but run over seven
                        // columns. Gy, Cgy, ZyA, ZyB and Dy come here, then CszyA and Csdy below,
                        // each adding one column across the five pipe kinds.
                        sum1 = DBTool.ToDouble(result.leakGeneralData.GG_Gy) + DBTool.ToDouble(result.leakGeneralData.PE_Gy) + DBTool.ToDouble(result.leakGeneralData.QT_Gy) + DBTool.ToDouble(result.leakGeneralData.HKZT_Gy) + DBTool.ToDouble(result.leakGeneralData.DX_Gy);
                        if (sum1 > 0)
                        {
                            result.leakGeneralData.HZ_Gy = sum1.ToString();
                        }
                        sum1 = DBTool.ToDouble(result.leakGeneralData.GG_Cgy) + DBTool.ToDouble(result.leakGeneralData.PE_Cgy) + DBTool.ToDouble(result.leakGeneralData.QT_Cgy) + DBTool.ToDouble(result.leakGeneralData.HKZT_Cgy) + DBTool.ToDouble(result.leakGeneralData.DX_Cgy);
                        if (sum1 > 0)
                        {
                            result.leakGeneralData.HZ_Cgy = sum1.ToString();
                        }
                        sum1 = DBTool.ToDouble(result.leakGeneralData.GG_ZyA) + DBTool.ToDouble(result.leakGeneralData.PE_ZyA) + DBTool.ToDouble(result.leakGeneralData.QT_ZyA) + DBTool.ToDouble(result.leakGeneralData.HKZT_ZyA) + DBTool.ToDouble(result.leakGeneralData.DX_ZyA);
                        if (sum1 > 0)
                        {
                            result.leakGeneralData.HZ_ZyA = sum1.ToString();
                        }
                        sum1 = DBTool.ToDouble(result.leakGeneralData.GG_ZyB) + DBTool.ToDouble(result.leakGeneralData.PE_ZyB) + DBTool.ToDouble(result.leakGeneralData.QT_ZyB) + DBTool.ToDouble(result.leakGeneralData.HKZT_ZyB) + DBTool.ToDouble(result.leakGeneralData.DX_ZyB);
                        if (sum1 > 0)
                        {
                            result.leakGeneralData.HZ_ZyB = sum1.ToString();
                        }
                        sum1 = DBTool.ToDouble(result.leakGeneralData.GG_Dy) + DBTool.ToDouble(result.leakGeneralData.PE_Dy) + DBTool.ToDouble(result.leakGeneralData.QT_Dy) + DBTool.ToDouble(result.leakGeneralData.HKZT_Dy) + DBTool.ToDouble(result.leakGeneralData.DX_Dy);
                        if (sum1 > 0)
                        {
                            result.leakGeneralData.HZ_Dy = sum1.ToString();
                        }
                        // CszyA and Csdy get column totals of their own, so HZ_Xj below can add
                        // all seven. When every total is positive, HZ_Xj then equals the sum of
                        // the five row subtotals.
                        sum1 = DBTool.ToDouble(result.leakGeneralData.GG_CszyA) + DBTool.ToDouble(result.leakGeneralData.PE_CszyA) + DBTool.ToDouble(result.leakGeneralData.QT_CszyA) + DBTool.ToDouble(result.leakGeneralData.HKZT_CszyA) + DBTool.ToDouble(result.leakGeneralData.DX_CszyA);
                        if (sum1 > 0)
                        {
                            result.leakGeneralData.HZ_CszyA = sum1.ToString();
                        }
                        sum1 = DBTool.ToDouble(result.leakGeneralData.GG_Csdy) + DBTool.ToDouble(result.leakGeneralData.PE_Csdy) + DBTool.ToDouble(result.leakGeneralData.QT_Csdy) + DBTool.ToDouble(result.leakGeneralData.HKZT_Csdy) + DBTool.ToDouble(result.leakGeneralData.DX_Csdy);
                        if (sum1 > 0)
                        {
                            result.leakGeneralData.HZ_Csdy = sum1.ToString();
                        }
                        // This grand total adds all seven HZ columns, Gy to Csdy.
                        sum1 = DBTool.ToDouble(result.leakGeneralData.HZ_Gy) + DBTool.ToDouble(result.leakGeneralData.HZ_Cgy) + DBTool.ToDouble(result.leakGeneralData.HZ_ZyA) + DBTool.ToDouble(result.leakGeneralData.HZ_ZyB) + DBTool.ToDouble(result.leakGeneralData.HZ_Dy) + DBTool.ToDouble(result.leakGeneralData.HZ_CszyA) + DBTool.ToDouble(result.leakGeneralData.HZ_Csdy);
                        if (sum1 > 0)
                        {
                            result.leakGeneralData.HZ_Xj = sum1.ToString();
                        }

                        // Only the ZJ row of this section gets a subtotal; it adds all seven of
                        // its columns.
                        sum = DBTool.ToDouble(result.leakStatisData.ZJ_Gy) + DBTool.ToDouble(result.leakStatisData.ZJ_Cgy) + DBTool.ToDouble(result.leakStatisData.ZJ_ZyA) + DBTool.ToDouble(result.leakStatisData.ZJ_ZyB) + DBTool.ToDouble(result.leakStatisData.ZJ_Dy) + DBTool.ToDouble(result.leakStatisData.ZJ_CszyA) + DBTool.ToDouble(result.leakStatisData.ZJ_Csdy);
                        if (sum > 0)
                        {
                            result.leakStatisData.ZJ_Xj = sum.ToString();
                        }

                        // Leak type row subtotals add the seven type columns Jk through Qt of one
                        // pipe kind. Example: GG_Jk 2 and GG_Fm 1 with the rest 0 give GG_Xj "3".
                        sum = DBTool.ToDouble(result.leakageTypeData.GG_Jk) + DBTool.ToDouble(result.leakageTypeData.GG_Fs) + DBTool.ToDouble(result.leakageTypeData.GG_Bjycj) + DBTool.ToDouble(result.leakageTypeData.GG_Fm) + DBTool.ToDouble(result.leakageTypeData.GG_Sj) + DBTool.ToDouble(result.leakageTypeData.GG_Fsj) + DBTool.ToDouble(result.leakageTypeData.GG_Qt);
                        if (sum > 0)
                        {
                            result.leakageTypeData.GG_Xj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakageTypeData.PE_Jk) + DBTool.ToDouble(result.leakageTypeData.PE_Fs) + DBTool.ToDouble(result.leakageTypeData.PE_Bjycj) + DBTool.ToDouble(result.leakageTypeData.PE_Fm) + DBTool.ToDouble(result.leakageTypeData.PE_Sj) + DBTool.ToDouble(result.leakageTypeData.PE_Fsj) + DBTool.ToDouble(result.leakageTypeData.PE_Qt);
                        if (sum > 0)
                        {
                            result.leakageTypeData.PE_Xj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakageTypeData.QT_Jk) + DBTool.ToDouble(result.leakageTypeData.QT_Fs) + DBTool.ToDouble(result.leakageTypeData.QT_Bjycj) + DBTool.ToDouble(result.leakageTypeData.QT_Fm) + DBTool.ToDouble(result.leakageTypeData.QT_Sj) + DBTool.ToDouble(result.leakageTypeData.QT_Fsj) + DBTool.ToDouble(result.leakageTypeData.QT_Qt);
                        if (sum > 0)
                        {
                            result.leakageTypeData.QT_Xj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakageTypeData.HKZT_Jk) + DBTool.ToDouble(result.leakageTypeData.HKZT_Fs) + DBTool.ToDouble(result.leakageTypeData.HKZT_Bjycj) + DBTool.ToDouble(result.leakageTypeData.HKZT_Fm) + DBTool.ToDouble(result.leakageTypeData.HKZT_Sj) + DBTool.ToDouble(result.leakageTypeData.HKZT_Fsj) + DBTool.ToDouble(result.leakageTypeData.HKZT_Qt);
                        if (sum > 0)
                        {
                            result.leakageTypeData.HKZT_Xj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakageTypeData.DX_Jk) + DBTool.ToDouble(result.leakageTypeData.DX_Fs) + DBTool.ToDouble(result.leakageTypeData.DX_Bjycj) + DBTool.ToDouble(result.leakageTypeData.DX_Fm) + DBTool.ToDouble(result.leakageTypeData.DX_Sj) + DBTool.ToDouble(result.leakageTypeData.DX_Fsj) + DBTool.ToDouble(result.leakageTypeData.DX_Qt);
                        if (sum > 0)
                        {
                            result.leakageTypeData.DX_Xj = sum.ToString();
                        }

                        // Reuses sum for the leak-type column totals; each assignment replaces the
                        // previous value, so the order of these blocks does not matter.
                        sum = DBTool.ToDouble(result.leakageTypeData.GG_Jk) + DBTool.ToDouble(result.leakageTypeData.PE_Jk) + DBTool.ToDouble(result.leakageTypeData.QT_Jk) + DBTool.ToDouble(result.leakageTypeData.HKZT_Jk) + DBTool.ToDouble(result.leakageTypeData.DX_Jk);
                        if (sum > 0)
                        {
                            // Example: GG_Jk 2, PE_Jk 1, QT_Jk 0, HKZT_Jk 0 and DX_Jk 4 give HZ_Jk
                            // "7".
                            result.leakageTypeData.HZ_Jk = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakageTypeData.GG_Fs) + DBTool.ToDouble(result.leakageTypeData.PE_Fs) + DBTool.ToDouble(result.leakageTypeData.QT_Fs) + DBTool.ToDouble(result.leakageTypeData.HKZT_Fs) + DBTool.ToDouble(result.leakageTypeData.DX_Fs);
                        if (sum > 0)
                        {
                            result.leakageTypeData.HZ_Fs = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakageTypeData.GG_Bjycj) + DBTool.ToDouble(result.leakageTypeData.PE_Bjycj) + DBTool.ToDouble(result.leakageTypeData.QT_Bjycj) + DBTool.ToDouble(result.leakageTypeData.HKZT_Bjycj) + DBTool.ToDouble(result.leakageTypeData.DX_Bjycj);
                        if (sum > 0)
                        {
                            result.leakageTypeData.HZ_Bjycj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakageTypeData.GG_Fm) + DBTool.ToDouble(result.leakageTypeData.PE_Fm) + DBTool.ToDouble(result.leakageTypeData.QT_Fm) + DBTool.ToDouble(result.leakageTypeData.HKZT_Fm) + DBTool.ToDouble(result.leakageTypeData.DX_Fm);
                        if (sum > 0)
                        {
                            result.leakageTypeData.HZ_Fm = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakageTypeData.GG_Sj) + DBTool.ToDouble(result.leakageTypeData.PE_Sj) + DBTool.ToDouble(result.leakageTypeData.QT_Sj) + DBTool.ToDouble(result.leakageTypeData.HKZT_Sj) + DBTool.ToDouble(result.leakageTypeData.DX_Sj);
                        if (sum > 0)
                        {
                            result.leakageTypeData.HZ_Sj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakageTypeData.GG_Fsj) + DBTool.ToDouble(result.leakageTypeData.PE_Fsj) + DBTool.ToDouble(result.leakageTypeData.QT_Fsj) + DBTool.ToDouble(result.leakageTypeData.HKZT_Fsj) + DBTool.ToDouble(result.leakageTypeData.DX_Fsj);
                        if (sum > 0)
                        {
                            result.leakageTypeData.HZ_Fsj = sum.ToString();
                        }
                        sum = DBTool.ToDouble(result.leakageTypeData.GG_Qt) + DBTool.ToDouble(result.leakageTypeData.PE_Qt) + DBTool.ToDouble(result.leakageTypeData.QT_Qt) + DBTool.ToDouble(result.leakageTypeData.HKZT_Qt) + DBTool.ToDouble(result.leakageTypeData.DX_Qt);
                        if (sum > 0)
                        {
                            result.leakageTypeData.HZ_Qt = sum.ToString();
                        }
                        // Unlike the patrol and leak sections, this grand total adds the row
                        // subtotals GG_Xj through DX_Xj rather than the HZ column totals. It
                        // therefore depends on the row blocks above having run first. When every
                        // subtotal is positive both ways agree. Example: row subtotals 3, 4, 1, 2
                        // and 5 give HZ_Xj "15".
                        sum = DBTool.ToDouble(result.leakageTypeData.GG_Xj) + DBTool.ToDouble(result.leakageTypeData.PE_Xj) + DBTool.ToDouble(result.leakageTypeData.QT_Xj) + DBTool.ToDouble(result.leakageTypeData.HKZT_Xj) + DBTool.ToDouble(result.leakageTypeData.DX_Xj);
                        if (sum > 0) 
                        {
                            result.leakageTypeData.HZ_Xj = sum.ToString();
                        }

                        // Example: JLS_Gy 1, JLS_ZyA 2, JLS_ZyB 0 and JLS_Dy 1 give JLS_Xj "4".
                        // This is the only total in the repair section; it has no column total.
                        sum = DBTool.ToDouble(result.projectRepairData.JLS_Gy) + DBTool.ToDouble(result.projectRepairData.JLS_ZyA) + DBTool.ToDouble(result.projectRepairData.JLS_ZyB) + DBTool.ToDouble(result.projectRepairData.JLS_Dy);
                        if (sum > 0)
                        {
                            result.projectRepairData.JLS_Xj = sum.ToString();
                        }
                    }else{
                        // With no saved row for the month, only the team name is filled in, looked
                        // up by department number in FLOW_GROUPS; all figures stay at their
                        // initial values.
                        sql = string.Format("select 名称 from FLOW_GROUPS where 机构ID={0}",departNo);
                        // If no group matches, ExecuteScalar yields no value and ToString throws;
                        // the catch then logs it and the result goes back without a team name.
                        result.team = Robot.DatabaseHelper.Instance.ExecuteScalar(sql).ToString();
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Any failure, from a bad month string to a query error, is logged with the time
                // and swallowed; the caller receives whatever was filled before the exception.
                WriteTextLog(ex.Message + "-月报表结果查询--Error", DateTime.Now);
            }
            // This exit and the early return for a non-numeric departID both hand back the same
            // object created at the start, however much of it was filled.
            return result;
        }
    }
}
