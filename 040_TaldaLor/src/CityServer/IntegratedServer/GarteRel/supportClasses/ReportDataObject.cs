/*
 * Wraps a list of FormCellData cells and a free-text 备注 string into one serializable report
 * payload.
 */
using System.Collections.Generic;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    /// <summary>
    /// 报表数据
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ReportDataObject
    {
        [System.Runtime.Serialization.DataMember]
        public List<FormCellData> formDataList;

        [System.Runtime.Serialization.DataMember]
        public string 备注;

    }
}
