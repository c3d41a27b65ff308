namespace CityServer.TELBETRA.Model
{
    /// <summary>
    /// 消火栓的地上数量点位model类
    /// </summary>
    public class HydrantNum
    {
        /// <summary>
        /// 井上消火栓数量
        /// </summary>
        public string onhydrant;

        /// <summary>
        /// 井下消火栓数量
        /// </summary>
        public string underhydrant;
    }

}
