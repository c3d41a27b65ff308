/*
 * Reads, adds, deletes and changes the status of weekly settlement bills, each kept in one of five
 * SQL tables chosen by the company name passed as depart. Every public method maps depart to its
 * table through the same kind of if/else chain, builds the SQL text by concatenation with values
 * passed through SafeSql, and runs it through the DatabaseHelper singleton. Results come back
 * through two out parameters: statusCode starts at "0000" and errMsg at "", and on a database
 * error both are overwritten with a fixed code and message. The methods share no state; a bill is
 * found again by the 编号 it was added with, together with the same depart.
 */
using System;
using System.Linq;
using Robot;
using System.Data;
using DBTool = CityServer.Lawer.DBTool;

namespace EvleVel
{
    /// <summary>
    /// 燃气模块构件类
    /// </summary>
    public partial class GasManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SafeSql(string value)
        {
            // Doubling each single quote keeps it as data inside the '...' literals that callers
            // wrap around the result, so O'Neil becomes O''Neil. A null value becomes an empty
            // string, so an unset model field is written as '' rather than failing on Replace.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 根据编号、公司获取周结算单
        /// </summary>
        public WeekGasCheckBillModel GetCheckBill(string id, string depart, out string statusCode, out string errMsg)
        {
            // "0000" with an empty errMsg is the success result; the branches below only overwrite
            // these values on failure.
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            // 柯桥公司 and 燃气公司 share one table, as do 昆仑公司 and 天实公司; every method here uses the same
            // pairing. If depart matches none of the five groups, sql stays empty and is still
            // passed to ExecuteDataTable.
            if (depart == "柯桥公司" || depart == "燃气公司")
            {
                sql = string.Format("select * from dbo.周结算单柯桥燃气 t where t.编号 = '{0}'", SafeSql(id));
            }
            else if (depart == "昆仑公司" || depart == "天实公司")
            {
                sql = string.Format("select * from dbo.周结算单昆仑 t where t.编号 = '{0}'", SafeSql(id));
            }
            else if (depart == "永盛公司")
            {
                sql = string.Format("select * from dbo.周结算单永盛 t where t.编号 = '{0}'", SafeSql(id));
            }
            else if (depart == "鸿大公司")
            {
                sql = string.Format("select * from dbo.周结算单鸿大 t where t.编号 = '{0}'", SafeSql(id));
            }
            else if (depart == "旗滨公司")
            {
                sql = string.Format("select * from dbo.周结算单旗滨 t where t.编号 = '{0}'", SafeSql(id));
            }
            // ExecuteDataTable reports its own error text through errMsg, replacing the empty
            // string set above; that text drives the classification that follows.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null table, or an empty one that comes with an error message, counts as a failed
            // query (3001). The helper's own message is discarded and the fixed one is returned
            // instead.
            if (dt == null || (dt.Rows.Count == 0 && errMsg != ""))
            {
                statusCode = "3001";
                errMsg = "EX3001：查询结算单信息失败";
                return null;
            }
            else if (dt.Rows.Count == 0 && errMsg == "")
            {
                // An empty table with no error text means the query ran but no bill has this 编号.
                // This is reported as 9999 and still returns null, so callers must check
                // statusCode to tell it apart from a failed query.
                statusCode = "9999";
                errMsg = "EX0000:没有查询到相关结算单信息";
                return null;
            }
            else
            {
                // Only the first row is read; if several rows share the 编号, the rest are ignored.
                // 起始日期 and 终止日期 go through ToDateString, while 编制日期 is read with plain ToString.
                WeekGasCheckBillModel model = new WeekGasCheckBillModel();
                model.bh = DBTool.ToString(dt.Rows[0]["编号"]);
                model.gsmc = DBTool.ToString(dt.Rows[0]["公司名称"]);
                model.qsrq = DBTool.ToDateString(dt.Rows[0]["起始日期"]);
                model.zzrq = DBTool.ToDateString(dt.Rows[0]["终止日期"]);
                model.yfkze = DBTool.ToString(dt.Rows[0]["应付款总额"]);
                model.mark = DBTool.ToString(dt.Rows[0]["备注"]);
                model.bzrq = DBTool.ToString(dt.Rows[0]["编制日期"]);
                model.status = DBTool.ToString(dt.Rows[0]["结算单状态"]);

                // The 柯桥/燃气 and 昆仑/天实 tables share a grid of six rows (合格气量, 本周不合格, 累计不合格, 补提气总量,
                // 本周补提量, 补提气余量) by six measures (本周气量, 气价, 本周应付, 本周已付, 下周预付, 罚息), 36 columns in
                // all. Each column goes into a field named by measure prefix plus row suffix, so
                // 罚息_累计不合格 goes into fx_ljbhg.
                if (depart == "柯桥公司" || depart == "燃气公司" || depart == "昆仑公司" || depart == "天实公司")
                {
                    model.bzql_hgql = DBTool.ToString(dt.Rows[0]["本周气量_合格气量"]);
                    model.qj_hgql = DBTool.ToString(dt.Rows[0]["气价_合格气量"]);
                    model.bzyf_hgql = DBTool.ToString(dt.Rows[0]["本周应付_合格气量"]);
                    model.bzyif_hgql = DBTool.ToString(dt.Rows[0]["本周已付_合格气量"]);
                    model.xzyf_hgql = DBTool.ToString(dt.Rows[0]["下周预付_合格气量"]);
                    model.fx_hgql = DBTool.ToString(dt.Rows[0]["罚息_合格气量"]);

                    model.bzql_bzbhg = DBTool.ToString(dt.Rows[0]["本周气量_本周不合格"]);
                    model.qj_bzbhg = DBTool.ToString(dt.Rows[0]["气价_本周不合格"]);
                    model.bzyf_bzbhg = DBTool.ToString(dt.Rows[0]["本周应付_本周不合格"]);
                    model.bzyif_bzbhg = DBTool.ToString(dt.Rows[0]["本周已付_本周不合格"]);
                    model.xzyf_bzbhg = DBTool.ToString(dt.Rows[0]["下周预付_本周不合格"]);
                    model.fx_bzbhg = DBTool.ToString(dt.Rows[0]["罚息_本周不合格"]);
                    
                    model.bzql_ljbhg = DBTool.ToString(dt.Rows[0]["本周气量_累计不合格"]);
                    model.qj_ljbhg = DBTool.ToString(dt.Rows[0]["气价_累计不合格"]);
                    model.bzyf_ljbhg = DBTool.ToString(dt.Rows[0]["本周应付_累计不合格"]);
                    model.bzyif_ljbhg = DBTool.ToString(dt.Rows[0]["本周已付_累计不合格"]);
                    model.xzyf_ljbhg = DBTool.ToString(dt.Rows[0]["下周预付_累计不合格"]);
                    model.fx_ljbhg = DBTool.ToString(dt.Rows[0]["罚息_累计不合格"]);
                    
                    model.bzql_btqzl = DBTool.ToString(dt.Rows[0]["本周气量_补提气总量"]);
                    model.qj_btqzl = DBTool.ToString(dt.Rows[0]["气价_补提气总量"]);
                    model.bzyf_btqzl = DBTool.ToString(dt.Rows[0]["本周应付_补提气总量"]);
                    model.bzyif_btqzl = DBTool.ToString(dt.Rows[0]["本周已付_补提气总量"]);
                    model.xzyf_btqzl = DBTool.ToString(dt.Rows[0]["下周预付_补提气总量"]);
                    model.fx_btqzl = DBTool.ToString(dt.Rows[0]["罚息_补提气总量"]);

                    model.bzql_bzbtl = DBTool.ToString(dt.Rows[0]["本周气量_本周补提量"]);
                    model.qj_bzbtl = DBTool.ToString(dt.Rows[0]["气价_本周补提量"]);
                    model.bzyf_bzbtl = DBTool.ToString(dt.Rows[0]["本周应付_本周补提量"]);
                    model.bzyif_bzbtl = DBTool.ToString(dt.Rows[0]["本周已付_本周补提量"]);
                    model.xzyf_bzbtl = DBTool.ToString(dt.Rows[0]["下周预付_本周补提量"]);
                    model.fx_bzbtl = DBTool.ToString(dt.Rows[0]["罚息_本周补提量"]);
                   
                    model.bzql_btqyl = DBTool.ToString(dt.Rows[0]["本周气量_补提气余量"]);
                    model.qj_btqyl = DBTool.ToString(dt.Rows[0]["气价_补提气余量"]);
                    model.bzyf_btqyl = DBTool.ToString(dt.Rows[0]["本周应付_补提气余量"]);
                    model.bzyif_btqyl = DBTool.ToString(dt.Rows[0]["本周已付_补提气余量"]);
                    model.xzyf_btqyl = DBTool.ToString(dt.Rows[0]["下周预付_补提气余量"]);
                    model.fx_btqyl = DBTool.ToString(dt.Rows[0]["罚息_补提气余量"]);
                    
                    // 是否删除 is read only in this branch. For the 永盛, 鸿大 and 旗滨 tables isDel is left
                    // unset, even though AddCheckBill writes '0' to every table.
                    model.isDel = DBTool.ToString(dt.Rows[0]["是否删除"]);

                    // The 昆仑 table adds two more measures over the same six rows, 上期应付 and 上期累计欠款,
                    // giving 12 extra fields, plus a second remark 备注2 that no other table has.
                    if ( depart == "昆仑公司" || depart == "天实公司")
                    {
                        model.sqyf_hgql = DBTool.ToString(dt.Rows[0]["上期应付_合格气量"]);
                        model.sqyf_bzbhg = DBTool.ToString(dt.Rows[0]["上期应付_本周不合格"]);
                        model.sqyf_ljbhg = DBTool.ToString(dt.Rows[0]["上期应付_累计不合格"]);
                        model.sqyf_btqzl = DBTool.ToString(dt.Rows[0]["上期应付_补提气总量"]);
                        model.sqyf_bzbtl = DBTool.ToString(dt.Rows[0]["上期应付_本周补提量"]);
                        model.sqyf_btqyl = DBTool.ToString(dt.Rows[0]["上期应付_补提气余量"]);

                        model.sqljqk_hgql = DBTool.ToString(dt.Rows[0]["上期累计欠款_合格气量"]);
                        model.sqljqk_bzbhg = DBTool.ToString(dt.Rows[0]["上期累计欠款_本周不合格"]);
                        model.sqljqk_ljbhg = DBTool.ToString(dt.Rows[0]["上期累计欠款_累计不合格"]);
                        model.sqljqk_btqzl = DBTool.ToString(dt.Rows[0]["上期累计欠款_补提气总量"]);
                        model.sqljqk_bzbtl = DBTool.ToString(dt.Rows[0]["上期累计欠款_本周补提量"]);
                        model.sqljqk_btqyl = DBTool.ToString(dt.Rows[0]["上期累计欠款_补提气余量"]);
                        model.mark2 = DBTool.ToString(dt.Rows[0]["备注2"]);
                    }
                }
                else if (depart == "永盛公司")
                {
                    // The 永盛, 鸿大 and 旗滨 tables share eight billing columns, 本期用气量 through 利息, but
                    // each company fills its own set of model properties. They are unprefixed
                    // here, hd-prefixed for 鸿大 and qb-prefixed for 旗滨, so a bill read for one of
                    // these companies leaves the other two sets untouched.
                    model.bqyql = DBTool.ToString(dt.Rows[0]["本期用气量"]);
                    model.dj = DBTool.ToString(dt.Rows[0]["单价"]);
                    model.bjsqqk = DBTool.ToString(dt.Rows[0]["本结算期气款"]);
                    model.sqgqkye = DBTool.ToString(dt.Rows[0]["上期购气款余额"]);
                    model.bqyfgqk = DBTool.ToString(dt.Rows[0]["本期应付购气款"]);
                    model.bqybgqk = DBTool.ToString(dt.Rows[0]["本期应补购气款"]);
                    model.sqgqk = DBTool.ToString(dt.Rows[0]["上期购气款"]);
                    model.lx = DBTool.ToString(dt.Rows[0]["利息"]);
                    
                    // Each FIQ tag has four readings: previous and current period, each with a
                    // main and a secondary meter (上期/本期, 主表/次表). These map to the suffixes sz, sc,
                    // bz and bc. 永盛 has three tags, mapped to one, two and three.
                    model.fiq_onesz = DBTool.ToString(dt.Rows[0]["FIQ_1401上期主表PV"]);
                    model.fiq_onesc = DBTool.ToString(dt.Rows[0]["FIQ_1401上期次表PV"]);
                    model.fiq_onebz = DBTool.ToString(dt.Rows[0]["FIQ_1401本期主表PV"]);
                    model.fiq_onebc = DBTool.ToString(dt.Rows[0]["FIQ_1401本期次表PV"]);

                    model.fiq_twosz = DBTool.ToString(dt.Rows[0]["FIQ_1402上期主表PV"]);
                    model.fiq_twosc = DBTool.ToString(dt.Rows[0]["FIQ_1402上期次表PV"]);
                    model.fiq_twobz = DBTool.ToString(dt.Rows[0]["FIQ_1402本期主表PV"]);
                    model.fiq_twobc = DBTool.ToString(dt.Rows[0]["FIQ_1402本期次表PV"]);

                    model.fiq_threesz = DBTool.ToString(dt.Rows[0]["FIQ_1403上期主表PV"]);
                    model.fiq_threesc = DBTool.ToString(dt.Rows[0]["FIQ_1403上期次表PV"]);
                    model.fiq_threebz = DBTool.ToString(dt.Rows[0]["FIQ_1403本期主表PV"]);
                    model.fiq_threebc = DBTool.ToString(dt.Rows[0]["FIQ_1403本期次表PV"]);
                }
                else if (depart == "鸿大公司")
                {
                    // Same eight billing columns as 永盛, stored in the hd-prefixed fields.
                    model.hdbqyql = DBTool.ToString(dt.Rows[0]["本期用气量"]);
                    model.hddj = DBTool.ToString(dt.Rows[0]["单价"]);
                    model.hdbjsqqk = DBTool.ToString(dt.Rows[0]["本结算期气款"]);
                    model.hdsqgqkye = DBTool.ToString(dt.Rows[0]["上期购气款余额"]);
                    model.hdbqyfgqk = DBTool.ToString(dt.Rows[0]["本期应付购气款"]);
                    model.hdbqybgqk = DBTool.ToString(dt.Rows[0]["本期应补购气款"]);
                    model.hdsqgqk = DBTool.ToString(dt.Rows[0]["上期购气款"]);
                    model.hdlx = DBTool.ToString(dt.Rows[0]["利息"]);

                    // 鸿大 has two FIQ tags, mapped to the hdfiq_one and hdfiq_two fields with the
                    // same four suffixes.
                    model.hdfiq_onesz = DBTool.ToString(dt.Rows[0]["FIQ_29101上期主表PV"]);
                    model.hdfiq_onesc = DBTool.ToString(dt.Rows[0]["FIQ_29101上期次表PV"]);
                    model.hdfiq_onebz = DBTool.ToString(dt.Rows[0]["FIQ_29101本期主表PV"]);
                    model.hdfiq_onebc = DBTool.ToString(dt.Rows[0]["FIQ_29101本期次表PV"]);

                    model.hdfiq_twosz = DBTool.ToString(dt.Rows[0]["FIQ_29102上期主表PV"]);
                    model.hdfiq_twosc = DBTool.ToString(dt.Rows[0]["FIQ_29102上期次表PV"]);
                    model.hdfiq_twobz = DBTool.ToString(dt.Rows[0]["FIQ_29102本期主表PV"]);
                    model.hdfiq_twobc = DBTool.ToString(dt.Rows[0]["FIQ_29102本期次表PV"]);
                }
                else if (depart == "旗滨公司")
                {
                    // Same eight billing columns again, stored in the qb-prefixed fields.
                    model.qbbqyql = DBTool.ToString(dt.Rows[0]["本期用气量"]);
                    model.qbdj = DBTool.ToString(dt.Rows[0]["单价"]);
                    model.qbbjsqqk = DBTool.ToString(dt.Rows[0]["本结算期气款"]);
                    model.qbsqgqkye = DBTool.ToString(dt.Rows[0]["上期购气款余额"]);
                    model.qbbqyfgqk = DBTool.ToString(dt.Rows[0]["本期应付购气款"]);
                    model.qbbqybgqk = DBTool.ToString(dt.Rows[0]["本期应补购气款"]);
                    model.qbsqgqk = DBTool.ToString(dt.Rows[0]["上期购气款"]);
                    model.qblx = DBTool.ToString(dt.Rows[0]["利息"]);

                    // 旗滨 also has two FIQ tags, mapped to the qbfiq_one and qbfiq_two fields.
                    model.qbfiq_onesz = DBTool.ToString(dt.Rows[0]["FIQ_27301上期主表PV"]);
                    model.qbfiq_onesc = DBTool.ToString(dt.Rows[0]["FIQ_27301上期次表PV"]);
                    model.qbfiq_onebz = DBTool.ToString(dt.Rows[0]["FIQ_27301本期主表PV"]);
                    model.qbfiq_onebc = DBTool.ToString(dt.Rows[0]["FIQ_27301本期次表PV"]);

                    model.qbfiq_twosz = DBTool.ToString(dt.Rows[0]["FIQ_27302上期主表PV"]);
                    model.qbfiq_twosc = DBTool.ToString(dt.Rows[0]["FIQ_27302上期次表PV"]);
                    model.qbfiq_twobz = DBTool.ToString(dt.Rows[0]["FIQ_27302本期主表PV"]);
                    model.qbfiq_twobc = DBTool.ToString(dt.Rows[0]["FIQ_27302本期次表PV"]);
                }
                // The model carries the header fields plus only the fields of the branch taken;
                // every other property keeps whatever WeekGasCheckBillModel gives it on
                // construction.
                return model;
            }
        }

