/*
 * Two static operations work on a database table named by the caller: one returns the fields of
 * the first row matching a condition as name/value pairs, and the other attaches GIS details to
 * one row. Both check their arguments first. They build SQL with the table name formatted into the
 * text and run it through Robot.DatabaseHelper.Instance. Each reports its outcome in a
 * CityServer.Lawer result object instead of throwing, because every exception, including the
 * validation ones, is caught and recorded with Exception.
 */
namespace TelnoDex
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// 接口函数方法实现类（内外网）
    /// </summary>
    public class PlatfromGisLinkOper
    {
        /// <summary>
        /// 根据表名及查询条件，查出指定字段的值
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="filter">条件</param>
        public static CityServer.Lawer.ResultData<TableValue> GetTableValuesByFilter(string tableName, string filter)
        {
            // The result is created outside the try so that the catch block can record any failure
            // on the same object.
            CityServer.Lawer.ResultData<TableValue> rd = new CityServer.Lawer.ResultData<TableValue>();
            try
            {
                if (string.IsNullOrWhiteSpace((tableName)))
                {
                    throw new Exception("表名不能为空");
                }
                // The table name cannot be passed as a parameter and is formatted straight into
                // the SQL text, so it must first be accepted by CaseManageREST.IsSafeTableName.
                if (!CaseManageREST.IsSafeTableName(tableName))
                {
                    throw new Exception("表名无效");
                }
                if (string.IsNullOrWhiteSpace((filter)))
                {
                    throw new Exception("查询条件不能为空");
                }
                string exMsg = "查询条件没有记录";

                // 查询表中符合条件的第一条记录
                DataTable tbProjectApp = Robot.DatabaseHelper.Instance.ExecuteDataTable(string.Format(@"select top(1) * from {0} where {1}", tableName, filter), out exMsg);
                // A query that finds no row is not an empty success: it is reported as an
                // exception carrying the message the helper returned through exMsg.
                if (tbProjectApp != null && tbProjectApp.Rows.Count > 0)
                {
                    // Because the query uses top(1), this loop runs at most once, so DataList gets
                    // one entry per column of a single row, in column order.
                    foreach (DataRow row in tbProjectApp.Rows)
                    {
                        // 获取列名的数量
                        int columnsCount = row.Table.Columns.Count;

                        // 开始循环描述
                        for (int i = 0; i < columnsCount; i++)
                        {
                            // 获取列名及值
                            string columnName = row.Table.Columns[i].ColumnName;
                            TableValue item = new TableValue();
                            item.FieldName = columnName;
                            // DBNull becomes an empty string. For example, a row with ID 5 and a
                            // null 名称 yields ("ID","5") and ("名称","").
                            item.FieldValue = Convert.IsDBNull(row[columnName]) ? "" : row[columnName].ToString();

                            rd.DataList.Add(item);
                        }
                    }
                    rd.Success();
                    return rd;
                }
                else
                {
                    rd.Exception(new Exception(exMsg));
                    return rd;
                }
            }
            catch (Exception excp)
            {
                rd.Exception(excp);
                return rd;
            }
        }

        /// <summary>
        /// 平台和GIS挂接接口
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="taskKey">表的行主键</param>
        /// <param name="gisLinkInfo">挂接的GIS信息</param>
        public static CityServer.Lawer.ResultWithoutData PlatfromLinkGis(string tableName, string taskKey, GisLinkInfo gisLinkInfo)
        {
            CityServer.Lawer.ResultWithoutData rd = new CityServer.Lawer.ResultWithoutData();
            try
            {
                string exMsg = "";

                #region ○.○参数判断
                if (string.IsNullOrWhiteSpace((tableName)))
                {
                    throw new Exception("表名不能为空");
                }
                if (!CaseManageREST.IsSafeTableName(tableName))
                {
                    throw new Exception("表名无效");
                }
                if (string.IsNullOrWhiteSpace((taskKey)))
                {
                    throw new Exception("taskKey");
                }
                if (gisLinkInfo == null || string.IsNullOrWhiteSpace(gisLinkInfo.GISNo))
                {
                    throw new Exception("GIS信息错误");
                }
                #endregion

                // One parameter list serves both statements: the count query uses only @GISNo, and
                // the update uses all four.
                List<Robot.DbParam> parameters = new List<Robot.DbParam>();
                parameters.Add(Robot.DbParam.New("GISNo", gisLinkInfo.GISNo));
                parameters.Add(Robot.DbParam.New("GISxy", gisLinkInfo.GISxy));
                parameters.Add(Robot.DbParam.New("GISLayerName", gisLinkInfo.GISLayerName));
                parameters.Add(Robot.DbParam.New("taskKey", taskKey));

                // Any row in the table that already holds this GIS number blocks the link. That
                // includes the target row itself, so linking the same number to the same record
                // again is also rejected.
                int linkCount = Convert.ToInt32(Robot.DatabaseHelper.Instance.ExecuteScalar(string.Format(@"select count(*) from {0} where GIS编号=@GISNo", tableName), out exMsg, parameters));
                if (linkCount > 0)
                {
                    throw new Exception("该设备已被挂接过，不能重复挂接");
                }

                // 执行挂接
                if (Robot.DatabaseHelper.Instance.ExecuteNonQuery(string.Format("update {0} set GIS编号=@GISNo,GIS坐标=@GISxy,GIS图层=@GISLayerName,坐标位置=@GISxy where ID=@taskKey",
                    tableName), out exMsg, parameters) > 0)
                {
                    // This branch is reached only when the update changed at least one row. GISxy
                    // is written to both GIS坐标 and 坐标位置.
                    rd.Success();
                    return rd;
                }
                else
                {
                    // Zero affected rows, for example when taskKey matches no ID, ends here with
                    // the helper's exMsg as the message.
                    rd.Exception(new Exception(exMsg));
                    return rd;
                }
            }
            catch (Exception excp)
            {
                // Validation failures and the duplicate-link check both arrive here as exceptions,
                // so callers see them only through the returned result.
                rd.Exception(excp);
                return rd;
            }
        }
    }
}
