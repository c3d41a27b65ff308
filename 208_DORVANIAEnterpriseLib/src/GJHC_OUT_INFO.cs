/*
 * Holds one leg of an attached-transfer result: the line ID and name, the start and end stations
 * each given as an ID, a name and a PointF position, a transfer method code and the total path
 * length as a double. It has no behaviour of its own; callers fill and read the public fields
 * directly.
 */
using System;
using System.Drawing;

namespace DORVANIA.EnterpriseLib
{
    using CZID = System.Int32;
    using SECTION = System.Int32;
    using SEQ = System.Int32;
    using PATHLENGTH = System.Double;

    /// <summary>
    /// 挂靠换乘方案信息
    /// </summary>
    /// 
    internal class GJHC_OUT_INFO
    {
        #region 变量定义
        /// <summary>
        /// 区段信息
        /// </summary>
        public SECTION lXlNo;
        public string szXlName;
        /// <summary>
        /// 起始换乘车站信息
        /// </summary>
        public CZID lstCzNo;
        public string szStCzName;
        public PointF ddStXy;

        /// <summary>
        /// 终点车站信息
        /// </summary>
        public CZID lendCzNo;
        public string szEndCzName;
        public PointF ddEndXy;

        /// <summary>
        /// 换乘方式
        /// </summary>
        public Int16 iHcMethod;

        /// <summary>
        /// 换乘方案总长度
        /// </summary>
        public PATHLENGTH dPathLen;
        #endregion 变量定义
    }
}
