/*
 * Holds the string codes for case states and reads several workflow settings from DefaultConfig.
 * GetCaseState turns a pair of integer flags into a Chinese state label, comparing against the
 * string constants after Convert.ToInt32. Each configuration property reads its key again on every
 * access; some fall back to a default, one throws when unset, and one returns the raw text.
 */
using System;
using ZalraVia.Configuration;

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 列出和工作流有关的常数，需要注意的是这些常数将会对整个工作流系统的运行产生直接或间接的影响
    /// </summary>
	public abstract class WorkFlowConst
	{
        /// <summary>
        /// 在 CaseStep表中，属性BatchFlag还有那个备用值的字段名
        /// </summary>
        public const string BatchDealCaseFlagName = "BatchDealCaseFlag";

        /// <summary>
        /// 历史记录中挂起案件的状态的代码
        /// </summary>
        public const string DepositCaseState_ls = "16";
        
        /// <summary>
        /// 历史记录中挂起案件的状态的代码（永久挂起）
        /// </summary>
        public const string DepositCaseState_ls_Forever = "17";

        /// <summary>
        /// 相应的操作状态 挂起
        /// </summary>
        public const string DepositCaseState_xz = "1";

        /// <summary>
        /// 历史记录中在办案件的状态的代码
        /// </summary>
        public const string NowDoingCaseState_ls = "";

        /// <summary>
        /// 相应的操作状态 在办
        /// </summary>
        public const string NowDoingCaseState_xz = "1";

        /// <summary>
        /// 根据当前标志和历史标志获取案件状态。
        /// 主要实现方式是：
        ///         NowFlag等于DepositCaseState_xz且HistoryFlag==16 则：挂起
        ///         NowFlag==2且HistoryFlag=17则：停办
        ///         HistoryFlag==0且NowFlag==1 则：在办
        ///         HistoryFlag==0且NowFlag==0 则：办过
        ///         HistoryFlag==1 则：办结
        ///         其它：未知
        /// </summary>
        /// <param name="NowFlag"></param>
        /// <param name="HistoryFlag"></param>
        /// <returns></returns>
        public static string GetCaseState(int NowFlag,int HistoryFlag)
        {
            // Conditions are tested top to bottom and the first match wins: HistoryFlag 16 with
            // NowFlag 1 gives 挂起, HistoryFlag 1 with any NowFlag gives 办结, and HistoryFlag 0 with
            // NowFlag 2 falls through to 未知.
            if (HistoryFlag == Convert.ToInt32(WorkFlowConst.DepositCaseState_ls)
                && NowFlag == Convert.ToInt32(WorkFlowConst.DepositCaseState_xz))
            {
                return "挂起";
            }
            else if (HistoryFlag == Convert.ToInt32(WorkFlowConst.DepositCaseState_ls_Forever)
                && NowFlag == 2)
            {
                return "停办";
            }
            else if (HistoryFlag == 0 && NowFlag == 1)
            {
                return "在办";		    
            }
            else if (HistoryFlag == 0 && NowFlag == 0)
            {
                return "办过";
            }
            else if (HistoryFlag == 1)
            {
                return "办结";
            }
            else
            {
                return "未知";
            }
        }
        /// <summary>
        /// 流水号的最小长度
        /// </summary>
        public static int CaseNoTailMinLength
        {
            get
            {
                // A missing or empty key yields 7; a non-numeric value makes Convert.ToInt32 throw
                // instead of falling back.
                string tmplen = DefaultConfig.Instance["Workflow.CaseNoTailMinLength"];
                
                if (string.IsNullOrEmpty(tmplen))
                {
                    return 7;
                }
                else
                {
                    return Convert.ToInt32(tmplen, System.Globalization.CultureInfo.CurrentCulture);
                }
            }
        }
         
        /// <summary>
        /// 新案件产生时的默认状态
        /// </summary>
        /// <remarks>
        /// 与《CaseStepModel》中的属性保持一致
        /// </remarks>
        public static string DefaultCaseState
        {
            get
            {
                string tmp = DefaultConfig.Instance["Workflow.DefaultCaseState"];
                
                // An empty or missing setting falls back to 普通.
                return string.IsNullOrEmpty(tmp) ? "普通" : tmp;
            }
        }
        /// <summary>
        /// 委托的权力管理需要使用的单位号的层次深度
        /// </summary>
        public static int DepartmentDeep
        {
            get
            {
                string tmp = DefaultConfig.Instance["Membership.DepartmentDeep"];
                
                // Unlike the other settings there is no default: an unset key throws an Exception
                // whose message is the resource text followed by the setting name.
                if (string.IsNullOrEmpty(tmp))
                {
                    throw new Exception(Properties.Resources.NoFindInConfigFile + "WorkFlowSectionName DepartmentDeep");
                }
                return Convert.ToInt32(tmp, System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// 科室的组代码,用逗号隔开多个代码，如果是大于10000的数，则为组代码
        /// eg:456456,9999 (值表示456456和即为所有组代码大于9999的组)
        /// </summary>
        public static string SextionchiefGroupCode
        {
            get
            {
                // The raw configured text is returned with no parsing; splitting on commas and the
                // group-code rule in the summary are left to callers.
                return DefaultConfig.Instance["Workflow.SextionchiefGroupCode"];
            }
        }

    }
}
