using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Text;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;

namespace Peldavia.MapGISCitySvr.SmallProjectBox
{
    #region 实体类

    /// <summary>
    /// 用户
    /// </summary>
    public class User
    {
        /// <summary>
        /// User carries no DataContract, so the serializer includes all of its public read/write
        /// properties.
        /// </summary>
        public int id { set; get; }
        public string username { set; get; }
        public string password { set; get; }
        public string email { set; get; }
        public string phone { set; get; }
    }

    /// <summary>
    /// 通用返回结果类
    /// </summary>
    [DataContract]
    public class Rnt
    {
        /// <summary>
        /// These defaults apply only to instances built on the server. DataContractSerializer does
        /// not run constructors when it deserializes, so a client-side copy gets its values only
        /// from the message.
        /// </summary>
        public Rnt()
        {
            IsSuccess = false;
            Msg = "";
        }

        /// <summary>
        /// Order fixes the element order on the wire. Changing it changes the serialized layout
        /// that clients see.
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess { set; get; }

        [DataMember(Order = 2)]
        public string Msg { set; get; }
    }

    /// <summary>
    /// 换表信息返回结果类
    /// </summary>
    [DataContract]
    public class MeterChangeHistoryInfoResult
    {
        public MeterChangeHistoryInfoResult()
        {
            IsSuccess = false;
            Msg = "";
            RcdNum = 0;
            // The list starts empty rather than null, so a result with no records serializes as an
            // empty list.
            resultes = new List<MeterChangeHistoryInfo>();
        }

        [DataMember(Order = 1)]
        public bool IsSuccess { set; get; }

        [DataMember(Order = 2)]
        public string Msg { set; get; }

        [DataMember(Order = 3)]
        public int RcdNum { set; get; }

        [DataMember(Order = 4)]
        public List<MeterChangeHistoryInfo> resultes { set; get; }
    }

    /// <summary>
    /// 换表信息
    /// </summary>
    public class MeterChangeHistoryInfo
    {
        /// <summary>
        /// 用户编码
        /// </summary>
        public string userId;

        /// <summary>
        /// 换表原因
        /// </summary>
        public string changeReason;

        /// <summary>
        /// 换表时间
        /// </summary>
        public string changeDate;

        /// <summary>
        /// 水表读数
        /// </summary>
        public string waterDegree;

        /// <summary>
        /// 水表口径
        /// </summary>
        public string waterCaliber;

        /// <summary>
        /// 水表生产厂家
        /// </summary>
        public string waterManufacturers;

        /// <summary>
        /// 水表状态
        /// </summary>
        public string waterState;

        /// <summary>
        /// 新表类型
        /// </summary>
        public string newWaterType;

        /// <summary>
        /// 新水表型号
        /// </summary>
        public string waterModelNumber;

        /// <summary>
        /// 水表编号
        /// </summary>
        public string waterId;

        /// <summary>
        /// 换表操作人
        /// </summary>
        public string changeStaff;

        /// <summary>
        /// 水表厂家编码
        /// </summary>
        public string tag1;

        /// <summary>
        /// 预留字段2
        /// </summary>
        public string tag2;


        /// <summary>
        /// 预留字段3
        /// </summary>
        public string tag3;

        /// <summary>
        /// 水表编号
        /// </summary>
        public string EquipId;

        /// <summary>
        /// 图层名称
        /// </summary>
        public string layerName;
    }

    /// <summary>
    /// 用户树 查询地块结果
    /// </summary>
    [DataContract]
    public class QueryBiotopeResult
    {
        public QueryBiotopeResult()
        {
            IsSuccess = false;
            Msg = "";            
            // An empty list here means no parcel matched, as opposed to a missing member.
            results = new List<BiotopeInfo>();
        }

        [DataMember(Order = 1)]
        public bool IsSuccess { set; get; }

        [DataMember(Order = 2)]
        public string Msg { set; get; }


        [DataMember(Order = 3)]
        public List<BiotopeInfo> results { set; get; }
        
    }

