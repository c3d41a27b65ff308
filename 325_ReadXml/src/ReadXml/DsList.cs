/*
 * Holds the databases built from one report's DBConns element, in XML order; Factory attaches
 * parameters to them, runs them, then merges their results.
 */
using System.Collections.Generic;

namespace ReadXml
{
    /// <summary>
    /// 数据库集合类
    /// </summary>
    public class DsList
    {
        /// <summary>
        /// 数据库集合，每个DataBase对应一个数据库,数据库名必须要和SQL语句中的@NAME对应
        /// </summary>
        public List<DataBase> DataList { get; set; }

        public DsList()
        {
            DataList = new List<DataBase>();
        }
    }
}
