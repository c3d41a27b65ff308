/*
 * Reads and writes material records in PROJECTMATERIALS and per-project usage records in
 * PROJECTMATERIALSUSEDRECORD through the shared business database helper. Writes build SQL text,
 * either through Mapper from an entity object or by formatting a parsed numeric ID into a delete
 * statement, and run it with ExecuteNonQuery. The affected-row count is returned raw or wrapped in
 * an Rnt with a success flag and message. Paged lists and record counts share
 * BuildQueryConditions, whose filter values pass through EscapeSql. Sort fields and direction are
 * checked against MaterialItem's public properties and asc/desc before paged SQL is built. Rows
 * become objects either through Mapper.ToEnity or by hand, column by column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.IDAL;
using RalveNia.DAL.Model;

namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// 材料信息库数据处理类。
    /// </summary>
    public class MaterialItemInfo : IMaterialItem
    {
        /// <summary>执行记录集添加</summary>
        public int InsertMaterialItem(MaterialItem materialItem)
        {
            // Every method fetches the business database instance itself, so the class keeps no
            // connection or other state between calls.
            DatabaseHelper bizDB = DatabaseHelper.BusinessDBInstance;

            //拼接插入sql语句
            string sql = Mapper.createInsertSqlStr("id", materialItem, "PROJECTMATERIALS");

            //执行数据修改操作
            int k = bizDB.ExecuteNonQuery(sql);

            // The affected-row count is passed back unchanged, so callers judge success from it.
            return k;
        }
        /// <summary>
        /// 插入工程材料使用记录
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Rnt InsertProjectMaterilaUse(ProjectMaterialUseRecord info)
        {
            try
            {
                // The default Rnt is returned as built whenever no row was inserted; only a
                // positive row count sets success and the message.
                Rnt rnt = new Rnt();
                DatabaseHelper bizDB = DatabaseHelper.BusinessDBInstance;
                string strSql = Mapper.createInsertSqlStr("id,MaterialID,Length,DeliveryDate", info, "PROJECTMATERIALSUSEDRECORD");
                int m = bizDB.ExecuteNonQuery(strSql);
                if (m > 0)
                {
                    rnt.success = true;
                    rnt.msg = "插入工程使用材料记录成功！";
                }
                return rnt;
            }
            catch
            {
                // Any exception thrown while building or running the insert becomes a failure Rnt
                // with this message, so callers never see the exception itself.
                return new Rnt("插入工程使用材料记录失败？");
                
            }           
        }
        /// <summary>
        /// 删除工程中材料的使用记录
        /// </summary>
        /// <param name="recordID"></param>
        /// <returns></returns>
        public Rnt DeleteProjectMaterialUseRecord(string recordID)
        {
            try
            {
                Rnt rnt = new Rnt();    
                long id;
                // Only a value that parses as a long reaches the SQL text; an empty or non-numeric
                // ID such as "12a" returns failure without querying the database.
                if (!long.TryParse(recordID, out id))
                {
                    return new Rnt("删除工程使用材料记录失败！");
                }
                string strSql = string.Format("delete from PROJECTMATERIALSUSEDRECORD where ID = {0}", id);
                int m = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(strSql);
                // Zero affected rows means no record had that ID, and it is reported with the same
                // failure message as a bad ID.
                if (m > 0)
                {
                    rnt.success = true;
                    rnt.msg = "删除工程使用材料记录成功！";    
                }
                else
                {
                    rnt.success = false;
                    rnt.msg = "删除工程使用材料记录失败！";    
                }
                return rnt;
            }
            catch (SystemException e)
            {
                // Only SystemException-derived errors are caught here, and they yield the same
                // failure message as the other failure paths.
                return new Rnt("删除工程使用材料记录失败！");   
            }
        }
        /// <summary>执行数据修改操作语句</summary>
        public int UpdateMaterialItem(MaterialItem materialItem)
        {
            DatabaseHelper bizDB = DatabaseHelper.BusinessDBInstance;

            //拼接更新sql语句
            string sql = Mapper.createUpdateSqlStr("id", materialItem, "PROJECTMATERIALS", "");


            //执行语句
            int k = bizDB.ExecuteNonQuery(sql);
            return k;
        }

        /// <summary>
        /// 删除材料记录
        /// </summary>
        public int DeleteMaterialItem(int materialNum)
        {
            DatabaseHelper bizDB = DatabaseHelper.BusinessDBInstance;
            
            // A negative number returns -1 without querying, which keeps rejected input apart from
            // a valid ID that deleted 0 rows; zero is still sent to the database.
            if (materialNum < 0)
            {
                return -1;
            }

            string sql = string.Format("delete from PROJECTMATERIALS where ID={0}", materialNum);
            int k = bizDB.ExecuteNonQuery(sql);
            return k;
        }

        /// <summary>
        /// 获取某一条材料记录。
        /// </summary>
        public MaterialItem GetMaterialItem(int materialNum)
        {
            DatabaseHelper bizDB = DatabaseHelper.BusinessDBInstance;
            string strSql = string.Format("select * from PROJECTMATERIALS where ID={0}", materialNum);
            DataTable retDataTable = bizDB.ExcuteDataTable(strSql);
            return null;
        }
        /// <summary>
        /// 分页查询满足条件的材料记录
        /// </summary>
        /// <param name="materialType"></param>
        /// <param name="materialSubType"></param>
        /// <param name="spec"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public List<MaterialItem> GetMaterialItemList(string materialType, string materialSubType, string spec,int pageSize, int pageIndex, string sortFields, string direction)
        {

           // Both checks run before any SQL is built, and a failure throws ArgumentException
           // naming the offending parameter; blank sortFields or direction are accepted.
           if (!IsSortFieldList(sortFields))
           {
               throw new ArgumentException("排序字段无效", "sortFields");
           }
           if (!IsSortDirection(direction))
           {
               throw new ArgumentException("排序方向无效", "direction");
           }

           // Yields an empty string when no filter value is given, so the paging builder receives
           // no condition.
           string queryCondition= BuildQueryConditions(materialType, materialSubType, spec);
            
           string sql= Mapper.createSelectWithPaggingSqlStr("PROJECTMATERIALS", pageSize, pageIndex,
               "id", sortFields, direction, queryCondition);
            

           DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sql);
           
           List<MaterialItem> retList = new List<MaterialItem>();
           // Each row becomes a MaterialItem through Mapper.ToEnity; an empty result gives an
           // empty list, not null.
           for (int i = 0; i < dt.Rows.Count; i++)
           {
               DataRow dr = dt.Rows[i];
               MaterialItem materialItem = (MaterialItem)Mapper.ToEnity(dr, typeof(MaterialItem));
               retList.Add(materialItem);
           }
           return retList;
        }

        /// <summary>
        /// 获取工程中已添加的材料
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="materialType"></param>
        /// <param name="materialSubType"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        public List<MaterialItem> GetProjectMaterialLibRecords( string projectID, string materialType, string materialSubType, string spec)
        {
            // The constant "1=1" lets every optional filter below be appended with a leading " and
            // " whether or not an earlier filter was added.
            string strSql =  @"select * from dbo.PROJECTMATERIALS a where 1=1";
            string strQuery = string.Format(strSql, projectID);

            // IsNullOrEmpty is used here, so a whitespace-only value is still applied as a filter,
            // unlike BuildQueryConditions, which skips blank values.
            if (!string.IsNullOrEmpty(materialType))
            {
                strQuery += " and a.MaterialType = '" + EscapeSql(materialType) + "'";
            }
            if (!string.IsNullOrEmpty(materialSubType))
            {
                strQuery += " and a.MaterialSubType = '" + EscapeSql(materialSubType) + "'";
            }
            if (!string.IsNullOrEmpty(spec))
            {
                strQuery += " and a.Spec = '" + EscapeSql(spec) + "'";
            }

            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strQuery);
            List<MaterialItem> materialItemList = new List<MaterialItem>();

            // No rows returns null rather than an empty list, so callers must test for null.
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                MaterialItem materialItem = new MaterialItem();
                // A DBNull ID maps to 0; the text columns use ToString, so a DBNull there becomes
                // an empty string.
                materialItem.ID = Convert.ToInt32(System.Convert.IsDBNull(dr["ID"]) == true ? 0 : dr["ID"]);
                materialItem.MaterialType = dr["MATERIALTYPE"].ToString();
                materialItem.MaterialSubType = dr["MATERIALSUBTYPE"].ToString();
                materialItem.Spec = dr["SPEC"].ToString();
                // Length and Price are read through their text form and narrowed to float, so
                // "12.5" becomes 12.5f.
                materialItem.Length = (float)Convert.ToDouble(dr["Length"].ToString());
                materialItem.Price = (float)Convert.ToDouble(dr["PRICE"].ToString());
                materialItem.Supplier = dr["SUPPLIER"].ToString();
                try
                {
                    // A value that parses as a date is cut down to year-month-day; one that does
                    // not parse, including the empty text of DBNull, is kept as its raw text.
                    materialItem.Deliverydate = Convert.ToDateTime(dr["DELIVERYDATE"].ToString()).ToString("yyyy-MM-dd");
                }
                catch (Exception eee)
                {
                    materialItem.Deliverydate = dr["DELIVERYDATE"].ToString();
                }
                materialItem.Remark = dr["Remark"].ToString();
                materialItemList.Add(materialItem);
            }
            return materialItemList;
        }

        /// <summary>
        /// 获取工程材料使用记录信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public List<ProjectMaterialUseRecord> GetProjectMaterialUseRecord(string projectID)
        {
            long projectNum;
            // A non-numeric projectID returns null, the same result as a project with no records.
            if (!long.TryParse(projectID, out projectNum))
            {
                return null;
            }
            string strSql = @"select t1.* 
                              from PROJECTMATERIALSUSEDRECORD t1
                              where t1.projectID = {0}";
            string strQuery = string.Format(strSql, projectNum);
            DataTable dt = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(strQuery);
            List<ProjectMaterialUseRecord> materialItemList = new List<ProjectMaterialUseRecord>();

            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                ProjectMaterialUseRecord materialItem = new ProjectMaterialUseRecord();
                // Unlike MaterialItem, this record keeps Price, the lengths and SumPrice as
                // strings, so no numeric conversion is done.
                materialItem.ID = Convert.ToInt32(System.Convert.IsDBNull(dr["ID"]) == true ? 0 : dr["ID"]);
                materialItem.MaterialType = dr["MATERIALTYPE"].ToString();
                materialItem.MaterialSubType = dr["MATERIALSUBTYPE"].ToString();
                materialItem.Spec = dr["SPEC"].ToString();
                materialItem.Price = dr["PRICE"].ToString();
                materialItem.Supplier = dr["SUPPLIER"].ToString();
                try
                {
                    // ApplyDate and ReceiveDate use the same parse-then-fall-back rule as the
                    // delivery date above.
                    materialItem.ApplyDate = Convert.ToDateTime(dr["ApplyDate"].ToString()).ToString("yyyy-MM-dd");
                }
                catch (Exception eee)
                {
                    materialItem.ApplyDate = dr["ApplyDate"].ToString();
                }
                materialItem.ApplyLength = dr["ApplyLength"].ToString();
                try
                {
                    materialItem.ReceiveDate = Convert.ToDateTime(dr["ReceiveDate"].ToString()).ToString("yyyy-MM-dd");
                }
                catch (Exception eee)
                {
                    materialItem.ReceiveDate = dr["ReceiveDate"].ToString();
                }
                materialItem.ReceiveLength = dr["ReceiveLength"].ToString();
                materialItem.Remark = dr["Remark"].ToString();
                materialItem.MaterialFile = dr["MaterialFile"].ToString();
                materialItem.SumPrice = dr["SumPrice"].ToString();
                materialItemList.Add(materialItem);
            }
            return materialItemList;
        }
        /// <summary>
        /// 查询满足条件的记录数
        /// </summary>
        /// <param name="materialType"></param>
        /// <param name="materialSubType"></param>
        /// <param name="spec"></param>
        /// <returns></returns>
        public int GetRecondNumber(string materialType, string materialSubType, string spec)
        {
            string queryCondition = BuildQueryConditions(materialType, materialSubType, spec);
            string strsql = "";
            // The WHERE clause is added only when there is a condition, because an empty condition
            // would leave a bare "where" and invalid SQL.
            if (!string.IsNullOrWhiteSpace(queryCondition))
            {
                strsql = string.Format("select count(*) from PROJECTMATERIALS where {0}", queryCondition);
            }
            else
            {
                strsql = "select count(*) from PROJECTMATERIALS";
            }
            object o = DatabaseHelper.BusinessDBInstance.ExecuteScalar(strsql);
            // The scalar count object is converted to int for the caller, for use alongside the
            // paged list query.
            return Convert.ToInt32(o);
        }


        public string BuildQueryConditions(string materialType, string materialSubType, string spec)
        {
            // The first non-blank filter is written without a prefix and later ones get " and ",
            // so materialType "Pipe" with spec "DN50" gives "MATERIALTYPE='Pipe' and SPEC='DN50'".
            string queryCondition = "";
            if (!string.IsNullOrWhiteSpace(materialType))
            {
                if (string.IsNullOrWhiteSpace(queryCondition))
                {
                    queryCondition += string.Format("MATERIALTYPE='{0}'", EscapeSql(materialType));
                }
                else
                {
                    queryCondition += string.Format(" and MATERIALTYPE='{0}'", EscapeSql(materialType));
                }
            }
            if (!string.IsNullOrWhiteSpace(materialSubType))
            {
                if (string.IsNullOrWhiteSpace(queryCondition))
                {
                    queryCondition += string.Format("MATERIALSUBTYPE='{0}'", EscapeSql(materialSubType));
                }
                else
                {
                    queryCondition += string.Format(" and MATERIALSUBTYPE='{0}'", EscapeSql(materialSubType));
                }
            }
            if (!string.IsNullOrWhiteSpace(spec))
            {
                if (string.IsNullOrWhiteSpace(queryCondition))
                {
                    queryCondition += string.Format("SPEC='{0}'", EscapeSql(spec));
                }
                else
                {
                    queryCondition += string.Format(" and SPEC='{0}'", EscapeSql(spec));
                }
            }
            return queryCondition;
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside its quoted literal, turning a'b
            // into a''b; null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        private static bool IsSortFieldList(string sortFields)
        {
            if (string.IsNullOrWhiteSpace(sortFields))
            {
                return true;
            }
            // Each comma-separated item must be a property name optionally followed by a
            // direction, so "Spec desc, Price" passes, while "Spec desc x" (three parts) or a
            // trailing comma (an empty item) fails.
            foreach (string item in sortFields.Split(','))
            {
                string[] parts = item.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts.Length > 2)
                {
                    return false;
                }
                // Property names match case-insensitively against MaterialItem's public instance
                // properties, so "spec" and "SPEC" are both accepted.
                if (typeof(MaterialItem).GetProperty(parts[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) == null)
                {
                    return false;
                }
                if (parts.Length == 2 && !IsSortDirection(parts[1]))
                {
                    return false;
                }
            }
            return true;
        }

        private static bool IsSortDirection(string direction)
        {
            // A blank direction is accepted, so callers may leave the direction out entirely.
            if (string.IsNullOrWhiteSpace(direction))
            {
                return true;
            }
            string d = direction.Trim();
            // The comparison trims first and ignores case, so " DESC " is accepted while any other
            // word is rejected.
            return d.Equals("asc", StringComparison.OrdinalIgnoreCase) || d.Equals("desc", StringComparison.OrdinalIgnoreCase);
        }
    }
}
