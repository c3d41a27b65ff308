/*
 * Serializable attribute reply made of success and message, then lists of long ids, auxDataFlds
 * names, attribute values and Field definitions, written in Order 1 to 6.
 */
using System;
using System.Collections.Generic;
using CityServer.DataTypes;
using System.Runtime.Serialization;

namespace CityServer.AuxDataServer.supportClasses
{
    [DataContract]
    public class GetAuxAttByAuxIDsResult
    {
        /// <summary>
        /// Every list starts empty rather than null, so callers may add to it directly and a failed
        /// reply still carries empty lists.
        /// </summary>
        public GetAuxAttByAuxIDsResult() {
            success = false;
            message = "";
            objects = new List<long>();
            auxDataFlds = new List<string>();
            attributesList = new List<Object>();
            fields = new List<Field>();
        }

        [DataMember(Order = 1)]
        public bool success;

        [DataMember(Order = 2)]
        public string message;

        [DataMember(Order = 3)]
        public List<long> objects;

        [DataMember(Order = 4)]
        public List<string> auxDataFlds;

        /// <summary>
        /// Elements are typed as Object, so anything stored here must itself be serializable.
        /// </summary>
        [DataMember(Order = 5)]
        public List<Object> attributesList;

        [DataMember(Order = 6)]
        public List<Field> fields;
    }
}
