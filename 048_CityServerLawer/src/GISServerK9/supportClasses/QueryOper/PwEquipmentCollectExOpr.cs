/*
 * A request that pairs a feature OID with the intersecting layers and the spatial fields to
 * return.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [System.Serializable]
    public class PwEquipmentCollectExOpr:BaseSerialOper
    {
        public int nOID;            //要素OID
        public string strCollectLayers; //交集图层
        public string strFldName;       //返回字段，多个以，隔开(只含空间字段)
    }
}
