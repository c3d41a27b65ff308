/*
 * Exposes the URLs of the shared picker and message-sending pages as static properties. Each
 * property looks up DynamicLink.Instance with the matching DLinkDict key. Nothing is cached, so
 * every read goes back through that lookup.
 */
using MelveTec.UI.Configure;

namespace MelveTec.UI.Configure
{
    public class ConstCommonToolURL
    {
        public static string RoleUserPicker { get { return DynamicLink.Instance[DLinkDict.RoleUserPicker]; } }
        public static string SubRoleUserPicker { get { return DynamicLink.Instance[DLinkDict.SubRoleUserPicker]; } }
        public static string DictPicker { get { return DynamicLink.Instance[DLinkDict.DictPicker]; } }
        public static string FilePicker { get { return DynamicLink.Instance[DLinkDict.FilePicker]; } }
        public static string MultiFilePicker { get { return DynamicLink.Instance[DLinkDict.MultiFilePicker]; } }
        public static string MessageSender
        {
            get { return DynamicLink.Instance[DLinkDict.MessageSender]; }
        }
        public static string MessagesSender
        {
            get { return DynamicLink.Instance[DLinkDict.MessagesSender]; }
        }
    }
}
