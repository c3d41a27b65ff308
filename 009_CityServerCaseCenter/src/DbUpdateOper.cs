/*
 * Copies configuration rows from the NewDb copy of 工单表字段配置表 into the OldDb copy. Both tables are
 * read whole. A new row is inserted into the old database only when no old row has the same 表名 and
 * 字段名. Existing rows are never changed or deleted. The result is the error text collected along
 * the way, or an exception message.
 */
using CityServer.Lawer;
using System;
using System.Data;
using System.Linq;

namespace CityServer.CaseCenter
{
    /// <summary>
    /// 数据库更新操作类(生产环境使用，研发环境不要运行此方法，防止影响研发数据)
    /// 主要用于配置参数的更新
    /// 如流程表，工单表字段配置等
    /// </summary>
    public class DbUpdateOper
    {
        /// <summary>
        /// 更新工单表字段配置
        /// 目前设定该配置表只存在增加，不存在删除和修改的情况
        /// 在此基础上，对新增的记录
        /// 如果在新库存在记录，老库上不存在，那么需要将该记录作为新的记录插入到老库
        /// </summary>
        /// <returns></returns>
        internal static string UpdateTableFieldConfig()
        {
            try
            {
                string tableName = "工单表字段配置表";
                //老的配置表作为参照
                string oldConStr = ConnectionStringManager.GetConnString("OldDb");
                string newConStr = ConnectionStringManager.GetConnString("NewDb");

                string errMsg = "";
                //获取老的表记录
                string oldSql = @"select * from " + tableName;
                // errMsg is reused by every database call, so only the most recent call's message
                // survives into the return value.
                DataTable oldDt = DataBaseHelper.ExecuteDataTable(oldSql, oldConStr, out errMsg);
                //获取新库中记录
                string newSql = @"select * from " + tableName;
                DataTable newDt = DataBaseHelper.ExecuteDataTable(newSql, newConStr, out errMsg);
                foreach (DataRow newRow in newDt.Rows)
                {
                    string newTableName = DBTool.ToString(newRow["表名"]);
                    string newFieldName = DBTool.ToString(newRow["字段名"]);
                    // Rows are matched on the pair 表名 plus 字段名, so a field that exists in the old
                    // table is skipped even if its other columns differ.
                    DataRow[] oldRows = oldDt.Select("表名='" + newTableName
                        + "' and 字段名='" + newFieldName + "'");
                    if (oldRows != null && oldRows.Length > 0)
                    {
                        //do nothing
                        continue;
                    }
                    // Each value is quoted as text through SqlText, including numeric-looking
                    // columns such as 显示顺序, and conversion to the column types is left to the
                    // database.
                    string insSql = @"INSERT INTO [工单表字段配置表]([表名], [字段名], [别名]
                                        , [界面分组], [类型], [形态], [单位], [配置信息], [预设值]
                                        , [横跨距], [纵跨距], [只读], [验证规则], [可否补正], [显示顺序]
                                        , [同步到事件], [触发异常值], [触发事件], [触发事件字段集]) 
                                          VALUES
                                         ('" + SqlText(newRow, "表名") + "', " +
                                                    "'" + SqlText(newRow, "字段名") + @"', " +
                                                    "'" + SqlText(newRow, "别名") + @"'
                                         , '" + SqlText(newRow, "界面分组") + @"'
                                          , " + "'" + SqlText(newRow, "类型") + @"'
                                         , " + "'" + SqlText(newRow, "形态") + @"'," +
                                               "'" + SqlText(newRow, "单位") + @"'," +
                                              "'" + SqlText(newRow, "配置信息") + @"'," +
                                            "'" + SqlText(newRow, "预设值") + @"', " +
                                            "'" + SqlText(newRow, "横跨距") + @"'," +
                                             "'" + SqlText(newRow, "纵跨距") + @"'," +
                                            "'" + SqlText(newRow, "只读") + @"'," +
                                              "'" + SqlText(newRow, "验证规则") + @"'," +
                                            "'" + SqlText(newRow, "可否补正") + @"', " +
                                            "'" + SqlText(newRow, "显示顺序") + @"'," +
                                              "'" + SqlText(newRow, "同步到事件") + @"'," +
                                           "'" + SqlText(newRow, "触发异常值") + @"'," +
                                             "'" + SqlText(newRow, "触发事件") + @"'," +
                                             "'" + SqlText(newRow, "触发事件字段集") + "')";
                    int sign = DataBaseHelper.ExecuteNonQuery(insSql, oldConStr, out errMsg);
                    // An insert is treated as failed unless exactly one row is affected. The SQL
                    // is then appended to errMsg and copying stops, so rows after it are not
                    // inserted and rows before it stay inserted.
                    if (sign != 1)
                    {
                        errMsg += insSql + ";";
                        break;
                    }
                }
                return errMsg;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 读取字段值并转义为SQL字符串
        /// </summary>
        private static string SqlText(DataRow row, string column)
        {
            // Single quotes are doubled, so a value such as O'Brien becomes O''Brien inside the
            // quoted literal.
            return DBTool.ToString(row[column]).Replace("'", "''");
        }
    }
}
