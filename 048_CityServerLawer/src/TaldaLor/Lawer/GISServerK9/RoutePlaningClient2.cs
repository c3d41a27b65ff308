using System;
using System.Collections.Generic;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses.Analysis;

//路径规划客户端方法类（两点）
namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// The route between the patroller's place and the accident's (030's RoutePlaning2), from the
    /// two points alone (no map is named): the plainest route, the straight road path from the
    /// first point to the second, with its length. Points are map point JSON ({"x":..,"y":..}).
    /// </summary>
    public class RoutePlaningClient2
    {
        private readonly string personLocationPnt;
        private readonly string accidentLocationPnt;

        public RoutePlaningClient2(string personLocationPnt, string accidentLocationPnt)
        {
            this.personLocationPnt = personLocationPnt;
            this.accidentLocationPnt = accidentLocationPnt;
        }

        public GalleryPathAnlyResult GetPaths()
        {
            GalleryPathAnlyResult result = new GalleryPathAnlyResult();
            MapPoint from, to;
            try
            {
                from = MapPoint.fromJSON(personLocationPnt);
                to = MapPoint.fromJSON(accidentLocationPnt);
            }
            catch (Exception)
            {
                from = to = null;
            }
            if (from == null || to == null)
            {
                result.errMsg = "起点或终点格式不正确";
                return result;
            }
            Polyline line = new Polyline();
            line.addPath(new List<MapPoint> { from, to });
            Path road = new Path();
            road.geoRoadPath.Add(line);
            road.dRodeLength = Math.Sqrt((to.x - from.x) * (to.x - from.x) + (to.y - from.y) * (to.y - from.y));
            result.RoadPaths.Add(road);
            return result;
        }
    }
}
