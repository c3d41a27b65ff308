/*
 * Reply fields MsgPush deserializes; errcode 0 marks a successful send.
 */
namespace CityServer.Portal
{
    public class WXPushRet
    {
        public int errcode;
        public string errmsg;
        public string msgid;
    }
}
