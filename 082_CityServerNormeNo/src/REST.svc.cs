/*
 * Implements the REST contract: each web operation hands its arguments to a data-layer class and
 * packs the outcome into a Status or a string. The POST variants read the body as a URL-encoded
 * form and reuse the GET handlers, so both routes behave alike. UpdateDealStation is a standalone
 * batch job over two event tables. It makes sure a backup column exists, then rewrites each
 * pending row's station from the handler of the latest step at its workflow's final node.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Text;
using System.Collections.Specialized;
using CityServer.Lawer;
using CityServer.LogManager;
using TelnoDex;
using System.Data;
using Newtonsoft.Json.Linq;
using CityServer.FileDownload;
using CityServer.NormeNo.DAL;

namespace CityServer.NormeNo
{
    // 注意: 使用“重构”菜单上的“重命名”命令，可同时更改代码和配置文件中的类名“REST”。
    public class REST : IREST
    {
        public string test()
        {
            string error = "";
            // Returns the first user name as a connectivity check, or the database error text when
            // the query reports one.
            string test = DBTool.ToString(CityServer.Lawer.DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out error));
            if (error != "") { return error; }
            return test;
        }

        /// <summary>
        /// 子系统发送站内消息（Get）
        /// </summary>
        /// <param name="userInfos">文件ID：格 式 为 ：用户ID1,用 户 ID2 </param>
        /// <param name="content">内容
        /// 返回 0000:成功，0001:无人员ID参数， 0002:无内容参数， 0005 失 败
        /// </param>
        /// <returns></returns>
        public Status SendMessage(string userInfos, string content)
        {
            string statusCode = "0000";
            string errMsg = "";
            Status status = new Status();
            GisManageOper gisManage = new GisManageOper();
            // statusCode and errMsg are out arguments, so GisManageOper always overwrites the
            // initial values above.
            gisManage.SendMessage(userInfos, content, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 子系统发送站内消息（post）
        /// </summary>
        /// <param name="requestStream">文件ID：格 式 为 ：用户ID1,用 户 ID2 </param>        
        /// <returns></returns>
        public Status SendMessagePost(Stream requestStream)
        {
            string userInfos = "";
            string content = "";
            // The body is decoded with the platform default encoding and parsed as a URL-encoded
            // form; a missing key yields null, which is passed on unchanged.
            StreamReader reader = new StreamReader(requestStream, Encoding.Default);
            string requestData = reader.ReadToEnd();
            NameValueCollection outPara = System.Web.HttpUtility.ParseQueryString(requestData);
            userInfos = outPara["userInfos"];            
            content = outPara["content"];            
            return SendMessage(userInfos, content);
        }

        /// <summary>
        /// 转发式发送站内消息（Get）
        /// </summary>
        /// <param name="userInfos">文件ID：格 式 为 ：用户ID1,用 户 ID2 </param>
        /// <param name="content">内容
        /// 返回 0000:成功，0001:无人员ID参数， 0002:无内容参数， 0005 失 败
        /// </param>
        /// <returns></returns>
        public Status SendMessageForward(string userInfos, string content)
        {
            string statusCode = "0000";
            string errMsg = "";
            Status status = new Status();
            GisManageOper gisManage = new GisManageOper();
            gisManage.SendMessageForward(userInfos, content, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 转发式发送站内消息（post）
        /// </summary>
        /// <param name="requestStream">文件ID：格 式 为 ：用户ID1,用 户 ID2 </param>        
        /// <returns></returns>
        public Status SendMessageForwardPost(Stream requestStream)
        {
            string userInfos = "";
            string content = "";
            // Same form parsing as SendMessagePost, so both POST routes accept identical bodies.
            StreamReader reader = new StreamReader(requestStream, Encoding.Default);
            string requestData = reader.ReadToEnd();
            NameValueCollection outPara = System.Web.HttpUtility.ParseQueryString(requestData);
            userInfos = outPara["userInfos"];            
            content = outPara["content"];           
            return SendMessageForward(userInfos, content);
        }

        /// <summary>
        /// 子系统发送站内消息,直接获取人员手机，发送短信(仅针对案件模块)（Get）
        /// </summary>
        /// <param name="userIds">文件ID：格 式 为 ：用户ID1,用 户 ID2 </param>
        /// <param name="content">内容
        /// 返回 0000:成功，0001:无人员ID参数， 0002:无内容参数， 0005 失 败
        /// </param>
        /// <returns></returns>
        public Status SendMessageForCase(string userIds, string content)
        {
            Status status = new Status();
            MessageOper messageOper = new MessageOper();
            // MessageOper.SendMessage logs its own failures and returns nothing, so this always
            // answers with a freshly built Status, whatever happened.
            messageOper.SendMessage(userIds, content);
            return status;
        }


        // 执行工单刷新至最后办结环节的已阅读状态
        public string UpdateDealStation()
        {
            string error = "";
            // The three arrays are parallel: index m pairs each event table with its workflow name
            // and the node treated as its last step.
            string[] tables = new string[] { "巡检事件表", "热线事件表" };
            string[] workflows = new string[] { "巡检工单流程", "热线工单流程" };
            string[] lastNodeNames = new string[] { "现场施工", "现场施工"};
            try
            {
                for (int m = 0; m < tables.Length; m++)
                {
                    // The backup column 原处理站点 is created on the first run so that the select below
                    // can filter on it.
                    if (!DataBaseHelper.ExistColumn(tables[m], "原处理站点", out error))
                    {
                        DataBaseHelper.InsertColumn(new string[] { tables[m] }, new string[] { "原处理站点" }, new string[] { "VarChar(800)" }, out error);
                    }
                    // Only rows that are not deleted, are in 处理中 or 已处理, and are not yet backed up
                    // are picked. An update stores the old station in 原处理站点 (empty text when it
                    // was null), so each row is rewritten at most once.
                    DataTable dt = DataBaseHelper.ExecuteDataTable(@"select A.ID,A.处理站点,B.工单编号,B.工单编号 from " + tables[m] + @" A join 工单流程状态表 B on
                                A.事件编号 = B.事件编号 where (A.是否删除 is NULL
                                or A.是否删除 <> '1') and (A.事件状态 = '处理中' or A.事件状态 = '已处理') and A.原处理站点 is NULL");
                    foreach (DataRow row in dt.Rows)
                    {
                        // Finds this order's records at the workflow's last node with 现状标志 '0',
                        // newest 办结时间 first, so row 0 is the latest handler.
                        DataTable dt1 = DataBaseHelper.ExecuteDataTable(@"select A.* from  LANDFLOWGLOB A join (select C.* from FLOWCTRLTBL B join FLOWNODE C on B.流程ID = C.流程ID
                                        where B.流程名称 = '" + workflows[m] + @"')  T on A.活动ID = T.活动ID where A.案件编号 = '" + row["工单编号"].ToString().Replace("'", "''") + @"' 
                                        and T.节点名称 = '" + lastNodeNames[m] + @"' and A.现状标志 = '0' order by A.办结时间 desc");
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            // An empty station list leaves the row untouched, so the row is picked
                            // again on the next run.
                            List<string> makeaddress = WorkFlowManageOper.GetStation(dt1.Rows[0]["承办人ID"].ToString(), "", "").getMe;
                            if (makeaddress.Count >= 1)
                            {
                                string mark1 = String.Join(",", makeaddress.ToArray());
                                // Several stations are wrapped in commas: S1 and S2 give
                                // ",S1,S2,", while a single station stays bare as "S1".
                                if (makeaddress.Count > 1)
                                {
                                    mark1 = "," + mark1 + ",";
                                }
                                // The new station and the previous one are written in one
                                // statement; rows already updated stay updated if a later step
                                // throws.
                                DataBaseHelper.ExecuteNonQuery(@"update " + tables[m] + @" set 处理站点 = '" + mark1.Replace("'", "''") + @"',原处理站点 = '" + row["处理站点"].ToString().Replace("'", "''") + @"'
                                                where ID = '" + row["ID"].ToString().Replace("'", "''") + @"'");
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception stops the batch and returns its message.
                return ex.Message;
            }
            // error holds only what the last ExistColumn or InsertColumn call reported, because
            // the queries and updates take no error argument.
            return error;
        }
    }
}
