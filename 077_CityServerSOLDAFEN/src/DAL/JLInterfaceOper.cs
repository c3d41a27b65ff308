/*
 * Pushes the rows of a DataTable to a remote task service as JSON, flattening each row into a
 * comma-separated list of SQL value literals. GetTimeFields first reads the field configuration
 * table to learn which columns of the given GIS table hold times or dates. SendRequest renders
 * those columns as TO_TIMESTAMP calls and every other value as a quoted string. The result is an
 * empty string on success and an error text otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CityServer.LogManager;
using CityServer.Lawer;
using Newtonsoft.Json;
using CityServer.SOLDAFEN.Model;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Net;
using System.IO;

namespace CityServer.SOLDAFEN.DAL
{
    public class JLInterfaceOper
    {
        /// <summary>
        /// 发送请求
        /// </summary>
        public string SendRequest(string gisTable, string tableName, DataTable dt)
        {
            string errMsg = "";
            // This call sits outside the try, so a failure while reading the configuration reaches
            // the caller instead of becoming an error message.
            string timeFields = GetTimeFields(gisTable);

            try
            {

                string url = "http://gis-task.example:8088/noise/bi_gis_task.json";
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "POST";
                req.ContentType = @"application/json;charset=utf-8";
                SendModal send = new SendModal();
                send.table_name = tableName;
                send.row_con = new List<ConModal>();
                // Values keep the column order of dt. For example, a row with id 7, name a'b and a
                // null third column yields id "7" and con "'7','a''b',NULL".
                foreach (DataRow item in dt.Rows)
                {
                    ConModal modal = new ConModal();
                    modal.con = "";

                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        DataColumn dc = dt.Columns[j];
                        string fieldname = dc.ColumnName; //属性名称
                        // The id column is matched case-insensitively. It is copied into modal.id
                        // and still written into con, and it is handled before the DBNull check.
                        if (fieldname.ToLower() == "id")
                        {
                            modal.id = DBTool.ToString(item[fieldname]);
                            modal.con = modal.con + "'" + DBTool.ToString(item[fieldname]).Replace("'", "''") + "',";
                            continue;
                        }

                        if (item[fieldname] == DBNull.Value)
                        {
                            modal.con += "NULL,";
                            continue;
                        }

                        #region 时间格式
                        // Matching against the configured names is exact and case-sensitive. A
                        // column whose name differs in case from the configuration is sent as a
                        // plain quoted string.
                        if (timeFields.Split(',').Contains(fieldname))
                        {
                            // The value is parsed from its string form and padded to six
                            // fractional digits to fit the FF6 mask, so sub-second parts are
                            // always written as zeros.
                            string value = Convert.ToDateTime(item[fieldname].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + ".000000";
                            modal.con = modal.con + "TO_TIMESTAMP('" + value + "', 'SYYYY-MM-DD HH24:MI:SS:FF6'),";
                        }
                        else
                            modal.con = modal.con + "'" + DBTool.ToString(item[fieldname]).Replace("'", "''") + "',";
                        #endregion

                    }
                    modal.con = modal.con.Trim(',');
                    send.row_con.Add(modal);
                }
                string paraJson = JsonConvert.SerializeObject(send);
                byte[] data = Encoding.UTF8.GetBytes(paraJson);
                Stream newStream = req.GetRequestStream();
                newStream.Write(data, 0, data.Length);
                newStream.Close();

                //获取请求响应
                var resp = req.GetResponse();
                StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8);
                string s = reader.ReadToEnd();
                reader.Close();

                ResModal res = JsonConvert.DeserializeObject(s, typeof(ResModal)) as ResModal;
                // Only the exact reply text "成功" counts as success, and any other Response text
                // becomes the returned error. A reply that cannot be parsed, or an empty one, ends
                // in the catch below.
                if (res.Response == "成功")
                {
                    Logger.Append(DateTime.Now, "SendRequest", "GISWebServiceToJL", 0, "发送成功", gisTable ?? "",
                    DBTool.GetClientIP());
                }
                else
                {
                    errMsg = res.Response;
                    Logger.Append(DateTime.Now, "SendRequest", "GISWebServiceToJL", 0, "发送失败", gisTable + ",错误信息：" + res.Response + "参数：" + paraJson,
                   DBTool.GetClientIP());
                }
            }
            catch (Exception ex)
            {
                errMsg = "发送请求处理异常！" + ex.Message;
                Logger.Append(DateTime.Now, "SendRequest", "GISWebServiceToJL", 0, "发送失败", gisTable + ",抛出异常：" + ex.Message,
                   DBTool.GetClientIP());
            }
            return errMsg;
        }

        /// <summary>
        /// Returns the comma-joined names of the fields configured with 形态 "时间" or "日期" for the
        /// table. For example, rows (A,时间), (B,文本) and (C,日期) give "A,C". A null table is queried
        /// as an empty name.
        /// </summary>
        public string GetTimeFields(string table)
        {
            string result = "";
            string sql = "select 字段名,形态 from 工单表字段配置表  where 表名 = '" + (table ?? "").Replace("'", "''") + "'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql);
            foreach (DataRow item in dt.Rows)
            {
                if (item["形态"].ToString() == "时间" || item["形态"].ToString() == "日期")
                {
                    result = result + item["字段名"].ToString() + ",";
                }
            }
            return result.Trim(',');
        }
    }
}
