namespace CityServer.MelveVel.Model
{
    /// <summary>
    /// 热线类型数量结构
    /// </summary>
    public class HotlineTypeNum
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        public string name;
        /// <summary>
        /// 数量
        /// </summary>
        public int count;
    }
}
