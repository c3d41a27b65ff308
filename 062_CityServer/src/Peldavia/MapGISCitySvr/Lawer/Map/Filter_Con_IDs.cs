/*
 * Carries a list of integer IDs as one comma-separated string on the wire. Setting IDs rebuilds
 * the list, reading it joins the list, and ListIDs hands out an array copy. Creating ids both in
 * the constructor and before deserialization keeps ListIDs usable even when the data holds no IDs
 * member.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    /// <summary>
    /// 实体主键ID的集合的传输实体
    /// 仅用于客户端键值对为dataid形式，或者是FEATUREID=形式；
    /// 特别不要用在 FEATUREID>这种情形下，对于服务端的方法，会将这些值，统一替换成空，故
    /// 没有办法处理 这种情况
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/civ")]
    public class Filter_Con_IDs : IExtensibleDataObject
    {
        private List<int> ids ;
        public ExtensionDataObject ExtensionData { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public Filter_Con_IDs()
        {
            ids = new List<int>();
        }

        /// <summary>
        /// DataContractSerializer skips constructors, so this creates ids before members are read;
        /// without it, a message lacking IDs would leave ids null.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            ids = new List<int>();
        }

        [DataMember(Order = 0)]
        public string IDs
        {
            get
            {
                string ids_str = string.Empty;
                foreach (var item in ids)
                {
                    // Zero and negative IDs are dropped, e.g. ids [3, 0, -2, 5] reads as "3,5".
                    if (item < 1)
                        continue;
                    if (!string.IsNullOrEmpty(ids_str))
                        ids_str += ",";
                    ids_str += item.ToString();
                }
                return ids_str;
            }
            set
            {
                // Empty tokens are removed, so "1,,2," gives [1, 2]. A non-numeric token makes
                // Convert.ToInt32 throw, leaving ids holding the tokens parsed so far, and a null
                // value throws at Split.
                string[] tempids = value.Split (new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
                if (tempids.Length < 1)
                {
                    ids = new List<int>();
                    return;
                }
                ids = new List<int>();
                foreach (var item in tempids)
                {
                    ids.Add(Convert.ToInt32(item));
                }
            }
        }

        public int[] ListIDs
        {
            // Returns every stored value, including those below 1 that the IDs getter omits:
            // setting "0,4" gives ListIDs [0, 4] but IDs "4".
            get { return ids.ToArray(); }
        }
    }
}
