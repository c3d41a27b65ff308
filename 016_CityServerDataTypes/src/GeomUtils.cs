/*
 * Provides planar geometry tests: whether a path is closed, segment-segment intersection, polygon
 * overlap, polygon–polyline overlap, and clipping a segment against an extent's edges.
 * intersectLineLine is the core. The other methods call it and read its mixed result, which is
 * either a MapPoint or one of the strings "No Intersection", "Coincident" or "Parallel". Only the
 * first ring or path of each shape is examined.
 */
using System;
using System.Collections.Generic;

namespace CityServer.DataTypes
{
    public class GeomUtils
    {
        /// <summary>
        /// Compares the first and last vertex exactly, with no tolerance. A one-vertex path counts
        /// as closed, and an empty path throws from the list indexer.
        /// </summary>
        public static Boolean isClosed(List<List<double>> path)
        {
            int temInd = path.Count - 1;

            return (path[0][0] == path[temInd][0]) && (path[0][1] == path[temInd][1]);
        }

        public static Object intersectLineLine(MapPoint p1, MapPoint p2, MapPoint p3, MapPoint p4)
        {
            object point = null;
            double ua = double.NaN;
            double ub = double.NaN;

            // ua_t and ub_t are the numerators, and u_b the shared denominator, of the positions
            // ua along p1–p2 and ub along p3–p4. u_b is zero exactly when the segments are
            // parallel. Example: p1 (0,0), p2 (2,2), p3 (0,2), p4 (2,0) give ua_t = -4, ub_t = -4
            // and u_b = -8, so ua = ub = 0.5 and the result is (1,1).
            double ua_t = (p4.x - p3.x) * (p1.y - p3.y) - (p4.y - p3.y) * (p1.x - p3.x);
            double ub_t = (p2.x - p1.x) * (p1.y - p3.y) - (p2.y - p1.y) * (p1.x - p3.x);
            double u_b = (p4.y - p3.y) * (p2.x - p1.x) - (p4.x - p3.x) * (p2.y - p1.y);

            if (u_b != 0)
            {
                ua = ua_t / u_b;
                ub = ub_t / u_b;

                // Both bounds are inclusive, so segments that only touch at an endpoint count as
                // intersecting.
                if ((0 <= ua) && (ua <= 1) && (0 <= ub) && (ub <= 1))
                {
                    point = new MapPoint
                    {
                        x = p1.x + ua * (p2.x - p1.x),
                        y = p1.y + ua * (p2.y - p1.y)
                    };
                }
                else
                {
                    point = "No Intersection";
                }
            }
            else
            {
                // With u_b zero, a zero numerator means the two lines are collinear; otherwise
                // they are parallel and apart.
                if (ua_t == 0 || ub_t == 0)
                {
                    // Projects p3 and p4 onto p1–p2, scaled so that p1 is 0 and p2 is len, the
                    // squared length. The segments overlap when the range of t3 and t4 meets [0,
                    // len]. For p1 (0,0), p2 (2,0), p3 (3,0) and p4 (5,0): len = 4, t3 = 6 and t4
                    // = 10, so the result is "No Intersection".
                    double dx = p2.x - p1.x;
                    double dy = p2.y - p1.y;
                    double len = dx * dx + dy * dy;
                    double t3 = (p3.x - p1.x) * dx + (p3.y - p1.y) * dy;
                    double t4 = (p4.x - p1.x) * dx + (p4.y - p1.y) * dy;
                    if (Math.Max(t3, t4) >= 0 && Math.Min(t3, t4) <= len)
                    {
                        point = "Coincident";
                    }
                    else
                    {
                        point = "No Intersection";
                    }
                }
                else
                {
                    point = "Parallel";
                }
            }
            return point;
        }

        /// <summary>
        /// Returns true at the first sign of overlap. It first checks vertices of polygon2 inside
        /// polygon1, then vertices of polygon1 inside polygon2, then any crossing or collinear
        /// overlapping pair of edges. Holes and extra rings are ignored.
        /// </summary>
        public static bool polygonIntersects(Polygon polygon1, Polygon polygon2)
        {
            int i = 0;
            int j = 0;
            int npt0 = 0;
            int npt = 0;

            // A ring that repeats its first vertex at the end has that duplicate dropped from the
            // count, so it is not tested twice.
            if (isClosed(polygon2.rings[0]))
            {
                npt = polygon2.rings[0].Count - 1;
            }

            else
                npt = polygon2.rings[0].Count;

            //1.判断一条边的所有点是否包含于另一个面内，被包含，有相交
            for (i = 0; i < npt; i++)
            {
                MapPoint outerPoint = new MapPoint
                {
                    x = polygon2.rings[0][i][0],
                    y = polygon2.rings[0][i][1]
                };

                if (polygon1.contains(outerPoint))
                {
                    return true;
                }
            }

            if (isClosed(polygon1.rings[0]))
            {
                npt0 = polygon1.rings[0].Count - 1;
            }

            else
                npt0 = polygon1.rings[0].Count;

            //应该还是判断点，而不是线段，因为二维图上的面非常细时，点在图上会看觉有相交的情况。而线段的位置是交叉的，故忽略掉
            for (i = 0; i < npt0; i++)
            {
                MapPoint innerPoint = new MapPoint
                {
                    x = polygon1.rings[0][i][0],
                    y = polygon1.rings[0][i][1]
                };

                if (polygon2.contains(innerPoint))
                {
                    return true;
                }
            }

            for (i = 0; i < npt0 - 1; i++)
            {
                MapPoint innerStart = new MapPoint
                {
                    x = polygon1.rings[0][i][0],
                    y = polygon1.rings[0][i][1]
                };

                MapPoint innerEnd = new MapPoint
                {
                    x = polygon1.rings[0][i + 1][0],
                    y = polygon1.rings[0][i + 1][1]
                };

                // A zero-length edge would make intersectLineLine take the collinear branch with
                // len 0 and always report "Coincident", so such edges are skipped.
                if (innerStart.x == innerEnd.x && innerStart.y == innerEnd.y)
                {
                    continue;
                }
                for (j = 0; j < npt - 1; j++)
                {
                    MapPoint outerStart = new MapPoint
                    {
                        x = polygon2.rings[0][j][0],
                        y = polygon2.rings[0][j][1]
                    };

                    MapPoint outerEnd = new MapPoint
                    {
                        x = polygon2.rings[0][j + 1][0],
                        y = polygon2.rings[0][j + 1][1]
                    };

                    if (outerStart.x == outerEnd.x && outerStart.y == outerEnd.y)
                    {
                        continue;
                    }

                    Object HJD = intersectLineLine(innerStart, innerEnd, outerStart, outerEnd);

                    // "Parallel" and "No Intersection" do not count as overlap.
                    if (HJD is MapPoint || HJD.ToString() == "Coincident")
                    {
                        return true;
                    }
                }

            }

            return false;
        }

