/*
 * Tests whether a point lies inside a polygon given as JSON, using the even-odd ray-crossing rule
 * on the first ring only; blank input or a ring with fewer than three vertices gives false.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace CityServer.Common.supportClasses
{
    public class RangeTools
    {
        //判断是否在多边形内
        public static bool IsPtInPoly(string rings, double x, double y)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(rings))
                {
                    return false;
                }
                // The JSON must hold a "rings" key whose value is a list of rings, each ring a
                // list of [x, y] pairs.
                Dictionary<string, List<List<List<double>>>> ss = JsonConvert.DeserializeObject<Dictionary<string, List<List<List<double>>>>>(rings);
                List<List<double>> poly = ss["rings"][0];

                if (poly.Count < 3) { return false; } //多边形至少有3个顶点
                poly.Add(poly[0]);                    //首位相连
                int num = 0;
                int polyCorners = poly.Count;
                for (int i = 0, j = polyCorners - 1; i < polyCorners; j = i++)
                {
                    // Counts the edges that straddle y and lie right of x; for square
                    // (0,0),(10,0),(10,10),(0,10) and point (5,5), only the edge at x=10 counts,
                    // so num=1 and the point is inside.
                    if ((poly[i][1] > y != poly[j][1] > y) && (x < (poly[j][0] - poly[i][0]) * (y - poly[i][1]) / (poly[j][1] - poly[i][1]) + poly[i][0]))
                    {
                        num++;
                    }
                }
                if (num % 2 != 0)
                {
                    return true;
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            return false;
        }
    }
}
