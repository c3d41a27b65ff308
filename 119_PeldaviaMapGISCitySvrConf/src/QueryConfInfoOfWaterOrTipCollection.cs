/*
 * Turns the pipe-separated query-string values of a search-configuration request into objects.
 * ConfInforOfWaterOrTip keeps the scalar request fields and splits queryname on | to decide how
 * many QueryInfo entries to build. For each entry it takes the segment at the same index from
 * every other parallel string. QueryInfo then parses the visibility and combobox values, falling
 * back to defaults when parsing fails. ConfQueryInfo pairs a configuration name with a QueryInfo
 * list and is used in the response type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization;
namespace Peldavia.MapGISCitySvr.Conf
{
    /// <summary>
    /// 提供给外部使用的类，这个类的数据将来用于为应用程序提交
    /// 路况上报的查询操作界面的自动构建提供数据。
    /// 
    /// 与内部类的主要区别在于：这个类提供的属性是可读写的。
    /// </summary>
    [DataContract]
    public class ConfInforOfWaterOrTip
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ServerName">服务名</param>
        /// <param name="layerid">图层ID</param>
        /// <param name="confname">文件中此图层的配置名</param>
        /// <param name="opertype">操作类型,overview/detail</param>
        /// <param name="queryname">查询参数名1字段名|查询参数名2字段名，用缀|分隔</param>
        /// <param name="queryoper">查询参数名1的操作符|查询参数名2的操作符,用缀|分隔,操作符见CityControl查询计算符枚举</param>
        /// <param name="queryvalue">查询值1|查询值2,用缀|分隔</param>
        /// <param name="visible">可见性1|可见性2,用缀|分隔</param>
        /// <param name="comboboxindex">是否是下拉框1|是否是下拉框2,用缀|分隔</param>
        /// <param name="aux1">辅助1|辅助2,用缀|分隔</param>
        /// <param name="aux2">辅助1|辅助2,用缀|分隔</param>
        public ConfInforOfWaterOrTip(string ServerName, string layerid, string confname, string opertype,
            string queryname, string queryoper, string queryvalue, string visible, string comboboxindex,
            string aux1, string aux2, string f)
        {
            //服务名
            if (!string.IsNullOrEmpty(ServerName))
            {
                // Null or empty values leave the property null rather than empty. The f argument
                // is accepted but not stored.
                this.ServerName = ServerName;
            }
            //图层ID
            if (!string.IsNullOrEmpty(layerid))
            {
                this.LayerId = layerid;
            }
            //图层配置名称
            if (!string.IsNullOrEmpty(confname))
            {
                this.ConfName = confname;
            }
            //操作类型
            if (!string.IsNullOrEmpty(opertype))
            {
                this.OperType = opertype;
            }
            //查询参数列表
            this.QueryList = new List<QueryInfo>();
            //先处理controlname，然后依此处理其他
            if (!string.IsNullOrEmpty(queryname))
            {
                // One entry is built per queryname segment. Split keeps empty pieces, so "A||B"
                // gives three entries, and a null or empty queryname leaves QueryList empty.
                // Example: queryname "A|B", queryoper "==|like", queryvalue "1|x", visible
                // "true|false" and comboboxindex "0|1" yield two entries, the second being (B,
                // like, x, false, 1).
                for (int i = 0; i < queryname.Split('|').Count(); i++)
                {
                    QueryInfo info;
                    try
                    {
                        // aux1 and aux2 are each optional as a whole. If both are empty, both
                        // become "". If only aux1 is empty, the entry gets "" and the aux2
                        // segment. Otherwise it gets the aux1 segment and the aux2 segment, or ""
                        // when aux2 is empty.
                        if (string.IsNullOrEmpty(aux1) && string.IsNullOrEmpty(aux2))
                        {
                            info = new QueryInfo(queryname.Split('|')[i], queryoper.Split('|')[i],
                                queryvalue.Split('|')[i], visible.Split('|')[i], comboboxindex.Split('|')[i], "", "");
                        }
                        else if (string.IsNullOrEmpty(aux1))
                        {
                            info = new QueryInfo(queryname.Split('|')[i], queryoper.Split('|')[i],
                                queryvalue.Split('|')[i], visible.Split('|')[i], comboboxindex.Split('|')[i], "", aux2.Split('|')[i]);
                        }
                        else
                        {
                            info = new QueryInfo(queryname.Split('|')[i], queryoper.Split('|')[i],
                                queryvalue.Split('|')[i], visible.Split('|')[i], comboboxindex.Split('|')[i], aux1.Split('|')[i],
                                string.IsNullOrEmpty(aux2) ? "" : aux2.Split('|')[i]);
                        }

                    }
                    catch
                    {
                        // Any failure turns only that entry into an all-empty QueryInfo, which
                        // then gets Visible false and ComboBoxIndex 0. Failures include a null
                        // queryoper, or a parallel string with fewer segments than queryname: with
                        // queryname "A|B" and queryoper "==", index 1 is out of range.
                        info = new QueryInfo(
                            "", "", "", "", "", "", "");
                    }

                    // Because the catch still produces an entry, QueryList.Count always equals the
                    // number of queryname segments.
                    this.QueryList.Add(info);
                }
            }
        }
        /// <summary>
        /// Order fixes the serialized sequence to ServerName, LayerId, ConfName, OperType,
        /// QueryList instead of alphabetical order.
        /// </summary>
        [DataMember(Order = 0)]
        public string ServerName
        {
            get;
            set;
        }
        [DataMember(Order = 1)]
        public string LayerId
        {
            get;
            set;
        }
        [DataMember(Order = 2)]
        public string ConfName
        {
            get;
            set;
        }
        [DataMember(Order = 3)]
        public string OperType
        {
            get;
            set;
        }
        [DataMember(Order = 4)]
        public List<QueryInfo> QueryList
        {
            get;
            set;
        }
    }

    [DataContract]
    public class QueryInfo
    {
        public QueryInfo(string queryName, string queryOper, string queryValue,
            string visible, string comboBoxIndex, string aux1,string aux2)
        {
            this.QueryName = queryName;
            this.QueryOper = queryOper;
            this.QueryValue = queryValue;
            try
            {
                // bool.Parse accepts true or false in any letter case, with surrounding spaces
                // allowed. Values such as "1", "" or null throw and fall back to false.
                this.Visible = bool.Parse(visible);
            }
            catch
            {
                this.Visible = false;
            }
            try
            {
                // Parsed as an integer. "1" gives 1, while "true", "", null or a number beyond the
                // Int32 range fall back to 0.
                this.ComboBoxIndex = int.Parse(comboBoxIndex);
            }
            catch
            {
                this.ComboBoxIndex = 0;
            }
            //辅助字符
            this.aux1 = aux1;
            // Both aux values are stored without parsing.
            this.aux2 = aux2;
        }
        /// <summary>
        /// Order 0 to 6 fixes the serialized member sequence to match the order of the constructor
        /// parameters.
        /// </summary>
        [DataMember(Order = 0)]
        public string QueryName
        {
            get;
            set;
        }
        [DataMember(Order = 1)]
        public string QueryOper
        {
            get;
            set;
        }
        [DataMember(Order = 2)]
        public string QueryValue
        {
            get;
            set;
        }
        [DataMember(Order = 3)]
        public bool Visible
        {
            get;
            set;
        }
        [DataMember(Order = 4)]
        public int ComboBoxIndex
        {
            get;
            set;
        }
        //辅助字符
        [DataMember(Order = 5)]
        public string aux1
        {
            get;
            set;
        }
        [DataMember(Order = 6)]
        public string aux2
        {
            get;
            set;
        }
    }


    /// <summary>
    /// 用于存储解释查询配置文件中对应的图层，搜索参数设置的类
    /// </summary>
    [DataContract]
    public class ConfQueryInfo
    {
        /// <summary>
        /// 用于存储解释查询配置文件中对应的图层，搜索参数设置的类
        /// </summary>
        /// <param name="confName">配置名称</param>
        /// <param name="queryList">参数设置列表</param>
        public ConfQueryInfo(string confName, List<QueryInfo> queryList)
        {
            // The list is kept by reference, so later changes the caller makes to it show up in
            // this object.
            this.ConfName = confName;
            this.QueryList = queryList;
        }
        [DataMember]
        public string ConfName
        {
            get;
            set;
        }
        [DataMember]
        public List<QueryInfo> QueryList
        {
            get;
            set;
        }
    }
}
