/*
 * Serializable description of one media file: its names, uploader, description, size, devOid,
 * geometry type and Geometry, store names and upload date.
 */
using System.Runtime.Serialization;
using CityServer.DataTypes;

namespace CityServer.AuxDataServer.supportClasses
{
    [DataContract]
    public class MediaFile
    {
        [DataMember(Order = 1)]
        public string fileName;

        [DataMember(Order = 2)]
        public string uploadUserName;

        [DataMember(Order = 3)]
        public string descript;

        /// <summary>
        /// The size is carried as a string, so no numeric format is enforced here.
        /// </summary>
        [DataMember(Order = 4)]
        public string fileSize;

        [DataMember(Order = 5)]
        public string devOid;

        [DataMember(Order = 6)]
        public string geometryType;

        /// <summary>
        /// Fields and properties are mixed; each one is serialized because it carries DataMember,
        /// in Order 1 to 10.
        /// </summary>
        [DataMember(Order = 7)]
        public Geometry geometry { get; set; }

        [DataMember(Order = 8)]
        public string storeName { get; set; }

        [DataMember(Order = 9)]
        public string storeFileName { get; set; }

        [DataMember(Order = 10)]
        public string uploadDate { get; set; }
    }
}
