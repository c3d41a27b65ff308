using System.Linq;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public partial class Polygon
    {
        /// <summary>The points of ring index (302's and the plug services' area queries read ring 0).</summary>
        public MapPoint[] Pts(int index)
        {
            return Rings[index].ToArray();
        }
    }
}
