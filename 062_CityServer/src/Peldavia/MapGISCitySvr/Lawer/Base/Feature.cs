/*
 * Data-contract types for a feature, made up of its attribute set and its geometry. Feature
 * exposes the same Attributes object under two property names, and only the lowercase one is a
 * data member. Its geometry is serialized polymorphically through the known types declared on
 * Geometry. Attributes keeps a string dictionary and serializes it as one flattened string under
 * the member name ID, with the ID value first and the remaining pairs after it. Its setter ignores
 * input, so the dictionary is not rebuilt on deserialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// Feature
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/civ")]
    public class Feature : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        //属性列表
        private Attributes atts = new Attributes();
        //空间信息
        private Geometry geometry0 = null;

        public Feature()
        {
        }


        /// <summary>
        /// 属性列表
        /// </summary>
        public Attributes Attributes
        {
            // Uses the same backing field as the lowercase attributes property, so setting either
            // one replaces the object both return.
            get { return atts; }
            set { atts = value; }
        }

        /// <summary>
        /// 属性列表
        /// </summary>
        [DataMember(Order = 0, Name = "attributes")]
        public Attributes attributes
        {
            get { return atts; }
            set { atts = value; }
        }

        
        /// <summary>
        /// Geometry
        /// </summary>
        [DataMember(Order = 1, Name = "geometry")]
        public Geometry GeomTry
        {
            get { return geometry0; }
            set { geometry0 = value; }
        }
    }



    /// <summary>
    /// Attributes
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/civ")]
    public class Attributes : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        //属性列表
        private Dictionary<string, string> atts = new Dictionary<string, string>();

        public Attributes()
        {
        }


        /// <summary>
        /// 属性列表
        /// </summary>
        public Dictionary<string, string> Atts
        {
            get { return atts; }
            set { atts = value; }
        }

        /// <summary>
        /// 属性列表
        /// </summary>
        [DataMember(Order = 0, Name = "ID")]
        private string attributes
        {
            get
            {
                if (atts == null || atts.Count < 1)
                {
                    return null;
                }
                else
                {
                    // Works on a copy so that removing ID here leaves the stored dictionary
                    // intact.
                    Dictionary<string, string> soreAtts = new Dictionary<string, string>(atts);
                    
                    string strpkattr = "";
                    if (soreAtts.ContainsKey("ID"))
                    {
                        strpkattr = soreAtts["ID"] + "\",";
                        soreAtts.Remove("ID");
                    }
                    else
                    {
                        // Without an ID key, a dash takes the leading position.
                        strpkattr = "-\",";
                    }

                    //首先拼接字段值
                    string strOther = "";
                    // The remaining pairs follow the dictionary's enumeration order.
                    foreach (KeyValuePair<string, string> att in soreAtts)
                    {
                        //拼接上键
                        strOther += "\"";
                        strOther += att.Key;
                        strOther += "\":\"";

                        //拼接上值
                        strOther += att.Value;
                        strOther += "\",";
                    }
                    //去除尾巴上的两个字符（否则最后会多出来个引号）
                    if (strOther.Length > 0)
                    {
                        // Trims the last comma and quote; for example, {ID: 7, NAME: Park} gives
                        // 7","NAME":"Park.
                        strOther = strOther.Remove(strOther.Length - 1, 1);
                        strOther = strOther.Remove(strOther.Length - 1, 1);
                    }
                    else
                    {
                        // When ID is the only key, drops the quote and comma after its value, so
                        // {ID: 7} gives 7.
                        strpkattr = strpkattr.Remove(strpkattr.Length - 2, 2);
                    }


                    string returnValue = strpkattr + strOther;

                    return returnValue;
                }
            }
            set
            {}
        }
    }
}
