/*
 * Axis-aligned rectangle given by xmin, ymin, xmax and ymax with an optional spatial reference,
 * used both as a geometry itself and as the box other geometries are tested against. Only the four
 * bounds and spatialReference are data members, so the JSON methods round-trip just those through
 * DataContractJsonSerializer, and fromBoundingBox builds an extent from a comma-separated string.
 * intersects hands each geometry kind to its own test. Points use inclusive containment and
 * extents use comparisons on each axis. Polylines and polygons are first rejected by bounding box,
 * then each of their segments is checked, and a segment not wholly inside is clipped against this
 * box through GeomUtils.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.Serialization;//要引用这个类库
using System.Runtime.Serialization.Json;//要引用这个类库

namespace CityServer.DataTypes
{
    [DataContract(Namespace="http://www.civ-server.example/civ")]
    public class Extent : Geometry
    {
        [DataMember]
        public double xmin { get; set; }
        [DataMember]
        public double ymin { get; set; }
        [DataMember]
        public double xmax { get; set; }
        [DataMember]
        public double ymax { get; set; }
        /// <summary>
        /// A public field rather than a property; the DataMember attribute still includes it in the
        /// JSON.
        /// </summary>
        [DataMember]
        public SpatialReference spatialReference;


        /// <summary>
        /// Writes this extent into memory with DataContractJsonSerializer and decodes the bytes as
        /// UTF-8. Only data members are written, so width and height never appear in the output.
        /// </summary>
        public string toJSONString()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Extent));
                serializer.WriteObject(stream, this);
                StringBuilder builder = new StringBuilder();
                builder.Append(System.Text.Encoding.UTF8.GetString(stream.ToArray()));
                return builder.ToString();
            }
        }

        /// <summary>
        /// Serializes the same way as toJSONString and reads the bytes back as UTF-8.
        /// </summary>
        public string toJSON()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Extent));
                serializer.WriteObject(stream, this);
                // WriteObject leaves the stream position at the end; without rewinding, ReadToEnd
                // would return an empty string.
                stream.Position = 0;
                using (StreamReader reader = new StreamReader(stream, System.Text.Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Encodes the string as UTF-8 and deserializes it as an Extent; the as cast gives null if
        /// the result is some other type. A null string throws from GetBytes.
        /// </summary>
        public static Extent fromJSON(string jsonString)
        {
            using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(jsonString)))
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Extent));
                return serializer.ReadObject(stream) as Extent;
            }
        }

        /// <summary>
        /// Expects "xmin,ymin,xmax,ymax", for example "0,0,10,5", which gives width 10 and height
        /// 5. Any failure (null input, fewer than four parts, text that is not a number) is
        /// swallowed. Bounds parsed before the failure are kept and the rest stay 0. double.Parse
        /// uses the current culture's number format.
        /// </summary>
        public static Extent fromBoundingBox(string bbox)
        {
            Extent extent = new Extent();
            try
            {
                string[] vals = bbox.Split(',');
                extent.xmin = double.Parse(vals[0]);
                extent.ymin = double.Parse(vals[1]);
                extent.xmax = double.Parse(vals[2]);
                extent.ymax = double.Parse(vals[3]);
            }
            catch
            {
            }
            return extent;
        }

        /// <summary>
        /// Computed as xmax minus xmin; no ordering of the bounds is enforced, so the result can be
        /// negative.
        /// </summary>
        public double width
        {
            get { return xmax - xmin; }
        }
        public double height
        {
            get { return ymax - ymin; }
        }

        /// <summary>
        /// Midpoint of each axis, for example x from 0 to 10 gives 5. The point gets this extent's
        /// spatialReference reference, not a clone of it.
        /// </summary>
        public MapPoint center()
        {
            MapPoint centerPoint = new MapPoint();

            centerPoint.x = (xmin + xmax) / 2.0;
            centerPoint.y = (ymin + ymax) / 2.0;
            centerPoint.spatialReference = spatialReference;

            return centerPoint;
        }

        /// <summary>
        /// True when the boxes are separated on either axis. The comparisons are strict, so boxes
        /// that only touch, such as xmax 10 against another xmin 10, are not disjoint.
        /// </summary>
        public bool disjointExtent(Extent extent)
        {
            return xmax < extent.xmin || ymax < extent.ymin
                                      || xmin > extent.xmax
                                      || ymin > extent.ymax;
        }

        /// <summary>
        /// Checks the runtime type in the order MapPoint, Extent, Polyline, Polygon and uses the
        /// first that matches. Any other geometry, and null, gives false.
        /// </summary>
        public override bool intersects(Geometry geometry)
        {
            if (geometry as MapPoint != null) return containsPoint(geometry as MapPoint);
            if (geometry as Extent != null) return intersectsExtent(geometry as Extent);
            if (geometry as Polyline != null) return intersectsPolyline(geometry as Polyline);
            if (geometry as Polygon != null) return intersectsPolygon(geometry as Polygon);

            return false;
        }

        /// <summary>
        /// Bounds are inclusive, so a point on an edge or a corner counts as contained; a null
        /// point gives false.
        /// </summary>
        public bool containsPoint(MapPoint mapPoint)
        {
            if (mapPoint == null) return false;
            return (mapPoint.x >= xmin) && (mapPoint.x <= xmax) && (mapPoint.y >= ymin) && (mapPoint.y <= ymax);
        }

        /// <summary>
        /// Reads x from index 0 and y from index 1, the coordinate layout used in paths and rings;
        /// a list with fewer than two entries throws.
        /// </summary>
        public bool containsPoint(List<double> mapPoint)
        {
            if (mapPoint == null) return false;
            return (mapPoint[0] >= xmin) && (mapPoint[0] <= xmax) && (mapPoint[1] >= ymin) && (mapPoint[1] <= ymax);
        }

        /// <summary>
        /// Mirrors disjointExtent: boxes sharing only an edge or a corner intersect. A null extent
        /// throws.
        /// </summary>
        public bool intersectsExtent(Extent extent)
        {
            //Determine if maximum or minimum x or y is outside or either extent
            if (extent.xmax < this.xmin)
                return false;
            if (extent.xmin > this.xmax)
                return false;
            if (extent.ymin > this.ymax)
                return false;
            if (extent.ymax < this.ymin)
                return false;

            return true;
        }

        /// <summary>
        /// Finds whether any segment of the polyline touches this extent, stopping at the first
        /// hit.
        /// </summary>
        public bool intersectsPolyline(Polyline param) 
        {
            bool bIntersect = false;
            List<List<List<double>>> paths;
            List<double> p1;
            List<double> p2;
            int i, j;

            // Quick rejection: if the polyline's own bounding extent is disjoint from this one, no
            // segment can reach it.
            if (!disjointExtent(param.extent()))
            {
                // Null paths are treated as an empty set of paths, giving false.
                paths = param.paths != null ? param.paths : new List<List<List<double>>>();
                j = paths.Count - 1;
                for (; j >= 0; j--)
                {
                    List<List<double>> point = paths[j];
                    // Each path is walked backwards, starting with the last vertex paired with the
                    // one before it.
                    p2 = point[point.Count - 1];
                    for (i = point.Count - 2; i >= 0; i--)
                    {
                        p1 = point[i];
                        // Repeated vertices form zero-length segments and are skipped; p2 still
                        // advances at the end of the loop.
                        if (p1[0] != p2[0] || p1[1] != p2[1])
                        {
                            //如果点都在此Extent内
                            if (containsPoint(p2) && containsPoint(p1))
                            {
                                bIntersect = true;
                            }
                            else
                            {//两点中有一个在Extent外
                                // At least one end lies outside, so the segment is clipped against
                                // the box to see whether any part of it enters.
                                bIntersect = checkForEachLineSegment(p2, p1);
                            }
                            if (bIntersect)
                            {
                                break;
                            }
                        }
                        // Moves the pair back one vertex, so the next segment runs from p1 to the
                        // vertex before it.
                        p2 = p1;
                    }
                    if (bIntersect)
                    {
                        break;
                    }
                }
            }

            return bIntersect;
        }

        /// <summary>
        /// Tests in three stages and stops at the first hit. First the bounding extents must not be
        /// disjoint. Next, if any corner of this extent lies inside the polygon, they intersect,
        /// which covers an extent lying wholly inside the polygon. Last, every ring edge is checked
        /// the same way as a polyline segment, which covers a polygon lying wholly inside the
        /// extent or crossing its edges.
        /// </summary>
        public bool intersectsPolygon(Polygon param) {
            bool bIntersect = false;
            MapPoint[] pts;
            MapPoint pt;
            int i, j;
            List<List<List<double>>> rings;
            int count;
            List<double> p1;
            List<double> p2;
            List<List<double>> points;
            if (!disjointExtent(param.extent()))
            {
                // Corners in the order (xmin,ymin), (xmax,ymin), (xmax,ymax), (xmin,ymax); they
                // carry no spatial reference.
                pts = new MapPoint[4];
                pts[0] = new MapPoint() { x = xmin, y = ymin };
                pts[1] = new MapPoint() { x = xmax, y = ymin };
                pts[2] = new MapPoint() { x = xmax, y = ymax };
                pts[3] = new MapPoint() { x = xmin, y = ymax };
                //求这个Extent的多边形
                for (i = 3; i >= 0; --i)
                {
                    pt = pts[i];
                    // Containment of each corner is decided by the polygon's own contains method.
                    if (param.contains(pt))
                    {
                        bIntersect = true;
                    }
                    if (bIntersect)
                    {
                        break;
                    }
                }
                //求本体的Extent多边形
                if (!bIntersect)
                {
                    // Null rings count as none, so only the corner test can give a hit.
                    rings = param.rings != null ? param.rings : new List<List<List<double>>>();
                    count = rings.Count;
                    for (j = rings.Count - 1; j >= 0; j--)
                    {
                        points = rings[j];
                        p2 = points[points.Count - 1];
                        for (i = points.Count - 2; i >= 0; i--)
                        {
                            p1 = points[i];
                            // Zero-length edges from repeated vertices are skipped, as in the
                            // polyline test.
                            if (p1[0] != p2[0] || p1[1] != p2[1])
                            {
                                if (containsPoint(p2) && containsPoint(p1))
                                {
                                    bIntersect = true;
                                }
                                else
                                {
                                    // Only reached when an edge is not wholly inside the extent;
                                    // clipping decides whether part of it crosses the box.
                                    bIntersect = checkForEachLineSegment(p2, p1);
                                }
                                if (bIntersect)
                                {
                                    break;
                                }
                            }
                            p2 = p1;
                        }
                        if (bIntersect)
                        {
                            break;
                        }
                    }
                }
            }

            return bIntersect;
        }

        /// <summary>
        /// Converts the [x, y] lists into MapPoints for the clipping overload; the points are
        /// passed on in the order received.
        /// </summary>
        private bool checkForEachLineSegment(List<double> PointIn, List<double> pPointOut)
        {
            MapPoint p1 = new MapPoint() { x = PointIn[0], y = PointIn[1] };
            MapPoint p2 = new MapPoint() { x = pPointOut[0], y = pPointOut[1] };

            return checkForEachLineSegment(p1, p2);
        }

        private bool checkForEachLineSegment(MapPoint PointIn, MapPoint pPointOut)
        {
            // GeomUtils.clipLineExtent gives the points of the segment that fall within this
            // extent; an empty list means it misses the box.
            List<MapPoint> clipPts = GeomUtils.clipLineExtent(PointIn, pPointOut, this);
            if (clipPts.Count == 0)
                return false;
            // Both a single clipped point and longer results return true, so any non-empty clip
            // counts as intersecting.
            if (clipPts.Count == 1)
                return true;

            return true;
        }

        /// <summary>
        /// Copies the four bounds and clones the spatial reference when present, so the copy gets
        /// its own spatial reference object.
        /// </summary>
        public override Geometry Clone()
        {
            Extent e = new Extent();
            e.xmin = this.xmin;
            e.ymin = this.ymin;
            e.xmax = this.xmax;
            e.ymax = this.ymax;
            if (this.spatialReference != null)
                e.spatialReference = this.spatialReference.Clone();
            return e;
        }

        /// <summary>
        /// Reports the envelope type name held in the EXTENT constant.
        /// </summary>
        public override string geometryType()
        {
            return EXTENT;
        }
    }
}
