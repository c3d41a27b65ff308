/*
 * Describes one SCADA parameter by ID, name and unit, together with the lower and upper limits of
 * its range, as a data contract with an explicit namespace.
 */
using System;
using System.Runtime.Serialization;
using System.Web;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.raltetec.com/civ")]
    public class ScadaParam
    {
        [System.Runtime.Serialization.DataMember]
        public String ParamID;

        [System.Runtime.Serialization.DataMember]
        public String Name;

        [System.Runtime.Serialization.DataMember]
        public String Unit;

        /// <summary>
        /// Both limits default to 0 when unset, and nothing here checks that LowerLimit stays below
        /// UpperLimit.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public double LowerLimit;

        [System.Runtime.Serialization.DataMember]
        public double UpperLimit;

    }
}
