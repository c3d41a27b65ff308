/*
 * Collects the inputs and results of one nationwide transfer search: endpoint positions and names,
 * a time string, and two untyped ArrayLists whose elements callers must cast when reading.
 */
using System;
using System.Collections;
using System.Drawing;

namespace DORVANIA.EnterpriseLib
{
    using CZID = System.Int32;

    /// <summary>
    /// 全国路网的换乘信息
    /// </summary>
    /// 
    internal class GJHC_SEARCHINFO
    {
        #region 变量定义
        public PointF stPos;
        public PointF endPos;
        public string cstName;
        public string cendName;
        public string gjTime;
        public ArrayList pCcSchemeList;       //经各种换乘后得到的车次及换乘路由
        public ArrayList pUnableToZdczList;        //搜索不到换乘站的各种换乘次数
        #endregion 变量定义
    }
}
