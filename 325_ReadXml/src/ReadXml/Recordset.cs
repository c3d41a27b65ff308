/*
 * Holds one named query definition and its parameters, and builds either the SQL text or database
 * parameter arrays from them. The query text in Sentence can be filled in two ways. Query() puts
 * parameter values straight into {Name} placeholders. GetOraDataSet() and GetSqlDataSet() instead
 * turn the same paradict entries into Oracle or SQL Server parameter arrays. Both constructors
 * create an empty paradict, so callers add parameters after construction and before calling any of
 * these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using Peldavia.MapGISCitySvr.Lawer.Resource.CommonClass;

namespace ReadXml
{
    public class Recordset
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public DataSet Ds { get; set; }
        public string Type { get; set; }
        public string Sentence { get; set; }
        /// <summary>
        /// The key is only used for lookup; placeholders and database parameter names come from
        /// each Parameter's own Name.
        /// </summary>
        public Dictionary<string, Parameter> paradict { get; set; }

        public Recordset(string name, string id, string type, string sentence)
        {
            Name = name;
            Id = id;
            Type = type;
            Sentence = sentence;
            paradict = new Dictionary<string, Parameter>();
        }

        public Recordset()
        {
            paradict = new Dictionary<string, Parameter>();
        }
        /// <summary>
        /// Returns Sentence with every {Name} placeholder replaced. A non-empty Value is used with
        /// its single quotes doubled, and an empty or null Value falls back to DefaultValue.
        /// </summary>
        public string Query()
        {
            string sql = Sentence;
            foreach (var key in paradict.Keys)
            {
                if (!string.IsNullOrEmpty(paradict[key].Value))
                {
                    //参数值只作字面量代入：单引号加倍，整数、浮点参数须是数
                    double number;
                    // Int and Float values must parse as a number in invariant culture, so "1.5"
                    // passes but "1,5" or "abc" throws before any substitution result is returned.
                    if ((paradict[key].Type == ReportCenterArgType.Int || paradict[key].Type == ReportCenterArgType.Float)
                        && !double.TryParse(paradict[key].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                    {
                        throw new Exception("参数" + paradict[key].Name + "的值不是数值");
                    }
                    // For example, Value O'Brien for parameter Name becomes O''Brien in place of
                    // {Name}.
                    sql = sql.Replace("{" + paradict[key].Name + "}", paradict[key].Value.Replace("'", "''"));
                }
                else
                {
                    sql = sql.Replace("{" + paradict[key].Name + "}", paradict[key].DefaultValue);
                }
            }
            return sql;
        }
        /// <summary>
        /// Builds the Oracle parameter list in paradict enumeration order, with one extra slot at
        /// the front.
        /// </summary>
        public OracleParameter[] GetOraDataSet()
        {
            OracleParameter para = null;
            OracleParameter[] paraArray = new OracleParameter[paradict.Keys.Count+1];
            // Slot 0 is always the output cursor named o_result, so the input parameters start at
            // index 1 and the array length is the count plus one.
            paraArray[0] = new OracleParameter("o_result", OracleType.Cursor);
            paraArray[0].Direction = ParameterDirection.Output;
            int i = 1;
            foreach (var key in paradict.Keys)
            {
                // Date maps to DateTime, Select to Int32 and Float to Float; every other type, Int
                // included, is sent as NVarChar.
                if (paradict[key].Type == ReportCenterArgType.Date)
                {
                    para = new OracleParameter(paradict[key].Name, OracleType.DateTime);
                }
                else if (paradict[key].Type == ReportCenterArgType.Select)
                {
                    para = new OracleParameter(paradict[key].Name, OracleType.Int32);
                }
                else if (paradict[key].Type == ReportCenterArgType.Float)
                {
                    para = new OracleParameter(paradict[key].Name, OracleType.Float);
                }
                else
                {
                    para = new OracleParameter(paradict[key].Name, OracleType.NVarChar);
                }
                paraArray[i] = para;
                // The raw string Value is assigned as is, with no parsing and no DefaultValue
                // fallback.
                paraArray[i].Value = paradict[key].Value;
                paraArray[i].Direction = ParameterDirection.Input;
                i++;
            }
            return paraArray;
        }
        /// <summary>
        /// Builds one input parameter per paradict entry, named with an "@" prefix, with no cursor
        /// slot, so index 0 is the first entry.
        /// </summary>
        public SqlParameter[] GetSqlDataSet()
        {
            SqlParameter para = null;
            SqlParameter[] paraArray = new SqlParameter[paradict.Keys.Count];
            int i = 0;
            foreach (var key in paradict.Keys)
            {
                if (paradict[key].Type == ReportCenterArgType.Date)
                {
                    para = new SqlParameter("@" + paradict[key].Name, SqlDbType.DateTime);
                }
                else if (paradict[key].Type == ReportCenterArgType.Select)
                {
                    para = new SqlParameter("@" + paradict[key].Name, OracleType.Int32);
                }
                else if (paradict[key].Type == ReportCenterArgType.Float)
                {
                    para = new SqlParameter("@" + paradict[key].Name, OracleType.Float);
                }
                else
                {
                    para = new SqlParameter("@" + paradict[key].Name, OracleType.NVarChar);
                }
                paraArray[i] = para;
                paraArray[i].Value = paradict[key].Value;
                paraArray[i].Direction = ParameterDirection.Input;
                i++;
            }
            return paraArray;
        }
    }
}
