/*
 * Talks to a GIS service manager over TCP with ASCII messages. getGisSvr sends "requestIP" and
 * parses a reply of the form address-port. sendGisSvr sends one server's address. Each call opens
 * a fresh TcpClient and starts discon on a helper thread during Connect, then aborts that thread
 * once Connect returns. discon waits for the socket to become writable and closes the client if it
 * is still unconnected, so a stalled Connect fails.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Threading;
using DORVANIA.EnterpriseLib;
namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// GisSvrGenerator 的摘要说明。
	/// </summary>
	public class GisSvrGenerator
	{
		private Thread tr;
		public GisSvrGenerator()
		{
		}
           
		/// <summary>
		/// 向gis服务管理器发起获取gis服务器地址的请求
		/// </summary>
		/// <param name="severAddress">gis服务管理器地址</param>
		/// <returns>gis服务器的地址</returns>
		public IPEndPoint getGisSvr(IPEndPoint severAddress)
		{
			if(severAddress==null)
			{
				throw new Exception("参数不能为空！");
			}
			m_tcpclient= new TcpClient();;
			if (m_tcpclient == null)
			{
				throw new Exception("new TcpClient失败");
			}
			try
			{				
				ThreadStart mydiscon= new ThreadStart(discon);
				tr=new Thread(mydiscon);
				tr.Start();
				m_tcpclient.Connect(severAddress);
				tr.Abort();
			}
			catch
			{
				tr.Abort();
				throw new Exception("连接GIS服务管理器失败！");
			}
			Stream ns = m_tcpclient.GetStream();
			ASCIIEncoding enc = new ASCIIEncoding();
			byte[] b = enc.GetBytes("requestIP");
			ns.Write(b, 0, b.Length);
				
			byte[] act1 = new byte[30];
			// A single read of up to 30 bytes; the whole buffer, including unused zero bytes, is
			// decoded.
			int ret =ns.Read(act1, 0, 30);
			if(ret<1)
			{
				throw new Exception("从GIS服务管理器接收数据失败.");
			}

			string[] str=new string[2];
			ASCIIEncoding encoding = new ASCIIEncoding();
			string acts1 = null;
			acts1 = encoding.GetString(act1); //换成字符串，得到的结果应该是集群服务器地址的地址
				
			str = acts1.Split('-');
			// A "nogisserver" reply yields a fixed endpoint with port 0 instead of an exception,
			// so callers must test for it.
			if(str[0].Equals("nogisserver"))
			{
				return  new IPEndPoint(1000, 0);
			}
			IPAddress gisServerIP = IPAddress.Parse(str[0]);
			int gisServerPort = Convert.ToInt32(str[1]);
			severAddress = null;
			severAddress = new IPEndPoint(gisServerIP, gisServerPort);
			m_tcpclient.Close();
			return severAddress;
		}

		/// <summary>
		/// Replaced by a new client on each call; discon works on whichever client is current.
		/// </summary>
		private TcpClient m_tcpclient = new TcpClient();

		/// <summary>
		/// 向gis服务管理器发起注册地址为GISserverAdd（含端口）的gis服务器的请求
		/// </summary>
		/// <param name="GISserverAdd">gis服务器的地址（含端口）</param>
		/// <param name="GISServerMa">gis服务管理器的地址（含端口）</param>
		public bool sendGisSvr(IPEndPoint GISServerMa,IPEndPoint GISserverAdd)
		{
			if(GISServerMa==null || GISserverAdd==null)
			{
				throw new Exception("参数不能为空！");
			}
			m_tcpclient= new TcpClient();;
			if (m_tcpclient == null)
			{
				throw new Exception("new TcpClient失败");
			}
			try
			{
				
				ThreadStart mydiscon= new ThreadStart(discon);
				tr=new Thread(mydiscon);
				tr.Start();
				m_tcpclient.Connect(GISServerMa);
				tr.Abort();
                Stream ns = m_tcpclient.GetStream();
				ASCIIEncoding enc = new ASCIIEncoding();
				// Only the address is sent; the port in GISserverAdd is not transmitted.
				string s = GISserverAdd.Address.ToString();
				byte[] b = enc.GetBytes(s);
				ns.Write(b, 0, b.Length);
                m_tcpclient.Close();
			}
			catch
			{
				tr.Abort();
				throw new Exception("连接GIS服务管理器失败！");
			}		
			return true;
		}
		
		public void discon()
		{
			if(m_tcpclient!=null) 
			{ 
				// Poll waits up to 2,000,000 microseconds, which is two seconds, for the socket to
				// become writable.
				if(m_tcpclient.Client.Poll(2000000,SelectMode.SelectWrite)==false) 
				{ 
					if(m_tcpclient.Client.LocalEndPoint==null && m_tcpclient.Connected==false)
					{
						m_tcpclient.Close();
					}
				} 
			}
		}

	}
}
