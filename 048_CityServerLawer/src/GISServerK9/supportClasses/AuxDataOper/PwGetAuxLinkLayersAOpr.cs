/*
 * A request that holds only the name of an auxiliary data table.
 */
using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.AuxDataOper
{
    [Serializable]
    public class PwGetAuxLinkLayersAOpr:BaseSerialOper
    {
        public string strAuxName;         //附属数据名称
        
    }
}
