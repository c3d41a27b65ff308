/*
 * Exposes case and step monitoring for the e-government interface: overtime, warning, deadline,
 * returned-step and doing-box counts and ID lists. Most of these simply forward to the
 * CaseMonitorBase taken from SysObjects when an instance is built. Paged lists of in-progress
 * steps are built locally with CaseQuery and wrapped in a one-table DataSet. The flow-supervision
 * part works out which flow IDs a user is in charge of, treating super administrators as in charge
 * of every listed flow, and caches the result in the web session so GetChargeFlowNameIDCollection
 * can turn it into flow names and IDs. A random-sample path pairs GetDoingBoxRandomSteps, which
 * yields step ID0 strings, with GetRandomDoingCaseList, which pages over exactly those steps.
 */
using System;
using MelveTec.WorkFlowDotNet;
using ZalraVia.Commons.Lang;
using MelveTec.Security;
using System.Web.UI;
using System.Data;
using MelveTec.UI.Security;

namespace MelveTec.EgovInterface
{
    public class CaseMonitor
    {
        /// <summary>
        /// Assigned in the constructor from SysObjects.caseMonitor. The methods that only delegate
        /// go through it, while the CaseQuery-based list methods and the super-administrator branch
        /// of the flow lookup do not use it.
        /// </summary>
        CaseMonitorBase MonitorBase = null;
        public CaseMonitor()
        {
            MonitorBase = SysObjects.caseMonitor;
        }
        /// <summary>
        /// 检测某一步是否超时
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public bool CheckIsStepOvertime(long StepID0)
        {
            return MonitorBase.CheckIsStepOvertime(StepID0);
        }
        /// <summary>
        /// 检测某一部是否预警
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public bool CheckIsStepOverWarn(long StepID0)
        {
            return MonitorBase.CheckIsStepOverWarn(StepID0);
        }
        /// <summary>
        /// 返回该步的限办时间
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public DateTime GetStepPromiseDate(long StepID0)
        {
            return MonitorBase.GetStepPromiseDate(StepID0);
        }
        /// <summary>
        /// 返回该件的限办时间
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public DateTime GetCasePromiseDate(string CaseNo)
        {
            return MonitorBase.GetCasePromiseDate(CaseNo);
        }

        /// <summary>
        /// 获取某个活动下面的所有流程信息
        /// </summary>
        /// <param name="SeachExpress"></param>
        /// <param name="PageSize"></param>
        /// <param name="PageIndex"></param>
        /// <param name="OrderField"></param>
        /// <param name="SortAscending"></param>
        /// <returns></returns>
        public DataSet GetDoingCaseList(string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending)
        {
            // Builds a paged query restricted to in-progress cases through useFlowDoingCase.
            // SortAscending is inverted into IsSortDesc, so passing true sorts ascending. The
            // search expression is assigned even when it is null or empty.
            CaseQuery query = new CaseQuery();
            query.SearchExpress = SeachExpress;
            query.PageIndex = PageIndex;
            query.PageSize = PageSize;
            query.SortField = OrderField;
            query.IsSortDesc = !SortAscending;
            query.useFlowDoingCase = true;
            // The returned DataSet holds only the table from GetSteps, so callers read
            // ds.Tables[0].
            DataSet ds = new DataSet();
            ds.Tables.Add(query.GetSteps());
            return ds;
        }

        /// <summary>
        /// 获取（未办理的）活动的步骤数
        /// </summary>
        /// <param name="SeachExpress"></param>
        /// <returns></returns>
        public int GetDoingBoxStepNum(string SeachExpress)
        {
            return MonitorBase.GetDoingBoxStepNum(SeachExpress);
        }

        /// <summary>
        /// 获取（未办理的）活动下的超时步骤数
        /// </summary>
        /// <param name="ActiveID"></param>
        /// <returns></returns>
        public int GetDoingBoxOvertimeStepNum(long ActiveID)
        {
            return MonitorBase.GetDoingBoxOvertimeStepNum(ActiveID);
        }

