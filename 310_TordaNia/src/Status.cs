/*
 * Carries a status code and error message; new instances start at "0000" with an empty message.
 */
namespace TordaNia
{
    public class Status
    {
        public Status()
        {
            statusCode = "0000";
            errMsg = "";
        }

        public string statusCode { get; set; }

        public string errMsg { get; set; }
    }
}
