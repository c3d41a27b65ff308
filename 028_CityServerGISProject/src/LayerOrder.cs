namespace CityServer.GISProject
{
    /// <summary>
    /// Drawing order for the layer with this ID.
    /// </summary>
    public class LayerOrder
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int ID;
        /// <summary>
        /// 次序
        /// </summary>
        public int order;
    }
}
