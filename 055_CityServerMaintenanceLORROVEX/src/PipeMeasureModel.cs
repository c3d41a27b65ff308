/*
 * Record of one pipe measure request with sixteen fields: ID starts at 0 and every other field,
 * including times and phone numbers, is a string set to empty by the constructor.
 */
namespace CityServer.Maintenance.LORROVEX
{
    public class PipeMeasureModel
    {
        public int ID;
        public string 编号;
        public string 受理号;
        public string 提出单位;
        public string 提出人;
        /// <summary>
        /// 录入时间 and 接收时间 are text, so comparing them as times needs parsing first.
        /// </summary>
        public string 录入时间;
        public string 接受部门;
        public string 接收人;
        public string 接收时间;
        public string 工程名称;
        public string 技术员;
        public string 技术员电话;
        public string 施工现场负责人;
        public string 施工现场负责人电话;
        public string 施工单位;
        public string 阀门品牌;
        public PipeMeasureModel()
        {
            ID = 0;
            编号 = "";
            受理号 = "";
            提出单位 = "";
            提出人 = "";
            录入时间 = "";
            接受部门 = "";
            接收人 = "";
            接收时间 = "";
            工程名称 = "";
            技术员 = "";
            技术员电话 = "";
            施工现场负责人 = "";
            施工现场负责人电话 = "";
            施工单位 = "";
            阀门品牌 = "";
        }
    }
}
