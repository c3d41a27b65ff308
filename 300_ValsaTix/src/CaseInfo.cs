/*
 * Holds the working state of one case at one workflow step: the handler, the step, the flow, the
 * current and next activity, the opinion and the defaults used when picking the next handler. It
 * also carries the list of flow messages. Every property gets a value in the constructor except
 * ActiveLimit, which stays at 0.0 until it is set.
 */
using System.Collections.Generic;

namespace ValsaTix
{
    public class CaseInfo
    {
        /// <summary>
        /// A new instance has no null strings and no null list, so callers can read or append
        /// before filling every field.
        /// </summary>
        public CaseInfo()
        {
            userID = "";
            userTrueName = "";
            stepID = 0;
            CaseNO = "";
            flowName = "";
            flowID = 0;
            activeID = 0;
            activeName = "";
            // nextActiveID is a string, while activeID is an int, so the two cannot be compared
            // without converting one of them.
            nextActiveID = "";
            nextActiveName = "";
            undertakeman = "";
            opinion = "";
            // Direction is the only number that does not start at 0. It begins at 1.
            direction = 1;
            caseName = "";
            projectID = "";
            // IsOver, ShowScdDispatchMan and HasHideDepart are int flags that start at 0 rather
            // than being bools.
            IsOver = 0;
            FilterDefaultDepart = "";
            FilterDefaultRole = "";
            FilterTopDepart = "";
            ShowScdDispatchMan = 0;
            HasHideDepart = 0;
            // Starts as an empty list so messages can be added straight away. The setter can still
            // replace it with null.
            FlowMessages = new List<ProjectMessageInfo>();
        }

        /// <summary>
        /// 工程项目编号
        /// </summary>
        public string projectID { get; set; }

        //处理人
        public string userID { get; set; }

        //处理人姓名
        public string userTrueName { set; get; }

        //步骤ID
        public int stepID { get; set; }

        //录入编号
        public string CaseNO { set; get; }

        //流程名称
        public string flowName { set; get; }

        //流程ID
        public int flowID { set; get; }

        //任务类型ID
        public int activeID { set; get; }
        //任务类型名称
        public string activeName { set; get; }
        //下一步任务ID
        public string nextActiveID { set; get; }
        //下一步名称
        public string nextActiveName { get; set; }
        //承办人
        public string undertakeman { set; get; }
        //处理意见
        public string opinion { set; get; }
        //选择下一步处理人的方向
        public int direction { set; get; }
        //项目名称
        public string caseName { set; get; }

        //是否为办理的最后步骤
        public int IsOver { set; get; }

        //查看任务时默认显示的部门
        public string FilterTopDepart { set; get; }
        //是否显示二级部门的下拉列表框
        public int ShowScdDispatchMan { set; get; }
        //从中选择下一步处理人的默认单位
        public string FilterDefaultDepart { set; get; }
        //从中选择下一步处理人的默认角色
        public string FilterDefaultRole { set; get; }

        //选择下一步办理人时，部门不可修改
        public int HasHideDepart { set; get; }
        public List<ProjectMessageInfo> FlowMessages { get; set; }
        /// <summary>
        /// 限定时间
        /// </summary>
        public double ActiveLimit { get; set; }
    }
}
