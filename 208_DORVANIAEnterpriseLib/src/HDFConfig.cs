/*
 * Holds the settings needed to fetch tiles from one HDF file: server IP and port, file name, map
 * rectangle, start level, tile width, processing-region size and degree value.
 * CMapViewPort.SaveMap reads the server, the name, the start level and the first config's
 * rectangle. GetMapImage with an HDFConfig reads DealSize and ImgWidth to group pages into blocks
 * of DealSize / ImgWidth tiles per side, and passes Degree on for globe tiling. Sequential layout
 * with ANSI strings fixes the field order and string form when the struct is marshalled.
 */
using System.Runtime.InteropServices;
namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// HDFConfig结构的名称、业务逻辑相关结构数据成员。
	/// 记录空间对象索引体系结构动态切片文件的gis服务器名,
	/// hdf文件名，起始层，地图范围等等。方便类及函数调用。
	/// </summary>
    /// 
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
	public struct HDFConfig
	{
		private string gisip;
		private int gisport;
		private string m_name;
		private MapRectangle mrect;
		private int m_lev;

        /// <summary>
        /// Width of one tile page in pixels. DealSize divided by this gives the block ratio, for
        /// example 1024 / 256 = 4.
        /// </summary>
        private int imgWidth;
        /// <summary>
        /// Size, in pixels, of the region whose pages are numbered together as one block.
        /// </summary>
        private int dealSize;
        /// <summary>
        /// Passed as the degree argument to LookForBFID when globe tiling is requested.
        /// </summary>
        private double degree;

		/// <summary>   
		///  设置或获取hdf文件所在gis服务器IP地址 
		/// </summary>
		public string GisServerIP
		{
			get {return gisip;}
			set {gisip = value;}
		}
		
		/// <summary>   
		///  设置或获取hdf文件所在GIS服务器的端口 
		/// </summary>
		public int GisServerPort
		{
			get {return gisport;}
			set {gisport = value;}
		}
		


		///  设置或获取hdf文件名
		public string HDFName
		{
			get {return m_name;}
			set {m_name = value;}
		}

		/// <summary>   
		///  设置或获取hdf文件所对应的行列范围 
		/// </summary>
		public MapRectangle MapRect
		{
			get {return mrect;}
			set {mrect = value;}
		}
		/// <summary>
		/// 设置或获取hdf地图开始级别
		/// </summary>
		public int StartLevel
		{
			get {return m_lev;}
			set {m_lev = value;}
		}

        /// <summary>
        /// 设置或获取图片的宽度,缺省为256
        /// </summary>
        public int ImgWidth
        {
            get { return imgWidth; }
            set
            {
                // Only 256 or 512 is stored; any other value is ignored and the old width stays.
                // The constructors assign the field directly, so they can set any width.
                if((value == 256) || (value == 512))
                    imgWidth = value;
            }
        }

        /// <summary>
        /// 设置或获取切片图片处理区域的大小，1024为经验值。
        /// 值越大，并行度越高，相应的性能越好
        /// </summary>
        public int DealSize
        {
            get { return dealSize; }
            set { dealSize = value; }
        }

        /// <summary>
        /// 设置或获取切片图片中每层分度的值，缺省为36.0
        /// </summary>
        public double Degree
        {
            get { return degree; }
            set { degree = value; }
        }

		/// <summary>
		/// HDFConfig构造函数
		/// </summary>
		/// <param name="gisServerIP">gis服务器IP地址</param>
		/// <param name="gisServerPort">gis服务器的侦听端口</param>
		/// <param name="hdfName">hdf文件名</param>
		/// <param name="rect">地图行列范围，该参数可由GetMapRange函数获得</param> 
		/// <param name="startLevel">地图开始级别</param>
		public HDFConfig(string gisServerIP,int gisServerPort,string hdfName,MapRectangle rect,int startLevel)
		{
			gisip = gisServerIP;
			gisport = gisServerPort;
			m_name = hdfName;
			mrect = rect;
			m_lev = startLevel;
            // Defaults are 256-pixel tiles, a 1024 region and 36.0. A struct created with new
            // HDFConfig() instead has 0 for all three and null strings.
            imgWidth = 256;
            dealSize = 1024;
            degree = 36.0;
		}
        /// <summary>
        /// HDFConfig构造函数,该结构StartLevel默认为0
        /// </summary>
        /// <param name="gisServerIP">gis服务器IP地址</param>
        /// <param name="gisServerPort">gis服务器的侦听端口</param>
        /// <param name="hdfName">hdf文件名</param>
        /// <param name="rect">地图行列范围，该参数可由GetMapRange函数获得</param>
        public HDFConfig(string gisServerIP, int gisServerPort, string hdfName, MapRectangle rect)
        {
            gisip = gisServerIP;
            gisport = gisServerPort;
            m_name = hdfName;
            mrect = rect;
            // A start level of 0 makes CalculateIndex count pages from the first level.
            m_lev = 0;
            imgWidth = 256;
            dealSize = 1024;
            degree = 36.0;
        }

        /// <summary>
        /// HDFConfig构造函数
        /// </summary>
        /// <param name="gisServerIP">gis服务器IP地址</param>
        /// <param name="gisServerPort">gis服务器的侦听端口</param>
        /// <param name="hdfName">hdf文件名</param>
        /// <param name="rect">地图行列范围，该参数可由GetMapRange函数获得</param> 
        /// <param name="startLevel">地图开始级别</param>
        /// <param name="imgWidth">图片的宽度，缺省为256</param>
        /// <param name="dealSize">切片图片处理区域的大小，缺省为1024。
        /// 值越大，并行度越高，相应的性能越好</param>
        /// <param name="degree">切片图片中每层分度的值，缺省值为36.0</param>
        public HDFConfig(string gisServerIP, int gisServerPort, string hdfName, MapRectangle rect,
            int startLevel,int imgWidth,int dealSize,double degree)
        {
            gisip = gisServerIP;
            gisport = gisServerPort;
            m_name = hdfName;
            mrect = rect;
            m_lev = startLevel;
            // Taken as given, without the 256/512 check of the ImgWidth setter.
            this.imgWidth = imgWidth;
            this.dealSize = dealSize;
            this.degree = degree;
        }

        /// <summary>
        /// HDFConfig构造函数,StartLevel默认为0
        /// </summary>
        /// <param name="gisServerIP">gis服务器IP地址</param>
        /// <param name="gisServerPort">gis服务器的侦听端口</param>
        /// <param name="hdfName">hdf文件名</param>
        /// <param name="rect">地图行列范围，该参数可由GetMapRange函数获得</param>
        /// <param name="imgWidth">图片的宽度，缺省为256</param>
        /// <param name="dealSize">切片图片处理区域的大小，缺省为1024。
        /// 值越大，并行度越高，相应的性能越好</param>
        public HDFConfig(string gisServerIP, int gisServerPort, string hdfName, MapRectangle rect,
            int imgWidth, int dealSize)
        {
            gisip = gisServerIP;
            gisport = gisServerPort;
            m_name = hdfName;
            mrect = rect;
            m_lev = 0;
            this.imgWidth = imgWidth;
            this.dealSize = dealSize;
            // Degree keeps the default 36.0 in this constructor.
            this.degree = 36.0;
        }
	}
	
}
