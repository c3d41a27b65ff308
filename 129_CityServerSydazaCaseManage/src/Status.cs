/*
 * Carries a status code and an error message as plain strings. The constructor gives every new
 * instance statusCode "0000" and an empty errMsg.
 */
namespace CityServer.Sydaza.CaseManage
{
    public class Status
    {
        private string _statusCode;
        private string _errMsg;
        public Status()
        {
            // Assigned through the property setters, so each value lands in its backing field.
            this.statusCode = "0000";
            this.errMsg = "";
        }

        public string statusCode
        {
            get { return _statusCode; }
            set { _statusCode = value; }
        }

        public string errMsg
        {
            get { return _errMsg; }
            set { _errMsg = value; }
        }

    }
}
