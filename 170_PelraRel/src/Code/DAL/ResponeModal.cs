/*
 * Result record: a return code, a message batch number and a success flag.
 */
namespace PelraRel.Code.DAL
{
    public class ResponeModal
    {
        public string rspcod;//返回码
        public string mgsGroup;//消息批次号: 表示此次短信任务的唯一标识；每个账户下该批次号不唯一，请添加账号作为标识
        public bool success;
    }
}
