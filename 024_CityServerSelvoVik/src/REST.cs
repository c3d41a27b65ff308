/*
 * REST endpoints of the service; each creates a new operation object per call and passes its
 * result back. SyncUserData turns its status code and message out parameters into a Status. The
 * two message-sending endpoints share one path, with the POST form reading its fields from the
 * request body. Exceptions on that path come back as a JSON fault reply instead of propagating.
 */
using CityServer.Lawer;
using CityServer.SelvoVik.DAL;
using System;
using System.Text;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Specialized;
using System.Web;

namespace CityServer.SelvoVik
{
    public class REST: IREST
    {
        public string test()
        {
            return "测试成功";
        }

        public Status SyncUserData()
        {
            string statusCode = "0000";
            string errMsg = "";

            Status result = new Status();
            GisManageOper oper = new GisManageOper();

            // statusCode 0000 with an empty errMsg means the sync finished; EX1001 marks any
            // failure.
            oper.SyncUserData(out statusCode,out errMsg);
            result.statusCode = statusCode;
            result.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 根据业务表批量发送短信
        /// </summary>
        /// <returns></returns>
        public Message SendMessageByAuxData(string mapServerName, string layerId, string phones, string objectIds, string relationshipTableName, string userNo, string sender, string content)
        {
            GisManageOper oper = new GisManageOper();
            try
            {
                return oper.SendMessageByAuxData(mapServerName, layerId, phones, objectIds, relationshipTableName, userNo, sender, content);
            }
            catch (Exception ex)
            {
                // The stack trace is split into lines on CRLF for the fault body.
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault(ex.Message, Regex.Split(ex.StackTrace, "\r\n")), "application/json; charset=utf-8");
            }
        }
        /// <summary>
        /// 根据业务表批量发送短信
        /// </summary>
        /// <returns></returns>
        public Message SendMessageByAuxDataPost(string mapServerName, string layerId,Stream requestStream)
        {
            string phones = "";
            string objectIds = "";
            string relationshipTableName = "";
            string userNo = "";
            string sender = "";
            string content = "";
            // The body is decoded with the platform default encoding and parsed as a URL-encoded
            // form such as phones=1,2&userNo=a,b. Any key that is missing comes back as null.
            StreamReader reader = new StreamReader(requestStream, System.Text.Encoding.Default);
            string param = reader.ReadToEnd();
            NameValueCollection nvc = HttpUtility.ParseQueryString(param);
            phones = nvc["phones"];
            objectIds = nvc["objectIds"];
            relationshipTableName = nvc["relationshipTableName"];
            userNo = nvc["userNo"];
            sender = nvc["sender"];
            content = nvc["content"];
            return SendMessageByAuxData(mapServerName,layerId,phones,objectIds,relationshipTableName,userNo,sender,content);
        }

        /// <summary>
        /// 同步客服工单数据至GIS
        /// </summary>
        /// <returns></returns>
        public string SyncKeFuDataToGis()
        {
            KeFuOper oper = new KeFuOper();
            // Returns the sync's own result string: empty when every case was processed, otherwise
            // the stop or failure message.
            return oper.SyncKeFuDataToGis();
        }
    }
}