        /// <summary>
        /// 获取（未办理的）活动下的超时步骤ID0
        /// </summary>
        /// <param name="ActiveID"></param>
        /// <returns></returns>
        public string[] GetDoingBoxOvertimeSteps(long ActiveID)
        {
            // The long overload filters by activity ID. Passing a string instead selects the
            // filter-expression overload below.
            return MonitorBase.GetDoingBoxOvertimeSteps(ActiveID);
        }

        /// <summary>
        ///  根据给定查询条件获取（未办理的）超时步骤ID0 不能全部使用当前人员办理的步骤
        /// </summary>
        /// <param name="FilterExpress"></param>
        /// <returns></returns>
        public string[] GetDoingBoxOvertimeSteps(string FilterExpress)
        {
            return MonitorBase.GetDoingBoxOvertimeSteps(FilterExpress);
        }

        /// <summary>
        /// 获取（未办理的）活动下的预警步骤数
        /// </summary>
        /// <param name="ActiveID"></param>
        /// <returns></returns>
        public int GetDoingBoxWarningStepNum(long ActiveID)
        {
            return MonitorBase.GetDoingBoxWarningStepNum(ActiveID);
        }

        /// <summary>
        /// 获取（未办理的）活动下的预警步骤ID0
        /// </summary>
        /// <param name="ActiveID"></param>
        /// <returns></returns>
        public string[] GetDoingBoxWarningSteps(long ActiveID)
        {
            return MonitorBase.GetDoingBoxWarningSteps(ActiveID);
        }
        /// <summary>
        /// 根据给定查询条件获取（未办理的）预警步骤ID0
        /// </summary>
        /// <param name="FilterExpress"></param>
        /// <returns></returns>
        public string[] GetDoingBoxWarningSteps(string FilterExpress)
        {
            return MonitorBase.GetDoingBoxWarningSteps(FilterExpress);
        }
        /// <summary>
        /// 获取（未办理的）库下的预警步骤ID0
        /// </summary>
        /// <returns></returns>
        public string[] GetDoingBoxWarningSteps()
        {
            return MonitorBase.GetDoingBoxWarningSteps();
        }
        /// <summary>
        /// Counts in-progress supervised steps matching the search expression, delegated to
        /// MonitorBase like the other doing-box counts.
        /// </summary>
        public int GetDoingBoxSuperviseStepNum(string SeachExpress)
        {
            return MonitorBase.GetDoingBoxSuperviseStepNum(SeachExpress);
        }
        /// <summary>
        /// 检测步骤是否被退件
        /// </summary>
        /// <param name="ID0"></param>
        /// <returns></returns>
        public bool CheckStepReback(long ID0)
        {
            return MonitorBase.CheckStepReback(ID0);
        }

        #region 流程部分
        /// <summary>
        /// 得到当前用户所负责的流程ID
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="CheckAdmin">是否考虑管理员权限</param>
        /// <returns></returns>
        public string[] GetChargeFlowIDsByUserID(int UserID, bool CheckAdmin)
        {
            // The admin shortcut applies only when CheckAdmin is true and the user is a super
            // administrator. Every other case falls through to MonitorBase's per-user lookup.
            if (CheckAdmin)
            {
                if (MemberQuery.IsSuperAdmin(UserID))
                {
                    DataView dv = FlowManage.GetFlowNameIDCollection();
                    // A super administrator whose flow list is null or empty gets null here, with
                    // no fallback to the per-user lookup.
                    if (dv != null && dv.Table.Rows.Count > 0)
                    {
                        // Collects the 流程ID column from the DataSet that owns the view's table
                        // into a string array, so a super administrator is in charge of every flow
                        // FlowManage lists.
                        return ArrayHelper.FillFieldToArray(dv.Table.DataSet, "流程ID");
                    }
                    else return null;
                }
            }





            return GetChargeFlowIDsByUserID(UserID);
        }

