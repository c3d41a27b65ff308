/*
 * Records, for one transfer count, an untyped list of the stations already searched at that count.
 */
using System;
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
    using CZID = System.Int32;
    /// <summary>
    /// 已搜索不能到达的车站信息
    /// </summary>
    /// 
    internal class SEARCHEDCZ_INFO
    {
        public int sHcTimes;       //已搜索换乘的次数
        public ArrayList pSearchedCzList;
    }
}
