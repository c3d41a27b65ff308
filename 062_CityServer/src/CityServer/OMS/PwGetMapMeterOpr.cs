using System;

namespace CityServer.OMS
{
    /// <summary>
    /// 获取地图或图层元数据的请求参数
    /// </summary>
    [Serializable]
    public class PwGetMapMeterOpr : BaseSerialOper
    {
        /// <summary>
        /// 图层编号
        /// </summary>
        public int nLayerID;
    }
}
