using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.StatOper
{
    /// <summary>
    /// Network statistics result; constructors create empty lists so callers can add without null
    /// checks.
    /// </summary>
    public class NetStatResult
    {
        /// <summary>
        /// 管网名称
        /// </summary>
        public string pipeNetName;
        /// <summary>
        /// 点图层统计信息
        /// </summary>
        public List<NetStatPntInfo> pntInfos;
        /// <summary>
        /// 线图层统计信息
        /// </summary>
        public List<NetStatLineInfo> lineInfos;

        /// <summary>
        /// Lists start empty rather than null.
        /// </summary>
        public NetStatResult()
        {
            // Point and line result lists created empty.
            pntInfos=new List<NetStatPntInfo>();
            lineInfos=new List<NetStatLineInfo>();
        }
    }
    /// <summary>
    /// Point layer counts per value of one field.
    /// </summary>
    public class NetStatPntInfo
    {
        /// <summary>
        /// 图层内统计字段
        /// </summary>
        public string field;
        /// <summary>
        /// 图层内统计字段的统计信息
        /// </summary>
        public List<NetStatPntFldVueInfo> pntFldVues;

        /// <summary>
        /// Value list starts empty.
        /// </summary>
        public NetStatPntInfo()
        {
            // Value list created empty.
            pntFldVues=new List<NetStatPntFldVueInfo>();
        }
    }

    /// <summary>
    /// Line layer lengths per value of one field.
    /// </summary>
    public class NetStatLineInfo
    {
        /// <summary>
        /// 图层内统计字段
        /// </summary>
        public string field;
        /// <summary>
        /// 图层内统计字段的统计信息
        /// </summary>
        public List<NetStatLineFldVueInfo> lineFldVues;

        /// <summary>
        /// Value list starts empty.
        /// </summary>
        public NetStatLineInfo()
        {
            // Value list created empty.
            lineFldVues=new List<NetStatLineFldVueInfo>();
        }
    }
    /// <summary>
    /// 点图层统计字段的统计信息
    /// </summary>
    public class NetStatPntFldVueInfo
    {
        /// <summary>
        /// 字段的统计值
        /// </summary>
        public string fldVue;
        /// <summary>
        /// 个数
        /// </summary>
        public int nNum;
    }
    /// <summary>
    /// 线图层统计字段的统计信息
    /// </summary>
    public class NetStatLineFldVueInfo
    {
        /// <summary>
        /// 字段的统计值
        /// </summary>
        public string fldVue;
        /// <summary>
        /// 长度
        /// </summary>
        public double nlen;
    }
}
