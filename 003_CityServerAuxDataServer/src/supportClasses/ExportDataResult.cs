/*
 * Serializable export reply made of a success flag, a message, a fileName and a subFolder, written
 * in that Order.
 */
using System.Runtime.Serialization;

namespace CityServer.AuxDataServer.supportClasses
{
    [DataContract]
    public class ExportDataResult
    {

        [DataMember(Order = 1)]
        public bool success;

        [DataMember(Order = 2)]
        public string message;

        [DataMember(Order = 3)]
        public string fileName;

        [DataMember(Order = 4)]
        public string subFolder;

    }
}
