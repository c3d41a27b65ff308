/*
 * Base reply shape with status and message, which keep language defaults 0 and null.
 */
namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// 热线访问 基础实体
    /// </summary>
    public class HotLineBase
    {
        public int status;
        public string message;

        public HotLineBase()
        {
        }
    }
}
