/*
 * Plugin service that runs virtual water meter operations on the GIS server. VirtualmeterOperator
 * looks up the named map service and connects a GisSeverClient to its data source. It packs the
 * request into a PwVirtualMeterOper, with a point and a tolerance rectangle derived from the
 * client's map extent and screen size, and sends it. A successful reply's bytes are decoded into a
 * '#'-separated string, which FillResult turns into a VirtualmeterResult by operation type; for
 * type 5 it hands one segment to getResultFromDataSet to build features from the returned rows.
 * Send failures and error replies give null, and parse failures leave a partly filled result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.ServiceModel;
using Peldavia.MapGISCitySvr.Virtualmeter;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// Its only instance state is the systemFields array, so a clone made through ICloneable shares
    /// that array.
    /// </summary>
    public class Virtualmeter : Peldavia.MapGISCitySvr.Virtualmeter.IVirtualmeterFactory, Peldavia.MapGISCitySvr.Lawer.Base.IServiceFactory, ICloneable
    {
        /// <summary>
        /// 加载标识码
        /// curTemp.GetType().GetMethod("_GetLoadCode").Invoke(curTemp, null); 反射出拿到的接口标识。
        /// 如果返回空或者NUll 就是默认有的要重写。如果没有就不执行。
        //  保证加载的标识码不一样。如果一样那么后加载的程序标识码就会相应掉先加载的。要保证一样，在前端调用的时候，步骤加1
        /// 通过反射调用插件里面类的名称重复。一个插件这个方法只能返回 一个标识码，要加载新的步服务类型，那么这个标识码也应该要改变。
        /// </summary>
        /// <returns></returns>
        public string _GetLoadCode()
        {
            // Fixed string, so every instance of this class reports the same load code.
            return "MapGISBreakSurface";  //监控类的服务统一
        }
        /// <summary>
        /// 虚拟水表操作
        /// </summary>
        /// <param name="type">0:定位，1：添加，2：修改，3：删除，4:计算漏损率，5：查找</param>
        public VirtualmeterResult VirtualmeterOperator(string mapServerName,string type, string geometryType, string geometry, string oid, string region, int inSR, string no, string position, string user, string total, string lose, string loserate, string remark,string watermeters,string imageDisplay,string mapExtent,int tolerance)
        {
            #region 访问校验

            // An unknown service name throws a FaultException before any connection is made.
            MapInfo map =Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(mapServerName);
            if (map == null)
            {
                throw new FaultException("服务不存在");
            }
            GisSeverClient virtualmeterClient = new GisSeverClient();
            // The data source's Aux1 must parse as an integer or int.Parse throws here; Aux2 is
            // used below as the map name sent with the request.
            virtualmeterClient.InitWebSvr(map.LayersInfo.MapDataSource.DSN, int.Parse(map.LayersInfo.MapDataSource.Aux1), "", false);
            // The geometry string is required for every operation type, though only types 0 and 1
            // parse it below.
            if (string.IsNullOrEmpty(geometry))
            { throw new FaultException(""); }
            
            #endregion
            PwVirtualMeterOper pVirtualmeterOper = new PwVirtualMeterOper();
            pVirtualmeterOper.mapName = map.LayersInfo.MapDataSource.Aux2;
            // opName selects the server-side operation, and OperType inside the request picks
            // which action it performs.
            pVirtualmeterOper.opName = "GVP_VirtualMeter.Oper";

            Lawer.Base.Geometry geom = null;
            // Only locate and add use a location, and the geometry must be a point because its X
            // and Y are read through an as-cast to MapPoint. For other types pntDot keeps the
            // object created by the PwVirtualMeterOper constructor.
            if (type == "0" || type == "1")
            {
                geom = Filter_Con_Geom.StringToGeom(geometryType, geometry, inSR);
                pVirtualmeterOper.pntDot.x = (geom as MapPoint).X;
                pVirtualmeterOper.pntDot.y = (geom as MapPoint).Y;
            }
            pVirtualmeterOper.OperType = type;
            pVirtualmeterOper.OID = oid;
            pVirtualmeterOper.NO = no;
            pVirtualmeterOper.Region = region;
            pVirtualmeterOper.Position = position;
            pVirtualmeterOper.User = user;
            pVirtualmeterOper.Total = total;
            pVirtualmeterOper.Lose = lose;
            pVirtualmeterOper.LoseRate = loserate;
            pVirtualmeterOper.Remark = remark;
            pVirtualmeterOper.Watermeters = watermeters;

            Envelope fullEnv = new Envelope();
            // mapExtent is expected as xmin,ymin,xmax,ymax; entries after the fourth are ignored,
            // and with fewer than four the Envelope keeps its defaults.
            if (!string.IsNullOrEmpty(mapExtent))
            {
                string[] arrayEnv = mapExtent.Split(',');
                if (arrayEnv.Length >= 4)
                {
                    fullEnv.XMin = double.Parse(arrayEnv[0]);
                    fullEnv.YMin = double.Parse(arrayEnv[1]);
                    fullEnv.XMax = double.Parse(arrayEnv[2]);
                    fullEnv.YMax = double.Parse(arrayEnv[3]);
                }
            }

           Screen screen = new Screen();
            // imageDisplay is width,height in pixels, parsed the same way as the extent.
            if (!string.IsNullOrEmpty(imageDisplay))
            {
                string[] arrayScreen = imageDisplay.Split(',');
                if (arrayScreen.Length >= 2)
                {
                    screen.Width = int.Parse(arrayScreen[0]);
                    screen.Height =int.Parse(arrayScreen[1]);
                }
            }
            // Map units per pixel, taking the coarser of the two axes. Example: extent
            // 0,0,2000,500 on a 1000x500 screen gives max(2, 1) = 2, and a tolerance of 5 pixels
            // gives a half-width of 10.
            double Scale = Math.Max((fullEnv.XMax - fullEnv.XMin) / screen.Width, (fullEnv.YMax - fullEnv.YMin) / screen.Height);
            D_Rect dRect = new D_Rect();
            // Square search rectangle centered on pntDot; with the numbers above and a point at
            // (100, 50) it spans x 90..110 and y 40..60.
            dRect.xmin = pVirtualmeterOper.pntDot.x - double.Parse((Scale * tolerance).ToString());
            dRect.xmax = pVirtualmeterOper.pntDot.x + double.Parse((Scale * tolerance).ToString());
            dRect.ymin = pVirtualmeterOper.pntDot.y - double.Parse((Scale * tolerance).ToString());
            dRect.ymax = pVirtualmeterOper.pntDot.y + double.Parse((Scale * tolerance).ToString());
            pVirtualmeterOper.dRect = dRect;

            DataSet ds = new DataSet();
            BaseResultInfo pResultInfo;
            try
            {
                // Any exception from the send is caught and the method returns null, the same as
                // for a reply whose ErrFlag is not 1.
                pResultInfo = virtualmeterClient.SendRequest(pVirtualmeterOper);
            }
            catch(Exception er)
            {
                return null;
            }
            VirtualmeterResult result = new VirtualmeterResult();
            if (pResultInfo.ErrFlag == 1)
			{
                // ErrFlag 1 marks success. The raw bytes are decoded with the platform default
                // encoding and stored back on the reply before parsing.
                pResultInfo.ResultStr = System.Text.Encoding.Default.GetString(pResultInfo.rtnData, 0, pResultInfo.rtnData.Length);
                FillResult(pResultInfo.ResultStr,type, out result,mapServerName,inSR);
                return result;
            }
            else
                return null;
        }
        #region 填充虚拟水表操作结果
        /// <summary>
        /// 根据K9返回的结果字符串填充虚拟水表操作结果
        /// </summary>
        /// <param name="resultstr"></param> K9返回的结果字符串
        public void FillResult(string resultstr,string type, out VirtualmeterResult result,string mapServerName,int inSR)
        {
            // The result is created first, so the out parameter is assigned even if parsing
            // throws.
            result = new VirtualmeterResult();
            // The whole parse sits in one try whose catch swallows every exception, so a short or
            // malformed reply yields a result holding only the fields set before the failure.
            try
            {
                result.rectype = type;
                // Each type reads its own segment of the '#'-split reply: types 0 to 3 read
                // segments 0 to 3, type 4 reads 5 and 6, and type 5 reads 4. For example, type 2
                // with reply "x#y#true" sets IsEdited to true. An unknown type leaves everything
                // except rectype at its defaults.
                string[] tempstr = resultstr.Split('#');
                switch (type)
                { 
                    case "0":
                        result.IsPipe = Convert.ToBoolean(tempstr[0]);
                        result.IsAdded = false;
                        result.IsEdited = false;
                        result.IsDeleted = false;
                        result.Lose = 0;
                        result.LoseRate = 0;
                        result.VirtualWaterMeters = null;                     
                        break;
                    case "1":
                        result.IsPipe = false;
                        result.IsAdded = Convert.ToBoolean(tempstr[1]);
                        result.IsEdited = false;
                        result.IsDeleted = false;
                        result.Lose = 0;
                        result.LoseRate = 0;
                        result.VirtualWaterMeters = null;
                        break;
                    case "2":
                        result.IsPipe = false;
                        result.IsAdded = false;
                        result.IsEdited = Convert.ToBoolean(tempstr[2]);
                        result.IsDeleted = false;
                        result.Lose = 0;
                        result.LoseRate = 0;
                        result.VirtualWaterMeters = null;
                        break;
                    case "3":
                        result.IsPipe = false;
                        result.IsAdded = false;
                        result.IsEdited = false;
                        result.IsDeleted = Convert.ToBoolean(tempstr[3]);
                        result.Lose = 0;
                        result.LoseRate = 0;
                        result.VirtualWaterMeters = null;
                        break;
                    case "4":
                        result.IsPipe = false;
                        result.IsAdded = false;
                        result.IsEdited = false;
                        result.IsDeleted = false;
                        // Loss and loss rate are rounded to three decimals, so 12.34567 becomes
                        // 12.346.
                        result.Lose =Math.Round(Convert.ToDouble(tempstr[5]),3);
                        result.LoseRate = Math.Round(Convert.ToDouble(tempstr[6]),3);
                        result.VirtualWaterMeters = null;
                        break;
                    case "5":
                        result.IsPipe = false;
                        result.IsAdded = false;
                        result.IsEdited = false;
                        result.IsDeleted = false;
                        result.Lose = 0;
                        result.LoseRate = 0;
                        // The '#' is put back on the segment before getDSFromResult parses it into
                        // a DataSet. Layer 0 and num "2" make each row's 管辖区域 value parse as a
                        // polygon.
                        result.VirtualWaterMeters = getResultFromDataSet(Peldavia.MapGISCitySvr.Lawer.Base.Tools.getDSFromResult(tempstr[4] + "#"),mapServerName,GeometryTypeEnum.Point.ToString(),"0",inSR,"2");
                        break;
                }               
            }
            catch
            {  
            }
        }

        #endregion

        #region 实现ICloneable（克隆）接口
        public object Clone()
        {
            // Shallow copy: the clone shares the systemFields array with the original.
            return MemberwiseClone();
        }
        #endregion

        /// <summary>
        /// Column names passed to DataTable2Dictionary as system fields when each feature's
        /// attributes are built.
        /// </summary>
        private string[] systemFields = new string[5] { "LayerID", "OID", "ElemID", "MediaFlag", "AuxFlag" };  //系统字段
        /// <summary>
        /// 从DataSet中查询要素
        /// </summary>
        /// <param name="ds"></param>查询的结果集
        /// <param name="serverName"></param>服务层名称
        /// <param name="geomType"></param>查询出来的要素类型
        /// <param name="layerId"></param>要素层ID
        /// <param name="num"></param>当圆形的时候传1，当让其他的形状时候传2
        private FindResult getResultFromDataSet(DataSet ds, string serverName, string geomType, string layerId, int inSR,string num)
        {
            FindResult myResult = new FindResult();
            // A null or table-less DataSet returns the new FindResult without counts, layer data
            // or features filled in.
            if (ds != null && ds.Tables.Count > 0)
            {
                MapInfo mymapInfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(serverName);
                //目标图层ID
                int myLayerId = Convert.ToInt32(layerId);
                myResult.totalRcdNum = (long)ds.Tables[0].Rows.Count;
                // Display field and spatial reference come from the layer named by layerId, while
                // each row's attributes use the fields of the layer in that row's LayerID column.
                myResult.displayFieldName = mymapInfo.GetFeatureLayerByID(myLayerId).DisplayField;
                // num "1" gives Point and "2" gives Polygon; any other value leaves geometryType
                // at its default, and that value still goes to StringToGeom.
                switch (num)
                {
                    case "1":
                        myResult.geometryType = "Point";
                        break;
                    case "2":
                        myResult.geometryType = "Polygon";
                        break;
                }
                myResult.spatialRef = mymapInfo.GetFeatureLayerByID(myLayerId).Spatialreference;

                List<Peldavia.MapGISCitySvr.Lawer.Base.Feature> features = new List<Peldavia.MapGISCitySvr.Lawer.Base.Feature>();
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Cloning the table copies only its schema, so importing one row gives a
                    // one-row table per feature for DataTable2Dictionary.
                    DataTable tableRow = ds.Tables[0].Clone();
                    Peldavia.MapGISCitySvr.Lawer.Base.Feature feature = new Peldavia.MapGISCitySvr.Lawer.Base.Feature();
                    tableRow.ImportRow(ds.Tables[0].Rows[i]);
                    feature.Attributes.Atts = Peldavia.MapGISCitySvr.Lawer.Base.Tools.DataTable2Dictionary(tableRow.Copy(), mymapInfo.GetFeatureLayerByID(System.Convert.ToInt32(ds.Tables[0].Rows[i]["LayerID"].ToString())).Fields, systemFields);
                    // The 管辖区域 column holds the geometry text, so it is removed from the
                    // attributes and parsed separately below.
                    feature.attributes.Atts.Remove("管辖区域");
                    if (tableRow.Columns.Contains("管辖区域"))
                    {
                        string _stringGemo = ds.Tables[0].Rows[i]["管辖区域"].ToString();
                        // Semicolons in the stored text become commas before StringToGeom parses
                        // it; an empty value leaves GeomTry unassigned.
                        _stringGemo = _stringGemo.Replace(";", ",");
                        if (!string.IsNullOrEmpty(_stringGemo))
                        {
                            feature.GeomTry = Filter_Con_Geom.StringToGeom(myResult.geometryType, _stringGemo, inSR);
                        }
                    }
                    else
                    {
                        feature.GeomTry = null;
                    }
                    features.Add(feature);
                }
                myResult.Features = features.ToArray();
            }
            return myResult;
        }
    }
}
