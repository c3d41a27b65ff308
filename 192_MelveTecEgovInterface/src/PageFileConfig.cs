/*
 * A single lazily created instance holds configurable page URLs, each kept as a variable in the
 * "WorkFlowLinks" group of the DynamicLink base through GetVariable and SetVariable. Each property
 * maps one key constant to that group, and the string indexer reaches any key in the same group. A
 * few getters read through the indexer and add a fallback: the workbench URL falls back to a fixed
 * path, and the simulate and label-setting pages fall back to the base class indexer.
 */
using System;
using System.Web;

namespace MelveTec.EgovInterface
{
	[Serializable]
	public class PageFileConfig:MelveTec.UI.Configure.DynamicLink
	{
		//--------------------------------
		const string WorkFlowLinks = "WorkFlowLinks";
		/// <summary>
		/// These are the key names inside the WorkFlowLinks group. Changing one of these strings
		/// changes which stored entry its property reads, so values saved under the old name would
		/// no longer be found.
		/// </summary>
		const string SCaseBoxNowDoing = "CaseBoxNowDoing";
		const string SCaseBoxNew = "CaseBoxNew";
		const string SCaseBoxDone = "CaseBoxDone";
		const string SCaseBoxRecycle = "CaseBoxRecycle";
		const string SCaseSupervise = "CaseBoxSupervise";
		const string SCaseBoxOperate = "CaseBoxOperate";
        const string SCaseBoxEntrust = "CaseBoxEntrust";
        const string SCaseBoxBinding = "CaseBoxBinding";
        const string SCaseDeposit = "CaseDeposit"; 
        const string SViewCaseDoneDetialURL = "ViewCaseDoneDetialURL";
		const string SCaseDoneInfoURL = "CaseDoneInfoURL";
		const string SMaterialViewMain = "MaterialViewMain";
		const string SHandOverPageURL = "HandOverPageURL";
		const string SCaseWorkbench="CaseWorkbench";
		const string SCaseSimulate = "CaseSimulate";
        const string SLabelSettingPage = "LabelSetting";
		//--------------------------------
		public static PageFileConfig Instance {
			get {
				// The instance is created on first read and reused after that. The private
				// constructor makes this getter the only way to get one.
				if(m_OnlyObjct == null) {
					m_OnlyObjct = new PageFileConfig();
				}
				return m_OnlyObjct;
			}
		}
		//--------------------------------		
		private static PageFileConfig m_OnlyObjct=null;
		private PageFileConfig()
		{
		}

