/*
 * Evaluates expression strings whose values come from parameters and from database queries.
 * Evaluate(string) proceeds in a fixed order. It substitutes $name parameters, replaces each
 * GetTblValue and GetTblFloatValue call with the value queried from the configured database, and
 * turns SELECT text into a row-count test. Text containing ReturnValue is handed to
 * GetValueOfMultiLine. The two DataTable overloads build one column per expression and fill rows
 * from query results. The quoted-argument parsers return character offsets that callers add to the
 * position of the '(' to splice results back into the text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using MelveTec.DBBase;

namespace MelveTec.WebSysModule
{

    /// <summary>
    /// 确定表达式值类
    /// </summary>
    public class EvaluateExpress
    {
        /// <summary>
        /// Starts a parameter name; the hashtable keys include it, e.g. "$PageSize".
        /// </summary>
        public const string ParameterHead = "$";
        public const string GetTblValFunName = "GetTblValue";
        public const string GetTblFloatValFunName = "GetTblFloatValue";
        public const string GetDataSetFunName = "GetDataSet";
        /// <summary>
        /// Maps "$name" keys to values; supplied once through the constructor and used by the
        /// instance ReplaceVariable.
        /// </summary>
        private Hashtable paramValueList = null;

        #region 构造函数      
        public EvaluateExpress(Hashtable ParamValueList)//参数值列表
        {
            paramValueList = ParamValueList;
        }
        #endregion

        #region 对单条表达式的解释
        /// <summary>
        /// 表达式解释，表达式形式为GetValue("列",“表名”，“WHERE 连接语句”)
        /// 使用此对象时的表达式如果分析有误，可使用ReplaceVariable()方法在调用解析前检查相应表达式的正确与否
        /// </summary>
        /// <param name="strExpress">表达式</param>
        /// <returns>返回表达式连接后的值，如果未找到返回“”空字符</returns>
        public object Evaluate(string strExpress)
        {

            // Null or empty input is returned unchanged.
            if (strExpress == null || strExpress.Length == 0)
                return strExpress;

            // Parameters are substituted first, so query arguments can contain parameter values.
            // Query calls are replaced next, and the SELECT test last; an expression reduced to
            // empty text becomes "0" at that step.
            strExpress = ReplaceVariable(strExpress);

            ///分析GetValue(reg,table,where)
            strExpress = EvaluateGetValue(strExpress);

            ///分析GetTblFloatVal，如果没值则返回0.0
            strExpress = EvaluateGetTblFloatVal(strExpress);

            ///该sql表达式生成Select Count(*) from Table Where ...
            strExpress = EvaluatePureSQLVal(strExpress);


            ///为了用户可以写像VB,Lua语言代码,依然存储为一个字符串，程序在预编译文件里输出
            ///ReturnValue=下面你的C#代码。
            if (strExpress.IndexOf("ReturnValue") != -1)
            {
                object objRetVal = GetValueofObject.GetValueOfMultiLine(strExpress);
                // A null result from GetValueOfMultiLine makes the method return null.
                strExpress = objRetVal == null ? null : objRetVal.ToString();
            }

            return strExpress;
        }

        /// <summary>
        /// Evaluates an XPath expression against an empty document, so only constant expressions
        /// make sense: "1+2" gives the double 3 and "3&gt;0" gives true. No parameter substitution
        /// is done.
        /// </summary>
        public static object EvaluateConstString(string strExpress)
        {
            XmlDocument doc = new XmlDocument();
            XPathNavigator nav3 = doc.CreateNavigator();
            return nav3.Evaluate(strExpress);
        }

        /// <summary>
        /// With SameTblSameWhare set, every GetTblValue column must use the same table and WHERE
        /// clause, and a single query fetches all of their fields.
        /// </summary>
        public DataTable Evaluate(string[] strColNames, string[] strExps, bool SameTblSameWhare)
        {
            if (!SameTblSameWhare)
                return this.Evaluate(strColNames, strExps);

            if (strColNames == null || strExps == null)
                return null;

            int Cols = strColNames.Length;
            if (Cols != strExps.Length)
            {
                throw new ArgumentException(Resource.NameColsCountDiffentWithDataCols);
            }

            string strTblName = "";
            string strWhere = "";
            ArrayList lstSearchField = new ArrayList();
            ArrayList lstColIndex = new ArrayList();

            ///定位GetValue函数
            string[] arrs = new string[3];
            for (int i = 0; i < Cols; i++)
            {
                // Parameters are substituted first. Expressions without GetTblValue leave their
                // column empty in every row.
                string strExp = this.ReplaceVariable(strExps[i]);
                int ipos = strExp.IndexOf(GetTblValFunName);
                if (ipos != -1)
                {
                    int i2 = strExp.IndexOf('(', ipos + GetTblValFunName.Length);
                    if (i2 == -1)
                        throw new ArgumentException(Resource.NoFindExpectLeftParenthesis);

                    // Only the three-argument form (field, table, where) is parsed here.
                    GetThreeParamsFormString(strExp.Substring(i2 + 1), ref arrs);

                    lstSearchField.Add(arrs[0]);
                    lstColIndex.Add(i);

                    // The first table name is adopted; any later different name throws.
                    if (strTblName == null || strTblName.Length == 0)
                    {
                        strTblName = arrs[1];
                    }
                    else if (String.Compare(strTblName, arrs[1]) != 0)
                    {
                        throw new ArgumentException(Resource.ExpressDiffentWithbeforeInLoopRow + "[" + strExp + "]");
                    }

                    // An empty WHERE is replaced by the next non-empty one, so only two non-empty,
                    // differing clauses throw.
                    if (strWhere == null || strWhere.Length == 0)
                    {
                        strWhere = arrs[2];
                    }
                    else
                    {
                        if (String.Compare(strWhere, arrs[2]) != 0)
                        {
                            throw new ArgumentException(Resource.ExpressDiffentWithbeforeInLoopRow + "[" + strExp + "]");
                        }
                    }

                }
            }

            DataTable dtRet = new DataTable();
            dtRet.Locale = System.Globalization.CultureInfo.InvariantCulture;
            // The columns exist even when no expression needs a query.
            foreach (string strName in strColNames)
            {
                dtRet.Columns.Add(strName);
            }

            if (lstSearchField.Count == 0)
                return dtRet;

            string strSelField = "";
            StringBuilder sb = new StringBuilder();
            foreach (string strName in lstSearchField)
            {
                sb.Append(strName + " , ");
            }
            strSelField = sb.ToString();
            // Cuts the trailing " , ": fields a and b give "a , b , ", LastIndexOf(',') is 6, and
            // Substring(0, 5) gives "a , b".
            strSelField = strSelField.Substring(0, strSelField.LastIndexOf(',') - 1);

            string strSql = "SELECT " + strSelField + " FROM " + strTblName;
            if (strWhere != null && strWhere.Length > 0)
                strSql += " WHERE " + strWhere;
            DataSet ds = WebDataHelper.ExecuteQuery(strSql, ConfigInfo.CONNECTION_STRING, null);
            if (ds != null && ds.Tables.Count > 0)
            {
                // One array is reused for every row. Rows.Add copies its values, and columns
                // without a query stay null.
                Object[] objVal = new Object[Cols];
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    for (int k = 0; k < lstColIndex.Count; k++)
                        objVal[(int)lstColIndex[k]] = dr[k];
                    dtRet.Rows.Add(objVal);
                }
            }

            return dtRet;
        }
        #endregion

        #region 批量表达式解释
        /// <summary>
        /// Each GetTblValue expression is queried separately. Rows line up by position, and shorter
        /// columns are padded with null.
        /// </summary>
        public DataTable Evaluate(string[] strColNames, string[] strExps)
        {
            if (strColNames == null || strExps == null) return null;


            int Cols = strColNames.Length;
            if (Cols != strExps.Length)
            {
                throw new ArgumentException(Resource.NameColsCountDiffentWithDataCols);
            }

            DataTable dtRet = new DataTable();
            dtRet.Locale = System.Globalization.CultureInfo.InvariantCulture;

            foreach (string strName in strColNames)
            {
                dtRet.Columns.Add(strName);
            }

            ArrayList objAry = new ArrayList();
            int iMaxRows = 0;
            int iPos = 0;
            string[] arrs = new string[3];
            //定位GetValue函数
            for (int i = 0; i < Cols; i++)
            {
                ArrayList a = null;
                string strExp = this.ReplaceVariable(strExps[i]);
                int ipos = strExp.IndexOf(GetTblValFunName);
                if (ipos != -1)
                {
                    iPos = strExp.IndexOf('(', ipos + GetTblValFunName.Length);
                    if (iPos == -1)
                        throw new ArgumentException(Resource.NoFindExpectLeftParenthesis);

                    string strParams = strExp.Substring(iPos + 1);
                    // Three quoted arguments mean field, table and WHERE; one means a complete SQL
                    // statement. Any other count throws.
                    int nCount = EvaluateExpress.GetParasCount(strParams);
                    if (nCount == 3)
                    {
                        EvaluateExpress.GetThreeParamsFormString(strParams, ref arrs);
                        a = EvaluateExpress.GetTblValues(arrs[0], arrs[1], arrs[2]);
                    }
                    else if (nCount == 1)
                    {
                        EvaluateExpress.GetStringFromTwoQuo(strParams, out arrs[0]);
                        a = EvaluateExpress.GetTblValues(arrs[0]);
                    }
                    else
                    {
                        throw new ArgumentException(Resource.ParamentCountError + strParams);
                    }

                    // The longest column sets the row count: 3 and 5 values give 5 rows, with rows
                    // 3 and 4 null in the shorter column.
                    if (iMaxRows < a.Count)
                        iMaxRows = a.Count;
                }

                // Null is added for expressions that need no query, keeping positions aligned with
                // the columns.
                objAry.Add(a);
            }

            for (int iRow = 0; iRow < iMaxRows; iRow++)
            {
                Object[] objVals = new Object[Cols];
                for (int j = 0; j < Cols; j++)
                {
                    ArrayList objColVal = (ArrayList)objAry[j];
                    if (objColVal != null && objColVal.Count > iRow)
                    {
                        objVals[j] = objColVal[iRow];
                    }
                }
                dtRet.Rows.Add(objVals);
            }

            return dtRet;
        }
        #endregion

        /// <summary>
        /// 从字符串表达式中查找出前三个字符串参数,为了识别GetTblVal("","","");
        /// </summary>
        /// <param name="strExpress">表达式例如“"a","","t",..其他字符."</param>
        /// <param name="arrs">数组指针</param>
        /// <returns>值为表达式中:"a","'","t",中..其他字符."的长度</returns>
        public static int GetThreeParamsFormString(string strExpress, ref string[] arrs)
        {

            // Because arrs is passed by ref, the caller receives the replacement array.
            if (arrs == null || arrs.Length != 3)
                arrs = new string[3];

            if (strExpress == null || strExpress.Length == 0)
                throw new ArgumentNullException("strExpress");

            int StartPos = 0;

            //定位第一个参数
            int NextPos = GetStringFromTwoQuo(strExpress, out arrs[0]);
            // Returns -1 as soon as any of the three quoted strings is missing.
            if (NextPos == -1) return -1;

            strExpress = strExpress.Substring(NextPos);
            StartPos += NextPos;

            //定位第二个参数
            NextPos = GetStringFromTwoQuo(strExpress, out arrs[1]);
            if (NextPos == -1) return -1;

            strExpress = strExpress.Substring(NextPos);
            StartPos += NextPos;

            //定位第三个参数
            NextPos = GetStringFromTwoQuo(strExpress, out arrs[2]);
            if (NextPos == -1) return -1;

            strExpress = strExpress.Substring(NextPos);
            // The offset ends just past the ')' after the third argument. For "a","t","x=1")+5 the
            // steps give 3, then 7, then 7+6+0+1 = 14, the index after ')'.
            StartPos += NextPos + strExpress.IndexOf(')') + 1;

            return StartPos;
        }
        /// <summary>
        /// 从字符串表达式中查找出以两个'"'包围的字符串
        /// </summary>
        /// <param name="strExpress">表达式例如“"a","","t",..其他字符."</param>
        /// <param name="str">搜索到的字符串表达式里的第一个参数</param>
        /// <returns>值为表达式中:"a","'","t",..其他字符."的长度</returns>
        public static int GetStringFromTwoQuo(string strExpress, out string str)
        {
            if (strExpress == null || strExpress.Length == 0)
                throw new ArgumentNullException("strExpress");

            str = "";

            int StartPosOfFirstQuo = 0;
            int CurPos = 0;

            // With no double quote in the text, returns -1 and leaves str empty.
            if ((StartPosOfFirstQuo = strExpress.IndexOf('\"', StartPosOfFirstQuo)) == -1) return -1;
            // The position found after the opening quote is taken as the length of the quoted
            // contents.
            if ((CurPos = StringAnalyse.GetPairChar(strExpress.Substring(StartPosOfFirstQuo + 1), '\"', '\"', true)) == -1) return -1;

            str = strExpress.Substring(StartPosOfFirstQuo + 1, CurPos);
            // Index just past the closing quote: for  "ab", the quote is at 2 and the length is 2,
            // so str is "ab" and the result is 6.
            return (StartPosOfFirstQuo + 2 + CurPos);
        }

        /// <summary>
        /// 获取表达式内括号()之间的参数个数，有几个参数有几个","分隔符，几个参数返回几
        /// </summary>
        /// <param name="strExpress"></param>
        /// <returns></returns>
        public static int GetParasCount(string strExpress)
        {
            if (strExpress == null || strExpress.Length == 0)
                return 0;

            // When a closing parenthesis is found, only the text before it is examined.
            int len = StringAnalyse.GetPairChar(strExpress, '(', ')', false);
            if (len != -1)
                strExpress = strExpress.Substring(0, len);

            string tmp = "";
            int nCount = 0;
            int nEnd = EvaluateExpress.GetStringFromTwoQuo(strExpress, out tmp);
            // Counts quoted strings, not commas; each found string advances the text past its
            // closing quote.
            while (nEnd != -1 && strExpress.Length > 0)
            {
                strExpress = strExpress.Substring(nEnd);
                nCount++;
                if (strExpress.Length == 0)
                {
                    break;
                }
                nEnd = EvaluateExpress.GetStringFromTwoQuo(strExpress, out tmp);
            }
            return nCount;
        }

        /// <summary>
        /// 从库表中获取一个值
        /// </summary>
        /// <param name="FieldName">字段名</param>
        /// <param name="tblNme">表名</param>
        /// <param name="Where">条件语句，不带WHERE关键字</param>
        /// <returns>返回查找的值</returns>
        private static string GetTblValue(string FieldName, string tblNme, string Where)
        {
            // The WHERE keyword is added here, only when Where is non-empty.
            string sql = "SELECT " + FieldName + " FROM ";
            sql += tblNme;
            if (Where != null && Where.Length > 0)
                sql += " WHERE " + Where;
            return GetTblValue(sql);
        }

        /// <summary>
        /// 执行SQL语句，返回第一行第一列的值
        /// </summary>
        /// <param name="Sql"></param>
        /// <returns></returns>
        private static string GetTblValue(string Sql)
        {
            object objRecDelect = MelveTec.DBBase.BaseDataHelper.ExecuteScalarBase(ConfigInfo.DATASERVER_TYPE, Sql, ConfigInfo.CONNECTION_STRING, null);
            // A null or DBNull result becomes an empty string.
            if (objRecDelect == null || objRecDelect == DBNull.Value)
            {
                return string.Empty;
            }
            string strFieldVal = objRecDelect.ToString();
            // Binary values are detected by their ToString type name and decoded with
            // Encoding.Default.
            if (strFieldVal == "System.Byte[]")
            {
                return Encoding.Default.GetString((byte[])objRecDelect);
            }
            else
            {
                return strFieldVal;
            }

        }
        /// <summary>
        /// 从库表中获取一个值
        /// </summary>
        /// <param name="FieldName">字段名</param>
        /// <param name="tblNme">表名</param>
        /// <param name="Where">条件语句，不带WHERE关键字</param>
        /// <returns>返回查找的值</returns>
        private static ArrayList GetTblValues(string FieldName, string tblNme, string Where)
        {
            string sql = "SELECT " + FieldName + " FROM ";
            sql += tblNme;
            if (Where != null && Where.Length > 0)
                sql += " WHERE " + Where;
            return GetTblValues(sql);
        }

        /// <summary>
        /// 执行SQL语句，返回第一列的所有值
        /// </summary>
        /// <param name="Sql"></param>
        /// <returns></returns>
        private static ArrayList GetTblValues(string Sql)
        {
            ArrayList lst = new ArrayList();
            // A SQL Server reader is used for DataServerType.Sql; any other server type uses the
            // Oracle reader.
            if (ConfigInfo.DATASERVER_TYPE == DataServerType.Sql)
            {
                using (SqlDataReader dr = MelveTec.DBBase.BaseDataHelper.ExecuteReaderOfSql(Sql, ConfigInfo.CONNECTION_STRING))
                {
                    try
                    {
                        while (dr.Read())
                        {
                            // Collects the first column of every row, in reader order.
                            lst.Add(dr[0]);
                        }
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        dr.Close();
                    }
                }
            }
            else
            {
                using (OracleDataReader dr = MelveTec.DBBase.BaseDataHelper.ExecuteReaderOfOra(Sql, ConfigInfo.CONNECTION_STRING))
                {
                    try
                    {
                        while (dr.Read())
                        {
                            lst.Add(dr[0]);
                        }
                    }
                    catch
                    {
                        throw;
                    }
                    finally
                    {
                        dr.Close();
                    }
                }
            }
            return lst;
        }

        /// <summary>
        /// Returns whatever ExecuteQuery returns for the built statement.
        /// </summary>
        public static DataSet GetDataSet(string FieldNames, string tblNme, string Where)
        {
            string sql = "SELECT " + FieldNames + " FROM ";
            sql += tblNme;
            if (Where != null && Where.Length > 0)
                sql += " WHERE " + Where;

            return WebDataHelper.ExecuteQuery(sql, ConfigInfo.CONNECTION_STRING, null);
        }

        #region 字符串解释

        /// <summary>
        /// 解释GeTblValue("col","tblname","where ...")字符表达式,得到列的单个值
        /// </summary>
        /// <param name="strExpress"></param>
        /// <returns></returns>
        public static string EvaluateGetValue(string strExpress)
        {
            return EvaluateGetValue(strExpress, GetTblValFunName);
        }

        public static string EvaluateGetTblFloatVal(string strExpress)
        {
            // Same replacement as GetTblValue, but an empty result becomes "0.0".
            return EvaluateGetValue(strExpress, GetTblFloatValFunName);
        }

        public static string EvaluateGetValue(string strExpress, string KeyWords)
        {
            if (strExpress == null || strExpress.Length == 0)
                return strExpress;

            int beginPos = strExpress.IndexOf(KeyWords);
            int iPos = 0;
            int len = 0;
            string[] arrs = new string[3];
            // Each pass replaces one call with its value and searches again from the start of the
            // text, until no call is left.
            while (beginPos != -1)
            {
                // The position found is relative to the text after the keyword; -1 throws.
                iPos = StringAnalyse.FindCharEndWithVar(strExpress.Substring(beginPos + KeyWords.Length), '(');
                if (iPos == -1) throw new ArgumentException(Resource.NoFindExpectLeftParenthesis);

                // Converts it to the index of '(' in the whole expression.
                iPos = iPos + beginPos + KeyWords.Length;

                string strParams = strExpress.Substring(iPos + 1);
                string strValue = null;
                int nCount = EvaluateExpress.GetParasCount(strParams);
                if (nCount == 3)
                {
                    len = EvaluateExpress.GetThreeParamsFormString(strParams, ref arrs);
                    strValue = EvaluateExpress.GetTblValue(arrs[0], arrs[1], arrs[2]);
                }
                else if (nCount == 1)
                {
                    len = EvaluateExpress.GetStringFromTwoQuo(strParams, out arrs[0]);
                    // Steps past the ')' after the single argument.
                    if (len != -1)
                        len += strParams.Substring(len).IndexOf(')') + 1;
                    strValue = EvaluateExpress.GetTblValue(arrs[0]);
                }
                else
                {
                    throw new ArgumentException(Resource.ParamentCountError + strParams);
                }

                if (GetTblFloatValFunName == KeyWords)
                {
                    if (strValue == null || strValue.Length == 0)
                        strValue = "0.0";
                }
                // len is -1 when the quoted arguments were incomplete.
                if (len == -1)
                    throw new ArgumentException(Resource.NoFindExpectLeftParenthesis);

                // Example: in 1+GetTblValue("SELECT 2")*3, '(' is at 13 and len is 11. len+iPos is
                // 24, the ')', so strLater is "*3" and the result is "1+" + value + "*3".
                len = len + iPos;
                string strPre = strExpress.Substring(0, beginPos);
                string strLater = strExpress.Substring(len + 1);
                strExpress = strPre + strValue + strLater;
                beginPos = strExpress.IndexOf(KeyWords);
            }
            return strExpress;
        }

        /// <summary>
        /// 替换表达式中的变量，
        /// </summary>
        /// <param name="strExpress"></param>
        /// <returns></returns>
        public string ReplaceVariable(string strExpress)
        {
            // Uses the constructor's hashtable and "$".
            return ReplaceVariable(strExpress, paramValueList, ParameterHead);

        }
        /// <summary>
        /// 替换表达式中的变量，符合参数列表中的，表达式转义符号""，字母没有处理，
        /// 此方法单独公开是为了供前台界面设计器使用，参数ParameterHead命令提示符应与定义ParameterHead值相同
        /// </summary>
        /// <param name="strExpress">表达式例如 $strRecordCount$+$strPageSize$</param>
        /// <param name="paramValueList">参数名数组，里面参数名只包含首位命令提示符,命令提示符必须和声明ParameterHead相同</param>
        /// <param name="ParameterHead">命令头字符，默认是'$'</param>
        /// <returns>返回替换后的表达式，如果无参数则返回原表达式,如果参数名包含$字符且前面不带转义符号"禁止用<\>后跟变量,遇到大写字母和‘$'停止替换？？？？？？？",如果变量名存在，表达式里遇到小写</returns>
        public static string ReplaceVariable(string strExpress, Hashtable paramValueList, string ParameterHead)
        {
            // Null input returns an empty string.
            if (strExpress == null)
                return "";

            int nPos = strExpress.IndexOf(ParameterHead);
            while (nPos != -1)
            {
                // The candidate name runs from this '$' to the next '$' or to the end of the text.
                int nNextPos = strExpress.IndexOf(ParameterHead, nPos + 1);
                if (nNextPos == -1) nNextPos = strExpress.Length;

                string strTempSplit = strExpress.Substring(nPos, nNextPos - nPos);
                // A backslash before '$' is removed and that '$' stays literal. The search
                // restarts at nPos, just past it.
                if (nPos > 0 && strExpress.Substring(nPos - 1, 1) == "\\")
                {
                    //存在转义字符
                    strExpress = strExpress.Remove(nPos - 1, 1);
                    nPos = strExpress.IndexOf(ParameterHead, nPos);
                    continue;
                }

                StringBuilder sbParam = new StringBuilder(ParameterHead);
                // The name is "$" plus the letters that follow, stopping at the first non-letter.
                // "$PageSize+1" gives the key "$PageSize".
                for (int i = 1; i < strTempSplit.Length; i++)
                {
                    if (StringAnalyse.IsLetter(strTempSplit[i]))
                        sbParam.Append(strTempSplit[i]);
                    else
                        break;
                }

                String strTempValue = null;
                string strKeyParam = sbParam.ToString();
                if (paramValueList != null && paramValueList.ContainsKey(strKeyParam))
                {
                    // A key whose value is null is substituted as an empty string.
                    strTempValue = paramValueList[strKeyParam] == null ? string.Empty : paramValueList[strKeyParam].ToString();
                }
                else
                {
                    // Unknown names are only traced, and null is passed as their value.
                    Trace.WriteLine("Parameter:[" + strKeyParam + "] not in list.");
                }

                strExpress = StringAnalyse.ReplaceVar(strExpress, strKeyParam, strTempValue);

                // Searching resumes at the current position, so substituted text from there on is
                // scanned again.
                nPos = strExpress.IndexOf(ParameterHead, nPos);
            }

            return strExpress;
        }
        #endregion

        /// <summary>
        /// 对带Select的
        /// </summary>
        /// <param name="strExpress"></param>
        /// <returns></returns>
        public static string EvaluatePureSQLVal(string strExpress)
        {
            // Null or empty input becomes "0".
            if (String.IsNullOrEmpty(strExpress)) return "0";
            string strSql = strExpress.Trim();
            // After trimming, text starting with SELECT in any case is run as a query. The result
            // is its row count followed by ">0": 3 rows give "3>0", which EvaluateConstString
            // turns into true.
            if (strSql.ToUpper().StartsWith("SELECT"))
            {
                DataSet ds = WebDataHelper.ExecuteQuery(strSql, ConfigInfo.CONNECTION_STRING, "A");
                if (ds != null && ds.Tables[0] != null)
                {
                    return ds.Tables[0].Rows.Count.ToString() + ">0";
                }
            }
            return strExpress;
        }

    }//end class
}
