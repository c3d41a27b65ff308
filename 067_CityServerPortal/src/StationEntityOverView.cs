/*
 * Entity summary: three counts plus the entity list. Nothing here keeps the counts in step with
 * entitiesList, so whoever fills it must set them.
 */
using System.Collections.Generic;

namespace CityServer.Portal
{
    public class StationEntityOverView
    {
        public StationEntityOverView()
        {
            entitiesList = new List<StationEntityItem>();
            totalNum = 0;
            inUseNum = 0;
            unUseNum = 0;
        }

        public int totalNum { get; set; }

        public int inUseNum { get; set; }

        public int unUseNum { get; set; }
        public List<StationEntityItem> entitiesList;
    }
}
