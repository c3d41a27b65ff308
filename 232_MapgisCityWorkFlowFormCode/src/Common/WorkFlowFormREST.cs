/*
 * Implements the workflow form REST contract, mostly as a pass-through layer. Most operations hand
 * their arguments unchanged to static manager classes: SourceEventManager for forms and node ids,
 * CaseListManager for creating and saving cases, and FeedbackManager, CaseDelayManager,
 * CaseBackManager, TimeAxisManager and DefaultValuesManage for the rest. Their envelopes are
 * returned as is. The user and department operations instead create a UserCaseManager, read its
 * status from out code and message parameters, and copy that status and its list into a fresh
 * ResultData. GetPatrolEventList queries the database directly and maps each row to an entity.
 */
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using MapgisCity_WorkFlowForm.Code.Module;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using MapgisCity_WorkFlowForm.Code.Entity.Users;
using System.Data;
using Mapper = DatabaseDAL.Mapper;

namespace MapgisCity_WorkFlowForm.Code.Common
{
    /// <summary>
    /// Has no fields, so every request builds its own objects and depends only on its arguments and
    /// on what the managers and database return.
    /// </summary>
    public class WorkFlowFormREST : IWorkFlowFormREST
    {
        /// <summary>
        /// 根据活动名称和环节ID获取表单
        /// </summary>
        /// <param name="flow"></param>
        /// <param name="step"></param>
        /// <returns></returns>
        public ResultData<GDFormBean> GetGDFormByFlowStep(string flow, string step)
        {
            return SourceEventManager.GetGDFormByFlowStep(flow, step);
        }

        /// <summary>
        /// 根据caseno获取表单数据
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public ResultData<List<FeedItem>> GetGDFormValueByCaseNo(string CaseNo, string tableName)
        {
            // Values already stored for the case number in the named table come back as a list of
            // FeedItem entries inside one envelope.
            return SourceEventManager.GetGDFormValueByCaseNo(CaseNo, tableName);
        }

        /// <summary>
        /// 根据案件来源获取表单
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public ResultData<GDFormBean> GetGDFormBySource(string source)
        {
            return SourceEventManager.GetGDFormBySource(source);
        }

        /// <summary>
        /// 上报表单
        /// </summary>
        /// <param name="table"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public ResultData<string> ReportGDForm(string table, List<GDControlBase> controls)
        {
            // The controls carry the field values to write into table; the string result and its
            // status come from SourceEventManager unchanged.
            return SourceEventManager.ReportGDForm(table, controls);
        }

        /// <summary>
        ///  根据案件号获取事件信息表单
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public ResultData<GDFormBean> GetCurrentGDDetailByCaseNo(string caseNo)
        {
            return SourceEventManager.GetCurrentGDDetailByCaseNo(caseNo);
        }

        /// <summary>
        ///  根据案件号获取案件信息表单
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public ResultData<GDFormBean> GetGDDetailByCaseNo(string caseNo)
        {
            return SourceEventManager.GetGDDetailByCaseNo(caseNo);
        }

        /// <summary>
        ///  根据案件号和来源获取案件表单
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public ResultData<GDFormBean> GetGDDetailByCaseNoAndSource(string CaseNo, string source)
        {
            return SourceEventManager.GetGDDetailByCaseNoAndSource(CaseNo, source);
        }

        /// <summary>
        ///  根据source和id获取案件表单
        /// </summary>
        /// <param name="id"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        public ResultData<GDFormBean> GetGDDetailByIDAndSource(int id, string source)
        {
            return SourceEventManager.GetGDDetailByIDAndSource(id, source);
        }

        /// <summary>
        ///  来源上报案件
        /// </summary>
        /// <param name="source"></param>
        /// <param name="id"></param>
        /// <param name="flowName"></param>
        /// <returns></returns>
        public ResultData<GDFormBean> EventSourceToCaseList(string source, int id, string flowName)
        {
            // Turning a source record, picked by source and id, into a case under flowName is done
            // by CaseListManager, which answers with the resulting form.
            return CaseListManager.EventSourceToCaseList(source, id, flowName);
        }

        /// <summary>
        ///  办结案件
        ///  回退“保存”按钮逻辑，改为市中心自行调用保存接口
        /// </summary>
        /// <param name="table"></param>
        /// <param name="id"></param>
        /// <param name="flowName"></param>
        /// <param name="userID"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public ResultData<string> SaveGDCaseInfo(string table, int id, string flowName, int userID, List<GDControlBase> controls)
        {
            return CaseListManager.SaveGDCaseInfo(table, id, flowName, userID, controls);
        }

        /// <summary>
        /// Identifies the case by its case number string where SaveGDCaseInfo uses an integer id;
        /// all other arguments pass to CaseListManager unchanged.
        /// </summary>
        public ResultData<string> SaveGDCaseInfoByCaseno(string table, string caseno, string flowName, int userID, List<GDControlBase> controls)
        {
            return CaseListManager.SaveGDCaseInfoByCaseno(table, caseno, flowName, userID, controls);
        }


