/*
 * Sends an SMS for a work order through an HTTP interface, records the recipient's reply against
 * the order, and marks orders with no reply as timed out. Each step is driven by data-dictionary
 * entries from WorkFlowSupport.getDataDict: per-flow on/off switches, message texts, interface
 * credentials, the reply window in hours and the tables that take replies. SendMessage stamps
 * 短信发送时间 on the order when a send succeeds. BackFillInfo accepts a reply only while that stamp is
 * inside the window, and UpdateOutTimeMessageInfo writes 超时未评价 once it has fallen outside.
 */
using PelraRel.Code.Model;
using System;
using System.Data;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Robot;
using CityServer.Lawer;

namespace PelraRel.Code.DAL
{
    /// <summary>
    /// 短信消息类
    /// </summary>
    public class MessageOper
    {
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="caseNo">工单编号</param>
        /// <param name="eventCode">事件编码</param>
        /// <param name="eventTable">事件表</param>
        public void SendMessage(bool isHBBZFlow,string phone,string flowName, string caseNo, string eventCode,string eventTable)
        {
            // Configuration errors raised before the try block propagate to the caller as
            // exceptions, while failures in building, sending or parsing the request are only
            // logged; this start entry is written in both cases.
            CityServer.LogManager.Logger.Append(System.DateTime.Now, "SendMessage", "发送短信", 0, "开始", "参数:" + flowName + "_" + caseNo + "_" + eventCode + "_" + phone, DBTool.GetClientIP());
           
            List<DataDict> listKZ = WorkFlowSupport.getDataDict("短信发送流程控制配置");
            // flowName must equal the NODENAME of an entry in 短信发送流程控制配置, otherwise the call
            // throws; an entry whose NODEVALUE is "0" makes the method return without sending.
            int iKZIndex = listKZ.FindIndex(item => item.NODENAME == flowName);

            if(listKZ == null || iKZIndex < 0)
            {
                throw new Exception("请配置【短信发送流程控制配置】流程相关的信息或该流程不用发送短信！");
            }
            if(listKZ[iKZIndex].NODEVALUE == "0")
            {  //关闭该流程的发短信功能
                return;
            }

            // For 户表报装流程, the application's 业务性质 and 申报业务类型, read from the first 户表报装申请 row with
            // this 事件编号, must appear together as one NODENAME/NODEVALUE pair in 户表报装流程控制配置, or the
            // send is refused with an exception.
            if(flowName == "户表报装流程")
            {
                //配置维护在字典表中，后续可调整到数据库维护
                List<DataDict> listHBBZ = WorkFlowSupport.getDataDict("户表报装流程控制配置");

                string sqlHBBZ = "select * from 户表报装申请 where 事件编号 = '" + SqlValue(eventCode) + "'";
                DataTable dtHBBZ = DatabaseHelper.Instance.ExecuteDataTable(sqlHBBZ);
                string bizType = DBTool.ToString(dtHBBZ.Rows[0]["业务性质"]);
                string ywType = DBTool.ToString(dtHBBZ.Rows[0]["申报业务类型"]);
                if(listHBBZ.FindIndex(item=>item.NODENAME == bizType && item.NODEVALUE == ywType) < 0)
                {
                    throw new Exception("业务性质；"+ bizType + ",申报业务类型："+ ywType + "未配置短信发送！");
                }
            }

            //*******************1.设置短信接口参数
            string url = "http://203.0.113.10:1992/sms/norsubmit";
            List<DataDict> listContent = WorkFlowSupport.getDataDict("短信发送内容配置");
            List<DataDict> listInterface = WorkFlowSupport.getDataDict("短信发送接口配置");
            if(listContent == null || listInterface == null)
            {
                throw new Exception("请配置短信发送内容或接口相关参数的配置信息！");
            }

            // The text depends only on isHBBZFlow, not on flowName: true selects the 户表工程管理系统
            // entry, false the 工单维修系统 entry, and the same text is sent for every order.
            string content = isHBBZFlow ? listContent.Find(item => item.NODENAME == "户表工程管理系统").NODEVALUE : listContent.Find(item => item.NODENAME == "工单维修系统").NODEVALUE;
           
            //发送请求
            try
            {
                SendModalDX data = new SendModalDX();
                data.content = content;
                data.mobiles = phone;
                // Credentials are looked up by NODENAME in 短信发送接口配置; if an entry is absent, Find
                // returns null and the exception is caught and logged below.
                data.ecName = listInterface.Find(item => item.NODENAME == "企业名称").NODEVALUE;
                data.apId = listInterface.Find(item => item.NODENAME == "用户名").NODEVALUE;
                data.sign = listInterface.Find(item => item.NODENAME == "签名").NODEVALUE;
                data.addSerial = listInterface.Find(item => item.NODENAME == "addSerial").NODEVALUE;
                data.secretKey = listInterface.Find(item => item.NODENAME == "secretKey").NODEVALUE;

                //3.接口鉴权计算MAC值
                string corp = data.ecName + data.apId + data.secretKey + data.mobiles + data.content + data.sign + data.addSerial;
                // mac is the lowercase hex MD5 of the fields joined in the fixed order ecName,
                // apId, secretKey, mobiles, content, sign, addSerial, so changing the order or any
                // field gives a different value. "x2" turns each of the 16 hash bytes into two
                // characters, for example 10 into "0a", making mac 32 characters.
                string mac = "";
                MD5 md = MD5.Create();
                byte[] s = md.ComputeHash(Encoding.UTF8.GetBytes(corp));
                for (int i = 0; i < s.Length; i++)
                {
                    mac = mac + s[i].ToString("x2");
                }
                data.mac = mac;


                //4.发送请求
                string jsons = JsonConvert.SerializeObject(data);
                var b = Encoding.UTF8.GetBytes(jsons);
                // The body is the JSON, encoded as UTF-8 and then as Base64, even though the
                // content type says JSON; mac is set before serialising, so it is part of that
                // body.
                string base64 = Convert.ToBase64String(b);

                 // A URL地址 entry in 短信发送接口配置 replaces the built-in address; without it the default
                 // above is used.
                 url =  (listInterface.Find(item => item.NODENAME == "URL地址")  == null ? url : listInterface.Find(item => item.NODENAME == "URL地址").NODEVALUE);

                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/json;charset=utf-8";
               
                Stream stream = request.GetRequestStream();
                StreamWriter sw = new StreamWriter(stream, Encoding.GetEncoding("utf-8"));
                sw.Write(base64);
                sw.Close();

                WebResponse response = request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                string text = sr.ReadToEnd();
                sr.Close();

                ResponeModal respone = JsonConvert.DeserializeObject(text, typeof(ResponeModal)) as ResponeModal;
                // A send counts as successful only when success is true and rspcod is "success".
                // Any other response is logged with its code and leaves the order unstamped, so no
                // reply can later be matched to it.
                if (respone.success == true && respone.rspcod == "success")
                {
                    // The stamp uses the same yyyy-MM-dd HH:mm:ss form as the cutoffs in
                    // BackFillInfo and UpdateOutTimeMessageInfo, and goes to the eventTable row
                    // with this 工单编号.
                    string sql = "update " + eventTable + " set 短信发送时间 = '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' where 工单编号 = '"+ SqlValue(caseNo) + "'";
                    DatabaseHelper.Instance.ExecuteNonQuery(sql);

                    CityServer.LogManager.Logger.Append(System.DateTime.Now, "SendMessage", "发送短信", 0, "成功", "工单编号：" + caseNo, DBTool.GetClientIP());
                }
                else
                {
                        CityServer.LogManager.Logger.Append(System.DateTime.Now, "SendMessage", "发送短信", 0, "失败", "错误编码：" + respone.rspcod + "。工单编号：" + caseNo, DBTool.GetClientIP());
                }
            }
            catch (Exception ex)
            {
                string exError = "发送请求抛出异常！错误:" + ex.Message;
                CityServer.LogManager.Logger.Append(System.DateTime.Now, "SendMessage", "发送短信", 0, "失败", "错误信息：" + exError, DBTool.GetClientIP());
            }
        }

