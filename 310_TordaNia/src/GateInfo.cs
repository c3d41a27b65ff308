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
    /// One valve operation on a work order. Nothing is initialized, so unset strings stay null,
    /// unlike the models that start with "".
    /// </summary>
    public class GateInfo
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
        /// 原始单编号
        /// </summary>
        public string 原始单编号 { get; set; }

        /// <summary>
        /// 信息来源
        /// </summary>
        public string 信息来源 { get; set; }

        /// <summary>
        /// 调度日期
        /// </summary>
        public string 派工时间 { get; set; }

        /// <summary>
        /// 反映地址
        /// </summary>
        public string 反映地址 { get; set; }

        /// <summary>
        /// 操作类别
        /// </summary>
        public string 操作类别 { get; set; }

        /// <summary>
        /// 操作人员
        /// </summary>
        public string 操作人员 { get; set; }

        /// <summary>
        /// 操作原因
        /// </summary>
        public string 操作原因 { get; set; }

        /// <summary>
        /// 操作内容
        /// </summary>
        public string 操作内容 { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public string 操作时间 { get; set; }
    }
}