        /// <summary>
        /// 【正在办理】
        /// </summary>
        public string MyCaseBoxNowDoing
        {
            get	{
                return GetVariable(WorkFlowLinks, SCaseBoxNowDoing); 	}
            set {
                SetVariable(WorkFlowLinks, SCaseBoxNowDoing, value);		}
        }
        /// <summary>
        /// 【新的任务】
        /// </summary>
        public string MyCaseBoxNew
        {
            get	{
                return GetVariable(WorkFlowLinks, SCaseBoxNew); }
            set {
                SetVariable(WorkFlowLinks, SCaseBoxNew, value); }
        }
        /// <summary>
        /// 【已办任务】
        /// </summary>
        public string MyCaseBoxDone
        {
            get {
                return GetVariable(WorkFlowLinks, SCaseBoxDone);}
            set	{
                SetVariable(WorkFlowLinks, SCaseBoxDone, value); }
        }
        /// <summary>
        /// 【回收站】
        /// </summary>
        public string MyCaseBoxRecycle {
            get {
                return GetVariable(WorkFlowLinks , SCaseBoxRecycle);  }
            set {
                SetVariable(WorkFlowLinks , SCaseBoxRecycle , value); }
        }
        /// <summary>
        /// 【监控任务】
        /// </summary>
        public string MyCaseBoxSupervise
        {
            get {
                return GetVariable(WorkFlowLinks , SCaseSupervise); }
            set {
                SetVariable(WorkFlowLinks , SCaseSupervise , value); }
        }
        /// <summary>
        /// This is the operate box's link, read and written under SCaseBoxOperate in the same
        /// group.
        /// </summary>
        public string MyCaseBoxOperate
        {
            get {
                return GetVariable(WorkFlowLinks , SCaseBoxOperate);  }
            set
            {
                SetVariable(WorkFlowLinks , SCaseBoxOperate , value);  }
        }
        /// <summary>
        /// 【已委托任务】
        /// </summary>
        public string MyCaseBoxEntrust
        {
            get {
                return GetVariable(WorkFlowLinks , SCaseBoxEntrust);  }
            set {
                SetVariable(WorkFlowLinks , SCaseBoxEntrust , value);  }
        }
        public string MyCaseBoxBinding{
            get{
                return GetVariable(WorkFlowLinks, SCaseBoxBinding);
            }
            set {
                SetVariable(WorkFlowLinks, SCaseBoxBinding, value);
            }
        }
        public string MyCaseDeposit
        {
            get
            {
                return GetVariable(WorkFlowLinks, SCaseDeposit); }
            set {
                SetVariable(WorkFlowLinks, SCaseDeposit, value); }
        }
        /// <summary>
        /// 【已办任务详细页面】
        /// </summary>
        public string My_ViewCaseDoneDetialURL {
            get {
                return GetVariable(WorkFlowLinks, SViewCaseDoneDetialURL);}
            set {
                SetVariable(WorkFlowLinks, SViewCaseDoneDetialURL, value);
            }
        }
        /// <summary>
        ///【事件办理情况】
        /// </summary>
        public string My_CaseDoneInfoURL {
            get {
                return GetVariable(WorkFlowLinks, SCaseDoneInfoURL);  }
            set {
                SetVariable(WorkFlowLinks, SCaseDoneInfoURL, value);
            }
        }
        /// <summary>
        ///【材料共享】
        /// </summary>
        public string My_MaterialViewMain {
            get {
                return GetVariable(WorkFlowLinks, SMaterialViewMain); }
            set {
                SetVariable(WorkFlowLinks, SMaterialViewMain, value);}
        }
        /// <summary>
        ///【代办交接】
        /// </summary>
        public string My_HandOverPageURL{
            get{
                // This getter reads through the indexer, which looks in the same WorkFlowLinks
                // group, so it returns the same value as GetVariable with this key.
                return this[SHandOverPageURL];
            }
            set{
                SetVariable(WorkFlowLinks,SHandOverPageURL,value);
            }
        }
        /// <summary>
        /// 工作台设置URL
        /// </summary>
        public string MyCaseWorkbenchURL
        {
            get
            {
                string retstr=this[SCaseWorkbench];
                // When the stored value is null or empty, the fixed workbench path is returned.
                // Since the setter stores any value, setting an empty string brings back this
                // default on the next read.
                if(string.IsNullOrEmpty(retstr))retstr="~/DesktopModules/WFRuntime/workbench.aspx";
                return retstr;
            }
            set
            {
                SetVariable(WorkFlowLinks,SCaseWorkbench,value);
            }
        }
        public string MyCaseSimulatePage
        {
            get
            {
                string InstanceItem = this[SCaseSimulate];
                // When the WorkFlowLinks value is null or empty, base[...] calls DynamicLink's own
                // indexer rather than the one declared in this class. If both are empty, whatever
                // the base returns is passed back.
                if (string.IsNullOrEmpty(InstanceItem))InstanceItem = base[SCaseSimulate];
                return InstanceItem;
            }
            set
            {
                SetVariable(WorkFlowLinks, SCaseSimulate, value);
            }
        }

        /// <summary>
        /// 标签设置页面
        /// </summary>
        public string MyLabelSettingPage
        {
            get
            {
                string pageUrl = this[SLabelSettingPage];
                if (string.IsNullOrEmpty(pageUrl))
                    pageUrl = base[SLabelSettingPage];
                return pageUrl;
            }
            set
            {
                SetVariable(WorkFlowLinks, SLabelSettingPage, value);
            }
        }
        /// <summary>
        /// 设置可变URL
        /// </summary>
        public string this[string VarName] {
            get {
                return GetVariable(WorkFlowLinks , VarName);
            }
            set {
                SetVariable(WorkFlowLinks , VarName ,value );
            }
        }
    }
}
