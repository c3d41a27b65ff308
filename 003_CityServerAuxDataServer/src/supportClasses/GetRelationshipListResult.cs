/*
 * Plain holder that pairs a layer's name and id with its Relationship list; relationships is not
 * initialized and starts null.
 */
using System.Collections.Generic;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using System.ServiceModel;
using CityServer.Lawer;

namespace CityServer.AuxDataServer.supportClasses
{
    public class GetRelationshipListResult
    {
        public string layerName;
        public int layerId;
        public List<Relationship> relationships;
    }
}