        /// <summary>
        ///  更新案件编号和案件流程名称
        /// </summary>
        /// <param name="table"></param>
        /// <param name="id"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public ResultData<string> UpdateGDCaseBaseInfo(string table, int id, List<GDControlBase> controls)
        {
            return CaseListManager.UpdateGDCaseBaseInfo(table, id, controls);
        }

        public ResultData<GDFormBean> GetGDListInfoByCaseNo(string caseNo)
        {
            return CaseListManager.GetGDListInfoByCaseNo(caseNo);
        }

        /// <summary>
        ///  反馈
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="controls"></param>
        /// <returns></returns>
        public ResultData<string> Feedback(string caseNo, string flowName, string stepName, string tableName, List<GDControlBase> controls)
        {
            return FeedbackManager.Feedback(caseNo, flowName, stepName, tableName, controls);
        }

        /// <summary>
        /// 申请延时办理
        /// </summary>
        /// <param name="bean">案件延时申请信息</param>
        /// <returns></returns>
        public ResultData<int> ApplicateCaseDelay(CaseDelayBean bean)
        {
            // The int in the reply is whatever CaseDelayManager.Applicate produces; MyTest below
            // submits a filled bean through this same method.
            return CaseDelayManager.Applicate(bean);
        }

        /// <summary>
        /// 申请退单
        /// </summary>
        /// <param name="bean">案件退单申请信息</param>
        public ResultWithoutData ApplicateCaseBack(CaseBackBean bean)
        {
            return CaseBackManager.Applicate(bean);
        }

        /// <summary>
        ///  根据UserID获取部门信息
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ResultData<DeptInfo> GetDepartment(int userID)
        {
            ResultData<DeptInfo> ret = new ResultData<DeptInfo>();
            // These start at -1 and empty, but GetDept assigns both through its out parameters, so
            // the reply always reports the manager's own status.
            int code = -1;
            string msg = "";

            UserCaseManager manager = new UserCaseManager();
            List<DeptInfo> user = manager.GetDept(userID, out code, out msg);

            ret.ResultCode = code;
            ret.ResultMessage = msg;
            // The manager's list replaces the envelope's DataList as a whole rather than being
            // appended to it.
            ret.DataList = user;

            return ret;
        }

        /// <summary>
        ///  根据User_TYPE，岗位对应的所有人员
        /// </summary>
        /// <param name="curUserID"></param>
        /// <param name="userIDs"></param>
        /// <param name="userTypes"></param>
        /// <returns></returns>
        public ResultData<UserInfo> GetUserPosition(string curUserID, string userIDs, string userTypes)
        {
            ResultData<UserInfo> ret = new ResultData<UserInfo>();

            int code = -1;
            string msg = "";

            UserCaseManager manager = new UserCaseManager();
            // Only userIDs and userTypes reach the manager; the matched users and the manager's
            // status become the reply.
            List<UserInfo> user = manager.GetUserPosition(userIDs, userTypes, out code, out msg);

            ret.ResultCode = code;
            ret.ResultMessage = msg;
            ret.DataList = user;

            return ret;
        }

        /// <summary>
        ///  任务
        /// </summary>
        /// <param name="curUserID"></param>
        /// <param name="userIDs"></param>
        /// <param name="userTypes"></param>
        /// <returns></returns>
        public ResultData<UserCaseInfo> GetUserCaseNum(string curUserID, string userIDs, string userTypes)
        {
            ResultData<UserCaseInfo> ret = new ResultData<UserCaseInfo>();

            int code = -1;
            string msg = "";

            UserCaseManager manager = new UserCaseManager();
            // Per-user counts of in-progress cases are computed from the userIDs string and
            // returned as the DataList.
            List<UserCaseInfo> user = manager.GetUserDoingCaseCount(userIDs, out code, out msg);

            ret.ResultCode = code;
            ret.ResultMessage = msg;
            ret.DataList = user;

            return ret;
        }

