/*
 * Keeps a dictionary of string pairs and exposes it to data-contract serialization as a single
 * text property. The setter parses flat "key:value;key:value" text into the dictionary and
 * replaces what was there; the getter writes the dictionary back in the same form.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class ExportFilterLayerDefs:IExtensibleDataObject
    {
        #region 字段
        Dictionary<string, string> filterConDic;
        #endregion

        #region 构造函数
        public ExportFilterLayerDefs()
        {
            filterConDic = new Dictionary<string, string>();
        }
        #endregion

        #region
        [DataMember]
        public string Serialization
        {
            set
            {

                // All three separators are treated alike, so "0:a;1:b" and "0,a,1,b" both give the
                // tokens 0, a, 1, b, which are then paired in order; a value that itself contains
                // ',' or ':' is split as well.
                string[] strs = value.Split(';', ',', ':');
                if (filterConDic == null)
                {
                    filterConDic = new Dictionary<string, string>();
                }
                filterConDic.Clear();
                // Steps two tokens at a time and stops before a lone last token, so an odd token
                // count drops the final one; a repeated key makes Dictionary.Add throw.
                for (int i = 0; i < strs.Length - 1; i =i+2)
                {
                    if (i + 1 >= strs.Length)
                    {
                        break;
                    }
                    filterConDic.Add(strs[i], strs[i+1]);
                }
            }
            get
            {
                string layerByCon = "";
                foreach (KeyValuePair<string, string> kvpair in filterConDic)
                {
                    layerByCon += (kvpair.Key + ":" + kvpair.Value);
                    layerByCon += ";";
                }
                if (layerByCon.Length > 2)
                {
                    // Drops the trailing ';', so the pairs (0,a) and (1,b) come out as "0:a;1:b";
                    // an empty dictionary gives "".
                    layerByCon = layerByCon.Substring(0, layerByCon.Length-1);
                }
                return layerByCon;
            }
        }
        #endregion

    #region  IExtensibleDataObject 成员

        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

    #endregion
}
}
