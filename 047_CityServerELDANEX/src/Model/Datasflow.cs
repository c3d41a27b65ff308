/*
 * One procedure step of a case. AfterFinish fills it with a 1-based index and a 办理状态 label derived
 * from 移交方向, then serializes it as a report table row.
 */
namespace CityServer.ELDANEX.Model
{
    /// <summary>
    /// 流程办理记录
    /// </summary>
    public class Datasflow
    {
        public int index { get; set; }

        public string 步骤名称 { get; set; }

        public string 承办人 { get; set; }

        public string 承办部门 { get; set; }

        public string 办理状态 { get; set; }

        public string 承办时间 { get; set; }

        public string 办完时间 { get; set; }

        public string 处理时长 { get; set; }

        public string 交办意见 { get; set; }

        public int 移交方向 { get; set; }
    }
}
