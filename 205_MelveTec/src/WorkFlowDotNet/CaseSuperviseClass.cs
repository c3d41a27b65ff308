/*
 * Manages supervision of cases. The 督办ID column on LANDFLOWGLOB rows points at a FLOW_SUPERVISION
 * record holding the supervisor's ID, name, time and opinion. Supervise loads the current rows for
 * a case number and rejects the call if any of them is supervised by someone else. It then saves
 * the supervision record and stamps its ID on every row inside one transaction, messaging each
 * row's ChengBanRenID, and refreshes the cache afterwards. CancelSupervise clears 督办ID once
 * IsCaseSuperviseBy confirms the caller owns it. The remaining methods list step IDs by supervisor
 * or ChengBanRenID, or flow IDs from SUPERVISEINFO settings.
 */
using System;
using System.Data;
using ZalraVia.QuickDataBase;

using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowModel;


namespace MelveTec.WorkFlowDotNet
{
	internal class CaseSuperviseClass
	{
		private IDataBaseHandler m_handler;
		public CaseSuperviseClass(IDataBaseHandler handler)
		{
			m_handler = handler;
		}

		public string CancelSupervise(long ID0, string caseNo, long ManCode)
		{
			if (string.IsNullOrEmpty(caseNo))
			{
				throw new System.ArgumentNullException("caseNo");
			}

			MelveTec.DataTblCtrlLayer.LANDFLOWGLOB my_LandFlowGlobData = new MelveTec.DataTblCtrlLayer.LANDFLOWGLOB();
			// Convert.ToInt32 throws OverflowException when ID0 exceeds the int range.
			my_LandFlowGlobData.ID0 = System.Convert.ToInt32(ID0);
			my_LandFlowGlobData.AnJianBianHao = caseNo;
			my_LandFlowGlobData.XianZhuangBiaoZhi = 1;
			my_LandFlowGlobData.LiShiBiaoZhi = 0;
			MelveTec.DataTblCtrlLayer.DAO4LANDFLOWGLOB dao1 = new MelveTec.DataTblCtrlLayer.DAO4LANDFLOWGLOB(my_LandFlowGlobData, m_handler);
			object oDB00 = dao1.GetOneField("督办ID");
			// Returns an empty string whenever a positive 督办ID exists. The update runs only if
			// ManCode is its supervisor. A missing, NULL or non-positive value yields the message
			// string instead.
			if (oDB00 != null && oDB00 != DBNull.Value && System.Convert.ToInt32(oDB00) > 0)
			{
				if (IsCaseSuperviseBy(System.Convert.ToInt64(oDB00), ManCode))
				{
					// Clears 督办ID on every row with this case number, not just the row for ID0.
					// The case number is bound as a parameter rather than concatenated.
					string SQL = "update LANDFLOWGLOB set 督办ID = null where 案件编号=?";
					ParameterizedSQL adpter = m_handler.DbAdapter.AdaptSQLAnonymousParams(SQL, caseNo);
					m_handler.ExecuteNonQuery(adpter.SQL, adpter.Parameters);
				}
				return "";
			}

			return "您并没有督办此案件。";
		}

		public int GetCaseSuperviseID(long StepID0)
		{
			MelveTec.DataTblCtrlLayer.LANDFLOWGLOB my_LandFlowGlobData = new MelveTec.DataTblCtrlLayer.LANDFLOWGLOB();
			my_LandFlowGlobData.ID0 = System.Convert.ToInt32(StepID0);
			MelveTec.DataTblCtrlLayer.DAO4LANDFLOWGLOB dao1 = new MelveTec.DataTblCtrlLayer.DAO4LANDFLOWGLOB(my_LandFlowGlobData, m_handler);
			object oDB00 = dao1.GetOneField("督办ID", "督办ID > 0");
			// Returns 0 when no positive 督办ID is found.
			if (oDB00 == null || oDB00 == DBNull.Value)
			{
				return 0;
			}

			return System.Convert.ToInt32(oDB00);
		}

