/*
 * Keeps each user's display preferences in one process-wide table keyed by integer user ID. The
 * table is shared by all sessions and is lost when the application restarts. EarlyPage reads the
 * Theme from it, and setting an ID again replaces that user's entry.
 */
using System.Collections;
using System.Web;
using System.Web.SessionState;
using MelveTec.UI.Configure;
namespace MelveTec.UI.Personalized
{
    public class PersonalizeManager
    {
        static Hashtable m_HashCollection = new Hashtable();
        /// <summary>
        /// 设置记录某个用户的个人化属性
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="Obj"></param>
        public static void SetPersonalizeObj(int UserID,PersonalizedObj Obj)
        {
            // Hashtable allows many readers alongside a single writer, so only writes take the
            // lock.
            lock (m_HashCollection.SyncRoot)
            {
                m_HashCollection[UserID] = Obj;
            }
        }
        /// <summary>
        /// 根据用户ID获取个人的展现形式
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public static PersonalizedObj GetPersonalizeObj(int UserID)
        {
            // Returns null for an unknown user ID, and EarlyPage then uses the "Default" theme.
            return m_HashCollection[UserID] as PersonalizedObj;
        }
    }

    public class PersonalizedObj
    {
        public int UserID;
        public string Theme;    //theme
        public string Skin;   //原Global
        public string style;//主题
        public string Layout;//Col2Center|Col3Tabs|ColInline
        public string LoginMode;//Class|Workflow|Table|Tree
        public string Menu ; //HighLevel|Workflow
        public string DeskTop ;// mainmode|Workflow
        public string TaskBar ; //Switch|Notify
        public string Remark;   //原信息
    }



}
