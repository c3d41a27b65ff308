/*
 * Declares the data contracts that the editing service returns to its clients: field descriptions
 * with their allowed values, lists of pipe network names and layers, and the column lists read
 * from point and line tables. Each result type pairs a success flag and message with payload
 * lists. The constructors start those lists empty, so an object built by server code never
 * serializes them as null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Edit
{
    /// <summary>
    /// Implementing IExtensibleDataObject keeps members that this contract does not declare in
    /// ExtensionData, so they survive a deserialize and serialize round trip.
    /// </summary>
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class FieldExt : IExtensibleDataObject
    {
        private MapGISCitySvr.Lawer.Base.MapGISField field;
        private List<string> exts;
        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

        /// <summary>
        /// This constructor runs only when server code creates the object. The data contract
        /// serializer does not call it when reading one, so a read object has only the members that
        /// were received.
        /// </summary>
        public FieldExt()
        {
            field = new Lawer.Base.MapGISField();
            exts = new List<string>();
        }

        [DataMember(Order = 0)]
        public MapGISCitySvr.Lawer.Base.MapGISField Field
        {
            get { return field; }
            set { field = value; }
        }
        [DataMember(Order = 1)]
        public string[] ValueEnum
        {
            // Each read returns a new array copied from the list, so changing that array leaves
            // the stored values unchanged. The setter copies the incoming array the same way, and
            // a null array makes the List constructor throw ArgumentNullException.
            get { return this.exts.ToArray(); }
            set { this.exts = new List<string>(value); }
        }
    }

    [DataContract]
    public class GetNetDataResult
    {
        [DataMember(Order = 1)]
        public bool success;
        [DataMember(Order = 2)]
        public string message;
        [DataMember(Order = 3)]
        public List<string> netClassNameList;

        public GetNetDataResult()
        {
            netClassNameList = new List<string>();
        }
    }

    [DataContract]
    public class GetNetInfoResult
    {
        [DataMember(Order = 1)]
        public bool success;
        [DataMember(Order = 2)]
        public string message;
        [DataMember(Order = 3)]
        public List<Layer> layerList = new List<Layer>();

        public GetNetInfoResult()
        {
            layerList = new List<Layer>();
        }
    }

    [DataContract]
    public class Field
    {
        [DataMember(Order = 1)]
        public string fieldName;
        [DataMember(Order = 2)]
        public string fieldType;

        /// <summary>
        /// The type has no parameterless constructor, but the data contract serializer does not
        /// need one because it creates instances without calling a constructor.
        /// </summary>
        public Field(string name, string type)
        {
            fieldName = name;
            fieldType = type;
        }
    }

    [DataContract]
    public class GetFileStructResult
    {
        [DataMember(Order = 1)]
        public bool success;
        [DataMember(Order = 2)]
        public string message;
        [DataMember(Order = 3)]
        public List<string> dotTypeList;
        [DataMember(Order = 4)]
        public List<string> dotFieldList;
        [DataMember(Order = 5)]
        public List<string> lineFieldList;

        public GetFileStructResult()
        {
            dotTypeList = new List<string>();
            dotFieldList = new List<string>();
            lineFieldList = new List<string>();
        }
    }

}
