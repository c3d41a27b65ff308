/*
 * Pulls work orders from the customer-service system over HTTP and mirrors them into the local
 * 客服事件表 table. It also reports back to that system when an order has been accepted.
 * GetGDByHXWebService drives the flow: it fetches the list and passes each order to
 * ReceiveGetKFGD, which inserts a new event for 待接收 orders or updates the node of 待处理 ones. It
 * then calls DealGDByHXWebService to report each acceptance. After at least one acceptance
 * succeeds, GetGDByHXWebService2 fetches again and refreshes node and status through
 * UpdateGetKFGD. Results travel as Status objects, where "0000" means success and "-1001" carries
 * an exception or database message.
 */
using CityServer.LogManager;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using TelnoDex;

namespace ObreRel
{
   /// <summary>
   /// The class has no fields, so every call builds its own request and its own Status. Calls share
   /// state only through the remote system and the local database.
   /// </summary>
   public class HXWebserviceOper
    {
        /// <summary>
        /// 获取客服系统工单
        /// </summary>
        public List<HXGDModel> GetGDListByHXWebService()
        {
            // The list starts empty. The caller gets an empty list both when r_code is not "0000"
            // and when the request or parsing throws.
            List<HXGDModel> list = new List<HXGDModel>();
            try
            {
                // This built-in base is used only when the data dictionary has no 客服接口/外部接口地址
                // entry. The servlet name is appended to whichever base is chosen.
                string urlStr = @"http://203.0.113.64/kf_implSw";
                DataDict dataDic = WorkFlowSupport.getNodeFromDataDic("客服接口", "外部接口地址");
                if (dataDic != null)
                {
                    urlStr = dataDic.NODEVALUE;
                }
                HttpWebRequest request = WebRequest.Create(urlStr + "/SwMaintainListServlet") as HttpWebRequest;
                request.Method = "POST";
                // The list servlet is posted with an empty body. GetResponse throws a WebException
                // on network errors and on non-success HTTP status, which lands in the catch.
                WebResponse rsp = request.GetResponse();
                StreamReader reader = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8);
                String json = reader.ReadToEnd();
                reader.Close();
                // The reply is read as HXGDListResult, and r_body replaces the empty list only
                // when r_code is "0000".
                HXGDListResult model = JsonConvert.DeserializeObject<HXGDListResult>(json);
                if (model.r_code == "0000")
                {
                    list = model.r_body;
                }
            }
            catch (Exception ex)
            {

            }
           
