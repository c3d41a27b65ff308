/*
 * Holds the address-matching types. PwAddrNameOpr carries the text to match and the mode. LocInfos
 * wraps a list of LocInfoItem entries, each holding a name, an object ID, a bounding extent and a
 * point string.
 */
using System;
using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [Serializable]
    public class LocInfoItem : BaseSerialOper
    {
        public int opFlg = 0;
        public int objID = 0;
        public string LocName = null;
        public double xmin = 0;
        public double ymin = 0;
        public double xmax = 0;
        public double ymax = 0;
        public string pDot = null;
    }
    [Serializable]
    public class LocInfos : BaseSerialOper
    {
        /// <summary>
        /// LocInfoItem 数组
        /// </summary>
        public List<LocInfoItem> FitInfos;
    }


    [Serializable]
    public class PwAddrNameOpr : BaseSerialOper
    {
        /// <summary>
        /// 要匹配的地址文本
        /// </summary>
        public string fitName;
        /// <summary>
        /// 需要匹配模式 0 = 要素级别匹配,1 = 地址级别匹配
        /// </summary>
        public string opFlg;
    }
}
