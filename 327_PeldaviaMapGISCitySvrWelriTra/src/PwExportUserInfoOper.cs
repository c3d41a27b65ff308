using System;

using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.ErrDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.ServerPack;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    /// <summary>
    /// Request passed through the serial server layer; which shape fields apply depends on
    /// nGeomType.
    /// </summary>
    public class PwExportUserInfoOper : BaseSerialOper
    {
        /// <summary>
        /// 图层号（加1）
        /// </summary>
        public long nLayerID;

        /// <summary>
        /// 区域类型
        /// </summary>
        public short nGeomType;

        /// <summary>
        /// 矩形范围， 
        /// </summary>
        public D_Rect rect;

        /// <summary>
        /// 圆心
        /// </summary>
        public D_Dot center;
        /// <summary>
        /// 半径
        /// </summary>
        public double dRad;

        /// <summary>
        /// 多边形长度
        /// </summary>
        public long nPolyLen;

        /// <summary>
        /// poly
        /// </summary>
        public D_Dot[] pPolyXY;
        /// <summary>
        /// 多边形
        /// </summary>
        public D_Dot ddPoly;

        /// <summary>
        /// 是否导出计费信息
        /// </summary>
        public Int32 bExport;

        /// <summary>
        /// 开始坐标index
        /// </summary>
        public long nBeginDataIndex;

        /// <summary>
        ///  结束坐标index
        /// </summary>
        public long nEndDataIndex;

        /// <summary>
        /// 需要导出的字段
        /// </summary>
        public string strCon;
    }
}
