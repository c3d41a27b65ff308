/*
 * Plugs into the case manager as a CaseManagerInjection subclass whose hooks accept without
 * acting. The create hook is empty and the post-insert hook reports success. The two static
 * copy-recipient entry points ignore their inputs and return true.
 */
using TelnoDex;
using CityServer.Services;

namespace CityServer.CaseCenter.Interface
{
    public class CaseInterface : CaseManagerInjection
    {
        public override void AfterCreate(FlowInfoPostParam param)
        {
        }
        public override bool AfterTableInsert(string tableName, string id, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid, out string statusCode, out string errMsg)
        {
            // Both out values are set to empty strings before returning true, so a caller sees
            // success with no status code or message, whatever table, id or node is passed.
            statusCode = "";
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 添加前置抄送人(外部人员新增抄送人时通过url调用该方法)
        /// </summary>
        /// <param name="dllName">DLL名称</param>
        /// <param name="ccInfo">抄送信息</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>是否成功</returns>
        public static bool AddCopyPersonFront(string dllName, Model.CcInfo ccInfo, out string errMsg)
        {
            errMsg = "";
            return true;
        }
        /// <summary>
        /// 添加后置抄送人(外部人员新增抄送人时通过url调用该方法)
        /// </summary>
        /// <param name="dllName">DLL名称</param>
        /// <param name="ccInfo">抄送信息</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>是否成功</returns>
        public static bool AddCopyPersonAfter(string dllName, Model.CcInfo ccInfo, out string errMsg)
        {
            errMsg = "";
            return true;
        }
    }
}
