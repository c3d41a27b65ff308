using System;

namespace Peldavia.MapGISCitySvr.WaterAnalysis
{
    /// <summary>
    /// 要查询的图层数据结构
    /// </summary>
    [Serializable]
    public class PwQueryLayer: PwLayerData
    {
        public string strCondition;//约束条件
        public long nSIndex;        //待查询的查询子图层的开启数（已查询过的）for query_next
        /// <summary>
        /// Counts beyond 32767 cannot be expressed; only used when bRtnAll is not 1.
        /// </summary>
        public short nRcdNum;			//对该子图层查询的记录数
        public short bRtnAll;			//是否将当前查询条件下的所有记录返回
        public short nIndex;			//子图层的索引 for 测试是的RCDINFO
        public string strExtPara;    //扩展参数		@目前主要用于浏览/编辑时反应连接情况
        public long nExtPara;  //查询结果是否需要包括注记属性信息   0：不需要  1：需要
        /// <summary>
        /// Comma-separated field names; left unset when the caller passes blank text.
        /// </summary>
        public string customfields;//自定义字段
        public PwQueryLayer()
            : base()
        {
        }
    }
}
