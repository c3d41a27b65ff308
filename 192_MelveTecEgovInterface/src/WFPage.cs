/*
 * Base pages for workflow case forms. WFBasePage adds client-script helpers for the user-picker
 * dialog and for sending the main frame to a mailbox page. WFPage resolves the case, step, flow,
 * activity, event code and undertaker from the query string first and ViewState second, and
 * bundles them through CreatePageParamStu. OnPreRender uses these values to set read-only state
 * and decision-control visibility, and Render then either wires the hot-key script and hand-over
 * button or injects a hidden read-only marker. SaveThisCaseInfo creates a case on first save,
 * stores its IDs in ViewState and redirects to the workbench.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MelveTec.Membership;
using MelveTec.UI.Configure;
using MelveTec.UI.Security;
using MelveTec.UI.Utility;
using MelveTec.WorkFlowDotNet;

using MelveTec.EgovInterface.Runtime;
using MelveTec.EgovInterface.Utility;

namespace MelveTec.EgovInterface
{
    /// <summary>
    /// WFBasePage 的摘要说明
    /// </summary>
    public class WFBasePage : MelveTec.UI.CommonPage
    {
        public const string RegClientScriptName = "RegClientScriptName";
        #region 选择人对话框
        /// <summary>
        /// Uses "Name/GroupCode" as the return-value format; callers can choose a different one
        /// through the overload below.
        /// </summary>
        public void ScriptSetClickGetGroupman(WebControl c, bool CanSelectMul, string SelectType, WebControl keepRtnValue,bool submitparentwindow)
        {
            ScriptSetClickGetGroupman(c, CanSelectMul, SelectType, keepRtnValue, "Name/GroupCode", submitparentwindow);
        }
        public  void ScriptSetClickGetGroupman(WebControl c, bool CanSelectMul, string SelectType, WebControl keepRtnValue, string rtnValueType, bool submitparentwindow)
        {
            // The group selection type is passed as a culture-formatted integer string, with this
            // page as the target and null as the last argument.
            int iType = Convert.ToInt32(GROUPUSER_TYPE.GROUP, System.Globalization.CultureInfo.CurrentCulture);
            ScriptSetClickGetGroupman(this, iType.ToString(System.Globalization.CultureInfo.CurrentCulture), c, CanSelectMul, SelectType, keepRtnValue, rtnValueType, submitparentwindow, null);
        }
        #endregion 选择人对话框
        public void ScriptSetGoMainBox(string BoxID)
        {
            ScriptSetMainframeTo(getReturnMainBoxScript(BoxID));

        }

        /// <summary>
        /// 处理流程完毕后跳转到我正办理查看页面
        /// </summary>
        /// <param name="stepId0"></param>
        public void ScriptGoCasedoing(int stepId0)
        {
            //移动案件到主办处理页面
            if (SysObjects.workflow.CheckThisStepHand(stepId0))
            {
                // Reached only when CheckThisStepHand is true for the step; otherwise no alert is
                // shown and the frame stays where it is.
                ScriptShowAlert("提交成功");
                this.ScriptSetMainframeTo(PageFileConfig.Instance.MyCaseBoxNowDoing);
            }
        }
        public  void ScriptSetGoMainBox(Control c, string BoxID)
        {
            ScriptSetMainframeTo(c, getReturnMainBoxScript(BoxID));
        }
        /// <summary>
        /// Builds the mailbox URL from the configured operate page. A null or empty BoxID becomes
        /// "0", so "" yields the resolved page plus "?MainBoxID=0".
        /// </summary>
        private string getReturnMainBoxScript(string BoxID)
        {
            if (BoxID == null || BoxID.Length == 0)
                BoxID = "0";

            string urlCase = this.ResolveUrl(PageFileConfig.Instance.MyCaseBoxOperate);
            string redirectScript = urlCase + "?MainBoxID=" + BoxID;
            return redirectScript;
        }
    }

    public class WFPage : WFBasePage
    {
        /// <summary>
        /// ID of the hidden text box that Render adds to the form on read-only pages; its text is
        /// "True".
        /// </summary>
        public const string DocReadOnlyCtrlID = "Txt____DocReadonly";
        /// <summary>
        /// Set through ScriptSetGoHandOver; while it is null, Render skips all hand-over button
        /// handling.
        /// </summary>
        private WebControl _BtnHandOverCtrl;
        /// <summary>
        /// Set through ScriptSetGoDecision; while it is null, OnPreRender leaves decision
        /// visibility alone.
        /// </summary>
        private WebControl _DecisionCtrl;

        #region IsReadonlyPage
        /// <summary>
        /// Kept in ViewState so the value set in OnPreRender carries over to the next postback.
        /// When nothing is stored yet it reports true, so the page counts as read-only until an
        /// OnPreRender decides otherwise.
        /// </summary>
        protected bool VsIsReadonlyPage
        {
            get
            {
                object thisViewState = ViewState["Vs____IsReadonlyPage"];
                if (thisViewState != null)
                {
                    return Convert.ToBoolean(thisViewState);
                }
                return true;
            }
            set
            {
                ViewState["Vs____IsReadonlyPage"] = value;
            }
        }
        /// <summary>
        /// Runs on every request. It shows the decision control only at key nodes, recomputes
        /// read-only state from the current user's right to act on this step, and mirrors that
        /// state into the session.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            SendWorkFlowPageParams paras = CreatePageParamStu();
            if (_DecisionCtrl != null)
            {
                int activeid = paras.ActiveID;
                bool isKeyNode = SysObjects.workflow.IsKeyNode(activeid);
                if (isKeyNode)
                {
                    _DecisionCtrl.Attributes.Remove("style");
                }
                else
                {
                    _DecisionCtrl.Attributes.Add("style", "visibility:hidden;");
                }
            }
            // User.Identity.Name must be a numeric user ID, because Convert.ToInt32 throws on any
            // other text.
            VsIsReadonlyPage = !RuntimeQuery.Instance.CheckCanDoThisStep(Convert.ToInt32(User.Identity.Name),paras.FlowID,paras.IndexID0);
            // The session key depends only on the page's file name, so a request for
            // /Case/Edit.aspx uses "Edit.aspx_ReadOnly". Pages with the same file name in
            // different folders share one key.
            string sKey = System.IO.Path.GetFileName(Request.FilePath) + "_ReadOnly";
            if (VsIsReadonlyPage)
            {
                Session[sKey] = true;
            }
            else
            {
                Session[sKey] = null;
            }
            base.OnPreRender(e);
        }

        /// <summary>
        /// ASP.NET raises postback events before PreRender, so this test sees the read-only value
        /// saved by the previous request's OnPreRender. A blocked event only shows an alert.
        /// </summary>
        protected override void RaisePostBackEvent(IPostBackEventHandler sourceControl, string eventArgument)
        {
            if (!VsIsReadonlyPage)
                base.RaisePostBackEvent(sourceControl, eventArgument);
            else
            {
                ScriptShowAlert("您无权修改本页面，页面为只读状态！");
            }
        }
        #endregion 初始化

        #region altsubmit
        private bool setThisPageReadonly = false;
        protected override void Render(HtmlTextWriter writer)
        {
            {
                SendWorkFlowPageParams paras = CreatePageParamStu();
                this.setThisPageReadonly = this.VsIsReadonlyPage;
                // Editable pages register the Alt-click script. If a hand-over control was set, it
                // is shown only when CheckThisCaseFinish is true for the current step ID0.
                if (!setThisPageReadonly)
                {
                    OpenSelectCommSentence(this.Page, paras);
                    if (_BtnHandOverCtrl != null)
                    {
                        int indexID0 = VsIndexID0;
                        bool checkIsLastStep = SysObjects.workflow.CheckThisCaseFinish(indexID0);
                        if (checkIsLastStep)
                        {
                            _BtnHandOverCtrl.Attributes.Remove("style");
                            ScriptSetClickGotoHandOverPage(_BtnHandOverCtrl);
                        }
                        else
                        {
                            _BtnHandOverCtrl.Attributes.Add("style", "visibility:hidden;");
                        }
                    }
                }
                else
                {
                    // On read-only pages, a hidden text box with the ID DocReadOnlyCtrlID and text
                    // "True" is placed at the top of the form as a marker in the markup.
                    TextBox _ctrl = new TextBox();
                    _ctrl.ID = DocReadOnlyCtrlID;
                    _ctrl.Attributes.Add("style", "visibility:hidden;");
                    _ctrl.Text = true.ToString();
                    AddControlToForm(_ctrl);
                }
            }
            base.Render(writer);
        }



        /// <summary>
        /// Searches only the page's direct child controls for an HtmlForm, matched by full type
        /// name, and adds nothing when span is null or no form is found. Otherwise span goes to
        /// index 0 and a &lt;br /&gt; element to index 1, so both come before the form's existing
        /// content.
        /// </summary>
        protected void AddControlToForm(Control span)
        {
            if (span == null)
                return;
            HtmlForm htmlfrm = null;

            foreach (Control c in this.Page.Controls)
            {
                if (c.GetType().ToString() == "System.Web.UI.HtmlControls.HtmlForm")
                {
                    htmlfrm = (HtmlForm)c;
                    break;
                }
            }
            if (htmlfrm == null)
                return;

            HtmlGenericControl _Control = new HtmlGenericControl();
            _Control.InnerHtml = "<br />";
            htmlfrm.Controls.AddAt(0, span);
            htmlfrm.Controls.AddAt(1, _Control);
        }
        #endregion 初始化


        #region UI DISPLAY SCRIPT
               
        /// <summary>
        /// Only records the control; its visibility and click handler are applied later in Render.
        /// </summary>
        public void ScriptSetGoHandOver(WebControl c)
        {
            _BtnHandOverCtrl = c;
        }
        public void ScriptSetGoDecision(WebControl c)
        {
            _DecisionCtrl = c;
        }

        private void ScriptSetClickGotoHandOverPage(WebControl c)
        {
            SendWorkFlowPageParams paras = CreatePageParamStu();
            string thisPageAskString = FunctionCodeLibCtrl.CreateSendString(paras);
            // The page parameters are combined with the current request's query string through
            // URLHelper.CombineQueryString.
            thisPageAskString = URLHelper.CombineQueryString(thisPageAskString, Request.Url.Query);
            c.Attributes.Remove("style");
            // If the built URL contains no MainBoxID anywhere, "&MainBoxID=1" is appended, so the
            // hand-over page always receives one.
            string url = PageFileConfig.Instance.My_HandOverPageURL + "?" + thisPageAskString;
            //移交处理中日志的话送去mainbox
            if (!url.Contains("MainBoxID"))
                url += "&MainBoxID=1";
            ScriptSetMainframeTo(c, url);
        }
        #endregion UI DISPLAY SCRIPT

        #region OPEN CASE USED(CREATE NEW/SET FINISH/SET ARCHIVES)

        /// <summary>
        /// Registers a startup script under a fixed key, so repeated calls on a page type register
        /// it once. On mouse-up with Alt held and event.button equal to 1, if the focused element
        /// is an editable textarea, the script opens the CommonApprovalLink page in a 500 by 400
        /// popup. It passes the page parameters plus the form name and textarea name.
        /// </summary>
        public static void OpenSelectCommSentence(Page page, SendWorkFlowPageParams paras)
        {
            string script = FunctionCodeLibCtrl.CreateSendString(paras);
            ClientScriptManager m_ClientScript = page.ClientScript;
            m_ClientScript.RegisterStartupScript(
              page.GetType(),
              "Script_JScriptPerson_Function",
              @"<script language=javascript> 
function IsPressHotKey()
{
	var HotKeyOpenWinRef=null;
	if(window.event && window.event.altKey && event.button==1)
	{
		var activeobj = document.activeElement;
		if (activeobj.tagName==""TEXTAREA"")
		{
			if (!activeobj.readOnly)
			{
				if ( HotKeyOpenWinRef == null || HotKeyOpenWinRef.closed)
					HotKeyOpenWinRef = window.open(""" + JavaScript.ResolveUrl(DynamicLink.Instance["CommonApprovalLink"]) + @"?"
                  + script + @"&FormName="" + activeobj.form.name + ""&InputName=""+ activeobj.name ,"""",""directorys=no,toolbar=no,status=no,menubar=no,scrollbars=yes,resizable=yes,width=500,height=400,top=0,left=250""); 
				else 	HotKeyOpenWinRef.focus();
			}
		}
	}
}
document.onmouseup = IsPressHotKey;
</script>");
        }

        #region CaseOperate
        /// <summary>
        /// With no case number in the query string or ViewState, a new case is created in the
        /// default case state for the request's valid flow. Otherwise only the name of the case at
        /// VsIndexID0 is updated. Either way, the case number is returned.
        /// </summary>
        protected string SaveThisCaseInfo(string CaseName, string CaseOption)
        {
            string CaseStateFStepToArchives_NoArchive = WorkFlowConst.DefaultCaseState;
            string caseNo = VsCaseNo;
            if (string.IsNullOrEmpty(caseNo))
            {
                int FlowID = FlowManage.GetValidFlowID(Request);
                caseNo = CreateNewCase(FlowID, CaseName, CaseStateFStepToArchives_NoArchive, CaseOption);
            }
            else
            {
                int indexID0 = VsIndexID0;
                SysObjects.workflow.UpdateCaseName(indexID0, CaseName);
            }
            return caseNo;

        }
        /// <summary>
        /// Throws if the user name is empty. A missing custom case number becomes an empty string
        /// through Convert.ToString. The new step's IDs are stored under the ViewState keys that
        /// the Vs* properties read, so CreatePageParamStu below already describes the new case. A
        /// null step raises ArgumentException.
        /// </summary>
        private string CreateNewCase(int FlowID, string CaseName, string CaseState, string CaseOption)
        {
            string userid = this.User.Identity.Name;
            if (string.IsNullOrEmpty(userid))
                throw new Exception("page.User.Identity.Name IS NULL!");

            string customNo = Convert.ToString(ViewState["VS__CustomCaseNo"]);
            
            MelveTec.WorkFlowDotNet.Entity.MwCaseStep thisStep = WFCaseDrivers.CreateNewCase(Convert.ToInt32(userid), FlowID, customNo, CaseName, CaseState, CaseOption);
            if (thisStep != null)
            {
                ViewState["VS____IndexID0"] = thisStep.ID.ToString();
                ViewState["VS____CaseNo"] = thisStep.CaseNo.ToString();
                ViewState["VS____VsFlowID"] = thisStep.FlowID.ToString();
                ViewState["VS____VsActivID"] = thisStep.ActiveID.ToString();
                ViewState["VS____UndertakeMan"] = thisStep.UnderTakeManID.ToString();

                SendWorkFlowPageParams paras = CreatePageParamStu();
                string param = FunctionCodeLibCtrl.CreateSendString(paras);
                string url = PageFileConfig.Instance.MyCaseWorkbenchURL + "?" + param;
                string allqueryparam = URLHelper.CombineQueryString(url, this.Request.Url.Query);
                // The URL is rebuilt as everything up to and including its first '?', followed by
                // the combined string.
                int index = url.IndexOf('?');
                if (index == -1)
                {
                    url = url + "?" + allqueryparam;
                }
                else
                {
                    url = url.Substring(0, index + 1);
                    url = url + allqueryparam;
                }
                

                // endResponse is false, so the page keeps running after the redirect is queued and
                // the case number still reaches SaveThisCaseInfo.
                this.Response.Redirect("~/" + url, false);
                return thisStep.CaseNo;
            }
            else
                throw new System.ArgumentException("取得案件信息失败,请在Mapgis流程编辑器中添加此流程信息", "CreateNewCase");

        }

        protected void SetThisStepFinish()
        {
            // Uses the step ID0 and event code resolved by the Vs* properties, which may trigger
            // an event-code lookup by activity.
            SysObjects.workflow.SetThisStepFinish(VsIndexID0, VsEventCode);
        }

        protected void SetThisCaseArchives(string CaseNo)
        {
            try
            {
                // Any exception from archiving is shown as an alert and not rethrown, so callers
                // cannot tell from this method whether archiving succeeded.
                WFCaseDrivers.SetThisCaseArchives(CaseNo, VsIndexID0);
            }
            catch (Exception ex)
            {
                this.ScriptShowAlert(ex.Message);
            }
        }
        #endregion CaseOperate
        #endregion OPEN CASE USED(CREATE NEW/SET FINISH/SET ARCHIVES)

        #region ViewState
        /// <summary>
        /// A CaseNo query parameter wins over the stored value. Null means neither is present,
        /// which SaveThisCaseInfo treats as a new case.
        /// </summary>
        protected  string VsCaseNo
        {
            get
            {
                string casenox = Request.QueryString["CaseNo"];
                if (!string.IsNullOrEmpty(casenox))
                    return casenox;

                object thisViewState = ViewState["VS____CaseNo"];
                if (thisViewState != null)
                {
                    return thisViewState.ToString();
                }
                return null;
            }
        }
        /// <summary>
        /// Uses the query value unless it is -1, then ViewState, else -1. Example: ?IndexID0=-1
        /// with "42" in ViewState gives 42. A non-numeric query value throws FormatException.
        /// </summary>
        protected int VsIndexID0
        {
            get
            {
                string s = Request.QueryString["IndexID0"];
                if (!string.IsNullOrEmpty(s))
                {
                    int n = Convert.ToInt32(s);
                    if (n != -1)
                        return n;
                }

                object thisViewState = ViewState["VS____IndexID0"];
                if (thisViewState != null)
                {
                    return Convert.ToInt32(thisViewState);
                }
                return -1;
            }
        }

        protected int VsFlowID
        {
            get
            {
                // GetValues lets a repeated FlowID parameter still resolve, and the first value
                // wins.
                string[] s = Request.QueryString.GetValues("FlowID");
                if (s != null && s.Length > 0)
                {
                    int n = Convert.ToInt32(s[0]);
                    if (n != -1)
                        return n;
                }

                object thisViewState = ViewState["VS____VsFlowID"];
                if (thisViewState != null)
                {
                    return Convert.ToInt32(thisViewState);
                }
                return -1;
            }
        }
        /// <summary>
        /// Follows the same query-then-ViewState order as the other properties, with one more step.
        /// When an activity ID is known, the first function-code entry for it supplies the event
        /// code, which is cached in ViewState so later reads skip the lookup.
        /// </summary>
        protected int VsEventCode
        {
            get
            {
                string s = Request.QueryString["EventCode"];
                if (s != null && s.Length > 0)
                {
                    int n = Convert.ToInt32(s);
                    if (n != -1)
                        return n;
                }

                object thisViewState = ViewState["VS____EventCode"];
                if (thisViewState != null)
                    return Convert.ToInt32(thisViewState);
                else
                {
                    if (VsActivID != -1)
                    {
                        MelveTec.WorkFlowModel.Entity.MwFlowFunCodeLib[] lib = FunctionCodeLibCtrl.GetFunCodeInfosByActiveID(VsActivID);
                        if (lib != null && lib.Length > 0)
                        {
                            ViewState["VS____EventCode"] =lib[0].EventCode;
                            return lib[0].EventCode;
                        }
                    }
                }
                return -1;
            }
        }

        protected int VsUndertakeMan
        {
            get
            {
                string s = Request.QueryString["UndertakeMan"];
                if (s != null && s.Length > 0)
                {
                    int n = Convert.ToInt32(s);
                    if (n != -1)
                        return n;
                }

                object thisViewState = ViewState["VS____UndertakeMan"];
                if (thisViewState != null)
                {
                    return Convert.ToInt32(thisViewState);
                }
                return -1;
            }
        }
        protected int VsActivID
        {
            get
            {
                string s = Request.QueryString["ActiveID"];
                if (s != null && s.Length > 0)
                {
                    int n = Convert.ToInt32(s);
                    if (n != -1)
                        return n;
                }

                object thisViewState = ViewState["VS____VsActivID"];
                if (thisViewState != null)
                {
                    return Convert.ToInt32(thisViewState);
                }
                return -1;
            }
        }
        #endregion ViewState

        #region CreatePageParams
        /// <summary>
        /// Recomputed on each call from the Vs* properties. Only FlowID has a second fallback: when
        /// it resolves to -1, the request's valid flow from FlowManage is used. The other fields
        /// may hold -1 or null when unknown.
        /// </summary>
        protected SendWorkFlowPageParams CreatePageParamStu()
        {
            SendWorkFlowPageParams paras = default(SendWorkFlowPageParams);
            paras.ActiveID = VsActivID;
            paras.CaseNo = VsCaseNo;
            paras.EventCode = VsEventCode;
            paras.FlowID = VsFlowID;
            if (paras.FlowID == -1)
                paras.FlowID = FlowManage.GetValidFlowID(Request);
            paras.IndexID0 = VsIndexID0;
            paras.UnderTakeMan = VsUndertakeMan;
            return paras;
        }

        #endregion CreatePageParams
    }
}
