/*
 * A request for spatial features linked to auxiliary records, giving the table, the record IDs,
 * the layer and a record-return flag.
 */
using System;
namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    //1.22 由附属数据检索关联的空间数据
    [Serializable]
    public class PwDevQueryByAuxInfoOpr : BaseSerialOper
    {
        public string strAuxName;       //附属数据表名
        public string strArrOIDs;       //附属数据要素的ID集合
        public int nLayerID;            //与规定的附属数据表链接的空间图层ID
        public int bRecord;             //是否返回记录集
    }
}
