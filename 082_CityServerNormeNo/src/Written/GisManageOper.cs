namespace CityServer.NormeNo
{
    using CityServer.NormeNo.DAL;

    /// <summary>
    /// The GisManage operations' SMS (REST calls it, no file holds it): the users named (their IDs, which
    /// the forward hands on as CaseManage/SendMessage's userIds) are sent the message through the part's SMS
    /// platform (MessageOper), or the request is forwarded to the service that reaches it.
    /// </summary>
    public class GisManageOper
    {
        public void SendMessage(string userInfos, string content, out string statusCode, out string errMsg)
        {
            if (!Check(userInfos, content, out statusCode, out errMsg))
            {
                return;
            }
            new MessageOper().SendMessage(userInfos, content);
        }

        public void SendMessageForward(string userInfos, string content, out string statusCode, out string errMsg)
        {
            if (!Check(userInfos, content, out statusCode, out errMsg))
            {
                return;
            }
            new MessageOper().SendMessageForWard(userInfos, content);
        }

        private static bool Check(string userInfos, string content, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(userInfos) || string.IsNullOrWhiteSpace(content))
            {
                statusCode = "EX1001";
                errMsg = "参数有误请检查！";
                return false;
            }
            return true;
        }
    }
}