    /// <summary>
    /// 地块信息
    /// </summary>
    [DataContract]
    public class BiotopeInfo
    {
        /// <summary>
        /// BuildingInfos starts empty, so a parcel with no buildings still carries a non-null list.
        /// </summary>
        public BiotopeInfo()
        {
            BuildingInfos = new List<BuildingInfo>();
        }

        /// <summary>
        /// 地块名称
        /// </summary>
        [DataMember(Order=1)]
        public string Name { set; get; }

        /// <summary>
        /// 该地块内的楼栋信息
        /// </summary>
        [DataMember(Order = 2)]
        public List<BuildingInfo> BuildingInfos { set; get; }

        /// <summary>
        /// 几何
        /// </summary>
        [DataMember(Order = 3)]
        public Peldavia.MapGISCitySvr.Lawer.Base.Geometry Geometry { set; get; }

        /// <summary>
        /// 所在的水表信息
        /// </summary>
        [DataMember(Order = 4)]
        public Peldavia.MapGISCitySvr.Lawer.Base.Feature MeterFeatureInfo { set; get; }
    }

    /// <summary>
    /// 楼栋信息
    /// </summary>
    [DataContract]
    public class BuildingInfo
    {
        public BuildingInfo() { }

        /// <summary>
        /// 楼栋名称
        /// </summary>
        [DataMember(Order=1)]
        public string Name { set; get; }

        /// <summary>
        /// 楼栋编码
        /// </summary>
        [DataMember(Order=2)]
        public string BookCode { set; get; }

        /// <summary>
        /// JSON
        /// 楼栋补充详细信息
        /// </summary>
        [DataMember(Order = 3)]
        public string DetailInfo { set; get; }
    }


    /// <summary>
    /// 水表箱工程配置信息
    /// </summary>
    [DataContract]
    public class SelbeTiaConfInfo
    {
        public SelbeTiaConfInfo() { }

        /// <summary>
        /// 与楼栋信息数据库的连接信息字符串。
        /// </summary>
        [DataMember(Order=1)]
        public string ConnStr { set; get; }


        /// <summary>
        /// 楼栋信息表名。
        /// </summary>
        [DataMember(Order=2)]
        public string BuildingInfoTable { set; get; }

        /// <summary>
        /// 图斑信息表名。
        /// </summary>
        [DataMember(Order = 3)]
        public string BiotopeInfoTable { set; get; }


        /// <summary>
        /// 户名信息表名。
        /// </summary>
        [DataMember(Order = 3)]
        public string UserInfoTable { set; get; }

        /// <summary>
        /// 水费表名
        /// </summary>
        [DataMember(Order = 4)]
        public string WaterUseTable { set; get; }

        /// <summary>
        /// 楼栋编码字段名称。
        /// </summary>
        [DataMember(Order=5)]
        public string BookCodeField{ set; get; }

        /// <summary>
        /// 户名编码字段名
        /// </summary>
        [DataMember(Order = 6)]
        public string UserCodeField { set; get; }

        /// <summary>
        /// 楼栋编码字段名
        /// </summary>
        [DataMember(Order = 7)]
        public string BuildingCodeField { set; get; }

        /// <summary>
        /// 楼栋编码在图层中的字段名称，类似：“ENCODE”，“SHAID”。
        /// </summary>
        [DataMember(Order=8)]
        public string BookCodeFieldInGis{ set; get; }

        /// <summary>
        /// 图斑名称所对应在图层中的字段名称。
        /// </summary>
        [DataMember(Order = 9)]
        public string BiotopeNameField { set; get; }
    }

    /// <summary>
    /// 用户信息返回
    /// </summary>
    [DataContract]
    public class GetUserInfoResult
    {
        public GetUserInfoResult()
        {
            IsSuccess = false;
            Msg = "";            
            // Results is a field, yet it is still serialized because it carries DataMember.
            Results = new List<Dictionary<string, string>>();
        }

        [DataMember(Order = 1)]
        public bool IsSuccess { set; get; }

        [DataMember(Order = 2)]
        public string Msg { set; get; }

        [DataMember(Order=3)]
        public List<Dictionary<string,string>> Results;
    }

