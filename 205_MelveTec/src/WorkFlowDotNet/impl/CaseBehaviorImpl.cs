/*
 * Creates and deletes workflow cases. CreateNewCase checks or generates a case number through
 * CreateNewCaseNo, saves a LANDFLOWGLOB row at the flow's start activity, mirrors it into
 * FLOWDOINGCASE under the ID0 produced by that save, records preset hours with
 * UpdateStepTimeLimite and inserts the FLOW_CASEINFO header. DeleteOneCase removes a case that has
 * exactly one LANDFLOWGLOB row, along with its dependent rows, inside one transaction scope. Every
 * method takes its handler from the context set through BaseBehaviorImpl.setWfContext, so that
 * setter must run first.
 */
using System;
using System.Text;
using MelveTec.WorkFlowDotNet.Parameter;
using ZalraVia.QuickDataBase;
using System.Data;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowModel;
using ZalraVia.Commons.Lang;
using ZalraVia.Configuration;
using ZalraVia.DbConfiguration;
using System.Data.Common;
using System.Globalization;
using System.Security.Cryptography;
using ZalraVia.Commons.Security;
using ZalraVia.QuickDataBase.Common;

namespace MelveTec.WorkFlowDotNet.impl
{
    public class CaseBehaviorImpl: BaseBehaviorImpl,ICaseBehavior
    {
        #region ICaseBehavior 成员
        /// <summary>
        /// 创建新实例
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public String CreateNewCase(NewCaseInfo info)
        {
            /*
             功能描述：增加新的件
             FLOWID-intT 件所属流程ID
             CaseName-stringT 件名
             CaseStatus-stringT 件状态
              UndertakemanID-intT 承办人ID
             CaseOption-stringT 承办意见
            */
            IDataBaseHandler handler = m_wfContext.getDbHandler();
            WFModelAgent WFDbOpt = new WFModelAgent(handler);

            //获得数据库当前时间
            DateTime dtime = DbConfigInfo.Instance.GetDateTimeFromDB(handler);
            // A blank CaseNo is generated and written back into info, so the caller sees the new
            // number; a given number that already exists in LANDFLOWGLOB raises ArgumentException
            // before anything is written.
            if (string.IsNullOrEmpty(info.CaseNo))
            {
                info.CaseNo = CreateNewCaseNo(info);
            }
            else
            {
                
                //案件编号内，检查是否已存在
                LANDFLOWGLOB cond0 = new LANDFLOWGLOB();
                cond0.AnJianBianHao = info.CaseNo;
                DAO4LANDFLOWGLOB dao0 = new DAO4LANDFLOWGLOB(cond0, handler);
                if (Convert.ToInt32(dao0.GetOneField("Count(*)")) > 0)
                {
                    throw new ArgumentException("案件编号[" + info.CaseNo+"]已存在,请从新指定案件编号");
                }
            }

            //获得流程初始化环节
            FlowActivity activity = WorkflowModelObjects.CreateFlowActivity(handler);
            //根据流程ID获得流程配置的初始化环节
            MwFlowNode nodexx = activity.GetFlowStartActivity(Convert.ToInt32(info.FlowID));

            LANDFLOWGLOB TableObject = null;
            TableObject = new LANDFLOWGLOB();
            TableObject.LiuChengID = Convert.ToInt32(info.FlowID);
            TableObject.AnJianMingCheng = info.CaseName;
            TableObject.AnJianZhuangTai = info.CaseStatus;
            TableObject.ChengBanRenID = Convert.ToInt32(info.UndertakemanID);
            TableObject.MelveVelBanRen = Convert.ToInt32(info.UndertakemanID);
            TableObject.XianZhuangBiaoZhi = 1;
            TableObject.LiuShuiHao = 0;
            TableObject.FenZuID = 0;
            TableObject.ChengBanShiJian = dtime;
            TableObject.ChengBanYiJian = info.CaseOption;
            TableObject.BeiZhu = info.UsingIP;       
            TableObject.HuoDongID = nodexx.ID;
            // A random six-digit value from CreateQueryThisCasePsq, copied to the doing-box row as
            // well.
            TableObject.YiJiaoFangXiang = CreateQueryThisCasePsq();

			FLOWDOINGCASE FloingCase = new FLOWDOINGCASE();
            FloingCase.AnJianMingCheng = TableObject.AnJianMingCheng;
            FloingCase.AnJianZhuangTai = TableObject.AnJianZhuangTai;
            FloingCase.BeiZhu = TableObject.BeiZhu;
            // The undertaker's name is resolved through the context's membership query.
            FloingCase.ChengBanRen = this.m_wfContext.getMembershipQuery().GetUserNameByID(Convert.ToInt32(info.UndertakemanID));
            FloingCase.ChengBanRenID = Convert.ToInt32(info.UndertakemanID);
            FloingCase.ChengBanShiJian = Convert.ToDateTime(TableObject.ChengBanShiJian);// 接受时间 Date
            FloingCase.ChengBanYiJian = TableObject.ChengBanYiJian;
            FloingCase.HuoDongID = Convert.ToInt32(TableObject.HuoDongID);
            // The activity is looked up again for its Name and TimeLimit; Convert.ToInt32 rounds
            // the limit, halves going to even, so 2.5 becomes 2 and 3.5 becomes 4.
            MwFlowNode tempNode = activity.GetActivityById(Convert.ToInt32(TableObject.HuoDongID));
            FloingCase.HuoDongMingCheng = tempNode.Name;
            FloingCase.HuoDongShiXian = Convert.ToInt32(tempNode.TimeLimit);// 
            FloingCase.LiuChengID = Convert.ToInt32(TableObject.LiuChengID);
            FloingCase.LiuChengMingCheng = new WFModelAgent(handler).GetFlowNameByFlowID(Convert.ToInt64(info.FlowID));
            FloingCase.ShengYuShiXian = Convert.ToInt32(tempNode.TimeLimit);  //界面计算
            FloingCase.YiJiaoFangXiang = Convert.ToInt32(TableObject.YiJiaoFangXiang);// 
            FloingCase.MelveVelBanRenID = Convert.ToInt32(TableObject.MelveVelBanRen);// 

            TableObject.AnJianBianHao = info.CaseNo;
            TableObject.ShiXian = tempNode.TimeLimit;
            FloingCase.AnJianBianHao = info.CaseNo;// 
            
            // The name is cleaned only now, after it was copied into both entities, so just the
            // FLOW_CASEINFO insert uses the cleaned value.
            if (info.CaseName == null) {
                info.CaseName = "";
            }
            info.CaseName = info.CaseName.Replace("'","");
            DAO4LANDFLOWGLOB LandFlowDAO = new DAO4LANDFLOWGLOB(TableObject, handler);
            // Save must run before TableObject.ID0 is read below; the doing-box row takes that
            // same ID0, which links the two rows.
            LandFlowDAO.Save();

            //设置案件Id
            FloingCase.ID0 = Convert.ToInt32(TableObject.ID0);
            DAO4FLOWDOINGCASE FlowDoingDAO = new DAO4FLOWDOINGCASE(FloingCase, handler);
            FlowDoingDAO.Save();

            //检测并更新时限
            UpdateStepTimeLimite(Convert.ToInt64(TableObject.ID0), Convert.ToDouble( TableObject.ShiXian), handler);

            //创建Flow_Case
            //使用案件编号作为主键
            MwFlowInfo flowInfo = WFDbOpt.GetFlowEntityByID(Convert.ToInt32(FloingCase.LiuChengID));
            // Every counter and flag starts at 0, and 案件时限 comes from the flow definition rather
            // than the activity.
            string sql = " insert into FLOW_CASEINFO(案件编号,案件名称,流程id,开始时间,案件时限,历史标志,状态标志,回退总次数,环节回退最大次数,挂起次数,会办次数)"
        + "values(?,?,?,?,?,0,0,0,0,0,0)";

            ParameterizedSQL Psql = handler.DbAdapter.AdaptSQLAnonymousParams(sql,
                new object[] { info.CaseNo, info.CaseName,FloingCase.LiuChengID, dtime,  flowInfo.TimeLimit });

            handler.ExecuteNonQuery(Psql.SQL, Psql.Parameters);

            // Always returns null; the case number reaches the caller through info.CaseNo.
            return null;
        }//sub

