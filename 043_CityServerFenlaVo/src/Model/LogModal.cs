/*
 * Holds one log text recorded on the client, as plain data.
 */
namespace CityServer.FenlaVo.Model
{

    public class LogModal
    {
        /// <summary>
        /// 客户端记录的log
        /// </summary>
        public string log;
    }
}
