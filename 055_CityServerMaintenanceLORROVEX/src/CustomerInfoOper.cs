/*
 * Static helpers that change rows of 户表_用户信息整合表: they set one row's IsConfirm flag, write a
 * customer number, or delete rows by a comma-separated ID list limited to one case. Each builds an
 * SQL string and returns DataBaseHelper.ExecuteNonQuery's result. DeleteCustomerInfo checks its ID
 * list with TryJoinIds before building the statement and logs the delete it ran.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using RalveNia.DAL.SoldeNex;
using RalveNia.DAL.PRINOTO_Model;
using System;
using System.Linq;

namespace CityServer.Maintenance.LORROVEX
{
    public class CustomerInfoOper
    {
        public static int UpdateCustomerInfoConfirmFlag(CustomerWatermeterDetailInfo customer, out string errMsg)
        {
            errMsg = "";
            string sql = $@"update 户表_用户信息整合表 set 
                    IsConfirm={customer.IsConfirm} where ID = {customer.ID}";
            return DataBaseHelper.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 更新客户号
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int UpdateCustomerID(CustomerWatermeterDetailInfo customer, out string errMsg)
        {
            errMsg = "";
            // Only rows whose METEREDITTYPE is null, empty or 新装 are updated, and single quotes in
            // the number are doubled.
            string sql = $@"update 户表_用户信息整合表 set 
                    客户号='{(customer.客户号 ?? "").Replace("'", "''")}' where ID = {customer.ID} and (METEREDITTYPE is null or METEREDITTYPE = '' or METEREDITTYPE = '新装')";
            return DataBaseHelper.ExecuteNonQuery(sql);
        }
        /// <summary>
        /// 户表-删除缴费单中的对应的用户信息
        /// </summary>
        /// <param name="customerID"></param>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int DeleteCustomerInfo(string customerID, string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            int result = -1;
            string idList;
            // An empty list or any non-integer entry fails before any SQL runs, returning -1 with
            // status 1002.
            if (!TryJoinIds(customerID, out idList))
            {
                statusCode = "1002";
                errMsg = "EX21002:删除用户信息出错";
                return result;
            }
            // Only rows with EXIST = 1 that also belong to caseNo are removed, so IDs belonging to
            // another case are left alone.
            string ntbSql = $"delete from 户表_用户信息整合表 where EXIST =1 and ID in ({idList}) and PROJECTID='{(caseNo ?? "").Replace("'", "''")}'";
            result = DataBaseHelper.ExecuteNonQuery(ntbSql);
            if (result < 0 || errMsg != "")
            {
                statusCode = "1002";
                errMsg = "EX21002:删除用户信息出错";
                return result;
            }
            // The full statement is logged, and the result is the deleted row count, which may be
            // 0.
            Logger.Append("SyncUser3H", "桂林户表升级", 1, "删除", ntbSql, DBTool.GetClientIP());
            return result;
        }

        /// <summary>
        /// 将逗号分隔的ID串整理为整数列表
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="joined"></param>
        /// <returns></returns>
        private static bool TryJoinIds(string ids, out string joined)
        {
            joined = "";
            if (string.IsNullOrWhiteSpace(ids)) return false;
            // Entries are trimmed and each must parse as a long. For example, " 3, 5 ,7" becomes
            // "3,5,7", while "3,,7" fails on its empty entry.
            string[] parts = ids.Split(',').Select(s => s.Trim()).ToArray();
            long n;
            if (parts.Any(p => !long.TryParse(p, out n))) return false;
            joined = string.Join(",", parts);
            return true;
        }

    }
}