		public Entity.MwCaseSupervise GetEntityById(long id)
		{
			MelveTec.DataTblCtrlLayer.FLOW_SUPERVISION my_FLOW_SUPERVISIONData = new MelveTec.DataTblCtrlLayer.FLOW_SUPERVISION();
			my_FLOW_SUPERVISIONData.DuBanID = System.Convert.ToInt32(id);
			MelveTec.DataTblCtrlLayer.FLOW_SUPERVISION supervisionData = new MelveTec.DataTblCtrlLayer.DAO4FLOW_SUPERVISION(my_FLOW_SUPERVISIONData, m_handler).GetOne();
			// The cast to object makes this a reference null check, which bypasses any overloaded
			// == on the data class.
			if ((object)supervisionData == null)
			{
				return null;
			}

			return new Entity.MwCaseSupervise(supervisionData);
		}

		public string[] GetSuperviseFlowID(long UserID, out bool FilterByChargeMan)
		{
			// Assigned first so the out value is set on every return path. It becomes true only
			// when OWNERNAME is "1".
			FilterByChargeMan = false;
			MelveTec.DataTblCtrlLayer.SUPERVISEINFO my_SUPERVISEINFOData = new MelveTec.DataTblCtrlLayer.SUPERVISEINFO();
			my_SUPERVISEINFOData.OWNERCODE = UserID.ToString();
			MelveTec.DataTblCtrlLayer.SUPERVISEINFO SuperviseInfoData = new MelveTec.DataTblCtrlLayer.DAO4SUPERVISEINFO(my_SUPERVISEINFOData, m_handler).GetOne();
			if ((object)SuperviseInfoData != null)
			{
				FilterByChargeMan = SuperviseInfoData.OWNERNAME == "1";
				if (!string.IsNullOrEmpty(SuperviseInfoData.FLOWIDS))
				{
					// FLOWIDS holds flow codes separated by semicolons, so "A;B;" gives ["A","B"],
					// which are then mapped to flow IDs.
					string[] flowCodes = SuperviseInfoData.FLOWIDS.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
					return MelveTec.WorkFlowModel.WorkflowModelObjects.CreateFlowDefinition(m_handler).GetFlowIDsByCode(flowCodes);
				}
			}

			return null;
		}


