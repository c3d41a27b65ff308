/*
 * Holds one transfer route scheme: start and end names and positions, a count of stations passed,
 * a distance and an untyped list of CCONCE_INFO entries. CloneCC copies the scalar fields and
 * builds a new ArrayList from each entry's own Clone result, so adding or removing entries on the
 * copy leaves the source list untouched.
 */
using System;
using System.Collections;
using System.Drawing;

namespace DORVANIA.EnterpriseLib
{
    using CZID = System.Int32;
    /// <summary>
    /// 换乘路由方案信息
    /// </summary>
    /// 
    internal class CCLY_INFO
    {
        #region 变量定义
        /// <summary>
        /// 换乘站信息
        /// </summary>
        public ArrayList pHcLyList;
        /// <summary>
        /// 经过的点数
        /// </summary>
        public int lJgczNum;
        /// <summary>
        /// 补偿距离
        /// </summary>
        public double dBxDistance;
        /// <summary>
        /// 起始点信息
        /// </summary>
        public PointF QsPos;
        /// <summary>
        /// 终点信息
        /// </summary>
        public PointF ZdPos;
        /// <summary>
        /// 起始点名称
        /// </summary>
        public string cQsMc;
        /// <summary>
        /// 终点名称
        /// </summary>
        public string cZdMc;
        #endregion 变量定义
        /// <summary>
        /// cQsMc, cZdMc and pHcLyList must all be non-null; if any is null, the call throws
        /// NullReferenceException.
        /// </summary>
        public CCLY_INFO CloneCC()
        {
            CCLY_INFO tempCC = new CCLY_INFO();
            tempCC.lJgczNum = this.lJgczNum;
            tempCC.dBxDistance = this.dBxDistance;
            tempCC.QsPos = this.QsPos;
            tempCC.ZdPos = this.ZdPos;
            tempCC.cQsMc = this.cQsMc.Clone().ToString();
            tempCC.cZdMc = this.cZdMc.Clone().ToString();
            tempCC.pHcLyList = new ArrayList();
            // Each entry is cast to CCONCE_INFO, so the list must hold only that type, or the cast
            // throws InvalidCastException.
            for (int i = 0; i < this.pHcLyList.Count; i++)
            {
                tempCC.pHcLyList.Add(((CCONCE_INFO)(this.pHcLyList[i])).Clone());
            }
            return tempCC;
        }
    }
}
