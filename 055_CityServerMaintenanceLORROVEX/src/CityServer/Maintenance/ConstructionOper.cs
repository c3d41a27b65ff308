/*
 * Flags household meter installation work orders as allowed to link a meter, and decides whether
 * an order may go on, by building SQL against the work order and history tables and running it
 * through DataBaseHelper, with each case number passed through SqlText first.
 */
using CityServer.Lawer;
using RalveNia.DAL.SoldeNex;
//using MelveTec.WorkFlowDotNet.Data;
//using MelveTec.WorkFlowDotNet.WorkFlowActor;
//using MelveTec.WorkFlowDotNet.WorkFlowDefinition;
using System;

namespace CityServer.Maintenance
{
	public class ConstructionOper
	{
		public ConstructionOper()
		{
		}

		/// <summary>
		/// Doubles single quotes so the value can sit inside a quoted SQL literal; null stays null.
		/// </summary>
		private static string SqlText(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Status stays "0000" unless the helper returns a non-blank error message, which then
		/// gives "0001".
		/// </summary>
		internal static Status AbleLinkMeter(string caseNo)
		{
			string errmsg = "";
			Status result = new Status();
			result.statusCode = "0000";
			string sql = "update [户表报装工单表] set 允许挂表='是' where 工单编号='" + SqlText(caseNo) + "'";
			DataBaseHelper.ExecuteNonQuery(sql, out errmsg);
			result.errMsg = errmsg;
			if (!string.IsNullOrWhiteSpace(errmsg))
			{
				result.statusCode = "0001";
			}
			return result;
		}

		internal static Results<string> IsAdbleLinkWaterMeter(string caseNo)
		{
			Results<string> result = new Results<string>();
			string IsContinueRun = "否";
			string sql = "select count(*) from [户表报装工单表] \r\n                           where [工单编号]='" + SqlText(caseNo) + "' and ([是否删除]=0 or [是否删除] is null)\r\n                           and (\r\n                               ([是否需要挂表验证] is null or [是否需要挂表验证]='否')\r\n                               or (是否需要挂表验证='是' and 允许挂表='是')\r\n                                 )";
			int isAdbleRunCount = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql));
			// Zero matching rows means the order is deleted, absent, or needs meter validation
			// that is not yet allowed.
			IsContinueRun = ((isAdbleRunCount <= 0) ? "否" : "是");
			if (IsContinueRun == "是")
			{
				string sql2 = "select 是否需要二次加压 from 户表报装工单表\r\n                                           where 工单编号='" + SqlText(caseNo) + "'";
				bool flag = "是" == DBTool.ToString(DataBaseHelper.ExecuteScalar(sql2));
				string sql3 = "select ID from [工单历史操作记录表]\r\n                                         where [工单编号]='" + SqlText(caseNo) + "' and [流程名称]='户表报装'\r\n                                         and [节点名称]='二供验收' and [移交方向]=1\r\n                                         and ([操作时间] is not null and [操作时间]<>'')";
				bool flag2 = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sql3)) > 0;
				// An order needing secondary pressurisation also needs a recorded forward handover
				// of the 二供验收 step before it may continue.
				if (flag && !flag2)
				{
					IsContinueRun = "否";
				}
			}
			result.getMe.Add(IsContinueRun);
			return result;
		}
	}
}
