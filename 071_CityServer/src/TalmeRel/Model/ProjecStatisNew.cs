/*
 * Extends ProjecStatis with the event number, status and gatherer that GatherOper fills for each
 * project.
 */
using CityServer.GISProject;

namespace CityServer.TalmeRel.Model
{
    public class ProjecStatisNew : ProjecStatis
    {
        public string projectNumber;
        public string projectStatus;
        public string gatherMan;
    }
}
