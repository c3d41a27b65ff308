/*
 * Fetches one row of CIV_GD_WX_CASELIST by its integer ID and returns it as a JSON-serialized
 * table, turning any database error into code -400 with the error text.
 */
using System;
using System.Data.Common;
using System.Data;
using Robot;
using CityServer.Lawer;
using CitySvr_Biz_MiveLor.Util;
using Newtonsoft.Json;

namespace CitySvr_Biz_MiveLor.Module
{
    class WaitGD
    {
        /// <summary>
        /// 获取一个待领取工单详细信息
        /// </summary>
        public static ResultDataTable FetchOneWaitGD(int ID)
        {
            ResultDataTable result = new ResultDataTable();
            try
            {
                string errorMsg;
                // An ID with no matching row gives an empty table, which is still returned with
                // code 200.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("SELECT * FROM CIV_GD_WX_CASELIST where ID=" + ID, out errorMsg);
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    // Throwing sends the database error to the catch block, which prefixes it and
                    // sets -400.
                    throw new Exception(errorMsg);
                }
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
