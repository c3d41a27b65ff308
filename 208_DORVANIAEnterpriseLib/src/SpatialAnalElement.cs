/*
 * Request records for spatial analysis (overlay, difference, polygon clipping, buffering) and the
 * result record a server returns. Each request flattens its fields into fieldValues in a fixed
 * order through ClassToXML. It embeds any OpCFeatureGeometry at its position by calling that
 * geometry's own ClassToXML with the shared fieldValues, loop and index. Variable-length parts
 * publish their sizes through loop, so the receiving side can walk the flat list.
 * OpCSpatialOperResult works the other way, reading four consecutive values from an enumerator
 * into fields the rest of the library can read.
 */
using System;
using System.Collections;
using System.Data.OracleClient;
using Microsoft.JScript;
using ICSharpCode.SharpZipLib.Zip;
namespace DORVANIA.EnterpriseLib
{
	#region  空间分析操作实体类
	[Serializable]
	public class OpCSpatialOverlay:IXMLSerializable
	{
		public OpCSpatialOverlay(){}
		private long	layerIndex1;
		private long	layerIndex2;
		private string  gdbDataSourceName1;
		private string	gdbName1;
		/// <summary>
		/// User names and passwords are public fields, not properties. Each pair is serialized
		/// right after its side's feature ID list.
		/// </summary>
		public  string  userName1;
		public  string  password1;		
		private string	featureIDSLst1;
		private string  gdbDataSourceName2;
		private string	gdbName2;	
		public  string  userName2;
		public  string  password2;		
		private string	featureIDSLst2;
		private short	overlayType;
		private string	overlayGDBName;
		private long	mapID;
		public  short	mapWidth=0;
		public  short	mapHeight=0;
		public  OpCRect	mapDisplayBound=new OpCRect(0,0,0,0);
		//超时设置
		private int waitTimeout=1800;
		public int WaitTimeout
		{
			get
			{
				return waitTimeout;
			}
			set
			{
				waitTimeout = value;
			}
		}
		//是否顺序操作
		private bool opBySequence=true;
		public bool OpBySequence
		{
			get
			{
				return opBySequence;
			}
			set
			{
				opBySequence = value;
			}
		}
		private	bool	rebuildFlag=true;	//是否重构缓冲区
        public bool RebuildFlag
        {
            get { return rebuildFlag; }
            set { rebuildFlag = value; }
        }
        #region property Set/Get
		public long MapID
		{
			set {mapID=value;}
		}
		public long LayerIndex1
		{
			get { return layerIndex1; }
			set { layerIndex1 = value; }
		}
		public long LayerIndex2
		{
			get { return layerIndex2; }
			set { layerIndex2 = value; }
        }
		public string GDBDataSourceName1
		{
			get { return gdbDataSourceName1; }
			set { gdbDataSourceName1 = value; }
		}
		public string GDBName1
		{
			get { return gdbName1; }
			set { gdbName1 = value; }
		}
		public string FeatureIDSLst1
		{
			get { return featureIDSLst1; }
			set { featureIDSLst1 = value; }
		}
		public string GDBDataSourceName2
		{
			get { return gdbDataSourceName2; }
			set { gdbDataSourceName2 = value; }
		}
		public string GDBName2
		{
			get { return gdbName2; }
			set { gdbName2 = value; }
		}
		public string FeatureIDSLst2
		{
			get { return featureIDSLst2; }
			set { featureIDSLst2 = value; }
		}
		public short OverlayType
		{
			get { return overlayType; }
			set { overlayType = value; }
		}
		public string OverlayGDBName
		{
			get { return overlayGDBName; }
			set { overlayGDBName = value; }
        }
        #endregion
        #region 设定距离容差
        /// <summary>
        /// Distance tolerance, default 0.1, serialized right after mapID.
        /// </summary>
        private double NearDis = 0.1;
        public void SetNearDis(double dis)
        {
        	NearDis = dis;
        }
        public double GetNearDis()
        {
        	return NearDis;
        }
        #endregion
        #region 图层类型
        private LayerTypeEnum layerType = LayerTypeEnum.FeatureClass;
        public LayerTypeEnum LayerType
        {
            get { return layerType; }
            set { layerType = value; }
        }
        #endregion

		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
		{
			// Sends twenty-five values. The layer indices for both sides come first. For each side
			// the order is data source, database name, feature ID list, user name, password, which
			// is not the order of declaration. Map, tolerance, display bounds, map size and flags
			// come last.
			fieldValues.Add(layerIndex1);
			fieldValues.Add(layerIndex2);
			fieldValues.Add(gdbDataSourceName1);
			fieldValues.Add(gdbName1);
			fieldValues.Add(featureIDSLst1);
			fieldValues.Add(userName1);
			fieldValues.Add(password1);
			fieldValues.Add(gdbDataSourceName2);
			fieldValues.Add(gdbName2);
			fieldValues.Add(featureIDSLst2);
			fieldValues.Add(userName2);
			fieldValues.Add(password2);
			fieldValues.Add(overlayType);
			fieldValues.Add(overlayGDBName);
			fieldValues.Add(mapID);
			fieldValues.Add(NearDis);
			fieldValues.Add(mapDisplayBound.XMin);
			fieldValues.Add(mapDisplayBound.YMin);
			fieldValues.Add(mapDisplayBound.XMax);
			fieldValues.Add(mapDisplayBound.YMax);
			fieldValues.Add(mapWidth);
			fieldValues.Add(mapHeight);
			// Flags become 1 or 0. The layer type is sent as its integer, which is what
			// Int32.GetHashCode returns for an int.
			fieldValues.Add(rebuildFlag ? 1 : 0);
			fieldValues.Add((OpBySequence ? 1 : 0));			
			fieldValues.Add(((int)layerType).GetHashCode());			
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}

