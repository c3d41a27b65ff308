/*
 * Serializable tag record that links an integer id with its equipment, station and parameter
 * objects.
 */
namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    using CityServer.Lawer;
    using CityServer.IntegratedServer.GarteRel.supportClasses;
    using System.Runtime.Serialization;

    [DataContract(Namespace="http://www.vendor.example/civ")]
    public class ScadaTag
    {

        public ScadaTag()
        {
        }

        [DataMember]
        public int TagID;
        /// <summary>
        /// Field initializers give a newly constructed tag non-null sub-objects.
        /// </summary>
        [DataMember]
        public Equipment Equipment = new Equipment();
        [DataMember]
        public ScadaStation Station = new ScadaStation();
        [DataMember]
        public ScadaParam Param = new ScadaParam();
    }
}