        /// <summary>
        /// 添加周结算单
        /// </summary>
        public int AddCheckBill(string id, string depart, WeekGasCheckBillModel item, out string statusCode, out string errMsg)
        {
            // The returned int is not a row count. It is the identity value read back by the
            // select @@IDENTITY appended to each insert, or 0 on error.
            statusCode = "0000";
            errMsg = "";
            int count = 0;
            string sql = "";
            if (depart == "柯桥公司" || depart == "燃气公司")
            {
                // Each insert lists its columns and then its values in exactly the same order, one
                // quoted literal per column, so adding or moving a column means editing both lists
                // at the same position. 编号 takes the id argument rather than item.bh, and 公司名称
                // takes depart rather than item.gsmc. depart goes in without SafeSql; inside this
                // branch it equals one of the two literals tested above. Every new bill starts
                // with 是否删除 '0' and 结算单状态 '未审核'.
                sql = "insert into dbo.周结算单柯桥燃气 ("
                + "编号, 公司名称, 起始日期, 终止日期, "
                + "本周气量_合格气量, 气价_合格气量,本周应付_合格气量,本周已付_合格气量,下周预付_合格气量,罚息_合格气量,"
                + "应付款总额,备注,编制日期,"
                + "本周气量_本周不合格,气价_本周不合格,本周应付_本周不合格,本周已付_本周不合格,下周预付_本周不合格,罚息_本周不合格,"
                + "本周气量_累计不合格,气价_累计不合格,本周应付_累计不合格,本周已付_累计不合格,下周预付_累计不合格,罚息_累计不合格,"
                + "本周气量_补提气总量,气价_补提气总量,本周应付_补提气总量,本周已付_补提气总量,下周预付_补提气总量,罚息_补提气总量,"
                + "本周气量_本周补提量,气价_本周补提量,本周应付_本周补提量,本周已付_本周补提量,下周预付_本周补提量,罚息_本周补提量,"
                + "本周气量_补提气余量,气价_补提气余量,本周应付_补提气余量,本周已付_补提气余量,下周预付_补提气余量,罚息_补提气余量,"
                + "是否删除,结算单状态) values ("
                + "'" + SafeSql(id) + "','" + depart + "','" + SafeSql(item.qsrq) + "','" + SafeSql(item.zzrq) + "',"
                + "'" + SafeSql(item.bzql_hgql) + "','" + SafeSql(item.qj_hgql) + "','" + SafeSql(item.bzyf_hgql) + "','" + SafeSql(item.bzyif_hgql) + "','" + SafeSql(item.xzyf_hgql) + "','" + SafeSql(item.fx_hgql) + "',"
                + "'" + SafeSql(item.yfkze) + "','" + SafeSql(item.mark) + "','" + SafeSql(item.bzrq) + "',"
                + "'" + SafeSql(item.bzql_bzbhg) + "','" + SafeSql(item.qj_bzbhg) + "','" + SafeSql(item.bzyf_bzbhg) + "','" + SafeSql(item.bzyif_bzbhg) + "','" + SafeSql(item.xzyf_bzbhg) + "','" + SafeSql(item.fx_bzbhg) + "',"
                + "'" + SafeSql(item.bzql_ljbhg) + "','" + SafeSql(item.qj_ljbhg) + "','" + SafeSql(item.bzyf_ljbhg) + "','" + SafeSql(item.bzyif_ljbhg) + "','" + SafeSql(item.xzyf_ljbhg) + "','" + SafeSql(item.fx_ljbhg) + "',"
                + "'" + SafeSql(item.bzql_btqzl) + "','" + SafeSql(item.qj_btqzl) + "','" + SafeSql(item.bzyf_btqzl) + "','" + SafeSql(item.bzyif_btqzl) + "','" + SafeSql(item.xzyf_btqzl) + "','" + SafeSql(item.fx_btqzl) + "',"
                + "'" + SafeSql(item.bzql_bzbtl) + "','" + SafeSql(item.qj_bzbtl) + "','" + SafeSql(item.bzyf_bzbtl) + "','" + SafeSql(item.bzyif_bzbtl) + "','" + SafeSql(item.xzyf_bzbtl) + "','" + SafeSql(item.fx_bzbtl) + "',"
                + "'" + SafeSql(item.bzql_btqyl) + "','" + SafeSql(item.qj_btqyl) + "','" + SafeSql(item.bzyf_btqyl) + "','" + SafeSql(item.bzyif_btqyl) + "','" + SafeSql(item.xzyf_btqyl) + "','" + SafeSql(item.fx_btqyl) + "',"
                + "'0','未审核'); select @@IDENTITY;";
            }
            else if (depart == "昆仑公司" || depart == "天实公司")
            {
                // Here 备注 and 备注2 come right after the dates, earlier than in the 柯桥 statement,
                // and the values follow that order. The twelve 上期应付 and 上期累计欠款 values come after
                // the 36 grid values, each group ending with 补提气余量.
                sql = "insert into dbo.周结算单昆仑 ("
                 + "编号, 公司名称, 起始日期, 终止日期,备注,备注2,"
                 + "应付款总额,编制日期,"
                + "本周气量_合格气量, 气价_合格气量,本周应付_合格气量,本周已付_合格气量,下周预付_合格气量,罚息_合格气量,"
                + "本周气量_本周不合格,气价_本周不合格,本周应付_本周不合格,本周已付_本周不合格,下周预付_本周不合格,罚息_本周不合格,"
                + "本周气量_累计不合格,气价_累计不合格,本周应付_累计不合格,本周已付_累计不合格,下周预付_累计不合格,罚息_累计不合格,"
                + "本周气量_补提气总量,气价_补提气总量,本周应付_补提气总量,本周已付_补提气总量,下周预付_补提气总量,罚息_补提气总量,"
                + "本周气量_本周补提量,气价_本周补提量,本周应付_本周补提量,本周已付_本周补提量,下周预付_本周补提量,罚息_本周补提量,"
                + "本周气量_补提气余量,气价_补提气余量,本周应付_补提气余量,本周已付_补提气余量,下周预付_补提气余量,罚息_补提气余量,"
                + "上期应付_合格气量,上期应付_本周不合格,上期应付_累计不合格,上期应付_补提气总量,上期应付_本周补提量,上期应付_补提气余量,"
                + "上期累计欠款_合格气量,上期累计欠款_本周不合格,上期累计欠款_累计不合格,上期累计欠款_补提气总量,上期累计欠款_本周补提量,上期累计欠款_补提气余量,"
                + "是否删除,结算单状态) values ("
                + "'" + SafeSql(id) + "','" + depart + "','" + SafeSql(item.qsrq) + "','" + SafeSql(item.zzrq) + "','" + SafeSql(item.mark) + "','" + SafeSql(item.mark2) + "',"
                + "'" + SafeSql(item.yfkze) + "','" + SafeSql(item.bzrq) + "',"
                + "'" + SafeSql(item.bzql_hgql) + "','" + SafeSql(item.qj_hgql) + "','" + SafeSql(item.bzyf_hgql) + "','" + SafeSql(item.bzyif_hgql) + "','" + SafeSql(item.xzyf_hgql) + "','" + SafeSql(item.fx_hgql) + "',"
                + "'" + SafeSql(item.bzql_bzbhg) + "','" + SafeSql(item.qj_bzbhg) + "','" + SafeSql(item.bzyf_bzbhg) + "','" + SafeSql(item.bzyif_bzbhg) + "','" + SafeSql(item.xzyf_bzbhg) + "','" + SafeSql(item.fx_bzbhg) + "',"
                + "'" + SafeSql(item.bzql_ljbhg) + "','" + SafeSql(item.qj_ljbhg) + "','" + SafeSql(item.bzyf_ljbhg) + "','" + SafeSql(item.bzyif_ljbhg) + "','" + SafeSql(item.xzyf_ljbhg) + "','" + SafeSql(item.fx_ljbhg) + "',"
                + "'" + SafeSql(item.bzql_btqzl) + "','" + SafeSql(item.qj_btqzl) + "','" + SafeSql(item.bzyf_btqzl) + "','" + SafeSql(item.bzyif_btqzl) + "','" + SafeSql(item.xzyf_btqzl) + "','" + SafeSql(item.fx_btqzl) + "',"
                + "'" + SafeSql(item.bzql_bzbtl) + "','" + SafeSql(item.qj_bzbtl) + "','" + SafeSql(item.bzyf_bzbtl) + "','" + SafeSql(item.bzyif_bzbtl) + "','" + SafeSql(item.xzyf_bzbtl) + "','" + SafeSql(item.fx_bzbtl) + "',"
                + "'" + SafeSql(item.bzql_btqyl) + "','" + SafeSql(item.qj_btqyl) + "','" + SafeSql(item.bzyf_btqyl) + "','" + SafeSql(item.bzyif_btqyl) + "','" + SafeSql(item.xzyf_btqyl) + "','" + SafeSql(item.fx_btqyl) + "',"
                + "'" + SafeSql(item.sqyf_hgql) + "','" + SafeSql(item.sqyf_bzbhg) + "','" + SafeSql(item.sqyf_ljbhg) + "','" + SafeSql(item.sqyf_btqzl) + "','" + SafeSql(item.sqyf_bzbtl) + "','" + SafeSql(item.sqyf_btqyl) + "',"
                + "'" + SafeSql(item.sqljqk_hgql) + "','" + SafeSql(item.sqljqk_bzbhg) + "','" + SafeSql(item.sqljqk_ljbhg) + "','" + SafeSql(item.sqljqk_btqzl) + "','" + SafeSql(item.sqljqk_bzbtl) + "','" + SafeSql(item.sqljqk_btqyl) + "',"
                + "'0','未审核'); select @@IDENTITY;";
            }
            else if (depart == "永盛公司")
            {
                // 上期购气款 sits after 备注 and before 编制日期 in both lists. The values come from the
                // unprefixed fields that GetCheckBill fills for 永盛, plus the shared yfkze, mark
                // and bzrq.
                sql = "insert into dbo.周结算单永盛 ("
                + "编号, 公司名称, 起始日期, 终止日期, "
                + "本期用气量, 单价,本结算期气款,上期购气款余额,本期应付购气款,本期应补购气款,利息,应付款总额,备注,上期购气款,编制日期,"
                + "FIQ_1401上期主表PV,FIQ_1401上期次表PV,FIQ_1401本期主表PV,FIQ_1401本期次表PV,"
                + "FIQ_1402上期主表PV,FIQ_1402上期次表PV,FIQ_1402本期主表PV,FIQ_1402本期次表PV,"
                + "FIQ_1403上期主表PV,FIQ_1403上期次表PV,FIQ_1403本期主表PV,FIQ_1403本期次表PV,"
                + "是否删除,结算单状态) values ("
                + "'" + SafeSql(id) + "','" + depart + "','" + SafeSql(item.qsrq) + "','" + SafeSql(item.zzrq) + "',"
                + "'" + SafeSql(item.bqyql) + "','" + SafeSql(item.dj) + "','" + SafeSql(item.bjsqqk) + "','" + SafeSql(item.sqgqkye) + "','" + SafeSql(item.bqyfgqk) + "',"
                + "'" + SafeSql(item.bqybgqk) + "','" + SafeSql(item.lx) + "','" + SafeSql(item.yfkze) + "','" + SafeSql(item.mark) + "','" + SafeSql(item.sqgqk) + "',"
                + "'" + SafeSql(item.bzrq) + "','" + SafeSql(item.fiq_onesz) + "','" + SafeSql(item.fiq_onesc) + "','" + SafeSql(item.fiq_onebz) + "','" + SafeSql(item.fiq_onebc) + "',"
                + "'" + SafeSql(item.fiq_twosz) + "','" + SafeSql(item.fiq_twosc) + "','" + SafeSql(item.fiq_twobz) + "','" + SafeSql(item.fiq_twobc) + "',"
                + "'" + SafeSql(item.fiq_threesz) + "','" + SafeSql(item.fiq_threesc) + "','" + SafeSql(item.fiq_threebz) + "','" + SafeSql(item.fiq_threebc) + "',"
                + "'0','未审核'); select @@IDENTITY;";
            }
            else if (depart == "鸿大公司")
            {
                // Same layout as the 永盛 statement, with two FIQ tags instead of three, taking its
                // values from the hd-prefixed fields.
                sql = "insert into dbo.周结算单鸿大 ("
                + "编号, 公司名称, 起始日期, 终止日期, "
                + "本期用气量, 单价,本结算期气款,上期购气款余额,本期应付购气款,本期应补购气款,利息,应付款总额,备注,上期购气款,编制日期,"
                + "FIQ_29101上期主表PV,FIQ_29101上期次表PV,FIQ_29101本期主表PV,FIQ_29101本期次表PV,"
                + "FIQ_29102上期主表PV,FIQ_29102上期次表PV,FIQ_29102本期主表PV,FIQ_29102本期次表PV,"
                + "是否删除,结算单状态) values ("
                + "'" + SafeSql(id) + "','" + depart + "','" + SafeSql(item.qsrq) + "','" + SafeSql(item.zzrq) + "',"
                + "'" + SafeSql(item.hdbqyql) + "','" + SafeSql(item.hddj) + "','" + SafeSql(item.hdbjsqqk) + "','" + SafeSql(item.hdsqgqkye) + "','" + SafeSql(item.hdbqyfgqk) + "',"
                + "'" + SafeSql(item.hdbqybgqk) + "','" + SafeSql(item.hdlx) + "','" + SafeSql(item.yfkze) + "','" + SafeSql(item.mark) + "','" + SafeSql(item.hdsqgqk) + "',"
                + "'" + SafeSql(item.bzrq) + "','" + SafeSql(item.hdfiq_onesz) + "','" + SafeSql(item.hdfiq_onesc) + "','" + SafeSql(item.hdfiq_onebz) + "','" + SafeSql(item.hdfiq_onebc) + "',"
                + "'" + SafeSql(item.hdfiq_twosz) + "','" + SafeSql(item.hdfiq_twosc) + "','" + SafeSql(item.hdfiq_twobz) + "','" + SafeSql(item.hdfiq_twobc) + "',"
                + "'0','未审核'); select @@IDENTITY;";
            }
            else if (depart == "旗滨公司")
            {
                // Same layout as the 鸿大 statement, with its own two FIQ tags, taking its values
                // from the qb-prefixed fields.
                sql = "insert into dbo.周结算单旗滨 ("
                + "编号, 公司名称, 起始日期, 终止日期, "
                + "本期用气量, 单价,本结算期气款,上期购气款余额,本期应付购气款,本期应补购气款,利息,应付款总额,备注,上期购气款,编制日期,"
                + "FIQ_27301上期主表PV,FIQ_27301上期次表PV,FIQ_27301本期主表PV,FIQ_27301本期次表PV,"
                + "FIQ_27302上期主表PV,FIQ_27302上期次表PV,FIQ_27302本期主表PV,FIQ_27302本期次表PV,"
                + "是否删除,结算单状态) values ("
                + "'" + SafeSql(id) + "','" + depart + "','" + SafeSql(item.qsrq) + "','" + SafeSql(item.zzrq) + "',"
                + "'" + SafeSql(item.qbbqyql) + "','" + SafeSql(item.qbdj) + "','" + SafeSql(item.qbbjsqqk) + "','" + SafeSql(item.qbsqgqkye) + "','" + SafeSql(item.qbbqyfgqk) + "',"
                + "'" + SafeSql(item.qbbqybgqk) + "','" + SafeSql(item.qblx) + "','" + SafeSql(item.yfkze) + "','" + SafeSql(item.mark) + "','" + SafeSql(item.qbsqgqk) + "',"
                + "'" + SafeSql(item.bzrq) + "','" + SafeSql(item.qbfiq_onesz) + "','" + SafeSql(item.qbfiq_onesc) + "','" + SafeSql(item.qbfiq_onebz) + "','" + SafeSql(item.qbfiq_onebc) + "',"
                + "'" + SafeSql(item.qbfiq_twosz) + "','" + SafeSql(item.qbfiq_twosc) + "','" + SafeSql(item.qbfiq_twobz) + "','" + SafeSql(item.qbfiq_twobc) + "',"
                + "'0','未审核'); select @@IDENTITY;";
            }
            // errMsg was set to "" above, which the ref parameter requires. The batch runs the
            // insert and then the select, so ExecuteScalar yields the identity value, which
            // DBTool.ToInt converts. If depart matched no branch, the empty sql is executed all
            // the same.
            count = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
            // Any non-blank helper message counts as failure: the identity is dropped, 1001 is
            // set, the message is replaced, and 0 is returned.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                errMsg = "EX1001：添加周结算单记录失败";
                return 0;
            }

