/*
 * Static helper that opens and closes view-handling steps and answers temporary node attribute
 * queries. CreateViewCaseDoingCase reads the activity model and writes a LANDFLOWGLOB step plus a
 * FLOWDOINGCASE row, each only when no matching row exists. It then messages the undertaker if
 * that user is online and returns the step as an MwCaseStep. SetViewCaseDoingFinish later clears
 * the step's current tag, stores the opinion, and deletes the FLOWDOINGCASE row with the same ID0.
 * All methods share one handler and two managers created once by the static initializers.
 */
using System;
using System.Collections.Generic;
using ZalraVia.ORM.DataEntities;
using ZalraVia.ORM.DbQueryAdapter;
using ZalraVia.QuickDataBase;
using MelveTec.Communication;
using MelveTec.DataBase;
using MelveTec.DataTblCtrlLayer;
using MelveTec.Membership;
using MelveTec.Security;
using MelveTec.WorkFlowDotNet.Engine;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowModel.Entity;

namespace MelveTec.WorkFlowDotNet.Implement
{
	/// <summary>
	/// 案件阅办类。
	/// </summary>
	public class CaseViewDoingCtrl
	{
        #region	============================	常量、字段 ============================

	    /// <summary>
	    /// Taken once from the global database configuration when the class is first used. Static
	    /// initializers run in textual order, so this line must stay above the two managers that
	    /// are built from it.
	    /// </summary>
	    static IDataBaseHandler m_Handler = ZalraVia.DbConfiguration.DbConfigInfo.Instance.DataBaseContext.Handler;
		//
		static TempNodeAttManage m_TempNodeAttManage=new TempNodeAttManage(m_Handler);
		static TempRightManage m_TempRightManage=new TempRightManage(m_Handler);
        #endregion
		