	/// <summary>
	/// 空间要素叠加分析XML实体类
	/// </summary>
	[Serializable]
	public class OpCSpatialOverlayFClsAndGeom:IXMLSerializable
	{
		//图层序号
		private int	layerIndex=-1;


		#region 参与空间叠加分析的featureclass的相关属性
		//feature class所在的数据源名称
		private string DSName="MapGisLocal";
		//feature class所在的数据库名称
		private string gDBName="";
		//feature class数组，逗号相隔
		private string fLst="";				
		//数据库用户名
		private string UsrName="";
		//数据库密码
		private string Psw="";
		#endregion

		#region  参与空间叠加分析的Feature的几何部分
		//feature geometry对象
		private  OpCFeatureGeometry fObj=new OpCFeatureGeometry();
		#endregion

		#region  叠加分析结果库的相关属性
		//mapid
		private int mId;
		//结果输出featureclass名称
		private string	fClsName="mapgis";
		#endregion

		//两个Feature实例之间距离小于该值则认为是重复点
		private double dis=0;
		#region 是否重构缓冲区(废弃)
		/// <summary>
		/// rebuildFlag and opBySequence are still serialized, as 1 or 0, near the end of this
		/// record's list.
		/// </summary>
		private bool	rebuildFlag=true;	//是否重构缓冲区
		#endregion
		#region  是否顺序操作(废弃)
		private bool	opBySequence=true;
		#endregion
		//超时设置
		#region 超时设置(废弃)
		private int waitTimeout=1800;
		#endregion
		//空间叠加分析方式
		private int overlayType=0;
		
		//图层形状类型
		private LayerTypeEnum layerType=LayerTypeEnum.FeatureClass;
		#region class property set/get
		public int LayerIndex
		{
			get { return layerIndex; }
			set { layerIndex = value; }
		}
		public string DataSourceName
		{
			get { return DSName; }
			set { DSName = value; }
		}
		public string GDBName
		{
			get { return gDBName; }
			set { gDBName = value; }
		}
		public string FeatureNameList
		{
			get { return fLst; }
			set { fLst = value; }
		}
		public string UserName
		{
			get { return UsrName; }
			set { UsrName = value; }
		}
		public string PassWord
		{
			get { return Psw; }
			set { Psw = value; }
		}
		public int MapID
		{
			get { return mId; }
			set { mId = value; }
		}
		public double Distance
		{
			get { return dis; }
			set { dis = value; }
		}
		public int OverlayType
		{
			get { return overlayType; }
			set { overlayType = value; }
		}
		public OpCFeatureGeometry FeatureGeometry
		{
			get { return fObj; }
			set { fObj = value; }
		}
		public string ResultFeatureClassName
		{
			get { return fClsName; }
			set { fClsName = value; }
		}
		public bool RebuildFlag
		{
			get { return rebuildFlag; }
			set { rebuildFlag = value; }
		}
		public bool OpBySequence
		{
			get
			{
				return opBySequence;
			}
			set
			{
				opBySequence = value;
			}
		}
		