        /// <summary>
        /// 得到当前用户所负责的流程ID
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public string[] GetChargeFlowIDsByUserID(Page page)
        {
            //从page的session中取监管的流程信息
            object checkTemp = page.Session["Ssn_UserSuperviseFlowIDs"] as string[];
            // The session keeps the array under Ssn_UserSuperviseFlowIDs, and nothing in this
            // class clears it. Flow assignments changed later are therefore not seen within the
            // same session. Callers receive the cached array itself, not a copy.
            if (checkTemp != null)
            {
                string[] IDs2 = checkTemp as string[];
                return IDs2;
            }
            else
            {
                //没有说明是第一次得到流程监管权限
                CurrentUserInfo info = new CurrentUserInfo(page.Session);
                // An unresolved session user yields null, and nothing is written to the session.
                if (info.IsNULL) return null;
                {
                    // The first lookup passes CheckAdmin as true, so a super administrator's
                    // cached list holds every flow ID.
                    string[] IDs = GetChargeFlowIDsByUserID(info.Uid,true);
                    if (IDs == null || IDs.Length==0)
                        page.Session["Ssn_UserSuperviseFlowIDs"] = new object();
                    else
                        page.Session["Ssn_UserSuperviseFlowIDs"] = IDs;
                    return IDs;
                }
            }
        }

        /// <summary>
        /// 得到当前用户所负责的流程ID
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string[] GetChargeFlowIDsByUserID(int UserID)
        {
            return MonitorBase.GetChargeFlowIDsByUserID(UserID);
        }
        public DataSet GetChargeFlowNameIDCollection(Page page)
        {
            string[] FlowIDs = GetChargeFlowIDsByUserID(page);
            // A null or empty flow list gives null rather than an empty DataSet. Otherwise
            // FlowManage returns names and IDs limited to these flows.
            if (!(FlowIDs == null || FlowIDs.Length <= 0))
            {
                return FlowManage.GetFlowNameIDCollection(FlowIDs);
                
            }
            return null;
        }
        #endregion

        #region 工作箱部分
        /// <summary>
        /// 按照特定规则随机获取流程中在办步骤
        /// </summary>
        /// <param name="RandomStepID0"></param>
        /// <param name="SeachExpress"></param>
        /// <param name="PageSize"></param>
        /// <param name="PageIndex"></param>
        /// <param name="OrderField"></param>
        /// <param name="SortAscending"></param>
        /// <returns></returns>
        public DataSet GetRandomDoingCaseList(string[] RandomStepID0, string SeachExpress, int PageSize,
                                              int PageIndex, string OrderField, bool SortAscending)
        {
            // A null or empty ID list returns null before any query is built, so callers must
            // handle a missing DataSet.
            if (RandomStepID0 == null || RandomStepID0.Length == 0) return null;
            CaseQuery query = new CaseQuery();
            // The ID0 strings are converted to ints and become the query's ID filter, narrowing
            // the page to just these steps. Unlike GetDoingCaseList, an empty search expression is
            // left unset here.
            query.ID0s = ArrayHelper.StringArrayToIntArray(RandomStepID0);
            if (!String.IsNullOrEmpty(SeachExpress))
                query.SearchExpress = SeachExpress;
            query.PageIndex = PageIndex;
            query.PageSize = PageSize;
            query.SortField = OrderField;
            query.IsSortDesc = !SortAscending;
            query.useFlowDoingCase = true;
            DataSet ds = new DataSet();
            ds.Tables.Add(query.GetSteps());
            return ds;
        }
        /// <summary>
        /// Delegates the random pick of in-progress steps for one flow to MonitorBase, passing
        /// Percent and Filter unchanged. The string[] it returns is the input shape
        /// GetRandomDoingCaseList takes.
        /// </summary>
        public string[] GetDoingBoxRandomSteps(int FlowID, double Percent, string Filter)
        {
            return MonitorBase.GetDoingBoxRandomSteps(FlowID,Percent,Filter);
        }
        #endregion
    }
}
