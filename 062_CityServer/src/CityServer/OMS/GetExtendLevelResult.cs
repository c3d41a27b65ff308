namespace CityServer.OMS
{
    /// <summary>
    /// GetExtendLevelResult 的摘要说明
    /// </summary>
    public class GetExtendLevelResult:BaseResult
    {
        /// <summary>
        /// 获取扩展级别
        /// </summary>
        public int extendLevel;
    }
}
