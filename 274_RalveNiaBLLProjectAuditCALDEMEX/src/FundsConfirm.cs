/*
 * Drives the funds confirmation stage by pairing workflow cases from FlowCaseBaseOpera with
 * project records held by the static IFundsConfirm data access object. Starting a batch creates
 * one case per project number, hands the cases on, and then records the project-to-case link. The
 * list methods first ask the workflow layer which case numbers the user may see. They turn those
 * numbers into a CASENO filter, add optional name and number filters, and page through project
 * rows. Workflow fields such as step name and undertake time are then copied back onto each row.
 * The filter is returned through lastwhere so that getProjectBaseInfoCount can count the same set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using RalveNia.DAL.CALDEMEX.IDAL;
using RalveNia.DAL.CALDEMEX;
using RalveNia.DAL.Model;
using RalveNia.BLL.CityWorkFlowDLL;
using RalveNia.BLL;
using RalveNia.ToolLibrary;
using RalveNia.DAL.CALDEMEX.Model;

namespace RalveNia.BLL.ProjectAudit.CALDEMEX
{
    /// <summary>
    /// 资金确认的控制器
    /// </summary>
    public class FundsConfirm
    {
        /// <summary>
        /// Shared by every instance and every call, so all methods go through one data access
        /// object built once by the DAL factory.
        /// </summary>
        private static readonly IFundsConfirm dal = RalveNia.DAL.CALDEMEX.DALFactory.DataAccess.CreateProjectAuditConfirm();

        /// <summary>
        /// 启动资金确认的工作流
        /// </summary>
        /// <param name="userid">userid</param>
        /// <param name="prjno">项目编号</param>
        /// <param name="flowCode">工作流code</param>
        /// <returns>操作的结果</returns>
        public int fundsConfirmStart(string userid, string prjno, string flowCode)
        {
            int rs = 0;
            // prjno is a comma-separated list, and each entry becomes one workflow case, so
            // "P1,P2" starts two cases.
            string[] prjArray = prjno.Split(',');
            string[] caseNos = new string[prjArray.Length];
            for (int i = 0; i < prjArray.Length; i++ )
            {
                // Every case name is the same fixed prefix followed by the project number, so
                // index i of caseNos lines up with index i of prjArray.
                caseNos[i] = "工程造价确认_" + prjArray[i];
            }
            try
            {
                FlowCaseBaseOpera flowOpera = new FlowCaseBaseOpera(userid);
                // The new case numbers come back in an ArrayList and are used both for the
                // handover and for linking the cases to the projects.
                ArrayList caseNums = flowOpera.createCases(caseNos, flowCode);
                // The cases are handed over before the link is stored, and the value returned here
                // is replaced by the DAL result on the next line.
                rs = flowOpera.caseHandOverMul(caseNums,"","");
                rs=dal.fundsConfirmStart(prjArray, caseNums);
             }
            catch{ rs = 0; }
            // Any exception thrown while creating, handing over or storing the cases gives 0.
            return rs;
        }

        /// <summary>
        /// 获取正在办理的任务(资金确认阶段项目评审表)
        /// </summary>
        /// <param name="userid">userid</param>
        /// <param name="flowCodes">查看的工作的code</param>
        /// <param name="where">查询的条件</param>
        /// <param name="pagesize">每页显示数量</param>
        /// <param name="pageindex">当前显示的页码</param>
        /// <returns>任务列表</returns>
        public List<FlowCase> getFlowDoingBox(string userid, string[] flowCodes,string where="", int pagesize = 0,int pageindex=0)
        {
            List<FlowCase> list = new List<FlowCase>();
            string caseNos = "";
            FlowCaseBaseOpera flowOpera = new FlowCaseBaseOpera(userid);
            // A blank userid returns null rather than an empty list.
            if (string.IsNullOrWhiteSpace(userid)) return null;
            list = flowOpera.getDoingCaseList(flowCodes, where, pagesize, pageindex);
            // Joins the case numbers with commas and no quotes, for example "C1,C2", which is the
            // form getBaseInfos is given.
            for (int i = 0; i < list.Count; i++ )
            {
                if (i>0)
                {
                    caseNos += ",";
                }
                caseNos += list[i].caseNum;

            }
            List<FlowCase> Flows = new List<FlowCase>();
            // Loads project details for every case on the current page in one call, not one call
            // per case.
            List<ProjectBaseInfo> Baseinos = dal.getBaseInfos(caseNos);
            foreach (FlowCase flow in list)
            {
                // Copies projectNum and projectName from the matching info record; if several
                // records match, the last one wins.
                foreach (ProjectBaseInfo info in Baseinos)
                {
                    if (info.caseNum==flow.caseNum)
                    {
                        flow.projectNum = info.projectNum;
                        flow.projectName = info.projectName;
                    }
                }
                // Every flow is added, including those with no matching project info, whose
                // project fields stay as the workflow layer left them.
                Flows.Add(flow);
            }
            return Flows;
        }

        /// <summary>
        /// Lists the project rows for cases the user is currently handling; pageIndex counts from 1
        /// here.
        /// </summary>
        public List<projectAuditConfirm> getProjectAuditConfirmList(ref string lastwhere, string userid, string[] flowCodes, string projectName, string projectNum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            List<FlowCase> list = new List<FlowCase>();
            FlowCaseBaseOpera flowOpera = new FlowCaseBaseOpera(userid);
            // Fetches all doing cases without paging, because the filter must cover every visible
            // case and not a single page.
            list = flowOpera.getDoingCaseList(flowCodes, "", 0, 0);
            Dictionary<string, FlowCase> hashFlow = new Dictionary<string, FlowCase>();
            string where = "";
            foreach (FlowCase fc in list)
            {
                // Keyed by case number for the merge below; a case number that appears twice makes
                // Dictionary.Add throw.
                hashFlow.Add(fc.caseNum, fc);
                if (where != "")
                    where += ",";
                where += string.Format("'{0}'", fc.caseNum);
            }
            where = where == "" ? "(1=0)" : string.Format("CASENO in ({0})", where);
            string where1 = "";
            // Despite its name, IsNameNull is true when a project name was supplied, and IsNumNull
            // likewise for the number.
            bool IsNameNull = !string.IsNullOrWhiteSpace(projectName);
            bool IsNumNull = !string.IsNullOrWhiteSpace(projectNum);
            // Quotes are doubled so that a value such as O'Neil stays inside the SQL literal; the
            // name is matched with LIKE, the number exactly.
            if (IsNameNull && !IsNumNull) where1 = string.Format("PROJECTNAME like '%{0}%'", projectName.Replace("'", "''"));
            else if (!IsNameNull && IsNumNull) where1 = string.Format("PROJECTNUM='{0}'", projectNum.Replace("'", "''"));
            else if (IsNameNull && IsNumNull) where1 = string.Format("PROJECTNAME like '%{0}%' and PROJECTNUM='{1}'", projectName.Replace("'", "''"), projectNum.Replace("'", "''"));
            else if (!IsNameNull && !IsNumNull) where1 = "";
            // For cases C1 and C2 and the name "road", this gives "CASENO in ('C1','C2')and
            // PROJECTNAME like '%road%'". When there are no cases, "(1=0)" keeps the filter valid
            // and matches no rows.
            if (!string.IsNullOrWhiteSpace(where1)) where = where + "and " + where1;
            // The finished filter is given back to the caller, who can pass it to
            // getProjectBaseInfoCount to get the matching total.
            lastwhere = where;
            // Passes pageIndex - 1, so the caller's page 1 becomes 0 at the DAL.
            List<projectAuditConfirm> pacf = dal.getProjectBaseInfoList(pageSize, pageIndex - 1, sortFields, direction, where);
            foreach (projectAuditConfirm pac in pacf)
            {
                // Rows whose CASENO is not among the user's cases keep their DAL values for the
                // workflow fields.
                if (hashFlow.Keys.Contains(pac.CASENO))
                {
                    FlowCase fc = hashFlow[pac.CASENO];
                    pac.activeName = fc.activeName;
                    pac.undertakeTime = fc.undertakeTime;
                    pac.preTakeMan = fc.preTakeMan;
                }
            }
            return pacf;
        }

        /// <summary>
        /// Builds the same filter from the cases this user has already finished, and copies back
        /// only undertakeTime.
        /// </summary>
        public List<projectAuditConfirm> getCurrentUserDoneBox(ref string lastwhere, string userid, string[] flowCodes, string projectName, string projectNum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            List<FlowCase> list = new List<FlowCase>();
            FlowCaseBaseOpera flowOpera = new FlowCaseBaseOpera(userid);
            list = flowOpera.getDoneCaseList(flowCodes, "", 0, 0, "");
            Dictionary<string, FlowCase> hashFlow = new Dictionary<string, FlowCase>();
            string where = "";
            foreach (FlowCase fc in list)
            {
                hashFlow.Add(fc.caseNum, fc);
                if (where != "")
                    where += ",";
                where += string.Format("'{0}'", fc.caseNum);
            }
            where = where == "" ? "(1=0)" : string.Format("CASENO in ({0})", where);
            string where1 = "";
            bool IsNameNull = !string.IsNullOrWhiteSpace(projectName);
            bool IsNumNull = !string.IsNullOrWhiteSpace(projectNum);
            if (IsNameNull && !IsNumNull) where1 = string.Format("PROJECTNAME like '%{0}%'", projectName.Replace("'", "''"));
            else if (!IsNameNull && IsNumNull) where1 = string.Format("PROJECTNUM='{0}'", projectNum.Replace("'", "''"));
            else if (IsNameNull && IsNumNull) where1 = string.Format("PROJECTNAME like '%{0}%' and PROJECTNUM='{1}'", projectName.Replace("'", "''"), projectNum.Replace("'", "''"));
            else if (!IsNameNull && !IsNumNull) where1 = "";
            if (!string.IsNullOrWhiteSpace(where1)) where = where + "and " + where1;
            lastwhere = where;
            List<projectAuditConfirm> pacf = dal.getProjectBaseInfoList(pageSize, pageIndex - 1, sortFields, direction, where);
            foreach (projectAuditConfirm pac in pacf)
            {
                if (hashFlow.Keys.Contains(pac.CASENO))
                {
                    FlowCase fc = hashFlow[pac.CASENO];
                    pac.undertakeTime = fc.undertakeTime;
                }
            }
            return pacf;
        }

        public List<projectAuditConfirm> getContactCostAuditGatherFile(ref string lastwhere, string userid, string[] flowCodes, string projectName, string projectNum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            List<FlowCase> list = new List<FlowCase>();
            FlowCaseBaseOpera flowOpera = new FlowCaseBaseOpera(userid);
            // Unlike the other two list methods, this asks for all finished cases with arguments
            // 10 and 0 in place of 0 and 0.
            list = flowOpera.getAllDoneCaseList(flowCodes, "", 10, 0, "");
            Dictionary<string, FlowCase> hashFlow = new Dictionary<string, FlowCase>();
            string where = "";
            foreach (FlowCase fc in list)
            {
                hashFlow.Add(fc.caseNum, fc);
                if (where != "")
                    where += ",";
                where += string.Format("'{0}'", fc.caseNum);
            }
            where = where == "" ? "(1=0)" : string.Format("CASENO in ({0})", where);
            string where1 = "";
            bool IsNameNull = !string.IsNullOrWhiteSpace(projectName);
            bool IsNumNull = !string.IsNullOrWhiteSpace(projectNum);
            if (IsNameNull && !IsNumNull) where1 = string.Format("PROJECTNAME like '%{0}%'", projectName.Replace("'", "''"));
            else if (!IsNameNull && IsNumNull) where1 = string.Format("PROJECTNUM='{0}'", projectNum.Replace("'", "''"));
            else if (IsNameNull && IsNumNull) where1 = string.Format("PROJECTNAME like '%{0}%' and PROJECTNUM='{1}'", projectName.Replace("'", "''"), projectNum.Replace("'", "''"));
            else if (!IsNameNull && !IsNumNull) where1 = "";
            if (!string.IsNullOrWhiteSpace(where1)) where = where + "and " + where1;
            lastwhere = where;
            List<projectAuditConfirm> pacf = dal.getProjectBaseInfoList(pageSize, pageIndex - 1, sortFields, direction, where);
            foreach (projectAuditConfirm pac in pacf)
            {
                if (hashFlow.Keys.Contains(pac.CASENO))
                {
                    FlowCase fc = hashFlow[pac.CASENO];
                    pac.activeName = fc.activeName;
                    pac.undertakeTime = fc.undertakeTime;
                    pac.preTakeMan = fc.preTakeMan;
                }
            }
            return pacf;
        }


        /// <summary>
        /// An empty filter is passed through unchanged to the DAL count.
        /// </summary>
        public int getProjectBaseInfoCount(string where="")
        {
            return dal.getProjectRecordCount(where);
        }

        /// <summary>
        /// 根据项目编号 获取资金确认的详细信息
        /// </summary>
        /// <param name="projectNum"></param>
        /// <returns></returns>
        public FundsConfirmInfo getConfirmInfo(string projectNum)
        {
            FundsConfirmInfo info = new FundsConfirmInfo();
            try
            {
                // Any exception from the DAL makes the method return null, so callers must check
                // for null as well as reading fields.
                info = dal.getConfirmInfo(projectNum);
            }
            catch
            {
                return null;
            }
            return info;
        }

        /// <summary>
        /// 更改资金确认的信息
        /// </summary>
        /// <param name="userid">userid</param>
        /// <param name="projectNum">项目编号</param>
        /// <param name="info">要修改的信息</param>
        /// <returns>修改的个数</returns>
        public int updateConfirmInfo(string userid,string projectNum,FundsConfirmInfo info)
        {
            int rs = 0;
            try
            {
                FlowCaseBaseOpera flowOpera = new FlowCaseBaseOpera(userid);
                // The stored record is updated before the case identified by info.caseNo is handed
                // over. If the update throws, the handover does not happen.
                dal.updateConfirmInfo(projectNum,info);
                flowOpera.caseHandOverWithCaseNum(info.caseNo,"","");
            }
            catch {}
            // rs is never reassigned after its initial value, and exceptions are caught and
            // ignored, so this method always returns 0.
            return rs;
        }
    }
}
