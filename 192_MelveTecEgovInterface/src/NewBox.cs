/*
 * Reads a user's new cases through CaseQuery. Each query method sets OnlyNewCase, useFlowDoingCase
 * and the caller's search expression, then, unless the session user is an admin, limits results to
 * that user's ID. The count, ID-list and DataTable variants differ only in paging and sort
 * settings and in the CaseQuery method they call. Deletion and the step-finish check go to
 * CaseManage, and link setup goes to a new DoingBox.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using MelveTec.UI.Security;
using System.Web.UI;
using MelveTec.UI;

namespace MelveTec.EgovInterface
{
	public class NewBox
	{
        public int GetUserNewCaseNum(Page page, string SeachExpress)
		{
            // User info comes from the page session. When no user is found, the count method
            // returns -1 and the list methods return null.
            CurrentUserInfo ui = new CurrentUserInfo(page.Session);
			if ( ui.IsNULL ) return -1;

            CaseQuery q = new CaseQuery();
            q.OnlyNewCase = true;
            q.useFlowDoingCase = true;
            q.SearchExpress = SeachExpress;

			if ( ! ui.IsAdmin )
			{
                // long.Parse throws if the session's UserID is not numeric.
                q.UnderTakeMan = long.Parse(ui.UserID);
			}
            
			object obj =  q.GetStepNum();
			// The object from GetStepNum is converted to int; Convert.ToInt32 throws if it can't
			// be converted.
			int num = Convert.ToInt32(obj);
			return num;
		}
 
        public long[] GetUserNewCaseList(Page page, string SeachExpress,  int PageSize, int PageIndex, string OrderField, bool SortAscending)
		{
            CurrentUserInfo ui = new CurrentUserInfo(page.Session);
			if ( ui.IsNULL ) return null;

            CaseQuery bv = new CaseQuery();
            bv.OnlyNewCase = true;
            bv.useFlowDoingCase = true;
            bv.SearchExpress = SeachExpress;

            bv.PageSize = PageSize;
			bv.PageIndex = PageIndex;
            bv.SortField = OrderField;
            // The caller passes ascending order, but CaseQuery takes descending, so the flag is
            // inverted.
            bv.IsSortDesc = ! SortAscending;

			if ( ! ui.IsAdmin )
			{
				bv.UnderTakeMan = long.Parse(ui.UserID);
			}

			return bv.GetStepID0s();

		}

        public DataTable GetUserNewCase(Page page, string SeachExpress, string OrderField, bool SortAscending)
		{
            CurrentUserInfo ui = new CurrentUserInfo(page.Session);
            if (ui.IsNULL) return null;

            CaseQuery bv = new CaseQuery();
            bv.OnlyNewCase = true;
            bv.useFlowDoingCase = true;
            bv.SearchExpress = SeachExpress;

            // Unlike the overload below, which passes the caller's paging through, this one fixes
            // both page size and page index at 0.
            bv.PageSize = 0;
			bv.PageIndex = 0;
            bv.SortField = OrderField;
            bv.IsSortDesc = ! SortAscending;

			if ( ! ui.IsAdmin )
			{
				bv.UnderTakeMan = long.Parse(ui.UserID);
			}

			return bv.GetSteps();
		}

        public DataTable GetUserNewCase(Page page, string SeachExpress, int PageSize, int PageIndex, string OrderField, bool SortAscending)
		{
            CurrentUserInfo ui = new CurrentUserInfo(page.Session);
            if (ui.IsNULL) return null;

            CaseQuery bv = new CaseQuery();
            bv.OnlyNewCase = true;
            bv.useFlowDoingCase = true;
            bv.SearchExpress = SeachExpress;

            bv.PageSize = PageSize;
			bv.PageIndex = PageIndex;
            bv.SortField = OrderField;
            bv.IsSortDesc = ! SortAscending;

			if ( ! ui.IsAdmin )
			{
				bv.UnderTakeMan = long.Parse(ui.UserID);
			}

			return bv.GetSteps();
		}

		public bool DeleteNewCase(int FlowID, string CaseNo)
		{
			return CaseManage.DeleteNewCase(FlowID,CaseNo);
		}

		public void SetLinkToCaseNodePage(CommonPage page, ref LinkButton LinkBtn, SendWorkFlowPageParams paras, int BindNum)
		{
            DoingBox db = new DoingBox();
            db.SetLinkToCaseNodePage(page, ref LinkBtn, paras, BindNum);
		}

		public bool CheckCaseStepFinish(int ID0, int ActiveID)
		{
			// ID0 below 1 or a negative ActiveID gives false without a lookup. ActiveID is used
			// only in this check, and only ID0 is passed on.
			if ( ID0 < 1 || ActiveID < 0 ) return false;

			return CaseManage.CheckCaseStepFinish(ID0);
		}
	}
}
