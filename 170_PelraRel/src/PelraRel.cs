/*
 * Five INewTaskNotification implementations fill in a TipMessage count for a user. Four of them
 * call EventManageOper.GetCurrentUserDoingBox with the user ID and fixed arguments, differing
 * mainly in one string filter, and copy the total it reports into tip.Count. The fifth sums the
 * Num values returned by GisGatherOper.GetGISInfoListNum. None of them reads the tag parameter.
 * Each call creates its own operator object, so the classes share no state.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using Robot;
using TelnoDex;

namespace PelraRel
{
    public class installMeterDoingCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            #region
            string strReason = "";
            string strErrType = "";
            int iCaseCount = 0;
            int iResult = 0;

            EventManageOper em = new EventManageOper();
            // The method reports its total through iCaseCount. Errors come back through the out
            // parameters strReason and strErrType, not as an exception raised here.
            List<CaseItem> lstCaseItem = em.GetCurrentUserDoingBox(userID.ToString(), 10000, 1, "ID0", "desc", "", "", "", "", "部分装表审核流程", "", "", "", "", "", "", out iCaseCount, out strErrType, out strReason, "");

            // Any non-blank reason counts as failure. In that case false is returned and tip is
            // left unchanged, so the caller keeps whatever count it already had.
            if (!String.IsNullOrWhiteSpace(strReason) || iResult < 0)
            {
                return false;
            }

            // tip.Count is overwritten, not added to. It takes the total from iCaseCount rather
            // than the length of lstCaseItem.
            tip.Count = iCaseCount;
            return true;
            #endregion
        }
    }

    /// <summary>
    /// This class follows the same pattern as the one above, using a different filter string.
    /// </summary>
    public class backToWorkDoingCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            #region
            string strReason = "";
            string strErrType = "";
            int iCaseCount = 0;
            int iResult = 0;

            EventManageOper em = new EventManageOper();
            List<CaseItem> lstCaseItem = em.GetCurrentUserDoingBox(userID.ToString(), 10000, 1, "ID0", "desc", "", "", "", "", "施工返工流程", "", "", "", "", "", "", out iCaseCount, out strErrType, out strReason, "");


            if (!String.IsNullOrWhiteSpace(strReason) || iResult < 0)
            {
                return false;
            }

            tip.Count = iCaseCount;

            return true;
            #endregion
        }
    }

    /// <summary>
    /// This class follows the same pattern again, with its own filter string.
    /// </summary>
    public class meterMistakeDoingCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            #region
            string strReason = "";
            string strErrType = "";
            int iCaseCount = 0;
            int iResult = 0;

            EventManageOper em = new EventManageOper();
            List<CaseItem> lstCaseItem = em.GetCurrentUserDoingBox(userID.ToString(), 10000, 1, "ID0", "desc", "", "", "", "", "户表错乱纠正管理", "", "", "", "", "", "", out iCaseCount, out strErrType, out strReason, "");


            if (!String.IsNullOrWhiteSpace(strReason) || iResult < 0)
            {
                return false;
            }

            tip.Count = iCaseCount;

            return true;
            #endregion
        }
    }

    public class gisDoingCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            #region
            string strReason = "";
            string strErrType = "";
            int iCaseCount = 0;
            int iResult = 0;

            EventManageOper em = new EventManageOper();
            // Unlike its three siblings, this call also passes "1" in the fifteenth argument slot.
            List<CaseItem> lstCaseItem = em.GetCurrentUserDoingBox(userID.ToString(), 10000, 1, "ID0", "desc", "", "", "", "", "GIS更新流程", "", "", "", "", "1", "", out iCaseCount, out strErrType, out strReason, "");


            if (!String.IsNullOrWhiteSpace(strReason) || iResult < 0)
            {
                return false;
            }

            tip.Count = iCaseCount;
            return true;
            #endregion
        }
    }
    public class gisCaseNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            #region
            string reason = "";
            // Because errType is an out argument, the method being called must assign it, so this
            // starting value is always replaced.
            string errType = "0000";

            GisGatherOper gisGatherOper = new GisGatherOper();
            List<EventItemState> lstEventItem = new List<EventItemState>();

            lstEventItem = gisGatherOper.GetGISInfoListNum("", "", "", "", "", "", "", out reason, out errType);

            // Num values are added to the existing tip.Count. For example, a starting count of 2
            // plus items with Num 3 and 5 gives 10.
            foreach (EventItemState item in lstEventItem)
                tip.Count += item.Num;

            // true is returned even when reason is filled in.
            return true;
            #endregion
        }
    }

}
