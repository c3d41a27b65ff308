/*
 * Groups MediaFile entries under one className for the items list of GetMediaFileListResult.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.AuxDataServer.supportClasses
{
    [DataContract]
    public class GetMediaFileListResultItem
    {
        [DataMember(Order = 1)]
        public string className;

        [DataMember(Order = 2)]
        public List<MediaFile> mediaFileList;

        /// <summary>
        /// className starts as an empty string and the list starts empty, never null.
        /// </summary>
        public GetMediaFileListResultItem() {
            className = "";
            mediaFileList = new List<MediaFile>();
        }
    }
}
