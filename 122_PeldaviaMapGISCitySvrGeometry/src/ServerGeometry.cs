/*
 * Abstract data contract base for a geometry payload. It holds a list of Polyline values that is
 * serialized as geometries, and it names GeometryPath as a known type for the serializer.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.GeoMethod;
using System.Configuration;  //ConfigurationManager命名空间还要using上System.Configuration
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using LBase;
using System.ServiceModel.Activation;

namespace Peldavia.MapGISCitySvr.Geometry
{
    [DataContract]
    [KnownType(typeof(GeometryPath))]
    public abstract class ServerGeometry
    {
        private string Type;
        private List<Lawer.Base.Polyline> geometrypath ;
        public ServerGeometry()
        {
            // Starts empty on direct construction; a deserialized instance skips this constructor.
            geometrypath = new List<Peldavia.MapGISCitySvr.Lawer.Base.Polyline>();
        }
        /// <summary>
        /// Not a DataMember, so geometryType is dropped on serialization and only the geometries
        /// list is written.
        /// </summary>
        public string geometryType 
        {
            get { return Type; }
            set { Type = value; }
        }
        [DataMember(Order = 0)]
        public List<Lawer.Base.Polyline> geometries
        {
            get { return geometrypath ; }
            set { geometrypath = value; }
        }
    }
}
