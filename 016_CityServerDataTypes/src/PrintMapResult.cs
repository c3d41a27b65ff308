/*
 * Result of a print job: a message, the output subfolder, an archive URL and the names of the
 * produced files.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    [DataContract(Namespace = "http://www.schemas.example/civ")]
    public class PrintMapResult
    {
        /// <summary>
        /// The list starts empty, so callers can Add without a null check.
        /// </summary>
        public PrintMapResult()
        {
            this.fileNameList = new List<string>();
        }
        /// <summary>
        /// IsSuccess has no DataMember, so it is not serialized.
        /// </summary>
        public bool IsSuccess { get; set; }
        [DataMember]
        public string Msg { get; set; }
        [DataMember]
        public string subFolder { get; set; }
        [DataMember]
        public String zipFileUrl { get; set; }
         [DataMember]
        public List<string> fileNameList { get; set; }
    }
}
