/*
 * Inner-joins two DataTables on matching key columns into a new table. The array overload does the
 * work: it copies both tables into a temporary DataSet, relates them by the key columns, and emits
 * one row per matching parent and child pair. The single-column and column-name overloads only
 * wrap their keys in one-element arrays. The inputs are left unchanged, and the result stands
 * alone after the DataSet is disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    public class MergeDataTable1
    {
        /// <summary>
        /// 数据集中表连接
        /// </summary>
        /// <param name="First">第一个表</param>
        /// <param name="Second">第二个表</param>
        /// <param name="FJC">第一个表 相识列的集合</param>
        /// <param name="SJC">第二个表 相识列的集合</param>
        /// <returns>返回两个表中数据集合</returns>
        public static DataTable Join(DataTable First, DataTable Second, DataColumn[] FJC, DataColumn[] SJC)
        {
            //创建输出表
            DataTable table = new DataTable("Join");
            // The result table is never added to this DataSet, so disposing it leaves the returned
            // table intact.
            using (DataSet ds = new DataSet())
            {
                //创建数据集合
                ds.Tables.AddRange(new DataTable[] { First.Copy(), Second.Copy() });
                //定义第一个表 相识列(key)集合
                DataColumn[] parentcloumns = new DataColumn[FJC.Length];
                for (int i = 0; i < parentcloumns.Length; i++)
                {
                    // Key columns are found by name in the copies, so FJC and SJC only supply
                    // names; a name absent from its table yields a null entry here.
                    parentcloumns[i] = ds.Tables[0].Columns[FJC[i].ColumnName];
                }
                //定义第二个表相识列 key值集合
                DataColumn[] childcolumns = new DataColumn[SJC.Length];
                for (int i = 0; i < childcolumns.Length; i++)
                {
                    childcolumns[i] = ds.Tables[1].Columns[SJC[i].ColumnName];
                }
                //定义两个表之间的关系
                DataRelation r = new DataRelation(string.Empty, parentcloumns, childcolumns, false);
                //把表的关系存储到数据集中
                ds.Relations.Add(r);
                // The relation was created without constraints, so First's keys need not be
                // unique. Output columns follow First's order, then Second's, matching the order
                // values are copied below.
                for (int i = 0; i < First.Columns.Count; i++)
                {
                    //定义输出表的列
                    table.Columns.Add(First.Columns[i].ColumnName, First.Columns[i].DataType);
                }
                //表明列之间是否存冲突
                for (int i = 0; i < Second.Columns.Count; i++)
                {
                    // A clashing name from Second gets the suffix _Second: First (ID, Name) and
                    // Second (ID, Value) give ID, Name, ID_Second, Value. If the suffixed name
                    // also exists, Add throws.
                    if (!table.Columns.Contains(Second.Columns[i].ColumnName)) table.Columns.Add(Second.Columns[i].ColumnName, Second.Columns[i].DataType);
                    else table.Columns.Add(Second.Columns[i].ColumnName + "_Second", Second.Columns[i].DataType);
                }
                table.BeginLoadData();
                //遍历父表
                foreach (DataRow parentrow in ds.Tables[0].Rows)
                {
                    //按照父表的key值 查找到子表满足父表的key值的数据集合
                    DataRow[] childrows = parentrow.GetChildRows(r);
                    // Parent rows without a match are dropped; a parent matching two children
                    // yields two output rows.
                    if (childrows != null && childrows.Length > 0)
                    {
                        //得到父表的列集合
                        object[] parentarray = parentrow.ItemArray;
                        foreach (DataRow childrow in childrows)
                        {
                            //得到子表的列集合
                            object[] childarray = childrow.ItemArray;
                            //把父表和子表联合成新的集合
                            object[] joinarray = new object[parentarray.Length + childarray.Length];
                            Array.Copy(parentarray, 0, joinarray, 0, parentarray.Length);
                            // Child values start right after the parent's, lining up with the
                            // column order built above; LoadDataRow with true accepts each row, so
                            // all come out Unchanged.
                            Array.Copy(childarray, 0, joinarray, parentarray.Length, childarray.Length);
                            //把联合的数据集合存储到新表
                            table.LoadDataRow(joinarray, true);
                        }
                    }
                }
                table.EndLoadData();
            }
            //输出表
            return table;
        }
        /// <summary>
        /// 数据集中表连接
        /// </summary>
        /// <param name="First">第一个表</param>
        /// <param name="Second">第二个表</param>
        /// <param name="FJC">第一个表 相识列</param>
        /// <param name="SJC">第二个表 相识列</param>
        /// <returns>返回两个表数据集合</returns>
        public static DataTable Join(DataTable First, DataTable Second, DataColumn FJC, DataColumn SJC)
        {
            return Join(First, Second, new DataColumn[] { FJC }, new DataColumn[] { SJC });
        }
        /// <summary>
        /// /数据集中表连接
        /// </summary>
        /// <param name="First">第一个表</param>
        /// <param name="Second">第二个表</param>
        /// <param name="FJC">第一个表的相应列</param>
        /// <param name="SJC">第二个表的相应列</param>
        /// <returns>返回两个表的数据集合</returns>
        public static DataTable Join(DataTable First, DataTable Second, String FJC, String SJC)
        {
            // A column name missing from its table looks up null, and the array overload then
            // throws when it reads ColumnName.
            return Join(First, Second, new DataColumn[] { First.Columns[FJC] }, new DataColumn[] { Second.Columns[SJC] });
        }
    }
}
