using NPOI.HSSF.UserModel;
using System.Data.SqlClient;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
using Peldavia_MapGISCitySvr_Edit;
using Peldavia.MapGISCitySvr.Lawer;
using MapGISCitySvr_Patrol_Standard;
using supportcs;
using System.Web.Configuration;

namespace TordaNia
{
    /// <summary>
    /// Leak detection record. Every value except ID is a string, including sizes and quantities, so
    /// numeric use needs parsing.
    /// </summary>
    public class leakDetectInfo
    {
        /// <summary>
        /// 序列ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 工单编号
        /// </summary>
        public string 工单编号 { get; set; }

        /// <summary>
        /// 检漏单位
        /// </summary>
        public string 检漏单位 { get; set; }

        /// <summary>
        /// 定点编号
        /// </summary>
        public string 定点编号 { get; set; }

        /// <summary>
        /// 接单时间
        /// </summary>
        public string 接单时间 { get; set; }

        /// <summary>
        /// 漏水区域
        /// </summary>
        public string 漏水区域 { get; set; }

        /// <summary>
        /// 漏水地址
        /// </summary>
        public string 漏水地址 { get; set; }

        /// <summary>
        /// 派工时间
        /// </summary>
        public string 派工时间 { get; set; }

        /// <summary>
        /// 反馈时间
        /// </summary>
        public string 反馈时间 { get; set; }

        /// <summary>
        /// 管材
        /// </summary>
        public string 管材 { get; set; }

        /// <summary>
        /// 管道口径
        /// </summary>
        public string 管道口径 { get; set; }

        /// <summary>
        /// 反馈结果
        /// </summary>
        public string 反馈结果 { get; set; }

        /// <summary>
        /// 处理结果
        /// </summary>
        public string 处理结果 { get; set; }

        /// <summary>
        /// 漏水原因
        /// </summary>
        public string 漏水原因 { get; set; }

        /// <summary>
        /// 安全负责人
        /// </summary>
        public string 安全负责人 { get; set; }

        /// <summary>
        /// 是否超出保质期
        /// </summary>
        public string 是否超出保质期 { get; set; }

        /// <summary>
        /// 故障类别
        /// </summary>
        public string 故障类别 { get; set; }

        /// <summary>
        /// 维修类别
        /// </summary>
        public string 维修类别 { get; set; }

        /// <summary>
        /// 漏水量
        /// </summary>
        public string 漏水量 { get; set; }
    }
}
