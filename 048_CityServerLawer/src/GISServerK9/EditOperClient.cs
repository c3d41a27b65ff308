/*
 * Client for the GIS server's editing, location-line and offline-task operations. Each working
 * method fills a request object from its arguments, stamps an operation name under GVP_EditOper
 * and the client IP, and sends it through SocketOper or SocketOper2 to m_ip and m_port.
 * Location-line adds, deletes and updates report success as a PwReturn flag equal to 1. The task
 * methods return the reply bytes decoded with Encoding.Default, or fixed failure text.
 * CalculateBuffer2 and G_GetAllTaskInfo parse an XML reply into a DataSet and reshape it for the
 * caller. Every request goes to m_ip, so the constructors must leave it set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.EditOper;
using System.Data;
using CityServer.DataTypes;
using System.Xml;

namespace CityServer.Lawer.GISServerK9
{
    /// <summary>
    /// Host, port and client address come from BaseClient fields. The constructors that take a
    /// server name or a MapServiceInfo assign these fields directly rather than passing them to a
    /// base constructor.
    /// </summary>
    public class EditOperClient : BaseClient
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serverIP">GIS服务IP</param>
        /// <param name="port">端口号</param>
        public EditOperClient(string serverIP, int port) : base(serverIP, port) {  }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serverIP">GIS服务IP</param>
        /// <param name="port">端口号</param>
        public EditOperClient(string serverIP, int port, string clientIP)
            : base(serverIP, port, clientIP) { }

        /// <summary>
        /// Resolves the host and port from a configured server name through GISServerK9ClientUtils.
        /// A null host stops construction with an ArgumentException whose message is the text
        /// serverName; the port lookup is not checked.
        /// </summary>
        public EditOperClient(string serverName, string clientIP)
        {
            m_ip = GISServerK9ClientUtils.GetGISServerIPFromServer(serverName);
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = GISServerK9ClientUtils.GetGISServerPortFromServer(serverName);
            m_clientIP = clientIP;
        }

        /// <summary>
        /// Takes the host and port from the MapServiceInfo, but takes the client address from
        /// Utils.GetClientIP rather than from the caller. A null host throws ArgumentException.
        /// </summary>
        public EditOperClient(MapServiceInfo server)
        {
            m_ip = server.GetGISServerIP();
            if (m_ip == null)
            {
                throw new ArgumentException("serverName");
            }
            m_port = server.GetGISServerPort();
            m_clientIP = Utils.GetClientIP();
        }

        /// <summary>
        /// 字段属性扩展
        /// </summary>
        public void FieldExt()
        {
        }

        /// <summary>
        /// 修改属性字段
        /// </summary>
        public void Edit()
        {
        }

        /// <summary>
        /// 添加空间要素及属性
        /// </summary>
        public void AddEntity()
        {
        }

        /// <summary>
        /// 获取object ID号
        /// </summary>
        public void IDAsk()
        {
        }

        /// <summary>
        /// 删除
        /// </summary>
        public void Del()
        {
        }

        /// <summary>
        /// 移动
        /// </summary>
        public void Move()
        {
        }

        /// <summary>
        /// 创建缓冲区
        /// </summary>
        public void CalculateBuffer()
        {
        }

        /// <summary>
        /// 地图编辑缓冲区分析
        /// </summary>
        public List<string> CalculateBuffer2(PwCalculateBufferOper pwBufferOpr)
        {
            // Overwrites the request's operation name and IP. The reply framing below matches the
            // map output client: an XML status record, a '#' byte, then the payload.
            pwBufferOpr.opName = "GVP_EditOper.CalculateBuffer";
            pwBufferOpr.IP = m_clientIP;
            SocketOper socketOper = new SocketOper();
            // 获取xml字节流
            byte[] tempByteArray = socketOper.Send(
                XmlSerialization.SerializerXml(pwBufferOpr),
                m_ip,
                m_port,
                1800000,
                1800000);
            // Any reply under 10 bytes counts as no result.
            if (tempByteArray == null || tempByteArray.Length < 10)
            {
                return null;
            }

            int i = 0, j = tempByteArray.Length;
            // One trailing zero byte is excluded from the scanned length.
            if (tempByteArray[j - 1] == 0)
            {
                j--;
            }
            // Finds the first '#' (byte 35). If none is present, i ends equal to j and the whole
            // reply is read as the XML header.
            while (i < j)
            {
                // 定位‘#’字符位置，之前为xml信息，之后为数据流
                if (tempByteArray[i] == (byte)35)
                {
                    break;
                }
                i++;
            }
            byte[] xmlTempByte = new byte[i];
            Array.Copy(tempByteArray, 0, xmlTempByte, 0, i);
            //分割带Xml文件数据
            object tempObj = XmlSerialization.DeserializerXml(xmlTempByte, typeof(PwReturn));
            if (tempObj == null)
            {
                return null;
            }
            //判断Xml文件信息，以判断操作是否成功
            if ((tempObj as PwReturn).flag != 1)
            {
                // A failed status yields null here rather than an exception, so callers cannot
                // tell a server error from an empty or malformed reply.
                return null;
            }
            //tempObj为xml字符串
            i = i + 1;
            // This is the payload length after skipping the '#': with '#' at index 40 of 100
            // scanned bytes, i becomes 41 and j becomes 59. Without any '#', j goes negative and
            // the next check returns null.
            j = j - i;
            if (j < 3)
            {
                return null;
            }
            byte[] structTempByte = new byte[j];
            Array.Copy(tempByteArray, i, structTempByte, 0, j);
            // The payload is decoded with the system default code page and passed to GetDSFromXML,
            // which gives null on any parse failure.
            string strRect = Encoding.Default.GetString(structTempByte, 0, structTempByte.Length);
            DataSet ds = new DataSet();
            GetDSFromXML(strRect, out ds);
            if (ds == null || ds.Tables.Count == 0)
            {
                return null;
            }
            // Only the first table of the reply is read.
            DataTable dt = ds.Tables[0].Copy();
            /*-----将结果中的几个字符串拆分，以列表的形式返回，方便用户做进一步处理-----*/

            List<string> strRes = new List<string>();
            
            // Results are produced only when there is exactly one row; zero or several rows return
            // an empty list, not null.
            if (dt.Rows.Count == 1)
            {
                try
                {
                    // A geometry kind is added only when the request carried that kind and the
                    // reply has the matching column, in the order Points, Lines, Regs. Each column
                    // value is split on '#', so 'a#b' adds two entries and an empty value adds one
                    // empty string.
                    if (!string.IsNullOrEmpty(pwBufferOpr.strDotsInfo) && dt.Columns.Contains("Points"))
                    {
                        string strPoints = dt.Rows[0]["Points"].ToString();
                        string[] pointsArr = strPoints.Split('#');
                        foreach (var item in pointsArr)
                        {
                            strRes.Add(item);
                        }
                    }
                    if (!string.IsNullOrEmpty(pwBufferOpr.strLineInfo) && dt.Columns.Contains("Lines"))
                    {
                        string strLines = dt.Rows[0]["Lines"].ToString();
                        string[] linesArr = strLines.Split('#');
                        foreach (var item in linesArr)
                        {
                            strRes.Add(item);
                        }
                    }
                    if (!string.IsNullOrEmpty(pwBufferOpr.strRegInfo) && dt.Columns.Contains("Regs"))
                    {
                        string strRegs = dt.Rows[0]["Regs"].ToString();
                        string[] regsArr = strRegs.Split('#');
                        foreach (var item in regsArr)
                        {
                            strRes.Add(item);
                        }
                    }

                }
                catch (System.Exception)
                {
                    // Any failure while reading the columns discards the partial results and
                    // returns null.
                    return null;
                }
            }
            return strRes;
        }

        /// <summary>
        /// 联线属性查询
        /// </summary>
        public void GetJoin()
        {
        }

        /// <summary>
        /// 查询管点两边联线的点坐标，属性
        /// </summary>
        public void GetLinInfo()
        {
        }

        /// <summary>
        /// 设置移动
        /// </summary>
        public void SetMove()
        {
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        public void BatchDel()
        {

        }

        /// <summary>
        /// 添加点设备
        /// </summary>
        public void G_AddPntDev()
        {
        }

        /// <summary>
        /// 两点连线
        /// </summary>
        public void G_LinkTwoNod()
        {
        }

        /// <summary>
        /// 删除设备
        /// </summary>
        public void G_DelDev()
        {
        }

        /// <summary>
        /// 移动点设备
        /// </summary>
        public void G_MovePntDev()
        {
        }

        /// <summary>
        /// 管点移动到线
        /// </summary>
        public void G_MoveNodToLine()
        {
        }

        /// <summary>
        /// 添加区域定位线（一级）
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="geometry">面</param>
        /// <param name="loclineName1">名称</param>
        /// <returns>true:success  false:fail</returns>
        public bool G_AddLocLin(string mapName, Polygon geometry, string loclineName1)
        {
            // The one-level form rejects an empty name up front. It passes empty strings for
            // levels 2 to 4, which the six-argument form reads as absent.
            if (string.IsNullOrEmpty(loclineName1))
                return false;
            return G_AddLocLin(mapName, geometry, loclineName1, "", "", "");

        }

        /// <summary>
        /// 添加区域定位线（二级）
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="geometry">面</param>
        /// <param name="loclineName1">1级名称</param>
        /// <param name="loclineName2">2级名称</param>
        /// <returns>true:success  false:fail</returns>
        public bool G_AddLocLin(string mapName, Polygon geometry, string loclineName1, string loclineName2)
        {
            // The second name is passed through without a check; if it is empty, the request is
            // sent as a one-level line.
            return G_AddLocLin(mapName, geometry, loclineName1, loclineName2, "", "");
        }

        /// <summary>
        /// 添加区域定位线（三级）
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="geometry">面</param>
        /// <param name="loclineName1">1级名称</param>
        /// <param name="loclineName2">2级名称</param>
        /// <param name="loclineName3">3级名称</param>
        /// <returns>true:success  false:fail</returns>
        public bool G_AddLocLin(string mapName, Polygon geometry, string loclineName1, string loclineName2, string loclineName3)
        {
            // All three names must be non-empty here, so a three-level call never drops to fewer
            // levels.
            if (string.IsNullOrEmpty(loclineName1) || string.IsNullOrEmpty(loclineName2) || string.IsNullOrEmpty(loclineName3))
                return false;
            return G_AddLocLin(mapName, geometry, loclineName1, loclineName2, loclineName3, "");

        }

        /// <summary>
        /// 添加区域定位线
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="geometry">面</param>
        /// <param name="loclineName1">1级名称</param>
        /// <param name="loclineName2">2级名称</param>
        /// <param name="loclineName3">3级名称</param>
        /// <param name="loclineName4">4级名称</param>
        /// <returns>true:success  false:fail</returns>
        public bool G_AddLocLin(string mapName, Polygon geometry, string loclineName1, string loclineName2, string loclineName3, string loclineName4)
        {
            PwAddLocLinOper pwAddLocLinOper = new PwAddLocLinOper();
            // An empty first name fails before anything is sent, whichever overload called this
            // one.
            if (string.IsNullOrEmpty(loclineName1))
                return false;
            else
            {
                // The level is set by the first empty name after the first. ('A','B','','') gives
                // 二级定位 with the name 'A|B'. ('A','','C','D') gives 一级定位 with the name 'A', because
                // later names are ignored once one is empty.
                if (string.IsNullOrEmpty(loclineName2)) //不存在二级名称
                {
                    pwAddLocLinOper.strLevel = "一级定位";
                    pwAddLocLinOper.strLocName = loclineName1;
                }
                else if (string.IsNullOrEmpty(loclineName3))    //不存在三级名称
                {
                    pwAddLocLinOper.strLevel = "二级定位";
                    pwAddLocLinOper.strLocName = loclineName1 + "|" + loclineName2;
                }
                else if (string.IsNullOrEmpty(loclineName4))  //不存在四级名称
                {
                    pwAddLocLinOper.strLevel = "三级定位";
                    pwAddLocLinOper.strLocName = loclineName1 + "|" + loclineName2 + "|" + loclineName3;
                }
                else
                {
                    pwAddLocLinOper.strLevel = "四级定位";
                    pwAddLocLinOper.strLocName = loclineName1 + "|" + loclineName2 + "|" + loclineName3 + "|" + loclineName4;
                }
                pwAddLocLinOper.mapName = mapName;
                //获取面外环坐标
                pwAddLocLinOper.pXY = new List<D_Dot>();
                // Only the outer ring rings[0] is sent, taking the first two numbers of each point
                // as x and y; further coordinates and inner rings are dropped. A null geometry or
                // an empty ring list throws here.
                foreach (List<double> ring in geometry.rings[0])
                {
                    pwAddLocLinOper.pXY.Add(new D_Dot()
                    {
                        x = ring[0],
                        y = ring[1]
                    });
                }
                // The point count travels with the points, so it is set only after the list is
                // complete.
                pwAddLocLinOper.nXYLen = pwAddLocLinOper.pXY.Count;

                return G_AddLocLin(pwAddLocLinOper);
            }
        }

        private bool G_AddLocLin(PwAddLocLinOper pwAddLocLinOper)
        {
            pwAddLocLinOper.opName = "GVP_EditOper.G_AddLocLin";
            pwAddLocLinOper.IP = m_clientIP;

            // Success means only that the returned status flag equals 1.
            return SocketOper2.SendNullQuery(pwAddLocLinOper, m_ip, m_port, 1800000, 1800000).flag == 1;
        }

        /// <summary>
        /// 删除区域定位线
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="objectIds">objectId(批量用','间隔)</param>
        /// <returns>true:success  false:fail</returns>
        public bool G_DelLocLin(string mapName, string objectIds)
        {
            PwDelLocLinOper pwDelLocLinOper = new PwDelLocLinOper();
            pwDelLocLinOper.mapName = mapName;
            // Converts the comma-separated id list to pipes, so '12,15' becomes '12|15'. A null
            // list throws.
            pwDelLocLinOper.strLocLin = objectIds.Replace(',', '|');

            return G_DelLocLin(pwDelLocLinOper);
        }

        private bool G_DelLocLin(PwDelLocLinOper pwDelLocLinOper)
        {
            pwDelLocLinOper.opName = "GVP_EditOper.G_DelLocLin";
            pwDelLocLinOper.IP = m_clientIP;

            return SocketOper2.SendNullQuery(pwDelLocLinOper, m_ip, m_port, 1800000, 1800000).flag == 1;
        }

        /// <summary>
        /// 编辑区域定位线
        /// </summary>
        private void G_EditLocLin()
        {

        }

        /// <summary>
        /// 修改区域定位线
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="objectId">obejct Id</param>
        /// <param name="geometry">面</param>
        /// <param name="loclineName">名称</param>
        /// <returns>true:success  false:fail</returns>
        public bool UpdateLocLin(string mapName, long objectId, Polygon geometry, string loclineName)
        {
            PwUpdateLocLinOper pwUpdateLocLinOper = new PwUpdateLocLinOper();
            pwUpdateLocLinOper.mapName = mapName;
            //获取面外环坐标
            pwUpdateLocLinOper.pXY = new List<D_Dot>();
            // As with adding, only the outer ring's x and y values are sent.
            foreach (List<double> ring in geometry.rings[0])
            {
                pwUpdateLocLinOper.pXY.Add(new D_Dot()
                {
                    x = ring[0],
                    y = ring[1]
                });
            }
            pwUpdateLocLinOper.nXYLen = pwUpdateLocLinOper.pXY.Count;

            // objectId selects which existing line is replaced. The name is sent exactly as given,
            // with no level splitting.
            pwUpdateLocLinOper.nOID = objectId;
            pwUpdateLocLinOper.strLocName = loclineName;
            return UpdateLocLin(pwUpdateLocLinOper);
        }

        private bool UpdateLocLin(PwUpdateLocLinOper pwUpdateLocLinOper)
        {
            // The operation name sent here is G_EditLocLin.
            pwUpdateLocLinOper.opName = "GVP_EditOper.G_EditLocLin";
            pwUpdateLocLinOper.IP = m_clientIP;

            return SocketOper2.SendNullQuery(pwUpdateLocLinOper, m_ip, m_port, 1800000, 1800000).flag == 1;
        }

        /// <summary>
        /// 移动区域定位线
        /// </summary>
        /// <param name="pwMoveLocLinOper"></param>
        public void G_MoveLocLin(PwMoveLocLinOper pwMoveLocLinOper)
        {
        }

        /// <summary>
        /// 外部数据导入
        /// </summary>
        public void G_OuterDataImport()
        {

        }

        /// <summary>
        /// 外部数据文件打开
        /// </summary>
        public void G_OuterDataOpen()
        {

        }

        /// <summary>
        /// 外部数据文件比较
        /// </summary>
        public void G_OuterDataCheck()
        {

        }

        /// <summary>
        /// 通过属性更新空间参数
        /// </summary>
        public void G_UpdateParaByAtt()
        {
        }

        /// <summary>
        /// 根据任务号更新参数
        /// </summary>
        public bool G_UpdateLinParaByTaskNo(string mapName, string strFieldValue)
        {
            PwFieldValueOper pwFieldValueOper = new PwFieldValueOper();
            pwFieldValueOper.mapName = mapName;
            pwFieldValueOper.strFieldValue = strFieldValue;
            return G_UpdateLinParaByTaskNo(pwFieldValueOper);
        }

        /// <summary>
        /// Lets callers send a prepared request, but this method overwrites its operation name and
        /// IP.
        /// </summary>
        public bool G_UpdateLinParaByTaskNo(PwFieldValueOper pwFieldValueOper)
        {
            pwFieldValueOper.opName = "GVP_EditOper.G_UpdateLinParaByTaskNo";
            pwFieldValueOper.IP = m_clientIP;

            return SocketOper2.SendNullQuery(pwFieldValueOper, m_ip, m_port, 1800000, 1800000).flag == 1;
        }

        /// <summary>
        /// 任务移交
        /// </summary>
        /// <param name="caseNo">任务号</param>
        /// <param name="recvGongHaos">目的gonghao串</param>
        /// <param name="remark">移交附言</param>
        public string G_TurnToTask(string mapName, int caseNo, string recvGongHaos, string remark, string nodeName, string gongHao)
        {
            // Packs the map name, case number, target user list, remark, node name and sender into
            // one request.
            PwHanderTaskOper pwHanderTaskOper = new PwHanderTaskOper();
            pwHanderTaskOper.mapName = mapName;
            pwHanderTaskOper.nCaseRcd = caseNo;
            pwHanderTaskOper.strUserIDs = recvGongHaos;
            pwHanderTaskOper.strRemark = remark;
            pwHanderTaskOper.strNodeName = nodeName;
            pwHanderTaskOper.strUserName = gongHao;
            // A null or empty reply becomes failure text that includes the case number. Otherwise
            // the server's reply is returned as text, and that text can itself describe an error.
            byte[] resBytes = G_TurnToTask(pwHanderTaskOper);
            if (resBytes == null || resBytes.Length < 1)
            {
                return "移交离线任务失败，任务号[" + caseNo + "]";
            }
            return Encoding.Default.GetString(resBytes);
        }

        private byte[] G_TurnToTask(PwHanderTaskOper pwHanderTaskOper)
        {
            pwHanderTaskOper.opName = "GVP_EditOper.G_TurnToTask";
            pwHanderTaskOper.IP = m_clientIP;
            // Uses SocketOper2.Send, which returns reply bytes for the caller to decode, instead
            // of the flag-only SendNullQuery.
            return SocketOper2.Send(pwHanderTaskOper, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// 创建新任务
        /// </summary>
        /// <param name="layerIds">涉及图层IDs|隔开</param>
        /// <param name="geometryType">选择面的类型</param>
        /// <param name="geometry">选择范围</param>
        /// <param name="gongHao">工号</param>
        /// <param name="taskName">任务名字</param>
        /// <returns>服务返回的内容，若有错误，返回错误内容</returns>
        public string G_CreateTask(string mapName,string layerIds, string geometryType, Geometry geometry,
            string taskName, string state, string nodeName, string remark, string gongHao)
        {


            PwCreateNewTaskOper pwNewTask = new PwCreateNewTaskOper();
            pwNewTask.mapName = mapName;
            pwNewTask.strUserId = gongHao;
            pwNewTask.strRemark = remark;
            pwNewTask.strLayerIDList = layerIds;
            pwNewTask.strState = state;
            pwNewTask.strTaskName = taskName;
            pwNewTask.strNodeName = nodeName;
            // The geometry type string decides how the area is packed. Type 1 sends the Extent's
            // bounds as a rectangle, type 4 sends the Polygon's outer ring, and any other type
            // returns text without contacting the server.
            pwNewTask.nRectType = GISServerK9ClientUtils.GeometryType2QueryType(geometryType);


            switch (pwNewTask.nRectType)
            {
                //矩形
                case 1:
                    // The geometry must really be an Extent; for any other type the as-cast gives
                    // null and reading xmin throws.
                    Extent extent = geometry as Extent;
                    pwNewTask.rect = new D_Rect()
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                //多边形
                case 4:
                    pwNewTask.pPolyXY = new List<D_Dot>();
                    // The geometry must really be a Polygon; only the x and y of its outer ring's
                    // points are sent.
                    Polygon tempPoly = geometry as Polygon;
                    //polygon封装
                    foreach (var pnt in tempPoly.rings[0])
                    {
                        pwNewTask.pPolyXY.Add(new D_Dot() { x = pnt[0], y = pnt[1] });
                    }
                    pwNewTask.nPolyLen = pwNewTask.pPolyXY.Count;
                    break;
                default:
                    return "不支持该类型的选择范围";
            }
            // Empty or null replies become fixed failure text. Otherwise the decoded reply is
            // returned, so the caller gets either server output or an error message as a string.
            byte[] resBytes = G_CreateTask(pwNewTask);
            if (resBytes == null || resBytes.Length < 1)
            {
                return "生成离线任务失败";
            }
            return Encoding.Default.GetString(resBytes);
        }

        private byte[] G_CreateTask(PwCreateNewTaskOper pwCreateNewTaskOper)
        {
            pwCreateNewTaskOper.opName = "GVP_EditOper.G_CreateTask";
            pwCreateNewTaskOper.IP = m_clientIP;
            return SocketOper2.Send(pwCreateNewTaskOper, m_ip, m_port, 1, 1800000, 1800000);
        }
        // 20150112 新建任务需求变更，由原先顺序生成任务编号改变为可以用户自己输入
        /// <summary>
        /// 创建任务新接口
        /// </summary>
        public byte[] G_CreateTaskEx(string mapName, string layerIds, string geometryType, Geometry geometry,
            string userName, string taskName, string caseNo, string strRegName)
        {
            PwCreateNewTaskOper pwNewTask = new PwCreateNewTaskOper();
            pwNewTask.mapName = mapName;
            // The caller's case number is placed in strUserId, and the user name goes to
            // strInputPeople.
            pwNewTask.strUserId = caseNo;
            // Layer ids are converted here from commas to pipes; G_CreateTask sends layerIds
            // unchanged.
            pwNewTask.strLayerIDList = layerIds.Replace(',', '|');
            pwNewTask.strTaskName = taskName;
            pwNewTask.strRegName = strRegName;
            pwNewTask.strInputPeople = userName;
            pwNewTask.nRectType = GISServerK9ClientUtils.GeometryType2QueryType(geometryType);
            switch (pwNewTask.nRectType)
            {
                //矩形
                case 1:
                    Extent extent = geometry as Extent;
                    pwNewTask.rect = new D_Rect()
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                //多边形
                case 4:
                    pwNewTask.pPolyXY = new List<D_Dot>();
                    Polygon tempPoly = geometry as Polygon;
                    //polygon封装
                    foreach (var pnt in tempPoly.rings[0])
                    {
                        pwNewTask.pPolyXY.Add(new D_Dot() { x = pnt[0], y = pnt[1] });
                    }
                    pwNewTask.nPolyLen = pwNewTask.pPolyXY.Count;
                    break;
                default:
                    // Unsupported selection types return null instead of text. On success the raw
                    // reply bytes are returned without decoding.
                    return null;
            }
            return G_CreateTaskEx(pwNewTask);
        }

        private byte[] G_CreateTaskEx(PwCreateNewTaskOper pwCreateNewTaskOper)
        {
            pwCreateNewTaskOper.opName = "GVP_EditOper.G_CreateTaskEx";
            pwCreateNewTaskOper.IP = m_clientIP;
            return SocketOper2.Send(pwCreateNewTaskOper, m_ip, m_port, 2, 1800000, 1800000);
        }

        /// <summary>
        /// 创建任务，自动生成任务名
        /// </summary>
        public string G_InitTaskName(string mapName, string gongHao)
        {
            // Sends only the map name and user id. An empty reply gives null rather than failure
            // text.
            PwCreateNewTaskOper pwNewTask = new PwCreateNewTaskOper();
            pwNewTask.mapName = mapName;
            pwNewTask.strUserId = gongHao;
            byte[] resBytes = G_InitTaskName(pwNewTask);
            if (resBytes == null || resBytes.Length < 1)
            {
                return null;
            }
            return Encoding.Default.GetString(resBytes);
        }

        private byte[] G_InitTaskName(PwCreateNewTaskOper pwCreateNewTaskOper)
        {
            pwCreateNewTaskOper.opName = "GVP_EditOper.G_InitTaskName";
            pwCreateNewTaskOper.IP = m_clientIP;
            return SocketOper2.Send(pwCreateNewTaskOper, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// 获取任务路径下一节点名
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="gongHao">工号</param>
        public string G_GetActionId(string mapName, string gongHao, string currentNodeName)
        {
            // Reuses the task-creation request type, filling in only the map, the user and the
            // current node.
            PwCreateNewTaskOper pwNewTask = new PwCreateNewTaskOper();
            pwNewTask.mapName = mapName;
            pwNewTask.strUserId = gongHao;
            pwNewTask.strNodeName = currentNodeName;//返回该操作的ActionID
            byte[] resBytes = G_GetActionId(pwNewTask);
            if (resBytes == null || resBytes.Length < 1)
            {
                return "获取活动ID失败";
            }
            return Encoding.Default.GetString(resBytes);
        }

        private byte[] G_GetActionId(PwCreateNewTaskOper pwCreateNewTaskOper)
        {
            pwCreateNewTaskOper.opName = "GVP_EditOper.G_GetActionId";
            pwCreateNewTaskOper.IP = m_clientIP;
            return SocketOper2.Send(pwCreateNewTaskOper, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// 获取当前用户隶属任务
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="gongHao">操作工号</param>
        public FeatureSet G_GetAllTaskInfo(string mapName, string gongHao)
        {
            PwCreateNewTaskOper pwNewTask = new PwCreateNewTaskOper();
            pwNewTask.mapName = mapName;
            pwNewTask.strUserId = gongHao;
            byte[] structTempByte = G_GetAllTaskInfo(pwNewTask);
            if (structTempByte == null || structTempByte.Length < 1)
            {
                return null;
            }
            // The reply is decoded with the default code page before it is parsed as XML.
            string strRect = Encoding.Default.GetString(structTempByte);
            //格式转换
            strRect.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>");
            DataSet ds = new DataSet();
            // Reads the text as an XML element fragment with XmlResolver set to null and infers
            // the schema from the data.
            System.Xml.XmlTextReader xmlSR = new XmlTextReader(strRect, System.Xml.XmlNodeType.Element, null);
            xmlSR.XmlResolver = null;
            ds.ReadXml(xmlSR, XmlReadMode.InferSchema);
            // Exactly one inferred table is required; a reply that infers no table or several
            // tables gives null.
            if (ds.Tables.Count != 1)
            {
                return null;
            }
            FeatureSet featureSet = new FeatureSet();
            // Columns become fields first because the row conversion takes that field list; the
            // name civGeometryPolygon is passed to the same conversion.
            featureSet.fields = GISServerK9ClientUtils.DataTableColumns2Fields(ds.Tables[0].Columns);
            featureSet.features = GISServerK9ClientUtils.DataTable2Features(ds.Tables[0], featureSet.fields, "civGeometryPolygon");
            return featureSet;
        }

        private byte[] G_GetAllTaskInfo(PwCreateNewTaskOper pwCreateNewTaskOper)
        {
            pwCreateNewTaskOper.opName = "GVP_EditOper.G_GetAllTaskInfo";
            pwCreateNewTaskOper.IP = m_clientIP;
            return SocketOper2.Send(pwCreateNewTaskOper, m_ip, m_port, 1, 1800000, 1800000);
        }

        /// <summary>
        /// 用户是否可以创建标绘图生产任务
        /// </summary>
        public void G_UserCanCreateTask()
        {

        }


        /// <summary>
        /// 批量属性编辑
        /// </summary>
        /// <param name="mapName">图册名字</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="geometry">空间范围</param>
        /// <param name="fieldNames">批量编辑字段名【字符串用‘，’隔开】</param>
        /// <param name="fieldValues">批量编辑字段值【字符串用‘，’隔开】必须与字段名一一对应</param>
        /// <returns></returns>
        public PwReturn G_BatchEditAtt(string mapName, int layerId, string geometry, string fieldNames, string fieldValues, string con = "")
        {
            PwBatchEditAttOper pwBatchEditAtt = new PwBatchEditAttOper();
            pwBatchEditAtt.mapName = mapName;

            // This method stamps the operation name itself instead of using a private sending
            // helper.
            pwBatchEditAtt.opName = "GVP_EditOper.G_BatchEditAtt";
            pwBatchEditAtt.IP = m_clientIP;
            pwBatchEditAtt.nLayerID = layerId;
            // A null or empty condition is sent as an empty string.
            pwBatchEditAtt.strCon = string.IsNullOrEmpty(con) ? "" : con;
            string geoType = "";
            Geometry tempGeometry = null;
            // An empty geometry string leaves the type string empty. If that maps to 0, the type
            // is set to 16 and the request goes out with no rectangle or polygon.
            if (!string.IsNullOrEmpty(geometry))
            {
                tempGeometry = Geometry.fromJSON(geometry);
                geoType = tempGeometry.geometryType();
            }
            pwBatchEditAtt.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(geoType);
            if (pwBatchEditAtt.nGeomType == 0)
            {
                pwBatchEditAtt.nGeomType = 16;
            }
            // Only rectangle (1), polygon (4) and type 16 are sent. Line (8), point (2) and any
            // other type return null without contacting the server.
            switch (pwBatchEditAtt.nGeomType)
            {
                case 1:
                    Extent extent = tempGeometry as Extent;
                    pwBatchEditAtt.rect = new D_Rect()
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                case 4:
                    pwBatchEditAtt.pPolyXY = new List<D_Dot>();
                    Polygon tempPoly = tempGeometry as Polygon;
                    foreach (var pnt in tempPoly.rings[0])
                    {
                        pwBatchEditAtt.pPolyXY.Add(new D_Dot() { x = pnt[0], y = pnt[1] });
                    }
                    pwBatchEditAtt.nPolyLen = pwBatchEditAtt.pPolyXY.Count;
                    break;
                case 0:
                case 16:
                    break;
                case 8://线
                    return null;
                case 2://点
                    return null;
                default:
                    return null;
            }
            // Names and values are paired by position into 'name,value' items joined with '|', so
            // names 'A,B' and values '1,2' give 'A,1|B,2'. Fewer values than names throws
            // IndexOutOfRangeException, and extra values are ignored.
            string[] fieldNameArr = fieldNames.Split(',');
            string[] fieldValueArr = fieldValues.Split(',');
            List<string> attArr = new List<string>();
            for (int k1 = 0; k1 < fieldNameArr.Length; k1++)
            {
                attArr.Add(fieldNameArr[k1] + "," + fieldValueArr[k1]);
            }
            pwBatchEditAtt.strAtt = string.Join("|", attArr);
            // The login name held by the base class is sent as the log entry.
            pwBatchEditAtt.log = m_userLoginName;
            // Returns the server's status record directly, so the caller checks its flag, code and
            // errmsg.
            return SocketOper2.SendNullQuery(pwBatchEditAtt, m_ip, m_port, 1800000, 1800000);
        }
        
        /// <summary>
        /// 参数刷
        /// </summary>
        /// <param name="mapName">图册名字</param>
        /// <param name="layerId">图层Id</param>
        /// <param name="oId">编辑图形的OID</param>
        /// <param name="geometry">空间范围</param>
        /// <returns></returns>
        public PwReturn G_ParamBatchEdit(string mapName, int layerId, long oId, string geometry)
        {
            PwParamBurshOper pwBatchEditAtt = new PwParamBurshOper();
            pwBatchEditAtt.mapName = mapName;

            // The server operation is G_ParamBrush, and the OID of the edited feature is sent with
            // the layer id.
            pwBatchEditAtt.opName = "GVP_EditOper.G_ParamBrush";
            pwBatchEditAtt.IP = m_clientIP;
            pwBatchEditAtt.nLayerID = layerId;
            pwBatchEditAtt.nOID = oId;
            string geoType = "";
            Geometry tempGeometry = null;
            if (!string.IsNullOrEmpty(geometry))
            {
                tempGeometry = Geometry.fromJSON(geometry);
                geoType = tempGeometry.geometryType();
            }
            // Geometry handling matches G_BatchEditAtt: 0 becomes 16, rectangles and polygons are
            // packed, and lines and points return null.
            pwBatchEditAtt.nGeomType = GISServerK9ClientUtils.GeometryType2QueryType(geoType);
            if (pwBatchEditAtt.nGeomType == 0)
            {
                pwBatchEditAtt.nGeomType = 16;
            }
            switch (pwBatchEditAtt.nGeomType)
            {
                case 1:
                    Extent extent = tempGeometry as Extent;
                    pwBatchEditAtt.rect = new D_Rect()
                    {
                        xmin = extent.xmin,
                        ymin = extent.ymin,
                        xmax = extent.xmax,
                        ymax = extent.ymax
                    };
                    break;
                case 4:
                    pwBatchEditAtt.pPolyXY = new List<D_Dot>();
                    Polygon tempPoly = tempGeometry as Polygon;
                    foreach (var pnt in tempPoly.rings[0])
                    {
                        pwBatchEditAtt.pPolyXY.Add(new D_Dot() { x = pnt[0], y = pnt[1] });
                    }
                    pwBatchEditAtt.nPolyLen = pwBatchEditAtt.pPolyXY.Count;
                    break;
                case 0:
                case 16:
                    break;
                case 8://线
                    return null;
                case 2://点
                    return null;
                default:
                    return null;
            }
            pwBatchEditAtt.log = m_userLoginName;
            return SocketOper2.SendNullQuery(pwBatchEditAtt, m_ip, m_port, 1800000, 1800000);
        }

        #region    数据的XML解析成DataSet

        /// <summary>
        /// 由XML字符串转为DataSet
        /// 8000内容
        /// </summary>
        /// <param name="xmlstr"></param>
        /// <param name="ds"></param>
        public void GetDSFromXML(string xmlstr, out DataSet ds)
        {
            // Any failure leaves ds null instead of throwing, so callers must test it for null.
            try
            {
                //美元符号和邮件符号和叹号的替换
                xmlstr = xmlstr.Replace("$", "华丽的美元符号替换符");
                xmlstr = xmlstr.Replace("&", "华丽的邮件符号替换符");
                xmlstr = xmlstr.Replace("!", "华丽的惊叹号替换符");
                //去除标准头
                xmlstr = xmlstr.Replace("<?xml version=\"1.0\" standalone=\"yes\"?>", "");
                xmlstr = xmlstr.Replace("\"", "'");
                xmlstr = "<?xml version=\"1.0\" standalone=\"yes\"?>" + xmlstr;
                // Parsed as an element fragment with external resolution turned off; the schema is
                // inferred from the data into a DataSet named xmlString.
                XmlTextReader xmlSR = new XmlTextReader(xmlstr, System.Xml.XmlNodeType.Element, null);
                xmlSR.XmlResolver = null;
                ds = new DataSet("xmlString");
                ds.ReadXml(xmlSR, XmlReadMode.InferSchema);
                xmlSR.Close();
            }
            catch
            {
                ds = null;
            }
        }
        #endregion

    }//class
}//namespace
