/*
 * Wraps the logged-in user's UserInfo, taken from the UserInfoObj session entry or passed in by a
 * derived class. It exposes that object's fields with fallbacks when no user is present: null for
 * strings, 0 for numbers, false for flags and default(DateTime) for the login time. Role codes and
 * names, and the department subset of them, are fetched from MemberQuery on first read and cached
 * in the instance. IsNULL tells whether a user was found, and the lazily loaded arrays require
 * one.
 */
using System;
using System.Web.SessionState;
using ZalraVia.Commons.Lang;
using MelveTec.Security;
using MelveTec.WebSysModule;
namespace MelveTec.UI.Security
{

    /// <summary>
    /// Session中计算内存模式下进程当前操作用户对象信息
    /// 	如果程序在进行涉及到与用户相对应的操作
    ///  获得当前操作的用户对象信息都要通过该对象来进行
    ///  为了保持一致，请一般不要直接从Session中获得信息
    /// </summary>
    public class CurrentUserInfo 
    {
        protected HttpSessionState m_Session;
        /// <summary>
        /// Null whenever no user is available; every property checks it before reading.
        /// </summary>
        UserInfo m_UserInfo;
        protected string[] m_GroupCodes;
        protected string[] m_GroupNames;

        /// <summary>
        /// 根据Session对象取得相关信息
        /// </summary>
        /// <param name="Session"></param>
        public CurrentUserInfo(HttpSessionState Session)
        {
            // A null session, or a missing or differently typed entry, leaves m_UserInfo null, so
            // the object reports no user.
            m_Session = Session;
            if (Session != null)
            {
                #region 登陆后的用户信息

                m_UserInfo = m_Session["UserInfoObj"] as UserInfo;
                #endregion
            }
        }

        /// <summary>
        /// Lets a derived class wrap a UserInfo directly without a session; m_Session then stays
        /// null.
        /// </summary>
        protected CurrentUserInfo(UserInfo userinfo)
        {
            if (userinfo != null)
            {
                #region 初始化用户信息

                m_UserInfo = userinfo;

                #endregion
            }
        }

        private string[] m_DepartCode;

        public string[] DepartName
        {
            get
            {
                // The test is on m_DepartCode rather than m_DepartName, which works because
                // GetUserDepartInfo sets both together.
                if (m_DepartCode == null)                
                    GetUserDepartInfo();
                
                return m_DepartName;
            }
        }

        private string[] m_DepartName;

        public string[] DepartCode
        {
            get
            {
                if (m_DepartCode == null)
                    GetUserDepartInfo();
                return m_DepartCode;
            }
        }
         
        /// <summary>
        /// 相应的用于操作标记
        /// </summary>
        public string UserID
        {
            // Returns the numeric GroupCode as text, so 15 becomes "15"; Uid returns the same
            // value as an int.
            get
            {
                if (m_UserInfo != null)
                    return Convert.ToString(m_UserInfo.GroupCode);
                return null;
            }
        }

        public int Uid
        {
            get
            {
                if (m_UserInfo != null)
                    return m_UserInfo.GroupCode;
                else
                    return 0;
            }
        }

        /// <summary>
        /// 是否为管理员
        /// </summary>
        public bool IsAdmin
        {
            get
            {
                if (m_UserInfo != null)
                    return m_UserInfo.IsAdmin;
                else
                    return false;
            }
        }

        /// <summary>
        /// 用户在线标识
        /// </summary>
        public bool IsOnline
        {
            get
            {
                if (m_UserInfo != null)
                    return m_UserInfo.IsOnline;
                else
                    return false;
            }
        }

        /// <summary>
        /// 用于登录的用户名
        /// </summary>
        public string LoginName
        {
            get
            {
                if (m_UserInfo != null)
                    return m_UserInfo.LoginName;
                else
                    return null;
            }
        }

        /// <summary>
        /// 用户的真实姓名
        /// </summary>
        public string TrueName
        {
            get
            {
                if (m_UserInfo != null)
                    return m_UserInfo.TrueName;
                else
                    return null;
            }
        }

        /// <summary>
        /// 用户的登录密码（加密）
        /// </summary>
        public string EncryptPsw
        {
            get
            {
                if (m_UserInfo != null)
                    return m_UserInfo.EncryptPsw;
                else
                    return null;
            }
        }

        /// <summary>
        /// 用户的MAC地址
        /// </summary>
        public string MacAddr
        {
            get
            {
                if (m_UserInfo != null)
                    return m_UserInfo.MAC_Address;
                else
                    return null;
            }
        }

        /// <summary>
        /// 用户登录的时间
        /// </summary>
        public DateTime LoginTime
        {
            // With no user this returns default(DateTime), which is DateTime.MinValue.
            get
            {
                if (m_UserInfo != null)
                    return m_UserInfo.LoginTime;
                else
                    return default(DateTime);
            }
        }

        /// <summary>
        /// 用户登录的次数
        /// </summary>
        public int LoginCount
        {
            get 
            {
                if (m_UserInfo != null)
                    return m_UserInfo.LoginCount;
                else
                    return 0;
            }
        }


        /// <summary>
        /// Loaded on first read and kept for the life of this object, so role changes made
        /// afterwards are not seen until a new CurrentUserInfo is built.
        /// </summary>
        public string[] GroupCodes
        {
            get 
            {
                if (m_GroupCodes==null)                
                    GetCurGroups();

                return m_GroupCodes;
            }
        }

        public string[] GroupNames
        {
            get 
            {
                if (m_GroupNames==null)
                    GetCurGroups();
                return m_GroupNames ;
            }
        }

        /// <summary>
        /// 判断对象是否可用
        /// </summary>
        public bool IsNULL
        {
            get
            {
                return  (m_UserInfo==null);
            }
        }

        /// <summary>
        /// 得到当前用户的所属机构信息
        /// </summary>
        private void GetCurGroups()
        {
            // Requires a loaded user (IsNULL false), because it reads m_UserInfo.GroupCode. The
            // names are looked up from the codes just fetched, so one call fills both arrays.
            m_GroupCodes = MemberQuery.GetUserRoles(m_UserInfo.GroupCode);
            m_GroupNames = MemberQuery.GetRoleNameByRoleCode(m_GroupCodes);       
        }


        /// <summary>
        /// 通过编号获取当前用户的相关信息
        /// </summary>
        public object this[string index]
        {
            // A missing user or a null key gives null on read, and the setter ignores the value in
            // those cases.
            get
            {
                if (m_UserInfo != null && index!=null)
                {
                    return m_UserInfo[index];

                }
                return null;
            }
            set 
            {
                if (m_UserInfo != null && index!=null)
                {
                    m_UserInfo[index] = value ;

                }
            }
        }

        private void GetUserDepartInfo()
        {
            // Department codes are the user's role codes filtered by MemberQuery.FilterRoleCode
            // with the arguments shown, and the names come from the filtered codes. Like
            // GetCurGroups, this needs a loaded user.
            m_DepartCode = MemberQuery.FilterRoleCode(MemberQuery.GetUserRoles(m_UserInfo.GroupCode),2,false);
            m_DepartName = MemberQuery.GetRoleNameByRoleCode(m_DepartCode);
        }
    }
}
