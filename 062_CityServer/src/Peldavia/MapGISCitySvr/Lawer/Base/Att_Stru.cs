/*
 * Holds a list of field descriptions and exposes them to a data-contract serializer only as one
 * derived string, fieldAliases, built from each field's Name and Alias. The public Fields array is
 * not a data member, so it is left out of the serialized form. The string's setter discards
 * whatever is read back, so deserialization never rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// Att_Stru
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/civ")]
    public class Att_Stru : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        //字段列表
        private List<MapGISField> fields = new List<MapGISField>();

        public Att_Stru()
        {
        }


        /// <summary>
        /// 字段列表
        /// </summary>
        public MapGISField[] Fields
        {
            // Returns a new array on each call, so changing the returned array leaves the stored
            // list unchanged.
            get { return fields.ToArray(); }

            // Copies the given array into a fresh list, so later edits to the caller's array are
            // not seen here.
            set { fields = new List<MapGISField>(value); }
        }

        /// <summary>
        /// 字段列表
        /// </summary>
        [DataMember(Order = 0, Name = "fieldAliases")]
        private string fieldAliases
        {
            get
            {
                if (fields == null || fields.Count < 1)
                {
                    return null;
                }
                else
                {
                    //首先拼接字段值
                    string strPk = "ID\":\"ID\",";
                    string strOther = "";
                    for (int i = 0; i < fields.Count; i++)
                    {

                        if (fields[i].Name == "ID")
                        {
                            continue;
                        }

                        //拼接上键
                        strOther += "\"";
                        strOther += fields[i].Name;
                        strOther += "\":\"";

                        //拼接上值
                        strOther += fields[i].Alias;
                        strOther += "\",";
                    }
                    // When ID is the only field, the prefix itself becomes the text that is
                    // trimmed below.
                    if (strOther.Length == 0)
                    {
                        strOther = strPk;
                        strPk = "";
                    }
                    //去除尾巴上的两个字符（否则最后会多出来个引号）
                    strOther = strOther.Remove(strOther.Length - 1, 1);      
                    strOther = strOther.Remove(strOther.Length - 1, 1);
                    

                    string returnValue = strPk + strOther;

                    return returnValue;
                }
            }
            set
            {}
        }
    }
}
