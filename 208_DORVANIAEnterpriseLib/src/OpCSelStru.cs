/*
 * Spatial query requests for a rectangle, a circle or a polygon, with a variant of each that adds
 * a query string, plus the parsed reply. Each request writes layer, geometry, map ID, page index,
 * page size and an intersect flag into the flat list, and the variants call the base writer and
 * then append their question. OpCSelectResult reads a reply from an enumerator: layer count and
 * total first, then for each layer its index, record count, field count, feature IDs, field names
 * and one row of values per feature. Each value is read as Current and then MoveNext is called, so
 * the enumerator must start on the first value.
 */
using System;
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// Rectangle query; the constructor sets an all-zero rectangle and zero layer and map,
	/// pageIndex starts at 0 and recordCountOfPage defaults to 30 per page.
	/// </summary>
	public class OpCRectangleSelectClass:IXMLSerializable
	{			
		private long	    layerIndex;
		private OpCRect		rectangleArea;	
		private long        mapID;
        private long pageIndex;
        public int recordCountOfPage = 30;
        private bool bInterSectFlg;

        public bool InterSectFlg
        {
            get { return bInterSectFlg; }
            set { bInterSectFlg = value; }
        }

        public long PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }

        public long MapID
        {
            get { return mapID; }
            set { mapID = value; }
        }

		public	OpCRectangleSelectClass()
		{
			layerIndex = 0;
            rectangleArea =new OpCRect (0,0,0,0);
            mapID = 0;			
		}
		
		public long LayerIndex
		{
			get { return layerIndex;}
			set { layerIndex = value;}
		}
		public OpCRect RectangleArea
		{
			get { return rectangleArea;}
			set { rectangleArea = value;}
		}
		
		/// <summary>
		/// Layout: layerIndex, XMin, YMin, XMax, YMax, mapID, pageIndex, recordCountOfPage, then
		/// the intersect flag; loop and index are not touched.
		/// </summary>
		public virtual void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{			
			fieldValues.Add(layerIndex);
			fieldValues.Add(rectangleArea.XMin);
			fieldValues.Add(rectangleArea.YMin);
			fieldValues.Add(rectangleArea.XMax);
			fieldValues.Add(rectangleArea.YMax);	
			fieldValues.Add(mapID);
            fieldValues.Add(pageIndex);
            fieldValues.Add(recordCountOfPage);

            //bool值在序列化的时候取反以后再False=0 or True=1
            int flag = bInterSectFlg ? (int)(0) : (int)(1);
            fieldValues.Add(flag);

		}
			
		public virtual void XMLToClass(IEnumerator myEnumerator)
		{			
		}		
	}
	/// <summary>
	/// Circle query centred on a point created at (0, 0) with zero radius; paging fields match the
	/// rectangle query.
	/// </summary>
	public class OpCCircleSelectClass:IXMLSerializable
	{
		private long     layerIndex;
		private OpCPoint2D  center;
		private Double		radius;
		private long       mapID;
        private long pageIndex;
        public int recordCountOfPage = 30;
        private bool bInterSectFlg;

        public bool InterSectFlg
        {
            get { return bInterSectFlg; }
            set { bInterSectFlg = value; }
        }

        public long PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }

  	    public OpCCircleSelectClass()
		{
			layerIndex	= 0;
			center		= new OpCPoint2D(0, 0);
			radius		= 0;
			mapID		= 0;
            pageIndex = 0;
		}

		public long LayerIndex
		{
			get { return layerIndex;}
			set { layerIndex = value;}
		}
		public OpCPoint2D Center
		{
			get { return center;}
			set { center = value;}
		}
		public double Radius
		{
			get { return radius;}
			set { radius = value;}
		}
		public long MapID
		{
			get { return mapID;}
			set { mapID = value;}
		}
		
		/// <summary>
		/// Layout: layerIndex, center X, center Y, radius, mapID, pageIndex, recordCountOfPage,
		/// flag; loop and index are not touched.
		/// </summary>
		public virtual void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{			
			fieldValues.Add(this.layerIndex);			
			fieldValues.Add(this.center.X);
			fieldValues.Add(this.center.Y);
			fieldValues.Add(this.radius);
			fieldValues.Add(this.mapID);
            fieldValues.Add(this.pageIndex) ;
            fieldValues.Add(this.recordCountOfPage);
            // Here true is written as 1 and false as 0, the opposite of the rectangle query's
            // encoding, so the same InterSectFlg gives different numbers in the two classes.
            int flag = bInterSectFlg ? (int)(1) : (int)(0);
            fieldValues.Add(flag);
		}
			
		public virtual void XMLToClass(IEnumerator myEnumerator)
		{			
		}		
	}

	/// <summary>
	/// pointNum and polygon both start null while polygonNum is 1, so PointNum must be set before
	/// ClassToXML, or summing the point counts throws.
	/// </summary>
	public class OpCPolygonSelectClass:IXMLSerializable
	{
		private long         layerIndex;
		private int         polygonNum;   //多边形个数
		private int[]       pointNum;     //每个多边形点的个数
		private OpCPoint2D[]   polygon;      //存放每个多边形的所有点
		private long          mapID;
        private long pageIndex;
        public int recordCountOfPage = 30;
        private bool bInterSectFlg;

        public bool InterSectFlg
        {
            get { return bInterSectFlg; }
            set { bInterSectFlg = value; }
        }

        public long PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }

  	    public OpCPolygonSelectClass()
		{
			polygonNum	=1;
			layerIndex	= 0;
			mapID		= 0;
		}

		public long MapID
		{
			get { return mapID;}
			set { mapID = value;}
		}
		public long LayerIndex
		{
			get { return layerIndex;}
			set { layerIndex = value;}
		}
		public int PolygonNum
		{
			get { return polygonNum;}
			set { polygonNum = value;}
		}
		public int[] PointNum
		{
			get { return pointNum;}
			set { pointNum = value;}
		}
		public OpCPoint2D[] Polygon
		{
			get { return polygon;}
			set { polygon = value;}
		}
				
		/// <summary>
		/// Writes layerIndex, polygonNum, each point count as a ushort and all X,Y pairs, then
		/// mapID, pageIndex, page size and flag; the loop slots are filled before the trailing
		/// fields.
		/// </summary>
		public virtual void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{			
			fieldValues.Add(layerIndex);
			fieldValues.Add(polygonNum);	
			if(pointNum!=null)
			{
				if(pointNum.Length>0)
				{
					foreach(int p in pointNum)
					{
						// The count is cast to ushort without a check, so 70000 becomes 4464.
						ushort fff=(ushort)p;
						fieldValues.Add(fff);
					}
				}
			}
			if(this.polygonNum>0)
			{
				if(polygon!=null)
				{
					foreach(OpCPoint2D q in  polygon)
					{
						fieldValues.Add(q.X);
						fieldValues.Add(q.Y);
					}
				}
			}
			// loop receives the polygon count, then the total number of points over the first
			// polygonNum entries of pointNum; for counts {4, 5}, it receives 2 and then 9.
			loop[index++]=(ushort)polygonNum;	
			int total=0;
			for(int i=0;i<polygonNum;i++)
			{
				total+=this.pointNum[i];
			}
			loop[index++]=(ushort)total;

			fieldValues.Add(mapID);
            fieldValues.Add(this.pageIndex);
            fieldValues.Add(this.recordCountOfPage);
            int flag = bInterSectFlg ? (int)(1) : (int)(0);
            fieldValues.Add(flag);
		}			
		public virtual void XMLToClass(IEnumerator myEnumerator)
		{			
		}		
	}

	/// <summary>
	/// Adds a question string after all of the circle query's fields.
	/// </summary>
	public class OpCCircleWithAttSelectStru:OpCCircleSelectClass
	{
		private string question;	
		public string Question
		{
			get { return question;}
			set { question = value;}
		}
		public override void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{			
			base.ClassToXML(ref fieldValues,ref loop,ref index);
			fieldValues.Add(this.question);
		}
		public override void XMLToClass(IEnumerator myEnumerator)
		{			
		}
	}
	/// <summary>
	/// Adds the question after the polygon query's trailing fields, after the loop slots have
	/// already been written.
	/// </summary>
	public class OpCPolygonWithAttSelectStru:OpCPolygonSelectClass
	{
		private string question;
		public string Question
		{
			get { return question;}
			set { question = value;}
		}
		public override void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{
			base.ClassToXML(ref fieldValues,ref loop,ref index);					
			fieldValues.Add(question);
		}
		public override void XMLToClass(IEnumerator myEnumerator)
		{			
		}
	}
	/// <summary>
	/// Adds the question after the rectangle query's inverted intersect flag.
	/// </summary>
	public class OpCRectWithAttSelectStru:OpCRectangleSelectClass
	{
		
		private string question;
		public string Question
		{
			get{return question;}
			set{question = value;}
		}
		public override void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{			
			base.ClassToXML(ref fieldValues,ref loop,ref index);
			fieldValues.Add(this.question);		
		}
		public override void XMLToClass(IEnumerator myEnumerator)
		{			
		}
	}

    /// <summary>
    /// 每层选中FeatureID存放类
    /// </summary>
    public class OpCLayerSelectResult
    {
        //layerIndex
        private long layerIndex;
        /// <summary>
        /// The arrays start empty rather than null, so a reader can loop over them before
        /// XMLToClass assigns real data.
        /// </summary>
        private long[] featureIDs = new long[0];
        //个数
        private int count;

        private string[] fieldNames = new string[0];
        private int fieldNumber;
        private int[] fieldType = new int[0];
        private ArrayList[] propertyValues = new ArrayList[0];

        public long LayerIndex
        {
            get { return layerIndex; }
            set { layerIndex = value; }
        }

        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        public int FieldNumber
        {
            get { return fieldNumber; }
            set { fieldNumber = value; }
        }

        public int[] FieldType
        {
            get { return fieldType; }
            set { fieldType = value; }
        }

        public long[] FeatureIDs
        {
            get { return featureIDs; }
            set { featureIDs = value; }
        }

        public string[] FieldNames
        {
            get { return fieldNames; }
            set { fieldNames = value; }
        }

        public ArrayList[] PropertyValues
        {
            get { return propertyValues; }
            set { propertyValues = value; }
        }
    }

    public class OpCSelectResult : IXMLSerializable
    {
        private short layerCount;
        private long totalCount;

        private long showCount;

        private long[] layerRecordCount;
        public long[] LayerRecordCount
        {
            get { return layerRecordCount; }
            set { layerRecordCount = value; }
        }
        
        
      

        private OpCLayerSelectResult[] layerSelectResults;

        /// <summary>
        /// The default constructor leaves layerSelectResults null; XMLToClass allocates it.
        /// </summary>
        public OpCSelectResult()
        {
            layerCount = 0;
            totalCount = 0;
        }

        /// <summary>
        /// Allocates one null slot per layer, but leaves layerCount at zero.
        /// </summary>
        public OpCSelectResult(int layercount)
        {
            this.layerSelectResults = new OpCLayerSelectResult[layercount];
        }

        public long TotalCount
        {
            get { return totalCount; }
            set { totalCount = value; }
        }
        public long ShowCount
        {
            get { return showCount; }
            set { showCount = value; }
        }

        public short LayerCount
        {
            get { return layerCount; }
            set { layerCount = value; }
        }

        public OpCLayerSelectResult[] LayerSelectResults
        {
            get { return layerSelectResults; }
            set { layerSelectResults = value; }
        }

        #region IXMLSerializable 成员

        public void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
            
        }

        /// <summary>
        /// For example, the items 1, 3, 7, 2, 2, id1, id2, nameA, nameB, a1, b1, a2, b2 give one
        /// layer with index 7, IDs id1 and id2, and two rows of two values.
        /// </summary>
        public void XMLToClass(System.Collections.IEnumerator myEnumerator)
        {
            //自动装载结构
            //读取参数
            this.layerCount = Convert.ToInt16(myEnumerator.Current); myEnumerator.MoveNext();
            this.totalCount = Convert.ToInt64(myEnumerator.Current); myEnumerator.MoveNext();

            this.layerSelectResults = new OpCLayerSelectResult[this.layerCount];

            for (short i = 0; i < this.layerCount; i++)
            {
                this.layerSelectResults[i] = new OpCLayerSelectResult();

                //读取一个图层的属性
                this.layerSelectResults[i].LayerIndex = Convert.ToInt64(myEnumerator.Current); myEnumerator.MoveNext();
                // The record count passes through ToUInt16 and the field count through ToByte, so
                // a value above 65535 or above 255 throws OverflowException.
                this.layerSelectResults[i].Count = Convert.ToUInt16(myEnumerator.Current); myEnumerator.MoveNext();
                this.layerSelectResults[i].FieldNumber = Convert.ToByte(myEnumerator.Current); myEnumerator.MoveNext();

                //读取下一个图层的featureID
                long[] featureIDs = new long[this.layerSelectResults[i].Count];
                for (ushort j = 0; j < this.layerSelectResults[i].Count; j++)
                {
                    featureIDs[j] = Convert.ToInt64(myEnumerator.Current);
                    myEnumerator.MoveNext();
                }
                this.layerSelectResults[i].FeatureIDs = featureIDs;

                //读取字段名
                string[] fieldNames = new string[this.layerSelectResults[i].FieldNumber];
                for (int j = 0; j < this.layerSelectResults[i].FieldNumber; j++)
                {
                    fieldNames[j] = (string)myEnumerator.Current;
                    myEnumerator.MoveNext();
                }
                this.layerSelectResults[i].FieldNames = fieldNames;

                //读取具体属性值
                ArrayList[] fieldValues = new ArrayList[this.layerSelectResults[i].Count];
                for (ushort j = 0; j < this.layerSelectResults[i].Count; j++)
                {
                    try
                    {
                        fieldValues[j] = new ArrayList();
                        for (int k = 0; k < this.layerSelectResults[i].FieldNumber; k++)
                        {
                            try
                            {
                                // Both branches add the current item, so a null value keeps its
                                // place and row positions stay aligned with the field names.
                                if (myEnumerator.Current != null)
                                {
                                    fieldValues[j].Add(myEnumerator.Current);
                                }
                                else
                                {
                                    fieldValues[j].Add(null);
                                }
                                // An exception from reading or adding a value is caught and
                                // ignored, so that row ends up with fewer entries than
                                // FieldNumber.
                                myEnumerator.MoveNext();
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }

                }
                this.layerSelectResults[i].PropertyValues = fieldValues;
            }
        }

        #endregion
    }


}
