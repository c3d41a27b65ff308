/*
 * Holds ten string fields for one 受理号 record; the constructor sets every field to an empty string,
 * so a fresh instance never yields null from any of them.
 */
namespace CityServer.Maintenance.LORROVEX
{
    public class CheckModel
    {
        public string 受理号;
        public string 工程名称;
        public string 工程地址;
        public string 核定加压形式;
        public string 设备厂家;
        public string 审核通过时间;
        public string 审核人;
        public string 验收通过时间;
        public string 验收负责人;
        public string 工单编号;
        public CheckModel()
        {
            受理号 = "";
            工程名称 = "";
            工程地址 = "";
            核定加压形式 = "";
            设备厂家 = "";
            审核通过时间 = "";
            审核人 = "";
            验收通过时间 = "";
            验收负责人 = "";
            工单编号 = "";
        }
    }
}
