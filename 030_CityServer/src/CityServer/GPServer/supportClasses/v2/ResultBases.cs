/*
 * Holds two serializable result types that pair a success flag and a message with a payload; each
 * constructor starts in a failed state with empty strings and an empty list, so an unfilled result
 * serializes as a failure without null fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CityServer.DataTypes;
using NetServ.Net.Json;

namespace CityServer.GPServer.supportClasses.v2
{

    [DataContract]
    public class SXUserIdsResult
    {
        [DataMember(Order = 0)]
        public bool IsSuccess;
        [DataMember(Order = 1)]
        public string Msg;
        [DataMember(Order = 2)]
        public string IDs;
        public SXUserIdsResult()
        {
            IsSuccess = false;
            Msg = "";
            IDs = "";
        }
    }

    [DataContract]
    public class SXUserInfosResult
    {
        [DataMember(Order = 0)]
        public bool IsSuccess;
        [DataMember(Order = 1)]
        public string Msg;
        [DataMember(Order = 2)]
        public List<Dictionary<string, string>> UserInfos;
        [DataMember(Order = 3)]
        public string ExportURL;
        public SXUserInfosResult()
        {
            IsSuccess = false;
            Msg = "";
            // Each dictionary is one record mapping string keys to string values.
            UserInfos=new List<Dictionary<string, string>>();
            ExportURL = "";
        }
    }

}
