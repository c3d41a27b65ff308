/*
 * Static helpers that clip, thin and clean patrol GPS traces held as text, where each point is a
 * comma-separated record and points are joined by '|'. SplitStr keeps, per device, the stretches
 * of track inside a rectangle and closes each stretch with '*'. It then calls CutTrace with a
 * growing turn angle until the piece count drops to 200 or stops shrinking. The Excluding methods
 * drop records by timing, speed or distance from the centroid. The Optimize methods merge close
 * points, clear connection flags and fold runs of slow or clustered points into one averaged
 * record, relying on the CalculateDistance and average helpers. Many parse errors are caught, so
 * the bad record is skipped or the input or partial result is returned instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// Every member is static and keeps no fields, so calls share no state; SplitStr's state that
    /// runs across devices lives only in locals of one call.
    /// </summary>
    public class NewPatrolTrace
    {
        /// <summary>
        /// pntStrArr[i] and timeStrArr[i] describe one device: 'x,y,h|' records and 'time|' entries
        /// at matching positions, each list ending with '|'. Returns one string per device holding
        /// its in-rectangle stretches as 'time,x,y,h|' records, each stretch closed by '*'.
        /// </summary>
        public static string[] SplitStr(string[] pntStrArr, string[] timeStrArr,double xmin,double xmax,double ymin,double ymax)
        {
            // Entries start null and are built with +=, which treats null as empty; an entry can
            // also receive text later, from the next device, through outStr.
            string[] resultStr = new string[pntStrArr.Length];
            // Carried across devices: true when the last point of the device just handled was
            // inside, so the next device's first point, if outside, is written as an exit point.
            bool isMoreArea = false;
            // Carried across devices: a device's final outside record plus '*', added to that
            // device's entry if the next device starts inside while isMoreArea is false.
            string outStr = string.Empty;

            for (int i = 0; i < pntStrArr.Length; i++)
            {
                // Counts this device's crossings of the rectangle edge, entries and exits
                // together; its parity decides where '*' is written.
                int flags = 0;
                string resultAreaOut = string.Empty;
                string[] pntStrSplit = pntStrArr[i].Split('|');
                // timeStrSplit is read with the same index as the points, so it needs at least as
                // many entries as there are points.
                string[] timeStrSplit = timeStrArr[i].Split('|');
                // One slot fewer than the split pieces because the trailing '|' leaves an empty
                // last piece; '1,2,3|4,5,6|' gives 3 pieces and 2 points.
                double[] xArr = new double[pntStrSplit.Length - 1];
                double[] yArr = new double[pntStrSplit.Length - 1];
                double[] hArr = new double[pntStrSplit.Length - 1];

                // A bad record stops parsing; that slot and all later ones keep their default 0
                // and are then tested as the point (0,0).
                try
                {
                    for (int j = 0; j < xArr.Length; j++)
                    {
                        string[] pntSplit = pntStrSplit[j].Split(',');
                        xArr[j] = Convert.ToDouble(pntSplit[0]);
                        yArr[j] = Convert.ToDouble(pntSplit[1]);
                        hArr[j] = Convert.ToDouble(pntSplit[2]);
                    }

                }
                catch
                {

                }

                // inArr[j] records whether point j was inside, so each step can tell an entry
                // (outside then inside) from an exit (inside then outside).
                bool[] inArr = new bool[xArr.Length];

                // Set once, at the first crossing: flagAfter when the track first enters (it
                // started outside), flagBefore when it first leaves (it started inside). They are
                // never both true.
                bool flagBefore = false;
                bool flagAfter = false;
                ///判断第 i个点是否在范围内
                for (int j = 0; j < xArr.Length; j++)
                {
                    // Inclusive test: a point on an edge of the rectangle counts as inside.
                    if (xArr[j] >= xmin && xArr[j] <= xmax && yArr[j]>=ymin && yArr[j]<=ymax)
                    {
                        //判断第 一个点是否在范围内
                        inArr[j] = true;
                        #region 判断第 i个点是否在范围内
                        // A device starting inside: if the previous device ended outside, its
                        // saved final record goes to the previous entry, closing that entry's
                        // stretch.
                        if (j == 0)
                        {
                            //解决时间段 7到9 10到14在同一辆车轨迹点中 8-9与10-12合并后统计的时候在同一辆车中重复统计
                            if (!isMoreArea && outStr.Length > 0)
                                resultStr[i - 1] += outStr;

                            // Records are written time first, taking the time from the same slot
                            // as the point.
                            resultAreaOut += timeStrSplit[j] + "," + xArr[j].ToString() + "," + yArr[j].ToString() + ","+hArr[j].ToString()+"|";

                        }
                        else
                        {
                            //判断前一个是否在范围内
                            if (!inArr[j - 1])
                            {

                                // Entering: the outside point just before is written first, so the
                                // stretch begins at the outer end of the crossing.
                                flags ++;

                                resultAreaOut += timeStrSplit[j - 1] + "," + xArr[j - 1].ToString() + "," + yArr[j - 1].ToString() + "," + hArr[j - 1].ToString() + "|";

                                if (flags == 1)
                                {
                                    flagBefore = false;
                                    flagAfter = true;

                                }

                                // Checked case by case, no entry writes '*'. When flagAfter is
                                // set, entries are the odd crossings 1, 3, and so on; when
                                // flagBefore is set, flagAfter is false. Stars come from the exit
                                // branch.
                                if(!(flagBefore&&flagAfter))
                                {
                                    if (flagAfter)
                                    {
                                        if (flags % 2 == 0)
                                        {
                                            resultAreaOut += "*";

                                        }

                                    }
                                }
                               
                            }

                            resultAreaOut += timeStrSplit[j] + "," + xArr[j].ToString() + "," + yArr[j].ToString() + "," + hArr[j].ToString() + "|";

                        }

                        //判断当前点是否是设备的最后一个点
                        if (j == xArr.Length - 1)
                            isMoreArea = true;

                        #endregion


                    }

                    else
                    {
                        inArr[j] = false;
                        #region 判断第 i个点是否在范围内
                        if (j == 0)
                        {
                            // The previous device ended inside, so this outside point is written
                            // as the first record of this device's string, with no '*' after it.
                            if (isMoreArea)
                                resultAreaOut += timeStrSplit[j] + "," + xArr[j].ToString() + "," + yArr[j].ToString() + "," + hArr[j].ToString() + "|";                               

                        }
                        else if (j > 0)
                        {
                            // Leaving: the current outside point is written so the stretch ends at
                            // the outer end of the crossing.
                            if (inArr[j - 1])
                            {
                                flags++;
                                resultAreaOut += timeStrSplit[j] + "," + xArr[j].ToString() + "," + yArr[j].ToString() + "," + hArr[j].ToString() + "|";

                                if (flags == 1)
                                {
                                    flagBefore = true;
                                    flagAfter = false;

                                }
                                // Every exit writes '*' after its outside point. Exits are odd
                                // crossings when the track started inside and even ones when it
                                // started outside. Out-in-out-in-out gives crossings 1 to 4, with
                                // '*' after crossings 2 and 4.
                                if (!(flagBefore && flagAfter))
                                {
                                    if (flagBefore)
                                    {
                                        if (flags % 2 != 0)
                                        {
                                            resultAreaOut += "*";

                                        }

                                    }
                                    else if (!flagBefore)
                                    {
                                        if (flags % 2 == 0)
                                        {
                                            resultAreaOut += "*";

                                        }

                                    }
                                }
                           }
                        }

                        #region MyRegion 处理第i个点不在范围内，并且经过范围角点的情况
                        //判断i点正在范围外，并且下个点a坐标范围外，并且两个点方框与区域方框相交的情况
                        //可以处理角点上绕过的情况 但是不能处理全部经过四个区域内角点的情况

                        if(j<xArr.Length-1)
                        {
                            // Uses <= and >=, so a next point lying exactly on an edge counts as
                            // outside here, though the inclusive test above would call it inside.
                            if (xArr[j + 1] <= xmin || xArr[j + 1] >= xmax || yArr[j + 1] <= ymin || yArr[j + 1] >= ymax)
                            {
                                // Set now because j+1 is skipped below; the next iteration's check
                                // of the previous slot reads this value.
                                inArr[j+1] = false;
                                PointF ptLeftTop = new PointF();
                                PointF ptRightBottom = new PointF();
                                // Builds the bounding box of the segment from point j to j+1, with
                                // the smaller coordinates as the first corner.
                                ptLeftTop.X = (float)xArr[j] > (float)xArr[j + 1] ? (float)xArr[j + 1] : (float)xArr[j];
                                ptRightBottom.X = (float)xArr[j] <= (float)xArr[j + 1] ? (float)xArr[j + 1] : (float)xArr[j];

                                ptLeftTop.Y = (float)yArr[j] < (float)yArr[j + 1] ? (float)yArr[j] : (float)yArr[j + 1];
                                ptRightBottom.Y = (float)yArr[j] >= (float)yArr[j + 1] ? (float)yArr[j] : (float)yArr[j + 1];

                                RectangleF rect = new RectangleF(ptLeftTop.X, ptLeftTop.Y, ptRightBottom.X - ptLeftTop.X, ptRightBottom.Y - ptLeftTop.Y);
                                RectangleF rectArea = new RectangleF((float)xmin, (float)ymin, (float)(xmax - xmin), (float)(ymax - ymin));
                                // Both ends are outside but the segment's box meets the area, so
                                // the pair is written as its own stretch between two '*'. For the
                                // area 0..10 square, (-5,5) and (5,15) give a box spanning x -5..5
                                // and y 5..15, which overlaps.
                                if (rect.IntersectsWith(rectArea) ||rect.Contains(rectArea))
                                {
                                    //包围框相交说明可能出现了上面说的情况
                                    //我们设置的轨迹点是稀疏，不会出现轨迹点连线都落在方框线上的情况。
                                    resultAreaOut += "*";
                                    resultAreaOut += timeStrSplit[j] + "," + xArr[j].ToString() + "," + yArr[j].ToString() + "," + hArr[j].ToString() + "|";
                                    resultAreaOut += timeStrSplit[j + 1] + "," + xArr[j+1].ToString() + "," + yArr[j+1].ToString() + "," + hArr[j+1].ToString() + "|";
                                    resultAreaOut += "*";
                                    // j+1 has been written, so it is skipped. When j+1 is the
                                    // device's last point, the block that sets outStr and
                                    // isMoreArea does not run, and both keep their earlier values.
                                    j++;
                                    continue;
                                }
                            }
                        }
                        if (j == xArr.Length - 1)
                        {
                            // Device ends outside: this record and its '*' are held in case the
                            // next device starts inside.
                            outStr = timeStrSplit[j] + "," + xArr[j].ToString() + "," + yArr[j].ToString() + "," + hArr[j].ToString() + "|*";
                            isMoreArea = false;
                        }
                        #endregion

                        #endregion
                    }

                }

                // The count of '|' pieces includes the empty tail and any '*' joined to a record,
                // and stands in for the number of points.
                string[] resultAreaSplit = resultAreaOut.Split('|');

                int count = resultAreaSplit.Length;
                int currentCount = count;
                // The thinning angle in degrees. Each pass widens it by 3 (3, 6, 9 and so on), so
                // later passes drop more points.
                double angle = 3;
                while (count > 200)
                {
                    resultAreaOut = CutTrace(resultAreaOut, angle);

                    string[] tmpArr = resultAreaOut.Split('|');
                    count = tmpArr.Length;
                    // A pass that removes nothing ends the loop, even if more than 200 pieces
                    // remain.
                    if (currentCount == count)
                    {
                        break;
                    }
                    currentCount = count;
                    angle += 3;
                }

               // Appended with +=, so text already placed in this entry stays in front.
               resultStr[i] +=resultAreaOut;

            }

            return resultStr;
        }

        /// <summary>
        /// Thins each '*'-separated stretch of 'time,x,y,h|' records, dropping middle points where
        /// the path turns less than angle degrees or does not move. The first and last record of
        /// every stretch are kept, and each stretch is closed with '*'.
        /// </summary>
        public static string CutTrace(string traceStr, double angle)
        {
            // Empty pieces, such as the one after a trailing '*', are skipped.
            string[] traceArray = traceStr.Split('*');
            string result = string.Empty;
            try
            {
                for (int i = 0; i < traceArray.Length; i++)
                {
                    if (!string.IsNullOrEmpty(traceArray[i]))
                    {
                        // Each stretch ends with '|', so the last piece is empty and the real
                        // records are pntArray[0] through pntArray[Length-2].
                        string[] pntArray = traceArray[i].Split('|');

                        result += pntArray[0].ToString() + "|";

                        // j walks over triples (j, j+1, j+2) and decides only the middle record; j
                        // < Length-3 keeps j+2 on the last real record.
                        for (int j = 0; j < pntArray.Length - 3; j++)
                        {
                            double[] xy = new double[3];
                            double[] beforexy = new double[3];
                            double[] afterxy = new double[3];
                            // Field 0 is the time and fields 1 to 3 are x, y and h; only x and y
                            // feed the angle test, while h is copied to the output.
                            xy[0] = Convert.ToDouble(pntArray[j].Split(',')[1].ToString());
                            xy[1] = Convert.ToDouble(pntArray[j].Split(',')[2].ToString());
                            xy[2] = Convert.ToDouble(pntArray[j].Split(',')[3].ToString());
                            string time0 = pntArray[j].Split(',')[0].ToString();
                            beforexy[0] =  Convert.ToDouble(pntArray[j + 1].Split(',')[1].ToString());
                            beforexy[1] = Convert.ToDouble(pntArray[j + 1].Split(',')[2].ToString());
                            beforexy[2] =  Convert.ToDouble(pntArray[j + 1].Split(',')[3].ToString());
                            string time1 = pntArray[j + 1].Split(',')[0].ToString();
                            // Points (0,0), (10,0) and (20,1) turn by about 5.7 degrees, so the
                            // middle one is kept at angle 3 and dropped at angle 6. Each test uses
                            // the original neighbour j, not the last kept record.
                            afterxy[0] = Convert.ToDouble(pntArray[j + 2].Split(',')[1].ToString());
                            afterxy[1] =  Convert.ToDouble(pntArray[j + 2].Split(',')[2].ToString());
                            afterxy[2] = Convert.ToDouble(pntArray[j + 2].Split(',')[3].ToString());
                            string time2 = pntArray[j + 2].Split(',')[0].ToString();

                            // The turn of the heading between the two steps, from 0 to 180 degrees,
                            // so a full reversal counts as 180. A zero-length step gives NaN, which
                            // always fails the < test, so that point is kept.
                            if (Math.Acos(Math.Max(-1.0, Math.Min(1.0, ((beforexy[0] - xy[0]) * (afterxy[0] - beforexy[0]) + (beforexy[1] - xy[1]) * (afterxy[1] - beforexy[1]))
                                    / (Math.Sqrt((beforexy[0] - xy[0]) * (beforexy[0] - xy[0]) + (beforexy[1] - xy[1]) * (beforexy[1] - xy[1])) * Math.Sqrt((afterxy[0] - beforexy[0]) * (afterxy[0] - beforexy[0]) + (afterxy[1] - beforexy[1]) * (afterxy[1] - beforexy[1])))))) < (angle * Math.PI / 180) || (beforexy[0] == xy[0] && beforexy[1] == xy[1]))
                            { }
                            else
                                result += time1 + "," + beforexy[0] + "," + beforexy[1] + "," + beforexy[2] + "|";


                        }

                        // Closes the stretch with its last real record and '*'.
                        result += pntArray[pntArray.Length - 2] + "|*";

                    }
                }

            }
            catch
            { }

            // After a parse error, the text built so far is returned.
            return result;
        }

        #region 处理第i个点与第i+1个点直线是否经过外部角点，角点分为左上角，右上角，左下角，右下角 2015-07-16
        //判断方向左右线判定法：叉积法
        /// <summary>
        /// 判断方向左右线判定法
        /// </summary>
        /// <param name="ptStart">起点</param>
        /// <param name="ptEnd">终点</param>
        /// <param name="ptTest">测试点</param>
        /// <returns>1则在直观上测试点在从起点出发到终点的顺时针方向，-1则在逆时针方向</returns>
        public static int PointAtLineLeftRight(Point ptStart, Point ptEnd, Point ptTest)
        {
            // Point is a struct passed by value, so these shifts change only local copies. Start
            // (0,0), end (10,0) and test (5,5) shift to (-5,-5) and (5,-5), giving 25+25=50, so
            // the method returns 1.
            ptStart.X -= ptTest.X;
            ptStart.Y -= ptTest.Y;
            ptEnd.X -= ptTest.X;
            ptEnd.Y -= ptTest.Y;
            // Cross product of the shifted vectors: its sign gives the side, and zero means the
            // three points are collinear.
            int nLeftRight = Convert.ToInt32(ptStart.X * ptEnd.Y - ptStart.Y * ptEnd.X);
            if (nLeftRight == 0)
                return 0;
            else if (nLeftRight > 0)
                return 1;
            else if (nLeftRight < 0)
                return -1;
            return 0; //防止警告
        }

        //判断两线段是否相交
        /// <summary>
        /// 判断两线段是否相交（跨立实验）
        /// </summary>
        /// <param name="ptLine1Start">第一条直线起点</param> 
        /// <param name="ptLine1End">第一条直线终点</param>
        /// <param name="ptLine2Start">第二条直线起点</param> 
        /// <param name="ptLine2End">第二条直线终点</param>
        /// <returns>true线段相交，false不相交</returns>
        public static bool IsTwoLineIntersect(Point ptLine1Start, Point ptLine1End, Point ptLine2Start, Point ptLine2End)
        {
            int nLineRight1 = PointAtLineLeftRight(ptLine2Start, ptLine2End, ptLine1Start);
            int nLineRight2 = PointAtLineLeftRight(ptLine2Start, ptLine2End, ptLine1End);
            if (nLineRight1 * nLineRight2 > 0)
                return false;
            int nLineRight3 = PointAtLineLeftRight(ptLine1Start, ptLine1End, ptLine2Start);
            int nLineRight4 = PointAtLineLeftRight(ptLine1Start, ptLine1End, ptLine2End);
            // Zero counts as touching, so segments meeting at an endpoint, or collinear segments,
            // return true.
            return nLineRight3 * nLineRight4 <= 0;
        }

        #endregion



        /// <summary>
        /// 计算两点之间的距离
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
                // Any conversion failure is caught below and returns 0, which callers then read as
                // no movement.
                double x1 = Convert.ToDouble(preX);
                double y1 = Convert.ToDouble(preY);
                double x2 = Convert.ToDouble(nextX);
                double y2 = Convert.ToDouble(nextY);
                // Planar Euclidean distance in coordinate units: (0,0) to (3,4) gives 5.
                double distance = (x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1);
                distance = Math.Sqrt(distance);
                return distance;
            }
            catch (Exception e)
            {
                return 0;
            }
        }
        /// <summary>
        /// 计算两点之间的距离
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
                // Same formula as the string overload, for values already parsed.
                double distance = (nextX - preX) * (nextX - preX) + (nextY - preY) * (nextY - preY);
                distance = Math.Sqrt(distance);
                return distance;
            }
            catch (Exception e)
            {
                return 0;
            }
        }
        /// <summary>
        ///  计算均值
        /// </summary>
        /// <param name="srcData"例如轨迹线的所有坐标点集合，如果是线则x是线上所有点的横轴坐标></param>
        /// <param name="average">返回所有坐标的均值</param>
        /// <returns>true，成功计算得结果。false，表示不能计算(原轨迹点为0)</returns>
        public static bool CalculateAverage(double[] srcData, out double average)
        {
            // Null or empty input gives false with average 0; callers test the result before using
            // the average.
            if (srcData==null || srcData.Length == 0)
            {
                average = 0;
                return false;
            }
            double total = 0;
            for (int i = 0; i < srcData.Length; i++)
            {
                total += srcData[i];
            }
            average = total / srcData.Length;
            return true;
        }
        /// <summary>
        /// 计算均方差(方差)
        /// </summary>
        /// <param name="srcData">例如轨迹线的所有坐标点集合，如果是线则x是线上所有点的横轴坐标</param>
        /// <param name="average">返回所有坐标的均值</param>
        /// <param name="variance">返回所有均值的的方差</param>
        /// <returns>true，成功计算得结果。false，表示不能计算(原轨迹点为0)</returns>
        public static bool CalculateAverageVariance(double[] srcData, out double average, out double variance)
        {
            if (srcData == null || srcData.Length == 0)
            {
                average = 0;
                variance = 0;
                return false;
            }
            double total = 0;
            double totalPower = 0;
            for (int i = 0; i < srcData.Length; i++)
            {
                total += srcData[i];
            }
            average = total / srcData.Length;
            for (int i = 0; i < srcData.Length; i++)
            {
                totalPower += (srcData[i] - average) * (srcData[i] - average);
            }
            // Population variance, divided by n rather than n-1: [1,3] gives average 2 and
            // variance 1.
            variance = totalPower / srcData.Length;
            return true;
        }
        /// <summary>
        /// 相邻两点如果经纬度一样则过滤掉其中一个
        /// </summary>
        /// <param name="arrTrace"></param>
        /// <returns></returns>
        public static string[] ExcludingXYSamePoint(string[] arrTrace, double TimeInterval = 30)
        {
            // Each entry is 'time,x,y,...'. Every later entry is compared with the last kept
            // entry, never with one that was dropped.
            string[] arrData = null;
            string preX = "";
            string preY = "";
            string nowX = "";
            string nowY = "";
            // Becomes true at the first kept entry; until then, entries whose x or y is exactly
            // the text '0' are skipped.
            bool isfirst = false;
            DateTime preTime = Convert.ToDateTime("1000-1-1 00:00:00");
            List<string> resultList = new List<string>();
            for (int i = 0; i < arrTrace.Length; i++)
            {
                try
                {
                    arrData = arrTrace[i].Split(',');
                    DateTime nowTime = DateTime.Now;
                    try
                    {
                        nowX = arrData[1];
                        nowY =  arrData[2];
                        nowTime = Convert.ToDateTime(arrData[0]);
                        if (!isfirst)
                        {
                            // String comparison: '0' matches, but '0.0' does not.
                            if (nowX =="0"|| nowY == "0")
                            {
                                continue;
                            }
                            isfirst = true;
                            preX = nowX;
                            preY = nowY;
                            preTime = nowTime;
                            resultList.Add(arrTrace[i]);
                            continue;
                        }
                        else
                        {
                            // Identical coordinates are dropped only after a gap longer than
                            // TimeInterval minutes (30 by default); within that gap they pass the
                            // speed test with distance 0 and are kept.
                            if ((nowTime - preTime).TotalMinutes > TimeInterval)
                            {
                                if (nowX == preX && nowY == preY)
                                    continue;
                            }
                            // 两个不同的点，可能因为时间间隔很短，导致算出来的速度过快，这是属于漂移点，需要过滤掉。
                            //两点距离除以时间间隔之后的商超过每秒35米的将过滤掉。
                            double distance = CalculateDistance(preX, preY, nowX, nowY);
                            // Speed in coordinate units per second: moving 100 units in 2 s gives
                            // 50 > 35, so the entry is dropped. Equal timestamps with movement
                            // give infinity and are dropped. Equal timestamps without movement
                            // give NaN, which is kept. An earlier timestamp gives a negative speed
                            // and is kept.
                            if (distance / (nowTime - preTime).TotalSeconds > 35)
                            {
                                continue;
                            }
                            preX = nowX;
                            preY = nowY;
                            preTime = nowTime;
                            resultList.Add(arrTrace[i]);
                        }




                    }
                    catch (Exception e)
                    {
                        // A missing field or unreadable time skips the entry and leaves the
                        // reference point unchanged.
                        continue;
                    }

                }
                catch (Exception e2)
                {

                }
            }

            return resultList.ToArray();

        }
        /// <summary>
        /// 删除两侧没有轨迹的不正常轨迹点，返回整个字符串
        /// </summary>
        /// <param name="arrTrace">处理前的轨迹数组</param>
        /// <returns>处理后的轨迹字符串</returns>
        public static string ExcludingNaughtyPoint(string[] arrTrace)
        {
            arrTrace = ExcludingXYSamePoint(arrTrace);            
            // TrimEnd collapses any trailing '|' before one is added, so the result ends with
            // exactly one '|'; an empty array gives '|'.
            return String.Join("|", arrTrace).TrimEnd('|') + "|"; ;
        }
        /// <summary>
        /// 如果点的坐标是裸数据，则删除异常点
        /// </summary>
        /// <param name="arrTrace"></param>
        /// <returns></returns>
        public static string ExcludingNaughtySomePoint(string[] arrTrace)
        {
            // Keeps records that are not far outliers from the centroid of all x,y values. Every
            // kept record is followed by '|'.
            if (arrTrace == null)
            {
                return "";
            }
            // With fewer than 3 entries the statistics are skipped and every entry is kept.
            if (arrTrace.Length<3)
            {
                string result0="";
                for (int i = 0; i < arrTrace.Length; i++)
                {
                    result0+=arrTrace[i]+"|";
                }
                return result0;
            }

            string result = "";           
            double[] arrX = new double[arrTrace.Length];
            double[] arrY = new double[arrTrace.Length];
            double[] arrZ = new double[arrTrace.Length];

            double aveX = 0;
            double aveY = 0;
            double aveZ = 0;
            double qfcZ = 0;

            string[] arrData = null;
            string strX = "";
            string strY = "";
            try
            {
                for (int i = 0; i < arrTrace.Length; i++)
                {
                    try
                    {
                        arrData = arrTrace[i].Split(',');
                        // Records with 3 or fewer fields stay at (0,0) in arrX and arrY, take part
                        // in the averages, and are still output unless the outlier test drops
                        // them.
                        if (arrData.Length <= 3)
                        {
                            continue;
                        }
                        strX = arrData[1];
                        strY = arrData[2];
                        arrX[i] = Convert.ToDouble(strX);
                        arrY[i] = Convert.ToDouble(strY);
                    }
                    catch (Exception e)
                    {

                    }
                }

                // With at least 3 slots both averages succeed, so the empty return below is
                // reached only if they fail.
                if (CalculateAverage(arrX, out aveX) && CalculateAverage(arrY, out aveY))
                {
                    for (int i = 0; i < arrTrace.Length; i++)
                    {
                        // Each record's distance from the centroid; the mean and variance of these
                        // distances give the spread used below.
                        arrZ[i] = CalculateDistance(arrX[i], arrY[i], aveX, aveY);
                    }
                    if (CalculateAverageVariance(arrZ, out aveZ, out qfcZ))
                    {
                        double bzc = Math.Sqrt(qfcZ);
                        for (int i = 0; i < arrTrace.Length; i++)
                        {
                            // Both conditions must hold: more than 5000 units from the centroid
                            // and more than 2.7 standard deviations. With a deviation of 1000, a
                            // point 4000 away is kept (under 5000), and one 6000 away is dropped.
                            if (arrZ[i] > 5000 && arrZ[i] > bzc * 2.7)
                            {
                                continue;
                            }
                            result += arrTrace[i] + "|";
                        }
                        return result;
                    }
                }
                return "";
            }
            catch (Exception ex)
            {                
                // The inner catch already absorbs parse errors per record, so this only passes on
                // errors from the statistics step.
                throw ex;
            }
        }
        /// <summary>
        /// 删除两侧没有轨迹的不正常轨迹点，返回整个字符串
        /// </summary>
        /// <param name="trace">处理前的轨迹字符串</param>
        /// <param name="distance">轨迹之间点的间距</param>
        /// <param name="speed">速度</param>
        /// <param name="connDistance">两个点有可能间隔较远，小于某个值时将两个点定义为连接点，该轨迹段的属性修改为1（0-非连接段，1-连接段）</param>
        /// <returns></returns>
        public static string OptimizeTrace(string trace, double distance = 10, double speed = 0, double connDistance = 50)
        {
            // Expects records 'time,x,y,p%,i%,d%,speed,...,flag' joined by '|' with a trailing
            // '|'. The first and last records are always written, and the middle ones are
            // filtered. Any exception returns the input unchanged.
            try
            {
                string result = "";

                string lastX = "";
                string lastY = "";
                string nowX = "";
                string nowY = "";

                string lastConn = "";
                string nowConn = "";
                int collCount = 0;

                List<string> listData = new List<string>();

                string[] arrTrace = trace.Split('|');
                // A trace with no '|' splits into one piece and is returned unchanged.
                if (trace == "" || arrTrace.Length <= 1)
                {
                    return trace;
                }

                string[] arrData = arrTrace[0].Split(',');
                result += arrTrace[0] + "|";
                lastX = arrData[1];
                lastY = arrData[2];
                // The connection flag is read as the record's last field.
                lastConn = arrData[arrData.Length - 1];

                // A first record with at least 8 fields and speed (field 6) at or below speed is
                // both written and queued as slow; the default speed is 0.
                if (arrData.Length >= 8)
                {
                    if (Convert.ToDouble(arrData[6]) > speed)
                    {
                        collCount = 0;
                    }
                    else
                    {
                        collCount = 1;
                        listData.Add(arrTrace[0]);
                    }
                }

                // Stops before arrTrace.Length-2, the last real record, which is written after the
                // loop; the empty piece after the trailing '|' is never read.
                for (int i = 1; i < arrTrace.Length - 2; i++)
                {
                    arrData = arrTrace[i].Split(',');
                    nowX = arrData[1];
                    nowY = arrData[2];
                    nowConn = arrData[arrData.Length - 1];

                    // 前后的轨迹有一个时连接点则参与最终的轨迹
                    if (lastConn == "1" || nowConn == "1")
                    {
                        // When either side is a connection point, the record is always kept, and
                        // its flag is cleared to '0' if it lies within connDistance (50 by
                        // default) of the reference point.
                        if (CalculateDistance(lastX, lastY, nowX, nowY) <= connDistance)
                        {
                            // Replaces only the last character, so the flag must be a single
                            // character at the very end of the record.
                            arrTrace[i] = arrTrace[i].Substring(0, arrTrace[i].Length - 1) + "0";
                            nowConn = "0";
                        }
                        result += arrTrace[i] + "|";
                        lastX = nowX;
                        lastY = nowY;
                        lastConn = nowConn;
                        continue;
                    }
                    // 上一个点和下一个点的距离小于distance则过滤掉当前点
                    if (CalculateDistance(lastX, lastY, nowX, nowY) >= distance)
                    {
                        // Records closer than distance to the reference point match neither branch
                        // and are dropped without becoming the reference.
                        if (arrData.Length >= 8)
                        {

                            if (Convert.ToDouble(arrData[6]) > speed)
                            {
                                collCount = 0;
                                if (listData.Count > 0)
                                {
                                    // Reads the next record's speed; at i = Length-3 this is the
                                    // final record. If the next record is slow, the current one is
                                    // neither written nor queued, but it still becomes the
                                    // reference point below.
                                    if (Convert.ToDouble(arrTrace[i + 1].Split(',')[6]) > speed)
                                    {
                                        double x = 0, y = 0, p = 0, i2 = 0, d = 0, v = 0;
                                        for (int j = 0; j < listData.Count; j++)
                                        {
                                            x += Convert.ToDouble(listData[j].Split(',')[1]);
                                            y += Convert.ToDouble(listData[j].Split(',')[2]);
                                            p += Convert.ToDouble(listData[j].Split(',')[3].Replace("%", ""));
                                            i2 += Convert.ToDouble(listData[j].Split(',')[4].Replace("%", ""));
                                            d += Convert.ToDouble(listData[j].Split(',')[5].Replace("%", ""));
                                            v += Convert.ToDouble(listData[j].Split(',')[6]);
                                        }
                                        x = x / listData.Count;
                                        y = y / listData.Count;
                                        p = p / listData.Count;
                                        i2 = i2 / listData.Count;
                                        d = d / listData.Count;
                                        v = v / listData.Count;
                                        int iTemp = listData.Count / 2;
                                        // The queued slow records fold into one record: the time
                                        // of the middle one (index Count/2, so 2 of 4), mean x, y
                                        // and speed, and percentages averaged and rounded to one
                                        // decimal, with flag 0. Halves round to even: 50.5% and
                                        // 54% average 52.25, and 522.5 rounds to 522, giving
                                        // 52.2%.
                                        result += listData[iTemp].Split(',')[0] + "," + x + "," + y + "," + (Math.Round(p * 10) / 10.0) + "%," + (Math.Round(i2 * 10) / 10.0) + "%," + (Math.Round(d * 10) / 10.0) + "%," + v + ",0|";
                                        listData.Clear();
                                        result += arrTrace[i] + "|";
                                    }
                                }
                                else
                                {
                                    result += arrTrace[i] + "|";
                                }
                                lastX = nowX;
                                lastY = nowY;
                                lastConn = nowConn;
                            }
                            else
                            {
                                // Slow record: queued and not written, and the reference point
                                // stays where it was.
                                listData.Add(arrTrace[i]);
                            }

                        }
                        else
                        {
                            // Records with fewer than 8 fields carry no speed and are written
                            // directly.
                            result += arrTrace[i] + "|";
                            lastX = nowX;
                            lastY = nowY;
                            lastConn = nowConn;
                        }

                    }
                }

                // Slow points still held when the loop ends are written as they are, before the
                // final point.
                for (int j = 0; j < listData.Count; j++)
                {
                    result += listData[j] + "|";
                }
                // The last real record is always written, whatever the filters decided.
                result += arrTrace[arrTrace.Length - 2] + "|";
                return result;

            }
            catch (Exception e)
            {
                // Any failure, such as a missing field, returns the trace untouched.
                return trace;
            }
        }
        /// <summary>
        /// 删除两侧没有轨迹的不正常轨迹点，返回整个字符串，考虑了停留点聚合
        /// </summary>
        /// <param name="trace">处理前的轨迹字符串</param>
        /// <param name="distance">轨迹之间点的间距</param>
        /// <param name="connDistance">两个点有可能间隔较远，小于某个值时将两个点定义为连接点，该轨迹段的属性修改为1（0-非连接段，1-连接段）</param>
        /// <param name="gatherDistance">小于此距离会聚合成停留点，当停留点小于gatherCount时就不会聚合成点了</param>
        /// <param name="gatherCount">聚合成点的数量，默认是8个</param>
        /// <returns></returns>
        public static string OptimizeTraceByDistance(string trace, double distance = 10, double connDistance = 50, double gatherDistance = 50, double gatherCount = 8, double accuracy = 10)
        {
            // Uses the same record layout and connection handling as OptimizeTrace, but finds
            // clusters by distance instead of speed. Points within gatherDistance of the reference
            // are queued, and a run of more than gatherCount queued points is folded into one
            // averaged record.
            try
            {
                string result = "";

                string lastX = "";
                string lastY = "";
                string nowX = "";
                string nowY = "";


                string lastConn = "";
                string nowConn = "";

                List<string> listData = new List<string>();

                string[] arrTrace = trace.Split('|');
                if (trace == "" || arrTrace.Length <= 1)
                {
                    return trace;
                }

                string[] arrData = arrTrace[0].Split(',');
                result += arrTrace[0] + "|";
                lastX = arrData[1];
                lastY = arrData[2];
                lastConn = arrData[arrData.Length - 1];


                for (int i = 1; i < arrTrace.Length - 2; i++)
                {
                    arrData = arrTrace[i].Split(',');
                    nowX = arrData[1];
                    nowY = arrData[2];
                    nowConn = arrData[arrData.Length - 1];

                    // 前后的轨迹有一个时连接点则参与最终的轨迹
                    if (lastConn == "1" || nowConn == "1")
                    {
                        // Connection points are handled as in OptimizeTrace: the record is kept,
                        // and its flag is cleared when it lies within connDistance.
                        if (CalculateDistance(lastX, lastY, nowX, nowY) <= connDistance)
                        {
                            arrTrace[i] = arrTrace[i].Substring(0, arrTrace[i].Length - 1) + "0";
                            nowConn = "0";
                        }
                        result += arrTrace[i] + "|";
                        lastX = nowX;
                        lastY = nowY;
                        lastConn = nowConn;
                        continue;
                    }
                    // 上一个点和下一个点的距离小于distance则过滤掉当前点
                    if (CalculateDistance(lastX, lastY, nowX, nowY) >= distance)
                    {
                        //出现了一个停留点。需要记录这个停留点
                       
                        //停留范围外的点需要参与聚合轨迹
                        if (CalculateDistance(lastX, lastY, nowX, nowY) <= gatherDistance)
                        {
                            //进入此判断句的时候可能性列表为空  这是一个临时记录轨迹的列表
                            listData.Add(arrTrace[i]);
                        }
                        else
                        {
                            //可能性列表不为空的时候执行聚合停留轨迹操作
                            if (listData.Count > gatherCount)
                            {
                                // Reached when the current point jumps beyond gatherDistance while
                                // more than gatherCount points are queued, which means at least 9
                                // with the default 8. Records with fewer than 7 fields add 0 to
                                // the percentages, and those with fewer than 8 add 0 to the speed,
                                // but all count in the divisor.
                                double x = 0, y = 0,p=0,i2=0,d=0, v = 0;
                                for (int j = 0; j < listData.Count; j++)
                                {
                                    x += Convert.ToDouble(listData[j].Split(',')[1]);
                                    y += Convert.ToDouble(listData[j].Split(',')[2]);

                                    if (listData[j].Split(',').Length >= 7)
                                    {
                                        p += Convert.ToDouble(listData[j].Split(',')[3].Replace("%", ""));
                                        i2 += Convert.ToDouble(listData[j].Split(',')[4].Replace("%", ""));
                                        d += Convert.ToDouble(listData[j].Split(',')[5].Replace("%", ""));
                                    }
                                    else
                                    {
                                        p += 0;
                                        i2 += 0;
                                        d += 0;
                                    }
                                   
                                    if (listData[j].Split(',').Length >= 8)
                                    {
                                        v += Convert.ToDouble(listData[j].Split(',')[6]);
                                    }
                                    else
                                    {
                                        v +=0;
                                    }

                                }
                                x = x / listData.Count;
                                y = y / listData.Count;
                                p = p / listData.Count;
                                i2 = i2 / listData.Count;
                                d = d / listData.Count;
                                v = v / listData.Count;
                                int iTemp = listData.Count / 2;
                                // The averaged record is written just before the point that ended
                                // the cluster.
                                result +=listData[iTemp].Split(',')[0] + "," + x.ToString() + "," + y.ToString() + "," + (Math.Round(p * 10) / 10.0) + "%," + (Math.Round(i2 * 10) / 10.0) + "%," + (Math.Round(d * 10) / 10.0) + "%," + v.ToString() + ",0|";
                                listData.Clear();
                                result += arrTrace[i] + "|";
                            }
                            else
                            {
                                // A run of gatherCount or fewer points is written back unchanged,
                                // in order, before the current point.
                                for (int j = 0; j < listData.Count; j++)
                                {
                                    result += listData[j] + "|";
                                }
                                listData.Clear();
                                result += arrTrace[i] + "|";
                            }

                        }
                        // Runs for both branches, so a queued point also becomes the reference.
                        // With defaults, points 20 units apart (at least 10, at most 50) are each
                        // queued in turn and form a chain.
                        lastX = nowX;
                        lastY = nowY;
                        lastConn = nowConn;

                    }
                    else if(CalculateDistance(lastX, lastY, nowX, nowY)<distance)
                    {
                        //坐标为上一个点和现在的这个点的均值，处理轨迹聚合问题

                        double x1=(Convert.ToDouble(lastX)+Convert.ToDouble(nowX))/2;
                        // Closer than distance: the point is not written. Instead, the reference
                        // point and the last kept record move to the midpoint, so reference (0,0)
                        // and point (4,2), 4.47 apart, give (2,1).
                        double y1=(Convert.ToDouble(lastY)+Convert.ToDouble(nowY))/2;
                        
                        // A point queued in listData is the last kept one: it takes the new x,y.
                        if (listData.Count > 0)
                        {
                            // The last queued record takes the midpoint coordinates, and its other
                            // fields are kept.
                            string[] arrLast = listData[listData.Count - 1].Split(',');
                            arrLast[1] = x1.ToString();
                            arrLast[2] = y1.ToString();
                            listData[listData.Count - 1] = string.Join(",", arrLast);
                        }
                        else
                        {
                            // Otherwise the last written record is rewritten. Because result ends
                            // with '|', arr2[Length-2] is that record; its time and fields from
                            // index 3 on are kept, and x,y are replaced. This can rewrite the
                            // first record or an averaged one.
                            string[] arr2 = result.Split('|');

                            result = "";

                            int j = 0;
                            for (j = 0; j < arr2.Length-2; j++)
                            {
                                result += arr2[j] + "|";
                            }
                            result += arr2[j].Split(',')[0] + "," + x1 + "," + y1;
                            for (int k = 3; k < arr2[j].Split(',').Length; k++)
                            {
                                result += "," + arr2[j].Split(',')[k];
                            }
                            result += "|";
                        }

                        lastX = x1.ToString();
                        lastY = y1.ToString();
                        // The midpoint counts as unflagged, so the next record enters the
                        // connection branch only if its own flag is '1'.
                        lastConn = "0";
                        
                    }
                }


                // Points still queued at the end follow the same rule, folded or flushed, before
                // the final record.
                if (listData.Count > gatherCount)
                {
                    double x = 0, y = 0,p=0,i2=0,d=0, v = 0;
                    for (int j = 0; j < listData.Count; j++)
                    {
                        x += Convert.ToDouble(listData[j].Split(',')[1]);
                        y += Convert.ToDouble(listData[j].Split(',')[2]);

                        if (listData[j].Split(',').Length >= 7)
                        {
                            p += Convert.ToDouble(listData[j].Split(',')[3].Replace("%", ""));
                            i2 += Convert.ToDouble(listData[j].Split(',')[4].Replace("%", ""));
                            d += Convert.ToDouble(listData[j].Split(',')[5].Replace("%", ""));
                        }
                        else
                        {
                            p += 0;
                            i2 += 0;
                            d += 0;
                        }

                        if (listData[j].Split(',').Length >= 8)
                        {
                            v += Convert.ToDouble(listData[j].Split(',')[6]);
                        }
                        else
                        {
                            v += 0;
                        }

                        
                    }
                    x = x / listData.Count;
                    y = y / listData.Count;
                    p = p / listData.Count;
                    i2 = i2 / listData.Count;
                    d = d / listData.Count;
                    v = v / listData.Count;
                    int iTemp = listData.Count / 2;
                    result += listData[iTemp].Split(',')[0] + "," + x + "," + y + "," + (Math.Round(p * 10) / 10.0) + "%," + (Math.Round(i2 * 10) / 10.0) + "%," + (Math.Round(d * 10) / 10.0) + "%," + v.ToString() + ",0|";
                    listData.Clear();
                }
                else
                {
                    for (int j = 0; j < listData.Count; j++)
                    {
                        result += listData[j] + "|";
                    }
                    listData.Clear();
                }

                // The last real record is always written last.
                result += arrTrace[arrTrace.Length - 2] + "|";
                return result;

            }
            catch (Exception e)
            {
                // Any failure returns the trace untouched.
                return trace;
            }
        }

    }
}