        /// <summary>
        /// 创建新案件编号
        /// </summary>
        /// <param name="caseInfo"></param>
        /// <returns></returns>
        public string CreateNewCaseNo(NewCaseInfo caseInfo)
        {
            IDataBaseHandler handler = m_wfContext.getDbHandler();
            WFModelAgent WFDbOpt = new WFModelAgent(handler);

            // The sequence draws and existence checks run in one scope, committed only after a
            // free number is found.
            using(DbTransactionScope scope = new DbTransactionScope(handler)){

                // Minimum length of the numeric tail; shorter sequence numbers are left-padded
                // with zeros.
                int TailLength = WorkFlowConst.CaseNoTailMinLength;

                FlowDefinition flowDef = WorkflowModelObjects.CreateFlowDefinition(handler);
                MwFlowInfo flowInfo = WFDbOpt.GetFlowEntityByID(Convert.ToInt32(caseInfo.FlowID));
                //获得案件编号的前缀
                String PreFix = flowInfo.PreFixCaseNo;
                // Quotes are stripped from the prefix; a null prefix concatenates as empty,
                // leaving the number starting with "-".
                if (!string.IsNullOrEmpty(PreFix))
                {
                    PreFix = PreFix.Replace("'", "");
                }

                string caseNo = null;
                // Each pass rereads the database time for the year part, draws the next sequence
                // number and retries while that number already exists in LANDFLOWGLOB. With a tail
                // length of 5, sequence 42 gives PREFIX-<year>-00042.
                while (string.IsNullOrEmpty(caseNo))
                {
                    DateTime dtime = DbContexMgr.GetDbDateTime(handler);
                    
                    long seqNo = flowDef.GetNextCaseSequenceNo(Convert.ToInt32(caseInfo.FlowID));
                    StringBuilder NoStringBuilder = new StringBuilder();
                    NoStringBuilder.Append(seqNo.ToString());
                    while (NoStringBuilder.Length < TailLength)
                    {
                        NoStringBuilder.Insert(0, '0');
                    }
                    String No = NoStringBuilder.ToString();
                    string newCaseNo = PreFix + "-" + dtime.Year.ToString() + "-" + No;

                    //案件编号内，检查是否已存在
                    LANDFLOWGLOB cond0 = new LANDFLOWGLOB();
                    cond0.AnJianBianHao = newCaseNo;
                    DAO4LANDFLOWGLOB dao0 = new DAO4LANDFLOWGLOB(cond0, handler);
                    if (Convert.ToInt32(dao0.GetOneField(" Count(*)")) == 0)
                    {//不存在
                        caseNo = newCaseNo;
                        break;
                    }
                }

                // Reached only once a number is chosen; leaving the block early skips Complete.
                scope.Complete();
                return caseNo;
            }
        }

