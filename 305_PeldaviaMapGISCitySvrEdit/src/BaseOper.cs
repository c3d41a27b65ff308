using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;


namespace Peldavia.MapGISCitySvr.Edit
{
    #region 根据所选面位置来获取区域信息
    /// <summary>
    ///  根据所选面位置来获取区域信息
    /// </summary>
    [Serializable]
    public class PwGetInterRegInfoOpr : BaseSerialOper
    {
        /// <summary>
        /// 面图形信息的字符串
        /// </summary>
        public string strSrcRegInfo;
        /// <summary>
        /// 目标层信息
        /// </summary>
        public string strDesRegInfoList;
    }
    #endregion

    /// <summary>
    /// Request for a batch device type change: a reference layer and a polygon in it, given by ID
    /// string, pick what is changed on the target layer.
    /// </summary>
    public class PwBatchChangeDevTypeOper : BaseSerialOper
    {
        /// <summary>
        /// 参照层的图层号
        /// </summary>
        public long nSrcLayerID;
        /// <summary>
        /// 参照的面图元的ID字符串
        /// </summary>
        public string strSrcOid;
        /// <summary>
        /// 目标层的图层号
        /// </summary>
        public long nDesLayerID;

    }
}