            // On success this is the identity of the inserted row. The other methods here look
            // bills up by 编号, not by this value.
            return count;
        }

        /// <summary>
        /// 删除周结算单
        /// </summary>
        public int DelCheckBill(string id, string depart, out string statusCode, out string errMsg)
        {
            // Rows are removed with a delete statement rather than by setting 是否删除. The return
            // value is the affected-row count reported by ExecuteNonQuery.
            statusCode = "0000";
            errMsg = "";
            int count = 0;
            string sql = "";
            // Four groups are mapped here: 柯桥/燃气, 昆仑/天实, 永盛 and 鸿大. For any other depart the
            // statement stays empty when it is passed to ExecuteNonQuery.
            if (depart == "柯桥公司" || depart == "燃气公司")
            {
                sql = "delete from dbo.周结算单柯桥燃气 where 编号= '" + SafeSql(id) + "'";
            }
            else if (depart == "昆仑公司" || depart == "天实公司")
            {
                sql = "delete from dbo.周结算单昆仑 where 编号= '" + SafeSql(id) + "'";
            }
            else if (depart == "永盛公司")
            {
                sql = "delete from dbo.周结算单永盛 where 编号= '" + SafeSql(id) + "'";
            }
            else if (depart == "鸿大公司")
            {
                sql = "delete from dbo.周结算单鸿大 where 编号= '" + SafeSql(id) + "'";
            }
            count = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // Only errMsg is checked, so a delete that matches no row is not treated as an error;
            // its count is returned with statusCode still "0000".
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "EX1002：删除公司周报表记录失败";
                return 0;
            }