    /// <summary>
    /// 用水信息返回
    /// </summary>
    [DataContract]
    public class GetWaterInfoResult
    {
        /// <summary>
        /// Unlike GetUserInfoResult, Results is not initialized here and stays null until it is
        /// assigned.
        /// </summary>
        public GetWaterInfoResult()
        {
            IsSuccess = false;
            Msg = "";            
        }

        [DataMember(Order = 1)]
        public bool IsSuccess { set; get; }

        [DataMember(Order = 2)]
        public string Msg { set; get; }


        [DataMember(Order = 3)]
        public List<Dictionary<string,string>> Results;
    }

    public class SpatialReference
    {
        public int wkid { set; get; }
    }

    public class GeometryJson
    {
        /// <summary>
        /// Both members start non-null, so the rings can be appended to directly. The nesting is
        /// rings, then points, then one coordinate list per point; for example,
        /// [[[0,0],[1,0],[1,1],[0,0]]] holds one closed ring.
        /// </summary>
        public GeometryJson()
        {
            spatialReference = new SpatialReference();
            rings = new List<List<List<float>>>();
        }

        public SpatialReference spatialReference
        { set; get; }

        public List<List<List<float>>> rings { set; get; }
    }

    /// <summary>
    /// Being [Serializable], all fields of this type and its subclasses, public or not, are written
    /// by the runtime formatters. Renaming a field changes the serialized form.
    /// </summary>
    [Serializable]
    public class PwLayerData
    {
        /// <summary>
        /// 请求数据类型，与mapgisk9axserver.def中定义一致
        /// </summary>  
        public short dataType;
        /// <summary>
        /// 图层ID     
        /// </summary>
        public long layerid;
        /// <summary>
        /// 子图层ID
        /// </summary>
        public long subLayer;
    };

    [Serializable]
    public class PwQueryLayer : PwLayerData
    {
        //Function:请求数据条件

        /// <summary>
        /// 条件字符串
        /// </summary>
        public string strCondition;
        /// <summary>
        /// 起始记录（输入：默认为0，读取：读取的起始值）
        /// </summary>
        public long nSIndex;
        /// <summary>
        /// 记录数（输入：默认为MAXLONG，读取：实际读取的条数）
        /// </summary>
        public short nRcdNum;
        /// <summary>
        /// 是否将满足条件的全部读出（1-全部读出  2-（默认）只读nSIndex开始的nRcdNum条记录）   
        /// </summary>
        public short bRtnAll;
        /// <summary>
        /// 读取返回类型(1/2)
        /// 用于查询区域记录时，得到的记录集里的空间记录指针
        /// </summary>
        public short nIndex;
        /// <summary>
        /// 扩展参数字符串
        /// </summary>
        public string strExtPara;
        /// <summary>
        /// 扩展整数型参数
        /// </summary>
        public long nExtPara;

        // 给MapGIS提供的扩展服务器使用，用于查询用户自定义的属性数据，用户定制化查询参数
        public string customfields;
    };

    [Serializable]
    public class PwQueryOpr : BaseSerialOper
    {
        /// <summary>
        /// 请求数据的图层数
        /// </summary>
        public long nCount;
        /// <summary>
        /// 请求数据的图层列表
        /// 图层由defquerylayer表示
        /// </summary>
        public PwQueryLayer[] DataLst;
        ///<summary>
        /// 类型:与宏表示的类型相同
        /// </summary>
        public short nQueryType;
        ///<summary>
        /// 区域的类型（NOT_USED, REGION_RECT, REGION_RADIUS, REGION_POLYGON, REGION_CENTERNET, REGION_ATTRFILTER）
        /// </summary>
        public short nGeomType;
        ///<summary>
        /// 半径大小
        /// </summary>
        public double dRad;
        /// <summary>
        /// 多边形区域内的顶点数
        /// </summary>
        public long nPolyLen;
        /// <summary>
        /// 指向多边形地物内的顶点值的指针
        /// </summary>
        public D_Dot[] pPolyXY = new D_Dot[1];
        ///<summary>
        /// 弧段ID
        /// </summary>
        public long nLineID;
        /// <summary>
        /// queryflg查询的对象 （0-记录 1-地物空间数据 2-媒体 3-注记 4-标注  5-gpath  6-图元属性  7-复杂属性(调用新接口)  9-三维地物  10-输出图片（用来进行矢栅打印的图片））
        /// 将查询的方式进行定义，用0/1表示是空间数据的查询还
        /// 是属性数据的查询，其中0/1都是与宏含义一致
        /// </summary>
        public short bSpaceFlg;
        public short bRcdFlg;
        public short bMediaFlg;
        public short bAuxFlg;
        ///<summary>
        /// 是否是图层数据输出，用于解决地图数据输出请求重复的问题
        /// </summary>
        public short bIsExport;
        ///<summary>
        /// 扩展整型数
        /// </summary>
        public long nExtPara;
        ///<summary>
        /// 扩展字符串
        /// </summary>
        public string strExtPara;
        /// <summary>
        /// 外接矩形
        /// </summary>
        public D_Rect rect = new D_Rect();
        /// <summary>
        /// 中心点
        /// </summary>
        public D_Dot center = new D_Dot();

