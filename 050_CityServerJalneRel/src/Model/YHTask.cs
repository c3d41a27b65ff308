/*
 * One maintenance task row returned by REST.MaintenanceTask; all four fields are strings.
 */
namespace CityServer.JalneRel.Model
{
    public class YHTask
    {
            public string AreaName;
            public string UserNames;
            public string StartTime;
            public string EndTime;
    }
}
