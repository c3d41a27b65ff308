/*
 * Sends XML requests by HTTP POST to one server of a GIS cluster and returns the response text.
 * Cluster settings are static fields that one of the InitGisCluster overloads must fill before an
 * instance is built: either a list of IP endpoints taken round-robin, or a management center that
 * getSvrUrl asks for a server URL. The constructor optionally opens a per-instance log file and
 * then calls ReconnectGisServer to choose a target. LaunchRemoteCall posts a request and, on a
 * failed response, retries once with a new target; LaunchRemoteCallExt decodes the reply into
 * bytes written to an image file.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections;
using System.Xml.Serialization;
using System.Text;

namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// 集群中GIS服务器的Http客户端，初始化时选定GIS服务器，以后通过它提交请求
	/// </summary>
	public class WebServerHttp
	{
		private enum ReceiveType
		{
			Stream,
			File,
			None
		}

		private enum SocketIOType
		{
			Send,
			Receive,
			None
		}

		/// <summary>
		/// One 8192-byte buffer with its direction, bytes used and sequence number; IoOrder is the
		/// key InsertRecvdBufferToList sorts by.
		/// </summary>
		private class PerIoData
		{
			private byte[] buffer;
			private SocketIOType type;
			private int usedSize;
			private int nIoOrder;

			public PerIoData()
			{
				this.buffer   = new byte[8192];
				this.type     = SocketIOType.None;
				this.usedSize = this.nIoOrder = 0;
			}

			public int IoOrder
			{
				get
				{
					return this.nIoOrder;
				}
				set
				{
					this.nIoOrder = value;
				}
			}

			public byte[] Buffer
			{
				get
				{
					return this.buffer;
				}
				set

				{
					this.buffer = value;
				}
			}

			public SocketIOType Type
			{
				get
				{
					return this.type;
				}
				set
				{
					this.type = value;
				}
			}

			public int UsedSize
			{
				get
				{
					return this.usedSize;
				}
				set
				{
					this.usedSize = value;
				}
			}
		}

		/// <summary>
		/// Path segment after host and port in each GIS URL; reset to vectorMap when configuration
		/// gives none.
		/// </summary>
		public static string prefixName="vectorMap";
		/// <summary>
		/// When true, targets come from the management center through getSvrUrl rather than from
		/// m_ActiveGisServers.
		/// </summary>
		public static bool   m_NeedGisMgr = false; 
		private static string m_imsSvrCenterURL = "http://localhost:8080/GisCenter";
		public  static bool m_bAsync      = false;
		public  static bool m_writeLog    = false;
		public  static string m_logPath   = @"c:\tmp\";
		public  static int m_waitTimeout    = -1;//等待Ginz连接超时
		public  static int m_sendTimeout    = -1;//发送数据超时，用在异步传输
		/// <summary>
		/// Assigned to HttpWebRequest.Timeout in LaunchRemoteCall; -1 means no timeout.
		/// </summary>
		public  static int m_receiveTimeout = -1;//接收数据超时，访问GIS内核超时

		/// <summary>
		/// Shared by all instances: each ReconnectGisServer advances the cursor, so successive
		/// instances take successive endpoints.
		/// </summary>
		private static ArrayList m_ActiveGisServers;
		private static int m_RoundIndex;
		private static string m_ImageFolder;

		/// <summary>
		/// Path segment after prefixName in request URLs; replaced from CMapBase when a call is
		/// retried.
		/// </summary>
		public int threadIndex;
		/// <summary>
		/// Sent as the userID query value with every request.
		/// </summary>
		public string m_GuidID;
		public short m_writeFlag;

		public byte[] PictureBytes
		{
			get
			{
				return m_btPicStream;
			}
			set
			{
				this.m_btPicStream = value;
			}
		}
		public IPEndPoint gisAdd, gisMaAdd;
		public bool       reload;
		public bool       Reload
		{
		  get
		  {
			return this.reload;
		  }
		  set
		  {
			this.reload = value;
		  }
		}

		public IPEndPoint GisAdd
		{
			get
			{
				return this.gisAdd;
			}
			set
			{
				this.gisAdd = value;
			}
		}

		public IPEndPoint GisMaAdd
		{
			get
			{
				return this.gisMaAdd;
			}
			set
			{
				this.gisMaAdd = value;
			}
		}
		private HttpWebRequest m_Request;  
		private HttpWebResponse m_Response;
		private bool m_Busy;
		/// <summary>
		/// True only while the single nested retry in LaunchRemoteCall runs, so a second failure is
		/// not retried again.
		/// </summary>
		private bool m_Retrying;
		private AsyncCallback m_CallbackFunction;
		private string m_ResponseString;
		private byte[] m_TempResponseString;
		private int m_ResponseStringBytes,
					m_nTotalReceiveCount,
					m_nNextReceiveNumber,
					m_FileSize,
					m_ReceivedBytes;

		private bool m_KnownLength,
		             m_conResult = true;
		private ManualResetEvent m_CompleteEvent;
		private ReceiveType m_RecvType;
		private ArrayList m_OutofOderRecvdBuffer;
		private FileStream m_FileStream;
		private BinaryWriter m_FileWriter;
		private string m_MapImageName, 
		               m_EagleImageName, 
					   m_FileName;
		private byte[] m_btPicStream;
		private StreamWriter m_stmWriter;
		private string m_filePath;

		public HttpWebRequest m_ClientHttps
		{
			get
			{
				return this.m_Request;
			}
			set
			{
				this.m_Request = value;
			}
		}
		/// <summary>
		/// Used only when m_NeedGisMgr is true; getSvrUrl replaces it.
		/// </summary>
		private string m_imsSvrURL = "http://localhost:5141/vectorMap/0/";

		/// <summary>
		/// 构造函数
		/// </summary>
		public WebServerHttp()
		{
			// m_writeLog is read only here, so SetWriteLogFlag(true) must come before
			// construction, since the logging calls use m_stmWriter without a null check.
			if(m_writeLog)
			{
				// The name joins the current second, millisecond and a new GUID, so each instance
				// writes its own file; m_logPath needs a trailing backslash.
				m_filePath = m_logPath + System.DateTime.Now.Second+"."+System.DateTime.Now.Millisecond
					+" "+System.Guid.NewGuid().ToString()+".txt";
				if(!Directory.Exists(m_logPath))
				{
					try
					{
						Directory.CreateDirectory(m_logPath);
					}
					catch(Exception e) 
					{
						throw new Exception("创建日志目录失败!", e);
					}
				}
				try
				{
					m_stmWriter = File.CreateText(m_filePath);
					if(!File.Exists(m_filePath))
					{
						throw new Exception("创建日志文件失败.");
					}
				}
				catch(Exception e) 
				{
					throw new Exception("创建日志文件失败", e);
				}
				m_stmWriter.AutoFlush = true;
			}
			m_writeFlag = 0;
			try
			{
				// Needs the cluster initialised first: with no management center, a null endpoint
				// list makes this throw.
				ReconnectGisServer();
			}
			catch(Exception e)
			{
				throw new Exception(e.Message, e);
			}
		}

		/// <summary>
		/// 从配置文件读取多个IP地址和多个端口号，
		/// 初始化GIS服务器列表及图像文件夹、日志等设置
		/// </summary>
		public static void InitGisCluster(string imageFolder)
		{
			// Reads appSettings keys needGisMgr, IMSSvrCenterUrl, ip, port, prefixName, writeLog
			// and logPath; any failure is rethrown wrapped with the same message.
			if(imageFolder == null || imageFolder == "")
				throw new Exception("存放图像的文件夹路径不能为空。");
			try
			{
				string[] ipList;
				string[] portList;
				m_ImageFolder = imageFolder + "\\";
				m_ActiveGisServers = new ArrayList();
				// -1 makes the first ReconnectGisServer pick index 0.
				m_RoundIndex       = -1;
				try
				{
					// A missing key gives false, and text that is not a boolean throws
					// FormatException, which also falls back to false.
					m_NeedGisMgr = Convert.ToBoolean(System.Configuration.ConfigurationSettings.AppSettings["needGisMgr"]);
				}
				catch(Exception)
				{
					m_NeedGisMgr = false;
				}
				try
				{
					m_imsSvrCenterURL = System.Configuration.ConfigurationSettings.AppSettings["IMSSvrCenterUrl"];
					if(m_NeedGisMgr)
					{
						if(m_imsSvrCenterURL == null || m_imsSvrCenterURL.Trim()=="")
						{
							throw new Exception("webconfig中IMSSvrCenterUrl配置不存在！");
						}
					}
				}
				catch(Exception e)
				{
					throw new Exception("webconfig中IMSSvrCenterUrl配置不正确！", e);
				}
				if(!m_NeedGisMgr)
				{
					try
					{
						string tmp0 = System.Configuration.ConfigurationManager.AppSettings["ip"];
						char[] tmp1 = new char[]{','};
						// ip and port are comma-separated lists; an empty first entry is rejected.
						ipList = tmp0.Split(tmp1);
						if(ipList[0] == "")
						{
							throw new Exception("webconfig中ip配置不正确");
						}
					}
					catch(Exception e)
					{
						throw new Exception("webconfig中ip配置不正确", e);
					}
					try
					{
						string tmp0 = System.Configuration.ConfigurationManager.AppSettings["port"];
						char[] tmp1 = new char[]{','};
						portList = tmp0.Split(tmp1);
						if(portList[0] == "")
						{
							throw new Exception("webconfig中port配置不正确");
						}

					}
					catch(Exception e)
					{
						throw new Exception("webconfig中port配置不正确", e);
					}

					// Entries pair by index up to the shorter list: three IPs and two ports yield
					// two endpoints.
					int tl = System.Math.Min(ipList.Length, portList.Length);
		
			
					for(int i=0; i<tl; ++i)
					{
						IPEndPoint gisClient;
						try
						{
							gisClient = new IPEndPoint(IPAddress.Parse(ipList[i]), Convert.ToInt32(portList[i]));
						}
						catch(Exception e)
						{
							throw new Exception("webconfig中ip和port配置不正确，请检查配置", e);
						}
						m_ActiveGisServers.Add(gisClient);
					}
					try
					{
						// A missing key makes ToString throw, and the catch restores the default.
						prefixName = System.Configuration.ConfigurationManager.AppSettings["prefixName"].ToString();
					}
					catch
					{
						prefixName = "vectorMap";
					}
				}
				try
				{
					m_writeLog = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["writeLog"]);
				}
				catch
				{
					m_writeLog = false;
				}
				try
				{
					m_logPath = System.Configuration.ConfigurationManager.AppSettings["logPath"].ToString();
					// An empty value makes the index -1 throw, and the catch restores the default
					// path.
					if(m_logPath[m_logPath.Length-1] != '\\')
						m_logPath += @"\";
				}
				catch
				{
					m_logPath = @"c:\tmp\";
				}
			}
			catch(Exception e)
			{				
				throw new Exception(e.Message, e);
			}
		}

		public static void InitServerPreFixName(string preFix)
		{
			// An empty string restores the default; null throws NullReferenceException at Equals.
			if(preFix.Equals(""))
			{
				prefixName = "vectorMap";
				return;
			}
			prefixName = preFix;
		}

		/// <summary>
		/// 获取服务器监听数
		/// </summary>
		public static int GetServerNum()
		{
			// Precondition: InitGisCluster must have run, or the null list throws
			// NullReferenceException.
			if(m_ActiveGisServers.Count == 0)
			{
				throw new Exception("webconfig中ip和port配置不正确，请检查配置");
			}
			HttpWebRequest  m_Request;  
			IPEndPoint ip = (IPEndPoint)m_ActiveGisServers[0];
			string sendStr = "http://{0}:{1}/{2}/{3}/?methodName=getServerNum";
			// Always queries the first endpoint, with path index 0.
			string opt = string.Format(sendStr,ip.Address,ip.Port,prefixName,0);
			m_Request = (HttpWebRequest)WebRequest.Create(opt);
			m_Request.ContentType = "GET";
			HttpWebResponse m_Response = (HttpWebResponse)m_Request.GetResponse();
			Stream streamResponse = m_Response.GetResponseStream( );
			StreamReader streamRead = new StreamReader(streamResponse );
			string retStr = streamRead.ReadToEnd();
			int retInt=0;
			try
			{
				// The response body must be integer text; otherwise the conversion failure is
				// wrapped and thrown.
				retInt=Convert.ToInt32(retStr);
			}
			catch(Exception e)
			{
				throw new Exception("获取服务器监听数失败",e);
			}
			return retInt;
		}


		public static void InitGisCluster(bool needGisMgr,string[] ipList, string[] portList)
		{
			// Both shorter overloads end here, the two-list one with needGisMgr false and a fixed
			// center URL.
			InitGisCluster(needGisMgr, "http://localhost:8080/GisCenter", ipList, portList);
		}

		public static void InitGisCluster(string[] ipList, string[] portList)
		{
			InitGisCluster(false, ipList, portList);
		}

		/// <summary>
		/// 接受多个IP地址和多个端口号，
		/// 初始化GIS服务器列表；使用服务管理中心时只记录其地址
		/// </summary>
		public static void InitGisCluster(bool needGisMgr, string imsSvrCenterUrl, string[] ipList, string[] portList)
		{
			try
			{
				m_NeedGisMgr = needGisMgr;
				m_imsSvrCenterURL = imsSvrCenterUrl;
				if(m_NeedGisMgr)
				{
					// Returning early leaves any earlier endpoint list in place.
					return;
				}
				// m_RoundIndex is not reset here, so rotation continues from its current value.
				m_ActiveGisServers = new ArrayList();
				int tl = System.Math.Min(ipList.Length, portList.Length);			
				for(int i=0; i<tl; ++i)
				{
					IPEndPoint gisClient;
					try
					{
						gisClient = new IPEndPoint(IPAddress.Parse(ipList[i]), Convert.ToInt32(portList[i]));
					}
					catch(Exception e)
					{
						throw new Exception("webconfig中ip和port配置不正确，请检查配置", e);
					}
					m_ActiveGisServers.Add(gisClient);
				}
			}
			catch(Exception e)
			{				
				throw new Exception(e.Message, e);
			}
		}

		/// <summary>
		/// 获取存放图像的文件夹
		/// </summary>
		public static string GetImageFolder()
		{
			return m_ImageFolder;
		}

		public static void SetImageFolder(string imageFolder)
		{
			// The trailing backslash lets callers append file names directly.
			m_ImageFolder = imageFolder+"\\";
		}

		/// <summary>
		/// 远程过程调用,向GIS服务器提交请求
		/// </summary>
		/// <param name="requestString">请求内容</param>
		/// <param name="funName">需要执行的方法名</param>
		/// <returns>获取的结果</returns>
		public string LaunchRemoteCall(string requestString, string funName)
		{
			// All three objects are locked for the whole call and released in the finally block.
			System.Threading.Monitor.Enter(this);
			System.Threading.Monitor.Enter(requestString);
			System.Threading.Monitor.Enter(funName);
			try
			{
			if(m_writeLog)
			{
				m_stmWriter.WriteLine("**************************************");
				m_stmWriter.WriteLine("op:" + requestString);
			}
			// Per-call counters are cleared before a new request is built.
			m_ResponseString    = string.Empty;
			m_ResponseStringBytes =
				m_FileSize        =
				m_ReceivedBytes   = 0;
			string httpUrl = "";
			if(m_NeedGisMgr)
			{
				httpUrl = string.Format("{0}/?methodName={1}&userID={2}",m_imsSvrURL , funName, this.m_GuidID);
			}
			else
			{
				string sendStr = "http://{0}:{1}/{2}/{3}/?methodName={4}&userID={5}";
				// For example, prefixName vectorMap, threadIndex 2 and funName F give the path
				// /vectorMap/2/?methodName=F&userID= followed by m_GuidID.
				httpUrl = string.Format(sendStr,gisAdd.Address,gisAdd.Port,prefixName,threadIndex,funName,this.m_GuidID);
			}
			m_Request =(HttpWebRequest) WebRequest.Create(httpUrl);
			// 设置请求头  
			m_Request.Method="POST" ;               
			m_Request.ContentType="text/xml; charset=utf-8";
			if(m_Request != null)
			{
				m_Request.Timeout = m_receiveTimeout;
			}
			// The request body is the UTF-8 encoding of requestString.
			byte[] buffer  =Encoding.UTF8.GetBytes(requestString);                  
				if(m_writeLog)
					m_stmWriter.WriteLine("begin send,size="+buffer.Length);
				m_Busy = true;
				if(m_Request == null)
				{
					throw new Exception("与gis服务器之间的Http请求出现异常，为NULL");
				}

				Stream stream =m_Request.GetRequestStream();//写请求数据文件
				stream.Write(buffer,0,buffer.Length);           

				stream.Close();
				if(m_writeLog)
					m_stmWriter.WriteLine("--------------start receive string----------");
				if(m_Request == null)
				{
					throw new Exception("与gis服务器之间的Http请求出现异常，为NULL");
				}
				try
				{
					m_Response = (HttpWebResponse)m_Request.GetResponse();  //接收响应数据   
				}
				catch(Exception ex)
				{
					try
					{
						if(m_Retrying)
							throw ex;
						if(!m_NeedGisMgr)
						{
							// Without the management center only threadIndex changes; gisAdd stays
							// the same endpoint.
							CMapBase.GetServerNum();
							threadIndex =CMapBase.GetServerNum1();
							CMapBase.AddThread();
						}
						else
						{
							m_imsSvrURL = getSvrUrl();
						}
						// After a failed response it picks a new target and repeats the whole
						// call once. Monitor locks are reentrant, so the nested Enter calls on the same
						// objects succeed, and each level's finally releases its own three.
						m_Retrying = true;
						try
						{
							return LaunchRemoteCall(requestString, funName);
						}
						finally
						{
							m_Retrying = false;
						}
					}
					catch
					{
						// Reached when the retry also fails or retrying is already in progress;
						// the original failure is logged and replaced by a timeout exception.
						WriteExceptionLog(ex);
						m_Request = null;
						throw new Exception("timeout,服务器连接失败!");
					}
				}

				try
				{
					streamResponse2 = m_Response.GetResponseStream();
					Encoding encoding = Encoding.UTF8;
					// A non-empty Content-Encoding header selects the decoder; otherwise UTF-8 is
					// used.
					if(m_Response.ContentEncoding != "")
					{
						encoding = Encoding.GetEncoding(m_Response.ContentEncoding);
					}
					StreamReader respStreamReader = new StreamReader( streamResponse2, encoding );
					m_ResponseString = respStreamReader.ReadToEnd();
					respStreamReader.Close();
				}
				catch(Exception ex)
				{
					throw new Exception("接受数据失败!"+ex.Message);
				}
				// A blank body is treated as a timeout.
				if(m_ResponseString.Trim() == "")
				{
					m_Response = null;
					throw new Exception("timeout");
				}

				return m_ResponseString;
			}
			catch(Exception exp)
			{
				// Every failure, including the timeout above, ends here and is wrapped with the
				// exception that WriteExceptionLog returns.
				exp = WriteExceptionLog(exp);
				m_Busy = false;
				throw new Exception("提交数据失败！", exp);
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
				System.Threading.Monitor.Exit(requestString);
				System.Threading.Monitor.Exit(funName);
			}
		}

		public void LaunchRemoteCallExt(string requestString, string funName)
		{
			
			// The file is created before the request, so a failed call leaves it empty.
			string fileName = m_ImageFolder + MapImageFile;
			m_FileStream  = new FileStream(fileName, FileMode.Create);
			try
			{
				m_FileWriter  = new BinaryWriter(m_FileStream);
				string fileString = LaunchRemoteCall(requestString, funName);
				// The reply must be an XML-serialized byte array, which XmlSerializer stores
				// base64-encoded.
				byte[] fileBytes = (byte[])DeserializeToObj(typeof(System.Byte[]), fileString);
				m_FileWriter.Write(fileBytes);
			}
			finally
			{
				if(m_FileWriter != null)
					m_FileWriter.Close();
				if(m_FileStream != null)
					m_FileStream.Close();
			}
		}

		/// <summary>
		/// With logging on, walks the InnerException chain, logs each message and trace, and
		/// returns the innermost exception; with logging off, ex comes back unchanged.
		/// </summary>
		private Exception WriteExceptionLog(Exception ex)
		{
			if(m_writeLog)
			{
			m_stmWriter.WriteLine(ex.Message);
			string trace = ex.StackTrace;
			while(ex.InnerException != null)
			{
				ex = ex.InnerException;
				if(ex.Message != "")
					trace += "\r\n" + ex.Message;
				if(ex.StackTrace != "")
					trace += ex.StackTrace;
			}
			m_stmWriter.WriteLine(trace);
			}
			return ex;
		}

		/// <summary>
		/// Keeps m_OutofOderRecvdBuffer sorted by IoOrder; the list exists only after
		/// ReconnectGisServer.
		/// </summary>
		private void InsertRecvdBufferToList(PerIoData dataRecvd)
		{
			if(dataRecvd == null)
				throw new ArgumentNullException();
			IEnumerator en = m_OutofOderRecvdBuffer.GetEnumerator();
			bool exist = en.MoveNext();
			int currentPos = -1;
			
			// Stops at the first entry whose order is not smaller. Orders [1,3,5] plus 4 give
			// position 2, so [1,3,4,5]; a second 3 goes before the existing 3.
			while(exist && ((PerIoData)en.Current).IoOrder < dataRecvd.IoOrder)
			{
				exist = en.MoveNext();
				currentPos ++;
			}
			currentPos ++;
			m_OutofOderRecvdBuffer.Insert(currentPos, dataRecvd);
		}

		private void NetworkCallback(IAsyncResult ar)
		{
		}
		private Stream streamResponse2;
		public string MapImageFile;

		public void ReconnectGisServer()
		{
			try
			{
				m_ResponseStringBytes     = 
					m_nTotalReceiveCount  =
					m_nNextReceiveNumber  =
					m_FileSize            =
					m_ReceivedBytes       = 0;
				if(m_NeedGisMgr)
				{
					m_imsSvrURL = getSvrUrl();
				}
				else
				{
					// With three endpoints the cursor moves -1→0, 0→1, 2→0; an empty list throws
					// DivideByZeroException.
					m_RoundIndex = (m_RoundIndex + 1) % m_ActiveGisServers.Count;
					IPEndPoint gisSavr = m_ActiveGisServers[m_RoundIndex] as IPEndPoint;
					int index = m_RoundIndex;
					m_conResult = true;
					// As written, the loop ends on its first pass with the endpoint at
					// m_RoundIndex.
					while(m_conResult)
					{
						try
						{
							gisSavr = m_ActiveGisServers[index] as IPEndPoint;

							bool tmp=true;
							if(tmp)
							{
								m_conResult = false;
							}
							else
							{
								index++;
								if(index == m_ActiveGisServers.Count)
								{
									throw new Exception("连接GIS服务器失败!");
								}
								gisSavr = m_ActiveGisServers[index] as IPEndPoint;
							}
						}
						catch
						{
							index++;
							if(index > m_ActiveGisServers.Count -  1)
							{
								throw new Exception("连接GIS服务器失败!");
							}
							gisSavr = m_ActiveGisServers[index] as IPEndPoint;
						}
					}
					this.gisAdd = gisSavr;
				}
				this.reload               = false;
				m_Busy                    = false;
				m_ResponseString          = string.Empty;
				m_KnownLength             = false;
				m_RecvType                = ReceiveType.None;
				// Per-connection receive state is rebuilt so the instance starts clean after a
				// switch.
				m_CompleteEvent           = new ManualResetEvent(false);
				m_OutofOderRecvdBuffer    = new ArrayList(5);
				m_FileStream              = null;
				m_FileWriter              = null;
				// Placeholder names depend on m_ImageFolder, so the image folder should be set
				// before construction.
				m_MapImageName            = m_ImageFolder + "null.png";
				m_EagleImageName          = m_ImageFolder + "null.png";
				m_FileName                = m_ImageFolder + "null.png";
			}
			catch(Exception ex)
			{
				WriteExceptionLog(ex);
				throw ex;
			}
		}

		private string getSvrUrl()
		{
			string retStr;
			try
			{
				// Asks the management center for a vector-map server; a body of false means no
				// server is available.
				string gisStr = string.Format("{0}/getGisService?gisType=vectorMap",m_imsSvrCenterURL);
				HttpWebRequest  m_Request = null;
				m_Request =(HttpWebRequest) WebRequest.Create(gisStr);
				m_Request.ContentType = "GET";
				HttpWebResponse m_Response =(HttpWebResponse ) m_Request.GetResponse();
				Stream streamResponse = m_Response.GetResponseStream( );
				StreamReader streamRead = new StreamReader(streamResponse );
				string gisServer = streamRead.ReadToEnd();
				if(gisServer.Trim() == "false")
				{
					throw new Exception("从IMS服务管理中心获取GIS服务器信息失败，请检查IMS服务管理中心中配置的所有GIS服务器，并确保您所使用的许可证支持负载均衡。");
				}
				// The body must split on '/' into exactly three parts, host, port and a last
				// segment, which become the host, port, then prefixName and that segment in the
				// returned URL.
				string[] gisArrStr = gisServer.Split('/');
				if(gisArrStr.Length != 3)
				{
					throw new Exception("从IMS服务管理中心获取的信息格式不正确");
				}
				string gisTemStr = @"http://{0}:{1}/{2}/{3}";
				retStr = string.Format(gisTemStr,gisArrStr[0],gisArrStr[1],prefixName,gisArrStr[2]);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return retStr;
		}

		public bool PingGisSvr(IPAddress ip, int timeout)
		{
			// Sends one ICMP echo with a 32-byte payload and fragmentation disabled; an exception
			// or any status other than Success returns false.
			System.Net.NetworkInformation.Ping m_Ping = new System.Net.NetworkInformation.Ping();
			System.Net.NetworkInformation.PingOptions pingOptions = new System.Net.NetworkInformation.PingOptions();
			pingOptions.DontFragment = true;
			string pingTempData = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
			Byte[] buffer = Encoding.ASCII.GetBytes(pingTempData);
			System.Net.NetworkInformation.PingReply reply;
			try
			{
				reply = m_Ping.Send(ip, timeout, buffer, pingOptions);
			}
			catch
			{
				return false;
			}
			if(reply.Status != System.Net.NetworkInformation.IPStatus.Success)
			{
				return false;
			}
			return true;
		}

		public static void SetLogPath(string logPath)
		{
			// null or empty input keeps the current path; no backslash is appended, unlike
			// InitGisCluster.
			if(logPath != null && logPath != "")
			{
				m_logPath = logPath;
			}
		}

		public static void SetWriteLogFlag(bool writeLogFlag)
		{
			m_writeLog = writeLogFlag;
		}

		public static object DeserializeToObj(Type tt, string  classStr)
		{
			object serObj = null;
			// Deserializes classStr as type tt; malformed XML makes XmlSerializer throw
			// InvalidOperationException.
			XmlSerializer xml_serializer = new XmlSerializer(tt);
			System.IO.StringReader xml_reader = new StringReader(classStr);
			serObj =  xml_serializer.Deserialize(xml_reader);	
			return serObj;
		}
	}
}
