/*
 * Holds an arrival report for a task, with ids and time as strings plus a location that the
 * constructor creates, so location is never null on a new instance.
 */
namespace MapgisCity_BRITENIX_GL
{
    public class ArriveInfo
    {
        public ArriveInfo()
        {
            taskId = "";
            userId = "";
            arrivedTime = "";
            location = new LocationInfo();
        }

        public string taskId { get; set; }
        public string userId { get; set; }
        public string arrivedTime { get; set; }
        public LocationInfo location { get; set; }
    }
}
