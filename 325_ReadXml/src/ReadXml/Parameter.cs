/*
 * Holds one report argument as read from Page/Args: Id links it to Maps and to received values,
 * Name is the placeholder or procedure parameter name, and a non-empty Value overrides
 * DefaultValue.
 */
using System;
using System.Data.OracleClient;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Resource.CommonClass;
namespace ReadXml
{
    [DataContract]
    public class Parameter
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public ReportCenterArgType Type { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// 预留字段，为传入参数提供默认值用
        /// </summary>
        public string DefaultValue { get; set; }
        public Parameter(string id,string name,ReportCenterArgType type,string value)
        {
            this.Id = id;
            this.Name = name;
            this.Type = type;
            this.Value = value;
        }
        public Parameter()
        {

        }
    }
}
