/*
 * Holds one feature's geometry as polygons (lines plus ring point counts), multi-part arc lines
 * and loose points. It converts this geometry to and from the flat value stream used by
 * IXMLSerializable. ClassToXML writes the three counts first, then polygons, arcs and points depth
 * first, recording every nested count in loop as it goes. XMLToClass walks an enumerator in the
 * same order and sizes each array from the count it has just read. A change to the layout on one
 * side must be mirrored on the other.
 */
using System;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// OpCFeatureGeometry。
	/// </summary>
	public class OpCFeatureGeometry : IXMLSerializable
	{
		//面个数
		private int polygonNumber;
		/// <summary>
		/// 面个数
		/// </summary>
		public int PolygonNumber 
		{
			get
			{
				return polygonNumber;
			}
			set
			{
				polygonNumber = value;
			}
		}
		//弧段个数
		private int arcNumber;
		/// <summary>
		/// 弧段个数
		/// </summary>
		public int ArcNumber	
		{
			get
			{
				return arcNumber;
			}
			set
			{
				arcNumber = value;
			}
		}
		//点的个数
		private int pointNumber;
		/// <summary>
		/// 点的个数
		/// </summary>
		public int PointNumber	
		{
			get
			{
				return pointNumber;
			}
			set
			{
				pointNumber = value;
			}
		}
		//OpCRegion面
		private OpCRegion[] polygons;
		/// <summary>
		/// OpCRegion面
		/// </summary>
		public OpCRegion[] Polygons	
		{
			get
			{
				return polygons;
			}
			set
			{
				polygons = value;
			}
		}
		//OpCMultiLine线
		private OpCMultiLine[] arcLines;
		/// <summary>
		/// OpCMultiLine线
		/// </summary>
		public OpCMultiLine[] ArcLines	
		{
			get
			{
				return arcLines;
			}
			set
			{
				arcLines = value;
			}
		}

		//点集
		private OpCPoint2D[] points;
		/// <summary>
		/// 点集
		/// </summary>
		public OpCPoint2D[] Points
		{
			get 
			{ 
				return points; 
			}
			set 
			{ 
				points = value; 
			} 
		}

		#region IXMLSerializable 成员
		/// <summary>
		/// 将object的内容封装到fieldValues,并更新loop(为序列化数组的长度)
		/// </summary>
		/// <param name="fieldValues"></param>
		/// <param name="loop"></param>
		/// <param name="index"></param>
		public void ClassToXML(ref System.Collections.ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{
			// These three counts decide whether each section below is written at all. The arrays
			// themselves are then iterated in full, so each array's length must match its count.
			fieldValues.Add(this.polygonNumber);
			fieldValues.Add(this.arcNumber);
			fieldValues.Add(this.pointNumber);
			//面第一
			loop[index++] = (ushort)this.polygonNumber;
			if(this.polygonNumber > 0 && this.polygons != null)
			{
				foreach(OpCRegion pLgn in this.Polygons)
				{
					loop[index++] = pLgn.LineNumber;
					fieldValues.Add(pLgn.LineNumber);//ok,1,2,3
					if(pLgn.TheLines != null)
					{
						foreach(OpCLine pLin in pLgn.TheLines)
						{
							// Point counts must stay within 0..65535: the loop slot takes a ushort
							// cast, and the reader converts the count with Convert.ToUInt16.
							loop[index++] = (ushort)pLin.PointNumber;
							fieldValues.Add(pLin.PointNumber);//1,2,3
							if(pLin.ThePoints != null)
							{
								foreach(OpCPoint2D pPt2d in pLin.ThePoints)
								{
									fieldValues.Add(pPt2d.X);//1,2,3
									fieldValues.Add(pPt2d.Y);//1,2,3
								}
							}
						}
					}

					// The ring count is written even when it is zero. It is followed by that many
					// ring point counts from AnnulusPointNum, which must then have at least
					// AnnulusNum entries.
					fieldValues.Add(pLgn.AnnulusNum);//0，AnnulusNum == 0
					int i = 0;
					for(i = 0; i < pLgn.AnnulusNum; i++)
					{
						fieldValues.Add(pLgn.AnnulusPointNum[i]);
					}
					loop[index++] = (ushort)pLgn.AnnulusNum;
				}
			}
			//线第二
			loop[index++] = (ushort)this.ArcNumber;
			if(this.arcNumber > 0 && this.arcLines != null)
			{
				foreach(OpCMultiLine pMll in this.ArcLines)
				{
					loop[index++] = pMll.LineNumber;
					fieldValues.Add(pMll.LineNumber);//1,2,3
					if(pMll.TheLines != null)
					{
						foreach(OpCLine pLin in pMll.TheLines)
						{
							loop[index++] = (ushort)pLin.PointNumber;
							fieldValues.Add(pLin.PointNumber);//1,2,3
							if(pLin.ThePoints != null)
							{
								foreach(OpCPoint2D pPt2d in pLin.ThePoints)
								{
									fieldValues.Add(pPt2d.X);//1,2,3
									fieldValues.Add(pPt2d.Y);//1,2,3
								}
							}
						}
					}
				}
			}
			//点集第三
			loop[index++] = (ushort)this.PointNumber;
			if(this.pointNumber > 0 && this.points != null)
			{
				foreach(OpCPoint2D pPt2d in this.Points)
				{
					fieldValues.Add(pPt2d.X);//1,2,3
					fieldValues.Add(pPt2d.Y);//1,2,3
				}
			}
		}

		/// <summary>
		/// 将object的内容反序列化到objects中
		/// </summary>
		/// <param name="myEnumerator"></param>
		public void XMLToClass(System.Collections.IEnumerator myEnumerator)
		{
			// Expects the enumerator to be positioned on the first value already. Each read takes
			// Current and then advances, which leaves Current on the next unread value for the
			// caller. Convert turns a null value into 0.
			this.polygonNumber	= Convert.ToInt32(myEnumerator.Current);myEnumerator.MoveNext();
			this.arcNumber		= Convert.ToInt32(myEnumerator.Current);myEnumerator.MoveNext();
			this.pointNumber	= Convert.ToInt32(myEnumerator.Current);myEnumerator.MoveNext();
			//polygons
			this.polygons = new OpCRegion[this.polygonNumber];
			for(int i = 0; i < this.polygonNumber; i++)
			{
				this.polygons[i] = new OpCRegion();
				//nLinesNum
				this.polygons[i].LineNumber = Convert.ToUInt16(myEnumerator.Current);myEnumerator.MoveNext();
				this.polygons[i].TheLines = new OpCLine[this.polygons[i].LineNumber];
				//TheLines
				for(int j = 0; j < this.polygons[i].LineNumber; j++)
				{
					this.polygons[i].TheLines[j] = new OpCLine();
					this.polygons[i].TheLines[j].PointNumber = Convert.ToUInt16(myEnumerator.Current);myEnumerator.MoveNext();
					this.polygons[i].TheLines[j].ThePoints = new OpCPoint2D[this.polygons[i].TheLines[j].PointNumber];
					for(int k = 0; k < this.polygons[i].TheLines[j].PointNumber; k++)
					{
						this.polygons[i].TheLines[j].ThePoints[k].X = Convert.ToDouble(myEnumerator.Current);myEnumerator.MoveNext();
						this.polygons[i].TheLines[j].ThePoints[k].Y = Convert.ToDouble(myEnumerator.Current);myEnumerator.MoveNext();
					}
				}
				//islands
				this.polygons[i].AnnulusNum = Convert.ToInt32(myEnumerator.Current);myEnumerator.MoveNext();
				// AnnulusPointNum is only allocated when the ring count is positive. With zero
				// rings it keeps whatever value the new OpCRegion holds.
				if(this.polygons[i].AnnulusNum > 0)
				{
					this.polygons[i].AnnulusPointNum = new int[this.polygons[i].AnnulusNum];
					for(int k = 0; k < this.polygons[i].AnnulusNum; k++)
					{
						this.polygons[i].AnnulusPointNum[k] = Convert.ToInt32(myEnumerator.Current);myEnumerator.MoveNext();
					}
				}
			}
			//做一个MoveNext权当更新《
			if(this.polygonNumber == 0)
				myEnumerator.MoveNext();
			//arclines
			this.arcLines = new OpCMultiLine[this.arcNumber];
			// When polygonNumber is 0, one value was skipped just above. So after an empty polygon
			// section, one value is not read as arc data; the same skip happens after an empty arc
			// section below.
			for(int i = 0; i < this.arcNumber; i++)
			{
				this.arcLines[i] = new OpCMultiLine();
				// Arc lines use the same line-count, point-count, X/Y layout as polygon lines,
				// with no ring block.
				this.arcLines[i].LineNumber = Convert.ToUInt16(myEnumerator.Current);myEnumerator.MoveNext();
				this.arcLines[i].TheLines = new OpCLine[this.arcLines[i].LineNumber];
				//TheLines
				for(int j = 0; j < this.arcLines[i].LineNumber; j++)
				{
					this.arcLines[i].TheLines[j] = new OpCLine();
					this.arcLines[i].TheLines[j].PointNumber = Convert.ToUInt16(myEnumerator.Current);myEnumerator.MoveNext();
					this.arcLines[i].TheLines[j].ThePoints = new OpCPoint2D[this.arcLines[i].TheLines[j].PointNumber];
					for(int k = 0; k < this.arcLines[i].TheLines[j].PointNumber; k++)
					{
						this.arcLines[i].TheLines[j].ThePoints[k].X = Convert.ToDouble(myEnumerator.Current);myEnumerator.MoveNext();
						this.arcLines[i].TheLines[j].ThePoints[k].Y = Convert.ToDouble(myEnumerator.Current);myEnumerator.MoveNext();
					}
				}
			}
			//做一个MoveNext权当更新《
			if(this.arcNumber == 0)
				myEnumerator.MoveNext();
			//points
			this.points = new OpCPoint2D[this.pointNumber];
			// Points follow the arcs directly as X,Y pairs: pointNumber 3 consumes six values.
			for(int k = 0; k < this.pointNumber; k++)
			{
				this.points[k].X = Convert.ToDouble(myEnumerator.Current);myEnumerator.MoveNext();
				this.points[k].Y = Convert.ToDouble(myEnumerator.Current);myEnumerator.MoveNext();
			}
		}

		#endregion
	}
}
