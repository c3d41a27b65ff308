/*
 * Evaluates a numbered flow rule against named values. EvalExpress loads the rule's row through
 * FlowRuleCtrl, turns each known $Name in its expression into a positional parameter, and runs the
 * result as a scalar query. Failures never escape Eval. Instead they come back as a null result
 * with HaveError and ErrorMessage set, so callers should check HaveError after each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using ZalraVia.QuickDataBase;

namespace MelveTec.RuleLib
{
    /// <summary>The named values a flow rule is evaluated with (case number, step, user...).</summary>
    public class NameValuePair
    {
        /// <summary>
        /// Names match case-insensitively, so $caseno in an expression finds a value added as
        /// CaseNo.
        /// </summary>
        private readonly Hashtable m_values = new Hashtable(StringComparer.OrdinalIgnoreCase);

        public Hashtable NameValue { get { return m_values; } }

        public void Add(string name, object value)
        {
            // Adding a name again replaces the earlier value.
            m_values[name] = value;
        }
    }

    /// <summary>One flow rule: its number, what it checks, and its expression.</summary>
    public class FlowRuleStru
    {
        public int RuleID { get; set; }
        public string Describe { get; set; }
        public string Expression { get; set; }
    }

    /// <summary>
    /// Reads the flow rules (table FLOW_RULE: 规则ID, 规则描述, 规则表达式) that a flow line names
    /// in its 规则ID.
    /// </summary>
    public class FlowRuleCtrl
    {
        private IDataBaseHandler m_handler;

        /// <summary>
        /// Must be called before GetRule, which queries through this handler.
        /// </summary>
        public void Init(IDataBaseHandler handler)
        {
            m_handler = handler;
        }

        public FlowRuleStru GetRule(int ruleId)
        {
            ParameterizedSQL sql = m_handler.DbAdapter.AdaptSQLAnonymousParams(
                "SELECT 规则ID, 规则描述, 规则表达式 FROM FLOW_RULE WHERE 规则ID = ?", ruleId);
            DataSet ds = m_handler.ExecuteQuery(sql.SQL, sql.Parameters);
            // An unknown rule ID gives null rather than an exception. When rows are found, only
            // the first one is read.
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0) return null;
            DataRow row = ds.Tables[0].Rows[0];
            FlowRuleStru rule = new FlowRuleStru();
            rule.RuleID = Convert.ToInt32(row["规则ID"]);
            rule.Describe = Convert.ToString(row["规则描述"]);
            rule.Expression = Convert.ToString(row["规则表达式"]);
            return rule;
        }
    }

    /// <summary>
    /// Evaluates a flow rule. Its expression is a SELECT whose first value is the result; each
    /// "$Name" in it stands for the value of that name, passed as a parameter.
    /// </summary>
    public class EvalExpress
    {
        private readonly IDataBaseHandler m_handler;

        public EvalExpress(IDataBaseHandler handler)
        {
            m_handler = handler;
        }

        public bool HaveError { get; private set; }
        public string ErrorMessage { get; private set; }

        public object Eval(NameValuePair values, int ruleId)
        {
            // Cleared on every call, so the flags always describe the latest evaluation.
            HaveError = false;
            ErrorMessage = "";
            FlowRuleCtrl ctrl = new FlowRuleCtrl();
            ctrl.Init(m_handler);
            FlowRuleStru rule = ctrl.GetRule(ruleId);
            if (rule == null || string.IsNullOrEmpty(rule.Expression))
            {
                HaveError = true;
                ErrorMessage = "rule " + ruleId + " is not defined";
                return null;
            }
            try
            {
                StringBuilder sql = new StringBuilder();
                List<object> args = new List<object>();
                string expr = rule.Expression;
                for (int i = 0; i < expr.Length; i++)
                {
                    if (expr[i] == '$')
                    {
                        // A name runs over letters, digits and underscores. In "A = $CaseNo AND B
                        // = 1" the name is CaseNo, which becomes ? with its value as the only
                        // argument.
                        int j = i + 1;
                        while (j < expr.Length && (char.IsLetterOrDigit(expr[j]) || expr[j] == '_')) j++;
                        string name = expr.Substring(i + 1, j - i - 1);
                        // A lone $, or a name with no value, is copied into the SQL as written.
                        if (name.Length > 0 && values.NameValue.ContainsKey(name))
                        {
                            sql.Append('?');
                            args.Add(values.NameValue[name]);
                            // j points just past the name. Setting i to j - 1 lets the loop's i++
                            // resume right after the name.
                            i = j - 1;
                            continue;
                        }
                    }
                    sql.Append(expr[i]);
                }
                ParameterizedSQL p = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql.ToString(), args.ToArray());
                object result = m_handler.ExecuteScalar(p.SQL, p.Parameters);
                // Also set on success, so it holds a readable trace of the result rather than an
                // error.
                ErrorMessage = "rule " + ruleId + " (" + rule.Describe + ") = " + result;
                // A database NULL comes back as null, the same as a failed evaluation, so only
                // HaveError tells the two apart.
                return result == DBNull.Value ? null : result;
            }
            catch (Exception ex)
            {
                HaveError = true;
                ErrorMessage = ex.Message;
                return null;
            }
        }
    }
}
