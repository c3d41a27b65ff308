/*
 * Turns scattered valued points into contour geometry on a regular grid. CreateMatrix spreads the
 * point values onto grid nodes by inverse squared-distance weighting. The Isoline and Isoband
 * overloads either call CreateMatrix first or take a ready matrix. Isoline classifies every node
 * against one threshold at a time and emits one two-point segment per crossing cell, collected
 * into one Polyline per threshold. Isoband classifies nodes as below, inside or above a pair of
 * consecutive thresholds and emits small rings per cell, collected into one Polygon per band. In
 * both, getSquareState turns a cell's four classified corners into the string that picks the
 * geometry case, and cells are handled independently, so pieces from neighbouring cells are never
 * joined.
 */
using System;
using System.Collections.Generic;
using CityServer.DataTypes;

namespace CityServer.Lawer.GISServer10
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state beyond the Extent and
    /// SquareMatrix objects the caller passes in. Throughout, a matrix cell is addressed as
    /// (column, row): the first index runs along x and the second along y, matching how
    /// CreateMatrix fills it and how the contour methods read it back.
    /// </summary>
    public class MarchingSquares
    {
        /// <summary>
        /// 生成等值线
        /// </summary>
        /// <param name="points">点集合</param>
        /// <param name="pvs">点的值集合</param>
        /// <param name="thArray">等值阀值</param>
        /// <param name="extent">范围</param>
        /// <param name="step">栅格大小</param>
        public static List<Polyline> Isoline(List<MapPoint> points, List<double> pvs, double[] thArray, Extent extent, double step)
        {
            // The grid is built from the same extent and step that are then passed on, so the node
            // spacing the contour code assumes is the spacing CreateMatrix used. Building it costs
            // one pass over every point for every grid node.
            SquareMatrix mat = CreateMatrix(points, pvs, extent, step);
            // Delegates to the matrix overload, which rewrites xmax and ymax on the extent it
            // receives before tracing any cell.
            return Isoline(mat, thArray, extent, step);
        }

        /// <summary>
        /// 生成等值线
        /// </summary>
        /// <param name="data">栅格化数据矩阵</param>
        /// <param name="thArray">阀值数组</param>
        /// <param name="extent">范围</param>
        /// <param name="step">栅格大小</param>
        public static List<Polyline> Isoline(SquareMatrix data, double[] thArray, Extent extent, double step)
        {
            // One entry is added per pass over thArray, so an array of n thresholds yields n - 1
            // polylines in array order. With fewer than two thresholds the loop never runs and the
            // list comes back empty.
            List<Polyline> results = new List<Polyline>();
            int i, j, k;  //循环变量
            // Crossing points are offset from a cell corner by a fraction of step on both axes, so
            // every cell is treated as a square of side step when interpolating.
            double xStep = step, yStep = step;

            //重新计算获取当前要处理的等值数据范围
            //对xmin,ymin不进行修正，修正最大坐标，保证数据栅格完整，但每个数据格的大小可能不相同
            extent.xmax = extent.xmin + (data.width - 1) * step;
            // Together with the xmax assignment just above, the far edges are snapped so the grid
            // spans exactly (width - 1) and (height - 1) steps from the unchanged minimum corner.
            // Example: xmin 0, step 3 and a 5-column matrix give xmax = 0 + 4 * 3 = 12, even if
            // the requested extent ended at 10.
            extent.ymax = extent.ymin + (data.height - 1) * step;
            //按每个阀值开始进行循环
            for (k = 0; k < thArray.Length - 1; k++)
            {
                // The loop runs k from 0 to thArray.Length - 2, so the last threshold in the array
                // is never traced on its own. A fresh binary matrix the size of the data is built
                // for each threshold, so the classifications for one threshold never carry over
                // into the next.
                SquareMatrix mat = new SquareMatrix(data.width, data.height);
                //将大于阀值的栅格定义为1，小于阀值的栅格定义为0
                for (j = 0; j < data.height; j++)
                {
                    for (i = 0; i < data.width; i++)
                    {
                        // Nodes strictly below the threshold become 0, and nodes equal to or above
                        // it become 1, so a node sitting exactly on the threshold counts as
                        // inside. A NaN node value fails the comparison and therefore becomes 1.
                        if (data.getData(i, j) < thArray[k])
                        {
                            mat.setData(i, j, 0);
                        }
                        else
                        {
                            mat.setData(i, j, 1);
                        }
                    }
                }
                double x, _y, x1, y1;  //当前坐标点
                // Every threshold gets exactly one Polyline, created before the cell scan, so a
                // threshold that no cell crosses still contributes a Polyline to results.
                Polyline line = new Polyline();
                line.paths = new List<List<List<double>>>();
                //在矩阵上依次判断插值方法，“最大点”方法有四种组合

                for (j = 0; j < data.height - 1; j++)
                {
                    // The row loop stops one short of the last row because each pass handles the
                    // cell between row j and row j + 1. Row coordinates are spread evenly over
                    // extent.height across height - 1 intervals. For height 5 and j = 2, y is ymin
                    // plus half of extent.height.
                    double y = (extent.ymin + Convert.ToDouble(j) / Convert.ToDouble(data.height - 1) * extent.height);
                    double y2 = (extent.ymin + Convert.ToDouble(j + 1) / Convert.ToDouble(data.height - 1) * extent.height);
                    for (i = 0; i < data.width - 1; i++)
                    {
                        // Column coordinates use the same even spacing across extent.width. x0 is
                        // the cell's left edge and x2 its right edge, and i stops at width - 2 so
                        // that i + 1 stays inside the matrix.
                        double x0 = (extent.xmin + Convert.ToDouble(i) / Convert.ToDouble(data.width - 1) * extent.width);
                        double x2 = (extent.xmin + Convert.ToDouble(i + 1) / Convert.ToDouble(data.width - 1) * extent.width);
                        // The corners run counterclockwise from the lower left when y grows
                        // upward: p0 is (left, bottom), p1 (right, bottom), p2 (right, top) and p3
                        // (left, top). Every case below measures its crossings from these corners.
                        MapPoint p0 = new MapPoint(x0, y);
                        MapPoint p1 = new MapPoint(x2, y);
                        MapPoint p2 = new MapPoint(x2, y2);
                        MapPoint p3 = new MapPoint(x0, y2);
                        double r, r_1, r0_1, r1;  //ri分别对应p0-p3的栅格值
                        // The values are read from data rather than from the classified mat,
                        // because the crossing positions need the actual magnitudes and not just
                        // which side of the threshold each corner lies on.
                        r = data.getData(i, j);
                        r_1 = data.getData(i + 1, j);
                        r0_1 = data.getData(i + 1, j + 1);
                        r1 = data.getData(i, j + 1);
                        double r_2;  //中点栅格值
                        MapPoint p4 = null, p5 = null, p6 = null, p7 = null;  //插值结果坐标点
                        // The state string lists the classes of p0, p1, p2 and p3 in that order,
                        // so "0001" means only p3 is at or above the threshold. The switch has no
                        // default, so a string that matches no case label adds nothing for this
                        // cell.
                        switch (getSquareState(mat, i, j))
                        {
                            // A cell whose four corners all lie on one side of the threshold
                            // contains no crossing and produces no segment.
                            case "0000":
                            case "1111":
                                break;
                            // Only p3 is at or above the threshold, so the contour cuts off that
                            // corner between the top edge and the left edge. The top crossing is
                            // measured leftward from p2 using the p2-to-p3 value change. The left
                            // crossing is measured upward from p0 using the p0-to-p3 change. Each
                            // is a linear interpolation scaled by step.
                            case "0001":
                                x = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p3.y);
                                p5 = new MapPoint(p0.x, _y);
                                line.addPath(new List<MapPoint> { p4, p5 });
                                break;
                            // Only p2 is at or above the threshold, so the segment joins the right
                            // edge, measured upward from p1, to the top edge, measured rightward
                            // from p3.
                            case "0010":
                                y1 = p0.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                x = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                p4 = new MapPoint(p1.x, y1);
                                p5 = new MapPoint(x, p2.y);
                                line.addPath(new List<MapPoint> { p4, p5 });
                                break;
                            // Only p1 is at or above the threshold. The bottom crossing is
                            // measured rightward from p0, and the right crossing downward from p2,
                            // since r0_1 is the value at the top of that edge.
                            case "0100":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                p4 = new MapPoint(x, p1.y);
                                p5 = new MapPoint(p1.x, _y);
                                line.addPath(new List<MapPoint> { p4, p5 });
                                break;
                            // Only p0 is at or above the threshold. The bottom crossing is
                            // measured leftward from the right edge using the p1 value, and the
                            // left crossing downward from the top using the p3 value, which places
                            // both points around p0.
                            case "1000":
                                x = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                _y = p3.y - (thArray[k] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p0.x, _y);
                                line.addPath(new List<MapPoint> { p4, p5 });
                                break;
                            // The bottom pair is below and the top pair is at or above, so the
                            // contour runs across the cell from the right edge to the left edge,
                            // with both crossings measured upward from the bottom corners.
                            case "0011":
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(p1.x, y1);
                                p5 = new MapPoint(p0.x, _y);
                                line.addPath(new List<MapPoint> { p4, p5 });
                                break;
                            // The left pair is below and the right pair at or above, so the
                            // segment joins the bottom and top edges. Example with step 1, p0 at
                            // (0, 0), values 2, 6, 6, 2 and threshold 4: x = 0 + (4 - 2) / (6 - 2)
                            // = 0.5 and x1 = 0.5, giving a vertical segment at x = 0.5.
                            case "0110":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                x1 = p3.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p3.y);
                                line.addPath(new List<MapPoint> { p4, p5 });
                                break;
                            // The reverse of "0011", with the bottom pair at or above: the
                            // crossings on the right and left edges are measured downward from the
                            // top corners.
                            case "1100":
                                y1 = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p3.y - (thArray[k] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(p1.x, y1);
                                p5 = new MapPoint(p0.x, _y);
                                line.addPath(new List<MapPoint> { p4, p5 });
                                break;
                            // The reverse of "0110", with the left pair at or above: both
                            // crossings are measured leftward from the right edge, one between p0
                            // and p1 and one between p3 and p2.
                            case "1001":
                                x = p1.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                x1 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p3.y);
                                line.addPath(new List<MapPoint> { p4, p5 });
                                break;
                            // Only p1 is below the threshold, so the segment cuts the same corner
                            // as in "0100". Here the bottom crossing is measured leftward from the
                            // right edge and the right crossing upward from p1.
                            case "1011":
                                x = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                _y = p0.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, _y);
                                line.addPath(new List<MapPoint> { p4, p5 });
                                break;
                            // Only p0 is below the threshold, so the segment cuts that corner
                            // between the bottom and left edges, with both crossings measured
                            // outward from p0.
                            case "0111":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p0.x, _y);
                                line.addPath(new List<MapPoint> { p4, p5 });
                                break;
                            // Only p3 is below the threshold. The top crossing is measured
                            // rightward from p3, and the left crossing downward from p3.
                            case "1110":
                                x = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                _y = p3.y - (thArray[k] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p3.y);
                                p5 = new MapPoint(p0.x, _y);
                                line.addPath(new List<MapPoint> { p4, p5 });
                                break;
                            // Only p2 is below the threshold. The right crossing is measured
                            // downward from the top, and the top crossing leftward from p2.
                            case "1101":
                                y1 = p3.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                x1 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(x1, p3.y);
                                line.addPath(new List<MapPoint> { p4, p5 });
                                break;
                            // Saddle case: p1 and p3 are at or above the threshold while p0 and p2
                            // are below, and the corner classes alone cannot tell which diagonal
                            // pair is connected. The mean of the four raw values stands in for the
                            // cell centre and decides. Example: values 0, 10, 0, 10 with threshold
                            // 4 give a mean of 5, which is not below 4, so the else branch runs.
                            case "0101":
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                // With the centre below the threshold, the high corners p1 and p3
                                // stay isolated, so two separate corner cuts are emitted, the same
                                // segments as in the "0100" and "0001" cases.
                                if (r_2 < thArray[k])
                                {
                                    x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                    _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                    p4 = new MapPoint(x, p1.y);
                                    p5 = new MapPoint(p1.x, _y);
                                    line.addPath(new List<MapPoint> { p4, p5 });
                                    x = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                    _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                    p4 = new MapPoint(x, p3.y);
                                    p5 = new MapPoint(p0.x, _y);
                                    line.addPath(new List<MapPoint> { p4, p5 });
                                }
                                else
                                {
                                    // With the centre at or above the threshold, the high corners
                                    // join through the middle. The segments therefore cut off the
                                    // low corners instead: the bottom crossing pairs with the left
                                    // crossing around p0, and the right crossing pairs with the
                                    // top crossing around p2.
                                    x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                    y1 = p3.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                    x1 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                    _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                    p4 = new MapPoint(x, p0.y);
                                    p5 = new MapPoint(p1.x, y1);
                                    p6 = new MapPoint(x1, p3.y);
                                    p7 = new MapPoint(p0.x, _y);
                                    line.addPath(new List<MapPoint> { p4, p7 });
                                    line.addPath(new List<MapPoint> { p5, p6 });
                                }
                                break;
                            // The opposite saddle, with p0 and p2 at or above the threshold. A
                            // centre mean below the threshold isolates p0 and p2 with two corner
                            // cuts matching "1000" and "0010". Otherwise the segments cut off the
                            // low corners p1 and p3.
                            case "1010":
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k])
                                {
                                    x = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                    _y = p3.y - (thArray[k] - r1) / (r - r1) * yStep;
                                    p4 = new MapPoint(x, p0.y);
                                    p5 = new MapPoint(p0.x, _y);
                                    line.addPath(new List<MapPoint> { p4, p5 });
                                    y1 = p0.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                    x1 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                    p4 = new MapPoint(p1.x, y1);
                                    p5 = new MapPoint(x1, p2.y);
                                    line.addPath(new List<MapPoint> { p4, p5 });
                                }
                                else
                                {
                                    x = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                    y1 = p0.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                    x1 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                    _y = p3.y - (thArray[k] - r1) / (r - r1) * yStep;
                                    p4 = new MapPoint(x, p0.y);
                                    p5 = new MapPoint(p1.x, y1);
                                    p6 = new MapPoint(x1, p2.y);
                                    p7 = new MapPoint(p0.x, _y);
                                    line.addPath(new List<MapPoint> { p4, p5 });
                                    line.addPath(new List<MapPoint> { p6, p7 });
                                }
                                break;
                        }
                    }
                }
                // The Polyline is stored after every cell has been visited for this threshold. Its
                // segments are added row by row from j = 0 upward and, within a row, from left to
                // right.
                results.Add(line);
            }
            return results;
        }

        /// <summary>
        /// 生成等值面
        /// </summary>
        /// <param name="points">点集合</param>
        /// <param name="pvs">点的值集合</param>
        /// <param name="thArray">等值阀值</param>
        /// <param name="extent">范围</param>
        /// <param name="step">栅格大小</param>
        public static List<Polygon> Isoband(List<MapPoint> points, List<double> pvs, double[] thArray, Extent extent, double step)
        {
            // Same pattern as the Isoline overload: the grid is interpolated from the points with
            // the same extent and step, then handed to the matrix overload.
            SquareMatrix mat = CreateMatrix(points, pvs, extent, step);
            return Isoband(mat, thArray, extent, step);
        }

        /// <summary>
        /// 生成等值面
        /// </summary>
        /// <param name="data">栅格化数据矩阵</param>
        /// <param name="thArray">阀值数组</param>
        /// <param name="extent">范围</param>
        /// <param name="step">栅格大小</param>
        public static List<Polygon> Isoband(SquareMatrix data, double[] thArray, Extent extent, double step)
        {
            // The capacity is the number of bands, one Polygon per adjacent threshold pair. An
            // empty thArray makes this -1, which the List constructor rejects with
            // ArgumentOutOfRangeException, so at least one threshold is required.
            List<Polygon> results = new List<Polygon>(thArray.Length - 1);
            int i, j, k;  //循环变量
            double xStep = step, yStep = step;

            //重新计算获取当前要处理的等值数据范围
            //对xmin,ymin不进行修正，修正最大坐标，保证数据栅格完整，但每个数据格的大小可能不相同
            extent.xmax = extent.xmin + (data.width - 1) * step;
            // As in Isoline, the maximum corner is recomputed from the matrix size while the
            // minimum corner is kept as given.
            extent.ymax = extent.ymin + (data.height - 1) * step;
            //按每个阀值开始进行循环
            for (k = 0; k < thArray.Length - 1; k++)
            {
                // Each pass k describes the band between thArray[k] and thArray[k + 1], which is
                // why k stops at Length - 2: the upper bound must exist.
                SquareMatrix mat = new SquareMatrix(data.width, data.height);
                //初始化等值面格网数据
                for (j = 0; j < data.height; j++)
                {
                    for (i = 0; i < data.width; i++)
                    {
                        // Each node gets one of three levels: 0 below thArray[k], 1 from
                        // thArray[k] up to but not including thArray[k + 1], and 2 at or above
                        // thArray[k + 1]. Example with thresholds 10 and 20: values 5, 10, 19.9
                        // and 20 become 0, 1, 1 and 2. If thArray[k + 1] is not greater than
                        // thArray[k], level 1 never occurs. NaN fails both comparisons and becomes
                        // 2.
                        if (data.getData(i, j) < thArray[k])
                        {
                            mat.setData(i, j, 0);
                        }
                        else if (data.getData(i, j) < thArray[k + 1])
                        {
                            mat.setData(i, j, 1);
                        }
                        else
                        {
                            mat.setData(i, j, 2);
                        }
                    }
                }
                double x, _y, x1, y1, x3, y3, x4, y4;  //当前坐标点
                // One Polygon per band collects every cell's ring separately. Rings from
                // neighbouring cells share edges but are never merged.
                Polygon poly = new Polygon();
                poly.rings = new List<List<List<double>>>();
                for (j = 0; j < data.height - 1; j++)
                {
                    // Cell corner coordinates are computed exactly as in Isoline, evenly spaced
                    // over extent.height and extent.width.
                    double y = (extent.ymin + Convert.ToDouble(j) / Convert.ToDouble(data.height - 1) * extent.height);
                    double y2 = (extent.ymin + Convert.ToDouble(j + 1) / Convert.ToDouble(data.height - 1) * extent.height);
                    for (i = 0; i < data.width - 1; i++)
                    {
                        double x0 = (extent.xmin + Convert.ToDouble(i) / Convert.ToDouble(data.width - 1) * extent.width);
                        double x2 = (extent.xmin + Convert.ToDouble(i + 1) / Convert.ToDouble(data.width - 1) * extent.width);
                        MapPoint p0 = new MapPoint(x0, y);
                        MapPoint p1 = new MapPoint(x2, y);
                        MapPoint p2 = new MapPoint(x2, y2);
                        MapPoint p3 = new MapPoint(x0, y2);
                        double r, r_1, r0_1, r1;  //ri分别对应p0-p3的栅格值
                        r = data.getData(i, j);
                        r_1 = data.getData(i + 1, j);
                        r0_1 = data.getData(i + 1, j + 1);
                        r1 = data.getData(i, j + 1);
                        double r_2;
                        // Up to eight crossing points are needed when two opposite corners are
                        // below the band and the other two above it, because every edge is then
                        // cut by both thresholds.
                        MapPoint p4 = null, p5 = null, p6 = null, p7 = null, p8 = null, p9 = null, p10 = null, p11 = null;
                        // The state string now uses the digits 0, 1 and 2, again in p0, p1, p2, p3
                        // order. Crossings next to a level-0 corner use thArray[k], crossings next
                        // to a level-2 corner use thArray[k + 1], and an edge running from 0 to 2
                        // is cut by both.
                        switch (getSquareState(mat, i, j))
                        {
                            // With all corners below the band or all above it, no part of this
                            // cell lies in the band.
                            case "2222":
                            case "0000":
                                break;
                            // All four corners lie in the band, so the whole cell square p0, p1,
                            // p2, p3 is added as a ring.
                            case "1111":
                                poly.addRing(new List<MapPoint> { p0, p1, p2, p3 });
                                break;
                            // "2221", "2212", "2122" and "1222" each have one corner in the band
                            // and the rest above it, giving a triangle at that corner bounded by
                            // upper-threshold crossings. Here the triangle is at p3, using the top
                            // edge measured rightward from p3 and the left edge measured downward
                            // from p3.
                            case "2221":
                                x = p3.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                _y = p3.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p3.y);
                                p5 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p3, p5 });
                                break;
                            // Triangle at p2: the right crossing is measured downward from p2 and
                            // the top crossing leftward from p2, both against thArray[k + 1].
                            case "2212":
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                x = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                p4 = new MapPoint(p1.x, y1);
                                p5 = new MapPoint(x, p3.y);
                                poly.addRing(new List<MapPoint> { p4, p2, p5 });
                                break;
                            // Triangle at p1: the bottom crossing is measured leftward from p1 and
                            // the right crossing upward from p1.
                            case "2122":
                                x = p1.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                _y = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p1.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p1, p5 });
                                break;
                            // Triangle at p0, with both upper-threshold crossings measured outward
                            // from p0 along the bottom and left edges.
                            case "1222":
                                x = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                _y = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p0, p4, p5 });
                                break;
                            // "0001", "0010", "0100" and "1000" give the same corner triangles,
                            // but the other corners are below the band, so the crossings use
                            // thArray[k]. Example with thArray[k] = 10, step 1, p3 value 14 and p2
                            // value 6: the top crossing lies (10 - 6) / (14 - 6) = 0.5 left of p2.
                            case "0001":
                                x = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p3.y);
                                p5 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p3, p5 });
                                break;
                            // Triangle at p2 bounded by lower-threshold crossings, on the right
                            // edge measured upward from p1 and on the top edge measured rightward
                            // from p3.
                            case "0010":
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                x = p3.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(x, p2.y);
                                poly.addRing(new List<MapPoint> { p4, p2, p5 });
                                break;
                            case "0100":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                p4 = new MapPoint(x, p1.y);
                                p5 = new MapPoint(p1.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p1, p5 });
                                break;
                            // Triangle at p0: the bottom crossing is measured leftward from p1 and
                            // the left crossing downward from p3, so both lie between p0 and its
                            // neighbours.
                            case "1000":
                                x = p1.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                _y = p3.y - (thArray[k] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p0, p4, p5 });
                                break;
                            // p3 is below the band and the other corners are above it, so the band
                            // is a strip cutting across the p3 corner. On the top edge both
                            // crossings are measured rightward from p3, and on the left edge both
                            // downward from p3. The ring links the four. Here y1 holds an x
                            // coordinate: the lower crossing on the top edge.
                            case "2220":
                                x = p3.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                y1 = p3.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                y3 = p3.y - (thArray[k] - r1) / (r - r1) * yStep;
                                _y = p3.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p3.y);
                                p5 = new MapPoint(y1, p3.y);
                                p6 = new MapPoint(p0.x, y3);
                                p7 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                break;
                            // The same strip shape around p2: two crossings on the right edge
                            // measured downward from p2 and two on the top edge measured leftward
                            // from p2.
                            case "2202":
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                x = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                x1 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(p2.x, _y);
                                p6 = new MapPoint(x, p2.y);
                                p7 = new MapPoint(x1, p2.y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                break;
                            // Strip around p1, with both bottom crossings measured leftward from
                            // p1 and both right crossings upward from p1.
                            case "2022":
                                x = p1.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                x1 = p1.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                p4 = new MapPoint(x, p1.y);
                                p5 = new MapPoint(x1, p1.y);
                                p6 = new MapPoint(p1.x, y1);
                                p7 = new MapPoint(p1.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                break;
                            // Strip around p0, with every crossing measured outward from p0, so
                            // the lower crossing is the one nearer p0.
                            case "0222":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                x1 = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                y1 = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(p0.x, y1);
                                p7 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                break;
                            // "0002", "0020", "0200" and "2000" have one corner above the band and
                            // the rest below, so the strip crosses that corner with the upper
                            // crossing nearer to it. Here the corner is p3. The left-edge points
                            // use p3.x, which equals p0.x.
                            case "0002":
                                x = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                x1 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                y1 = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p3.y);
                                p5 = new MapPoint(x1, p3.y);
                                p6 = new MapPoint(p3.x, y1);
                                p7 = new MapPoint(p3.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                break;
                            // Strip around p2, with crossings measured upward from p1 on the right
                            // edge and rightward from p3 on the top edge.
                            case "0020":
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                x = p3.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                x1 = p3.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(p2.x, _y);
                                p6 = new MapPoint(x, p2.y);
                                p7 = new MapPoint(x1, p2.y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                break;
                            // Strip around p1, with crossings measured rightward from p0 on the
                            // bottom edge and downward from p2 on the right edge.
                            case "0200":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                x1 = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                p4 = new MapPoint(x, p1.y);
                                p5 = new MapPoint(x1, p1.y);
                                p6 = new MapPoint(p1.x, y1);
                                p7 = new MapPoint(p1.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                break;
                            // Strip around p0, with crossings measured leftward from the right
                            // edge on the bottom and downward from the top on the left.
                            case "2000":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                x1 = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                y1 = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                _y = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(p0.x, y1);
                                p7 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                break;
                            // "0011", "0110", "1100" and "1001" have one side's pair in the band
                            // and the other pair below it, so the ring is the quadrilateral
                            // between the two lower-threshold crossings and the in-band corners.
                            // Here the top pair is in the band, giving the ring right crossing,
                            // p2, p3, left crossing.
                            case "0011":
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(p1.x, y1);
                                p5 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p2, p3, p5 });
                                break;
                            // The right pair is in the band, so the ring runs from the bottom
                            // crossing through p1 and p2 to the top crossing.
                            case "0110":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                x1 = p3.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p3.y);
                                poly.addRing(new List<MapPoint> { p4, p1, p2, p5 });
                                break;
                            // The bottom pair is in the band, so the ring is p0, p1 and the
                            // crossings on the right and left edges, both measured downward from
                            // the top corners.
                            case "1100":
                                y1 = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p3.y - (thArray[k] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(p1.x, y1);
                                p5 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p0, p1, p4, p5 });
                                break;
                            // The left pair is in the band, so the ring is p0, the bottom
                            // crossing, the top crossing and p3.
                            case "1001":
                                x = p1.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                x1 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p3.y);
                                poly.addRing(new List<MapPoint> { p0, p4, p5, p3 });
                                break;
                            // "2211", "2112", "1122" and "1221" repeat those half-cell shapes with
                            // the out-of-band pair above the band, so the crossings use thArray[k
                            // + 1]. Here the bottom pair is above, and the ring keeps the top part
                            // from the right crossing through p2 and p3.
                            case "2211":
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p3.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p2, p3, p5 });
                                break;
                            // The left pair is above, so the ring keeps the right part from the
                            // bottom crossing through p1 and p2 to the top crossing.
                            case "2112":
                                x = p1.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                x1 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p3.y);
                                poly.addRing(new List<MapPoint> { p4, p1, p2, p5 });
                                break;
                            // The top pair is above, so the ring keeps the bottom part from p0 and
                            // p1 up to the upper-threshold crossings on the right and left edges.
                            case "1122":
                                y1 = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(p1.x, y1);
                                p5 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p0, p1, p4, p5 });
                                break;
                            // The right pair is above, so the ring keeps the left part, p0 to the
                            // bottom crossing, then the top crossing and p3.
                            case "1221":
                                x = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                x1 = p3.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p3.y);
                                poly.addRing(new List<MapPoint> { p0, p4, p5, p3 });
                                break;
                            // "2200", "2002", "0022" and "0220" split the cell into above and
                            // below halves, so the band is a strip through the middle. Here the
                            // bottom pair is above, each side edge holds one crossing per
                            // threshold measured downward from the top corners, and the ring links
                            // the right pair to the left pair.
                            case "2200":
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                y3 = p3.y - (thArray[k] - r1) / (r - r1) * yStep;
                                y4 = p3.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(p2.x, _y);
                                p6 = new MapPoint(p0.x, y3);
                                p7 = new MapPoint(p0.x, y4);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                break;
                            // The left pair is above and the right pair below, so the strip runs
                            // bottom to top, bounded by two crossings on each horizontal edge
                            // measured leftward from the right edge.
                            case "2002":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                x1 = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                x3 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                x4 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(x3, p3.y);
                                p7 = new MapPoint(x4, p3.y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                break;
                            // The bottom pair is below and the top pair above. The strip is
                            // bounded by two crossings on the right edge and two on the left, all
                            // measured upward from the bottom corners.
                            case "0022":
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                y3 = p1.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                y4 = p1.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(p2.x, _y);
                                p6 = new MapPoint(p0.x, y3);
                                p7 = new MapPoint(p0.x, y4);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                break;
                            // The left pair is below and the right pair above. The strip is
                            // bounded by two crossings each on the bottom and top edges, all
                            // measured rightward from the left edge.
                            case "0220":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                x1 = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                x3 = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                x4 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(x3, p3.y);
                                p7 = new MapPoint(x4, p3.y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                break;
                            // Cases containing all three levels with two equal corners give
                            // hexagons. In "0211" p0 is below and p1 above, so the bottom edge
                            // holds both crossings. The ring runs from those through the upper
                            // crossing on the right edge, then p2, p3 and the lower crossing on
                            // the left edge.
                            case "0211":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                x1 = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(p2.x, y1);
                                p7 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p2, p3, p7 });
                                break;
                            // p0 above and p3 below, with p1 and p2 in the band. The ring goes
                            // from the upper crossing on the bottom through p1 and p2, along the
                            // top to the lower crossing, then down the left edge through the lower
                            // and upper crossings.
                            case "2110":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                x1 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                y1 = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                _y = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p3.y);
                                p6 = new MapPoint(p0.x, y1);
                                p7 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p1, p2, p5, p6, p7 });
                                break;
                            // p2 below and p3 above. The ring follows p0 and p1, the lower
                            // crossing on the right edge, both crossings on the top edge, and the
                            // upper crossing on the left edge.
                            case "1102":
                                y1 = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                x = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                x1 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                _y = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(x, p2.y);
                                p6 = new MapPoint(x1, p2.y);
                                p7 = new MapPoint(p3.x, _y);
                                poly.addRing(new List<MapPoint> { p0, p1, p4, p5, p6, p7 });
                                break;
                            // p1 below and p2 above. From p0 the ring passes the lower crossing on
                            // the bottom, both crossings on the right edge, the upper crossing on
                            // the top, then p3.
                            case "1021":
                                x = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                x1 = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(p2.x, _y);
                                p7 = new MapPoint(x1, p3.y);
                                poly.addRing(new List<MapPoint> { p0, p4, p5, p6, p7, p3 });
                                break;
                            // p0 above and p1 below. The ring takes both bottom crossings, the
                            // lower crossing on the right edge, then p2, p3 and the upper crossing
                            // on the left edge.
                            case "2011":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                x1 = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(p2.x, y1);
                                p7 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p2, p3, p7 });
                                break;
                            // p0 below and p3 above. From the lower bottom crossing the ring
                            // passes p1 and p2, the upper crossing on the top, then the upper and
                            // lower crossings on the left edge.
                            case "0112":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                x1 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                y1 = p1.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                _y = p1.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p3.y);
                                p6 = new MapPoint(p0.x, y1);
                                p7 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p1, p2, p5, p6, p7 });
                                break;
                            // p2 above and p3 below. After p0 and p1 the ring takes the upper
                            // crossing on the right edge, both top crossings, and the lower
                            // crossing on the left edge.
                            case "1120":
                                y1 = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                x = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                x1 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                _y = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(x, p3.y);
                                p6 = new MapPoint(x1, p3.y);
                                p7 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p0, p1, p4, p5, p6, p7 });
                                break;
                            // p1 above and p2 below. From p0 the ring takes the upper bottom
                            // crossing, both right-edge crossings, the lower top crossing, then
                            // p3.
                            case "1201":
                                x = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                x1 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(p2.x, _y);
                                p7 = new MapPoint(x1, p3.y);
                                poly.addRing(new List<MapPoint> { p0, p4, p5, p6, p7, p3 });
                                break;
                            // p0 above and p2 below, with p1 and p3 in the band. The ring
                            // alternates in-band corners with single crossings on each edge:
                            // bottom at the upper threshold, right at the lower, top at the lower,
                            // left at the upper.
                            case "2101":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                y1 = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                x1 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                _y = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(x1, p3.y);
                                p7 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p1, p5, p6, p3, p7 });
                                break;
                            // p0 below and p2 above: the mirror of the previous ring, with lower
                            // crossings on the bottom and left edges and upper crossings on the
                            // right and top edges.
                            case "0121":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                y1 = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                x1 = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(x1, p3.y);
                                p7 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p1, p5, p6, p3, p7 });
                                break;
                            // p1 below and p3 above, with p0 and p2 in the band. The ring passes
                            // p0, the lower crossings on the bottom and right edges, p2, then the
                            // upper crossings on the top and left edges.
                            case "1012":
                                x = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                x1 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                _y = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(x1, p3.y);
                                p7 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p0, p4, p5, p2, p6, p7 });
                                break;
                            // p1 above and p3 below: the ring passes p0, the upper crossings on
                            // the bottom and right edges, p2, then the lower crossings on the top
                            // and left edges.
                            case "1210":
                                x = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                x1 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                _y = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(x1, p3.y);
                                p7 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p0, p4, p5, p2, p6, p7 });
                                break;
                            // "1211", "2111", "1112" and "1121" have one corner above and three in
                            // the band, giving a pentagon: the cell minus the triangle cut off at
                            // the high corner by upper-threshold crossings. Here the high corner
                            // is p1.
                            case "1211":
                                x = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                _y = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, _y);
                                poly.addRing(new List<MapPoint> { p0, p4, p5, p2, p3 });
                                break;
                            // Pentagon with p0 cut off: the upper crossings on the bottom and left
                            // edges replace p0.
                            case "2111":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                _y = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p1, p2, p3, p5 });
                                break;
                            // Pentagon with p3 cut off, using the upper crossing on the top edge,
                            // measured leftward from p2, and on the left edge, measured upward
                            // from p0.
                            case "1112":
                                x = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                _y = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p3.y);
                                p5 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p0, p1, p2, p4, p5 });
                                break;
                            // Pentagon with p2 cut off, using the upper crossings on the right
                            // edge and the top edge.
                            case "1121":
                                y1 = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                x = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(x, p3.y);
                                poly.addRing(new List<MapPoint> { p0, p1, p4, p5, p3 });
                                break;
                            // "1011", "0111", "1110" and "1101" have one corner below and three in
                            // the band, so the cut-off triangle uses thArray[k]. Here p1 is
                            // removed.
                            case "1011":
                                x = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                _y = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, _y);
                                poly.addRing(new List<MapPoint> { p0, p4, p5, p2, p3 });
                                break;
                            // Pentagon with p0 removed, using the lower crossings on the bottom
                            // and left edges.
                            case "0111":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                _y = p1.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p4, p1, p2, p3, p5 });
                                break;
                            // Pentagon with p3 removed, using the lower crossings on the top and
                            // left edges measured from p3.
                            case "1110":
                                x = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                _y = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p3.y);
                                p5 = new MapPoint(p0.x, _y);
                                poly.addRing(new List<MapPoint> { p0, p1, p2, p4, p5 });
                                break;
                            // Pentagon with p2 removed, using the lower crossings on the right and
                            // top edges measured from p2.
                            case "1101":
                                y1 = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                x = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(x, p3.y);
                                poly.addRing(new List<MapPoint> { p0, p1, p4, p5, p3 });
                                break;
                            // p0 in the band, p1 above, p2 and p3 below. The ring starts at p0,
                            // follows the bottom edge to the upper crossing, climbs the right edge
                            // through the upper and then the lower crossing, and returns via the
                            // lower crossing on the left edge.
                            case "1200":
                                x = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                y3 = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(p2.x, _y);
                                p7 = new MapPoint(p0.x, y3);
                                poly.addRing(new List<MapPoint> { p0, p4, p5, p6, p7 });
                                break;
                            // p1 in the band, p2 above, p0 and p3 below. The ring runs from the
                            // lower bottom crossing through p1, the upper right-edge crossing,
                            // then the upper and lower top crossings.
                            case "0120":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                y1 = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                x1 = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                x3 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(x1, p3.y);
                                p7 = new MapPoint(x3, p3.y);
                                poly.addRing(new List<MapPoint> { p4, p1, p5, p6, p7 });
                                break;
                            // p2 in the band, p3 above, p0 and p1 below. The ring runs from the
                            // lower right-edge crossing through p2, the upper top crossing, then
                            // the upper and lower left-edge crossings.
                            case "0012":
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                x = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                _y = p1.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                y3 = p1.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(x, p2.y);
                                p6 = new MapPoint(p0.x, _y);
                                p7 = new MapPoint(p0.x, y3);
                                poly.addRing(new List<MapPoint> { p4, p2, p5, p6, p7 });
                                break;
                            // p3 in the band, p0 above, p1 and p2 below. The ring takes the upper
                            // and lower bottom crossings, the lower top crossing, p3, and the
                            // upper left-edge crossing.
                            case "2001":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                x1 = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                x3 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                y1 = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(x3, p3.y);
                                p7 = new MapPoint(p0.x, y1);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p3, p7 });
                                break;
                            // p0 in the band, p1 below, p2 and p3 above. From p0 the ring passes
                            // the lower bottom crossing, the lower and upper right-edge crossings,
                            // and the upper left-edge crossing.
                            case "1022":
                                x = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                y3 = p1.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(p2.x, _y);
                                p7 = new MapPoint(p0.x, y3);
                                poly.addRing(new List<MapPoint> { p0, p4, p5, p6, p7 });
                                break;
                            // p1 in the band, p0 above, p2 and p3 below. From the upper bottom
                            // crossing the ring passes p1, the lower right-edge crossing, then the
                            // lower and upper top crossings.
                            case "2102":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                y1 = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                x1 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                x3 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(x1, p3.y);
                                p7 = new MapPoint(x3, p3.y);
                                poly.addRing(new List<MapPoint> { p4, p1, p5, p6, p7 });
                                break;
                            // p2 in the band, p1 above, p0 and p3 below. The upper right-edge
                            // crossing, p2 and the lower top crossing are followed by the lower
                            // and upper left-edge crossings.
                            case "2210":
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                x = p3.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                _y = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                y3 = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(x, p3.y);
                                p6 = new MapPoint(p0.x, _y);
                                p7 = new MapPoint(p0.x, y3);
                                poly.addRing(new List<MapPoint> { p4, p2, p5, p6, p7 });
                                break;
                            // p3 in the band, p0 below, p1 and p2 above. Both bottom crossings,
                            // the upper top crossing, p3 and the lower left-edge crossing form the
                            // ring.
                            case "0221":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                x1 = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                x3 = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                y1 = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(x3, p3.y);
                                p7 = new MapPoint(p0.x, y1);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p3, p7 });
                                break;
                            // p0 in the band, p3 above, p1 and p2 below. After p0 the ring passes
                            // the lower bottom crossing, the lower and upper top crossings, and
                            // the upper left-edge crossing.
                            case "1002":
                                x = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                x1 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                x3 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                y1 = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p3.y);
                                p6 = new MapPoint(x3, p3.y);
                                p7 = new MapPoint(p0.x, y1);
                                poly.addRing(new List<MapPoint> { p0, p4, p5, p6, p7 });
                                break;
                            // p1 in the band, p0 above, p2 and p3 below. The ring runs from the
                            // upper bottom crossing through p1 and the lower right-edge crossing,
                            // then down the left edge through the lower and upper crossings.
                            case "2100":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                y1 = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                y3 = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(p0.x, _y);
                                p7 = new MapPoint(p0.x, y3);
                                poly.addRing(new List<MapPoint> { p4, p1, p5, p6, p7 });
                                break;
                            // p2 in the band, p0 below, p1 and p3 above. Both bottom crossings and
                            // the upper right-edge crossing lead to p2 and the lower top crossing.
                            case "0210":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                x1 = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                x3 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(p2.x, y1);
                                p7 = new MapPoint(x3, p3.y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p2, p7 });
                                break;
                            // p3 in the band, p2 above, p0 and p1 below. Both right-edge
                            // crossings, the upper top crossing, p3 and the lower left-edge
                            // crossing form the ring.
                            case "0021":
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                x = p3.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                y3 = p1.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(p2.x, _y);
                                p6 = new MapPoint(x, p3.y);
                                p7 = new MapPoint(p0.x, y3);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p3, p7 });
                                break;
                            // p0 in the band, p1 and p2 above, p3 below. From p0 the ring passes
                            // the upper bottom crossing, the upper and lower top crossings, and
                            // the lower left-edge crossing.
                            case "1220":
                                x = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                x1 = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                x3 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                y1 = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p3.y);
                                p6 = new MapPoint(x3, p3.y);
                                p7 = new MapPoint(p0.x, y1);
                                poly.addRing(new List<MapPoint> { p0, p4, p5, p6, p7 });
                                break;
                            // p1 in the band, p2 and p3 above, p0 below. From the lower bottom
                            // crossing the ring passes p1, the upper right-edge crossing, then the
                            // upper and lower left-edge crossings.
                            case "0122":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                y1 = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                y3 = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(p0.x, _y);
                                p7 = new MapPoint(p0.x, y3);
                                poly.addRing(new List<MapPoint> { p4, p1, p5, p6, p7 });
                                break;
                            // p2 in the band, p0 and p3 above, p1 below. Both bottom crossings and
                            // the lower right-edge crossing lead to p2 and the upper top crossing.
                            case "2012":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                x1 = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                x3 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(p2.x, y1);
                                p7 = new MapPoint(x3, p3.y);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p2, p7 });
                                break;
                            // p3 in the band, p0 and p1 above, p2 below. Both right-edge
                            // crossings, the lower top crossing, p3 and the upper left-edge
                            // crossing form the ring.
                            case "2201":
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                x = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                y3 = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(p2.x, y1);
                                p5 = new MapPoint(p2.x, _y);
                                p6 = new MapPoint(x, p2.y);
                                p7 = new MapPoint(p0.x, y3);
                                poly.addRing(new List<MapPoint> { p4, p5, p6, p3, p7 });
                                break;
                            // Double saddle: p0 and p2 are above the band and p1 and p3 below, so
                            // every edge is crossed by both thresholds and all eight crossing
                            // points are built first. The cell mean then picks one of three
                            // topologies.
                            case "2020":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                x1 = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                x3 = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                x4 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                y3 = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                y4 = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(p2.x, y1);
                                p7 = new MapPoint(p2.x, _y);
                                p8 = new MapPoint(x3, p3.y);
                                p9 = new MapPoint(x4, p3.y);
                                p10 = new MapPoint(p0.x, y3);
                                p11 = new MapPoint(p0.x, y4);
                                // Below thArray[k], the band forms strips around the high corners
                                // p0 and p2. Inside the band, one eight-point ring joins all
                                // crossings. Above thArray[k + 1], the strips wrap the low corners
                                // p1 and p3. Example: values 30, 0, 30, 0 with band 10 to 20 give
                                // a mean of 15, so the single ring is used.
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k])
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p10, p11 });
                                    poly.addRing(new List<MapPoint> { p6, p7, p8, p9 });
                                }
                                else if (r_2 < thArray[k + 1])
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p6, p7, p8, p9, p10, p11 });
                                }
                                else
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                    poly.addRing(new List<MapPoint> { p8, p9, p10, p11 });
                                }
                                break;
                            // The opposite double saddle, with p1 and p3 above the band. It makes
                            // the same three-way choice, with the ring pairs swapped: a low mean
                            // gives strips around p1 and p3, and a high mean strips around p0 and
                            // p2.
                            case "0202":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                x1 = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                x3 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                x4 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                y3 = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                y4 = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(p2.x, y1);
                                p7 = new MapPoint(p2.x, _y);
                                p8 = new MapPoint(x3, p3.y);
                                p9 = new MapPoint(x4, p3.y);
                                p10 = new MapPoint(p0.x, y3);
                                p11 = new MapPoint(p0.x, y4);
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k])
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                    poly.addRing(new List<MapPoint> { p8, p9, p10, p11 });
                                }
                                else if (r_2 < thArray[k + 1])
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p6, p7, p8, p9, p10, p11 });
                                }
                                else
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p10, p11 });
                                    poly.addRing(new List<MapPoint> { p6, p7, p8, p9 });
                                }
                                break;
                            // Saddle between the band and the region below it. A mean under
                            // thArray[k] leaves triangles at the in-band corners p1 and p3.
                            // Otherwise one hexagon joins them through the cell centre.
                            case "0101":
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k])
                                {
                                    x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                    _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                    p4 = new MapPoint(x, p1.y);
                                    p5 = new MapPoint(p1.x, _y);
                                    poly.addRing(new List<MapPoint> { p4, p1, p5 });
                                    x = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                    _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                    p4 = new MapPoint(x, p3.y);
                                    p5 = new MapPoint(p0.x, _y);
                                    poly.addRing(new List<MapPoint> { p4, p3, p5 });
                                }
                                else
                                {
                                    x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                    y1 = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                    x1 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                    _y = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                    p4 = new MapPoint(x, p0.y);
                                    p5 = new MapPoint(p2.x, y1);
                                    p6 = new MapPoint(x1, p2.y);
                                    p7 = new MapPoint(p0.x, _y);
                                    poly.addRing(new List<MapPoint> { p4, p1, p5, p6, p3, p7 });
                                }
                                break;
                            // The same choice for the other diagonal, with p0 and p2 in the band:
                            // separate corner triangles for a low mean, one hexagon otherwise.
                            case "1010":
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k])
                                {
                                    x = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                    _y = p3.y - (thArray[k] - r1) / (r - r1) * yStep;
                                    p4 = new MapPoint(x, p0.y);
                                    p5 = new MapPoint(p0.x, _y);
                                    poly.addRing(new List<MapPoint> { p0, p4, p5 });
                                    y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                    x1 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                    p4 = new MapPoint(p1.x, y1);
                                    p5 = new MapPoint(x1, p3.y);
                                    poly.addRing(new List<MapPoint> { p4, p2, p5 });
                                }
                                else
                                {
                                    x = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                    y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                    x1 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                    _y = p3.y - (thArray[k] - r1) / (r - r1) * yStep;
                                    p4 = new MapPoint(x, p0.y);
                                    p5 = new MapPoint(p1.x, y1);
                                    p6 = new MapPoint(x1, p2.y);
                                    p7 = new MapPoint(p0.x, _y);
                                    poly.addRing(new List<MapPoint> { p0, p4, p5, p2, p6, p7 });
                                }
                                break;
                            // Saddle between the band and the region above it, so the mean is
                            // compared with thArray[k + 1]. Below it, the in-band corners p1 and
                            // p3 join in one hexagon. Otherwise only triangles at p1 and p3
                            // remain.
                            case "2121":
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k + 1])
                                {
                                    x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                    y1 = p0.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                    x1 = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                    _y = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                    p4 = new MapPoint(x, p0.y);
                                    p5 = new MapPoint(p1.x, y1);
                                    p6 = new MapPoint(x1, p2.y);
                                    p7 = new MapPoint(p0.x, _y);
                                    poly.addRing(new List<MapPoint> { p4, p1, p5, p6, p3, p7 });
                                }
                                else
                                {
                                    x = p1.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                    _y = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                    p4 = new MapPoint(x, p0.y);
                                    p5 = new MapPoint(p1.x, _y);
                                    poly.addRing(new List<MapPoint> { p4, p1, p5 });
                                    x = p3.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                    _y = p3.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                    p4 = new MapPoint(x, p3.y);
                                    p5 = new MapPoint(p0.x, _y);
                                    poly.addRing(new List<MapPoint> { p4, p3, p5 });
                                }
                                break;
                            // The same test for in-band p0 and p2: a mean below thArray[k + 1]
                            // joins them in a hexagon, and a higher mean splits them into corner
                            // triangles.
                            case "1212":
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k + 1])
                                {
                                    x = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                    y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                    x1 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                    _y = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                    p4 = new MapPoint(x, p0.y);
                                    p5 = new MapPoint(p2.x, y1);
                                    p6 = new MapPoint(x1, p3.y);
                                    p7 = new MapPoint(p0.x, _y);
                                    poly.addRing(new List<MapPoint> { p0, p4, p5, p2, p6, p7 });
                                }
                                else
                                {
                                    x = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                    _y = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                    p4 = new MapPoint(x, p0.y);
                                    p5 = new MapPoint(p0.x, _y);
                                    poly.addRing(new List<MapPoint> { p0, p4, p5 });
                                    y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                    x1 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                    p4 = new MapPoint(p1.x, y1);
                                    p5 = new MapPoint(x1, p3.y);
                                    poly.addRing(new List<MapPoint> { p4, p2, p5 });
                                }
                                break;
                            // Mixed saddle with p0 and p2 above, p1 in the band and p3 below. A
                            // mean below thArray[k + 1] joins the triangle at p1 and the strip
                            // near p3 into one seven-point ring. Otherwise they are emitted as two
                            // rings.
                            case "2120":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                y1 = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                x1 = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                x3 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                _y = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                y3 = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(x1, p3.y);
                                p7 = new MapPoint(x3, p3.y);
                                p8 = new MapPoint(p0.x, _y);
                                p9 = new MapPoint(p0.x, y3);
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k + 1])
                                {
                                    poly.addRing(new List<MapPoint> { p4, p1, p5, p6, p7, p8, p9 });
                                }
                                else
                                {
                                    poly.addRing(new List<MapPoint> { p4, p1, p5 });
                                    poly.addRing(new List<MapPoint> { p6, p7, p8, p9 });
                                }
                                break;
                            // p1 below and p3 in the band: a mean below thArray[k + 1] joins the
                            // strip near p1 and the triangle at p3 in one ring, otherwise they
                            // stay apart.
                            case "2021":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                x1 = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                x3 = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                y3 = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(p2.x, y1);
                                p7 = new MapPoint(p2.x, _y);
                                p8 = new MapPoint(x3, p3.y);
                                p9 = new MapPoint(p0.x, y3);
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k + 1])
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p6, p7, p8, p3, p9 });
                                }
                                else
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                    poly.addRing(new List<MapPoint> { p8, p3, p9 });
                                }
                                break;
                            // p0 in the band, p1 and p3 above, p2 below: the triangle at p0 and
                            // the strip near p2 are joined only when the mean is below thArray[k +
                            // 1].
                            case "1202":
                                x = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                x1 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                x3 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                y3 = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(p2.x, _y);
                                p7 = new MapPoint(x1, p3.y);
                                p8 = new MapPoint(x3, p3.y);
                                p9 = new MapPoint(p0.x, y3);
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k + 1])
                                {
                                    poly.addRing(new List<MapPoint> { p0, p4, p5, p6, p7, p8, p9 });
                                }
                                else
                                {
                                    poly.addRing(new List<MapPoint> { p0, p4, p9 });
                                    poly.addRing(new List<MapPoint> { p5, p6, p7, p8 });
                                }
                                break;
                            // p2 in the band with p1 and p3 above and p0 below: joined into one
                            // seven-point ring for a mean under thArray[k + 1], otherwise a strip
                            // near p0 and a triangle at p2.
                            case "0212":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                x1 = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                x3 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                _y = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                y3 = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(p2.x, y1);
                                p7 = new MapPoint(x3, p3.y);
                                p8 = new MapPoint(p0.x, _y);
                                p9 = new MapPoint(p0.x, y3);
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k + 1])
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p6, p2, p7, p8, p9 });
                                }
                                else
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p8, p9 });
                                    poly.addRing(new List<MapPoint> { p6, p2, p7 });
                                }
                                break;
                            // Here the low corners sit diagonally, so the test is against
                            // thArray[k]. A mean below it keeps the triangle at p1 apart from the
                            // strip near p3. Otherwise one seven-point ring joins them.
                            case "0102":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                y1 = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                x1 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                x3 = p2.x - (thArray[k + 1] - r0_1) / (r1 - r0_1) * xStep;
                                _y = p0.y + (thArray[k + 1] - r) / (r1 - r) * yStep;
                                y3 = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(x1, p3.y);
                                p7 = new MapPoint(x3, p3.y);
                                p8 = new MapPoint(p0.x, _y);
                                p9 = new MapPoint(p0.x, y3);
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k])
                                {
                                    poly.addRing(new List<MapPoint> { p4, p1, p5 });
                                    poly.addRing(new List<MapPoint> { p6, p7, p8, p9 });
                                }
                                else
                                {
                                    poly.addRing(new List<MapPoint> { p4, p1, p5, p6, p7, p8, p9 });
                                }
                                break;
                            // p3 in the band, p1 above: a mean below thArray[k] separates the
                            // strip near p1 from the triangle at p3, otherwise one ring joins
                            // them.
                            case "0201":
                                x = p0.x + (thArray[k] - r) / (r_1 - r) * xStep;
                                x1 = p0.x + (thArray[k + 1] - r) / (r_1 - r) * xStep;
                                y1 = p2.y - (thArray[k + 1] - r0_1) / (r_1 - r0_1) * yStep;
                                _y = p2.y - (thArray[k] - r0_1) / (r_1 - r0_1) * yStep;
                                x3 = p2.x - (thArray[k] - r0_1) / (r1 - r0_1) * xStep;
                                y3 = p0.y + (thArray[k] - r) / (r1 - r) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(p2.x, y1);
                                p7 = new MapPoint(p2.x, _y);
                                p8 = new MapPoint(x3, p3.y);
                                p9 = new MapPoint(p0.x, y3);
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k])
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p6, p7 });
                                    poly.addRing(new List<MapPoint> { p8, p3, p9 });
                                }
                                else
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p6, p7, p8, p3, p9 });
                                }
                                break;
                            // p0 in the band, p2 above: a low mean separates the triangle at p0
                            // from the strip near p2, otherwise one seven-point ring is emitted.
                            case "1020":
                                x = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                _y = p1.y + (thArray[k + 1] - r_1) / (r0_1 - r_1) * yStep;
                                x1 = p0.x + (thArray[k + 1] - r1) / (r0_1 - r1) * xStep;
                                x3 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                y3 = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(p2.x, y1);
                                p6 = new MapPoint(p2.x, _y);
                                p7 = new MapPoint(x1, p3.y);
                                p8 = new MapPoint(x3, p3.y);
                                p9 = new MapPoint(p0.x, y3);
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k])
                                {
                                    poly.addRing(new List<MapPoint> { p0, p4, p9 });
                                    poly.addRing(new List<MapPoint> { p5, p6, p7, p8 });
                                }
                                else
                                {
                                    poly.addRing(new List<MapPoint> { p0, p4, p5, p6, p7, p8, p9 });
                                }
                                break;
                            // p2 in the band, p0 above: a mean below thArray[k] gives the strip
                            // near p0 and the triangle at p2 as two rings, otherwise a single
                            // ring.
                            case "2010":
                                x = p2.x - (thArray[k + 1] - r_1) / (r - r_1) * xStep;
                                x1 = p2.x - (thArray[k] - r_1) / (r - r_1) * xStep;
                                y1 = p1.y + (thArray[k] - r_1) / (r0_1 - r_1) * yStep;
                                x3 = p0.x + (thArray[k] - r1) / (r0_1 - r1) * xStep;
                                _y = p2.y - (thArray[k] - r1) / (r - r1) * yStep;
                                y3 = p2.y - (thArray[k + 1] - r1) / (r - r1) * yStep;
                                p4 = new MapPoint(x, p0.y);
                                p5 = new MapPoint(x1, p0.y);
                                p6 = new MapPoint(p2.x, y1);
                                p7 = new MapPoint(x3, p3.y);
                                p8 = new MapPoint(p0.x, _y);
                                p9 = new MapPoint(p0.x, y3);
                                r_2 = (r + r_1 + r0_1 + r1) / 4;
                                if (r_2 < thArray[k])
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p8, p9 });
                                    poly.addRing(new List<MapPoint> { p6, p2, p7 });
                                }
                                else
                                {
                                    poly.addRing(new List<MapPoint> { p4, p5, p6, p2, p7, p8, p9 });
                                }
                                break;
                        }
                    }
                }
                // The Polygon is stored once per band after every cell is visited, whether or not
                // any ring was produced.
                results.Add(poly);
            }
            // Polygons come back in band order, the first covering thArray[0] to thArray[1].
            return results;
        }

        /// <summary>
        /// 获取右方格的状态
        /// </summary>
        /// <param name="mat">矩阵</param>
        /// <param name="x">左下角点的x</param>
        /// <param name="y">左下角点的y</param>
        private static string getSquareState(SquareMatrix mat, int x, int y)
        {
            // Builds the case label by appending the four classified values as text. Only values
            // that print as a single digit 0, 1 or 2 can match the callers' case labels.
            string code = "";

            // The order is (x, y), (x + 1, y), (x + 1, y + 1), (x, y + 1), which is p0, p1, p2, p3
            // in the callers. x must be at most width - 2 and y at most height - 2 so that the +1
            // reads stay inside the matrix.
            code += mat.getData(x, y);
            code += mat.getData(x + 1, y);
            code += mat.getData(x + 1, y + 1);
            code += mat.getData(x, y + 1);

            return code;
        }

        /// <summary>
        /// 创建数据矩阵
        /// </summary>
        /// <param name="points">数据点集合</param>
        /// <param name="pvs">数据值集合</param>
        /// <param name="extent">范围</param>
        /// <param name="step">栅格尺寸</param>
        public static SquareMatrix CreateMatrix(List<MapPoint> points, List<double> pvs, Extent extent, double step)
        {
            // Column and row counts come from the extent size divided by step, rounded up.
            // Example: width 10 and step 3 give Ceiling(3.33) = 4, so with the +1 below there are
            // 5 columns at offsets 0, 3, 6, 9 and 12, the last one past the extent. Isoline and
            // Isoband then move xmax to match.
            int xSize = Convert.ToInt32(Math.Ceiling(extent.width / step));
            int ySize = Convert.ToInt32(Math.Ceiling(extent.height / step));
            // The +1 adds the node on the far edge, so n intervals give n + 1 nodes.
            SquareMatrix mat = new SquareMatrix(xSize + 1, ySize + 1);
            // The work grows as columns times rows times points, since every node visits every
            // point.
            for (int i = 0; i < mat.width; ++i)
            {
                for (int k = 0; k < mat.height; ++k)
                {
                    // The sums are reset for every node, because each node is an independent
                    // weighted average of all the points.
                    double data = 0;
                    double weight = 0;
                    double dis = 0;
                    // Nodes lie on exact multiples of step from the minimum corner, the same
                    // spacing the contour methods assume once they rewrite xmax and ymax.
                    double x = extent.xmin + i * step;
                    double y = extent.ymin + k * step;
                    // points and pvs are parallel lists. pvs needs at least as many entries as
                    // points, or the indexer throws ArgumentOutOfRangeException.
                    for (int j = 0; j < points.Count; ++j)
                    {
                        // The squared distance is used directly, with no square root, so each
                        // point's weight is one over the squared distance.
                        dis = (points[j].x - x) * (points[j].x - x) + (points[j].y - y) * (points[j].y - y);
                        // A point exactly on the node would divide by zero, so its value is taken
                        // as is and the loop stops. The sums from earlier points are discarded by
                        // the assignment, and if several points share that position, the first in
                        // the list wins.
                        if (dis == 0)
                        {
                            data = pvs[j];
                            weight = 1;
                            break;
                        }
                        // Example: a point with value 10 at squared distance 1 and one with value
                        // 40 at squared distance 4 add weights 1 and 0.25, giving (10 + 10) / 1.25
                        // = 16 at the node.
                        data += 1 / dis * pvs[j];
                        weight += 1 / dis;
                    }
                    // With an empty points list both sums stay 0 and every node becomes NaN.
                    // Isoline then classifies NaN as 1 and Isoband as 2, so no geometry comes out.
                    mat.setData(i, k, data / weight);
                }
            }
            // The matrix has (xSize + 1) columns and (ySize + 1) rows in the (column, row) layout
            // the contour methods read.
            return mat;
        }
    }
}
