using System.Collections.Generic;
using CityServer.DataTypes;

namespace CityServer.GeocodeServer
{
    /// <summary>
    /// One location line (定位线) in the tree GetLoclineStr builds: the last part of its
    /// ':'-separated name, its polygon, and the lines one level below it (null for a leaf).
    /// </summary>
    public class LoclineInfo
    {
        public string name { get; set; }

        public string geometryType { get; set; }

        public Geometry geometry { get; set; }

        public List<LoclineInfo> children { get; set; }
    }
}
