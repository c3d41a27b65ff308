/*
 * Serializable reply that holds a success flag, a message and a list of layer ids kept as strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.AuxDataServer.supportClasses
{
    [DataContract]
    public class GetAuxLayersResult
    {
        /// <summary>
        /// Defaults to failure with an empty message and an empty, non-null layerIds list that is
        /// ready to fill.
        /// </summary>
        public GetAuxLayersResult()
        {
            isSuccess = false;
            Msg = "";
            layerIds = new List<string>();
        }

        [DataMember(Order = 1)]
        public bool isSuccess { get; set; }

        [DataMember(Order = 2)]
        public string Msg { get; set; }

        [DataMember(Order = 3)]
        public List<string> layerIds { get; set; }
    }
}
