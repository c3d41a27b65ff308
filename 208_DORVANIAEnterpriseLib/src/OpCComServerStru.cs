/*
 * Request objects that turn their settings into a flat ArrayList of values for a server call. Most
 * do this through ClassToXML, which also writes the repeat counts of variable-length runs into the
 * ushort array loop, at the shared cursor index. Callers fill an object through its properties,
 * then pass the same fieldValues, loop and index to ClassToXML. Nested objects, such as the layer
 * information in OpCAddLayerInfo, append to the same list and cursor in turn. The order of the Add
 * calls is the list layout, so reordering any of them changes what follows in the list.
 * OpCAppendOperResult is the one class that reads back: it takes a feature ID from the
 * enumerator's current item.
 */
using System;
using System.Collections;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// Holds one instance of every selector type plus SelectType and a start offset, so a caller
	/// can fill whichever selector it needs without allocating it first.
	/// </summary>
	public class OpCGetOnePage:IXMLSerializable
	{
		private long					layerIndex;
		private long					startIndex;
		private QueryTypeEnum			selectType;
		private	OpCPointSelectClass		pntSelect;
		private OpCLineSelectClass		lineSelect;
		private	OpCRectangleSelectClass	recSelect;
		private	OpCPolygonSelectClass	polygonSelcet;
		private	OpCCircleSelectClass	circleSelect;
		private	OpCAttSelectStru		attSelect;
		private	OpCPointWithAttSelectStru	pntWithAttSelect;
		private	OpCRectWithAttSelectStru	rectWintAttSelect;
		private	OpCPolygonWithAttSelectStru	polygonWithAttSelect;
		private	OpCCircleWithAttSelectStru	circleWithAttSelect;
	
		/// <summary>
		/// Every selector is created here, so the getters never return null unless a caller assigns
		/// null; SelectType starts at SelectByNone and StartIndex at zero.
		/// </summary>
		public OpCGetOnePage ()
		{
			pntSelect			=	new OpCPointSelectClass();
			lineSelect			=	new OpCLineSelectClass();
			recSelect			=	new OpCRectangleSelectClass();
			polygonSelcet		=	new OpCPolygonSelectClass();
			circleSelect		=	new OpCCircleSelectClass();
			attSelect			=	new OpCAttSelectStru();
			pntWithAttSelect	=	new OpCPointWithAttSelectStru();
			rectWintAttSelect	=	new OpCRectWithAttSelectStru();
			polygonWithAttSelect=	new OpCPolygonWithAttSelectStru();
			circleWithAttSelect	=	new OpCCircleWithAttSelectStru();
			selectType			=	QueryTypeEnum.SelectByNone;
		}

		
		public long LayerIndex
		{		
			set { layerIndex = value;}
		}
		public long StartIndex
		{
			get{ return startIndex;}
			set { startIndex = value;}
		}		
		public OpCPointSelectClass PntSelect
		{
			get { return pntSelect;}
			set { pntSelect = value;}
		}
		public OpCLineSelectClass LineSelect
		{
			get { return lineSelect;}
			set { lineSelect = value;}
		}
		public OpCRectangleSelectClass RecSelect
		{
			get { return recSelect;}
			set { recSelect = value;}
		}
		public OpCPolygonSelectClass PolygonSelcet
		{
			get { return polygonSelcet;}
			set { polygonSelcet = value;}
		}
		public OpCCircleSelectClass CircleSelect
		{
			get { return circleSelect;}
			set { circleSelect = value;}
		}
		public OpCAttSelectStru AttSelect
		{
			get { return attSelect;}
			set { attSelect = value;}
		}
		public OpCPointWithAttSelectStru PntWithAttSelect
		{
			get { return pntWithAttSelect;}
			set { pntWithAttSelect = value;}
		}
		public OpCRectWithAttSelectStru RectWintAttSelect
		{
			get { return rectWintAttSelect;}
			set { rectWintAttSelect = value;}
		}
		public OpCPolygonWithAttSelectStru PolygonWithAttSelect
		{
			get { return polygonWithAttSelect;}
			set { polygonWithAttSelect = value;}
		}
		public OpCCircleWithAttSelectStru CircleWithAttSelect
		{
			get { return circleWithAttSelect;}
			set { circleWithAttSelect = value;}
		}
		public QueryTypeEnum SelectType
		{
			 get{ return selectType;}
			set { selectType = value;}
		}

		public void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{			
		}			
		public void XMLToClass(IEnumerator myEnumerator)
		{				
		}		
	}	
	/// <summary>
	/// Sends only the map ID; MapID has no getter, so ClassToXML is the one place the value is read
	/// back.
	/// </summary>
	public class OpCGetGDBInfo:IXMLSerializable
	{
		private long		mapID;
		public long MapID
		{
			set{ mapID=value;}
		}		
		public void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{	
			fieldValues.Add(mapID);
		}				
			
		public void XMLToClass(IEnumerator myEnumerator)
		{			
		}		
	}
	/// <summary>
	/// Writes mapID, dataSource, userName and password in that order; userName and password are
	/// public fields with no property wrapper, and a null string is added to the list as null.
	/// </summary>
	public class OpCGetGDBName:IXMLSerializable
	{	
		private long		mapID;		   
		private string dataSource;		  
		public string userName;
		public string password;

		public	long	MapID
		{
			set{mapID=value;}
		}
		public	string		DataSource
		{
			get { return dataSource;}
			set { dataSource = value;}
		}
		
		public void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(mapID);			
			fieldValues.Add(dataSource);	
			fieldValues.Add(userName);	
			fieldValues.Add(password);
		}
		public void XMLToClass(IEnumerator myEnumerator)
		{			
		}		
	}
	/// <summary>
	/// Extends the map/source/credentials prefix with gdbName and the layer type; layerType is
	/// declared at the end of the class and defaults to FeatureClass.
	/// </summary>
	public class OpCGetGDBLayerInfo:IXMLSerializable
	{
		private	long		mapID;
		private string		dataSource;		 
		private string		gdbName;		 
		public string userName;
		public string password;

		public	LayerTypeEnum LayerType
		{
			get{ return layerType;}
			set{ layerType=value;}
		}


		public	long		MapID
		{
			set{mapID=value;}
		}
		public	string		DataSource
		{
			get { return dataSource;}
			set { dataSource = value;}
		}
		public string		GDBName		
		{
			get { return gdbName;}
			set { gdbName = value;}
		}
	
		public void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(mapID);
			fieldValues.Add(dataSource);		
			fieldValues.Add(gdbName);
			fieldValues.Add(userName);	
			fieldValues.Add(password);
			// The enum goes into the list as the int returned by GetHashCode, not as an enum
			// object.
			fieldValues.Add(layerType.GetHashCode());
		}
		public void XMLToClass(IEnumerator myEnumerator)
		{			
		}
		private	LayerTypeEnum  layerType=LayerTypeEnum.FeatureClass;
	}
	//提取【用于输入属性值的添加操作函数】的参数
	public class OpCAddLayerInfo:IXMLSerializable
	{
		private long					mapID;
		private string					dbName		;	
		private string					userName	;	
		private string					passWord	;	
		private string					gdbName		;	
		private long					layerIndex	;
		private OpCLayerInformation		layerInformation;
		public long MapID
		{
			set{ mapID = value;}
		}
		public string DBName
		{
			get{ return dbName;}
			set{ dbName = value;}
		}
		public string UserName
		{
			get{ return userName;}
			set{ userName = value;}
		}
		public string PassWord
		{
			get{ return passWord;}
			set{ passWord = value;}
		}
		public string GDBName
		{
			get{ return gdbName;}
			set{ gdbName = value;}
		}
		public long LayerIndex
		{
			get{ return layerIndex;}
			set{ layerIndex = value;}
		}
		public OpCLayerInformation LayerInformation
		{
			get{ return layerInformation;}
			set{ layerInformation = value;}
		}

		/// <summary>
		/// Writes this object's six scalar fields first, then the layer information appended
		/// directly after them in the same list.
		/// </summary>
		public void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(mapID);
			fieldValues.Add(dbName);
			fieldValues.Add(userName);
			fieldValues.Add(passWord);
			fieldValues.Add(gdbName);
			fieldValues.Add(layerIndex);
			// layerInformation is never created in this class, so LayerInformation must be
			// assigned before serializing, or this call throws NullReferenceException; it shares
			// loop and index, so any counts it records land after those of earlier writers.
			layerInformation.ClassToXML(ref fieldValues,ref loop,ref index);
		}
			
		public void XMLToClass(IEnumerator myEnumerator)
		{			
		}		
	}
	//提取
	public class OpCAppendAPoint:IXMLSerializable
	{
		private long			layerIndex;
		private int				propertyNumber;
		private string[]        propertyValues;
		private OpCPoint2D      thePoint;
		private	int				picType;
		private	float			picHeight;
		private	float			picWidth;
		private	int				picColor;
		private float			picAngle;
		private long            mapID;

		public float PicAngle
		{
			get { return picAngle;}
			set { picAngle = value;}
		}

		public	long	MapID
		{
			set{ mapID=value;}
		}

		/// <summary>
		/// Defaults give a 1 by 1 symbol of type 0 and colour 0 with no property values; thePoint
		/// is created here, so ThePoint is usable without assignment.
		/// </summary>
		public OpCAppendAPoint()
		{
			propertyValues	= null;
			thePoint	    = new OpCPoint2D();
			PicType			=0;
			PicHeight		=1;
			PicWidth		=1;
			PicColor		=0;
			picAngle        = 0;
		}

		/// <summary>
		/// The symbol setters here keep the previous value when given a negative one and accept
		/// zero; for example, PicHeight = -2 leaves the height at 1.
		/// </summary>
		public int PicType
		{
			get { return picType;}
			set { if (Convert.ToInt32(value) >= 0) picType = value;}
		}
		public float PicHeight
		{
			get { return picHeight; }
			set { if (Convert.ToSingle(value) >= 0) picHeight = value;}
		}
		public float PicWidth
		{
			get {return picWidth;}
			set { if (Convert.ToSingle(value) >= 0) picWidth = value;}
		}
		public int PicColor
		{
			get { return picColor;}
			set {if (Convert.ToInt32(value) >= 0) picColor = value;}
		}
		public long LayerIndex
		{
			get { return layerIndex;}
			set { layerIndex = value;}
		}
		public int PropertyNumber
		{
			get { return propertyNumber;}
			set { propertyNumber = value;}
		}
		public string[] PropertyValues
		{
			get { return propertyValues;}
			set { propertyValues = value;}
		}
		public OpCPoint2D ThePoint
		{
			get { return thePoint;}
			set { thePoint = value;}
		}

		/// <summary>
		/// List layout: layerIndex, propertyNumber, each property string, X, Y, picType, picWidth,
		/// picHeight, picColor, picAngle, mapID; width comes before height, unlike the
		/// constructor's order.
		/// </summary>
		public void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.layerIndex);
			fieldValues.Add(this.propertyNumber);
			// A null propertyValues adds no strings, but propertyNumber is still written as set,
			// so the caller must keep PropertyNumber equal to the array length for the count to
			// match the entries.
			if(propertyValues!=null)
			{	foreach(string p in propertyValues)
				{
					fieldValues.Add(p);
				}
			}
			fieldValues.Add(this.thePoint.X);
			fieldValues.Add(this.thePoint.Y);
			fieldValues.Add(this.picType);
			fieldValues.Add(this.picWidth);
			fieldValues.Add(this.picHeight);
			fieldValues.Add(this.picColor);
			fieldValues.Add(this.picAngle);
			fieldValues.Add(mapID);

			// Records the property count in the next loop slot and advances index by one, so loop
			// holds this object's repeat count at the position where it was called.
			loop[index++]=(ushort)this.propertyNumber;
		}			
			
		public void XMLToClass(IEnumerator myEnumerator)
		{			
		}		
	}
	/// <summary>
	/// theArc is not created in the constructor, so TheArc must be assigned before ClassToXML or
	/// the PointNumber read throws.
	/// </summary>
	public class OpCAppendAArcLine:IXMLSerializable
	{
		private long			layerIndex;
		private int				propertyNumber;
		private string[]        propertyValues;
		private OpCLine			theArc;
		private	int				lineType;
		private float			penWidth;
		private	int				lineColor;
		private	float			lineRateX;
		private	float			lineRateY;
		private long			mapID;
		public	long	MapID
		{
			set{ mapID=value;}
		}
		public OpCAppendAArcLine()
		{
			lineType		=0;
			penWidth		=0;
			lineColor		=0;
			lineRateX		=1;
			lineRateY		=1;
		}
		/// <summary>
		/// These setters accept only values above zero; once LineType is 2, it cannot be set back
		/// to 0, because 0 is ignored.
		/// </summary>
		public int LineType
		{
			get { return lineType;}
			set { if(Convert.ToInt32(value)>0) lineType = value;}
		}
		public float PenWidth
		{
			get { return penWidth;}
			set { if (Convert.ToSingle(value)>0)  penWidth = value;}
		}
		public int LineColor
		{
			get { return lineColor;}
			set { if (Convert.ToInt32(value)>0) lineColor = value;}
		}
		public float LineRateX
		{
			get { return lineRateX;}
			set { lineRateX = value;}
		}
		public float LineRateY
		{
			get { return lineRateY;}
			set { lineRateY = value;}
		}
		
		public long LayerIndex
		{
			get { return layerIndex;}
			set { layerIndex = value;}
		}
		public int PropertyNumber
		{
			get { return propertyNumber;}
			set{ propertyNumber = value;}
		}
		public string[] PropertyValues
		{
			get { return propertyValues;}
			set { propertyValues = value;}
		}
		public OpCLine TheArc
		{
			get { return theArc;}
			set { theArc = value;}
		}
		
		public void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.layerIndex);
			fieldValues.Add(this.propertyNumber);
			if(propertyValues!=null)
			{	
				foreach(string p in propertyValues)
				{
					fieldValues.Add(p);
				}
			}			
			// The point count is written as PointNumber reports it, followed by one X,Y pair per
			// element of ThePoints; a null ThePoints writes the count with no pairs after it.
			fieldValues.Add(this.theArc.PointNumber);
			if(this.theArc.ThePoints!=null)
			{
				foreach(OpCPoint2D q in this.theArc.ThePoints)
				{
					fieldValues.Add(q.X);
					fieldValues.Add(q.Y);
				}
			}

			fieldValues.Add(this.lineType);
			fieldValues.Add(this.penWidth);
			fieldValues.Add(this.lineColor);
			fieldValues.Add(this.lineRateX);
			fieldValues.Add(this.lineRateY);
			fieldValues.Add(this.mapID);
		
			// Two loop slots are filled in order, property count then point count; for 3
			// properties and 5 points, loop receives 3 and 5 and index advances by 2.
			loop[index++]=(ushort)this.propertyNumber;
			loop[index++]=(ushort)this.theArc.PointNumber;
		}			
			
		public void XMLToClass(IEnumerator myEnumerator)
		{			
		}		
	}
	/// <summary>
	/// theRegion is not created in the constructor, so TheRegion must be assigned before
	/// ClassToXML; the symbol setters below accept only values above zero.
	/// </summary>
	public class OpCAppendARegion:IXMLSerializable
	{
		
		private long			        layerIndex;
		private int				        propertyNumber;
		private string[]                propertyValues;
		private OpCRegion		        theRegion;
		private	int				        regionPic;
		private	int				        regionColor;
		private	float		            picHeight;
		private	float			        picWidth;
		private	int				        picColor;
		private float			        picAngle;
		private long                    mapID;

		public float PicAngle
		{
			get { return picAngle;}
			set { picAngle = value;}
		}

		public	long	MapID
		{
			set{ mapID=value;}
		}
		public OpCAppendARegion()
		{
			regionPic		= 0;
			regionColor		= 0;
			picHeight		= 0;
			picWidth		= 0;
			picColor		= 0;
			picAngle        = 0;
		}
		public int RegioniPic
		{
			get { return regionPic;}
			set { if(Convert.ToInt32(value)>0) regionPic = value;}
		}
		public int RegionColor
		{
			get { return regionColor;}
			set { if(Convert.ToInt32(value)>0) regionColor = value;}
		}
		public float PicHeight
		{
			get { return picHeight;}
			set { if(Convert.ToSingle(value)>0) picHeight = value;}
		}
		public float PicWidth
		{
			get { return picWidth;}
			set { if(Convert.ToSingle(value)>0) picWidth = value;}
		}
		public int PicColor
		{
			get { return picColor;}
			set { if(Convert.ToInt32(value)>0) picColor = value;}
		}
		
		public long LayerIndex
		{
			get { return layerIndex;}
			set { layerIndex = value;}
		}
		public int PropertyNumber
		{
			get { return propertyNumber;}
			set { propertyNumber = value;}
		}
		public string[] PropertyValues
		{
			get { return propertyValues;}
			set { propertyValues = value;}
		}
		public OpCRegion TheRegion
		{
			get { return theRegion;}
			set { theRegion = value;}
		}
		
		public void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.layerIndex);
			fieldValues.Add(this.propertyNumber);
			if(propertyValues!=null)
			{	
				foreach(string p in propertyValues)
				{
					fieldValues.Add(p);
				}
			}
			// Each of the region's lines is written as its point count followed by its X,Y pairs;
			// the loop runs to LineNumber, so TheLines must hold at least that many entries or
			// indexing throws.
			fieldValues.Add(this.theRegion.LineNumber);
			for(int i=0;i<this.theRegion.LineNumber;i++)
			{
				fieldValues.Add(this.theRegion.TheLines[i].PointNumber);
				if(this.theRegion.TheLines[i].ThePoints!=null)
				{
					foreach(OpCPoint2D q in this.theRegion.TheLines[i].ThePoints)
					{
						fieldValues.Add(q.X);
						fieldValues.Add(q.Y);
					}
				}
			}
			// After the lines come the annulus count and one point count per annulus;
			// AnnulusPointNum must have at least AnnulusNum entries.
			fieldValues.Add(this.theRegion.AnnulusNum);
			for(int i=0;i<this.theRegion.AnnulusNum;i++)
			{				
				fieldValues.Add(this.theRegion.AnnulusPointNum[i]);
			}
			fieldValues.Add(this.regionPic);
			fieldValues.Add(this.regionColor);	
			fieldValues.Add(this.picHeight);
			fieldValues.Add(this.picWidth);
			fieldValues.Add(this.picColor);
			fieldValues.Add(this.picAngle);		
			fieldValues.Add(mapID);
			
			// For 2 properties, two lines of 5 and 4 points, and 1 annulus, loop receives 2, 2, 5,
			// 4, 1 and index advances by 5, one slot per line plus three fixed slots.
			loop[index++]=(ushort)this.propertyNumber;
			loop[index++]=this.theRegion.LineNumber;
			for(int i=0;i<this.theRegion.LineNumber;i++)
			{	
				loop[index++]=(ushort)this.theRegion.TheLines[i].PointNumber;                 
			}
			loop[index++]=(ushort)this.theRegion.AnnulusNum;
		}			
			
		public void XMLToClass(IEnumerator myEnumerator)
		{			
		}		
		
	}

	/// <summary>
	/// Holds the result of an append call; FeatureID is read-only and is filled only by XMLToClass.
	/// </summary>
	public class OpCAppendOperResult:IXMLSerializable
	{
		private long featureID;

		public long FeatureID
		{
			get { return featureID;}
		}

		public void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{			
		}			
		public void XMLToClass(IEnumerator myEnumerator)
		{			
			// Reads the enumerator's current item without calling MoveNext first, so the caller
			// must already have moved onto the ID; a non-numeric item makes Convert throw.
			this.featureID=Convert.ToInt64(myEnumerator.Current);		
		}		
	}


	/// <summary>
	/// Serializes as layerIndex, featureID, fieldNumber, each new value string, then mapID;
	/// FieldNumber is written as set, not taken from the array length.
	/// </summary>
	public class OpCUpdateFeatureAttribute:IXMLSerializable
	{
		private long		layerIndex;
		private long		featureID;

		private int			fieldNumber;
		private string[]    newFieldValues;
		private long        mapID;

		public	long	MapID
		{
			set{ mapID=value;}
		}
		public long LayerIndex
		{
			get { return layerIndex;}
			set { layerIndex = value;}
		}
		public long FeatureID
		{
			get { return featureID;}
			set { featureID = value;}
		}
		public int FieldNumber
		{
			get { return fieldNumber;}
			set { fieldNumber = value;}
		}
		public string[] NewFieldValues
		{
			get { return newFieldValues;}
			set { newFieldValues = value;}
		}

		public void ClassToXML(ref ArrayList fieldValues,ref ushort[] loop,ref ushort index)
		{
			fieldValues.Add(this.layerIndex);
			fieldValues.Add(this.featureID);			
			fieldValues.Add(this.fieldNumber);
			if(newFieldValues!=null)
			{	
				foreach(string p in newFieldValues)
				{
					fieldValues.Add(p);
				}
			}
			// Stores the field count at loop[index] but leaves index unchanged, unlike the append
			// classes, which advance it.
			loop[index]=(ushort)this.fieldNumber;
			fieldValues.Add(mapID);
		}			
		
		public void XMLToClass(IEnumerator myEnumerator)
		{			
		}		
	}
}
