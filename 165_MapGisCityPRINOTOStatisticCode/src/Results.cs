/*
 * Defines the data shapes the statistic service exchanges with its callers. Results<T> wraps every
 * statistic reply: a status object, the page of rows, the echoed page index, the total row count,
 * and a type tag paired with a payload string. ExportData carries the same type and payload pair
 * back in for a spreadsheet export. MyUserData is one name and id pair in a role lookup.
 */
using System;
using System.Collections.Generic;
using ZaldeDex.Code.Entity;

namespace MapGisCity_PRINOTO_Statistic.Code
{
    /// <summary>
    /// 统计返回类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Results<T>
    {
        public Results()
        {
            // Every member except conditionString gets a non-null default, so a reply built with
            // an object initializer still serializes with an empty list, zero counts and empty
            // strings; conditionString stays null unless a caller sets it.
            say = new Status();
            getMe = new List<T>();
            currentPageIndex = 0;
            totalRcdNum = 0;
            type = "";
            jsonOrSql = "";
        }

        /// <summary>
        /// 状态管理类
        /// </summary>
        public Status say { get; set; }

        /// <summary>
        /// 需要获取的东西的集合
        /// </summary>
        public List<T> getMe { get; set; }

        /// <summary>
        /// 当前页索引
        /// </summary>
        public int currentPageIndex { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int totalRcdNum { get; set; }

        /// <summary>
        /// 日志 or json数据
        /// </summary>
        public String type { get; set; }

        /// <summary>
        /// 日志文件  or 客户端调取json数据的实例
        /// </summary>
        public String jsonOrSql { get; set; }

        /// <summary>
        /// 前端条件描述字符串
        /// </summary>
        public string conditionString { get; set; }
    }

    /// <summary>
    /// 导出实体
    /// </summary>
    public class ExportData
    {
        public String type{get;set;}

        /// <summary>
        /// Paired with type; the REST export call passes both unchanged, together with sumType and
        /// exportedXlsName, to the spreadsheet export.
        /// </summary>
        public String jsonOrSql{get;set;}

        public String exportedXlsName { get; set; }

        public String sumType { get; set; }
    }

    /// <summary>
    /// 姓名，和id
    /// </summary>
    public class MyUserData {
        public String usename { get; set; }

        public String userid { get; set; }
    }

}
