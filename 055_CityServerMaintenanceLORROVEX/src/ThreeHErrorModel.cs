/*
 * Row shape for one interface error entry; ID and 处理结果 start at 0 and all text fields start empty.
 */
namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// 接口错误总览
    /// </summary>
    public class ThreeHErrorModel
    {
        public int ID;
        public string 流程名称;
        public string 节点名称;
        public string 申请号;
        public string 申请人;
        public string 申请时间;
        public string 接口错误录入时间;
        public string 错误原因;
        /// <summary>
        /// 处理结果 is an int code; this class gives no meaning to its values beyond the default 0.
        /// </summary>
        public int 处理结果;

        public ThreeHErrorModel()
        {
            ID = 0;
            流程名称 = "";
            节点名称 = "";
            申请号 = "";
            申请人 = "";
            申请时间 = "";
            接口错误录入时间 = "";
            错误原因 = "";
            处理结果 = 0;
        }
    }
}
