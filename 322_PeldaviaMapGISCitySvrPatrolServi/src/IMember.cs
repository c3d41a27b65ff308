/*
 * Declares the user-account operations as two WCF contracts: IMemberService for plain calls and
 * IMemberRest for HTTP access. On the REST side, login and password change go over POST and the
 * lookups over GET. UserLogin is the only operation marked with the ComponetAuth interceptor, on
 * both contracts, while the other REST operations use Authentication instead.
 */
using System.Collections.Generic;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using System.ServiceModel;
using MelveTec.Utility;
using MelveTec.WorkFlowModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;


namespace Peldavia.MapGISCitySvr.PatrolService {
    /// <summary>
    /// This contract also has the DoWork test operation, which IMemberRest leaves out.
    /// </summary>
    [ServiceContract]
    public interface IMemberService {

        //测试API接口
        [OperationContract]
        void DoWork(UserInfo info);

        [CityOperationInterceptorAttribute(InterceptionType.ComponetAuth)]
        [OperationContract]
        UserInfo UserLogin(string userName, string passWord,string clientID, out string errMsg);

        [OperationContract]
        Dictionary<string, string> GetAllUser();

        [OperationContract]
        string ChangeUserPassword(int userID, string oldPassword, string newPassword);

        [OperationContract]
        string GetDepartments();

        [OperationContract]
        TreeNodeSerializable GetAllUserTree();
    }
    [ServiceContract]
    public interface IMemberRest
    {

        /// <summary>
        /// errMsg is an out parameter. Under the Wrapped style WCF returns it inside the response
        /// wrapper next to the UserInfo result, which the Bare style could not do.
        /// </summary>
        [OperationContract]
        [CityOperationInterceptorAttribute(InterceptionType.ComponetAuth)]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped)]
        UserInfo UserLogin(string userName, string passWord, string clientID, out string errMsg);

        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        Dictionary<string, string> GetAllUser();

        /// <summary>
        /// POST with Wrapped lets the three arguments travel as named members of one body object
        /// instead of sitting in the query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Wrapped)]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        string ChangeUserPassword(int userID, string oldPassword, string newPassword);

        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        string GetDepartments();

        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Wrapped)]
        [CityOperationInterceptorAttribute(InterceptionType.Authentication)]
        TreeNodeSerializable GetAllUserTree();
    }
}
