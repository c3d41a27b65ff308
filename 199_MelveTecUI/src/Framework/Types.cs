/*
 * Declares two enums: WindowModal, the way a new window opens with Null as zero, and ToolsType,
 * numbering helper tools from zero.
 */
namespace MelveTec.UI.Framework
{
    //打开新窗口方式
    public enum WindowModal
    {
        Null = 0,

        Open = 1,

        showModalDialog = 2
    }
    //工具类型
    public enum ToolsType
    {
        UpLoadFile = 0,
        SelectFile = 1,
        SelectMultiFile = 2,
        SelectRoleOrUser = 3,
        SubRoleUserPicker = 4,
        SendMessage = 5,
        SendMessages = 6,
        GetDictionary = 7
    }
}
