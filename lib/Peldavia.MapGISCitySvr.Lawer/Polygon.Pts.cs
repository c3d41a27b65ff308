namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    public partial class Polygon
    {
        /// <summary>
        /// The points of the ring at the index (309's project box sends a query polygon's first ring to the GIS server; 302's and the plug services' area queries read ring 0).
        /// </summary>
        public MapPoint[] Pts(int index)
        {
            MapPoint[] points = new MapPoint[Rings[index].Count];
            Rings[index].CopyTo(points, 0);
            return points;
        }
    }
}
