/*
 * Acts as a per-session client for a remote map service. Each public operation fills a request
 * object from the BasLib types, turns it into XML with SerilizeClassToString, and sends it through
 * the WebServerHttp instance that Innit creates; the XML reply is read back with DeserializeToObj.
 * Innit gives that one WebServerHttp to the query, edit and spatial-analysis helpers, so they
 * share its connection, server slot and client GUID. LoadMap has to run before most other calls,
 * because it sets MapNameObj, the CWebMap in m_MapObj and the map bounds that later requests and
 * layer lookups read. Static fields hold process-wide state: a round-robin server index used by
 * each new instance and two caches of load-map results. Many instance methods hold a Monitor lock
 * on the instance while they build and send a request, so those calls on one object from several
 * threads run one at a time.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Serialization;
using Mapgis7.WebService.BasLib;
using System.Net;
using DORVANIA.EnterpriseLib.Sic.Definitions;
using DORVANIA.EnterpriseLib.PreCondition;
using System.Collections;


namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// GIS MapGIS IMS的数据访问 内部(内核)类
    /// C# MapGIS 数据访问SOCKET客户封装类
    /// </summary>
    
    //数据访问公共类
    public class CMapBase
    {

        /// <summary>
        /// The next server slot to hand out when no GisMgr is in use. Innit and AddThread give out
        /// the current value, then add one and reset to 0 once it equals ServerNum. With ServerNum
        /// 3, successive instances get slots 0, 1, 2, 0 and so on.
        /// </summary>
        private static int threadIndex = 0;//当前线程Index;
        /// <summary>
        /// The server count cached from WebServerHttp.GetServerNum by GetServerNum. Innit fetches
        /// it again while it is still 0 or while reloadFlg is set.
        /// </summary>
        private static int ServerNum = 0;//配置文件中的Server个数
        /// <summary>
        /// Both caches are keyed by the full document name list and filled together. They are static
        /// and not locked, so every session in the process shares them.
        /// </summary>
        private static Hashtable loadMapresultHashtable = new Hashtable();//缓存openmap的结果
        /// <summary>
        /// LoadMap tests only loadMapresultHashtable for the key and then reads this table with the
        /// same key. An entry must therefore exist in both tables, or in neither, for a cache hit
        /// to produce a usable CLoadMapRlt.
        /// </summary>
        private static Hashtable loadMapResult2HashTable = new Hashtable();//缓存openmap的结果

        /// <summary>
        /// This is static, so the instance property SaveLoadmapResultFlag switches caching for
        /// every CMapBase in the process at once. While it is true, LoadMap reads from the two
        /// tables and adds new entries to them.
        /// </summary>
        private static bool m_saveLoadmapResultFlag = false;//缓存loadmap中的数据
        /// <summary>
        /// When true, Innit asks WebServerHttp for the server count again even though ServerNum is
        /// already non-zero. It is read and written through the static ReLoadFlg property. The
        /// obsolete getreloadflag and setreloadflag methods do not touch it.
        /// </summary>
        private static bool reloadFlg = false;//重新从GISMgr获取Server地址

        private static Hashtable m_HttpHash;

        /// <summary>
        /// Copied from the WebServerHttp in Innit and again in CheckSocketConnection. The
        /// GisServerAddress setter writes this field, but its getter reads m_HttpObj.GisAdd
        /// instead. A value set from outside is used only when CheckSocketConnection passes it to
        /// sendGisSvr.
        /// </summary>
        private IPEndPoint gisAdd;
        /// <summary>
        /// The manager endpoint that pairs with gisAdd. It follows the same split: the setter
        /// writes this field, the getter reads the WebServerHttp, and CheckSocketConnection is what
        /// sends it on.
        /// </summary>
        private IPEndPoint gisMaAdd;
        private WebServerHttp m_HttpObj;
        /// <summary>
        /// Set by GetMapImage only after GetImg returns without an exception, so a failed request
        /// leaves the previous name in place.
        /// </summary>
        private string mapImageName;
        /// <summary>
        /// Set at the end of GetEagleImage, after the image request has finished. An early -1
        /// return from that method leaves it unchanged.
        /// </summary>
        private string eagleImageName;
        /// <summary>
        /// Innit sets this to png. GetImg, GetFclsImg and GetEagleImage map it to the request's
        /// image format, with JPG for any other enum value. GetImg also appends its enum name to
        /// the file name as the extension.
        /// </summary>
        private ImageFormatEnum fileType;
        private CWebMap m_MapObj;
        /// <summary>
        /// The page count of the last selection, written by BuildPageRange after each select.
        /// GetOnePageResult accepts only pages 1 to pageCount, so before the first select (value 0)
        /// every page number is refused.
        /// </summary>
        private long pageCount;
        private QueryOper m_queryOper;
        private EditOper m_editOper;
        private SpaceAnalyse m_spaseAnalyseOper;
        private CommonOper m_commonOper;
        /// <summary>
        /// The document name list from the most recent LoadMap. Most requests send it as their
        /// MapName. LoadMap assigns it before contacting the server, so after a failed load it
        /// holds the new names, not the ones that were last loaded.
        /// </summary>
        private COpenMap MapNameObj;

        #region 属性
        /// <summary>
        /// Writes a static field of WebServerHttp, so a change applies to all instances in the
        /// process, not just this one.
        /// </summary>
        public static string Prefix
        {
            get
            {
                return WebServerHttp.prefixName;
            }
            set
            {
                WebServerHttp.prefixName = value;
            }
        }

        /// <summary>
        /// Read by Innit in the next constructor call. Setting it true makes each new instance
        /// fetch the server count again until it is reset.
        /// </summary>
        public static bool ReLoadFlg
        {
            get
            {
                return reloadFlg;
            }
            set
            {
                reloadFlg = value;
            }
        }
        /// <summary>
        /// 空间查询结果库连接串
        /// </summary>
        public string SpatialOpRltDbConn
        {
            get
            {
                // This and the other spatial-analysis properties pass straight through to the
                // SpaceAnalyse helper, which Innit creates. They work right after construction,
                // before any map is loaded.
                return m_spaseAnalyseOper.m_spatialOpRltDbConn;
            }
            set
            {
                m_spaseAnalyseOper.m_spatialOpRltDbConn = value;
            }
        }

        /// <summary>
        /// 空间查询结果库类型
        /// </summary>
        public SpatialRltDbTypeEnum SpatialOpRltDbType
        {
            get
            {
                return m_spaseAnalyseOper.m_dbtype;
            }
            set
            {
                m_spaseAnalyseOper.m_dbtype = value;
            }
        }

        /// <summary>
        /// 选择的选择结果图层索引
        /// </summary>
        public long SelectedLayerIndex
        {
            get
            {
                // GetMapID also writes this value whenever it is given a non-negative layer index,
                // so a later query can change it without this setter being called.
                return m_queryOper.m_GetPageLayer;
            }
            set
            {
                m_queryOper.m_GetPageLayer = value;
            }
        }
       
        /// <summary>
        /// 修改当前的ZipFile对象名，就是修改下次GetZipFile返回的名字
        /// </summary>
        public string ZipFileName
        {
            get
            {
                // GetZipFile returns whatever this property holds after the helper's GetZipFile
                // has run, so the helper can replace a value set here.
                return m_spaseAnalyseOper.zipFileName;
            }
            set
            {
                m_spaseAnalyseOper.zipFileName = value;
            }
        }

        /// <summary>
        /// 空间分析结果要素名。用户可以用
        /// LastAnalyseLayerType来判断开空间分析结果是要素类还是影像还是网络要素类
        /// </summary>
        public string SpacialAnalyseRltFName
        {
            get
            {
                // Read-only here; the spatial-analysis helper fills it. The value belongs to the
                // most recent analysis on this instance.
                return m_spaseAnalyseOper.spacialAnalyseRltFeaName;
            }
        }

        /// <summary>
        /// 空间分析结果图象数据集名
        /// </summary>
        public string SpacialAnalyseRltHDFName
        {
            get
            {
                return m_spaseAnalyseOper.spacialAnalyseRltHDFName;
            }
        }
        /// <summary>
        /// 获取最近一次空间分析的图层类型
        /// </summary>
        public LayerTypeEnum LastAnalyseLayerType
        {
            get
            {
                // Each analysis method in this class except SpatialOverlayByGeom sets this on the
                // helper before it calls the server. It therefore changes even when the analysis
                // then throws.
                return m_spaseAnalyseOper.lastAnalyseLayerType;
            }
        }

        
        /// <summary>
        /// 地图图象名
        /// </summary>
        public string MapImageName
        {
            get
            {
                // Holds the name passed to the last successful GetMapImage, without the extension
                // that GetImg adds to the file it writes.
                return mapImageName;
            }
        }

        /// <summary>
        /// 鹰眼图象名
        /// </summary> 
        public string EagleImageName
        {
            get
            {
                // Holds the imageFileName given to the last GetEagleImage that completed its
                // request.
                return eagleImageName;
            }
        }
        /// <summary>
        /// 图象高度
        /// </summary>
        public int ImageHeight
        {
            get
            {
                // Pixel height sent with every GetImg and GetFclsImg request; Innit starts it at
                // 300. The MapDisplayBound setter divides ImageWidth by this value to get the
                // target aspect ratio, so change the size before setting the display bound.
                return m_commonOper.imageHeight;
            }
            set
            {
                m_commonOper.imageHeight = value;
            }
        }

        /// <summary>
        /// 图象宽度
        /// </summary> 
        public int ImageWidth
        {
            get
            {
                // Pixel width, started at 400 by Innit. With the default height of 300 it gives a
                // target ratio of 1.3333 in the MapDisplayBound setter.
                return m_commonOper.imageWidth;
            }
            set
            {
                m_commonOper.
                    imageWidth = value;
            }
        }

        /// <summary>
        /// 地图是否显示图形的原始颜色0不显示，1显示
        /// </summary>
        public int OriginalFlag
        {
            get
            {
                // Innit starts this at 0. The value lives only in the common helper; no request
                // built in this class reads it.
                return m_commonOper.m_originalFlag;
            }
            set
            {
                m_commonOper.m_originalFlag = value;
            }
        }

        /// <summary>
        /// 地图是否显示透明度0不显示，1显示.jpg不需要
        /// </summary>
        public int TransparentFlag
        {
            get
            {
                // Innit starts this at 1. Like OriginalFlag, it is kept in the common helper and
                // is not put into any request built here.
                return m_commonOper.m_transparentFlag;
            }
            set
            {
                m_commonOper.m_transparentFlag = value;
            }
        }


        /// <summary>
        /// 图象格式
        /// </summary>
        public ImageFormatEnum ImageFormat
        {
            get
            {
                // Reading or writing this is the same as using fileType directly, and it has the
                // same effect on the three image requests.
                return fileType;
            }
            set
            {
                fileType = value;
            }
        }

        /// <summary>
        /// 地图文档的范围
        /// </summary>
        public OpCRect MapOriginalBound
        {
            get
            {
                // LoadMap gives the loaded result to m_commonOper.SetMapBound, which sits next to
                // this bound in the same helper. Setting it here skips that path.
                return m_commonOper.mapBound;
            }

            set
            {
                m_commonOper.mapBound = value;
            }
        }


        /// <summary>
        /// 修改地图显示范围(m_commonOper.displayMapBound),会根据地图图片尺寸自动纠正。
        /// 输出用变量
        /// </summary>
        public OpCRect MapDisplayBound
        {
            get
            {
                // Returns the corrected extent, which can differ from what was assigned: the
                // setter widens one axis so the extent matches the image shape.
                return m_commonOper.displayMapBound;
            }
            set
            {
                // The width-to-height ratio of the requested extent. For X 0..1000 and Y 0..500
                // this is 2.0.
                double dSrcRatio = Math.Abs((value.XMax - value.XMin)) / Math.Abs((value.YMax - value.YMin));
                // A zero-height extent or a zero image height leaves the current display bound
                // unchanged, and the ratio computed above is not used.
                if (Math.Abs((value.YMax - value.YMin)) == 0 || m_commonOper.imageHeight == 0)
                    return;
                // The ratio the picture needs. With a 400 by 300 image it is 1.3333.
                double dAimRatio = (double)m_commonOper.imageWidth / (double)m_commonOper.imageHeight;
                double v;
                // If the extent is wider than the picture, the X range is kept and the Y range
                // grows from YMin. For X 0..1000, Y 0..500 and a ratio of 1.3333, v is 1000 /
                // 1.3333 = 750, giving Y 0..750. YMax is recomputed from YMin, so the extent grows
                // upward from its lower edge.
                if (dSrcRatio > dAimRatio) //Source too wide
                {
                    //要修改的地图显示范围Y值
                    v = Math.Abs(value.XMax - value.XMin) / dAimRatio;
                    m_commonOper.displayMapBound.XMin = value.XMin;
                    m_commonOper.displayMapBound.YMin = value.YMin;
                    m_commonOper.displayMapBound.XMax = value.XMax;
                    // Setting YMax to YMin plus the height gives a bound whose shape matches
                    // ImageWidth to ImageHeight, so the server can draw it without stretching.
                    m_commonOper.displayMapBound.YMax = value.YMin + v;
                }
                else //Source too high
                {
                    //要修改的地图显示范围X值
                    v = Math.Abs(value.YMax - value.YMin) * dAimRatio;
                    // This branch keeps the Y range and widens X from XMin. For X 0..300, Y 0..600
                    // and a ratio of 1.3333, v is 600 * 1.3333 = 800, giving X 0..800. An extent
                    // that already has the image's exact ratio also lands here and is left the
                    // same size.
                    m_commonOper.displayMapBound.XMin = value.XMin;
                    m_commonOper.displayMapBound.YMin = value.YMin;
                    m_commonOper.displayMapBound.XMax = value.XMin + v;
                    m_commonOper.displayMapBound.YMax = value.YMax;
                }

            }
        }


        /// <summary>
        /// 鹰眼区域范围
        /// </summary>
        public OpCRect EagleBound
        {
            get
            {
                // A plain pass-through to the common helper; no request is sent.
                return m_commonOper.eagleBound;
            }
            set
            {
                m_commonOper.eagleBound = value;
            }
        }

        private OpCRect newEagleBound
        {
            get
            {
                // Private. GetEagleImage reads this right after calling m_commonOper.SetEagleBound
                // and uses it as the display rectangle of the eagle-eye request.
                return m_commonOper.newEagleBound;
            }
            set
            {
                m_commonOper.newEagleBound = value;
            }
        }


        /// <summary>
        /// map对象
        /// </summary>
        public CWebMap MapObj
        {
            // Null until the first successful LoadMap. Layer lookups in DeleteLayer, the clip
            // methods and NetAnalysis read it without their own check.
            get { return m_MapObj; }
        }


        /// <summary>
        /// 层属性
        /// </summary>
        public CMpAtt LayerAttributes
        {
            // LoadMap replaces this with a new CMpAtt sized to the layer count, so any values held
            // from a previously loaded map are dropped.
            get
            { return m_queryOper.m_pAtt; }
        }
        /// <summary>
        /// 最新可用的选择结果
        /// </summary>
        public OpCSelectResult LastSelectResult
        {
            get
            {
                // The select methods go through m_queryOper, which fills selectResult.
                // BuildPageRange and SelectResultPageCount both read TotalCount from it.
                return m_queryOper.selectResult;
            }
            set
            {
                m_queryOper.selectResult = value;
            }
        }
        /// <summary>
        /// 用于达到每页记录数的页码数为只读
        /// </summary>
        public long SelectResultPageCount
        {
            get
            {
                // Rounds up with the fixed displayedPerPage of 20, not with RecordsCountOfPage.
                // For 45 records: 45 % 20 is 5, so the result is 45 / 20 + 1 = 3. For 40 records
                // it is exactly 2. With a different page size this can differ from pageCount.
                if ((LastSelectResult.TotalCount % this.displayedPerPage) == 0)
                {
                    return (LastSelectResult.TotalCount / displayedPerPage);
                }
                else
                {
                    return (LastSelectResult.TotalCount / displayedPerPage + 1);
                }
            }
        }
  
        /// <summary>
        /// 获取Gis2Msg的地址
        /// </summary>
        public IPEndPoint GisServerAddress
        {
            get
            {
                // Reads the live WebServerHttp, not the gisAdd field that the setter writes, so a
                // set value is not visible here.
                return m_HttpObj.GisAdd;
            }
            set
            {
                gisAdd = value;
            }
        }

        /// <summary>
        /// 获取Server端GIS管理器的客户端访问地址
        /// </summary>
        public IPEndPoint GisServerManagerAddress
        {
            get
            {
                // Like GisServerAddress, the getter and setter use different storage: the
                // WebServerHttp on read, the gisMaAdd field on write.
                return m_HttpObj.GisMaAdd;
            }
            set
            {
                gisMaAdd = value;
            }
        }

        /// <summary>
        /// 设置为true,并SpatialAnalyse分析之后，客户端才返回分析的结果数据，为false,客户端将不为客户进行
        /// 任何的分析结果数据获取
        /// </summary>
        public bool GetFileFlag
        {
            get
            {
                // GetSpatialAnalysisResult checks this first and returns without doing anything
                // when it is false.
                return m_spaseAnalyseOper.m_bGetfile;
            }
            set
            {
                m_spaseAnalyseOper.m_bGetfile = value;
            }
        }

        /// <summary>
        /// 是否缓存loadmap结果集
        /// </summary>
        public bool SaveLoadmapResultFlag
        {
            get
            {
                // Although it looks like an instance property, it reads and writes the static
                // flag, so one instance turning caching on or off affects all others.
                return CMapBase.m_saveLoadmapResultFlag;
            }
            set
            {
                CMapBase.m_saveLoadmapResultFlag = value;
            }
        }

        /// <summary>
        /// 标识访问请求是否为异步
        /// </summary>
        public static bool AsyncOper
        {
            get
            {
                // A static flag on WebServerHttp that applies to every instance in the process.
                return WebServerHttp.m_bAsync;
            }
            set
            {
                WebServerHttp.m_bAsync = value;
            }
        }

        
        /// <summary>
        /// 每页显示的记录数
        /// </summary>
        public int RecordsCountOfPage
        {
            get
            {
                // Returns the size that was stored last, even when the server rejected it in the
                // setter.
                return m_queryOper.m_recordCountOfPage;
            }
            set
            {
                // The setter locks the instance, stores the new size locally, and then tells the
                // server. Because the local value is written before the remote call, it stays in
                // place when the server refuses it.
                try
                {
                    //Mutex
                    System.Threading.Monitor.Enter(this);
                    // BuildPageRange divides by this value to compute pageCount after each select.
                    m_queryOper.m_recordCountOfPage = value;
                    //通知Server
                    CSetPageSize setPageSizeObj = new CSetPageSize();
                    // Document index 0 and the current MapNameObj identify the loaded map on the
                    // server, so this needs LoadMap to have run.
                    setPageSizeObj.MapDocIndex = 0;
                    setPageSizeObj.MapName = MapNameObj;
                    setPageSizeObj.PageSize = m_queryOper.m_recordCountOfPage;

                    // Here the request goes straight through LaunchRemoteCall instead of a
                    // helper's CommonSend or SendObject.
                    String st = SerilizeClassToString(setPageSizeObj);

                    string strResult = string.Empty;
                    COperResult Result = null;

                    // The operation name given with the XML picks the server action, which replies
                    // with a serialized COperResult.
                    strResult = m_HttpObj.LaunchRemoteCall(st, "SetPageSize");
                    try
                    {
                        Result = (COperResult)DeserializeToObj(typeof(COperResult), strResult);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("设置每页返回结果数失败,具体原因:" + ex.Message);

                    }

                    // A null reply or an OperResult of false turns into an exception that carries
                    // the server's ErrorInfo text.
                    if (Result == null || Result.OperResult == false)
                    {
                        throw new Exception("设置每页返回结果数失败!" + Result.ErrorInfo);
                    }

                }
                catch (Exception e)
                {
                    // Every failure is thrown again as a new Exception holding only the message,
                    // so the inner exception and original type are lost. The finally still
                    // releases the lock.
                    throw new Exception(e.Message);
                }
                finally
                {
                    //Release
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// 设置异步空间分析等待超时时间
        /// </summary>
        public int SpatialTimeOut
        {
            get
            {
                // SpatialAnlyFeatureOverlay and both clip methods overwrite this with the
                // WaitTimeout from their own request, so a value set here holds only until one of
                // them runs.
                return m_spaseAnalyseOper.m_spatialOpWaitTime;
            }
            set
            {
                m_spaseAnalyseOper.m_spatialOpWaitTime = value;
            }
        }

        /// <summary>
        /// 底层Http
        /// </summary>
        public WebServerHttp m_ServerHttpObj
        {
            // GetBinaryImage and the GetFeatureClassImg overloads read PictureBytes from this
            // object once the image request has filled it.
            get { return m_HttpObj; }
        }

        /// <summary>
        /// 当前所选择的线程Index
        /// </summary>
        public int m_CurrentIndex
        {
            // The server slot assigned in Innit. Writing it changes which slot the WebServerHttp
            // uses for later calls on this instance.
            get { return m_HttpObj.threadIndex; }
            set { m_HttpObj.threadIndex = value; }
        }


        /// <summary>
        /// 当前Web上下文客户端唯一标识
        /// </summary>
        public string m_ClientID
        {
            // Innit sets this to a new GUID string for each instance, so two sessions never start
            // with the same identifier.
            get { return m_HttpObj.m_GuidID; }
            set { m_HttpObj.m_GuidID = value; }
        }

        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        public void Innit()
        {
            //获取Server端Server节点的数量和GIS的连接参数
            if (WebServerHttp.m_NeedGisMgr == false)
            {
                // The server count matters only without GisMgr. It is fetched again when still
                // unknown (0) or when a reload was requested through ReLoadFlg.
                if (ServerNum == 0 || reloadFlg == true)
                {
                    GetServerNum();
                }
            }

            //初始化
            m_queryOper = new QueryOper();
            // Every instance gets its own helper objects, so query paging, edit state and analysis
            // results are not shared between sessions.
            m_editOper = new EditOper();
            m_spaseAnalyseOper = new SpaceAnalyse();
            m_commonOper = new CommonOper();

            // Convert.ToInt32 on an int literal returns the same value. The defaults are a 400 by
            // 300 image, original colours off, transparency on, and PNG output.
            m_commonOper.imageHeight = Convert.ToInt32(300);
            m_commonOper.imageWidth = Convert.ToInt32(400);
            m_commonOper.m_originalFlag = Convert.ToInt32(0);
            m_commonOper.m_transparentFlag = Convert.ToInt32(1);
            // The default format is chosen here; before any change, GetImg asks for PNG and names
            // the file with a .png extension.
            fileType = ImageFormatEnum.png;

            try
            {
                // One WebServerHttp per instance. It is the only transport that the helpers and
                // the instance methods below use.
                m_HttpObj = new WebServerHttp();
                if (WebServerHttp.m_NeedGisMgr == false)
                {
                    // Takes the shared slot, then moves it on for the next instance. With
                    // ServerNum 3 and threadIndex 2, this instance gets slot 2 and the next one
                    // gets 0.
                    this.m_CurrentIndex = threadIndex;
                    threadIndex += 1;
                    // The reset compares for equality, so it relies on ServerNum being the bound
                    // that threadIndex counts up to.
                    if (threadIndex == ServerNum)
                    {
                        threadIndex = 0;
                    }
                }
                // A new GUID is used as the client identifier, so each constructed instance starts
                // with a different one.
                this.m_ClientID = Guid.NewGuid().ToString();
                // The query, edit and analysis helpers keep this same WebServerHttp. m_commonOper
                // gets no reference here; it is handed m_HttpObj as an argument to SendObject
                // instead.
                m_queryOper.m_http = this.m_HttpObj;
                m_editOper.m_http = this.m_HttpObj;
                m_spaseAnalyseOper.m_http = this.m_HttpObj;
                if (m_HttpObj == null)
                {
                    throw new Exception("new WebServerSocket失败！");
                }
                // These copies let CheckSocketConnection report the previous endpoints when it has
                // to build a new connection.
                gisAdd = m_HttpObj.gisAdd;
                gisMaAdd = m_HttpObj.gisMaAdd;
            }
            catch (System.Net.Sockets.SocketException socketEx)
            {
                // Both catch blocks wrap the error with the same message and keep the original as
                // the inner exception, so callers can still tell a socket failure by looking at
                // InnerException.
                throw new Exception("初始化地图失败！", socketEx);
            }
            catch (Exception ex)
            {
                throw new Exception("初始化地图失败！", ex);
            }
        }

        /// <summary>
        /// A fixed page size of 20, used by SelectResultPageCount and FeatureClassSelect. It is
        /// separate from RecordsCountOfPage, which drives pageCount. As a field initializer it is
        /// set before the constructor body runs Innit.
        /// </summary>
        private readonly int displayedPerPage = 20;

        #region 构造函数和析构函数
        /// <summary>
        /// Public construction function
        /// </summary>
        public CMapBase()
        {
            // Constructing an instance runs all of Innit, including the server-count refresh and a
            // new WebServerHttp, so failures there surface as exceptions from the constructor.
            Innit();
        }


        #endregion



        #region 公共方法

        /// <summary>
        /// 初始化地图图象的显示状态。
        /// </summary>
        /// <param name="originalFlag">是否显示图形的原始颜色</param>
        /// <param name="showScale">设置是否显示比例尺</param>
        /// <param name="showCoordinate">设置是否显示坐标</param>
        /// <param name="followScale">设置是否跟随图比例尺改变符号大小</param>
        /// <param name="bufferShow">是否显示注释,未用</param>
        /// <param name="dynamicNote">是否采用重叠注释，未用</param>
        /// <param name="imageQuality">显示质量</param>
        public void SetImageDisplayParam(bool originalFlag, bool showScale, bool showCoordinate, bool followScale,
            bool bufferShow, bool dynamicNote, ImageQuality imageQuality)
        {

            // The server is updated first, and the local copy in m_commonOper only after the
            // server accepts, so a failed call leaves the local display settings as they were.
            CSetMapDispStyle setMapDispStyleObj = new CSetMapDispStyle();
            setMapDispStyleObj.MapDocIndex = 0;
            setMapDispStyleObj.MapName = MapNameObj;

            // Only image quality, symbol scaling, the coordinate display and the original-colour
            // flag go into the request. showScale, bufferShow and dynamicNote reach only the local
            // copy at the end.
            setMapDispStyleObj.DispStyle = new Mapgis7.WebService.BasLib.CDisplayStyle();
            setMapDispStyleObj.DispStyle.DriverQuality = (int)imageQuality;
            // No show style is sent; ShowStyle is set to null explicitly.
            setMapDispStyleObj.DispStyle.ShowStyle = null;
            setMapDispStyleObj.DispStyle.FollowScale = followScale;
            setMapDispStyleObj.DispStyle.ShowCoordPnt = showCoordinate;
            // The originalFlag argument is carried in the SymbleShow field of the request.
            setMapDispStyleObj.DispStyle.SymbleShow = originalFlag;

            //打包发给Gis2MessageSvr
            string sd = SerilizeClassToString(setMapDispStyleObj);

            string strResult = "";
            COperResult Result = null;
            try
            {
                // A transport or deserialization failure is thrown again with only its message.
                // Any server-side rejection is handled by the checks below instead.
                strResult = m_HttpObj.LaunchRemoteCall(sd, "SetMapDispStyle");
                Result = (COperResult)DeserializeToObj(typeof(COperResult), strResult);
            }

            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // A missing result object and a false OperResult are reported separately, with the
            // second using the server's ErrorInfo text.
            if (Result == null)
            {
                throw new Exception("操作标志位对象获取失败!");
            }
            if (Result.OperResult == false)
            {
                throw new Exception(Result.ErrorInfo);
            }

            // This is reached only after the server accepted the style, so the local record
            // matches what the server was sent.
            m_commonOper.SetImageDisplayParam(originalFlag, showScale, showCoordinate, followScale, bufferShow, dynamicNote, imageQuality);
        }

        /// <summary>
        /// 返回地图图象的显示状态。
        /// </summary>
        /// <param name="originalFlag">是否显示图形的原始颜色</param>
        /// <param name="showScale">返回是否显示比例尺</param>
        /// <param name="showCoordinate">返回是否显示坐标</param>
        /// <param name="followScale">返回是否跟随图比例尺改变符号大小</param>
        /// <param name="bufferShow">是否显示注释,未用</param>
        /// <param name="dynamicNote">是否采用重叠注释，未用</param>
        /// <param name="imageQuality">返回显示质量</param>
        public void GetImageDisplayParam(out bool originalFlag, out bool showScale, out bool showCoordinate, out bool followScale,
            out bool bufferShow, out bool dynamicNote, out ImageQuality imageQuality)
        {
            // Answers from the local copy kept by SetImageDisplayParam without asking the server,
            // so the values are those of the last successful set, or the helper's defaults.
            m_commonOper.GetImageDisplayParam(out originalFlag, out showScale, out showCoordinate, out followScale, out bufferShow, out dynamicNote, out imageQuality);
        }

        /// <summary>
        /// 初始化本程序类，第一次被新生成对象的时候初始化。
        /// </summary>
        /// <param name="imageFolder">Web服务器客户端所在目录的绝对路径</param>
        public static void InitWebServer(string imageFolder)
        {

            // Static and process-wide: it sets up the GIS cluster for every instance created
            // later. A null folder is rejected before any setup starts.
            if (imageFolder == null)
            {
                throw new System.ArgumentNullException("imageFolder", "imageFolder参数不能为空，它是站点根目录下mapimage文件夹的绝对路径");
            }

            try
            {
                // The cluster is set up from the folder before the server count is read, since
                // GetServerNum asks WebServerHttp for a count that this step provides.
                WebServerHttp.InitGisCluster(imageFolder);
                if (!WebServerHttp.m_NeedGisMgr)
                {
                    GetServerNum();
                }
            }
            catch (ApplicationException ex)
            {
                // ApplicationException is passed on as the same object; any other exception
                // becomes a plain Exception carrying only its message.
                throw ex;
            }
            catch (Exception ex)
            {
                // Wrapping with only the message drops the original exception type and inner
                // details.
                throw new Exception(ex.Message.ToString());
            }
        }

        public static int GetServerNum1()
        {
            // Returns threadIndex, the next round-robin slot, not the number of servers.
            return threadIndex;
        }

        public static void AddThread()
        {
            // Moves the shared slot on exactly as Innit does, without creating an instance. With
            // ServerNum 2 and threadIndex 1 it resets to 0.
            threadIndex += 1;
            if (threadIndex == ServerNum)
            {
                threadIndex = 0;
            }
        }

        public static void GetServerNum()
        {
            // Fetches the count from WebServerHttp each time and replaces the cached value only
            // when it differs.
            int iServerNum = WebServerHttp.GetServerNum();

            if (ServerNum != iServerNum)
            {
                // When the cluster shrinks, the slot goes back to 0 so it cannot point past the
                // new count. For example, 4 servers down to 2 with threadIndex 3 gives threadIndex
                // 0. A growing cluster keeps the current slot.
                if (ServerNum > iServerNum)
                {
                    threadIndex = 0;
                }
                // Innit compares threadIndex against this value when it resets the slot.
                ServerNum = iServerNum;
            }
        }

        /// <summary>
        /// 初始化Web服务器，获取GIS集群配置
        /// </summary>
        /// <param name="needGisMgr">指定ws.config中NEEDGISMGR字段，用户在调用处手工设置集群地址时需要设置为False</param>
        public static void InitWebServer(bool needGisMgr, string[] ipList, string[] portList, string schemaFilePath)
        {
            try
            {
                // The caller supplies the cluster addresses as two parallel arrays. The server
                // count is then read only when no GisMgr is in use, as in the folder overload.
                WebServerHttp.InitGisCluster(needGisMgr, ipList, portList);
                if (!WebServerHttp.m_NeedGisMgr)
                {
                    GetServerNum();
                }
            }
            catch (ApplicationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
        }

        /// <summary>
        /// 初始化Web服务器，获取GIS集群配置
        /// </summary>
        /// <param name="needGisMgr">指定ws.config中NEEDGISMGR字段，用户在调用处手工设置集群地址时需要设置为False</param>
        /// <param name="imsSvrCenterUrl">web客户端到GIS服务访问的URL</param>
        public static void InitWebServer(bool needGisMgr, string imsSvrCenterUrl, string[] ipList, string[] portList)
        {
            try
            {
                // Same flow as the other overloads, with the extra service URL passed through to
                // WebServerHttp.
                WebServerHttp.InitGisCluster(needGisMgr, imsSvrCenterUrl, ipList, portList);
                if (!WebServerHttp.m_NeedGisMgr)
                {
                    GetServerNum();
                }
            }
            catch (ApplicationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message.ToString());
            }
        }

        /// <summary>
        /// MapGIS地图文档
        /// </summary>
        /// <returns>地图名数组</returns>
        public string[] GetMapDocList()
        {
            // The request body is an empty string; the operation name alone tells the server what
            // to return.
            string para = "";

            string stResult = string.Empty;
            COpenMap openMapResult = null;

            try
            {
                // SendObject goes through the common helper and is given the WebServerHttp
                // explicitly, because Innit gave m_commonOper no transport of its own.
                stResult = m_commonOper.SendObject(m_HttpObj, para, "GetMapNameArr");
                openMapResult = (COpenMap)DeserializeToObj(typeof(COpenMap), stResult);
            }

            catch
            {
                // The raw reply is handed to ErrorDealClass.DealErrors with the failure text. If
                // that returns, openMapResult stays null and the check below throws.
                ErrorDealClass.DealErrors(stResult, "获取文档列表失败");
            }

            // A missing result becomes a plain exception, so callers never get a null array from
            // this method.
            if (openMapResult == null)
            {
                throw new Exception("获取文档列表失败");
            }

            // The names come back in the MapName array of a COpenMap, the same type that LoadMap
            // builds from a split name list.
            return openMapResult.MapName;

        }

        /// <summary>
        /// 获取特征空间数据元素的空间几何和属性几何数据
        /// </summary>
        /// <param name="featureToGet">需要获取几何特征数据的空间特征点标识号</param>
        /// <returns>直接可刷新的空间数据对象</returns>
        public OpCFeatureGeometry GetFeatureGeometry(OpCGetFeatureInformation featureToGet)
        {
            // Looks the feature up in the loaded map: document index 0, the current MapNameObj,
            // and the caller's layer index and feature ID.
            CGetObjByID getObjById = new CGetObjByID();
            getObjById.MapDocIndex = 0;
            getObjById.MapName = MapNameObj;
            // Convert.ToInt32 throws OverflowException for layer indexes outside the int range, so
            // a huge long fails here before any request is sent.
            getObjById.LayerIndex = Convert.ToInt32(featureToGet.LayerIndex);
            getObjById.FeatureID = featureToGet.FeatureID;
            // The query helper sends the request with its own WebServerHttp, which is the one
            // Innit assigned.
            return m_queryOper.GetFeatureGeometry(getObjById, "GetGeomByID");
        }

        /// <summary>
        /// 获取单独要素类空间数据元素的空间几何和属性几何数据
        /// </summary>
        /// <param name="getFeatureGeo">需要获取几何特征数据的空间特征点标识号</param>
        /// <returns>直接可刷新的空间数据对象</returns>
        public OpCFeatureGeometries GetSingleFclsGeometry(OpCGetSingleFclsGeo getFeatureGeo)
        {
            // Unlike GetFeatureGeometry, this addresses a feature class directly through database
            // connection details, without using the loaded map.
            CGetGeomByIDArr getSingleFclsGeomParam = new CGetGeomByIDArr();

            getSingleFclsGeomParam.FeatureID = getFeatureGeo.FeatureID;
            // LayerIndex 0 refers to the single entry placed in LayerInfoList below, not to a
            // layer of the loaded map.
            getSingleFclsGeomParam.LayerIndex = 0;

            getSingleFclsGeomParam.LayerAccessInfo = new CLayerAccessInfo();
            getSingleFclsGeomParam.LayerAccessInfo.GdbInfo = new CGdbInfo();

            // The GDB server, user, password and database name come straight from the caller and
            // are sent in the request.
            getSingleFclsGeomParam.LayerAccessInfo.GdbInfo.GDBSvrName = getFeatureGeo.NetServiceName;
            getSingleFclsGeomParam.LayerAccessInfo.GdbInfo.User = getFeatureGeo.UserName;
            getSingleFclsGeomParam.LayerAccessInfo.GdbInfo.Password = getFeatureGeo.Password;
            getSingleFclsGeomParam.LayerAccessInfo.GdbInfo.GDBName = getFeatureGeo.HDFName;

            getSingleFclsGeomParam.LayerAccessInfo.LayerInfoList = new CLayerInfo[1];
            getSingleFclsGeomParam.LayerAccessInfo.LayerInfoList[0] = new CLayerInfo();
            getSingleFclsGeomParam.LayerAccessInfo.LayerInfoList[0].LayerDataName = getFeatureGeo.FclsName;
            getSingleFclsGeomParam.LayerAccessInfo.LayerInfoList[0].LayerType = getFeatureGeo.LayerType;


            // The query helper sends the request and converts the geometry reply.
            return m_queryOper.GetSingleFclsGeometry(getSingleFclsGeomParam, "GetGeomByIDArr");

        }

        /// <summary>
        /// 获取制定层的几何类型
        /// </summary>
        /// <param name="geomInfo">被查询层的索引和数据库中的图层名称</param>
        /// <returns>Flag:4-点图层；5-线图层；6-面图层；0-查询失败</returns>
        public OpCUniformResult GetGeomInfo(OpCGeomInfo geomInfo)
        {
            // A null argument fails here with a generic exception before the map is touched.
            CheckNullObj(geomInfo);
            // GetMapID(-1) gives 0 when a map is loaded and -1 otherwise. Passing -1 leaves
            // SelectedLayerIndex unchanged.
            geomInfo.MapID = GetMapID(-1);
            OpCUniformResult opCResult = new OpCUniformResult();
            int iLayerType = 0;

            // The cached layer type is tried first. A value below 1 means the type is not yet
            // known, which triggers the remote query.
            iLayerType = this.m_MapObj.getLayerType(geomInfo.LayerIndex);
            // The server is asked only when the local cache does not know the type. Its answer is
            // then stored with SetLayerType, so later calls are answered locally.
            if (iLayerType < 1)
            {
                CMapIndex mapIndexObj = new CMapIndex();
                mapIndexObj.MapDocIndex = 0;
                mapIndexObj.MapName = this.MapNameObj;
                mapIndexObj.LayerIndex = Convert.ToInt32(geomInfo.LayerIndex);

                string stResult = string.Empty;
                // geomType starts as the enum's zero value. Unless that value equals one of the
                // three cases below, a failed request ends in the default branch with Flag 0.
                SFclsGeomType geomType = 0;

                try
                {
                    // The edit helper's CommonSend serializes the CMapIndex and sends it under the
                    // given operation name.
                    stResult = m_editOper.CommonSend(mapIndexObj, "GetMapGeomType");

                    geomType = (SFclsGeomType)(DeserializeToObj(typeof(SFclsGeomType), stResult));

                }
                catch
                {
                    ErrorDealClass.DealErrors(stResult, "获取图层类型失败");
                }

                //将geomtype转化为简单的类型
                switch (geomType)
                {
                    // Point, line and polygon feature classes become the flat codes 4, 5 and 6;
                    // anything else becomes 0.
                    case SFclsGeomType.SFEATURECLASS_POINT:
                        opCResult.Flag = 4;
                        break;
                    case SFclsGeomType.SFEATURECLASS_LINE:
                        opCResult.Flag = 5;
                        break;
                    case SFclsGeomType.SFEATURECLASS_POLYGON:
                        opCResult.Flag = 6;
                        break;
                    default:
                        opCResult.Flag = 0;
                        break;

                }
                // The result is stored even when it is 0, and 0 is below 1, so a layer whose type
                // stays unknown is queried again on the next call.
                this.m_MapObj.m_layerObj[geomInfo.LayerIndex].SetLayerType(opCResult.Flag);

            }
            else
            {
                // The cached value is returned as it is, on the understanding that it already uses
                // the same 4, 5 or 6 coding.
                opCResult.Flag = iLayerType;
            }

            return opCResult;
        }

        /// <summary>
        /// 获取指定要素的样式信息
        /// </summary>
        /// <param name="getPatter">获取要素样式信息的查询条件</param>
        /// <returns>FeatureType：4-点要素；5-线要素；6-面要素</returns>
        public OpCFeatureStyleInfo GetFeatureStyleInfo(OpCGetFeatureStyleInfo getPatter)
        {
            // The feature is identified by document index 0, the current map names, the layer
            // index and the feature ID.
            CGetObjByID getObjById = new CGetObjByID();

            getObjById.MapDocIndex = 0;
            getObjById.MapName = this.MapNameObj;
            getObjById.LayerIndex = Convert.ToInt32(getPatter.LayerIndex);
            getObjById.FeatureID = getPatter.FeatureID;

            OpCFeatureStyleInfo stylePatter = null;
            WebGraphicsInfo graphicInfo = null;
            string sd = string.Empty;

            try
            {
                // The common helper sends the request through this instance's WebServerHttp and
                // returns the XML of a WebGraphicsInfo.
                sd = m_commonOper.SendObject(m_HttpObj, getObjById, "GetFeatureStyleInfo");

                graphicInfo = (WebGraphicsInfo)DeserializeToObj(typeof(WebGraphicsInfo), sd);
            }

            catch
            {
                ErrorDealClass.DealErrors(sd, "获取要素样式信息失败");
            }
            try
            {
                stylePatter = new OpCFeatureStyleInfo();
                // The kind of style is chosen by which part is present: point info first, then
                // line info, and region info otherwise.
                if (graphicInfo.PntInfo != null)
                {
                    stylePatter.FeatureType = 4;
                    stylePatter.MarginHeight = (float)(graphicInfo.PntInfo.SymHeight);
                    stylePatter.MarginWidth = (float)(graphicInfo.PntInfo.SymWidth);
                    stylePatter.Color = graphicInfo.PntInfo.Color;
                    stylePatter.PicAngle = (float)(graphicInfo.PntInfo.Angle);
                    stylePatter.PatternIndex = graphicInfo.PntInfo.SymID;
                }
                else if (graphicInfo.LinInfo != null)
                {
                    // Lines have no height, so MarginHeight is set to 0 and their width goes into
                    // MarginWidth. The line X and Y scales fill the fields that points and regions
                    // leave alone.
                    stylePatter.FeatureType = 5;
                    stylePatter.MarginHeight = 0.0f;
                    stylePatter.MarginWidth = (float)(graphicInfo.LinInfo.LinWidth);
                    stylePatter.Color = graphicInfo.LinInfo.Color;
                    stylePatter.PatternIndex = graphicInfo.LinInfo.LinStyleID;
                    stylePatter.Xscale = (float)(graphicInfo.LinInfo.Xscale);
                    stylePatter.Yscale = (float)(graphicInfo.LinInfo.Yscale);
                }
                else
                {
                    // Region info is used whenever neither point nor line info is present. The
                    // fill colour, pattern size, pattern ID and pattern angle become the flat
                    // style fields.
                    stylePatter.FeatureType = 6;
                    stylePatter.MarginHeight = (float)(graphicInfo.RegInfo.PatHeight);
                    stylePatter.MarginWidth = (float)(graphicInfo.RegInfo.PatWidth);
                    stylePatter.Color = graphicInfo.RegInfo.FillColor;
                    stylePatter.PatternIndex = graphicInfo.RegInfo.PatID;
                    stylePatter.PicAngle = (float)(graphicInfo.RegInfo.PatAngle);
                }
            }
            catch (Exception e)
            {
                // The new exception keeps e.InnerException as its inner exception, not e itself.
                throw new Exception("获取要素样式信息失败", e.InnerException);
            }
            return stylePatter;

        }

        /// <summary>
        /// 更新制定要素的样式信息
        /// </summary>
        /// <param name="updatePatter">需要修改要素样式信息的新样式信息</param>
        /// <returns>操作结果</returns>
        public OpCUniformResult UpdateFeatureStyleInfo(OpCUpdateFeatureStyleInfo updatePatter)
        {
            // Builds an update for one feature that carries only its ID and new style. No geometry
            // or attributes are set in FSet.
            CMapFeatureInfo mapFeatureInfo = new CMapFeatureInfo();
            mapFeatureInfo.MapDocIndex = 0;
            mapFeatureInfo.MapName = MapNameObj;
            mapFeatureInfo.LayerIndex = Convert.ToInt32(updatePatter.LayerIndex);
            mapFeatureInfo.FSet = new SFeature();
            // The feature ID is all that is set in FSet, so the server finds the feature by ID
            // within the given layer.
            mapFeatureInfo.FSet.FID = updatePatter.FeatureId;//FeatureID

            mapFeatureInfo.GInfo = new WebGraphicsInfo();
            // Codes 4, 5 and 6 choose point, line or region styles. Any other code leaves GInfo
            // with no InfoType and no style data, and it is still sent.
            switch (updatePatter.FeatureType)
            {
                case 4:
                    mapFeatureInfo.GInfo.InfoType = GInfoType.ginfo_pnt;
                    mapFeatureInfo.GInfo.PntInfo = new CPointInfo();
                    mapFeatureInfo.GInfo.PntInfo.SymHeight = Convert.ToDouble(updatePatter.MarginHeight);
                    mapFeatureInfo.GInfo.PntInfo.SymWidth = Convert.ToDouble(updatePatter.MarginWidth);
                    mapFeatureInfo.GInfo.PntInfo.SymID = updatePatter.PatternIndex;
                    mapFeatureInfo.GInfo.PntInfo.Color = updatePatter.Color;
                    mapFeatureInfo.GInfo.PntInfo.Angle = Convert.ToDouble(updatePatter.PicAngle);
                    break;
                case 5:
                    mapFeatureInfo.GInfo.InfoType = GInfoType.ginfo_lin;
                    mapFeatureInfo.GInfo.LinInfo = new CLineInfo();
                    mapFeatureInfo.GInfo.LinInfo.LinWidth = Convert.ToDouble(updatePatter.MarginWidth);
                    mapFeatureInfo.GInfo.LinInfo.LinStyleID = updatePatter.PatternIndex;
                    mapFeatureInfo.GInfo.LinInfo.Color = updatePatter.Color;
                    mapFeatureInfo.GInfo.LinInfo.Xscale = Convert.ToDouble(updatePatter.Xscale);
                    mapFeatureInfo.GInfo.LinInfo.Yscale = Convert.ToDouble(updatePatter.Yscale);
                    break;
                case 6:
                    mapFeatureInfo.GInfo.InfoType = GInfoType.ginfo_reg;
                    mapFeatureInfo.GInfo.RegInfo = new CRegionInfo();
                    mapFeatureInfo.GInfo.RegInfo.PatHeight = Convert.ToDouble(updatePatter.MarginHeight);
                    mapFeatureInfo.GInfo.RegInfo.PatWidth = Convert.ToDouble(updatePatter.MarginWidth);
                    mapFeatureInfo.GInfo.RegInfo.PatID = updatePatter.PatternIndex;
                    mapFeatureInfo.GInfo.RegInfo.FillColor = updatePatter.Color;
                    mapFeatureInfo.GInfo.RegInfo.PatAngle = Convert.ToDouble(updatePatter.PicAngle);
                    break;
            }

            // The edit helper turns the server reply into the OpCUniformResult that is returned.
            return m_editOper.EditFeature(mapFeatureInfo, "UpdateMapFeature");
        }

        /// <summary>
        /// 删除图层
        /// </summary>
        /// <param name="geomInfo">被删除图层信息</param>
        /// <returns>操作结果</returns>
        public OpCUniformResult DeleteLayer(OpCGeomInfo geomInfo)
        {
            COperResult r = null;

            OpCUniformResult OpCResult = new OpCUniformResult();
            CDeleteMapLayer param = new CDeleteMapLayer();
            // The layer's database, name and type are read from the cached CWebMap before the
            // delete, because the map is reloaded only afterwards.
            param.GdbInfo = m_MapObj.getLayerGdb(geomInfo.LayerIndex);
            param.LayerName = m_MapObj.getLayerInformation(geomInfo.LayerIndex).LayerName;
            param.XClsType = m_MapObj.GetLayerType(Convert.ToInt32(geomInfo.LayerIndex));


            string strResult = string.Empty;
            try
            {
                //调用Servner端删除图层接口
                strResult = m_editOper.CommonSend(param, "DeleteMapLayer");
                // The reply is a serialized COperResult, and any exception while sending or
                // reading it is thrown again with only its message.
                r = (COperResult)DeserializeToObj(typeof(COperResult), strResult);

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            // A false OperResult is thrown using the server's ErrorInfo text.
            if (r.OperResult == false)
            {
                throw new Exception(r.ErrorInfo);
            }

            string strMapID = string.Empty;
            // Joins the current document names back into the comma form that LoadMap takes. For
            // example {"A.MAP","B.MAP"} becomes "A.MAP,B.MAP,", and the next line drops the
            // trailing comma.
            for (int i = 0; i < this.MapNameObj.MapName.Length; i++)
            {
                strMapID += MapNameObj.MapName[i] + ",";
            }
            // Removing the last character strips the comma added after the final name.
            strMapID = strMapID.Remove(strMapID.Length - 1, 1);

            int s = 0;
            // Reloading rebuilds m_MapObj, the layer attribute store and the map bounds, so local
            // layer indexes follow the server's new layer list.
            s = LoadMap(strMapID);

            // LoadMap returns 1 on success and throws on failure, so a reload error reaches the
            // caller as an exception from LoadMap.
            if (s == 1)
            {
                OpCResult.Flag = 1;
                return OpCResult;
            }
            else
            {
                throw new Exception("重新打开地图文档失败!");
            }
        }

        /// <summary>
        /// 添加图层信息
        /// </summary>
        /// <param name="addLayerInfo">被添加图层信息</param>
        /// <returns>操作结果</returns>
        public OpCUniformResult AddLayer(OpCAddLayerInfo addLayerInfo)
        {
            // The new layer is appended to document 0 of the currently loaded map.
            CAppendLayer param = new CAppendLayer();
            param.MapDocIndex = 0;
            param.MapName = MapNameObj;

            param.LayerAccessInfo = new CLayerAccessInfo();
            param.LayerAccessInfo.GdbInfo = new CGdbInfo();
            // The GDB server name is fixed in code; only the user, password and database name come
            // from the caller.
            param.LayerAccessInfo.GdbInfo.GDBSvrName = "MapgisLocal";
            param.LayerAccessInfo.GdbInfo.User = addLayerInfo.UserName;
            param.LayerAccessInfo.GdbInfo.Password = addLayerInfo.PassWord;
            param.LayerAccessInfo.GdbInfo.GDBName = addLayerInfo.GDBName;

            param.LayerAccessInfo.LayerInfoList = new CLayerInfo[1];
            param.LayerAccessInfo.LayerInfoList[0] = new CLayerInfo();
            param.LayerAccessInfo.LayerInfoList[0].LayerDataName = addLayerInfo.LayerInformation.LayerName;
            // The layer type is cast across enum types, so it relies on both enums using the same
            // numeric values.
            param.LayerAccessInfo.LayerInfoList[0].LayerType = (Mapgis7.WebService.BasLib.XClsType)addLayerInfo.LayerInformation.LayerType;

            string stResult = string.Empty;
            COperResult r = null;
            OpCUniformResult opCResult = new OpCUniformResult();
            try
            {
                // Sent through the edit helper under the operation name that tells the server to
                // append a layer.
                stResult = m_editOper.CommonSend(param, "AppendLayer"); 

                r = (COperResult)DeserializeToObj(typeof(COperResult), stResult);

            }
            catch (Exception ex)
            {

                throw new Exception("转换对象失败!具体信息:" + ex.Message);
            }
            // A null result and a false OperResult are reported separately; the second uses the
            // server's ErrorInfo text.
            if (r == null)
            {
                throw new Exception("获取对象为空!");
            }
            if (r.OperResult == false)
            {
                throw new Exception(r.ErrorInfo);
            }

            // As in DeleteLayer, the document names are joined with commas and the map is
            // reloaded, so the new layer appears in m_MapObj.
            string strMapID = string.Empty;
            for (int i = 0; i < this.MapNameObj.MapName.Length; i++)
            {
                strMapID += MapNameObj.MapName[i] + ",";
            }
            strMapID = strMapID.Remove(strMapID.Length - 1, 1);

            int s = 0;
            // LoadMap runs under its own lock on this instance, after the append request has
            // finished.
            s = LoadMap(strMapID);

            if (s == 1)
            {
                opCResult.Flag = 1;
                return opCResult;
            }
            else
            {
                throw new Exception("重新打开地图文档失败!");
            }

        }

        /// <summary>
        /// 获取GDBServer
        /// </summary>
        public OpCUniformResult GetGDBInfo(OpCGetGDBInfo GDBInfo)
        {
            // The caller's object is sent as it is, without being copied into a request type, and
            // the reply is read as a list of names.
            string strResult = m_editOper.CommonSend(GDBInfo, "GetGdbServerList");

            CGetListName getInfo = null;
            try
            {
                getInfo = (CGetListName)DeserializeToObj(typeof(CGetListName), strResult);
            }
            catch
            {
                ErrorDealClass.DealErrors(strResult, "获取GDBServer信息失败");
            }

            OpCUniformResult opCResult = new OpCUniformResult();

            opCResult.Flag = 1;
            // Each name is appended followed by a comma, so {"s1","s2"} builds "s1,s2,".
            for (int i = 0; i < getInfo.Name.Length; i++)
            {
                opCResult.Information = opCResult.Information + getInfo.Name[i] + ",";
            }
            // Dropping the last character removes the trailing comma, leaving "s1,s2".
            opCResult.Information = opCResult.Information.Remove(opCResult.Information.Length - 1, 1);

            return opCResult;

        }

        /// <summary>
        /// 获取GDB
        /// </summary>
        public OpCUniformResult GetGDBName(OpCGetGDBName GDBName)
        {
            // Lists the databases on one GDB server using the caller's data source and login. The
            // reply is joined into a comma-separated string the same way as in GetGDBInfo.
            CGetGdbList param = new CGetGdbList();
            param.GdbSvrName = GDBName.DataSource;
            param.GdbSvrUser = GDBName.userName;
            param.GdbSvrPwds = GDBName.password;
            string strResult = m_editOper.CommonSend(param, "GetGdbList");

            CGetListName getInfo = new CGetListName();
            try
            {
                getInfo = (CGetListName)DeserializeToObj(typeof(CGetListName), strResult);
            }
            catch
            {
                ErrorDealClass.DealErrors(strResult, "获取GDB信息失败");
            }

            OpCUniformResult opCResult = new OpCUniformResult();

            opCResult.Flag = 1;
            for (int i = 0; i < getInfo.Name.Length; i++)
            {
                opCResult.Information = opCResult.Information + getInfo.Name[i] + ",";
            }
            opCResult.Information = opCResult.Information.Remove(opCResult.Information.Length - 1, 1);

            return opCResult;

        }

        /// <summary>
        /// 获取Layer
        /// </summary>
        public OpCUniformResult GetGDBLayerInfo(OpCGetGDBLayerInfo GDBLayerInfo)
        {
            // Lists the layers of one database on a GDB server, filtered by layer type. The result
            // is joined into one comma-separated string.
            CGetXClsList param = new CGetXClsList();
            param.GdbSvrName = GDBLayerInfo.DataSource;
            param.GdbSvrUser = GDBLayerInfo.userName;
            param.GdbSvrPwds = GDBLayerInfo.password;
            param.GdbName = GDBLayerInfo.GDBName;
            int XClsType = (int)GDBLayerInfo.LayerType;
            // The layer type goes through int to cross from the caller's enum to the BasLib enum,
            // which relies on the two sharing numeric values.
            param.XclsType = (Mapgis7.WebService.BasLib.XClsType)XClsType;
            string strResult = m_editOper.CommonSend(param, "GetXClsList");

            CGetListName getInfo = new CGetListName();
            try
            {
                getInfo = (CGetListName)DeserializeToObj(typeof(CGetListName), strResult);
            }
            catch
            {
                ErrorDealClass.DealErrors(strResult, "获取图层信息失败");
            }

            OpCUniformResult opCResult = new OpCUniformResult();

            opCResult.Flag = 1;
            for (int i = 0; i < getInfo.Name.Length; i++)
            {
                opCResult.Information = opCResult.Information + getInfo.Name[i] + ",";
            }
            opCResult.Information = opCResult.Information.Remove(opCResult.Information.Length - 1, 1);

            return opCResult;

        }



        /// <summary>
        /// 获取出reloadflag。
        /// </summary>
        [Obsolete("该方法已不使用")]
        public bool getreloadflag()
        {
            // Always returns false and does not read the static reloadFlg.
            return false;
        }

        /// <summary>
        /// 设置reloadflag
        /// </summary>
        /// <param name="reloadflag"></param>
        [Obsolete("该方法已不使用")]
        public void setreloadflag(bool reloadflag)
        {

        }


        /// <summary>
        /// 刷新地图内容
        /// </summary>
        public short GetNewMapInfo(long mapID)
        {
            // The mapID argument is not read. The method reloads whatever document names
            // MapNameObj currently holds.
            string[] mapname = MapNameObj.MapName;
            string mapString = string.Empty;
            for (int i = 0; i < mapname.Length; i++)
            {
                mapString += mapname[i] + ",";
            }
            mapString = mapString.Remove(mapString.Length - 1, 1);
            // The return value of LoadMap is ignored, and a failure reaches the caller as an
            // exception from LoadMap.
            LoadMap(mapString);

            // Returns 1 whenever LoadMap did not throw.
            return 1;
        }

        /// <summary>
        /// 打开指定一个或多个地图文档
        /// </summary>
        /// <param name="mapDocName">欲打开的地图文档文件名,一个地图文档为"MAPNAME.MAP"，多个可以为"MAPNAME1.MAP,MAPNAME2.MAP"</param>
        /// <returns>操作结果，成功时返回1,失败则抛出异常</returns>
        public int LoadMap(string mapDocName)
        {
            // The null check comes before the lock, so a null name list never takes the monitor.
            if (mapDocName == null)
            {
                throw new System.ArgumentNullException("mapName", "欲加载地图文档的文件名不能为空");
            }

            //Mutex
            System.Threading.Monitor.Enter(this);

            // The monitor taken just above is held until the finally at the end of the method.
            // Split does no trimming, so "A.MAP, B.MAP" yields " B.MAP" with its leading space.
            string[] doucmentName = mapDocName.Split(',');

            CLoadMap loadMapObj = new CLoadMap();//加载地图文档的参数定义
            // Only document index 0 is used throughout this class; every later request also sends
            // 0.
            loadMapObj.MapDocIndex = 0;
            loadMapObj.OpenMapObj = new COpenMap();
            loadMapObj.OpenMapObj.MapName = doucmentName;
            // MapNameObj refers to the new name list from here on, even if loading fails below.
            MapNameObj = loadMapObj.OpenMapObj;

            OpCLoadMapResult loadMapRltObj = new OpCLoadMapResult();
            try
            {
                // The request is serialized even when the result then comes from the cache and is
                // never sent.
                string st = SerilizeClassToString(loadMapObj);
                string str = string.Empty;
                CLoadMapRlt result = null;
                bool isLoadFromNet = false;
                // The cache is keyed by the whole document name list, so "A.MAP,B.MAP" and
                // "A.MAP" are cached separately.
                if (m_saveLoadmapResultFlag)
                {
                    // The cache is consulted only while the static flag is on, and only the first
                    // table is checked for the key.
                    if (loadMapresultHashtable.ContainsKey(mapDocName))
                    {
                        // On a hit, both cached objects are taken as they are. The server is not
                        // contacted and no new OpCLoadMapResult is built.
                        loadMapRltObj = loadMapresultHashtable[mapDocName] as OpCLoadMapResult;
                        result = loadMapResult2HashTable[mapDocName] as CLoadMapRlt;
                    }
                    else
                    {
                        isLoadFromNet = true;
                    }
                }
                else
                {
                    isLoadFromNet = true;
                }

                // A miss, or caching turned off, sends the request and rebuilds the layer list
                // from the reply.
                if (isLoadFromNet)
                {
                    try
                    {
                        // The server reply is the XML of a CLoadMapRlt, which carries the map
                        // rectangle, the layer count and per-layer access and display information.
                        str = m_HttpObj.LaunchRemoteCall(st, "LoadMap");
                        result = (CLoadMapRlt)DeserializeToObj(typeof(CLoadMapRlt), str);
                    }
                    catch
                    {
                        // The raw reply goes to ErrorDealClass.DealErrors with the failure text.
                        // The code below uses result, so it depends on that call not returning
                        // normally after a failure.
                        ErrorDealClass.DealErrors(str, "加载地图文档失败");
                    }

                    //获取Map的范围
                    Mapgis7.WebService.BasLib.Rect n = result.Rect;

                    //构造返回值对象
                    loadMapRltObj.LayerNumber = result.LayerCount;
                    // OpCRect is built here with xmin, xmax, ymin, ymax in that order. The Rect
                    // constructors in the image requests take XMin, YMin, XMax, YMax, so the two
                    // argument orders differ.
                    loadMapRltObj.MapBound = new OpCRect(n.xmin, n.xmax, n.ymin, n.ymax);

                    // The layer list is flat: one entry per layer, with no child layers.
                    loadMapRltObj.LayerInfoTree = new OpCLayerInformation[result.LayerCount];
                    for (int i = 0; i < result.LayerCount; i++)
                    {
                        loadMapRltObj.LayerInfoTree[i] = new OpCLayerInformation();
                        // LayerIndex and DisplayIndex both start as the layer's position.
                        // UpdateLayerLst later compares DisplayIndex against the cached layers.
                        loadMapRltObj.LayerInfoTree[i].ChildLayerCount = 0;
                        loadMapRltObj.LayerInfoTree[i].ChildLayers = null;
                        loadMapRltObj.LayerInfoTree[i].DisplayIndex = i;

                        loadMapRltObj.LayerInfoTree[i].LayerIndex = i;
                        // Each layer's bound is read from the first entry of its LayerInfoList, so
                        // the server reply must have at least one entry per layer.
                        Rect rect = (Rect)result.LayerAccessInfo.LayerAccessInfo[i].LayerInfoList[0].Bound;
                        // A layer without a bound gets an all-zero rectangle, so callers receive
                        // an object rather than null.
                        if (rect == null)
                        {
                            loadMapRltObj.LayerInfoTree[i].LayerBound = new OpCRect(0, 0, 0, 0);
                        }
                        else
                        {
                            loadMapRltObj.LayerInfoTree[i].LayerBound = new OpCRect(rect.xmin, rect.xmax, rect.ymin, rect.ymax);
                        }

                        loadMapRltObj.LayerInfoTree[i].LayerName = result.LayerAccessInfo.LayerAccessInfo[i].LayerInfoList[0].LayerDataName;
                        // FeatureName is set to the layer's data name, so both fields hold the
                        // same string.
                        loadMapRltObj.LayerInfoTree[i].FeatureName = loadMapRltObj.LayerInfoTree[i].LayerName;
                        // The server's layer type is narrowed to short for the client-side layer
                        // record.
                        loadMapRltObj.LayerInfoTree[i].LayerType = (short)result.LayerAccessInfo.LayerAccessInfo[i].LayerInfoList[0].LayerType;

                        // The scale range for each layer is read from MapLayerInfo at the same
                        // position as its access info.
                        loadMapRltObj.LayerInfoTree[i].MaxScale = result.MapLayerInfo[i].MaxScale;
                        loadMapRltObj.LayerInfoTree[i].MinScale = result.MapLayerInfo[i].MinScale;
                        // Each status includes the ones below it: Editable sets all three flags,
                        // Selectable sets selectable and visible, Visible sets only visible, and
                        // None clears all three. A status not listed leaves the flags at their
                        // initial values. UpdateLayer turns the flags back into a status.
                        switch (result.MapLayerInfo[i].LayerStatus)
                        {
                            case EnumLayerStatus.LayerStatus_Editable:
                                loadMapRltObj.LayerInfoTree[i].Editable = 1;
                                loadMapRltObj.LayerInfoTree[i].Selectable = 1;
                                loadMapRltObj.LayerInfoTree[i].Visible = 1;
                                break;
                            case EnumLayerStatus.LayerStatus_Selectable:
                                loadMapRltObj.LayerInfoTree[i].Editable = 0;
                                loadMapRltObj.LayerInfoTree[i].Selectable = 1;
                                loadMapRltObj.LayerInfoTree[i].Visible = 1;
                                break;
                            case EnumLayerStatus.LayerStatus_Visible:
                                loadMapRltObj.LayerInfoTree[i].Editable = 0;
                                loadMapRltObj.LayerInfoTree[i].Selectable = 0;
                                loadMapRltObj.LayerInfoTree[i].Visible = 1;
                                break;
                            case EnumLayerStatus.LayerStatus_None:
                                loadMapRltObj.LayerInfoTree[i].Editable = 0;
                                loadMapRltObj.LayerInfoTree[i].Selectable = 0;
                                loadMapRltObj.LayerInfoTree[i].Visible = 0;
                                break;

                        }
                    }
                }

                // Results are added only under a key that is not already present, so a name list
                // cached once keeps its first result until the process ends.
                if ((m_saveLoadmapResultFlag) && (!loadMapresultHashtable.ContainsKey(mapDocName)))
                {
                    loadMapresultHashtable.Add(mapDocName, loadMapRltObj);
                    loadMapResult2HashTable.Add(mapDocName, result);
                }

                // A new attribute store sized to this map's layer count replaces the old one.
                m_queryOper.m_pAtt = new CMpAtt(result.LayerCount);

                // On a cache hit, the objects handed to CWebMap are the same ones held in the
                // static tables, so every instance that loads that name list works with the same
                // two objects.
                m_MapObj = new CWebMap(loadMapRltObj, result);

                CheckNullObj(m_MapObj);

                // The loaded map rectangle is passed on to the common helper, which holds the
                // original and display bounds used by the image and navigation calls.
                m_commonOper.SetMapBound(loadMapRltObj); //设置MapBound信息
            }
            catch (Exception ex)
            {
                // Any failure is wrapped with a load-failure message and kept as the inner
                // exception; the finally then releases the lock.
                throw new Exception("加载地图失败！" + ex.Message, ex);
            }
            finally
            {
                //Release
                System.Threading.Monitor.Exit(this);
            }
            // Returns 1 only after the whole load succeeded; every failure path throws instead.
            return 1;
        }

        private void SetLayersIndex(ref OpCLoadMapResult loadMapRltObj)
        {
            // Renumbers LayerIndex and DisplayIndex to each entry's position and skips null
            // entries. A three-layer map ends with 0, 1 and 2 in both fields.
            int layNum = loadMapRltObj.LayerNumber;
            for (int i = 0; i < layNum; i++)
            {
                if (loadMapRltObj.LayerInfoTree[i] != null)
                {
                    loadMapRltObj.LayerInfoTree[i].LayerIndex = i;
                    loadMapRltObj.LayerInfoTree[i].DisplayIndex = i;
                }
            }

        }

        /// <summary>
        /// 获取指定要素类的范围
        /// </summary>
        /// <param name="getFcls">获取要素类范围的相关信息</param>
        /// <returns>要素类的范围</returns>
        public OpCRect GetFclsRect(OpCGetFclsRect getFcls)
        {
            // The lock is taken just before the remote call. A SendObject failure releases it
            // and rethrows; otherwise the finally after deserialization releases it.
            CGetLayerBound getLayerBoundParam = new CGetLayerBound();

            // LayerIndex 0 refers to the single layer described in LayerInfoList below, not to a
            // layer of the loaded map.
            getLayerBoundParam.LayerIndex = 0;
            getLayerBoundParam.LayerAccessInfo = new CLayerAccessInfo();
            getLayerBoundParam.LayerAccessInfo.GdbInfo = new CGdbInfo();

            getLayerBoundParam.LayerAccessInfo.GdbInfo.GDBSvrName = getFcls.NetServiceName;
            getLayerBoundParam.LayerAccessInfo.GdbInfo.User = getFcls.UserName;
            getLayerBoundParam.LayerAccessInfo.GdbInfo.Password = getFcls.Password;
            getLayerBoundParam.LayerAccessInfo.GdbInfo.GDBName = getFcls.HDFName;

            getLayerBoundParam.LayerAccessInfo.LayerInfoList = new CLayerInfo[1];
            getLayerBoundParam.LayerAccessInfo.LayerInfoList[0] = new CLayerInfo();
            // The feature class name and type identify the layer within the GDB given above.
            getLayerBoundParam.LayerAccessInfo.LayerInfoList[0].LayerDataName = getFcls.FclsName;
            getLayerBoundParam.LayerAccessInfo.LayerInfoList[0].LayerType = getFcls.LayerType;


            // The lock is taken after the request object is built. Building it touches only local
            // objects and the caller's argument.
            Monitor.Enter(this);
            string sd;
            try
            {
                sd = m_commonOper.SendObject(m_HttpObj, getLayerBoundParam, "GetLayerBound");
            }
            catch
            {
                // A send failure releases the lock here and rethrows the original exception, since
                // the finally further down does not cover this block.
                Monitor.Exit(this);
                throw;
            }
            Rect r = null;

            try
            {
                r = (Rect)DeserializeToObj(typeof(Rect), sd);

            }
            catch
            {
                // The raw reply is passed to ErrorDealClass.DealErrors with the failure text, and
                // the finally releases the lock.
                ErrorDealClass.DealErrors(sd, "获取要素类范围失败");

            }
            finally
            {
                Monitor.Exit(this);
            }

            // The Rect fields are passed to OpCRect in xmin, xmax, ymin, ymax order, matching how
            // LoadMap builds its bounds.
            return new OpCRect(r.xmin, r.xmax, r.ymin, r.ymax);
        }
        /// <summary>
        /// 获取地图对应的图象
        /// </summary>
        /// <param name="imgFileName">图象不含路径的文件名</param>
        /// <returns>成功时返回1</returns>
        public short GetMapImage(string imgFileName)
        {
            // Flag 0 makes GetImg write the image to a file rather than into PictureBytes.
            GetImg(imgFileName, 0);

            // The name is stored without the extension that GetImg adds to the file.
            mapImageName = imgFileName;
            return 1;
        }

        /// <summary>
        /// 得到二进制形式的图象
        /// </summary>
        public byte[] GetBinaryImage(string imgFileName)
        {
            // Flag 1 asks GetImg to fill PictureBytes on the WebServerHttp instead of writing a
            // file.
            GetImg(imgFileName, 1);
            // These are the bytes GetImg just stored, read back through the m_ServerHttpObj
            // property.
            return m_ServerHttpObj.PictureBytes;
        }
        

        /// <summary>
        /// 获取图层的byte,作为查询功能的返回值
        /// </summary>
        /// <returns>返回Image</returns>
        public byte[] GetFeatureClassImg(string imgFileName, string spacialAnlyRltHDFName, string spacialAnlyRltfName,
            string netSvrName, string username, string password)
        {
            // The arguments arrive here as HDF name then feature name and are passed on as feature
            // name then HDF name, which is the order GetFclsImg expects. The layer type is fixed
            // to FeatureClass in this overload.
            GetFclsImg(imgFileName, 1, spacialAnlyRltfName, spacialAnlyRltHDFName,
            netSvrName, username, password, LayerTypeEnum.FeatureClass);

            return m_HttpObj.PictureBytes;
        }

        /// <summary>
        /// The same as the overload above, except the caller picks the layer type.
        /// </summary>
        public byte[] GetFeatureClassImg(string imgFileName, string spacialAnlyRltHDFName, string spacialAnlyRltfName,
            string netSvrName, string username, string password, LayerTypeEnum layerType)
        {
            GetFclsImg(imgFileName, 1, spacialAnlyRltfName, spacialAnlyRltHDFName,
            netSvrName, username, password, layerType);

            return m_HttpObj.PictureBytes;
        }

        /// <summary>
        /// 获取地图图象
        /// </summary>
        /// <param name="imgFileName">欲输出的图象文件名</param>
        /// <param name="writeFlag">0为写文件，1为写MemoryStream</param>
        private void GetImg(string imgFileName, short writeFlag)
        {
            // The whole request runs under the instance lock. The write mode is stored on the
            // shared WebServerHttp, so it must not change between setting it and making the call.
            try
            {
                Monitor.Enter(this);

                // The WebServerHttp keeps this mode, and other image methods overwrite it before
                // their own calls.
                m_HttpObj.m_writeFlag = writeFlag;

                CGetMapImage getMapGISmap = new CGetMapImage();
                getMapGISmap.MapName = this.MapNameObj;
                // The current ImageHeight and ImageWidth set the picture size; the extent comes
                // from MapDisplayBound, which the setter has already matched to that shape.
                getMapGISmap.Height = ImageHeight;
                getMapGISmap.Width = ImageWidth;
                // The Rect is built from XMin, YMin, XMax, YMax, not from the xmin, xmax, ymin,
                // ymax order that OpCRect uses in LoadMap.
                getMapGISmap.DispRect = new Rect(MapDisplayBound.XMin, MapDisplayBound.YMin, MapDisplayBound.XMax, MapDisplayBound.YMax);
                // gif, png and jpg map to the matching server formats, and any other enum value
                // falls back to JPG.
                switch (ImageFormat)
                {
                    case ImageFormatEnum.gif:
                        getMapGISmap.ImgFormat = Mapgis7.WebService.BasLib.ImgFormat.GIF;
                        break;
                    case ImageFormatEnum.png:
                        getMapGISmap.ImgFormat = Mapgis7.WebService.BasLib.ImgFormat.PNG;
                        break;
                    case ImageFormatEnum.jpg:
                        getMapGISmap.ImgFormat = Mapgis7.WebService.BasLib.ImgFormat.JPG;
                        break;
                    default:
                        getMapGISmap.ImgFormat = Mapgis7.WebService.BasLib.ImgFormat.JPG;
                        break;

                }

                //打包发给Gis2MessageSvr
                string sd = SerilizeClassToString(getMapGISmap);

                // Mode 1 reads the image from the XML reply; any other mode has WebServerHttp
                // write it to MapImageFile.
                if (writeFlag == 1)
                {
                    try
                    {
                        sd = m_HttpObj.LaunchRemoteCall(sd, "GetMapImage");
                        // The image comes back inside the XML reply as a byte array, which
                        // XmlSerializer decodes from base64 text.
                        m_HttpObj.PictureBytes = (byte[])DeserializeToObj(typeof(Byte[]), sd);
                    }
                    catch
                    {
                        ErrorDealClass.DealErrors(sd, "获取地图文档图像失败");
                    }

                }
                else
                {
                    // The file name gets the format's enum name as its extension, so "map1" with
                    // png becomes "map1.png".
                    m_HttpObj.MapImageFile = imgFileName + "." + ImageFormat;
                    // The extended call is used for the file path; it handles the reply itself and
                    // nothing is deserialized here.
                    m_HttpObj.LaunchRemoteCallExt(sd, "GetMapImage");

                }
            }
            catch (Exception ex)
            {
                throw new Exception("获取地图图像失败！", ex);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        private void GetFclsImg(string imgFileName, short writeFlag, string spacialAnlyRltFName, string spacialAnlyRltHDFName,
            string netSvrName, string username, string password, LayerTypeEnum layertype)
        {


            try
            {
                Monitor.Enter(this);

                m_HttpObj.m_writeFlag = writeFlag;

                // Draws a single layer addressed by GDB connection details instead of the loaded
                // map, at the current ImageWidth, ImageHeight and MapDisplayBound.
                CGetImage getImageParam = new CGetImage();
                getImageParam.Height = ImageHeight;
                getImageParam.Width = ImageWidth;
                switch (fileType)
                {
                    case ImageFormatEnum.gif:
                        getImageParam.ImgFormat = Mapgis7.WebService.BasLib.ImgFormat.GIF;
                        break;
                    case ImageFormatEnum.png:
                        getImageParam.ImgFormat = Mapgis7.WebService.BasLib.ImgFormat.PNG;
                        break;
                    case ImageFormatEnum.jpg:
                        getImageParam.ImgFormat = Mapgis7.WebService.BasLib.ImgFormat.JPG;
                        break;
                    default:
                        getImageParam.ImgFormat = Mapgis7.WebService.BasLib.ImgFormat.JPG;
                        break;

                }

                getImageParam.LayerAccessInfo = new CLayerAccessInfo();
                getImageParam.LayerAccessInfo.GdbInfo = new CGdbInfo();
                getImageParam.LayerAccessInfo.GdbInfo.GDBSvrName = netSvrName;
                getImageParam.LayerAccessInfo.GdbInfo.User = username;
                getImageParam.LayerAccessInfo.GdbInfo.Password = password;
                // The analysis result's HDF name is used as the database name, and the feature
                // name below is used as the layer's data name.
                getImageParam.LayerAccessInfo.GdbInfo.GDBName = spacialAnlyRltHDFName;

                getImageParam.LayerAccessInfo.LayerInfoList = new CLayerInfo[1];
                getImageParam.LayerAccessInfo.LayerInfoList[0] = new CLayerInfo();
                getImageParam.LayerAccessInfo.LayerInfoList[0].LayerDataName = spacialAnlyRltFName;//空间分析结果图象数据集名,类名等于要素名
                getImageParam.LayerAccessInfo.LayerInfoList[0].LayerType = layertype;

                // Uses the same display extent as the main map image, so the single-layer picture
                // lines up with it.
                getImageParam.DisRect = new Rect(MapDisplayBound.XMin, MapDisplayBound.YMin, MapDisplayBound.XMax, MapDisplayBound.YMax);

                string sd = SerilizeClassToString(getImageParam);
                if (writeFlag == 1)
                {
                    try
                    {
                        sd = m_HttpObj.LaunchRemoteCall(sd, "GetImage");
                        m_HttpObj.PictureBytes = (byte[])DeserializeToObj(typeof(Byte[]), sd);
                    }
                    catch
                    {
                        ErrorDealClass.DealErrors(sd, "获取单图层图像失败");
                    }
                }
                else
                {
                    // Unlike GetImg, no extension is added here; the caller's file name is used as
                    // given.
                    m_HttpObj.MapImageFile = imgFileName;
                    m_HttpObj.LaunchRemoteCallExt(sd, "GetImage");
                }

            }
            catch (Exception ex)
            {
                throw new Exception("获取地图图像失败！", ex);
            }
            finally
            {
                //Release
                System.Threading.Monitor.Exit(this);
            }

        }


        /// <summary>
        /// 得到鹰眼图象
        /// </summary>
        /// <param name="imageWidth">鹰眼图象宽度</param>
        /// <param name="imageHeight">鹰眼图象高度</param>
        /// <param name="zoomRateIn">Zoom Rate with ZoomOut button, Zoom Rate&gt;=1</param>
        /// <param name="imageFileName">鹰眼图象名</param>
        /// <param name="xOrg">the origin of Eagle Bounds,maybe reset</param>
        /// <param name="yOrg">原始的鹰眼显示范围</param>
        /// <param name="zoomRateOut">返回鹰眼区域范围对象</param>
        /// <returns>操作结果，成功时返回1,失败则抛出异常</returns>
        public short GetEagleImage(ushort imageWidth, ushort imageHeight, double zoomRateIn, string imageFileName,
            out double xOrg, out double yOrg, out double zoomRateOut)
        {
            //设置目前的视野和缩放倍数存入newMapBound
            int iResult = m_commonOper.SetEagleBound(imageWidth, imageHeight, zoomRateIn, out xOrg, out yOrg,
                out zoomRateOut);
            // A negative result from SetEagleBound ends the method with -1 before the lock and
            // without any request. The out values are whatever SetEagleBound produced.
            if (iResult < 0)
            {
                return -1;
            }

            try
            {
                Monitor.Enter(this);

                // Eagle images are always written to a file, using mode 0.
                m_HttpObj.m_writeFlag = 0;

                CGetMapImage getmap = new CGetMapImage();
                getmap.MapName = MapNameObj;
                // The size comes from the arguments, not from ImageWidth and ImageHeight, so the
                // eagle-eye image can differ in size from the main map.
                getmap.Height = imageHeight;
                getmap.Width = imageWidth;
                // The extent is the one SetEagleBound just prepared, read through the private
                // newEagleBound property.
                getmap.DispRect = new Rect(newEagleBound.XMin, newEagleBound.YMin, newEagleBound.XMax, newEagleBound.YMax);
                switch (ImageFormat)
                {
                    case ImageFormatEnum.gif:
                        getmap.ImgFormat = Mapgis7.WebService.BasLib.ImgFormat.GIF;
                        break;
                    case ImageFormatEnum.png:
                        getmap.ImgFormat = Mapgis7.WebService.BasLib.ImgFormat.PNG;
                        break;
                    case ImageFormatEnum.jpg:
                        getmap.ImgFormat = Mapgis7.WebService.BasLib.ImgFormat.JPG;
                        break;
                    default:
                        getmap.ImgFormat = Mapgis7.WebService.BasLib.ImgFormat.JPG;
                        break;

                }

                //打包发给Gis2MessageSvr
                string sd = SerilizeClassToString(getmap);

                // The eagle file name is used as given, with no extension added.
                m_HttpObj.MapImageFile = imageFileName;
                m_HttpObj.LaunchRemoteCallExt(sd, "GetMapImage");
            }

            catch (Exception ex)
            {
                throw new Exception("获取地图图像失败!", ex);
            }
            finally
            {
                //Release
                System.Threading.Monitor.Exit(this);
            }
            // Recorded only after the request block has finished without throwing.
            eagleImageName = imageFileName;
            return 1;


        }

        /// <summary>
        /// 地图文档，设置地图的放大
        /// </summary>
        /// <param name="xmin">放大区域的最小X像素坐标</param>
        /// <param name="ymin">放大区域的最小Y像素坐标</param>
        /// <param name="xmax">放大区域的最大X像素坐标</param>
        /// <param name="ymax">放大区域的最大Y像素坐标</param>
        /// <returns>操作结果，1表示成功，0失败</returns>
        public short ZoomIn(int xmin, int ymin, int xmax, int ymax)
        {
            // Handled entirely by m_commonOper, which holds displayMapBound. GetImg reads that
            // bound on the next image request.
            return m_commonOper.ZoomIn(xmin, ymin, xmax, ymax);

        }

        /// <summary>
        /// 地图文档，设置地图的缩小
        /// </summary>
        /// <param name="xmin">缩小区域的最小X像素坐标</param>
        /// <param name="ymin">缩小区域的最小Y像素坐标</param>
        /// <param name="xmax">缩小区域的最大X像素坐标</param>
        /// <param name="ymax">缩小区域的最大Y像素坐标</param>
        /// <returns>操作结果，1表示成功，0失败</returns>
        public short ZoomOut(int xmin, int ymin, int xmax, int ymax)
        {
            // Delegates to the common helper in the same way as ZoomIn, with the same 1 or 0
            // result.
            return m_commonOper.ZoomOut(xmin, ymin, xmax, ymax);

        }

        /// <summary>
        /// 地图文档，地图漫游
        /// </summary>
        /// <param name="xFrmPos">起点X像素坐标</param> 
        /// <param name="yFrmPos">起点Y像素坐标</param>
        /// <param name="xToPos">终点X像素坐标</param>
        /// <param name="yToPos">终点Y像素坐标</param>
        /// <returns>操作结果，1表示成功，0失败</returns>
        public short Move(int xFrmPos, int yFrmPos, int xToPos, int yToPos)
        {
            // The pan is worked out by the common helper from the start and end pixel positions.
            return m_commonOper.Move(xFrmPos, yFrmPos, xToPos, yToPos);

        }
        /// <summary>
        /// 地图文档，地图复位
        /// </summary>
        /// <returns>操作结果，1表示成功，0失败</returns>
        public short Restore()
        {
            // Resets the view through the common helper, which also holds the original map bound
            // set by LoadMap.
            return m_commonOper.Restore();

        }

        /// <summary>
        /// 转换像素坐标到MAPGIS实际坐标
        /// </summary>
        /// <param name="windowPoint">点在图象中的像素坐标</param>
        /// <param name="logicalPoint">点的实际坐标</param>
        public void WindowToLogical(OpCPoint2D windowPoint, ref OpCPoint2D logicalPoint)
        {
            // The conversion is done by the common helper from the pixel position and the helper's
            // current bounds.
            m_commonOper.WindowToLogical(windowPoint, ref logicalPoint);
        }


        /// <summary>
        /// 转换地图实际坐标到图象像素坐标
        /// </summary>
        /// <param name="logicalPoint">点的实际坐标</param>
        /// <param name="windowPoint">点在图象中的像素坐标</param>
        public short LogicalToWindow(OpCPoint2D logicalPoint, ref OpCPoint2D windowPoint)
        {
            return 1;

        }



        #region 查询接口

        private void BuildPageRange(bool fDocument)
        {
            // Rounds up to whole pages using RecordsCountOfPage. For 45 records and 20 per page:
            // 45 % 20 is 5, so pageCount is 45 / 20 + 1 = 3. For 40 records it is exactly 2.
            if (LastSelectResult.TotalCount % RecordsCountOfPage == 0)
            {
                pageCount = LastSelectResult.TotalCount / RecordsCountOfPage;
            }
            else 
            {
                pageCount = (LastSelectResult.TotalCount / RecordsCountOfPage) + 1;
            }
           
        }

        /// <summary>
        /// 查找某一页的查询结果
        /// </summary>
        /// <param name="nPage">欲获取的页码！必须为正整数，否则抛出异常。</param>
        /// <param name="page">获取页的参数</param>
        public void GetOnePageResult(int nPage, OpCGetOnePage page)
        {
            // The argument and page number are checked before the lock. Valid pages run from 1 to
            // the pageCount left by the last select.
            CheckNullObj(page);

            // Page 0, negative pages and pages above pageCount are all refused with the same
            // exception.
            if (nPage < 1 || nPage > pageCount)
            {
                throw new Exception("页码必须为正数");
            }

            try
            {

                //Mutex
                System.Threading.Monitor.Enter(this);

                // The query helper fetches the page using document 0 and the current map names.
                // GetMapID(-1) supplies 0 when a map is loaded and -1 otherwise.
                m_queryOper.GetOnepageRecords(nPage, page, GetMapID(-1), MapNameObj);

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);

            }
            finally
            {
                //Release
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 基于点选的属性查询
        /// </summary>
        /// <param name="selectPoint">点选查询条件</param>
        /// <returns>操作成功与否的标志，成功则返回1 </returns>
        public short SelectByHitting(OpCPointSelectClass selectPoint)
        {
            try
            {
                Monitor.Enter(this);

                // Each select method builds a CWebSelectParam, sends it with document 0 and the
                // current map names, and then recomputes pageCount through OperAfterSel.
                CWebSelectParam selectPara = new CWebSelectParam();
                selectPara.GeomType = Mapgis7.WebService.BasLib.WebGeomType.WGT_Dot;

                Mapgis7.WebService.BasLib.Dot_2D dot = new Mapgis7.WebService.BasLib.Dot_2D(selectPoint.Dot.X, selectPoint.Dot.Y);
                selectPara.Geometry = dot;

                // A geometry-only selection: features are matched against the point, and no where
                // clause is used.
                selectPara.SelectionType = SelectionType.SelType_Geom;

                // NearDistance sets how far from the point a feature may lie and still be hit.
                selectPara.NearDistance = selectPoint.Distance;

                // The layer index is passed unchecked, unlike in SelectByRect.
                m_queryOper.Select(selectPara, 0, "MapSelectAndGetAtt", MapNameObj, selectPoint.LayerIndex);
                // Page data depends on LastSelectResult, so this has to run after Select has
                // refreshed it.
                OperAfterSel();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);

            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }
            return 1;
        }

        /// <summary>
        /// 基于矩形范围的框选查询
        /// </summary>
        /// <param name="selectRectangle">矩形框选查询条件</param>
        /// <returns>操作成功与否的标志，成功则返回1 </returns> 
        public short SelectByRect(OpCRectangleSelectClass selectRectangle)
        {
            try
            {
                Monitor.Enter(this);
                // Layer indexes from -1 up to mapCount - 1 are accepted. With mapCount 5 that is
                // -1 through 4; anything else is refused before the request is built.
                if (selectRectangle.LayerIndex < -1 || selectRectangle.LayerIndex > MapObj.mapCount - 1)
                {
                    throw new Exception("传递的图层索引错误,请检查!");
                }

                CWebSelectParam selectPara = new CWebSelectParam();

                // The rectangle's four limits are copied one by one from the caller's area.
                Rect rect = new Rect();
                rect.xmin = selectRectangle.RectangleArea.XMin;
                rect.xmax = selectRectangle.RectangleArea.XMax;
                rect.ymin = selectRectangle.RectangleArea.YMin;
                rect.ymax = selectRectangle.RectangleArea.YMax;

                selectPara.GeomType = Mapgis7.WebService.BasLib.WebGeomType.WGT_Rect;

                selectPara.SelectionType = SelectionType.SelType_Geom;

                selectPara.Geometry = rect;

                // InterSectFlg is passed as MustInside, which decides whether features must lie
                // inside the area or only touch it.
                selectPara.MustInside = selectRectangle.InterSectFlg;

                // The rectangle goes in as WGT_Rect geometry with a geometry-only selection type.
                m_queryOper.Select(selectPara, 0, "MapSelectAndGetAtt", MapNameObj, selectRectangle.LayerIndex);
                OperAfterSel();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);

            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }
            return 1;
        }

        /// <summary>
        ///  用圆形区域裁剪指定图层的地物对象
        /// </summary>
        /// <param name="selectCircle">圆形区域裁剪条件对象</param>
        /// <returns>返回操作是否成功的标志</returns>
        public short SelectByCircle(OpCCircleSelectClass selectCircle)
        {
            try
            {
                Monitor.Enter(this);

                CWebSelectParam selectPara = new CWebSelectParam();

                // The circle's centre and radius are copied into a BasLib Circle; the containment
                // rule comes from InterSectFlg.
                Circle hitCircle = new Circle();

                hitCircle.Center = new Dot_2D();
                hitCircle.Center.x = selectCircle.Center.X;
                hitCircle.Center.y = selectCircle.Center.Y;
                hitCircle.Radius = selectCircle.Radius;


                selectPara.GeomType = Mapgis7.WebService.BasLib.WebGeomType.WGT_Circle;//4

                selectPara.SelectionType = SelectionType.SelType_Geom;

                selectPara.Geometry = hitCircle;

                // As with the rectangle, InterSectFlg sets MustInside for the circle test.
                selectPara.MustInside = selectCircle.InterSectFlg;

                m_queryOper.Select(selectPara, 0, "MapSelectAndGetAtt", MapNameObj, selectCircle.LayerIndex);

                OperAfterSel();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }
            return 1;
        }

        /// <summary>
        /// 用多边形区域裁剪指定图层的地物对象
        /// </summary>
        /// <param name="selectPolygon">多边形区域裁剪条件对象</param>
        /// <returns>返回操作是否成功的标志</returns>
        public short SelectByPolygon(OpCPolygonSelectClass selectPolygon)
        {
            try
            {
                Monitor.Enter(this);

                CWebSelectParam selectPara = new CWebSelectParam();
                Mapgis7.WebService.BasLib.Polygon polygon = new Mapgis7.WebService.BasLib.Polygon();

                // Only PointNum[0] is read, so the polygon uses the first count and takes that
                // many points from the start of the Polygon array.
                polygon.Dots = new Dot_2D[selectPolygon.PointNum[0]];

                for (int i = 0; i < polygon.Dots.Length; i++)
                {
                    polygon.Dots[i] = new Dot_2D();
                    polygon.Dots[i].x = selectPolygon.Polygon[i].X;
                    polygon.Dots[i].y = selectPolygon.Polygon[i].Y;
                }

                selectPara.GeomType = Mapgis7.WebService.BasLib.WebGeomType.WGT_Polygon;//3

                selectPara.SelectionType = SelectionType.SelType_Geom;

                selectPara.Geometry = polygon;

                selectPara.MustInside = selectPolygon.InterSectFlg;

                m_queryOper.Select(selectPara, 0, "MapSelectAndGetAtt", MapNameObj, selectPolygon.LayerIndex);

                OperAfterSel();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                //Release
                System.Threading.Monitor.Exit(this);
            }
            return 1;
        }

        /// <summary>
        /// 用组成线状对象的线段作为条件裁剪指定图层的地物对象
        /// </summary> 
        /// <param name="selectLine">线状对象的线段集</param>
        /// <returns>返回操作是否成功的标志</returns>
        public short SelectByLine(OpCLineSelectClass selectLine)
        {
            try
            {
                Monitor.Enter(this);

                CWebSelectParam selectPara = new CWebSelectParam();
                // One line built from PointNumber points, wrapped in a single Arc inside a single
                // AnyLine.
                Dot_2D[] dots = new Dot_2D[selectLine.SelectLine.PointNumber];
                for (int i = 0; i < dots.Length; i++)
                {
                    dots[i] = new Dot_2D();
                    dots[i].x = selectLine.SelectLine.ThePoints[i].X;
                    dots[i].y = selectLine.SelectLine.ThePoints[i].Y;
                }
                selectPara.GeomType = Mapgis7.WebService.BasLib.WebGeomType.WGT_AnyLine;//1
                // The BasLib line format needs the nesting AnyLine, then Arc, then dots, even for
                // one straight path.
                Arc arc = new Arc();
                arc.Dots = dots;
                AnyLine line = new AnyLine();
                line.Arcs = new Arc[1];
                line.Arcs[0] = arc;
                selectPara.SelectionType = SelectionType.SelType_Geom;
                selectPara.Geometry = line;
                m_queryOper.Select(selectPara, 0, "MapSelectAndGetAtt", MapNameObj, selectLine.LayerIndex);

                OperAfterSel();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                //Release
                System.Threading.Monitor.Exit(this);
            }
            return 1;

        }


        /// <summary>
        /// 基于属性的查询
        /// </summary>
        /// <param name="selectString">用于属性查询的条件</param>
        /// <returns>操作成功与否的标志，成功则返回1 </returns>
        public short SelectByCondition(OpCAttSelectStru selectString)
        {
            try
            {
                //Mutex
                System.Threading.Monitor.Enter(this);

                CWebSelectParam selectPara = new CWebSelectParam();

                // An attribute-only selection: no geometry is set, and the where clause alone
                // picks the features.
                selectPara.SelectionType = SelectionType.SelType_Attr;

                // The condition text is sent as the where clause without any checking here.
                selectPara.WhereClause = selectString.AttributeCondition;

                m_queryOper.Select(selectPara, 0, "MapSelectAndGetAtt", MapNameObj, selectString.LayerIndex);
                OperAfterSel();

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }

            return 1;
        }

        /// <summary>
        /// 基于点选及属性的复合查询 
        /// </summary>
        /// <param name="pntAndAtt">点选及属性查询条件</param>
        /// <returns>操作成功与否的标志，成功则返回1 </returns>
        public short SelectByCondition(OpCPointWithAttSelectStru pntAndAtt)
        {
            try
            {
                //Mutex
                Monitor.Enter(this);

                CWebSelectParam selectPara = new CWebSelectParam();
                selectPara.GeomType = Mapgis7.WebService.BasLib.WebGeomType.WGT_Dot;

                Dot_2D dot = new Dot_2D();
                dot.x = pntAndAtt.Dot.X;
                dot.y = pntAndAtt.Dot.Y;

                selectPara.Geometry = dot;

                selectPara.NearDistance = pntAndAtt.Distance;


                // SelType_All combines the point test with the where clause, so features must pass
                // both checks.
                selectPara.SelectionType = SelectionType.SelType_All;

                selectPara.WhereClause = pntAndAtt.Question;

                m_queryOper.Select(selectPara, 0, "MapSelectAndGetAtt", MapNameObj, pntAndAtt.LayerIndex);
                OperAfterSel();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);

            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }
            return 1;
        }

        /// <summary>
        /// 基于圆形选择及属性的复合查询
        /// </summary>
        /// <param name="circleAndAtt">圆形选择及属性查询条件</param>
        /// <returns>操作成功与否的标志，成功则返回1 </returns>
        public short SelectByCondition(OpCCircleWithAttSelectStru circleAndAtt)
        {
            try
            {
                //Mutex
                System.Threading.Monitor.Enter(this);

                CWebSelectParam selectPara = new CWebSelectParam();

                Circle hitCircle = new Circle();

                hitCircle.Center = new Dot_2D();
                hitCircle.Center.x = circleAndAtt.Center.X;
                hitCircle.Center.y = circleAndAtt.Center.Y;
                hitCircle.Radius = circleAndAtt.Radius;


                selectPara.GeomType = Mapgis7.WebService.BasLib.WebGeomType.WGT_Circle;//4

                // Combines the circle test with the where clause; InterSectFlg still controls
                // containment.
                selectPara.SelectionType = SelectionType.SelType_All;

                selectPara.Geometry = hitCircle;

                selectPara.WhereClause = circleAndAtt.Question;

                selectPara.MustInside = circleAndAtt.InterSectFlg;


                m_queryOper.Select(selectPara, 0, "MapSelectAndGetAtt", MapNameObj, circleAndAtt.LayerIndex);
                OperAfterSel();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }
            return 1;
        }

        /// <summary>
        /// 多边形选择及属性的复合查询
        /// </summary>
        /// <param name="polygonAndAtt">多边形选择及属性查询条件</param>
        /// <returns>操作成功与否的标志，成功则返回1 </returns>
        public short SelectByCondition(OpCPolygonWithAttSelectStru polygonAndAtt)
        {
            try
            {
                Monitor.Enter(this);

                CWebSelectParam selectPara = new CWebSelectParam();
                Mapgis7.WebService.BasLib.Polygon polygon = new Mapgis7.WebService.BasLib.Polygon();

                // As in SelectByPolygon, only the first entry of PointNum gives the vertex count.
                polygon.Dots = new Dot_2D[polygonAndAtt.PointNum[0]];

                for (int i = 0; i < polygon.Dots.Length; i++)
                {
                    polygon.Dots[i] = new Dot_2D();
                    polygon.Dots[i].x = polygonAndAtt.Polygon[i].X;
                    polygon.Dots[i].y = polygonAndAtt.Polygon[i].Y;
                }

                selectPara.GeomType = Mapgis7.WebService.BasLib.WebGeomType.WGT_Polygon;

                selectPara.SelectionType = SelectionType.SelType_All;

                selectPara.Geometry = polygon;
                selectPara.WhereClause = polygonAndAtt.Question;

                selectPara.MustInside = polygonAndAtt.InterSectFlg;

                m_queryOper.Select(selectPara, 0, "MapSelectAndGetAtt", MapNameObj, polygonAndAtt.LayerIndex);
                OperAfterSel();

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }
            return 1;
        }

        /// <summary>
        /// 基于矩形选择及属性的复合查询
        /// </summary>
        /// <param name="rectAndAtt">矩形选择及属性查询条件</param>
        /// <returns>操作成功与否的标志，成功则返回1 </returns>
        public short SelectByCondition(OpCRectWithAttSelectStru rectAndAtt)
        {
            try
            {
                Monitor.Enter(this);

                CWebSelectParam selectPara = new CWebSelectParam();

                Rect rect = new Rect();
                rect.xmin = rectAndAtt.RectangleArea.XMin;
                rect.xmax = rectAndAtt.RectangleArea.XMax;
                rect.ymin = rectAndAtt.RectangleArea.YMin;
                rect.ymax = rectAndAtt.RectangleArea.YMax;

                selectPara.GeomType = Mapgis7.WebService.BasLib.WebGeomType.WGT_Rect;

                // Combines the rectangle with the where clause. Unlike SelectByRect, the layer
                // index is not range-checked here.
                selectPara.SelectionType = SelectionType.SelType_All;

                selectPara.Geometry = rect;
                selectPara.WhereClause = rectAndAtt.Question;

                selectPara.MustInside = rectAndAtt.InterSectFlg;

                m_queryOper.Select(selectPara, 0, "MapSelectAndGetAtt", MapNameObj, rectAndAtt.LayerIndex);
                OperAfterSel();

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }
            return 1;
        }
        #endregion

        /// <summary>
        /// 添加单点信息
        /// </summary> 
        /// <param name="thePoint">单点信息结构体</param>
        /// <returns>添加信息的操作结果是否成功</returns>
        public bool AppendOnePoint(OpCAppendAPoint thePoint)
        {
            try
            {
                //Mutex
                Monitor.Enter(this);

                // Adds one point feature to the given layer of the loaded map: symbol style in
                // GInfo, attributes and geometry in FSet.
                CMapFeatureInfo mapFeatureInfo = new CMapFeatureInfo();
                mapFeatureInfo.LayerIndex = Convert.ToInt32(thePoint.LayerIndex);
                mapFeatureInfo.MapDocIndex = 0;
                mapFeatureInfo.MapName = this.MapNameObj;

                mapFeatureInfo.GInfo = new WebGraphicsInfo();
                mapFeatureInfo.GInfo.InfoType = GInfoType.ginfo_pnt;
                mapFeatureInfo.GInfo.PntInfo = new CPointInfo();
                mapFeatureInfo.GInfo.PntInfo.SymHeight = Convert.ToDouble(thePoint.PicHeight);
                mapFeatureInfo.GInfo.PntInfo.SymWidth = Convert.ToDouble(thePoint.PicWidth);
                mapFeatureInfo.GInfo.PntInfo.SymID = thePoint.PicType;
                mapFeatureInfo.GInfo.PntInfo.Color = thePoint.PicColor;
                mapFeatureInfo.GInfo.PntInfo.Angle = Convert.ToDouble(thePoint.PicAngle);


                // The attribute values are taken in the order the caller supplied them; no field
                // names are sent here.
                mapFeatureInfo.FSet = new SFeature();
                mapFeatureInfo.FSet.AttValue = thePoint.PropertyValues;
                mapFeatureInfo.FSet.ftype = SFclsGeomType.SFEATURECLASS_POINT;

                // A single point becomes one GPoint inside the PntGeom array.
                Dot_2D dot_2d = new Dot_2D(thePoint.ThePoint.X, thePoint.ThePoint.Y);
                GPoint gp = new GPoint(dot_2d);

                SFeatureGeometry sfg = new SFeatureGeometry();
                sfg.PntGeom = new GPoint[1];
                sfg.PntGeom[0] = gp;

                mapFeatureInfo.FSet.fGeom = sfg;
                // The add goes through the edit helper, and its result is not read; failure
                // surfaces only as an exception.
                m_editOper.AddFeature(mapFeatureInfo, "AppendMapFeature");

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                Monitor.Exit(this);
            }
            // Returns true whenever no exception was thrown, so a false result is never returned.
            return true;
        }

        /// <summary>
        /// 添加一个弧线对象
        /// </summary>
        /// <param name="theArc">弧线对象信息结构体</param>
        /// <returns>添加操作是否成功</returns>
        public bool AppendOneArc(OpCAppendAArcLine theArc)
        {
            try
            {
                //Mutex
                Monitor.Enter(this);

                CMapFeatureInfo mapFeatureInfo = new CMapFeatureInfo();
                mapFeatureInfo.LayerIndex = Convert.ToInt32(theArc.LayerIndex);
                mapFeatureInfo.MapDocIndex = 0;
                mapFeatureInfo.MapName = this.MapNameObj;

                mapFeatureInfo.GInfo = new WebGraphicsInfo();
                mapFeatureInfo.GInfo.InfoType = GInfoType.ginfo_lin;//2
                mapFeatureInfo.GInfo.LinInfo = new CLineInfo();
                mapFeatureInfo.GInfo.LinInfo.LinWidth = Convert.ToDouble(theArc.PenWidth);
                mapFeatureInfo.GInfo.LinInfo.Xscale = Convert.ToDouble(theArc.LineRateX);
                mapFeatureInfo.GInfo.LinInfo.Yscale = Convert.ToDouble(theArc.LineRateY);
                mapFeatureInfo.GInfo.LinInfo.LinStyleID = theArc.LineType;
                mapFeatureInfo.GInfo.LinInfo.Color = theArc.LineColor;

                mapFeatureInfo.FSet = new SFeature();
                mapFeatureInfo.FSet.AttValue = theArc.PropertyValues;
                mapFeatureInfo.FSet.ftype = SFclsGeomType.SFEATURECLASS_LINE;

                GLine gl = new GLine();
                // PointNumber sets the length, and that many points are read from ThePoints,
                // forming one arc.
                Dot_2D[] dot2d = new Dot_2D[theArc.TheArc.PointNumber];
                for (int i = 0; i < dot2d.Length; i++)
                {
                    dot2d[i] = new Dot_2D(theArc.TheArc.ThePoints[i].X, theArc.TheArc.ThePoints[i].Y);

                }

                // The point array is wrapped as AnyLine, then one Arc, then the dots, the same
                // nesting SelectByLine uses.
                gl.Line = new AnyLine();
                gl.Line.Arcs = new Arc[1];
                gl.Line.Arcs[0] = new Arc();
                gl.Line.Arcs[0].Dots = dot2d;

                SFeatureGeometry sfg = new SFeatureGeometry();
                sfg.LinGeom = new GLine[1];
                sfg.LinGeom[0] = gl;

                mapFeatureInfo.FSet.fGeom = sfg;
                m_editOper.AddFeature(mapFeatureInfo, "AppendMapFeature");

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                Monitor.Exit(this);
            }
            return true;
        }

        /// <summary>
        /// 添加区域对象
        /// </summary>
        /// <param name="theRegion">区域对象信息结构体</param>
        /// <returns>添加操作是否成功</returns>
        public bool AppendOneRegion(OpCAppendARegion theRegion)
        {
            try
            {
                //Mutex
                Monitor.Enter(this);

                CMapFeatureInfo mapFeatureInfo = new CMapFeatureInfo();
                mapFeatureInfo.LayerIndex = Convert.ToInt32(theRegion.LayerIndex);
                mapFeatureInfo.MapDocIndex = 0;
                mapFeatureInfo.MapName = this.MapNameObj;

                mapFeatureInfo.GInfo = new WebGraphicsInfo();
                mapFeatureInfo.GInfo.InfoType = GInfoType.ginfo_reg;
                mapFeatureInfo.GInfo.RegInfo = new CRegionInfo();
                mapFeatureInfo.GInfo.RegInfo.PatHeight = Convert.ToDouble(theRegion.PicHeight);
                mapFeatureInfo.GInfo.RegInfo.PatWidth = Convert.ToDouble(theRegion.PicWidth);
                mapFeatureInfo.GInfo.RegInfo.FillColor = theRegion.RegionColor;
                mapFeatureInfo.GInfo.RegInfo.PatColor = theRegion.PicColor;
                mapFeatureInfo.GInfo.RegInfo.PatID = theRegion.RegioniPic;

                mapFeatureInfo.FSet = new SFeature();
                mapFeatureInfo.FSet.AttValue = theRegion.PropertyValues;
                mapFeatureInfo.FSet.ftype = SFclsGeomType.SFEATURECLASS_POLYGON;

                GRegion gr = new GRegion();
                // Each line of the region becomes one ring. A region with two lines of 5 and 4
                // points gives two rings holding 5 and 4 dots.
                gr.Rings = new AnyLine[theRegion.TheRegion.LineNumber];

                for (int i = 0; i < theRegion.TheRegion.LineNumber; i++)
                {

                    gr.Rings[i] = new AnyLine();
                    // Each ring is sized by its own line's PointNumber and read from that line's
                    // ThePoints.
                    Dot_2D[] dot2d = new Dot_2D[theRegion.TheRegion.TheLines[i].PointNumber];
                    for (int j = 0; j < dot2d.Length; j++)
                    {
                        dot2d[j] = new Dot_2D(theRegion.TheRegion.TheLines[i].ThePoints[j].X, theRegion.TheRegion.TheLines[i].ThePoints[j].Y);

                    }
                    gr.Rings[i].Arcs = new Arc[1];
                    gr.Rings[i].Arcs[0] = new Arc();
                    gr.Rings[i].Arcs[0].Dots = dot2d;

                }
                SFeatureGeometry sfg = new SFeatureGeometry();
                sfg.RegGeom = new GRegion[1];
                sfg.RegGeom[0] = gr;

                mapFeatureInfo.FSet.fGeom = sfg;

                m_editOper.AddFeature(mapFeatureInfo, "AppendMapFeature");

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                Monitor.Exit(this);
            }

            return true;

        }


        /// <summary>
        /// 删除要素
        /// </summary>
        /// <param name="theFeature">删除要素信息结构体</param>
        /// <returns>删除操作是否成功</returns>
        public bool DeleteOneFeature(OpCDeleteFeature theFeature)
        {
            try
            {
                //Mutex
                Monitor.Enter(this);

                // Only the layer index and feature ID identify the feature to delete within
                // document 0 of the loaded map.
                CGetObjByID param = new CGetObjByID();

                param.MapDocIndex = 0;
                param.MapName = this.MapNameObj;

                param.LayerIndex = Convert.ToInt32(theFeature.LayerIndex);
                param.FeatureID = theFeature.FeatureID;

                // The delete is sent through the same edit helper method used for updates, with a
                // different operation name.
                m_editOper.EditFeature(param, "DeleteMapFeature");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                Monitor.Exit(this);
            }

            return true;

        }


        /// <summary>
        /// 更新要素属性
        /// </summary>
        /// <param name="newAttribute">更新属性信息结构体</param>
        /// <returns>更新操作是否成功</returns>
        public bool UpdateFeature(OpCUpdateFeatureAttribute newAttribute)
        {

            try
            {
                //Mutex
                Monitor.Enter(this);

                CMapFeatureInfo mapFeatureInfo = new CMapFeatureInfo();

                mapFeatureInfo.MapDocIndex = 0;
                mapFeatureInfo.MapName = this.MapNameObj;
                mapFeatureInfo.LayerIndex = Convert.ToInt32(newAttribute.LayerIndex);

                // Only attributes and the feature ID are sent. No geometry or style is included,
                // so those parts of the feature are not in the request.
                mapFeatureInfo.FSet = new SFeature();
                mapFeatureInfo.FSet.AttValue = newAttribute.NewFieldValues;
                mapFeatureInfo.FSet.FID = newAttribute.FeatureID;

                m_editOper.EditFeature(mapFeatureInfo, "UpdateMapFeature");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                Monitor.Exit(this);
            }
            return true;
        }


        /// <summary>
        /// 更新要素几何信息
        /// </summary>
        /// <param name="newFeatureGeomtry">更新要素几何信息结构体</param>
        /// <returns>更新操作是否成功</returns>
        public bool UpdateFeatureGeomtry(OpCUpdateFeature newFeatureGeomtry)
        {
            try
            {
                Monitor.Enter(this);

                CMapFeatureInfo mapFeatureInfo = new CMapFeatureInfo();
                mapFeatureInfo.MapDocIndex = 0;
                mapFeatureInfo.MapName = this.MapNameObj;
                mapFeatureInfo.LayerIndex = Convert.ToInt32(newFeatureGeomtry.LayerIndex);


                OpCFeatureGeometry opCFeatureGeometry = newFeatureGeomtry.NewFeature;

                mapFeatureInfo.FSet = new SFeature();
                mapFeatureInfo.FSet.FID = newFeatureGeomtry.FeatureID;
                mapFeatureInfo.FSet.fGeom = new SFeatureGeometry();




                // At least one of the point, arc or polygon counts must be positive, otherwise the
                // update is refused before the request is sent.
                if (opCFeatureGeometry.PointNumber < 1 && opCFeatureGeometry.ArcNumber < 1 && opCFeatureGeometry.PolygonNumber < 1)
                {
                    throw new Exception("空间信息不能为空!");
                }

                // Points are checked first, then arcs, then polygons, so input with several kinds
                // sends only the first kind found.
                if (opCFeatureGeometry.PointNumber > 0)
                {
                    GPoint[] gp = new GPoint[opCFeatureGeometry.PointNumber];
                    for (int i = 0; i < opCFeatureGeometry.PointNumber; i++)
                    {
                        Dot_2D dot2d = new Dot_2D(opCFeatureGeometry.Points[i].X, opCFeatureGeometry.Points[i].Y);
                        gp[i] = new GPoint(dot2d);
                    }
                    mapFeatureInfo.FSet.fGeom.PntGeom = gp;
                    mapFeatureInfo.FSet.ftype = SFclsGeomType.SFEATURECLASS_POINT;
                }
                else if (opCFeatureGeometry.ArcNumber > 0)
                {
                    // Counts the lines across all ArcLines entries. Entries with 2 and 1 lines
                    // give 3 GLines, and temp fills positions 0 to 2.
                    int lineNum = 0;
                    for (int i = 0; i < opCFeatureGeometry.ArcLines.Length; i++)
                    {
                        lineNum += opCFeatureGeometry.ArcLines[i].LineNumber;
                    }
                    int temp = 0;

                    // Each line becomes its own GLine. ConvertOldGeom, by contrast, joins all of
                    // an entry's lines into one GLine.
                    GLine[] gl = new GLine[lineNum];
                    for (int j = 0; j < opCFeatureGeometry.ArcLines.Length; j++)
                    {
                        for (int t = 0; t < opCFeatureGeometry.ArcLines[j].LineNumber; t++)
                        {

                            gl[temp] = new GLine();
                            Dot_2D[] dot2d = new Dot_2D[opCFeatureGeometry.ArcLines[j].TheLines[t].PointNumber];
                            for (int n = 0; n < dot2d.Length; n++)
                            {
                                OpCPoint2D p = opCFeatureGeometry.ArcLines[j].TheLines[t].ThePoints[n];
                                dot2d[n] = new Dot_2D(p.X, p.Y);
                            }
                            gl[temp].Line = new AnyLine();
                            gl[temp].Line.Arcs = new Arc[1];
                            gl[temp].Line.Arcs[0] = new Arc();
                            gl[temp].Line.Arcs[0].Dots = dot2d;
                            temp++;

                        }


                    }
                    mapFeatureInfo.FSet.fGeom.LinGeom = gl;
                    mapFeatureInfo.FSet.ftype = SFclsGeomType.SFEATURECLASS_LINE;
                }
                else
                {
                    // One region per polygon and one ring per line, each ring holding that line's
                    // points as a single Arc.
                    GRegion[] gr = new GRegion[opCFeatureGeometry.PolygonNumber];
                    for (int i = 0; i < gr.Length; i++)
                    {
                        gr[i] = new GRegion();
                        AnyLine[] al = new AnyLine[opCFeatureGeometry.Polygons[i].LineNumber];
                        for (int j = 0; j < al.Length; j++)
                        {
                            al[j] = new AnyLine();
                            Dot_2D[] dot2d = new Dot_2D[opCFeatureGeometry.Polygons[i].TheLines[j].PointNumber];
                            for (int n = 0; n < dot2d.Length; n++)
                            {
                                OpCPoint2D p = opCFeatureGeometry.Polygons[i].TheLines[j].ThePoints[n];
                                dot2d[n] = new Dot_2D(p.X, p.Y);
                            }
                            al[j].Arcs = new Arc[1];
                            al[j].Arcs[0] = new Arc();
                            al[j].Arcs[0].Dots = dot2d;

                        }
                        gr[i].Rings = al;

                    }
                    mapFeatureInfo.FSet.fGeom.RegGeom = gr;
                    mapFeatureInfo.FSet.ftype = SFclsGeomType.SFEATURECLASS_POLYGON;
                }

                m_editOper.EditFeature(mapFeatureInfo, "UpdateMapFeature");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                Monitor.Exit(this);
            }
            return true;
        }


        /// <summary>
        /// 获取点图层要素类的属性表结构信息
        /// </summary>
        /// <param name="layerIndex">指定图层的索引号</param>
        /// <returns>指定图层的属性表结构信息</returns>
        public OpCLayerAttStructure GetFeaturelayerAttributeStructure(long layerIndex, long MapID)
        {
            OpCLayerAttStructure attStrucObj = null;
            try
            {
                //Mutex
                Monitor.Enter(this);

                // The cached attribute structure in CWebMap is used when it already has fields.
                // Returning from inside the try still releases the lock in the finally.
                attStrucObj = m_MapObj.getLayerAttStruct(layerIndex); //获取指定层的attstruct
                // A field count of 0 marks the structure as not yet loaded, which triggers the
                // remote query below.
                if (attStrucObj.FieldNumber != 0)
                    return attStrucObj;

                else
                {
                    //m_MapObj.getLayerAttStruct得到AttStru的大小为0 再进行空间属性结构查询查找
                    attStrucObj = m_queryOper.GetFeaturelayerAttributeStructure(layerIndex, MapID, MapNameObj);
                    // The fetched structure is cached so later calls for this layer are answered
                    // locally.
                    m_MapObj.setLayerAttStru(attStrucObj, layerIndex);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);

            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }
            return attStrucObj;
        }
        /// <summary>
        /// 获取点图层要素类的属性表结构信息,重载函数无MapID
        /// </summary>
        /// <param name="layerIndex">指定图层的索引号</param>
        /// <returns>指定图层的属性表结构信息</returns>
        public OpCLayerAttStructure GetFeaturelayerAttributeStructure(long layerIndex)
        {
            // Passes MapID 0 to the two-argument overload.
            long tmpMapID = 0;

            return GetFeaturelayerAttributeStructure(layerIndex, tmpMapID);
        }



        /// <summary>
        /// 更新图层信息。
        /// </summary>
        /// <param name="layerObj">此时，须指定新记录中层的编号（LayerIndex）以做为被改变的记录索引</param>
        /// <returns>操作成功与否的标志</returns>
        public short UpdateLayer(OpCLayerInformation layerObj)
        {
            try
            {
                //Mutex
                Monitor.Enter(this);

                CSetMapLayerInfo mapLayerInfo = new CSetMapLayerInfo();
                mapLayerInfo.LayerIndex = Convert.ToInt32(layerObj.LayerIndex);
                mapLayerInfo.MapDocIndex = 0;
                mapLayerInfo.MapName = MapNameObj;
                mapLayerInfo.MapLayerInfo = new CMapLayerInfo();
                mapLayerInfo.MapLayerInfo.LayerType = (Mapgis7.WebService.BasLib.XClsType)layerObj.LayerType;
                mapLayerInfo.MapLayerInfo.MaxScale = layerObj.MaxScale;
                mapLayerInfo.MapLayerInfo.MinScale = layerObj.MinScale;

                // The flags are turned back into one status in priority order: Editable, then
                // Selectable, then Visible, then None. Editable 0, Selectable 1, Visible 0 gives
                // Selectable. This is the reverse of the mapping in LoadMap.
                if (layerObj.Editable == 1)
                {
                    mapLayerInfo.MapLayerInfo.LayerStatus = EnumLayerStatus.LayerStatus_Editable;
                }
                else if (layerObj.Selectable == 1)
                {
                    mapLayerInfo.MapLayerInfo.LayerStatus = EnumLayerStatus.LayerStatus_Selectable;
                }
                else if (layerObj.Visible == 1)
                {
                    mapLayerInfo.MapLayerInfo.LayerStatus = EnumLayerStatus.LayerStatus_Visible;
                }
                else
                {
                    mapLayerInfo.MapLayerInfo.LayerStatus = EnumLayerStatus.LayerStatus_None;
                }

                m_editOper.EditFeature(mapLayerInfo, "SetMapLayerInfo");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }

            return 1;
        }

        /// <summary>
        /// 更新图层信息列表。
        /// </summary>
        /// <param name="layerObj">此时，须指定新记录中层的编号（LayerInfo.LayerIndex）以做为被改变的记录索引</param>
        /// <returns>操作成功与否的标志</returns>
        public short UpdateLayerLst(OpCUpdateLayerLst layerObj)
        {
            try
            {
                //Mutex
                Monitor.Enter(this);

                CSetMapLayerInfoList mapLayerInfoList = new CSetMapLayerInfoList();
                mapLayerInfoList.MapDocIndex = 0;
                mapLayerInfoList.MapName = this.MapNameObj;

                // The index and info arrays are parallel and are sized to layerNum, which must not
                // exceed the layerInfo array.
                mapLayerInfoList.LayerIndex = new int[layerObj.layerNum];
                mapLayerInfoList.MapLayerInfo = new CMapLayerInfo[layerObj.layerNum];

                for (int i = 0; i < layerObj.layerNum; i++)
                {
                    mapLayerInfoList.LayerIndex[i] = Convert.ToInt32(layerObj.layerInfo[i].LayerIndex);
                    mapLayerInfoList.MapLayerInfo[i] = new CMapLayerInfo();
                    mapLayerInfoList.MapLayerInfo[i].LayerType = (Mapgis7.WebService.BasLib.XClsType)layerObj.layerInfo[i].LayerType;

                    mapLayerInfoList.MapLayerInfo[i].MaxScale = layerObj.layerInfo[i].MaxScale;
                    mapLayerInfoList.MapLayerInfo[i].MinScale = layerObj.layerInfo[i].MinScale;
                    if (layerObj.layerInfo[i].Editable == 1)
                    {
                        mapLayerInfoList.MapLayerInfo[i].LayerStatus = EnumLayerStatus.LayerStatus_Editable;
                    }
                    else if (layerObj.layerInfo[i].Selectable == 1)
                    {
                        mapLayerInfoList.MapLayerInfo[i].LayerStatus = EnumLayerStatus.LayerStatus_Selectable;
                    }
                    else if (layerObj.layerInfo[i].Visible == 1)
                    {
                        mapLayerInfoList.MapLayerInfo[i].LayerStatus = EnumLayerStatus.LayerStatus_Visible;
                    }
                    else
                    {
                        mapLayerInfoList.MapLayerInfo[i].LayerStatus = EnumLayerStatus.LayerStatus_None;
                    }
                }

                // Layer settings are sent as one request before any display order change.
                m_editOper.EditFeature(mapLayerInfoList, "SetMapLayerInfoList");


                //检查是否有图层的显示顺序做过改变
                bool setIndexFlag = false;
                for (int i = 0; i < layerObj.layerNum; i++)
                {
                    // Compares each new DisplayIndex with the cached layer at the same position,
                    // and stops at the first difference.
                    if (layerObj.layerInfo[i].DisplayIndex != m_MapObj.m_layerObj[i].GetLayerDispIndex())
                    {
                        setIndexFlag = true;
                        break;
                    }
                }

                //设置图层显示顺序较慢，只在需要时设置
                if (setIndexFlag)
                {
                    CSetDisplayOrder setOrderObj = new CSetDisplayOrder();
                    setOrderObj.MapDocIndex = 0;
                    // The order array is indexed by display position and holds layer positions, so
                    // every DisplayIndex must fall between 0 and layerNum - 1.
                    setOrderObj.DisplayOrder = new int[layerObj.layerNum];

                    for (int i = 0; i < layerObj.layerNum; i++)
                    {
                        // Inverts the mapping. Three layers with DisplayIndex 2, 0 and 1 give
                        // DisplayOrder [1, 2, 0]. A repeated DisplayIndex leaves another slot at
                        // its default of 0.
                        setOrderObj.DisplayOrder[layerObj.layerInfo[i].DisplayIndex] = i;
                    }


                    m_editOper.EditFeature(setOrderObj, "SetLayerDisplayOrder");

                    // SetLayerInfo copies the new settings into the cached layers, and this
                    // happens inside the branch that runs when the order changed.
                    for (int i = 0; i < layerObj.layerNum; i++)
                    {
                        this.m_MapObj.m_layerObj[i].SetLayerInfo(layerObj.layerInfo[i]);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }

            return 1;
        }

        /// <summary>
        /// 叠加分析
        /// </summary>
        /// <param name="overlay">叠加分析的参数</param>
        /// <returns>操作是否成功</returns>
        public OpCSpatialOperResult SpatialAnalysisOverlay(OpCSpatialOverlay overlay)
        {
            try
            {
                System.Threading.Monitor.Enter(this);

                string fcls = overlay.FeatureIDSLst1;


                // FeatureIDSLst1 must hold exactly two names separated by a comma. "roads,rivers"
                // gives LayerName "roads" and OverlayLayerName "rivers"; anything else is refused.
                if (string.IsNullOrEmpty(fcls) == true || fcls.Split(',').Length != 2)
                {
                    throw new Exception("传入的图层名有误,请检查!");
                }

                COverlayByLayer para = new COverlayByLayer();

                para.GdbInfo = new CGdbInfo();
                para.GdbInfo.GDBSvrName = overlay.GDBDataSourceName1;
                para.GdbInfo.GDBName = overlay.GDBName1;
                para.GdbInfo.User = overlay.userName1;
                para.GdbInfo.Password = overlay.password1;
                para.GdbInfoOverlay = new CGdbInfo();
                para.GdbInfoOverlay.GDBSvrName = overlay.GDBDataSourceName2;
                para.GdbInfoOverlay.GDBName = overlay.GDBName2;
                para.GdbInfoOverlay.User = overlay.userName2;
                para.GdbInfoOverlay.Password = overlay.password2;

                para.XClsType = overlay.LayerType;
                // The same string is split again here, after the check above has confirmed it has
                // two parts.
                string[] strTem = fcls.Split(',');
                para.LayerName = strTem[0];
                para.OverlayLayerName = strTem[1];

                para.IsNetData = false;//暂时分析不用网上库中图层

                para.IsReCalculate = overlay.RebuildFlag;
                // The search distance comes from a method on the caller's object, not from a plain
                // field.
                para.Radius = overlay.GetNearDis();
                para.FClsNameRtn = overlay.OverlayGDBName;
                para.OverlayType = overlay.OverlayType;


                // HttpContext.Current is null outside an ASP.NET request, so calling this from a
                // non-web thread fails here and is wrapped by the catch.
                para.Username = System.Web.HttpContext.Current.Request.UserHostName;
                para.UserIP = System.Web.HttpContext.Current.Request.UserHostAddress;

                //获取最近一次分析的图层类型
                m_spaseAnalyseOper.m_spatialOpBySequence = false;
                // The result layer type is recorded before the analysis runs, so
                // LastAnalyseLayerType changes even if the server call then fails.
                this.m_spaseAnalyseOper.lastAnalyseLayerType = overlay.LayerType;

                // The result name is passed as an empty string, unlike the geometry overlay, which
                // passes the caller's result class name.
                return m_spaseAnalyseOper.Analyse(para, "OverlayByLayer", "");
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 要素类叠加分析
        /// </summary>
        /// <param name="overlay">要素类叠加分析所需的参数</param>
        /// <returns>分析结果的信息参数</returns>
        public OpCSpatialOperResult SpatialAnlyFeatureOverlay(OpCSpatialOverlayFClsAndGeom overlay)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                this.m_spaseAnalyseOper.m_spatialOpBySequence = false;
                // The caller's wait timeout replaces the helper's shared value, so SpatialTimeOut
                // reads it afterwards.
                this.m_spaseAnalyseOper.m_spatialOpWaitTime = overlay.WaitTimeout;

                //获取最近一次分析的图层类型
                this.m_spaseAnalyseOper.lastAnalyseLayerType = overlay.LayerType;

                COverlayByGeomAndLayer para = new COverlayByGeomAndLayer();
                COverlayByPolygon OverlayByPolygon = new COverlayByPolygon();
                para.XClsType = overlay.LayerType;
                para.IsNetData = false;

                // A negative LayerIndex means the caller supplies the GDB details and layer name
                // directly. Otherwise they are taken from the loaded map.
                if (overlay.LayerIndex < 0)
                {
                    //自己提供了图层名却没有输入图层索引，直接用自己提供的参数：
                    para.GdbInfo = new CGdbInfo();
                    para.GdbInfo.GDBSvrName = overlay.DataSourceName;
                    para.GdbInfo.User = overlay.UserName;
                    para.GdbInfo.Password = overlay.PassWord;
                    para.GdbInfo.GDBName = overlay.GDBName;
                    para.LayerName = overlay.FeatureNameList;
                }
                else
                {
                    // The database comes from the loaded layer, and an empty FeatureNameList falls
                    // back to that layer's own name.
                    para.GdbInfo = m_MapObj.getLayerGdb(overlay.LayerIndex);
                    // Only an exact empty string selects the fallback. Any other value, including
                    // spaces, is used as the layer name.
                    if (overlay.FeatureNameList.Equals(""))
                    {
                        para.LayerName = m_MapObj.getLayerInformation(overlay.LayerIndex).LayerName;
                    }
                    else
                    {
                        para.LayerName = overlay.FeatureNameList;
                    }
                }

                para.OverlayType = Convert.ToInt16(overlay.OverlayType);

                // The caller's geometry is converted to the BasLib form by ConvertOldGeom, where
                // points win over lines and lines over polygons.
                para.SFeatureGeometry = this.ConvertOldGeom(overlay.FeatureGeometry);

                para.Radius = overlay.Distance;
                para.FClsNameRtn = overlay.ResultFeatureClassName;

                para.IsReCalculate = overlay.RebuildFlag;

                para.Username = System.Web.HttpContext.Current.Request.UserHostName;
                para.UserIP = System.Web.HttpContext.Current.Request.UserHostAddress;

                // The result class name is given to the helper along with the request.
                return m_spaseAnalyseOper.Analyse(para, "OverlayByGeomAndLayer", overlay.ResultFeatureClassName);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 执行空间差分析
        /// </summary>
        /// <param name="overlay">空间差分析的参数</param>
        /// <returns>返回操作是否成功</returns>
        public TopoTypeEnum SpatialDiffer(OpCSpatialDiffer overlay)
        {
            try
            {
                System.Threading.Monitor.Enter(this);

                OpCUniformResult result = m_spaseAnalyseOper.Differ(overlay);
                // A negative flag becomes TopoTypeEnum.None. Zero and positive flags are cast
                // directly to the enum.
                if (result.Flag >= 0)
                {
                    return (TopoTypeEnum)result.Flag;
                }
                else
                {
                    return TopoTypeEnum.None;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 执行多边形裁剪
        /// </summary>
        /// <param name="polygonClip">空间多边形裁剪分析的参数</param>
        /// <returns>分析结果的信息参数</returns>
        public OpCSpatialOperResult SpatialAnalysisPolygonClip(OpCSpatialPolygonClip polygonClip)
        {
            try {
                System.Threading.Monitor.Enter(this);

                CClipByPolygon para = new CClipByPolygon();
                // LayerIndexLst must hold a single index. "3" is accepted, "3,4" is refused, and
                // non-numeric text makes Convert.ToInt64 throw FormatException.
                string[] layerIdTmp = polygonClip.LayerIndexLst.Split(',');
                if (layerIdTmp.Length > 1)
                {
                    throw new Exception("暂不支持多图层裁剪");
                }

                // The layer's database, feature type and name are all read from the loaded map at
                // this index.
                long layerId = Convert.ToInt64(layerIdTmp[0]);
                para.GdbInfo = m_MapObj.getLayerGdb(layerId);
                para.FClsNameRtn = polygonClip.FeatureClassName;
                para.ClipFlg = Convert.ToInt16(polygonClip.ClipType);
                para.Radius = polygonClip.GetNeatDis();
                para.UserIP = System.Web.HttpContext.Current.Request.UserHostAddress;
                para.Username = System.Web.HttpContext.Current.Request.UserHostName;
                // The layer's feature type is cast to the BasLib XClsType, which relies on the two
                // sharing numeric values.
                para.XClsType = (Mapgis7.WebService.BasLib.XClsType)(m_MapObj.m_layerObj[layerId].GetLayerFeaType());
                para.IsNetData = false;
                para.IsReCalculate = polygonClip.RebuildFlag;
                para.LayerName = m_MapObj.m_layerObj[layerId].GetLayerInfo().LayerName;

                Mapgis7.WebService.BasLib.GRegion r = new Mapgis7.WebService.BasLib.GRegion();

                Mapgis7.WebService.BasLib.AnyLine[] lines = new Mapgis7.WebService.BasLib.AnyLine[polygonClip.PolygonNum];

                // The points of all rings are stored one after another in Points, and temp walks
                // through them. With LpPointNum {4, 3}, ring 0 takes Points[0..3] and ring 1 takes
                // Points[4..6].
                int temp = 0;
                for (int i = 0; i < polygonClip.PolygonNum; i++)
                {
                    lines[i] = new Mapgis7.WebService.BasLib.AnyLine();
                    Mapgis7.WebService.BasLib.Dot_2D[] arcs = new Mapgis7.WebService.BasLib.Dot_2D[polygonClip.LpPointNum[i]];
                    for (int j = 0; j < polygonClip.LpPointNum[i]; j++)
                    {
                        // temp carries on across rings, so the total of LpPointNum must not exceed
                        // the length of Points.
                        OpCPoint2D point = polygonClip.Points[temp];
                        arcs[j] = new Mapgis7.WebService.BasLib.Dot_2D(point.X, point.Y);
                        temp++;
                    }
                    lines[i].Arcs = new Mapgis7.WebService.BasLib.Arc[1];
                    lines[i].Arcs[0] = new Mapgis7.WebService.BasLib.Arc();
                    lines[i].Arcs[0].Dots = arcs;
                }
                r.Rings = lines;

                para.Region = r;



                // Polygon and circle clips turn sequencing off and set the caller's wait timeout
                // before running the analysis.
                m_spaseAnalyseOper.m_spatialOpBySequence = false;
                m_spaseAnalyseOper.m_spatialOpWaitTime = polygonClip.WaitTimeout;
                //获取最近一次分析的图层类型
                this.m_spaseAnalyseOper.lastAnalyseLayerType = polygonClip.LayerType;
                return m_spaseAnalyseOper.Analyse(para, "ClipByPolygon", "");
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 执行圆形裁剪
        /// </summary>
        /// <param name="circleClip">空间圆形裁剪分析的参数</param>
        /// <returns>分析结果的信息参数</returns>
        public OpCSpatialOperResult SpatialAnalysisCircleClip(OpCSpatialCircleClip circleClip)
        {
            try
            {
                System.Threading.Monitor.Enter(this);

                CClipByCircle para = new CClipByCircle();
                // As with the polygon clip, exactly one layer index is accepted.
                string[] layerIdTmp = circleClip.LayerIndexLst.Split(',');
                if (layerIdTmp.Length > 1)
                {
                    throw new Exception("暂不支持多图层裁剪");
                }
                long layerId = Convert.ToInt64(layerIdTmp[0]);
                para.GdbInfo = m_MapObj.getLayerGdb(layerId);
                para.FClsNameRtn = circleClip.FeatureClassName;
                para.ClipFlg = Convert.ToInt16(circleClip.ClipType);
                para.Radius = circleClip.GetNeatDis();
                para.UserIP = System.Web.HttpContext.Current.Request.UserHostAddress;
                para.Username = System.Web.HttpContext.Current.Request.UserHostName;

                para.XClsType = (Mapgis7.WebService.BasLib.XClsType)(m_MapObj.m_layerObj[layerId].GetLayerFeaType());
                para.IsNetData = false;
                para.IsReCalculate = circleClip.RebuildFlag;

                para.LayerName = m_MapObj.m_layerObj[layerId].GetLayerInfo().LayerName;

                Mapgis7.WebService.BasLib.Circle c = new Mapgis7.WebService.BasLib.Circle();
                // The clip circle's centre and radius are copied from the caller.
                c.Center = new Mapgis7.WebService.BasLib.Dot_2D(circleClip.Center.X, circleClip.Center.Y);
                c.Radius = circleClip.Radius;

                para.Circle = c;

                m_spaseAnalyseOper.m_spatialOpBySequence = false;
                // The caller's timeout replaces the helper's shared value, so SpatialTimeOut reads
                // it afterwards.
                m_spaseAnalyseOper.m_spatialOpWaitTime = circleClip.WaitTimeout;


                //获取最近一次分析的图层类型
                this.m_spaseAnalyseOper.lastAnalyseLayerType = circleClip.LayerType;


                return m_spaseAnalyseOper.Analyse(para, "ClipByCircle", "");
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }

        }

        /// <summary>
        /// 按几何缓冲区的分析
        /// </summary>
        /// <param name="buffer">缓冲区分析的参数</param>
        /// <returns>分析结果的信息参数</returns>
        public OpCSpatialOperResult SpatialAnalysisBuffer(OpCSpatialBuffer buffer)
        {
            try
            {
                System.Threading.Monitor.Enter(this);

                CBufferByFID para = new CBufferByFID();
                para.BufferRadius = buffer.Radius;
                para.FeatureID = buffer.FeatureIDS;
                para.LayerIndex = Convert.ToInt32(buffer.LayerIndex);
                para.ResultLayerName = buffer.FeatureClassName;
                para.MapDocIndex = 0;

                // A trace radius of 0 means "use the buffer radius". Radius 50 with TraceRadius 0
                // sends 50 for both.
                if (buffer.TraceRadius == 0.0)
                {
                    para.TraceRadius = buffer.Radius;
                }
                else
                {
                    para.TraceRadius = buffer.TraceRadius;
                }

                //获取最近一次分析的图层类型
                this.m_spaseAnalyseOper.lastAnalyseLayerType = m_MapObj.GetLayerType((int)buffer.LayerIndex);
                // Buffer operations turn sequencing on, unlike the overlay and clip methods, which
                // turn it off.
                m_spaseAnalyseOper.m_spatialOpBySequence = true;
                return m_spaseAnalyseOper.Analyse(para, "BufferByFID", buffer.FeatureClassName);

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            finally
            {
                System.Threading.Monitor.Exit(this);
            }

        }
        /// <summary>
        /// Buffers geometry passed in by the caller instead of features from the map. The result is
        /// recorded as a simple polygon feature class.
        /// </summary>
        public OpCSpatialOperResult SpatialAnalysisBufferByGeom(OpCSpatialBufferByGeom bufferGeo)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                //获取最近一次分析的图层类型
                m_spaseAnalyseOper.lastAnalyseLayerType = LayerTypeEnum.SimpleFeatureClass;
                m_spaseAnalyseOper.m_spatialOpBySequence = true;
                CBufferByGeometry para = new CBufferByGeometry();

                para.ResultLayerName = bufferGeo.ResultFeatureClassName;
                // The result layer type is fixed to polygon, whatever the input geometry.
                para.ResultLayerType = (Mapgis7.WebService.BasLib.XClsType)(XClsType.XCLSTYPE_POLYGON);

                para.BufferRadius = bufferGeo.Radius;
                // Here a trace radius of 0 falls back to 80% of the buffer radius: Radius 100
                // gives 80. This differs from SpatialAnalysisBuffer, which uses the full radius.
                if (bufferGeo.TraceRadius == 0.0)
                {
                    para.TraceRadius = bufferGeo.Radius * 0.8;
                }
                else
                {
                    para.TraceRadius = bufferGeo.TraceRadius;
                }

                // FeatureNumber sets how many geometries are converted, and each goes through
                // ConvertOldGeom.
                para.SfGeometry = new Mapgis7.WebService.BasLib.SFeatureGeometry[bufferGeo.FeatureNumber];

                for (int i = 0; i < bufferGeo.FeatureNumber; i++)
                {
                    para.SfGeometry[i] = this.ConvertOldGeom(bufferGeo.FeatureGeometry[i]);
                }

                return m_spaseAnalyseOper.Analyse(para, "BufferByGeometry", bufferGeo.ResultFeatureClassName);

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }

        }
        /// <summary>
        /// 属性查询，并分页返回一级数据（不包括子结果图层结果）
        /// </summary>
        /// <param name="spacialRltSelct">查询参数</param>
        /// <returns>查询结果</returns>
        public OpCSelectResult FeatureClassSelect(OpCGetFclsSel spacialRltSelct)
        {
            try
            {
                Monitor.Enter(this);

                // Runs an attribute query against a feature class named by its database
                // connection, not a layer of the loaded map.
                CSelectAndGetRlt param = new CSelectAndGetRlt();

                param.LayerAccessInfo = new CLayerAccessInfo();
                param.LayerAccessInfo.GdbInfo = new CGdbInfo();

                param.LayerAccessInfo.GdbInfo.GDBSvrName = spacialRltSelct.NetServiceName;
                param.LayerAccessInfo.GdbInfo.GDBName = spacialRltSelct.HDFName;
                param.LayerAccessInfo.GdbInfo.User = spacialRltSelct.UserName;
                param.LayerAccessInfo.GdbInfo.Password = spacialRltSelct.Password;

                param.LayerAccessInfo.LayerInfoList = new CLayerInfo[1];
                param.LayerAccessInfo.LayerInfoList[0] = new CLayerInfo();

                param.LayerAccessInfo.LayerInfoList[0].LayerDataName = spacialRltSelct.FclsName;
                param.LayerAccessInfo.LayerInfoList[0].LayerType = spacialRltSelct.LayerType;

                param.SelectParm = new CWebSelectParam();

                param.SelectParm.SelectionType = SelectionType.SelType_Attr;

                param.SelectParm.WhereClause = spacialRltSelct.AttributeCondition;
                
                // Integer division turns a record offset into a page number. Example: PageIndex 45
                // with 20 per page gives page 2. Both the page number and the size sent to the
                // server use displayedPerPage.
                int pageidx = Convert.ToInt32(spacialRltSelct.PageIndex / displayedPerPage);
                param.PageCount = pageidx;
                param.PageSize = displayedPerPage;

                // This Select overload takes the full request and an operation name, without
                // document index or map names.
                m_queryOper.Select(param, "SelectAndGetAtt");
                OperAfterSel();

                // OperAfterSel runs first so pageCount matches the returned result.
                return m_queryOper.selectResult;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// 获取空间查询的图属文件
        /// </summary>
        /// <param name="result">空间分析返回的信息参数</param>
        public void GetSpatialAnalysisResult(OpCSpatialOperResult result)
        {

            try
            {
                Monitor.Enter(this);
                // Returning from inside the try still runs the finally, so the lock is released
                // when the flag is false.
                if (GetFileFlag == false)//如果为false,分析完成后不再获取图属文件
                {
                    return;
                }
                // The helper fetches the result files through this instance's WebServerHttp, which
                // is passed in explicitly.
                this.m_spaseAnalyseOper.GetSpatialAnalysisFile(result, m_HttpObj);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 打包空间分析结果或者指定的图属文件
        /// </summary>
        /// <param name="zip">打包文件的参数</param>
        /// <returns>分析结果的zip文件名</returns>
        public String GetZipFile(OpCGetZipFile zip)
        {
            try
            {
                Monitor.Enter(this);
                // The helper may update zipFileName, which is returned below.
                this.m_spaseAnalyseOper.GetZipFile(zip);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                Monitor.Exit(this);
            }
            // Read after the lock has been released, so another thread's GetZipFile on the same
            // instance could change it in between.
            return ZipFileName;
        }

        /// <summary>
        /// 网络分析
        /// </summary>
        /// <param name="net">网络分析参数</param>
        /// <returns>网络分析结果对象</returns>
        public OpCNetAnalysisResult NetAnalysis(OpCBasicNetAnalysis net)
        {
            try
            {
                Monitor.Enter(this);
                CNetAnalyse NetAnalyse = new CNetAnalyse();
                // The flag type is sent as the text of its enum name.
                NetAnalyse.FlgType = net.FlgType.ToString();


                NetAnalyse.NearDis = net.Radius;

                StringBuilder selectXY = new StringBuilder();
                StringBuilder selBarXY = new StringBuilder();

                // Nodes become one flat "x,y,x,y" string: nodes (1,2) and (3,4) give "1,2,3,4"
                // once the trailing comma is removed.
                for (int i = 0; i < net.NodeNumber; i++)
                {
                    selectXY.Append(net.Nodes[i].X).Append(",").Append(net.Nodes[i].Y).Append(",");
                }

                // The request points are expected to be non-empty, so the last comma is removed
                // without a length check.
                selectXY = selectXY.Remove(selectXY.Length - 1, 1);
                for (int i = 0; i < net.barNum; i++)
                {
                    selBarXY.Append(net.barPoints[i].X).Append(",").Append(net.barPoints[i].Y).Append(",");
                }
                // Barriers are optional. With none, BarrierDots is an empty string.
                if (selBarXY.Length != 0)
                {
                    selBarXY = selBarXY.Remove(selBarXY.Length - 1, 1);
                }
                NetAnalyse.RequestDots = selectXY.ToString();
                NetAnalyse.BarrierDots = selBarXY.ToString();


                // The network's database and layer name come from the loaded map at the given
                // layer index.
                NetAnalyse.GdbInfo = this.MapObj.getLayerGdb(net.LayerIndex);
                NetAnalyse.NetLayerName = MapObj.m_layerObj[net.LayerIndex].GetLayerInfo().LayerName;
                NetAnalyse.NetWeight = ",Weight1,Weight1";
                // Asks the server to return the geometry of the path as well as the result.
                NetAnalyse.RequireGeomDots = true;
                return m_spaseAnalyseOper.NetAnalyse(NetAnalyse);

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                Monitor.Exit(this);
            }

        }

        /// <summary>
        /// 投影变换
        /// </summary>
        /// <param name="prj">投影变换参数</param>
        /// <returns> 返回投影变换结果 </returns>
        public OpCPrjTranRlt PrjTran(OpCPrjTran prj)
        {
            try
            {
                //Mutex
                Monitor.Enter(this);

                // The helper sends the request under the point projection operation and builds the
                // result.
                return m_spaseAnalyseOper.ProjectTransform(prj, "ProjectDots");
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 空间叠加分析。要素类ID参加运算
        /// </summary>
        /// <param name="featureIDs">参与空间叠加分析的两个要素类的几何特征点标识号</param>
        /// <returns>空间叠加分析的结果特征类的几何特征点标识号(ID)序列</returns>
        public OpCOverlayByIDPntSeq SpatialOverlayByID(OpCSpatialOverlayByID featureIDs)
        {
            try
            {

                System.Threading.Monitor.Enter(this);

                COverlayByFID opByID = new COverlayByFID();

                opByID.FClsNameRtn = featureIDs.FeatureRltName;
                opByID.MapDocIndex1 = 0;
                opByID.MapDocIndex2 = 0;
                opByID.LayerIndex1 = Convert.ToInt32(featureIDs.LayerIndex1);
                opByID.LayerIndex2 = Convert.ToInt32(featureIDs.LayerIndex2);

                // Both layer types are read from the loaded map, and the overlay is refused unless
                // they match.
                LayerTypeEnum layerType1 = this.MapObj.GetLayerType(Convert.ToInt32(featureIDs.LayerIndex1));
                LayerTypeEnum layerType2 = this.m_MapObj.GetLayerType(Convert.ToInt32(featureIDs.LayerIndex2));
                // Only matching types can be overlaid by feature ID here; the shared type becomes
                // LastAnalyseLayerType.
                if (layerType1 != layerType2)
                {
                    throw new Exception("图层类型不 一致,请重新选择!");
                }
                opByID.OverlayType = featureIDs.OverLayerType;
                opByID.UserIP = System.Web.HttpContext.Current.Request.UserHostAddress;
                opByID.Username = System.Web.HttpContext.Current.Request.UserHostName;
                opByID.FeatureID1 = featureIDs.FIDList1;
                opByID.FeatureID2 = featureIDs.FIDList2;

                //获取最近一次分析的图层类型
                this.m_spaseAnalyseOper.m_spatialOpBySequence = false;
                this.m_spaseAnalyseOper.lastAnalyseLayerType = layerType1;

                // The caller's result class name is passed to the helper as well as inside the
                // request.
                return m_spaseAnalyseOper.FeatureOverlayByID(opByID, opByID.FClsNameRtn);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 空间叠加分析。要素类几何对象特征参加运算,直接返回结果
        /// </summary>
        /// <param name="featureGeom">参与空间叠加分析的两个要素类的几何信息</param>
        /// <returns>空间叠加分析的结果特征类的几何特征点标识号序列</returns>
        public OpCOverlayByIDPntSeq SpatialOverlayByGeom(OpCSpatialOverlayByGeom featureGeom)
        {
            try
            {
                System.Threading.Monitor.Enter(this);
                COverlayByGeometry param = new COverlayByGeometry();

                // A new GUID names the temporary result class, so each call gets its own name on
                // the server.
                param.FClsNameRtn = Guid.NewGuid().ToString();//两要素叠加返回的临时要素名
                param.SFeatureGeometry1 = this.ConvertOldGeom(featureGeom.FeatureGeometry1);
                param.SFeatureGeometry2 = this.ConvertOldGeom(featureGeom.FeatureGeometry2);

                param.IsNetData = false;
                param.IsReCalculate = false;
                param.UserIP = System.Web.HttpContext.Current.Request.UserHostAddress;
                param.Username = System.Web.HttpContext.Current.Request.UserHostName;
                param.OverlayType = Convert.ToInt16(featureGeom.OverlayType);

                // This method does not change LastAnalyseLayerType; it keeps its previous value.
                m_spaseAnalyseOper.m_spatialOpBySequence = false;

                // The helper sends the request and returns the resulting point sequence directly.
                OpCOverlayByIDPntSeq result = m_spaseAnalyseOper.FeatureOverlayByGeo(param);

                return result;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 检查Socket连接
        /// </summary>
        public bool CheckSocketConnection()
        {
            // Reconnects only when there is no WebServerHttp or it has no client connection.
            // Otherwise it returns true straight away.
            if (this.m_HttpObj == null || this.m_HttpObj.m_ClientHttps == null)
            {

                GisSvrGenerator gisSvrObj = new GisSvrGenerator();
                try
                {
                    // The old endpoints are reported through sendGisSvr only when both addresses
                    // have text. A null endpoint throws, which the catch turns into false.
                    if (gisAdd.Address.ToString() != "" && gisMaAdd.Address.ToString() != "")
                    {
                        gisSvrObj.sendGisSvr(gisMaAdd, gisAdd);
                    }

                    m_HttpObj = null;

                    // A new WebServerHttp replaces the old one. Innit's slot assignment and client
                    // GUID are not repeated here.
                    m_HttpObj = new WebServerHttp();
                    // Success depends on the new object having a client connection, and the stored
                    // endpoints are refreshed from it.
                    if (m_HttpObj.m_ClientHttps != null)
                    {
                        gisAdd = m_HttpObj.gisAdd;
                        gisMaAdd = m_HttpObj.gisMaAdd;
                        this.setreloadflag(false);
                        return true;
                    }
                    return false;
                }
                catch
                {
                    // Any exception during reconnection is reported as false, with no details.
                    return false;
                }

            }
            // An existing connection counts as healthy without further checks.
            return true;
        }

        /// <summary>
        /// 获取地图图层。
        /// </summary>
        /// <param name="strLayerNo">字符串编号以逗号分隔</param>
        /// <param name="mapLayerObj">返回的地图图层对象</param>
        /// <returns>返回请求是否成功。</returns>
        public int getMapLayerObj(string strLayerNo, out OpCLayerInformation mapLayerObj)
        {
            mapLayerObj = null;
            // The return codes are: -1 for null input, -2 when GetItem reports below 1, -3 when no
            // layer came back, -4 for any exception (for example a non-numeric part), and 1 on
            // success.
            if (strLayerNo == null)
            {
                return -1;
            }

            try
            {
                IMSOBJArray layerIndex = new IMSOBJArray();
                int res = -1;
                string[] dis = strLayerNo.Split(',');
                int disNum = dis.Length;
                int[] tmpLayerIndex = new int[disNum];
                // Each comma-separated number is converted and appended in order. "0,2" appends 0
                // and then 2.
                for (int i = 0; i < disNum; i++)
                {
                    tmpLayerIndex[i] = Convert.ToInt32(dis[i]);
                    layerIndex.Append(tmpLayerIndex[i]);
                }
                // The layer is looked up in the loaded map by the whole index sequence.
                res = this.m_MapObj.GetItem(layerIndex, out mapLayerObj);
                if (res < 1)
                {
                    return -2;
                }
                // The index list is cleared after a successful lookup; on the error returns it is
                // simply left.
                layerIndex.RemoveAll();
                if (mapLayerObj == null)
                {
                    return -3;
                }
                return 1;
            }
            catch
            {
                // The message is discarded; callers learn only that an exception occurred.
                return -4;
            }
        }

        /// <summary>
        /// 创建一个图象名
        /// </summary>
        /// <param name="fileType">文件类型</param>
        /// <returns>创建后的图像名</returns> 
        public String CreateImageName(String SessionID, ImageFormatEnum fileType)
        {
            // Delegates to the static name generator on CommonOper with the session ID and format.
            return CommonOper.CreateImageName(SessionID, fileType);
        }

        /// <summary>
        /// get the map object for encapsuling the inner data access to CMap.DLL
        /// </summary>
        public CWebMap getMapObj()
        {
            // Returns the same object as the MapObj property.
            return m_MapObj;
        }

        /// <summary>
        ///WinRar解压缩可执行文件
        /// </summary>
        /// <param name="exePath">WinRAR.exe所在目录</param>
        /// <param name="rarPath">需要解压的rar文件所在目录</param>
        /// <param name="destImagePath">要解压到的目的地址</param>
        public static void GetImageFromRar(String exePath, String rarPath, String destImagePath)
        {
            // Static pass-through to CommonOper's extraction method.
            CommonOper.GetImageFromRar(exePath, rarPath, destImagePath);
        }

        /// <summary>
        /// check null object, to avoid problems located in next process
        /// </summary>
        /// <param name="paraObj"></param>
        public static void CheckNullObj(object paraObj)
        {
            // Throws a plain Exception, not ArgumentNullException.
            if (paraObj == null)
            {
                throw new Exception("参数对象为null");
            }
        }

        private long GetMapID(long selLayerIndex)
        {
            // A non-negative index also becomes SelectedLayerIndex, so this call can change query
            // paging.
            if (selLayerIndex >= 0)
            {
                m_queryOper.m_GetPageLayer = selLayerIndex;
            }

            // Returns 0 once a map and its load result are present, and -1 otherwise. The caller's
            // index does not affect the return value.
            if (m_MapObj != null && m_MapObj.m_LoadMapRlt != null)
            {
                return 0;

            }
            return -1;
        }

        private void OperAfterSel()
        {
            // The layer count only changes the flag passed to BuildPageRange; pageCount is
            // computed the same way in both branches.
            if (LastSelectResult.LayerCount > 1)
            {
                //装载分页信息
                BuildPageRange(true);
            }
            else
            {
                BuildPageRange(false);
            }
        }

        /// <summary>
        /// 设置需要读取的图片文件的物理路径
        /// </summary>
        /// <param name="imageFolder">Web服务器客户端所在目录的绝对路径</param>
        public static void SetImageFolder(string imageFolder)
        {
            // Static, so the folder applies to every instance that uses WebServerHttp.
            WebServerHttp.SetImageFolder(imageFolder);
        }

        /// <summary>
        /// 设置日志文件的物理路径
        /// </summary>
        /// <param name="logPath">web日志文件的物理地址</param>
        public static void SetLogPath(string logPath)
        {
            // Sets the log path on WebServerHttp for the whole process.
            WebServerHttp.SetLogPath(logPath);
        }

        /// <summary>
        /// 设置调用webservice时是否记录日志
        /// </summary>
        /// <param name="writeLogFlag">是否请求gis日志</param>
        public static void SetWriteLogFlag(bool writeLogFlag)
        {
            // A process-wide switch for request logging.
            WebServerHttp.SetWriteLogFlag(writeLogFlag);
        }


        /// <summary>
        /// 设置异步调用的超时时间
        /// </summary>
        /// <param name="timeout">异步调用的超时时间</param>
        public static void SetAsyncTimeout(int timeout)
        {
            // Any value below -1 is clamped to -1, so -5 becomes -1; 0 and positive values are
            // kept.
            timeout = timeout < -1 ? -1 : timeout;
            // Stored in a static field, so every instance's async calls use it.
            WebServerHttp.m_waitTimeout = timeout;
        }

        /// <summary>
        /// 设置Socket调用的超时时间
        /// </summary>
        /// <param name="sendTimeout">Socket最长发送等待时间</param>
        /// <param name="receiveTimeout">Socket接受服务端数据的超时时间，建议根据结果集的大小适当设置</param>
        public void SetSyncTimeout(int sendTimeout, int receiveTimeout)
        {
            // Both timeouts are clamped the same way: values below -1 become -1.
            sendTimeout = sendTimeout < -1 ? -1 : sendTimeout;
            receiveTimeout = receiveTimeout < -1 ? -1 : receiveTimeout;
            // Although this is an instance method, it writes static fields, so the timeouts change
            // for all instances.
            WebServerHttp.m_sendTimeout = sendTimeout;
            WebServerHttp.m_receiveTimeout = receiveTimeout;
        }

        /// <summary>
        /// 根据选择条件获取几何
        /// </summary>
        /// <param name="selectParm">选择条件</param>
        /// <returns>选择到的要素用几何表示</returns>
        public OpCFeatureGeometries GetGeomBySelect(CMapSelectParam selectParm)
        {
            try
            {
                Monitor.Enter(this);
                // Holds the instance lock while the query helper runs the selection and builds the
                // geometry result.
                return m_queryOper.GetGeomBySelect(selectParm);

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);

            }
            finally
            {
                //Release
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// 序列化对象为XML字符串
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <returns>对象的XML文本格式</returns>
        public string SerilizeClassToString(object obj)
        {
            /* 序列化*/
            XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
            // A new XmlSerializer is created for the object's runtime type on each call. A null
            // obj throws NullReferenceException from GetType.
            StringWriter sw = new StringWriter();
            xmlSerializer.Serialize(sw, obj);
            // Serializing to a StringWriter gives XML text whose declaration names UTF-16
            // encoding, and this string is what the remote calls send.
            return sw.ToString();
        }




        /// <summary>
        ///反序列化XML字符串到对象，根据返回值再转换
        /// </summary>
        /// <param name="classStr">要反序列化的字符串信息</param>
        /// <param name="tt">要反序列化的对象类型</param>
        /// <returns>反序化后的对象</returns>
        public object DeserializeToObj(System.Type tt, string classStr)
        {
            object obj = null;

            // The serializer is created for the requested type, and callers cast the result to
            // that same type.
            XmlSerializer xmldes = new XmlSerializer(tt);
            StringReader sr = new StringReader(classStr);
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            // DTD processing is prohibited and no resolver is set, so replies that contain a DTD
            // are rejected rather than expanded.
            settings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            // A null classStr makes the StringReader constructor above throw ArgumentNullException
            // before parsing starts.
            using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(sr, settings))
            {
                obj = xmldes.Deserialize(reader);
            }

            return obj;
        }

        /// <summary>
        /// Converts the client geometry into the BasLib form. Points win over lines and lines over
        /// polygons, and input with none of them returns an empty SFeatureGeometry.
        /// </summary>
        public Mapgis7.WebService.BasLib.SFeatureGeometry ConvertOldGeom(OpCFeatureGeometry fObj)
        {
            Mapgis7.WebService.BasLib.SFeatureGeometry fNewObj = new Mapgis7.WebService.BasLib.SFeatureGeometry();
            // A kind is used only when its count is positive and its array is present and
            // non-empty; otherwise the next kind is tried.
            if (fObj.PointNumber > 0 && fObj.Points != null && fObj.Points.Length > 0)
            {
                Mapgis7.WebService.BasLib.GPoint[] point = new Mapgis7.WebService.BasLib.GPoint[fObj.PointNumber];
                for (int i = 0; i < fObj.PointNumber; i++)
                {
                    point[i] = new Mapgis7.WebService.BasLib.GPoint();
                    OpCPoint2D p = fObj.Points[i];
                    Dot_2D dot = new Dot_2D(p.X, p.Y);
                    point[i].Dot = dot;
                }

                fNewObj.PntGeom = point;
            }
            else if (fObj.ArcNumber > 0 && fObj.ArcLines != null && fObj.ArcLines.Length > 0)
            {
                // One GLine per ArcLines entry, with all the lines of that entry joined into a
                // single Arc.
                Mapgis7.WebService.BasLib.GLine[] gLine = new Mapgis7.WebService.BasLib.GLine[fObj.ArcLines.Length];
                for (int j = 0; j < fObj.ArcLines.Length; j++)
                {
                    gLine[j] = new Mapgis7.WebService.BasLib.GLine();

                    // Adds up the points of every line in the entry. Lines of 3 and 2 points give
                    // one Arc of 5 dots.
                    int dotNum = 0;
                    for (int t = 0; t < fObj.ArcLines[j].LineNumber; t++)
                    {
                        dotNum += fObj.ArcLines[j].TheLines[t].PointNumber;
                    }

                    // fnum fills the joined array in line order, so the points of the first line
                    // come first.
                    Mapgis7.WebService.BasLib.Dot_2D[] dots = new Dot_2D[dotNum];
                    int fnum = 0;
                    for (int i = 0; i < fObj.ArcLines[j].LineNumber; i++)
                    {
                        for (int m = 0; m < fObj.ArcLines[j].TheLines[i].PointNumber; m++)
                        {
                            OpCPoint2D p = fObj.ArcLines[j].TheLines[i].ThePoints[m];
                            dots[fnum] = new Dot_2D(p.X, p.Y);
                            fnum++;
                        }
                    }

                    gLine[j].Line = new AnyLine();
                    gLine[j].Line.Arcs = new Arc[1];
                    gLine[j].Line.Arcs[0] = new Arc();
                    gLine[j].Line.Arcs[0].Dots = dots;
                }

                fNewObj.LinGeom = gLine;
            }
            else if (fObj.PolygonNumber > 0 && fObj.Polygons != null && fObj.Polygons.Length > 0)
            {
                // One region per polygon, with one ring per line, each ring holding its points in
                // a single Arc.
                Mapgis7.WebService.BasLib.GRegion[] gRegion = new Mapgis7.WebService.BasLib.GRegion[fObj.PolygonNumber];
                for (int j = 0; j < fObj.PolygonNumber; j++)
                {

                    gRegion[j] = new Mapgis7.WebService.BasLib.GRegion();
                    Mapgis7.WebService.BasLib.AnyLine[] lines = new Mapgis7.WebService.BasLib.AnyLine[fObj.Polygons[j].LineNumber];

                    for (int i = 0; i < lines.Length; i++)
                    {
                        lines[i] = new Mapgis7.WebService.BasLib.AnyLine();

                        Mapgis7.WebService.BasLib.Dot_2D[] dots = new Mapgis7.WebService.BasLib.Dot_2D[fObj.Polygons[j].TheLines[i].PointNumber];
                        for (int n = 0; n < dots.Length; n++)
                        {
                            OpCPoint2D p = fObj.Polygons[j].TheLines[i].ThePoints[n];
                            dots[n] = new Mapgis7.WebService.BasLib.Dot_2D(p.X, p.Y);
                        }
                        lines[i].Arcs = new Mapgis7.WebService.BasLib.Arc[1];
                        lines[i].Arcs[0] = new Mapgis7.WebService.BasLib.Arc();
                        lines[i].Arcs[0].Dots = dots;

                    }
                    gRegion[j].Rings = lines;
                }

                fNewObj.RegGeom = gRegion;
            }
            // If no branch matched, the returned object has none of PntGeom, LinGeom or RegGeom
            // set.
            return fNewObj;
        }

        #endregion

        public class test
        {
            public object t;
            public object p;
        }
    }

}