            return count;
        }

        /// <summary>
        /// 更新周结算单状态
        /// </summary>
        public int UpdateCheckBillState(string id, string depart, string state, out string statusCode, out string errMsg)
        {
            // state is written exactly as given, with quotes escaped. Nothing here checks it
            // against '未审核', the value AddCheckBill stores, or against any other status.
            statusCode = "0000";
            errMsg = "";
            int count = 0;
            string sql = "";
            // All five groups are mapped, as in GetCheckBill and AddCheckBill.
            if (depart == "柯桥公司" || depart == "燃气公司")
            {
                sql = "update dbo.周结算单柯桥燃气 set 结算单状态 = '" + SafeSql(state) + "' where 编号 = '" + SafeSql(id) + "'";
            }
            else if (depart == "昆仑公司" || depart == "天实公司")
            {
                sql = "update  dbo.周结算单昆仑 set 结算单状态 = '" + SafeSql(state) + "' where 编号 = '" + SafeSql(id) + "'";
            }
            else if (depart == "永盛公司")
            {
                sql = "update  dbo.周结算单永盛 set 结算单状态 = '" + SafeSql(state) + "' where 编号 = '" + SafeSql(id) + "'";
            }
            else if (depart == "鸿大公司")
            {
                sql = "update  dbo.周结算单鸿大 set 结算单状态 = '" + SafeSql(state) + "' where 编号 = '" + SafeSql(id) + "'";
            }
            else if (depart == "旗滨公司")
            {
                sql = "update  dbo.周结算单旗滨 set 结算单状态 = '" + SafeSql(state) + "' where 编号 = '" + SafeSql(id) + "'";
            }
            count = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            // Unlike DelCheckBill, zero affected rows also counts as failure, so an unknown 编号
            // yields 4001 and a return value of 0. A 编号 matching several rows updates all of them
            // and returns their count.
            if (count < 1 || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "EX4001：更新结算单状态失败";
                return 0;
            }

            // Success always returns a count of at least 1, since anything lower was turned into
            // failure above.
            return count;
        }
    }
}