		public int WaitTimeout
		{
			get
			{
				return waitTimeout;
			}
			set
			{
				waitTimeout = value;
			}
		}
		#region 图层类型
		public LayerTypeEnum LayerType
		{
			get
			{
				return layerType;
			}
			set
			{
				layerType = value;
			}
		}
		#endregion
		#endregion
                
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
		{
			// Sends nine scalar values first: layer, data source, database, feature list, user,
			// password, map, distance and overlay type. Then come the geometry inline, the result
			// class name, two 1/0 flags and the layer type integer.
			fieldValues.Add(layerIndex);
			fieldValues.Add(DSName);
			fieldValues.Add(gDBName);
			fieldValues.Add(fLst);
			fieldValues.Add(UsrName);
			fieldValues.Add(Psw);
			fieldValues.Add(mId);
			fieldValues.Add(dis);
			fieldValues.Add(overlayType);
			// The size of the embedded geometry is not fixed here, so the position of the result
			// name depends on what fObj writes; its loop entries use the shared index.
			fObj.ClassToXML(ref fieldValues, ref loop, ref index);				
			fieldValues.Add(fClsName);			
			fieldValues.Add(rebuildFlag ? 1 : 0);
			fieldValues.Add((OpBySequence ? 1 : 0));			
			fieldValues.Add(((int)layerType).GetHashCode());			
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}


	/// <summary>
	/// 空间要素两种图层求异分析XML实体类
	/// </summary>
	[Serializable]
	public class OpCSpatialDiffer:IXMLSerializable
	{
		//两个feature geometry对象

		//私有成员初始化
		private  OpCFeatureGeometry fObj1=new OpCFeatureGeometry();
		/// <summary>
		/// Both geometries are created up front, so ClassToXML works even if the properties are
		/// never assigned.
		/// </summary>
		private  OpCFeatureGeometry fObj2=new OpCFeatureGeometry();
		#region Class Property Set/Get
		public OpCFeatureGeometry FeatureGeometry1
		{
			get { return fObj1; }
			set { fObj1 = value; }
		}
		public OpCFeatureGeometry FeatureGeometry2
		{
			get { return fObj2; }
			set { fObj2 = value; }
		}
        #endregion

		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
		{
			// The list holds all of fObj1's values followed by all of fObj2's, and any loop counts
			// are recorded in that same order.
			fObj1.ClassToXML(ref fieldValues, ref loop, ref index);				
			fObj2.ClassToXML(ref fieldValues, ref loop, ref index);				
		}
		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}

	/// <summary>
	/// 空间多边形裁剪XML实体类
	/// </summary>
	[Serializable]
	public class OpCSpatialPolygonClip:IXMLSerializable
	{
		public OpCSpatialPolygonClip(){}
		private long	layerIndex;
		private string  layerIndexLst;
		private int     polygonNum;
		private int[]   lpPointNum;
		private OpCPoint2D[]  points;
		private int     clipType;
		private string  featureClassName;
		private long	mapID;
		public  short	mapWidth;
		public  short	mapHeight;
		public  OpCRect	mapDisplayBound=new OpCRect(0,0,0,0);
		//距离容差
		private double NearDis=0.1;
		//超时设置
		private int waitTimeout=1800;
		public int WaitTimeout
		{
			get
			{
				return waitTimeout;
			}
			set
			{
				waitTimeout = value;
			}
		}
		//是否顺序操作
		private bool opBySequence=true;
		public bool OpBySequence
		{
			get
			{
				return opBySequence;
			}
			set
			{
				opBySequence = value;
			}
		}
		private	bool	rebuildFlag=true;	//是否重构缓冲区
		public  bool RebuildFlag
		{
			get { return rebuildFlag; }
			set { rebuildFlag = value; }
		}

		#region property Set/Get
		public long MapID
		{
			get { return mapID; }
			set { mapID = value; }
		}
		public long LayerIndex
		{
			get { return layerIndex; }
			set { layerIndex = value; }
		}
		public string LayerIndexLst
		{
			get { return layerIndexLst; }
			set { layerIndexLst = value; }
		}
		public int PolygonNum
		{
			get { return polygonNum; }
			set { polygonNum = value; }
		}
		public int[] LpPointNum
		{
			get { return lpPointNum; }
			set { lpPointNum = value; }
		}
		public OpCPoint2D[] Points
		{
			get { return points; }
			set { points = value; }
		}
		public int ClipType
		{
			get { return clipType; }
			set { clipType = value; }
		}
		public string FeatureClassName
		{
			get { return featureClassName; }
			set { featureClassName = value; }
		}
		public void SetNearDis(double dis)
		{
			NearDis=dis;
		}
		public double GetNeatDis()
		{
			return NearDis;
		}
        #endregion

