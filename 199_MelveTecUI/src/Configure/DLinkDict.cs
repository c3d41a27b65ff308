/*
 * Holds the string keys used to look up configurable page URLs through DynamicLink, as
 * ConstCommonToolURL does. Each value matches its constant's name. Changing a value changes which
 * configured entry the lookup finds.
 */
using System.Web;
using MelveTec.UI.Configure;

namespace MelveTec.UI.Configure
{
    /// <summary>
    /// 动态Url的关键字定义常量
    /// </summary>
    public class DLinkDict
    {
        /// <summary>
        /// 法律链接
        /// </summary>
        public const string LawMainLink = "LawMainLink"; //网站上法律链接
        /// <summary>
        /// 角色用户选择页面链接
        /// </summary>
        public const string RoleUserPicker = "RoleUserPicker"; 
        public const string SubRoleUserPicker = "SubRoleUserPicker"; 
        public const string DictPicker = "DictPicker";
        public const string FilePicker = "FilePicker";
        public const string MultiFilePicker = "MultiFilePicker";
        public const string MessagesSender = "MessagesSender";
        public const string MessageSender = "MessageSender";
        public const string UpdateDBLink = "UpdateDBLink";
        public const string CommonApprovalLink = "CommonApprovalLink";
    }

}
