/*
 * A line geometry stored as paths, each path a list of coordinate lists read as x then y. Paths
 * come from addPath or from data contract JSON, which writes hasM, hasZ, paths and
 * spatialReference in that Order. extent and Clone walk the same nested lists the way the polygon
 * versions do, and geometryType reports POLYLINE.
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
	 * 线几何对象。
	 */
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Polyline : Geometry
    {
        [DataMember(Order = 1)]
        public bool hasM { get; set; }
        [DataMember(Order = 2)]
        public bool hasZ { get; set; }
        [DataMember(Order = 3)]
        public List<List<List<double>>> paths { get; set; }
        [DataMember(Order = 4)]
        public SpatialReference spatialReference;

        /// <summary>
        /// Writes data contract JSON and reads it back as UTF-8.
        /// </summary>
        public string ToJSON()
        {
            using (var m = new MemoryStream())
            {
                #region 序列化展示json格式
                DataContractJsonSerializer json = new DataContractJsonSerializer(typeof(Polyline));
                json.WriteObject(m, this);
                // Rewinds before reading; otherwise ReadToEnd would start at the end and return an
                // empty string.
                m.Position = 0;

                using (StreamReader sr = new System.IO.StreamReader(m, Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
                #endregion
            }
        }
        /// <summary>
        /// Parses data contract JSON into a new polyline; members missing from the text keep their
        /// defaults, and invalid text throws.
        /// </summary>
        public static Polyline fromJSON(string jsonString)
        {
            using (var m = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                DataContractJsonSerializer jsonThree = new DataContractJsonSerializer(typeof(Polyline));
                Polyline d = (Polyline)jsonThree.ReadObject(m);
                return d;
            }
        }

        /// <summary>
        /// Deep copies paths level by level, keeping null paths and null coordinate entries in
        /// place and copying every number of each entry. spatialReference goes through its own
        /// Clone, and a null one stays null.
        /// </summary>
        public override Geometry Clone()
        {
            var g = new DataTypes.Polyline();
            g.hasM = this.hasM;
            g.hasZ = this.hasZ;
            if (this.paths != null)
            {
                g.paths = new List<List<List<double>>>();
                for (var i = 0; i < this.paths.Count; i++)
                {
                    if (this.paths[i] != null)
                    {
                        var path = new List<List<double>>();
                        for (var j = 0; j < this.paths[i].Count; j++)
                        {
                            if (this.paths[i][j] != null)
                            {
                                var numbers = new List<double>();
                                for (var k = 0; k < this.paths[i][j].Count; k++)
                                {
                                    numbers.Add(this.paths[i][j][k]);
                                }
                                path.Add(numbers);
                            }
                            else
                                path.Add(null);
                        }
                        g.paths.Add(path);
                    }
                    else
                    {
                        g.paths.Add(null);
                    }

                }
            }

            if (this.spatialReference != null)
                g.spatialReference = this.spatialReference.Clone();
            return g;
        }
        /// <summary>
        /// Scans every path backwards, keeping running minima and maxima; paths (0,0),(3,4) and
        /// (-2,1) give xmin -2, ymin 0, xmax 3, ymax 4. With no paths the minima stay at positive
        /// infinity and the maxima at negative infinity. The result shares spatialReference with
        /// this line.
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
            int numRings = 0;
            List<double> pair = null;

            numRings = this.paths != null ? this.paths.Count : 0;

            i = this.paths != null ? (this.paths.Count - 1) : -1;
            while (i >= 0)
            {
                ring = this.paths[i];
                j = ring.Count - 1;
                while (j >= 0)
                {
                    pair = ring[j];
                    xmin = Math.Min(xmin, pair[0]);
                    ymin = Math.Min(ymin, pair[1]);
                    xmax = Math.Max(xmax, pair[0]);
                    ymax = Math.Max(ymax, pair[1]);
                    j -= 1;
                }
                i -= 1;
            }
            return new Extent() { xmin = xmin, ymin = ymin, xmax = xmax, ymax = ymax, spatialReference = this.spatialReference };
        }
        /// <summary>
        /// Appends the points as one new path of [x, y] pairs, creating paths on first use. An
        /// empty list adds nothing, and each point's own spatial reference is dropped.
        /// </summary>
        public void addPath(List<MapPoint> path)
        {
            if (path.Count == 0)
            {
                return;
            }
            var d = new List<List<double>>();
            foreach (var item in path)
            {
                d.Add(new List<double>{
                    item.x,item.y
                });
            }
            if (this.paths == null)
            {
                this.paths = new List<List<List<double>>>();
            }
            this.paths.Add(d);
        }
        public override string geometryType()
        {
            return POLYLINE;
        }
    }
}
