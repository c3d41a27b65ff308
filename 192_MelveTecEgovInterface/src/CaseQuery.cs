/*
 * Builds and runs filtered queries over case workflow step records. Callers set the public fields,
 * and GetBasicSql turns them into a " from ... where ..." tail. GetStepNum puts "select count(*)"
 * in front of that tail, and GetSteps puts a column list in front of it, optionally wrapping the
 * result in a paged statement from the database handler's SQL generator. Every condition is
 * appended ending in "and", and the last one is cut off at the end. GetBasicSql writes normalized
 * values back into SortField and SearchExpress, so later calls on the same instance see those
 * values.
 */
using System;
using System.Data;
using ZalraVia.QuickDataBase;
using MelveTec.UI.Security;
using System.Web;
using System.Web.UI;
using MelveTec.UI.Utility;


namespace MelveTec.EgovInterface
{
    /// <summary>
    /// 查询类
    /// </summary>
    public class CaseQuery
    {



        #region 规定查询条件
        /// <summary>
        /// 用于传递额外的查询类的属性。
        /// </summary>
        public string ParameterSQL{
            // Reads and writes the same SearchExpress field, so setting either member replaces
            // what the other holds.
            get
            {
                return SearchExpress;
            }
            set
            {
                SearchExpress = value;
            }
        }

        /// <summary>
        /// Only takes effect together with the conditions checked when GetBasicSql picks a table.
        /// Setting it alone does not switch tables if supervision, deposit or history filters are
        /// active.
        /// </summary>
        public bool useFlowDoingCase = false;
        /// <summary>
        /// // 只获取最新的工作步骤（用正在运行的表格查询）
        /// </summary>
        public bool OnlyCurrentFlag =true;
        /// <summary>
        /// 只能获取每个案件最新的工作步骤（用正在运行的表格查询）
        /// </summary>
        public bool OnlyNewCase = false;
        /// <summary>
        /// 只获取督办件
        /// </summary>
        public bool OnlyIsSuperivse=false;

        /// <summary>
        /// 只获取经过方案归档的案件
        /// </summary>
        public bool OnlyDeposited = false;
        /// <summary>
        /// 只能获取设定用户正在执行的案件（用正在运行的表格查询）
        /// </summary>
        public long UnderTakeMan = -1;

        /// <summary>
        /// 查询的记录数。-1则获取全部匹配记录。
        /// </summary>
        public long PageSize = -1;

        /// <summary>
        /// PageSize大于0时有效，用于定义获取第几页的数据对象
        /// </summary>
        public long PageIndex = 0;
        /// <summary>
        /// 根据需要获取的工作流Ids过滤工作步骤
        /// </summary>
        public int[] FlowIds = null;

        /// <summary>
        /// 根据需要获取的工作步骤的案件Ids过滤工作步骤  
        /// </summary>
        public int[] ID0s = null;

        /// <summary>
        /// 根据需要获取的工作步骤的案件编号过滤工作步骤    
        /// </summary>
        public string CaseNo = null;

        /// <summary>
        /// 根据需要获取的工作步骤的案件名称过滤工作步骤 
        /// </summary>
        public string CaseName = null;

        /// <summary>
        /// -1：全部 0：现有的在底板中 1：只历史的信息
        /// </summary>
        public int HistoryTag = -1;

        /// <summary>
        /// 用于定义用户自行设定的SQL查询语句
        /// </summary>
        public string SearchExpress="";


        /// <summary>
        /// true：降序 false：升序
        /// </summary>
        public bool IsSortDesc = true;
         /// <summary>
        /// 排序的字段名称
        /// </summary>
        public string SortField = "ID0";

        /// <summary>
        ///初始化新的查询类
        /// </summary>
        public CaseQuery() { }

