/*
 * Carries a workflow step (activity) ID and its handler's user ID as one serializable value whose
 * text form "activityID/userID" is written by ToString and read back by the string constructor:
 * ActivityID 12 and UserID 7 give "12/7". Preset_TimeLimite and ExtendedInfo are outside that
 * form, and both constructors reset them to 0 and an empty string.
 */
using System;
using System.Globalization;
namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 代理任务结构
    ///<remarks>
    /// 操作用户任务的请求传递参数
    /// </remarks>
    /// </summary>
    [Serializable]
    public struct ActivityAndUserPolymer
    {
        /// <summary>
        /// 步骤ID
        /// </summary>
        public int ActivityID;
        /// <summary>
        /// 步骤承办人ID
        /// </summary>
        public int UserID;

        public double Preset_TimeLimite;
        public string ExtendedInfo;

        override public string ToString()
        {
            return ActivityID + "/" + UserID;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="activityID"></param>
        /// <param name="userID"></param>
        public ActivityAndUserPolymer(int activityID, int userID)
        {
            ActivityID = activityID; UserID = userID;
            Preset_TimeLimite = 0;
            ExtendedInfo = "";
        }
        /// <summary>
        /// 由“步骤ID/承办人ID”格式的字符串构造
        /// </summary>
        public ActivityAndUserPolymer(string str)
        {
            // Null or empty text yields IDs 0/0. Otherwise the text must contain a '/', because
            // contents[1] is read, and any segments after the second are ignored.
            if (!string.IsNullOrEmpty(str))
            {
                string[] contents = str.Split('/');

                this.ActivityID = Convert.ToInt32(contents[0], CultureInfo.CurrentCulture);
                this.UserID = Convert.ToInt32(contents[1], CultureInfo.CurrentCulture);
            }
            else
            {
                this.ActivityID = this.UserID = 0; ;
            }
            Preset_TimeLimite = 0;
            ExtendedInfo = "";
        }
    }
}
