/*
 * Data contracts for returning departments: a result extending Rnt that carries a list of entries,
 * each with ID, name, type and code strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.EFModel;
using Peldavia.MapGISCitySvr.EFModel.FlowOperate;
using Peldavia.MapGISCitySvr.PartDepartment;
using TalreLia;

namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    /// <summary>
    /// 部门集合类型
    /// </summary>
    [DataContract]
    public class DepartListResult:Rnt
    {
        /// <summary>
        /// DepartList starts empty, so a query that finds nothing still returns an empty list
        /// unless code replaces it.
        /// </summary>
        public DepartListResult()
        {
            DepartList = new List<DepartmentData>(); 
        }
        /// <summary>
        /// 查询到的事件列表
        /// </summary>
        [DataMember(Order = 3)]
        public List<DepartmentData> DepartList { get; set; }
    }

    /// <summary>
    /// 部门
    /// </summary>
        [DataContract]
    public class DepartmentData
    {
        /// <summary>
        /// Members are serialized in Order 1 to 4, and changing these numbers changes the order
        /// clients receive.
        /// </summary>
        [DataMember(Order = 1)]
        public string ID { get; set; }
        [DataMember(Order = 2)]
        public string NAME { get; set; }
        [DataMember(Order = 3)]
        public string TYPE { get; set; }
        [DataMember(Order = 4)]
        public string CODE { get; set; }
    }
}
