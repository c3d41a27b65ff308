/*
 * Carries the status code and error message for every Results response.
 */
namespace MapGisCity_PRINOTO_PipeLineManager.Code
{
    public class Status
    {
        private string _statusCode;
        private string _errMsg;

        public Status()
        {
            // A new Status starts with code "0001" and no message; the REST methods overwrite both
            // with what the business layer returns.
            _statusCode = "0001";
            _errMsg = "";
        }

        public string statusCode
        {
            get
            {
                return _statusCode;
            }
            set
            {
                _statusCode = value;
            }
        }

        public string errMsg
        {
            get
            {
                return _errMsg;
            }
            set
            {
                _errMsg = value;
            }
        }
    }
}
