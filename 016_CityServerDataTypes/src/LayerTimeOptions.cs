/*
 * Per-layer time settings, identified by layerId. Clone copies all five members into a new object,
 * and because each member is a value type or string, the copy is fully independent.
 */
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    [DataContract(
        Namespace = "http://www.gisvendor.example/civ"
        )]
    public class LayerTimeOptions
    {
        [DataMember]
        public int layerId { get; set; }

        [DataMember]
        public bool timeDataCumulative { get; set; }

        /// <summary>
        /// timeOffset is a plain long count; its unit is given separately by the timeOffsetUnits
        /// string.
        /// </summary>
        [DataMember]
        public long timeOffset { get; set; }

        [DataMember]
        public string timeOffsetUnits { get; set; }

        [DataMember]
        public bool useTime { get; set; }

        public LayerTimeOptions Clone()
        {
            LayerTimeOptions layerTimeOptions = new LayerTimeOptions();

            layerTimeOptions.layerId = this.layerId;

            layerTimeOptions.timeDataCumulative = this.timeDataCumulative;

            layerTimeOptions.timeOffset = this.timeOffset;

            layerTimeOptions.timeOffsetUnits = this.timeOffsetUnits;

            layerTimeOptions.useTime = this.useTime;

            return layerTimeOptions;
        }
    }
}
