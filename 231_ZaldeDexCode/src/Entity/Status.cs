/*
 * Holds a status code and an error message, initialised to "0001" and an empty string.
 */
namespace ZaldeDex.Code.Entity
{
    public class Status
    {
        public Status()
        {
            statusCode = "0001";
            errMsg = "";
        }
        public string statusCode { get; set; }
        public string errMsg { get; set; }
    }
}
