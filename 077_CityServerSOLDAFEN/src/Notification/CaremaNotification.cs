using Robot;
using System;
using System.Data;
using System.Linq;
using CityServer.SOLDAFEN.Model;

namespace CityServer.SOLDAFEN.Notification
{
    class CaremaNotification : INewTaskNotification
    {
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            bool canSend = false;
            int count = 0;
            DateTime now = DateTime.Now;
            now = now.AddMinutes(-10);
            string dateTime = now.ToString("yyyy-MM-dd HH:mm:ss");
            //将十分钟之前的数据置为已读
            string sqlString = "update 双目摄像头事件表 set IsRead = 1 where InsertTime <= '" + dateTime + "'";
            DatabaseHelper.Instance.ExecuteNonQuery(sqlString); 
            //查询现在所有未读的双目摄像头消息
            string sqlString2 = "select * from 双目摄像头事件表 where IsRead = '0'";

            DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sqlString2);
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                count = dt2.Rows.Count;
            }
            tip.Count = count;
            return canSend;
        }
    }
}