        //居于查询属性的，获取查询命令的sql
        private string GetBasicSql()
        {
            string SqlText = "";
            // Writes "ID0" back into the field when it is empty, because GetSteps and the paging
            // call both order by SortField.
            if (String.IsNullOrEmpty(SortField)) SortField = "ID0";
            String flowdoingTable = " FLOWDOINGCASE t ";
            String landFlowTable = " LANDFLOWGLOB t ";

            // With the defaults (OnlyCurrentFlag true, HistoryTag -1, useFlowDoingCase false) the
            // LANDFLOWGLOB branch is taken. The FLOWDOINGCASE branch adds no 现状标志 or 历史标志
            // condition.
            if (OnlyCurrentFlag && !OnlyIsSuperivse && !OnlyDeposited && (HistoryTag == 0 || HistoryTag == -1) && useFlowDoingCase)
            {
                SqlText += " from  " + flowdoingTable + "where 1=1 and ";
            }
            else
            {
                SqlText += " from  " + landFlowTable + " where  1=1 and ";
                if (OnlyCurrentFlag)
                {
                    SqlText += " 现状标志='1' and";
                }
                if (HistoryTag != -1)
                {
                    // The tag is quoted as text, so HistoryTag 1 produces 历史标志='1'.
                    SqlText += " 历史标志='" + HistoryTag + "' and ";
                }
            }
            if (OnlyNewCase)
            {
                SqlText += " 移交方向>100000 and";
            }
            if (OnlyIsSuperivse)
            {
                SqlText += " 督办id >0  and";
            }
            if (OnlyDeposited)
            {
                SqlText += " id0 in (select 案件记录 from flow_depoist) and";
            }
            // The default -1 disables this filter. Zero still adds it, giving 承办人ID=0.
            if (UnderTakeMan >= 0)
            {
                SqlText += " 承办人ID=" + UnderTakeMan + " and";
            }
            if (FlowIds != null && FlowIds.Length > 0)
            {
                // One id gives an equality test, and several ids go through
                // FunctionKit.ArrayToString with ',' to fill the in (...) list.
                if (FlowIds.Length == 1)
                    SqlText += " 流程id =" + FlowIds[0] + " and";
                else
                    SqlText += " 流程id in  (" + FunctionKit.ArrayToString(FlowIds, ',') + ") and"; 
            }


            if (ID0s != null && ID0s.Length > 0)
            {
                if (ID0s.Length == 1)
                    SqlText += " id0 =" + ID0s[0] + " and";
                else
                    SqlText += " id0 in  (" + FunctionKit.ArrayToString(ID0s, ',') + ") and"; 
            }


            // CaseNo takes precedence, so CaseName is ignored whenever CaseNo is non-empty.
            // Embedded single quotes are doubled inside the literal.
            if (!string.IsNullOrEmpty(CaseNo))
            {
                SqlText += " 案件编号='" + CaseNo.Trim().Replace("'", "''") + "' and ";
            }
            else if (!string.IsNullOrEmpty(CaseName))
            {
                CaseName=CaseName.Trim();
                // Only a leading or trailing % switches to like. "%abc" matches by pattern, while
                // "a%b" is compared for equality. CaseName keeps its trimmed value afterwards.
                if ((CaseName.StartsWith("%") || CaseName.EndsWith("%")))
                {
                    SqlText += " 案件名称 like'" + CaseName.Replace("'", "''") + "' and ";
                }
                
                else
                {
                  SqlText += " 案件名称 ='" + CaseName.Replace("'", "''") + "' and ";
                }
            }
            if (!string.IsNullOrEmpty(SearchExpress))
            {
                // The previous condition already ends in "and", so a leading AND in any letter
                // case is stripped. The stripped text is stored back into SearchExpress.
                if (SearchExpress.Trim().ToUpper().StartsWith("AND"))
                {
                    SearchExpress = SearchExpress.Trim().Substring(3);
                }
                SqlText += " " + SearchExpress;
            }

            // Trimming first lets EndsWith see the last "and". With only OnlyCurrentFlag set, "...
            // where 1=1 and 现状标志='1' and" loses the final "and".
            SqlText = SqlText.Trim();
            if (SqlText.EndsWith("and"))
            {
                SqlText = SqlText.Substring(0, SqlText.Length - 3);
            }
            return SqlText;
        }

        /// <summary>
        /// 获取符合查询条件的记录数。
        /// </summary>
        /// <returns></returns>
        public long GetStepNum()
        {
            String SqlText = GetBasicSql();
            SqlText = "select count(*) " + SqlText ;
            // The scalar is parsed through its string form, and any value that does not parse as a
            // long gives 0.
            object result = SysObjects.CreateDbHandler().ExecuteScalar(SqlText);
            long count;
            if (Int64.TryParse(result.ToString(), out count))
                return count;
            else
                return 0;
        }

        /// <summary>
        /// 获取查询结果（只返回工作步骤对象）
        /// </summary>
        /// <returns></returns>
        public DataTable GetSteps() { 
            return GetSteps(" * ");
        }


        private DataTable GetSteps(String strFld)
        {
            // An explicit column list gets SortField appended, because the paged SQL orders by it.
            // The check is a case-insensitive substring test, so " ID0 " with SortField "ID0" is
            // left unchanged.
            if (!String.IsNullOrEmpty(SortField) && strFld.Contains("*") == false && strFld.ToUpper().Contains(SortField.ToUpper()) == false)
            {
                strFld += "," + SortField;
            }
            IDataBaseHandler dh = SysObjects.CreateDbHandler();
            string strSQL = GetBasicSql();
            strSQL = " select " + strFld + " " + strSQL;
            if (PageSize > 0)
            {
                // PageIndex and PageSize are narrowed to int, and "id0" is passed as the key
                // column.
                ParameterizedSQL ParamSQL = dh.DbAdapter.GetSQLGenerator().CreatePagedSQL(strSQL, (int)PageIndex, (int)PageSize, "id0", SortField, IsSortDesc);
                strSQL = ParamSQL.SQL;
            }
            DataSet ds = dh.ExecuteQuery(strSQL);
            // A copy of the first result table is returned; a null DataSet gives null.
            if (ds == null || ds.Tables[0] == null)
                return null;
            else
                return ds.Tables[0].Copy();
        }


        /// <summary>
        /// 获取查询记录的主键信息。
        /// </summary>
        /// <returns></returns>
        public long[] GetStepID0s()
        {
            // With the default SortField the list stays " ID0 ". Any other SortField adds a column
            // that is read but ignored here.
            DataTable idTable = GetSteps(" ID0 ");
            if (idTable != null)
            {
                long[] ret = new long[idTable.Rows.Count];
                for (int i = 0; i < idTable.Rows.Count; i++)
                {
                    ret[i] = long.Parse(idTable.Rows[i]["ID0"].ToString());
                }
                return ret;
            }
            else
                return null;
        }
        /// <summary>
        /// Uses a fresh CaseQuery, so this instance's filters are not applied. When true,
        /// OnlyCurrentFlag stays true and FLOWDOINGCASE is queried. When false, LANDFLOWGLOB is
        /// queried without the 现状标志 filter.
        /// </summary>
        public DataTable GetDataTableByID0s(int[] id0s,bool bUseFlowDoingCase)
        {
            if (id0s == null || id0s.Length == 0)
                return null;
            else
            {
                CaseQuery q = new CaseQuery();
                q.ID0s = id0s;
                if (!bUseFlowDoingCase)
                    q.OnlyCurrentFlag = false;
                q.useFlowDoingCase = bUseFlowDoingCase;
                return q.GetSteps();
            }
        }
        #endregion
    }
         
}
