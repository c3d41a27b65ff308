/*
 * Implements IWorkFlow queries on the business database: dictionary entries, common filler
 * phrases, workflow node names, a generic table reader, a patrol message insert and a change of a
 * case's handler. Each method builds SQL text, quoting string values through EscapeSql, and runs
 * it through DatabaseHelper.BusinessDBInstance. EditUndertakeMan updates two tables one after the
 * other and returns the new handler's name only when both updates took effect.
 */
using MelveTec.Security;
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// 数据库类
    /// </summary>
    public class WorkFlow:IWorkFlow
    {
        /// <summary>
        /// 获取对应的数据字典
        /// </summary>
        /// <param name="name">父节点名称，为空则返回全部</param>
        /// <returns>得到的数据结果集</returns>
        public List<DataDict> getDataDict(string name = "") 
        {
            // A non-empty name returns the children of the node with that NODENAME, found through
            // a subquery. An empty name returns every entry. A null name is not equal to "", so it
            // takes the filtered branch with an empty NODENAME literal.
            List<DataDict> list = new List<DataDict>();
            string sql = "";
            if (name != "")
            {
                sql = string.Format("select NODEID ,NODENAME,NODEVALUE,PARENTID from SYSDATADICTIONARY WHERE PARENTID = (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '{0}') order by ORDERID", EscapeSql(name));
            }
            else
            { 
                sql = string.Format("select NODEID ,NODENAME,NODEVALUE,PARENTID from SYSDATADICTIONARY  order by ORDERID");
            }
            
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
             
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                 
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataDict dataDict = new DataDict();
                    // A non-numeric NODEID throws here, and since the method has no catch, the
                    // exception reaches the caller.
                    dataDict.NODEID = int.Parse(dt.Rows[i]["NODEID"].ToString());
                    dataDict.NODENAME = dt.Rows[i]["NODENAME"].ToString();
                    dataDict.NODEVALUE = dt.Rows[i]["NODEVALUE"].ToString();
                    dataDict.PARENTID = dt.Rows[i]["PARENTID"].ToString();
                    list.Add(dataDict);
                }
            }
            return list;
        }

        public List<CommonWords> getCommonWords(string caseName,string typeName)
        {
            // An empty caseName is replaced by '-1', so the lookup then matches rows stored with
            // CASETYPE '-1'. Both values must match exactly.
            if (caseName == "")
                caseName = "-1";
            List<CommonWords> words = new List<CommonWords>();
            string sql = string.Format("SELECT CASETYPE,TCTYPE,SPCONTENT FROM TIANCHONGCITBL WHERE CASETYPE = '{0}' AND TCTYPE = '{1}'", EscapeSql(caseName), EscapeSql(typeName));
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    CommonWords commonWords = new CommonWords();
                    commonWords.CASETYPE = dt.Rows[i]["CASETYPE"].ToString();
                    commonWords.TCTYPE = dt.Rows[i]["TCTYPE"].ToString();
                    commonWords.WORDS = dt.Rows[i]["SPCONTENT"].ToString();
                    words.Add(commonWords);
                }
            }
            return words;
        }

        /// <summary>
        /// 巡协部门给执法人员发送新案件通知消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="receiver"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public int sendNewCaseMessage(string sender,string receiver,string content)
        {
            // Inserts one message with isget 0 and returns the number of affected rows. msg_time
            // uses DateTime.Now.ToString(), so its format follows the current culture.
            string sql = string.Format(@"Insert into PATROLSHORTMESSAGE([senderid]
                                                , [patrolerid], [msg_detail], [msg_time]
                                                , [isget]) values ('{0}','{1}','{2}', '{3}', 0)"
                        ,EscapeSql(sender),EscapeSql(receiver),EscapeSql(content), DateTime.Now.ToString());
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 返回工作流的活动ID与环节名称映射的Dictionary<string, string>
        /// </summary>
        /// <returns></returns>
        public Dictionary<string,string> getActiveIdMapWithName()
        {
            // Maps each flownode 活动ID to its 节点名称. Dictionary.Add throws on a repeated 活动ID.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            string sql = string.Format(@"select 活动ID,节点名称 from flownode");
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string id = dt.Rows[i][0].ToString();
                string name = dt.Rows[i][1].ToString();
                dic.Add(id, name);
            }
            return dic;
        }

        /// <summary>
        /// 获取工作流表的Datatable
        /// 没有数据则返回的DataTable的Rows==0
        /// 如果检索条件敏感的话，请先判断DataTable是否==null（查询失败）
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="selectFields">查询的字段</param>
        /// <param name="orderFields">排序字段</param>
        /// <param name="isDesc">是否降序</param>
        /// <param name="where">查找语句</param>
        /// <returns></returns>
        public DataTable getWorkFlowDataTable(string tableName, string selectFields = "", string orderFields = "",
                                            bool isDesc = false, string where = "")
        {
            // Assembles select fields from table, then an optional where and order by. A blank
            // selectFields becomes '*'. The where and orderFields text is appended verbatim, so
            // callers pass complete SQL fragments. Example: ("T", "A,B", "A", true, "B=1") gives
            // select A,B from T where B=1 order by A desc. With several order fields, desc applies
            // only to the last one.
            selectFields = string.IsNullOrWhiteSpace(selectFields) ? "*" : selectFields;
            string sql = string.Format(@"select {1} from {0} ", tableName, selectFields);
            if (!string.IsNullOrWhiteSpace(where))
            {
                sql += " where " + where;
            }
            if (!string.IsNullOrWhiteSpace(orderFields))
            {
                sql += " order by " + orderFields + (isDesc ? " desc " : " asc ");
            }
            return DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
        }

        /// <summary>
        /// 修改承办人
        /// 返回新的承办人名称
        /// </summary>
        /// <param name="userID">修改后的承办人ID</param>
        /// <param name="caseNum">案件编号</param>
        /// <param name="opinionMsgs">承办意见</param>
        /// <returns>新的承办人名称,失败则返回空字符串</returns>
        public string EditUndertakeMan(string userID, string caseNum, string opinionMsgs)
        {
            try
            {
                // A non-numeric userID throws here and is caught below, which returns "".
                int _UserID = Convert.ToInt32(userID);
                string userName = MemberQuery.GetUserNameByUserID(_UserID);
                string sql = string.Format(@"update FlowDoingCase set 承办人ID={0},承办人='{1}' where 案件编号='{2}'", _UserID, EscapeSql(userName), EscapeSql(caseNum));
                int row = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
                // LANDFLOWGLOB is touched only after FlowDoingCase changed. There, only the newest
                // row of the case (largest id0) gets the new handler ID and opinion.
                if (row > 0)
                {
                    sql = string.Format(@"update dbo.LANDFLOWGLOB set 承办人ID = {0},承办意见 = '{1}'"
                                        + " where id0 = (select max(id0) from dbo.LANDFLOWGLOB where 案件编号 = '{2}')"
                                        , _UserID, EscapeSql(opinionMsgs), EscapeSql(caseNum));
                    row = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
                    // Success needs exactly one updated row. If the second update changes nothing,
                    // "" is returned, but the handler change made by the first update remains in
                    // place.
                    if (row == 1)
                    {
                        return userName;
                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    return "";
                }
            }
            catch (System.SystemException)
            {
                // Only SystemException-derived errors are caught and turned into the empty result.
                return "";
            }
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted SQL literal. Null passes
        /// through and is written as empty text by string.Format.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
