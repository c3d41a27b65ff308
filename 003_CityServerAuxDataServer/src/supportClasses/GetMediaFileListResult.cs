/*
 * Serializable media reply made of a success flag, a message, a flat MediaFile list and a list of
 * items, where each item pairs a className with its own MediaFile list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CityServer.DataTypes;

namespace CityServer.AuxDataServer.supportClasses
{
    [DataContract]
    public class GetMediaFileListResult
    {
        [DataMember(Order = 1)]
        public bool success;

        [DataMember(Order = 2)]
        public string message;

        [DataMember(Order = 3)]
        public List<MediaFile> mediaFileList;

        [DataMember(Order = 4)]
        public List<GetMediaFileListResultItem> items;

        /// <summary>
        /// Both lists start empty, so either shape can be filled without null checks.
        /// </summary>
        public GetMediaFileListResult() {
            success = false;
            message = "";
            mediaFileList = new List<MediaFile>();
            items = new List<GetMediaFileListResultItem>();
        }
    }
}
