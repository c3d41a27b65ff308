/*
 * Point geometry backed by a System.Windows.Point, with NaN coordinates meaning unset. Its X and Y
 * setters raise GeometryChanged only when the value actually changes. Its equality, text form,
 * clone and extent all use the spatial reference from the base class.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using System.Globalization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// MapPoint
    /// </summary>
    [DataContract(Name = "point")]
    public class MapPoint : Geometry, IEquatable<MapPoint>
    {
        /// <summary>
        /// This is a struct field, so the setters below change its coordinates in place.
        /// </summary>
        private Point coordinate;

        /// <summary>
        /// default constructor
        /// </summary>
        public MapPoint()
            : this(double.NaN, double.NaN)
        {
            GeomtryType = "Point";
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public MapPoint(double x, double y)
            : this(x, y, null)
        {
            GeomtryType = "Point";
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="sref"></param>
        public MapPoint(double X, double Y, SpatialReference sref)
        {
            coordinate = new Point(X, Y);
            // A null reference keeps the default SpatialReference created by the Geometry
            // constructor rather than clearing it.
            if (sref != null)
            {
                this.SpatialReference = sref;
            }
            GeomtryType = "Point";
        }

        /// <summary>
        /// Point equals
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(MapPoint other)
        {
            if (other == null)
                return false;
            // Points with mismatched references are unequal even at the same coordinates, and NaN
            // coordinates never compare equal.
            if (!SpatialReference.AreEqual(this.SpatialReference, other.SpatialReference, true))
            {
                return false;
            }
            return this.X == other.X && this.Y == other.Y;
        }

        public override string ToString()
        {
            // The WKID part appears whenever a reference object exists, including the default one.
            if (this.SpatialReference != null)
            {
                return String.Format(CultureInfo.InvariantCulture, "Point[X={0}, Y={1}, WKID={2}]", this.X, this.Y, this.SpatialReference.ReferenceID);
            }
            return String.Format(CultureInfo.InvariantCulture, "Point[X={0}, Y={1}]", this.X, this.Y);
        }

        public MapPoint Clone()
        {
            // The clone gets a new SpatialReference built from the same ReferenceID rather than
            // sharing the object.
            return new MapPoint(this.X,this.Y,new SpatialReference(this.SpatialReference.ReferenceID));
        }


        /// <summary>
        /// 获取该点对象的范围矩形
        /// </summary>
        public override Envelope Extent
        {
            get
            {
                // A point with either coordinate unset has no extent. Otherwise the result is a
                // zero-size envelope at the point that shares this point's SpatialReference
                // object.
                if (Double.IsNaN(X) || Double.IsNaN(Y))
                    return null;
                Envelope ret = new Envelope();
                ret.XMin = X;
                ret.XMax = X;
                ret.YMin = Y;
                ret.YMax = Y;
                ret.SpatialReference = this.SpatialReference;
                return ret;
            }
        }

        /// <summary>
        /// X coordinate
        /// </summary>
        [DataMember(Order = 0, Name = "x")]
        public double X
        {
            get { return coordinate.X; }
            set 
            {
                // Since NaN is never equal to NaN, assigning NaN to an unset coordinate still
                // counts as a change and raises the event.
                if (coordinate.X != value)
                {
                    coordinate.X = value;
                    raiseGeometryChanged();
                }
            }
        }

        /// <summary>
        /// Y coordinate
        /// </summary>
        [DataMember(Order = 1, Name = "y")]
        public double Y
        {
            get { return coordinate.Y; }
            set
            {
                if (coordinate.Y != value)
                {
                    coordinate.Y = value;
                    raiseGeometryChanged();
                }
            }
        }
    }
}