        /// <summary>
        /// The defaults describe a one-layer attribute-record query with a one-vertex polygon.
        /// nCount stays equal to DataLst.Length and nPolyLen to pPolyXY.Length; keep these in step
        /// when replacing either array.
        /// </summary>
        public PwQueryOpr()
        {
            //省缺多边形坐标点
            nPolyLen = 1;
            //请求数据的图层
            pPolyXY[0] = new D_Dot();
            // The single default vertex is filled in, so pPolyXY[0] is never null when the object
            // is serialized.
            pPolyXY[0].x = 0.1;
            pPolyXY[0].y = 0.1;
            //省缺参数初始化为查询定义图层、地物空间数据
            nCount = 1;
            DataLst = new PwQueryLayer[1];
            // The one layer entry is allocated so callers can set its condition and layer ids
            // without creating it themselves.
            DataLst[0] = new PwQueryLayer();
            bSpaceFlg = (short)0;//dataSpatial 的值,记录属性查询,bSpaceFlg默认为0
            bRcdFlg = (short)1;//dataAttribute 的值,属性数据
            //省缺
            bMediaFlg = (short)0;
            bAuxFlg = (short)0;
            bIsExport = (short)0;
            nExtPara = 0;
            strExtPara = string.Empty;
        }
    };

    /// <summary>
    /// 客户端查询数据的方式
    /// </summary>
    public enum QUERY_FLG
    {
        //目前使用
        QUERY_FIRST = 0,
        /// <summary>
        /// QUERY_NEXT takes 1, following QUERY_FIRST.
        /// </summary>
        QUERY_NEXT,
    };


    /// <summary>
    /// 查询类型枚举
    /// </summary>
    public enum QUERY_RTYPE : short
    {
        /// <summary>
        /// The enum's underlying type is short, so these values fit the short query-type fields of
        /// PwQueryOpr.
        /// </summary>
        QUERY_ALL = 0,
        QUERY_RECT,
        QUERY_CIRCLE,
        QUERY_POLYGON = 4,
        /// <summary>
        /// QUERY_LOCLIN takes 5, one past QUERY_POLYGON. The values therefore cannot be combined as
        /// bit flags, and a new member placed after an explicit value continues from that value.
        /// </summary>
        QUERY_LOCLIN,
        QUERY_POINT = 8,
        QUERY_CONTION = 16
    };

    #endregion


    #region SmallProjectBoxREST类

