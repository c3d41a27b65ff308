/*
 * Fourteen string properties describe a reported work order, from reportMan and telphone through
 * happenTime, happenAddress and coordinate to acceptMan and accpetMeto. Every value, including
 * times and coordinates, is plain text with no checks of its own.
 */
namespace CitySvr_Biz_MiveLor.Entity
{
    /// <summary>
    /// 和数据库同名的某些字段名可能不合法
    /// </summary>
    public class GDEntity
    {
        public string reportMan { get; set; }
        public string telphone { get; set; }
        public string eventSource { get; set; }
        public string handLevel { get; set; }
        public string reportUnit { get; set; }
        public string reportType { get; set; }
        public string reportContent { get; set; }
        public string reportSource { get; set; }
        public string reportMethod { get; set; }
        public string happenTime { get; set; }
        public string happenAddress { get; set; }
        public string coordinate { get; set; }
        public string acceptMan { get; set; }
        public string accpetMeto { get; set; }
    }
}
