using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    /// <summary>
    ///     巡检异常信息类
    /// </summary>
    public class PatrolAbnormity
    {
        /// <summary>
        ///     主键
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        ///     巡检人姓名
        /// </summary>
        public string PatrolManName { get; set; }
        /// <summary>
        ///     巡检人部门
        /// </summary>
        public string PatrolDept { get; set; }

        /// <summary>
        ///     异常开始时间
        /// </summary>
        public DateTime? ErrStartTime { get; set; }
        /// <summary>
        ///     异常结束时间
        /// </summary>
        public DateTime? ErrEndTime { get; set; }

        /// <summary>
        ///     异常是否存在
        /// </summary>
        public bool? IsExist { get; set; }
        /// <summary>
        ///     异常地点坐标
        /// </summary>
        public string ErrDetail { get; set; }
        /// <summary>
        ///     异常原因
        /// </summary>
        public string ErrReason { get; set; }
    }
}