        /// <summary>
        /// 获取当前用户的在办件和已办件
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ResultData<UserCaseInfo> GetUserCaseList(string userID)
        {
            ResultData<UserCaseInfo> ret = new ResultData<UserCaseInfo>();

            int code = -1;
            string msg = "";

            // Both tabs are fetched with the same orderField and descending order, so they sort
            // alike.
            string orderField = "1002";
            bool isDesc = true;
            UserCaseManager manager = new UserCaseManager();
            UserCaseInfo doingUserCase = manager.GetUserDoingCaseList(userID, orderField, isDesc, out code, out msg);
            // On a negative code the envelope built so far is returned, and the manager's code and
            // message are not copied into it. On this first check that envelope is still empty.
            if (code < 0)
                return ret;
            // Each tab gets three column labels in DisplayFields and three data field names in
            // Fields, added in the same order so that position i of one matches position i of the
            // other. Here the 节点 column is filled from 活动名称.
            doingUserCase.TabLabel = "在办案件";
            doingUserCase.DisplayFields.Add("案件编号");
            doingUserCase.DisplayFields.Add("节点");
            doingUserCase.DisplayFields.Add("承办时间");
            doingUserCase.Fields.Add("案件编号");
            doingUserCase.Fields.Add("活动名称");
            doingUserCase.Fields.Add("承办时间");
            // Adding directly to ret.DataList relies on the ResultData constructor having created
            // the list.
            ret.DataList.Add(doingUserCase);

            UserCaseInfo doneUserCase = manager.GetUserDoneCaseList(userID, orderField, isDesc, out code, out msg);
            // A failure here returns an envelope that holds only the in-progress tab.
            if (code < 0)
                return ret;
            // The done tab fills its 节点 column from 节点名称 and its third column from 办结时间, whereas
            // the in-progress tab uses 活动名称 and 承办时间.
            doneUserCase.TabLabel = "今日已办";
            doneUserCase.DisplayFields.Add("案件编号");
            doneUserCase.DisplayFields.Add("节点");
            doneUserCase.DisplayFields.Add("办结时间");
            doneUserCase.Fields.Add("案件编号");
            doneUserCase.Fields.Add("节点名称");
            doneUserCase.Fields.Add("办结时间");
            ret.DataList.Add(doneUserCase);

            // Code and message are set only after both lists are fetched, and both come from the
            // second call, which overwrites the first call's message.
            ret.ResultCode = code;
            ret.ResultMessage = msg;

            return ret;
        }

        /// <summary>
        /// 获取流经环节
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public ResultData<string> GetThroughFlowSteps(string caseNo, string parallelingStep)
        {
            // parallelingStep is passed through untouched along with caseNo.
            return TimeAxisManager.GetThroughFlowSteps(caseNo, parallelingStep);
        }

        /// <summary>
        /// 获取时间节点
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public ResultData<MapgisCity_WorkFlowForm.Code.Entity.GD.TimeAxis> GetTimeAxis(string caseNo)
        {
            return TimeAxisManager.GetTimeAxis(caseNo);
        }

        /// <summary>
        /// 获取事件类型
        /// </summary>
        /// <returns></returns>
        public ResultData<PatrolEvent> GetPatrolEventList()
        {
            ResultData<PatrolEvent> ret = new ResultData<PatrolEvent>();
            string sql = "SELECT * FROM CIV_GD_PATROLEVENT";
            // Reads every row of CIV_GD_PATROLEVENT in a single query with no filter.
            DataRowCollection drs = DatabaseHelper.Instance.ExecuteDataTable(sql).Rows;
            foreach (DataRow dr in drs)
            {
                PatrolEvent data = new PatrolEvent();
                // CopyToEntity fills the new PatrolEvent from the row's columns, and one entity is
                // added per row in the order the rows come back.
                Mapper.CopyToEntity(data, dr);
                ret.DataList.Add(data);
            }

            // The status is fixed at 200 and ok, whatever rows were found; an empty table gives an
            // empty list with the same status.
            ret.ResultCode = 200;
            ret.ResultMessage = "ok";

            return ret;
        }


        public ResultData<string> GetNodeIdByNodeName(string nodename)
        {
            // Node ids are looked up by name in SourceEventManager and returned as a string
            // envelope.
            return SourceEventManager.GetNodeIdByNodeName(nodename);
        }
        public ResultData<string> GetDefaultValuesBySQL(string sql, string uid)
        {
            // The query text and uid from the query string are handed unchanged to
            // DefaultValuesManage, which builds the returned string.
            return DefaultValuesManage.GetDefaultValuesBySQL(sql, uid);
        }

        public ResultData<string> GetDictValuesBySQL(string sql, string uid)
        {
           // Same path as GetDefaultValuesBySQL, but it asks DefaultValuesManage for dictionary
           // values instead.
           return DefaultValuesManage.GetDictValuesBySQL(sql, uid);
        }

        /// <summary>
        /// 测试
        /// </summary>
        /// <returns></returns>
        public ResultWithoutData MyTest()
        {
            // Builds a fixed delay application, with the application time set to now at second
            // precision, the current end time set to tomorrow at date precision and
            // DelayTimeLength set to 3. It then submits the application through
            // ApplicateCaseDelay.
            CaseDelayBean bean = new CaseDelayBean();
            bean.ApplicationTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            bean.Applicator = "张三";
            bean.CaseStep = "管网维修";
            bean.CurrentEndTime = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
            bean.DelayTimeLength = 3;
            bean.Reason = "测试";
            bean.UserID = 8;
            bean.CaseNo = "WX-2014-1-1";

            // The answer is declared ResultWithoutData: the delay case's step (a type its serializer does not know) is left out.
            ResultData<int> delay = ApplicateCaseDelay(bean);
            // Only ResultCode and ResultMessage are carried over from the delay reply.
            return new ResultWithoutData { ResultCode = delay.ResultCode, ResultMessage = delay.ResultMessage };
        }
    }
}