        #region 图层类型
        private LayerTypeEnum layerType = LayerTypeEnum.FeatureClass;
        public LayerTypeEnum LayerType
        {
            get { return layerType; }
            set { layerType = value; }
        }
        #endregion
                
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
		{
			// Example: polygonNum 2 and lpPointNum {4, 5} give loop entries 2 and 9. The values
			// written are 2, 4, 5, followed by 18 coordinates (X then Y for each of the 9 points).
			fieldValues.Add(layerIndex);
			fieldValues.Add(layerIndexLst);
			fieldValues.Add(polygonNum);
			// The polygon count is both a value and a loop entry. index advances once here and
			// once more after the point total is written.
			loop[index++] = (ushort)polygonNum;
			// Counts are cast to ushort and summed in a ushort, so a count or total above 65535
			// wraps. A null lpPointNum still writes a loop entry of 0.
			ushort sum=0;
			if(lpPointNum!=null)
			{
				foreach (int n in lpPointNum)
				{
					ushort lpPointCount = (ushort)n;
					// Each count is added as a boxed ushort, not an int, so the list holds that
					// type for these entries.
					fieldValues.Add(lpPointCount);
					sum += lpPointCount;
					
				}
			}
			loop[index++] = sum;
			// Every element of points is emitted, whatever polygonNum and the counts say, so
			// points has to match the total in lpPointNum for the list to line up.
			if(points!=null)
			{
				foreach(OpCPoint2D p in points)
				{
					fieldValues.Add(p.X);
					fieldValues.Add(p.Y);
				}
			}
			// Fixed tail: clip type, class name, map, tolerance, display bounds, map size, two 1/0
			// flags and the layer type integer.
			fieldValues.Add(clipType);
			fieldValues.Add(featureClassName);
			fieldValues.Add(mapID);
			fieldValues.Add(NearDis);
			fieldValues.Add(mapDisplayBound.XMin);
			fieldValues.Add(mapDisplayBound.YMin);
			fieldValues.Add(mapDisplayBound.XMax);
			fieldValues.Add(mapDisplayBound.YMax);
			fieldValues.Add(mapWidth);
			fieldValues.Add(mapHeight);
            fieldValues.Add(rebuildFlag ? 1 : 0);
			fieldValues.Add((opBySequence ? 1 : 0));	
			fieldValues.Add(((int)layerType).GetHashCode());			
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}

	/// <summary>
	/// 空间缓冲区分析XML实体类
	/// </summary>
	[Serializable]
	public class OpCSpatialBuffer:IXMLSerializable
	{		
		private long	layerIndex;
		private short   featureNumber;
		private long[]  featureIDS;
		private double  radius;
		private string  featureClassName;
		private long	mapID;
		public  short	mapWidth=0;
		public  short	mapHeight=0;
		public  OpCRect	mapDisplayBound=new OpCRect(0,0,0,0);
		private	bool	rebuildFlag=true;	//是否重构缓冲区
		private double  traceRadius=0;
		#region Class Property Set/Get
		public bool RebuildFlag
		{
			get { return rebuildFlag; }
			set { rebuildFlag = value; }
		}
		public long MapID
		{
			set {mapID=value;}
		}
		public long LayerIndex
		{
			get { return layerIndex; }
			set { layerIndex = value; }
		}
		public short FeatureNumber
		{
			get { return featureNumber; }
			set { featureNumber = value; }
		}
		public long[] FeatureIDS
		{
			get { return featureIDS; }
			set { featureIDS = value; }
		}
		public double Radius
		{
			get { return radius; }
			set { radius = value; }
		}
		public string FeatureClassName
		{
			get { return featureClassName; }
			set { featureClassName = value; }
		}
		public double TraceRadius
		{
			get { return traceRadius; }
			set { traceRadius = value; }
        }
        #endregion
                
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
		{
			// Writes featureNumber, then every element of featureIDS whatever its length, then
			// radius and class name. A null array writes no IDs.
			fieldValues.Add(layerIndex);
			fieldValues.Add(featureNumber);
			if(featureIDS!=null)
			{
				foreach (long i in featureIDS)
				{
					fieldValues.Add(i);
				}
			}
			fieldValues.Add(radius);
			fieldValues.Add(featureClassName);
			// Stores featureNumber in loop at the current index without advancing index. The cast
			// from short means a negative count becomes a large loop value; for example, -1 gives
			// 65535.
			loop[index]=(ushort)featureNumber;
			fieldValues.Add(mapID);
			fieldValues.Add(mapDisplayBound.XMin);
			fieldValues.Add(mapDisplayBound.YMin);
			fieldValues.Add(mapDisplayBound.XMax);
			fieldValues.Add(mapDisplayBound.YMax);
            fieldValues.Add(mapWidth);
			fieldValues.Add(mapHeight);
			// Only the rebuild flag is sent here; unlike the clip and overlay records, there is no
			// opBySequence or layer type value.
			fieldValues.Add(rebuildFlag?1:0);
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}

