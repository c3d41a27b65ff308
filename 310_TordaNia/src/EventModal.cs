/*
 * An event record built from public fields rather than properties. The constructor sets ID to 0
 * and every string field to "".
 */
namespace TordaNia
{
    public class EventModal
    {
        /// <summary>
        /// Because each of the thirteen strings starts as "", callers can read or concatenate any
        /// field without a null check, unless it is later assigned null.
        /// </summary>
        public EventModal()
        {
            ID = 0;
            事件编号 = "";
            事件状态 = "";
            上报站点 = "";
            处理站点 = "";
            上报人名称 = "";
            上报人部门 = "";
            上报时间 = "";
            检漏单位 = "";
            漏水地址 = "";
            漏水区域 = "";
            报漏形式 = "";
            故障类别 = "";
            维修类别 = "";
        }

        public int ID;
        public string 事件编号;
        public string 事件状态;
        public string 上报站点;
        public string 处理站点;
        public string 上报人名称;
        public string 上报人部门;
        public string 上报时间;
        public string 检漏单位;
        public string 漏水地址;
        public string 漏水区域;
        public string 报漏形式;
        public string 故障类别;
        public string 维修类别;
    }
}
