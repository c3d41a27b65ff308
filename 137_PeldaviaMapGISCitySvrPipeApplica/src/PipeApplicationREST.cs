/*
 * Exposes water-situation operations as a WCF REST service and defines the data contracts it
 * returns. For each GET operation on IPipeApplicationREST, WCF binds query-string values to
 * parameters, and PipeApplicationREST hands them unchanged to the underscore methods of its
 * PipeApplicationService base. The two POST operations first split a form-style body into named
 * fields, percent-decode them and then forward them. The base methods pass the work to an
 * IPipeApplicationFactory implementation, whose contract is declared at the end. The Rnt-based
 * result classes carry a success flag and a message back, and their constructors pre-fill every
 * nested object and list, so a freshly built result holds no null collection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel.Description;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer;

namespace Peldavia.MapGISCitySvr.PipeApplication
{
    #region 接口
    /// <summary>
    /// 管线综合应用分辨实体接口
    /// </summary>
    [ServiceContract]
    public interface IPipeApplicationREST
    {
        /// <summary>
        /// 通过水情ID得到实体
        /// </summary>
        /// <param name="IDList"></param>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Enable )]
        GetWaterInfoResult GetWaterInfo(string IDList, string StartSTime, string StartETime, string EndSTime, string EndETime, Boolean IsOnlyCur);
        /// <summary>
        /// 上报水情
        /// </summary>
        /// <param name="f"></param>
        /// <param name="stream"></param>
        [OperationContract]
        [WebInvoke(UriTemplate = "InsertWaterInfo?f={f}")]//注意是和WebMethod不同的WebInvoke
        [CityOperationInterceptor(InterceptionType.Enable)]
        InsertWaterInfoResult InsertWaterInfoPost(string f, Stream stream);
        /// <summary>
        /// 修改水情信息
        /// </summary>
        /// <param name="f"></param>
        /// <param name="stream"></param>
        /// <returns></returns>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateWaterInfo?f={f}")]//注意是和WebMethod不同的WebInvoke
        [CityOperationInterceptor(InterceptionType.Enable)]
        UpdateWaterInfoResult UpdateWaterInfoPost(string f, Stream stream);
        /// <summary>
        /// 删除水情信息
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Enable)]
        Rnt DeleteWaterInfo(string IDList);
        /// <summary>
        /// 查询用户信息
        /// </summary>
        /// <param name="IDList"></param>
        /// <param name="LoginName"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Enable)]
        GetUsersResult GetUsersInfo(string IDList, string LoginName = "");
        /// <summary>
        /// 测试导出表单数据格式
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Enable)]
        DataTable GetExportForm(string id);
        /// <summary>
        /// 导出水情信息
        /// </summary>
        /// <param name="STime"></param>
        /// <param name="ETime"></param>
        /// <param name="IsOnlyCur"></param>
        /// <returns></returns>
        [OperationContract]
        [WebGet]
        [CityOperationInterceptor(InterceptionType.Enable)]
        string ExportWaterInfo(string STime, string ETime, Boolean IsOnlyCur);
    }
    #endregion
    #region 
    /// <summary>
    /// Allowed lets the service run whether or not ASP.NET compatibility mode is on.
    /// ConcurrencyMode.Multiple lets WCF dispatch several calls into one instance at once. Neither
    /// this class nor its base keeps any per-instance field, so the calls share no state here.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple )]
    public class PipeApplicationREST : PipeApplicationService, IPipeApplicationREST
    {
        /// <summary>
        /// Query-string values arrive as WCF decoded them. A parameter absent from the URL arrives
        /// as null, or as false for IsOnlyCur, and nothing is checked before the factory sees it.
        /// </summary>
        public GetWaterInfoResult GetWaterInfo(string IDList, string StartSTime, string StartETime, string EndSTime, string EndETime, Boolean IsOnlyCur)
        {
              return _GetWaterInfo(IDList, StartSTime, StartETime, EndSTime, EndETime, IsOnlyCur);
        }
        /// <summary>
        /// IDList is forwarded as one string, and any splitting into separate IDs happens further
        /// down.
        /// </summary>
        public Rnt DeleteWaterInfo(string IDList)
        {
            return _DeleteWaterInfo(IDList );
        }
        /// <summary>
        /// The C# default of "" applies only to direct in-process callers. A REST request without
        /// LoginName in the query string still binds it to null.
        /// </summary>
        public GetUsersResult GetUsersInfo(string IDList, string LoginName = "")
        {
            return _GetUsersInfo(IDList, LoginName  );
        }
        /// <summary>
        /// The factory's DataTable is returned as is, so its columns define the shape of the
        /// serialized reply.
        /// </summary>
        public DataTable GetExportForm(string id)
        {
            return _GetExportForm(id );
        }
        /// <summary>
        /// Returns whatever string the factory builds for the STime to ETime range, with IsOnlyCur
        /// passed through.
        /// </summary>
        public string ExportWaterInfo(string STime, string ETime, Boolean IsOnlyCur)
        {
            return _ExportWaterInfo(STime, ETime, IsOnlyCur );
        }
        /// <summary>
        /// Reads the whole POST body, turns it into name/value pairs and percent-decodes the eight
        /// fields a new report needs. It then passes them to _InsertWaterInfo. The f value is bound
        /// from the query string by the UriTemplate.
        /// </summary>
        public InsertWaterInfoResult InsertWaterInfoPost(string f, Stream stream)
        {
            // The body bytes become text with Encoding.Default, the process's default code page.
            // Percent-escaped characters are still plain ASCII at this stage and are decoded per
            // field below.
            StreamReader sr = new StreamReader(stream, Encoding.Default);
            // ReadToEnd consumes the entire body in one go. The resulting collection is then read
            // by the exact field names used on the following lines.
            System.Collections.Specialized.NameValueCollection _nvc = Tools.FillFromString(sr.ReadToEnd());
            // Every field is required. A name absent from the collection gives null, and the
            // ToString call then throws, so a body missing any one of the eight names fails the
            // request. UnescapeDataString turns %XX escapes back into characters, e.g. "a%20b"
            // becomes "a b", but leaves a '+' as a plus sign.
            string SubmiterID = Uri.UnescapeDataString(_nvc["SubmiterID"].ToString());
            string PlanSTime = Uri.UnescapeDataString(_nvc["PlanSTime"].ToString());
            // The body field EndTime goes into the EndTime argument of _InsertWaterInfo, which is
            // passed on to the factory under the same name.
            string EndTime = Uri.UnescapeDataString(_nvc["EndTime"].ToString());
            string Comments = Uri.UnescapeDataString(_nvc["Comments"].ToString());
            string Maintainer = Uri.UnescapeDataString(_nvc["Maintainer"].ToString());
            string AreaName = Uri.UnescapeDataString(_nvc["AreaName"].ToString());
            string AreaRange = Uri.UnescapeDataString(_nvc["AreaRange"].ToString());
            string AreaType = Uri.UnescapeDataString(_nvc["AreaType"].ToString());
            // Every argument is a positional string, so the order here must match _InsertWaterInfo
            // exactly. Nothing is parsed or validated at this layer.
            return _InsertWaterInfo(SubmiterID, PlanSTime, EndTime, Comments, Maintainer, AreaName, AreaRange, AreaType);
        }
        /// <summary>
        /// Handles the body the same way as InsertWaterInfoPost, but reads thirteen fields, ending
        /// with ID and AreaID. The same rule holds: a missing name makes the request throw.
        /// </summary>
        public UpdateWaterInfoResult UpdateWaterInfoPost(string f, Stream stream)
        {
            StreamReader sr = new StreamReader(stream, Encoding.Default);
            System.Collections.Specialized.NameValueCollection _nvc = Tools.FillFromString(sr.ReadToEnd());
            string SubmiterID = Uri.UnescapeDataString(_nvc["SubmiterID"].ToString());
            string PlanSTime = Uri.UnescapeDataString(_nvc["PlanSTime"].ToString());
            string PlanETime = Uri.UnescapeDataString(_nvc["PlanETime"].ToString());
            string Comments = Uri.UnescapeDataString(_nvc["Comments"].ToString());
            string Maintainer = Uri.UnescapeDataString(_nvc["Maintainer"].ToString());
            string AreaName = Uri.UnescapeDataString(_nvc["AreaName"].ToString());
            string AreaRange = Uri.UnescapeDataString(_nvc["AreaRange"].ToString());
            string AreaType = Uri.UnescapeDataString(_nvc["AreaType"].ToString());
            // SubmitTime, STime and ETime stay as text. Their format is whatever the factory
            // accepts, since no date conversion happens here.
            string SubmitTime = Uri.UnescapeDataString(_nvc["SubmitTime"].ToString());
            string STime = Uri.UnescapeDataString(_nvc["STime"].ToString());
            string ETime = Uri.UnescapeDataString(_nvc["ETime"].ToString());
            string ID = Uri.UnescapeDataString(_nvc["ID"].ToString());
            string AreaID = Uri.UnescapeDataString(_nvc["AreaID"].ToString());
            // Because all thirteen values are strings, swapping two of them in this call or in the
            // _UpdateWaterInfo signature still compiles and silently exchanges fields.
            return _UpdateWaterInfo(SubmiterID, PlanSTime, PlanETime, Comments, Maintainer, AreaName, AreaRange, AreaType, SubmitTime, STime, ETime, ID, AreaID);
        }
    }
    #endregion

    #region 管线综合应用相关实体

    /// <summary>
    /// 公共返回内容（DataContractAttribute）
    /// </summary>
    [DataContract]
    public class Rnt
    {
        /// <summary>
        /// A new Rnt reports failure with an empty message. A reply therefore counts as successful
        /// only if the code building it sets IsSuccess to true.
        /// </summary>
        public Rnt()
        {
            IsSuccess = false;
            Msg = "";
        }
        /// <summary>
        /// Order fixes the element order in the serialized reply, with IsSuccess written first and
        /// Msg second.
        /// </summary>
        [DataMember(Order = 1)]
        public Boolean IsSuccess { get; set; }
        [DataMember(Order = 2)]
        public String Msg { get; set; }
    }
    /// <summary>
    /// 插入实体后的返回实体类（带ID）
    /// </summary>
    [DataContract]
    public class InsertRnt
    {
        /// <summary>
        /// Has the same failure-by-default shape as Rnt, plus an ID that starts empty.
        /// </summary>
        public InsertRnt()
        {
            IsSuccess = false;
            Msg = "";
            ID = "";
        }
        [DataMember(Order = 1)]
        public Boolean IsSuccess { get; set; }
        [DataMember(Order = 2)]
        public String Msg { get; set; }
        /// <summary>
        /// ID is text, and an instance where it was never set serializes it as an empty string
        /// rather than null.
        /// </summary>
        [DataMember(Order = 3)]
        public String ID { get; set; }
    }
    /// <summary>
    /// 用户基本信息
    /// </summary>
    [DataContract]
    public class SimpleUserInfo
    {
        /// <summary>
        /// A default user carries UserID -1 and an empty name.
        /// </summary>
        public SimpleUserInfo() {
            UserID = -1;
            UserName = "";
        }
        /// <summary>
        /// Copies both values exactly as given, without any check.
        /// </summary>
        public SimpleUserInfo(int userID, string userName)
        {
            UserID = userID;
            UserName = userName;
        }
        [DataMember(Order = 1)]
        public int UserID { get; set; }
        [DataMember(Order = 2)]
        public string UserName { get; set; }
    }
    /// <summary>
    /// 水情区域
    /// </summary>
    [DataContract]
    public class WaterAreaBase
    {
        /// <summary>
        /// All five fields start as empty strings rather than null, so a default area serializes
        /// with empty values.
        /// </summary>
        public WaterAreaBase() {
            ID = "";
            AreaName = "";
            AreaRange = "";
            IsExit = "";
            AreaType = "";
        }
        /// <summary>
        /// Arguments are assigned in signature order: id, name, range, IsExit text, type.
        /// </summary>
        public WaterAreaBase(string id, string areaname, string arearange, string isexit, string areatype)
        {
            ID = id;
            AreaName = areaname;
            AreaRange = arearange;
            IsExit = isexit;
            AreaType = areatype;
        }
        [DataMember(Order = 1)]
        public string ID { get; set; }
        [DataMember(Order = 2)]
        public string AreaName { get; set; }
        [DataMember(Order = 3)]
        public string AreaRange { get; set; }
        /// <summary>
        /// IsExit is a string, not a bool, so its values are whatever text the factory stores.
        /// </summary>
        [DataMember(Order = 4)]
        public string IsExit { get; set; }
        [DataMember(Order = 5)]
        public string AreaType { get; set; }
    }
    /// <summary>
    /// 水情信息
    /// </summary>
    [DataContract]
    public class WaterInfoBase
    {
        /// <summary>
        /// Sets every text field to an empty string except SubmiterName, which stays null until the
        /// code filling the object assigns it.
        /// </summary>
        public WaterInfoBase() {
            AreaID = "";
            SubmiterID = "";
            SubmitTime = "";
            TimeLength = "";
            PlanStartTime = "";
            Comments = "";
            Maintainer = "";
            EndTime = "";
            PlanEndTime = "";
            AreaName = "";
            AreaRange = "";
            AreaType = "";
            ID = "";
        }
        /// <summary>
        /// All times and durations in this contract are strings, so the serialization layer does no
        /// date parsing or time-zone handling.
        /// </summary>
        [DataMember(Order = 1)]
        public string AreaID { get; set; }
        [DataMember(Order = 2)]
        public string SubmiterID { get; set; }
        [DataMember(Order = 3)]
        public string SubmitTime { get; set; }
        [DataMember(Order = 4)]
        public string TimeLength { get; set; }
        [DataMember(Order = 5)]
        public string PlanStartTime { get; set; }
        [DataMember(Order = 6)]
        public string Comments { get; set; }
        [DataMember(Order = 7)]
        public string Maintainer { get; set; }
        [DataMember(Order = 8)]
        public string EndTime { get; set; }
        [DataMember(Order = 9)]
        public string PlanEndTime { get; set; }
        [DataMember(Order = 10)]
        public string AreaName { get; set; }
        [DataMember(Order = 11)]
        public string AreaRange { get; set; }
        [DataMember(Order = 12)]
        public string AreaType { get; set; }
        [DataMember(Order = 12)]
        public string ID { get; set; }
        [DataMember(Order = 13)]
        public string SubmiterName { get; set; }
    }
    /// <summary>
    /// 返回查询结果
    /// </summary>
    [DataContract]
    public class GetWaterInfoResult
    {
        /// <summary>
        /// Starts with a failing Rnt and an empty, non-null list. A reply with no matches therefore
        /// serializes an empty array rather than null.
        /// </summary>
        public GetWaterInfoResult() {
            rntinfo = new Rnt();
            waterInfos = new List<WaterInfoBase>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<WaterInfoBase> waterInfos { get; set; }
    }
    /// <summary>
    /// 返回插入结果
    /// </summary>
    [DataContract]
    public class InsertWaterInfoResult
    {
        /// <summary>
        /// Pre-fills both members. waterInfo gets WaterInfoBase's defaults, so its text fields are
        /// empty and SubmiterName is null.
        /// </summary>
        public InsertWaterInfoResult()
        {
            rntinfo = new Rnt();
            waterInfo = new WaterInfoBase();
        }
        [DataMember(Order=1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public WaterInfoBase waterInfo { get; set; }
    }
    /// <summary>
    /// 返回更新结果
    /// </summary>
    [DataContract]
    public class UpdateWaterInfoResult
    {
        /// <summary>
        /// Built the same way as InsertWaterInfoResult: a failing Rnt plus a default WaterInfoBase.
        /// </summary>
        public UpdateWaterInfoResult()
        {
            rntinfo = new Rnt();
            waterInfo = new WaterInfoBase();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public WaterInfoBase waterInfo { get; set; }
    }
    /// <summary>
    /// 返回用户列表
    /// </summary>
    [DataContract]
    public class GetUsersResult
    {
        /// <summary>
        /// Starts with a failing Rnt and an empty user list, so a reply with no matches yields an
        /// empty array.
        /// </summary>
        public GetUsersResult() {
            rntinfo = new Rnt();
            userInfos = new List<SimpleUserInfo>();
        }
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }
        [DataMember(Order = 2)]
        public List<SimpleUserInfo> userInfos { get; set; }
    }
    #endregion

    #region 聚合工厂接口
    /// <summary>
    /// 管线综合应用工厂接口
    /// </summary>
    public interface IPipeApplicationFactory : IServiceFactory, ICloneable
    {
        /// <summary>
        /// 根据ID获取区域范围
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="IDList"></param>
        /// <param name="AreaType"></param>
        /// <returns></returns>
        List<WaterAreaBase> GetWaterArea(string ConnectionString, string IDList, string AreaType);
        /// <summary>
        /// 新增区域
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="AreaName"></param>
        /// <param name="AreaRange"></param>
        /// <param name="AreaType"></param>
        /// <returns></returns>
        WaterAreaBase InsertWaterArea(string ConnectionString, string AreaName, string AreaRange, string AreaType);
        /// <summary>
        /// 修改区域
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="AreaID"></param>
        /// <param name="AreaRange"></param>
        /// <param name="AreaName"></param>
        /// <param name="AreaType"></param>
        /// <returns></returns>
        WaterAreaBase UpdateWaterArea(string ConnectionString, string AreaID, string AreaRange, string AreaName, string AreaType);
        /// <summary>
        /// 软删除区域
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="AreaID"></param>
        /// <returns></returns>
        int DeleteWaterArea(string ConnectionString, string AreaID);
        /// <summary>
        /// 查询水情信息
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="IDList">当IDList为”“时，按其他参数查询，当IDList不为”“时，只按此项查询</param>
        /// <param name="StartSTime">查询创建时间Start</param>
        /// <param name="StartETime">查询创建时间End</param>
        /// <param name="EndSTime">查询结束时间Start</param>
        /// <param name="EndETime">查询结束时间End</param>
        /// <param name="IsOnlyCur">是否仅返回当前正在进行中的水情</param>
        /// <returns></returns>
        GetWaterInfoResult GetWaterInfo(string ConnectionString, string IDList, string StartSTime, string StartETime, string EndSTime, string EndETime, Boolean IsOnlyCur);
        /// <summary>
        /// 新增水情
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="SubmiterID"></param>
        /// <param name="PlanSTime"></param>
        /// <param name="EndTime"></param>
        /// <param name="Comments"></param>
        /// <param name="Maintainerer"></param>
        /// <param name="AreaName"></param>
        /// <param name="AreaRange"></param>
        /// <param name="AreaType"></param>
        /// <returns></returns>
        InsertWaterInfoResult InsertWaterInfo(string ConnectionString, string SubmiterID, string PlanSTime, string EndTime, string Comments, string Maintainerer, string AreaName, string AreaRange, string AreaType);
        /// <summary>
        /// 修改水情
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="SubmiterID"></param>
        /// <param name="PlanSTime"></param>
        /// <param name="PlanETime"></param>
        /// <param name="Comments"></param>
        /// <param name="Maintainerer"></param>
        /// <param name="AreaName"></param>
        /// <param name="AreaRange"></param>
        /// <param name="AreaType"></param>
        /// <param name="SubmitTime"></param>
        /// <param name="TimeLength"></param>
        /// <param name="ETime"></param>
        /// <param name="ID"></param>
        /// <param name="AreaID"></param>
        /// <returns></returns>
        UpdateWaterInfoResult UpdateWaterInfo(string ConnectionString, string SubmiterID, string PlanSTime, string PlanETime, string Comments, string Maintainerer, string AreaName, string AreaRange, string AreaType,string SubmitTime,string TimeLength,string ETime,string ID,string AreaID);
        /// <summary>
        /// 软删除水情信息
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="IDList"></param>
        /// <returns></returns>
        Rnt DeleteWaterInfo(string ConnectionString, string IDList);
        /// <summary>
        /// 查询用户列表
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="IDList"></param>
        /// <param name="LoginName"></param>
        /// <returns></returns>
        GetUsersResult GetUsersInfo(string ConnectionString, string IDList, string LoginName = "");
        /// <summary>
        /// 测试格式
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        DataTable GetExportForm(string id);
        /// <summary>
        /// 导出水情信息
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="STime"></param>
        /// <param name="ETime"></param>
        /// <param name="IsOnlyCur"></param>
        /// <returns></returns>
        String ExportWaterInfo(string ConnectionString, string STime, string ETime, Boolean IsOnlyCur);
    }
    #endregion
}
