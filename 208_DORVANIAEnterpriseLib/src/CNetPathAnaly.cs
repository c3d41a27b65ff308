/*
 * Requests a route between input points from a remote map server over HTTP and turns the reply
 * into turn-by-turn text. Callers may first set barrier points, weight values, and the field
 * indexes and unit rate used for directions; these stay on the instance and are read by every
 * later query. GetPathAnalyseRlt validates the arguments and picks the server URL, from load
 * balancing or from the configured address and server index. It then posts the points, barriers
 * and weights as a form-style string and deserializes the XML reply into CPathAnalyzeResult. The
 * private SearchDriveWay overload walks that result into a direction sentence and a coordinate
 * list, joined by '|'.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace DORVANIA.EnterpriseLib
{
	public class CNetPathAnaly
	{
		/// <summary>
		/// Barrier points sent with every query until replaced; null or empty sends an empty
		/// barrier list.
		/// </summary>
		private Dot_2D[] _barrierDotArr;
		/// <summary>
		/// Weight values joined with commas into netWeight; null or empty sends ',,' instead.
		/// </summary>
		private string[] _netWeightArr;
		private string m_gdbSvrName;
		private string m_gdbSvrUser;
		private string m_gdbSvrPwds;
		private string m_gdbName;
		private string m_fdsName;

		private void CPathAnalyzer()
		{
			_barrierDotArr = null;
			_netWeightArr = null;
		}

		/// <summary>
		/// Sent to the server as requireGeoDot in bool text form, True or False; the backing
		/// _requireInflexion starts true.
		/// </summary>
		private bool RequireGeomDots
		{
			get
			{
				return _requireInflexion;
			}
			set
			{
				_requireInflexion = value;
			}
		}

		[Obsolete("该方法已过时！", false)]
		private void Open(string gdbSvrName, string gdbSvrUser, string gdbSvrPwds, string gdbName, string fdsName, string netName)
		{
		}

		/// <summary>
		/// 设置查询时所需考虑的障碍点。
		/// </summary>
		public void SetBarrier(Dot_2D[] barrierDotArr)
		{
			_barrierDotArr = barrierDotArr;
		}

		/// <summary>
		/// 设置网络权位字段。各字段的权位系数用以考虑各个不同性质的路径的影响。
		/// </summary>
		public void SetNetWeight(string[] netWeightArr)
		{
			_netWeightArr = netWeightArr;
		}

		/// <summary>
		/// Builds the directions from the entry and exit edges of Paths[0] plus every path's
		/// interior edges, with a matching coordinate list; it reads inputDots[1], so the result
		/// must carry at least two input dots. Entry and exit legs count only the positionPercent
		/// fraction of their edge, e.g. 0.25 on an edge of length 400 adds 100 to the total. The
		/// returned string is 'text|x,y,x,y,...', starting with the first input point and ending
		/// with the last.
		/// </summary>
		private string SearchDriveWay(CPathAnalyzeResult cr)
		{
			double dist = 0;
			System.Text.StringBuilder strResult = new System.Text.StringBuilder();
			System.Text.StringBuilder strCoordinate = new System.Text.StringBuilder();

			strResult.Append("进入" + cr.Paths[0].Edges[0].FieldValus[_edgeNameid] + ",");
			double tmpLen = ((double)(cr.inputDots[0].positionPercent)) * Convert.ToDouble(cr.Paths[0].Edges[0].FieldValus[_edgeLengthid]);
			dist += tmpLen;
			strResult.Append("前行约" + GetLineDistance(tmpLen) + ",到达");
			strCoordinate.Append(cr.inputDots[0].pDot.x + "," + cr.inputDots[0].pDot.y + ",");
			// Vertices of the entry edge follow the start point in the coordinate list.
			for (int i = 0; i < cr.Paths[0].Edges[0].Dots.Length; ++i)
			{
				strCoordinate.Append(cr.Paths[0].Edges[0].Dots[i].x + "," + cr.Paths[0].Edges[0].Dots[i].y + ",");
			}
			for (int j = 0; j < cr.Paths.Length; ++j)
			{
				// Paths with no nodes add nothing here; for the others, only edges 1 to Length-2
				// are walked, each preceded by the node with the same index, because the first and
				// last edges of Paths[0] are written separately.
				if (cr.Paths[j].Nodes.Length > 0)
				{
					for (int i = 1; i < cr.Paths[j].Edges.Length - 1; ++i)
					{
						strResult.Append(cr.Paths[j].Nodes[i].FieldValus[_nodeNameid] + ";");
						strResult.Append(JudgeDirection(cr.Paths[j].Nodes[i].TurnAngle) + ",");
						strResult.Append("进入" + cr.Paths[j].Edges[i].FieldValus[_edgeNameid] + ",");
						dist += Convert.ToDouble(cr.Paths[j].Edges[i].FieldValus[_edgeLengthid]);
						strResult.Append("前行约" + GetLineDistance(Convert.ToDouble(cr.Paths[j].Edges[i].FieldValus[_edgeLengthid])) + ",到达");

						for (int k = 0; k < cr.Paths[j].Edges[i].Dots.Length; ++k)
						{
							strCoordinate.Append(cr.Paths[j].Edges[i].Dots[k].x + "," + cr.Paths[j].Edges[i].Dots[k].y + ",");
						}
					}
					// When a path has more nodes than edges, the last node's name and turn are
					// added before the exit leg.
					if (cr.Paths[j].Nodes.Length > cr.Paths[j].Edges.Length)
					{
						int tmp = cr.Paths[j].Nodes.Length - 1;
						strResult.Append(cr.Paths[j].Nodes[tmp].FieldValus[_nodeNameid] + ";");
						strResult.Append(JudgeDirection(cr.Paths[j].Nodes[tmp].TurnAngle) + ",");
					}
				}
			}
			// The exit leg uses the last edge of Paths[0] and the second input dot's fraction,
			// then the accumulated total is appended.
			strResult.Append("进入" + cr.Paths[0].Edges[cr.Paths[0].Edges.Length - 1].FieldValus[_edgeNameid] + ",");
			double lstTmpLen = ((double)(cr.inputDots[1].positionPercent)) * Convert.ToDouble(cr.Paths[0].Edges[cr.Paths[0].Edges.Length - 1].FieldValus[_edgeLengthid]);
			dist += lstTmpLen;
			strResult.Append("前行约" + GetLineDistance(lstTmpLen) + ",到达终点。总长" + GetLineDistance(dist));
			for (int i = 0; i < cr.Paths[0].Edges[cr.Paths[0].Edges.Length - 1].Dots.Length; ++i)
			{
				strCoordinate.Append(cr.Paths[0].Edges[cr.Paths[0].Edges.Length - 1].Dots[i].x + "," + cr.Paths[0].Edges[cr.Paths[0].Edges.Length - 1].Dots[i].y + ",");
			}
			// The last input point closes the list without a trailing comma, so the coordinates
			// form one comma-separated sequence.
			strCoordinate.Append(cr.inputDots[cr.inputDots.Length - 1].pDot.x + "," + cr.inputDots[cr.inputDots.Length - 1].pDot.y);
			return strResult.ToString() + "|"  + strCoordinate.ToString();
		}

		//设置导航查询条件
		public void SetDscrInfoParam(int edgeNameIndex, int edgeLengthIndex, int nodeNameIndex, int conversionRate)
		{
			// The three indexes select entries in FieldValus arrays and replace the defaults: edge
			// name 2, edge length 1, node name 0. The rate multiplies every length in
			// GetLineDistance.
			_edgeNameid = edgeNameIndex;
			_edgeLengthid = edgeLengthIndex;
			_nodeNameid = nodeNameIndex;
			_conversionRate = conversionRate;
		}
		/// <summary>
		/// Angles within [-1, 1] read as straight, below -1 as a right turn and above 1 as a left
		/// turn; e.g. 30 gives 左转 and -0.5 gives 直行. NaN matches no branch and yields an empty
		/// string.
		/// </summary>
		private string JudgeDirection(double turnAngle)//根据结点处转角大小判断方向如直行，左转，右转
		{
			string str = "";
			if (turnAngle <= 1 && turnAngle >= -1)
				str = "直行";
			else if (turnAngle < -1)
				str = "右转";
			else if (turnAngle > 1)
				str = "左转";
			return str;
		}

		/// <summary>
		/// Scales len by _conversionRate and switches to kilometres with two decimals at 1000 or
		/// more; with rate 1, 850 gives 850米 and 2345.678 gives 2.35公里. Math.Round rounds exact
		/// halves to even.
		/// </summary>
		private string GetLineDistance(double len)
		{
			double dist = len * _conversionRate;
			if (dist >= 1000)
			{
				return Convert.ToString(Math.Round(dist / 1000, 2)) + "公里";
			}
			return Convert.ToString(Math.Round(dist)) + "米";
		}

		/// <summary>
		/// 打开网络查询服务
		/// </summary>
		[Obsolete("该方法已过时！", false)]
		public void OpenPathAnalySvr()
		{
		}

		/// <summary>
		/// 关闭网络查询服务
		/// </summary>
		[Obsolete("该方法已过时！", false)]
		public void ClosePathAnalySvr()
		{
		}	

		#region 公开属性
		/// <summary>
		/// Backs RequireGeomDots.
		/// </summary>
		private bool _requireInflexion = true;		
		private int _edgeNameid = 2;
		private int _edgeLengthid = 1;
		private int _nodeNameid = 0;
		private int _conversionRate = 1;
		/// <summary>
		/// Server index placed in the URL path when load balancing is off; the constructors advance
		/// it and wrap it to 0 on reaching CMapViewPort.ServerNum.
		/// </summary>
		private int curSvrIndex = 0;
		/// <summary>
		/// Replaced by CMapViewPort.getSvrUrl() in the constructors when load balancing is on;
		/// otherwise the URL is built from serverAddress instead.
		/// </summary>
		private string _imssvrUrl = "http://localhost:5142/SDS/0/";
		bool m_isJW = true;
		#endregion
		#region 构造函数
		[Obsolete("该方法已过时",false)]
		public CNetPathAnaly(string gdbSvrName,string gdbSvrUser,string gdbSvrPwds,string gdbName,
			string fdsName,bool isJW)
		{
			m_isJW = isJW;
			// With isJW true, every edge length is multiplied by 106365 before formatting.
			if(m_isJW)_conversionRate = 106365;

			if(CMapViewPort.EnableLoadBalance)
			{
				CMapViewPort mvp = new CMapViewPort();
				_imssvrUrl = mvp.getSvrUrl();
			}
			else
			{
				// curSvrIndex starts at 0 on each new instance, so this leaves it at 1 when
				// ServerNum is above 1 and at 0 otherwise.
				this.curSvrIndex++;
				if(this.curSvrIndex >= CMapViewPort.ServerNum)
				{
					this.curSvrIndex = 0;
				}
			}
		}

		/// <summary>
		/// Uses the same server selection as the obsolete constructor; the distance rate stays 1
		/// unless SetDscrInfoParam changes it.
		/// </summary>
		public CNetPathAnaly()
		{			
			if(CMapViewPort.EnableLoadBalance)
			{
				CMapViewPort mvp = new CMapViewPort();
				_imssvrUrl = mvp.getSvrUrl();
			}
			else
			{
				this.curSvrIndex++;
				if(this.curSvrIndex >= CMapViewPort.ServerNum)
				{
					this.curSvrIndex = 0;
				}
			}
		}
		#endregion

		/// <summary>
		/// 从起点到终点的寻路
		/// </summary>
		/// <param name="dotArr">点数组,小于或等于两个</param>
		/// <param name="maxDistance">米</param>
		/// <param name="backFlag">0：正向路线查找；1：回溯点为目标点的反向路线；2回溯点为起点的反向路线
		/// 当backFlag＝0时，返回的Path顺序为差速点：用户输入的座标，目的地－起始地路线坐标，目的地座标
		/// 当backFlag＝1时，返回的Path顺序为差速点：目标－起始点路线坐标，目的地座标，用户输入的座标
		/// 当backFlag＝2时，返回的Path顺序为差速点：用户输入的座标，目的地座标，目的地－起始地路线坐标
		/// </param>
		/// <param name="netName">网络名</param>
		/// <returns></returns>
		public string SearchDriveWay(Dot_2D[] dotArr, string netName, double maxDistance, int backFlag)
		{
			// Defaults to escape encoding for the network name.
			return SearchDriveWay(dotArr,netName,maxDistance,backFlag,EncodeType.escape);
		}

		/// <summary>
		/// 从起点到终点的寻路
		/// </summary>
		/// <param name="dotArr">点数组,小于或等于两个</param>
		/// <param name="maxDistance">米</param>
		/// <param name="backFlag">0：正向路线查找；1：回溯点为目标点的反向路线；2回溯点为起点的反向路线
		/// 当backFlag＝0时，返回的Path顺序为差速点：用户输入的座标，目的地－起始地路线坐标，目的地座标
		/// 当backFlag＝1时，返回的Path顺序为差速点：目标－起始点路线坐标，目的地座标，用户输入的座标
		/// 当backFlag＝2时，返回的Path顺序为差速点：用户输入的座标，目的地座标，目的地－起始地路线坐标
		/// </param>
		/// <param name="netName">网络名</param>
		/// <returns></returns>
		public string SearchDriveWay(Dot_2D[] dotArr, string netName, double maxDistance, int backFlag,EncodeType encode)
		{
			// Queries with FlgType.point and formats the result through the private SearchDriveWay
			// overload.
			CPathAnalyzeResult  cr_0 = GetPathAnalyseRlt(dotArr,netName,maxDistance,backFlag,encode,FlgType.point);
			return SearchDriveWay(cr_0 );
		}

		/// <summary>
		/// 寻路
		/// </summary>
		/// <param name="dotArr">用户输入点数组</param>
		/// <param name="netName">网络名</param>
		/// <param name="backFlag">0:查到合适路径后，arrow-->backpoint,forward-->endpoint; 1:backpoint-->endpoint; 2:backpoint-->startpoint</param>
		/// <param name="maxDistance">米</param>
		/// <param name="encode">normal=不处理 url=urlEncode，escape=escape(js)</param>
		/// <returns></returns>		
		public CPathAnalyzeResult GetPathAnalyseRlt(Dot_2D[] dotArr, string netName, double maxDistance, int backFlag,EncodeType encode,FlgType flgType)
		{
			#region 检查参数
			// Rejects a backFlag outside 0..2, fewer than two points, and a null or blank network
			// name before any network work.
			if(backFlag < 0 || backFlag > 2)
			{
				throw new Exception("backFlag参数不正确，请检查！");
			}
			if(dotArr == null || dotArr.Length < 2)
			{
				throw new Exception("dotArr参数不正确，请至少输入两个点！");
			}
			if(netName == null || netName.Trim() == "")
			{
				throw new Exception("netName参数不正确，请检查！");
			}			
			#endregion
			#region 服务器url
			string url = "";
			// With load balancing the server URL chosen at construction is used; otherwise host,
			// port and curSvrIndex are built into the path.
			if(CMapViewPort.EnableLoadBalance)
			{
				url = string.Format("{0}/?_method=GetBusWay",this._imssvrUrl);
			}
			else
			{
				url = string.Format("http://{0}:{1}/SDS/{2}/?_method=GetBusWay"
					,CMapViewPort.serverAddress.Address.ToString()
					,CMapViewPort.serverAddress.Port
					,this.curSvrIndex);
			}			
			#endregion
			#region 生成请求数据
			//1.构造web访问对象
			System.Net.WebRequest rq_1 = System.Net.WebRequest.Create(url);
			rq_1.Method = "POST";			
			//2.构造查询参数
			//2.1节点编码
			if(encode == EncodeType.uriEncode)
				netName = Microsoft.JScript.GlobalObject.encodeURI(netName);
			else
				netName = Microsoft.JScript.GlobalObject.escape(netName);			

			StringBuilder builder = new StringBuilder(100);			
			int len = dotArr.Length;
			for (int i = 0; i < len; i++)
			{
				builder.Append(string.Format("{0},{1},",dotArr[i].x,dotArr[i].y));
			}
			// Drops the trailing comma: points (1,2) and (3,4) give '1,2,3,4'.
			string strPoint = builder.Remove(builder.Length-1,1).ToString();
			
			//2.2障碍点
			string strBarrier = "";
			StringBuilder builder2 = new StringBuilder(100);
			if(_barrierDotArr != null && _barrierDotArr.Length > 0)
			{
				len = _barrierDotArr.Length;
				for(int i = 0 ; i < len; i ++)
				{
					builder2.Append(string.Format("{0},{1},",_barrierDotArr[i].x,_barrierDotArr[i].y));
				}
				// Same trailing-comma removal; with no barriers strBarrier stays empty.
				strBarrier = builder2.Remove(builder2.Length-1,1).ToString();
			}
			
			//2.3权重			
			string strWeight = "";
			if(_netWeightArr != null && _netWeightArr.Length > 0)
			{
				for(int i = 0 ; i < _netWeightArr.Length ; i ++)
				{
					strWeight += string.Format("{0},",_netWeightArr[i]);
				}
				strWeight = strWeight.Remove(strWeight.Length - 1);
			}
			else
			{
				// With no weights the field still carries two commas.
				strWeight = ",,";
			}

			string parastr = "_method=GetDriveWay&inputDots={0}&barrierDots={1}&encode={2}&backFlag={3}&netName={4}&radius={5}&netWeight={6}&requireGeoDot={7}&flgType={8}";
			//1.4请求参数
			string reqstr = string.Format(parastr,
				strPoint,
				strBarrier,
				encode.GetHashCode(),
				backFlag,
				netName,
				maxDistance,
				strWeight,
				this.RequireGeomDots,
				flgType.ToString());

			byte[] byteArray;

			byteArray = System.Text.Encoding.UTF8.GetBytes(reqstr);				
			//3.构造发送信息
			rq_1.ContentType = "text/xml;charset=utf-8";
			// ContentLength must equal the UTF-8 byte count written next; the body is written and
			// its stream closed before GetResponse is called.
			rq_1.ContentLength = byteArray.Length;
			//4.发送接受请求
			string rspStr;
			using (System.IO.Stream stream1 = rq_1.GetRequestStream())
			{
				stream1.Write(byteArray, 0, byteArray.Length);
			}
			// The whole reply is read as UTF-8 text before parsing.
			using (System.Net.WebResponse rst1 = rq_1.GetResponse())
			using (Stream rspStream = rst1.GetResponseStream())
			using (StreamReader _sr = new StreamReader(rspStream,System.Text.Encoding.UTF8))
			{
				rspStr = _sr.ReadToEnd();
			}
			#endregion

			XmlSerializer sz = new XmlSerializer(typeof(CPathAnalyzeResult));
			StringReader reader = new StringReader(rspStr);

			CPathAnalyzeResult  cr_0 = null;
			// Any deserialization failure is replaced by an exception that carries the raw reply
			// text.
			try
			{
				cr_0 = (CPathAnalyzeResult)sz.Deserialize(reader);
			}
			catch
			{
				throw new Exception(string.Format("解析服务器返回的数据失败，返回的消息为：{0}",rspStr));
			}


			return cr_0;
		}

		/// <summary>
		/// 寻路 by dll
		/// </summary>
		[Obsolete("该方法已过时！", false)]
		public string SearchDriveWay(Dot_2D[] dotArr, int netId, double maxDistance, int backFlag)
		{
			return "";
		}	

		/// <summary>
		/// Forward search (backFlag 0) with escape encoding and FlgType.point; nearDistance is sent
		/// as radius.
		/// </summary>
		public CPathAnalyzeResult PathAnalyze(Dot_2D[] inputDotArr, string netName, double nearDistance)
		{
			return GetPathAnalyseRlt(inputDotArr, netName, nearDistance, 0, EncodeType.escape, FlgType.point);
		}
	}
}
