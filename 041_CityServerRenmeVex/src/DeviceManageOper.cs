/*
 * Fetches device maintenance records for comma-separated GUIDs, and checks whether GIS numbers
 * have records in a date range. GetAllRecords validates input, builds SQL through GetSql, runs it
 * on the GDB connection and wraps the table as JSON in a Results object. JN_TabPushTest reports
 * through out parameters instead of a wrapper.
 */
using CityServer.Lawer;
using CityServer.RenmeVex.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;

namespace CityServer.RenmeVex
{
    public class DeviceManageOper
    {
        /// <summary>
        /// 获取指定类型历史记录
        /// </summary>
        public static Results<string> GetAllRecords(string type, string guids)
        {
            // Status starts as "0000". Any exception below, including the validation throws, turns
            // it into "0001" with the message, so callers get a Results object instead of an
            // exception.
            Results<string> res = new Results<string>();
            res.say.statusCode = "0000";
            res.say.errMsg = "";
            try
            {
                if (string.IsNullOrWhiteSpace(guids))
                {
                    throw new Exception("设备GUID不能传空");
                }
                string gdbConnection = ConnectionStringManager.GDBConnectionString;
                if (string.IsNullOrWhiteSpace(gdbConnection))
                {
                    throw new Exception("gdb数据库连接未配置");
                }
                string errMsg = "";
                string sql = GetSql(type, guids);
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, gdbConnection, out errMsg);   //获取数据中数据
                // A null table means the query failed, and the helper's error text becomes the
                // message.
                if (dt == null)
                {
                    throw new Exception(errMsg);
                }
                // The whole table is added as one JSON array string, not one entry per row.
                res.getMe.Add(JsonConvert.SerializeObject(dt));
            }
            catch (Exception ex)
            {
                res.say.statusCode = "0001";
                res.say.errMsg = ex.Message;
            }
            return res;
        }

        /// <summary>
        /// Maps the record type to a table name, then quotes each GUID with embedded single quotes
        /// doubled, so "a,b'c" becomes 'a','b''c'. Rows come back newest OID first.
        /// </summary>
        public static string GetSql(string type, string guids)
        {
            string tableName ="";
            switch (type)
            {
                case "阀门维修记录":
                    tableName = "MA116";
                    break;
                case "消防栓维修记录":
                    tableName = "MA117";
                    break;
                case "阀门操作记录":
                    tableName = "MA118";
                    break;
                default:break;
            }
            string[] arr = guids.Split(',');
            List<string> list = new List<string>();
            foreach (var item in arr)
            {
                list.Add("'" + item.Replace("'", "''") + "'");
            }
            string strGuid = string.Join(",", list);
            return $@"select * from {tableName}
                            where GUID in ({strGuid})
                            order by OID desc";
        }

        /// <summary>
        /// 监测GIS编号对应的设备是否完成检测
        /// </summary>
        /// <returns>返回结果</returns>
        /// <remarks>json格式为：{"gisNode":"aa11,ccddd","dateFrom":"2020-09-09,2020-09-09","dateTo":"2020-09-09,2020-09-09"}</remarks>
        public List<TabPushTestCase> JN_TabPushTest(string gisNode, string dateFrom, string dateTo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<TabPushTestCase> response = new List<TabPushTestCase>(); //返回结果
            try
            {
                string querySql = "";
                string[] gisNodeArr = gisNode.Split(',');//批量查询
                string[] dateFromArr = dateFrom.Split(',');//批量查询
                string[] dateToArr = dateTo.Split(',');//批量查询
                // Nodes, start dates and end dates are matched by index, so entry i of each list
                // forms one query. Blank nodes are skipped and get no result entry.
                for (int i = 0; i < gisNodeArr.Length; i++)
                {
                    TabPushTestCase tabPushTest = new TabPushTestCase();//返回结果
                    if (!string.IsNullOrWhiteSpace(gisNodeArr[i]))
                    {
                        querySql = "select * from  设备养护阀门记录表 where GIS编号='" + gisNodeArr[i].Replace("'", "''") + "' and (到场时间 between '" + dateFromArr[i].Replace("'", "''") + "' and '" + dateToArr[i].Replace("'", "''") + "')";
                    }
                    else
                    {
                        continue;
                    }

                    int recordCount = DataBaseHelper.GetRecordCount(querySql, out errMsg);
                    // A query error sets CX1001 but the loop continues, and the node is still
                    // added.
                    if (errMsg != "")
                    {
                        errMsg = "查询错误:" + errMsg;
                        statusCode = "CX1001";
                    }
                    tabPushTest.gisNode = gisNodeArr[i];
                    // One or more matching rows sets isPush to 1, and zero rows sets it to 0.
                    if (recordCount >= 1)
                    {
                        tabPushTest.isPush = 1;
                    }
                    else
                    {
                        tabPushTest.isPush = 0;
                    }
                    response.Add(tabPushTest);
                }
                return response;
            }
            catch (Exception e)
            {
                // Any exception drops the partial list and returns null with EX1001.
                errMsg = e.Message;
                statusCode = "EX1001";
                return null;
            }
        }
    }
}
