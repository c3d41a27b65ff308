/*
 * Reads workflow lookup data (dictionary entries, fill-in phrases, activity names and whole
 * tables) from the business database, and writes new-case messages. Every method builds SQL text
 * and runs it through DatabaseHelper.BusinessDBInstance. Strings placed inside quoted literals go
 * through EscapeSql first, while getWorkFlowDataTable inserts its arguments exactly as given. The
 * lookup methods copy the returned DataTable row by row into model objects or a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalveNia.DAL.DatabaseDAL;
using RalveNia.DAL.Model;
using RalveNia.DAL.DBUtility;
using System.Data;

namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// 工作流数据访问层
    /// </summary>
    public class WorkFlow : RalveNia.DAL.IDAL.IWorkFlow
    {

        #region  数据字典
        /// <summary>
        /// 获取数据字典
        /// </summary>
        /// <returns></returns>
        public List<DataDict> getDataDict(string name = "")
        {
            List<DataDict> communityList = new List<DataDict>();

            string sql = "";
            // An empty name returns the whole dictionary; otherwise the subquery finds the node
            // with that name, and only its direct children are returned, ordered by ORDERID.
            if (name != "")
            {
                sql = string.Format("select NODEID ,NODENAME,NODEVALUE,PARENTID from SYSDATADICTIONARY WHERE PARENTID = (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = '{0}') order by ORDERID", EscapeSql(name));
            }
            else
            {
                sql = string.Format("select NODEID ,NODENAME,NODEVALUE,PARENTID from SYSDATADICTIONARY  order by ORDERID");
            }


            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            // A missing or empty result yields an empty list, never null.
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataDict temp = new DataDict();
                    // int.Parse needs an integer NODEID in every row; one non-numeric value throws
                    // and no list is returned.
                    temp.NODEID = int.Parse(dt.Rows[i]["NODEID"].ToString());
                    temp.NODENAME = dt.Rows[i]["NODENAME"].ToString();
                    temp.NODEVALUE = dt.Rows[i]["NODEVALUE"].ToString();
                    temp.PARENTID = dt.Rows[i]["PARENTID"].ToString();
                    communityList.Add(temp);
                }
            }

            return communityList;
        }
        #endregion

        #region 常用词
        /// <summary>
        /// 获取常用词
        /// </summary>
        /// <returns></returns>
        public List<CommonWords> getCommonWords(string caseName, string typeName)
        {
            // An empty caseName is replaced by "-1" before it enters the filter; typeName is used
            // as given.
            if (caseName == "") caseName = "-1";
            List<CommonWords> communityList = new List<CommonWords>();

            string sql = string.Format("SELECT CASETYPE,TCTYPE,SPCONTENT FROM TIANCHONGCITBL WHERE CASETYPE = '{0}' AND TCTYPE = '{1}'", EscapeSql(caseName), EscapeSql(typeName));


            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    CommonWords temp = new CommonWords();
                    temp.CASETYPE = dt.Rows[i]["CASETYPE"].ToString();
                    temp.TCTYPE = dt.Rows[i]["TCTYPE"].ToString();
                    // The SPCONTENT column is exposed as WORDS.
                    temp.WORDS = dt.Rows[i]["SPCONTENT"].ToString();
                    communityList.Add(temp);
                }
            }

            return communityList;
        }
        #endregion

        /// <summary>
        /// 发送新案件消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="receiver"></param>
        /// <param name="comefrom"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public int sendNewCaseMessage(string sender, string receiver, string comefrom, string content)
        {
            // The new id is one more than the current maximum, so a maximum of 41 gives 42; an
            // empty table yields DBNull, and the first message gets id 1.
            object maxObj = DatabaseHelper.BusinessDBInstance.ExecuteScalar("select max(id) from MESSAGETBL");
            int maxid = (maxObj == null || maxObj == DBNull.Value) ? 0 : Convert.ToInt32(maxObj);
            // Placeholder {5} is the new id. The status and both history flags start at '0',
            // msgtype is always NEWCASE, and cometime is the local time in the current culture's
            // default format.
            string sql = string.Format("Insert into MESSAGETBL([id], [send], [receive], [message], [comefrom], [cometime], [zt], [msgtype], [sendhis], [receivehis]) values ( {5},'{0}','{1}','{2}', '{3}','{4}','0','NEWCASE','0','0')", EscapeSql(sender), EscapeSql(receiver), EscapeSql(content), EscapeSql(comefrom), DateTime.Now.ToString(), maxid + 1);
            // Returns the affected row count, which is 1 when the insert succeeds.
            return DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// 获取活动ID与名称的对应
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> getActiveIdMapWithName()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            string sql = string.Format("select 活动ID,节点名称 from flownode");


            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string activeID = dt.Rows[i][0].ToString();
                string activeName = dt.Rows[i][1].ToString();

                // Columns are read by position (0 is the ID, 1 is the name); Add throws
                // ArgumentException on a repeated ID, so each activity ID must appear only once.
                dict.Add(activeID, activeName);
            }

            return dict;
        }

        public DataTable getWorkFlowDataTable(string tableName, string selectFields = "", string orderFields = "", bool isDesc = false, string where = "")
        {
            // A blank selectFields means all columns. For example, tableName T, fields "A,B",
            // where "X=1", orderFields "A" and isDesc true give "select A,B from T  where X=1
            // order by A desc".
            selectFields = string.IsNullOrWhiteSpace(selectFields) ? "*" : selectFields;
            string sql = string.Format("select {1} from {0} ", tableName, selectFields);
            if (!string.IsNullOrWhiteSpace(where))
            {
                sql = sql + " where " + where;
            }
            // The direction applies only when orderFields is set, and SQL attaches it only to the
            // last listed field.
            if (!string.IsNullOrWhiteSpace(orderFields))
            {
                sql = sql + " order by " + orderFields + (isDesc ? " desc " : " asc ");
            }

            return DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubling every single quote keeps a value such as it's (written as it''s) inside one
            // quoted literal; null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
