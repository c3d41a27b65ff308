/*
 * Counts the attribute-audit rows waiting on a given user and stores that number on the tip passed
 * in. It implements two notification interfaces, and its cache-write hook does nothing.
 */
using System.Linq;
using Robot;
using System.Data.SqlClient;
using CityServer.Lawer;

namespace CityServer.FeatureServer
{
    public class ErrNotification : INewTaskNotification, INewTaskWriteCacheNotification
    {
        /// <summary>
        /// 消息推送
        /// <para>user_tip 待处理任务 （待审核 特征属性数据）</para>
        /// <para>count</para>
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="tag"></param>
        /// <param name="tip"></param>
        /// <returns></returns>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            try
            {
                // Audit rows are joined to workflow users by staff number. Only rows whose
                // reviewer is this active user, and whose state is one of the two unaudited
                // states, are counted.
                string sql = string.Format(@"Select count(1) as [count] from ATTR_AUDIT t1 join FLOW_USERS t2 on t1.审核人 = t2.工号 where t2.用户ID = {0} and t2.状态 = '正常' 
                                           and t1.审核状态 in ('未审核','未审核_初审')", userID);
                using (SqlConnection sqlConn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    sqlConn.Open();
                    using (SqlCommand sqlCmd = sqlConn.CreateCommand())
                    {
                        sqlCmd.CommandText = sql;
                        // If any step throws, the catch leaves tip.Count as it was.
                        int nCount = DBTool.ToInt(sqlCmd.ExecuteScalar());
                        tip.Count = nCount;
                    }
                }
            }
            catch
            {
            }
            // Returns true whether or not the query succeeded.
            return true;
        }


        public bool WriteCacheNotification(string moduleType, int menuID, string pMenuName, string menuName, string desc, string tag)
        {
            return true;
        }
    }
}
