/*
 * Defines the data contracts the water-user service returns. Each result constructor sets the flag
 * to false and its collections to empty, so a handler that fills nothing returns a failure with
 * empty lists rather than null members.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using CityServer.DataTypes;

namespace CityServer.WaterUserServer.supportClasses
{
    [DataContract]
    public class GetWaterUserServerResult
    {

    }
    [DataContract]
    public class GetLayerDevResult
    {
        /// <summary>
        /// Order fixes member order in WCF output: success, message, then the list.
        /// </summary>
        [DataMember(Order = 1)]
        public bool success;
        [DataMember(Order = 2)]
        public string message;
        [DataMember(Order = 3)]
        public List<LayerDev> layerDevList;

        /// <summary>
        /// A non-null list lets handlers Add rows directly, and an empty result serializes as [].
        /// </summary>
        public GetLayerDevResult()
        {
            success = false;
            message = "";
            layerDevList = new List<LayerDev>();
        }
    }
    [DataContract]
    public class LayerDev
    {
        [DataMember(Order = 1)]
        public string layerName;
        [DataMember(Order = 2)]
        public string layerId;
    }

    /// <summary>
    /// Shared by several endpoints, each of which fills only some members. The OID lookup sets
    /// objects, while attribute and structure queries set fields and attributesList.
    /// </summary>
    [DataContract]
    public class GetUserInfoResult
    {
        [DataMember(Order = 1)]
        public bool success;
        [DataMember(Order = 2)]
        public string message;
        [DataMember(Order = 3)]
        public List<long> objects;
        [DataMember(Order = 4)]
        public List<string> auxDataFlds;
        [DataMember(Order = 5)]
        public List<object> attributesList;
        [DataMember(Order = 6)]
        public List<Field> fields;
        /// <summary>
        /// Empty collections ensure unused members serialize as [] and never as null.
        /// </summary>
        public GetUserInfoResult()
        {
            success = false;
            message = "";
            objects = new List<long>();
            auxDataFlds = new List<string>();
            attributesList = new List<object>();
            fields = new List<Field>();
        }
    }
    [DataContract]
    public class Attributes
    {
        [DataMember]
        public IDictionary<string, object> attributes { get; set; }
    }




    [DataContract]
    public class AuxFieldValuesResult
    {
        [DataMember(Order = 1)]
        public bool success;
        [DataMember(Order = 2)]
        public string message;
        [DataMember(Order = 3)]
        public string[] fieldValues;

        public AuxFieldValuesResult()
        {
            success = false;
            message = "";
            // fieldValues starts as null, not as an empty array, so a response without values
            // carries null.
            fieldValues = null;
        }
    }
    /// <summary>
    /// Carries only the flag, with no message member.
    /// </summary>
    [DataContract]
    public class BindUserByOneDevResult
    {
        [DataMember(Order = 1)]
        public bool success;

        public BindUserByOneDevResult()
        {
            success = false;
        }
    }
}
