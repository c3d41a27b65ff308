/*
 * A polygon geometry stored as rings, each ring a list of coordinate lists whose first two numbers
 * are read as x and y. Rings are built with addRing or read from data contract JSON, and every
 * query works on that nested list: extent scans it for bounds, contains runs an even-odd crossing
 * test over all rings, and intersects dispatches on the other geometry's type. The static
 * CalculateArea works on a separate point list and does not use rings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;
namespace CityServer.DataTypes
{
    /**
	 * 面几何对象。
	 */
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Polygon : Geometry
    {
        [DataMember(Order = 1)]
        public bool hasM { get; set; }
        [DataMember(Order = 2)]
        public bool hasZ { get; set; }
        [DataMember(Order = 3)]
        public List<List<List<double>>> rings { get; set; }
        [DataMember(Order = 4)]
        public SpatialReference spatialReference;

        /// <summary>
        /// Keeps a running minimum and maximum over every pair in every ring; points (2,3) and
        /// (5,-1) give xmin 2, ymin -1, xmax 5, ymax 3. If rings is null or holds no points, xmin
        /// and ymin stay at positive infinity and xmax and ymax at negative infinity. The extent
        /// shares this polygon's spatialReference object rather than a copy.
        /// </summary>
        public override Extent extent()
        {
            double xmin = double.PositiveInfinity;
            double ymin = double.PositiveInfinity;
            double xmax = double.NegativeInfinity;
            double ymax = double.NegativeInfinity;
            int i = 0;
            List<List<double>> ring = null;
            int j = 0;
            List<double> pair = null;
            i = rings != null ? (rings.Count - 1) : -1;
            while (i >= 0)
            {
                ring = rings[i];
                j = ring.Count - 1;
                while (j >= 0)
                {
                    pair = ring[j];
                    xmin = Math.Min(xmin, pair[0]);
                    ymin = Math.Min(ymin, pair[1]);
                    xmax = Math.Max(xmax, pair[0]);
                    ymax = Math.Max(ymax, pair[1]);
                    j--;
                }
                i--;
            }
            return new Extent() { xmin = xmin, ymin = ymin, xmax = xmax, ymax = ymax, spatialReference = this.spatialReference };
        }
        /// <summary>
        /// Turns the points into [x, y] pairs and appends them as one new ring. An empty list adds
        /// nothing, the points' own spatial references are dropped, and the ring is not closed by
        /// repeating its first point.
        /// </summary>
        public void addRing(List<MapPoint> ring)
        {
            if (ring.Count == 0)
            {
                return;
            }
            var d = new List<List<double>>();
            foreach (var item in ring)
            {
                d.Add(new List<double>{
                    item.x,item.y
                });
            }
            if (this.rings == null)
            {
                this.rings = new List<List<List<double>>>();
            }
            this.rings.Add(d);
        }
        /// <summary>
        /// Serializes with data contract JSON and reads the result back as UTF-8.
        /// </summary>
        public string toJSON()
        {
            using (var m = new MemoryStream())
            {
                #region 序列化展示json格式
                DataContractJsonSerializer json = new DataContractJsonSerializer(typeof(Polygon));
                json.WriteObject(m, this);
                // Rewinds to the start so that ReadToEnd sees the whole written document.
                m.Position = 0;

                using (StreamReader sr = new System.IO.StreamReader(m, Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
                #endregion
            }
        }
        /// <summary>
        /// Parses data contract JSON into a new polygon; members missing from the text keep their
        /// defaults, and invalid text throws.
        /// </summary>
        public static Polygon fromJSON(string jsonString)
        {
            using (var m = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                DataContractJsonSerializer jsonThree = new DataContractJsonSerializer(typeof(Polygon));
                Polygon d = (Polygon)jsonThree.ReadObject(m);
                return d;
            }
        }
        /// <summary>
        /// Runs an even-odd ray test. For each edge from vertex k to the following vertex (wrapping
        /// to 0 after the last), inside flips when the edge straddles point.y and crosses that
        /// height left of point.x. All rings share one flag, so a point in a hole inside an outer
        /// ring flips twice and ends up outside. Null rings gives false.
        /// </summary>
        public bool contains(MapPoint point)
        {
            bool inside = false;
            if (this.rings == null)
            {
                return inside;
            }
            int length;
            List<double> p;
            List<double> pPrev;
            int j = 0;
            int k;
            for (var i = 0; i < rings.Count; i++)
            {
                var pnts = rings[i];
                length = pnts.Count;
                j = 0;
                for (k = 0; k < length; k++)
                {
                    j++;
                    if (j == length)
                    {
                        j = 0;
                    }
                    p = pnts[k];
                    pPrev = pnts[j];
                    // A vertex lying exactly at point.y counts as above the ray. The straddle
                    // check also guarantees that the two y values differ, so the division never
                    // divides by zero. Example: for the square (0,0),(10,0),(10,10),(0,10) and
                    // point (5,5), edge (10,0)-(10,10) crosses at x 10, which is not left of 5,
                    // and edge (0,10)-(0,0) crosses at x 0, so inside ends true.
                    if (((p[1] < point.y && pPrev[1] >= point.y) || (pPrev[1] < point.y && p[1] >= point.y)) && (p[0] + (point.y - p[1]) / (pPrev[1] - p[1]) * (pPrev[0] - p[0]) < point.x))
                    {
                        inside = !inside;
                    }

                }
            }
            return inside;
        }
        /// <summary>
        /// Chooses by runtime type: a point goes to contains, and a polyline or polygon goes to
        /// GeomUtils.polygonIntersects. Anything else returns false, including null, since each as
        /// cast then yields null.
        /// </summary>
        public override bool intersects(Geometry geometry)
        {
            if ((geometry as MapPoint) != null)
            {
                return this.contains(geometry as MapPoint);
            }

            if ((geometry as Polyline) != null)
            {
                return GeomUtils.polygonIntersects(this, geometry as Polyline);
            }

            if ((geometry as Polygon) != null)
            {
                return GeomUtils.polygonIntersects(this, geometry as Polygon);
            }

            return false;
        }


        /// <summary>
        /// Deep copies rings level by level. Null rings and null coordinate entries stay in place,
        /// so the copy has the same shape, and every number in an entry is copied, not only x and
        /// y.
        /// </summary>
        public override Geometry Clone()
        {
            var g = new DataTypes.Polygon();
            g.hasM = this.hasM;
            g.hasZ = this.hasZ;
            if (this.rings != null)
            {
                g.rings = new List<List<List<double>>>();
                for (var i = 0; i < this.rings.Count; i++)
                {
                    if (this.rings[i] != null)
                    {
                        var path = new List<List<double>>();
                        for (var j = 0; j < this.rings[i].Count; j++)
                        {
                            if (this.rings[i][j] != null)
                            {
                                var numbers = new List<double>();
                                for (var k = 0; k < this.rings[i][j].Count; k++)
                                {
                                    numbers.Add(this.rings[i][j][k]);
                                }
                                path.Add(numbers);
                            }
                            else
                                path.Add(null);
                        }
                        g.rings.Add(path);
                    }
                    else
                    {
                        g.rings.Add(null);
                    }

                }
            }

            if (this.spatialReference != null)
                g.spatialReference = this.spatialReference.Clone();
            return g;
        }


        public override string geometryType()
        {
            return POLYGON;
        }
        /// <summary>
        /// 计算多边形的面积
        /// </summary>
        /// <param name="vectorPoints"></param>
        /// <returns></returns>
        public static System.Single CalculateArea(List<MapPoint> vectorPoints)
        {
            int i;
            int pointCount;
            double sum = 0;
      
            pointCount = vectorPoints.Count;
            // Takes the shoelace sum over consecutive points, with (i + 1) % pointCount wrapping
            // the last point back to the first, and Math.Abs makes either winding order give the
            // same result. Example: (0,0),(4,0),(4,3),(0,3) give terms 0, 12, 12, 0, a sum of 24
            // and an area of 12. An empty list skips the loop and returns 0.
            for (i = 0; i < pointCount; i++)
            {
                sum += vectorPoints[i].x * vectorPoints[(i + 1) % pointCount].y -
              vectorPoints[(i + 1) % pointCount].x * vectorPoints[i].y;
            }
            return (float)Math.Abs(0.5 * sum);
        }
    }

}
