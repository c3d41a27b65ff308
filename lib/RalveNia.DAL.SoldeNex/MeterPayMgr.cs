/*
 * Stores a project's payments in CIV_GCGL_METERPRO_PAY_DETAIL and sums them against the project's
 * fee row. A save goes through Values, which lines the payment's fields up with Columns and works
 * out the total. It then updates the row when the payment has an ID and inserts one otherwise. The
 * list overload repeats the single save and stops at the first failure. Rows are never removed:
 * deletion clears EXIST, and every query filters on it, so a deleted payment drops out of both
 * GetPayDetail and GetFeeInfo. Each method reports through statusCode and errMsg and returns -1 or
 * null when it refuses or fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
using static RalveNia.DAL.SoldeNex.SoldeNexDb;

namespace RalveNia.DAL.SoldeNex
{
    /// <summary>
    /// 挂表缴费 (the class 224's CreateMeterPayMgr makes for 220's MeterPayManager): a project's payments
    /// (CIV_GCGL_METERPRO_PAY_DETAIL, each one's total the sum of its fees) against what the project owes
    /// (应收工程款 of CIV_GCGL_METERPRO_FEE, which 158's fee jobs keep). Status codes as 158's classes give
    /// them: 0000 done, 3001 a request without what it needs, 1003 a failed write, 1004 a failed query.
    /// </summary>
    public class MeterPayMgr : IMeterPayMgr
    {
        /// <summary>
        /// Column order is parameter order: Values returns its array in exactly this order, and
        /// UpdatePayDetail pairs Columns[i] with values[i], so a column added here needs its value
        /// at the same place there.
        /// </summary>
        private static readonly string[] Columns = { "PROJECTID", "PAYNO", "XIANGMUGONGCHENGKUAN", "KANCHASHEJIFEI", "GUANDAOGONGCHENGKUAN", "GONGCHENGSHUISHUN",
            "GAOCHENGWEIHUFEI", "WASTEWATERMONEY", "PERTOTALFEE", "TOTALMONEY", "PAYTYPE", "ISPAY", "OPERUSER", "OPERTIME", "ENDPAYFEETIME", "PAYTIME", "REMARK" };

        /// <summary>
        /// Builds the values for Columns from a payment, recomputing TOTALMONEY here instead of
        /// taking the caller's totalMoney, so the stored total always matches the stored fees.
        /// </summary>
        private static object[] Values(MeterPayDetail d)
        {
            // Example: fees of 100, 20, 0, 5, 0, 0 and 10 give a total of 135, whatever totalMoney
            // the payment arrived with.
            double total = d.XiangMuGongChengKuan + d.KanChaSheJiFei + d.GuanDaoGongChengKuan + d.GongChengShuiShun + d.GaoChengWeiHuFei + d.WasteWaterMoney + d.perTotalFee;
            return new object[] { d.ProjectID, d.PayNo, d.XiangMuGongChengKuan, d.KanChaSheJiFei, d.GuanDaoGongChengKuan, d.GongChengShuiShun,
                d.GaoChengWeiHuFei, d.WasteWaterMoney, d.perTotalFee, total, d.PayType, d.IsPay, d.OperUser, d.OperTime, d.endPayFeeTime, d.PayTime, d.Remark };
        }

        /// <summary>Saves the payment: its row where it has an ID, a new one otherwise; returns the rows saved.</summary>
        public int UpdatePayDetail(MeterPayDetail detail, out string statusCode, out string errMsg)
        {
            // A payment must name a project, so a null payment or a project ID of zero or below is
            // refused before any SQL is built.
            if (detail == null || detail.ProjectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return -1;
            }
            object[] values = Values(detail);
            var ps = Columns.Select((c, i) => P(c, values[i])).ToList();
            string sql;
            // An ID above zero updates that row, and the update touches only live rows (EXIST =
            // 1), so saving a soft-deleted payment does not revive it; an ID of zero or below
            // inserts a new live row instead.
            if (detail.ID > 0)
            {
                sql = "update CIV_GCGL_METERPRO_PAY_DETAIL set " + string.Join(",", Columns.Select(c => c + "=" + N(c))) + " where EXIST = 1 and ID = " + N("id");
                ps.Add(P("id", detail.ID));
            }
            else
                sql = "insert into CIV_GCGL_METERPRO_PAY_DETAIL (" + string.Join(",", Columns) + ",EXIST) values (" + string.Join(",", Columns.Select(N)) + ",1)";
            // Execute fills errMsg, but on failure the fixed message below replaces it, so the
            // database's own text does not reach the caller.
            int count = Execute(sql, out errMsg, ps.ToArray());
            if (count < 0)
            {
                statusCode = "1003";
                errMsg = "EX21003:保存缴费明细失败";
                return -1;
            }
            statusCode = "0000";
            return count;
        }

        /// <summary>
        /// Saves each payment in turn. The first failure returns -1 with that payment's status and
        /// message, and the payments saved before it stay saved, because nothing here undoes them.
        /// </summary>
        public int UpdatePayDetail(List<MeterPayDetail> details, out string statusCode, out string errMsg)
        {
            // Status and message are preset for the empty case and then overwritten by every save,
            // so a successful run ends with the last payment's 0000.
            statusCode = "3001";
            errMsg = "EX13001:缴费明细为空";
            if (details == null || details.Count == 0)
                return -1;
            int saved = 0;
            foreach (MeterPayDetail detail in details)
            {
                int count = UpdatePayDetail(detail, out statusCode, out errMsg);
                if (count < 0)
                    return -1;
                saved += count;
            }
            // Example: three new payments that each insert one row return 3.
            return saved;
        }

        /// <summary>
        /// Soft delete: the row keeps its data and only EXIST goes to 0, which hides it from every
        /// query in this class.
        /// </summary>
        public int DeletePayDetail(string pay_Index, out string statusCode, out string errMsg)
        {
            int id;
            // pay_Index must be the row ID as integer text; anything else, including an empty
            // string, is refused with 3001.
            if (!int.TryParse(pay_Index, out id))
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的缴费记录";
                return -1;
            }
            int count = Execute("update CIV_GCGL_METERPRO_PAY_DETAIL set EXIST = 0 where EXIST = 1 and ID = " + N("id"), out errMsg, P("id", id));
            // No matching live row is not treated as an error: the count is then 0 with status
            // 0000, and only a negative count gives 1003.
            statusCode = count < 0 ? "1003" : "0000";
            return count;
        }

        public List<MeterPayDetail> GetPayDetail(int projectID, out string statusCode, out string errMsg)
        {
            if (projectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            // Ordering by ID gives the payments in a stable order that does not change between
            // calls.
            DataTable dt = Query("select * from CIV_GCGL_METERPRO_PAY_DETAIL where EXIST = 1 and PROJECTID = " + N("project") + " order by ID", out errMsg, P("project", projectID));
            if (dt == null)
            {
                statusCode = "1004";
                errMsg = "EX21004:获取缴费明细失败";
                return null;
            }
            statusCode = "0000";
            // totalMoney is read back from the stored TOTALMONEY, the sum Values wrote, and is not
            // summed again here.
            return dt.AsEnumerable().Select(r => new MeterPayDetail
            {
                ID = Int(r, "ID"), ProjectID = Int(r, "PROJECTID"), PayNo = Text(r, "PAYNO"), XiangMuGongChengKuan = Number(r, "XIANGMUGONGCHENGKUAN"),
                KanChaSheJiFei = Number(r, "KANCHASHEJIFEI"), GuanDaoGongChengKuan = Number(r, "GUANDAOGONGCHENGKUAN"), GongChengShuiShun = Number(r, "GONGCHENGSHUISHUN"),
                GaoChengWeiHuFei = Number(r, "GAOCHENGWEIHUFEI"), WasteWaterMoney = Number(r, "WASTEWATERMONEY"), perTotalFee = Number(r, "PERTOTALFEE"),
                totalMoney = Number(r, "TOTALMONEY"), PayType = Text(r, "PAYTYPE"), IsPay = Int(r, "ISPAY"), OperUser = Text(r, "OPERUSER"), OperTime = Text(r, "OPERTIME"),
                endPayFeeTime = Text(r, "ENDPAYFEETIME"), PayTime = Text(r, "PAYTIME"), Remark = Text(r, "REMARK")
            }).ToList();
        }

        /// <summary>
        /// The project's fee figures: its budget (预算工程款) and what it owes (应收工程款), what its payments
        /// paid (ISPAY = 1) and have still to pay, and what is left of what it owes.
        /// </summary>
        public MeterPayDetail GetFeeInfo(int projectId, out string statusCode, out string errMsg)
        {
            if (projectId <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }
            // Four separate subqueries produce one row. max picks a single figure if the project
            // has several live fee rows. The two sums split the payments by ISPAY, so a payment
            // with any other ISPAY value counts in neither.
            DataTable dt = Query(@"select (select max(预算工程款) from CIV_GCGL_METERPRO_FEE where EXIST = 1 and PROJECTID = " + N("p1") + @") as PREDICT,
                (select max(应收工程款) from CIV_GCGL_METERPRO_FEE where EXIST = 1 and PROJECTID = " + N("p2") + @") as TOTAL,
                (select sum(TOTALMONEY) from CIV_GCGL_METERPRO_PAY_DETAIL where EXIST = 1 and ISPAY = 1 and PROJECTID = " + N("p3") + @") as PAYED,
                (select sum(TOTALMONEY) from CIV_GCGL_METERPRO_PAY_DETAIL where EXIST = 1 and ISPAY = 0 and PROJECTID = " + N("p4") + ") as PAYING",
                out errMsg, P("p1", projectId), P("p2", projectId), P("p3", projectId), P("p4", projectId));
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX21004:获取工程费用失败";
                return null;
            }
            DataRow r = dt.Rows[0];
            MeterPayDetail fee = new MeterPayDetail
            {
                ProjectID = projectId, predictTotalMoney = Number(r, "PREDICT"), totalMoney = Number(r, "TOTAL"),
                payedTotalMoney = Number(r, "PAYED"), payingTotalMoney = Number(r, "PAYING")
            };
            // What is left counts only paid payments: a project owing 1000 with 300 paid and 200
            // still to pay has 700 left, not 500.
            fee.leftTotalMoney = fee.totalMoney - fee.payedTotalMoney;
            statusCode = "0000";
            return fee;
        }
    }
}
