/*
 * Holds a departure report for a task with ids and time as strings; the constructor fills all four
 * members, so none is null.
 */
namespace MapgisCity_BRITENIX_GL
{
    public class GoInfo
    {
        public GoInfo()
        {
            taskId = "";
            userId = "";
            goTime = "";
            location = new LocationInfo();
        }

        public string taskId { get; set; }
        public string userId { get; set; }
        public string goTime { get; set; }
        public LocationInfo location { get; set; }
    }
}
