/*
 * Abstract base for the geometry types. Its KnownType list lets the data-contract serializer read
 * and write a Geometry-typed member as a point, multipoint, polyline, polygon or envelope. Each
 * instance starts with a default SpatialReference, holds its type name as an enum, and exposes a
 * change event that subclasses raise from their setters.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// Geometry of MapGIS Web Service
    /// </summary>
    [DataContract]
    [KnownType(typeof(MultiPoint))]
    [KnownType(typeof(Polygon))]
    [KnownType(typeof(Polyline))]
    [KnownType(typeof(Envelope))]
    [KnownType(typeof(MapPoint))]
    public abstract class Geometry
    {
        private SpatialReference spatialreference = null;
        private GeometryTypeEnum geometryType = default(GeometryTypeEnum);

        internal Geometry()
        {
            spatialreference = new SpatialReference();
        }

        /// <summary>
        /// SpatialReference
        /// </summary>
        [DataMember(Name = "spatialReference")]
        public SpatialReference SpatialReference
        {
            get { return spatialreference; }
            set { spatialreference = value; }
        }

        /// <summary>
        /// geometry type
        /// </summary>
        public string GeomtryType
        {
            get { return geometryType.ToString(); }
            // Parsing is case-sensitive, and a name that is not a GeometryTypeEnum member throws
            // ArgumentException. The type is not a data member, so each subclass constructor sets
            // it instead.
            set { geometryType = (GeometryTypeEnum)Enum.Parse(typeof(GeometryTypeEnum), value, false); }
        }

        /// <summary>
        /// bounding envelope of the geometry
        /// </summary>
        public abstract Envelope Extent { get; }

        internal event EventHandler GeometryChanged;

        /// <summary>
        /// emit event
        /// </summary>
        protected internal void raiseGeometryChanged()
        {
            // Does nothing when there are no subscribers.
            if (this.GeometryChanged != null)
            {
                this.GeometryChanged(this, new EventArgs());
            }
        }
    }
}
