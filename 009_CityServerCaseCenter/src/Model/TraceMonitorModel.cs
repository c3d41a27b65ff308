using System;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace CityServer.CaseCenter.Model
{
    /// <summary>
    /// 轨迹防控设置
    /// </summary>
    public class TraceFence
    {
        /// <summary>
        /// 自动编号
        /// </summary>
        public int fenceId;
        /// <summary>
        /// 对应的任务编码
        /// </summary>
        public string taskCode;
        /// <summary>
        /// GIS上画的多边形区域，经纬度
        /// </summary>
        public string area;
        /// <summary>
        /// 创建此围栏的管理人员id
        /// </summary>
        public int userId;
        /// <summary>
        /// 0:未激活 1：已激活
        /// </summary>
        public int isActive;
        /// <summary>
        /// 0：未删除  1：已删除
        /// </summary>
        public int isDelete;
        /// <summary>
        /// 区域经纬度获取
        /// </summary>
        public MapPoint[][] areaPoints;
        /// <summary>
        /// 许多点的最小外接矩形
        /// </summary>
        public Rect[] areaInBoundRect;

    }

    /// <summary>
    /// (x1, y1) is the lower corner and (x2, y2) the upper one; the test fails for every point if
    /// they are swapped.
    /// </summary>
    public class Rect
    {
        public double x1;
        public double y1;
        public double x2;
        public double y2;
        /// <summary>
        /// 点是否在矩形内
        /// </summary>
        /// <param name="point">点</param>
        /// <param name="rect">矩形</param>
        /// <returns>点在矩形内返回true</returns>
        public static bool isDotInRect(MapPoint point, Rect rect)
        {
            // Edges count as inside, e.g. with x1=0 and x2=10 a point at X=10 is inside.
            return point.X >= rect.x1 && point.X <= rect.x2 && point.Y >= rect.y1 && point.Y <= rect.y2;
        }
    }
    /// <summary>
    /// Pairs a position with when it was reached, so time in a fence can be worked out from
    /// successive points.
    /// </summary>
    public class ArrivedPoint
    {
        /// <summary>
        /// 人员到达点
        /// </summary>
        public MapPoint point;
        /// <summary>
        /// 人员到达时间
        /// </summary>
        public DateTime time;
    }

    /// <summary>
    /// 轨迹防控围栏当日记录
    /// </summary>
    public class FenceTraceDayRecord
    {
        /// <summary>
        /// 自动编号
        /// </summary>
        public int recordId;
        /// <summary>
        /// 围栏编码
        /// </summary>
        public int fenceId;
        /// <summary>
        /// 用户首次到达时间
        /// </summary>
        public string firstArriveTime;
        /// <summary>
        /// 用户上次的离开时间
        /// </summary>
        public string lastLeaveTime;
        /// <summary>
        /// 停留时间
        /// </summary>
        public double sumTimeInFence;
        /// <summary>
        /// 移动距离
        /// </summary>
        public double sumDistanceInFence;
        /// <summary>
        /// 天
        /// </summary>
        public string recordDate;
    }
}
