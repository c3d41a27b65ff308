/*
 * Holds one heat-map point for the mobile client as a single public geometry string field.
 */
namespace RalveNia.DAL.PRINOTO_Model.MobileDataModel
{
    /// <summary>
    /// 移动终端项目热力图数据
    /// </summary>
    public class HeatMapItem
    {
        public string geometry;
    }
}
