using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using NetServ.Net.Json;
using CityServer.DataTypes;                                //添加对数据类型的引用
using CityServer.Lawer;                                    //添加对CityLawerDll的引用
using CityServer.CaseCenter;
using System.Xml.Linq;
using System.Linq;
using System.Drawing;                                      //使用Graphics

namespace CityServer.PatrolServer.supportClasses
{
    /// <summary>
    /// 新添加的微服务端轨迹类，用于一些附加功能的实现
    /// </summary>
    public class NewPatrolTrace
    {
        /// <summary>
        /// 取出区域内的轨迹（以200个点为单位）
        /// </summary>
        /// <param name="pntStrArr">以列数为单位，行数为轨迹数量的，点串集合，格式如：108.1304,34.3681,1.5103,0.2521,0.1,0|108.1304,34.3681,1.5103,0.2521,0.1,0|…|*，中间用*分割开每一条轨迹</param>
        /// <param name="timeStrArr">以列数为单位，行数为轨迹数量的，点串集合，格式如：2012-02-24 13:42:53|2012-02-24 13:42:53|2012-02-24 13:42:53|…|*，中间用*分割开每一条轨迹</param>
        /// <param name="xmin">指定区域的左边界</param>
        /// <param name="xmax">指定区域的右边界</param>
        /// <param name="ymin">指定区域的下边界</param>
        /// <param name="ymax">指定区域的上边界</param>
        /// <returns>返回处理轨迹后的轨迹集合</returns>
        public static string[] SplitStr(string[] pntStrArr, string[] timeStrArr, double xmin, double xmax, double ymin, double ymax)
        {
            //定义返回的字符串数组
            string[] retStringArr = new string[pntStrArr.Length];
            //表示上一组点GPS点部分是否已经超出了区域范围（是否已经结束了一组点串）
            bool isOutOfArea = false;
            //表示最后一条轨迹部分点的记录字符串
            string parStr = string.Empty;

            //对每一条轨迹的点串进行操作，以区域范围为边界分割为多组点串
            for (int i = 0; i < pntStrArr.Length; i++)
            {
                //统计区域内轨迹点串组数的计数器
                int pntCount = 0;
                //区域内轨迹点串组数的子字符串；
                string tempStr = string.Empty;
                // Each entry of pntStrArr is one track and is matched by position with the same
                // entry of timeStrArr; the two must split into the same number of '|' items.
                string[] arrPnts = pntStrArr[i].Split('|');
                string[] arrTimes = timeStrArr[i].Split('|');

                // Every point ends with '|', so the last split item is not a point and Length - 1
                // leaves it out: "a|b|c|" splits into four items and gives three points. An empty
                // track string gives no points.
                double[] arrXs = new double[arrPnts.Length - 1];
                double[] arrYs = new double[arrPnts.Length - 1];
                double[] arrSpeeds = new double[arrPnts.Length - 1];
                //数组，表示当前组的点中此坐标点是否在分析的区域内，true表示在区域内
                bool[] arrPntIsInArea;
                #region 将每一个点的经度纬度速度存储到对应数组
                // A point that fails to parse ends this loop; it and every later point keep the
                // default 0 and are still tested against the area below.
                try
                {
                    for (int j = 0; j < arrXs.Length; j++)
                    {
                        // Only x, y and speed are read from the first three comma fields; the time
                        // comes from the matching item of arrTimes, and output points are written
                        // as time,x,y,speed.
                        string[] arrxys = arrPnts[j].Split(',');
                        arrXs[j] = Convert.ToDouble(arrxys[0]);
                        arrYs[j] = Convert.ToDouble(arrxys[1]);
                        arrSpeeds[j] = Convert.ToDouble(arrxys[2]);
                    }
                }
                catch { }
                #endregion

                arrPntIsInArea = new bool[arrXs.Length];
                // pntCount counts boundary crossings in this track; these flags record whether the
                // first crossing was an exit or an entry and are set only when pntCount is 1.
                bool isFromOutToIn = false;
                bool isFromInToOut = false;
                for (int j = 0; j < arrXs.Length; j++)
                {
                    //如果要分析的点在区域范围内
                    if ((arrXs[j] >= xmin) && (arrXs[j] <= xmax) && (arrYs[j] >= ymin) && (arrYs[j] <= ymax))
                    {
                        arrPntIsInArea[j] = true;
                        //如果当前的点是分析点串的第一个点，且上个点串不在范围内
                        if ((j == 0) && (isOutOfArea == false) && (parStr.Length > 0))
                        {
                            retStringArr[i - 1] += parStr;
                        }

                        if (j == 0)
                        {
                            tempStr += (arrTimes[j]
                                + "," + arrXs[j].ToString()
                                + "," + arrYs[j].ToString()
                                + "," + arrSpeeds[j].ToString()
                                + "|");
                        }
                        else
                        {
                            // Entering the area: the outside point before it is written first, so
                            // the segment starts on the far side of the edge.
                            if (arrPntIsInArea[j - 1] == false)
                            {
                                pntCount++;
                                tempStr += (arrTimes[j - 1]
                                + "," + arrXs[j - 1].ToString()
                                + "," + arrYs[j - 1].ToString()
                                + "," + arrSpeeds[j - 1].ToString()
                                + "|");
                                if (pntCount == 1)
                                {
                                    isFromOutToIn = false;
                                    isFromInToOut = true;
                                }
                                if (!((isFromOutToIn == true) && (isFromInToOut == true)))//如果不是从内向外，又从外向内；则应该分割这样的数据，否则用来分析的轨迹本身就有问题
                                {
                                    if ((isFromInToOut == true) && (pntCount % 2 == 0))//如果是从内向外，且为到达区域外部
                                    {
                                        tempStr += "*";
                                    }
                                }
                            }

                            tempStr += (arrTimes[j]
                                + "," + arrXs[j].ToString()
                                + "," + arrYs[j].ToString()
                                + "," + arrSpeeds[j].ToString()
                                + "|");
                        }

                        // Ending inside lets the next track keep its first point if that point is
                        // outside, so the open segment gets an end point.
                        if (j == (arrXs.Length - 1))
                        {
                            isOutOfArea = true;
                        }
                    }
                    //如果点的坐标不在范围内
                    else
                    {
                        arrPntIsInArea[j] = false;

                        if (j == 0)
                        {
                            // Kept only when the previous track ended inside.
                            if (isOutOfArea == true)
                            {
                                tempStr += (arrTimes[j]
                                + "," + arrXs[j].ToString()
                                + "," + arrYs[j].ToString()
                                + "," + arrSpeeds[j].ToString()
                                + "|");
                            }
                        }
                        // Leaving the area: the first outside point is written, so the segment
                        // ends beyond the edge.
                        if ((j > 0) && (arrPntIsInArea[j - 1] == true))
                        {
                            pntCount++;
                            tempStr += (arrTimes[j]
                            + "," + arrXs[j].ToString()
                            + "," + arrYs[j].ToString()
                            + "," + arrSpeeds[j].ToString()
                            + "|");

                            if (pntCount == 1)
                            {
                                isFromInToOut = false;
                                isFromOutToIn = true;
                            }
                            if (!((isFromOutToIn == true) && (isFromInToOut == true)))//如果不是从内向外，又从外向内；则应该分割这样的数据，否则用来分析的轨迹本身就有问题
                            {
                                // An exit gets an odd count when the first crossing was an exit
                                // and an even count when it was an entry, so in both branches
                                // every exit closes its segment with '*'.
                                if (isFromOutToIn == true)//如果是从外向内
                                {
                                    if (pntCount%2!=0)//如果为到达区域边缘
                                    {
                                        tempStr += "*";
                                    }
                                }
                                else if((isFromOutToIn == false) && (pntCount % 2 == 0))//如果不是从外向内，且为到达区域外部
                                {

                                    tempStr += "*";
                                }
                            }
                        }
                        if (j < (arrXs.Length - 1))
                        {
                            // Look-ahead for two outside points whose straight line may pass
                            // through the area. This test counts a point exactly on an edge as
                            // outside, while the in-area test above counts it as inside.
                            if ((arrXs[j + 1] <= xmin) || (arrXs[j + 1] >= xmax) || (arrYs[j + 1] <= ymin) || (arrYs[j + 1] >= ymax))
                            {   // 只有当当前点和后一点坐标都在范围外才会执行此操作
                                arrPntIsInArea[j + 1] = false;
                                //求包含当前两个点的矩形的的边界点坐标
                                PointF ptMin = new PointF();
                                PointF ptMax = new PointF();
                                // RectangleF works in single precision, so coordinates are
                                // narrowed to float and keep about seven significant digits.
                                ptMin.X = (float)arrXs[j] > (float)arrXs[j + 1] ? (float)arrXs[j + 1] : (float)arrXs[j];
                                ptMax.X = (float)arrXs[j] <= (float)arrXs[j + 1] ? (float)arrXs[j + 1] : (float)arrXs[j];
                                ptMin.Y = (float)arrYs[j] < (float)arrYs[j + 1] ? (float)arrYs[j] : (float)arrYs[j + 1];
                                ptMax.Y = (float)arrYs[j] >= (float)arrYs[j + 1] ? (float)arrYs[j] : (float)arrYs[j + 1];
                                //定义包含上面两个点的一个矩形
                                RectangleF containedRect = new RectangleF(ptMin.X, ptMin.Y, ptMax.X - ptMin.X, ptMax.Y - ptMin.Y);
                                //定义目标点确定的区域对应的矩形
                                RectangleF desireRect = new RectangleF((float)xmin, (float)ymin, (float)(xmax - xmin), (float)(ymax - ymin));
                                //如果由上面两个点确定的矩形跟区域内矩形相交
                                if (containedRect.IntersectsWith(desireRect) || containedRect.Contains(desireRect))
                                {
                                    //暂时不判断两个点是否确实与矩形框相交
                                    tempStr += "*";
                                    // The pair becomes a two-point segment of its own, closed on
                                    // both sides by '*'.
                                    tempStr += (arrTimes[j]
                                        + "," + arrXs[j].ToString()
                                        + "," + arrYs[j].ToString()
                                        + "," + arrSpeeds[j].ToString()
                                        + "|");
                                    tempStr += (arrTimes[j + 1]
                                        + "," + arrXs[j + 1].ToString()
                                        + "," + arrYs[j + 1].ToString()
                                        + "," + arrSpeeds[j + 1].ToString()
                                        + "|");
                                    tempStr += "*";

                                    // Both points are already written; j++ plus the loop increment
                                    // moves past the pair.
                                    j++;
                                    continue;
                                }
                            }
                        }

                        if (j == (arrXs.Length - 1))
                        {
                            // A track ending outside stores its last point with a closing "|*", so
                            // the next track can hand it back to this one if it starts inside.
                            parStr = (arrTimes[j]
                                + "," + arrXs[j].ToString()
                                + "," + arrYs[j].ToString()
                                + "," + arrSpeeds[j].ToString()
                                + "|*");
                            isOutOfArea = false;
                        }
                    }
                }
                // Each point ends with '|', so the split count is about the point count plus one;
                // above 200 the output is thinned.
                int numberOfTraces = tempStr.Split('|').Length;
                int numberPre = numberOfTraces;
                // Each thinning pass raises the smallest turn that is kept by 3 degrees: 3, 6, 9,
                // and so on.
                double angle = 3;
                while (numberOfTraces > 200)
                {
                    tempStr = NewPatrolTrace.CutTrace(tempStr, angle);
                    numberOfTraces = tempStr.Split('|').Length;
                    // A pass that removes nothing would repeat forever, so the loop stops at the
                    // first pass that leaves the count unchanged.
                    if (numberPre==numberOfTraces)
                    {
                        break;
                    }
                    numberPre = numberOfTraces;
                    angle += 3;
                }
                //赋给最终的结果
                retStringArr[i] += tempStr;
            }
            // A slot can receive a parStr tail when the next track is processed, so results are
            // final only here.
            return retStringArr;
        }

