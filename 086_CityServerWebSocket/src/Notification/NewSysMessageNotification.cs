/*
 * Counts the user's valid unread notifications addressed directly to userID and writes the total
 * into tip.Count. Broadcast rows stored as -1 are not counted. It returns false, leaving tip
 * untouched, when the query reports an error or yields null.
 */
using Robot;
using CityServer.Lawer;

namespace CityServer.WebSocket.Notification
{
    public class NewSysMessageNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string sql = string.Format(@"SELECT COUNT(*) FROM [CIV_系统通知记录表] t1 WHERE t1.是否有效=1 AND t1.是否已阅读 = 0 AND t1.接收人= '{0}'", userID);
            object objCount = null;
            string error = string.Empty;
            objCount = DatabaseHelper.Instance.ExecuteScalar(sql, ref error);
            if (objCount == null || !string.IsNullOrWhiteSpace(error))
                return false;
            tip.Count = DBTool.ToInt(objCount);
            return true;
        }
    }
}