        /// <summary>
        /// 建立该件所在流程时，产生的查询密钥
        /// </summary>
        /// <returns></returns>
        int CreateQueryThisCasePsq()
        {
            // Produces a six-digit number from fresh random bytes hashed with SHA.
            byte[] rndBytes = new byte[8];
            RandomNumberGenerator.Create().GetBytes(rndBytes);
            // Shifting right by 11 keeps 53 random bits, and dividing by 2^53 gives a double from
            // 0 up to but not including 1.
            double rndValue = (BitConverter.ToUInt64(rndBytes, 0) >> 11) / (double)(1UL << 53);
            string shaString = EncryptUtils.SHA_EncryptHash(rndValue.ToString(CultureInfo.CurrentCulture));
            //长度要合适
            long value = Convert.ToInt64(shaString.Substring(13, 6), 16);
            int  ValueMinLength = Convert.ToInt32(Math.Pow(10, 5));
            // Multiplying by 7 until the value passes 100000 guarantees at least six digits for
            // Substring(0, 6): 20000 becomes 140000 and yields 140000, while 2500000 already
            // qualifies and yields 250000.
            while ( value <= ValueMinLength )
            {
                value = value * 7;
            }

            String retValue = value.ToString(CultureInfo.CurrentCulture).Substring(0, 6);

            return Convert.ToInt32(retValue);
        }
        #endregion

