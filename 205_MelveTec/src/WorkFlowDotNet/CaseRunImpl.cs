/*
 * Looks up LANDFLOWGLOB rows through the supplied database handler and returns their ID0 values
 * for a few fixed kinds of case steps. Each public method builds a filter on 现状标志, 历史标志, 保留字段1 or
 * 督办ID, loads a DataSet and copies the ID0 of every row into an array. When nothing matches, each
 * method returns null rather than an empty array. SearchDoingCaseByPreGroup nests subqueries that
 * lead from a group code to its users, then to their open steps, then to this user's steps that
 * follow those steps.
 */
using System;

using System.Data;

using System.Text;

using ZalraVia.QuickDataBase;

using MelveTec.WorkFlowModel;


namespace MelveTec.WorkFlowDotNet
{
	internal class CaseRunImpl
	{
		private MelveTec.WorkFlowDotNet.Basic.CoreDataDAO m_CoreDataDAO;
		private IDataBaseHandler m_handler;
		public CaseRunImpl(IDataBaseHandler handler)
		{
			this.m_handler = handler;
			m_CoreDataDAO = new MelveTec.WorkFlowDotNet.Basic.CoreDataDAO(handler);
		}

		public int[] GetCaseAgentStepID0s()
		{
			MelveTec.DataTblCtrlLayer.LANDFLOWGLOB aData = new MelveTec.DataTblCtrlLayer.LANDFLOWGLOB();
			// Both conditions on 保留字段1 are needed because an empty string is not NULL in SQL.
			DataSet ds = new MelveTec.DataTblCtrlLayer.DAO4LANDFLOWGLOB(aData, m_handler).GetDataSet(" 现状标志 = 0 AND 保留字段1 IS NOT NULL AND 保留字段1 <> '' ");
			// Only Tables[0] is read. A null DataSet or zero rows gives null, so callers must
			// check for null.
			if (ds != null && ds.Tables[0].Rows.Count > 0)
			{
				int[] steps = new int[ds.Tables[0].Rows.Count];
				int i = 0;
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					// Convert.ToInt32 throws if ID0 is DBNull or does not fit in an int.
					steps[i] = System.Convert.ToInt32(dr["ID0"]);
					i++;
				}
				return steps;
			}

			return null;
		}

		public int[] GetCaseDepositStepID0s(bool ContainDepositForever)
		{
			MelveTec.DataTblCtrlLayer.LANDFLOWGLOB aData = new MelveTec.DataTblCtrlLayer.LANDFLOWGLOB();
			string mySQL = " 现状标志 = 1  " + " AND 历史标志 = 16";

			// When false, case records listed in FLOW_DEPOIST with both 沉淀状态 and 是否永久沉淀 equal to 1
			// are excluded.
			if (!ContainDepositForever)
			{
				mySQL += " AND ID0 NOT IN(SELECT 案件记录 FROM FLOW_DEPOIST WHERE 沉淀状态 = 1 AND 是否永久沉淀 = 1 )";
			}

			DataSet ds = new MelveTec.DataTblCtrlLayer.DAO4LANDFLOWGLOB(aData, m_handler).GetDataSet(mySQL);
			if (ds != null && ds.Tables[0].Rows.Count > 0)
			{
				int[] steps = new int[ds.Tables[0].Rows.Count];
				int i = 0;
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					steps[i] = System.Convert.ToInt32(dr["ID0"]);
					i++;
				}
				return steps;
			}

			return null;
		}

		public int[] GetCaseSuperviseStepID0s()
		{
			MelveTec.DataTblCtrlLayer.LANDFLOWGLOB aData = new MelveTec.DataTblCtrlLayer.LANDFLOWGLOB();

			string mySQL = " 督办ID > 0 ";
			DataSet ds = new MelveTec.DataTblCtrlLayer.DAO4LANDFLOWGLOB(aData, m_handler).GetDataSet(mySQL);
			if (ds != null && ds.Tables[0].Rows.Count > 0)
			{
				int[] steps = new int[ds.Tables[0].Rows.Count];
				int i = 0;
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					steps[i] = System.Convert.ToInt32(dr["ID0"]);
					i++;
				}
				return steps;
			}

			return null;
		}

		internal string[] SearchDoingCaseByPreGroup(long UserID, string PreGroupCode, bool PrecisionMatch)
		{
			// The code must have the "1-" prefix, and UserID must be at least 1.
			if (UserID < 1 || PreGroupCode == null || PreGroupCode.Length == 0 || !PreGroupCode.StartsWith("1-"))
			{
				throw new System.ArgumentException("Argument 'UserID' OR 'PreGroupCode' is Invalid");
			}

			string subSql1 = "";
			// Single quotes are doubled because the code is concatenated into SQL string literals
			// below.
			string filteredGroupCode = PreGroupCode.Replace("'", "''");

			if (PrecisionMatch)
			{
				subSql1 = "SELECT 机构ID FROM FLOW_GROUPS WHERE 编码 = '" + filteredGroupCode + "'";
			}
			else
			{
				// Subtree match: "1-2" matches itself and children such as "1-2-5", not "1-20".
				subSql1 = "SELECT 机构ID FROM FLOW_GROUPS WHERE (编码 = '" + filteredGroupCode + "' OR 编码 like '" + filteredGroupCode + "-%')";
			}

			// The chain runs from matched groups to their users (subSql2), then to those users'
			// steps with 现状标志=0 (subSql3), then to this user's 现状标志=1 steps whose PRESTEP is among
			// them.
			string subSql2 = "SELECT 用户ID FROM FLOW_USER_ROLE WHERE 机构ID in (" + subSql1 + ")";
			string subSql3 = "SELECT ID0 FROM LANDFLOWGLOB WHERE 现状标志=0 AND 承办人ID in (" + subSql2 + ")";

			string mySQL = "SELECT ID0 FROM LANDFLOWGLOB WHERE 现状标志=1" + " AND 承办人ID=" + UserID.ToString() + " AND PRESTEP in (" + subSql3 + ")";
			DataSet ds = m_handler.ExecuteQuery(mySQL);
			if (ds != null && ds.Tables[0].Rows.Count > 0)
			{
				StringBuilder TmpSB = new StringBuilder("");
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					TmpSB.Append(dr["ID0"].ToString() + ",");
				}
				// The trailing comma is cut off before splitting, so ids 7 and 12 build "7,12,"
				// and then "7,12", which splits into ["7","12"].
				return TmpSB.ToString(0, TmpSB.Length - 1).Split(new Char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
			}

			return null;
		}
	}
}
