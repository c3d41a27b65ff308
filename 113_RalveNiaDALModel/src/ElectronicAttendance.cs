namespace RalveNia.DAL.Model
{
    /// <summary>
    /// Attendance sign record. It has no serialization attributes.
    /// </summary>
    public class ElectronicAttendance
    {
        /// <summary>
        /// 账号ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string USERID { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string USERNAME { get; set; }

        /// <summary>
        /// 项目编号
        /// </summary>
        public string PROJECTNUM { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string PROJECTNAME { get; set; }

        /// <summary>
        /// 施工现场照片，照片在服务器上的保存地址，多个用逗号分开
        /// </summary>
        public string SCENEPHOTOS { get; set; }

        /// <summary>
        /// 上下班时间
        /// </summary>
        public string SIGNTIME { get; set; }

        /// <summary>
        /// 签到类型
        /// </summary>
        public string SIGNTYPE { get; set; }

        /// <summary>
        /// 在外时间段
        /// </summary>
        public string TIMESPAN { get; set; }

        /// <summary>
        /// 定位坐标
        /// </summary>
        public string COOR { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string REMARK { get; set; }
    }
}
