/*
 * One record carries a case through an approval flow: the case and flow, the current step and
 * activity, the next activity, the approver, the opinion, the direction and a closed flag. The
 * constructor gives every text field an empty string and every number a fixed start value. A new
 * record therefore begins as an open case moving in direction 1, with no step, flow or activity
 * set.
 */
using System;

namespace GalroRex
{
    /// <summary>
    /// 案件信息
    /// </summary>
    public class CaseInfo
    {
        private string _CaseID;
        private string _userID;
        private string _userTrueName;
        private int _stepID;
        private string _CaseNO;
        private int _flowID;
        private int _activeID;
        private string _activeName;
        /// <summary>
        /// The next activity ID is text while the current activity ID is an int, so moving from one
        /// to the other needs a parse or a format.
        /// </summary>
        private string _nextActiveID;
        private string _undertakeman;
        private string _opinion;
        /// <summary>
        /// Declared as Int32, which is the same type as int, so the direction property's int type
        /// matches it exactly.
        /// </summary>
        private Int32 _direction;
        private string _caseName;
        private Int32 _IsOver;
        private string _nextActiveName;

        public CaseInfo()
        {
            userID = "";
            userTrueName = "";
            // Zero here stands for "no step yet", and the same holds for flowID and activeID
            // below.
            stepID = 0;
            CaseNO = "";
            flowID = 0;
            activeID = 0;
            activeName = "";
            nextActiveID = "";
            undertakeman = "";
            opinion = "";
            // A new case starts with direction 1, not 0, so code that reads the direction of an
            // untouched record gets 1.
            direction = 1;
            caseName = "";
            CaseID = "";
            // Starts at 0, the open state under the summary's 0/1 rule, so a new record counts as
            // not yet closed.
            IsOver = 0;
            // Every setter only stores its value, so the order of these assignments has no effect.
            nextActiveName = "";
        }
        /// <summary>
        /// 业务ID
        /// </summary>
        public string CaseID { get => _CaseID; set => _CaseID = value; }


        /// <summary>
        /// 审批人ID
        /// </summary>
        public string userID { get => _userID; set => _userID = value; }

        /// <summary>
        /// 审批人
        /// </summary>
        public string userTrueName { get => _userTrueName; set => _userTrueName = value; }

        /// <summary>
        /// 步骤ID
        /// </summary>
        public int stepID { get => _stepID; set => _stepID = value; }

        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNO { get => _CaseNO; set => _CaseNO = value; }

        /// <summary>
        /// 流程ID
        /// </summary>
        public int flowID { get => _flowID; set => _flowID = value; }

        /// <summary>
        /// 流程活动ID
        /// </summary>
        public int activeID { get => _activeID; set => _activeID = value; }

        /// <summary>
        /// 活动名称
        /// </summary>
        public string activeName { get => _activeName; set => _activeName = value; }

        /// <summary>
        /// 下一活动ID
        /// </summary>
        public string nextActiveID { get => _nextActiveID; set => _nextActiveID = value; }

        /// <summary>
        /// 承办人
        /// </summary>
        public string undertakeman { get => _undertakeman; set => _undertakeman = value; }

        /// <summary>
        /// 审批意见
        /// </summary>
        public string opinion { get => _opinion; set => _opinion = value; }

        /// <summary>
        /// 流转方向
        /// </summary>
        public int direction { get => _direction; set => _direction = value; }

        /// <summary>
        /// 案件名字
        /// </summary>
        public string caseName { get => _caseName; set => _caseName = value; }
        /// <summary>
        /// 是结案，0是未结束，1是已结束
        /// </summary>
        public int IsOver { get => _IsOver; set => _IsOver = value; }
        /// <summary>
        /// 下一步活动名称
        /// </summary>
        public string nextActiveName { get => _nextActiveName; set => _nextActiveName = value; }
    }
}
