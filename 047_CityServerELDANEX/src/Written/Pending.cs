using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;
using CityServer.ELDANEX.Model;

namespace CityServer.ELDANEX
{
    /// <summary>
    /// The account helpers that 047's service calls and no file of the part holds (the accounts' people by role, the
    /// accounts' paged list and its export; the project list is 028's ProjectQueryOper.GetProjectList). No file shows
    /// which tables, columns and rules they read: each answers 501 Not Implemented.
    /// </summary>
    public class AccountOper
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public List<UserAccountModal> GetAccountPeople(string bizName, string departID, string userRole, string userId) => throw Pending();
        public List<TelnoDex.AccountModel> GetAccountPageList(string dateFrom, string dateTo, string dateField, int pageSize, int pageIndex, string sortFields, string direction,
            string accountName, string info, string sqlWhere, string userId, string device, string station, out int recordCount, out string statusCode, out string errMsg) => throw Pending();
        public List<string> ExportAccountList(string accountName, string info, string dateFrom, string dateTo, string idArrs, string sqlWhere, string station, out string statusCode,
            out string errMsg) => throw Pending();
    }
}

namespace CityServer.ELDANEX.Interface
{
    /// <summary>
    /// The Word export of a finished event (its fields, flow steps and scene picture through the export service at
    /// expoWordRouter), which the flow's finish hook calls and no file of the part holds: no file shows the export
    /// service's request, so it answers 501 Not Implemented.
    /// </summary>
    public class exportWord
    {
        public string GetWordUrl(string eventCode, string table, string userName, string eventType, string router, string jsonString)
        {
            throw new WebFaultException(HttpStatusCode.NotImplemented);
        }
    }
}