            return list;
        }
        /// <summary>
        /// 获取客服系统工单
        /// </summary>
        public Status GetGDByHXWebService()
        {
            // The status starts as success, so an empty remote list reports "0000".
            Status staus = new Status();
            staus.statusCode = "0000";
            try
            {
                string urlStr = @"http://203.0.113.64/kf_implSw";
                DataDict dataDic = WorkFlowSupport.getNodeFromDataDic("客服接口", "外部接口地址");
                if (dataDic != null)
                {
                    urlStr = dataDic.NODEVALUE;
                }
                HttpWebRequest request = WebRequest.Create(urlStr + "/SwMaintainListServlet") as HttpWebRequest;
                request.Method = "POST";
                WebResponse rsp = request.GetResponse();
                StreamReader reader = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8);
                String json = reader.ReadToEnd();
                reader.Close();
                HXGDListResult model = JsonConvert.DeserializeObject<HXGDListResult>(json);
                if (model.r_code == "0000")
                {
                    // i counts acceptances that were reported back successfully, and it alone
                    // decides whether the second pass runs.
                    int i = 0;//表示有接收节点的操作
                    for (int j = 0, len = model.r_body.Count; j < len; j++)
                    {
                        // Every order goes through ReceiveGetKFGD first. The returned status gates
                        // the acceptance call below. Unless later overwritten, it also becomes the
                        // method's result, so the final status reflects the last order processed.
                        staus = ReceiveGetKFGD(model.r_body.ElementAt(j));
                     // Only orders that are 待接收 and were saved locally are accepted remotely. A
                     // failed local save skips the remote call for that order.
                     if (model.r_body.ElementAt(j).M_STATUS == "待接收"&&staus.statusCode=="0000")
                            {
                            //调用接收处理接口
                            HXGDDealModel m = new HXGDDealModel();
                            m.vPROJ_ID = model.r_body.ElementAt(j).PROJ_ID;
                            m.vINST_ID = model.r_body.ElementAt(j).INST_ID;
                            m.vNODE_ID = model.r_body.ElementAt(j).NODE_ID;
                            // PROC_SCHE "1" with the remark 接收处理 is what this code sends to mark
                            // acceptance. Project, instance and node identify the order on the
                            // remote side.
                            m.vPROC_SCHE = "1";
                            m.vREMARK = "接收处理";
                            staus = DealGDByHXWebService(m);
                            if (staus.statusCode == "0000")
                            {
                                //处置记录日志
                                Logger.Append(DateTime.Now, "SwMaintainDealServlet", "ObreRel", 1, "修改客服工单节点成功", "参数：" + JsonConvert.SerializeObject(m), "");
                                i++;
                            }
                            else
                            {
                                //处置记录日志
                                Logger.Append(DateTime.Now, "SwMaintainDealServlet", "ObreRel", 0, "修改客服工单节点失败", "参数：" + JsonConvert.SerializeObject(m)+"；错误信息："+staus.errMsg, "");
                            }
                        } 
                    }
                    //有接收节点的操作
                    //再来一次，这样所有待处理才会被更新成最新节点
                    if (i > 0)
                    {
                        // Example: with three orders of which two are accepted, i is 2 and the
                        // list is fetched again. Orders the remote side now lists as 待处理 get their
                        // new node written locally. That pass's status replaces the loop's status.
                        staus = GetGDByHXWebService2();
                    }
                }
                // A failure is only logged here; the same status is still returned to the caller.
                if (staus == null || staus.statusCode != "0000")
                {
                    //处置记录日志
                    Logger.Append(DateTime.Now, "GetGDByHXWebService", "ObreRel", 1, "调用失败", staus !=null?staus.errMsg:"", "");
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null model or r_body or an unreachable server, yields
                // "-1001" with the exception message.
                staus.statusCode = "-1001";
                staus.errMsg = ex.Message;
            }
            return staus;
        }
        /// <summary>
        /// 获取客服系统工单
        /// </summary>
        private Status GetGDByHXWebService2()
        {
            // This is the same fetch as the public method, but only 待处理 orders are touched and no
            // acceptance is sent, so this pass never starts another pass.
            Status staus = new Status();
            staus.statusCode = "0000";
            try
            {
                string urlStr = @"http://203.0.113.64/kf_implSw";
                DataDict dataDic = WorkFlowSupport.getNodeFromDataDic("客服接口", "外部接口地址");
                if (dataDic != null)
                {
                    urlStr = dataDic.NODEVALUE;
                }
                HttpWebRequest request = WebRequest.Create(urlStr + "/SwMaintainListServlet") as HttpWebRequest;
                request.Method = "POST";
                WebResponse rsp = request.GetResponse();
                StreamReader reader = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8);
                String json = reader.ReadToEnd();
                reader.Close();
                HXGDListResult model = JsonConvert.DeserializeObject<HXGDListResult>(json);
                if (model.r_code == "0000")
                {
                    for (int j = 0, len = model.r_body.Count; j < len; j++)
                    {
                        if (model.r_body.ElementAt(j).M_STATUS == "待处理"  )
                        {
                            // Each update overwrites the status, so the returned value reflects
                            // the last 待处理 order and earlier failures are not kept.
                            staus = UpdateGetKFGD(model.r_body.ElementAt(j));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                staus.statusCode = "-1001";
                staus.errMsg = ex.Message;
            }
            return staus;
        }
        /// <summary>
        /// 处理并完结客服系统工单
        /// </summary>
        public Status DealGDByHXWebService(HXGDDealModel m)
        {
            // Sends one order's processing step as a form post. The remote r_code and r_meaning
            // are copied straight into the status, so a non-"0000" remote code reaches the caller
            // unchanged.
            Status staus = new Status();
            staus.statusCode = "0000";
            try
            {
                string urlStr = @"http://203.0.113.64/kf_implSw";
                DataDict dataDic = WorkFlowSupport.getNodeFromDataDic("客服接口", "外部接口地址");
                if (dataDic != null)
                {
                    urlStr = dataDic.NODEVALUE;
                }
                HttpWebRequest request = WebRequest.Create(urlStr + "/SwMaintainDealServlet") as HttpWebRequest;
                request.Method = "POST";
                // The body is form-urlencoded UTF-8, which matches EncodePars, where each key and
                // value is URL-encoded with UTF-8.
                request.ContentType = "application/x-www-form-urlencoded; charset=UTF-8";
                Hashtable tb = new Hashtable();
                tb.Add("vPROJ_ID", m.vPROJ_ID);
                tb.Add("vINST_ID", m.vINST_ID);
                tb.Add("vNODE_ID", m.vNODE_ID);
                tb.Add("vPROC_SCHE", m.vPROC_SCHE);
                tb.Add("vREMARK", m.vREMARK);
                byte[] parByte = EncodePars(tb);
                // The body is written and the stream closed before GetResponse, so the full form
                // goes out with the request.
                Stream rsgStream = request.GetRequestStream();
                rsgStream.Write(parByte, 0, parByte.Length);
                rsgStream.Close();
                WebResponse rsp = request.GetResponse();
                StreamReader reader = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8);
                String json = reader.ReadToEnd();
                reader.Close();
                HXGDCheckResResult model = JsonConvert.DeserializeObject<HXGDCheckResResult>(json);
                staus.statusCode = model.r_code;
                staus.errMsg = model.r_meaning;
            }
            catch (Exception ex)
            {
                staus.statusCode = "-1001";
                staus.errMsg = ex.Message;
            }
            return staus;
        }
        #region 接收客服工单
        /// <summary>
        /// 接收客服工单
        /// </summary>
        /// <param name="param"></param>
        private Status ReceiveGetKFGD(HXGDModel param)
        {
            // Mirrors one remote order locally according to M_STATUS. 待处理 updates an existing row
            // and 待接收 inserts a new event. Any other status does nothing and returns "0000".
            Status status = new Status();
            status.statusCode = "0000";
            string sql = "";
            string file = "";
            string bizSN = "";
            int eventID = 0;
            DataTable dt = new DataTable();
            if (param.M_STATUS == "待处理")
            {
                sql = string.Format("select * from 客服事件表 where 流程编号='{0}' and 实例编号='{1}'", EscapeSql(param.PROJ_ID), EscapeSql(param.INST_ID));
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // A 待处理 order with no local row is left alone and still reports success.
                if (dt != null && dt.Rows.Count > 0)
                {
                    sql = string.Format("update 客服事件表 set 节点编号='{0}' where 流程编号='{1}' and 实例编号='{2}'", EscapeSql(param.NODE_ID), EscapeSql(param.PROJ_ID), EscapeSql(param.INST_ID));
                    // If the local event was already 已处理 or 无效, the row is reopened as 待处理 and
                    // marked 客服回退 in addition to the node update.
                    if (dt.Rows[0]["事件状态"].ToString() == "已处理"|| dt.Rows[0]["事件状态"].ToString() == "无效")
                    {
                        sql = string.Format("update 客服事件表 set 节点编号='{0}',事件状态='待处理',工单状态='客服回退' where 流程编号='{1}' and 实例编号='{2}'", EscapeSql(param.NODE_ID), EscapeSql(param.PROJ_ID), EscapeSql(param.INST_ID));
                    }
                    // Zero affected rows counts as failure, and the database message from the ref
                    // argument becomes the error text.
                    var ret = Convert.ToInt32(DatabaseHelper.Instance.ExecuteNonQuery(sql, ref file));
                    if (ret <= 0)
                    {
                        status.statusCode = "-1001";
                        status.errMsg = file;
                    }
                }
            }
            else if (param.M_STATUS == "待接收")
            {
                // Builds a new event under business code KHFW in 客服事件表. Each TableValue pairs a
                // local column with a field of the remote order or with a fixed value.
                EventInfoPostParam city = new EventInfoPostParam();
                city.BizCode = "KHFW";
                city.TableName = "客服事件表";
                city.EventName = "客服事件";
                TableValue city0 = new TableValue();
                city0.FieldName = "处理站点";
                city0.FieldValue = "站点_工单中心";
                TableValue city1 = new TableValue();
                city1.FieldName = "流程名称";
                city1.FieldValue = param.PROJ_NAMEZW;
                TableValue city2 = new TableValue();
                city2.FieldName = "客服派单人";
                city2.FieldValue = param.SHENQINGNAME;
                TableValue city3 = new TableValue();
                city3.FieldName = "客服派单方式";
                city3.FieldValue = param.M_HANDTYPE;
                TableValue city4 = new TableValue();
                city4.FieldName = "客服派单时间";
                city4.FieldValue = param.OPERATEDATE;
                TableValue city5 = new TableValue();
                city5.FieldName = "上一节点操作人";
                city5.FieldValue = param.PREV_AUTH_NAME;
                TableValue city6 = new TableValue();
                city6.FieldName = "上一节点操作时间";
                city6.FieldValue = param.PREV_AUTH_TIME;
                TableValue city7 = new TableValue();
                city7.FieldName = "客服处置部门";
                city7.FieldValue = param.M_INTOLE_TRADA;
                TableValue city8 = new TableValue();
                city8.FieldName = "问题类型";
                city8.FieldValue = param.QUESTION_TYPE;
                TableValue city9 = new TableValue();
                city9.FieldName = "工单类别";
                city9.FieldValue = param.M_TYPE;
                TableValue city10 = new TableValue();
                city10.FieldName = "工单状态";
                city10.FieldValue = param.M_STATUS;
                TableValue city11 = new TableValue();
                city11.FieldName = "实例编号";
                city11.FieldValue = param.INST_ID;
                TableValue city12 = new TableValue();
                city12.FieldName = "流程编号";
                city12.FieldValue = param.PROJ_ID;
                TableValue city13 = new TableValue();
                city13.FieldName = "下一节点处理人ID";
                city13.FieldValue = param.NEXT_AUTH_ID;
                TableValue city14 = new TableValue();
                city14.FieldName = "节点编号";
                city14.FieldValue = param.NODE_ID;
                TableValue city15 = new TableValue();
                city15.FieldName = "客服工单编号";
                city15.FieldValue = param.M_CODE;
                TableValue city16 = new TableValue();
                city16.FieldName = "来电时间";
                city16.FieldValue = param.M_CALLTIME;
                TableValue city17 = new TableValue();
                city17.FieldName = "联系人";
                city17.FieldValue = param.M_LINKMAN;
                TableValue city18 = new TableValue();
                city18.FieldName = "联系电话";
                city18.FieldValue = param.M_LINKTEL;
                TableValue city19 = new TableValue();
                city19.FieldName = "地址";
                city19.FieldValue = param.M_ADDRESS;
                TableValue city20 = new TableValue();
                city20.FieldName = "房间编号";
                // Fields that may be null are stored as empty strings; the others are passed as
                // received.
                city20.FieldValue = param.M_HOUSECODE != null? param.M_HOUSECODE: "";
                TableValue city21 = new TableValue();
                city21.FieldName = "用户反映情况";
                city21.FieldValue = param.M_DISPATCHCONTENT;
                TableValue city22 = new TableValue();
                city22.FieldName = "是否合并工单";
                city22.FieldValue = param.IFHB != null ? param.IFHB : "";
                TableValue city23 = new TableValue();
                city23.FieldName = "主工单号";
                city23.FieldValue = param.MER_CODE != null ? param.MER_CODE : "";
                TableValue city24 = new TableValue();
                city24.FieldName = "事件来源";
                city24.FieldValue = "客服上报";
                TableValue city25 = new TableValue();
                city25.FieldName = "上报人名称";
                city25.FieldValue = "5890";
                TableValue city26 = new TableValue();
                city26.FieldName = "上报人部门";
                city26.FieldValue = "热线平台";
                TableValue[] cityArr = new TableValue[] { city0, city1, city2, city3, city4, city5, city6, city7, city8, city9, city10, city11, city12, city13, city14, city15, city16, city17, city18, city19, city20, city21, city22, city23, city24, city25, city26 };
                // All 27 values go into a single node metadata list before saving.
                city.DataParam.flowNodeMeta.Values.AddRange(cityArr);
                string otherErrorMsg = "";
                // SaveEventData hands back the new event id and serial through out parameters. A
                // result of zero or less is treated as a failed save, logged, and returned with an
                // EX1001 message.
                var ret = EventMethod.SaveEventData(city, out eventID, out bizSN, out otherErrorMsg);
                if (ret <= 0)
                {
                    status.statusCode = bizSN;
                    status.errMsg = "EX1001：工单信息保存失败。" + otherErrorMsg;
                    Logger.Append(DateTime.Now, "SaveEventData", "ObreRel", 1, "调用失败", "参数：" + otherErrorMsg, "");
                }
            }
            return status;
        }
        #endregion

        #region 修改客服工单
        /// <summary>
        /// 修改客服工单
        /// </summary>
        /// <param name="param"></param>
        private Status UpdateGetKFGD(HXGDModel param)
        {
            // Acts only on rows already mirrored locally. It looks up the row by 流程编号 and 实例编号 and
            // overwrites 节点编号 and 工单状态 with the remote values. A missing row leaves the status at
            // "0000".
            Status status = new Status();
            status.statusCode = "0000";
            string sql = "";
            string file = "";
            DataTable dt = new DataTable();
            //主要是更新接收转节点信息
            sql = string.Format("select ID from 客服事件表 where 流程编号='{0}' and 实例编号='{1}'",   EscapeSql(param.PROJ_ID), EscapeSql(param.INST_ID));
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                sql = string.Format("update 客服事件表 set 节点编号='{0}',工单状态='{1}' where 流程编号='{2}' and 实例编号='{3}'", EscapeSql(param.NODE_ID), EscapeSql(param.M_STATUS), EscapeSql(param.PROJ_ID), EscapeSql(param.INST_ID));
                var ret = Convert.ToInt32(DatabaseHelper.Instance.ExecuteNonQuery(sql, ref file));
                if (ret <= 0)
                {
                    status.statusCode = "-1001";
                    status.errMsg = file;
                }
            }
            return status;
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal; for example,
            // O'Neil becomes O''Neil. Null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 编码
        /// </summary>
        private byte[] EncodePars(Hashtable Pars)
        {
            // The form text is turned into UTF-8 bytes for writing to the request stream.
            return Encoding.UTF8.GetBytes(ParsToString(Pars));
        }

        private string ParsToString(Hashtable Pars)
        {
            StringBuilder Result = new StringBuilder();
            // Hashtable gives no fixed key order, so the pairs can come out in any order. Example:
            // vREMARK "a b" becomes vREMARK=a+b, joined to the other pairs with &.
            foreach (string K in Pars.Keys)
            {
                if (Result.Length > 0)
                {
                    Result.Append("&");
                }
                Result.Append(HttpUtility.UrlEncode(K, Encoding.UTF8) + "=" + HttpUtility.UrlEncode(Pars[K].ToString(), Encoding.UTF8));
            }
            return Result.ToString();
        }
    }
}
