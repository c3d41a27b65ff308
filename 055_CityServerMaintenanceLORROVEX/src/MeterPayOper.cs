/*
 * Reads a payment record from 户表_用户付费信息表 and reports payment details to an external web service
 * client. GetPaymentRecord builds a PaymentDetail from the first matching row. UpdatePayDetail
 * validates a PaymentDetail, looks up its 申请号 in 户表报装事件表 by 工单编号, then calls UpdatePayingDetail
 * when 操作类型 is 0 and PayingDetail otherwise, logging before and after the call. Both report
 * failure through errMsg, and UpdatePayDetail returns -1 or 1.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using RalveNia.DAL.SoldeNex.SH3HWebServiceInterface;
using System;
using System.Collections.Generic;

namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// 付费相关操作
    /// </summary>
    public class MeterPayOper
    {
        /// <summary>
        /// 根据工单编号、申请号、受理号中的其一，查询支付记录
        /// </summary>
        /// <param name="key">工单编号、申请号、受理号</param>
        /// <param name="value"></param>
        /// <returns></returns>
        public PaymentDetail GetPaymentRecord(string key, string value, out string errMsg)
        {
            errMsg = "";
            PaymentDetail modelNull = new PaymentDetail();
            // The column name goes in brackets with ] doubled, and the value has its quotes
            // doubled. For example, key 工单编号 with value A'1 gives where [工单编号]='A''1'.
            string sql = string.Format(@"select TOP 1 * from 户表_用户付费信息表 where [{0}]='{1}'", Convert.ToString(key).Replace("]", "]]"), ToSqlText(value));
            var table = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // No rows or any database error returns an empty PaymentDetail rather than null, with
            // a fixed message replacing the database error text.
            if (table.Rows.Count < 1 || !string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "未查询到付费信息，查询记录失败！";
                return modelNull;
            }
            var row = table.Rows[0];
            PaymentDetail detail = new PaymentDetail();
            detail.工单编号 = row["工单编号"].ToString();
            detail.付费编号 = row["付费编号"].ToString();
            detail.项目工程款 = DBTool.ToDouble(row["项目工程款"]);
            detail.勘查设计费 = DBTool.ToDouble(row["勘查设计费"]);
            detail.管道建设工程款 = DBTool.ToDouble(row["管道建设工程款"]);
            detail.总计 = DBTool.ToDouble(row["总计"]);
            // The deadline is kept as text from DBTool.ToDateString; UpdatePayDetail later parses
            // it back with Convert.ToDateTime.
            detail.付费截止日期 = DBTool.ToDateString(row["付费截止日期"]);
            detail.付费状态 = row["付费状态"].ToString();
            detail.操作人 = row["操作人"].ToString();
            return detail;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string ToSqlText(string value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 对支付的数据进行接口上报--更新方式上报
        /// </summary>
        /// <param name="detail">付费编号，付费金额，付费截止时间参数为必要参数</param>
        /// <param name="statusCode">调用状态码</param>
        /// <param name="errMsg">返回信息</param>
        /// <returns>返回是否，-1 失败，1 成功</returns>
        public int UpdatePayDetail(PaymentDetail detail, out string statusCode, out string errMsg)
        {
            errMsg = "";
            // statusCode is set to "0000" here and is not changed on any path.
            statusCode = "0000";
            SH3HBZInterfaceClient service = new SH3HBZInterfaceClient();
            FuncBackInfo info = new FuncBackInfo();
            info.IsResult = true;
            if (detail == null)
            {
                errMsg = "EX13001:付费信息为空";
                return -1;
            }
            if (string.IsNullOrWhiteSpace(detail.工单编号))
            {
                errMsg = "EX13001:付费信息的工单编号为空";
                return -1;
            }
            //查询出申请号
            string sqlSelectByCaseNo = string.Format("select 申请号 from 户表报装事件表 where 工单编号='{0}'  and (是否删除<>1 or 是否删除 is null)", ToSqlText(detail.工单编号));
            // When no row matches, ExecuteScalar gives null, which Convert.ToString turns into "",
            // so the check below catches it. Events with 是否删除 set to 1 are excluded.
            string applyNo = Convert.ToString(DataBaseHelper.ExecuteScalar(sqlSelectByCaseNo, out errMsg));
            if (string.IsNullOrWhiteSpace(applyNo))
            {
                errMsg = "EX13001:付费信息的申请号为空";
                return -1;
            }
            if (string.IsNullOrWhiteSpace(detail.操作人))
            {
                errMsg = "EX13001:付费信息的操作人为空";
                return -1;
            }
            int index = 0;
            int.TryParse(detail.付费编号, out index);
            if (string.IsNullOrWhiteSpace(applyNo))
            {
                errMsg = "EX41004:申请号为空";
                return -1;
            }
            //已经支付的不能修改
            if (detail.付费状态.Equals("已付费"))
            {
                errMsg = "EX31003:费用已经被支付，无法修改";
                return -1;
            }
            //组合支付类
            List<PayingInfo> payingInfoArray = new List<PayingInfo>();
            PayingInfo payingInfo = new PayingInfo();
            payingInfo.S_PayIndex = detail.付费编号.ToString();
            // 总计 is converted from double to decimal, and the deadline text is parsed with the
            // current culture; text that cannot be parsed throws out of the method.
            payingInfo.N_JE = Convert.ToDecimal(detail.总计);
            payingInfo.D_PayTime = Convert.ToDateTime(detail.付费截止日期);
            payingInfo.ProjectPaymentBill = "URL";
            payingInfoArray.Add(payingInfo);
            // Type 0 sends the single payingInfo to UpdatePayingDetail; any other value sends the
            // one-item list to PayingDetail.
            if (detail.操作类型 == 0)
            {
                Logger.Append(DateTime.Now, "UpdatePayingDetail", "UpdatePayDetail", 0, "交费调用", "applyNo" + applyNo + ";操作人：" + detail.操作人 + "payingInfo:" + Newtonsoft.Json.JsonConvert.SerializeObject(payingInfo), DBTool.GetClientIP());

                info = service.UpdatePayingDetail(applyNo, detail.操作人, payingInfo, "更新报装费用", DateTime.Now);
            }
            else
            {
                Logger.Append(DateTime.Now, "PayingDetail", "UpdatePayDetail", 0, "交费调用", "applyNo" + applyNo + ";操作人：" + detail.操作人 + "payingInfo:" + Newtonsoft.Json.JsonConvert.SerializeObject(payingInfo), DBTool.GetClientIP());

                info = service.PayingDetail(applyNo, payingInfoArray, detail.操作人, "报装费用信息", DateTime.Now);
            }

            if (info.IsResult == false)
            {
                // The service's ErrorMsg is passed back unchanged.
                errMsg = info.ErrorMsg;
                return -1;
            }
            else
            {
                // The log name matches the branch taken, so the success entry pairs with the
                // earlier call entry.
                string logName = detail.操作类型 == 0 ? "UpdatePayingDetail" : "PayingDetail";

                Logger.Append(DateTime.Now, logName, "UpdatePayDetail", 0, "交费接口调用成功", "applyNo" + applyNo + ";操作人：" + detail.操作人 + "payingInfo:" + Newtonsoft.Json.JsonConvert.SerializeObject(payingInfo), DBTool.GetClientIP());

                return 1;
            }
        }
    }
}
