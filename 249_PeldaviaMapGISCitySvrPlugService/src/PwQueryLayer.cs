using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// PwLayerData 查询的图层数据信息
    /// </summary>
    [Serializable]
    public class PwLayerData
    {
        public short dataType;                          // 查询的数据类型 0-矢量 1-栅格 2-张量
        public long layerid;                           // 图层ID
        public long subLayer;                          // 子图层ID
    }

    /// <summary>
    /// PwQueryLayer 查询图层信息
    /// 对应MapGIS GIS Server数组QueryLayer      
    /// </summary>
    [Serializable]
    public class PwQueryLayer : PwLayerData
    {
        /// <summary>
        /// strCondition applies to attribute queries. If it is left unset it stays null.
        /// </summary>
        public string strCondition;		            //用于属性查询的表达式 矢量Sql语句字段会用此参数 
        public long nSIndex;			                //开始索引 查询的起始位置
        /// <summary>
        /// nRcdNum is a short, so one request asks for at most 32767 records, counted from nSIndex.
        /// </summary>
        public short nRcdNum;			                //记录数
        /// <summary>
        /// 布尔类型
        /// 0 = false, 
        /// 1 = true
        /// 数据量最大(1000)
        /// 用于查询所有记录，值为0时有效
        /// </summary>
        public short bRtnAll;			                    // BOOL类型 当为0时不返回记录数 1为反之
        public short nIndex;                           //位置集合序号
        public string strExtPara;                      // 扩充参数  矢量SQL主键
        public long nExtPara;                          // 扩充参数  矢量图 符号化信息 OracleEngine 的Areaid
        // What 258's Map also sets on a layer query (048's and 109's copies of this class hold them): the fields to
        // answer, the sort field and order (1 ascending, 0 descending) and the features asked for by id.
        public string customfields;
        public string strSort;
        public short bSortType;
        public string strFeatureIDs;
    }

}
