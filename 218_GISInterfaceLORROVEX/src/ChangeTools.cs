/*
 * Translates between data-dictionary values and their display names, doubles single quotes in text
 * placed inside SQL strings, lists the member names of a department group for a work order, and
 * recomputes a work order's paid, unpaid and remaining totals from its payment rows. All database
 * access goes through DataBaseHelper with SQL built by string concatenation. In this file, each
 * text value put inside quotes in that SQL passes through ToSqlText first. PayCost calls
 * AfterTableEdit_YHFFXXB once for each payment it confirms.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using System;
using System.Collections.Generic;
using TelnoDex;
using System.Linq;
using System.Data;

namespace GISInterface_LORROVEX
{
    public class ChangeTools
    {
        /// <summary>
        /// 通过数据码转成文字（比如分中心、站点）
        /// </summary>
        /// <param name="name"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetCodeToWords(string name, string code)
        {
            // Returns the name of the first node in dictionary name whose value, as text, equals
            // code exactly (ordinal string comparison). When nothing matches, it returns "" rather
            // than null, so AcceptProject overwrites an unknown code with an empty string.
            var node = WorkFlowSupport.getDataDict(name).FirstOrDefault(k => k.NODEVALUE.ToString() == code);
            if (null != node)
            {
                return node.NODENAME;
            }
            return "";
        }

        /// <summary>
        /// 通过文字转成数据码
        /// </summary>
        /// <param name="name"></param>
        /// <param name="word"></param>
        /// <returns></returns>
        public static string GetWordToCode(string name, string word)
        {
            // Reverse of GetCodeToWords: it matches on the node name and returns the node value.
            // It also returns "" when nothing matches.
            var node = WorkFlowSupport.getDataDict(name).FirstOrDefault(k => k.NODENAME.ToString() == word);
            if (null != node)
            {
                return node.NODEVALUE;
            }
            return "";
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToSqlText(object value)
        {
            // Convert.ToString gives "" for null, so null and empty input both come back as "".
            // Otherwise each quote is doubled: O'Neil becomes O''Neil, which SQL reads back as one
            // quote inside a literal.
            string text = Convert.ToString(value);
            return string.IsNullOrEmpty(text) ? text : text.Replace("'", "''");
        }


        /// <summary>
        /// 获取流程办理部门人员
        /// 
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static List<string> GetDeptUser(string CaseNo,string value,out string statusCode, out string errMsg)
        {
            // Uses "0000" for success and "1001" for bad input or a query error. Both error paths
            // return null rather than an empty list, so callers must check errMsg before using the
            // result, as AllowBuilding2 does.
            errMsg = "";
            statusCode = "0000";
            string strSql = "";
            List<string> listResult = new List<string>();
            if (string.IsNullOrEmpty(CaseNo))
            {
                errMsg = "传入参数有误！";
                statusCode = "1001";
                return null;
            }
                // Base query: names of users linked through role rows to groups whose 类型 is 2.
                strSql = @"select t2.名称 from FLOW_GROUPS t left join FLOW_USER_ROLE t1 on t.机构ID = t1.机构ID
                               left join FLOW_USERS t2 on t1.用户ID = t2.用户ID where t.类型 = 2 ";
                // A non-empty value filters on that group name. Otherwise the group name is
                // "分区角色_" followed by the 分中心 of work order CaseNo; for example, 分中心 "东区" selects
                // group "分区角色_东区".
                if(!string.IsNullOrEmpty(value))
                {
                    strSql += " and t.名称 = '" + ToSqlText(value) + "'";
                }
                else
                {
                    strSql = @"select t2.名称 from FLOW_GROUPS t left join FLOW_USER_ROLE t1 on t.机构ID = t1.机构ID
                               left join FLOW_USERS t2 on t1.用户ID = t2.用户ID where t.类型 = 2 and 
                               t.名称 = '分区角色_" + ToSqlText(DBTool.ToString(DataBaseHelper.ExecuteScalar("select 分中心 from 户表报装工单表 where 工单编号 = '" + ToSqlText(CaseNo) + "'"))) + "'";
                }
                
            // errMsg is reused as the out parameter here, so any non-empty message from the query
            // counts as failure.
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql,out errMsg);
            if (errMsg != "")
            {
                statusCode = "1001";
                return null;
            }
            // Adds one entry per row in the order the database returns them, and keeps duplicates.
            foreach(DataRow dr in dt.Rows)
            {
                listResult.Add(DBTool.ToString(dr["名称"]));
            }
            return listResult;
        }
        
       
        /// <summary>
        /// 户表_用户付费信息表变更后，重新计算并更新工单的已收、未收、剩余总金额
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="nodeMeta"></param>
        /// <param name="operUid"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static bool AfterTableEdit_YHFFXXB(string tableName, string key, string value, FlowNodeMeta nodeMeta, string operUid, out string statusCode, out string errMsg)
        {
            // Only the table name 户表_用户付费信息表 triggers a recalculation. Any other name returns true
            // without touching the database.
            statusCode = "0000";
            errMsg = "";
            if (tableName.Equals("户表_用户付费信息表"))
            {
                // key is placed as a bare column name and value as a quoted literal. PayCost
                // passes key "ID" and the payment row's ID, which yields that row's work-order
                // number.
                string Case_data = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 工单编号 from 户表_用户付费信息表 where {0}='{1}'", key, ToSqlText(value))));
                string strTable = "户表报装工单表";
                // Work-order numbers containing "JYLC" are read from and written to the
                // simple-flow order table. All others use the full order table.
                if (Case_data.Contains("JYLC"))
                {
                    strTable = "户表简易流程工单表";
                }
                string sqlMoney = string.Format("select 应收工程款 from {0} where 工单编号 = '{1}'", strTable, ToSqlText(Case_data));
                string sqlTotal = string.Format("select SUM(总计) from 户表_用户付费信息表 where 付费状态 = '未付费' and 工单编号 = '{0}'", ToSqlText(Case_data));
                string sqlPayTotal = string.Format("select SUM(总计) from 户表_用户付费信息表 where 付费状态 = '已付费' and 工单编号 = '{0}'", ToSqlText(Case_data));

                double applyPay = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(sqlMoney));//应收工程款
                double totalMoney = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(sqlTotal)); //计算未付费金额
                double paiedMoney = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(sqlPayTotal)); //计算付费金额
                double remainDou = 0;
                // Remaining amount is the rounded (applied − paid − unpaid), floored at 0.
                // Example: 1000 − 600 − 250.4 = 149.6, which rounds to 150. An overpayment such as
                // 1000 − 800 − 300 = −100 leaves 0. Paid and unpaid totals are stored unrounded.
                // Math.Round defaults to rounding halves to even, so 2.5 becomes 2.
                if (Math.Round(applyPay - paiedMoney - totalMoney) > 0)
                {
                    remainDou = Math.Round(applyPay - paiedMoney - totalMoney);//剩余金额
                }
                string sqlResult = string.Format("update {4} set 已收总金额='{0}',未收总金额='{1}',剩余总金额='{2}' where 工单编号='{3}'", paiedMoney, totalMoney, remainDou, ToSqlText(Case_data), strTable);//更新到工单表
                // Fewer than one affected row means no order row has that number, and the method
                // reports failure. statusCode stays "0000" even in that case.
                if (DataBaseHelper.ExecuteNonQuery(sqlResult) < 1)
                {
                    errMsg = "更新“已收总金额”,“未收总金额”,“剩余总金额”的值失败，请联系管理员！";
                    return false;
                }

            }
            return true;
        }
    }
}
