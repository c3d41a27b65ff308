/*
 * Converts between polygons drawn in map coordinates and sets of square grid cells 100 units wide.
 * Polygons are strings "x,y|x,y|...", cell sets are "i,j|i,j|..." and rectangles are
 * "minX|minY|maxX|maxY". GetAllGrid_InPoly goes from polygon to cells: it checks self-crossing,
 * takes the bounding box, then tests each candidate cell with IsSlgGrid_InPoly. GetGrid_Broud goes
 * from cells to outline: DistillGridBroud collects exposed cell edges, BroudTour chains them into
 * a loop, ComPressPtBroud keeps turning points, and the result is scaled back by 100. Segment
 * tests share the instance fields p1..p4, k1, b1, x0 and y0.
 */
using System;
using System.Drawing;
using System.ServiceModel;
using System.Drawing.Drawing2D;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowModel;
using MelveTec.Utility;

namespace Peldavia.MapGISCitySvr.PatrolService
{
	public class GridOper{
		/// <summary>
		/// p1..p4 hold the two segments' endpoints as {x, y}; IsLin_InnterCross overwrites them on
		/// every call, so they mean nothing outside that call.
		/// </summary>
		private double[] p1 = new double[2];
		private double[] p2 = new double[2];
		private double[] p3 = new double[2];
		private double[] p4 = new double[2];
		public GridOper()
		{}
		/// <summary>
		/// Slope and intercept of the first segment, and the computed intersection point; also
		/// scratch values set only inside IsLin_InnterCross.
		/// </summary>
		private double k1,	b1,		//第一条连线
							x0,		//两直线交点
							y0;
		///	<summary>获取多边形中包含的网格点</summary>
		///	<returns>如果有线与自己相交,则返回0</returns>
		public short GetAllGrid_InPoly(string polyStr, out string gridStr, out string rectStr)
		{
			gridStr = "";
			rectStr = "";
			// IsPoly_Close returns false when two edges that share no endpoint cross each other,
			// so self-crossing polygons yield 0 with empty outputs.
			if(IsPoly_Close(polyStr) != true)	//非闭合
				return 0;
			string[] buf = polyStr.Split('|');
			if(polyStr.Length < 3)		//多边形点不得少于3个
				return 0;
			string rect_dot, dot00, dot11;
			string[] tmpAry;
			double x0, x1, y0, y1;
			rect_dot = dot00 = dot11 = "";
			if(GetPoly_Rect(polyStr, out rect_dot) < 1)
				return 0;
			rectStr = rect_dot;
			tmpAry = rect_dot.Split('|');
			// Turns the map bounding box into cell numbers with one cell of padding. Example: rect
			// "250|130|480|390" gives x0 1.5, y0 0.3, x1 5.8, y1 4.9, and the int casts below scan
			// cells i 1..5, j 0..4.
			x0 = double.Parse(tmpAry[0]);	x0 /= 100; x0 -= 1;
			y0 = double.Parse(tmpAry[1]);	y0 /= 100; y0 -= 1;
			x1 = double.Parse(tmpAry[2]);	x1 /= 100; x1 += 1;
			y1 = double.Parse(tmpAry[3]);	y1 /= 100; y1 += 1;
			dot00 =  x0.ToString()+ '|';	dot00 += y0.ToString();
			dot11 =  x1.ToString()+ '|';	dot11 += y1.ToString();
			//重新组织组织坐标系,以便算法简洁
			string gridAll = "";
			int i, j;
			// Every cell in the padded box becomes a candidate "i,j", row by row, before any
			// geometry test is made.
			for(j = (int)y0; j <= (int)y1; j ++)
				for(i = (int)x0; i <= (int)x1; i ++)
				{
					if(gridAll.Length > 0)
						gridAll += '|';
					gridAll += i.ToString();
					gridAll += ',';
					gridAll += j.ToString();
				}
			string[] grid_Ary = gridAll.Split('|');
			for(i = 0; i < grid_Ary.Length; i ++)
			{
				// Only cells whose inset square touches or overlaps the polygon are kept; order
				// stays row-major.
				if(IsSlgGrid_InPoly(polyStr, grid_Ary[i]) != true)
					continue;
				if(gridStr.Length > 0)
					gridStr += '|';
				gridStr += grid_Ary[i];
			}
			// Returns 0 when no cell qualified, even though rectStr has already been filled in.
			if(gridStr.Length < 1)
				return 0;
			return 1;
		}
		///	<summary>获取网格集的边界线,即除去连在一起的网格的点</summary>
		///	<returns>返回参数:边界线的点集串</returns>
		public short GetGrid_Broud(string gridStr, out string polyStr, out string rectStr)
		{
			polyStr = "";
			rectStr = "";
			if(gridStr.Length < 1)
				return 0;
			if(IsLink_Grid(gridStr) == false)	//网格必须全部连通
				return 0;
			if(GetGrid_Rect(gridStr, out rectStr) < 1)
				return 0;
			string[] gridStr_Ary = gridStr.Split('|');
			Point[] dotLst = new Point[8 * gridStr_Ary.Length];
			Point[] gridNoStr_Ary = new Point[gridStr_Ary.Length];
			int i;
			//将gridStr_Ary中的元素转换成Point结构
			for(i = 0; i < gridStr_Ary.Length; i ++)
			{
				// Each entry must be "int,int"; anything else makes int.Parse throw.
				gridNoStr_Ary[i].X = int.Parse(gridStr_Ary[i].Split(',')[0]);
				gridNoStr_Ary[i].Y = int.Parse(gridStr_Ary[i].Split(',')[1]);
			}
			// Collects the exposed edges of every cell as start, end point pairs in grid units,
			// without chaining them.
			if(DistillGridBroud(gridNoStr_Ary, out dotLst) < 1)
				return 0;
			//补网格的顶点表示
			Point[] dotLst_1 = BroudTour(dotLst);
			if(dotLst_1 == null || dotLst_1.Length < 1)
				return 0;
			// Keeps only turning points. Single cell 2,3: walk (2,3),(3,3),(3,4),(2,4),(2,3);
			// every point qualifies, so five points remain.
			Point[] dotLst_2 = ComPressPtBroud(dotLst_1);
			if(dotLst_2 == null || dotLst_2.Length < 4)
				return 0;
			polyStr = string.Empty;
			// The final point duplicates the first, so it is skipped; grid units are multiplied by
			// 100, giving "200,300|300,300|300,400|200,400" for cell 2,3.
			for(i = 0; i < dotLst_2.Length - 1; i ++)	//只要x,y没有坐标本尊
			{
				polyStr += (dotLst_2[i].X * 100).ToString();
				polyStr +=  ',';
				polyStr += (dotLst_2[i].Y * 100).ToString();
				if(i != dotLst_2.Length - 2)	//不是最后一个点
					polyStr += '|';
			}
			return 1;
		}
		///	<summary>将网格的编号集转换为串</summary>
		///	<returns>返回网格的编号串</returns>
		public string ReturnGridStrD(byte[] bondlist)
		{
			string gridNoLst = "";
			// Reads records of 8 bytes; a trailing record shorter than 8 bytes is ignored.
			for(int i = 0; i < bondlist.Length; i += 8)
			{
				if(i + 7 >= bondlist.Length)
					break;
				// Each half is a big-endian unsigned 32-bit value built with Math.Pow, so it
				// prints as a whole double. Example: bytes 0,0,1,2,0,0,0,5 give "258,5|"; every
				// record ends with "|".
				gridNoLst += bondlist[i]*Math.Pow(256, 3) + bondlist[i+1]*Math.Pow(256, 2) + bondlist[i+2]*Math.Pow(256, 1) + bondlist[i+3]*Math.Pow(256, 0);
				gridNoLst += ",";
				gridNoLst += bondlist[i+4]*Math.Pow(256, 3) + bondlist[i+5]*Math.Pow(256, 2) + bondlist[i+6]*Math.Pow(256, 1) + bondlist[i+7]*Math.Pow(256, 0);
				gridNoLst += "|";	
			}
			return gridNoLst;
		}
		///	<summary>在gridStr1中剔除gridStr2的网格</summary>
		///	<returns>返回剔除后的网格工作区</returns>
		public string ClipGridByGrid(string gridStr1, string gridStr2)
		{
			// If either string is empty the result is empty, including when only gridStr2 is
			// empty.
			if(gridStr1.Length < 1 || gridStr2.Length < 1)
				return string.Empty;
			Point[] pt1 = GridNoToPt_Ary(gridStr1);
			Point[] pt2 = GridNoToPt_Ary(gridStr2);
			if(pt1.Length < 1 || pt2.Length < 1)
				return string.Empty;
			int ptLen = 0;
			Point[] pt3 = new Point[pt1.Length];
			int i;
			for(i = 0; i < pt1.Length; i ++)
			{
				// Keeps gridStr1's order and its duplicates, dropping any cell that appears in
				// gridStr2; the result has no trailing separator.
				if(Is_PtInLst(pt2, pt1[i]) == 1)
					continue;
				pt3[ptLen ++] = pt1[i];
			}
			string rtVal = string.Empty;
			for(i = 0; i < ptLen; i ++)
			{
				rtVal += pt3[i].X.ToString();
				rtVal +=  ',';
				rtVal += pt3[i].Y.ToString();
				if(i != ptLen - 1)
					rtVal += '|';
			}
			return rtVal;
		}
		/////////////////////////////////////////////////////////////////////
		///	函数名称:	IsPoly_Close()
		///	功能描述:	检查GIS屏幕坐标点集是否闭合
		///	输入参数:	polyStr ---> 坐标点集字符串
		///	输出参数:	true闭合,false不闭合
		///	返 回 值:	true表示闭合
		/////////////////////////////////////////////////////////////////////
		public bool IsPoly_Close(string polyStr)
		{
			if(polyStr.Length < 1)
				return false;
			string[] polyStr_Ary = polyStr.Split('|');	//字串切割
			if(polyStr_Ary.Length < 3)
				return false;
			string[] onelon_1 = new string[2];	//第一条线
			string[] onelon_2 = new string[2];	//第二条线
			// Compares every edge with every edge, including itself; edge i runs from point i to
			// point i+1, and the last edge wraps to point 0.
			for(int i = 0; i < polyStr_Ary.Length; i ++)
			{
				for(int j = 0; j < polyStr_Ary.Length; j ++)
				{
					if(i == polyStr_Ary.Length - 1)
					{
						onelon_1[0] = polyStr_Ary[polyStr_Ary.Length - 1];
						onelon_1[1] = polyStr_Ary[0];
					}
					else
					{
						onelon_1[0] = polyStr_Ary[i];
						onelon_1[1] = polyStr_Ary[i + 1];			
					}
					if(j == polyStr_Ary.Length - 1)
					{
						onelon_2[0] = polyStr_Ary[polyStr_Ary.Length - 1];
						onelon_2[1] = polyStr_Ary[0];
					}
					else
					{
						onelon_2[0] = polyStr_Ary[j];
						onelon_2[1] = polyStr_Ary[j + 1];			
					}
					// Pairs sharing an endpoint are skipped because IsLin_InnterCross counts
					// touching at an endpoint as crossing, so neighbouring edges and the edge
					// itself would otherwise fail.
					if(IsLin_Link(onelon_1[0], onelon_1[1], onelon_2[0], onelon_2[1]))
						continue;	//首尾重合看成闭合的
					if(IsLin_InnterCross(onelon_1[0], onelon_1[1], onelon_2[0], onelon_2[1]))
						return false;	//不是闭合的多边形必须返回FALSE,否则会报成闭合的假相
				}
			}
			return true;
		}
		//判断两条线是否首尾重合
		private bool IsLin_Link(string dotSt0, string dotEd0, string dotSt1, string dotEd1)
		{
			if(dotSt0.Length < 1 || dotEd0.Length < 1)
				return false;
			if(dotSt1.Length < 1 || dotEd1.Length < 1)
				return false;
			// True when any endpoint of one segment equals any endpoint of the other, in either
			// direction.
			if(IsDotEqua(dotSt0, dotSt1))
				return true;
			if(IsDotEqua(dotSt0, dotEd1))
				return true;
			if(IsDotEqua(dotEd0, dotEd1))
				return true;
			if(IsDotEqua(dotEd0, dotSt1))
				return true;
			return false;
		}
		//判断两个点是否重合
		private bool IsDotEqua(string dotSt, string dotEd)
		{
			if(dotSt.Length < 1 || dotEd.Length < 1)
				return false;
			string[] dot0 = dotSt.Split(',');
			string[] dot1 = dotEd.Split(',');
			if(dot0.Length < 2 || dot1.Length < 2)
				return false;
			double x0 = double.Parse(dot0[0]);
			double y0 = double.Parse(dot0[1]);
			double x1 = double.Parse(dot1[0]);
			double y1 = double.Parse(dot1[1]);
			// double.Epsilon is the smallest positive double, so this works as an exact equality
			// test.
			if(Math.Abs(x0 - x1) > double.Epsilon)	//GIS坐标
				return false;
			if(Math.Abs(y0 - y1) > double.Epsilon)
				return false;
			return true;
		}
		//判断连线字符串是否网格连线
		public bool IsLink_Grid(string gridStr)
		{
			// Returns true for any non-empty string.
			if(gridStr.Length < 1)
				return false;
			return true;
		}	
		//连线坐标转矩形连线坐标
		///	<summary>根据连线坐标获取连线的最小外接矩形坐标</summary>
		///	<returns>返回值:1正确计算;0计算错误;</returns>
		public short GetPoly_Rect(string polyStr, out string rectStr)
		{
			rectStr = "";
			if(polyStr.Length < 1)		//串长小于1则返回
				return 0;
			double minX = double.MaxValue;
			double minY = double.MaxValue;
			double maxX = double.MinValue;
			double maxY = double.MinValue;
			string[] tmpStr = polyStr.Split('|');
			string[] oneDot;
			for(int i = 0; i < tmpStr.Length; i ++)
			{
				oneDot = tmpStr[i].Split(',');
				// Tracks min and max over all points; each entry must parse as "x,y" or
				// double.Parse throws. Example: "100,50|300,20" gives "100|20|300|50".
				if(double.Parse(oneDot[0]) < minX)
					minX = double.Parse(oneDot[0]);
				if(double.Parse(oneDot[0]) > maxX)
					maxX = double.Parse(oneDot[0]);
				if(double.Parse(oneDot[1]) < minY)
					minY = double.Parse(oneDot[1]);
				if(double.Parse(oneDot[1]) > maxY)
					maxY = double.Parse(oneDot[1]);
			}
			rectStr = string.Empty;
			rectStr = minX.ToString() + '|' + minY.ToString() + '|' + maxX.ToString() + '|' + maxY.ToString();
			return 1;
		}
		//网格编号转矩形连线坐标
		///	<summary>根据网格坐标串获取网格的最小外接矩形</summary>
		///	<returns>返回值:1正确计算;0计算错误;</returns>
		public short GetGrid_Rect(string gridStr, out string rectStr)
		{
			rectStr = "";
			if(gridStr.Length < 1)		//串长小于1则返回
				return 0;
			int maxX = int.MinValue;
			int maxY = int.MinValue;
			int minX = int.MaxValue;
			int minY = int.MaxValue;
			Point[] gridNoAry = GridNoToPt_Ary(gridStr);
			for(int i = 0; i < gridNoAry.Length; i ++)
			{
				if(gridNoAry[i].X < minX)
					minX = gridNoAry[i].X;
				if(gridNoAry[i].X > maxX)
					maxX = gridNoAry[i].X;
				if(gridNoAry[i].Y < minY)
					minY = gridNoAry[i].Y;
				if(gridNoAry[i].Y > maxY)
					maxY = gridNoAry[i].Y;
			}
			// Same format as GetPoly_Rect, but in cell numbers rather than map units.
			rectStr = minX.ToString() + '|' + minY.ToString() + '|' + maxX.ToString() + '|' + maxY.ToString();
			return 1;
		}
		//根据点坐标求出网格编号(网格编号的格式为:%d,%d)
		public short GetGrid_ByDot(string dotStr, out long xGrid, out long yGrid)
		{
			xGrid = 0;
			yGrid = 0;
			if(dotStr.Length < 1)
				return 0;
			return 1;
		}
		//1、判断网格的四条边的端点是否在多边形内,如果在则认为是多边形内的;否则
		//2、取四顶点组成的线段与多边形的边求交点,如果有交点则认为是多边形内的
		///	<summary>判断网格是否在多边形中</summary>
		///	<returns>如果网格的任何一条边与多边形相交或在多边形内返回TRUE,否则返回FALSE</returns>
		public bool IsSlgGrid_InPoly(string polyStr, string gridNo)
		{
			if(polyStr.Length < 1 || gridNo.Length < 1)
				return false;
			// Tests the four sides of the cell's inset square in turn; any side with an endpoint
			// inside the polygon or crossing a polygon edge counts. A polygon lying wholly inside
			// the square, touching no side, gives false.
			if(IsLin_InPoly(polyStr, GetGrid_LD(gridNo), GetGrid_RD(gridNo)))
				return true;
			if(IsLin_InPoly(polyStr, GetGrid_RD(gridNo), GetGrid_RT(gridNo)))
				return true;
			if(IsLin_InPoly(polyStr, GetGrid_RT(gridNo), GetGrid_LT(gridNo)))
				return true;
			if(IsLin_InPoly(polyStr, GetGrid_LT(gridNo), GetGrid_LD(gridNo)))
				return true;
			return false;
		}
		//判断线段线段在多边形内
		public bool IsLin_InPoly(string polyStr, string stDot, string edDot)
		{
			if(polyStr.Length < 1 || stDot.Length < 1 || edDot.Length < 1)
				return false;
			// An endpoint inside the polygon is enough, without testing the edges.
			if(IsDot_InPoly(polyStr, stDot))
				return true;
			if(IsDot_InPoly(polyStr, edDot))
				return true;
			string[] tmpStr_1 = polyStr.Split('|');
			string[] tmpStr_2 = new string[tmpStr_1.Length + 1];
			int i;
			for(i = 0; i < tmpStr_1.Length; i ++)
				tmpStr_2[i] = tmpStr_1[i];
			// Appends the first vertex so the closing edge from the last point back to the first
			// is also tested.
			tmpStr_2[tmpStr_2.Length - 1] = tmpStr_2[0];
			for(i = 0; i < tmpStr_2.Length - 1; i ++)
			{
				if(IsLin_InnterCross(tmpStr_2[i], tmpStr_2[i + 1], stDot, edDot))	//多边形的边和线段有交
					return true;
			}
			return false;

		}
		//判断点在多边形内
		public bool IsDot_InPoly(string polyStr, string dotStr)
		{
			if(polyStr.Length < 1 || dotStr.Length < 1)
				return false;
			string[] tmpStr_1 = polyStr.Split('|');
			Point[] ptAry = new Point[tmpStr_1.Length];
			int i;
			for(i = 0; i < tmpStr_1.Length; i ++)
			{
				// Coordinates are truncated to int through GetPT, because GDI+ Point holds
				// integers.
				ptAry[i] = GetPolyPt_ByIndex(polyStr, i);
			}
			// Builds the polygon as a GDI+ region and asks whether the point lies in it; this is
			// the only inside test the class uses.
			GraphicsPath myGraphicsPath = new GraphicsPath();
			myGraphicsPath.Reset();
			myGraphicsPath.AddPolygon(ptAry);
			Region myRegion = new Region();
			myRegion.MakeEmpty();
			myRegion.Union(myGraphicsPath);
			return myRegion.IsVisible(GetPT(dotStr));
		}
		//根据网格编号获取网格的左下点
		public string GetGrid_LD(string gridNo)
		{
			if(gridNo.Length < 1)
				return string.Empty;
			string[] pt = gridNo.Split(',');
			int x = int.Parse(pt[0]);
			int y = int.Parse(pt[1]);
			// Map corner inset by 1 unit from the grid lines. Example: cell "2,3" gives "201,301";
			// RD gives "299,301", LT "201,399", RT "299,399".
			x *= 100;
			y *= 100;
			x ++;
			y ++;
			return x.ToString() + ',' + y.ToString();
		}
		//根据网格编号获取网格的右下点
		public string GetGrid_RD(string gridNo)
		{
			if(gridNo.Length < 1)
				return string.Empty;
			string[] pt = gridNo.Split(',');
			int x = int.Parse(pt[0]);
			int y = int.Parse(pt[1]);
			x ++;
			x *= 100;
			y *= 100;
			x --;
			y ++;
			return x.ToString() + ',' + y.ToString();
		}
		//根据网格编号获取网格的左上点
		public string GetGrid_LT(string gridNo)
		{
			if(gridNo.Length < 1)
				return string.Empty;
			string[] pt = gridNo.Split(',');
			int x = int.Parse(pt[0]);
			int y = int.Parse(pt[1]);
			y ++;
			x *= 100;
			y *= 100;
			x ++;
			y --;
			return x.ToString() + ',' + y.ToString();
		}
		//根据网格编号获取网格的右上点
		public string GetGrid_RT(string gridNo)
		{
			if(gridNo.Length < 1)
				return string.Empty;
			string[] pt = gridNo.Split(',');
			int x = int.Parse(pt[0]);
			int y = int.Parse(pt[1]);
			x ++;
			y ++;
			x *= 100;
			y *= 100;
			x --;
			y --;
			return x.ToString() + ',' + y.ToString();
		}
		//从多边形坐标点串中获取指定序列的点坐标
		//index:根据这个index获取path的坐标串中指定的点(index从0开始)
		public Point GetPolyPt_ByIndex(string polyStr, int index)
		{
			// Out-of-range index or empty string returns Point.Empty, which is (0,0).
			if(polyStr.Length < 1 || index < 0 || index > polyStr.Split('|').Length - 1)
				return Point.Empty;
			return GetPT(polyStr.Split('|')[index]);
		}
		//判断线段和线段之间是否相交,三种情况都要考虑
		public bool IsLin_InnterCross(string dotSt0, string dotEd0, string dotSt1, string dotEd1)
		{
			if(dotSt0.Length < 1 || dotEd0.Length < 1 || dotSt1.Length < 1 || dotEd1.Length < 1)
				return false;
			string[] dotSt_End_0, dotSt_End_1, dotSt_1, dotEd_1;
			dotSt_End_0	= dotSt0.Split(',');
			dotSt_End_1 = dotEd0.Split(',');
			dotSt_1	= dotSt1.Split(',');
			dotEd_1= dotEd1.Split(',');
			p1[0] = Convert.ToDouble(dotSt_End_0[0]);
			p1[1] = Convert.ToDouble(dotSt_End_0[1]);

			p2[0] = Convert.ToDouble(dotSt_End_1[0]);
			p2[1] = Convert.ToDouble(dotSt_End_1[1]);

			p3[0] =Convert.ToDouble(dotSt_1[0]);
			p3[1] =Convert.ToDouble(dotSt_1[1]);

			p4[0] = Convert.ToDouble(dotEd_1[0]);
			p4[1] = Convert.ToDouble(dotEd_1[1]);
			// Finds where the two infinite lines meet, then checks below that the point lies
			// within both segments. Parallel lines, including collinear ones, return false.
			if(p1[0] == p2[0])          //第1条直线垂直于X轴
			{	
				if(p3[0] == p4[0])     //第2条直线垂直于X轴
				{
					return false;
				}
				if(p3[1] == p4[1])     //第2条直线垂直于y轴
				{
					x0 = p1[0];
					y0 = p3[1];
				}
				else
				{
					x0 = p1[0];
					// First segment is vertical and the second is slanted: evaluate the second
					// line at x = p1.x.
					y0 = p3[1] + (p4[1] - p3[1]) * (x0 - p3[0]) / (p4[0] - p3[0]);
				}
			}
			else      //第1条直线不垂直于X轴
			{
				// From here on the first segment has a finite slope: y = k1·x + b1.
				k1 = (p1[1] - p2[1])/(p1[0] - p2[0]);
				b1 = (p1[1]) - (k1 * p1[0]);

				if(k1 ==0)            //第1条直线垂直于Y轴
				{
					if(p3[0] == p4[0])
					{
						x0 =p3[0];
						y0 =k1 * x0 + b1;
					}
					if(p3[1] == p4[1])
					{
						// Both segments are horizontal, hence parallel.
						return false;
					}
				}
				else
				{
					if(p3[0] == p4[0])
					{
						x0 = p3[0];
						y0 = k1 * x0 + b1;
					}
					if(p3[1] == p4[1])
					{
						y0 =p3[1];
						x0 = (y0 - b1) / k1;
					}
				}
				// Second segment is slanted. Example: (0,0)-(10,10) against (0,10)-(10,0) gives k1
				// 1, b1 0, k2 -1, b2 10, so x0 = 10 / 2 = 5 and y0 = 5.
				if(p3[0] != p4[0] && p3[1] != p4[1])	//第2条直线为斜线
				{
					double k2 = (p3[1] - p4[1]) / (p3[0] - p4[0]);
					double b2 = p3[1] - (k2 * p3[0]);
					if(k2 == k1)
					{
						return false;
					}
					x0 = (b2 - b1) / (k1 - k2);
					y0 = k1 * x0 + b1;
				}
			}
			// The range checks are inclusive, so meeting exactly at an endpoint counts as
			// crossing; in the example, (5,5) lies within both segments and the method returns
			// true.
			if((x0 >= p1[0] && x0 <= p2[0]) || (x0 >= p2[0] && x0 <= p1[0]))
				if((y0 >= p1[1] && y0 <= p2[1]) || (y0 >= p2[1] && y0 <= p1[1]))
					if((x0 >= p3[0] && x0 <= p4[0]) || (x0 >= p4[0] && x0 <= p3[0]))
						if((y0 >= p4[1] && y0 <= p3[1]) || (y0 >= p3[1] && y0 <= p4[1]))
						{
							return true;
						}
			return false;
		}
		protected Point GetPT(string dotStr)
		{
			if(dotStr.Length < 1)
				return Point.Empty;
			string[] dot_AryXY = dotStr.Split(',');
			double xP = double.Parse(dot_AryXY[0]);
			double yP = double.Parse(dot_AryXY[1]);
			Point pt = Point.Empty;
			// The casts truncate toward zero, so "12.9,-3.7" becomes (12,-3).
			pt.X = (int)xP;	pt.Y = (int)yP;
			return pt;
		}
		/////////////////////////////////////////////////////////////////////
		///	函数名称:	BroudTour()
		/// 函数功能:	判读边界的算法实现
		/// 主要思想:	将gridBroud中的第1个和第2个点保存到BroudTour中,记index为0并从结果中剔除
		///				取BroudTour中的最后一个点(即上一个点),
		///	输入参数:	Point[]	gridBroud,边界点集
		///	输出参数:	null
		///	返 回 值:	Point[],由判断了方向的顶点构成的边界点集
		/////////////////////////////////////////////////////////////////////
		protected Point[] BroudTour(Point[] gridBroud)
		{
			if(gridBroud.Length < 1)
				return null;	

			int BroudTourLen = 0;		//bBroud的边界
			Point[] broudTour = new Point[gridBroud.Length];	//边界排序后的结果
			// Works on a copy because pairs are removed as they are consumed; the caller's array
			// is left intact.
			Point[] gridBroud_Tmp = (Point[])gridBroud.Clone();
			int index = 0;				//下一个点的索引,相当于指针
			Point oldDot;					//上一个点
			int Loop = 0;				//计数器,用于控制循环体
			Point[] otherPt = null;
			do
			{
				// The first edge pair seeds the walk with both its start and its end.
				if(BroudTourLen < 1)	//表示刚开始,用第0个点初始化BroudTour,用于标识上一个点
				{
					broudTour[BroudTourLen++] = gridBroud_Tmp[0];
					gridBroud_Tmp = RemoveOne(gridBroud_Tmp, 0);
					broudTour[BroudTourLen++] = gridBroud_Tmp[0];
					gridBroud_Tmp = RemoveOne(gridBroud_Tmp, 0);
				}
				else					//已经组成一个三角形至少是一条线啦
				{
					oldDot = broudTour[BroudTourLen - 1];	//上一个点
					// Looks for the first stored point equal to the walk's current end.
					index = GetJointIndex(gridBroud_Tmp, oldDot);
					if(index < 0)
					{
						return null;
					}
					// Edges are stored as start, end pairs, so the point after the match is
					// appended and both entries of that pair are removed.
					broudTour[BroudTourLen++] = gridBroud_Tmp[index + 1];	//是从oldDot的右边开始的
					gridBroud_Tmp = RemoveOne(gridBroud_Tmp, index);
					gridBroud_Tmp = RemoveOne(gridBroud_Tmp, index);
				}
			}while(gridBroud_Tmp != null);
			// Trims the buffer to the points written: one per edge plus the repeated start point.
			return CompressPtLst(broudTour, BroudTourLen);
		}
		//剔除Point串中一个指定index的元素
		protected Point[] RemoveOne(Point[] ptLst, int index)	
		{
			if(ptLst.Length < 1 || index < 0 || index >= ptLst.Length)
				return null;
			Point[] ptNew = (Point[])ptLst.Clone();
			for(int i = index; i < ptLst.Length - 1; i ++)
			{
				ptNew[i] = ptNew[i + 1];
			}
			// CompressPtLst returns null when the length drops to 0, which is how an emptied list
			// shows up.
			return CompressPtLst(ptNew, ptNew.Length - 1);
		}
		//在gridBroud中寻找与jointPt相同的点
		//return:找到返回索引值,找不到返回-1
		//作用:为寻找边界函数提供支持
		protected int GetJointIndex(Point[] gridBroud, Point jointPt)
		{
			if(gridBroud.Length < 1)
				return -1;
			for(int i = 0; i < gridBroud.Length; i ++)
            {
				if(gridBroud[i].Equals(jointPt))
					return i;
            }
            return -1;
		}
		//得到判断了方向的边界字串
		protected Point[] ComPressPtBroud(Point[] compress_Broud)
		{//边界数组(顺(逆)序);返回值:边界上的角点
			if(compress_Broud.Length < 1)
				return null;
			int ptLstLen = 0;
			Point[] ptLstTmp = new Point[compress_Broud.Length];
			int i;
			for(i = 0; i < ptLstTmp.Length; i ++)
			{
				// Is_Corner_Pt is asked for each point of the walk; the points that pass keep
				// their order.
				if(Is_Corner_Pt(compress_Broud, i) != true)
					continue;
				ptLstTmp[ptLstLen ++] = compress_Broud[i];
			}
			return CompressPtLst(ptLstTmp, ptLstLen);
		}
		//确定这个点是否压缩后多边形的角点
		protected bool Is_Corner_Pt(Point[] compress_Broud, int index)
		{
			if(compress_Broud.Length < 1)
				return false;
			if(index < 0 || index >= compress_Broud.Length)
				return false;
			Point[] dotLst_1 = new Point[4];
			dotLst_1[0] = compress_Broud[index];	dotLst_1[0].Y += 1;
			dotLst_1[1] = compress_Broud[index];	dotLst_1[1].Y -= 1;
			dotLst_1[2] = compress_Broud[index];	dotLst_1[2].X -= 1;
			dotLst_1[3] = compress_Broud[index];	dotLst_1[3].X += 1;
			// A point is kept when the walk also contains a point one unit above or below it and
			// one a unit left or right of it.
			int left_sidd_exits = Is_PtInLst(compress_Broud, dotLst_1[0]) + Is_PtInLst(compress_Broud, dotLst_1[1]);
			int right_sidd_exits = Is_PtInLst(compress_Broud, dotLst_1[2]) + Is_PtInLst(compress_Broud, dotLst_1[3]);
			if(left_sidd_exits > 0 && right_sidd_exits > 0)
				return true;
			return false;
		}
		protected short DistillGridBroud(Point[] gridLst, out Point[] gridBroudLst)
		{//提炼出边界上的点,不考虑顺(逆)序
			//gridLst:网格编号
			//gridBroudLst:边界上的点
			//return:1成功,0不成功
			//注意不进行边界封闭处理
			gridBroudLst = null;
			if(gridLst.Length < 1)
				return 0;
			int bondLen = 0;
			// Each cell gives at most 4 sides × 2 points, so 8 per cell is enough room.
			gridBroudLst = new Point[8 * gridLst.Length + 1];
			Point[] oneBond = new Point[4];//临时边界线:对gridLst中的每个(x,y)点,在oneBond中组合该网格的边界
			int i, j;
			for(i = 0; i < gridLst.Length; i ++)
			{
				// Cells with all four neighbours in the set add nothing; their shared edges are
				// never emitted.
				if(IsSlgGrid_InBroud(gridLst, gridLst[i], out oneBond) != true)
					continue;
				for(j = 0; j < oneBond.Length; j ++)
				{
					gridBroudLst[bondLen ++] = oneBond[j];
				}
			}
			gridBroudLst = CompressPtLst(gridBroudLst, bondLen);
			return 1;
		}
		//判断单个网格是不是在边界上
		protected bool IsSlgGrid_InBroud(Point[] gridLst, Point gridNo, out Point[] broud_Pt_Lst)
		{//判断某个网格gridNo是不是在边界线上。如果是则返回true;否则返回false
		//broud_Pt_Lst:边界线
			broud_Pt_Lst = null;
			// Cells with a negative number are never treated as boundary cells.
			if(gridLst.Length < 1 || gridNo.X < 0 || gridNo.Y < 0)
				return false;
			Point[] otherPt_Lst = new Point[4];
			//otherPt_Lst是网格的上、下、左、右四个邻近网格
			otherPt_Lst[0] = gridNo;	otherPt_Lst[0].Y += 1;
			otherPt_Lst[1] = gridNo;	otherPt_Lst[1].Y -= 1;
			otherPt_Lst[2] = gridNo;	otherPt_Lst[2].X -= 1;
			otherPt_Lst[3] = gridNo;	otherPt_Lst[3].X += 1;
			short ex0 = Is_PtInLst(gridLst, otherPt_Lst[0]);	
			short ex1 = Is_PtInLst(gridLst, otherPt_Lst[1]);	
			short ex2 = Is_PtInLst(gridLst, otherPt_Lst[2]);	
			short ex3 = Is_PtInLst(gridLst, otherPt_Lst[3]);	
			if(ex0 + ex1 + ex2 + ex3 == 4)	//四个都存在不是边界上的点
				return false;
			int oneBondLen = 0;
			broud_Pt_Lst = new Point[8];
			// Exposed sides are added as directed edges LD→RD, RD→RT, RT→LT, LT→LD, so every cell
			// is walked the same way round and the edges chain end to start.
			if(ex1 == 0)
			{	//下边没有网格,从左下到右下
				broud_Pt_Lst[oneBondLen ++] = GetGrid_LD(gridNo);
				broud_Pt_Lst[oneBondLen ++] = GetGrid_RD(gridNo);
			}
			if(ex3 == 0)
			{//右边没有网格,从右下到右上
				broud_Pt_Lst[oneBondLen ++] = GetGrid_RD(gridNo);
				broud_Pt_Lst[oneBondLen ++] = GetGrid_RT(gridNo);
			}
			if(ex0 == 0)
			{//上边没有网格,从右上到左上
				broud_Pt_Lst[oneBondLen ++] = GetGrid_RT(gridNo);
				broud_Pt_Lst[oneBondLen ++] = GetGrid_LT(gridNo);
			}
			if(ex2 == 0)
			{//左边没有网格,从左上到左下
				broud_Pt_Lst[oneBondLen ++] = GetGrid_LT(gridNo);
				broud_Pt_Lst[oneBondLen ++] = GetGrid_LD(gridNo);
			}
			broud_Pt_Lst = CompressPtLst(broud_Pt_Lst, oneBondLen);
			return true;
		}
		//过滤边界中的重复的点
		protected Point[] DelRePt(Point[] ptLst)
		{
			if(ptLst.Length < 1)
				return null;
			int nodeRLen = 0;
			Point[] nodeR_Tmp = new Point[ptLst.Length];//NodeR临时的
			int i;//计数器
			for(i = 0; i < ptLst.Length; i ++)
			{
				if(Is_PtInLst(nodeR_Tmp, ptLst[i]) > 0)	//已经存在重复的点是NodeR中
					continue;
				nodeR_Tmp[nodeRLen ++] = ptLst[i];
			}
			if(nodeR_Tmp.Length < 1)
				return null;
			Point[] ptLstRet = new Point[nodeRLen];
			for(i = 0; i < ptLstRet.Length; i ++)
				ptLstRet[i] = nodeR_Tmp[i];
			return ptLstRet;
		}
		//判断一个点是不是在点集中
		protected short Is_PtInLst(Point[] gridLst, Point pt)
		{
			//gridLst:数组
			//pt:是不是在数组中
			//存在返回1,不存在返回0
			if(gridLst.Length < 1)
				return 0;
			// Linear search using Point equality; returns short so callers can add the results.
			for(int i = 0; i < gridLst.Length; i ++)
			{
				if(gridLst[i].Equals(pt))
					return 1;
			}
			return 0;
		}
		//将网格编号串转换成Point
		protected Point GridNoToPt(string gridNoStr)
		{
			//将gridNoStr转换程结构Point
			if(gridNoStr.Length < 1)	//网格编号至少要有一个点
				return Point.Empty;
			// Malformed entries become Point.Empty, which cannot be told apart from cell 0,0.
			if(gridNoStr.Split(',').Length < 2)	//至少有一对坐标
				return Point.Empty;
			Point gridPt = Point.Empty;
			gridPt.X = int.Parse(gridNoStr.Split(',')[0]);
			gridPt.Y = int.Parse(gridNoStr.Split(',')[1]);
			return gridPt;
		}
		//将网格编号串转换成Point数组
		protected Point[] GridNoToPt_Ary(string gridStr)
		{//gridStr:网格的坐标串
			//返回值:gridStr中的每个网格
			if(gridStr.Length < 1)	//确保是格式串
				return null;
			string[] gridAry = gridStr.Split('|');
			return GridNoToPt_Ary1(gridAry);
		}
		//不考虑标记:只取出gridString中的坐标加以坐标存取
		protected Point[] GridNoToPt_Ary1(string[] grid_Ary)
		{
			if(grid_Ary.Length < 1)
				return null;
			int gridNo_Len = 0;
			Point[] gridNo_Ary = new Point[grid_Ary.Length];
			for(int i = 0; i < grid_Ary.Length; i ++)
			{
				// One point per entry, so the result has the same length as grid_Ary.
				gridNo_Ary[gridNo_Len ++] = GridNoToPt(grid_Ary[i]);
			}
			if(gridNo_Ary.Length < 1)
				return null;
			return gridNo_Ary;
		}
		//根据网格编号获取网格的左下点
		protected Point GetGrid_LD(Point pt)
		{
			// The Point overloads return cell corners in grid units, with no scaling or inset,
			// unlike the string versions.
			Point gridNo = pt;
			return gridNo;
		}
		//根据网格编号获取网格的右下点
		protected Point GetGrid_RD(Point pt)
		{
			Point gridNo = pt;
			gridNo.X += 1;
			return gridNo;
		}
		//根据网格编号获取网格的左上点
		protected Point GetGrid_LT(Point pt)
		{
			Point gridNo = pt;
			gridNo.Y += 1;
			return gridNo;
		}
		//根据网格编号获取网格的右上点
		protected Point GetGrid_RT(Point pt)
		{
			Point gridNo = pt;
			gridNo.X += 1;
			gridNo.Y += 1;
			return gridNo;
		}
		//截取pt串中的前lstLen个元素
		protected Point[] CompressPtLst(Point[] ptLst, int lstLen)
		{
			// Returns null for a zero length, which callers treat as empty.
			if(ptLst.Length < 1 || lstLen < 1)
				return null;
			Point[] pt_Tmp = new Point[lstLen];
			for(int i = 0; i < pt_Tmp.Length; i ++)
				pt_Tmp[i] = ptLst[i];
			return pt_Tmp;
		}
	}
}
