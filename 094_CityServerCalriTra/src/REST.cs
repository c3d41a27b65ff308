/*
 * Exposes a REST contract with one GET operation at CaseManage/test returning JSON; its
 * implementation reads the first user name from FLOW_USERS as a database check.
 */
using CityServer.Lawer;
using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using TelnoDex;

namespace CityServer.CalriTra
{
    [ServiceContract(Namespace = "http://www.gis-vendor.example/civ")]
    public interface IREST
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "CaseManage/test", Method = "GET", ResponseFormat = WebMessageFormat.Json)]
        string test();

    }
    public class REST : IREST
    {    

        public string test()
        {
            string error = "";
            string result = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 名称 from FLOW_USERS", out error));
            // A non-empty error replaces the result, so the caller gets either the user name or
            // the database error text.
            if (error != "")
            {
                return error;
            }

            return result;
        }

    }
}
