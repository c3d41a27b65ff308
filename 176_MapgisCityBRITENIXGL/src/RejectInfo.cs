/*
 * Holds a refusal of a task with its reason; like the other reports, it keeps times as strings and
 * creates its own location, so no member starts null.
 */
namespace MapgisCity_BRITENIX_GL
{
    public class RejectInfo
        
    {
        public RejectInfo()
        {
            taskId = "";
            userId = "";
            rejectTime = "";
            rejectReason = "";
            location = new LocationInfo();
        }

        public string taskId { get; set; }
        public string userId { get; set; }
        public string rejectTime { get; set; }
        public string rejectReason { get; set; }
        public LocationInfo location { get; set; }

    }
}
