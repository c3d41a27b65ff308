/*
 * Relays gas accident analyses, check-point edits and point-click identify queries to a GIS
 * server, and returns the server's replies as typed results. The analysis, edit and identify
 * methods follow one path: look up the map by service name, open a new GisSeverClient from that
 * map's DSN and Aux1, fill a serializable operation object whose opName picks the server routine
 * and whose mapName comes from Aux2, send it, then decode rtnData with Encoding.Default. The
 * analysis replies are '#'-separated segments cut one at a time by GetResultIDs. The identify
 * reply is a three-part header plus DataSet XML. As a WCF service behaviour, the class also
 * attaches a FaultErrorHandler to every channel dispatcher. No call changes instance state, so the
 * methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    // The Lawer's Geometry, not the namespace Peldavia.MapGISCitySvr.Geometry (122) that the one assembly also holds.
    using Geometry = Peldavia.MapGISCitySvr.Lawer.Base.Geometry;
    /// <summary>
    /// SOLDANIAEmergencyService(燃气事故分析类)
    /// </summary>
    public class SOLDANIAEmergencyService : IServiceLawer, IDisposable, IServiceBehavior, IGHRQEmergencyFactory
    {
        /// <summary>
        /// 获取当前动态库的路径
        /// </summary>
        /// <returns></returns>
        public string GetDllFullName()
        {
            return Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", "");

        }
        public string GetServiceDic()
        {
            // Only the file name without its extension is kept, so "D:/Svr/Gas.dll" yields "Gas".
            // That name is the per-assembly folder name here and in the two methods below.
            string dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // The name is joined straight onto ServicesPath with no separator added, so any
            // separator has to come from ServicesPath itself.
            return EnvironmentTool.ServicesPath + dllName;
        }

        public string GetAssemblyFilePath()
        {
            var dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // Builds ConfCenterCityInterface + "Assembly\" + name + "\Assembly.xml".
            // InstanceSOLDANIAEmergency reads this file to resolve the factory.
            return EnvironmentTool.ConfCenterCityInterface + "Assembly\\" + dllName + "\\Assembly.xml";
        }
        /// <summary>
        /// 获取配置文件夹
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            var dllName = Path.GetFileNameWithoutExtension(GetDllFullName());
            // The result ends with a backslash, so a caller can append a file name directly. For
            // the name "Gas" the tail is "\Conf\Gas\".
            return EnvironmentTool.ConfCenterCityInterface + "\\Conf\\" + dllName + "\\";
        }
        /// <summary>
        /// 获取部件实例
        /// </summary>
        /// <returns></returns>
        protected IGHRQEmergencyFactory InstanceSOLDANIAEmergency()
        {
            // The factory is resolved from the Assembly.xml path built above, under the key
            // "SOLDANIAEmergency".
            return AssemblyTool.IPlugInstance<IGHRQEmergencyFactory>(GetAssemblyFilePath(), "SOLDANIAEmergency", string.Empty);
        }
        /// <summary>
        /// No binding parameters are added. The behaviour only needs ApplyDispatchBehavior.
        /// </summary>
        public void AddBindingParameters(ServiceDescription serviceDescription,
            ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints,
            BindingParameterCollection bindingParameters)
        {

        }
        /// <summary>
        /// WCF calls this while the host opens. One FaultErrorHandler instance is shared by all
        /// channel dispatchers of the host.
        /// </summary>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            var errorHandler = new FaultErrorHandler();
            foreach (
                ChannelDispatcher dispatcher in
                    serviceHostBase.ChannelDispatchers)
            {
                // Adding the handler to each dispatcher means unhandled exceptions from any
                // endpoint go through the same handler.
                dispatcher.ErrorHandlers.Add(errorHandler);
            }
        }
        /// <summary>
        /// Performs no checks, so this behaviour never blocks a host from opening.
        /// </summary>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
        /// <summary>
        /// There is nothing to release, because every server client is created and dropped inside a
        /// single call.
        /// </summary>
        public void Dispose()
        {

        }

        /// <summary>
        /// 中压燃气事故分析-关阀关场站 结果分析
        /// </summary>
        /// <param name="strSvrName">切片名称</param>
        /// <param name="strInfo">其他参数.格式: XMin|YMin|XMax|YMax</param>
        /// <param name="strExtPara">操作相关参数-门限值,格式:截断阀最大数,场站上游最大供气阀,场站下游被动最大供气阀</param>
        /// <returns></returns>
        public AccidentForGasResult MutPntAnlyForGas(string strSvrName, string strInfo, string strExtPara)
        {
            // A service name with no map info throws a FaultException, so the client receives a
            // fault rather than a null result.
            MapInfo m_mapinfo = SvrTool.GetMapInfo(strSvrName);
            if (m_mapinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            // A fresh client is built on every call. Aux1 must parse as an int, or int.Parse
            // throws before any request is sent.
            GisSeverClient sever = new GisSeverClient();
            //初始化
            sever.InitWebSvr(m_mapinfo.LayersInfo.MapDataSource.DSN, int.Parse(m_mapinfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwLayerData data = new PwLayerData();
            data.dataType = -1;
            //创建调用服务分析类
            PwGHPressOpr pwanlys = new PwGHPressOpr();
            // Aux2 carries the server-side map name. The opName string selects the multi-point
            // valve-closing analysis on the server.
            pwanlys.mapName = m_mapinfo.LayersInfo.MapDataSource.Aux2;
            pwanlys.opName = "GVP_IncidentOper.MutPntCloseValveAnlyOper";
            pwanlys.strInfo = strInfo;
            pwanlys.strExtPara = strExtPara;

            BaseResultInfo Rlt;
            // Any exception from the request makes this method return null. Callers must therefore
            // handle null separately from a result that carries an error.
            try
            {
                Rlt = sever.SendRequest(pwanlys);
            }
            catch
            {
                return null;
            }
            // An ErrFlag of 1 means success. Any other value is turned into a result built from
            // the server's ErrDisc text.
            if (Rlt.ErrFlag == 1)
            {
                AccidentForGasResult _result = new AccidentForGasResult();
                try
                {
                    // The reply bytes are decoded with the machine's default ANSI code page, so
                    // the server must encode its text the same way.
                    Rlt.ResultStr = Encoding.Default.GetString(Rlt.rtnData, 0, Rlt.rtnData.Length);
                    // A reply with no '#' returns an empty result with no fields set. A reply that
                    // starts with '#' is still parsed here, and its IdentifyResult becomes empty.
                    if (Rlt.ResultStr.IndexOf("#") > -1)
                    {
                        string ResultTemp = Rlt.ResultStr;
                        string ResultSelect = string.Empty;
                        // Segments are read in a fixed order: identify, valve, aux valve, station,
                        // aux station, polygon, off station, off user, off big user, off line, off
                        // effect dev, effect big user, effect user. For example, "1,2#3#..." gives
                        // IdentifyResult "1,2", and the text after the first '#' becomes the input
                        // for the next segment.
                        _result.IdentifyResult = GetResultIDs(ResultTemp);
                        ResultSelect = ResultTemp.Substring(ResultTemp.IndexOf('#') + 1);
                        _result.ValveResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.AuxValveResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.StattionResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.AuxStattionResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        // The sixth segment holds the area outline wrapped in xmlRltStr/xyPoints
                        // tags, so it is cleaned before being parsed as a polygon.
                        string ResultGeom = GetResultIDs(ResultSelect);
                        int PointNum = ResultSelect.IndexOf("#");
                        // Removing the tag names, slashes and angle brackets leaves only the
                        // coordinates, and '|' becomes ','. For example,
                        // "<xyPoints>10|20</xyPoints>" turns into "<>10|20</>", then "<>10|20<>",
                        // then "10,20".
                        ResultGeom = ResultGeom.Replace("xmlRltStr", "");
                        ResultGeom = ResultGeom.Replace("xyPoints", "");
                        ResultGeom = ResultGeom.Replace("/", "");
                        ResultGeom = ResultGeom.Replace("<", "");
                        ResultGeom = ResultGeom.Replace(">", "");
                        ResultGeom = ResultGeom.Replace("|", ",");
                        if (!string.IsNullOrEmpty(ResultGeom))
                        {
                            // The outline is always parsed as a Polygon with reference ID 1. The
                            // "as" cast leaves AreaPolygon null if a different geometry type comes
                            // back.
                            Geometry Geom = Filter_Con_Geom.StringToGeom("Polygon", ResultGeom, 1);
                            _result.AreaPolygon = Geom as Polygon;
                        }
                        // If the outline segment was empty, AreaPolygon stays null, and reading
                        // continues with the off-station segment.
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.OffStattionResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.OffUserResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.OffBigUserResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.OffLineResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.OffEffectDev = GetResultIDs(ResultSelect).ToString();
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.EffectBigUserResult = GetResultIDs(ResultSelect).ToString();
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        // The last field takes the whole remainder, including any further '#'
                        // characters, so it is never cut by GetResultIDs.
                        _result.EffectUserResult = ResultSelect.ToString();
                    }
                    return _result;
                }
                catch (Exception e)
                {
                    _result.ErrorMsg = e.Message;
                    return _result;
                }
            }
            return new AccidentForGasResult(Rlt.ErrDisc);
        }

        /// <summary>
        /// 中压燃气事故分析-关中压储配站 结果分析
        /// </summary>
        /// <param name="strSvrName">切片名称</param>
        /// <param name="strInfo">其他参数.格式: XMin|YMin|XMax|YMax</param>
        /// <param name="strExtPara">操作相关参数-门限值,格式:截断阀最大数,场站上游最大供气阀,场站下游被动最大供气阀</param>
        /// <returns></returns>
        public AccidentForGasResult MidPressForGHGas(string strSvrName, string strInfo, string strExtPara)
        {
            // Same lookup and fault as in MutPntAnlyForGas. An unknown service name becomes a
            // FaultException.
            MapInfo m_mapinfo = SvrTool.GetMapInfo(strSvrName);
            if (m_mapinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient sever = new GisSeverClient();
            //初始化
            sever.InitWebSvr(m_mapinfo.LayersInfo.MapDataSource.DSN, int.Parse(m_mapinfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwLayerData data = new PwLayerData();
            data.dataType = -1;
            //创建调用服务分析类
            PwGHPressOpr pwanlys = new PwGHPressOpr();
            pwanlys.mapName = m_mapinfo.LayersInfo.MapDataSource.Aux2;
            // Only the opName differs from MutPntAnlyForGas: this one asks the server for the
            // medium-pressure station-closing analysis.
            pwanlys.opName = "GVP_IncidentOper.GHGasMidPressOper";
            pwanlys.strInfo = strInfo;
            pwanlys.strExtPara = strExtPara;

            BaseResultInfo Rlt;
            try
            {
                // A transport exception returns null here too, so callers must handle null as well
                // as results that carry an ErrorMsg.
                Rlt = sever.SendRequest(pwanlys);
            }
            catch
            {
                return null;
            }
            if (Rlt.ErrFlag == 1)
            {
                AccidentForGasResult _result = new AccidentForGasResult();
                try
                {
                    Rlt.ResultStr = Encoding.Default.GetString(Rlt.rtnData, 0, Rlt.rtnData.Length);
                    // Unlike MutPntAnlyForGas, this test needs '#' after position 0. A reply that
                    // starts with '#' therefore returns an empty result instead of being parsed.
                    if (Rlt.ResultStr.IndexOf("#") > 0)
                    {
                        string ResultTemp = Rlt.ResultStr;
                        string ResultSelect = string.Empty;
                        // Segment order and cleaning match MutPntAnlyForGas exactly, so the two
                        // parsers must change together if the server format changes.
                        _result.IdentifyResult = GetResultIDs(ResultTemp);
                        ResultSelect = ResultTemp.Substring(ResultTemp.IndexOf('#') + 1);
                        _result.ValveResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.AuxValveResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.StattionResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.AuxStattionResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        string ResultGeom = GetResultIDs(ResultSelect);
                        int PointNum = ResultSelect.IndexOf("#");
                        ResultGeom = ResultGeom.Replace("xmlRltStr","");
                        ResultGeom = ResultGeom.Replace("xyPoints", "");
                        ResultGeom = ResultGeom.Replace("/", "");
                        ResultGeom = ResultGeom.Replace("<", "");
                        ResultGeom = ResultGeom.Replace(">", "");
                        ResultGeom = ResultGeom.Replace("|", ",");
                        if(!string.IsNullOrEmpty(ResultGeom))
                        {
                            Geometry Geom = Filter_Con_Geom.StringToGeom("Polygon", ResultGeom, 1);
                            _result.AreaPolygon = Geom as Polygon;
                        }
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.OffStattionResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.OffUserResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.OffBigUserResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.OffLineResult = GetResultIDs(ResultSelect);
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.OffEffectDev = GetResultIDs(ResultSelect).ToString();
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.EffectBigUserResult = GetResultIDs(ResultSelect).ToString();
                        ResultSelect = ResultSelect.Substring(ResultSelect.IndexOf('#') + 1);
                        _result.EffectUserResult = ResultSelect.ToString();
                    }
                    return _result;
                }
                catch (Exception e)
                {
                    _result.ErrorMsg = e.Message;
                    return _result;
                }
            }
            // A non-success ErrFlag returns a result built from the server's ErrDisc, as in the
            // analysis above.
            return new AccidentForGasResult(Rlt.ErrDisc);
        }
        /// <summary>
        /// 普通要素添加标识点
        /// </summary>
        /// <param name="mapServerName">切片名称</param>
        /// <param name="layerName">要素层名,比如管点:GL_GDS_P,格式通过查询类服务-请求地图信息接口(getMapInfo)PD_LayerInfo节点获得</param>
        /// <param name="fieldName">uid字段</param>
        /// <param name="fieldvalue">uid字段值，可以为空，传入空时,uid字段值由软件自带的算法创建</param>
        /// <param name="dx">位置点的X坐标</param>
        /// <param name="dy">位置点的Y坐标</param>
        /// <returns></returns>		
        public RtnEditCheckPoint _AppendCheckPoint(string mapServerName, string layerName, string fieldName, string fieldvalue, double dx, double dy)
        {
            // The result starts with isSuccess unset. Each exit below sets it explicitly.
            RtnEditCheckPoint rtn = new RtnEditCheckPoint();

            MapInfo m_mapinfo = SvrTool.GetMapInfo(mapServerName);

            if (m_mapinfo == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient sever = new GisSeverClient();

            sever.InitWebSvr(m_mapinfo.LayersInfo.MapDataSource.DSN, int.Parse(m_mapinfo.LayersInfo.MapDataSource.Aux1), "", false);

            // The constructor allocates dPos, so the coordinates assigned below land on a real
            // D_Dot instance.
            PwCheckPointOper oper = new PwCheckPointOper();



            // The opName selects the server's append routine. nOID is left at its default of 0,
            // because only the edit call sends it.
            oper.opName = "GVP_EditOper.G_AppendCheckPoint";


            oper.mapName = m_mapinfo.LayersInfo.MapDataSource.Aux2;

            oper.strLayerName = layerName;

            oper.strFieldName = fieldName;

            oper.strFieldvalue = fieldvalue;
            oper.dPos.x = dx;
            oper.dPos.y = dy;

            BaseResultInfo Rlt;
            // Transport failures and a non-success ErrFlag both end as isSuccess false with no
            // message. Unlike the analysis methods, this never returns null.
            try
            {
                Rlt = sever.SendRequest(oper);
            }
            catch
            {
                rtn.isSuccess = false;
                return rtn;
            }
            if (Rlt.ErrFlag != 1)
            {
                rtn.isSuccess = false;
                return rtn;
            }
            // strRtn is the raw decoded reply and is not parsed here.
            Rlt.ResultStr = Encoding.Default.GetString(Rlt.rtnData, 0, Rlt.rtnData.Length);
            rtn.strRtn = Rlt.ResultStr;
            rtn.isSuccess = true;
            return rtn;
        }

        /// <summary>
        /// 数据编辑-修改
        /// </summary>
        /// <param name="mapServerName">切片名称</param>
        /// <param name="layerName">要素层名,比如管点:GL_GDS_P,格式通过查询类服务-请求地图信息接口(getMapInfo)PD_LayerInfo节点获得</param>
        /// <param name="fieldName">uid字段</param>
        /// <param name="fieldvalue">uid字段值，可以为空，传入空时则为修改文件文件名对应唯一标识的点位</param>
        /// <param name="dx">位置点的X坐标</param>
        /// <param name="dy">位置点的Y坐标</param>
        /// <param name="nOID">空间字段ID;主要用于节点更换位置;(当传入位置点的坐标则节点信息不变问题修复)</param>
        /// <returns></returns>		
        public RtnEditCheckPoint _EditCheckPoint(string mapServerName, string layerName, string fieldName, string fieldvalue, double dx, double dy, long nOID)
        {
            RtnEditCheckPoint rtn = new RtnEditCheckPoint();

            MapInfo m_mapinfo = SvrTool.GetMapInfo(mapServerName);

            if (m_mapinfo == null)
            {
                throw new FaultException("服务不存在");
            }

            GisSeverClient sever = new GisSeverClient();

            sever.InitWebSvr(m_mapinfo.LayersInfo.MapDataSource.DSN, int.Parse(m_mapinfo.LayersInfo.MapDataSource.Aux1), "", false);

            // Built the same way as in _AppendCheckPoint. The opName and nOID are the only
            // differences.
            PwCheckPointOper oper = new PwCheckPointOper();



            oper.opName = "GVP_EditOper.G_EditCheckPoint";


            oper.mapName = m_mapinfo.LayersInfo.MapDataSource.Aux2;

            oper.strLayerName = layerName;

            oper.strFieldName = fieldName;

            oper.strFieldvalue = fieldvalue;
            oper.dPos.x = dx;
            oper.dPos.y = dy;
            // nOID is sent with the edit so the server can identify which spatial record to move
            // when new coordinates are given.
            oper.nOID = nOID;
            BaseResultInfo Rlt;
            try
            {
                Rlt = sever.SendRequest(oper);
            }
            catch
            {
                rtn.isSuccess = false;
                return rtn;
            }
            // As with append, any non-1 ErrFlag is reported only as isSuccess false, and ErrDisc
            // is not passed back.
            if (Rlt.ErrFlag != 1)
            {
                rtn.isSuccess = false;
                return rtn;
            }
            Rlt.ResultStr = Encoding.Default.GetString(Rlt.rtnData, 0, Rlt.rtnData.Length);
            rtn.strRtn = Rlt.ResultStr;
            rtn.isSuccess = true;
            return rtn;
        }

        protected SnapResult MapIdentifyPoint(FILTER_CON filterCon)
        {
            // The condition must be an IDENTIFY filter, compared by the enum member's name string.
            // A null filter fails the same check.
            if (filterCon == null || filterCon.ConType != FILTER_CON.FilterConEnum.IDENTIFY.ToString())
            {
                throw new FaultException("查询条件非法");
            }
            // Only a "Point" geometry type is accepted, which is what the MapPoint cast below
            // relies on.
            if (filterCon.GeomCon.GeometryType != "Point")
            {
                throw new FaultException("点击查询传入参数非法");
            }
            MapInfo m_mapinfo = SvrTool.GetMapInfo(filterCon.ServerName);
            if (m_mapinfo == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient sever = new GisSeverClient();
            //初始化
            sever.InitWebSvr(m_mapinfo.LayersInfo.MapDataSource.DSN, int.Parse(m_mapinfo.LayersInfo.MapDataSource.Aux1), "", false);
            PwPntQueryOpr pquery = new PwPntQueryOpr();
            pquery.mapName = m_mapinfo.LayersInfo.MapDataSource.Aux2;
            pquery.opName = "GVP_QueryOper.PntQuerOpr";
            D_Dot dot = new D_Dot();
            MapPoint geom = filterCon.GeomCon.Geom as MapPoint;
            dot.x = geom.X;
            dot.y = geom.Y;
            pquery.pntDot = dot;
            Envelope env = new Envelope();
            env = filterCon.GeomCon.MapExtent;
            Screen screen = new Screen();
            screen = filterCon.GeomCon.ImageDisplay;
            // dScale is map units per screen pixel, taking the larger of the X and Y ratios. An
            // extent of 1000 by 500 on an 800 by 400 screen gives max(1.25, 1.25) = 1.25.
            double dScale = Math.Max((env.XMax - env.XMin) / screen.Width, (env.YMax - env.YMin) / screen.Height);
            // The server receives the reciprocal, pixels per map unit. In the example above that
            // is 0.8.
            pquery.dScale = 1 / dScale;
            D_Rect rt = new D_Rect();
            // The pixel tolerance times dScale gives the half-width of the search box in map
            // units. With a tolerance of 4 and dScale 1.25, the box is X±5 and Y±5 around the
            // click.
            rt.xmin = geom.X - double.Parse((dScale * filterCon.GeomCon.Tolerance).ToString());
            rt.xmax = geom.X + double.Parse((dScale * filterCon.GeomCon.Tolerance).ToString());
            rt.ymin = geom.Y - double.Parse((dScale * filterCon.GeomCon.Tolerance).ToString());
            rt.ymax = geom.Y + double.Parse((dScale * filterCon.GeomCon.Tolerance).ToString());
            pquery.box = rt;
            // Map info is looked up again by server name, and its layer info turns the layer
            // condition into numeric layer IDs.
            List<int> QueryLayerIds = new List<int>(filterCon.LayerCon.GetLayerIDs(SvrTool.GetMapInfo(filterCon.ServerName).LayersInfo));
            // The IDs are joined with a trailing comma and then trimmed. For example, [3, 5]
            // becomes "3,5," and then "3,5".
            for (int i = 0; i < QueryLayerIds.Count; i++)
            {
                pquery.LayerIDs += QueryLayerIds[i].ToString();
                pquery.LayerIDs += ",";
            }
            if (pquery.LayerIDs.Length > 0)
            {
                pquery.LayerIDs = pquery.LayerIDs.Substring(0, pquery.LayerIDs.Length - 1);
            }
            DataSet ds = new DataSet();
            BaseResultInfo Rlt;
            try
            {
                Rlt = sever.SendRequest(pquery);
            }
            catch
            {
                // Any exception during the request returns null instead of a fault.
                return null;
            }
            string xmlRltStr = "";
            if (Rlt.ErrFlag == 1)
            {
                Rlt.ResultStr = Encoding.Default.GetString(Rlt.rtnData, 0, Rlt.rtnData.Length);
                // The reply is a comma-separated header before the first '#', followed by DataSet
                // XML. If '#' is missing or at position 0, xmlRltStr stays "" and the header check
                // below fails.
                int i = Rlt.ResultStr.IndexOf("#");
                if (i > 0)
                {
                    xmlRltStr = Rlt.ResultStr.Substring(0, i);

                    Rlt.ResultStr = Rlt.ResultStr.Substring(i + 1);
                    Tools.GetDSFromXML(Rlt.ResultStr, out ds);
                }
                List<SnapResultItem> List = new List<SnapResultItem>();
                string[] arrLayers = xmlRltStr.Split(',');
                // The header must have exactly three comma-separated parts. An empty header splits
                // into one part and becomes a FaultException.
                if (arrLayers.Length != 3)
                {
                    throw new FaultException("点击查询返回格式非法");
                }
                SnapResultItem item = new SnapResultItem();
                // The second header part is the hit layer's ID. It picks the feature layer whose
                // name, display field and geometry type fill the item.
                FeatureLayer featureLayer = m_mapinfo.GetFeatureLayerByID(Convert.ToInt32(arrLayers[1]));
                item.layerId = arrLayers[1];
                item.layerName = featureLayer.FeatureName;
                item.displayFieldName = featureLayer.DisplayField;
                item.geometryType = featureLayer.GeometryType;
                // Only the first table is read, and only its first row is used for the display
                // value and geometry, so one SnapResultItem is returned.
                DataTable dt = ds.Tables[0].Copy();
                // The layer's field definitions and systemFields are passed with the table copy
                // when its columns are turned into the item's attribute dictionary.
                item.attributes.Atts = Tools.DataTable2Dictionary(dt.Copy(), featureLayer.Fields, systemFields);
                // Column names in the data set have '$', '&' and '!' replaced by placeholder
                // words. The display field is looked up under its escaped name, and the characters
                // are restored in the value.
                if (dt.Columns.Contains(item.displayFieldName.Replace("$", "华丽的美元符号替换符").Replace("&", "华丽的邮件符号替换符").Replace("!", "华丽的惊叹号替换符")))
                {
                    string _DisplayField = item.displayFieldName.Replace("$", "华丽的美元符号替换符");
                    _DisplayField = _DisplayField.Replace("&", "华丽的邮件符号替换符");
                    _DisplayField = _DisplayField.Replace("!", "华丽的惊叹号替换符");
                    item.value = dt.Rows[0][_DisplayField].ToString().Replace("华丽的美元符号替换符", "$");

                    item.value = item.value.Replace("华丽的邮件符号替换符", "&");
                    item.value = item.value.Replace("华丽的惊叹号替换符", "!");
                }

                // xyPoints holds the feature's coordinates. ';' is turned into ',' before parsing
                // with the layer's geometry type and the click's spatial reference ID.
                if (dt.Columns.Contains("xyPoints"))
                {
                    string xyPoints = dt.Rows[0]["xyPoints"].ToString();
                    xyPoints = xyPoints.Replace(";", ",");
                    if (!string.IsNullOrEmpty(xyPoints))
                    {
                        item.GeomTry = Filter_Con_Geom.StringToGeom(item.geometryType, xyPoints, filterCon.GeomCon.Geom.SpatialReference.ReferenceID);
                    }
                }

                SnapResult res = new SnapResult();
                
                List.Add(item);
                res.results = List.ToArray();
                return res;
            }
            // A non-success ErrFlag returns null, the same as a transport failure.
            return null;
        }

        /// <summary>
        /// These field names are handed to Tools.DataTable2Dictionary along with the layer's own
        /// fields when attributes are built.
        /// </summary>
        string[] systemFields = new[] { "LayerID", "OID", "ElemID", "MediaFlag", "AuxFlag", "CompletedPicFlag" };

        #region 直接操作输入地址,无法对变量进行操作
        /// <summary>
        /// Returns the text before the first '#'. For example, "12,15#rest" gives "12,15". With no
        /// '#', IndexOf is -1 and Substring throws ArgumentOutOfRangeException, which the analysis
        /// parsers catch into ErrorMsg.
        /// </summary>
        private string GetResultIDs(string resultString)
        {
            return resultString.Substring(0, resultString.IndexOf('#'));
        }
        #endregion
        #region 服务端生成文件
        /// <summary>
        /// Replaces any existing file with the given bytes. Every exception is swallowed, so the
        /// caller cannot tell whether the write succeeded.
        /// </summary>
        private void CreateFile(string fname, byte[] recdData)
        {
            try
            {
                //如果文件存在，就先删除
                if (File.Exists(fname))
                {
                    File.Delete(fname);
                }
                // FileShare.ReadWrite lets other handles open the file while it is being written.
                FileStream fss = new FileStream(fname, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                BinaryWriter wr = new BinaryWriter(fss);
                wr.Write(recdData, 0, recdData.Length);
                wr.Close();
                fss.Close();
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
    #region 部件实现
    /// <summary>
    /// 切片图层数据引用
    /// </summary>
    [Serializable]
    public class PwLayerData
    {
        /// <summary>
        /// The dataType, layerid and subLayer fields together identify a layer of a tiled map. The
        /// analysis methods set dataType to -1.
        /// </summary>
        public short dataType;
        public long layerid;
        public long subLayer;
    }
    [Serializable]
    public class PwGHPressOpr : BaseSerialOper
    {
        /// <summary>
        /// Both strings start as "" so that unset parameters go out empty rather than null.
        /// </summary>
        public string strInfo;
        public string strExtPara;
        public PwGHPressOpr()
        {
            strInfo = "";
            strExtPara = "";
        }
    }
    /// <summary>
    /// 点击查询
    /// </summary>
    [Serializable]
    public class PwPntQueryOpr : BaseSerialOper
    {
        /// <summary>
        /// MapIdentifyPoint fills these fields: the click point, a search box sized by tolerance,
        /// comma-joined layer IDs, and dScale, which is pixels per map unit.
        /// </summary>
        public D_Dot pntDot;
        public D_Rect box;
        public string LayerIDs;
        public double dScale;
    }
    /// <summary>
    /// 检查点操作
    /// </summary>
    [Serializable]
    public class PwCheckPointOper : BaseSerialOper
    {
        public string strLayerName;
        public string strFieldName;
        public string strFieldvalue;
        public D_Dot dPos;
        /// <summary>
        /// Left at its default of 0 by _AppendCheckPoint. Only _EditCheckPoint sets it.
        /// </summary>
        public Int64 nOID;	//	空间字段ID;主要用于节点更换位置;(当传入位置点的坐标则节点信息不变问题修复)
        public PwCheckPointOper()
        {
            // dPos is allocated up front so callers can assign dPos.x and dPos.y without creating
            // it first.
            dPos = new D_Dot();
        }
    }
    #endregion
}
