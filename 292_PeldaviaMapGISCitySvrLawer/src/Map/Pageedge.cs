/*
 * Holds four page margins parsed from one comma-separated string and exposes them as serialized
 * doubles.
 */
using System;
using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class Pageedge:IExtensibleDataObject
    {
        public Pageedge(string pageedge)
        {
            // The order is left, bottom, right, top: "10,20,30,40" gives left 10, bottom 20, right
            // 30 and top 40. Fewer than four parts throws IndexOutOfRangeException, and a null
            // string throws on Split.
            string[] str = pageedge.Split(',');
            this.left = double.Parse(str[0]);
            this.bottom = double.Parse(str[1]);
            this.right = double.Parse(str[2]);
            this.top = double.Parse(str[3]);
        }
        /// <summary>
        /// 左
        /// </summary>
        [DataMember]
        public double left
        {
            get;
            set;
        }
        /// <summary>
        /// 下
        /// </summary>
        [DataMember]
        public double bottom
        {
            get;
            set;
        }
        /// <summary>
        /// 右
        /// </summary>
        [DataMember]
        public double right
        {
            get;
            set;
        }
        /// <summary>
        /// 上
        /// </summary>
        [DataMember]
        public double top
        {
            get;
            set;
        }

    #region  IExtensibleDataObject 成员

        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

        #endregion
    }
}
