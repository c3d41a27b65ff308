using MelveTec.DataTblCtrlLayer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
namespace MelveTec.WebSysModule
{
    #region UserInfo类声明
    /// <summary>
    /// UserInfo是在Portal中使用的登录用户信息类。Portal Server在用户完成登录
    /// 后，会构造一个UserInfo类, 并保存在HttpSession对象中。Web应用可以通过访
    /// 问Session的 "UserInfo" Attribute来获取该对象.
    /// </summary>
    /// <remarks>
    /// 用户可以通过在这个类中增加新的属性以存储用户更多的信息
    /// </remarks>
    /// <example>
    /// 本示例显示了获取UserInfo对象并访问其属性的操作,不过获取Session对象的方
    /// 式根据用户在web容器内部实现的应用程序的不同而不同，本示例只描述如何通
    /// 过Session对象来访问UserInfo对象：
    /// <code>
    /// UserInfo uInfo = null;
    /// 
    /// if ( Session["UserInfo"] != null )
    ///     uInfo = (UserInfo)Session["UserInfo"];
    ///     
    /// if ( uInfo != null )
    /// {
    ///     string loginName = uInfo.LoginName;
    ///     string userName = uInfo.TrueName;
    ///     string encryptPsw = uInfo.EncryptPsw;
    /// }
    /// </code>
    /// </example>
    #endregion
    [Serializable]
    public class UserInfo
    {
        /// <summary>
        /// Portal或者自建系统验证信息用户登录信息表的UserID主键值。
        /// </summary>
        protected string m_UserID;

        /// <summary>
        /// Backing field is protected, so subclasses can set it without this internal setter.
        /// </summary>
        internal string UserID
        {
            get { return m_UserID; }
            set { m_UserID = value; }
        }


        /// <summary>
        /// 用户登录系统时的唯一标识
        /// </summary>
        internal string m_LoginName;

        /// <summary>
        /// 用户登录系统时的唯一标识
        /// </summary>
        public string LoginName
        {
            get { return m_LoginName; }
        }


        /// <summary>
        /// 用户的真实姓名
        /// </summary>
        internal string m_TrueName;

        /// <summary>
        /// 用户的真实姓名
        /// </summary>
        public string TrueName
        {
            get { return m_TrueName; }
        }


        /// <summary>
        /// 用户登录系统时的口令的加密Hash串
        /// </summary>
        internal string m_EncryptPsw;

        /// <summary>
        /// 用户登录系统时的口令的加密Hash串
        /// </summary>
        public string EncryptPsw
        {
            get { return m_EncryptPsw; }
        }

        
        /// <summary>
        /// 用户所属的用户组的代码
        /// </summary>
        internal int m_GroupCode;

        /// <summary>
        /// 用户所属的用户组的代码
        /// </summary>
        public int GroupCode
        {
            get { return m_GroupCode; }
        }

        /// <summary>
        /// 用户是否在线
        /// </summary>
        internal bool m_IsOnline;

        /// <summary>
        /// 用户是否在线
        /// </summary>
        public bool IsOnline
        {
            get { return m_IsOnline; }
            internal set { m_IsOnline = value; }
        }


        /// <summary>
        /// 当前用户登录的机器的MAC地址
        /// </summary>
        internal string m_MAC_Address;

        /// <summary>
        /// 当前用户登录的机器的MAC地址
        /// </summary>
        public string MAC_Address
        {
            get { return m_MAC_Address; }
            internal set { m_MAC_Address = value; }
        }
        
        /// <summary>
        /// 登录系统的时间
        /// </summary>
        internal DateTime m_LoginTime;

        /// <summary>
        /// 登录系统的时间
        /// </summary>
        public DateTime LoginTime
        {
            get { return m_LoginTime; }
        }


        /// <summary>
        /// 累计登录系统的次数
        /// </summary>
        internal int m_LoginCount;

        /// <summary>
        /// 累计登录系统的次数
        /// </summary>
        public int LoginCount
        {
            get { return m_LoginCount; }
        }


        /// <summary>
        /// 是否是系统最高权限的用户
        /// </summary>
        internal bool m_IsAdmin;

        /// <summary>
        /// 是否是系统最高权限的用户
        /// </summary>
        public bool IsAdmin
        {
            get { return m_IsAdmin; }
        }



        /// <summary>
        /// 其他的需要保存的该用户的属性，通过索引器进行存取。
        /// </summary>
        private SortedList m_otherAtts;

        /// <summary>
        /// 取得用户自定义属性值
        /// </summary>
        /// <param name="index">用户自定义属性编码</param>
        public object this[string index]
        {
            get
            {
                // A missing key gives null, the same as a key stored with a null value.
                if (m_otherAtts.ContainsKey(index))
                {
                    return m_otherAtts[index];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Writes lock on the SortedList; reads do not, so a read during a write from
                // another thread is not guarded.
                lock (m_otherAtts.SyncRoot)
                {
                    if (m_otherAtts.ContainsKey(index))
                    {
                        m_otherAtts[index] = value;
                    }
                    else
                    {
                        // SortedList throws ArgumentNullException for a null key; keys are kept in
                        // sorted order.
                        m_otherAtts.Add(index, value);
                    }
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserInfo()
        {
            // The list must exist before the indexer is used; every constructor path sets it. The
            // class is marked Serializable so it can be kept in session state, and every value put
            // through the indexer has to be serializable too.
            m_otherAtts = new SortedList();
        }
    }

}
