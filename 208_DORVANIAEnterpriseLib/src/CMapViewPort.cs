/*
 * Fetches map tile images over HTTP from a tile server and stitches them into saved pictures. A
 * tile's row, column and level are turned into a page index by CalculateIndex, LookForPageID or
 * LookForBFID, usually with m_indexOffset added. GetRemoteImg then builds a request URL from the
 * file name and that index, and serves repeats from a static cache shared by all instances.
 * Requests are addressed in one of two modes. In single-server mode, a static endpoint and a
 * round-robin listener number pick the path. In load-balanced mode, a centre URL supplies the
 * server URL. SaveMap creates a viewport for each config, fetches every tile covering a rectangle
 * and draws them onto one bitmap.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Collections;
using Microsoft.JScript;
using System.Drawing;
using System.Drawing.Imaging;
using Convert = System.Convert;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 企业版业务逻辑API的控制者，客户端应用程序与gis平台交互的唯一出入口。
    /// 负责gis服务器的设定，缓存控制、管理器的获取，影像数据的请求及图象大小的控制等工作。
    /// </summary>
    public class CMapViewPort
    {
        #region iServer负载均衡模式变量
        /// <summary>
        /// Number of listeners reported by the server, shared by all instances. It bounds the
        /// round-robin listener number handed out in InitSeeMapView and is refreshed only while it
        /// is 0 or ReloadFlag is set.
        /// </summary>
        public static int ServerNum = 0;
        /// <summary>
        /// Listener number placed in the request path in single-server mode; each newly initialised
        /// instance takes the next value of threadIndex.
        /// </summary>
        private int m_CurrentIndex;
        public int CurrentIndex
        {
            get { return this.m_CurrentIndex; }
            set { this.m_CurrentIndex = value; }
        }

        /// <summary>
        /// Next listener number to hand out. It wraps to 0 when it reaches ServerNum, so with
        /// ServerNum 3 successive instances get 0, 1, 2, 0.
        /// </summary>
        private static int threadIndex = 0;
        /// <summary>
        /// When true, every single-server initialisation queries the listener count again, not only
        /// the first one.
        /// </summary>
        private static bool reLoad = false;
        public static bool ReloadFlag
        {
            get { return reLoad; }
            set { reLoad = value; }
        }

        private HttpWebRequest m_Request;
        private HttpWebResponse m_Response;
        private System.Net.IPAddress ip;
        
        /// <summary>
        /// 静态Hashtable的作用在于将图象资源重复利用
        /// </summary>
        private static Hashtable m_hImageBuffer = new Hashtable();
        /// <summary>
        /// Limit shared by all instances. Each single-server initialisation overwrites it with its
        /// bufferSize, so the two-argument constructor sets it to 0, which under the &lt;= check in
        /// GetRemoteImg still admits one entry.
        /// </summary>
        private static int m_hImageBufferSize = 100; //保存100张图片的空间大小（一张大小17K）
        /// <summary>
        /// Path segment placed after host and port in every request URL built here, and inserted by
        /// getSvrUrl into the URL it returns.
        /// </summary>
        private string seePreName = "SDS";
        /// <summary>
        /// Added to the computed page index by the GetMapImage overloads that take a file name;
        /// SetIndexOffset accepts only 0 or 2.
        /// </summary>
        private long m_indexOffset = 2;
        /// <summary>
        /// Base URL used in load-balanced mode; replaced by getSvrUrl in the centre-URL constructor
        /// and when a request fails.
        /// </summary>
        private string m_imsSvrURL = "http://localhost:5142/SDS/0/";
        private static string m_imsSvrCenterURL = "http://localhost:8080/GisCenter";
        public static bool EnableLoadBalance = false;
        /// <summary>
        /// Copied from the static flag at construction. The constructors then set it explicitly, so
        /// only the parameterless one keeps the copied value.
        /// </summary>
        private bool m_loadBalance = EnableLoadBalance;
        /// <summary>
        /// Set during the single retry in GetRemoteImg, so a second failure inside that retry
        /// throws instead of recursing again.
        /// </summary>
        private bool m_retrying = false;
        /// <summary>
        /// 企业版客户端API程序ping的BHP服务器的IP地址和监听端口，
        /// 缺省端口为5142。如果BHP与gis位于一台机器上，
        /// 注意端口区别
        /// </summary>
        public static IPEndPoint serverAddress  
            = new IPEndPoint(System.Net.IPAddress.Parse("127.0.0.1"),5142);
        
        /// <summary>
        /// ipaddress和port为负载均衡模式时为IMS服务管理器的ip和服务端口，否则为单服务模式时gis服务器ip和服务端口
        /// </summary>
        /// <param name="ipaddress"></param>
        /// <param name="port"></param>
        /// <param name="bufferSize"></param>
        public CMapViewPort(string ipaddress,int port,int bufferSize)
        {
            InitSeeMapView(ipaddress, port, bufferSize);
        }

        /// <summary>
        /// The argument replaces the static centre URL, which is then queried. Each instance keeps
        /// its own mode; EnableLoadBalance only records the mode last set.
        /// </summary>
        public CMapViewPort(string imsSvrCenterURL)
        {
            try
            {
                // The static centre URL is replaced before the query, so it stays replaced even if
                // getSvrUrl throws.
                m_imsSvrCenterURL = imsSvrCenterURL;
                m_imsSvrURL = getSvrUrl();
                EnableLoadBalance = true;
                m_loadBalance = true;
            }
            catch(Exception e)
            {
                throw e;
            }
        }

        public void InitSeeMapView(string ipaddress, int port, int bufferSize)
        {
            try
            {
                // Both flags switch to single-server mode. serverAddress is static, so the
                // endpoint set here also redirects requests from every other single-server
                // instance.
                EnableLoadBalance = false;
                m_loadBalance = false;
                ip = System.Net.IPAddress.Parse(ipaddress);
                serverAddress = new System.Net.IPEndPoint(ip, port);
                m_hImageBufferSize = bufferSize;
                seePreName = "SDS";
                // The listener count is fetched only on first use or when a reload is requested;
                // otherwise the stored ServerNum is reused.
                if (ServerNum == 0 || CMapViewPort.reLoad)
                    InitWebServerSee();
                m_CurrentIndex = threadIndex;
                CMapViewPort.threadIndex++;
                if (CMapViewPort.threadIndex == CMapViewPort.ServerNum)
                    CMapViewPort.threadIndex = 0;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
          
        /// <summary>
        /// 客户端的构造函数,与BHP通信,请求切片数据资源
        /// </summary>
        public CMapViewPort()
        {
        }
        /// <summary>
        /// 客户端的构造函数,与BHP通信,请求切片数据资源
        /// </summary>
        public CMapViewPort(string ipaddress, int port)
        {
            InitSeeMapView(ipaddress, port,0);
        }
        /// <summary>
        /// Refreshes ServerNum from the server. When the count shrinks, threadIndex restarts at 0
        /// so that numbers handed out afterwards stay below the new count.
        /// </summary>
        public void InitWebServerSee()
        {
            int leg = GetServerNumSee();
            if (ServerNum != leg)
            {
                if (ServerNum > leg)
                {
                    threadIndex = 0;
                }
                ServerNum = leg;
            }    
        }
        internal string getSvrUrl()
        {
            try
            {
                string url = string.Format("{0}/getGisService?gisType=SDS", m_imsSvrCenterURL);
                HttpWebRequest m_Request = null;
                m_Request = (HttpWebRequest)WebRequest.Create(url);
                m_Request.ContentType="GET";
                HttpWebResponse m_Response= (HttpWebResponse)m_Request.GetResponse();
                Stream m_resultStream = m_Response.GetResponseStream();
                StreamReader sr1 = new StreamReader(m_resultStream);
                string result = sr1.ReadToEnd();
                m_Response.Close();
                if (result.Trim() == "false")
                {
                    throw new Exception("从IMS服务管理中心获取GIS服务器信息失败，请检查IMS服务管理中心中配置的所有GIS服务器，并确保您所使用的许可证支持负载均衡。");
                }
                string[] strArr = result.Split('/');
                // Any other number of parts is rejected, including a reply that contains an extra
                // '/'.
                if (strArr.Length != 3)
                {
                    throw new Exception("从IMS服务管理中心获取的信息格式不正确");
                }
                return string.Format("http://{0}:{1}/{2}/{3}",strArr[0],strArr[1],seePreName,strArr[2]);
            }
            catch(Exception exp)
            {
                throw exp;
            }
        }
        /// <summary>
        /// Changes the limit shared by all instances; entries already cached are kept even if there
        /// are more of them than the new limit.
        /// </summary>
        public static void SetBufferSize(int size)
        {
            m_hImageBufferSize = size;
        }
        /// <summary>
        /// 获得服务器侦听个数。
        /// </summary>
        /// <returns></returns>
        public int GetServerNumSee()
        {
                HttpWebRequest m_Request = null;
                string url = string.Format("http://{0}:{1}/{2}/{3}/?methodName=getServerNum", serverAddress.Address, serverAddress.Port, seePreName, 0);
                m_Request = (HttpWebRequest)WebRequest.Create(url);
                m_Request.ContentType="POST";
                HttpWebResponse m_Response= (HttpWebResponse)m_Request.GetResponse();
                Stream m_resultStream = m_Response.GetResponseStream();
                StreamReader sr1 = new StreamReader(m_resultStream);
                string result = sr1.ReadToEnd();
                m_Response.Close();
                int num = 0;
                try
                {
                    // The whole response body must parse as an integer; otherwise the parse error
                    // is wrapped with a message.
                    num = Convert.ToInt32(result);
                }
                catch (Exception exp)
                {
                    throw new Exception("获取服务器监听数失败", exp);
                }
                return num;
        }

        /// <summary>
        /// 设置索引的偏置量,默认为2，分两种类型，0或2
        /// </summary>
        /// <param name="offset">偏置量类型</param>
        public void SetIndexOffset(long offset)
        {
            // Any other value is ignored and the previous offset stays.
            if (offset == 0 || offset == 2)
                m_indexOffset = offset;
        }
        
        /// <summary>
        /// 发送http请求
        /// </summary>
        /// <param name="HDFName"></param>
        /// <param name="indexOffset"></param>
        /// <returns></returns>
        private byte[] GetRemoteImg(string HDFName, long indexOffset)
        {
            // The cache key joins a server identity with the raw name and the index. In
            // load-balanced mode the identity is the server URL minus its last five characters;
            // otherwise it is the IP. The same tile from different servers is therefore cached
            // separately.
            string sKey = "";
            if (m_loadBalance)
            {
                sKey = m_imsSvrURL.Remove(m_imsSvrURL.Length - 5) + HDFName + indexOffset.ToString();
            }
            else
            {
                sKey = ip.ToString() + HDFName + indexOffset.ToString();
            }
            // A cache hit returns the stored array itself, so every caller of the same tile gets
            // the same array as the cache holds.
            if (m_hImageBuffer.ContainsKey(sKey))//缓存机制如果能命中则返回该图像
            {
                return (byte[])m_hImageBuffer[sKey];
            }

            // The escape happens after the cache lookup, so the key uses the raw name. The
            // recursive retry below receives the raw name, so it is escaped only once.
            string rawName = HDFName;
            // Percent-encoded with the JScript escape function so the name can be placed in the
            // query string.
            HDFName =GlobalObject.escape(HDFName);
            string tmpUrl = "";
            if (m_loadBalance)
            {
                // The load-balanced form appends the query to the base URL from the centre. The
                // single-server form builds the URL from host, port, the SDS segment and this
                // instance's listener number.
                tmpUrl = string.Format("{0}/?hdfname={1}&imgIndex={2}",
                    this.m_imsSvrURL, HDFName, indexOffset);

            }
            else
            {
                tmpUrl = string.Format("http://{0}:{1}/{2}/{3}/?hdfname={4}&imgIndex={5}",
                    serverAddress.Address,
                    serverAddress.Port, seePreName,this.m_CurrentIndex, HDFName, indexOffset);
            }
            m_Request = (HttpWebRequest)WebRequest.Create(tmpUrl);
            m_Request.Method = "GET";
            
            try
            {
                if (m_Request == null)
                    throw new Exception("与gis服务器之间的Http请求出现异常，为NULL");
                
                try
                {
                    // Any failure here, including an HTTP error status, takes the retry path.
                    m_Response = (HttpWebResponse)m_Request.GetResponse();
                }
                catch (Exception err)
                {
                    if (m_retrying)
                        throw new Exception("服务器连接失败!");
                    try
                    {
                        // After a request failure the code fetches a fresh server from the
                        // centre and retries once by recursion. Any error then surfaces
                        // as a generic failure.
                        m_retrying = true;
                        m_imsSvrURL = getSvrUrl();
                        byte[] imgBytes = GetRemoteImg(rawName, indexOffset);
                        return imgBytes;
                    }
                    catch
                    {
                        throw new Exception("服务器连接失败!");
                    }
                    finally
                    {
                        m_retrying = false;
                    }
                }

                try
                {
                    // Reads into 4096-byte buffers until Read returns 0, keeping each buffer and
                    // the count actually filled, since a read may return fewer bytes than asked.
                    Stream m_resultStream = m_Response.GetResponseStream();
                    int writeBytes = Convert.ToInt32(m_Response.ContentLength);

                    int count;
                    count = 0;
                    ArrayList ar_img3 = new ArrayList();
                    ArrayList arr_count = new ArrayList();

//启动了多线程后bug修复，读取图象数据出错修改为固定4096byte读取
                    while (true)//从输入流中取出数据，共读length次后就取完了
                    {
                        byte[] buf3 = new byte[4096];
                        int k = m_resultStream.Read(buf3, 0, 4096);
                        if (k == 0)
                            break;

                        count += k;
                        ar_img3.Add(buf3);
                        arr_count.Add(k);
                    }

                    // The pieces are joined in order; for example, reads of 4096, 4096 and 1000
                    // bytes give a 9192-byte image.
                    int length_image = count;
                    byte[] source_image = new byte[length_image];
                    int length = 0;

                    for (int i = 0; i < ar_img3.Count; i++)
                    {
                        byte[] tmp = (byte[])ar_img3[i];
                        int count2 = Convert.ToInt32(arr_count[i]);
                        Array.Copy(tmp, 0, source_image, length, count2);
                        length += count2;
                    }

                    // The comparison uses <=, so the cache can hold one more entry than the limit.
                    // Once full, nothing is evicted and new tiles are simply not cached. Writes
                    // are serialised, and a key already cached is not added again.
                    lock (m_hImageBuffer.SyncRoot)
                    {
                        if (m_hImageBuffer.Count <= CMapViewPort.m_hImageBufferSize && !m_hImageBuffer.ContainsKey(sKey))
                        {
                            m_hImageBuffer.Add(sKey, source_image);
                        }
                    }
                    return source_image;
                }
                catch (Exception err)
                {
                    throw new Exception("接受图片字节流失败!");
                }
                finally
                {
                    // The response is closed whether reading succeeded or not.
                    m_Response.Close();
                }
            }
            catch (Exception err)
            {
                // Every failure, including one from the retry path, reaches callers under this
                // message, with the specific error as the inner exception.
                throw new Exception("提交数据失败！",err);
            }
        }

        /// <summary>
        /// 取得一页影像数据的索引
        /// </summary>
        /// <param name="HDFName">hdf文件名</param>
        /// <param name="pageIndex">页的索引值</param>
        /// <returns></returns>
        public byte[] GetMapImage(string HDFName, int iStartLvl, int rowNo, int lineNo, int level)
        {
            long pageIndex = m_indexOffset + CalculateIndex(iStartLvl, rowNo, lineNo, level);
            return this.GetRemoteImg(HDFName, pageIndex);

        }
        public byte[] GetMapImage(string HDFName, int iStartLvl, int rowNo, int lineNo, int level, int dealSize)
        {
            // Behaves like the next overload with a page width of 256.
            long pageIndex = m_indexOffset + this.LookForPageID(level, rowNo, lineNo,dealSize,256);//此处256是估计
            return this.GetRemoteImg(HDFName, pageIndex);

        }
        public byte[] GetMapImage(string HDFName, int iStartLvl, int rowNo, int lineNo, int level, int dealSize,int imgWidth)
        {
            long pageIndex = m_indexOffset + this.LookForPageID(level, rowNo, lineNo, dealSize, imgWidth);
            return this.GetRemoteImg(HDFName, pageIndex);
        }
        /// <summary>
        /// 计算索引
        /// </summary>
        private readonly int[] m_count = 
			{
				0, 1, 5, 21, 85, 341, 1365, 5461, 21845, 87381, 349525,
				1398101,5592405,22369621,89478485,357913941,1431655765
			};
        private long[] m_globe =
			{
				0, 50, 250, 1050, 4250, 17050, 68250, 273050, 1092250, 4369050, 17476250,
				69905050, 279620250, 1118481050, 4473924250, 17895697050, 71582788250,
				286331153050, 1145324612250, 4581298449050, 18325193796250, 73300775185050
			};
        /// <summary>
        /// Each m_count entry is the previous one plus 4^(n-1): 1, 1+4 = 5, 5+16 = 21. That is the
        /// number of tiles on all levels below n when level n has 2^n by 2^n tiles. The page is the
        /// tile count between the start level and this level, plus the row-major position within
        /// the level. Beyond the table, the loop sums 2^i*2^i to get the same count.
        /// </summary>
        private int CalculateIndex(int iStartLvl, int rowNo, int lineNo, int level)
        {
            if (iStartLvl < 0 || level < iStartLvl)
            {
                return -1;
            }

            int iStartIndex = 0;
            if (level < m_count.Length)
            {
                iStartIndex = m_count[level] - m_count[iStartLvl];
            }
            else
            {
                for (int i = iStartLvl; i < level; i++)
                {
                    iStartIndex += Convert.ToInt32(Math.Pow(2, i)) * Convert.ToInt32(Math.Pow(2, i));
                }
            }
            return iStartIndex + rowNo * Convert.ToInt32(Math.Pow(2, level)) + lineNo;
        }

        /// <summary>
        /// 地球分幅的情况下取切片索引值
        /// </summary>
        /// <param name="HDFName">hdf文件名</param>
        /// <param name="pageIndex">图象行列所在的页索引</param>
        /// <returns></returns>
        public byte[] GetMapImage(HDFConfig gisConfig, int rowNo, int lineNo, int level, bool isGlobe)
        {
            long pageID = 0;
            if (false == isGlobe)
            {
                // Unlike the name-based overloads, this path does not add m_indexOffset.
                pageID = this.LookForPageID(level, rowNo, lineNo, gisConfig.DealSize, gisConfig.ImgWidth);
                return this.GetRemoteImg(gisConfig.HDFName, pageID);
            }
            else
            {
                // Globe tiling numbers pages with LookForBFID; for the example traced in
                // LookForPageID both methods give 59.
                pageID = this.LookForBFID(level,gisConfig.Degree, rowNo, lineNo, gisConfig.DealSize, gisConfig.ImgWidth);
                return this.GetRemoteImg(gisConfig.HDFName, pageID);
            }
        }

        /// <summary>
        /// 查询行列所在索引页的id, 比例的转化可以使用double以获得更加精确的结果
        /// </summary>
        /// <param name="iPower"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="lbigsize"></param>
        /// <param name="iPageWidth"></param>
        /// <returns></returns>
        private int LookForPageID(int iPower, int row, int col, int lbigsize, int iPageWidth)
        {
            // Pages at a level are grouped into square blocks of smallrate by smallrate tiles,
            // where smallrate is dealSize divided by the page width (1024 / 256 = 4). Blocks are
            // ordered row-major, and so are the tiles inside each block. Counting starts at
            // m_count[iPower], not relative to a start level.
            int iStartIndex = m_count[iPower];
            int smallrate = lbigsize / iPageWidth;
            double size = Math.Pow(2, iPower);

            double nedWidth = size;
            double nedHeight = size;

            // A row or column beyond 2^level returns -1.
            if (row >= nedWidth || col >= nedHeight)
            {
                return -1;
            }

            // Example with level 3, ratio 4, row 5 and column 2: block row 1, block column 0,
            // block start 21 + 1*8*4 = 53, result 53 + 1*4 + 2 = 59.
            if (Convert.ToInt32(size) >= smallrate)
            {
                int s_bld_nrow = Convert.ToInt32(size / smallrate);
                int n_column = (int)Math.Floor(row / size * s_bld_nrow);
                int n_row = (int)Math.Floor(col / nedWidth * s_bld_nrow);
                int imgID1 = iStartIndex + n_column * Convert.ToInt32(nedWidth) * smallrate + n_row * smallrate * smallrate;
                return imgID1 + (row % smallrate) * smallrate + col % smallrate;
            }
            else
            {
                // When the level is narrower than one block, plain row-major numbering is used.
                return iStartIndex + row * Convert.ToInt32(nedWidth) + col;
            }
		}

		private void ComputerGlobeIndex(double dgree)
		{
			long count = 0;

			m_globe[0] = 0;
			for(int i=1;i<21;i++)
			{
				long m_value_x = Convert.ToInt64(180*Math.Pow(2,i)/dgree);
				long m_value_y = 2*m_value_x;
				count += m_value_x*m_value_y;
				m_globe[i] = count;
			}
		}

      

		/// <summary>
		/// Uses the same block numbering as LookForPageID, but with integer arithmetic. For level
		/// 3, ratio 4, row 5 and column 2: block row 5*2/8 = 1, block column 0, start 21 + 1*2*4*4
		/// = 53, result 53 + 1*4 + 2 = 59.
		/// </summary>
		private long LookForBFID(int iPower, double LZTS, long rowIndex, long colIndex, int bigPicSize, int pageWidth)
		{
			long iRank = (long)Math.Pow(2, iPower); //i 转化为 double 型

			// A negative or too-large row or column returns -1.
			if (rowIndex < 0 || colIndex < 0 || rowIndex >= iRank || colIndex >= iRank)
				return -1;

			int tmppageWidth = bigPicSize / pageWidth;
			// Numbering falls back to row-major only when a block is wider than the whole level; a
			// block exactly as wide as the level takes the block path.
			if(tmppageWidth >Math.Pow(2, iPower))
			{
				return m_count[iPower] + rowIndex * iRank + colIndex;
			}

			long iStartIndex = m_count[iPower];

			long uiZTS =iRank/tmppageWidth;
			long n_columnBIG = rowIndex*uiZTS/iRank;//大块索引：实际要跟行列的方法判断一致
			long n_rowBIG = colIndex*uiZTS/iRank;
			long imgIDBIG = iStartIndex + n_columnBIG*uiZTS*tmppageWidth*tmppageWidth+n_rowBIG*tmppageWidth*tmppageWidth;

			return imgIDBIG+(rowIndex-n_columnBIG*tmppageWidth)*tmppageWidth+(colIndex-n_rowBIG*tmppageWidth);
		} 
        #endregion

        #region BHP客户端功能

	   public byte[] SaveMap( HDFConfig[] gisConfig, MapRectangle rect, int mapLevel, ImageFormat fileFormat )
		{
			// Passing 0, 0 makes SaveMap number tiles with CalculateIndex.
			return SaveMap(gisConfig, rect, mapLevel,fileFormat, 0, 0);
		} 

		public byte[] SaveMap( HDFConfig[] gisConfig, MapRectangle rect, int mapLevel, ImageFormat fileFormat,
			int dealSize, int imgWidth)
		{
			// For mapLevel 1 or more this is 2^mapLevel tiles per side, for example 8 at level 3,
			// which makes the map 2048 pixels across.
			int picCountLine = 2<<(mapLevel-1);
			int st = picCountLine*256;

			MapRectangle temp = gisConfig[0].MapRect;
			double xlength = temp.XMaxMap - gisConfig[0].MapRect.XMinMap;
			// Map units per pixel, taken from the first config's x extent; all configs are placed
			// with this scale and extent.
			double per = xlength/st;

			// Tile columns of the rectangle's left and right edges and tile rows of its top and
			// bottom edges. Rows are counted upward from the map's lower edge, so the loop below
			// runs from startIndexY down to endIndexY.
			int startIndexX = Convert.ToInt32(Math.Floor((rect.XMinMap - gisConfig[0].MapRect.XMinMap)/per/256));
			int startIndexY = Convert.ToInt32(Math.Floor((rect.YMaxMap - gisConfig[0].MapRect.YMinMap)/per/256));
			int endIndexX = Convert.ToInt32(Math.Floor((rect.XMaxMap - gisConfig[0].MapRect.XMinMap)/per/256));
			int endIndexY = Convert.ToInt32(Math.Floor((rect.YMinMap - gisConfig[0].MapRect.YMinMap)/per/256));

			// Pixel offset of the rectangle's top-left corner inside its first tile. For example,
			// an extent of 0 to 2048 at level 3 gives per 1, and an XMinMap of 300 gives column 1
			// and blankX 300 - 256 = 44, so tiles start at x = -44.
			int blankY = (int)((gisConfig[0].MapRect.YMinMap + (startIndexY+1)*256*per -rect.YMaxMap)/per);
			int blankX = (int)((rect.XMinMap - gisConfig[0].MapRect.XMinMap -startIndexX*256*per)/per);

			CMapViewPort viewPort = null;
			Image infpic = null;

			int width = (int)((rect.XMaxMap - rect.XMinMap)/per);
			int height = (int)((rect.YMaxMap - rect.YMinMap)/per);
					
			// The output is the size of the rectangle in pixels; skipped tiles leave the white
			// background.
			Bitmap bmpTest = new Bitmap(width,height);
			Graphics gs = Graphics.FromImage(bmpTest);
			gs.Clear(Color.White);

			byte[] img =null;
			// j is reset per config, so tiles from each config are overlaid on the same rows.
			int j = -1;
			int i=-1;

			for(int hdfIndex=0;hdfIndex<gisConfig.Length;hdfIndex++)
			{
				j = -1;
				// Each config gets its own single-server viewport, which also resets the static
				// endpoint and the static load-balance flag for every instance.
				viewPort = new CMapViewPort(gisConfig[hdfIndex].GisServerIP,gisConfig[hdfIndex].GisServerPort,CMapViewPort.m_hImageBufferSize);
				viewPort.SetIndexOffset(this.m_indexOffset);
				for(int rowNo=startIndexY; rowNo >= endIndexY;rowNo--)
				{
					j++;
					i=-1;
					for(int columnNo=startIndexX;columnNo<=endIndexX;columnNo++)
					{
						i++;
						// Tiles outside the level's grid are skipped, but i still advances, so
						// later tiles keep their columns.
						if(rowNo<0 || columnNo<0 || rowNo>=picCountLine || columnNo>=picCountLine)
							continue;//地图范围外不保存
						if(dealSize == 0 && imgWidth == 0)
							img = viewPort.GetMapImage(gisConfig[hdfIndex].HDFName,gisConfig[hdfIndex].StartLevel, rowNo, columnNo, mapLevel);
						else
							img = viewPort.GetMapImage(gisConfig[hdfIndex].HDFName,gisConfig[hdfIndex].StartLevel, rowNo, columnNo, mapLevel, dealSize, imgWidth);
						MemoryStream imgStream = new MemoryStream(img);
						infpic = Image.FromStream(imgStream);
						// i and j count tiles from the rectangle's first column and row, so a tile
						// lands at 256*i - blankX, 256*j - blankY. Configs drawn later paint over
						// earlier ones.
						gs.DrawImage(infpic, (i*256)-blankX,(j*256)-blankY, 256, 256);//参数为目标矩形的左上点XY值，后两个为目标矩形的高宽值
					}
				}
			}   

			MemoryStream mstream = new MemoryStream();
			// The bitmap is encoded in memory in the requested format, and those bytes are
			// returned.
			bmpTest.Save(mstream, fileFormat);
			gs.Dispose();
            if (infpic != null)
                infpic.Dispose();
            bmpTest.Dispose();
			byte[] saveImgBytes = mstream.ToArray();
			return saveImgBytes;
		}

        public void SaveMap(HDFConfig[] gisConfig, MapRectangle rect, int mapLevel, ImageFormat fileFormat, string savePath)
        {
            // Writes the result to savePath, replacing any existing file.
            byte[] saveBytes = SaveMap(gisConfig, rect, mapLevel, fileFormat,0,0);            
            if (File.Exists(savePath))
                File.Delete(savePath);
            FileStream fs = File.Create(savePath);
            fs.Write(saveBytes, 0, saveBytes.Length);
            fs.Close();
        }

        public void SaveMap(HDFConfig[] gisConfig, MapRectangle rect, int mapLevel, ImageFormat fileFormat, string savePath,int dealSize,int imgWidth)
        {
            byte[] saveBytes = SaveMap(gisConfig, rect, mapLevel, fileFormat, dealSize, imgWidth);
            if (File.Exists(savePath))
                File.Delete(savePath);
            FileStream fs = File.Create(savePath);
            fs.Write(saveBytes, 0, saveBytes.Length);
            fs.Close();
        }
        public void Dispose()
        {
            // Clears the cache shared by all instances, not only entries fetched by this one.
            ClearImageBuffer();
        }
        /// <summary>
        /// 清除客户缓冲
        /// </summary>
        public void ClearImageBuffer()
        {
            // The count is checked before taking the lock; the clear itself is serialised with
            // cache writes.
            if (m_hImageBuffer.Count > 0)
            {
                lock (m_hImageBuffer.SyncRoot)
                    m_hImageBuffer.Clear();
            }
        }
        #endregion

	}
	}
