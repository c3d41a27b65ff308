namespace CityServer.Portal
{
    /// <summary>
    /// Current resource readings for one server. Every reading starts at 0.0.
    /// </summary>
    public class ServerSource
    {
        public ServerSource() 
        {
            cpu = 0.0;
            storage = 0.0;
            internetIO = 0.0;
            load = 0.0;
            process = 0.0;
            disk = 0.0;

        }

        /// <summary>
        /// CPU
        /// </summary>
        public double cpu { get; set; }
        /// <summary>
        /// 存储
        /// </summary>
        public double storage { get; set; }
        /// <summary>
        /// 网络IO
        /// </summary>
        public double internetIO { get; set; }
        /// <summary>
        /// 负载
        /// </summary>
        public double load { get; set; }
        /// <summary>
        /// 进程
        /// </summary>
        public double process { get; set; }
        /// <summary>
        /// 硬盘
        /// </summary>
        public double disk { get; set; }
    }
}
