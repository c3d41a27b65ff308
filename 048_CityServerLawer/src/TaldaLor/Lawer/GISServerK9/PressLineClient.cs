using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.PressLine;
namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// GIS水力平差算法
    /// </summary>
    public class PressLineClient : BaseClient
    {
        /// <summary>
        /// GIS水力平差算法
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="port"></param>
        public PressLineClient(string serverIP, int port):base(serverIP,port)
        {
        }
        /// <summary>
        /// GIS水力平差算法
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="port"></param>
        /// <param name="clientIP"></param>
        public PressLineClient(string serverIP, int port,string clientIP)
            : base(serverIP, port,clientIP)
        {
        }
        /// <summary>
        /// 管网水力分析平差接口
        /// </summary>
        public void DrawPressLine()
        {
            
        }
        /// <summary>
        /// 下载管网基本数据
        /// </summary>
        public void G_GetStreamInfo()
        {

        }
    }
}