        /// <summary>
        /// 简化轨迹点份数（至少连续三个点的夹角大于2度才做保留）
        /// </summary>
        /// <param name="traceStr">需要简化的轨迹</param>
        /// <param name="angle">夹角</param>
        /// <returns>返回简化后的轨迹点份数</returns>
        public static string CutTrace(string traceStr, double angle)
        {
            // Input is SplitStr output: segments split by '*', with points as time,x,y,speed each
            // ending in '|'. Empty pieces, such as the one after the final '*', are skipped.
            string[] arrTrace = traceStr.Split('*');
            string traceStrNoOut="";
            string timeNoOut="";
            // On a parse error, the text built so far is returned as it stands.
            try
            {
                for (int j = 0; j < arrTrace.Length; j++)
                {
                    if (string.IsNullOrEmpty(arrTrace[j]) == false)
                    {
                        string[] arrPnt = arrTrace[j].Split('|');
                        // The first and last point of every segment are always kept; only the
                        // points between them are tested.
                        traceStrNoOut += arrPnt[0].ToString() + "|";
                        // The last split item is empty after the trailing '|'. The last point is
                        // therefore at Length - 2, and the last triple starts at Length - 4.
                        for (int i = 0; i < arrPnt.Length - 3; i++)
                        {
                            double[] pre = new double[3];
                            double[] next = new double[3];
                            double[] after = new double[3];
                            pre[0] = Convert.ToDouble(arrPnt[i].Split(',')[1].ToString());
                            pre[1] = Convert.ToDouble(arrPnt[i].Split(',')[2].ToString());
                            pre[2] = Convert.ToDouble(arrPnt[i].Split(',')[3].ToString());
                            next[0] = Convert.ToDouble(arrPnt[i + 1].Split(',')[1].ToString());
                            next[1] = Convert.ToDouble(arrPnt[i + 1].Split(',')[2].ToString());
                            next[2] = Convert.ToDouble(arrPnt[i + 1].Split(',')[3].ToString());
                            timeNoOut = arrPnt[i + 1].Split(',')[0].ToString();
                            after[0] = Convert.ToDouble(arrPnt[i + 2].Split(',')[1].ToString());
                            after[1] = Convert.ToDouble(arrPnt[i + 2].Split(',')[2].ToString());
                            after[2] = Convert.ToDouble(arrPnt[i + 2].Split(',')[3].ToString());

                            // The middle point is kept when the heading turns between its two legs
                            // by at least angle degrees; 3 degrees is about 0.0524 radians.
                            // A reversal gives a turn of 180 degrees. A
                            // zero-length leg gives NaN, which fails the less-than test, so the
                            // point is kept.
                            if (!(Math.Acos(Math.Max(-1.0, Math.Min(1.0, ((next[0] - pre[0]) * (after[0] - next[0]) + (next[1] - pre[1]) * (after[1] - next[1]))
                                    / (Math.Sqrt((next[0] - pre[0]) * (next[0] - pre[0]) + (next[1] - pre[1]) * (next[1] - pre[1])) * Math.Sqrt((after[0] - next[0]) * (after[0] - next[0]) + (after[1] - next[1]) * (after[1] - next[1])))))
                                    < angle * Math.PI / 180))
                            {
                                // A middle point lying exactly on the previous point is dropped
                                // even at a sharp turn.
                                if ((!(next[0]==pre[0])||!(next[1]==pre[1])))
                                {
                                    traceStrNoOut += (timeNoOut + "," + next[0] + "," + next[1] + "," + next[2] + "|");
                                }
                            }
                        }
                        // Length - 2 is the last real point.
                        traceStrNoOut += (arrPnt[arrPnt.Length - 2] + "|*");
                    }
                }
            }
            catch { }
            return traceStrNoOut;
        }

        /// <summary>
        /// 判断某个点是否在某个线的左边还是右边(规定从左到右分别是1,-1)
        /// </summary>
        /// <param name="ptStart">线的开始点</param>
        /// <param name="ptEnd">线的结束点</param>
        /// <param name="ptTest">测试的那个点</param>
        /// <returns>判断点在直线左边还是右边的判断值（大于0表示右边，等于0表示在线上，小于0表示点在左边）</returns>
        public static int PointAtLineLeftRight(System.Drawing.Point ptStart, System.Drawing.Point ptEnd, System.Drawing.Point ptTest)
        {
            //将相对原点坐标变为测试点的相对位置
            ptStart.X -= ptTest.X;
            // Shifting both ends by ptTest makes the cross product below the orientation of
            // (ptStart, ptEnd, ptTest). Point is a struct, so the caller's values are not changed.
            ptStart.Y -= ptTest.Y;
            ptEnd.X -= ptTest.X;
            ptEnd.Y -= ptTest.Y;
            //求叉积判断
            int nRet = Convert.ToInt32(ptStart.X * ptEnd.Y - ptStart.Y * ptEnd.X);
            // Example with y growing downward: start (0,0), end (10,0) and test (5,5) give (-5,-5)
            // and (5,-5), so -5*-5 - (-5*5) = 50 and the result is 1. The products are int and
            // wrap silently if they exceed its range.
            if (nRet == 0)
            {
                return 0;
            }
            else if (nRet > 0)   //用于界面是左小右大上小下大的判断方式；
            {
                return 1;
            }
            else if (nRet < 0)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// 两线段是否相交
        /// 算法原理是：
        /// 判断线段1的开始点和终点是否分处于线段2的两侧
        /// 如果处于两侧就相交否则就不相交，即有：
        /// Fun(P1,P2,StartPnt) * Fun(P1,P2,EndPnt) > 0 就说明点StartPnt EndPnt同处于P1与P2组成的直线的一侧或另一侧，没有相交；
        /// 然后判断点StartPnt P1的情况跟点EndPnt P1的情况，..Pnt EndPnt同理...
        /// 这样的话就有可能会出现以下可能：
        /// 1：Fun(P1,P2,P3) * Fun(P1,P2,P4) < 0 and Fun(P3,P4,P1) * Fun(P3,P4,P2) < 0;此种情况表示的是线段12与34有交点
        /// 2：Fun(P1,P2,P3) * Fun(P1,P2,P4) = 0 and Fun(P3,P4,P1) * Fun(P3,P4,P2) <= 0;这种情况P3P4线段穿过点P1或P2
        /// 3：Fun(P1,P2,P3) * Fun(P1,P2,P4) <= 0 and Fun(P3,P4,P1) * Fun(P3,P4,P2) = 0;这种情况P1P2线段穿过点P3或P4
        /// 4：Fun(P1,P2,P3) * Fun(P1,P2,P4) = 0 and Fun(P3,P4,P1) * Fun(P3,P4,P2) = 0;这种情况线段12和34共线
        /// </summary>
        /// <param name="ptLine1Start">线段1开始点</param>
        /// <param name="ptLine1End">线段1结束点</param>
        /// <param name="ptLine2Start">线段2开始点</param>
        /// <param name="ptLine2End">线段2结束点</param>
        public static bool IsTwoLineIntersect(System.Drawing.Point ptLine1Start, System.Drawing.Point ptLine1End, System.Drawing.Point ptLine2Start, System.Drawing.Point ptLine2End)
        {
            int fn;
            // Only the signs matter: each test gives 1, 0 or -1.
            fn = NewPatrolTrace.PointAtLineLeftRight(ptLine2Start, ptLine2End, ptLine1Start);

            int fn2;
            fn2 = NewPatrolTrace.PointAtLineLeftRight(ptLine2Start, ptLine2End, ptLine1End);

            if (fn * fn2 > 0)
            {
                return false;
            }

            int fn3;
            fn3 = NewPatrolTrace.PointAtLineLeftRight(ptLine1Start, ptLine1End, ptLine2Start);

            int fn4;
            fn4 = NewPatrolTrace.PointAtLineLeftRight(ptLine1Start, ptLine1End, ptLine2End);

            if (fn3 * fn4 > 0)
            {
                return false;
            }

            // Reached when neither test separates the segments, including the touching and
            // collinear cases.
            return true;
        }

        #region 求一切线段长度，求平均值，求方差均值
        /// <summary>
        /// 求两点间距离
        /// </summary>
        /// <param name="preX"></param>
        /// <param name="preY"></param>
        /// <param name="nextX"></param>
        /// <param name="nextY"></param>
        /// <returns></returns>
        public static double CalculateDistance(string preX, string preY, string nextX, string nextY)
        {
            try
            {
                // A value that fails to parse makes the distance 0, so the points count as
                // coincident. Example: (0,0) to (3,4) gives 5.
                double preX1 = Convert.ToDouble(preX);
                double preY1 = Convert.ToDouble(preY);
                double nextX1 = Convert.ToDouble(nextX);
                double nextY1 = Convert.ToDouble(nextY);

                double Res = Math.Sqrt((nextX1 - preX1) * (nextX1 - preX1) + (nextY1 - preY1) * (nextY1 - preY1));

                return Res;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 求两点间距离
        /// </summary>
        /// <param name="preX"></param>
        /// <param name="preY"></param>
        /// <param name="nextX"></param>
        /// <param name="nextY"></param>
        /// <returns></returns>
        public static double CalculateDistance(double preX, double preY, double nextX, double nextY)
        {
            try
            {
                // Plain Euclidean distance in coordinate units; no map projection is applied.
                double Res = Math.Sqrt((nextX - preX) * (nextX - preX) + (nextY - preY) * (nextY - preY));

                return Res;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 求平均值
        /// </summary>
        /// <param name="srcData"></param>
        /// <param name="average"></param>
        /// <returns></returns>
        public static bool CalculateAverage(double[] srcData, out double average)
        {
            // Null or empty input returns false with average 0 rather than dividing by zero.
            if ((srcData == null) || (srcData.Length == 0))
            {
                average = 0;
                return false;
            }

            double sum = 0;
            for (int i = 0; i < srcData.Length; i++)
            {
                sum += srcData[i];
            }
            average = sum / srcData.Length;

            return true;
        }

        /// <summary>
        /// 求平均值和方差均值
        /// </summary>
        /// <param name="srcData"></param>
        /// <param name="average"></param>
        /// <param name="variance"></param>
        /// <returns></returns>
        public static bool CalculateAverageVariance(double[] srcData, out double average, out double variance)
        {
            if ((srcData == null) || (srcData.Length == 0))
            {
                average = 0;
                variance = 0;
                return false;
            }

            double sum = 0;
            for (int i = 0; i < srcData.Length; i++)
            {
                sum += srcData[i];
            }
            average = sum / srcData.Length;

            sum = 0;
            for (int i = 0; i < srcData.Length; i++)
            {
                sum += ((srcData[i] - average) * (srcData[i] - average));
            }
            // Population variance, divided by n: {1, 3} gives average 2 and variance 1.
            variance = sum / srcData.Length;

            return true;
        }

        #endregion

        /// <summary>
        /// 排除坐标点完全相同的点/排除30分钟之内坐标点完全相同的点
        /// </summary>
        /// <param name="arrTrace"></param>
        /// <param name="TimeInterval">时间的值，分钟为单位</param>
        /// <returns></returns>
        public static string[] ExcludingXYSamePoint(string[] arrTrace, double TimeInterval = 30)
        {
            //轨迹点，“,”split出来的数组
            string[] arrTracePoint = null;
            string xPre = "";
            string yPre = "";
            string x = "";
            string y = "";
            // Sentinel for "no kept point yet"; the first point's time replaces it.
            DateTime timePre = Convert.ToDateTime("1000-1-1 00:00:00");
            //去除了坐标点相同的点的集合
            List<string> lstTraceXYNoSame = new List<string>();
            for (int i = 0; i < arrTrace.Length; i++)
            {

                try
                {
                    // Points are time,x,y,...; a point with a bad time or too few fields is
                    // dropped by the inner catch.
                    arrTracePoint = arrTrace[i].Split(',');
                    DateTime timePres = DateTime.Now;
                    try
                    {
                        x = arrTracePoint[1];
                        y = arrTracePoint[2];
                        timePres = Convert.ToDateTime(arrTracePoint[0]);
                        // Index 0, when it parses, is always kept and becomes the reference point.
                        if (i == 0)
                        {
                            xPre = x;
                            yPre = y;
                            timePre = timePres;
                            lstTraceXYNoSame.Add(arrTrace[i]);
                            continue;
                        }

                        //一般来说，一个人即使静止不动，但是有信号，信号上传的间隔最多是雷达10分钟上传一次;可以提高为15分钟
                        if (((timePres - timePre).TotalMinutes > TimeInterval) && (x == xPre && y == yPre))
                        {
                            continue;
                        }

                        xPre = x;
                        yPre = y;
                        timePre = timePres;
                        lstTraceXYNoSame.Add(arrTrace[i]);
                    }
                    catch (Exception ex) { continue; }
                }
                catch (Exception ex) { }
            }

            return lstTraceXYNoSame.ToArray();
        }

        /// <summary>
        /// 排除异常点
        /// </summary>
        /// <param name="arrTrace"></param>
        /// <returns></returns>
        public static string ExcludingNaughtyPoint(string[] arrTrace)
        {
            //去掉连续时间内完全相同的坐标点
            arrTrace = ExcludingXYSamePoint(arrTrace);

            //要返回值：排除异常点后的轨迹
            string tracePointSubNaughty = "";
            //拆分后的10个点的集合
            List<string> lstTraceTemp = new List<string>();
            //上一个点的时间
            DateTime timePre = Convert.ToDateTime("1000-1-1 00:00:00");
            // Points are grouped into packets of up to 10. A packet also ends when a point comes
            // more than 10 minutes after the packet's first point. Each packet is tested for
            // outliers on its own.
            for (int i = 0; i < arrTrace.Length; i++)
            {
                string[] arrTracePoint = arrTrace[i].Split(',');
                //当前点时间
                DateTime timeNow = DateTime.Now;
                try
                {
                    // A point whose time fails to parse is left out of every packet.
                    timeNow = Convert.ToDateTime(arrTracePoint[0]);
                }
                catch (Exception ex)
                {
                    // 如果时间一项为空，则不进行包的合成；
                    continue;
                }

                // The sentinel means no packet has started; the first good point starts one.
                if (timePre == Convert.ToDateTime("1000-1-1 00:00:00"))
                {
                    timePre = timeNow;
                }

                // The point that ends a packet becomes the first point of the next one, and its
                // time starts the new packet.
                if (lstTraceTemp.Count >= 10 || (timeNow - timePre).TotalMinutes > 10)
                {
                    tracePointSubNaughty += ExcludingNaughtySomePoint(lstTraceTemp.ToArray());
                    lstTraceTemp.Clear();
                    lstTraceTemp.Add(arrTrace[i]);
                    timePre = timeNow;
                    continue;
                }

                lstTraceTemp.Add(arrTrace[i]);
            }
            // The last partial packet is tested too, even with fewer than 10 points.
            if (lstTraceTemp.Count > 0)
            {
                tracePointSubNaughty += ExcludingNaughtySomePoint(lstTraceTemp.ToArray());
            }

            return tracePointSubNaughty;
        }

        /// <summary>
        /// 排除异常点
        /// </summary>
        /// <param name="arrTrace"></param>
        /// <returns></returns>
        public static string ExcludingNaughtySomePoint(string[] arrTrace)
        {
            // Returns the kept points, each followed by '|'; null gives an empty string.
            if (arrTrace == null)
            {
                return "";
            }
            // Fewer than three points are not tested for outliers.
            if (arrTrace.Length < 3)
            {
                string str = "";
                for (int i = 0; i < arrTrace.Length; i++)
                {
                    str += (arrTrace[i] + "|");
                }
                return str;
            }

            //要返回的字符串
            string retStr = "";
            // A point with fewer than four fields, or one that fails to parse, keeps 0,0 and still
            // counts in the mean.
            double[] arrX = new double[arrTrace.Length];
            double[] arrY = new double[arrTrace.Length];
            double[] arrDistance = new double[arrTrace.Length];
            //所握的点集的横坐标均值
            double xAverage = 0;
            //所握的点集的纵坐标均值
            double yAverage = 0;
            //距离的平均值
            double DistanceAverage = 0;
            //距离的方差平均值
            double DistanceVariance = 0;

            string[] strPointArr = null;
            string strX = "";
            string strY = "";

            try
            {
                //存储所有点的横纵坐标
                for (int i = 0; i < arrTrace.Length; i++)
                {
                    try
                    {
                        strPointArr = arrTrace[i].Split(',');
                        if (strPointArr.Length > 3)
                        {
                            strX = strPointArr[1];
                            strY = strPointArr[2];
                            arrX[i] = Convert.ToDouble(strX);
                            arrY[i] = Convert.ToDouble(strY);
                        }
                    }
                    catch { }
                }

                // The packet's centroid is the reference; each point's distance to it is what gets
                // tested.
                if (CalculateAverage(arrX, out xAverage) && CalculateAverage(arrY, out yAverage))
                {
                    //遍历求出所有的距离距离
                    for (int i = 0; i < arrTrace.Length; i++)
                    {
                        arrDistance[i] = CalculateDistance(arrX[i], arrY[i], xAverage, yAverage);
                    }
                    if (CalculateAverageVariance(arrDistance, out DistanceAverage, out DistanceVariance))
                    {
                        // Standard deviation of the distances.
                        double sigama = Math.Sqrt(DistanceVariance);
                        for (int i = 0; i < arrTrace.Length; i++)
                        {
                            // A point is dropped only when it is more than 1000 coordinate units
                            // from the centroid and more than 2.7 standard deviations above the
                            // mean distance. Example: mean 300 and deviation 400 give a limit of
                            // 1380, so a point at 1500 is dropped and one at 1200 is kept.
                            if ((arrDistance[i] > 1000) && (arrDistance[i] - DistanceAverage > (sigama * 2.7)))
                            {
                                continue;
                            }
                            retStr += (arrTrace[i]+ "|");
                        }
                        return retStr;
                    }
                }

                return "";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 优化轨迹，去除设定值以内的点
        /// </summary>
        /// <param name="trace"></param>
        /// <param name="distance"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        public static string OptimizeTrace(string trace, double distance = 10, double speed = 0, double connDistance = 50)
        {
            // Points are time,x,y, three percent fields, speed, ..., flag, where the last field is
            // a one-character keep flag ("1" keeps). Any error returns the input trace unchanged.
            try
            {
                string newTrace = "";
                //上一个点的横坐标
                string strXPre = "";
                //上一个点的纵坐标
                string strYPre = "";
                //当前点的横坐标
                string strXNow = "";
                //当前点的纵坐标
                string strYNow = "";
                //当前点是否为保留点(1:保留;0:不保留)
                string strIsSavePoint = "";
                //前一个点是否为保留点(1:保留;0:不保留)
                string strIsSavePointPre = "";

                //存放被删除点的集合
                List<string> DeletedPointsList = new List<string>();
                string[] arrPoints = trace.Split('|');
                // An empty trace, or one with no '|', is returned unchanged.
                if ((trace == "") || (arrPoints.Length <= 1))
                {
                    return trace;
                }
                string[] arrFirst = arrPoints[0].Split(',');
                // The first point is always kept and is the first reference.
                newTrace += arrPoints[0] + "|";
                strXPre = arrFirst[1];
                strYPre = arrFirst[2];
                strIsSavePointPre = arrFirst[arrFirst.Length - 1];
                if (arrFirst.Length >= 8)
                {
                    // A slow first point is written and also queued for merging.
                    if (Convert.ToDouble(arrFirst[6]) <= speed)
                    {
                        DeletedPointsList.Add(arrPoints[0]);
                    }
                }

                //删除重合点
                for (int i = 1; i < arrPoints.Length - 2; i++)
                {
                    // Items 1 to Length - 3 are filtered here. Length - 1 is empty after the
                    // trailing '|', and Length - 2 is added at the end unconditionally.
                    string[] arrPoint = arrPoints[i].Split(',');
                    strXNow = arrPoint[1];
                    strYNow = arrPoint[2];
                    strIsSavePoint = arrPoint[arrPoint.Length - 1];

                    // A keep point, or a point right after one, is always written. Within
                    // connDistance of the reference its flag is turned to "0", so of two close
                    // keep points only the first stays flagged.
                    if ((strIsSavePointPre == "1") || (strIsSavePoint == "1"))
                    {
                        if (CalculateDistance(strXPre, strYPre, strXNow, strYNow) <= connDistance)
                        {
                            // Relies on the flag being the single last character: "…,1" becomes
                            // "…,0".
                            arrPoints[i] = arrPoints[i].Substring(0, arrPoints[i].Length - 1) + "0";
                            strIsSavePoint = "0";
                        }
                        newTrace += arrPoints[i] + "|";
                        strXPre = strXNow;
                        strYPre = strYNow;
                        strIsSavePointPre = strIsSavePoint;
                    }
                    else if (CalculateDistance(strXPre, strYPre, strXNow, strYNow) >= distance)
                    {
                        // Points that reach here are at least distance from the reference; closer
                        // ones match no branch and are dropped without moving the reference.
                        if (arrPoint.Length >= 8)
                        {
                            // Slow points, with speed at or below the limit, are queued rather
                            // than written, and the reference stays on the last fast point.
                            if (Convert.ToDouble(arrPoint[6]) > speed)
                            {
                                if (DeletedPointsList.Count > 0)
                                {
                                    // The queue is merged only when the next point is fast as
                                    // well; i + 1 is at most Length - 2, so it is a real point.
                                    if (Convert.ToDouble(arrPoints[i + 1].Split(',')[6]) > speed)
                                    {
                                        double x = 0;
                                        double y = 0;
                                        double lichen = 0;
                                        double shibie = 0;
                                        double zonghe = 0;
                                        double speedT = 0;
                                        for (int j = 0; j < DeletedPointsList.Count; j++)
                                        {
                                            x += Convert.ToDouble(DeletedPointsList[j].Split(',')[1]);
                                            y += Convert.ToDouble(DeletedPointsList[j].Split(',')[2]);
                                            lichen += Convert.ToDouble(DeletedPointsList[j].Split(',')[3].Replace("%", ""));
                                            shibie += Convert.ToDouble(DeletedPointsList[j].Split(',')[4].Replace("%",""));
                                            zonghe += Convert.ToDouble(DeletedPointsList[j].Split(',')[5].Replace("%", ""));
                                            speedT += Convert.ToDouble(DeletedPointsList[j].Split(',')[6]);
                                        }
                                        x /= DeletedPointsList.Count;
                                        y /= DeletedPointsList.Count;
                                        lichen /= DeletedPointsList.Count;
                                        shibie /= DeletedPointsList.Count;
                                        zonghe /= DeletedPointsList.Count;
                                        speedT /= DeletedPointsList.Count;
                                        // The merged point averages x, y, speed and the three
                                        // percent fields (rounded to one decimal), takes the
                                        // middle queued point's time and gets flag "0". Example:
                                        // queued x values 10, 20 and 30 give x 20 and the second
                                        // point's time.
                                        int mid = DeletedPointsList.Count / 2;
                                        newTrace += DeletedPointsList[mid].Split(',')[0] + "," + x.ToString() + "," + y.ToString()
                                            + "," + Math.Round(lichen * 10) / 10 + "%,"
                                            + Math.Round(shibie * 10) / 10 + "%,"
                                            + Math.Round(zonghe * 10) / 10 + "%,"
                                            + speedT.ToString() + ",0|";
                                        DeletedPointsList.Clear();
                                        newTrace += arrPoints[i] + "|";
                                    }

                                }
                                else
                                {
                                    newTrace += arrPoints[i] + "|";
                                }
                                strXPre = strXNow;
                                strYPre = strYNow;
                                strIsSavePointPre = strIsSavePoint;
                            }
                            else 
                            {
                                DeletedPointsList.Add(arrPoints[i]);
                            }
                        }
                        else
                        {
                            // Without a speed field, a point is kept once it is far enough from
                            // the reference.
                            newTrace += arrPoints[i] + "|";
                            strXPre = strXNow;
                            strYPre = strYNow;
                            strIsSavePointPre = strIsSavePoint;
                        }
                        
                    }
                }
                // Slow points still queued when the loop ends are written as they are, before
                // the last point.
                for (int j = 0; j < DeletedPointsList.Count; j++)
                {
                    newTrace += DeletedPointsList[j] + "|";
                }
                // The last point is always kept.
                newTrace += arrPoints[arrPoints.Length - 2] + "|";
                return newTrace;
            }
            catch { return trace; }
        }

        /// <summary>
        /// 优化轨迹，去除设定值以内的点
        /// </summary>
        /// <param name="trace">轨迹</param>
        /// <param name="distance">轨迹间最近的距离</param>
        /// <param name="connDistance">连接点与轨迹的距离</param>
        /// <param name="gatherDistance">一簇点的距离条件</param>
        /// <param name="gatherCount">一簇点内点的最少个数</param>
        /// <returns>优化后的轨迹</returns>
        public static string OptimizeTraceByDistance(string trace, double distance = 10, double connDistance = 50, double gatherDistance = 50, double gatherCount = 8, double accuracy = 10)
        {
            // Same point format and keep-flag rules as OptimizeTrace, but points are grouped by
            // step length instead of speed. Any error returns the input unchanged.
            try
            {
                string newTrace = "";
                //上一个点的横坐标
                string strXPre = "";
                //上一个点的纵坐标
                string strYPre = "";
                //当前点的横坐标
                string strXNow = "";
                //当前点的纵坐标
                string strYNow = "";
                //当前点是否为保留点(1:保留;0:不保留)
                string strIsSavePoint = "";
                //前一个点是否为保留点(1:保留;0:不保留)
                string strIsSavePointPre = "";

                //存放被删除点的集合
                List<string> DeletedPointsList = new List<string>();
                string[] arrPoints = trace.Split('|');
                if ((trace == "") || (arrPoints.Length <= 1))
                {
                    return trace;
                }
                string[] arrFirst = arrPoints[0].Split(',');
                newTrace += arrPoints[0] + "|";
                strXPre = arrFirst[1];
                strYPre = arrFirst[2];
                strIsSavePointPre = arrFirst[arrFirst.Length - 1];

                //删除重合点
                for (int i = 1; i < arrPoints.Length - 2; i++)
                {
                    string[] arrPoint = arrPoints[i].Split(',');
                    strXNow = arrPoint[1];
                    strYNow = arrPoint[2];
                    strIsSavePoint = arrPoint[arrPoint.Length - 1];
                    if ((strIsSavePointPre == "1") || (strIsSavePoint == "1"))
                    {
                        if (CalculateDistance(strXPre, strYPre, strXNow, strYNow) <= connDistance)
                        {
                            arrPoints[i] = arrPoints[i].Substring(0, arrPoints[i].Length - 1) + "0";
                            strIsSavePoint = "0";
                        }
                        newTrace += arrPoints[i] + "|";
                        strXPre = strXNow;
                        strYPre = strYNow;
                        strIsSavePointPre = strIsSavePoint;
                    }
                    else if (CalculateDistance(strXPre, strYPre, strXNow, strYNow) >= distance)
                    {
                        // Steps between distance and gatherDistance queue the point as a cluster
                        // member. The reference still moves to it below, so a cluster is a chain
                        // of short steps, not a circle around its first point.
                        if (CalculateDistance(strXPre, strYPre, strXNow, strYNow) <= gatherDistance)
                        {
                            DeletedPointsList.Add(arrPoints[i]);
                        }
                        else if (DeletedPointsList.Count > gatherCount)
                        {
                            // A longer step closes the cluster. With more than gatherCount members
                            // (at least 9 with the default 8), the cluster is merged into one
                            // point; smaller clusters are written back point by point.
                            double x = 0;
                            double y = 0;
                            double lichen = 0;
                            double shibie = 0;
                            double zonghe = 0;
                            double speedT = 0;
                            for (int j = 0; j < DeletedPointsList.Count; j++)
                            {
                                x += Convert.ToDouble(DeletedPointsList[j].Split(',')[1]);
                                y += Convert.ToDouble(DeletedPointsList[j].Split(',')[2]);
                                // A missing percent or speed field adds 0, but the point still
                                // counts in the divisor.
                                if (DeletedPointsList[j].Split(',').Length >= 7)
                                {
                                    lichen += Convert.ToDouble(DeletedPointsList[j].Split(',')[3].Replace("%", ""));
                                    shibie += Convert.ToDouble(DeletedPointsList[j].Split(',')[4].Replace("%", ""));
                                    zonghe += Convert.ToDouble(DeletedPointsList[j].Split(',')[5].Replace("%", ""));
                                }
                                else
                                {
                                    lichen += 0;
                                    shibie += 0;
                                    zonghe += 0;
                                }
                                if (DeletedPointsList[j].Split(',').Length >= 8)
                                {
                                    speedT += Convert.ToDouble(DeletedPointsList[j].Split(',')[6]);
                                }
                                else
                                {
                                    speedT += 0;
                                }
                            }
                            x /= DeletedPointsList.Count;
                            y /= DeletedPointsList.Count;
                            lichen /= DeletedPointsList.Count;
                            shibie /= DeletedPointsList.Count;
                            zonghe /= DeletedPointsList.Count;
                            speedT /= DeletedPointsList.Count;
                            // The merged point takes the middle member's time: with 9 members,
                            // index 4.
                            int mid = DeletedPointsList.Count / 2;
                            //最终调整的点
                            newTrace += DeletedPointsList[mid].Split(',')[0] + "," + x.ToString() + "," + y.ToString()
                                + "," + Math.Round(lichen * 10) / 10 + "%,"
                                + Math.Round(shibie * 10) / 10 + "%,"
                                + Math.Round(zonghe * 10) / 10 + "%,"
                                + speedT.ToString() + ",0|";
                            DeletedPointsList.Clear();
                            newTrace += arrPoints[i] + "|";
                        }
                        else
                        {
                            for (int j = 0; j < DeletedPointsList.Count; j++)
                            {
                                newTrace += DeletedPointsList[j] + "|";
                            }
                            DeletedPointsList.Clear();
                            newTrace += arrPoints[i] + "|";
                        }
                        strXPre = strXNow;
                        strYPre = strYNow;
                        strIsSavePointPre = strIsSavePoint;
                    }
                    else if (CalculateDistance(strXPre, strYPre, strXNow, strYNow) < distance)
                    {
                        // A step shorter than distance replaces the last kept point (the last queued one, if any) with the
                        // midpoint of the reference and the current point. Example: (100,200) and
                        // (104,206) are 7.2 apart, under 10, giving (102,203).
                        double xTemp = (Convert.ToDouble(strXPre) + Convert.ToDouble(strXNow)) / 2;
                        double yTemp = (Convert.ToDouble(strYPre) + Convert.ToDouble(strYNow)) / 2;
                        // newTrace ends with '|', so the last split item is empty and Length - 2
                        // is the last written point; j stops on it.
                        if (DeletedPointsList.Count > 0)
                        {
                            string[] arrLast = DeletedPointsList[DeletedPointsList.Count - 1].Split(',');
                            arrLast[1] = xTemp.ToString();
                            arrLast[2] = yTemp.ToString();
                            DeletedPointsList[DeletedPointsList.Count - 1] = string.Join(",", arrLast);
                        }
                        else
                        {
                            string[] arrTraceTemp = newTrace.Split('|');
                            newTrace = "";
                            int j = 0;
                            for (j=0; j < arrTraceTemp.Length-2; j++)
                            {
                                newTrace += (arrTraceTemp[j] + "|");
                            }
                            // The replaced point keeps its time and every field after y, including its
                            // flag.
                            newTrace += (arrTraceTemp[j].Split(',')[0] + "," + xTemp.ToString() + "," + yTemp.ToString());
                            for (int k = 3; k < arrTraceTemp[j].Split(',').Length;k++ )
                            {
                                newTrace += ("," + arrTraceTemp[j].Split(',')[k]);
                            }
                            newTrace += "|";
                        }
                        strXPre = xTemp.ToString();
                        strYPre = yTemp.ToString();
                        // The midpoint becomes the reference and counts as not a keep point.
                        strIsSavePointPre = "0";
                        
                    }
                }
                // A cluster still open at the end is closed by the same rule before the last
                // point.
                if (DeletedPointsList.Count > gatherCount)
                {
                    double x = 0;
                    double y = 0;
                    double lichen = 0;
                    double shibie = 0;
                    double zonghe = 0;
                    double speedT = 0;
                    for (int j = 0; j < DeletedPointsList.Count; j++)
                    {
                        x += Convert.ToDouble(DeletedPointsList[j].Split(',')[1]);
                        y += Convert.ToDouble(DeletedPointsList[j].Split(',')[2]);
                        if (DeletedPointsList[j].Split(',').Length >= 7)
                        {
                            lichen += Convert.ToDouble(DeletedPointsList[j].Split(',')[3].Replace("%", ""));
                            shibie += Convert.ToDouble(DeletedPointsList[j].Split(',')[4].Replace("%", ""));
                            zonghe += Convert.ToDouble(DeletedPointsList[j].Split(',')[5].Replace("%", ""));
                        }
                        else
                        {
                            lichen += 0;
                            shibie += 0;
                            zonghe += 0;
                        }
                        if (DeletedPointsList[j].Split(',').Length >= 8)
                        {
                            speedT += Convert.ToDouble(DeletedPointsList[j].Split(',')[6]);
                        }
                        else
                        {
                            speedT += 0;
                        }
                    }
                    x /= DeletedPointsList.Count;
                    y /= DeletedPointsList.Count;
                    lichen /= DeletedPointsList.Count;
                    shibie /= DeletedPointsList.Count;
                    zonghe /= DeletedPointsList.Count;
                    speedT /= DeletedPointsList.Count;
                    int mid = DeletedPointsList.Count / 2;
                    newTrace += DeletedPointsList[mid].Split(',')[0] + "," + x.ToString() + "," + y.ToString()
                        + "," + Math.Round(lichen * 10) / 10 + "%,"
                        + Math.Round(shibie * 10) / 10 + "%,"
                        + Math.Round(zonghe * 10) / 10 + "%,"
                        + speedT.ToString() + ",0|";
                    DeletedPointsList.Clear();
                }
                else
                {
                    for (int j = 0; j < DeletedPointsList.Count; j++)
                    {
                        newTrace += DeletedPointsList[j] + "|";
                    }
                    DeletedPointsList.Clear();
                }
                // The last point is always kept, after any flushed cluster.
                newTrace += arrPoints[arrPoints.Length - 2] + "|";
                return newTrace;
            }
            catch { return trace; }
        }
    }
}
