/*
 * Moves data between ADO.NET rows and plain objects by reflection, and writes SQL text from
 * objects. Copying a row to an object matches each writable public property to a column of the
 * same name, handles dates, floats and DBNull specially, and skips any property whose value can't
 * be set. The insert and update builders read every public property, quote string, char and date
 * values with apostrophes doubled, and emit bracketed column names. The paging builders wrap a
 * table or a joined query in a TOP ... NOT IN pattern, where page N is the first pageSize rows
 * whose key isn't among the first N*pageSize keys.
 */
using System;
using System.Reflection;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace RalveNia.DAL.DBUtility
{
    /// <summary>
    /// Mapper类  反射
    /// </summary>
    public class Mapper
    {
        /// <summary>
        /// 适配将数据实体转成类类型
        /// </summary>
        /// <typeparam name="T">指定的数据类型</typeparam>
        /// <param name="adaptedRow">数据源实体</param>
        /// <param name="value">指定的数据类型样例</param>
        public static T ToEntity<T>(DataRow adaptedRow, T value)
            where T : new()
        {
            // value is only tested for null and lets T be inferred. A null value or a null row
            // still returns a fresh default T rather than null.
            T objEntity = new T();

            if (value == null || adaptedRow == null)
            {
                return objEntity;
            }

            objEntity = new T();

            CopyToEntity(objEntity, adaptedRow);

            return objEntity;
        }

        /// <summary>
        /// 适配将数据实体转成类类型
        /// </summary>
        /// <param name="adaptedRow">数据源实体</param>
        /// <param name="entityType">指定的数据类型</param>
        public static object ToEnity(DataRow adaptedRow, Type entityType)
        {
            // Unlike ToEntity, missing input gives null here. entityType needs a public
            // parameterless constructor, or CreateInstance throws.
            if (entityType == null || adaptedRow == null)
            {
                return null;
            }

            object obj = Activator.CreateInstance(entityType);

            CopyToEntity(obj, adaptedRow);

            return obj;
        }


        /// <summary>
        /// 将指定的DataRow拷贝到指定的实体，必须指定数据类型
        /// </summary>
        /// <param name="entity">指定的实体类对象</param>
        /// <param name="adaptedRow">数据行</param>
        public static void CopyToEntity(object entity, DataRow adaptedRow)
        {
            if (entity == null || adaptedRow == null)
            {
                return;
            }

            // GetProperties() without flags returns only public instance properties, so those are
            // the only ones filled.
            PropertyInfo[] properties = entity.GetType().GetProperties();

            foreach (PropertyInfo propertyInfo in properties)
            {
                if (!CanSetPropertyValue(propertyInfo, adaptedRow))
                    continue;

                // A DBNull cell sets the property to null; for a non-nullable value type,
                // reflection stores the type's default instead, for example 0 for int.
                if (adaptedRow[propertyInfo.Name] is DBNull)
                {
                    propertyInfo.SetValue(entity, null, null);
                    continue;
                }

                // A false result means the value didn't fit the property type; the property keeps
                // its current value and the loop moves on.
                if (!SetPropertyValue(entity, adaptedRow, propertyInfo))
                {
                    continue;
                }
            }
        }

        private static bool CanSetPropertyValue(PropertyInfo propertyInfo, DataRow adaptedRow)
        {
            if (!propertyInfo.CanWrite)
                return false;

            // A property is filled only when it has a setter and the row's table has a column with
            // its name. Extra columns and extra properties are both ignored.
            if (!adaptedRow.Table.Columns.Contains(propertyInfo.Name))
                return false;

            return true;
        }

        /// <summary>
        /// 设置propertyInfo属性的值
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="adaptedRow"></param>
        /// <param name="propertyInfo"></param>
        /// <returns></returns>
        private static bool SetPropertyValue(object entity, DataRow adaptedRow, PropertyInfo propertyInfo)
        {
            // DateTime and DateTime? properties always go through text parsing in the current
            // culture.
            if (propertyInfo.PropertyType == typeof(Nullable<DateTime>) || propertyInfo.PropertyType == typeof(DateTime))
            {
                DateTime dt = DateTime.MaxValue;
                // TryParse sets dt to DateTime.MinValue when parsing fails, so the starting
                // MaxValue never survives, and an unparseable cell becomes MinValue rather than an
                // error.
                DateTime.TryParse(adaptedRow[propertyInfo.Name].ToString()
                    , CultureInfo.CurrentCulture, DateTimeStyles.None, out dt);
                propertyInfo.SetValue(entity, dt, null);
            }
            else
            {
                try
                {
                    //解决Access数据库中Datetime类型到String类型转换的错误
                    if (adaptedRow[propertyInfo.Name].GetType().ToString() == "System.DateTime" && propertyInfo.PropertyType.ToString() == "System.String")
                    {
                        // A DateTime cell bound to a string property is written in the fixed
                        // year-first pattern, so the stored text doesn't depend on culture. The
                        // single value compared below is turned into an empty string.
                        string value = DateTime.Parse(adaptedRow[propertyInfo.Name].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                        if (value == "1900-01-01 00:00:00")
                        {
                            value = "";
                        }

                        propertyInfo.SetValue(entity, value,null);
                    }
                    //解决Access数据库中Float到Singler类型的转换错误
                    else if (adaptedRow[propertyInfo.Name].GetType().ToString() == "System.Double" && propertyInfo.PropertyType.ToString() == "System.Single")
                    {
                        // A double cell bound to a float property is narrowed by reparsing its
                        // text, so digits beyond float precision are lost.
                        float value = float.Parse(adaptedRow[propertyInfo.Name].ToString());
                        propertyInfo.SetValue(entity, value, null);
                    }
                    else
                    {
                        // Everything else is assigned as-is, so the column type must match the
                        // property type. For example, an Int64 column won't fill an int property;
                        // the assignment throws and the catch returns false.
                        propertyInfo.SetValue(entity, adaptedRow[propertyInfo.Name], null);
                    }
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 创建插入语句
        /// </summary>
        /// <param name="filterFields">过滤字段</param>
        /// <param name="model">类实例</param>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public static string createInsertSqlStr(string filterFields, object model, string tableName)
        {
            string sql = "";
 
            // model and filterFields are both dereferenced without checks, so neither may be null.
            PropertyInfo[] properties = model.GetType().GetProperties();

            // Filter names are compared ignoring case but are not trimmed. For example, "Id, Name"
            // excludes Id but not Name, because " NAME" keeps its leading space.
            string[] filterFieldArray = filterFields.ToUpper().Split(',');

            string sql1 = "";
            string sql2 = "";
            //遍历所有属性
            foreach (PropertyInfo property in properties)
            {
                string propertyName = property.Name;
                object propertyValue = property.GetValue(model, null);
                bool needBanner = needAddMarks(property.PropertyType);
                // Null and empty-text values are left out entirely. For example, {Id=5,
                // Name="O'Neil", Note=null} with filter "ID" gives insert into T ([Name]) values
                // ('O''Neil').
                if (propertyValue != null && propertyValue.ToString() != "" && !filterFieldArray.Contains(propertyName.ToUpper()))
                {
                    if (sql1 != "")
                    {
                        sql1 += ",";
                        sql2 += ",";
                    }

                    // Unquoted types are written with ToString(), so numbers and bools appear in
                    // the current culture's text form.
                    sql2 += needBanner ? string.Format("'{0}'", propertyValue.ToString().Replace("'", "''")) : propertyValue.ToString();
                    sql1 += "[" + propertyName + "]";
                }
            }

            // When no column is left, the empty string is returned instead of a statement.
            if (sql1 != "")
            {
                sql = string.Format("insert into {0} ({1}) values ({2})",
                    tableName, sql1, sql2);
            }

            return sql;
        }

        /// <summary>
        /// 创建更新语句
        /// </summary>
        /// <param name="uniqueFields">判定重复字段</param>
        /// <param name="model">类实例</param>
        /// <param name="tableName">表名</param>
        /// <param name="filterFields">过滤字段</param>
        /// <returns></returns>
        public static string createUpdateSqlStr(string uniqueFields, object model, string tableName, string filterFields = "")
        {
            string sql = "";
            
            PropertyInfo[] properties = model.GetType().GetProperties();
            // uniqueFields names the WHERE columns and filterFields the columns left out entirely.
            // Both are upper-cased and split on commas without trimming.
            string[] uniqueFieldArray = uniqueFields.ToUpper().Split(',');
            string[] filterFieldArray = filterFields.ToUpper().Split(',');

            string str1 = "";
            List<string> updateFieldList = new List<string>();
            string whereClause = "";

            //遍历所有属性
            foreach (PropertyInfo property in properties)
            {
                string propertyName = property.Name;
                
                object propertyValue = property.GetValue(model, null);
                
                bool needBanner = needAddMarks(property.PropertyType);

                // A null or empty value sets a non-nullable quoted column such as a string to ''
                // and every other type to null. Unique and filtered fields are skipped here, so a
                // unique field without a value adds nothing to the WHERE.
                if (propertyValue == null || propertyValue.ToString() == "")
                {
                    if (!uniqueFieldArray.Contains(propertyName.ToUpper()) && !filterFieldArray.Contains(propertyName.ToUpper()))
                    {
                        updateFieldList.Add(needBanner && Nullable.GetUnderlyingType(property.PropertyType) == null ? String.Format("[{0}]=''", propertyName) : String.Format("[{0}]=null", propertyName));
                    }
                    
                }
                //除去Where字段
                else if (!uniqueFieldArray.Contains(propertyName.ToUpper()) && !filterFieldArray.Contains(propertyName.ToUpper()))
                {
                    // A non-empty ordinary field goes into SET, using the same quoting rule as the
                    // insert builder.
                    updateFieldList.Add(needBanner ? String.Format("[{0}]='{1}'", propertyName , propertyValue.ToString().Replace("'", "''")) : String.Format("[{0}]={1}", propertyName, propertyValue));
                }
                else if (uniqueFieldArray.Contains(propertyName.ToUpper()))
                {
                    if (whereClause != "")
                    {
                        whereClause += " and ";
                    }
                    // Each unique field that has a value adds an equality, joined by and. For
                    // example, uniqueFields "Id" with {Id=7, Name="A", Remark=null} gives update T
                    // set [Name]='A',[Remark]='' where [Id]=7.
                    whereClause += needBanner ? String.Format("[{0}]='{1}'" , propertyName, propertyValue.ToString().Replace("'", "''")) : String.Format("[{0}]={1}", propertyName, propertyValue);
                }
            }

            //遍历拼接SET后面的SQL
            foreach (string updateItem in updateFieldList)
            {
                if (str1 != "")
                {
                    str1 += ",";
                }

                str1 += updateItem;
            }

            // With no SET items, the empty string is returned.
            if (str1 != "")
            {
                if (whereClause != "")
                {
                    sql = String.Format("update {0} set {1} where {2}",
                        tableName, str1, whereClause);
                }
                else
                {
                    sql = String.Format("update {0} set {1} where {2}",
                        tableName, str1, whereClause);
                }
            }

            return sql;
        }

        /// <summary>
        /// 生成Sql的Limit类型的分页SQL
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="uniqueField">表主键</param>
        /// <param name="orderFields">排序规则字段</param>
        /// <param name="direction">升序还是降序</param>
        /// <param name="where">where子句</param>
        /// <returns></returns>
        public static string createSelectWithPaggingSqlStr(string tableName, int pageSize, int pageIndex, 
                                string uniqueField = "id", string orderFields = "", string direction = "", string where = "")
        {
            // pageIndex is zero-based. pageSize 10 with pageIndex 2 gives SELECT TOP 10 ... WHERE
            // (id NOT IN (SELECT TOP 20 id ...)), which is rows 21 to 30.
            bool isWhereExist = !string.IsNullOrWhiteSpace(where);
            bool isOrderFieldExist = !string.IsNullOrWhiteSpace(orderFields);

            string whereStr = isWhereExist ? " where " + where : "";
            string andStr = isWhereExist ? " and " + where : "";
            // direction is used only when orderFields is given. The same order clause sorts both
            // the excluded key list and the page, so the two line up.
            string orderStr = isOrderFieldExist ? " order by " + orderFields + " " + direction : "";

            // The where text filters the inner key list and, through andStr, the outer page, so
            // both see the same set. uniqueField must be unique in that set, or skipped rows can
            // repeat or vanish between pages.
            return String.Format("SELECT TOP {0} * FROM {1} WHERE ({2} NOT IN " +

                   " (SELECT TOP {3} {4}  FROM {5} {6} {7} )) {8} {9}", pageSize, tableName, 
                   uniqueField, pageIndex * pageSize, uniqueField, tableName, 
                   whereStr, orderStr, andStr, orderStr);
        }

        /// <summary>
        /// 生成Sql的Link类型的分页SQL【待办件箱】
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="uniqueField">表主键</param>
        /// <param name="orderFields">排序规则字段</param>
        /// <param name="direction">升序还是降序</param>
        /// <param name="where">where子句</param>
        /// <returns></returns>
        public static string createSelectWithPaggingSqlStrForDoingAndDoneBox(string tableName, int pageSize, int pageIndex,
                                                                 string uniqueField = "id", string orderFields = "",
                                                                 string direction = "", string where = "")
        {
            bool isWhereExist = !string.IsNullOrWhiteSpace(where);
            bool isOrderFieldExist = !string.IsNullOrWhiteSpace(orderFields);

            string whereStr = isWhereExist ? " where " + where : "";
            string andStr = isWhereExist ? " and " + where : "";
            // Pages are ordered by the time column taken from the joined FLOWDOINGCASE table,
            // newest first.
            string orderStr = "order by 承办时间 desc";
            // tableName serves as a column prefix as well as a table, so it must be a bare name.
            // Its CASENUM is matched to the flow table's case number, and projectstart is
            // left-joined on projectnum to add CONSUNIT, so rows without a project still appear.
            string queryFlowStr = String.Format("select B.*, projectstart.CONSUNIT from "+
                                                "(select {0}.*,flowdoingcase.承办时间,flowdoingcase.承办人ID from {0} inner join FLOWDOINGCASE "+
                                                "on {0}.CASENUM=FLOWDOINGCASE.案件编号) B " +
                                                "left join projectstart on B.projectnum=projectstart.projectnum", tableName);

            // The joined query is inlined twice, once for the page and once for the excluded keys,
            // so where must refer to columns of that joined result. distinct drops identical rows
            // produced when the join repeats a record.
            return String.Format("SELECT distinct TOP {0} * FROM ({1}) as A WHERE ({2} NOT IN " +

                   " (SELECT TOP {3} {4}  FROM ({5}) as A {6} {7} )) {8} {9}", pageSize, queryFlowStr,
                   uniqueField, pageIndex * pageSize, uniqueField, queryFlowStr,
                   whereStr, orderStr, andStr, orderStr);
        }

        public static string createSelectWithPaggingSqlStrForFinishedBox(string tableName, int pageSize, int pageIndex,
                                                                 string uniqueField = "id", string orderFields = "",
                                                                 string direction = "", string where = "")
        {
            bool isWhereExist = !string.IsNullOrWhiteSpace(where);
            bool isOrderFieldExist = !string.IsNullOrWhiteSpace(orderFields);

            string whereStr = isWhereExist ? " where " + where : "";
            string andStr = isWhereExist ? " and " + where : "";
            // Same pattern as the previous builder, but it joins FLOW_CASEINFO and orders by its
            // time column, newest first.
            string orderStr = "order by 办结时间 desc";
            string queryFlowStr = String.Format("select B.*,projectstart.consunit from"
                                                +"(select {0}.*,FLOW_CASEINFO.办结时间 from {0} inner join FLOW_CASEINFO "
                                                +"on {0}.CASENUM=FLOW_CASEINFO.案件编号) B "
                                                + "left join projectstart on B.projectnum=projectstart.projectnum", tableName);

            // There is no distinct here, so a record with several FLOW_CASEINFO rows appears once
            // per matching row.
            return String.Format("SELECT TOP {0} * FROM ({1}) as A WHERE ({2} NOT IN " +

                   " (SELECT TOP {3} {4}  FROM ({5}) as A {6} {7} )) {8} {9}", pageSize, queryFlowStr,
                   uniqueField, pageIndex * pageSize, uniqueField, queryFlowStr,
                   whereStr, orderStr, andStr, orderStr);
        }

        /// <summary>
        /// 生成Sql的Link类型的分页SQL，并关联平台流程数据库的表,要求平台的流程数据库关联到当前库
        /// </summary>
        /// <param name="tableName">当前库表名</param>
        /// <param name="flowTableName">平台流程库表名</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="uniqueField">表主键</param>
        /// <param name="orderFields">排序规则字段</param>
        /// <param name="direction">升序还是降序</param>
        /// <param name="where">where子句</param>
        /// <returns></returns>
        public static string createSelectWithPagingSqlStrAndJoinFlowDatabase(string tableName, string flowTableName, int pageIndex,
                                                                 string uniqueField = "id", string orderFields = "",
                                                                 string direction = "", string where = "")
        {
            string al = "";
            bool isWhereExist = !string.IsNullOrWhiteSpace(where);
            bool isOrderFieldExist = !string.IsNullOrWhiteSpace(orderFields);

            string whereStr = isWhereExist ? " where " + where : "";
            string andStr = isWhereExist ? " and " + where : "";

            return al;
        }

        /// <summary>
        /// 生成Sql的Link类型的分页SQL,设计项目件箱
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">第几页</param>
        /// <param name="uniqueField">表主键</param>
        /// <param name="orderFields">排序规则字段</param>
        /// <param name="direction">升序还是降序</param>
        /// <param name="where">where子句</param>
        /// <returns></returns>
        public static string createSelectWithPaggingSqlStrForDesignPrjBox(string tableName, int pageSize, int pageIndex,
                                                                 string uniqueField = "id", string orderFields = "",
                                                                 string direction = "", string where = "")
        {
            bool isWhereExist = !string.IsNullOrWhiteSpace(where);
            bool isOrderFieldExist = !string.IsNullOrWhiteSpace(orderFields);

            string whereStr = isWhereExist ? " where " + where : "";
            string andStr = isWhereExist ? " and " + where : "";
            string orderStr = "order by 办结时间 desc";
            // Builds the same joined query as the FLOW_CASEINFO builder above.
            string queryFlowStr = String.Format("select B.*,projectstart.consunit from(select {0}.*,FLOW_CASEINFO.办结时间 from {0} inner join FLOW_CASEINFO " +
                                                "on {0}.CASENUM=FLOW_CASEINFO.案件编号) B " +
                                                "left join projectstart on B.projectnum=projectstart.projectnum", tableName);

            // Placeholder mapping: {6} (the where text) and {8} (the order clause) go on the
            // excluded-key list, and {7} adds the filter to the inner page. The T1 wrapper then
            // removes projects already present in PROJECTAMOUNT and applies {8} again before TOP
            // takes the page.
            return String.Format("SELECT TOP {0} * from (SELECT * FROM ({1}) as A WHERE ({2} NOT IN " +

                   " (SELECT TOP {3} {4}  FROM ({5}) as A {6} {8} )) {7} ) as T1 " +
                   "where T1.ProjectNum not in (select distinct T2.ProjectNum from dbo.PROJECTAMOUNT T2 where T2.ProjectNum is not null) " 
                   + "{8}", pageSize, queryFlowStr,
                   uniqueField, pageIndex * pageSize, uniqueField, queryFlowStr,
                   whereStr, andStr, orderStr);
        }

        /// <summary>
        /// 是否需要加引号
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static bool needAddMarks(Type type)
        {
            // Nullable types are unwrapped first, so int? counts as Int32 and DateTime? as
            // DateTime. Only string, DateTime and char get quotes; Guid, bool, enums and numbers
            // are written bare.
            string sType = (Nullable.GetUnderlyingType(type) ?? type).ToString();

            if (sType == "System.String" || sType == "System.DateTime" || sType == "System.Char")
                return true;

            return false;
        }
    }
}
