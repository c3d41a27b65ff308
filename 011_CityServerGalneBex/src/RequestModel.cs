/*
 * Reply body read from the SMS gateway: ReqType 200 means success, and RequestMsg holds the error
 * text.
 */
namespace CityServer.GalneBex
{
    public class RequestModel
    {
        public int ReqType { get; set; }

        public string RequestMsg { get; set; }

        public int ResultObj { get; set; }

        public int ResultType { get; set; }

        public string ResultMsg { get; set; }
    }
}
