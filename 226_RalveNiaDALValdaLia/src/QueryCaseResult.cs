/*
 * Wraps one page of Case records from a paged query. totalRcdNum gives the full count,
 * currentPageIndex the page returned and CaseList the records on it, while sqlStr and columnStr
 * carry request and column-definition text.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalveNia.DAL.ValdaLia
{
    [DataContract]
    public class QueryCaseResult
    {
        public QueryCaseResult()
        {
            // CaseList starts empty rather than null, so callers can add to it or loop over it at
            // once. DataContract deserialization skips constructors, so a received instance with
            // no list leaves it null.
            this.CaseList = new List<Case>();
        }

        /// <summary>
        /// 案件总数
        /// </summary>
        [DataMember(Order = 1)]
        public int totalRcdNum { get; set; }
        [DataMember(Order = 2)]
        public int currentPageIndex { get; set; }
        /// <summary>
        /// 用于获取案件的json对象列表
        /// </summary>
        [DataMember(Order = 3)]
        public List<Case> CaseList { get; set; }

        /// <summary>
        /// 获取案件requesrt的xml字符串,用于测试
        /// </summary>
        [DataMember(Order = 4)]
        public string sqlStr { get; set; }

        /// <summary>
        /// 获取repoan定义的Xml字符串，用于测试
        /// </summary>
        [DataMember(Order = 5)]
        public string columnStr { get; set; }
    }    
}
