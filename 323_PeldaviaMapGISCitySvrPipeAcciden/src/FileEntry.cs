/*
 * Data contract carrying a file's name, its raw bytes and a deletion flag; all three members are
 * serialized as data members.
 */
using System;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.PipeAccident
{
    [DataContract]
    public class FileEntry
    {
        [DataMember()]
        public String FileName { get; set; }

        [DataMember()]
        public Byte[] FileData { get; set; }

        [DataMember()]
        public Boolean IsDeleted { get; set; }
    }
}
