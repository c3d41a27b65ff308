/*
 * Carries the centre point, scale, server address and content id of one map view as public fields.
 */
namespace GeoIntelligenceServer.ImsBaseOper
{
    /// <summary>
    /// 弹出矢量地图注记视图
    /// </summary>
    public class CITSMLMapPara
    {
        public string CenterPoint; //地图中心点
        public double Scale;       //比例尺
        public string MapURL;      //智能地图服务器地址
        public string ContentId;   //内容ID，磁贴中心点为：CenterPoint:$lng,$lat;
    }
}