        /// <summary>
        /// 短信回复回填信息
        /// </summary>
        /// <param name="data"></param>
        public Status BackFillInfo(BackFillModal data)
        {
            // This new Status is returned unchanged, whether or not a reply was matched.
            Status status = new Status();

            //根据手机号匹配回填
            List<DataDict> list = WorkFlowSupport.getDataDict("短信发送接口配置");
            List<DataDict> listHF = WorkFlowSupport.getDataDict("短信回填表配置");
            // 有效时长 is the reply window in hours: with 24, only orders stamped at or after the
            // current time minus 24 hours can take this reply.
            int limitHours = DBTool.ToInt(list.Find(item => item.NODENAME == "有效时长").NODEVALUE);

            // Tables are tried in dictionary order, and entries with NODEVALUE "0" are skipped. If
            // one phone has open orders in two tables, only the table that comes first gets the
            // reply.
            for(int i =0;i < listHF.Count; i++)
            {
                if(listHF[i].NODEVALUE == "0")
                {  //关闭回填
                    continue;
                }
                string table = listHF[i].NODENAME;
                string field = (table == "户表报装申请") ? "联系人电话号码" : "用户电话";
                string lastEvalTime = System.DateTime.Now.AddHours(-limitHours).ToString("yyyy-MM-dd HH:mm:ss");
                // Rows that already have a 用户评价 are excluded, so a reply never overwrites an
                // earlier evaluation.
                string sql = "select * from " + table + " where "+ field + " = '" + SqlValue(data.mobile) + "' and 短信发送时间 >= '" +lastEvalTime + "' and (用户评价 = '' or 用户评价 is NULL)";
                string key = "事件编号";
                if (table != "户表报装申请")
                {
                    // A repair entry names its event table, which holds the phone; the SMS fields
                    // are in the table that 维修流程短信回填表配置 maps it to, by 工单编号.
                    string eventTable = table;
                    table = WorkFlowSupport.getDataDict("维修流程短信回填表配置").Find(item => item.NODENAME == eventTable).NODEVALUE;
                    sql = "select t2.工单编号 from " + eventTable + " t join 工单流程状态表 t1 on t.事件编号=t1.事件编号 join " + table + " t2 on t1.工单编号=t2.工单编号 where t." + field + " = '" + SqlValue(data.mobile) + "' and t2.短信发送时间 >= '" + lastEvalTime + "' and (t2.用户评价 = '' or t2.用户评价 is NULL)";
                    key = "工单编号";
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first matching row, by its 事件编号 (工单编号 for a repair entry), takes
                    // the reply; other matches keep their values.
                    string updateSql = "update " + table + " set 用户评价 = '"+SqlValue(data.smsContent) + "',用户评价时间 = '"+ SqlValue(Convert.ToString(data.sendTime)) +"' where " + key + " = '"+ SqlValue(dt.Rows[0][key].ToString()) + "'";
                    // 用户评价时间 is taken from data.sendTime as the reply supplies it, not from the
                    // server clock.
                    DatabaseHelper.Instance.ExecuteNonQuery(updateSql);

                    break; //找到一个后退出，不再继续，不影响其他流程的回馈
                }
            }

            return status;
        }

