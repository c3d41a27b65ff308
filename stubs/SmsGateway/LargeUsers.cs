// Route of the HTTP stand-in: the large users' metering platform that 012's LargeUserSite and
// SyncLargeUserData read (ConfCenter/<solution>/DataSync/largeuser.json, under /largeuser/): stations
// answers the users' sites and sensors each site's latest flow readings, from what the test gives.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CityInterface.Stubs
{
    public partial class SmsGateway
    {
        public SmsGateway LargeUsers(IList<JObject> sites, IList<JObject> readings)
        {
            return Route("/largeuser/", (context, p, body) => context.Request.Url.AbsolutePath.EndsWith("/stations")
                ? new JObject { ["station"] = new JArray(sites), ["sensor"] = new JArray() }.ToString()
                : new JObject { ["station"] = new JArray(), ["sensor"] = new JArray(readings.GroupBy(r => (string)r["ID"]).Select(g => g.OrderBy(r => (string)r["time"]).Last())) }.ToString());
        }
    }
}