		/// <summary>
		/// 创建一个正在办理的阅办案件。
		/// </summary>
		/// <param name="activeID"></param>
		/// <param name="CaseNo"></param>
		/// <param name="CaseName"></param>
		/// <param name="UndertakemanID"></param>
		/// <param name="mainUndertakemanID"></param>
		/// <param name="CaseStatus"></param>
		/// <param name="CaseOption"></param>
		/// <param name="UsingIP"></param>
		/// <param name="EventCode"></param>
		/// <returns></returns>
		public static MwCaseStep CreateViewCaseDoingCase(int activeID,string CaseNo,string CaseName,int UndertakemanID,int mainUndertakemanID,string CaseStatus,string CaseOption,string UsingIP,string EventCode)
		{
			// The activity must exist, because its flow ID and time limit fill both rows. An
			// unknown activeID fails with a null reference before anything is written.
			MwFlowNode node = new WorkflowFactory(m_Handler).ModelEntityObject.GetActivityById(activeID);

			//创建流件件步骤对象
			LANDFLOWGLOB landflowglob = new LANDFLOWGLOB();
			landflowglob.LiuChengID=node.FlowID;                //流程ID
			landflowglob.AnJianMingCheng = CaseName;         //案件名称 
			landflowglob.AnJianZhuangTai = CaseStatus;           //案件状态
			landflowglob.ChengBanRenID = UndertakemanID;              //承办人ID
			landflowglob.MelveVelBanRen = mainUndertakemanID;             //主承办人ID
			// The step starts as current; SetViewCaseDoingFinish sets the tag back to 0 when
			// viewing ends.
			landflowglob.XianZhuangBiaoZhi = 1;          //现状标识	1	
			landflowglob.LiuShuiHao = 0;                   //流水号
			landflowglob.FenZuID = 0;                      //分组ID
			// The accept time comes from the database clock, the same clock GetWorkHourspend uses
			// for open steps.
			landflowglob.ChengBanShiJian =DbContexMgr.GetDbDateTime(m_Handler);              //承办时间
			landflowglob.ChengBanYiJian= CaseOption;          //承办意见
			landflowglob.BeiZhu = UsingIP;              //备注
			landflowglob.HuoDongID = activeID;           //活动ID
			landflowglob.YiJiaoFangXiang = 0;       //移交方向
			landflowglob.TYPE = "N";               //案件类型
			landflowglob.AnJianBianHao = CaseNo;            //案件编号
			landflowglob.ShiXian = node.TimeLimit;              //期限
			landflowglob.YiBanShiJian = EventCode;   

			//声明LANDFLOWGLOB库的一个DAO
			DAO4LANDFLOWGLOB dao=new DAO4LANDFLOWGLOB(landflowglob,m_Handler);

			//如果同案件编号、同环节ID、同承办人ID、同案件状态的数据不存在
			if(!IsLANDFLOWGLOBDataExist(CaseNo,activeID,UndertakemanID,CaseStatus))
			{
				// Only a still-current matching step blocks the insert. A matching row whose
				// current tag is already 0 lets a new one be inserted.
				dao.Insert();
			}

			//创建流件件库FLOWDOINGCASE步骤对象
			FLOWDOINGCASE DoingCase= new FLOWDOINGCASE();		
			DoingCase.AnJianMingCheng   =landflowglob.AnJianMingCheng           ;
			DoingCase.AnJianZhuangTai   =landflowglob.AnJianZhuangTai           ;
			DoingCase.BeiZhu   =landflowglob.BeiZhu                           ;
			DoingCase.ChengBanRen   = MemberQuery.GetUserNameByUserID(UndertakemanID);
			DoingCase.ChengBanRenID   =UndertakemanID                     ;
			DoingCase.ChengBanShiJian   =Convert.ToDateTime(landflowglob.ChengBanShiJian)     ;
			DoingCase.ChengBanYiJian   =landflowglob.ChengBanYiJian              ;
			DoingCase.HuoDongID   =Convert.ToInt32(landflowglob.HuoDongID)             ;
			// The activity name is fixed to the literal that MwCaseStep checks in the case state
			// to fill ActiveName.
			DoingCase.HuoDongMingCheng   ="阅办"               ;
			DoingCase.HuoDongShiXian   =Convert.ToInt32(node.TimeLimit)               ;
			DoingCase.LiuChengID   =Convert.ToInt32(landflowglob.LiuChengID)             ;
			DoingCase.LiuChengMingCheng   =new WFModelAgent(m_Handler).GetFlowNameByFlowID(node.FlowID);
			// Both the time limit and the remaining limit start from the node's full TimeLimit, so
			// nothing counts as used yet.
			DoingCase.ShengYuShiXian   =Convert.ToInt32(node.TimeLimit)               ;
			DoingCase.YiJiaoFangXiang   =Convert.ToInt32(landflowglob.YiJiaoFangXiang)            ;
			DoingCase.MelveVelBanRenID   =Convert.ToInt32(landflowglob.MelveVelBanRen)           ;
			DoingCase.AnJianBianHao   =CaseNo			        ;
			// The doing-case row copies the step's ID0. SetViewCaseDoingFinish relies on this
			// shared ID0 to delete this row when it closes the step.
			DoingCase.ID0   =Convert.ToInt32(landflowglob.ID0)		;

			//声明FLOWDOINGCASE库的一个Dao对象
			DAO4FLOWDOINGCASE DaoDoingCase= new DAO4FLOWDOINGCASE(DoingCase,m_Handler);

			//如果同一案件编号，同一环节ID，同一承办人ID,同一案件状态（案件ID）的记录，如果不存在则插入
			if(!IsFLOWDOINGCASEDataExist(CaseNo,activeID,UndertakemanID,CaseStatus))
			{
				//插入新记录
				DaoDoingCase.Insert();
			}

			//发送消息
			//---------------------------------------------
			SendMsgType sendType=  
				CommunicationFactory.Instance.InnerMessageObject.GetUserSendMsgType(UndertakemanID);
			//发件人
			string sendUserName=MemberQuery.GetUserNameByUserID(mainUndertakemanID);
			// The message names the main undertaker as the sender and the case by name. It is sent
			// only when the undertaker's send type is OnLine; otherwise nothing is sent.
			string msg= sendUserName+"请您阅办案件["+CaseName+"], 请及时予以办理。";
			//将消息发出去
			if(sendType==SendMsgType.OnLine)
			{
				CommunicationFactory.Instance.InnerMessageObject.SendMsgTo(UndertakemanID,
					mainUndertakemanID,sendUserName,msg,MessageType.Task);
			}

			//返回
			return new MwCaseStep(landflowglob,m_Handler);
		}