        /// <summary>
        /// 根据活动id查询节点名称
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetNodeNameByID(string flowName,string id)
        {
            // Returns the 节点名称 of the node with this 活动ID in the flow named flowName, taken from
            // the first column of the first row and passed through DBTool.ToString.
            string sql = "select A.节点名称 from flowNode A join FLOWCTRLTBL B on A.流程ID = B.流程ID\r\n" +
                            "where B.流程名称 = '"+ SqlValue(flowName)+"' and A.活动ID = '"+ SqlValue(id) + "'";
            string nodeName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            return nodeName;
        }

        /// <summary>
        /// 定时任务更新回复超时信息
        /// </summary>
        /// <returns></returns>
        public string UpdateOutTimeMessageInfo()
        {
            string result = "";
            // Uses the same 有效时长 window and enabled 短信回填表配置 entries as BackFillInfo, so an order
            // is marked only after it has passed the point where BackFillInfo would accept a
            // reply.
            List<DataDict> list = WorkFlowSupport.getDataDict("短信发送接口配置");
            List<DataDict> listHF = WorkFlowSupport.getDataDict("短信回填表配置");
            int limitHours = DBTool.ToInt(list.Find(item => item.NODENAME == "有效时长").NODEVALUE);

            for (int i = 0; i < listHF.Count; i++)
            {
                string table;
                if (listHF[i].NODEVALUE == "0")
                {  //关闭回填
                    continue;
                }
                table = listHF[i].NODENAME;
                string field = (table == "户表报装申请") ? "联系人电话号码" : "用户电话";

                // For 户表报装申请 the SMS fields live in that table itself. Every other entry is mapped
                // to its table through 维修流程短信回填表配置, the same mapping BackFillInfo uses.
                string tableName = (table == "户表报装申请") ? table : "";
                string lastEvalTime = System.DateTime.Now.AddHours(-limitHours).ToString("yyyy-MM-dd HH:mm:ss");

                if (table != "户表报装申请")
                {
                    tableName = WorkFlowSupport.getDataDict("维修流程短信回填表配置").Find(item => item.NODENAME == table).NODEVALUE;
                }

                // Only rows with no evaluation text and no evaluation time are marked, so answered
                // orders keep their values; one UPDATE runs for each enabled table.
                string sql = "update "+ tableName + " set 用户评价 = '超时未评价' where  短信发送时间 < '" + lastEvalTime + "' and (用户评价 = '' or 用户评价 is NULL)\r\n" +
                                "and (用户评价时间 is NULL)";

                DatabaseHelper.Instance.ExecuteNonQuery(sql);
            }
            return result;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlValue(string value)
        {
            // Doubles each single quote so the value fits inside a quoted SQL literal, turning a'b
            // into a''b. Null stays null, and concatenating it adds nothing, so it ends up as ''.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
