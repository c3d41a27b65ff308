/*
 * Holds the data sent when a user accepts a task, and a flat reply envelope whose Data is a plain
 * string. Both constructors fill every member, so a new instance has no null members.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;

namespace MapgisCity_BRITENIX_GL
{
    public class AcceptInfo
    {
        public AcceptInfo()
        {
            taskId = "";
            userId = "";
            acceptTime = "";
            location = new LocationInfo();
        }

        public string taskId{get;set;}
        public string userId { get; set; }
        public string acceptTime { get; set; }
        public LocationInfo location { get; set; }
    }

    /// <summary>
    /// Unlike fileResponse and TaskInfoResponse, Data here is a string rather than a nested object,
    /// so any payload must already be text.
    /// </summary>
    public class simpleResponse
    {
        public simpleResponse()
        {
            Code = "";
            StatusCode = "";
            Message = "";
            Data = "";
        }

        public string Code { get; set; }
        public string StatusCode { get; set; }
        public string Message { get; set; }
        public string Data { get; set; }
    }
}
