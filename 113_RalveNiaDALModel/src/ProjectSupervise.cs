namespace RalveNia.DAL.Model
{
    /// <summary>
    /// Dated supervision diary entry. It carries the same content as SuperviseLog plus an id and a
    /// date.
    /// </summary>
    public class ProjectSupervise
    {
        /// <summary>
        /// 日记ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string PROJECTNAME { get; set; }

        /// <summary>
        /// 项目编号
        /// </summary>
        public string PROJECTNUM { get; set; }

        /// <summary>
        /// 监理日期
        /// </summary>
        public string SUPERVISEDATE { get; set; }

        /// <summary>
        /// 工程进展情况
        /// </summary>
        public string CONSTRUCTINFO { get; set; }
        /// <summary>
        /// 安全文明施工
        /// </summary>
        public string FINISHINFO { get; set; }

        /// <summary>
        /// 进度落后情况
        /// </summary>
        public string TOPLAN { get; set; }

        /// <summary>
        /// 施工照片
        /// </summary>
        public string SCENEPHOTOS { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string REMARK { get; set; }
        /// <summary>
        /// 坐标
        /// </summary>
        public string COOR { get; set; }

        /// <summary>
        /// 工程变更情况
        /// </summary>
        public string CHANGECONTENT { get; set; }

    }
}
