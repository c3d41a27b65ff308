//using Consts;
using DatabaseDAL;
using Robot;
using System;

namespace CityServer.Maintenance.LORROVEX.Interface
{
    /// <summary>
    /// This always reports success. The count is 0 unless tag is "test".
    /// </summary>
    public class GLTaskNotification : INewTaskNotification
    {
        /// <summary>
        /// 获取我的消息通知提醒
        /// </summary>
        /// <param name="userID"> 用户ID </param>
        /// <param name="tag"> 标记，无需理会，框架内部使用 </param>
        /// <param name="tip"> 返回结果 </param>
        /// <returns> 返回能否获取该类消息通知 </returns>
        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            int count = 0;
            // Random.Next(1, 100) returns values from 1 to 99. Seeding with the current second
            // means calls within the same second get the same number, and there are only 60
            // different seeds.
            if (tag == "test") count = new Random(DateTime.Now.Second).Next(1, 100);

            tip.Count = count;
            return true;
        }
    }
}