	/// <summary>
	/// 通过要素集构建缓冲区
	/// 
	/// created date:2006-8-15
	/// 
	/// </summary>
	[Serializable]
	public class OpCSpatialBufferByGeom:IXMLSerializable
	{
		/// <summary>
		/// fNum drives the serialization loop over fGeo, so fGeo needs at least fNum elements.
		/// </summary>
		private		int		fNum=0;					// 构建缓冲区所基于的元素个数
		private		OpCFeatureGeometry[]	fGeo;	// 要素对象组

		#region 缓冲区设置		                       		                       
		private		double		radius;				//缓冲区半径
		private		string		resultFeatureName=" ";	// 输出的结果图层name
		private		int			mapid;					// 结果输出表对应的要素类
		private		bool			rebuildFlag=true;	//是否重构缓冲区
		private		double		traceRadius=0;			//缓冲区边界走弧的半径
		#endregion

		#region class property set/get

		public int FeatureNumber
		{
			get { return fNum; }
			set { fNum = value; }
		}
		public OpCFeatureGeometry[] FeatureGeometry
		{
			get { return fGeo; }
			set { fGeo = value; }
		}
		public double Radius
		{
			get { return radius; }
			set { radius = value; }
		}
		public string ResultFeatureClassName
		{
			get { return resultFeatureName; }
			set { resultFeatureName = value; }
		}
		public int MapID
		{
			get { return mapid; }
			set { mapid = value; }
		}
		public bool RebuildFlag
		{
			get { return rebuildFlag; }
			set { rebuildFlag = value; }
		}
		public double TraceRadius
		{
			get { return traceRadius; }
			set { traceRadius = value; }
        }
        #endregion
       
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
		{
			// The count is always written, even when it is zero.
			fieldValues.Add(fNum);
			// The loop entry and the geometries appear only when fNum is positive. With fNum 0,
			// the list goes straight from the count to radius and no loop slot is used. Each
			// geometry may add its own loop entries after this count.
			if(fNum>0)
			{
				loop[index++]=(ushort)fNum;
				for(int i=0;i<fNum;i++)
				{
					fGeo[i].ClassToXML(ref fieldValues,ref loop,ref index);
				}
			}
			// Tail: radius, result name (default a single space), map id and the rebuild flag as
			// 1/0.
			fieldValues.Add(radius);
			fieldValues.Add(resultFeatureName);
			fieldValues.Add(mapid);
			fieldValues.Add(rebuildFlag?1:0);
		}

		public void XMLToClass(IEnumerator myEnumerator)
		{
		}
	}

	/// <summary>
	/// 标记服务器上当前作空间分析操作的会话返回信息的类
	/// </summary>
	[Serializable]
	public class OpCSpatialOperResult:IXMLSerializable
	{
		string zipFileName;
		int nFileSize;
		//结果文件名称
		string rltHDFName;		//如果是非几何网操作，结果输出为一个临时表，有eSpatialSearch返回值指定，表名为Radius_0-2147021951_600S39.Rd
		string rltFeatrueName;	//结果featureclass的名称

		public  string RltHDFName
		{
			set{rltHDFName = value;}
			get{return rltHDFName;}
		}
		public string RltFeatrueName
		{
			set{rltFeatrueName = value;}
			get{return rltFeatrueName;}
		}

		/// <summary>
		/// Read-only inside the library; XMLToClass is the only place that sets it.
		/// </summary>
		internal string ZipFileName
		{
			get { return zipFileName; }
		}
		internal int FileSize
		{
			get { return nFileSize; }
		}
		
		public void ClassToXML(ref ArrayList fieldValues, ref ushort[] loop, ref ushort index)
		{}
		public void XMLToClass(IEnumerator myEnumerator)
		{
			// Reads zip file name, file size, result HDF name and result feature class name,
			// starting at Current and stopping on the fourth item. The string casts throw
			// InvalidCastException if any of those items is a non-null value that is not a string.
			zipFileName=(string)myEnumerator.Current;
			myEnumerator.MoveNext();
			nFileSize=System.Convert.ToInt32(myEnumerator.Current);
			myEnumerator.MoveNext();
			rltHDFName=(string)myEnumerator.Current;
			myEnumerator.MoveNext();
			rltFeatrueName=(string)myEnumerator.Current;
		}
	}
	#endregion
}
