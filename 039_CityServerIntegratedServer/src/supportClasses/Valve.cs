using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// 阀门数据对象
    /// </summary>
    public class Valve
    {
        /// <summary>
        /// 阀门编号
        /// </summary>
        public string code;
        /// <summary>
        /// 模拟编号
        /// </summary>
        public string simCode;
        /// <summary>
        /// 阀门名称
        /// </summary>
        public string name;
        /// <summary>
        /// 状态值
        /// </summary>
        public int value;
        /// <summary>
        /// 时间
        /// </summary>
        public string time;
        /// <summary>
        /// x坐标
        /// </summary>
        public double x;
        /// <summary>
        /// y坐标
        /// </summary>
        public double y;
        /// <summary>
        /// 阀门类型（阀门井，消火栓）
        /// </summary>
        public string type;
        /// <summary>
        /// 所属区域
        /// </summary>
        public string area;
        /// <summary>
        /// 当前操作状态：关，开
        /// </summary>
        public string operStatus;
        /// <summary>
        /// 上次操作时间
        /// </summary>
        public string lastOpertime;
        /// <summary>
        /// 下次命令状态：开，关
        /// </summary>
        public string destinationCommand;
        /// <summary>
        /// 当前操作进度
        /// </summary>
        public string progress;
    }
}
