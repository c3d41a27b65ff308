/*
 * Declares serializable parameter objects, derived from BaseSerialOper, that carry print,
 * download, query, edit and label requests, and a decorator chain that post-processes a map
 * bitmap. A plain AtlasOut holds the source image. Each AtlasOutBase subclass is linked to the
 * previous stage with Decorate, and calling OutMap on the outermost one first runs every inner
 * stage, then redraws the current image onto a new white canvas with its own addition. The GetMap
 * setter stores each result both in the stage itself and one level down, where the next outer
 * stage reads it. Decorate must precede OutMap, and the final image is read from the outermost
 * GetMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
	/// <summary>
	/// 输出操作实体类
	/// </summary>
	[Serializable()]
	public class PwPrintOpr : BaseSerialOper
	{
		#region 变量定义
		/// <summary>
		/// Takes one of the frame codes listed in the block comment below (1–8 for shapes, image
		/// and text windows, 100–102 for text, inner legend and custom picture); nothing here sets
		/// it, so it starts at 0.
		/// </summary>
		public  short FrmType;     //输出图框类型:
		/*输出图框类型：（图框类型定义）
			Rectangle=1;    //矩形图框
			Elliptical=2;   //椭圆图框
			Parallelogram=3;//平行四边形图框
			Diamond=4;      //菱形图框
			Triangle=5;     //三角形图框
			Polygon=6;      //多边形图框
			Image=7;        //图片图框
			TextWinow=8;    //文浏窗图框
			Text=100;       //文字图框
			InterLegend=101;		//内嵌图例
			plt=102;	    	//自定义图片（PLT注记）
		  */
		public D_Rect rect = new D_Rect();  //输出矩形范围
		/// <summary>
		/// rect and center are created up front so callers can assign coordinates without a null
		/// check; PwOutPutOpr leaves its equivalents null.
		/// </summary>
		public D_Dot center = new D_Dot();  //中心点
		public  short oriFlg;		//方向标记:0
		public  double rX;			//X方向伸缩比例
		public  double rY;			//Y方向伸缩比例
		public  int prW;			//输出窗口宽度
		public int prH;				//输出窗口高度
		public  double loffset;		//图框横向偏移量
		public  double toffset;		//图框纵向偏移量
		public  double roffset;		//图框横向偏移量
		public  double boffset;		//图框纵向偏移量

		public  double rad;			//半径
		/// <summary>
		/// lenPoly gives the number of entries expected in pPolyXy; the constructor keeps both at
		/// one point, so a caller replacing the array should update the count too.
		/// </summary>
		public  long lenPoly;		//多边形点个数
		public D_Dot[] pPolyXy; 	//多边形序列
		public  short prFlg = 0;	//0 进行地图打印，1 只进行标记变量替代 
		/// <summary>
		/// count pairs with dataLst the same way lenPoly pairs with pPolyXy, and the constructor
		/// sets both to one.
		/// </summary>
		public long count = 1;				// 数据集合数组的个数
		public  PwLayerData[] dataLst = null;//数据集合数组
		public  string Templ;		//模板
		public string TemplVar;		//模板变量替代文本
		public  short GemoType;		//图类型
		
		#endregion
		/// <summary>
		/// 构造函数
		/// </summary>
		public PwPrintOpr()
		{
			// Seeds a one-point polygon at (0.1, 0.1) and a single default PwLayerData, so both
			// arrays are non-null and their lengths match lenPoly and count before the object is
			// serialized.
			lenPoly = 1;
			pPolyXy = new D_Dot[1];
			pPolyXy[0] =new D_Dot();
			pPolyXy[0].x=0.1;
			pPolyXy[0].y=0.1;
			count=1;
			dataLst = new PwLayerData[1];
			dataLst[0]=new PwLayerData();
		}
	}

	/// <summary>
	/// 下载操作实体类
	/// </summary>
	[Serializable()]
	public class PwOutPutOpr : BaseSerialOper
	{
		#region 变量定义
		/* ----- 主要参数-----
		 * outType应该通过D_DoutputType类初始化，该类定义了10种输出类型的字段
		* outType输出类型
			Image=0;		//输出图片类型
			map=1;			//输出地图类型
			fig=3;			//Fig类型
			pdf=5;			//pdf类型
		 */
		public  short outType;



		public  short bSizeBy;			//取值范围：1表示以图片进行输出
										//0表示以图幅高宽进行输出

		public  long lScale;				//比例尺(地理要素的查询)
		public  double dScale;				//当前比例尺
		public int prW;					//宽度
		public int prH;					//高度
		public  short dpi;				//分辨率
		public  string strLayerField;	//普通查询字段
		#endregion 

		/// <summary>
		/// rType应该通过D_RangeType定义，为预定义值
		/// rType可容许的值为：
		/// SIMPLE = 0    //矩形
		/// CIRCLE = 1    //圆形
		/// POLYGON = 2  //多边形				
		/// </summary>
		public  short rType;

		/// <summary>
		/// Unlike PwPrintOpr and PwQueryOpr, none of the geometry or layer fields here are
		/// initialised: rect, center, pPolyXy and dataLst stay null until the caller fills the ones
		/// it uses.
		/// </summary>
		public D_Rect rect;						//输出矩形范围
		public D_Dot center;					//圆心坐标
		public  double rad;						//半径
		public  long lenPoly;					//点串个数
		public D_Dot[] pPolyXy;					//多边形点
		public long count;					//数据集合数组的个数
		public  PwQueryLayer[] dataLst;		//数据集合数组


		/// <summary>
		/// Relies on field defaults only, so numbers start at 0 (outType 0 is the image output
		/// listed above) and references start as null.
		/// </summary>
		public  PwOutPutOpr()
		{
			//不需要显示的赋初始值
		}
	}

	/// <summary>
	/// 专题图输出专用参数类
	/// </summary>
	[Serializable()]
	public class PwLayerDataOpr : BaseSerialOper
	{
		public  short dataType;         //要素或数据类型
		public  long layerid;           // 层ID
		public long subLayer;          // 标记数据单位类型
		public PwLayerDataOpr()
		{
			//不需要显示的赋初始值
		}
	}

	/// <summary>
	/// 地物点查询操作实体
	/// </summary>
	[Serializable()]
	public class PwPntQueryOpr : BaseSerialOper
	{
		#region 变量定义
		/// <summary>
		/// pntDot and box have no initialiser and stay null until set; the four flags below carry
		/// their defaults from the field initialisers.
		/// </summary>
		public D_Dot pntDot;        //坐标
		public D_Rect box;          //查询外包区域
		public string LayerIDs;     //图层ID号
		public double dScale;		//当前比例尺

		/// <summary>
		/// 以下标识用于指定查询结果的范围，是CFRS增加的新功能――取消地理要素查询中的结果裁切操作。其方式如下： 
		///   从客户端查询传递的标识参数入手，增加数据集属性据图层类(CGXLayer)的裁切标识cliping，将查询标识参数的强制类型转换为CGXLayer类的属性字段
		/// </summary>
		public int SpaceFlag = 1;	//用以指定是否进行结果裁切的标识，缺省时是使用结果裁切。1表示使用结果裁切（缺省），0表示取消结果裁切
		public int MediaFlag = 0;	//用以指定是否使用媒体数据,0表示不使用媒体数据，1表示使用媒体数据 
		public int AuxFlag = 0;		//用以指定是否显示辅助信息，缺省时不显示辅助信息
		public int bCompletedPic = 0;//是否取完整图形，缺省时为取部分图形
		#endregion
		#region 构造函数
		/// <summary>
		/// 构造函数
		/// </summary>
		public PwPntQueryOpr()
		{
			//不需要处理显式的赋初值
		}
		#endregion
	}

	/// <summary>
	/// 要素查询操作实体类
	/// </summary>
	[Serializable()]
	public class PwQueryOpr : BaseSerialOper
	{
		#region 变量定义
		/// <summary>
		/// The constructor keeps nCount equal to DataLst.Length (both 1), and callers that replace
		/// DataLst should keep them in step.
		/// </summary>
		public long nCount;				    //数据集合数组的个数
		public  PwQueryLayer[] DataLst;		//数据集合数组
		public  short nQueryType;			//查询类型,用ZDEnumV2类，QryType DataLst	
		//1：空间要素查询0：属性要素查询2: 图形要素查询3: 复合条件数值型查询，4:复合条件字符串查询
		public  short nGeomType;			//几何图类型
		public  double dRad;				//半径
		public  long nPolyLen;				//多边形点个数
		public D_Dot[] pPolyXY;				//多边形序列
		public D_Rect rect = new D_Rect();	//查询框
		public D_Dot center=new D_Dot();	//圆心
		public  long nLineID;				//查询图层
		public  short bSpaceFlg;			//相应点要素的裁切
		public  short bRcdFlg;				//取完整图形
		public  short bMediaFlg;			//附属对象查询
		public  short bAuxFlg;				//相应线要素是否查询附属信息（0：不查询辅助信息、1：查询辅助信息）
											//相应点要素则用于指定是否显示辅助信息，缺省时不显示辅助信息
		public  short bIsExport;			//属性查询的结果，是否直接导出
		public  long nExtPara;			//扩展参数，如果为1且nQueryType等于0则是多条件查询
		//否则为流水号查询
		//或多个图层流水号查询(Base64编码)
		public string strExtPara;		//如果是查询窗口查询查询中的字符串
		//或多个图层流水号查询
		#endregion

		/// <summary>
		/// 构造函数
		/// </summary>
		public PwQueryOpr()
		{
			// Seeds a one-point polygon at (0.1, 0.1) and one default PwQueryLayer, so nPolyLen
			// and nCount match their arrays, and gives every flag an explicit start value.
			nPolyLen = 1;
			pPolyXY=new D_Dot[1];
			pPolyXY[0]=new D_Dot();
			pPolyXY[0].x=0.1;
			pPolyXY[0].y=0.1;
			nCount=1;
			DataLst = new PwQueryLayer[1];
			DataLst[0]=new PwQueryLayer();
			// bSpaceFlg starts at 0 here, whereas PwSFeatureOpr and PwPntQueryOpr default their
			// clipping flags to 1.
			bSpaceFlg=0;
			bRcdFlg=1;
			bMediaFlg=0;
			bAuxFlg=0;
			bIsExport=0;
			nExtPara=0;
			// An empty string rather than null, so strExtPara always has a value when an unchanged
			// instance is serialized.
			strExtPara="";
		}
	}

	/// <summary>
	/// 编辑要素属性操作需要传递的参数实体化
	/// </summary>
	[Serializable()]
	public class PwEditElemAtt : BaseSerialOper
	{
		/// <summary>
		/// All three values are plain strings with no constructor, so each is null until assigned.
		/// </summary>
		public string LayerID;          
		public string OID;
		public string Att;
	}
	/// <summary>
	/// SFeature的相关操作实体化
	/// </summary>
	public class PwSFeatureOpr : BaseSerialOper
	{
		public long nLayerID;           //图层ID，可以为int,nLayerID=0时，表示查询所有图层
		public string strOIDs;          //要素流水号数组
		public short bRcdFlg = 1;		//查询记录图形标识,取完整图形，0: 不取完整图形,1: 取完整图形
		public short bSpaceFlg = 1;     //结果裁切标识,点要素是否进行结果裁切标识0：表示取消裁切；1：使用裁切
	}

	/// <summary>
	/// 线要素查询（拓扑关系）实体化
	/// </summary>
	[Serializable()]
	public class PwLineQueryOpr : BaseSerialOper
	{
		public  string strLayerID;      //图层ID
		public string strOID;           //对象ID（OID）
	}
	/// <summary>
	/// 设施选址操作的实体类
	/// </summary>
	[Serializable()]
	public class PwEquipmentCollectOpr : BaseSerialOper
	{
		public long nLayerID;			//查询的图层ID
		public string strCollectLayers;	//参与归集的图层号，用“|”隔开
        public short nGeomType;			//几何图类型
		public double dRad;				//半径
		public long nPolyLen;			//多边形点个数
        public D_Dot[] pPolyXY;         //多边形序列
		public D_Rect rect = new D_Rect();	//查询框
		public D_Dot center = new D_Dot();	//圆心
	}
	/// <summary>
	/// 显示label标注操作实体类
	/// </summary>
	[Serializable()]
	public class PwDispLabelInfo : BaseSerialOper
	{
		/// <summary>
		/// rect uses the string-based Rect class below, not D_Rect, so its coordinates travel as
		/// text.
		/// </summary>
		public string strLayerID;       //图层号
		public Rect rect;         //图幅范围
		public string nHeight;          //宽度
		public string nWidth;			//高度
		/// <summary>
		/// Replaces every null with an empty string, and rect with a Rect whose corners are "0".
		/// </summary>
		public PwDispLabelInfo()
		{
			strLayerID = "";
			nHeight = "";
			nWidth = "";
			rect = new Rect();
		}
	}
	/// <summary>
	/// 显示label标注操作实体类
	/// </summary>
	public class PwXianNingPressLine : BaseSerialOper
	{
		public D_Rect dRect;			//矩形范围
		public long nWidth;				//宽度
		public long nHeight;			//高度
		public string strLayerIDs;		//图层号
		public string strFldNames;		//备注用到的字段
		public string strConnect;		//加密图层的连接符
		/// <summary>
		/// Initialises dRect and the three strings; nWidth and nHeight keep their default of 0.
		/// </summary>
		public PwXianNingPressLine()
		{
			dRect = new D_Rect();
			strLayerIDs = "";
			strFldNames = "";
			strConnect = "";
		}
	}
	/// <summary>
	/// 范围实体类
	/// </summary>
	public class Rect
	{
		/// <summary>
		/// Coordinates are held as strings, and each defaults to "0" in the constructor.
		/// </summary>
		public string xmin;
		public string ymin;
		public string xmax;
		public string ymax;

		public Rect()
		{
			xmin = "0";
			ymin = "0";
			xmax = "0";
			ymax = "0";
		}
	}
	/// <summary>
	/// 渠道巡检选址操作的实体类
	/// </summary>
	/// 
	public class PwSingleDevCollectOpr : BaseSerialOper
	{
		#region int
		/// <summary>
		/// No constructor, so every reference here, including rect, center, pPolyXY and strCon,
		/// stays null until the caller sets it.
		/// </summary>
		public long nLayerID;			//查询的图层ID
		public short nGeomType;			//几何图类型
		public D_Rect rect;				//查询框
		public D_Dot center;			//圆心
		public double dRad;				//半径
		public long nPolyLen;			//多边形点个数
		public D_Dot[] pPolyXY;			//多边形序列
		public string strCon;			//where条件
		#endregion
	}
	/// <summary>
	/// 地图输出优化（装饰者模式中被装饰的父类）
	/// </summary>
	public class AtlasOut
	{
		/// <summary>
		/// 待输出的地图
		/// </summary>
		public System.Drawing.Bitmap bitMap;
		/// <summary>
		/// 输出图片的分辨率
		/// </summary>
		public double DPI = 96;
		/// <summary>
		/// Leaves bitMap null, because decorators built this way read their image from the inner
		/// stage through GetMap.
		/// </summary>
		public AtlasOut()
		{
		}
		/// <summary>
		/// Works on a copy, so later stages can replace and dispose bitMap without touching the
		/// caller's image, which the caller still owns.
		/// </summary>
		public AtlasOut(System.Drawing.Bitmap bit, double dpi)
		{
			this.bitMap = new System.Drawing.Bitmap (bit);
			// Puts the source's horizontal and vertical resolution onto the copy.
			bitMap.SetResolution(bit.HorizontalResolution, bit.VerticalResolution);
			// DPI is the target resolution, and each decorator's font-size getter scales its pixel
			// size by DPI / 96.
			DPI=dpi;
		}
		/// <summary>
		/// 覆盖函数（进行具体的操作）
		/// </summary>
		public virtual void OutMap(){}
	}
	/// <summary>
	/// 地图输出优化（装饰着模式 中的具体 装饰者的父类）
	/// </summary>
	public class AtlasOutBase : AtlasOut
	{
		/// <summary>
		/// 装饰着的具体修饰的函数接口
		/// </summary>
		/// <param name="underbitmap"></param>
		public void Decorate(AtlasOut underbitmap)
		{
			// Links the previous stage. Without this call UnderBitmap stays null and GetMap falls
			// back to this object's own bitMap, which the decorator constructors never set.
			this.UnderBitmap = underbitmap;
		}
		/// <summary>
		/// 具体装饰者的修饰地图的函数
		/// </summary>
		public override void OutMap()
		{
			// Running the inner stage first means each decorator draws on an image the inner
			// stages have already finished.
			if (UnderBitmap != null)
			{
				UnderBitmap.OutMap();
			}
		}
		/// <summary>
		/// 经由装饰后的输出地图（地图框）
		/// </summary>
		new public System.Drawing.Bitmap GetMap
		{
			get
			{
				// Returns the inner stage's bitMap, which holds the result that stage's OutMap
				// just published through its own setter.
				if (this.UnderBitmap != null)
				{
					return UnderBitmap.bitMap;
				}
				return bitMap;
			}
			// Writes the value into the inner stage as well as here. The copy stored one level
			// down is what the next outer stage disposes once it has made its own result, so each
			// intermediate bitmap is released one stage later.
			set
			{
				if (this.UnderBitmap != null)
				{
					UnderBitmap.bitMap = value;
				}
				bitMap = value;
			}
		}
		/// <summary>
		/// 获得即将修饰的图片
		/// </summary>
		new public AtlasOut GetUnderBitmap
		{
			// Lets subclasses reach the inner stage after drawing, so they can dispose the image
			// it holds.
			get { return this.UnderBitmap; }
		}
		/// <summary>
		/// Null until Decorate is called.
		/// </summary>
		protected AtlasOut UnderBitmap = null;
	}
	/// <summary>
	/// 装饰着模式 中的具体 装饰者（地图框）
	/// </summary>
	public class AtlasOutMapFrame : AtlasOutBase
	{

		/// <summary>
		/// Printed as corner labels by OutMap using the default double formatting; they do not
		/// affect any size or position.
		/// </summary>
		public double xmin = 0.0;
		public double ymin = 0.0;
		public double xmax = 0.0;
		public double ymax = 0.0;
		/// <summary>
		/// 距离：边框距离地图的距离（像素）,
		/// 默认为0（小于或等于0时取图片宽高之和的1/80）
		/// </summary>
		public  int distance = 0;
		/// <summary>
		/// Base size in pixels at 96 DPI; fontPix scales it.
		/// </summary>
		private int fontpix = 10;

		public AtlasOutMapFrame(double dpi)
		{
			DPI = dpi;
		}
		/// <summary>
		/// 地图框字体大小（像素）
		/// </summary>
		public int fontPix{
			get{
				// Scales by DPI / 96 and truncates: a base of 10 at 300 DPI gives 31 px, and at 96
				// DPI it stays 10.
				return (int)(fontpix*DPI/96);}
				set { fontpix = value; }
		}
		/// <summary>
		/// 装饰的具体函数的重写
		/// </summary>
		public override void OutMap()
		{
			base.OutMap();
			//边框距离
			int distance = (GetMap.Width + GetMap.Height) / 80;
			// The automatic margin is (width + height) / 80 in integer pixels, e.g. 800 + 600
			// gives 17. A positive distance field overrides it.
			if (this.distance > 0)
			{
				distance = this.distance;
			}
			// Reached only when there is no positive override and width + height is below 80,
			// since integer division then gives 0.
			if (distance < 1)
			{
				throw new Exception("边框距离小于1像素,请检查待修饰的图片是否正常");
            }
			//内边线的粗细
			int borderpix = 1;
			//外边线的粗细
			int interpix = 3;
			//内边线到图幅的距离:等于边框距离+内、外边线的粗细
			int allpix =  distance + borderpix + interpix;
			// allpix is the margin plus both line widths (17 + 1 + 3 = 21 in the example), added
			// on every side. An 800 × 600 map becomes 842 × 642 with the map drawn at (21, 21).
			System.Drawing.Bitmap newBitMap = new System.Drawing.Bitmap(GetMap.Width + allpix * 2, GetMap.Height + allpix * 2, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			// Sets the canvas to the target DPI instead of copying the input resolution as the
			// other decorators do.
			newBitMap.SetResolution((float)DPI, (float)DPI);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newBitMap);
			//画白色背景
			System.Drawing.SolidBrush solidbru = new System.Drawing.SolidBrush(System.Drawing.Color.White);
			System.Drawing.Rectangle fullrect = new System.Drawing.Rectangle(0, 0, newBitMap.Width, newBitMap.Height);
			g.FillRectangle(solidbru, fullrect);
			//原图
			System.Drawing.Rectangle drawrect = new System.Drawing.Rectangle(allpix, allpix, GetMap.Width, GetMap.Height);
			System.Drawing.Rectangle rectsrc = new System.Drawing.Rectangle(0, 0, GetMap.Width, GetMap.Height);
			// Source and destination rectangles have the same pixel size, so the map is copied
			// unscaled into the inset.
			g.DrawImage(GetMap, drawrect, rectsrc, System.Drawing.GraphicsUnit.Pixel);
			//画四条边线
			System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Black, borderpix);
			// The thin lines lie exactly allpix from each edge and run the full canvas length, so
			// they cross in the corners.
			g.DrawLine(pen, new System.Drawing.Point(allpix, 0), new System.Drawing.Point(allpix, newBitMap.Height));
			g.DrawLine(pen, new System.Drawing.Point(newBitMap.Width - allpix, 0), new System.Drawing.Point(newBitMap.Width - allpix, newBitMap.Height));
			g.DrawLine(pen, new System.Drawing.Point(0, allpix), new System.Drawing.Point(newBitMap.Width, allpix));
			g.DrawLine(pen, new System.Drawing.Point(0, newBitMap.Height - allpix), new System.Drawing.Point(newBitMap.Width, newBitMap.Height - allpix));
			//画外框线
			 pen = new System.Drawing.Pen(System.Drawing.Color.Black, interpix);
			// The 3 px lines are centred on x or y equal to 0 or to the full width or height, so
			// only part of each stroke lands inside the image.
			g.DrawLine(pen, new System.Drawing.Point(0, 0), new System.Drawing.Point(0, newBitMap.Height));
			g.DrawLine(pen, new System.Drawing.Point(newBitMap.Width, 0), new System.Drawing.Point(newBitMap.Width, newBitMap.Height));
			g.DrawLine(pen, new System.Drawing.Point(0, 0), new System.Drawing.Point(newBitMap.Width,0));
			g.DrawLine(pen, new System.Drawing.Point(0, newBitMap.Height), new System.Drawing.Point(newBitMap.Width, newBitMap.Height));
			//写字
			float fontpix = this.fontPix;
			System.Drawing.Font font = new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), fontpix, System.Drawing.GraphicsUnit.Pixel);

			// Right-hand labels are shifted left by an estimated half a font size per character,
			// e.g. a 10-character value at 10 px moves 50 px. interpix / 2 is integer division and
			// gives 1.
			string value = xmin.ToString();
			//横坐标：左上角
			g.DrawString(value, font, new System.Drawing.SolidBrush(System.Drawing.Color.Black), new System.Drawing.PointF(allpix, interpix / 2));
			//横坐标：左下角
			g.DrawString(value, font, new System.Drawing.SolidBrush(System.Drawing.Color.Black), new System.Drawing.PointF(allpix, newBitMap.Height - fontpix - interpix / 2));
			value = xmax.ToString();
			//横坐标：右上角
			g.DrawString(value, font, new System.Drawing.SolidBrush(System.Drawing.Color.Black), new System.Drawing.PointF(newBitMap.Width - allpix - value.Length * fontpix / 2, interpix / 2));
			//横坐标：右下角
			g.DrawString(value, font, new System.Drawing.SolidBrush(System.Drawing.Color.Black), new System.Drawing.PointF(newBitMap.Width - allpix - value.Length * fontpix / 2, newBitMap.Height - fontpix - interpix / 2));
			
			// ymax labels sit one font size above the top thin line, on the left and right.
			value = ymax.ToString();
			//纵坐标：左上角
			g.DrawString(value, font, new System.Drawing.SolidBrush(System.Drawing.Color.Black), new System.Drawing.PointF(interpix / 2, allpix-fontpix));
			//纵坐标：右上角
			g.DrawString(value, font, new System.Drawing.SolidBrush(System.Drawing.Color.Black), new System.Drawing.PointF(newBitMap.Width -  value.Length*fontpix/2-interpix, allpix - fontpix));
		
			// ymin labels start at the bottom thin line, on the left and right.
			value = ymin.ToString();
			//纵坐标：左下角
			g.DrawString(value, font, new System.Drawing.SolidBrush(System.Drawing.Color.Black), new System.Drawing.PointF(interpix / 2, newBitMap.Height - allpix));
			//纵坐标：右下角
			g.DrawString(value, font, new System.Drawing.SolidBrush(System.Drawing.Color.Black), new System.Drawing.PointF(newBitMap.Width - value.Length * fontpix / 2 - interpix, newBitMap.Height - allpix));
			// Publishes a copy through the GetMap setter, so newBitMap and the graphics object can
			// be disposed straight afterwards.
			GetMap = new System.Drawing.Bitmap(newBitMap);
			GetMap.SetResolution((float)DPI, (float)DPI);
			g.Dispose();
			newBitMap.Dispose();
			// The inner decorator's GetMap now returns the image the previous stage produced,
			// which this stage no longer needs. When the inner stage is a plain AtlasOut, nothing
			// is disposed.
			if (GetUnderBitmap is AtlasOutBase)
			{
				(GetUnderBitmap as AtlasOutBase).GetMap.Dispose();
			}
		}
	}
	/// <summary>
	/// 装饰着模式 中的具体 装饰者（地图边线）
	/// </summary>
	public class AtlasOutMapOutLine : AtlasOutBase
	{
		public AtlasOutMapOutLine(double dpi)
		{
			DPI = dpi;
		}
		/// <summary>
		/// 地图边线修饰的函数重写
		/// </summary>
		public override void OutMap()
		{
			base.OutMap();
			// Keeps the input size and resolution, so the outline is drawn over the map's outer
			// pixels rather than around them.
			System.Drawing.Bitmap newBitMap = new System.Drawing.Bitmap(
												GetMap.Width,
												GetMap.Height,
												System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			newBitMap.SetResolution(GetMap.HorizontalResolution, GetMap.VerticalResolution);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newBitMap);
			//画白色背景
			System.Drawing.SolidBrush solidbru = new System.Drawing.SolidBrush(System.Drawing.Color.White);
			System.Drawing.Rectangle fullrect = new System.Drawing.Rectangle(0, 0, newBitMap.Width, newBitMap.Height);
			g.FillRectangle(solidbru, fullrect);
			//原图
			System.Drawing.Rectangle drawrect = new System.Drawing.Rectangle(0, 0, GetMap.Width, GetMap.Height);
			System.Drawing.Rectangle rectsrc = new System.Drawing.Rectangle(0, 0, GetMap.Width, GetMap.Height);
			g.DrawImage(GetMap, drawrect, rectsrc, System.Drawing.GraphicsUnit.Pixel);
            //画黑色边线
			System.Drawing.Rectangle fullrect2 = new System.Drawing.Rectangle(0, 0, newBitMap.Width, newBitMap.Height);
			g.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Black, 1), fullrect2);
			GetMap = new System.Drawing.Bitmap(newBitMap);
			GetMap.SetResolution(newBitMap.HorizontalResolution, newBitMap.VerticalResolution);
			g.Dispose();
			newBitMap.Dispose();
			if (GetUnderBitmap is AtlasOutBase)
			{
				(GetUnderBitmap as AtlasOutBase).GetMap.Dispose();
			}
		}

	}
	/// <summary>
	/// 装饰着模式 中的具体 装饰者（比例尺）
	/// </summary>
	public class AtlasOutScale : AtlasOutBase
	{

		//比例尺的内容
		public string scale = "1:2000";
		 
		/// <summary>
		/// Base size in pixels at 96 DPI; scaleFontPix scales it.
		/// </summary>
		private int scalefontpix = 10;

		public AtlasOutScale(double dpi)
		{
			DPI = dpi;
		}
		/// <summary>
		/// 比例尺字体大小（像素）
		/// </summary>
		public int scaleFontPix
		{
			// Same DPI / 96 scaling and truncation as the frame font.
			get { return (int)(scalefontpix * DPI / 96); }
			set { scalefontpix = value; }
		}
		/// <summary>
		/// 装饰的具体函数的重写
		/// </summary>
		public override void OutMap()
		{
			base.OutMap();
			// With no text, or a scaled size below 1 px (e.g. base 10 at 9 DPI gives 0), the stage
			// points its own bitMap at the inner image and draws and disposes nothing.
			if (scale == null || this.scaleFontPix<1)
			{
				bitMap = GetMap;
				return;
			}
			System.Drawing.Graphics backGrapgic = System.Drawing.Graphics.FromImage(GetMap);
			// The measurement wraps at one eighth of the width, so a long scale string takes
			// several lines and sizef.Height grows with them.
			int maxwidth = GetMap.Width / 8;
			float size = this.scaleFontPix;
			System.Drawing.Font font = new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), size, System.Drawing.GraphicsUnit.Pixel);
			System.Drawing.SizeF sizef = backGrapgic.MeasureString(scale, font, maxwidth);


			// This graphics object was needed only for measuring, so it is released before the new
			// canvas is drawn.
			backGrapgic.Dispose();
			System.Drawing.Bitmap newBitMap = new System.Drawing.Bitmap(
												GetMap.Width,
												GetMap.Height,
												System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			newBitMap.SetResolution(GetMap.HorizontalResolution, GetMap.VerticalResolution);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newBitMap);
			//画白色背景
			System.Drawing.SolidBrush solidbru = new System.Drawing.SolidBrush(System.Drawing.Color.White);
			System.Drawing.Rectangle fullrect = new System.Drawing.Rectangle(0, 0, newBitMap.Width, newBitMap.Height);
			g.FillRectangle(solidbru, fullrect);
			//原图
			System.Drawing.Rectangle drawrect = new System.Drawing.Rectangle(0, 0, GetMap.Width, GetMap.Height);
			System.Drawing.Rectangle rectsrc = new System.Drawing.Rectangle(0, 0, GetMap.Width, GetMap.Height);
			g.DrawImage(GetMap, drawrect, rectsrc, System.Drawing.GraphicsUnit.Pixel);
			//比例尺
			//沿竖直中线自下而上查找空白区域，比例尺写在地图内容的下方
			int maxheight = newBitMap.Height;
			// Walks the vertical centre line upward while pixels are exactly opaque white.
			// maxheight ends one past the lowest non-white row, e.g. last content at row 589 of
			// 600 gives 590. Only that one column is examined.
			for (int i = newBitMap.Height - 1; i >= 0; i--)
			{
				System.Drawing.Color getcolor = newBitMap.GetPixel(newBitMap.Width / 2, i);
				if(getcolor.A == System.Drawing.Color.White.A
					&&getcolor.B == System.Drawing.Color.White.B
					&&getcolor.R == System.Drawing.Color.White.R
					&&getcolor.G == System.Drawing.Color.White.G
					)
				{
					maxheight--;
				}
				else{
					break;
				}
			}
			// A completely white column leaves maxheight at 0, so the text is placed about one
			// font size above the bottom instead.
			if (maxheight < 1)
			{
				maxheight = (int)(newBitMap.Height - size);
			}
			// Grows the canvas downward when the text would not fit below the content.
			int overflow = (int)Math.Ceiling(maxheight + 1 + sizef.Height) - newBitMap.Height;
			// Example: maxheight 590 and a text height of 15 on a 600 px canvas need ceil(606) −
			// 600 = 6 more rows. A value of 0 or less means the text already fits.
			if (overflow > 0)
			{
				// The taller canvas is filled white and given the composited image at the same
				// position, and g is switched to it so the text lands on the enlarged image.
				System.Drawing.Bitmap tallBitMap = new System.Drawing.Bitmap(
													newBitMap.Width,
													newBitMap.Height + overflow,
													System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				tallBitMap.SetResolution(newBitMap.HorizontalResolution, newBitMap.VerticalResolution);
				g.Dispose();
				g = System.Drawing.Graphics.FromImage(tallBitMap);
				g.FillRectangle(solidbru, new System.Drawing.Rectangle(0, 0, tallBitMap.Width, tallBitMap.Height));
				System.Drawing.Rectangle keeprect = new System.Drawing.Rectangle(0, 0, newBitMap.Width, newBitMap.Height);
				g.DrawImage(newBitMap, keeprect, keeprect, System.Drawing.GraphicsUnit.Pixel);
				newBitMap.Dispose();
				newBitMap = tallBitMap;
			}
			//写字
			g.DrawString(scale, font, new System.Drawing.SolidBrush(System.Drawing.Color.Black), new System.Drawing.RectangleF
				(GetMap.Width / 2-sizef.Width/2, maxheight+1, sizef.Width, sizef.Height));
			
			// The text box above is centred on GetMap's width, which equals the canvas width, and
			// starts one row below maxheight.
			GetMap = new System.Drawing.Bitmap(newBitMap);
			GetMap.SetResolution(newBitMap.HorizontalResolution, newBitMap.VerticalResolution);
			g.Dispose();
			newBitMap.Dispose();
			if (GetUnderBitmap is AtlasOutBase)
			{
				(GetUnderBitmap as AtlasOutBase).GetMap.Dispose();
			}
		}
	}
	/// <summary>
	/// 装饰着模式 中的具体 装饰者（指北针）
	/// </summary>
	public class AtlasOutCompass : AtlasOutBase
	{
		/// <summary>
		/// Base size in pixels at 96 DPI; compassFontPix scales it.
		/// </summary>
		private int compassfontpix = 12;

		public AtlasOutCompass(double dpi)
		{
			DPI = dpi;
		}
		/// <summary>
		/// 指北针提示字符大小（像素）
		/// </summary>
		public int compassFontPix
		{
			get { return (int)(compassfontpix * DPI / 96); }
			set { compassfontpix = value; }
		}
		/// <summary>
		/// 与指北针有关的各种画画的函数的重写
		/// </summary>
		public override void OutMap()
		{
			base.OutMap();
			float size=this.compassFontPix;
			// Widens the canvas by 3.5 font sizes (42 px at size 12) and keeps the height; the
			// compass is drawn in that added strip right of the map.
			System.Drawing.Bitmap newBitMap = new System.Drawing.Bitmap(
												GetMap.Width+(int)(size*3.5),
												GetMap.Height,
												System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			newBitMap.SetResolution(GetMap.HorizontalResolution, GetMap.VerticalResolution);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newBitMap);
			//画白色背景
			System.Drawing.SolidBrush solidbru = new System.Drawing.SolidBrush(System.Drawing.Color.White);
			System.Drawing.Rectangle fullrect = new System.Drawing.Rectangle(0, 0, newBitMap.Width, newBitMap.Height);
			g.FillRectangle(solidbru, fullrect);
			//原图
			System.Drawing.Rectangle drawrect = new System.Drawing.Rectangle(0, 0, GetMap.Width, GetMap.Height);
			System.Drawing.Rectangle rectsrc = new System.Drawing.Rectangle(0, 0, GetMap.Width, GetMap.Height);
			g.DrawImage(GetMap, drawrect, rectsrc, System.Drawing.GraphicsUnit.Pixel);
			//指北针的 N的位置：
			System.Drawing.PointF npoint = new System.Drawing.PointF(GetMap.Width+(int)(1.25*size),1);
			//写字（N放在地图图片的右侧）
			float sizeN =size;
			// N is placed 1.25 font sizes into the strip and 1 px from the top, at (width + 15, 1)
			// for size 12.
			System.Drawing.Font font = new System.Drawing.Font(new System.Drawing.FontFamily("黑体"),sizeN, System.Drawing.GraphicsUnit.Pixel);
			g.DrawString("N", font, new System.Drawing.SolidBrush(System.Drawing.Color.Black), npoint);
			//画指北针箭头
			System.Drawing.Drawing2D.GraphicsPath raph = new System.Drawing.Drawing2D.GraphicsPath();
			System.Collections.Generic.List<System.Drawing.Point> points = new System.Collections.Generic.List<System.Drawing.Point>();
			//箭头顶点在N的下方
			points.Add(new System.Drawing.Point((int)(npoint.X+size/2),(int)(npoint.Y+size)));
			// The arrowhead has its tip below the N, feet one size to each side and two sizes
			// down, and a notch one size below the tip. For size 12 and map width W the points are
			// (W+21,13), (W+33,37), (W+21,25), (W+9,37), then back to the tip.
			points.Add(new System.Drawing.Point(points[0].X+(int)size,points[0].Y+2*(int)size));
			points.Add(new System.Drawing.Point(points[0].X,points[0].Y+(int)size ));
			points.Add(new System.Drawing.Point(points[0].X-(int)size,points[0].Y+2*(int)size));
			// Repeating the first point closes the outline that DrawPath strokes after the hatched
			// fill.
			points.Add(new System.Drawing.Point((int)(npoint.X+size/2),(int)(npoint.Y+size)));
			raph.AddLines(points.ToArray());
			g.FillPath(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal, System.Drawing.Color.Black, System.Drawing.Color.White), raph);
			g.DrawPath(new System.Drawing.Pen(System.Drawing.Color.Black), raph);
			GetMap = new System.Drawing.Bitmap(newBitMap);
			GetMap.SetResolution(newBitMap.HorizontalResolution, newBitMap.VerticalResolution);
			g.Dispose();
			newBitMap.Dispose();
			if (GetUnderBitmap is AtlasOutBase)
			{
				(GetUnderBitmap as AtlasOutBase).GetMap.Dispose();
			}
		}
	}
	/// <summary>
	/// 装饰着模式 中的具体 装饰者（九宫格）
	/// </summary>
	public class AtlasOutSheets : AtlasOutBase
	{
		//地图行列顺序：
		/// <summary>
		/// 地图的列表：从左上开始，按照行顺序排列
		/// </summary>
		public System.Collections.Generic.List<string> sheets = new System.Collections.Generic.List<string>()
		{"1","2","3","4","5","6","7","8"};

		/// <summary>
		/// Base size in pixels at 96 DPI; sheetsFontPix scales it.
		/// </summary>
		private int sheetsfontpix =10;

		public AtlasOutSheets(double dpi)
		{
			DPI = dpi;
		}
		/// <summary>
		/// 九宫格字体大小（像素）
		/// </summary>
		public int sheetsFontPix
		{
			get { return (int)(sheetsfontpix * DPI / 96); }
			set { sheetsfontpix = value; }
		}
		/// <summary>
		/// 与九宫格有关的各种画画的函数的重写
		/// </summary>
		public override void OutMap()
		{
			base.OutMap();
			System.Drawing.Rectangle childrect = new System.Drawing.Rectangle();
			// Each cell is 2·size+1 tall and twice that wide, 21 × 42 at size 10. The reserved
			// block is three and a half cells tall and four wide, which gives 73 × 168.
			childrect.Height = 2 * sheetsFontPix + 1;
			childrect.Width = 2 * childrect.Height;
			System.Drawing.Rectangle background = new System.Drawing.Rectangle();
			background.Height = childrect.Height * 3;
			background.Width = childrect.Width * 3;
			background.Height += childrect.Height / 2;
			background.Width += childrect.Width ;
			//判断图片上方垂直方向的空白高度（从上往下检查）
			System.Drawing.Bitmap oldBitMap = new System.Drawing.Bitmap(GetMap);
			int addHightValue = 0;
			// Counts exactly opaque white rows from the top along the column at one sixth of the
			// width, stopping at the first other pixel.
			for (int i = 0; i < oldBitMap.Height; i++)
			{

				System.Drawing.Color getcolor = oldBitMap.GetPixel(oldBitMap.Width / 6, i);
				if (getcolor.A == System.Drawing.Color.White.A
					&& getcolor.B == System.Drawing.Color.White.B
					&& getcolor.R == System.Drawing.Color.White.R
					&& getcolor.G == System.Drawing.Color.White.G
					)
				{
					addHightValue++;
				}
				else
				{
					break;
				}
			}
			//空白不够时加高加宽
			int addwidth = 0;
			int addhight = 0;
			// Extra width is what a third of the map width lacks against the block, and extra
			// height is what the blank top rows lack. A 300 px width gives 168 − 100 = 68, and 20
			// blank rows give 53. The map is then drawn shifted right and down by these amounts.
			if (oldBitMap.Width / 3 < background.Width)
			{
				addwidth = background.Width - oldBitMap.Width / 3;
			}
			if (addHightValue < background.Height)
			{
				addhight = background.Height - addHightValue;
			}
			System.Drawing.Bitmap newBitMap = new System.Drawing.Bitmap(
												GetMap.Width+addwidth,
												GetMap.Height+addhight,
												System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			newBitMap.SetResolution(GetMap.HorizontalResolution, GetMap.VerticalResolution);
			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(newBitMap);
			//画白色背景
			System.Drawing.SolidBrush solidbru = new System.Drawing.SolidBrush(System.Drawing.Color.White);
			System.Drawing.Rectangle fullrect = new System.Drawing.Rectangle(0, 0, newBitMap.Width, newBitMap.Height);
			g.FillRectangle(solidbru, fullrect);
			//原图
			System.Drawing.Rectangle drawrect = new System.Drawing.Rectangle(addwidth, addhight, GetMap.Width, GetMap.Height);
			System.Drawing.Rectangle rectsrc = new System.Drawing.Rectangle(0, 0, GetMap.Width, GetMap.Height);
			g.DrawImage(GetMap, drawrect, rectsrc, System.Drawing.GraphicsUnit.Pixel);
			//九宫格
			//画笔
			int lineSize = 1;
			System.Drawing.Pen linepen = new System.Drawing.Pen(System.Drawing.Color.Black, lineSize);
			System.Drawing.Font childfont = new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), sheetsFontPix, System.Drawing.GraphicsUnit.Pixel);
			//逐列逐行画九宫格的格子
			System.Drawing.Point startpoint = new System.Drawing.Point();
			// Cells start half a cell from the left and a quarter cell from the top, (21, 5) at
			// size 10. i steps through columns and j through rows.
			startpoint.X= childrect.Width / 2;
			for (int i = 0; i < 3;i++,startpoint.X+=childrect.Width)
			{
				startpoint.Y = childrect.Height / 4;
				for (int j = 0; j < 3; j++, startpoint.Y += childrect.Height)
				{
					childrect.X = startpoint.X;
					childrect.Y = startpoint.Y;
					//中间格画阴影
					if (i == 1 && j == 1)
					{
						// The centre cell (i 1, j 1) is hatched and gets no text.
						g.FillRectangle(new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal, System.Drawing.Color.Black, System.Drawing.Color.White), childrect);
					}
					g.DrawRectangle(linepen, childrect);
					//中间格不写文字
					if (i == 1 && j == 1)
					{
						continue;
					}
					// The outer cells take sheets entries in this order: 0 top-left, 1
					// middle-left, 2 bottom-left, 3 bottom-centre, 4 bottom-right, 5 middle-right,
					// 6 top-right, 7 top-centre.
					int cindex = -1;
					if (i == 0 && j == 0)
					{
						cindex = 0;
					}
					if (i == 0 && j == 1)
					{
						cindex = 1;
					}
					if (i == 0 && j == 2)
					{
						cindex = 2;
					}
					if (i == 1 && j == 2)
					{
						cindex = 3;
					}
					if (i == 2 && j == 2)
					{
						cindex = 4;
					}
					if (i == 2 && j == 1)
					{
						cindex = 5;
					}
					if (i == 2 && j == 0)
					{
						cindex = 6;
					}
					if (i == 1 && j == 0)
					{
						cindex = 7;
					}
					// A list shorter than eight entries, or an empty string, leaves that cell
					// without text. Text is drawn inside the cell rectangle.
					if (cindex < sheets.Count && sheets[cindex].Length>0)
					{
						g.DrawString(sheets[cindex], childfont, new System.Drawing.SolidBrush(System.Drawing.Color.Black), childrect);
					}
				}
			}
			GetMap = new System.Drawing.Bitmap(newBitMap);
			GetMap.SetResolution(newBitMap.HorizontalResolution, newBitMap.VerticalResolution);
			g.Dispose();
			newBitMap.Dispose();
			if (GetUnderBitmap is AtlasOutBase)
			{
				(GetUnderBitmap as AtlasOutBase).GetMap.Dispose();
			}
		}
	}
	/// <summary>
	/// 装饰着模式 中的具体 装饰者（地图名称）
	/// </summary>
	public class AtlasOutMapName : AtlasOutBase
	{
		//专题名称
		public string caption = "设施分布样图";
		//专题名称的文字高度（默认30像素）
		private int captionfontpix = 30;

		public AtlasOutMapName(double dpi)
		{
			DPI = dpi;
		}
		/// <summary>
		/// 专题名称字体大小（像素）
		/// </summary>
		public int captionFontPix
		{
			// Scales the 30 px base by DPI / 96, so a 300 DPI output gets 93 px.
			get { return (int)(captionfontpix * DPI / 96); }
			set { captionfontpix = value; }
		}
		/// <summary>
		/// 与专题题目有关的各种画画的函数的重写
		/// </summary>
		public override void OutMap()
		{
			base.OutMap();
			// Same pass-through as the scale stage when there is no caption or the scaled size is
			// below 1 px.
			if (caption == null || captionFontPix<1)
			{
				bitMap = GetMap;
				return;
			}
			System.Drawing.Graphics backGrapgic = System.Drawing.Graphics.FromImage(GetMap);
			// The caption wraps at half the map width.
			int maxwidth = GetMap.Width / 2;
			float size = this.captionFontPix;
			System.Drawing.Font font = new System.Drawing.Font(new System.Drawing.FontFamily("黑体"), size, System.Drawing.GraphicsUnit.Pixel);
			System.Drawing.SizeF sizef = backGrapgic.MeasureString(caption, font, maxwidth);//获得文字的大约包裹大小（行宽和行高）
			//再加上字高的1/8
            sizef.Height += size / 8f;
			// The band added above the map is the measured height plus one eighth of the font
			// size, plus 1, truncated. A measured 35 at size 30 gives 38.75, so the band is 39 px.
			backGrapgic.Dispose();
			System.Drawing.Bitmap newBitMap = new System.Drawing.Bitmap(
												GetMap.Width, GetMap.Height + (int)(sizef.Height+1),
												System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			newBitMap.SetResolution(GetMap.HorizontalResolution, GetMap.VerticalResolution);
			backGrapgic = System.Drawing.Graphics.FromImage(newBitMap);
			//画白色背景
			System.Drawing.SolidBrush solidbru = new System.Drawing.SolidBrush(System.Drawing.Color.White);
			System.Drawing.Rectangle fullrect = new System.Drawing.Rectangle(0, 0, newBitMap.Width, newBitMap.Height);
			backGrapgic.FillRectangle(solidbru, fullrect);
			//原图放在名称的下方
			System.Drawing.Rectangle drawrect = new System.Drawing.Rectangle(0, (int)(sizef.Height + 1), GetMap.Width, GetMap.Height);
			System.Drawing.Rectangle rectsrc = new System.Drawing.Rectangle(0, 0, GetMap.Width, GetMap.Height);
			backGrapgic.DrawImage(GetMap, drawrect, rectsrc, System.Drawing.GraphicsUnit.Pixel);
			//写专题名称
			backGrapgic.DrawString(caption, font, new System.Drawing.SolidBrush(System.Drawing.Color.Black),
				new System.Drawing.RectangleF(newBitMap.Width / 3, sizef.Height/4, sizef.Width, sizef.Height));

			// The caption box above starts at one third of the width and a quarter of the band
			// height down, so the caption is not centred.
			GetMap = new System.Drawing.Bitmap(newBitMap);
			GetMap.SetResolution(newBitMap.HorizontalResolution, newBitMap.VerticalResolution);
			backGrapgic.Dispose();
			newBitMap.Dispose();
			if (GetUnderBitmap is AtlasOutBase)
			{
				(GetUnderBitmap as AtlasOutBase).GetMap.Dispose();
			}
		}
	}
}
