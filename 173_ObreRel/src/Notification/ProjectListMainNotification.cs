/*
 * Reports through TipMessage.Count how many events in the user's box for this tag are "待处理" or
 * "待审核". It returns false without setting the count when the query reports an error or a negative
 * count.
 */
using Robot;
using BP = Peldavia.MapGISCitySvr.Lawer.BP;
using TelnoDex;

namespace ObreRel.Notification
{
    public class ProjectListMainNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            string errMsg;
            string sqlstr = EventMethod.GetEventBoxSqlNotify(userID.ToString(), tag, "", "待处理,待审核", "", "", "", "", "", "", "", "");
            int iRecordCount = DatabaseHelper.Instance.GetRecordCount(sqlstr, out errMsg);
            if (!(string.IsNullOrWhiteSpace(errMsg)) || iRecordCount < 0)
            {
                return false;
            }

            tip.Count = iRecordCount;
            return true;
        }
    }
}
