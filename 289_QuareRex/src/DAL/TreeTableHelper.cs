/*
 * Builds a T-SQL batch that walks a parent/child table depth-first from a root row and returns
 * that batch as text. It uses a table variable as a stack and copies each visited row's chosen
 * columns into a results table variable. The caller gives the column names, the columns to fetch
 * as ColumnDef name/type pairs, an extra filter and an ordering for the children.
 */
using System;
using System.Text;

namespace QuareRex.DAL
{
	/// <summary>
	/// 关于以树结构组织的数据库表的辅助类
	/// </summary>
	public class TreeTableHelper
	{
		/// <summary>
		/// 取得能按树结构取出数据的SQL
		/// </summary>
		/// <param name="rootId">根结点的值，为零时取出所有数据</param>
		/// <param name="layerColumnName">层次字段</param>
		/// <param name="idColumnName">主键字段</param>
		/// <param name="parentIdColumnName">父结点键字段</param>
		/// <param name="treeTab">树表的表名</param>
		/// <param name="treeTabAlias">树表在Sql语句中的别名</param>
		/// <param name="fetchTabDef">希望取出的字段列表</param>
		/// <param name="fixCondition">取出时附加的條件</param>
		/// <param name="orderStr">排序條件</param>
		public static string GetFetchTableSql(int rootId, string layerColumnName, string idColumnName, string parentIdColumnName, string treeTab, string treeTabAlias, ColumnDef[] fetchTabDef,
			string fixCondition, string orderStr)
		{
			StringBuilder defSql = new StringBuilder();
			StringBuilder colList = new StringBuilder();
			StringBuilder tmpList = new StringBuilder();
			StringBuilder initTmpSql = new StringBuilder();
			StringBuilder getTmpSql= new StringBuilder();

			// Builds the column fragments in the same order, so the INSERT's @Tmp_ values line up
			// with the results table columns; for example ColumnDef("Name","nvarchar(50)") with
			// alias "t" yields "Name nvarchar(50)", "declare @Tmp_Name nvarchar(50)" and
			// "@Tmp_Name=t.Name".
			foreach (ColumnDef itab in fetchTabDef)
			{
				defSql.AppendFormat("{0} {1},", itab.ColumnName, itab.ColumnType);
				colList.AppendFormat("{0},", itab.ColumnName);
				tmpList.AppendFormat("@Tmp_{0},", itab.ColumnName);
				initTmpSql.AppendFormat("declare @Tmp_{0} {1}\r\n", itab.ColumnName, itab.ColumnType);
				getTmpSql.AppendFormat("@Tmp_{0}={1}.{0},", itab.ColumnName, treeTabAlias);
			}
			//去掉末尾的逗号
			defSql.Remove(defSql.Length-1, 1);
			colList.Remove(colList.Length-1, 1);
			tmpList.Remove(tmpList.Length -1, 1);
			getTmpSql.Remove(getTmpSql.Length - 1, 1);

			// The condition is appended after both a JOIN ON clause and a WHERE clause, so it must
			// start with "and"; "Deleted=0" becomes "and Deleted=0".
			if (StringOp.IsEmpty(fixCondition))
				fixCondition = string.Empty;
			else if (!fixCondition.ToLower().Trim().StartsWith("and"))
				fixCondition = "and " + fixCondition;

			// Text such as "Sort" becomes " order by Sort", which is placed after the child-row
			// filter.
			if (StringOp.IsEmpty(orderStr))
				orderStr = string.Empty;
			else if (!orderStr.ToLower().Trim().StartsWith("order"))
				orderStr = " order by " + orderStr;


			StringBuilder sb = new StringBuilder();
			// Each pass takes one stack row at the current level, records it if its id is
			// positive, pops it, pushes its children at level+1 and descends if any were pushed; a
			// level with no stack rows steps back up until it drops below the root level. With
			// rootId 0, the join finds no row, so @id stays 0, nothing is recorded, and all rows
			// whose parent is 0 are pushed.
			sb.Append("\r\nDECLARE @id INT\r\nSET @id="+rootId+"\r\n\r\n"+
"DECLARE @rootLevel INT\t\t--找到根的层次\r\n"+
"if @id > 0\r\n"+
"\tSELECT @rootLevel="+layerColumnName+" FROM "+treeTab+" WHERE "+idColumnName+"=@id\r\n"+
"else\r\n"+
"\tset @rootLevel = 0\r\n"+
"\r\n"+
"--定义返回数据表\r\n"+
"DECLARE  @results TABLE( "+defSql+" )\r\n"+
"\r\n"+
"--定义栈表\r\n"+
"DECLARE @stack TABLE (id int, level smallint)\r\n"+
"INSERT INTO @stack VALUES (@id, @rootLevel)\r\n"+
"\r\n"+
"--层次\r\n"+
"DECLARE @level int\r\n"+
"SELECT  @level = @rootLevel\r\n"+
"\r\n"+
"--临时变量定义\r\n"+
initTmpSql+"\r\n"+
"\r\n"+
"WHILE @level > @rootLevel-1\r\n"+
"BEGIN\t\r\n"+
"\tIF EXISTS (SELECT * FROM @stack WHERE level = @level)\r\n"+
"\tBEGIN\r\n"+
"\t\tSELECT \t@id = s.id, \r\n"+
"\t\t\t"+getTmpSql+"\r\n"+
"\t\t  FROM @stack s INNER JOIN "+treeTab+" "+treeTabAlias+"\r\n"+
"\t\t    ON "+treeTabAlias+"."+idColumnName+" = s.id "+fixCondition+" WHERE level = @level\r\n"+
"\r\n"+
"\t\tif isnull(@id,0) > 0\r\n"+
"\t\t\tINSERT INTO @results VALUES ("+tmpList+" )\r\n"+
"\r\n"+
"\t\tDELETE FROM @stack WHERE level = @level AND id = @id\t--栈顶消耗\r\n"+
"\t\t\r\n"+
"\t\t--子级入栈\r\n"+
"\t\tINSERT @stack\r\n"+
"\t\t     SELECT "+idColumnName+", @level + 1\r\n"+
"\t\t     FROM "+treeTab+"\r\n"+
"\t\t     WHERE "+parentIdColumnName+" = @id "+fixCondition+" "+orderStr+"\r\n"+
"\r\n"+
"\t\tIF @@ROWCOUNT > 0\r\n"+
"\t\tBEGIN\r\n"+
"\t\t\tSELECT @level = @level + 1\r\n"+
"\t\tEND\r\n"+
"\tEND\r\n"+
"\tELSE\r\n"+
"\tBEGIN\r\n"+
"\t\tSELECT @level = @level - 1\t--退栈\r\n"+
"\tEND\r\n"+
"END\r\n"+
"SELECT * FROM @results\r\n");
			// Running the batch yields one result set, the final SELECT from @results.
			return sb.ToString();
		}


		/// <summary>
		/// 列名的定义
		/// </summary>
		public class ColumnDef
		{
			private string columnName;
			private string columnType;

			public ColumnDef(string name, string type)
			{
				this.ColumnName = name;
				this.ColumnType = type;
			}

			public string ColumnName
			{
				set{ columnName = value;}
				get{return columnName;}
			}

			public string ColumnType
			{
				set{columnType = value;}
				get{return columnType;}
			}
		}
	}
}
