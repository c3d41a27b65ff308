/*
 * Generic row result contracts: HighFloorREST turns each DataTable row into an RtnRcdInfo holding
 * one FiledInfo per column.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxroTia
{
    [DataContract]
    public class RtnRcdInfo
    {
        public RtnRcdInfo()
        {
            // The list starts empty so rows can be added without a null check.
            FildInfoList = new List<FiledInfo>();
        }

        [DataMember(Order = 1)]
        public List<FiledInfo> FildInfoList { get; set; }
    }

    [DataContract]
    public class FiledInfo
    {
        public FiledInfo()
        {
            // Fields default to empty strings rather than null until set.
            FiledName = string.Empty;
            FiledVal = string.Empty;
        }

        [DataMember(Order = 1)]
        public string FiledName { get; set; }

        [DataMember(Order = 2)]
        public string FiledVal { get; set; }
    }
}
