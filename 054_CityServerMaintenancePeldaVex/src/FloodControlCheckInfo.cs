/*
 * Holds one row of the flood-control work-check table as six string fields. The constructor sets
 * each field to an empty string, so none starts as null.
 */
namespace CityServer.Maintenance.PeldaVex
{   
    /// <summary>
    /// 防汛工作检查表
    /// </summary>
    public class FloodControlCheckInfo
    {
        public FloodControlCheckInfo()
        {
            任务名称 = "";
            任务详情 = "";
            下达时间 = "";
            完成情况 = "";
            完成时间 = "";
            备注 = "";
        }
        public string 任务名称;
        public string 任务详情;
        public string 下达时间;
        public string 完成情况;
        public string 完成时间;
        public string 备注;
    }
}
