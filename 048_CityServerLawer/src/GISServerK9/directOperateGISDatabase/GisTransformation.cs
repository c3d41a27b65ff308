/*
 * Converts between map coordinates and device coordinates using an origin and separate X and Y
 * scales: device = (map − origin) × scale, and map = device / scale + origin. The parameters are
 * either given directly or derived by fitting a map extent into a device rectangle, optionally
 * with one shared scale and the extent centered. Both axes grow in the same direction on each
 * side, with no flip of Y, and the conversions use only the origin and the two scales.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace CityServer.Lawer.GISServerK9.directOperateGISDatabase
{
    public class GisTransformation
    {
        private CityServer.DataTypes.MapPoint m_origPoint;//原始点坐标
        //变形参数
        private double m_scaleX;//X缩放系数
        private double m_scaleY;//Y缩放系数
        private double m_angle;//旋转角度

        #region//构造函数
        /// <summary>
        /// Identity parameters: origin (0,0) and scale 1 on both axes.
        /// </summary>
        private GisTransformation()
        {
            //变形参数
            m_origPoint = new CityServer.DataTypes.MapPoint() { x = 0d, y = 0d };
            //缩放系数置为1
            m_scaleX = 1.0;
            m_scaleY = 1.0;
            //角度设置为0
            m_angle = 0.0;
        }
        /// <summary>
        /// 转换变形参数，保持横纵比例一致
        /// </summary>
        /// <param name="envelope">客户窗口</param>
        /// <param name="deviceRect">图形窗口</param>
        public GisTransformation(CityServer.DataTypes.Extent envelope, RectangleF deviceRect)
        {
            // This constructor always uses the fit that keeps one scale for both axes.
            SetParam(envelope, deviceRect, true);
        }
        public GisTransformation(double origX, double origY, double scaleX, double scaleY, double angle)
        {
            SetParam(origX, origY, scaleX, scaleY, angle);
        }
        #endregion
        #region//设置变形参数
        /// <summary>
        /// 设置变换参数
        /// </summary>
        /// <param name="origX">原点在X轴的坐</param>
        /// <param name="origY">原点在Y轴的坐</param>
        /// <param name="scaleX">在X方向的缩放系数</param>
        /// <param name="scaleY">在Y方向的缩放系数</param>
        /// <param name="angle">旋转角度</param>
        public void SetParam(double origX, double origY, double scaleX, double scaleY, double angle)
        {
            m_scaleX = scaleX; m_scaleY = scaleY;
            m_origPoint = new CityServer.DataTypes.MapPoint() { x = origX, y = origY };
            m_angle = angle;
        }

        /// <summary>
        ///转换参数，X、Y方向分别缩放
        /// </summary>
        /// <param name="envelope">客户窗口</param>
        /// <param name="deviceRect">图形窗口</param>
        public void SetParam(CityServer.DataTypes.Extent envelope, RectangleF deviceRect)
        {
            // The scale is device units per map unit; for example, an x extent from 100 to 300 in
            // a 400-wide rectangle gives 2. The extent's lower-left corner becomes the origin. A
            // zero-width or zero-height extent gives an infinite or NaN scale.
            m_scaleX = deviceRect.Width / (envelope.xmax - envelope.xmin);
            m_scaleY = deviceRect.Height / (envelope.ymax - envelope.ymin);
            m_origPoint = new CityServer.DataTypes.MapPoint() { x = envelope.xmin, y = envelope.ymin };
            m_angle = 0.0;

        }
        /// <summary>
        /// 转换参数，lockRatio为真时横纵取相同的缩放系数并以范围中心对齐
        /// </summary>
        /// <param name="envelope"></param>
        /// <param name="deviceRect"></param>
        /// <param name="lockRatio"></param>
        public void SetParam(CityServer.DataTypes.Extent envelope, RectangleF deviceRect, bool lockRatio)
        {
            if (lockRatio == false)
            {
                SetParam(envelope, deviceRect);
            }
            else
            {
                double xResSize = deviceRect.Width / (envelope.xmax - envelope.xmin);
                double yResSize = deviceRect.Height / (envelope.ymax - envelope.ymin);
                // The smaller scale lets the whole extent fit, and the origin is set so the extent
                // center lands mid-rectangle. For example, extent 0..200 by 0..100 in a 400×400
                // rectangle gives scales 2 and 4, min 2, center (100,50) and origin (0,-50), so
                // the visible y range is -50..150.
                double min = Math.Min(xResSize, yResSize);
                CityServer.DataTypes.MapPoint c = envelope.center();
                m_origPoint = new CityServer.DataTypes.MapPoint();
                m_origPoint.x = c.x - deviceRect.Width / min / 2;
                m_origPoint.y = c.y - deviceRect.Height / min / 2;
                m_scaleX = min;
                m_scaleY = min;
                m_angle = 0.0;//去掉旋转
            }
        }
        #endregion

        #region//物理坐标与客户坐标相互之间的转换
        /// <summary>
        /// 物理坐标转换为设备坐标
        /// </summary>
        /// <param name="lx"></param>
        /// <param name="ly"></param>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        public void LpToDp(double lx, double ly, out double dx, out double dy)
        {
            // For example, origin x 100 with scale 2 maps x 150 to 100.
            dx = (lx - m_origPoint.x) * m_scaleX;
            dy = (ly - m_origPoint.y) * m_scaleY;
        }
        /// <summary>
        /// 物理坐标转换为设备坐标
        /// </summary>
        /// <param name="mapPoint"></param>
        /// <returns></returns>
        public PointF LpToDp(CityServer.DataTypes.MapPoint mapPoint)
        {
            double dx, dy;
            LpToDp(mapPoint.x, mapPoint.y, out dx, out dy);
            // Narrowed to float for drawing, so very large device values lose precision.
            return new PointF((float)dx, (float)dy);
        }
        /// <summary>
        /// 批量将物理坐标转换为设备坐标
        /// </summary>
        /// <param name="mapPoints"></param>
        /// <returns></returns>
        public IEnumerable<PointF> LpToDp(IEnumerable<CityServer.DataTypes.MapPoint> mapPoints)
        {
            if (mapPoints == null)
                return null;
            // The query is deferred, so points are converted when enumerated, using the parameters
            // current at that time.
            return from mapPoint in mapPoints select LpToDp(mapPoint);
        }
        #endregion

        #region//设备坐标与物理坐标之间的转换
        /// <summary>
        /// 转换为物理的坐标
        /// </summary>
        /// <param name="dx"></param>
        /// <param name="dy"></param>
        /// <param name="lx"></param>
        /// <param name="ly"></param>
        public void DpToLp(double dx, double dy, out double lx, out double ly)
        {
            // Inverse of LpToDp: with scale 2 and origin 100, dx 100 gives 150. A zero scale gives
            // infinity.
            lx = dx / m_scaleX + m_origPoint.x; //设备坐标到物理坐标的转换
            ly = dy / m_scaleY + m_origPoint.y;
        }

        /// <summary>
        /// 设备坐标转换为物理坐标
        /// </summary>
        /// <param name="point">设备坐标点</param>
        /// <returns>返回物理坐标</returns>
        public CityServer.DataTypes.MapPoint DpToLp(PointF point)
        {
            double lx, ly;
            DpToLp(point.X, point.Y, out lx, out ly);
            return new CityServer.DataTypes.MapPoint() { x = lx, y = ly };
        }
        /// <summary>
        /// 批量将设备坐标转换为物理坐标
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public IEnumerable<CityServer.DataTypes.MapPoint> DpToLp(IEnumerable<PointF> points)
        {
            if (points == null)
                return null;
            // Also deferred, so conversion happens at enumeration with the parameters then
            // current.
            return from point in points select DpToLp(point);
        }
        #endregion
    }
}