        /// <summary>
        /// 删除一个件，同时删除其会议记录、退回办理信息、督办信息、当前环节、流程环节及案件信息
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        public bool DeleteOneCase(String caseNo)
        {
            IDataBaseHandler handler = m_wfContext.getDbHandler();
            // A null or empty case number returns false before any query.
            if (string.IsNullOrEmpty(caseNo))
            {
                return false;
            }

            caseNo = caseNo.Replace("'", "");
            //判断 CaseNo是否存在
            string SQL = "SELECT Count(*) FROM LANDFLOWGLOB WHERE 案件编号=?";
            ParameterizedSQL Psql = handler.DbAdapter.AdaptSQLAnonymousParams(SQL, new object[] { caseNo });
            Object obj = handler.ExecuteScalar(Psql.SQL, Psql.Parameters);
            // Deletion goes ahead only when exactly one LANDFLOWGLOB row carries the number; none
            // or several return false.
            if (obj != null && Convert.ToInt32(obj) == 1)
            {
                if (RemoveOneCaseFromDB(caseNo))
                {
                    return true;
                }
            }
            return false;
        }//fun



        private bool RemoveOneCaseFromDB(String CaseNo)
        {
            IDataBaseHandler handler = m_wfContext.getDbHandler();

            if (string.IsNullOrEmpty(CaseNo))
            {
                return false;
            }

            CaseNo = CaseNo.Replace("'", "");
            // All seven deletes share one scope, so a failure leaves every table untouched when
            // Complete is skipped.
            using (DbTransactionScope scope = new DbTransactionScope(handler))
            {

                //删除会议记录
                string DelMeetingDetail = "delete from FLOW_CASEMEETINGDETAIL " +
                    "where MEETINGID0 in(select ID0 from LandFlowGlob where 案件编号=?)";
                string DelMeeting = "delete from FLOW_CASEMEETING " +
                    "where ID0 in (select ID0 from LandFlowGlob where 案件编号=?)";

                //删除退回办理信息
                string DelDepoi = "delete from FLOW_DEPOIST " +
                    "where 案件记录 in(select ID0 from LandFlowGlob where 案件编号=?)";

                //删除督办信息
                string DelSuper = "delete from FLOW_SUPERVISION " +
                    "where 督办ID in(select 督办ID from LandFlowGlob where 案件编号=?)";

                //删除当前环节
                string DelDoing = "delete from FlowDoingCase where 案件编号=?";
                //删除流程环节表
                string DelLandFlow = "delete from LandflowGlob where 案件编号=?";
                string DelFlowCse = "delete from Flow_CaseInfo where 案件编号=?";

                // Dependent tables are cleared first because their subqueries find the case
                // through LandFlowGlob; deleting LandFlowGlob earlier would make them match
                // nothing.
                ExecuteCaseNoSQL(handler, DelMeetingDetail, CaseNo);
                ExecuteCaseNoSQL(handler, DelMeeting, CaseNo);
                ExecuteCaseNoSQL(handler, DelDepoi, CaseNo);
                ExecuteCaseNoSQL(handler, DelSuper, CaseNo);
                ExecuteCaseNoSQL(handler, DelDoing, CaseNo);
                ExecuteCaseNoSQL(handler, DelLandFlow, CaseNo);
                ExecuteCaseNoSQL(handler, DelFlowCse, CaseNo);

                scope.Complete();
            }

            // Always true once the scope completes; a failing delete surfaces as an exception
            // instead.
            return true;
        }//sub

        /// <summary>
        /// Binds caseNo to the single ? placeholder each delete statement uses.
        /// </summary>
        private void ExecuteCaseNoSQL(IDataBaseHandler handler, string sql, string caseNo)
        {
            ParameterizedSQL Psql = handler.DbAdapter.AdaptSQLAnonymousParams(sql, new object[] { caseNo });
            handler.ExecuteNonQuery(Psql.SQL, Psql.Parameters);
        }

        internal void UpdateStepTimeLimite(long StepID0, double Days, IDataBaseHandler handler)
        {
            WorkDay wd = new WorkDay(handler);

            // Converts days to hours with the default working day: with 8 hours a day, 3 days
            // gives 24.00.
            double hours = Days * wd.GetDefaultWorkHoursOneDay();

            String shours = String.Format("{0:F2}", hours);

            String SQL = " UPDATE LANDFLOWGLOB SET PRESET_HOUR={0} WHERE ID0={1}";
            SQL = String.Format(SQL, shours, StepID0);
            // A failing update is swallowed, so case creation goes on with PRESET_HOUR unset.
            try
            {
                handler.ExecuteNonQuery(SQL);
            }
            catch (Exception)
            {
            }
        }//sub
    }
}
