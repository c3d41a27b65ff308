/*
 * Maps ADO.NET DataRow values onto object properties by matching column names to property names,
 * and builds SQL text from objects and paging parameters by string formatting. ToEnity and
 * ToEntity create an instance and hand it to CopyToEntity, which checks each property with
 * CanSetPropertyValue and assigns it through SetPropertyValue. The insert and update builders read
 * public properties through reflection and use needAddMarks to choose between a quoted literal and
 * a bare value. The paging builders skip earlier rows with a TOP ... NOT IN subquery. Every method
 * is static and no state is shared between calls.
 */
namespace DatabaseDAL
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    public class Mapper
    {
        /// <summary>
        /// Returns null when either argument is null; otherwise the new instance is filled from the
        /// row and returned as object.
        /// </summary>
        public static object ToEnity(DataRow adaptedRow, Type entityType)
        {
            if (entityType == null || adaptedRow == null)
            {
                return null;
            }
            // Activator.CreateInstance needs a public parameterless constructor on entityType and
            // throws if there is none.
            var entity = Activator.CreateInstance(entityType);
            CopyToEntity(entity, adaptedRow);
            return entity;
        }

        /// <summary>
        /// Datarow转化实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="adaptedRow">数据源</param>
        /// <param name="value">类型对象</param>
        /// <returns></returns>
        public static T ToEntity<T>(DataRow adaptedRow, T value) where T : new()
        {
            var entity = new T();
            // The value argument is only tested for null and never read, so a new T is always
            // returned; it stays unpopulated when value or adaptedRow is null.
            if (value == null || adaptedRow == null)
            {
                return entity;
            }
            entity = new T();
            CopyToEntity(entity, adaptedRow);
            return entity;
        }

        /// <summary>
        /// 数据适配器中当前行的数据表的字段赋到实体上
        /// </summary>
        /// <param name="entity">实体类</param>
        /// <param name="adaptedRow">数据适配器中当前行</param>
        public static void CopyToEntity(object entity, DataRow adaptedRow)
        {
            if (entity == null || adaptedRow == null)
            {
                return;
            }
            // Only public instance properties are visited, and each one maps to the column with
            // exactly its name.
            var pps = entity.GetType().GetProperties();
            foreach (var propertyInfo in pps)
            {
                if (!CanSetPropertyValue(propertyInfo, adaptedRow))
                {
                    continue;
                }
                try
                {
                    // A DBNull cell is written as null. This branch has no catch, so an exception
                    // from SetValue here reaches the caller.
                    if (adaptedRow[propertyInfo.Name] is DBNull)
                    {
                        propertyInfo.SetValue(entity, null, null);
                        continue;
                    }
                    // A false result means the conversion failed and the property keeps whatever
                    // value the constructor gave it. The loop moves on either way, so a failed
                    // column does not stop the other properties.
                    if (!SetPropertyValue(entity, adaptedRow, propertyInfo))
                    {
                        continue;
                    }
                }
                finally
                {
                }
            }
        }

        /// <summary>
        /// A property is filled only when it has a setter and the row's table has a column of the
        /// same name. Columns with no matching property are ignored.
        /// </summary>
        private static bool CanSetPropertyValue(PropertyInfo propertyInfo, DataRow adaptedRow)
        {
            if (!propertyInfo.CanWrite)
            {
                return false;
            }
            if (!adaptedRow.Table.Columns.Contains(propertyInfo.Name))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false only when an assignment in the non-date branch throws. The DateTime branch
        /// always reports success.
        /// </summary>
        private static bool SetPropertyValue(object entity, DataRow adaptedRow, PropertyInfo propertyInfo)
        {
            if (propertyInfo.PropertyType == typeof(DateTime?) || propertyInfo.PropertyType == typeof(DateTime))
            {
                DateTime d = DateTime.MaxValue;
                // The cell is turned into text and parsed again with the current culture. When
                // parsing fails, TryParse overwrites d with DateTime.MinValue, so the MaxValue
                // start value never reaches the property. Either way the result is stored and true
                // is returned.
                DateTime.TryParse(adaptedRow[propertyInfo.Name].ToString(),
                    CultureInfo.CurrentCulture, DateTimeStyles.None, out d);
                propertyInfo.SetValue(entity, d, null);
            }
            else
            {
                try
                {
                    //之前没有在这里特殊处理，DateTime -> string，导致出错，在页面显示出： 11/10/2013 6:38:39 AM 之类的格式，因此END
                    if (adaptedRow[propertyInfo.Name].GetType().ToString() == "System.DateTime" && propertyInfo.PropertyType.ToString() == "System.String")
                    {
                        // The DateTime cell is rendered in a fixed 24-hour form, for example
                        // "2013-11-10 06:38:39", instead of culture-dependent text.
                        string tempDateTime = DateTime.Parse(adaptedRow[propertyInfo.Name].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                        // A stored 1900-01-01 midnight is shown as an empty string rather than as
                        // a date.
                        if (tempDateTime == "1900-01-01 00:00:00") tempDateTime = "";
                        propertyInfo.SetValue(entity, tempDateTime, null);
                    }
                    else if (adaptedRow[propertyInfo.Name].GetType().ToString() == "System.Double" && propertyInfo.PropertyType.ToString() == "System.Single")
                    {
                        // A double column is converted for a float property by printing and
                        // reparsing it with the current culture, e.g. 3.25 becomes 3.25f. Any
                        // other type mismatch falls through to a direct SetValue, which throws and
                        // lands in the catch.
                        float temp = float.Parse(adaptedRow[propertyInfo.Name].ToString());
                        propertyInfo.SetValue(entity, temp, null);
                    }
                    else
                        propertyInfo.SetValue(entity, adaptedRow[propertyInfo.Name], null);
                }
                catch (Exception)
                {
                    // Swallowing the exception lets CopyToEntity keep mapping the remaining
                    // properties.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Emits one INSERT for the non-empty properties of model. Example: filterFields "id" and a
        /// model with Id=7, Name="O'Neil", Age=5 gives insert into T (Name,Age) values
        /// ('O''Neil',5). It returns an empty string when no property qualifies.
        /// </summary>
        public static string createInsertSqlStr(string filterFields, object model, string tableName)
        {
            string resultSqlStr = "";
            Type typer = model.GetType();
            PropertyInfo[] temp_pi = typer.GetProperties();
            // Names are compared in upper case, so the comma list is case-insensitive. Any spaces
            // around the commas stay in the names and prevent a match.
            string[] arr_filterFields = filterFields.ToUpper().Split(',');
            string fields = "";
            string values = "";
            //循环字段
            foreach (var pi in temp_pi)
            {
                var fieldName = pi.Name;
                var val = pi.GetValue(model, null);
                var addMarks = needAddMarks(pi.PropertyType);
                // Properties that are null or render as an empty string are left out of the column
                // list entirely, so the column takes its database default.
                if (val != null && val.ToString() != "")
                {
                    if (!arr_filterFields.Contains(fieldName.ToUpper()))
                    {
                        if (fields != "")
                        {
                            fields += ",";
                            values += ",";
                        }
                        // Quoted types get single quotes doubled inside the literal. Numbers and
                        // other types are written with ToString under the current culture.
                        values += addMarks ? string.Format("'{0}'", val.ToString().Replace("'", "''")) : val.ToString();
                        fields += fieldName;
                    }
                    else
                        continue; //过滤掉的字段不作任何处理
                }
            }
            if (fields != "")
            {
                // Column and value lists are built in step, so their positions match pairwise.
                resultSqlStr = string.Format("insert into {0} ({1}) values ({2})", tableName, fields, values);
            }
            return resultSqlStr;
        }

        //uniqueFields:  1001,1002   大写逗号方式分割字段名称
        //fileterFilelds:  4001,4002   大写逗号方式分割字段名称
        public static string createUpdateSqlStr(string uniqueFields, object model, string tableName, string filterFields = "")
        {
            // Builds an UPDATE that sets every property not named in uniqueFields or filterFields
            // and matches on the non-empty unique fields joined with "and". Example: uniqueFields
            // "ID", Id=3, Name=null gives update T set Name='' where Id=3.
            string resultSqlStr = "";
            Type typer = model.GetType();
            PropertyInfo[] temp_pi = typer.GetProperties();
            string[] arr_uniqueFields = uniqueFields.ToUpper().Split(',');
            string[] arr_filterFields = filterFields.ToUpper().Split(',');
            //普通字段
            string filters = "";
            List<string> setstr_list_Str = new List<string>();
            //条件
            string uniqueWhere = "";

            //循环字段
            foreach (var pi in temp_pi)
            {
                var fieldName = pi.Name;
                var val = pi.GetValue(model, null);
                var addMarks = needAddMarks(pi.PropertyType);
                // Empty values still produce a SET clause. Non-nullable quoted types become '',
                // while nullable types and unquoted types such as int? become null.
                if (val == null || val.ToString() == "")
                {
                    if (!arr_uniqueFields.Contains(fieldName.ToUpper()) && !arr_filterFields.Contains(fieldName.ToUpper()))
                        setstr_list_Str.Add(addMarks && Nullable.GetUnderlyingType(pi.PropertyType) == null ? string.Format("{0}=''", fieldName) : string.Format("{0}=null", fieldName));
                }
                else
                {
                    //当成普通字段处理
                    if (!arr_uniqueFields.Contains(fieldName.ToUpper()) && !arr_filterFields.Contains(fieldName.ToUpper()))
                    {
                        setstr_list_Str.Add(addMarks ? string.Format("{0}='{1}'", fieldName, val.ToString().Replace("'", "''")) : string.Format("{0}={1}", fieldName, val));
                    }
                    //识别为主键处理
                    else if (arr_uniqueFields.Contains(fieldName.ToUpper()))
                    {
                        // A unique field whose value is null or empty adds nothing to the
                        // condition, so the WHERE covers only the keys that carry a value.
                        if (uniqueWhere != "") uniqueWhere += " and ";
                        uniqueWhere += addMarks ? string.Format("{0}='{1}'", fieldName, val.ToString().Replace("'", "''")) : string.Format("{0}={1}", fieldName, val);
                    }
                }
            }

            //开始拼接语句
            foreach (var str in setstr_list_Str)
            {
                if (filters != "") filters += ",";
                filters += str;
            }

            // With no settable columns the result stays empty and no statement is produced.
            if (filters != "")
            {
                if (uniqueWhere != "")
                    resultSqlStr = string.Format("update {0} set {1} where {2}", tableName, filters, uniqueWhere);
                else
                    resultSqlStr = string.Format("update {0} set {1} where {2}", tableName, filters, uniqueWhere);
            }

            return resultSqlStr;
        }

        /// <summary>
        /// 分页查询SqlStr
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="uniqueField">表唯一主键</param>
        /// <param name="orderFields">排序字段（多个字段用,分割，例如 ID, JobTitle, VacationHours DESC）</param>
        /// <param name="direction">排序方向 ASC or DESC</param>
        /// <param name="where">附加where条件（不要写 WHERE 关键字）</param>
        /// <returns></returns>
        public static string createSelectWithPaggingSqlStr(string tableName, int pageSize, int pageIndex, string uniqueField = "id", string orderFields = "", string direction = "", string where = "")
        {
            string resultSqlStr = "";

            //有效性判断
            var hasWhere = !string.IsNullOrWhiteSpace(where); //是否有附加WHERE 条件
            var hasOrderField = !string.IsNullOrWhiteSpace(orderFields); //是否有附加orderfields条件

            //拼接where 和 order
            var _where = hasWhere == true ? " where " + where : "";
            var _where2 = hasWhere == true ? " and " + where : "";
            // direction is appended after orderFields, and orderFields may already carry its own
            // ASC/DESC per column.
            var _order = hasOrderField == true ? " order by " + orderFields + " " + direction : "";

            // pageIndex is zero-based. With pageSize 10 and pageIndex 2, the inner query takes the
            // first 20 uniqueField values in the same filter and order, and the outer query
            // returns the next 10 rows. Page 0 uses TOP 0, which excludes nothing. The order
            // clause is written into both the subquery and the outer query so that both rank the
            // rows the same way.
            resultSqlStr = string.Format(@"SELECT TOP {0} * FROM {1} WHERE ({2} NOT IN (SELECT TOP {3} {4}  FROM {5} {6} {7} )) {8} {9}",
                pageSize, tableName, uniqueField, pageIndex * pageSize, uniqueField, tableName, _where, _order, _where2, _order);

            return resultSqlStr;
        }

        /// <summary>
        /// 分页查询SqlStr
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="uniqueField">表唯一主键</param>
        /// <param name="orderFields">排序字段（多个字段用,分割，例如 ID, JobTitle, VacationHours DESC）</param>
        /// <param name="direction">排序方向 ASC or DESC</param>
        /// <param name="where">附加where条件（不要写 WHERE 关键字）</param>
        /// <returns></returns>
        public static string createSelectWithPaggingSqlStrForDoingAndDoneBox(string tableName, int pageSize, int pageIndex, string uniqueField = "id", string orderFields = "", string direction = "", string where = "")
        {
            string resultSqlStr = "";

            //有效性判断
            var hasWhere = !string.IsNullOrWhiteSpace(where); //是否有附加WHERE 条件
            var hasOrderField = !string.IsNullOrWhiteSpace(orderFields); //是否有附加orderfields条件

            //拼接where 和 order
            var _where = hasWhere == true ? " where " + where : "";
            var _where2 = hasWhere == true ? " and " + where : "";
            // The sort is fixed to 承办时间 descending, so orderFields and direction have no effect
            // here.
            var _order = "order by 承办时间 desc";

            // The join adds FLOWDOINGCASE.承办时间 to every row of tableName by matching CASENUM to
            // 案件编号. The derived table is aliased A, so where and uniqueField must use unqualified
            // column names.
            string joinTableSql = string.Format(@"select {0}.*,flowdoingcase.承办时间 from {0} inner join FLOWDOINGCASE on {0}.CASENUM=FLOWDOINGCASE.案件编号", tableName);
            // Paging follows the same zero-based TOP ... NOT IN scheme over the joined rows.
            resultSqlStr = string.Format(@"SELECT TOP {0} * FROM ({1}) as A WHERE ({2} NOT IN (SELECT TOP {3} {4}  FROM ({5}) as A {6} {7} )) {8} {9}",
                pageSize, joinTableSql, uniqueField, pageIndex * pageSize, uniqueField, joinTableSql, _where, _order, _where2, _order);

            return resultSqlStr;
        }

        /// <summary>
        /// 分页查询SqlStr
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="uniqueField">表唯一主键</param>
        /// <param name="orderFields">排序字段（多个字段用,分割，例如 ID, JobTitle, VacationHours DESC）</param>
        /// <param name="direction">排序方向 ASC or DESC</param>
        /// <param name="where">附加where条件（不要写 WHERE 关键字）</param>
        /// <returns></returns>
        public static string createSelectWithPaggingSqlStrForFinishedBox(string tableName, int pageSize, int pageIndex, string uniqueField = "id", string orderFields = "", string direction = "", string where = "")
        {
            string resultSqlStr = "";

            //有效性判断
            var hasWhere = !string.IsNullOrWhiteSpace(where); //是否有附加WHERE 条件
            var hasOrderField = !string.IsNullOrWhiteSpace(orderFields); //是否有附加orderfields条件

            //拼接where 和 order
            var _where = hasWhere == true ? " where " + where : "";
            var _where2 = hasWhere == true ? " and " + where : "";
            // The order is fixed to 办结时间 descending, and the orderFields and direction arguments
            // are ignored.
            var _order = "order by 办结时间 desc";

            // 办结时间 comes from FLOW_CASEINFO through the same CASENUM-to-案件编号 join, wrapped as
            // derived table A.
            string joinTableSql = string.Format(@"select {0}.*,FLOW_CASEINFO.办结时间 from {0} inner join FLOW_CASEINFO on {0}.CASENUM=FLOW_CASEINFO.案件编号", tableName);
            resultSqlStr = string.Format(@"SELECT TOP {0} * FROM ({1}) as A WHERE ({2} NOT IN (SELECT TOP {3} {4}  FROM ({5}) as A {6} {7} )) {8} {9}",
                pageSize, joinTableSql, uniqueField, pageIndex * pageSize, uniqueField, joinTableSql, _where, _order, _where2, _order);

            return resultSqlStr;
        }


        /// <summary>
        /// 根据指定的数据库连接和指定的关联表获取分页数据,关联表含有flowID字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="flowTableName"></param>
        /// <param name="pageIndex"></param>
        /// <param name="uniqueField"></param>
        /// <param name="orderFields"></param>
        /// <param name="direction"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public static string createSelectWithPagingSqlStrAndJoinFlowDatabase(string tableName, string flowTableName,
            int pageIndex, string uniqueField = "id", string orderFields = "", string direction = "", string where = "")
        {
            string resultSqlStr = "";

            //有效性判断
            var hasWhere = !string.IsNullOrWhiteSpace(where); //是否有附加WHERE 条件
            var hasOrderField = !string.IsNullOrWhiteSpace(orderFields); //是否有附加orderfields条件

            //拼接where 和 order
            var _where = hasWhere == true ? " where " + where : "";
            var _where2 = hasWhere == true ? " and " + where : "";
            return resultSqlStr;
        }


        /// <summary>
        /// Types that need quoted SQL literals are matched by their full type name. Any type not in
        /// this list, including nullable char and numeric types, is written unquoted.
        /// </summary>
        private static bool needAddMarks(Type type)
        {
            switch (type.ToString())
            {
                case "System.String":
                case "System.DateTime":
                case "System.Nullable`1[System.DateTime]":
                case "System.Char":
                    return true;
                default:
                    return false;
            }
        }
    }
}
