/*
 * Counts and lists the cases a user has already handled, using CaseQuery over LANDFLOWGLOB. The
 * Page overloads read the current user from the session: no user gives -1 or null, and an
 * administrator maps to -1. The int overloads restrict rows to 历史标志=1 or 现状标志=0 and add the
 * caller's expression. They can also exclude history rows or keep only the newest row per 案件编号.
 * The last three methods forward to CaseManage.
 */
using System;
using System.Web.UI;
using MelveTec.UI.Security;
using System.Data;

namespace MelveTec.EgovInterface
{
    public class DoneBox
    {
        public int GetUserDoneCaseNum(Page page, string SeachExpress, bool IsShowHistory, bool IsShowNew)
        {

            CurrentUserInfo cUser = new CurrentUserInfo(page.Session);
            if (cUser.IsNULL)
                return -1;
            else
            {
                // -1 means no handler filter, because the other overload sets UnderTakeMan only
                // for ids above zero.
                int uid = cUser.IsAdmin ? -1 : cUser.Uid;
                return GetUserDoneCaseNum(uid, SeachExpress, IsShowHistory, IsShowNew);
            }
        }

        public int GetUserDoneCaseNum(int userId,string SeachExpress,bool IsShowHistory,bool IsShowNew)
        {
            CaseQuery q = new CaseQuery();
            // Disabling OnlyCurrentFlag keeps GetBasicSql from adding 现状标志='1', which would
            // exclude the 现状标志=0 alternative.
            q.OnlyCurrentFlag = false;
            if (userId > 0)
                q.UnderTakeMan = Convert.ToInt64(userId);
            q.SearchExpress = " 1=1 AND (历史标志=1 OR 现状标志=0) ";
            if (!string.IsNullOrEmpty(SeachExpress))
                q.SearchExpress = q.SearchExpress + " AND " + SeachExpress;
            q.HistoryTag = -1;
            if (!IsShowHistory)
            {
                q.SearchExpress += " and 历史标志  != 1 ";
            }
            string innerSql = q.SearchExpress;
            // Wraps the whole expression in a subquery keeping, per 案件编号, the row with the largest
            // ID0. If a case has matching rows 10 and 15, only 15 remains. The 承办人ID filter
            // applies outside the subquery, so the case drops out when row 15 belongs to someone
            // else.
            if (IsShowNew)
            {
                innerSql = " ID0 in (select max(ID0) from LANDFLOWGLOB where  " + innerSql + " group by 案件编号)";
            }
            q.SearchExpress = innerSql;
            // The long count is narrowed to int.
            return (int)q.GetStepNum();                      
        }

        public DataTable GetUserDoneCaseList(Page page, String SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending, bool IsShowHistory, bool IsShowNew)
        {
            CurrentUserInfo cUser = new CurrentUserInfo(page.Session);
            if (cUser.IsNULL)
                return null;
            else
            {
                int uid = cUser.IsAdmin ? -1 : cUser.Uid;
                return GetUserDoneCaseList(uid, SeachExpress, PageSize, PageIndex, OrderField, SortAscending, IsShowHistory, IsShowNew);
            }
        }

        public DataTable GetUserDoneCaseList(int userId,String SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending, bool IsShowHistory, bool IsShowNew)
        {
            CaseQuery q = new CaseQuery();
            if (userId > 0)
                q.UnderTakeMan = Convert.ToInt64(userId);
            q.OnlyCurrentFlag = false;
            // Same expression building as the count overload, written through ParameterSQL, which
            // shares SearchExpress.
            q.ParameterSQL = " 1=1 AND (历史标志=1 OR 现状标志=0) ";
            if (!string.IsNullOrEmpty(SeachExpress))
                q.ParameterSQL = q.ParameterSQL + " AND " + SeachExpress;
            q.HistoryTag = -1;
            if (!IsShowHistory)
            {
                q.ParameterSQL += " and 历史标志  != 1 ";
            }
            string innerSql = q.ParameterSQL;
            if (IsShowNew)
            {
                innerSql = " ID0 in (select max(ID0) from LANDFLOWGLOB where  " + innerSql + " group by 案件编号)";
            }
            q.ParameterSQL = innerSql;
            // An empty order field falls back to ID0. The ascending flag is inverted into
            // IsSortDesc.
            if (string.IsNullOrEmpty(OrderField))
                OrderField = "ID0";
            q.PageIndex = PageIndex;
            q.PageSize = PageSize;
            q.SortField = OrderField;
            q.IsSortDesc = !SortAscending;
            return q.GetSteps();
        }

        public string GetNextStepActiveName(long ID0, out string NextUnderTakenMan)
        {
            return CaseManage.GetNextStepActiveName(ID0, out NextUnderTakenMan);
        }

        public string GetPreStepActiveName(long StepID0, out string PreUnderTakenMan)
        {
            return CaseManage.GetPreStepActiveName(StepID0, out PreUnderTakenMan);
        }
        public string CaseDrawBack(long ID0)
        {
            return CaseManage.CaseDrawBack(ID0);
        }
    }
}
