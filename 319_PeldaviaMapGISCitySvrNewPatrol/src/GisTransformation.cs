/*
 * Maps between map coordinates and device coordinates using an origin and a scale per axis: device
 * = (map − origin) × scale, and the reverse divides and adds the origin back. The SetParam
 * overloads set these either directly or by fitting an Envelope into a RectangleF, with or without
 * one shared scale; the Envelope constructor uses the shared-scale fit. The point and sequence
 * overloads of LpToDp and DpToLp all route to the two scalar methods, so every conversion uses the
 * current parameters.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 地图坐标转换
    /// </summary>
    public class GisTransformation
    {
        /// <summary>
        /// The map point that maps to device (0,0).
        /// </summary>
        private Peldavia.MapGISCitySvr.Lawer.Base.MapPoint m_origPoint;

        private double m_scaleX;

        private double m_scaleY;

        private double m_angle;

        /// <summary>
        /// Identity parameters: with origin (0,0) and unit scales, LpToDp returns its input
        /// unchanged.
        /// </summary>
        private GisTransformation()
        {
            this.m_origPoint = new MapPoint(0.0, 0.0);
            this.m_scaleX = 1.0;
            this.m_scaleY = 1.0;
            this.m_angle = 0.0;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="envelope">裁剪地图范围</param>
        /// <param name="deviceRect">显示区域</param>
        public GisTransformation(Envelope envelope, RectangleF deviceRect)
        {
            // Passing true keeps the map's aspect ratio by using one scale for both axes.
            this.SetParam(envelope, deviceRect, true);
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="origX">原点地图坐标X（左上角）</param>
        /// <param name="origY">原点地图坐标Y（左上角）</param>
        /// <param name="scaleX">X方向缩放比例</param>
        /// <param name="scaleY">Y方向缩放比例</param>
        /// <param name="angle">地图旋转角度</param>
        public GisTransformation(double origX, double origY, double scaleX, double scaleY, double angle)
        {
            this.SetParam(origX, origY, scaleX, scaleY, angle);
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="origX">原点地图坐标X（左上角）</param>
        /// <param name="origY">原点地图坐标Y（左上角）</param>
        /// <param name="scaleX">X方向缩放比例</param>
        /// <param name="scaleY">Y方向缩放比例</param>
        /// <param name="angle">地图旋转角度</param>
        public void SetParam(double origX, double origY, double scaleX, double scaleY, double angle)
        {
            this.m_scaleX = scaleX;
            this.m_scaleY = scaleY;
            this.m_origPoint = new Peldavia.MapGISCitySvr.Lawer.Base.MapPoint(origX, origY);
            this.m_angle = angle;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="envelope">边界范围</param>
        /// <param name="deviceRect">设备矩形</param>
        public void SetParam(Envelope envelope, RectangleF deviceRect)
        {
            // Each axis gets its own scale, so the envelope fills the rectangle exactly and shapes
            // stretch when the aspect ratios differ. A 200 by 100 envelope in a 400 by 400
            // rectangle gives scaleX 2 and scaleY 4.
            this.m_scaleX = deviceRect.Width / envelope.Width;
            this.m_scaleY = deviceRect.Height / envelope.Height;
            // The envelope's minimum corner becomes the origin, so it maps to device (0,0).
            this.m_origPoint = new MapPoint(envelope.XMin, envelope.YMin);
            this.m_angle = 0.0;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="envelope">边界范围</param>
        /// <param name="deviceRect">设备矩形</param>
        /// <param name="lockRatio">是否锁定比例</param>
        public void SetParam(Envelope envelope, RectangleF deviceRect, bool lockRatio)
        {
            if (!lockRatio)
            {
                this.SetParam(envelope, deviceRect);
            }
            else
            {
                double scaleX = deviceRect.Width / envelope.Width;
                double scaleY = deviceRect.Height / envelope.Height;
                // The smaller scale keeps the whole envelope inside the rectangle along both axes.
                double scale = Math.Min(scaleX, scaleY);
                MapPoint center = envelope.GetCenter();
                this.m_origPoint = new MapPoint();
                // The origin is set so the envelope center lands at the rectangle center. A 0..200
                // by 0..100 envelope in a 400 by 400 rectangle gives scale 2, center (100, 50) and
                // origin (0, −50). Map Y 0 and 100 then fall at device 100 and 300, leaving 100
                // units empty above and below.
                this.m_origPoint.X = center.X - (double)deviceRect.Width / scale / 2.0;
                this.m_origPoint.Y = center.Y - (double)deviceRect.Height / scale / 2.0;
                this.m_scaleX = scale;
                this.m_scaleY = scale;
                this.m_angle = 0.0;
            }
        }

        /// <summary>
        /// 地图坐标转换到设备坐标
        /// </summary>
        /// <param name="lx">地图坐标X</param>
        /// <param name="ly">地图坐标Y</param>
        /// <param name="dx">对应的设备坐标X</param>
        /// <param name="dy">对应的设备坐标Y</param>
        public void LpToDp(double lx, double ly, out double dx, out double dy)
        {
            // Y is not inverted, so device Y grows as map Y grows.
            dx = (lx - this.m_origPoint.X) * this.m_scaleX;
            dy = (ly - this.m_origPoint.Y) * this.m_scaleY;
        }

        /// <summary>
        /// 地图坐标转换到设备坐标
        /// </summary>
        /// <param name="mapPoint">地图坐标点</param>
        public PointF LpToDp(MapPoint mapPoint)
        {
            double dx, dy;
            LpToDp(mapPoint.X, mapPoint.Y, out dx, out dy);
            // Narrowing to float keeps about seven significant digits, which matters for large
            // projected coordinates.
            return new PointF((float)dx, (float)dy);
        }

        /// <summary>
        /// 地图坐标转换到设备坐标
        /// </summary>
        /// <param name="mapPoints">地图坐标点集</param>
        /// <returns></returns>
        public IEnumerable<PointF> LpToDp(IEnumerable<MapPoint> mapPoints)
        {
            // A null input returns null rather than an empty sequence; DpToLp does the same.
            if (mapPoints == null) return null;
            // Select is lazy: points are converted when the result is enumerated, using the
            // parameters in force at that moment.
            return mapPoints.Select(mapPoint => LpToDp(mapPoint));
        }

        /// <summary>
        /// 设备坐标转换到地图坐标
        /// </summary>
        /// <param name="dx">设备坐标X</param>
        /// <param name="dy">设备坐标Y</param>
        /// <param name="lx">对应的地图坐标X</param>
        /// <param name="ly">对应的地图坐标Y</param>
        public void DpToLp(double dx, double dy, out double lx, out double ly)
        {
            // This is the inverse of the scalar LpToDp. The scales are doubles, so a zero scale
            // gives infinity or NaN rather than an exception.
            lx = dx / this.m_scaleX + this.m_origPoint.X;
            ly = dy / this.m_scaleY + this.m_origPoint.Y;
        }

        /// <summary>
        /// 设备坐标转换到地图坐标
        /// </summary>
        /// <param name="point">设备坐标</param>
        public MapPoint DpToLp(PointF point)
        {
            double lx, ly;
            DpToLp(point.X, point.Y, out lx, out ly);
            return new MapPoint(lx, ly);
        }

        /// <summary>
        /// 设备坐标转换到地图坐标
        /// </summary>
        /// <param name="points">设备坐标点集</param>
        public IEnumerable<MapPoint> DpToLp(IEnumerable<PointF> points)
        {
            if (points == null) return null;
            return points.Select(point => DpToLp(point));
        }
    }
}
