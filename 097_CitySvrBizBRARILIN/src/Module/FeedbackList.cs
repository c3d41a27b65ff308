/*
 * Returns every feedback row of one work order from CIV_GD_CASEFEEDBACK as a single JSON string,
 * with code 200 on success and -400 with the exception text on failure.
 */
using System;
using CitySvr_Biz_BRARILIN.Entity;
using Robot;
using CityServer.Lawer;
using Newtonsoft.Json;
using System.Data;

namespace CitySvr_Biz_BRARILIN.Module
{
    class FeedbackList
    {
        /// <summary>
        /// 根据工单号， 获取所有抢修反馈工单
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public static ResultDataTable FetchAllFeedbakcList(string caseNo)
        {
            ResultDataTable result = new ResultDataTable();
            try
            {
                string message = "";
                // A null caseNo is treated as empty, and single quotes are doubled, so a'b is
                // queried as 'a''b'.
                string sql = "SELECT * FROM CIV_GD_CASEFEEDBACK where CASENO='" + (caseNo ?? "").Replace("'", "''") + "'";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
                if (!string.IsNullOrEmpty(message))
                {
                    throw new Exception(message);
                }
                // The whole table becomes one JSON array string, stored as the only DataList
                // entry.
                result.DataList.Add(JsonConvert.SerializeObject(dt));
                result.ResultCode = 200;
                result.ResultMessage = "获取所有工单成功";
                return result;
            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = "异常可能原因:\n" + ex.Message;
                return result;
            }

        }
    }
}
