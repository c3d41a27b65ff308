/*
 * Pairs an int destination with an array of SEARCHEDCZ_INFO records listing the stations already
 * searched that cannot reach it.
 */
using System;

namespace DORVANIA.EnterpriseLib
{
    using CZID = System.Int32;
    /// <summary>
    /// 不能到达的车站信息
    /// </summary>
    /// 

    internal class UNABLETOCZ_INFO
    {
        #region 变量定义
        public int lEndPos;           //到达的站
        public SEARCHEDCZ_INFO[] pUnabCzInfoList;       //从start站到end站已经搜寻不到的车站列表
        #endregion 变量定义
    }
}
