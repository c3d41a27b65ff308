/*
 * Extends MapGISField with minimum, maximum, average and sum values and a list of distinct values
 * for one field. All are kept as strings and serialized under the lower camel case names set in
 * the DataMember attributes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Report
{
    /// <summary>
    /// fieldlimit结构体 根据目标字段查询 统计则要根据求和值进行判断
    /// </summary>
    [DataContract]
    public class FieldLimit : MapGISField
    {
        private string minvalue;
        private string maxvalue;
        private string averagevalue;
        private string sumvalue;
        private List<string> existingvalues;

        public FieldLimit()
        {
            // Created here so new instances start with an empty collection. Data contract
            // deserialization does not run constructors, so a deserialized instance holds whatever
            // the payload supplies.
            existingvalues = new List<string>();
        }

        /// <summary>
        /// minValue
        /// </summary>
        [DataMember(Name = "minValue", Order = 0)]
        public string MinValue
        {
            get { return minvalue; }
            set { minvalue = value; }
        }

        /// <summary>
        /// maxValue
        /// </summary>
        [DataMember(Name = "maxValue", Order = 1)]
        public string MaxValule
        {
            get { return maxvalue; }
            set { maxvalue = value; }
        }

        /// <summary>
        /// averageValue
        /// </summary>
        [DataMember(Name = "averageValue", Order = 2)]
        public string AverageValue
        {
            get { return averagevalue; }
            set { averagevalue = value; }
        }

        /// <summary>
        /// sumValue
        /// </summary>
        [DataMember(Name = "sumValue", Order = 3)]
        public string SumValue
        {
            get { return sumvalue; }
            set { sumvalue = value; }
        }

        /// <summary>
        /// 不同值
        /// </summary>
        [DataMember(Name = "existingValues", Order = 3)]
        public List<string> ExistingValues
        {
            // The setter replaces the list reference itself, so null can be assigned.
            get { return existingvalues; }
            set { existingvalues = value; }
        }
    }
}
