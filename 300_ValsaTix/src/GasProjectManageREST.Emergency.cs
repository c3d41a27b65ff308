/*
 * Accepts emergency data either as a form-encoded request body or as five separate arguments, and
 * passes it to EmergencyManageOper; the response carries only the status pair.
 */
using System.IO;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 应急数据上报
        public Status PostEmergencyDataPost(Stream stream)
        {
            // The body is read with the system default encoding and parsed as a query string,
            // which URL-decodes each value. A key that is absent gives null.
            string strPost = new StreamReader(stream, System.Text.Encoding.Default).ReadToEnd();
            System.Collections.Specialized.NameValueCollection nvc = System.Web.HttpUtility.ParseQueryString(strPost);
            string param = nvc["param"];
            string userID = nvc["UserID"];
            string reporter = nvc["reporter"];
            string opinion = nvc["Opinion"];
            string undertakeman = nvc["Undertakeman"];
            return PostEmergencyData(param, userID, reporter, opinion, undertakeman);
        }

        public Status PostEmergencyData(string param, string UserID, string reporter, string Opinion, string Undertakeman)
        {
            Status result = new Status();
            string outCode = "";
            string outInfo = "";
            EmergencyManageOper emo = new EmergencyManageOper();
            // The UserID text is converted with DBTool.ToInt before the call. The operation's own
            // return value is not used; only the out status pair is returned.
            emo.PostEmergencyData(param, DBTool.ToInt(UserID), reporter, Opinion, Undertakeman, out outCode, out outInfo);
            result.statusCode = outCode;
            result.errMsg = outInfo;
            return result;
        }
        #endregion
    }
}
