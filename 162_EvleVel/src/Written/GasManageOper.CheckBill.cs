/*
 * Builds and runs one parameterized UPDATE for a weekly settlement bill, choosing the target table
 * and its set of columns from the company name. UpdateCheckBill collects column/value pairs
 * through the local set action. SetMeters adds the meter-reading columns through that same action.
 * The collected list then becomes numbered assignments and parameters. Success returns the
 * affected row count with "0000", while an unknown company or a failed update gives "4002" and 0.
 */
using System.Collections.Generic;
using Robot;

namespace EvleVel
{
    public partial class GasManageOper
    {
        /// <summary>
        /// 修改周结算单: the bill of that number in its company's table takes the item's values, the
        /// columns that AddCheckBill writes for the company (its number, company, state and deletion
        /// flag stay). Written from its caller (GasManageREST.UpdateCheckBill) and AddCheckBill.
        /// </summary>
        public int UpdateCheckBill(string id, string depart, WeekGasCheckBillModel item, out string statusCode, out string errMsg)
        {
            // Out parameters must be assigned before any return, so the success values are set
            // first and overwritten on failure.
            statusCode = "0000";
            errMsg = "";
            string table = null;
            var columns = new List<KeyValuePair<string, string>>();
            // set appends pairs in call order, and that order fixes the @p numbering later; a
            // column added twice would appear twice in the SET list.
            System.Action<string, string> set = (column, value) => columns.Add(new KeyValuePair<string, string>(column, value));
            // Each column name is a head joined to a row, e.g. "本周气量_" + "合格气量" gives "本周气量_合格气量".
            string[] rows = { "合格气量", "本周不合格", "累计不合格", "补提气总量", "本周补提量", "补提气余量" };
            if (depart == "柯桥公司" || depart == "燃气公司" || depart == "昆仑公司" || depart == "天实公司")
            {
                table = depart == "柯桥公司" || depart == "燃气公司" ? "周结算单柯桥燃气" : "周结算单昆仑";
                // values[r][h] lines up with rows[r] and heads[h], and each inner array holds
                // eight entries in the order of heads.
                string[][] values =
                {
                    new[] { item.bzql_hgql, item.qj_hgql, item.bzyf_hgql, item.bzyif_hgql, item.xzyf_hgql, item.fx_hgql, item.sqyf_hgql, item.sqljqk_hgql },
                    new[] { item.bzql_bzbhg, item.qj_bzbhg, item.bzyf_bzbhg, item.bzyif_bzbhg, item.xzyf_bzbhg, item.fx_bzbhg, item.sqyf_bzbhg, item.sqljqk_bzbhg },
                    new[] { item.bzql_ljbhg, item.qj_ljbhg, item.bzyf_ljbhg, item.bzyif_ljbhg, item.xzyf_ljbhg, item.fx_ljbhg, item.sqyf_ljbhg, item.sqljqk_ljbhg },
                    new[] { item.bzql_btqzl, item.qj_btqzl, item.bzyf_btqzl, item.bzyif_btqzl, item.xzyf_btqzl, item.fx_btqzl, item.sqyf_btqzl, item.sqljqk_btqzl },
                    new[] { item.bzql_bzbtl, item.qj_bzbtl, item.bzyf_bzbtl, item.bzyif_bzbtl, item.xzyf_bzbtl, item.fx_bzbtl, item.sqyf_bzbtl, item.sqljqk_bzbtl },
                    new[] { item.bzql_btqyl, item.qj_btqyl, item.bzyf_btqyl, item.bzyif_btqyl, item.xzyf_btqyl, item.fx_btqyl, item.sqyf_btqyl, item.sqljqk_btqyl }
                };
                string[] heads = { "本周气量_", "气价_", "本周应付_", "本周已付_", "下周预付_", "罚息_", "上期应付_", "上期累计欠款_" };
                // The 柯桥/燃气 table has no 上期 columns and no 备注2 (AddCheckBill writes none there).
                int kept = table == "周结算单昆仑" ? heads.Length : 6;
                // For 柯桥/燃气, kept is 6, so 6 × 6 = 36 columns are written; for 昆仑 it is 6 × 8 =
                // 48, plus 备注2.
                for (int r = 0; r < rows.Length; r++)
                    for (int h = 0; h < kept; h++)
                        set(heads[h] + rows[r], values[r][h]);
                if (table == "周结算单昆仑") set("备注2", item.mark2);
            }
            else if (depart == "永盛公司")
            {
                table = "周结算单永盛";
                set("本期用气量", item.bqyql); set("单价", item.dj); set("本结算期气款", item.bjsqqk); set("上期购气款余额", item.sqgqkye);
                set("本期应付购气款", item.bqyfgqk); set("本期应补购气款", item.bqybgqk); set("利息", item.lx); set("上期购气款", item.sqgqk);
                // pv[m] holds the four readings for meters[m], in the order SetMeters expects.
                string[] meters = { "1401", "1402", "1403" };
                string[][] pv = { new[] { item.fiq_onesz, item.fiq_onesc, item.fiq_onebz, item.fiq_onebc }, new[] { item.fiq_twosz, item.fiq_twosc, item.fiq_twobz, item.fiq_twobc }, new[] { item.fiq_threesz, item.fiq_threesc, item.fiq_threebz, item.fiq_threebc } };
                SetMeters(set, meters, pv);
            }
            else if (depart == "鸿大公司")
            {
                table = "周结算单鸿大";
                set("本期用气量", item.hdbqyql); set("单价", item.hddj); set("本结算期气款", item.hdbjsqqk); set("上期购气款余额", item.hdsqgqkye);
                set("本期应付购气款", item.hdbqyfgqk); set("本期应补购气款", item.hdbqybgqk); set("利息", item.hdlx); set("上期购气款", item.hdsqgqk);
                SetMeters(set, new[] { "29101", "29102" }, new[] { new[] { item.hdfiq_onesz, item.hdfiq_onesc, item.hdfiq_onebz, item.hdfiq_onebc }, new[] { item.hdfiq_twosz, item.hdfiq_twosc, item.hdfiq_twobz, item.hdfiq_twobc } });
            }
            else if (depart == "旗滨公司")
            {
                table = "周结算单旗滨";
                set("本期用气量", item.qbbqyql); set("单价", item.qbdj); set("本结算期气款", item.qbbjsqqk); set("上期购气款余额", item.qbsqgqkye);
                set("本期应付购气款", item.qbbqyfgqk); set("本期应补购气款", item.qbbqybgqk); set("利息", item.qblx); set("上期购气款", item.qbsqgqk);
                SetMeters(set, new[] { "27301", "27302" }, new[] { new[] { item.qbfiq_onesz, item.qbfiq_onesc, item.qbfiq_onebz, item.qbfiq_onebc }, new[] { item.qbfiq_twosz, item.qbfiq_twosc, item.qbfiq_twobz, item.qbfiq_twobc } });
            }
            // depart is compared exactly, so any other text, including null, leaves table null and
            // nothing reaches the database.
            if (table == null)
            {
                statusCode = "4002";
                errMsg = "EX4002：未知公司" + depart;
                return 0;
            }
            set("起始日期", item.qsrq); set("终止日期", item.zzrq); set("应付款总额", item.yfkze); set("备注", item.mark); set("编制日期", item.bzrq);
            var parameters = new List<DbParam>();
            var assignments = new List<string>();
            foreach (var column in columns)
            {
                // parameters.Count is read before the Add, so an assignment and its parameter
                // share one index: the first column gets @p0.
                assignments.Add(column.Key + " = @p" + parameters.Count);
                // A null value is written as an empty string rather than as a database null.
                parameters.Add(new DbParam("p" + parameters.Count, column.Value ?? ""));
            }
            // id is added after the loop, so it does not shift the @p numbering.
            parameters.Add(new DbParam("id", id ?? ""));
            // Only the table and column names, all literals in this file, go into the SQL text;
            // every value travels as a parameter.
            string sql = "update dbo." + table + " set " + string.Join(", ", assignments) + " where 编号 = @id";
            int count = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg, parameters);
            // Both zero matched rows and any error text count as failure, and the helper's own
            // message is replaced by a fixed one.
            if (count < 1 || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "4002";
                errMsg = "EX4002：修改周结算单失败";
                return 0;
            }
            return count;
        }

        /// <summary>Each meter's four readings (FIQ_&lt;meter&gt;上期主表PV, 上期次表PV, 本期主表PV, 本期次表PV).</summary>
        private static void SetMeters(System.Action<string, string> set, string[] meters, string[][] pv)
        {
            // The order of kinds must match the inner order of pv, e.g. meter "1401" with the
            // first kind gives "FIQ_1401上期主表PV".
            string[] kinds = { "上期主表PV", "上期次表PV", "本期主表PV", "本期次表PV" };
            for (int m = 0; m < meters.Length; m++)
                for (int k = 0; k < kinds.Length; k++)
                    set("FIQ_" + meters[m] + kinds[k], pv[m][k]);
        }
    }
}
