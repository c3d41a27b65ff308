namespace CityServer.MelveVel.Model
{
    /// <summary>
    /// 满意度统计结果
    /// </summary>
    public class SatisfactionNum
    {
        /// <summary>
        /// 数量
        /// </summary>
        public int count;
        /// <summary>
        /// 检索到的总数量
        /// </summary>
        public int totalNum;
    }
}