		/// <summary>
		/// 根据活动的ID0获取与之相关的临时环节属性。
		/// </summary>
		/// <param name="nodeID"></param>
		/// <returns></returns>
		public static List<MwTempNodeAttInfo> GetTempNodeAttInfosByID(int nodeID)
		{
          // Both attribute queries are simple pass-throughs to the shared TempNodeAttManage.
          return  m_TempNodeAttManage.GetTempNodeAttInfosByID(nodeID);
		}

		public static MwTempNodeAttInfo GetTypeTempNodeAttInfo(int nodeID, NodeDoingType type)
		{
			return m_TempNodeAttManage.GetTypeTempNodeAttInfo(nodeID, type);
		}
		//////////////////////////////////
		///内部函数

		/// <summary>
		/// 判断同案件编号，同流件ID,同承办人ID,同案件状态的记录是否在FLOWDOINGCASE库中已存在
		/// </summary>
		/// <param name="caseNO"></param>
		/// <param name="activeID"></param>
		/// <param name="undertakemanID"></param>
		/// <param name="caseStatus"></param>
		/// <returns></returns>
		public static bool IsFLOWDOINGCASEDataExist(string caseNO,int activeID,int undertakemanID,string caseStatus)
		{
			// Builds a probe entity carrying only the four key values and treats any non-null
			// GetOne result as an existing row, whatever its other fields hold.
			FLOWDOINGCASE dt= new FLOWDOINGCASE();
			dt.AnJianBianHao =caseNO;
			dt.HuoDongID=activeID;
			dt.ChengBanRenID=undertakemanID;
			dt.AnJianZhuangTai = caseStatus;
			//声明一个FLOWDOINGCASE类型的Dao对象
			DAO4FLOWDOINGCASE dao= new DAO4FLOWDOINGCASE(dt,m_Handler);

            if (dao.GetOne() == null)
            {
                return false;
            }
            else
            {
                return true;
            }
           
		} 
	
		/// <summary>
		/// 判断同案件编号，同流件ID,同承办人ID,同案件状态的记录是否在LANDFLOWGLOB库中已存在
		/// </summary>
		/// <param name="caseNO"></param>
		/// <param name="activeID"></param>
		/// <param name="undertakemanID"></param>
		/// <param name="caseStatus"></param>
		/// <returns></returns>
		public static bool IsLANDFLOWGLOBDataExist(string caseNO,int activeID,int undertakemanID,string caseStatus)
		{
			// Unlike the FLOWDOINGCASE check, a found row with current tag 0 counts as absent.
			LANDFLOWGLOB dt= new LANDFLOWGLOB();
			
			dt.AnJianBianHao =caseNO;
			dt.HuoDongID=activeID;
			dt.ChengBanRenID=undertakemanID;
			dt.AnJianZhuangTai = caseStatus;
			//声明一个LANDFLOWGLOB类型的Dao对象
			LANDFLOWGLOB result = new DAO4LANDFLOWGLOB(dt,m_Handler).GetOne();
			//判断是否有结果
            if (result==null || result.XianZhuangBiaoZhi == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
            
		} 

        public static bool IsNodeViewCaseDoing(int nodeID)
        {
            // True when TempNodeAttManage reports a temporary attribute of type ViewCaseDoing for
            // the node.
            return m_TempNodeAttManage.IsNodeHasType(nodeID, NodeDoingType.ViewCaseDoing);
        }

	    /// <summary>
	    /// 阅办结束
	    /// </summary>
	    /// <param name="ID0"></param>
	    /// <param name="undertakeOpinion"></param>
	    public static void SetViewCaseDoingFinish(long ID0, string undertakeOpinion)
	    {
	        string sql = "";
            sql = "update LANDFLOWGLOB set 现状标志=?,承办意见=? where ID0 = ? ";
            // Values are bound in the order of the ? placeholders: current tag 0, then the
            // opinion, then ID0.
            ParameterizedSQL psql = m_Handler.DbAdapter.AdaptSQLAnonymousParams(sql, new object[] { 0, undertakeOpinion, ID0 });
            m_Handler.ExecuteNonQuery(psql.SQL, psql.Parameters);

            // The step is closed first and its doing-case row is then removed by the same ID0.
            sql = "delete from FLOWDOINGCASE where ID0=?";
            psql = m_Handler.DbAdapter.AdaptSQLAnonymousParams(sql, new object[] { ID0 });
            m_Handler.ExecuteNonQuery(psql.SQL, psql.Parameters);
	    }

	}
}