		public int[] GetSupStepIDBySupManID(long UserID)
		{
			string mySQL = " SELECT 督办ID FROM FLOW_SUPERVISION";
			// With UserID of 0 or less there is no WHERE, so steps under every supervision record
			// are returned.
			if (UserID > 0)
			{
				mySQL += " WHERE 督办人ID=" + UserID.ToString();
			}

			string subSql = " SELECT ID0 FROM LANDFLOWGLOB WHERE 督办ID IS NOT NULL ";
			subSql += " AND 督办ID IN(" + mySQL + ")";

			DataSet ds = m_handler.ExecuteQuery(subSql);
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

		public int[] GetSupStepIDByUndertakenID(long UserID)
		{
			MelveTec.DataTblCtrlLayer.LANDFLOWGLOB aData = new MelveTec.DataTblCtrlLayer.LANDFLOWGLOB();
			if (UserID > 0)
			{
				// The ChengBanRenID filter field is set only for a positive UserID.
				aData.ChengBanRenID = System.Convert.ToInt32(UserID);
			}
			DataSet ds = new MelveTec.DataTblCtrlLayer.DAO4LANDFLOWGLOB(aData, m_handler).GetDataSet("督办ID > 0");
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



		public bool IsCaseSuperviseBy(long SupID, long ManCode)
		{
			// Gives false for a non-positive SupID, a missing or NULL 督办人ID, or a different
			// supervisor.
			if (SupID <= 0)
			{
				return false;
			}

			MelveTec.DataTblCtrlLayer.FLOW_SUPERVISION my_FLOW_SUPERVISIONData = new MelveTec.DataTblCtrlLayer.FLOW_SUPERVISION();
			my_FLOW_SUPERVISIONData.DuBanID = System.Convert.ToInt32(SupID);
			MelveTec.DataTblCtrlLayer.DAO4FLOW_SUPERVISION dao1 = new MelveTec.DataTblCtrlLayer.DAO4FLOW_SUPERVISION(my_FLOW_SUPERVISIONData, m_handler);
			object oDB00 = dao1.GetOneField("督办人ID");
			if (oDB00 == null || oDB00 == DBNull.Value)
			{
				return false;
			}

			return (System.Convert.ToInt64(oDB00) == ManCode);
		}

		public string Supervise(long id0, string caseNo, int ManCode, string Idea)
		{
			MelveTec.DataTblCtrlLayer.LANDFLOWGLOB my_LandFlowGlobData = new MelveTec.DataTblCtrlLayer.LANDFLOWGLOB();
			my_LandFlowGlobData.AnJianBianHao = caseNo;
			my_LandFlowGlobData.XianZhuangBiaoZhi = 1;
			my_LandFlowGlobData.LiShiBiaoZhi = 0;
			MelveTec.DataTblCtrlLayer.DAO4LANDFLOWGLOB dao1 = new MelveTec.DataTblCtrlLayer.DAO4LANDFLOWGLOB(my_LandFlowGlobData, m_handler);
			System.Collections.Generic.List<MelveTec.DataTblCtrlLayer.LANDFLOWGLOB> lgList = dao1.GetArrayList();
			if (lgList == null || lgList.Count == 0)
			{
				return "取得案件记录失败。";
			}

			// Stays -1 unless some row has a nonzero DuBanID; the last such row wins. Every
			// supervised row must belong to ManCode, or the call is rejected.
			int m_SupID = -1;
			bool bFound = false;
			foreach (MelveTec.DataTblCtrlLayer.LANDFLOWGLOB lgOne in lgList)
			{
				if (lgOne.DuBanID != 0)
				{
					m_SupID = System.Convert.ToInt32(lgOne.DuBanID, System.Globalization.NumberFormatInfo.CurrentInfo);
					if (!IsCaseSuperviseBy(m_SupID, ManCode))
					{
						return "此案件已经被其他人督办！";
					}
				}
				// id0 must be one of the case's current rows, so a mismatched id0 and caseNo pair
				// is refused.
				if (bFound == false && lgOne.ID0 == id0)
				{
					bFound = true;
				}
			}
			if (!bFound)
			{
				return "不合法的参数！！！";
			}


			MelveTec.DataTblCtrlLayer.FLOW_SUPERVISION m_supervisionData = null;
			if (m_SupID != -1)
			{
				MelveTec.DataTblCtrlLayer.FLOW_SUPERVISION supervisionKey = new MelveTec.DataTblCtrlLayer.FLOW_SUPERVISION();
				supervisionKey.DuBanID = m_SupID;
				m_supervisionData = new MelveTec.DataTblCtrlLayer.DAO4FLOW_SUPERVISION(supervisionKey, m_handler).GetOne();
			}

			// Reusing an existing record keeps its DuBanID, so rows already pointing at it stay
			// consistent. Otherwise a new record is built.
			if (m_supervisionData == null)
			{
				m_supervisionData = new MelveTec.DataTblCtrlLayer.FLOW_SUPERVISION();

			}
			m_supervisionData.DuBanRenID = ManCode;
			m_supervisionData.DuBanRenMingCheng = new WFMembersAgent(m_handler).GetUserNameByUserID(ManCode);
			// The timestamp comes from the database server, not the local clock.
			m_supervisionData.DuBanShiJian = DbContexMgr.GetDbDateTime(m_handler);
			m_supervisionData.DuBanYiJian = Idea;

			// The supervision record and all row updates share one DbTransactionScope. Complete is
			// reached only after the loop, so an exception leaves the scope uncompleted.
			using (ZalraVia.QuickDataBase.Common.DbTransactionScope scope = new ZalraVia.QuickDataBase.Common.DbTransactionScope(m_handler))
			{
				new MelveTec.DataTblCtrlLayer.DAO4FLOW_SUPERVISION(m_supervisionData, m_handler).Save();
				foreach (MelveTec.DataTblCtrlLayer.LANDFLOWGLOB lgOne in lgList)
				{
					// Each row is stamped with the DuBanID held by the record after it is saved.
					lgOne.DuBanID = m_supervisionData.DuBanID;

					MelveTec.Communication.CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(System.Convert.ToInt32(lgOne.ChengBanRenID),
						ManCode,
						m_supervisionData.DuBanRenMingCheng,
						"请注意：[" + m_supervisionData.DuBanRenMingCheng
						+ "]督办案件[" + lgOne.AnJianMingCheng + "],编号[" + lgOne.AnJianBianHao + "]。",
						 MelveTec.Communication.MessageType.InnerMessage);

					// dao1 is reused for every row by swapping its entity before each Save.
					dao1.SetEntity(lgOne);
					dao1.Save();
				}
				scope.Complete();
			}
			// The cache is refreshed only after the transaction block has ended.
			Cache.WorkflowCachePool.CaseSuperviseCache.RefreshOneItemInfo(m_supervisionData.DuBanID);

			return "";
		}


	}
}
