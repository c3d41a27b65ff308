namespace CityServer.OMS
{
    /// <summary>
    /// DataValidItem 的摘要说明
    /// </summary>
    public class DataValidItem
    {
        /// <summary>
        /// 有效性 值
        /// </summary>
        public string content;

        /// <summary>
        /// 有效性 显示          
        /// </summary>        
        public string state;
    }
}
