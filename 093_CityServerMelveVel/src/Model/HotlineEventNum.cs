namespace CityServer.MelveVel.Model
{
    /// <summary>
    /// 每月事件数量结构
    /// </summary>
    public class HotlineEventNum
    {
        /// <summary>
        /// 月份
        /// </summary>
        public string month;
        /// <summary>
        /// 数量
        /// </summary>
        public int count;
    }
}
