/*
 * Maps between geographic coordinates and device coordinates using an origin and a scale for each
 * axis. The constructors and SetParam overloads only set those fields. LpToDp computes (l -
 * origin) * scale, and DpToLp inverts it with d / scale + origin, so a point round-trips apart
 * from float rounding in the PointF overloads. The stored angle is used by neither direction, and
 * no axis is flipped, so device y grows with geographic y.
 */
using System;
using System.Runtime.CompilerServices;
using CityServer.DataTypes;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace CityServer.Lawer.GISServer10
{
    /// <summary>
    /// 坐标装换工具
    /// </summary>
    public class GisTransformation
    {
        // 显示对象左上角图形地理坐标
        MapPoint m_origPoint;

        // 图形地理坐标到设备坐标的比例系数
        double m_scaleX;
        // 图形地理坐标到设备坐标的比例系数
        double m_scaleY;
        // 图形坐标到设备坐标的旋转角（暂不实现）
        double m_angle;

        /// <summary>
        /// 默认构造函数：图形地理坐标（0，0）到设备坐标（0，0），比例尺为1：1，未旋转
        /// </summary>
        private GisTransformation()
        {
            // This gives the identity mapping.
            m_origPoint = new MapPoint() { x = 0, y = 0 };
            m_scaleX = 1;
            m_scaleY = 1;
            m_angle = 0;
        }

        /// <summary>
        /// 根据当前视窗1：1显示地理范围和设备坐标系决定比例尺(该比例保证完全显示范围)
        /// </summary>
        /// <param name="envelope">当前视窗1：1显示的地理范围</param>
        /// <param name="deviceRect">设备显示范围</param>
        public GisTransformation(Extent envelope, RectangleF deviceRect)
        {
            // The ratio is locked, so both axes share one scale and the extent is not distorted.
            SetParam(envelope, deviceRect, true);
        }

        /// <summary>
        /// 使用每个参数初始化
        /// </summary>
        /// <param name="origX">图形地理坐标X</param>
        /// <param name="origY">图形地理坐标Y</param>
        /// <param name="scaleX">到设备坐标X的比例系数</param>
        /// <param name="scaleY">到设备坐标Y的比例系数</param>
        /// <param name="angle">到设备坐标的旋转角（暂不实现）</param>
        public GisTransformation(double origX, double origY, double scaleX, double scaleY, double angle)
        {
            SetParam(origX, origY, scaleX, scaleY, angle);
        }

        /// <summary>
        /// 使用参数初始化
        /// </summary>
        /// <param name="origX">图形地理坐标X</param>
        /// <param name="origY">图形地理坐标Y</param>
        /// <param name="scaleX">到设备坐标X的比例系数</param>
        /// <param name="scaleY">到设备坐标Y的比例系数</param>
        /// <param name="angle">到设备坐标的旋转角（暂不实现）</param>
        public void SetParam(double origX, double origY, double scaleX, double scaleY, double angle)
        {

            m_scaleX = scaleX;
            m_scaleY = scaleY;
            m_origPoint = new MapPoint() { x = origX, y = origY };
            m_angle = angle;
        }

        /// <summary>
        /// 更改为当前视窗1：1显示地理范围和设备坐标系决定比例尺(该比例保证完全显示范围)
        /// </summary>
        /// <param name="envelope">当前视窗1：1实际显示的地理范围</param>
        /// <param name="deviceRect">设备显示范围</param>
        public void SetParam(Extent envelope, RectangleF deviceRect)
        {
            // Separate scales stretch the extent to fill the rectangle exactly. A zero-width or
            // zero-height extent divides by zero in double arithmetic, which yields infinity or
            // NaN rather than an exception.
            m_scaleX = deviceRect.Width / (envelope.xmax - envelope.xmin);
            m_scaleY = deviceRect.Height / (envelope.ymax - envelope.ymin);
            m_origPoint = new MapPoint() { x = envelope.xmin, y = envelope.ymin };
            m_angle = 0;
        }

        /// <summary>
        /// 更改为当前视窗1：1显示地理范围和设备坐标系决定比例尺（是否锁定比例）
        /// </summary>
        /// <param name="envelope">当前视窗1：1实际显示的地理范围</param>
        /// <param name="deviceRect">设备显示范围</param>
        /// <param name="lockRatio">是否锁定X，Y方向的比例系数</param>
        public void SetParam(Extent envelope, RectangleF deviceRect, bool lockRatio)
        {
            if (!lockRatio)
            {
                SetParam(envelope, deviceRect);
            }
            else
            {
                double scaleX = deviceRect.Width / (envelope.xmax - envelope.xmin);
                double scaleY = deviceRect.Height / (envelope.ymax - envelope.ymin);

                // The smaller scale makes the whole extent fit. For example, a 100×50 extent in a
                // 400×400 rectangle gives scaleX 4 and scaleY 8, so the scale is 4. The origin is
                // then set back from the centre by half the visible span (400/4/2 = 50), which
                // centres the extent on the device.
                double scale = Math.Min(scaleX, scaleY);

                MapPoint center = envelope.center();

                m_origPoint = new MapPoint();
                m_origPoint.x = (center.x - deviceRect.Width / scale / 2);
                m_origPoint.y = (center.y - deviceRect.Height / scale / 2);

                m_scaleX = scale;
                m_scaleY = scale;
                m_angle = 0;
            }
        }

        /// <summary>
        /// 地理坐标转换成设备坐标
        /// </summary>
        /// <param name="lx">地理坐标X</param>
        /// <param name="ly">地理坐标Y</param>
        /// <param name="dx">设备返回设备坐标X</param>
        /// <param name="dy">设备返回设备坐标Y</param>
        public void LpToDp(double lx, double ly, out double dx, out double dy)
        {
            // For example, with origin (10,20) and scale 2, the point (15,25) maps to (10,10).
            dx = (lx - m_origPoint.x) * m_scaleX;
            dy = (ly - m_origPoint.y) * m_scaleY;
        }

        /// <summary>
        /// 地理坐标点转换成设备坐标点
        /// </summary>
        /// <param name="mapPoint">MapPoint结构体对象（地理坐标）</param>
        /// <returns>设备坐标点</returns>
        public PointF LpToDp(MapPoint mapPoint)
        {
            double x, y;
            LpToDp(mapPoint.x, mapPoint.y, out x, out y);
            // Narrowing to float can lose precision for large coordinates.
            return new PointF((float)x, (float)y);
        }

        /// <summary>
        /// 地理坐标点集合转换成设备坐标点集合
        /// </summary>
        /// <param name="mapPoints">MapPoint集合（地理坐标）</param>
        /// <returns>设备坐标点集合IEnumerable</returns>
        public IEnumerable<PointF> LpToDp(IEnumerable<MapPoint> mapPoints)
        {
            if (mapPoints == null)
                return null;
            // Select is lazy, so points are converted when the result is enumerated, using
            // whatever parameters are set at that time.
            return mapPoints.Select(mapPoint => LpToDp(mapPoint));
        }

        /// <summary>
        /// 设备坐标转换成地理坐标
        /// </summary>
        /// <param name="dx">设备坐标X</param>
        /// <param name="dy">设备坐标Y</param>
        /// <param name="lx">地理坐标X</param>
        /// <param name="ly">地理坐标Y</param>
        public void DpToLp(double dx, double dy, out double lx, out double ly)
        {
            // This is the exact inverse of LpToDp. With the same parameters, (10,10) maps back to
            // (15,25).
            lx = dx / m_scaleX + m_origPoint.x;
            ly = dy / m_scaleY + m_origPoint.y;
        }

        /// <summary>
        /// 设备坐标点转换成地理坐标点
        /// </summary>
        /// <param name="point">设备坐标点</param>
        /// <returns>MapPoint结构体对象（地理坐标）</returns>
        public MapPoint DpToLp(PointF point)
        {
            double x, y;
            DpToLp(point.X, point.Y, out x, out y);
            return new MapPoint() { x = x, y = y };
        }

        /// <summary>
        /// 设备坐标点集合转换成地理坐标点集合
        /// </summary>
        /// <param name="points">设备坐标点集合</param>
        /// <returns>MapPoint集合（地理坐标）对象IEnumerable</returns>
        public IEnumerable<MapPoint> DpToLp(IEnumerable<PointF> points)
        {
            if (points == null)
                return null;
            // This is lazy as well, so a SetParam call before enumeration changes the results.
            return points.Select(point => DpToLp(point));
        }
    }
}
