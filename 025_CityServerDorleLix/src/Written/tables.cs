using System.Collections.Generic;

namespace CityServer.DorleLix
{
    /// <summary>
    /// The tables of the exported project data: the follow-up rows (tableList), an empty list on a fresh instance.
    /// </summary>
    public class tables
    {
        public List<tableList> list = new List<tableList>();
    }
}
