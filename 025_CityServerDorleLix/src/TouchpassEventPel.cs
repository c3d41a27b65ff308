/*
 * Holds two lists of userInfo people, each created empty so callers can add to them directly.
 */
namespace CityServer.DorleLix
{
    using System.Collections.Generic;

    public class TouchpassEventPel
    {
        public List<userInfo> firstPartyPel = new List<userInfo>();
        public List<userInfo> ConstructionPartyPel = new List<userInfo>();
    }
}