    /// <summary>
    /// 用户关系树服务
    /// 继承微服务基类和SmallProjectBox接口
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class SmallProjectBoxREST : SmallProjectBoxService, ISmallProjectBoxREST
    {
        /// <summary>
        /// Multiple concurrency lets calls overlap on one instance. This class and its base keep no
        /// instance fields, and each call resolves its own plug-in.
        /// </summary>
        public QueryBiotopeResult QueryBiotope(string mapServerName, string geometry, string geometryType, string inSR, string where, string layerName)
        {        
            return _QueryBiotope(mapServerName, geometry, geometryType, inSR, where,layerName);            
        }


        public GetUserInfoResult GetUserInfo(string mapServerName, string bookCode,string buildingCode)
        {
            return _GetUserInfo(mapServerName, bookCode,buildingCode);
        }


        public GetUserInfoResult GetWaterInfo(string mapServerName, string userCode, string startDate, string endDate)
        {
            return _GetWaterInfo(mapServerName,userCode,startDate,endDate);
        }


        public MeterChangeHistoryInfoResult GetMeterChangeHistory(string mapServerName, string Paging, string userId, string waterId, string changeDate, string changeReason, string order)
        {
            return _GetMeterChangeHistory(mapServerName, Paging, userId, waterId, changeDate, changeReason, order);
        }


        /// <summary>
        /// This route always throws NotSupportedException, so every request to it fails.
        /// </summary>
        public User getUserById(string id)
        {
			throw new NotSupportedException();
        }

		

        public User getUserByUsername(string username)
        {
			throw new NotSupportedException();
        }

		

        public List<User> getUserList()
        {
			throw new NotSupportedException();
        }

		

        public void insert(Stream stream)
        {
            // The POST body is read in full as UTF-8 text and parsed as name=value pairs before
            // any field is examined.
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            string body = reader.ReadToEnd();
            NameValueCollection requestParams = Tools.FillFromString(body);
			
            // Absent keys become "". Uri.UnescapeDataString decodes %XX sequences only, so a '+'
            // in the body stays a plus sign and is not read as a space.
            string id = requestParams["id"] != null ? Uri.UnescapeDataString(requestParams["id"].ToString()) : "";
            string username = requestParams["username"] != null ? Uri.UnescapeDataString(requestParams["username"].ToString()) : "";
            string password = requestParams["password"] != null ? Uri.UnescapeDataString(requestParams["password"].ToString()) : "";
            string email = requestParams["email"] != null ? Uri.UnescapeDataString(requestParams["email"].ToString()) : "";
            string phone = requestParams["phone"] != null ? Uri.UnescapeDataString(requestParams["phone"].ToString()) : "";

            User user = new User();
            // A missing id arrives as "", and Convert.ToInt32("") throws FormatException. A
            // non-numeric id also throws FormatException, and a value outside the int range throws
            // OverflowException.
            user.id = Convert.ToInt32(id);
            user.username = username;
            user.password = password;
            user.email = email;
            user.phone = phone;
        }

		

        public void update(Stream stream)
        {
			throw new NotSupportedException();
        }

		

        public void deleteUserById(string id)
        {
			throw new NotSupportedException();
        } 
    }
    #endregion


    #region SmallProjectBoxService类

    /// <summary>
    /// 微服务业务逻辑层
    /// </summary>
    public class SmallProjectBoxService : IServiceLawer, System.IDisposable, System.ServiceModel.Description.IServiceBehavior
    {
        #region 必须的方法

        /// <summary>
        /// 获取类所在DLL的文件路径
        /// </summary>
        /// <returns></returns>
        public string GetDllFullName()
        {
            string assemblyPath = Assembly.GetExecutingAssembly().CodeBase;
            assemblyPath = assemblyPath.Replace("file:///", "");
            return assemblyPath;
        }


    /// <summary>
    /// 获得服务的存储目录
    /// </summary>
    /// <returns></returns>
	public string GetServiceDic()
        {
             string currentDllFileName = Path.GetFileNameWithoutExtension(GetDllFullName());
             // No separator is inserted, so ServicesPath has to end with one for the result to be
             // a subdirectory.
             return EnvironmentTool.ServicesPath + currentDllFileName;
        }
        /// <summary>
        /// 获得程序集存储的完整路径
        /// </summary>
        /// <returns></returns>
        public string GetAssemblyFilePath()
        {
            // For an assembly named SmallProjectBox this yields ConfCenterCityInterface +
            // "\Assembly\SmallProjectBox\Assembly.xml".
            return EnvironmentTool.ConfCenterCityInterface + @"\Assembly\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + "\\Assembly.xml";
        }

