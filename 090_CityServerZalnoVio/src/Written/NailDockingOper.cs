namespace CityServer.ZalnoVio
{
    using System.Net;
    using System.ServiceModel.Web;

    /// <summary>
    /// The DingTalk docking that REST and PatrolInterface call (no file holds it): the departments' shifts
    /// fetched into 钉钉考勤排班表, the daily report pushed, the access token of a dictionary's app and a user's
    /// ID by mobile number. Not written: no file shows the DingTalk APIs these read (the schedules, the user by
    /// mobile, the report's push), their answers, nor the dictionary entries of the app (README); each
    /// answers 501.
    /// </summary>
    public class NailDockingOper
    {
        public void GetDeptWorkArrange(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public void SendReportForm(string configName, out string statusCode, out string errMsg)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public string GetAccess_token(string configName, out string statusCode, out string errMsg)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public string GetUserId(string accessToken, string mobile, out string statusCode, out string errMsg)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }
    }
}
