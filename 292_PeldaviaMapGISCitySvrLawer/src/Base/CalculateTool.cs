/*
 * Plane-geometry helpers working on MapPoint X/Y values: distances and direction angles,
 * perpendicular feet, line, segment, ray and circle crossings, parallel offsets of segments and
 * polylines, fillet and tangent arcs, regular polygons, arc sampling, point-in-polygon tests and a
 * polygon intersection builder, plus two calendar helpers. All methods are static and keep no
 * state beyond the class constants; most return a short status and hand their geometry back
 * through out parameters, so a caller checks the status before using the outputs. Higher routines
 * are layered on a few primitives: CalClockWise gives the side of a point, CalGetVerFoot the
 * perpendicular foot, CalLinAng and CalLinAng1 direction angles, and CalCrossDotLinAndLin1 line
 * crossings. The polyline offsets chain CalAngBisectorLin1, CalParallelLinCrossDot and
 * CalVerLinCrossDot, while CalInPolygonInPolygon stitches edge pieces found with CalIsDotinPolygon
 * and CalCrossDotSubLin.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldavia.MapGISCitySvr.Lawer.Base
{
    /// <summary>
    /// Holds only constants and static methods; the constants are protected, so a derived class can
    /// reuse the same tolerances.
    /// </summary>
    public class CalculateTool
    {
        /// <summary>
        /// PI comes from a float literal widened to double, so it differs from Math.PI after about
        /// the seventh digit; the full-turn sums and PI folds in this class use this value.
        /// </summary>
        protected const double PI = 3.1415927f;
        /// <summary>
        /// MIN_DOUBLE and MAX_DOUBLE are the extremes of the double range; MAX_DOUBLE seeds the
        /// running minimum in the nearest-segment and nearest-vertex searches and is the slope
        /// value given to a vertical line in CalIsLinCross.
        /// </summary>
        protected const double MIN_DOUBLE = (double)(-1.7976931348623157e308);
        protected const double MAX_DOUBLE = (double)(1.7976931348623157e308);
        /// <summary>
        /// ZERO_FLOAT is the tiny tolerance used to treat lengths, squared lengths and unit-vector
        /// components as zero, for example to reject coincident endpoints before dividing by a
        /// length.
        /// </summary>
        protected const double ZERO_FLOAT = (double)(1.401298e-45);
        /// <summary>
        /// MIN_DOUBLE_DIST is the coordinate tolerance for equal X or Y values: it decides when a
        /// segment is handled as vertical or horizontal and when a discriminant or slope difference
        /// counts as zero.
        /// </summary>
        protected const double MIN_DOUBLE_DIST = (double)(0.00000000999999993922529);
        /// <summary>
        /// MIN_VALUE_SPEC bounds the cross product in CalClockWise, so points within it of a line
        /// count as collinear, and bounds the determinant in CalTriangleCenter.
        /// </summary>
        protected const double MIN_VALUE_SPEC = (double)(0.000001);
        /// <summary>
        /// Returns the squared distance when flag is false and the true distance when it is true;
        /// the squared form avoids a square root when only comparisons are needed. Example: (0,0)
        /// and (3,4) give 25 or 5.
        /// </summary>
        public static double CalDisfPnttoPnt(MapPoint fxy, MapPoint fxy1, bool flag)
        {
            double fDis = 0;
            fDis = (fxy.X - fxy1.X) * (fxy.X - fxy1.X) + (fxy.Y - fxy1.Y) * (fxy.Y - fxy1.Y);
            if (flag == false)
                return fDis;
            else
                return System.Math.Sqrt(fDis);
        }
        /// <summary>
        /// Builds a five-point arrow outline for the segment inDots[0] to inDots[1] with barbs at
        /// inDots[1], ordered start, tip, barb, tip, barb, so drawing the points in order traces
        /// the shaft and both barbs. Barb length is the segment length divided by 15. Fewer than
        /// two points return 0 with OutDots allocated but its elements unset.
        /// </summary>
        public static short CalGetDotOfSingleArrowLin(MapPoint[] inDots, out MapPoint[] OutDots)//单侧箭头
        {
            OutDots = new MapPoint[5];
            double ang = 0;
            if (null == inDots || inDots.Length < 2)
            {
                return 0;
            }
            MapPoint tDot = new MapPoint();
            MapPoint ddot = new MapPoint();

            double fR = 0;
            //取得线起点坐标于tDot
            tDot = inDots[0].Clone();
            // The first two input points are swapped in place so that CalGetAngleDot, which
            // measures from Lindat[0], starts at the tip and aims back along the shaft; the swap
            // is undone before returning.
            inDots[0] = inDots[1].Clone();
            inDots[1] = tDot.Clone();

            // fR is the shaft length; fR / 15 is the barb length, so a 30-unit shaft gives barbs
            // of 2.
            fR = System.Math.Sqrt((inDots[1].X - inDots[0].X) * (inDots[1].X - inDots[0].X) + (inDots[1].Y - inDots[0].Y) * (inDots[1].Y - inDots[0].Y));
            OutDots[0] = inDots[1].Clone();
            OutDots[1] = inDots[0].Clone();
            // 准备箭头的几个点
            ang = 0.2617993950843811;
            // 逆时针旋转15度
            CalGetAngleDot(inDots, ang, fR / 15, 0, out ddot);
            // With inDots (0,0),(30,0) the first barb end lands near (28.07,-0.52) and the second,
            // built with the mirrored angle below, near (28.07,0.52), one on each side of the tip
            // (30,0).
            OutDots[2] = new MapPoint();
            OutDots[2].X = ddot.X;
            OutDots[2].Y = ddot.Y;
            OutDots[3] = inDots[0].Clone();
            // 顺时针旋转15度
            ang = 6.021386086940765;
            CalGetAngleDot(inDots, ang, fR / 15, 0, out ddot);
            OutDots[4] = new MapPoint();
            OutDots[4].X = ddot.X;
            OutDots[4].Y = ddot.Y;
            // Undo the earlier swap so the caller's array is back in its original order.
            tDot = inDots[0].Clone();
            inDots[0] = inDots[1].Clone();
            inDots[1] = tDot.Clone();
            return 1;
        }

        /// <summary>
        /// Same barb construction as CalGetDotOfSingleArrowLin but returns only barb, tip, barb,
        /// with the barb angle taken from ang; the second barb uses 2 * PI - fang so both barbs
        /// lean back symmetrically about the shaft. Barb length is again the segment length over
        /// 15.
        /// </summary>
        public static short CalLinArrow(MapPoint[] inDots, double ang, out MapPoint[] OutDots)//单侧箭头
        {
            OutDots = new MapPoint[3];

            if (null == inDots || inDots.Length < 2)
            {
                return 0;
            }
            MapPoint tDot = new MapPoint();
            MapPoint ddot = new MapPoint();

            double fR = 0;
            //取得线起点坐标于tDot
            tDot = inDots[0].Clone();
            inDots[0] = inDots[1].Clone();
            inDots[1] = tDot.Clone();

            double fang;
            if (ang <= CalculateTool.MIN_DOUBLE)
                fang = 0.2617993950843811;
            else
                fang = ang;
            // 逆时针旋转 fang 度
            fR = System.Math.Sqrt((inDots[1].X - inDots[0].X) * (inDots[1].X - inDots[0].X) + (inDots[1].Y - inDots[0].Y) * (inDots[1].Y - inDots[0].Y));
            CalGetAngleDot(inDots, fang, fR / 15, 0, out ddot);
            OutDots[0] = new MapPoint();
            OutDots[0].X = ddot.X;
            OutDots[0].Y = ddot.Y;
            OutDots[1] = inDots[0].Clone();
            // 顺时针旋转同样的角
            CalGetAngleDot(inDots, 2 * PI - fang, fR / 15, 0, out ddot);
            OutDots[2] = new MapPoint();
            OutDots[2].X = ddot.X;
            OutDots[2].Y = ddot.Y;
            // Undo the earlier swap so the caller's array is back in its original order.
            tDot = inDots[0].Clone();
            inDots[0] = inDots[1].Clone();
            inDots[1] = tDot.Clone();
            return 1;
        }
        // 计算坐标外推点
        public static short CalGetAngleDot(MapPoint[] Lindat, double inAngle,
                                          double inLen, short iPos,
                                          out MapPoint bkDot)//计算与Lindat[0]外推inLen，角度inAngle的点rDot
        {
            // Returns Lindat[iPos] offset by inLen along the heading from Lindat[0] toward
            // Lindat[1], rotated counterclockwise by inAngle radians. Fewer than two points or an
            // iPos outside 0 to 2 return 0 with bkDot left as the empty point.
            bkDot = new MapPoint();
            if (null == Lindat || Lindat.Length < 2)
                return 0;
            if (null == Lindat || Lindat.Length < 1)
                return 0;
            if (iPos > 2 ||
                iPos < 0)
                return 0;

            double f;
            // CalLinAng only gives the direction modulo PI, in [-PI/2, PI/2]; the branches below
            // add or subtract PI when Lindat[1] lies left of Lindat[0], turning it into the
            // heading from Lindat[0] to Lindat[1]. Example: (0,0) to (-1,1) gives -PI/4 from
            // CalLinAng, shifted to 3*PI/4.
            CalLinAng(Lindat[0].Clone(), Lindat[1].Clone(), out f);
            if (f < 0)//暂相对第一个坐标获取方位角
            {
                if (Lindat[1].X < Lindat[0].X)
                    f += (float)PI;
            }
            else
            {
                if (Lindat[1].X < Lindat[0].X)
                    f -= (double)PI;
            }
            f += inAngle;
            // iPos 0 places the point forward from Lindat[0]; e.g. heading 0, inAngle PI/2 and
            // inLen 2 from (5,5) give about (5,7).
            if (iPos == 0)
            {
                bkDot.X = Lindat[iPos].X + inLen * System.Math.Cos(f);
                bkDot.Y = Lindat[iPos].Y + inLen * System.Math.Sin(f);
            }
            else
            {
                // For iPos 1 or 2 the X term is subtracted, mirroring the offset across the
                // vertical through Lindat[iPos].
                bkDot.X = Lindat[iPos].X - inLen * System.Math.Cos(f);
                bkDot.Y = Lindat[iPos].Y + inLen * System.Math.Sin(f);
            }
            return 1;
        }

        /// <summary>
        /// Intersects two circles by replacing the second circle with the radical line, obtained by
        /// subtracting the two circle equations, and intersecting that line with the first circle
        /// through CalDotOfLinAndCircle, whose 0, 1 or 2 result is passed on. A radius below
        /// MIN_DOUBLE_DIST returns 0.
        /// </summary>
        public static short CalDotOfCircleBetween(MapPoint ddCentre1, double dRadius1,
                                                  MapPoint ddCentre2, double dRadius2,
                                                  out MapPoint ddOutInter1, out MapPoint ddOutInter2)//圆与圆交点
        {
            ddOutInter1 = new MapPoint();
            ddOutInter2 = new MapPoint();
            if (dRadius1 < CalculateTool.MIN_DOUBLE_DIST || dRadius2 < CalculateTool.MIN_DOUBLE_DIST)
                return 0;
            // With coinciding centres there is no radical line: the result is -1 when dRadius1 -
            // dRadius2 is below MIN_DOUBLE_DIST, otherwise 0.
            if ((System.Math.Abs(ddCentre1.Y - ddCentre2.Y) < CalculateTool.MIN_DOUBLE_DIST)
                && (System.Math.Abs(ddCentre1.X - ddCentre2.X) < CalculateTool.MIN_DOUBLE_DIST))
            {
                if (dRadius1 - dRadius2 < CalculateTool.MIN_DOUBLE_DIST)
                    return -1;
                else
                    return 0;
            }

            MapPoint[] ddpLine = new MapPoint[2];
            // 以下用横弦方程与第一个圆求交
            double tDis = (dRadius1 * dRadius1 + ddCentre2.X * ddCentre2.X + ddCentre2.Y * ddCentre2.Y - dRadius2 * dRadius2 - ddCentre1.X * ddCentre1.X - ddCentre1.Y * ddCentre1.Y) / 2f;
            // tDis is the right side of the radical line (x2-x1)X + (y2-y1)Y = tDis. Example:
            // centres (0,0) and (8,0), both radius 5, give tDis 32 and, with tmpf 0, the vertical
            // line X = 4, which meets the first circle at (4,3) and (4,-3).
            double tmpf = ddCentre2.Y - ddCentre1.Y;
            double e = 0;
            double f = 0;
            // When the centres share a Y the radical line is vertical; any two points on it will
            // do, so Y values 100 and 200 are used.
            if (System.Math.Abs(tmpf) < CalculateTool.MIN_DOUBLE_DIST)
            {
                ddpLine[0].X = ddpLine[1].X = tDis / (ddCentre2.X - ddCentre1.X);
                ddpLine[0].Y = 100;
                ddpLine[1].Y = 200;
            }
            else
            {
                // Otherwise the line is solved for Y as e*X + f and sampled 100 units either side
                // of the first centre's X; only its position and direction matter to
                // CalDotOfLinAndCircle.
                e = (ddCentre1.X - ddCentre2.X) / tmpf; //斜率
                f = (tDis / tmpf); //截距
                ddpLine[0].X = ddCentre1.X - 100;
                ddpLine[0].Y = e * ddpLine[0].X + f;
                ddpLine[1].X = ddCentre1.X + 100;
                ddpLine[1].Y = e * ddpLine[1].X + f;
            }

            return CalDotOfLinAndCircle(ddpLine, ddCentre1, dRadius1, out ddOutInter1, out ddOutInter2);
        }
        /// <summary>
        /// Intersects the infinite line through ddpLine[0] and ddpLine[1] with the circle of centre
        /// ddCentre and radius dRadius and returns the number of points found, 0, 1 or 2. The
        /// coefficients are built in decimal and converted back to double for the roots;
        /// Convert.ToDecimal throws OverflowException for values beyond the decimal range.
        /// </summary>
        public static short CalDotOfLinAndCircle(MapPoint[] ddpLine, MapPoint ddCentre, double dRadius,
                                                 out MapPoint ddOutInter1, out MapPoint ddOutInter2)//直线与(x-a)^2+(y-b)^2=r^2
        {
            ddOutInter1 = new MapPoint();
            ddOutInter2 = new MapPoint();
            if (ddpLine == null || ddpLine.Length < 2)
            {
                return 0;
            }
            decimal fa = new decimal();
            decimal fb = new decimal();
            decimal fc = new decimal();
            decimal e = new decimal();
            decimal f = new decimal();
            decimal i = new decimal();

            double fA; double fB; double fC; double fE; double fF; double fI;
            // Line is a vertial lin
            if (System.Math.Abs(ddpLine[0].X - ddpLine[1].X) < CalculateTool.MIN_DOUBLE_DIST)
            {
                // A vertical line X = x0 leaves (x0 - cx)² + (Y - cy)² = r², so fC = r² - (x0 -
                // cx)² is the squared half-chord: negative misses, near zero touches at (x0, cy),
                // positive gives cy ± √fC.
                fC = dRadius * dRadius - (ddpLine[0].X - ddCentre.X) * (ddpLine[0].X - ddCentre.X);
                if (fC < (double)0)
                    return 0;
                else if (System.Math.Abs(fC) < CalculateTool.MIN_DOUBLE_DIST)
                {
                    ddOutInter1.Y = ddCentre.Y;
                    ddOutInter1.X = ddpLine[0].X;
                    // In this tangent case the second output is set to null, so callers check the
                    // count before reading it.
                    ddOutInter2 = null;
                    return 1;
                }
                else
                {
                    ddOutInter1.Y = ddCentre.Y + System.Math.Sqrt(fC);
                    ddOutInter2.Y = ddCentre.Y - System.Math.Sqrt(fC);
                    ddOutInter1.X = ddpLine[0].X;
                    ddOutInter2.X = ddpLine[0].X;
                    return 2;
                }
            }

            decimal fSub1, fSub2;
            // From here the line is Y = fa*X + fb; substituting into the circle gives (fa²+1)X² +
            // 2(fa(fb-cy) - cx)X + (cx² + (fb-cy)² - r²) = 0, whose coefficients become e, f and
            // i. The vertical test above keeps fSub2 nonzero, so the decimal division cannot throw
            // DivideByZeroException.
            fSub1 = Convert.ToDecimal(ddpLine[0].Y - ddpLine[1].Y);
            fSub2 = Convert.ToDecimal(ddpLine[0].X - ddpLine[1].X);

            fa = fSub1 / fSub2;

            fSub1 = Convert.ToDecimal(ddpLine[0].X);
            fSub2 = fa * fSub1;

            decimal fA0;
            fA0 = Convert.ToDecimal(ddpLine[0].Y);
            fb = fA0 - fSub2;

            fSub1 = fa * fa;
            fSub2 = Convert.ToDecimal(1);
            // e is the quadratic coefficient fa² + 1, taken from (fa² + 1)x² + …
            e = fSub1 + fSub2;

            fSub1 = Convert.ToDecimal(ddCentre.Y);
            fSub2 = fb - fSub1;
            fA0 = fSub2 * fa;


            decimal fC0;
            fC0 = Convert.ToDecimal(ddCentre.X);
            fSub1 = fA0 - fC0;

            decimal f2;
            f2 = Convert.ToDecimal(2);
            // f is the linear coefficient 2*(fa*(fb - cy) - cx).
            f = f2 * fSub1;

            // fA0 = (cx - r)(cx + r) and fC0 = (cy - r)(cy + r); with f2 = fb(fb - 2cy) and r²
            // added back, their sum i equals cx² + (fb - cy)² - r², the constant coefficient.
            fSub1 = Convert.ToDecimal(ddCentre.X - dRadius);
            fSub2 = Convert.ToDecimal(ddCentre.X + dRadius);
            fA0 = fSub1 * fSub2;

            fSub1 = Convert.ToDecimal(ddCentre.Y - dRadius);
            fSub2 = Convert.ToDecimal(ddCentre.Y + dRadius);
            fC0 = fSub1 * fSub2;

            fSub1 = Convert.ToDecimal(2 * ddCentre.Y);
            fSub2 = fb - fSub1;
            f2 = fb * fSub2;

            decimal dRadius2;
            dRadius2 = Convert.ToDecimal(dRadius * dRadius);

            fSub1 = fA0 + fC0;
            fSub2 = f2 + dRadius2;

            i = fSub1 + fSub2;

            // fc is the discriminant f² - 4ei. Example: the line through (0,3) and (1,3) with a
            // circle of radius 5 at the origin gives e 1, f 0, i -16 and fc 64, so the roots are X
            // = ±4 and the points (4,3) and (-4,3).
            fc = f * f - new decimal(4) * e * i;

            fA = Convert.ToDouble(e);
            fB = Convert.ToDouble(f);
            fC = Convert.ToDouble(i);
            fI = Convert.ToDouble(fc);
            fE = Convert.ToDouble(fb);
            fF = Convert.ToDouble(fa);
            if (fI < (double)0)
                return 0;
            else if (System.Math.Abs(fI) < CalculateTool.MIN_DOUBLE_DIST)
            {
                // Single root; in this branch ddOutInter2 keeps its freshly constructed value.
                ddOutInter1.X = -(fB) / ((double)2 * fA);
                ddOutInter1.Y = fF * ddOutInter1.X + fE;
                return 1;
            }
            else
            {
                ddOutInter1.X = (-fB + System.Math.Sqrt(fI)) / ((double)2 * fA);
                ddOutInter2.X = (-fB - System.Math.Sqrt(fI)) / ((double)2 * fA);
                ddOutInter1.Y = fF * ddOutInter1.X + fE;
                ddOutInter2.Y = fF * ddOutInter2.X + fE;
                return 2;
            }
        }
        /// <summary>
        /// Segment version of the line-circle intersection: the same roots are computed in double,
        /// but a root is reported only when it lies within the segment's extent, so the count says
        /// how many times the segment crosses the circle boundary. 0 covers no crossing, including
        /// a segment lying wholly inside the circle.
        /// </summary>
        public static short CalDotOfLinAndCircle1(MapPoint[] ddpLine, MapPoint ddCentre, double dRadius,
                                                  out MapPoint ddOutInter1, out MapPoint ddOutInter2)
        {
            ddOutInter1 = new MapPoint();
            ddOutInter2 = new MapPoint();
            if (ddpLine == null || ddpLine.Length < 2)
            {
                return 0;
            }
            double a, b, c, e, f, i, m;
            // fDis1 and fDis2 are the endpoint distances from the centre; comparing them with
            // dRadius tells whether each endpoint is inside or outside and drives the choice of
            // roots below.
            double fDis1 = CalDisfPnttoPnt(ddpLine[0], ddCentre, true);
            double fDis2 = CalDisfPnttoPnt(ddpLine[1], ddCentre, true);
            // When both endpoints are outside the circle and the segment stays clear of it, the
            // result is -1 before any intersection is computed.
            MapPoint fFoot;
            double fSegDis = CalLinToPntDist(ddpLine, ddCentre, out fFoot);
            if (fDis1 > dRadius && fDis2 > dRadius && fSegDis > dRadius)
            {
                return -1;
            }
            // Line is a vertial lin
            if (System.Math.Abs(ddpLine[0].X - ddpLine[1].X) < CalculateTool.MIN_DOUBLE_DIST)
            {
                // Vertical segment: c is the squared half-chord, as in CalDotOfLinAndCircle.
                c = dRadius * dRadius - (ddpLine[0].X - ddCentre.X) * (ddpLine[0].X - ddCentre.X);
                if (c < (double)0)
                    return 0;
                else if (System.Math.Abs(c) < CalculateTool.MIN_DOUBLE_DIST)
                {
                    // A tangent point counts only when an endpoint has the centre's Y within
                    // tolerance.
                    if (System.Math.Abs(ddCentre.Y - ddpLine[0].Y) < CalculateTool.MIN_DOUBLE_DIST
                        || System.Math.Abs(ddCentre.Y - ddpLine[1].Y) < CalculateTool.MIN_DOUBLE_DIST)
                    {
                        ddOutInter1.Y = ddCentre.Y;
                        ddOutInter1.X = ddpLine[0].X;
                        ddOutInter2 = null;
                        return 1;
                    }
                    else
                        return 0;
                }
                else
                {
                    // Both endpoints outside while the earlier clearance test passed means the
                    // segment runs through the circle, so both chord ends are returned.
                    if (fDis1 > dRadius && fDis2 > dRadius)
                    {
                        ddOutInter1.Y = ddCentre.Y + System.Math.Sqrt(c);
                        ddOutInter2.Y = ddCentre.Y - System.Math.Sqrt(c);
                        ddOutInter1.X = ddpLine[0].X;
                        ddOutInter2.X = ddpLine[0].X;
                        return 2;
                    }
                    else if (fDis1 < dRadius && fDis2 < dRadius)
                    {
                        // Both endpoints inside: the segment never reaches the boundary.
                        return 0;
                    }
                    else
                    {
                        // One endpoint inside: of the two chord ends cy ± √c, the upper one is
                        // kept when its Y lies within the endpoints' Y range, otherwise the lower
                        // one; the count is 1.
                        double fA1, fA2;
                        fA1 = ddCentre.Y + System.Math.Sqrt(c);
                        fA2 = ddCentre.Y - System.Math.Sqrt(c);
                        if ((fA1 > ddpLine[0].Y && fA1 > ddpLine[1].Y)
                            || (fA1 < ddpLine[0].Y && fA1 < ddpLine[1].Y))
                        {
                            ddOutInter1.Y = fA2;
                            ddOutInter1.X = ddpLine[0].X;
                        }
                        else
                        {
                            ddOutInter1.Y = fA1;
                            ddOutInter1.X = ddpLine[0].X;
                        }
                        return 1;
                    }
                }
            }
            // Non-vertical: a and b are slope and intercept, e is b - cy, and f, i, m are the
            // quadratic coefficients in X, so c = i² - 4fm is the discriminant. Example: segment
            // (0,0) to (10,10) with a circle of radius 5 at the origin gives a 1, b 0, f 2, i 0, m
            // -25, c 200 and roots X = ±3.536.
            a = (ddpLine[0].Y - ddpLine[1].Y) / (ddpLine[0].X - ddpLine[1].X);
            b = ddpLine[0].Y - a * ddpLine[0].X;
            e = b - ddCentre.Y;
            f = a * a + 1f;
            i = 2 * a * e - 2 * ddCentre.X;
            m = ddCentre.X * ddCentre.X + e * e - dRadius * dRadius;
            c = i * i - 4 * f * m;
            if (c < (double)0)
                return 0;
            else if (System.Math.Abs(c) < CalculateTool.MIN_DOUBLE_DIST)
            {
                // A tangent root is accepted only when an endpoint lies on the circle within
                // tolerance.
                if (System.Math.Abs(fDis1 - dRadius) < CalculateTool.MIN_DOUBLE_DIST
                    || System.Math.Abs(fDis2 - dRadius) < CalculateTool.MIN_DOUBLE_DIST)
                {
                    ddOutInter1.X = (-i) / ((double)2 * f);
                    ddOutInter1.Y = a * ddOutInter1.X + b;
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                short nL = 0;
                double fx1, fy1;
                double fx2, fy2;
                fx1 = (-i + System.Math.Sqrt(c)) / ((double)2 * f);
                fx2 = (-i - System.Math.Sqrt(c)) / ((double)2 * f);
                fy1 = a * fx1 + b;
                fy2 = a * fx2 + b;
                double fSub1, fSub2;
                // A product below zero means the root's Y lies strictly between the endpoint Ys,
                // i.e. on the segment. In the example, fSub1 = (0-3.536)(10-3.536) < 0 and fSub2 >
                // 0, so only (3.536, 3.536) is returned with count 1.
                fSub1 = (ddpLine[0].Y - fy1) * (ddpLine[1].Y - fy1);
                fSub2 = (ddpLine[0].Y - fy2) * (ddpLine[1].Y - fy2);
                if (fSub1 > (double)0 && fSub2 > (double)0)
                    return 0;
                else
                {
                    if (fSub1 < (double)0 && fSub2 < (double)0)
                    {
                        ddOutInter1.X = fx1;
                        ddOutInter1.Y = fy1;
                        nL++;
                        ddOutInter2.X = fx2;
                        ddOutInter2.Y = fy2;
                        nL++;
                    }
                    else if (fSub1 < (double)0)
                    {
                        ddOutInter1.X = fx1;
                        ddOutInter1.Y = fy1;
                        nL++;
                    }
                    else
                    {
                        ddOutInter1.X = fx2;
                        ddOutInter1.Y = fy2;
                        nL++;
                    }
                    return nL;
                }
            }
        }
        // 直线与(x-a)^2+(y-b)^2=r^2 end----------------------


        public static short CalOtherPntOnVer(MapPoint[] pLine, MapPoint fxy, out MapPoint bkDot)
        {
            // For a non-horizontal line, returns the point with fxy's X on the perpendicular to
            // pLine through pLine[0]; fA is that perpendicular's slope and fB its intercept.
            // Example: pLine (0,0),(1,1) gives fA -1 and fB 0, so fxy.X 2 yields (2,-2). A
            // horizontal line returns fxy's X at the line's Y.
            bkDot = new MapPoint();
            if (null == pLine ||
                pLine.Length < 2)
                return 0;
            if (System.Math.Abs(pLine[0].Y - pLine[1].Y) < CalculateTool.MIN_DOUBLE_DIST)
            {
                bkDot.X = fxy.X;
                bkDot.Y = pLine[0].Y;
            }
            else
            {
                double fA =
                        (-1 * (pLine[0].X - pLine[1].X))
                        / (pLine[0].Y - pLine[1].Y);
                double fB =
                    (pLine[0].Y - fA * pLine[0].X);
                bkDot.Y = fA * fxy.X + fB;
                bkDot.X = fxy.X;
            }
            return 1;
        }
        public static short CalOtherPntOnVer1(MapPoint pLine0, MapPoint pLine1, MapPoint fxy, out MapPoint bkDot)
        {
            // Moves fxy's perpendicular offset from the line over to pLine0: the foot of fxy gives
            // the distance, CalLinAng1 from the foot to fxy gives the direction, and pLine0 is
            // shifted by both. Example: line (0,0),(10,0) and fxy (3,4) give foot (3,0), angle
            // PI/2, distance 4 and result (0,4).
            bkDot = new MapPoint();
            double dis;
            MapPoint fdot = new MapPoint();
            MapPoint[] zhixian = new MapPoint[2];
            double ang;
            MapPoint nPnt = new MapPoint();
            zhixian[0] = pLine0.Clone();
            zhixian[1] = pLine1.Clone();
            CalGetVerFoot(zhixian, fxy, out fdot);
            CalLinAng1(fdot, fxy, out ang);
            short tt = CalClockWise(pLine0, fxy, pLine1);
            dis = CalDisfPnttoPnt(fxy, fdot, true);
            nPnt.X = pLine0.X + dis * System.Math.Cos(ang);
            nPnt.Y = pLine0.Y + dis * System.Math.Sin(ang);
            bkDot = nPnt.Clone();

            return 1;

        }
        public static short CalOtherPntOnVer2(MapPoint pLine0, MapPoint pLine1, double dis, out MapPoint bkDot)
        {
            // Returns pLine0 shifted by dis along the left normal (-dy, dx) of the unit direction
            // pLine0 to pLine1; a negative dis shifts to the right. Example: (0,0),(10,0) and dis
            // 2 give (0,2). Coincident points return 0.
            bkDot = new MapPoint();
            double f, xsb, ysb;
            MapPoint nPnt = new MapPoint();
            f = System.Math.Sqrt((pLine0.X - pLine1.X) * (pLine0.X - pLine1.X) + (pLine0.Y - pLine1.Y) * (pLine0.Y - pLine1.Y));
            // 两点重合根本不能构成线
            if (f < ZERO_FLOAT)
                return 0;
            ysb = (pLine1.Y - pLine0.Y) / f;
            xsb = (pLine1.X - pLine0.X) / f;
            nPnt.X = pLine0.X - dis * ysb;
            nPnt.Y = pLine0.Y + dis * xsb;
            bkDot = nPnt.Clone();
            return 1;
        }


        /// <summary>
        /// Builds a segment with ddpLine's length and direction starting at fxy: each branch below
        /// lands bkDots[0] on fxy, and bkDots[1] adds the unit direction times the length. bkVer
        /// receives the foot of fxy on ddpLine and dis1 the perpendicular distance. Example: line
        /// (0,0),(10,0) and fxy (3,4) give (3,4),(13,4), bkVer (3,0) and dis1 4.
        /// </summary>
        public static short CalParallelLin(MapPoint[] ddpLine, MapPoint fxy,
                                           out MapPoint[] bkDots, out MapPoint bkVer, out double dis1)
        {
            bkDots = new MapPoint[2];
            bkVer = new MapPoint();
            dis1 = 0;
            if (null == ddpLine || ddpLine.Length < 2)
                return 0;
            double fxd, fyd, flen, fDis;
            MapPoint fdot = new MapPoint();
            MapPoint ftrgdot = new MapPoint();
            flen = System.Math.Sqrt((ddpLine[0].X - ddpLine[1].X) * (ddpLine[0].X - ddpLine[1].X) + (ddpLine[0].Y - ddpLine[1].Y) * (ddpLine[0].Y - ddpLine[1].Y));
            if (flen < (double)CalculateTool.MIN_DOUBLE)
                return 0;
            CalGetVerFoot(ddpLine, fxy, out ftrgdot);
            fDis = System.Math.Sqrt((fxy.X - ftrgdot.X) * (fxy.X - ftrgdot.X) + (fxy.Y - ftrgdot.Y) * (fxy.Y - ftrgdot.Y));
            // fDis is signed: positive when fxy is left of ddpLine[0] to ddpLine[1] or collinear,
            // negative when right, which matches the left normal (-fyd, fxd) used below.
            if (CalClockWise(ddpLine[0], ddpLine[1], fxy) > 0)
                fDis = (-1) * fDis;
            fyd = (ddpLine[1].Y - ddpLine[0].Y) / flen;
            fxd = (ddpLine[1].X - ddpLine[0].X) / flen;
            if (System.Math.Abs(ddpLine[0].Y - ddpLine[1].Y) < CalculateTool.MIN_DOUBLE_DIST)
            {
                fdot.X = fxy.X;
                if (ddpLine[0].X < ddpLine[1].X)
                    fdot.Y = ddpLine[0].Y + fDis;
                else
                    fdot.Y = ddpLine[0].Y - fDis;
            }
            else
                if (System.Math.Abs(ddpLine[0].X - ddpLine[1].X) < CalculateTool.MIN_DOUBLE_DIST)
                {
                    if (ddpLine[0].Y < ddpLine[1].Y)
                        fdot.X = ddpLine[0].X - fDis;
                    else
                        fdot.X = ddpLine[0].X + fDis;
                    fdot.Y = fxy.Y;
                }
                else
                {
                    fdot.X = ftrgdot.X;
                    fdot.Y = ftrgdot.Y;
                    fdot.X -= fDis * fyd;
                    fdot.Y += fDis * fxd;
                }
            bkDots[0].X = fdot.X;
            bkDots[1].X = fdot.X + flen * fxd;
            bkDots[0].Y = fdot.Y;
            bkDots[1].Y = fdot.Y + flen * fyd;
            if (bkVer != null)
                bkVer = ftrgdot.Clone();
            dis1 = System.Math.Abs(fDis);

            return 1;
        }

        /// <summary>
        /// Like CalParallelLin, but first orders the endpoints (higher Y first, or smaller X first
        /// when the Ys are equal), extends the segment to the foot of fxy when that foot falls
        /// outside it, and then shifts the whole, possibly extended, segment onto fxy's side at
        /// fxy's distance.
        /// </summary>
        public static short CalParallelLin1(MapPoint[] inddpLine, MapPoint fxy,
                                out MapPoint[] bkDots, out MapPoint bkVer, out double dis1)
        {
            bkDots = new MapPoint[2];
            bkVer = new MapPoint();
            dis1 = 0;
            if (null == inddpLine || inddpLine.Length < 2)
                return 0;
            double fxd, fyd, flen, fDis;
            MapPoint[] ddpLine = new MapPoint[2];
            MapPoint ftrgdot = new MapPoint();
            //  坐标的高点存在放在高,高点在左边
            if (inddpLine[0].Y > inddpLine[1].Y)
            {
                ddpLine[0] = inddpLine[0].Clone();
                ddpLine[1] = inddpLine[1].Clone();
            }
            else if (inddpLine[0].Y == inddpLine[1].Y)
            {
                if (inddpLine[0].X > inddpLine[1].X)
                {
                    ddpLine[0] = inddpLine[1].Clone();
                    ddpLine[1] = inddpLine[0].Clone();
                }
                else
                {
                    ddpLine[0] = inddpLine[0].Clone();
                    ddpLine[1] = inddpLine[1].Clone();
                }
            }
            else
            {
                ddpLine[0] = inddpLine[1].Clone();
                ddpLine[1] = inddpLine[0].Clone();
            }
            // 获取线的长度--------------
            flen = System.Math.Sqrt((ddpLine[0].X - ddpLine[1].X) * (ddpLine[0].X - ddpLine[1].X) + (ddpLine[0].Y - ddpLine[1].Y) * (ddpLine[0].Y - ddpLine[1].Y));
            if (flen < (double)CalculateTool.MIN_DOUBLE)
                return 0;
            fxd = (ddpLine[1].X - ddpLine[0].X) / flen;
            fyd = (ddpLine[1].Y - ddpLine[0].Y) / flen;
            // 计算垂足点-------
            short temp = CalGetVerFoot(ddpLine, fxy, out ftrgdot);
            // 计算点到直线的距离
            fDis = System.Math.Sqrt((fxy.X - ftrgdot.X) * (fxy.X - ftrgdot.X) + (fxy.Y - ftrgdot.Y) * (fxy.Y - ftrgdot.Y));
            if (CalClockWise(ddpLine[0], ddpLine[1], fxy) > 0)
                fDis = (-1) * fDis;
            // CalPntPosition returns 1 when the foot lies beyond ddpLine[1] and 2 when it lies
            // before ddpLine[0]; that end is moved to the foot. Example: (0,0),(10,0) with fxy
            // (15,3) gives foot (15,0), position 1 and output (0,3),(15,3).
            short fposition = CalPntPosition(ddpLine[0], ddpLine[1], ftrgdot);

            if (fposition == 1)
                ddpLine[1] = ftrgdot.Clone();
            else if (fposition == 2)
                ddpLine[0] = ftrgdot.Clone();
            // The ordering above runs horizontal segments left to right and vertical ones top to
            // bottom, so adding fDis to Y or X follows the left normal in each case, matching the
            // sign rule of fDis.
            if (System.Math.Abs(ddpLine[0].Y - ddpLine[1].Y) < CalculateTool.MIN_DOUBLE_DIST)
            {
                bkDots[0].X = ddpLine[0].X;
                bkDots[0].Y = ddpLine[0].Y + fDis;
                bkDots[1].X = ddpLine[1].X;
                bkDots[1].Y = ddpLine[1].Y + fDis;
            }
            else
                if (System.Math.Abs(ddpLine[0].X - ddpLine[1].X) < CalculateTool.MIN_DOUBLE_DIST)
                {
                    bkDots[0].X = ddpLine[0].X + fDis;
                    bkDots[0].Y = ddpLine[0].Y;
                    bkDots[1].X = ddpLine[1].X + fDis;
                    bkDots[1].Y = ddpLine[1].Y;
                }
                else
                {
                    bkDots[0].X = ddpLine[0].X - fDis * fyd;
                    bkDots[0].Y = ddpLine[0].Y + fDis * fxd;
                    bkDots[1].X = ddpLine[1].X - fDis * fyd;
                    bkDots[1].Y = ddpLine[1].Y + fDis * fxd;
                }
            bkVer = ftrgdot.Clone();
            dis1 = System.Math.Abs(fDis);


            return 1;
        }

        /// <summary>
        /// Shifts the segment by dire * dis: the general case moves along the left normal (-dy,
        /// dx), while a horizontal segment moves by fds in +Y and a vertical one in +X whatever its
        /// direction. Example: (0,0),(4,3) with dire -1 and dis 2 give (1.2,-1.6),(5.2,1.4).
        /// </summary>
        public static short CalParallelLin2(MapPoint[] ddpLine,
                                            short dire, double dis, out MapPoint[] bkDots)
        {
            bkDots = new MapPoint[2];
            if (null == ddpLine || ddpLine.Length < 2)
                return 0;
            double fds, flen;
            double ddsy, ddsx;
            flen = System.Math.Sqrt((ddpLine[0].X - ddpLine[1].X) * (ddpLine[0].X - ddpLine[1].X) + (ddpLine[0].Y - ddpLine[1].Y) * (ddpLine[0].Y - ddpLine[1].Y));
            if (flen < (double)CalculateTool.MIN_DOUBLE)
                return 0;
            fds = dire * dis;
            ddsy = (ddpLine[1].Y - ddpLine[0].Y) / flen;
            ddsx = (ddpLine[1].X - ddpLine[0].X) / flen;
            if (System.Math.Abs(ddpLine[0].Y - ddpLine[1].Y) < CalculateTool.MIN_DOUBLE_DIST)
            {
                bkDots[0].X = ddpLine[0].X;
                bkDots[0].Y = ddpLine[0].Y + fds;
                bkDots[1].X = ddpLine[1].X;
                bkDots[1].Y = ddpLine[1].Y + fds;
            }
            else
                if (System.Math.Abs(ddpLine[0].X - ddpLine[1].X) < CalculateTool.MIN_DOUBLE_DIST)
                {
                    bkDots[0].X = ddpLine[0].X + fds;
                    bkDots[0].Y = ddpLine[0].Y;
                    bkDots[1].X = ddpLine[1].X + fds;
                    bkDots[1].Y = ddpLine[1].Y;
                }
                else
                {
                    bkDots[0].X = ddpLine[0].X - fds * ddsy;
                    bkDots[0].Y = ddpLine[0].Y + fds * ddsx;
                    bkDots[1].X = ddpLine[1].X - fds * ddsy;
                    bkDots[1].Y = ddpLine[1].Y + fds * ddsx;
                }

            return 1;
        }

        /// <summary>
        /// Same shift as CalParallelLin2 with the signed distance given directly; CalParallelLin7
        /// uses it for the first offset segment.
        /// </summary>
        public static short CalParallelLin3(MapPoint[] ddpLine, double dis, out MapPoint[] bkDots)
        {

            bkDots = new MapPoint[2];
            if (null == ddpLine || ddpLine.Length < 2)
                return 0;
            double ddsy, ddsx;
            double flen = System.Math.Sqrt((ddpLine[0].X - ddpLine[1].X) * (ddpLine[0].X - ddpLine[1].X) + (ddpLine[0].Y - ddpLine[1].Y) * (ddpLine[0].Y - ddpLine[1].Y));
            if (flen < (double)CalculateTool.MIN_DOUBLE)
                return 0;
            ddsy = (ddpLine[1].Y - ddpLine[0].Y) / flen;
            ddsx = (ddpLine[1].X - ddpLine[0].X) / flen;
            if (System.Math.Abs(ddpLine[0].Y - ddpLine[1].Y) < CalculateTool.MIN_DOUBLE_DIST)
            {
                bkDots[0].X = ddpLine[0].X;
                bkDots[0].Y = ddpLine[0].Y + dis;
                bkDots[1].X = ddpLine[1].X;
                bkDots[1].Y = ddpLine[1].Y + dis;
            }
            else
                if (System.Math.Abs(ddpLine[0].X - ddpLine[1].X) < CalculateTool.MIN_DOUBLE_DIST)
                {
                    bkDots[0].X = ddpLine[0].X + dis;
                    bkDots[0].Y = ddpLine[0].Y;
                    bkDots[1].X = ddpLine[1].X + dis;
                    bkDots[1].Y = ddpLine[1].Y;
                }
                else
                {
                    bkDots[0].X = ddpLine[0].X - dis * ddsy;
                    bkDots[0].Y = ddpLine[0].Y + dis * ddsx;
                    bkDots[1].X = ddpLine[1].X - dis * ddsy;
                    bkDots[1].Y = ddpLine[1].Y + dis * ddsx;
                }

            return 1;

        }

        /// <summary>
        /// Returns both offsets at once: bkDots1 shifted by +dis and bkDots2 by -dis under the same
        /// axis rules as CalParallelLin3, so the two lie on opposite sides of ddpLine.
        /// </summary>
        public static short CalParallelLin4(MapPoint[] ddpLine, double dis,
                                            out MapPoint[] bkDots1, out MapPoint[] bkDots2)
        {
            bkDots1 = new MapPoint[2];
            bkDots2 = new MapPoint[2];
            if (null == ddpLine || ddpLine.Length < 2)
                return 0;
            double ddsy, ddsx;
            double flen = System.Math.Sqrt((ddpLine[0].X - ddpLine[1].X) * (ddpLine[0].X - ddpLine[1].X) + (ddpLine[0].Y - ddpLine[1].Y) * (ddpLine[0].Y - ddpLine[1].Y));
            if (flen < (double)CalculateTool.MIN_DOUBLE)
                return 0;
            ddsy = (ddpLine[1].Y - ddpLine[0].Y) / flen;
            ddsx = (ddpLine[1].X - ddpLine[0].X) / flen;
            if (System.Math.Abs(ddpLine[0].Y - ddpLine[1].Y) < CalculateTool.MIN_DOUBLE_DIST)
            {
                bkDots1[0].X = ddpLine[0].X;
                bkDots1[0].Y = ddpLine[0].Y + dis;
                bkDots1[1].X = ddpLine[1].X;
                bkDots1[1].Y = ddpLine[1].Y + dis;

                bkDots2[0].X = ddpLine[0].X;
                bkDots2[0].Y = ddpLine[0].Y - dis;
                bkDots2[1].X = ddpLine[1].X;
                bkDots2[1].Y = ddpLine[1].Y - dis;
            }
            else
                if (System.Math.Abs(ddpLine[0].X - ddpLine[1].X) < CalculateTool.MIN_DOUBLE_DIST)
                {
                    bkDots1[0].X = ddpLine[0].X + dis;
                    bkDots1[0].Y = ddpLine[0].Y;
                    bkDots1[1].X = ddpLine[1].X + dis;
                    bkDots1[1].Y = ddpLine[1].Y;

                    bkDots2[0].X = ddpLine[0].X - dis;
                    bkDots2[0].Y = ddpLine[0].Y;
                    bkDots2[1].X = ddpLine[1].X - dis;
                    bkDots2[1].Y = ddpLine[1].Y;
                }
                else
                {
                    bkDots1[0].X = ddpLine[0].X - dis * ddsy;
                    bkDots1[0].Y = ddpLine[0].Y + dis * ddsx;
                    bkDots1[1].X = ddpLine[1].X - dis * ddsy;
                    bkDots1[1].Y = ddpLine[1].Y + dis * ddsx;

                    bkDots2[0].X = ddpLine[0].X + dis * ddsy;
                    bkDots2[0].Y = ddpLine[0].Y - dis * ddsx;
                    bkDots2[1].X = ddpLine[1].X + dis * ddsy;
                    bkDots2[1].Y = ddpLine[1].Y - dis * ddsx;
                }


            return 1;

        }

        /// <summary>
        /// Offsets the polyline inDots to fxy's side at fxy's distance from the segment chosen as
        /// nearest, keeping a constant distance by placing each offset vertex on the angle bisector
        /// at the matching input vertex. With cutflg set, loops made where offset segments cross
        /// are removed. Returns -1 when no segment index is found.
        /// </summary>
        public static short CalParallelLin5(MapPoint[] inDots, MapPoint fxy, bool cutflg, out MapPoint[] bkDots)
        {
            long ix;
            long lin_index;
            long l = inDots.Length;
            double fDis = 0;
            double fDistance = MAX_DOUBLE;
            long iIndex = -1;
            long iIn = -1;
            bkDots = new MapPoint[inDots.Length];
            if (null == inDots || inDots.Length < 2)
                return 0;
            if (l <= 1)
                return 0;

            MapPoint[] ddpLine = new MapPoint[2];
            MapPoint[] dott = new MapPoint[2];
            MapPoint[] tmep = new MapPoint[2];
            MapPoint[] tmpd = new MapPoint[2];
            ddpLine[0] = inDots[0].Clone();
            ddpLine[1] = inDots[1].Clone();
            Boolean flag = false;

            // First pass over interior segments (the first and last are left to the CalNearSubLin
            // check below): bisectors are built at both ends of the segment, and it is skipped
            // when fxy lies beyond the point where those bisectors meet, judged by whether the
            // path from that point to fxy crosses the segment. The closest remaining segment line
            // is kept in iIndex.
            for (lin_index = 1; lin_index < l - 2; lin_index++)
            {
                tmpd[0] = inDots[lin_index].Clone();
                tmpd[1] = inDots[lin_index + 1].Clone();
                if (CalAngBisectorLin1(inDots[lin_index], inDots[lin_index - 1], inDots[lin_index + 1], out tmep) <= 0)
                    continue;
                if (CalAngBisectorLin1(inDots[lin_index + 1], inDots[lin_index], inDots[lin_index + 2], out dott) <= 0)
                    continue;
                MapPoint fmid;
                if (CalPntMidInTwolin1(tmep, dott, out fmid) <= 0)
                    continue;
                if (CalCrossDotLinAndLin1(tmep, dott, out ddpLine[0]) > 0)
                {
                    tmep[0] = ddpLine[0].Clone();
                    tmep[1] = fxy.Clone();
                    if (CalCrossDotSubLin(tmpd, tmep, out ddpLine[1]) <= 0)
                    {
                        if (CalDistofPntToLin(fxy, tmpd) > CalDistofPntToLin(ddpLine[0], tmpd))
                            continue;
                    }
                }
                fDis = CalDistofPntToLin(fxy, tmpd);
                if (fDis < fDistance)
                {
                    fDistance = fDis;
                    iIndex = lin_index;
                    flag = true;
                }
            }


            // CalNearSubLin measures distance to each segment with endpoint clamping; its index
            // replaces the first-pass choice unless that segment's line distance exceeds
            // fDistance. If the first pass found nothing, fDistance is still MAX_DOUBLE and iIn is
            // taken.
            iIn = CalNearSubLin(inDots, fxy);
            tmep[0] = inDots[iIn].Clone();
            tmep[1] = inDots[iIn + 1].Clone();
            double dNearDist;
            dNearDist = CalDistofPntToLin(fxy, tmep);
            iIndex = (dNearDist > fDistance) ? iIndex : iIn;
            if (iIndex < 0)
                return -1;


            tmep[0] = inDots[iIndex].Clone();
            tmep[1] = inDots[iIndex + 1].Clone();
            fDis = CalDistofPntToLin(fxy, tmep);
            if (fDis <= MIN_DOUBLE)
                return 0;

            // ix is fxy's side of the chosen segment; a right-hand fxy makes fDis negative so that
            // CalOtherPntOnVer2 offsets the first segment to the right.
            ix = CalClockWise(tmep[0], tmep[1], fxy);

            tmep[0] = inDots[0].Clone();
            tmep[1] = inDots[1].Clone();
            if (ix > 0)
                fDis = -1 * fDis;
            // fxy is reused for the point at the signed distance beside inDots[0]; the first
            // offset line is the parallel to the first segment through it, and bkDots[0] is where
            // that line meets the perpendicular at inDots[0].
            CalOtherPntOnVer2(tmep[0], tmep[1], fDis, out fxy);

            ddpLine[0] = inDots[0].Clone();
            ddpLine[1] = inDots[1].Clone();
            CalParallelLinCrossDot(ddpLine, fxy, out tmep);

            CalVerLinCrossDot(ddpLine, out tmpd);
            if (CalCrossDotLinAndLin1(tmep, tmpd, out bkDots[0]) <= (double)0)
                bkDots[0] = tmep[0].Clone();
            // At each interior vertex the current offset line is cut by the angle bisector there;
            // a point on the bisector is equally far from both adjoining segment lines, so the
            // next parallel, drawn through it, keeps the same offset. With no crossing the
            // previous offset vertex is repeated.
            for (lin_index = 1; lin_index < l - 1; lin_index++)
            {
                CalAngBisectorLin1(inDots[lin_index],
                                        inDots[lin_index - 1], inDots[lin_index + 1], out tmpd);
                if (CalCrossDotLinAndLin1(tmep, tmpd, out bkDots[lin_index]) <= (double)0)
                    bkDots[lin_index] = bkDots[lin_index - 1].Clone();
                ddpLine[0] = inDots[lin_index].Clone();
                ddpLine[1] = inDots[lin_index + 1].Clone();
                CalParallelLinCrossDot(ddpLine, bkDots[lin_index], out tmep);
            }
            // The last segment is passed reversed so that CalVerLinCrossDot builds the
            // perpendicular at the final input point.
            ddpLine[0] = inDots[l - 1].Clone();
            ddpLine[1] = inDots[l - 2].Clone();
            CalVerLinCrossDot(ddpLine, out tmpd);
            if (CalCrossDotLinAndLin1(tmep, tmpd, out bkDots[l - 1]) <= (double)0)
                bkDots[l - 1] = bkDots[l - 2].Clone();

            // Loop removal: for each offset segment the last later segment touching it is found;
            // the crossing replaces the next vertex and the vertices after that later segment are
            // moved down behind it, dropping the loop in between. olddots holds the vertices from
            // before each splice and is refreshed after it.
            if (cutflg)
            {
                MapPoint[] olddots = new MapPoint[bkDots.Length];
                if (olddots != null)
                {
                    for (int i = 0; i < bkDots.Length; i++)
                    {
                        olddots[i] = bkDots[i].Clone();
                    }

                    for (lin_index = 0; lin_index < l - 1; lin_index++)//切除自身相交
                    {
                        tmep[0] = bkDots[lin_index].Clone();
                        tmep[1] = bkDots[lin_index + 1].Clone();
                        iIndex = -1;
                        for (ix = lin_index + 1; ix < l - 1; ix++)
                        {
                            ddpLine[0] = bkDots[ix].Clone();
                            ddpLine[1] = bkDots[ix + 1].Clone();
                            if (CalCrossDotSubLin(tmep, ddpLine, out dott[0]) <= 0)
                                continue;
                            iIndex = ix;
                        }
                        if (iIndex < 0)
                            continue;
                        ddpLine[0] = bkDots[iIndex].Clone();
                        ddpLine[1] = bkDots[iIndex + 1].Clone();
                        if (CalCrossDotSubLin(tmep, ddpLine, out dott[0]) <= 0)
                            continue;
                        bkDots[lin_index + 1] = dott[0].Clone();

                        long tmp2 = l - iIndex + 1;
                        long dim2 = lin_index + 2;
                        for (; iIndex < l - 1; iIndex++, dim2++)
                        {
                            bkDots[dim2] = olddots[iIndex + 1].Clone();
                        }

                        l = tmp2;
                        for (ix = 0; ix < l; ix++)
                            olddots[ix] = bkDots[ix].Clone();
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Offsets inDots by the fixed distance dis on the side where fxy lies relative to its
        /// nearest segment, using the same bisector chain as CalParallelLin5, with the same loop
        /// removal when bCheck is set.
        /// </summary>
        public static short CalParallelLin6(MapPoint[] inDots,
                                            double dis, MapPoint fxy,
                                            bool bCheck, MapPoint[] bkDots)
        {
            bkDots = new MapPoint[inDots.Length];
            if (null == inDots || inDots.Length < 2)
                return 0;
            long i = 0, j, index, subscript;
            long dim = inDots.Length;
            if (dim <= 1)
                return 0;
            MapPoint[] ddpLine = new MapPoint[2];
            MapPoint[] dott = new MapPoint[2];
            MapPoint[] temp = new MapPoint[2];
            MapPoint ddot = new MapPoint();
            //求出最靠近inDots*的线段号
            index = CalNearSubLin(inDots, fxy);
            // CalClockWise(start, fxy, end) is 1 when fxy is left of the segment; any other value,
            // right or collinear, negates dis so that CalOtherPntOnVer2 offsets to the right.
            if (CalClockWise(inDots[index], fxy, inDots[index + 1]) < 1)
            {
                dis = -1 * dis;
            }
            //求出符合条件的微身线
            if (CalOtherPntOnVer2(inDots[0], inDots[1], dis, out fxy) <= 0)
                return 0;
            ddpLine[0] = inDots[0].Clone();
            ddpLine[1] = inDots[1].Clone();
            CalParallelLinCrossDot(ddpLine, fxy, out dott);
            CalVerLinCrossDot(ddpLine, out temp);
            if (CalCrossDotLinAndLin1(dott, temp, out bkDots[0]) <= 0)
                bkDots[0] = dott[0].Clone();
            for (i = 1; i < dim - 1; i++) // inDots -> bkDots
            {
                CalAngBisectorLin1(inDots[i], inDots[i - 1], inDots[i + 1], out temp);
                if (CalCrossDotLinAndLin1(dott, temp, out bkDots[i]) <= 0)
                    bkDots[i] = bkDots[i - 1].Clone();
                ddpLine[0] = inDots[i].Clone();
                ddpLine[1] = inDots[i + 1].Clone();
                CalParallelLinCrossDot(ddpLine, bkDots[i], out dott);
            }
            ddpLine[0] = inDots[dim - 1].Clone();
            ddpLine[1] = inDots[dim - 2].Clone();
            CalVerLinCrossDot(ddpLine, out temp);
            if (CalCrossDotLinAndLin1(dott, temp, out bkDots[dim - 1]) <= 0)
                bkDots[dim - 1] = bkDots[dim - 2].Clone();
            // Same loop removal as in CalParallelLin5, splicing out the vertices between an offset
            // segment and the last later segment that crosses it.
            if (bCheck)		// 是否要检验环的正确性与处理
            {
                MapPoint[] olddots = new MapPoint[dim];
                if (olddots != null)
                {
                    for (int a = 0; a < dim; a++)
                    {
                        olddots[a] = bkDots[a].Clone();
                    }
                    for (i = 0; i < dim - 1; i++)
                    {
                        dott[0] = bkDots[i].Clone();
                        dott[1] = bkDots[i + 1].Clone();
                        index = -1;
                        for (j = i + 1; j < dim - 1; j++)
                        {
                            ddpLine[0] = bkDots[j].Clone();
                            ddpLine[1] = bkDots[j + 1].Clone();
                            if (CalCrossDotSubLin(dott, ddpLine, out ddot) <= 0)
                                continue;
                            index = j;
                        }
                        if (index < 0)
                            continue;
                        ddpLine[0] = bkDots[index].Clone();
                        ddpLine[1] = bkDots[index + 1].Clone();
                        if (CalCrossDotSubLin(dott, ddpLine, out ddot) <= 0)
                            continue;
                        bkDots[i + 1] = ddot.Clone();
                        subscript = dim - index + 1;
                        long tmp2 = i + 2;
                        for (; index < dim - 1; index++, tmp2++)
                        {
                            bkDots[tmp2] = olddots[index + 1].Clone();
                        }
                        dim = subscript;
                        for (j = 0; j < dim; j++)
                            olddots[j] = bkDots[j].Clone();
                    }
                }
            }
            return 1;
        }

        // 平行环绕0: 不计算法向量，且不限制点击
        public static short CalParallelLin7(MapPoint[] inDots, double dis, bool bCheck, int dirt, out MapPoint[] bkDots)
        {
            // Offsets inDots by dis without a guide point: dirt picks the side, the first offset
            // segment comes from CalParallelLin3, the remaining vertices follow the bisector chain
            // of CalParallelLin5, and bCheck enables loop removal.
            bkDots = new MapPoint[inDots.Length];
            if (null == inDots || inDots.Length < 2)
                return 0;
            long i = 0, j, index, subscript;
            long dim = inDots.Length;
            if (dim <= 1)
                return 0;

            MapPoint[] ddpLine = new MapPoint[2];
            MapPoint[] dott = new MapPoint[2];
            MapPoint[] temp = new MapPoint[2];
            MapPoint ddot = new MapPoint();

            // dirt is negated and a result of zero or less negates dis, so dirt >= 0 passes -dis
            // to CalParallelLin3 and dirt < 0 passes +dis. Example: dirt 1 and dis 2 give -2.
            dirt = -dirt;
            if (dirt <= 0)
                dis = -1 * dis;

            ddpLine[0] = inDots[0].Clone();
            ddpLine[1] = inDots[1].Clone();

            CalParallelLin3(ddpLine, dis, out temp);
            CalVerLinCrossDot(ddpLine, out dott);
            if (CalCrossDotLinAndLin1(temp, dott, out bkDots[0]) <= 0)
                bkDots[0] = temp[0].Clone();
            for (i = 1; i < dim - 1; i++) // inDots -> bkDots
            {
                CalAngBisectorLin1(inDots[i], inDots[i - 1], inDots[i + 1], out dott);
                if (CalCrossDotLinAndLin1(temp, dott, out bkDots[i]) <= 0)
                    bkDots[i] = bkDots[i - 1].Clone();
                ddpLine[0] = inDots[i].Clone();
                ddpLine[1] = inDots[i + 1].Clone();
                CalParallelLinCrossDot(ddpLine, bkDots[i], out temp);
            }
            ddpLine[0] = inDots[dim - 1].Clone();
            ddpLine[1] = inDots[dim - 2].Clone();
            CalVerLinCrossDot(ddpLine, out dott);
            if (CalCrossDotLinAndLin1(temp, dott, out bkDots[dim - 1]) <= 0)
                bkDots[dim - 1] = bkDots[dim - 2].Clone();
            if (bCheck)		// 是否要检验环的正确性与处理
            {
                MapPoint[] olddots = new MapPoint[dim];
                if (olddots != null)
                {
                    for (int a = 0; a < dim; a++)
                    {
                        olddots[a] = bkDots[a].Clone();
                    }

                    for (i = 0; i < dim - 1; i++)
                    {
                        temp[0] = bkDots[i].Clone();
                        temp[1] = bkDots[i + 1].Clone();
                        index = -1;
                        for (j = i + 1; j < dim - 1; j++)
                        {
                            ddpLine[0] = bkDots[j].Clone();
                            ddpLine[1] = bkDots[j + 1].Clone();
                            if (CalCrossDotSubLin(temp, ddpLine, out ddot) <= 0)
                                continue;
                            index = j;
                        }
                        if (index < 0)
                            continue;
                        ddpLine[0] = bkDots[index].Clone();
                        ddpLine[1] = bkDots[index + 1].Clone();
                        if (CalCrossDotSubLin(temp, ddpLine, out ddot) <= 0)
                            continue;
                        bkDots[i + 1] = ddot.Clone();
                        subscript = dim - index + 1;
                        long tmp2 = i + 2;
                        for (; index < dim - 1; index++, tmp2++)
                        {
                            bkDots[tmp2] = olddots[index + 1].Clone();
                        }
                        dim = subscript;
                        for (j = 0; j < dim; j++)
                            olddots[j] = bkDots[j].Clone();
                    }
                }
            }
            return 1;
        }


        /// <summary>
        /// Builds the segment that starts at fxy, runs parallel to ddpLine and ends level with
        /// fmouse's projection onto ddpLine; dis1 is its length.
        /// </summary>
        public static short CalParallelLinByPnt(MapPoint[] ddpLine,
                                                MapPoint fxy, MapPoint fmouse,
                                                out MapPoint[] bkDots, out double dis1)
        {
            bkDots = new MapPoint[2];
            dis1 = 0;
            if (null == ddpLine || ddpLine.Length < 2)
                return 0;
            double fxd, fyd, flen, fDis;
            MapPoint ftmp = new MapPoint();
            MapPoint ftrgdot = new MapPoint();
            flen = System.Math.Sqrt((ddpLine[0].X - ddpLine[1].X) * (ddpLine[0].X - ddpLine[1].X) + (ddpLine[0].Y - ddpLine[1].Y) * (ddpLine[0].Y - ddpLine[1].Y));
            if (flen < (double)CalculateTool.MIN_DOUBLE)
                return 0;
            CalGetVerFoot(ddpLine, fxy, out ftmp);
            fDis = System.Math.Sqrt((fxy.X - ftmp.X) * (fxy.X - ftmp.X) + (fxy.Y - ftmp.Y) * (fxy.Y - ftmp.Y));
            if (CalClockWise(ddpLine[0], ddpLine[1], fxy) > 0)
                fDis = (-1) * fDis;
            fyd = (ddpLine[1].Y - ddpLine[0].Y) / flen;
            fxd = (ddpLine[1].X - ddpLine[0].X) / flen;
            // Axis-aligned lines take fmouse's X (horizontal) or Y (vertical) directly, since the
            // parallel through fxy keeps the other coordinate. Example: ddpLine (0,0),(10,0), fxy
            // (2,3) and fmouse (7,9) give (2,3),(7,3) and dis1 5.
            if (System.Math.Abs(ddpLine[0].Y - ddpLine[1].Y) < CalculateTool.MIN_DOUBLE_DIST)
            {
                bkDots[0] = fxy.Clone();
                bkDots[1].X = fmouse.X;
                bkDots[1].Y = bkDots[0].Y;
            }
            else
                if (System.Math.Abs(ddpLine[0].X - ddpLine[1].X) < CalculateTool.MIN_DOUBLE_DIST)
                {
                    bkDots[0] = fxy.Clone();
                    bkDots[1].X = bkDots[0].X;
                    bkDots[1].Y = fmouse.Y;
                }
                else
                {
                    // fmouse's foot lies on ddpLine; moving it by the signed fDis along the left
                    // normal puts it on the parallel through fxy.
                    CalGetVerFoot(ddpLine, fmouse, out ftmp);
                    bkDots[0] = fxy.Clone();
                    bkDots[1].X = ftmp.X - fDis * fyd;
                    bkDots[1].Y = ftmp.Y + fDis * fxd;
                }
            fDis = System.Math.Sqrt((fxy.X - bkDots[1].X) * (fxy.X - bkDots[1].X) + (fxy.Y - bkDots[1].Y) * (fxy.Y - bkDots[1].Y));
            dis1 = System.Math.Abs(fDis);
            return 1;
        }
        // 求垂足点。垂足点在线上返回1，不在线上返回-1//
        public static short CalGetVerFoot(MapPoint[] ddpLine, MapPoint fxy, out MapPoint bkDot)
        {
            // Projects fxy onto the infinite line through ddpLine[0] and ddpLine[1]. Returns 0 for
            // fewer than two points or a zero-length line, -1 when the foot's Y lies outside the
            // endpoints' Y span, and 1 otherwise; the foot is returned in both nonzero cases. Only
            // Y is compared, so callers needing an X test, such as CalLinToPntDist, add their own.
            bkDot = new MapPoint();
            if (null == ddpLine || ddpLine.Length < 2)
                return 0;
            short tmp = 0;
            double fyd, fxd, flen;
            MapPoint ftmp = new MapPoint();
            if (null == ddpLine)
                return tmp;
            if (null == bkDot)
                return tmp;
            flen = System.Math.Sqrt((ddpLine[0].X - ddpLine[1].X) * (ddpLine[0].X - ddpLine[1].X) + (ddpLine[0].Y - ddpLine[1].Y) * (ddpLine[0].Y - ddpLine[1].Y));
            if (System.Math.Abs(flen) < CalculateTool.ZERO_FLOAT)
                return tmp;
            // fyd and fxd form the unit direction; axis-aligned lines take the short paths below
            // so the general formula never divides by a zero component.
            fyd = (ddpLine[1].Y - ddpLine[0].Y) / flen;
            fxd = (ddpLine[1].X - ddpLine[0].X) / flen;
            // 计算垂足距离 // 将ll-> FtmpDot 暂不让x,y坐标分离 //
            if (System.Math.Abs(fyd) < CalculateTool.ZERO_FLOAT)
            {
                ftmp.X = fxy.X;
                ftmp.Y = ddpLine[0].Y;

            }
            else
                if (System.Math.Abs(fxd) < CalculateTool.ZERO_FLOAT)
                {
                    ftmp.X = ddpLine[0].X;
                    ftmp.Y = fxy.Y;
                }
                else
                {
                    // The general case solves Y = y0 + m(X - x0) against the perpendicular through
                    // fxy, with m = fyd/fxd, giving X = (x0*m + fx/m + fy - y0)/(m + 1/m) and the
                    // matching Y. Example: line (0,0),(4,4) and fxy (4,0) give m 1 and foot (2,2).
                    ftmp.X = (ddpLine[0].X * fyd / fxd + fxy.X * fxd / fyd + fxy.Y - ddpLine[0].Y) / (fyd / fxd + fxd / fyd);
                    ftmp.Y = (ddpLine[0].Y * fxd / fyd + fxy.Y * fyd / fxd + fxy.X - ddpLine[0].X) / (fyd / fxd + fxd / fyd);
                }
            // 计算垂足点是否在线上 // 如果不在，将会 -1		
            double ftmpfo, ftmpft;
            ftmpfo = ddpLine[0].Y - ftmp.Y;
            ftmpft = ddpLine[1].Y - ftmp.Y;

            // A positive product means both endpoints are above or both below the foot. In the
            // example the differences -2 and 2 give a negative product and status 1.
            if (ftmpfo * ftmpft > 0)
                tmp = -1;
            else
                tmp = 1;

            bkDot = ftmp.Clone();
            return tmp;
        }
        // 已知三点求顺时针方向//
        public static short CalClockWise(MapPoint ddDot0, MapPoint ddDot1, MapPoint ddDot2)
        {
            // d1 - d2 is the cross product of ddDot0 to ddDot1 and ddDot0 to ddDot2: positive
            // (ddDot2 to the left, a counterclockwise turn with Y up) returns -1, negative returns
            // 1, and a magnitude within MIN_VALUE_SPEC returns 0 for collinear. Example:
            // (0,0),(1,0),(0,1) gives d1 1, d2 0 and -1.
            double d1 = ((ddDot1.X - ddDot0.X) * (ddDot2.Y - ddDot0.Y));
            double d2 = ((ddDot1.Y - ddDot0.Y) * (ddDot2.X - ddDot0.X));
            if (System.Math.Abs(d1 - d2) <= CalculateTool.MIN_VALUE_SPEC)
                return 0;
            else if (d1 > d2)
                return -1;
            else if (d1 < d2)
                return 1;
            else
                return 0;
        }
        // 求两直线交点，相交返回1，否则返回0
        public static short CalCrossDotLinAndLin1(MapPoint[] ddPLin1, MapPoint[] ddPLin2, out MapPoint bkDot)
        {
            // Intersects the two infinite lines. Returns 0 when either has zero length, both are
            // vertical, or their slopes differ by less than MIN_DOUBLE_DIST; one vertical line is
            // handled by evaluating the other at its X. Example: (0,0),(1,1) and (0,2),(2,0) give
            // slopes 1 and -1, intercepts 0 and 2, and the point (1,1).
            bkDot = new MapPoint();
            if (null == ddPLin1 || ddPLin1.Length < 2)
                return 0;
            if (null == ddPLin2 || ddPLin2.Length < 2)
                return 0;
            MapPoint fDot = new MapPoint();
            double flen1, flen2, fe2, fe1;
            Boolean fLen1 = true;
            Boolean fLen2 = true;
            flen1 = (ddPLin1[0].X - ddPLin1[1].X) * (ddPLin1[0].X - ddPLin1[1].X) + (ddPLin1[0].Y - ddPLin1[1].Y) * (ddPLin1[0].Y - ddPLin1[1].Y);
            flen2 = (ddPLin2[0].X - ddPLin2[1].X) * (ddPLin2[0].X - ddPLin2[1].X) + (ddPLin2[0].Y - ddPLin2[1].Y) * (ddPLin2[0].Y - ddPLin2[1].Y);
            if (System.Math.Abs(flen1) < CalculateTool.ZERO_FLOAT || System.Math.Abs(flen2) < CalculateTool.ZERO_FLOAT)
                return 0;
            // 判断直线是否竖直
            if (System.Math.Abs(ddPLin1[0].X - ddPLin1[1].X) < CalculateTool.MIN_DOUBLE_DIST)
                fLen1 = false;
            if (System.Math.Abs(ddPLin2[0].X - ddPLin2[1].X) < CalculateTool.MIN_DOUBLE_DIST)
                fLen2 = false;
            if ((!fLen2) && (!fLen1))
                return 0;
            // 计算两个系数 
            if (!fLen1)
            {
                fe2 = (ddPLin2[0].Y - ddPLin2[1].Y) / (ddPLin2[0].X - ddPLin2[1].X);
                double t = ddPLin2[0].Y - fe2 * ddPLin2[0].X;
                fDot.X = ddPLin1[0].X;
                fDot.Y = (fe2 * fDot.X + t);

            }
            else
                if (!fLen2)
                {
                    fe1 = (ddPLin1[0].Y - ddPLin1[1].Y) / (ddPLin1[0].X - ddPLin1[1].X);
                    double t1 = ddPLin1[0].Y - (fe1 * ddPLin1[0].X);
                    fDot.X = ddPLin2[0].X;
                    fDot.Y = (fe1 * fDot.X + t1);
                }
                else
                {
                    fe1 = (ddPLin1[0].Y - ddPLin1[1].Y) / (ddPLin1[0].X - ddPLin1[1].X);
                    fe2 = (ddPLin2[0].Y - ddPLin2[1].Y) / (ddPLin2[0].X - ddPLin2[1].X);
                    if (System.Math.Abs(fe1 - fe2) < CalculateTool.MIN_DOUBLE_DIST)
                        return 0;
                    double fy1, fy2;
                    fy1 = ddPLin1[0].Y - (fe1 * ddPLin1[0].X);
                    fy2 = ddPLin2[0].Y - (fe2 * ddPLin2[0].X);
                    fDot.X = (fy2 - fy1) / (fe1 - fe2);
                    fDot.Y = (fe1 * fDot.X + fy1);
                }
            bkDot = fDot.Clone();
            return 1;
        }
        public static short CalCrossDotSubLin(MapPoint[] ddPLin1, MapPoint[] ddPLin2, out MapPoint bkDot)
        {
            // Segment crossing: CalInnterCross2 first requires each segment's endpoints to
            // straddle or touch the other's line, and only then is the infinite-line crossing
            // computed; a touching pair can still return 0 when the lines are parallel.
            bkDot = new MapPoint();
            if (null == ddPLin1 || ddPLin1.Length < 2)
                return 1;
            if (null == ddPLin2 || ddPLin2.Length < 2)
                return 1;
            if (CalInnterCross2(ddPLin1, ddPLin2) <= 0)
                return 0;
            return CalCrossDotLinAndLin1(ddPLin1, ddPLin2, out bkDot);
        }
        public static short CalCrossDotSubLin1(MapPoint[] ddPLin1, MapPoint[] ddPLin2, out MapPoint bkDot)
        {
            // Line-against-segment test: returns 0 only when both endpoints of ddPLin2 lie
            // strictly on one side of the line through ddPLin1 (CalInnterCross result 1);
            // otherwise the infinite-line crossing is returned, so ddPLin1 acts as an unbounded
            // line.
            bkDot = new MapPoint();
            if (ddPLin1 == null || ddPLin1.Length < 2 || ddPLin2 == null || ddPLin2.Length < 2)
                return 1;
            if (CalInnterCross(ddPLin1[0], ddPLin1[1], ddPLin2[0], ddPLin2[1]) == 1)
                return 0;

            return CalCrossDotLinAndLin1(ddPLin1, ddPLin2, out bkDot);
        }
        public static short CalCrossDotSubLin2(MapPoint[] ddPLin1, MapPoint[] ddPLin2, out MapPoint bkDot)
        {
            // Classifies the crossing along ddPLin1 with CalPntPosition: 2 when it lies strictly
            // between ddPLin1's endpoints, 1 when beyond ddPLin1[1], and 3 when CalPntPosition
            // gives 0, such as exactly on an endpoint. A crossing before ddPLin1[0] leaves ret 0
            // and bkDot empty.
            bkDot = new MapPoint();
            if (ddPLin1 == null || ddPLin1.Length < 2 || ddPLin2 == null || ddPLin2.Length < 2)
                return 1;
            short ret = 0;
            MapPoint dd = new MapPoint();
            if (CalCrossDotSubLin1(ddPLin1, ddPLin2, out dd) <= 0)
                return ret;
            switch (CalPntPosition(ddPLin1[0], ddPLin1[1], dd))
            {
                case 0:
                    ret = 3;
                    bkDot = dd.Clone();
                    break;
                case 1:
                    ret = 1;
                    bkDot = dd.Clone();
                    break;
                case 3:
                    ret = 2;
                    bkDot = dd.Clone();
                    break;
            }
            return ret;
        }
        public static short CalCrossDotRayLin(MapPoint[] ddPLin1, MapPoint[] ddPLin2, out MapPoint bkDot)
        {
            // Treats ddPLin1 as a ray from ddPLin1[0] through ddPLin1[1] and ddPLin2 as a full
            // line: 2 for a crossing strictly between the two ray points, 1 beyond ddPLin1[1], and
            // -1 when the lines do not meet or the crossing is behind the start or exactly on an
            // endpoint.
            bkDot = new MapPoint();
            if (null == ddPLin1 || ddPLin1.Length < 2)
                return 1;
            if (null == ddPLin2 || ddPLin2.Length < 2)
                return 1;
            short ret = -1;
            MapPoint dd = new MapPoint();
            if (CalCrossDotLinAndLin1(ddPLin1, ddPLin2, out dd) <= 0)
                return ret;
            switch (CalPntPosition(ddPLin1[0], ddPLin1[1], dd))
            {
                case 1:
                    ret = 1;
                    bkDot = dd.Clone();
                    break;
                case 3:
                    ret = 2;
                    bkDot = dd.Clone();
                    break;
            }
            return ret;
        }
        public static short CalInnerTangencyCircle(MapPoint[] ddDot, out MapPoint bkDot)
        {
            // Finds the incentre of the triangle ddDot[0..2] by intersecting the angle bisectors
            // at ddDot[0] and ddDot[1], each written as Y = slope*X + intercept with slope
            // tan(half angle + base direction). Coincident vertices or parallel bisectors return
            // 0.
            bkDot = new MapPoint();
            if (null == ddDot || ddDot.Length < 3)
                return 0;
            double a, b, c, lc;
            MapPoint[] ddLine = new MapPoint[3];
            double lc0 = (ddDot[0].X - ddDot[1].X) * (ddDot[0].X - ddDot[1].X)
                        + (ddDot[0].Y - ddDot[1].Y) * (ddDot[0].Y - ddDot[1].Y);
            double lc1 = (ddDot[0].X - ddDot[2].X) * (ddDot[0].X - ddDot[2].X)
                        + (ddDot[0].Y - ddDot[2].Y) * (ddDot[0].Y - ddDot[2].Y);
            double lc2 = (ddDot[1].X - ddDot[2].X) * (ddDot[1].X - ddDot[2].X)
                        + (ddDot[1].Y - ddDot[2].Y) * (ddDot[1].Y - ddDot[2].Y);
            if ((System.Math.Abs(lc0) < ZERO_FLOAT) || (System.Math.Abs(lc1) < ZERO_FLOAT)
                || System.Math.Abs(lc2) < ZERO_FLOAT)
                return 0;
            ddLine[0] = ddDot[1].Clone();
            ddLine[1] = ddDot[2].Clone();
            a = CalTriangleAngle1(ddDot[0], ddLine);
            // The base direction is the side lying clockwise of the other, folded into [0, PI), so
            // adding half the interior angle turns into the triangle.
            if (CalClockWise(ddDot[0], ddLine[0], ddLine[1]) < (double)0)
            {
                CalLinAng(ddDot[0], ddLine[0], out c);
                if (c < (double)0)
                    c += (double)PI;
            }
            else
            {
                CalLinAng(ddDot[0], ddLine[1], out c);
                if (c < (double)0)
                    c += (double)PI;
            }
            a = a / 2f + c;
            double la = System.Math.Tan(a);
            double lb = (ddDot[0].Y - la * ddDot[0].X);
            ddLine[0] = ddDot[0].Clone();
            ddLine[1] = ddDot[2].Clone();

            b = CalTriangleAngle1(ddDot[1], ddLine);
            if (CalClockWise(ddDot[1], ddLine[0], ddLine[1]) < (double)0)
            {
                CalLinAng(ddDot[1], ddLine[0], out c);
                if (c < (double)0)
                    c += (double)PI;
            }
            else
            {
                CalLinAng(ddDot[1], ddLine[1], out c);
                if (c < (double)0)
                    c += (double)PI;
            }
            // Example: (0,0),(4,0),(0,4) give the bisector Y = X at ddDot[0] and, at ddDot[1], an
            // angle of 7*PI/8 with slope about -0.414, so the centre is about (1.172, 1.172), the
            // inradius of that right triangle.
            b = b / 2f + c;
            double tanb = System.Math.Tan(b);
            double tanc = (ddDot[1].Y - tanb * ddDot[1].X);
            if (System.Math.Abs(la - tanb) < ZERO_FLOAT)
                return 0;
            MapPoint ddot = new MapPoint();
            ddot.X = (tanc - lb) / (la - tanb);
            ddot.Y = (tanb * ddot.X + tanc);
            bkDot = ddot.Clone();
            return 1;
        }

        /// <summary>
        /// 计算三角形的外心，三角形的顶点坐标存储在点数组ddDot中，三角
        /// </summary>
        /// <param name="ddDot"></param>
        /// <param name="CenterPnt"></param>
        /// <returns></returns>
        public static short CalTriangleCenter(MapPoint[] ddDot, out MapPoint CenterPnt)
        {
            // Subtracting the squared-distance equation at ddDot[0] from those at ddDot[1] and
            // ddDot[2] gives the linear system aX + bY = c, dX + eY = f, solved by Cramer's rule;
            // a determinant below MIN_VALUE_SPEC (collinear points) returns 0. Example:
            // (0,0),(4,0),(0,4) give a 8, b 0, c 16, d 0, e 8, f 16 and centre (2,2).
            CenterPnt = new MapPoint();
            if (null == ddDot || ddDot.Length < 3)
                return 0;
            MapPoint[] Pnt = new MapPoint[3];
            double[][] fCenter = new double[3][];
            fCenter[0] = new double[2];
            fCenter[1] = new double[2];
            fCenter[2] = new double[2];

            Pnt[0] = ddDot[0].Clone();
            Pnt[1] = ddDot[1].Clone();
            Pnt[2] = ddDot[2].Clone();

            double a, b, c, d, e, f;
            for (short i = 0; i < 3; i++)
            {
                fCenter[i][0] = Pnt[i].X;
                fCenter[i][1] = Pnt[i].Y;
            }
            a = 2 * (fCenter[1][0] - fCenter[0][0]);
            b = 2 * (fCenter[1][1] - fCenter[0][1]);
            c = fCenter[1][0] * fCenter[1][0] - fCenter[0][0] * fCenter[0][0] + (fCenter[1][1] * fCenter[1][1] - fCenter[0][1] * fCenter[0][1]);
            d = 2 * (fCenter[2][0] - fCenter[0][0]);
            e = 2 * (fCenter[2][1] - fCenter[0][1]);
            f = fCenter[2][0] * fCenter[2][0] - fCenter[0][0] * fCenter[0][0] + (fCenter[2][1] * fCenter[2][1] - fCenter[0][1] * fCenter[0][1]);
            if (System.Math.Abs(a * e - b * d) < MIN_VALUE_SPEC)
                return 0;
            CenterPnt.X = (double)((c * e - b * f) / (a * e - b * d));
            CenterPnt.Y = (double)((a * f - c * d) / (a * e - b * d));
            return 1;
        }
        //如果是同一条直线取逆时钟为0
        public static short CalPntPosition(MapPoint p0, MapPoint p1, MapPoint p2)//判断p2是否在p0********p1的中间
        {
            // Returns 0 unless p2 is collinear with p0 and p1; then, comparing X for a horizontal
            // line and Y otherwise, 1 means p2 lies beyond p1, 2 before p0, 3 strictly between
            // them, and 0 covers p2 on an endpoint. Example: p0 (0,0), p1 (2,0), p2 (10,0) give
            // (0-2)(10-2) < 0 and 1.
            short nPos = 0;
            if (CalPntPosition1(p0, p1, p2) <= 0)
                return 0;
            double fDis;
            fDis = p0.Y - p1.Y;
            if (System.Math.Abs(fDis) < CalculateTool.MIN_DOUBLE_DIST)
            {
                if ((p0.X - p1.X) * (p2.X - p1.X) < 0) nPos = 1;
                else if ((p1.X - p0.X) * (p2.X - p0.X) < 0) nPos = 2;
                else if ((p1.X - p2.X) * (p0.X - p2.X) < 0) nPos = 3;
            }
            else
            {
                if ((p0.Y - p1.Y) * (p2.Y - p1.Y) < 0) nPos = 1;
                else if ((p1.Y - p0.Y) * (p2.Y - p0.Y) < 0) nPos = 2;
                else if ((p1.Y - p2.Y) * (p0.Y - p2.Y) < 0) nPos = 3;
            }
            return nPos;
        }
        public static short CalPntPosition1(MapPoint p0, MapPoint p1, MapPoint p2)//判断p2是否在p0********p1的中间
        {
            // 1 when CalClockWise finds the three points collinear within MIN_VALUE_SPEC,
            // otherwise 0; swapping p1 and p2 does not change the result.
            short nPos = 0;
            if (CalClockWise(p0, p1, p2) == 0)
                nPos = 1;
            return nPos;
        }
        public static double CalAngleBetween(MapPoint[] ddLine0, MapPoint[] ddLine1)
        {
            // Folds both directions into [0, PI) and returns their absolute difference, so the
            // result ignores which way each segment points. Example: (0,0) to (1,0) and (0,0) to
            // (-1,-1) give 0 and PI/4, so PI/4.
            if (ddLine0 == null || ddLine0.Length < 2 || ddLine1 == null || ddLine1.Length < 2)
                return 0;
            double ang1, ang2;
            CalLinAng(ddLine0[0].Clone(), ddLine0[1].Clone(), out ang1);
            if (ang1 < 0)
                ang1 += (double)PI;
            CalLinAng(ddLine1[0].Clone(), ddLine1[1].Clone(), out ang2);
            if (ang2 < 0)
                ang2 += (double)PI;
            double dAng = System.Math.Abs(ang1 - ang2);
            return dAng;
        }
        public static double CalTriangleAngle(MapPoint ddDot0, MapPoint[] ddDots)
        {
            // Uses the folded directions from ddDot0 to each point; a difference above the
            // threshold is replaced by |PI - (fx1 - fx2)|.
            if (null == ddDots || ddDots.Length < 2)
                return 0;
            double fx1, fx2;
            CalLinAng(ddDot0, ddDots[0], out fx1);
            if (fx1 < (double)0)
                fx1 += (double)PI;
            CalLinAng(ddDot0, ddDots[1], out fx2);
            if (fx2 < (double)0)
                fx2 += (double)PI;

            double fx = System.Math.Abs(fx1 - fx2);
            if (fx > 1.5707963705062866f)
                fx = System.Math.Abs(PI - (fx1 - fx2));

            return fx;
        }
        public static double CalTriangleAngle1(MapPoint ddDot0, MapPoint[] ddDots)
        {
            // Angle at ddDot0 between the vectors to ddDots[0] and ddDots[1] from the normalised
            // dot product, in [0, PI]; cosines within MIN_DOUBLE_DIST of 1 or -1 map to 0 or PI,
            // so small rounding past ±1 does not reach Math.Acos. Example: (0,0) with (1,0) and
            // (0,1) gives cosine 0 and PI/2. A zero-length vector returns 0.
            if (null == ddDots || ddDots.Length < 2)
                return 0;

            double fx, fn;
            double lsx, lsy, rsx, rsy, ls, rs;
            lsx = ddDots[0].X - ddDot0.X;
            lsy = ddDots[0].Y - ddDot0.Y;
            rsx = ddDots[1].X - ddDot0.X;
            rsy = ddDots[1].Y - ddDot0.Y;
            ls = System.Math.Sqrt(lsx * lsx + lsy * lsy);
            rs = System.Math.Sqrt(rsx * rsx + rsy * rsy);
            double temp = ls * rs;
            if (temp == 0)
                return 0;
            
            fx = (lsx * rsx + lsy * rsy) / temp;

            if (System.Math.Abs(fx - 1) < MIN_DOUBLE_DIST)
                fn = 0;
            else if (fx + 1 < MIN_DOUBLE_DIST)
                fn = PI;
            else
                fn = System.Math.Acos(fx);

            return fn;
        }

        public static double CalNearPnt(MapPoint inDot, MapPoint[] ddpLin, out MapPoint bkDot)
        {
            // Returns 1 and the endpoint of ddpLin nearer to inDot, comparing squared distances;
            // equal distances pick ddpLin[1]. If inDot coincides with either endpoint it returns 0
            // and bkDot stays the empty point.
            bkDot = new MapPoint();
            if (null == ddpLin || ddpLin.Length < 2)
                return 0;
            //求内点与最近点的距离//
            double tmpd1 = (inDot.X - ddpLin[0].X) * (inDot.X - ddpLin[0].X)
                        + (inDot.Y - ddpLin[0].Y) * (inDot.Y - ddpLin[0].Y);
            double tmpd2 = (inDot.X - ddpLin[1].X) * (inDot.X - ddpLin[1].X)
                        + (inDot.Y - ddpLin[1].Y) * (inDot.Y - ddpLin[1].Y);
            if (System.Math.Abs(tmpd1) < CalculateTool.ZERO_FLOAT
                || System.Math.Abs(tmpd2) < CalculateTool.ZERO_FLOAT)
                return 0;
            // 实际的最短距离为开方
            // 选择起用最近点付指针
            if (tmpd1 >= tmpd2)
                bkDot = ddpLin[1].Clone();
            else
                bkDot = ddpLin[0].Clone();
            return 1;
        }

        public static short CalFlexLine(MapPoint p0, MapPoint p1, double dis, out MapPoint bkDot)
        {
            // Extends past p1 by dis along p0 to p1. Example: (0,0),(3,4) with dis 5 give (6,8);
            // CalFlexLine1 gives (0,0) and CalFlexLine2 gives (-3,-4) for the same input.
            bkDot = new MapPoint();
            double fxd, fyd;
            MapPoint ftmp = new MapPoint();
            double flen = System.Math.Sqrt((p0.X - p1.X) * (p0.X - p1.X) + (p0.Y - p1.Y) * (p0.Y - p1.Y));
            if (System.Math.Abs(flen) < CalculateTool.ZERO_FLOAT)
                return 0;
            fyd = (p1.Y - p0.Y) / flen;
            fxd = (p1.X - p0.X) / flen;

            ftmp.X = p1.X + dis * fxd;
            ftmp.Y = p1.Y + dis * fyd;
            bkDot = ftmp.Clone();
            return 1;
        }


        public static short CalFlexLine1(MapPoint p0, MapPoint p1, double dis, out MapPoint bkDot)
        {
            // The unit vector points from p1 to p0, so a positive dis moves p1 toward p0, and past
            // it when dis exceeds the segment length.
            bkDot = new MapPoint();
            double fxd, fyd;
            MapPoint ftmp = new MapPoint();
            double flen = System.Math.Sqrt((p0.X - p1.X) * (p0.X - p1.X) + (p0.Y - p1.Y) * (p0.Y - p1.Y));
            if (System.Math.Abs(flen) < CalculateTool.ZERO_FLOAT)
                return 0;
            fyd = (p0.Y - p1.Y) / flen;
            fxd = (p0.X - p1.X) / flen;
            ftmp.X = p1.X + dis * fxd;
            ftmp.Y = p1.Y + dis * fyd;
            bkDot = ftmp.Clone();
            return 1;
        }

        public static short CalFlexLine2(MapPoint p0, MapPoint p1, double dis, out MapPoint bkDot)
        {
            // Same unit vector as CalFlexLine1 but applied at p0, so the point moves away from p1.
            bkDot = new MapPoint();
            double fxd, fyd;
            MapPoint ftmp = new MapPoint();
            double flen = System.Math.Sqrt((p0.X - p1.X) * (p0.X - p1.X) + (p0.Y - p1.Y) * (p0.Y - p1.Y));
            if (System.Math.Abs(flen) < CalculateTool.ZERO_FLOAT)
                return 0;
            fyd = (p0.Y - p1.Y) / flen;
            fxd = (p0.X - p1.X) / flen;

            ftmp.X = p0.X + dis * fxd;
            ftmp.Y = p0.Y + dis * fyd;
            bkDot = ftmp.Clone();
            return 1;
        }

        public static short CalOtherPntOnParallel(MapPoint[] ddpLin, MapPoint fxy, double dis, out MapPoint bkDot)
        {
            // Moves fxy by dis along ddpLin: +X for a horizontal line and +Y for a vertical one
            // whatever their direction, otherwise along ddpLin[0] to ddpLin[1].
            bkDot = new MapPoint();
            if (null == ddpLin || ddpLin.Length < 2)
                return 0;
            double flen, fd, fe;
            MapPoint fTmpDot = new MapPoint();
            flen = System.Math.Sqrt((ddpLin[0].X - ddpLin[1].X) * (ddpLin[0].X - ddpLin[1].X) + (ddpLin[0].Y - ddpLin[1].Y) * (ddpLin[0].Y - ddpLin[1].Y));
            // These divisions run before the zero-length check; with doubles a zero length gives
            // infinity or NaN rather than an exception, and the check below returns 0 before they
            // are used.
            fd = (ddpLin[1].Y - ddpLin[0].Y) / flen;
            fe = (ddpLin[1].X - ddpLin[0].X) / flen;
            if (System.Math.Abs(flen) < CalculateTool.ZERO_FLOAT)
                return 0;
            if (System.Math.Abs(ddpLin[0].Y - ddpLin[1].Y) < CalculateTool.MIN_DOUBLE_DIST)
            {
                fTmpDot.X = fxy.X + dis;
                fTmpDot.Y = fxy.Y;
            }
            else
                if (System.Math.Abs(ddpLin[0].X - ddpLin[1].X) < CalculateTool.MIN_DOUBLE_DIST)
                {
                    fTmpDot.X = fxy.X;
                    fTmpDot.Y = fxy.Y + dis;
                }
                else
                {
                    fTmpDot.X = fxy.X + dis * fe;
                    fTmpDot.Y = fxy.Y + dis * fd;
                }
            bkDot = fTmpDot.Clone();
            return 1;
        }

        // 判断两线段在X方向是否同向，同向返回1，否则返回0
        public static short CalDirectForTwoLin(MapPoint[] ddpLin0, MapPoint[] ddpLin1)
        {
            // 1 when both segments run the same way in X (their X differences have the same sign);
            // a vertical segment gives a zero product and 0.
            if (ddpLin0 == null || ddpLin0.Length < 2 || ddpLin1 == null || ddpLin1.Length < 2)
                return 0;
            // 计算两线的方向性系数
            double tmpd = (ddpLin0[0].X - ddpLin0[1].X) * (ddpLin1[0].X - ddpLin1[1].X);
            if (tmpd > (double)0)
                return 1;
            else
                return 0;
        }
        public static short CalTangencyCircleByLin(MapPoint[] pTanLin, MapPoint fxy,
                                                   out MapPoint bkDot)
        {
            // Finds the centre of the circle tangent to the line pTanLin at pTanLin[1] and passing
            // through fxy: where the perpendicular to pTanLin at pTanLin[1] meets the
            // perpendicular bisector of pTanLin[1] and fxy, whose midpoint is testDot. Returns 0
            // when the line and that chord are both horizontal, since both perpendiculars would be
            // vertical.
            bkDot = new MapPoint();
            if (null == pTanLin || pTanLin.Length < 2)
                return 0;
            double flen0, flen1, fe0, fe1, fy0, fy1;
            Boolean fLen0 = true;
            Boolean fLen1 = true;
            MapPoint fDot = new MapPoint();
            MapPoint testDot = new MapPoint();
            flen0 = (pTanLin[0].X - pTanLin[1].X) * (pTanLin[0].X - pTanLin[1].X)
                    + (pTanLin[0].Y - pTanLin[1].Y) * (pTanLin[0].Y - pTanLin[1].Y);
            flen1 = (pTanLin[0].X - fxy.X) * (pTanLin[0].X - fxy.X)
                    + (pTanLin[0].Y - fxy.Y) * (pTanLin[0].Y - fxy.Y);
            if (System.Math.Abs(flen0) < CalculateTool.ZERO_FLOAT || System.Math.Abs(flen1) < CalculateTool.ZERO_FLOAT)
                return 0;

            testDot.X = (pTanLin[1].X + fxy.X) / (double)2;
            testDot.Y = (pTanLin[1].Y + fxy.Y) / (double)2;

            if (System.Math.Abs(pTanLin[1].Y - pTanLin[0].Y) < CalculateTool.MIN_DOUBLE_DIST)
                fLen0 = false;
            if (System.Math.Abs(pTanLin[1].Y - fxy.Y) < CalculateTool.MIN_DOUBLE_DIST)
                fLen1 = false;
            if (!fLen1 && !fLen0)
                return 0;
            // A horizontal tangent line makes the radius vertical through pTanLin[1], so X is that
            // point's X and Y comes from the bisector. Example: pTanLin (-1,0),(0,0) and fxy (2,2)
            // give bisector slope -1 through (1,1) and centre (0,2), radius 2.
            if (!fLen0)
            {
                fe1 = -1 * (pTanLin[1].X - fxy.X) / (pTanLin[1].Y - fxy.Y);
                fy1 = testDot.Y - fe1 * testDot.X;
                fDot.X = pTanLin[1].X;
                fDot.Y = fe1 * fDot.X + fy1;
            }
            else
                if (!fLen1)
                {
                    fe0 = -1 * (pTanLin[1].X - pTanLin[0].X) / (pTanLin[1].Y - pTanLin[0].Y);
                    fy0 = testDot.Y - fe0 * pTanLin[1].X;
                    fDot.X = testDot.X;
                    fDot.Y = fe0 * fDot.X + fy0;
                }
                else
                {
                    fe0 = -1 * (pTanLin[1].X - pTanLin[0].X) / (pTanLin[1].Y - pTanLin[0].Y);
                    fe1 = -1 * (pTanLin[1].X - fxy.X) / (pTanLin[1].Y - fxy.Y);
                    if (System.Math.Abs(fe1 - fe0) < CalculateTool.MIN_DOUBLE)
                        return 0;
                    fy0 = pTanLin[1].Y - fe0 * pTanLin[1].X;
                    fy1 = testDot.Y - fe1 * testDot.X;
                    fDot.X = (fy1 - fy0) / (fe0 - fe1);
                    fDot.Y = fe1 * fDot.X + fy1;
                }
            bkDot = fDot.Clone();
            return 1;
        }
        public static short CalTangencyCircle(MapPoint dCenDot, MapPoint dTanDot, MapPoint fxy,
                                              out MapPoint bkDot)
        {
            // Centre of the circle tangent at dTanDot to the circle centred at dCenDot and passing
            // through fxy: where the radius line through dCenDot and dTanDot meets the
            // perpendicular bisector of dTanDot and fxy. Returns 0 when the radius line is
            // vertical and the chord horizontal, since both lines would then be vertical.
            double fe0, fe1, fy0, fy1;
            Boolean flen0 = true;
            Boolean flen1 = true;
            bkDot = new MapPoint();
            MapPoint fDot = new MapPoint();
            MapPoint testDot = new MapPoint();
            testDot.X = (dTanDot.X + fxy.X) / (double)2;
            testDot.Y = (dTanDot.Y + fxy.Y) / (double)2;
            if (System.Math.Abs(dTanDot.X - dCenDot.X) < CalculateTool.MIN_DOUBLE_DIST)
                flen0 = false;
            if (System.Math.Abs(dTanDot.Y - fxy.Y) < CalculateTool.MIN_DOUBLE_DIST)
                flen1 = false;
            if (!flen1 && !flen0)
                return 0;
            if (!flen0)
            {
                fe1 = -1 * (dTanDot.X - fxy.X) / (dTanDot.Y - fxy.Y);
                fy1 = testDot.Y - fe1 * testDot.X;
                fDot.X = dTanDot.X;
                fDot.Y = fe1 * fDot.X + fy1;
            }
            else
                if (!flen1)
                {
                    fe0 = (dTanDot.Y - dCenDot.Y) / (dTanDot.X - dCenDot.X);
                    fy0 = dTanDot.Y - fe0 * dTanDot.X;
                    fDot.X = testDot.X;
                    fDot.Y = fe0 * fDot.X + fy0;
                }
                else
                {
                    // Example: centre (0,0), tangent point (5,0) and fxy (8,4) give fe0 0, fe1
                    // -0.75 through midpoint (6.5,2), and centre about (9.167,0), 4.167 from both
                    // (5,0) and (8,4).
                    fe0 = (dTanDot.Y - dCenDot.Y) / (dTanDot.X - dCenDot.X);
                    fe1 = -1 * (dTanDot.X - fxy.X) / (dTanDot.Y - fxy.Y);
                    if (System.Math.Abs(fe1 - fe0) < CalculateTool.MIN_DOUBLE)
                        return 0;
                    fy0 = dTanDot.Y - fe0 * dTanDot.X;
                    fy1 = testDot.Y - fe1 * testDot.X;
                    fDot.X = (fy1 - fy0) / (fe0 - fe1);
                    fDot.Y = fe1 * fDot.X + fy1;
                }
            bkDot = fDot.Clone();
            return 1;
        }
        // 已知园心与切点，随机获取一个与圆相切的点//
        public static short CalRandomPnt(MapPoint dCenDot, MapPoint dTanDot, out MapPoint bkDot)
        {
            // Returns a fixed point on the tangent at dTanDot, which is perpendicular to the
            // radius from dCenDot: 10 units above dTanDot when the radius is horizontal, otherwise
            // the tangent-line point 2 units to the right in X.
            bkDot = new MapPoint();
            MapPoint fTmp = new MapPoint();
            if (System.Math.Abs(dCenDot.Y - dTanDot.Y) < CalculateTool.MIN_DOUBLE_DIST)
            {
                fTmp.X = dTanDot.X;
                fTmp.Y = dTanDot.Y + 10;
            }
            else
            {
                double fy = -1 * (dCenDot.X - dTanDot.X) / (dCenDot.Y - dTanDot.Y);
                double fx = (dTanDot.Y - fy * dTanDot.X);
                fTmp.X = dTanDot.X + 2;
                fTmp.Y = fy * fTmp.X + fx;
            }
            bkDot = fTmp.Clone();
            return 1;
        }//平面坐标系，向量运算---1//
        public static short CalInnterCross(MapPoint p0, MapPoint p1,
                                           MapPoint p2, MapPoint p3)
        {
            // Side test of p2 and p3 against the line through p0 and p1: 1 when both are strictly
            // on the same side, 2 when either lies on the line, 0 when they are on opposite sides.
            // Example: p0 (0,0), p1 (4,0), p2 (1,1), p3 (2,-1) give signs 1 and -1 and 0.
            short exitflag = 0;
            long _kin, _gin;
            _kin = CalClockWise(p0, p2, p1);
            _gin = CalClockWise(p0, p3, p1);

            if (_gin * _kin > (long)0)
                exitflag = 1;
            else if (_gin * _kin == (long)0)
                exitflag = 2;
            return exitflag;
        }


        public static short CalInnterCross1(MapPoint p0, MapPoint p1, MapPoint p2, MapPoint p3)
        {//平面坐标系，向量运算
            // Two-way straddle test: 1 when p2 and p3 are not strictly on one side of line p0p1
            // and p0 and p1 are not strictly on one side of line p2p3, i.e. the segments cross or
            // touch. Example: (0,0)-(2,2) and (0,2)-(2,0) give opposite signs both ways and 1.
            short exitflag = 0;
            long _kin, _gin, k2, g2;
            _kin = CalClockWise(p0, p2, p1);
            _gin = CalClockWise(p0, p3, p1);
            k2 = CalClockWise(p2, p0, p3);
            g2 = CalClockWise(p2, p1, p3);
            if (_gin * _kin <= (long)0 && k2 * g2 <= (long)0)
                exitflag = 1;
            return exitflag;
        }

        public static short CalAtSameSide(MapPoint A, MapPoint B, MapPoint p1, MapPoint p2)
        {
            // 1 when p1 and p2 are on the same side of line AB or either lies on it, 0 when they
            // are strictly on opposite sides; a vertical AB compares X offsets, otherwise the sign
            // of fb*X + fc - Y at each point is compared.
            short flag = 0;
            double fb = 0.0;
            double fc = 0.0;
            if (System.Math.Abs(A.X - B.X) < CalculateTool.ZERO_FLOAT)
            {
                if ((p1.X - A.X) * (p2.X - A.X) < 0)
                    flag = 0;
                else
                    flag = 1;
            }
            else
            {
                fb = (B.Y - A.Y) / (B.X - A.X);
                fc = A.Y - fb * A.X;
                double val1, val2;
                val1 = fb * p1.X + fc - p1.Y;
                val2 = fb * p2.X + fc - p2.Y;
                if (val1 * val2 < 0)
                    flag = 0;
                else
                    flag = 1;
            }
            return flag;
        }

        public static short CalInnterCross2(MapPoint[] p0, MapPoint[] p1)
        {
            // Array form of CalInnterCross1; fewer than two points in either array return 0.
            if (p0 == null || p0.Length < 2 || p1 == null || p1.Length < 2)
                return 0;
            return CalInnterCross1(p0[0], p0[1], p1[0], p1[1]);
        }

        public static short CalInnterCross3(MapPoint[] p0, MapPoint[] p1)
        {
            return CalInnterCross(p0[0], p0[1], p1[0], p1[1]);
        }

        public static short CalPntOnBow(MapPoint cDot, MapPoint sDot, double dis,
                                        out MapPoint bkDot)
        {
            // Finds the point on the circle centred at cDot through sDot whose chord from sDot has
            // length dis, turning counterclockwise. dis/(2r) is the sine of half the central
            // angle, and PI - 2*acos of it equals that central angle; dis is capped at the
            // diameter. Example: r 5 and dis 5 give 0.5, acos PI/3 and a PI/3 turn, so from (5,0)
            // about the origin the result is about (2.5, 4.33).
            bkDot = new MapPoint();
            double ang, r, fLinAng, ang2;
            MapPoint fTmpDot = new MapPoint();

            if (dis < ZERO_FLOAT)
                return 0;
            r = System.Math.Sqrt((sDot.X - cDot.X) * (sDot.X - cDot.X) +
                        (sDot.Y - cDot.Y) * (sDot.Y - cDot.Y));
            if (r < ZERO_FLOAT)
                return 0;
            if (dis > r * (double)2f)
                dis = r * (double)2f;
            ang = dis / (r * (double)2f);
            if (System.Math.Abs(ang) > 1)
                return 0;
            ang2 = System.Math.Acos(ang);
            ang = (double)PI - 2 * ang2;

            CalLinAng1(cDot, sDot, out fLinAng);
            fLinAng = ang + fLinAng;
            fTmpDot.X = cDot.X + r * System.Math.Cos(fLinAng);
            fTmpDot.Y = cDot.Y + r * System.Math.Sin(fLinAng);
            bkDot = fTmpDot.Clone();

            return 1;
        }

        public static short CalLinAng(MapPoint ddpLin0, MapPoint ddpLin1, out double ang)
        {
            // Direction of ddpLin0 to ddpLin1 folded into [-PI/2, PI/2]: the magnitude is
            // asin(|dy|/length), positive when dx and dy share a sign and negative otherwise, so
            // opposite directions give the same angle. Example: (0,0) to (-1,-1) gives PI/4, like
            // (0,0) to (1,1). Coincident points return 0 with ang 0.
            ang = 0;
            double fTmp, fLen;
            fLen = System.Math.Sqrt((ddpLin0.X - ddpLin1.X) * (ddpLin0.X - ddpLin1.X) +
                                (ddpLin0.Y - ddpLin1.Y) * (ddpLin0.Y - ddpLin1.Y));
            if (fLen < CalculateTool.ZERO_FLOAT)
                return 0;
            fTmp = (ddpLin1.Y - ddpLin0.Y) / fLen;
            if (System.Math.Abs(fTmp) > 1)
                return 0;
            double fXx = ddpLin1.X - ddpLin0.X,
                     fXy = ddpLin1.Y - ddpLin0.Y;
            double fA = System.Math.Asin(fTmp);
            fA = System.Math.Abs(fA);
            if ((fXx >= (double)0 && fXy >= (double)0) || (fXx <= (double)0 && fXy <= (double)0))
                ang = fA;
            else if ((fXx <= (double)0 && fXy >= (double)0) || (fXx >= (double)0 && fXy <= (double)0))
                ang = -1 * fA;
            return 1;
        }

        public static short CalLinAng1(MapPoint ddpLin0, MapPoint ddpLin1, out double ang)
        {
            // Full direction of ddpLin0 to ddpLin1 in [0, 2*PI), built from the same asin
            // magnitude and the quadrant of (dx, dy). Example: (0,0) to (-1,1) gives PI - PI/4 =
            // 3*PI/4, and (0,0) to (0,-1) falls to the third branch and gives 3*PI/2. Coincident
            // points return 0 with ang 0.
            ang = 0;
            double fTmp, fLen;
            fLen = System.Math.Sqrt((ddpLin0.X - ddpLin1.X) * (ddpLin0.X - ddpLin1.X) +
                                (ddpLin0.Y - ddpLin1.Y) * (ddpLin0.Y - ddpLin1.Y));
            if (fLen < CalculateTool.ZERO_FLOAT)
                return 0;
            fTmp = (ddpLin1.Y - ddpLin0.Y) / fLen;
            if (System.Math.Abs(fTmp) > 1)
                return 0;
            double fXx = ddpLin1.X - ddpLin0.X;
            double fXy = ddpLin1.Y - ddpLin0.Y;
            double fA, fB;
            fA = System.Math.Asin(fTmp);
            fA = System.Math.Abs(fA);
            if (fXx >= (double)0 && fXy >= (double)0)
                fB = fA;
            else if (fXx <= (double)0 && fXy >= (double)0)
                fB = (double)PI - fA;
            else if (fXx <= (double)0 && fXy <= (double)0)
                fB = (double)PI + fA;
            else if (fXx >= (double)0 && fXy <= (double)0)
                fB = 2 * PI - fA;
            else
                fB = 0.0;
            ang = fB;
            return 1;
        }

        public static short CalEllipseLine(double xc, double yc, double a, double b,
                                           double ang1, out MapPoint[] fxy)
        {
            // Samples an ellipse with semi-axes |a| and |b| rotated by ang1 radians about (xc,
            // yc). The count fn is PI*(|a|+|b|)/3 rounded by Convert.ToInt64 and capped at 4000,
            // and fxy gets fn+1 entries. Both semi-axes below 1 return 0 with fxy null. Example: a
            // 10 and b 5 give fn 16, steps of 2*PI/16 and 17 points.
            fxy = null;
            double td = ang1;
            double h = (double)0;
            double angs = (double)0;
            double a_x, a_y;
            double cos_disA, sin_disA;
            cos_disA = System.Math.Cos(td);
            sin_disA = System.Math.Sin(td);

            a_x = System.Math.Abs(a);
            a_y = System.Math.Abs(b);
            if ((a_y < 1) && (a_x < 1))
                return 0;

            long fn = System.Convert.ToInt64(PI * (a_x + a_y) / (double)3f);
            if (fn > 4000)
                fn = 4000;
            fxy = new MapPoint[fn + 1];
            h = 2 * PI / (double)fn;

            long i = 0;
            double px, py;
            for (; i < fn; i++)
            {
                px = a_x * System.Math.Cos(angs);
                py = a_y * System.Math.Sin(angs);
                angs = angs + h;
                fxy[i] = new MapPoint();
                // Each parametric point (|a|cos t, |b|sin t) is rotated by ang1 with the standard
                // rotation matrix and then moved to the centre.
                fxy[i].X = cos_disA * px - sin_disA * py + xc;
                fxy[i].Y = sin_disA * px + cos_disA * py + yc;
            }
            // After the loop i equals fn, so this writes the closing point into the last element.
            // The count returned is fn+1, and Convert.ToInt16 throws above 32767.
            fxy[i] = fxy[0].Clone();
            return System.Convert.ToInt16(i + 1);
        }

        public static short CalTrigonAngle(MapPoint a, MapPoint b, MapPoint c, out double ang)
        {
            ang = 0;
            // Angle at a between b and c by the law of cosines. Example: a (0,0), b (3,0), c (0,4)
            // give sides 3, 4, 5, val 0 and PI/2. Math.Acos yields NaN when val falls outside [-1,
            // 1], and the status stays 1.
            double a_b = System.Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
            double a_c = System.Math.Sqrt((a.X - c.X) * (a.X - c.X) + (a.Y - c.Y) * (a.Y - c.Y));
            double b_c = System.Math.Sqrt((b.X - c.X) * (b.X - c.X) + (b.Y - c.Y) * (b.Y - c.Y));
            double val = (a_b * a_b + a_c * a_c - b_c * b_c) / ((double)2f * a_b * a_c);
            ang = System.Math.Acos(val);
            return 1;
        }

        public static short CalOuterPloyGon(MapPoint inDot, MapPoint fxy, short side, out MapPoint[] bkDot)
        {
            // Regular polygon with side sides around inDot whose edges touch the circle through
            // fxy: the vertex radius is the distance to fxy divided by cos(half the central step),
            // and the start angle is advanced half a step so fxy falls at an edge midpoint.
            // Example: 4 sides and distance 1 give vertex radius about 1.414 and vertices PI/4 off
            // fxy's direction. side outside 3 to 360 returns 0; the last entry repeats the first
            // to close the ring.
            bkDot = null;
            double ang;
            double radius;
            radius = System.Math.Sqrt((inDot.X - fxy.X) * (inDot.X - fxy.X) +
                                (inDot.Y - fxy.Y) * (inDot.Y - fxy.Y));
            if (radius < CalculateTool.ZERO_FLOAT)
                return 0;
            if (side < 3 || side > 360)
                return 0;
            if (CalLinAng1(inDot, fxy, out ang) < 1)
                return 0;
            double sideang = 2 * PI / side;

            radius /= System.Math.Cos(sideang / 2);
            ang += sideang / (double)2f;
            if (radius < CalculateTool.ZERO_FLOAT)
                return 0;
            bkDot = new MapPoint[side + 1];
            for (short i = 0; i < side; i++)
            {
                bkDot[i].X = inDot.X + radius * System.Math.Cos(ang + sideang * i);
                bkDot[i].Y = inDot.Y + radius * System.Math.Sin(ang + sideang * i);
            }
            bkDot[side] = bkDot[0].Clone();
            return 1;
        }

        public static short CalOuterPloyGon1(MapPoint inDot, double r, short side, double ang, out MapPoint[] bkDot)
        {
            // Given-radius version: r is the vertex radius itself and ang, in radians, is advanced
            // by half a step, so ang names an edge-midpoint direction rather than a vertex.
            bkDot = null;
            double sideang;
            double radius;
            radius = r;
            if (radius < CalculateTool.ZERO_FLOAT)
                return 0;
            if (side < 3 || side > 360)
                return 0;
            sideang = 2 * PI / side;
            ang += sideang / 2;
            bkDot = new MapPoint[side + 1];
            for (short i = 0; i < side; i++)
            {
                bkDot[i].X = inDot.X + radius * System.Math.Cos(ang + sideang * i);
                bkDot[i].Y = inDot.Y + radius * System.Math.Sin(ang + sideang * i);
            }
            bkDot[side] = bkDot[0].Clone();
            return 1;
        }


        public static short CalInnerPloyGon(MapPoint inDot, MapPoint fxy, short side, out MapPoint[] bkDot)
        {
            // Regular polygon inscribed in the circle through fxy: the first vertex sits at fxy's
            // direction from inDot and the rest follow counterclockwise in steps of 2*PI/side; the
            // last entry closes the ring.
            bkDot = null;
            double ang;
            double radius;
            radius = System.Math.Sqrt((inDot.X - fxy.X) * (inDot.X - fxy.X) +
                                    (inDot.Y - fxy.Y) * (inDot.Y - fxy.Y));
            if (radius < CalculateTool.ZERO_FLOAT)
                return 0;
            if (side < 3 || side > 360)
                return 0;
            if (CalLinAng1(inDot, fxy, out ang) < 1)
                return 0;
            double sideang = 2 * PI / side;

            bkDot = new MapPoint[side + 1];
            for (short i = 0; i < side; i++)
            {
                bkDot[i].X = inDot.X + radius * System.Math.Cos(ang + sideang * i);
                bkDot[i].Y = inDot.Y + radius * System.Math.Sin(ang + sideang * i);
            }
            bkDot[side] = bkDot[0].Clone();
            return 1;
        }

        public static short CalInnerPloyGon1(MapPoint inDot, double r, short side, double ang, out MapPoint[] bkDot)
        {
            // Given-radius version with the first vertex at angle ang, in radians.
            bkDot = null;
            double sideang;
            double radius;
            radius = r;
            if (radius < CalculateTool.ZERO_FLOAT)
                return 0;
            if (side < 3 || side > 360)
                return 0;
            sideang = 2 * PI / side;
            bkDot = new MapPoint[side + 1];
            for (short i = 0; i < side; i++)
            {
                bkDot[i].X = inDot.X + radius * System.Math.Cos(ang + sideang * i);
                bkDot[i].Y = inDot.Y + radius * System.Math.Sin(ang + sideang * i);
            }
            bkDot[side] = bkDot[0].Clone();
            return 1;
        }

        public static short CalCenterByTangent(MapPoint[] ddpLin0, MapPoint[] ddpLin1,
                                               out MapPoint bkDot)
        {
            // Each line's left normal at its first point is built with CalOtherPntOnVer2 (offset
            // 2), and the two normals are intersected: a circle tangent to both lines at
            // ddpLin0[0] and ddpLin1[0] has its centre at that crossing.
            bkDot = new MapPoint();
            if (ddpLin0 == null || ddpLin0.Length < 2 || ddpLin1 == null || ddpLin1.Length < 2)
                return 0;
            double lc, lc1;
            lc = (ddpLin0[0].X - ddpLin0[1].X) * (ddpLin0[0].X - ddpLin0[1].X) +
            (ddpLin0[0].Y - ddpLin0[1].Y) * (ddpLin0[0].Y - ddpLin0[1].Y);
            lc1 = (ddpLin1[0].X - ddpLin1[1].X) * (ddpLin1[0].X - ddpLin1[1].X) +
                (ddpLin1[0].Y - ddpLin1[1].Y) * (ddpLin1[0].Y - ddpLin1[1].Y);
            if (lc < CalculateTool.ZERO_FLOAT || lc1 < CalculateTool.ZERO_FLOAT)
                return 0;
            MapPoint[] ddpDot = new MapPoint[2];
            MapPoint[] ddtmpLin0 = new MapPoint[2];
            MapPoint[] ddtmpLin1 = new MapPoint[2];
            MapPoint ddTmp = new MapPoint();
            CalOtherPntOnVer2(ddpLin0[0], ddpLin0[1], 2f, out ddpDot[0]);
            CalOtherPntOnVer2(ddpLin1[0], ddpLin1[1], 2f, out ddpDot[1]);
            ddtmpLin0[0] = ddpLin0[0].Clone();
            ddtmpLin0[1] = ddpDot[0].Clone();
            ddtmpLin1[0] = ddpLin1[0].Clone();
            ddtmpLin1[1] = ddpDot[1].Clone();
            CalCrossDotLinAndLin1(ddtmpLin0, ddtmpLin1, out ddTmp);
            bkDot = ddTmp.Clone();
            return 1;
        }

        public static short CalCenterByRadius(MapPoint[] ddpLin0, MapPoint[] ddpLin1, double r,
                                              out short dir, out MapPoint[] arc, out MapPoint[] Tan,
                                              out MapPoint bkDot)
        {
            // Fillet of radius r between two non-parallel lines: from their crossing fxy and angle
            // ang, the centre fc lies r/sin(ang/2) along the bisector and the tangent points fm
            // and fn lie r/tan(ang/2) along each line. Returns 0 for degenerate or parallel lines,
            // 1 on success and 2 when a line's second point lies behind the crossing or short of
            // its tangent point; dir and the order of Tan give the turning sense, and arc holds
            // 200 points.
            arc = new MapPoint[200];
            Tan = new MapPoint[2];
            bkDot = new MapPoint();
            dir = 0;
            if (ddpLin0 == null || ddpLin0.Length < 2 || ddpLin1 == null || ddpLin1.Length < 2)
                return 0;
            short ifFlag = 0;

            double lc, lc1, q, t;
            lc = (ddpLin0[0].X - ddpLin0[1].X) * (ddpLin0[0].X - ddpLin0[1].X) +
                    (ddpLin0[0].Y - ddpLin0[1].Y) * (ddpLin0[0].Y - ddpLin0[1].Y);
            lc1 = (ddpLin1[0].X - ddpLin1[1].X) * (ddpLin1[0].X - ddpLin1[1].X) +
                    (ddpLin1[0].Y - ddpLin1[1].Y) * (ddpLin1[0].Y - ddpLin1[1].Y);
            if (lc < CalculateTool.ZERO_FLOAT || lc1 < CalculateTool.ZERO_FLOAT)
                return ifFlag;
            CalLinAng1(ddpLin0[0], ddpLin0[1], out q);
            CalLinAng1(ddpLin1[0], ddpLin1[1], out t);
            // Direction angles that are equal or differ by pi mean parallel lines, which are
            // rejected.
            if (System.Math.Abs(System.Math.Abs(t - q) - (double)PI) < CalculateTool.ZERO_FLOAT
                || System.Math.Abs(t - q) < CalculateTool.ZERO_FLOAT)
                return ifFlag;

            MapPoint[] transOutDots = new MapPoint[2];
            double ang;
            MapPoint fxy = new MapPoint();
            MapPoint fm = new MapPoint();
            MapPoint fn = new MapPoint();
            MapPoint fc = new MapPoint();
            double fx, fy;
            // CalAngBisectorLin gives the crossing as transOutDots[0] and ang, the angle between
            // the two direction vectors.
            CalAngBisectorLin(ddpLin0, ddpLin1, out transOutDots, out ang);
            fxy = transOutDots[0].Clone();
            fx = System.Math.Abs(r / System.Math.Sin(ang / 2));
            fy = System.Math.Abs(r / System.Math.Tan(ang / 2));
            // td, the smaller of the two line directions, is the base from which half the angle is
            // measured to aim the centre along the bisector.
            double td = q > t ? t : q;
            ang = ang / (double)2f + td;
            fc.X = fxy.X + fx * System.Math.Cos(ang);
            fc.Y = fxy.Y + fx * System.Math.Sin(ang);
            fm.X = fxy.X + fy * System.Math.Cos(q);
            fm.Y = fxy.Y + fy * System.Math.Sin(q);
            fn.X = fxy.X + fy * System.Math.Cos(t);
            fn.Y = fxy.Y + fy * System.Math.Sin(t);

            ifFlag = 1;
            // CalPntPosition 2 or 3 means the line's second point lies behind fxy or between fxy
            // and its tangent point.
            short ind1 = CalPntPosition(fxy, fm, ddpLin0[1]);
            short ind2 = CalPntPosition(fxy, fn, ddpLin1[1]);
            if (ind1 > 1 || ind2 > 1)
                ifFlag = 2;

            // Example: ddpLin0 (0,0) to (10,0), ddpLin1 (0,0) to (0,10) and r 2 give ang PI/2, fc
            // (2,2), fm (2,0), fn (0,2); CalClockWise(fc, fm, fxy) is 1, so dir is -1, Tan is fn
            // then fm, and the arc runs counterclockwise about fc from angle PI to 3*PI/2.
            if (CalClockWise(fc, fm, fxy) > 0)
            {
                CalLinAng1(fc, fn, out q);
                CalLinAng1(fc, fm, out t);
                dir = -1;
                if (Tan != null)
                {
                    Tan[0] = fn.Clone();
                    Tan[1] = fm.Clone();
                }
            }
            else
            {
                CalLinAng1(fc, fm, out q);
                CalLinAng1(fc, fn, out t);
                dir = 1;
                if (Tan != null)
                {
                    Tan[0] = fm.Clone();
                    Tan[1] = fn.Clone();
                }
            }
            if (arc != null)
            {
                double[] tmpValue = new double[5];
                tmpValue[0] = fc.X;
                tmpValue[1] = fc.Y;
                tmpValue[2] = r;
                tmpValue[3] = q;
                tmpValue[4] = t;

                // CalTransArcToDot1 samples counterclockwise from q to t, which is why q and t are
                // chosen together with Tan's order in the branches above.
                CalTransArcToDot1(tmpValue, out arc, 200);
            }
            if (bkDot != null)
                bkDot = fc.Clone();
            return ifFlag;
        }

        /// <summary>
        /// arcBuf holds centre X, centre Y, radius, start angle and end angle, in that order. buf
        /// is filled with len points along the arc.
        /// </summary>
        private static short CalTransArcToDot1(double[] arcBuf, out MapPoint[] buf, short len)
        {
            buf = null;
            if (len < 2)
                return 0;
            if (null == arcBuf || arcBuf.Length < 4)
                return 0;
            buf = new MapPoint[len];

            if (arcBuf[2] < MIN_DOUBLE_DIST)
                return 0;
            int nlaps;
            double fsa, fang, fd, fh;
            int i;
            double vw = (double)2 * PI;
            fsa = arcBuf[3];
            double fea = arcBuf[4];
            // The sweep fea - fsa is raised by whole turns until it is not negative, so the arc
            // runs counterclockwise from the start angle; equal angles give a zero sweep and every
            // point at the start.
            fang = fea - fsa;
            while (fang < (double)0)
                fang = fang + vw;
            nlaps = len - 1; //最后一个点为终点//
            // len - 1 equal steps make the last point land on the end angle; e.g. len 200 and a
            // quarter-turn sweep give steps of (PI/2)/199. Wrapping fd past 2*PI leaves its cosine
            // and sine unchanged.
            fh = fang / nlaps;
            fd = fsa;
            vw = (double)2 * PI;
            for (i = 0; i <= nlaps; i++)
            {
                buf[i] = new MapPoint();
                buf[i].X = arcBuf[2] * System.Math.Cos(fd) + arcBuf[0];
                buf[i].Y = arcBuf[2] * System.Math.Sin(fd) + arcBuf[1];
                fd += fh;
                if (fd > vw)
                    fd -= vw;
            }

            return 1;
        }
        /// <summary>
        /// 给定圆弧的起点、终点求过x点的圆弧,根据特性由起点向终点方向填充两个参数
        /// </summary>
        /// <param name="ddpLin0"></param>
        /// <param name="fxy"></param>
        /// <returns></returns>
        public static short CalTangentArc(MapPoint[] ddpLin0, MapPoint fxy,
                                          out MapPoint[] arc, out MapPoint bkDot,
                                          out double sang, out double eang)
        {
            // Builds the arc tangent to ddpLin0 at ddpLin0[0] that passes through fxy:
            // CalTangencyCircleByLin, given the reversed pair so its tangent point is ddpLin0[0],
            // supplies the centre, and the radius is the distance from ddpLin0[0] to it. The
            // endpoints ddpLin0[0] and fxy are put in the order given by CalClockWise before their
            // angles are taken, and 200 points are sampled counterclockwise from the first to the
            // second.
            arc = new MapPoint[200];
            bkDot = new MapPoint();
            sang = 0;
            eang = 0;
            if (null == ddpLin0 || ddpLin0.Length < 2)
                return 0;

            double fa, fsa, fea;
            double[] tmp = new double[5];
            MapPoint[] ltmpDot = new MapPoint[2];
            MapPoint ltDot = new MapPoint();
            ltmpDot[0] = ddpLin0[1].Clone();
            ltmpDot[1] = ddpLin0[0].Clone();
            if (CalTangencyCircleByLin(ltmpDot, fxy, out ltDot) <= 0)
                return 0;
            if (CalClockWise(ddpLin0[0], fxy, ddpLin0[1]) > 0)
            {
                ltmpDot[0] = fxy.Clone();
                ltmpDot[1] = ddpLin0[0].Clone();
            }
            else
            {
                ltmpDot[0] = ddpLin0[0].Clone();
                ltmpDot[1] = fxy.Clone();
            }
            fa = System.Math.Sqrt((ddpLin0[0].X - ltDot.X) * (ddpLin0[0].X - ltDot.X) +
                            (ddpLin0[0].Y - ltDot.Y) * (ddpLin0[0].Y - ltDot.Y));
            if (fa < CalculateTool.ZERO_FLOAT)
                return 0;
            CalLinAng1(ltDot, ltmpDot[0], out fsa);
            CalLinAng1(ltDot, ltmpDot[1], out fea);
            tmp[0] = ltDot.X;
            tmp[1] = ltDot.Y;
            tmp[2] = fa;
            tmp[3] = fsa;
            tmp[4] = fea;
            CalTransArcToDot1(tmp, out arc, 200);
            if (bkDot != null)
                bkDot = ltDot.Clone();
            sang = fsa;
            eang = fea;
            return 1;
        }

        public static short CalVectorAng(MapPoint[] ddpLin0, MapPoint[] ddpLin1, out double ang)
        {
            // Absolute difference of the two full directions from CalLinAng1, in [0, 2*PI).
            // Example: directions PI/4 and 3*PI/2 give 5*PI/4.
            ang = 0;
            if (ddpLin0 == null || ddpLin0.Length < 2 || ddpLin1 == null || ddpLin1.Length < 2)
                return 0;
            double fLen0 = (ddpLin0[0].X - ddpLin0[1].X) * (ddpLin0[0].X - ddpLin0[1].X) +
                        (ddpLin0[0].Y - ddpLin0[1].Y) * (ddpLin0[0].Y - ddpLin0[1].Y);
            double fLen1 = (ddpLin1[0].X - ddpLin1[1].X) * (ddpLin1[0].X - ddpLin1[1].X) +
                        (ddpLin1[0].Y - ddpLin1[1].Y) * (ddpLin1[0].Y - ddpLin1[1].Y);
            if (fLen0 < ZERO_FLOAT || fLen1 < ZERO_FLOAT)
                return 0;
            double fAng0, fAng1;
            CalLinAng1(ddpLin0[0], ddpLin0[1], out fAng0);
            CalLinAng1(ddpLin1[0], ddpLin1[1], out fAng1);
            ang = System.Math.Abs(fAng0 - fAng1);
            return 1;
        }

        public static short CalVectorAng1(MapPoint[] ddpLin0, MapPoint[] ddpLin1, out double ang, short tran)
        {
            // Angle between the two direction vectors from the normalised dot product, in [0, PI],
            // with near ±1 cosines mapped to 0 or PI. When tran is positive the result becomes the
            // counterclockwise turn from the first vector to the second, in [0, 2*PI), by taking
            // 2*PI - ang when the CalClockWise test is negative; that test takes ddpLin0[0] as the
            // shared origin. Example: (1,0) then (0,-1) from the origin give PI/2, or 3*PI/2 with
            // tran 1.
            ang = 0;
            if (ddpLin0 == null || ddpLin0.Length < 2 || ddpLin1 == null || ddpLin1.Length < 2)
                return 0;
            double val, xx1, xy1, xx2, xy2, lmod;
            xx1 = ddpLin0[1].X - ddpLin0[0].X;
            xy1 = ddpLin0[1].Y - ddpLin0[0].Y;
            xx2 = ddpLin1[1].X - ddpLin1[0].X;
            xy2 = ddpLin1[1].Y - ddpLin1[0].Y;
            lmod = System.Math.Sqrt(xx1 * xx1 + xy1 * xy1) * System.Math.Sqrt(xx2 * xx2 + xy2 * xy2);
            if (lmod == 0.0)
                return 0;

            val = (xx1 * xx2 + xy1 * xy2) / lmod;
            if (System.Math.Abs(val - 1) < MIN_DOUBLE_DIST)
                ang = 0.0;
            else if (val + 1 < MIN_DOUBLE_DIST)
                ang = (double)PI;
            else
                ang = System.Math.Acos(val);
            if (tran > 0)
            {
                if (CalClockWise(ddpLin0[0], ddpLin1[1], ddpLin0[1]) < (double)0)
                    ang = (double)2 * PI - ang;
            }
            return 1;
        }

        public static short CalVectorAng2(MapPoint p0, MapPoint p1, MapPoint p2,
                                          out double ang, short tran)
        {
            // Wraps p0 to p1 and p0 to p2 as two segments sharing p0, which matches the
            // shared-origin test in CalVectorAng1.
            ang = 0;
            MapPoint[] ddpLin0 = new MapPoint[2];
            MapPoint[] ddpLin1 = new MapPoint[2];
            ddpLin0[0] = p0.Clone();
            ddpLin0[1] = p1.Clone();
            ddpLin1[0] = p0.Clone();
            ddpLin1[1] = p2.Clone();

            return CalVectorAng1(ddpLin0, ddpLin1, out ang, tran);
        }

        public static short CalAngBisectorLin(MapPoint[] ddpLin0, MapPoint[] ddpLin1,
                                              out MapPoint[] bkDot, out double bkAng)
        {
            bkAng = 0;
            bkDot = new MapPoint[2];
            if (ddpLin0 == null || ddpLin0.Length < 2 || ddpLin1 == null || ddpLin1.Length < 2)
                return 0;
            double val, ang;
            MapPoint fTmp0 = new MapPoint();

            MapPoint[] fTmp1 = new MapPoint[2];
            double fY, fX;
            MapPoint[] zhixian = new MapPoint[2];
            CalCrossDotLinAndLin1(ddpLin0, ddpLin1, out fTmp0);
            CalVectorAng1(ddpLin0, ddpLin1, out val, 0);
            bkAng = val;
            if (CalClockWise(fTmp0, ddpLin0[1], ddpLin1[1]) < (double)0)
            {
                CalLinAng(fTmp0, ddpLin0[1], out ang);
                if (ang < (double)0)
                    ang += (double)PI;
            }
            else
            {
                CalLinAng(fTmp0, ddpLin1[1], out ang);
                if (ang < (double)0)
                    ang += (double)PI;
            }

            zhixian[0] = ddpLin0[1].Clone();
            zhixian[1] = ddpLin1[1].Clone();
            val = val / (double)2f + ang;
            fY = System.Math.Tan(val);
            fX = (fTmp0.Y - fY * fTmp0.X);
            fTmp1[1] = new MapPoint();
            fTmp1[1].X = fTmp0.X + 3;
            fTmp1[1].Y = fY * fTmp1[1].X + fX;
            fTmp1[0] = fTmp0.Clone();
            bkDot[0] = fTmp1[0].Clone();
            bkDot[1] = fTmp1[1].Clone();
            return 1;

        }

        public static short CalAngBisectorLin1(MapPoint p0, MapPoint p1, MapPoint p2, out MapPoint[] bkDot)
        {
            bkDot = new MapPoint[2];
            if (bkDot == null || bkDot.Length < 2)
                return 0;
            double val = 0, ang;
            MapPoint[] fTmp1 = new MapPoint[2];
            double fY, fX;
            MapPoint[] zhixian = new MapPoint[2];
            CalVectorAng2(p0, p1, p2, out val, 0);
            if (val > (double)PI)
                val -= (double)PI;
            if (CalClockWise(p0, p1, p2) < (double)0)
            {
                CalLinAng(p0, p1, out ang);
                if (ang < (double)0)
                    ang += (double)PI;
            }
            else
            {
                CalLinAng(p0, p2, out ang);
                if (ang < (double)0)
                    ang += (double)PI;
            }

            zhixian[0] = p1.Clone();
            zhixian[1] = p2.Clone();
            val = val / (double)2f + ang;
            fY = System.Math.Tan(val);
            fX = (p0.Y - fY * p0.X);
            fTmp1[1] = new MapPoint();
            fTmp1[1].X = p0.X + 3;
            fTmp1[1].Y = fY * fTmp1[1].X + fX;
            fTmp1[0] = p0.Clone();
            bkDot[0] = fTmp1[0].Clone();
            bkDot[1] = fTmp1[1].Clone();
            return 1;
        }

        public static long CalNearSubLin(MapPoint[] lxy, MapPoint fxy)
        {
            if (lxy == null || lxy.Length < 2)
                return -1;
            long count = lxy.Length;
            double sDis = MAX_DOUBLE;
            double Dis;
            long ret = -1;
            MapPoint[] tmplin = new MapPoint[2];
            if (count <= 1)
                return ret;
            for (long i = 0; i < count - 1; i++)
            {
                tmplin[0] = lxy[i].Clone();
                tmplin[1] = lxy[i + 1].Clone();
                CalDisPntToLin(tmplin, fxy, out Dis);
                if (Dis < sDis)
                {
                    sDis = Dis;
                    ret = i;
                }
            }
            return ret;
        }

        public static short CalParallelLinCrossDot(MapPoint[] ddpLine, MapPoint fxy,
                                                   out MapPoint[] bkDots)
        {
            bkDots = new MapPoint[] { new MapPoint(), new MapPoint() };
            if (null == ddpLine || ddpLine.Length < 1)
                return 0;
            double flen;
            double fTmp, fTmp1;
            flen = System.Math.Sqrt((ddpLine[0].X - ddpLine[1].X) * (ddpLine[0].X - ddpLine[1].X) + (ddpLine[0].Y - ddpLine[1].Y) * (ddpLine[0].Y - ddpLine[1].Y));
            if (flen < (double)CalculateTool.MIN_DOUBLE)
                return 0;
            if (System.Math.Abs(ddpLine[0].Y - ddpLine[1].Y) < CalculateTool.MIN_DOUBLE_DIST)
            {
                bkDots[0].X = ddpLine[0].X;
                bkDots[0].Y = fxy.Y;
                bkDots[1].X = ddpLine[1].X;
                bkDots[1].Y = fxy.Y;
            }
            else
                if (System.Math.Abs(ddpLine[0].X - ddpLine[1].X) < CalculateTool.MIN_DOUBLE_DIST)
                {
                    bkDots[0].X = fxy.X;
                    bkDots[0].Y = ddpLine[0].Y;
                    bkDots[1].X = fxy.X;
                    bkDots[1].Y = ddpLine[1].Y;
                }
                else
                {
                    fTmp = (ddpLine[0].Y - ddpLine[1].Y) / (ddpLine[0].X - ddpLine[1].X);
                    fTmp1 = fxy.Y - fTmp * fxy.X;
                    bkDots[0].X = ddpLine[0].X;
                    bkDots[0].Y = fTmp * ddpLine[0].X + fTmp1;
                    bkDots[1].X = ddpLine[1].X;
                    bkDots[1].Y = fTmp * ddpLine[1].X + fTmp1;
                }
            return 1;
        }

        public static short CalVerLinCrossDot(MapPoint[] ddpLine, out MapPoint[] bkDots)
        {
            bkDots = new MapPoint[2];
            if (null == ddpLine || ddpLine.Length < 1)
                return 0;
            double flen;
            double fTmp, fTmp1;
            flen = System.Math.Sqrt((ddpLine[0].X - ddpLine[1].X) * (ddpLine[0].X - ddpLine[1].X) + (ddpLine[0].Y - ddpLine[1].Y) * (ddpLine[0].Y - ddpLine[1].Y));
            if (flen < (double)CalculateTool.MIN_DOUBLE)
                return 0;

            bkDots[0] = ddpLine[0].Clone();
            bkDots[1] = new MapPoint();
            if (System.Math.Abs(ddpLine[0].Y - ddpLine[1].Y) < CalculateTool.MIN_DOUBLE_DIST)
            {
                bkDots[1].X = ddpLine[0].X;
                bkDots[1].Y = ddpLine[1].Y + flen;
            }
            else
                if (System.Math.Abs(ddpLine[0].X - ddpLine[1].X) < CalculateTool.MIN_DOUBLE_DIST)
                {
                    bkDots[1].Y = ddpLine[0].Y;
                    bkDots[1].X = ddpLine[0].X + flen;
                }
                else
                {
                    fTmp = -1 * (ddpLine[0].X - ddpLine[1].X) / (ddpLine[0].Y - ddpLine[1].Y);
                    fTmp1 = ddpLine[0].Y - fTmp * ddpLine[0].X;
                    bkDots[1].X = ddpLine[1].X + flen;
                    bkDots[1].Y = fTmp * bkDots[1].X + fTmp1;
                }
            return 1;
        }

        public static short CalVerLinCrossDot1(MapPoint[] ddpLin, MapPoint dDot, MapPoint fxy,
                                               out MapPoint[] bkDot)
        {
            bkDot = new MapPoint[2];
            if (ddpLin == null || ddpLin.Length < 2)
                return 0;
            double flen;
            MapPoint fTmp = new MapPoint();
            flen = (ddpLin[0].X - ddpLin[1].X) * (ddpLin[0].X - ddpLin[1].X) +
                    (ddpLin[0].Y - ddpLin[1].Y) * (ddpLin[0].Y - ddpLin[1].Y);
            if (flen < (double)CalculateTool.MIN_DOUBLE)
                return 0;

            flen = System.Math.Sqrt((dDot.X - fxy.X) * (dDot.X - fxy.X) +
                        (dDot.Y - fxy.Y) * (dDot.Y - fxy.Y));
            if (flen < (double)CalculateTool.MIN_DOUBLE)
                return 0;
            if (CalGetVerFoot(ddpLin, dDot, out fTmp) == 0)
                return 0;
            MapPoint fTmp1 = new MapPoint();
            if (System.Math.Abs(fTmp.X - ddpLin[0].X) <= CalculateTool.MIN_DOUBLE_DIST
                && System.Math.Abs(fTmp.Y - ddpLin[0].Y) <= CalculateTool.MIN_DOUBLE_DIST)
                fTmp1 = ddpLin[1].Clone();
            else
                fTmp1 = ddpLin[0].Clone();
            bkDot[0] = dDot.Clone();
            if (CalOtherPntOnVer1(fTmp, fTmp1, fxy, out bkDot[1]) > 0)
                return 1;
            return 0;
        }

        public static short CalVerLinCrossDot2(MapPoint[] ddpLin, MapPoint dDot, double dis,
                                               out MapPoint[] bkDot)
        {
            bkDot = new MapPoint[2];
            if (ddpLin == null || ddpLin.Length < 2)
                return 0;
            double flen;
            MapPoint fTmp = new MapPoint();
            flen = (ddpLin[0].X - ddpLin[1].X) * (ddpLin[0].X - ddpLin[1].X) +
                    (ddpLin[0].Y - ddpLin[1].Y) * (ddpLin[0].Y - ddpLin[1].Y);
            if (flen < (double)CalculateTool.MIN_DOUBLE)
                return 0;
            if (CalIsPntOnLin(ddpLin, dDot) >= (long)0)
            {
                if (CalOtherPntOnVer2(dDot, ddpLin[1], dis, out fTmp) < 1)
                    return 0;
            }
            else
                if (CalGetVerFoot(ddpLin, dDot, out fTmp) == 0)
                    return 0;
            bkDot[0] = dDot.Clone();
            if (CalFlexLine1(fTmp, dDot, dis, out bkDot[1]) <= 0)
                return 0;
            return 1;
        }

        public static short CalLinCrossDotByAng(MapPoint fxy, double ang, double len, out MapPoint[] bkDot)
        {
            bkDot = new MapPoint[2];
            bkDot[0] = fxy.Clone();
            bkDot[1].X = fxy.X + len * System.Math.Cos(ang);
            bkDot[1].Y = fxy.Y + len * System.Math.Sin(ang);
            return 1;
        }

        public static double CalDistofPntToLin(MapPoint fxy, MapPoint[] ddpLin)
        {
            if (ddpLin == null || ddpLin.Length < 2)
                return (double)0;
            double flen;
            MapPoint fTmp = new MapPoint();
            flen = (ddpLin[0].X - ddpLin[1].X) * (ddpLin[0].X - ddpLin[1].X) +
                (ddpLin[0].Y - ddpLin[1].Y) * (ddpLin[0].Y - ddpLin[1].Y);
            if (flen < (double)CalculateTool.MIN_DOUBLE)
                return (double)0;
            if (CalGetVerFoot(ddpLin, fxy, out fTmp) == 0)
                return (double)0;
            return System.Math.Sqrt((fTmp.X - fxy.X) * (fTmp.X - fxy.X) +
                                    (fTmp.Y - fxy.Y) * (fTmp.Y - fxy.Y));
        }

        public static short CalDisPntToLin(MapPoint[] lxy, MapPoint fxy, out double dis)
        {
            dis = (double)0;
            if (null == lxy || lxy.Length < 2)
                return 0;
            double flen;
            flen = System.Math.Sqrt((lxy[0].X - lxy[1].X) * (lxy[0].X - lxy[1].X) + (lxy[0].Y - lxy[1].Y) * (lxy[0].Y - lxy[1].Y));
            if (flen <= CalculateTool.ZERO_FLOAT)
            {
                dis = CalDistPntToPnt(fxy, lxy[0]);
                return 0;
            }
            MapPoint fTmp = new MapPoint();
            double f21, f31, fh;
            if (CalGetVerFoot(lxy, fxy, out fTmp) <= 0)
            {
                f21 = (fxy.X - lxy[0].X) * (fxy.X - lxy[0].X) +
                    (fxy.Y - lxy[0].Y) * (fxy.Y - lxy[0].Y);
                f31 = (fxy.X - lxy[1].X) * (fxy.X - lxy[1].X) +
                    (fxy.Y - lxy[1].Y) * (fxy.Y - lxy[1].Y);
                fh = System.Math.Min(f21, f31);
            }
            else
                fh = (fxy.X - fTmp.X) * (fxy.X - fTmp.X)
                    + (fxy.Y - fTmp.Y) * (fxy.Y - fTmp.Y);
            dis = System.Math.Sqrt(fh);
            return 1;
        }

        public static short CalPntMidInTwolin(MapPoint[] ddpLin1, MapPoint[] ddpLin2,
                                              out MapPoint fxy)
        {
            fxy = new MapPoint();
            if (ddpLin1 == null || ddpLin1.Length < 2 || ddpLin2 == null || ddpLin2.Length < 2)
                return 0;
            double f21, f31;
            f21 = CalClockWise(ddpLin1[0], fxy, ddpLin1[1]);
            f31 = CalClockWise(ddpLin2[0], fxy, ddpLin2[1]);
            if (f21 * f31 > (double)0)
                return -1;
            else if (f21 * f31 < (double)0)
                return 1;
            else return 0;
        }

        public static short CalPntMidInTwolin1(MapPoint[] ddpLin0, MapPoint[] ddpLin1, out MapPoint fxy)
        {
            fxy = new MapPoint();
            if (ddpLin0 == null || ddpLin0.Length < 2
                || ddpLin1 == null || ddpLin1.Length < 2)
                return 0;
            short value = -1;
            double flen0, flen1;
            MapPoint fTmp, fzz = new MapPoint();
            MapPoint[] ddxTmp = new MapPoint[2], dxTmp = new MapPoint[2];
            flen0 = (ddpLin0[0].X - ddpLin0[1].X) * (ddpLin0[0].X - ddpLin0[1].X) +
                    (ddpLin0[0].Y - ddpLin0[1].Y) * (ddpLin0[0].Y - ddpLin0[1].Y);
            if (flen0 < (double)CalculateTool.MIN_DOUBLE)
                return 0;
            flen0 = (ddpLin1[0].X - ddpLin1[1].X) * (ddpLin1[0].X - ddpLin1[1].X) +
                    (ddpLin1[0].Y - ddpLin1[1].Y) * (ddpLin1[0].Y - ddpLin1[1].Y);
            if (flen0 < (double)CalculateTool.MIN_DOUBLE)
                return 0;
            if (CalCrossDotLinAndLin1(ddpLin0, ddpLin1, out fTmp) > 0)
            {
                ddxTmp[0] = fTmp.Clone();
                ddxTmp[1] = ddpLin0[0].Clone();
                dxTmp[0] = fTmp.Clone();
                dxTmp[1] = ddpLin1[0].Clone();
                value = CalPntMidInTwolin(ddxTmp, dxTmp, out fxy);
            }
            else
            {
                if ((fxy.X - ddpLin0[0].X) * (fxy.X - ddpLin0[1].X) < (double)0)
                    value = 1;
                else
                    value = -1;
            }
            return value;
        }

        public static long CalIsPntOnLin(MapPoint[] ddpLin, MapPoint fxy)
        {
            if (null == ddpLin || ddpLin.Length < 2)
                return -1;
            MapPoint tddd = new MapPoint();
            short nFlag = -1;
            MapPoint[] fTmp = new MapPoint[2];
            long lind = ddpLin.Length;
            if (lind <= 1)
                return -1;
            int i;
            for (i = 0; i <= lind - 2; i++)
            {
                fTmp[0] = ddpLin[i].Clone();
                fTmp[1] = ddpLin[i + 1].Clone();
                if (CalPntPosition1(fTmp[0], fxy, fTmp[1]) > 0)
                {
                    nFlag = System.Convert.ToInt16(i);
                    break;
                }
            }
            if (nFlag > -1)
            {
                if ((ddpLin[nFlag].X - fxy.X) * (ddpLin[nFlag + 1].X - fxy.X) > (double)0)
                    return -1;
            }
            return nFlag;
        }

        public static short CalTransArcToDot(double[] arcBuf, out MapPoint[] buf)
        {
            buf = null;
            if (null == arcBuf || arcBuf.Length < 5)
                return 0;
            if (arcBuf[2] < MIN_DOUBLE_DIST)
                return 0;
            int nlaps;
            double fsa, fang, fd, fh;
            int i;
            double vw;
            fsa = arcBuf[3];
            double fea = arcBuf[4];
            fang = fea - fsa;
            while (fang < (double)0)				//终止角度--起始角度 * 2 * PI //
                fang = fang + 2 * PI;
            fh = 2 / arcBuf[2];
            nlaps = (int)(fang / fh);
            if (nlaps == 0)
                nlaps = 30;
            if (nlaps >= 256)
                nlaps = 256;
            fh = fang / nlaps;
            buf = new MapPoint[nlaps + 1];
            fd = fsa;
            vw = 2 * PI;
            for (i = 0; i <= nlaps; i++)
            {
                buf[i].X = arcBuf[2] * System.Math.Cos(fd) + arcBuf[0];
                buf[i].Y = arcBuf[2] * System.Math.Sin(fd) + arcBuf[1];
                fd += fh;
                if (fd > vw)
                    fd -= vw;
            }
            return 1;
        }

        /// <summary>
        /// Full circle sampled into 200 points through CalTransArcToDot1.
        /// </summary>
        public static short CalCircle(MapPoint xy, double r, out MapPoint[] buf)
        {
            double[] para = new double[5];
            if (r < MIN_DOUBLE_DIST)
            {
                buf = null;
                return 0;
            }
            para[0] = xy.X;
            para[1] = xy.Y;
            para[2] = r;
            para[3] = 0.0;
            para[4] = (double)2 * PI;
            buf = new MapPoint[200];
            return CalTransArcToDot1(para, out buf, 200);
        }

        public static double CalAngleCalc(MapPoint xy1, MapPoint xy2)
        {
            double x1 = xy1.X;
            double y1 = xy1.Y;
            double x2 = xy2.X;
            double y2 = xy2.Y;
            double val = (double)0;
            val = (double)System.Math.Atan2(y2 - y1, x2 - x1);
            val /= 0.017453293005625408;
            if (val < 0)
                val += 360;
            return val;
        }

        public static short CalQuadeq(double a, double b, double c,
                                      out double root1, out double root2)
        {
            root1 = (double)0;
            root2 = (double)0;
            short flag = 0;
            double delta = b * b - 4 * a * c;
            if (delta < 0)
            {
                return flag;
            }
            double fx = -b / (2 * a);
            if (delta == 0)
            {
                flag = 1;
                root1 = fx;
            }
            else
            {
                fx = (-b + System.Math.Sqrt(delta)) / (2 * a);
                root1 = fx;
                fx = (-b - System.Math.Sqrt(delta)) / (2 * a);
                root2 = fx;
                flag = 2;
            }
            return flag;
        }
        // 判断两直线是否相交，平行返回0，相交返回1
        public static short CalIsLinCross(MapPoint[] ddpLin0, MapPoint[] ddpLin1)
        {
            if (ddpLin0 == null || ddpLin0.Length < 2
                || ddpLin1 == null || ddpLin1.Length < 2)
                return 0;
            double fva, fvb, fea, feb;
            double feak, febk;
            fva = ddpLin0[0].X - ddpLin0[1].X;
            fvb = ddpLin1[0].X - ddpLin1[1].X;
            fea = ddpLin0[0].Y - ddpLin0[1].Y;
            feb = ddpLin1[0].Y - ddpLin1[1].Y;
            if (System.Math.Abs(fva) < CalculateTool.MIN_DOUBLE_DIST)
                feak = MAX_DOUBLE;
            else
                feak = fea / fva;
            if (System.Math.Abs(fvb) < CalculateTool.MIN_DOUBLE_DIST)
                febk = MAX_DOUBLE;
            else
                febk = feb / fvb;
            if (System.Math.Abs(febk - feak) < CalculateTool.MIN_DOUBLE_DIST)
                return 0;
            return 1;
        }

        public static short CalIsDotinPolygon(MapPoint dot, MapPoint[] plg)
        {
            short ret = 0;
            MapPoint[] LineDots = new MapPoint[2];
            MapPoint[] sublinDot = new MapPoint[2];
            LineDots[0] = dot.Clone();
            LineDots[1] = dot.Clone();
            LineDots[1].X = dot.X + (double)1f;
            long nCross = 0;
            if (CalIsPntOnLin(plg.Take(plg.Length - 1).ToArray(), dot) > -1)
                return 0;
            for (long i = 0; i < plg.Length - 1; i++)
            {
                sublinDot[0] = plg[i].Clone();
                sublinDot[1] = plg[i + 1].Clone();
                if (CalIsCRayandSublin(LineDots, sublinDot) > 0)
                    nCross++;
            }
            if (nCross % 2 == 0)
                ret = 0;
            else
                ret = 1;
            return ret;
        }

        public static long CalNearDot(MapPoint[] lxy, MapPoint fxy)
        {
            if (lxy == null || lxy.Length < 0)
                return -1;
            long lDim = lxy.Length;
            double fTmp = MAX_DOUBLE;
            double sDis = MAX_DOUBLE;
            long ret = 0;
            sDis = (fxy.X - lxy[0].X) * (fxy.X - lxy[0].X) +
                        (fxy.Y - lxy[0].Y) * (fxy.Y - lxy[0].Y);
            for (long i = 1; i < lDim; i++)
            {
                fTmp = (fxy.X - lxy[i].X) * (fxy.X - lxy[i].X) +
                        (fxy.Y - lxy[i].Y) * (fxy.Y - lxy[i].Y);
                if (fTmp <= sDis)
                {
                    sDis = fTmp;
                    ret = i;
                }
            }
            return ret + 1;
        }

        public static double CalNeartDist(MapPoint[] lst, MapPoint fxy, short sqrtflg)
        {
            return CalNearDot(lst, fxy) < 1 ? -1 :
                    sqrtflg > 0 ? CalDisfPnttoPnt(lst[CalNearDot(lst, fxy) - 1], fxy, true) :
                    CalDisfPnttoPnt(lst[CalNearDot(lst, fxy) - 1], fxy, false);
        }

        public static short CalIsCRayandSublin(MapPoint[] raylin, MapPoint[] sublin)
        {
            if (raylin == null || raylin.Length < 2
                || sublin == null || sublin.Length < 2)
                return 0;
            short ret = 0;
            MapPoint fDot = new MapPoint();
            if (CalCrossDotSubLin1(raylin, sublin, out fDot) <= 0)
                return ret;
            switch (CalPntPosition(raylin[0], raylin[1], fDot))
            {
                case 1:
                case 3:
                    if (fDot.X ==
                        (sublin[0].Y > sublin[1].Y ? sublin[1] : sublin[0]).X
                        && fDot.Y ==
                        (sublin[0].Y > sublin[1].Y ? sublin[1] : sublin[0]).Y)
                    {
                        ret = 0;
                    }
                    else
                    {
                        ret = 1;
                    }
                    break;
                case 0:
                    break;
            }
            return ret;
        }

        public static short CalIsLinInPolygon(MapPoint[] pLin, MapPoint[] pPlg)
        {
            if (pLin == null || pLin.Length < 2
                || pPlg == null || pPlg.Length < 3)
                return 0;
            short ret = 1;
            for (long i = 0; i < pLin.Length; i++)
            {
                if (CalIsDotinPolygon(pLin[i], pPlg) > 0)
                    continue;
                else
                {
                    ret = 0;
                    break;
                }
            }
            return ret;
        }
        // 判断线是否全在面内
        public static short CalIsLinInPolygon1(MapPoint[] pLin, MapPoint[] pPlg)
        {
            if (pLin == null || pLin.Length < 2
                || pPlg == null || pPlg.Length < 3)
                return 0;
            short ret = 1;
            for (long i = 0; i < pLin.Length; i++)
            {
                if (CalIsPntOnLin(pPlg, pLin[i]) >= 0)
                    continue;
                else if (CalIsDotinPolygon(pLin[i], pPlg) > 0)
                    continue;
                else
                {
                    ret = 0;
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// 通过线段判断，线段的点是否都在面内
        /// </summary>
        /// <param name="pLin"></param>
        /// <param name="pPlg"></param>
        /// <returns></returns>
        public static short CalIsLinDotInPolygon(MapPoint[] pLin, MapPoint[] pPlg)
        {
            if (pLin == null || pLin.Length < 2
                || pPlg == null || pPlg.Length < 3)
                return 0;
            short ret = 0;
            for (long i = 0; i < pLin.Length; i++)
            {
                if (CalIsDotinPolygon(pLin[i], pPlg) < 1)
                    continue;
                else
                {
                    ret = 1;
                    break;
                }
            }
            return ret;
        }
        public static short CalInPolygonInPolygon(MapPoint[] plg0, MapPoint[] plg1, out MapPoint[] plgInter)
        {
            plgInter = null;
            if (plg0 == null || plg0.Length < 3
                || plg1 == null || plg1.Length < 3)
                return 1;

            // 找出plg0在plg1内的点
            PointCollection intArr0 = new PointCollection();
            foreach (MapPoint dot0 in plg0)
            {
                if (CalIsDotinPolygon(dot0, plg1) > 0)
                {
                    intArr0.Add(dot0);
                }
            }
            PointCollection intArr1 = new PointCollection();
            foreach (MapPoint dot1 in plg1)
            {
                if (CalIsDotinPolygon(dot1, plg0) > 0)
                {
                    intArr1.Add(dot1);
                }
            }
            if (intArr0.Count == plg0.Length && intArr1.Count < 1)
            {
                plgInter = plg0;
                return 1;
            }
            if (intArr1.Count == plg1.Length && intArr0.Count < 1)
            {
                plgInter = plg1;
                return 1;
            }

            // 比较那个多边形的点重复数多，重复数小的放在算效率的多边形上
            MapPoint[] plg0B = null;
            PointCollection dt0B = null;
            MapPoint[] plg1B = null;
            PointCollection dt1B = null;
            if (intArr0.Count > intArr1.Count)
            {
                plg0B = plg0;
                dt0B = intArr0;
                plg1B = plg1;
                dt1B = intArr1;
            }
            else
                if (intArr0.Count > intArr1.Count)
                {
                    if (plg0.Length > plg1.Length)
                    {
                        plg0B = plg0;
                        dt0B = intArr0;
                        plg1B = plg1;
                        dt1B = intArr1;
                    }
                    else
                    {
                        plg0B = plg1;
                        dt0B = intArr1;
                        plg1B = plg0;
                        dt1B = intArr0;
                    }
                }
                else
                {
                    plg0B = plg1;
                    dt0B = intArr1;
                    plg1B = plg0;
                    dt1B = intArr0;
                }

            PointCollection othIntArr0 = new PointCollection();
            List<PointCollection> plgBaseLins0 = new List<PointCollection>();
            // 0线段与1线段的所有焦点
            for (int l = 0; l < plg0B.Length - 1; l++)
            {
                MapPoint[] plg0BL = new MapPoint[2];
                plg0BL[0] = plg0B[l].Clone();
                plg0BL[1] = plg0B[l + 1].Clone();

                // 本线段与BASE中其它线段相交的点重复数量
                PointCollection inters = new PointCollection();
                // 与BASE线段相交的点，并且该点在WORK中的序列号
                Dictionary<int, MapPoint> interInPln1Wrk = new Dictionary<int, MapPoint>();

                for (int d = 0; d < plg1B.Length - 1; d++)
                {
                    MapPoint[] plg1BL = new MapPoint[2];
                    plg1BL[0] = plg1B[d].Clone();
                    plg1BL[1] = plg1B[d + 1].Clone();

                    MapPoint fDot;
                    if (CalCrossDotSubLin(plg0BL, plg1BL, out fDot) > 0)
                    {
                        if (!inters.Contains(fDot))
                        {
                            inters.Add(fDot);
                        }
                        if (!othIntArr0.IsPtInCollection(fDot))
                        {
                            othIntArr0.Add(fDot);
                        }
                        if (dt1B.IsPtInCollection(plg1BL[0]))
                        {
                            interInPln1Wrk.Add(inters.Count - 1, plg1BL[0]);
                        }
                        else if (dt1B.IsPtInCollection(plg1BL[1]))
                        {
                            interInPln1Wrk.Add(inters.Count - 1, plg1BL[1]);
                        }
                    }
                }

                if (inters.Count < 1)
                {
                    // 本线段与BASE中其它线段相交的点重复数量
                    if (dt0B.IsPtInCollection(plg0BL[0])
                        && dt0B.IsPtInCollection(plg0BL[1]))
                    {
                        PointCollection pt = new PointCollection();
                        pt.Add(plg0BL[0]);
                        pt.Add(plg0BL[1]);
                        plgBaseLins0.Add(pt);
                    }
                }
                else if (inters.Count == 1)
                {
                    bool isBreak = false;
                    // 与WORK中线段重合
                    for (int s = 0; s < plg1B.Length - 1; s++)
                    {
                        if (CalPntPosition1(plg0BL[0], plg1B[s].Clone(), plg1B[s + 1].Clone()) > 0
                            && CalPntPosition1(plg0BL[1], plg1B[s].Clone(), plg1B[s + 1].Clone()) > 0)
                        {
                            if (inters[0].X == plg0BL[0].X
                                && inters[0].Y == plg0BL[0].Y)
                            {
                                PointCollection pt = new PointCollection();
                                pt.Add(inters[0]);
                                pt.Add(plg0BL[1]);
                                plgBaseLins0.Add(pt);
                                isBreak = true;
                                break;
                            }
                            else if (inters[0].X == plg0BL[1].X
                            && inters[0].Y == plg0BL[1].Y)
                            {
                                PointCollection pt = new PointCollection();
                                pt.Add(plg0BL[0]);
                                pt.Add(inters[0]);
                                plgBaseLins0.Add(pt);
                                isBreak = true;
                                break;
                            }
                        }
                    }

                    if (isBreak)
                        continue;

                    // 交点不与其中任何一个点相交
                    if (dt0B.IsPtInCollection(plg0BL[0]))
                    {
                        PointCollection pt = new PointCollection();
                        pt.Add(plg0BL[0]);
                        pt.Add(inters[0]);
                        plgBaseLins0.Add(pt);
                    }
                    else if (dt0B.IsPtInCollection(plg0BL[1]))
                    {
                        PointCollection pt = new PointCollection();
                        pt.Add(inters[0]);
                        pt.Add(plg0BL[1]);
                        plgBaseLins0.Add(pt);
                    }
                }
                else if (inters.Count == 2)
                {
                    // BASE线的点全部在TASK内
                    if (interInPln1Wrk.Count < 2
                        || interInPln1Wrk[0].Equals(interInPln1Wrk[1]))
                    {
                        PointCollection pt = new PointCollection();
                        pt.Add(inters[0]);
                        pt.Add(inters[1]);
                        plgBaseLins0.Add(pt);
                    }
                }
            }

            // 如果这两个面的点相互都不包含或相交，那么交集为空
            // 这里排除这种情况：两个多边形的顶点不同但包含轮廓的线段相同，这种情况属于两个多边形重复，
            // 这C面积相同的点集
            if (intArr0.Count + intArr1.Count + othIntArr0.Count < 3)
            {
                plgInter = null;
                return 0;
            }

            List<PointCollection> plgBaseLins1 = new List<PointCollection>();
            // 1线段与0线段的所有焦点
            for (int l = 0; l < plg1B.Length - 1; l++)
            {
                MapPoint[] plg1BL = new MapPoint[2];
                plg1BL[0] = plg1B[l].Clone();
                plg1BL[1] = plg1B[l + 1].Clone();

                // 本线段与BASE中其它线段相交的点重复数量
                PointCollection inters = new PointCollection();
                // 与BASE线段相交的点，并且该点在WORK中的序列号
                Dictionary<int, MapPoint> interInPln1Wrk = new Dictionary<int, MapPoint>();

                for (int d = 0; d < plg0B.Length - 1; d++)
                {
                    MapPoint[] plg0BL = new MapPoint[2];
                    plg0BL[0] = plg0B[d].Clone();
                    plg0BL[1] = plg0B[d + 1].Clone();

                    MapPoint fDot;
                    if (CalCrossDotSubLin(plg1BL, plg0BL, out fDot) > 0)
                    {
                        inters.Add(fDot);

                        if (!othIntArr0.IsPtInCollection(fDot))
                        {
                            othIntArr0.Add(fDot);
                        }

                        // 如果WORK 0的点在线段TASK的1线段内
                        if (dt0B.IsPtInCollection(plg0BL[0]))
                        {
                            interInPln1Wrk.Add(inters.Count - 1, plg0BL[0]);
                        }
                        else if (dt0B.IsPtInCollection(plg0BL[1]))
                        {
                            interInPln1Wrk.Add(inters.Count - 1, plg0BL[1]);
                        }
                    }
                }
                if (inters.Count < 1)
                {
                    // 本线段与BASE中其它线段相交的点重复数量
                    if (dt1B.IsPtInCollection(plg1BL[0])
                        && dt1B.IsPtInCollection(plg1BL[1]))
                    {
                        PointCollection pt = new PointCollection();
                        pt.Add(plg1BL[0]);
                        pt.Add(plg1BL[1]);
                        plgBaseLins1.Add(pt);
                    }
                }
                else if (inters.Count == 1)
                {
                    bool isBreak = false;
                    // 与WORK中线段重合
                    for (int s = 0; s < plg0B.Length - 1; s++)
                    {
                        if (CalPntPosition1(plg1BL[0], plg0B[s].Clone(), plg0B[s + 1].Clone()) > 0
                            && CalPntPosition1(plg1BL[1], plg0B[s].Clone(), plg0B[s + 1].Clone()) > 0)
                        {
                            if (inters[0].X == plg1BL[0].X
                                && inters[0].Y == plg1BL[0].Y)
                            {
                                PointCollection pt = new PointCollection();
                                pt.Add(inters[0]);
                                pt.Add(plg1BL[1]);

                                plgBaseLins1.Add(pt);
                                isBreak = true;
                                break;
                            }
                            else if (inters[0].X == plg1BL[1].X
                            && inters[0].Y == plg1BL[1].Y)
                            {
                                PointCollection pt = new PointCollection();
                                pt.Add(plg1BL[0]);
                                pt.Add(inters[0]);
                                plgBaseLins1.Add(pt);
                                isBreak = true;
                                break;
                            }
                        }
                    }

                    if (isBreak)
                        continue;

                    // 交点不与其中任何一个点相交
                    if (dt1B.IsPtInCollection(plg1BL[0]))
                    {
                        PointCollection pt = new PointCollection();
                        pt.Add(plg1BL[0]);
                        pt.Add(inters[0]);
                        plgBaseLins1.Add(pt);
                    }
                    else if (dt1B.IsPtInCollection(plg1BL[1]))
                    {
                        PointCollection pt = new PointCollection();
                        pt.Add(inters[0]);
                        pt.Add(plg1BL[1]);
                        plgBaseLins1.Add(pt);
                    }
                }
                else if (inters.Count == 2)
                {
                    // BASE线的点全部在TASK内
                    if (interInPln1Wrk.Count < 2 ||
                        interInPln1Wrk[0].Equals(interInPln1Wrk[1]))
                    {
                        PointCollection pt = new PointCollection();
                        pt.Add(inters[0]);
                        pt.Add(inters[1]);
                        plgBaseLins1.Add(pt);
                    }
                }
            }

            if (plgBaseLins0.Count + plgBaseLins1.Count < 3)
            {
                plgInter = null;
                return 0;
            }

            PointCollection dts = new PointCollection();
            int t = 0;
            int dt_count = (plgBaseLins0.Count + plgBaseLins1.Count) * 2;
            while (dts.Count < intArr0.Count + intArr1.Count + othIntArr0.Count
               && t++ < dt_count)
            {
                if (dts.Count < 1 && plgBaseLins0.Count > 0)
                {
                    dts.Add(plgBaseLins0[0][0]);
                    dts.Add(plgBaseLins0[0][1]);
                    plgBaseLins0.RemoveAt(0);
                    continue;
                }

                if (dts.Count < 1 && plgBaseLins1.Count > 0)
                {
                    dts.Add(plgBaseLins1[0][0]);
                    dts.Add(plgBaseLins1[0][1]);
                    plgBaseLins1.RemoveAt(0);
                    continue;
                }

                bool isAdd = false;
                foreach (PointCollection pt in plgBaseLins0)
                {
                    if (dts.Last().Equals(pt[0]))
                    {
                        dts.Add(pt[1]);
                        plgBaseLins0.Remove(pt);
                        isAdd = true;
                        break;
                    }
                    else if (dts.Last().Equals(pt[1]))
                    {
                        dts.Add(pt[0]);
                        plgBaseLins0.Remove(pt);
                        isAdd = true;
                        break;
                    }
                }

                if (isAdd)
                {
                    continue;
                }

                foreach (PointCollection pt in plgBaseLins1)
                {
                    if (dts.Last().Equals(pt[0]))
                    {
                        dts.Add(pt[1]);
                        plgBaseLins1.Remove(pt);
                        isAdd = true;
                        break;
                    }
                    else if (dts.Last().Equals(pt[1]))
                    {
                        dts.Add(pt[0]);
                        plgBaseLins1.Remove(pt);
                        isAdd = true;
                        break;
                    }
                }

                if (isAdd)
                {
                    continue;
                }

                foreach (PointCollection pt in plgBaseLins0)
                {
                    if (dts.First().Equals(pt[0]))
                    {
                        dts.Insert(0, pt[1]);
                        plgBaseLins0.Remove(pt);
                        isAdd = true;
                        break;
                    }
                    else if (dts.First().Equals(pt[1]))
                    {
                        dts.Insert(0, pt[0]);
                        plgBaseLins0.Remove(pt);
                        isAdd = true;
                        break;
                    }
                }

                if (isAdd)
                {
                    continue;
                }

                foreach (PointCollection pt in plgBaseLins1)
                {
                    if (dts.First().Equals(pt[0]))
                    {
                        dts.Insert(0, pt[1]);
                        plgBaseLins1.Remove(pt);
                        isAdd = true;
                        break;
                    }
                    else if (dts.First().Equals(pt[1]))
                    {
                        dts.Insert(0, pt[0]);
                        plgBaseLins1.Remove(pt);
                        isAdd = true;
                        break;
                    }
                }

                if (isAdd)
                {
                    continue;
                }
            }

            if (dts.Count < 3)
            {
                plgInter = null;
                return 0;
            }

            if (dts.Count == 3
                    && dts[0].X == dts[2].X
                    && dts[0].Y == dts[2].Y)
            {
                plgInter = null;
                return 0;
            }

            dts.Add(dts[0]);
            plgInter = dts.ToArray();
            return 1;
        }

        public static double CalDisSubLin(MapPoint p0, MapPoint p1, MapPoint p2, MapPoint p3)
        {
            double d0, d1;
            d0 = MAX_DOUBLE;
            d1 = MAX_DOUBLE;
            MapPoint[] lin0 = new MapPoint[2];
            MapPoint[] lin1 = new MapPoint[2];
            lin0[0] = p0.Clone();
            lin0[1] = p1.Clone();
            lin1[0] = p2.Clone();
            lin1[1] = p3.Clone();
            if (CalInnterCross2(lin0, lin1) > 0)
                return (double)0;
            CalDisPntToLin(lin1, p0, out d0);
            CalDisPntToLin(lin1, p1, out d1);
            return System.Math.Min(d0, d1);
        }

        public static short CalJustVH(MapPoint stDot, MapPoint endDot, double d0)
        {
            double fdis;
            fdis = System.Math.Abs(stDot.X - endDot.X);
            if (fdis <= MIN_DOUBLE_DIST + d0)
                return 1;
            fdis = System.Math.Abs(stDot.Y - endDot.Y);
            if (fdis <= MIN_DOUBLE_DIST + d0)
                return 2;
            return 0;
        }

        public static double CalDistPntToPnt(MapPoint p1, MapPoint p2)
        {
            double ret = (p1.X - p2.X) * (p1.X - p2.X) + (p1.Y - p2.Y) * (p1.Y - p2.Y);
            return System.Math.Sqrt(ret);
        }
        // 线段到线段的最短距离
        public static double CalGetLinToLinDist(MapPoint[] LinDots1, MapPoint[] LinDots2,
                                                out MapPoint bkDot1, out MapPoint bkDot2)
        {
            bkDot1 = new MapPoint();
            bkDot2 = new MapPoint();
            if (null == LinDots1 || LinDots1.Length < 2
                || null == LinDots2 || LinDots2.Length < 2)
                return (double)0;
            MapPoint ftDot = new MapPoint();
            MapPoint ftDot1 = new MapPoint();
            if (CalCrossDotSubLin(LinDots1, LinDots2, out ftDot) != 0)
                return (double)0;

            double fTmp;
            double fDis = CalLinToPntDist(LinDots1, LinDots2[0], out ftDot1);
            fTmp = fDis;
            if (bkDot1 != null & bkDot2 != null)
            {
                bkDot1 = LinDots2[0].Clone();
                bkDot2 = ftDot1.Clone();
            }

            fDis = CalLinToPntDist(LinDots1, LinDots2[1], out ftDot1);
            if (fTmp > fDis)
            {
                fTmp = fDis;
                if (bkDot1 != null & bkDot2 != null)
                {
                    bkDot1 = LinDots2[1].Clone();
                    bkDot2 = ftDot1.Clone();
                }
            }
            fDis = CalLinToPntDist(LinDots2, LinDots1[1], out ftDot1);
            if (fTmp > fDis)
            {
                fTmp = fDis;
                if (bkDot1 != null & bkDot2 != null)
                {
                    bkDot1 = LinDots1[1].Clone();
                    bkDot2 = ftDot1.Clone();
                }
            }
            fDis = CalLinToPntDist(LinDots2, LinDots1[0], out ftDot1);
            if (fTmp > fDis)
            {
                fTmp = fDis;
                if (bkDot1 != null & bkDot2 != null)
                {
                    bkDot1 = LinDots1[0].Clone();
                    bkDot2 = ftDot1.Clone();
                }
            }
            return fTmp;
        }
        // 直线到直线， 无宿
        public static double CalGetLinToLinDist1(MapPoint[] LinDots1, MapPoint[] LinDots2,
                                                   out MapPoint bkDot1, out MapPoint bkDot2)
        {
            bkDot1 = new MapPoint();
            bkDot2 = new MapPoint();
            if (null == LinDots1 || LinDots1.Length < 2
                || null == LinDots2 || LinDots2.Length < 2)
                return (double)0;
            MapPoint ftDot = new MapPoint();
            MapPoint ftDot1 = new MapPoint();
            if (CalCrossDotSubLin(LinDots1, LinDots2, out ftDot) != 0)
                return (double)0;
            double fTmp;
            double fDis = CalGetLinToPntDist1(LinDots1, LinDots2[0], out ftDot1);
            fTmp = fDis;
            if (bkDot1 != null & bkDot2 != null)
            {
                bkDot2 = LinDots2[0].Clone();
                bkDot1 = ftDot1.Clone();
            }
            fDis = CalGetLinToPntDist1(LinDots1, LinDots2[1], out ftDot1);
            if (fTmp > fDis)
            {
                fTmp = fDis;
                if (bkDot1 != null & bkDot2 != null)
                {
                    bkDot2 = LinDots2[1].Clone();
                    bkDot1 = ftDot1.Clone();
                }
            }
            fDis = CalGetLinToPntDist1(LinDots2, LinDots1[1], out ftDot1);
            if (fTmp > fDis)
            {
                fTmp = fDis;
                if (bkDot1 != null & bkDot2 != null)
                {
                    bkDot1 = LinDots1[1].Clone();
                    bkDot2 = ftDot1.Clone();
                }
            }
            fDis = CalGetLinToPntDist1(LinDots2, LinDots1[0], out ftDot1);
            if (fTmp > fDis)
            {
                fTmp = fDis;
                if (bkDot1 != null & bkDot2 != null)
                {
                    bkDot1 = LinDots1[0].Clone();
                    bkDot2 = ftDot1.Clone();
                }
            }
            return fTmp;
        }
        // 直线到点， 无宿
        public static double CalLinToPntDist(MapPoint[] LinDots, MapPoint Dot, out MapPoint bkDot)
        {
            bkDot = new MapPoint();
            if (null == LinDots || LinDots.Length < 1)
                return (double)0;
            MapPoint ftmp = new MapPoint();
            short nFoot = CalGetVerFoot(LinDots, Dot, out ftmp);
            if (nFoot == 0)
                return (double)0;
            double fTmp;
            if (nFoot > 0 && (ftmp.X - LinDots[0].X) * (ftmp.X - LinDots[1].X) <= 0)
            {
                fTmp = System.Math.Sqrt((Dot.X - ftmp.X) * (Dot.X - ftmp.X) + (Dot.Y - ftmp.Y) * (Dot.Y - ftmp.Y));
                if (bkDot != null)
                    bkDot = ftmp.Clone();
                return fTmp;
            }
            else
            {
                double fDis = System.Math.Sqrt((LinDots[0].X - Dot.X) * (LinDots[0].X - Dot.X) + (LinDots[0].Y - Dot.Y) * (LinDots[0].Y - Dot.Y));
                fTmp = fDis;
                if (bkDot != null)
                    bkDot = LinDots[0].Clone();
                fDis = System.Math.Sqrt((LinDots[1].X - Dot.X) * (LinDots[1].X - Dot.X) + (LinDots[1].Y - Dot.Y) * (LinDots[1].Y - Dot.Y));
                if (fTmp > fDis)
                {
                    fTmp = fDis;
                    if (bkDot != null)
                        bkDot = LinDots[1].Clone();
                }
                return fTmp;
            }
        }
        // 直线到点， 无宿
        public static double CalGetLinToPntDist1(MapPoint[] LinDots, MapPoint Dot, out MapPoint bkDot)
        {
            bkDot = new MapPoint();
            if (null == LinDots || LinDots.Length < 2)
                return (double)0;
            MapPoint ftmp = new MapPoint();
            if (CalGetVerFoot(LinDots, Dot, out ftmp) < 1)
                return (double)0;
            double fTmp;
            fTmp = System.Math.Sqrt((Dot.X - ftmp.X) * (Dot.X - ftmp.X) + (Dot.Y - ftmp.Y) * (Dot.Y - ftmp.Y));
            if (bkDot != null)
                bkDot = ftmp.Clone();
            return fTmp;
        }

        public static double CalGetLinsAngle(MapPoint f0, MapPoint f1,
                                             MapPoint f2, MapPoint f3)
        {
            double fAng0, fAng1;
            CalLinAng(f0, f1, out fAng0);
            CalLinAng(f2, f1, out fAng1);
            fAng1 -= fAng0;
            if (fAng1 < -1.5707963705062866)
                fAng1 += (double)PI;
            if (fAng1 > 1.5707963705062866)
                fAng1 -= (double)PI;
            return fAng1;
        }

        public static long CalGetDistDotOnLin(MapPoint[] inlxy,
                                              double dist, bool IfSt,
                                              out MapPoint inbkDot, out double bkDist)
        {
            inbkDot = new MapPoint();
            bkDist = (double)0;
            if (null == inlxy || inlxy.Length < 2)
                return -1;
            MapPoint[] lxy = null;
            long i, sit;
            double fDis, fh;
            MapPoint ftmpDot = new MapPoint();
            double f21, flen;
            long nDim = inlxy.Length;
            lxy = new MapPoint[nDim];
            if (IfSt)
            {
                for (i = 0; i < nDim; i++)
                    lxy[i] = inlxy[i].Clone();
            }
            else
            {
                for (i = 0; i < nDim; i++)
                    lxy[i] = inlxy[nDim - 1 - i].Clone();
            }

            fh = dist;
            fDis = (double)0;
            sit = (long)0;
            for (i = 0; i < nDim - 1; i++)
            {
                sit = i;
                fDis += CalGetDistance(lxy[i], lxy[i + 1]);
                if (fDis >= fh)
                {
                    break;
                }
            }
            if (fDis < fh)
            {
                bkDist = fh - fDis;
                return -2;
            }

            ftmpDot = lxy[sit + 1].Clone();
            f21 = fDis - fh;
            if (System.Math.Abs(lxy[sit + 1].X - lxy[sit].X) < CalculateTool.ZERO_FLOAT)
            {
                if (lxy[sit + 1].Y > lxy[sit].Y)
                    ftmpDot.Y -= f21;
                else
                    ftmpDot.Y += f21;
            }
            else
                if (System.Math.Abs(lxy[sit + 1].Y - lxy[sit].Y) < CalculateTool.ZERO_FLOAT)
                {
                    if (lxy[sit + 1].X > lxy[sit].X)
                        ftmpDot.X -= f21;
                    else
                        ftmpDot.X += f21;
                }
                else
                {
                    flen = CalGetDistance(lxy[sit], lxy[sit + 1]);
                    ftmpDot.X -= (lxy[sit + 1].X - lxy[sit].X) * f21 / flen;
                    ftmpDot.Y -= (lxy[sit + 1].Y - lxy[sit].Y) * f21 / flen;
                }

            if (!IfSt)
                sit = (long)(nDim - sit - 2);
            inbkDot = ftmpDot.Clone();
            return sit;
        }

        public static short CalGetPointLin(MapPoint fxy, double Dist, double Angle,
        double linLen, out MapPoint[] bkDots)
        {
            double a, b;
            MapPoint ftmpDot = new MapPoint();
            a = System.Math.Sin(Angle / (double)180f * (double)PI);
            b = System.Math.Cos(Angle / (double)180f * (double)PI);
            if ((System.Math.Abs(Angle) < 0.1) ||
                (System.Math.Abs(System.Math.Abs(Angle) - 180f) < 0.1))
            {
                ftmpDot.X = fxy.X;
                ftmpDot.Y = fxy.Y + Dist;
            }
            else
                if ((System.Math.Abs(System.Math.Abs(Angle) - 90f) < 0.1) ||
                        (System.Math.Abs(System.Math.Abs(Angle) - 270f) < 0.1))
                {
                    ftmpDot.X = fxy.X + Dist;
                    ftmpDot.Y = fxy.Y;
                }
                else
                {
                    ftmpDot.X = fxy.X + Dist * b;
                    ftmpDot.Y = fxy.Y + Dist * a;
                }
            bkDots = new MapPoint[2];
            bkDots[0].X = ftmpDot.X;
            bkDots[0].Y = ftmpDot.Y;
            bkDots[1].X = ftmpDot.X + linLen * b;
            bkDots[1].Y = ftmpDot.Y + linLen * a;

            return 1;
        }

        public static short CalGetAngleLin(MapPoint[] inDots, double Dist, MapPoint fxy,
                    double Angle, double linLen, out MapPoint[] bkDots)
        {
            if (null == inDots || inDots.Length < 2)
            {
                bkDots = null;
                return 0;
            }
            double a, b, c, ang;
            c = System.Math.Sqrt((inDots[0].X - inDots[1].X) * (inDots[0].X - inDots[1].X)
                + (inDots[0].Y - inDots[1].Y) * (inDots[0].Y - inDots[1].Y));
            if (System.Math.Abs(c) < CalculateTool.ZERO_FLOAT)
            {
                bkDots = null;
                return 0;
            }
            a = (inDots[1].Y - inDots[0].Y) / c;
            b = (inDots[1].X - inDots[0].X) / c;
            ang = System.Math.Asin(a);
            ang += Angle / (double)180f * (double)PI;
            while (ang > (double)PI)
                ang -= (double)PI;
            return CalGetPointLin(fxy, Dist, ang / (double)PI * (double)180f, linLen, out bkDots);
        }

        public static short CalGetIntersecDot(MapPoint[] inDots0, MapPoint[] inDots1,
                                              out MapPoint bkDot)
        {
            bkDot = new MapPoint();
            if (null == inDots0 || inDots0.Length < 2
                || null == inDots1 || inDots1.Length < 2)
                return 0;
            double a0, a1, b0, b1;
            double l0Len, l2Len;
            l0Len = System.Math.Sqrt((inDots0[0].X - inDots0[1].X) * (inDots0[0].X - inDots0[1].X)
            + (inDots0[0].Y - inDots0[1].Y) * (inDots0[0].Y - inDots0[1].Y));
            l2Len = System.Math.Sqrt((inDots1[0].X - inDots1[1].X) * (inDots1[0].X - inDots1[1].X)
                + (inDots1[0].Y - inDots1[1].Y) * (inDots1[0].Y - inDots1[1].Y));
            if (System.Math.Abs(l0Len) < CalculateTool.ZERO_FLOAT
                || System.Math.Abs(l2Len) < CalculateTool.ZERO_FLOAT)
                return 0;
            a0 = (inDots0[1].Y - inDots0[0].Y) / l0Len;
            b0 = (inDots0[1].X - inDots0[0].X) / l0Len;
            a1 = (inDots1[1].Y - inDots1[0].Y) / l2Len;
            b1 = (inDots1[1].X - inDots1[0].X) / l2Len;
            if (System.Math.Abs(a0 - a1) < CalculateTool.ZERO_FLOAT
                && System.Math.Abs(b0 - b1) < CalculateTool.ZERO_FLOAT)
                return 0;

            double fTmp, fzz, fyy;
            fTmp = (inDots0[1].X - inDots0[0].X) * (inDots1[1].Y - inDots1[0].Y) * inDots0[0].Y;
            fTmp -= (inDots0[1].Y - inDots0[0].Y) * (inDots1[1].X - inDots1[0].X) * inDots1[0].Y;
            fTmp += (inDots0[1].Y - inDots0[0].Y) * (inDots1[1].Y - inDots1[0].Y) *
                        (inDots1[0].X - inDots0[0].X);
            fTmp /= (inDots0[1].X - inDots0[0].X) * (inDots1[1].Y - inDots1[0].Y)
                - (inDots0[1].Y - inDots0[0].Y) * (inDots1[1].X - inDots1[0].X);
            if (System.Math.Abs(inDots0[1].Y - inDots0[0].Y) > 0.001)
                fzz = (inDots0[1].X - inDots0[0].X) * (fTmp - inDots0[0].Y)
                    / (inDots0[1].Y - inDots0[0].Y) + inDots0[0].X;
            else
                fzz = (inDots1[1].X - inDots1[0].X) * (fTmp - inDots1[0].Y)
                    / (inDots1[1].Y - inDots1[0].Y) + inDots1[0].X;
            fyy = fTmp;
            bkDot.X = fzz;
            bkDot.Y = fyy;
            return 1;
        }

        public static bool CalIsLeapYear(int year)
        {
            if ((year % 4 == 0 && year % 100 != 0) || year % 400 == 0)
                return true;
            return false;
        }
        /// <summary>
        /// 判断某年的某月的天数
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public static int CalMonthFactDay(int year, int month)
        {
            int days = 0;
            if (CalIsLeapYear(year))
            {
                if (month == 2) days = 29;
                else if (month == 4 || month == 6 || month == 9 || month == 11) days = 30;
                else days = 31;
            }
            else
            {
                if (month == 2) days = 28;
                else if (month == 4 || month == 6 || month == 9 || month == 11) days = 30;
                else days = 31;
            }
            return days;
        }
        // 计算坐标点之间的距离----------------------
        protected static double CalGetDistance(MapPoint Dot0, MapPoint Dot1)
        {
            double fdis = (double)0;
            fdis = System.Math.Sqrt((Dot0.X - Dot1.X) *
            (Dot0.X - Dot1.X) + (Dot0.Y - Dot1.Y) * (Dot0.Y - Dot1.Y));
            return fdis;
        }
    }
}