        /// <summary>
        /// 获得完整的配置存储路径
        /// </summary>
        /// <returns></returns>
        public string GetConfigDic()
        {
            // The trailing backslash lets callers append a file name directly.
            return EnvironmentTool.ConfCenterCityInterface + @"\Conf\" + Path.GetFileNameWithoutExtension(GetDllFullName()) + @"\";
        }
        /// <summary>
        /// The server name selects the plug-in and is also passed on as a query argument by most of
        /// the operations below.
        /// </summary>
        protected ISmallProjectBoxFactory InstanceSmallProjectBox(string ServerName)
        {
            // The name is lower-cased before validation and plug-in lookup, so "Demo" and "demo"
            // resolve to the same plug-in. A null name throws NullReferenceException here, before
            // the validity check runs.
            ServerName = ServerName.ToLower();
            if (!SvrTool.IsSvrValidate(ServerName))
            {
                // An unknown server name becomes a FaultException, so the client gets a fault
                // rather than a plug-in lookup with a bad key.
                throw new FaultException("服务名" + ServerName + "无效");
            }
            // The plug-in is resolved from the Assembly.xml under the config center, keyed by the
            // "SmallProjectBox" service name and the lower-cased server name. Every public
            // operation goes through this method, so an invalid server name fails before any query
            // runs.
            return AssemblyTool.IPlugInstance<ISmallProjectBoxFactory>(GetAssemblyFilePath(), "SmallProjectBox", ServerName);
        }

        /// <summary>
        /// Adds custom binding extension parameters that enable services to participate in operation.
        /// </summary>
        /// <param name="serviceDescription">The service description.</param>
        /// <param name="serviceHostBase">The service host that is currently being constructed.</param>
        /// <param name="endpoints">The service endpoints.</param>
        /// <param name="bindingParameters">Custom objects to which any service binding required for correct operation have access.</param>
        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Provides the ability to inspect the service host and the service description to confirm that the service can run successfully.
        /// </summary>
        /// <param name="serviceDescription">The service description.</param>
        /// <param name="serviceHostBase">The service host that is currently being constructed.</param>
        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        /// <summary>
        /// Provides the ability to change run-time property values or insert custom extension objects such as error handlers, message or parameter interceptors, security extensions, and other custom extension objects.
        /// </summary>
        /// <param name="serviceDescription">The service description.</param>
        /// <param name="serviceHostBase">The service host that is currently being constructed.</param>
        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // One handler instance is shared by every channel dispatcher, so faults from all
            // endpoints of the host pass through the same object.
            IErrorHandler faultHandler = new FaultErrorHandler();
            foreach (ChannelDispatcherBase dispatcher in serviceHostBase.ChannelDispatchers)
            {
                // The cast throws InvalidCastException if the host ever holds a dispatcher that is
                // not a ChannelDispatcher.
                ChannelDispatcher cd = (ChannelDispatcher)dispatcher;
                cd.ErrorHandlers.Add(faultHandler);
            }
        }

        /// <summary>
        /// 销毁
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        public QueryBiotopeResult _QueryBiotope(string mapServerName,  string geometry, string geometryType, string inSR, string where,string layerName)
        {
            return InstanceSmallProjectBox(mapServerName).QueryBiotope( mapServerName, geometry, geometryType, inSR, where,layerName);
        }



        public GetUserInfoResult _GetUserInfo(string mapServerName, string bookCode,string buildingCode)
        {
            return InstanceSmallProjectBox(mapServerName).GetUserInfo(mapServerName, bookCode,buildingCode);
        }



        public GetUserInfoResult _GetWaterInfo(string mapServerName,  string userCode, string startDate, string endDate)
        {
            return InstanceSmallProjectBox(mapServerName).GetWaterInfo(mapServerName, userCode, startDate, endDate);
        }

        public MeterChangeHistoryInfoResult _GetMeterChangeHistory(string mapServerName,string Paging, string userId, string waterId, string changeDate, string changeReason,string order)
        {
            // Here mapServerName only selects the plug-in. Unlike the other operations, it is not
            // passed on to the plug-in call.
            return InstanceSmallProjectBox(mapServerName).GetMeterChangeHistory( Paging, userId, waterId, changeDate, changeReason,order);
        }
    }
    #endregion
}
