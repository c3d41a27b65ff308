/// <summary>
/// 联系人信息
/// </summary>
namespace RalveNia.DAL.Common_Model.Security
{
        public class UserContactInfo
        {
            /// <summary>
            /// Defaults are UserID -1, empty names and IsOnline "0"; IsOnline is a string, so
            /// callers compare text rather than a bool.
            /// </summary>
            public UserContactInfo()
            {
                this.UserID = -1;
                this.UserName = "";
                this.LoginName = "";
                this.IsOnline = "0";
            }
            public int UserID { get; set; }
            public string UserName { get; set; }
            public string LoginName { get; set; }
            public string IsOnline { get; set; }
        }
}
