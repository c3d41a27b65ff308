/*
 * Holds one patrol route as a user ID, the saved route string and a patrol time. They are exposed
 * through get/set properties over private fields that do no validation.
 */
using System;

namespace CityServer.PatrolServer.supportClasses
{
    /// <summary>
    /// 巡逻路线信息
    /// </summary>
    public class PatrolPathInfo
    {
        #region  构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public PatrolPathInfo()
        {
            nPatrolUserID = 0;
            patrolPath = string.Empty;
            // A new instance starts with ID 0, an empty path and 1 January 1800 rather than
            // DateTime.MinValue, so none of the three is null.
            patrolTime = new DateTime(1800, 1, 1);
        }
        #endregion

        #region  属性
        /// <summary>
        /// 巡逻人员ID
        /// </summary>
        public int PatrolUserID
        {
            get { return nPatrolUserID; }
            set { nPatrolUserID = value; }
        }

        /// <summary>
        /// 巡逻保存的路线
        /// </summary>
        public string PatrolPath
        {
            get { return patrolPath; }
            set { patrolPath = value; }
        }

        /// <summary>
        /// 巡逻路线巡逻的时间
        /// </summary>
        public DateTime PatrolTime
        {
            get { return patrolTime; }
            set { patrolTime = value; }
        }
        #endregion

        #region "定义私有变量"
        private int nPatrolUserID;
        private string patrolPath;
        private DateTime patrolTime;  

        #endregion
    }
}
