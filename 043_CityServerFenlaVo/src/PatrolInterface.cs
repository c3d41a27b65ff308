/*
 * Hooks into case management after a table insert. When the inserted row belongs to ERROR_AUDIT,
 * it reads the reporter, GIS layer, GIS number and device choice from the node's submitted values.
 * It then looks up the reporter's 工号 and updates the new row with a case number, the reporter
 * details, the state '待审核' and the submission time. Inserts into other tables return success
 * without any work.
 */
using System;
using System.Linq;
using CityServer.Lawer;
using TelnoDex;

namespace CityServer.FenlaVo
{
    /// <summary>
    /// 巡检流程扩展类(继承CaseManagerInjection类，重载相应的方法)
    /// </summary>
    public class PatrolInterface : CaseManagerInjection
    {
        public override bool AfterTableInsert(string tableName, string id, FlowNodeMeta nodeMeta,string eventTableName,string eventCode,
            string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Only ERROR_AUDIT is handled, and the name is compared in upper case, so any letter
            // case matches. Any exception inside turns into a failure result.
            try
            {
                //如果是纠错审核表,则设置其实例编号为：ED000001
                if ("ERROR_AUDIT".Equals(tableName.ToUpper()))
                {
                    // Example: id '42' gives 'ED000042'. PadLeft never truncates, so an id longer
                    // than six characters is kept whole: '1234567' gives 'ED1234567'.
                    string caseno = "ED" + id.PadLeft(6, '0');
                    string unitName = "";
                    string userName = "";
                    string gonghao = "";
                    string addressType = "";
                    string gisLayer = "";
                    string gisBh = "";
                    string overlayw = "";
                    // When a field name appears more than once, the last value wins. Fields that
                    // are absent leave their variable as an empty string.
                    foreach (TableValue v in nodeMeta.Values)
                    {
                        if (v.FieldName == "上报人名称") userName = v.FieldValue;
                        if (v.FieldName == "上报人部门") unitName = v.FieldValue;
                        if (v.FieldName == "GIS图层") gisLayer = v.FieldValue;
                        if (v.FieldName == "GIS编号") gisBh = v.FieldValue;
                        if (v.FieldName == "设备选择") overlayw = v.FieldValue;
                    }
                    // Without a reporter name no lookup is made, and 提交人 is written as an empty
                    // string.
                    if (!string.IsNullOrWhiteSpace(userName))
                    {
                        gonghao = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 工号 from [FLOW_USERS] where [名称]='" + EscapeSqlValue(userName) + "'"));
                    }
                    // 提交时间 takes the database server's getdate() rather than a client clock.
                    string sql = @"update ERROR_AUDIT set caseno='" + EscapeSqlValue(caseno) + "',提交人姓名='" + EscapeSqlValue(userName) + "',提交人='" + EscapeSqlValue(gonghao) + "', 提交人部门='" + EscapeSqlValue(unitName) + @"',审核状态='待审核',提交时间=getdate()
                                    ,GIS图层='" + EscapeSqlValue(gisLayer) + @"' ,GIS编号='" + EscapeSqlValue(gisBh) + "' ,设备选择='" + EscapeSqlValue(overlayw) + "'  where ID=" + id;
                    DataBaseHelper.ExecuteNonQuery(sql);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either the lookup or the update become status '0009' with their
                // message and a false return, instead of propagating to the caller.
                errMsg = ex.Message;
                statusCode = "0009";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal. Null stays
        /// null, and string concatenation then treats it as empty.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