        //面和折线的相交性判断
        public static bool polygonIntersects(Polygon polygon1, Polyline polyline2)
        {
            // Unlike the polygon overload, polygon vertices are never tested against the polyline.
            // Every path vertex is used, because a path is not treated as closed.
            int i = 0;
            int j = 0;
            int npt0 = 0;
            int npt = 0;
            npt = polyline2.paths[0].Count;
            //1.判断一条边的所有点是否包含于另一个面内，被包含，有相交
            for (i = 0; i < npt; i++)
            {
                MapPoint outerPoint = new MapPoint
                {
                    x = polyline2.paths[0][i][0],
                    y = polyline2.paths[0][i][1]
                };

                if (polygon1.contains(outerPoint))
                {
                    return true;
                }
            }

            if (isClosed(polygon1.rings[0]))
            {
                npt0 = polygon1.rings[0].Count - 1;
            }

            else
                npt0 = polygon1.rings[0].Count;

            for (i = 0; i < npt0 - 1; i++)
            {
                MapPoint innerStart = new MapPoint
                {
                    x = polygon1.rings[0][i][0],
                    y = polygon1.rings[0][i][1]
                };

                MapPoint innerEnd = new MapPoint
                {
                    x = polygon1.rings[0][i + 1][0],
                    y = polygon1.rings[0][i + 1][1]
                };

                if (innerStart.x == innerEnd.x && innerStart.y == innerEnd.y)
                {
                    continue;
                }
                for (j = 0; j < npt - 1; j++)
                {
                    MapPoint outerStart = new MapPoint
                    {
                        x = polyline2.paths[0][j][0],
                        y = polyline2.paths[0][j][1]
                    };

                    MapPoint outerEnd = new MapPoint
                    {
                        x = polyline2.paths[0][j + 1][0],
                        y = polyline2.paths[0][j + 1][1]
                    };

                    if (outerStart.x == outerEnd.x && outerStart.y == outerEnd.y)
                    {
                        continue;
                    }

                    Object HJD = intersectLineLine(innerStart, innerEnd, outerStart, outerEnd);

                    if (HJD is MapPoint || HJD.ToString() == "Coincident")
                    {
                        return true;
                    }
                }

            }

            return false;
        }

        /// <summary>
        /// 将线截取在指定的范围内
        /// </summary>
        /// <param name="p1">起点</param>
        /// <param name="p2">终点</param>
        /// <param name="extent">范围</param>
        /// <returns>交点列表</returns>
        public static List<MapPoint> clipLineExtent(MapPoint p1, MapPoint p2, Extent extent)
        {
            // The corners are pA top-left, pC top-right, pB bottom-right and pD bottom-left, with
            // ymax taken as the top.
            MapPoint pA = new MapPoint
            {
                x = extent.xmin,
                y = extent.ymax
            };
            MapPoint pB = new MapPoint
            {
                x = extent.xmax,
                y = extent.ymin
            };
            MapPoint pC = new MapPoint
            {
                x = extent.xmax,
                y = extent.ymax
            };
            MapPoint pD = new MapPoint
            {
                x = extent.xmin,
                y = extent.ymin
            };

            // Edges are tested in the order top, right, bottom, left, and the output keeps that
            // order. Example: an extent of 0–10 on both axes and a segment from (-5,5) to (15,5).
            // Top and bottom are parallel to it, right gives (10,5) and left gives (0,5), so the
            // result is [(10,5), (0,5)].
            Object[] points = new Object[]
            {
             intersectLineLine(pA,pC,p1,p2),
             intersectLineLine(pC,pB,p1,p2),
             intersectLineLine(pB,pD,p1,p2),
             intersectLineLine(pD,pA,p1,p2)
            };
            List<MapPoint> temPoints = new List<MapPoint>();

            for (int i = 0; i < points.Length; i++)
            {
                // Only crossing points are kept. A segment wholly inside the extent or lying along
                // an edge adds nothing. One through a corner yields that corner twice, since
                // adjacent edges share it inclusively.
                if (points[i] is MapPoint)
                {
                    temPoints.Add(points[i] as MapPoint);
                }
            }

            return temPoints;
        }
    }
}
