using TelnoDex;

namespace CityServer.TELRALIA.Model
{
    /// <summary>
    /// 取完修接口返回模型
    /// </summary>
    public class QWXModal
    {
        /// <summary>
        /// 文件案件实体
        /// </summary>
        public EventItem eventInfo;
        /// <summary>
        /// 错误信息
        /// </summary>
        public string errMsg;
    }
}
