/*
 * Plain data holders for a result envelope and a department-to-user listing, plus a small transfer
 * record. Rnt carries a success flag, result code and message, and starts in a failed state.
 * RepairUserList adds to that a list of departments, and each department in turn holds a list of
 * users. Constructors fill every list with an empty instance, so callers can add items without
 * checking for null.
 */
using System.Collections.Generic;
namespace CitySvr_Biz_MiveLor.Entity
{
        /// <summary>
        /// 配件基本类
        /// </summary>
        public class Rnt
        {
            /// <summary>
            /// 配件基本类初始化
            /// </summary>
            public Rnt()
            {
                // A new result reads as a failure (IsSuccess false, ResultCode -200) until a
                // caller sets these fields, so success has to be set explicitly.
                this.IsSuccess = false;
                this.Msg = "";
                this.ResultCode = -200;
            }
            /// <summary>
            /// 验证状态值
            /// </summary>
            public bool IsSuccess { get; set; }
            /// <summary>
            /// 结果码
            /// </summary>
            public int ResultCode { get; set; }
            /// <summary>
            /// 返回信息
            /// </summary>
            public string Msg { get; set; }
        }

        /// <summary>
        /// 用户列表信息类
        /// </summary>
        public class RepairUserList : CitySvr_Biz_MiveLor.Entity.Rnt
        {

            /// <summary>
            /// The base Rnt constructor has already run and set the same three values, so repeating
            /// them here changes nothing.
            /// </summary>
            public RepairUserList()
            {
                this.IsSuccess = false;
                this.Msg = "";
                this.ResultCode = -200;
                // Creating the list up front lets callers call Add right after construction.
                this.UserDepartmentList = new List<RepairUserDepartment>();
            }

            /// <summary>
            /// 部门信息列表
            /// </summary>
            public List<RepairUserDepartment> UserDepartmentList
            {
                // Because the setter is public, a caller can replace the list; the constructor's
                // non-null start holds only as long as no one assigns null.
                get;
                set;
            }
        }

        /// <summary>
        /// 用户列表所属部门信息
        /// </summary>
        public class RepairUserDepartment
        {
            public RepairUserDepartment()
            {
                // DepartID starts at -1 rather than 0, and the text fields start as empty strings
                // rather than null, so an unfilled department shows -1 and blank text.
                this.DepartID = -1;
                this.DepartName = "";
                this.DepartType = "";
                this.DepartCode = "";
                this.DepartDescrip = "";
                this.DepartLevel = "";
                this.DepartManagerID = "";
                // The department case counts start at zero. Nothing here derives them from
                // DepartUsers, so they match the sum of the users' counts only if the code that
                // fills them makes it so.
                this.DeDoingCaseNum = 0;
                this.DeTotalCaseNum = 0;
                this.DepartUsers = new List<UserInfo>();
            }
            /// <summary>
            /// 部门编号
            /// </summary>
            public int DepartID
            {
                get;
                set;
            }
            /// <summary>
            /// 部门名称
            /// </summary>
            public string DepartName
            {
                get;
                set;
            }
            /// <summary>
            /// 部门类型
            /// </summary>
            public string DepartType
            {
                get;
                set;
            }
            /// <summary>
            /// 部门代码
            /// </summary>
            public string DepartCode
            {
                get;
                set;
            }
            /// <summary>
            /// 部门描述
            /// </summary>
            public string DepartDescrip
            {
                get;
                set;
            }
            /// <summary>
            /// 部门等级
            /// </summary>
            public string DepartLevel
            {
                get;
                set;
            }
            /// <summary>
            /// 部门负责人
            /// </summary>
            public string DepartManagerID
            {
                // DepartManagerID is held as a string, while DepartID and UserID are ints, so
                // comparing them needs a conversion.
                get;
                set;
            }
            /// <summary>
            /// 处理中案卷
            /// </summary>
            public int DeDoingCaseNum
            {
                get;
                set;
            }
            /// <summary>
            /// 所办案卷
            /// </summary>
            public int DeTotalCaseNum
            {
                get;
                set;
            }
            /// <summary>
            /// 部门下用户信息列表
            /// </summary>
            public List<UserInfo> DepartUsers
            {
                get;
                set;
            }
        }
        /// <summary>
        /// 用户列表类
        /// </summary>
        public class UserInfo
        {
            public UserInfo()
            {
                // As with departments, an unfilled user shows UserID -1 and empty names rather
                // than null.
                this.UserID = -1;
                this.UserName = "";
                this.LoginName = "";
                // The online flag is text that starts as "0", so checks must compare strings
                // rather than test a bool.
                this.IsOnline = "0";
                // Both case counts start at zero and are plain settable values, not computed here.
                this.DoingCaseNum = 0;
                this.TotalCaseNum = 0;
            }
            /// <summary>
            /// 用户编号
            /// </summary>
            public int UserID
            {
                get;
                set;
            }
            /// <summary>
            /// 用户名
            /// </summary>
            public string UserName
            {
                get;
                set;
            }
            /// <summary>
            /// 用户登陆名
            /// </summary>
            public string LoginName
            {
                get;
                set;
            }
            /// <summary>
            /// 是否在线标志
            /// </summary>
            public string IsOnline
            {
                get;
                set;
            }
            /// <summary>
            /// 处理中案卷个数
            /// </summary>
            public int DoingCaseNum
            {
                get;
                set;
            }
            /// <summary>
            /// 所办案卷数
            /// </summary>
            public int TotalCaseNum
            {
                get;
                set;
            }
        }
        /// <summary>
        /// 移交类
        /// </summary>
        public class Transfor
        {
            /// <summary>
            /// 工单ID
            /// </summary>
            public int GDID = 0;
            /// <summary>
            /// 当前实例ID
            /// </summary>
            public string curSLRY;

        }
}
