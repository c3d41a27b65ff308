/*
 * Declares a WCF REST contract with two GET endpoints, a fixed test string and FileImport, and
 * implements it. FileImport takes roadName and type from the query string, hands them to
 * CaseManageOper.FileImport, and copies the returned code and message into a Status object that is
 * sent as JSON.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using Peldavia.Common;
using Peldavia.Json;
using CityServer.Lawer;
using CityServer.QUALEMEX.DAL;
using TelnoDex;

namespace CityServer.QUALEMEX
{
    [ServiceContract(Namespace = "http://www.citysvr.example/civ")]
    public interface IREST
    {
        [OperationContract]
        [WebInvoke(Method = "GET",
        ResponseFormat = WebMessageFormat.Json, UriTemplate = "CaseManage/test")]
        string test();
        //写入文件
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "FileImport?roadName={roadName}&type={type}")]
        Status FileImport( string roadName, string type);
    }

    public class REST : IREST
    {
        public REST()
        {
        }

        public string test()
        {
            return "测试成功";
        }

        public Status FileImport(string roadName, string type)
        {
            string errMsg = "";
            string statusCode = "0000";
            Status status = new Status();
            CaseManageOper oper = new CaseManageOper();
            // The starting values above are replaced here, because out parameters must always be
            // assigned by the callee.
            oper.FileImport(roadName, type, out statusCode, out errMsg);
            status.statusCode = statusCode;
            status.errMsg = errMsg;
            return status;
        }
    }
}
