/*
 * Wraps rings: a list of rings, each a list of coordinate lists.
 */
using System.Collections.Generic;

namespace MapGISCitySvr_Patrol_Standard
{
    public class Rings
    {
        public List<List<List<double>>> rings { get; set; }
    }
}
