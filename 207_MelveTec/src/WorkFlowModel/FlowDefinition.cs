/*
 * Reads and writes flow definitions in FLOWCTRLTBL through one IDataBaseHandler, given at
 * construction and shared by every method. Single rows are loaded with DAO4FLOWCTRLTBL: the key is
 * set on a probe entity and GetOne is called. List queries go through SQL text and ExecuteQuery.
 * GetNextCaseSequenceNo keeps a per-year case counter on the flow row, and DeleteOneFlow removes a
 * flow with its activities and route lines inside one DbTransactionScope. DeleteOneFlow and
 * SaveData refresh the flow's entry in CachePool.FlowInfoCache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Data ;
using ZalraVia.ORM.Common ;
using ZalraVia.ORM.Implement;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common ;
using ZalraVia.ORM.Records;
using ZalraVia.ORM.Session;
using ZalraVia.QuickDataBase.Adapter;
using ZalraVia.DbConfiguration;
using ZalraVia.Commons.Lang;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.WorkFlowModel.Cache;
namespace MelveTec.WorkFlowModel
{
	/// <summary>
	/// 工作流流程定义单元
	/// </summary>
	public class FlowDefinition
	{
		/// <summary>
		/// 当前正在操作的数据库
		/// </summary>
		private IDataBaseHandler m_handler = null ;

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="handler">数据库实例</param>
		internal FlowDefinition(IDataBaseHandler handler)
		{
			m_handler = handler ;
		}
		#region 对外接口

        /// <summary>
        /// 按流程ID获取流程信息
        /// </summary>
        /// <param name="flowId">WFID</param>
        /// <returns>流程的信息</returns>
        public MwFlowInfo GetFlowById(int flowId)
        {
            // Only LiuChengID is set on the probe entity, so GetOne looks the row up by that key;
            // when no row matches, the method returns null instead of an MwFlowInfo.
            FLOWCTRLTBL log = new FLOWCTRLTBL();
            log.LiuChengID = Convert.ToInt32(flowId);
            DAO4FLOWCTRLTBL dao = new DAO4FLOWCTRLTBL(log, m_handler);
            FLOWCTRLTBL result = dao.GetOne();
            return result == null ? null : new MwFlowInfo(result);
        }

		/// <summary>
		/// 按流程名称取得所属系统
		/// </summary>
		/// <param name="FlowName">流程名称</param>
		/// <returns>所属系统名称</returns>
		public string GetGeneralFlowType( string FlowName )
		{
			if(string.IsNullOrEmpty(FlowName))
			{
				throw new System.ArgumentNullException("FlowName");
			}

			FLOWCTRLTBL log=new FLOWCTRLTBL();
			log.LiuChengMingCheng = FlowName;
			DAO4FLOWCTRLTBL Dao=new DAO4FLOWCTRLTBL(log,m_handler);
			// Reads the 所属系统 column of the row matched by flow name. A missing row or a NULL
			// column gives an empty string rather than null.
			object ojs=Dao.GetOneField("所属系统");
			if( ojs!=null && ojs!=DBNull.Value)
			{
				return ojs.ToString();
			}
			return "";
		}

		/// <summary>
		/// 取得流转的当前序号值,以便于创建案例
		/// 在扩展方案中，将自动递增当前案例
		/// </summary>
		/// <param name="FlowID">流程ID</param>
		public long GetNextCaseSequenceNo(int FlowID)
		{
            FLOWCTRLTBL log = new FLOWCTRLTBL();
            log.LiuChengID = System.Convert.ToInt32(FlowID);
            DAO4FLOWCTRLTBL daoF = new DAO4FLOWCTRLTBL(log, m_handler);
            FLOWCTRLTBL flow = daoF.GetOne();
            if (flow == null)
            {
                throw new DataException(string.Format("流程ID[{0}]在FlowCtrlTbl表中不存在", FlowID.ToString(CultureInfo.CurrentCulture)));
            }
            // The counter starts at 1 when NEXTCASENO is 0 or less. It resets to 1 when the stored
            // year NianFen differs from the database's current year. Example: with NEXTCASENO 5 in
            // the same year, the call returns 5 and saves 6; the first call in a new year returns
            // 1 and saves 2 along with the new year.
            long currAutoNo = 1;
            if (!(flow.NEXTCASENO <= 0))
                currAutoNo = Convert.ToInt64(flow.NEXTCASENO);
            // The year is taken from the database through DbConfigInfo, not from the local clock.
            DateTime currentDateTime = DbConfigInfo.Instance.GetDateTimeFromDB(m_handler);
            if(flow.NianFen != currentDateTime.Year)
            {
                flow.NianFen = currentDateTime.Year;
                currAutoNo = 1;
            }
            flow.NEXTCASENO = Convert.ToInt32(currAutoNo + 1);
            // The row is saved before the number is returned, so the next call sees the
            // incremented value.
            daoF.SetEntity(flow);
            daoF.Save();
            return currAutoNo;
		}

		/// <summary>
		/// 取得某一类型的所有流程名称
		/// <returns>所有流程类型名称</returns>
		public string[] GetAllFlowSystemType()
		{			
			// Only rows with 流程类型 0 are listed, and DISTINCT merges flows that share a system
			// name.
			string strSql="Select distinct 所属系统 from FLOWCTRLTBL where 流程类型=0 and 所属系统 is not null";
			DataSet ds=m_handler.ExecuteQuery(strSql);
			return ArrayHelper.FillFieldToArray(ds,"所属系统");
		}

		/// <summary>
		/// 取得流程ID,流程名称
		/// </summary>
		/// <returns>有效流程集合</returns>
		public DataTable GetAllFowIDNameCollection()
		{
			// Keeps flows with 流程状态 1 and 流程类型 0, sorted by system and then name. Returns null
			// when the query gives no DataSet or no table.
			string strsql="select 流程ID,流程名称 from FLOWCTRLTBL where 流程状态 = 1 AND 流程类型=0 Order by 所属系统,流程名称";
            DataSet ds = m_handler.ExecuteQuery(strsql);
            DataTable dtable = null;
            if (ds == null || ds.Tables.Count <= 0 )
            {
                return null;
            }
            dtable = ds.Tables[0];

			return dtable;
		}

		/// <summary>
		/// 取得流程 Code Name
		/// </summary>
		/// <returns>代码</returns>
		public DataTable GetAllFowCodeNameCollection()
		{
			// Same filter and sort as GetAllFowIDNameCollection, but returns codes instead of IDs.
			string strSql="select 流程编码,流程名称 from FLOWCTRLTBL where 流程状态 = 1 AND 流程类型=0 Order by 所属系统,流程名称";
            DataSet ds = m_handler.ExecuteQuery(strSql);
            DataTable dtable = null;
            if (ds == null || ds.Tables.Count <= 0)
            {
                return null;
            }
            dtable = ds.Tables[0];

			return dtable;
		}
		/// <summary>
		/// 取得流程IDs获取流程名称功能
		/// </summary>
		/// <param name="FlowIDs">当前流程代码数组</param>
		/// <returns>流程实体集合</returns>
		public DataSet GetFlowNameIDCollection(string[] FlowIDs)
		{
			if( FlowIDs==null || FlowIDs.Length == 0 )return null;
			// JoinIntegers filters the IDs before they go into the IN list. An array with no
			// integer entries returns null without running a query.
			string strIDs=JoinIntegers(FlowIDs);
			if( strIDs==null )return null;
			string strSql=" SELECT 流程ID,流程名称,流程编码 FROM FLOWCTRLTBL WHERE 流程ID in (" + strIDs+ ")";
			DataSet ds=m_handler.ExecuteQuery(strSql);
			return ds;
		}
		/// <summary>
		/// 按流程编码转换流程ID
		/// </summary>
		/// <param name="FlowCodes">流程编码</param>
		/// <returns>流程ID数组</returns>
		public string[] GetFlowIDsByCode( string[] FlowCodes )
		{
			if( FlowCodes==null || FlowCodes.Length==0)return null;
			string strCodes=JoinIntegers(FlowCodes);
			if( strCodes==null )return null;
			// Unlike GetFlowNameIDCollection, this adds 流程状态=1, so a code whose flows are all
			// inactive adds no ID.
			string strSql="SELECT 流程ID from FLOWCTRLTBL where 流程编码 in ( "+strCodes+")  and 流程状态=1";
			DataSet ds=m_handler.ExecuteQuery(strSql);
			return ArrayHelper.FillFieldToArray(ds,"流程ID");
		}

		/// <summary>
		/// 按流程代码或者流程ID取得当前可用流程ID
		/// </summary>
		/// <param name="flowCode">流程代码</param>
		/// <param name="strFlowID">流程ID</param>
		/// <returns>可用的流程ID，试图取得完整的模版</returns>
		public int GetValidFlowID(string flowCode,string strFlowID)
		{
			// A non-empty flowCode takes priority over strFlowID. Otherwise the subquery finds the
			// code of flow strFlowID and returns the active flow with that code. Both branches
			// bind the value as an anonymous parameter. The scalar result is converted to int, and
			// null or DBNull gives 0.
			if(string.IsNullOrEmpty(flowCode)&&string.IsNullOrEmpty(strFlowID))
			{
				//-------如果这两个参数都是空则返回０
                return 0;
			}
			ParameterizedSQL psql = null;
			if (string.IsNullOrEmpty(flowCode))
				
			{
				string sqlID = "SELECT 流程ID FROM FLOWCTRLTBL WHERE (流程状态 = 1) AND "+
					" (流程编码 = (SELECT 流程编码 FROM FLOWCTRLTBL WHERE 流程ID = ?))";
				psql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sqlID, strFlowID);
			}
			else
			{
				string sqlID = "SELECT 流程ID FROM FLOWCTRLTBL WHERE (流程状态 = 1) AND (流程编码 = ?)";
				psql = m_handler.DbAdapter.AdaptSQLAnonymousParams(sqlID, flowCode);
			}
            object obj = m_handler.ExecuteScalar(psql.SQL, psql.Parameters);
            if (obj == null || obj == System.DBNull.Value)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(obj);
            }
		}

		/// <summary>
		/// 取得数据表中的流程模版信息
		/// </summary>
		/// <param name="FlowID">当前流程ID</param>
		/// <returns>流程模板信息</returns>
		public FLOWCTRLTBL GetFlowTemplateInfo(long FlowID)
		{
            FLOWCTRLTBL log = new FLOWCTRLTBL();
            // Convert.ToInt32 throws OverflowException when FlowID is outside the int range.
            // Otherwise the FLOWCTRLTBL entity is returned as loaded, or null if there is no row.
            log.LiuChengID = System.Convert.ToInt32(FlowID);
            DAO4FLOWCTRLTBL Dao = new DAO4FLOWCTRLTBL(log, m_handler);
            return Dao.GetOne();
		}

		/// <summary>
		/// 删除一个流程
		/// </summary>
		/// <param name="flowId">流程ID</param>
		public void DeleteOneFlow(int flowId)
		{
			if (flowId <= 0)
				return;

            // Activities are deleted first, then route lines, then the flow row, all inside this
            // scope on the same handler. Complete is reached only if no step threw.
            using (DbTransactionScope scope = new DbTransactionScope(m_handler))
            {
                // 删除活动
                FlowActivity activityNode = WorkflowModelObjects.CreateFlowActivity(m_handler);
                int[] qActivityIDInFlow = activityNode.GetActivityIDInFlow(flowId);
                if (qActivityIDInFlow != null && qActivityIDInFlow.Length > 0)
                {
                    foreach (int actID in qActivityIDInFlow)
                        activityNode.DeleteActivity(actID);
                }

                // 删除路由行
                FlowRoute route = WorkflowModelObjects.CreateFlowRoute(m_handler);
                route.DeleteFlowLines(flowId);

                // 删除流程
                string strsql = "delete from FLOWCTRLTBL where 流程ID=" + flowId;
                m_handler.ExecuteNonQuery(strsql);

                //清除缓存池中的缓存项
                CachePool.FlowInfoCache.RefreshOneItemInfo(flowId);

                // The cache refresh above runs before Complete, while the deletes are still inside
                // the scope.
                scope.Complete();
            }
  
		}

        /// <summary>
        /// 保存数据到数据库
        /// </summary>
        /// <param name="info">MwFlowInfo</param>
        public void SaveData(MwFlowInfo info)
        {
            FLOWCTRLTBL log = null;
            // An ID above 0 means update: the stored row is loaded, and if it is missing the
            // method returns without saving. Otherwise a new entity is created.
            if (info.ID > 0)
            {
                FLOWCTRLTBL log1 = new FLOWCTRLTBL();
                log1.LiuChengID = info.ID;
                DAO4FLOWCTRLTBL dao1 = new DAO4FLOWCTRLTBL(log1, m_handler);
                log = dao1.GetOne();
                if (log == null)
                {
                    //理论上不会进这里的
                    return;
                }
            }
            else
            {
                log = new FLOWCTRLTBL();
            }
            log.BianHaoQianZhui = info.PreFixCaseNo;
            log.ChuangJianRen = info.Creator;
            // The creation time is overwritten with the local clock on every save, including
            // updates. NianFen and NEXTCASENO are not set here, so an update keeps the loaded case
            // counter.
            log.ChuangJianShiJian = DateTime.Now;
            log.LiuChengBanBen = info.Edition;
            // FlowCode, Type and State are turned back into integers here. Null text gives 0, and
            // non-numeric text throws FormatException before Save runs.
            log.LiuChengBianMa = Convert.ToInt32(info.FlowCode);
            log.LiuChengLeiXing = Convert.ToInt32(info.Type);
            log.LiuChengMiaoShu = info.Desc;
            log.LiuChengMingCheng = info.Name;
            log.LiuChengShiXian = info.TimeLimit;
            log.LiuChengZhuangTai = Convert.ToInt32(info.State);
            log.SuoShuXiTong = info.InSystem;
            log.BeiZhu = info.Remark;
            DAO4FLOWCTRLTBL dao = new DAO4FLOWCTRLTBL(log, m_handler);
            dao.Save();
            CachePool.FlowInfoCache.RefreshOneItemInfo(Convert.ToInt32(log.LiuChengID));
        }

		#endregion 对外接口

		/// <summary>
		/// 将数组中的整数值连接为逗号分隔的字符串，忽略非整数值
		/// </summary>
		/// <param name="values">值数组</param>
		/// <returns>逗号分隔的字符串，没有整数值时返回null</returns>
		private static string JoinIntegers(string[] values)
		{
			// Each value is parsed as an int and written again with the invariant culture, so only
			// plain integers reach the SQL text. For example, {"3", "x", "12"} gives "3,12", and
			// an array with no integers gives null.
			List<string> items = new List<string>();
			foreach (string value in values)
			{
				int number;
				if (int.TryParse(value, out number))
					items.Add(number.ToString(CultureInfo.InvariantCulture));
			}
			if (items.Count == 0)
				return null;
			return ArrayHelper.ArrayToString(items.ToArray(), ',');
		}
	}
}
