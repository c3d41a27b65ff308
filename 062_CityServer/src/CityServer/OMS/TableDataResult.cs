/*
 * Describes a table for a client: where it lives (server, database, credentials and table name in
 * TableDataDataSource), its name, geometry type, object-id and geometry field names, and its field
 * list. TableDataWithServiceNameResult has the same members plus serviceName. TableDataItem is a
 * flat summary row with publish and create times. Both result types initialize their nested
 * objects, so dataSource and fields are never null right after construction.
 */
using System;
using System.Collections.Generic;

namespace CityServer.OMS
{
    /// <summary>
    /// 表数据项
    /// </summary>
    public class TableDataItem
    {
        /// <summary>
        /// 数据库服务器IP
        /// </summary>
        public string ip;
        /// <summary>
        /// 数据库名称
        /// </summary>
        public string dbName;
        /// <summary>
        /// 表名
        /// </summary>
        public string tableName;
        /// <summary>
        /// serviceName
        /// </summary>
        public string serviceName;
        /// <summary>
        /// publishTime
        /// </summary>
        public string publishTime;
        /// <summary>
        /// createTime
        /// </summary>
        public DateTime createTime;
    }

    /// <summary>
    /// TableDataResult 的摘要说明
    /// </summary>
    public class TableDataResult
    {
        /// <summary>
        /// 数据源
        /// </summary>
        public TableDataDataSource dataSource;
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 几何类型
        /// </summary>
        public string geometryType;
        /// <summary>
        /// OBJECTID
        /// </summary>
        public string objectIdFieldName;
        /// <summary>
        /// 几何字段名称
        /// </summary>
        public string geometryFieldNames;
        /// <summary>
        /// 表结构集合
        /// </summary>
        public List<CityServer.DataTypes.Field> fields;

        /// <summary>
        /// Creates an empty data source and field list so callers can fill members without null
        /// checks; a serializer writes them as an object of null members and an empty array.
        /// </summary>
        public TableDataResult()
        {
            this.dataSource = new TableDataDataSource();
            this.fields = new List<CityServer.DataTypes.Field>();
        }
    }

    /// <summary>
    /// TableData带服务名称
    /// </summary>
    public class TableDataWithServiceNameResult
    {
        /// <summary>
        /// 数据源
        /// </summary>
        public TableDataDataSource dataSource;
        /// <summary>
        /// 名称
        /// </summary>
        public string name;
        /// <summary>
        /// 几何类型
        /// </summary>
        public string geometryType;
        /// <summary>
        /// OBJECTID
        /// </summary>
        public string objectIdFieldName;
        /// <summary>
        /// 几何字段名称
        /// </summary>
        public string geometryFieldNames;
        /// <summary>
        /// 表结构集合
        /// </summary>
        public List<CityServer.DataTypes.Field> fields;

        /// <summary>
        /// serviceName
        /// </summary>
        public string serviceName;

        /// <summary>
        /// Same initialization as TableDataResult; the two types share no base class, so a member
        /// added to one must be added to the other by hand.
        /// </summary>
        public TableDataWithServiceNameResult()
        {
            this.dataSource = new TableDataDataSource();
            this.fields = new List<CityServer.DataTypes.Field>();
        }
    }

    /// <summary>
    /// TableData 的摘要说明
    /// </summary>
    public class TableDataDataSource
    {
        /// <summary>
        /// 数据库服务器IP
        /// </summary>
        public string ip;
        /// <summary>
        /// 数据库名称
        /// </summary>
        public string dbName;
        /// <summary>
        /// 用户名
        /// </summary>
        public string userId;
        /// <summary>
        /// 密码
        /// </summary>
        public string password;
        /// <summary>
        /// 表名
        /// </summary>
        public string tableName;
    }
}
