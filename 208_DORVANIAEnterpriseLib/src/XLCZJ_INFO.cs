/*
 * Groups a line section ID with an untyped ArrayList of that line's station label coordinates;
 * callers must cast the elements when reading them.
 */
using System;
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
    using SECTION = System.Int32;
    using CZID = System.Int32;
    using SEQ = System.Int32;

    /// <summary>
    /// 站名坐标信息
    /// </summary>
    /// 
    internal class XLCZJ_INFO
    {
        #region 变量定义
        public SECTION lxlID;           //线路区段ID
        public ArrayList pCzjXY;     //线路上站名坐标
        #endregion 变量定义
    }
}
