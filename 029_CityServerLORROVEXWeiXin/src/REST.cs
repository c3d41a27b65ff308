/*
 * Exposes two JSON GET endpoints through WCF web HTTP: a database connectivity probe and the stage
 * history for an application number. The attributes on the interface fix the URI templates and the
 * JSON response format. The service class only forwards to CaseManageOper.
 */
using CityServer.Lawer;
using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

namespace CityServer.LORROVEX.WeiXin
{
    [ServiceContract(Namespace = "http://www.raltetec.com.cn/civ")]
    public interface IREST
    {
        [OperationContract, WebInvoke(Method = "GET",
        UriTemplate = "CaseManage/test", ResponseFormat = WebMessageFormat.Json)]
        string test();

        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "GetPojHistory?applyNo={applyNo}", ResponseFormat = WebMessageFormat.Json)]
        Results<PojDoneHistory> GetPojHistory(string applyNo);
    }

    public class REST : IREST
    {
        //测试回传
        public string test()
        {
            string errorStr = "";
            // Returns the first name in FLOW_USERS. If ExecuteScalar reports an error through
            // errorStr, it returns that error text instead, so the caller sees either a name or
            // the failure message.
            string testStrDbvisitYxbz = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out errorStr));

            if (errorStr != "")
            {
                return errorStr;
            }

            return testStrDbvisitYxbz;
        }



        //微信对接方法
        #region 营销微信掌上营业厅对接方法

        public Results<PojDoneHistory> GetPojHistory(string applyNo)
        {
            // Passes the applyNo query-string value on unchanged. All validation and status codes
            // come from CaseManageOper.GetPojHistory.
            return CaseManageOper.GetPojHistory(applyNo);
        }

        #endregion



    }
}
