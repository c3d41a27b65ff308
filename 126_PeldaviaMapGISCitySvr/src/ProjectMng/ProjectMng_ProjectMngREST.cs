/*
 * Defines the data contracts returned by the project-management operations and exposes those
 * operations over HTTP. IProjectMngREST maps GET query strings and POST bodies onto method
 * parameters. ProjectMngREST implements it by handing each call to the _ methods inherited from
 * ProjectMngService, which reach the loaded factory. Every result object starts out reporting
 * failure with an empty message, so it reads as a failure unless something sets IsSuccess. The two
 * routes deliver absent fields differently: GET passes null, POST passes an empty string.
 */
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.IO;
using System.Text;
using System.Collections.Specialized;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.ProjectMng
{
    #region 类
    /// <summary>
    /// Plain result for operations that return nothing else. The DataMember Order values fix the
    /// serialized order, with IsSuccess before Msg.
    /// </summary>
    [DataContract]
    public class Rnt
    {
        /// <summary>
        /// These defaults make an untouched Rnt read as a failure with an empty message rather than
        /// a null one.
        /// </summary>
        public Rnt()
        {
            this.IsSuccess = false;
            this.Msg = "";
        }
        /// <summary>
        /// 操作是否成功
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }

    }
    /// <summary>
    /// Like Rnt, with a third member ID that AddProject uses to return the new record's identifier.
    /// ID starts as an empty string, not null.
    /// </summary>
    [DataContract]
    public class InsertRnt
    {
        public InsertRnt()
        {
            this.IsSuccess = false;
            this.Msg = "";
            this.ID = "";
        }
        /// <summary>
        /// 操作是否成功
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        [DataMember(Order = 2)]
        public string Msg { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        [DataMember(Order = 3)]
        public string ID { get; set; }

    }
    //工程项目管理
    [DataContract]
    public class Project
    {
        /// <summary>
        /// Both members are created up front, so a fresh Project serializes as a failed result with
        /// an empty list instead of with nulls.
        /// </summary>
        public Project()
        {
            this.rntinfo = new Rnt();
            this.ProjectList = new List<Projectbase>();

        }

        /// <summary>
        /// 操作信息对象
        /// </summary>
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }//操作成功与否

        /// <summary>
        /// Order 2 places the rows after rntinfo. The list holds one Projectbase per project.
        /// </summary>
        [DataMember(Order = 2)]
        public List<Projectbase> ProjectList { get; set; }//属性集合
    }

    [DataContract]
    public class Projectbase
    {
        /// <summary>
        /// Takes the twenty values positionally, in the same sequence as DataMember Order 1 to 20,
        /// so the parameter list and the attributes have to change together. The class has no
        /// parameterless constructor, which DataContractSerializer does not need when it reads
        /// data.
        /// </summary>
        public Projectbase(
         string ID,
        string SendPersonName,
        string SendPersonTel,
        string Datetime,
        string ProjectNo,
        string ProjectName,
        string ProjectState,
        string ProjectInfor,
        string ProjectNote,
        string UpLoadFile,
        string AreaRange,
        string EquipType,
        string EquipEntityIDs,
        string ProjectProperty,
        string PipeMaterial,
        string CoverTime,
        string CoverDeep,
        string ValveNum,
        string ValveProperty,
        string RepairRecord)
        {
            this.ID = ID;
            this.SendPersonName = SendPersonName;
            this.SendPersonTel = SendPersonTel;
            this.Datetime = Datetime;
            this.ProjectNo = ProjectNo;
            this.ProjectName = ProjectName;
            this.ProjectState = ProjectState;
            this.ProjectInfor = ProjectInfor;
            this.ProjectNote = ProjectNote;
            this.UpLoadFile = UpLoadFile;
            this.AreaRange = AreaRange;
            this.EquipType = EquipType;
            this.EquipEntityIDs = EquipEntityIDs;
            this.ProjectProperty = ProjectProperty;
            this.PipeMaterial = PipeMaterial;
            this.CoverTime = CoverTime;
            this.CoverDeep = CoverDeep;
            this.ValveNum = ValveNum;
            this.ValveProperty = ValveProperty;
            this.RepairRecord = RepairRecord;

        }
        /// <summary>
        /// 项目唯一ID字符串（GUID）
        /// </summary>
        [DataMember(Order = 1)]
        public string ID { get; set; }

        /// <summary>
        /// 报装人
        /// </summary>
        [DataMember(Order = 2)]
        public string SendPersonName { get; set; }

        /// <summary>
        /// 报装人电话
        /// </summary>
        [DataMember(Order = 3)]
        public string SendPersonTel { get; set; }

        /// <summary>
        /// 项目报装时间
        /// </summary>
        [DataMember(Order = 4)]
        public string Datetime { get; set; }

        /// <summary>
        /// 项目编号
        /// </summary>
        [DataMember(Order = 5)]
        public string ProjectNo { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        [DataMember(Order = 6)]
        public string ProjectName { get; set; }

        /// <summary>
        /// 项目状态
        /// </summary>
        [DataMember(Order = 7)]
        public string ProjectState { get; set; }

        /// <summary>
        /// 项目信息
        /// </summary>
        [DataMember(Order = 8)]
        public string ProjectInfor { get; set; }

        /// <summary>
        /// 项目备注
        /// </summary>
        [DataMember(Order = 9)]
        public string ProjectNote { get; set; }

        /// <summary>
        /// 上传文件
        /// </summary>
        [DataMember(Order = 10)]
        public string UpLoadFile { get; set; }

        /// <summary>
        /// 项目范围
        /// </summary>
        [DataMember(Order = 11)]
        public string AreaRange { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        [DataMember(Order = 12)]
        public string EquipType { get; set; }

        /// <summary>
        /// 设备编号集
        /// </summary>
        [DataMember(Order = 13)]
        public string EquipEntityIDs { get; set; }

        /// <summary>
        /// 项目属性
        /// </summary>
        [DataMember(Order = 14)]
        public string ProjectProperty { get; set; }

        /// <summary>
        /// 管段材料
        /// </summary>
        [DataMember(Order = 15)]
        public string PipeMaterial { get; set; }

        /// <summary>
        /// 管段覆土时间
        /// </summary>
        [DataMember(Order = 16)]
        public string CoverTime { get; set; }

        /// <summary>
        /// 管段覆土深度
        /// </summary>
        [DataMember(Order = 17)]
        public string CoverDeep { get; set; }

        /// <summary>
        /// 阀门个数
        /// </summary>
        [DataMember(Order = 18)]
        public string ValveNum { get; set; }

        /// <summary>
        /// 阀门属性
        /// </summary>
        [DataMember(Order = 19)]
        public string ValveProperty { get; set; }

        /// <summary>
        /// 维修记录
        /// </summary>
        [DataMember(Order = 20)]
        public string RepairRecord { get; set; }
    }

    /// <summary>
    /// Pairs a field name with its alias. The lower-case property names are serialized exactly as
    /// written.
    /// </summary>
    [DataContract]
    public class Field
    {
        /// <summary>
        /// Stores both values as given, without checks. The parameters share the property names,
        /// which is why the this. qualifier is needed.
        /// </summary>
        public Field(string field,string alias)
        {
            this.field = field;
            this.alias = alias;
        }
        /// <summary>
        /// 字段名称
        /// </summary>
        [DataMember(Order = 1)]
        public string field { get; set; }

        /// <summary>
        /// 字段别名
        /// </summary>
        [DataMember(Order = 2)]
        public string alias { get; set; }
    }
    //字段集合
    [DataContract]
    public class FieldList
    {
        /// <summary>
        /// Like Project, it starts with a failing Rnt and an empty list, so neither member
        /// serializes as null.
        /// </summary>
        public FieldList()
        {
            this.rntinfo = new Rnt();
            this.fieldList = new List<Field>();

        }

        /// <summary>
        /// 操作信息对象
        /// </summary>
        [DataMember(Order = 1)]
        public Rnt rntinfo { get; set; }//操作成功与否

        /// <summary>
        /// Order 2 places the field entries after rntinfo in the serialized output.
        /// </summary>
        [DataMember(Order = 2)]
        public List<Field> fieldList { get; set; }//属性集合
    }

    #endregion 类

    /// <summary>
    /// The operations carry WebGet and WebInvoke attributes, so they are reached through URI
    /// templates. The namespace qualifies the contract and its messages.
    /// </summary>
    [ServiceContract(Namespace = "http://www.gis-platform.example/civ")]
    public interface IProjectMngREST
    {
        /// <summary>
        /// Each {name} in the template binds to the parameter of the same name. A query value left
        /// out of the URL arrives as null. f is bound like the other parameters and is carried
        /// through to _AddProject.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "AddProject?SendPersonName={SendPersonName}&SendPersonTel={SendPersonTel}&Datetime={Datetime}&ProjectNo={ProjectNo}&ProjectName={ProjectName}&ProjectState={ProjectState}&ProjectInfor={ProjectInfor}&ProjectNote={ProjectNote}&UpLoadFile={UpLoadFile}&AreaRange={AreaRange}&EquipType={EquipType}&EquipEntityIDs={EquipEntityIDs}&ProjectProperty={ProjectProperty}&PipeMaterial={PipeMaterial}&CoverTime={CoverTime}&CoverDeep={CoverDeep}&ValveNum={ValveNum}&ValveProperty={ValveProperty}&RepairRecord={RepairRecord}&f={f}")]
        [CityOperationInterceptor(InterceptionType.Written)]
        InsertRnt AddProject(
         string SendPersonName,
        string SendPersonTel,
        string Datetime,
        string ProjectNo,
        string ProjectName,
        string ProjectState,
        string ProjectInfor,
        string ProjectNote,
        string UpLoadFile,
        string AreaRange,
        string EquipType,
        string EquipEntityIDs,
        string ProjectProperty,
        string PipeMaterial,
        string CoverTime,
        string CoverDeep,
        string ValveNum,
        string ValveProperty,
        string RepairRecord,
        string f);

        /// <summary>
        /// All IDs travel in one query value, IDList, which is passed on as a single string.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "DelProject?IDList={IDList}")]
        [CityOperationInterceptor(InterceptionType.None)]
        Rnt DelProject(string IDList);
        /// <summary>
        /// Uses the same bindings as AddProject with ID in front, which matches the order
        /// _UpdateProject expects.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "UpdateProject?ID={ID}&SendPersonName={SendPersonName}&SendPersonTel={SendPersonTel}&Datetime={Datetime}&ProjectNo={ProjectNo}&ProjectName={ProjectName}&ProjectState={ProjectState}&ProjectInfor={ProjectInfor}&ProjectNote={ProjectNote}&UpLoadFile={UpLoadFile}&AreaRange={AreaRange}&EquipType={EquipType}&EquipEntityIDs={EquipEntityIDs}&ProjectProperty={ProjectProperty}&PipeMaterial={PipeMaterial}&CoverTime={CoverTime}&CoverDeep={CoverDeep}&ValveNum={ValveNum}&ValveProperty={ValveProperty}&RepairRecord={RepairRecord}&f={f}")]
        [CityOperationInterceptor(InterceptionType.Written)]
        Rnt UpdateProject(
         string ID,
        string SendPersonName,
        string SendPersonTel,
        string Datetime,
        string ProjectNo,
        string ProjectName,
        string ProjectState,
        string ProjectInfor,
        string ProjectNote,
        string UpLoadFile,
        string AreaRange,
        string EquipType,
        string EquipEntityIDs,
        string ProjectProperty,
        string PipeMaterial,
        string CoverTime,
        string CoverDeep,
        string ValveNum,
        string ValveProperty,
        string RepairRecord, string f);

        /// <summary>
        /// Takes no parameters; the connection comes entirely from server configuration.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetProjectList")]
        [CityOperationInterceptor(InterceptionType.None)]
        Project GetProjectList();




        #region Post 方式的实现
        /// <summary>
        /// WebInvoke defaults to POST. f comes from the query string, while the Stream parameter
        /// receives the raw request body, which AddProjectPost parses itself.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "AddProject?f={f}")]
        [CityOperationInterceptor(InterceptionType.None)]
        InsertRnt AddProjectPost(string f, Stream stream);

        /// <summary>
        /// Follows the same pattern for updates. ID travels in the body with the other fields
        /// rather than in the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "UpdateProject?f={f}")]
        [CityOperationInterceptor(InterceptionType.None)]
        Rnt UpdateProjectPost(string f, Stream stream);

        #endregion Post 方式的实现

    }

    /// <summary>
    /// 工程项目管理 REST 服务
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ProjectMngREST : ProjectMngService, IProjectMngREST
    {
        /// <summary>
        /// ConcurrencyMode.Multiple on the class lets WCF run calls in parallel on one instance,
        /// which works because neither this class nor its base holds fields. This method passes its
        /// arguments straight to _AddProject, so null query values reach the factory as null.
        /// </summary>
        public InsertRnt AddProject(
         string SendPersonName,
        string SendPersonTel,
        string Datetime,
        string ProjectNo,
        string ProjectName,
        string ProjectState,
        string ProjectInfor,
        string ProjectNote,
        string UpLoadFile,
        string AreaRange,
        string EquipType,
        string EquipEntityIDs,
        string ProjectProperty,
        string PipeMaterial,
        string CoverTime,
        string CoverDeep,
        string ValveNum,
        string ValveProperty,
        string RepairRecord,
        string f)
        {
            // The argument order here must match _AddProject exactly, with f at the end.
            return this._AddProject(SendPersonName, SendPersonTel, Datetime, ProjectNo, ProjectName, ProjectState, ProjectInfor, ProjectNote, UpLoadFile, AreaRange,
                EquipType, EquipEntityIDs, ProjectProperty, PipeMaterial, CoverTime, CoverDeep, ValveNum, ValveProperty, RepairRecord, f);
        }

        /// <summary>
        /// Thin pass-through; all of the work happens in the inherited _DelProject.
        /// </summary>
        public Rnt DelProject(string IDList)
        {
            return this._DelProject(IDList);
        }

        public Rnt UpdateProject(
         string ID,
        string SendPersonName,
        string SendPersonTel,
        string Datetime,
        string ProjectNo,
        string ProjectName,
        string ProjectState,
        string ProjectInfor,
        string ProjectNote,
        string UpLoadFile,
        string AreaRange,
        string EquipType,
        string EquipEntityIDs,
        string ProjectProperty,
        string PipeMaterial,
        string CoverTime,
        string CoverDeep,
        string ValveNum,
        string ValveProperty,
        string RepairRecord, string f)
        {
            // Passes ID first, then the fields in contract order, then f.
            return this._UpdateProject(ID, SendPersonName, SendPersonTel, Datetime, ProjectNo, ProjectName, ProjectState, ProjectInfor, ProjectNote, UpLoadFile, AreaRange,
                EquipType, EquipEntityIDs, ProjectProperty, PipeMaterial, CoverTime, CoverDeep, ValveNum, ValveProperty, RepairRecord, f);
        }

        public Project GetProjectList()
        {
            return this._GetProjectList();
        }

        #region Post 方式的实现
        /// <summary>
        /// Reads the whole body as text using Encoding.Default, the system's ANSI code page.
        /// Tools.FillFromString turns that text into name/value pairs, and each field goes through
        /// Uri.UnescapeDataString before the call to _AddProject.
        /// </summary>
        public InsertRnt AddProjectPost(string f, Stream stream)
        {
            NameValueCollection form = Tools.FillFromString(new StreamReader(stream, Encoding.Default).ReadToEnd());
            // A missing key becomes "" before unescaping, so _AddProject receives empty strings
            // where the GET route would pass null. Unescaping turns "A%20B" into "A B" but leaves
            // "+" as a literal plus sign.
            string SendPersonName = Uri.UnescapeDataString(form["SendPersonName"] ?? "");
            string SendPersonTel = Uri.UnescapeDataString(form["SendPersonTel"] ?? "");
            string Datetime = Uri.UnescapeDataString(form["Datetime"] ?? "");
            string ProjectNo = Uri.UnescapeDataString(form["ProjectNo"] ?? "");
            string ProjectName = Uri.UnescapeDataString(form["ProjectName"] ?? "");
            string ProjectState = Uri.UnescapeDataString(form["ProjectState"] ?? "");
            string ProjectInfor = Uri.UnescapeDataString(form["ProjectInfor"] ?? "");
            string ProjectNote = Uri.UnescapeDataString(form["ProjectNote"] ?? "");
            string UpLoadFile = Uri.UnescapeDataString(form["UpLoadFile"] ?? "");
            string AreaRange = Uri.UnescapeDataString(form["AreaRange"] ?? "");
            string EquipType = Uri.UnescapeDataString(form["EquipType"] ?? "");
            string EquipEntityIDs = Uri.UnescapeDataString(form["EquipEntityIDs"] ?? "");
            string ProjectProperty = Uri.UnescapeDataString(form["ProjectProperty"] ?? "");
            string PipeMaterial = Uri.UnescapeDataString(form["PipeMaterial"] ?? "");
            string CoverTime = Uri.UnescapeDataString(form["CoverTime"] ?? "");
            string CoverDeep = Uri.UnescapeDataString(form["CoverDeep"] ?? "");
            string ValveNum = Uri.UnescapeDataString(form["ValveNum"] ?? "");
            string ValveProperty = Uri.UnescapeDataString(form["ValveProperty"] ?? "");
            string RepairRecord = Uri.UnescapeDataString(form["RepairRecord"] ?? "");
            // f comes from the query string, not from the body.
            return this._AddProject(SendPersonName, SendPersonTel, Datetime, ProjectNo, ProjectName, ProjectState, ProjectInfor, ProjectNote, UpLoadFile, AreaRange,
                EquipType, EquipEntityIDs, ProjectProperty, PipeMaterial, CoverTime, CoverDeep, ValveNum, ValveProperty, RepairRecord, f);
        }

        /// <summary>
        /// Parses the body the same way as AddProjectPost and also reads ID from it. An absent ID
        /// reaches _UpdateProject as an empty string.
        /// </summary>
        public Rnt UpdateProjectPost(string f, Stream stream)
        {
            // The reader wraps the request stream and reads it to the end in one step, so the full
            // body is held in memory before parsing.
            NameValueCollection form = Tools.FillFromString(new StreamReader(stream, Encoding.Default).ReadToEnd());
            string ID = Uri.UnescapeDataString(form["ID"] ?? "");
            string SendPersonName = Uri.UnescapeDataString(form["SendPersonName"] ?? "");
            string SendPersonTel = Uri.UnescapeDataString(form["SendPersonTel"] ?? "");
            string Datetime = Uri.UnescapeDataString(form["Datetime"] ?? "");
            string ProjectNo = Uri.UnescapeDataString(form["ProjectNo"] ?? "");
            string ProjectName = Uri.UnescapeDataString(form["ProjectName"] ?? "");
            string ProjectState = Uri.UnescapeDataString(form["ProjectState"] ?? "");
            string ProjectInfor = Uri.UnescapeDataString(form["ProjectInfor"] ?? "");
            string ProjectNote = Uri.UnescapeDataString(form["ProjectNote"] ?? "");
            string UpLoadFile = Uri.UnescapeDataString(form["UpLoadFile"] ?? "");
            string AreaRange = Uri.UnescapeDataString(form["AreaRange"] ?? "");
            string EquipType = Uri.UnescapeDataString(form["EquipType"] ?? "");
            string EquipEntityIDs = Uri.UnescapeDataString(form["EquipEntityIDs"] ?? "");
            string ProjectProperty = Uri.UnescapeDataString(form["ProjectProperty"] ?? "");
            string PipeMaterial = Uri.UnescapeDataString(form["PipeMaterial"] ?? "");
            string CoverTime = Uri.UnescapeDataString(form["CoverTime"] ?? "");
            string CoverDeep = Uri.UnescapeDataString(form["CoverDeep"] ?? "");
            string ValveNum = Uri.UnescapeDataString(form["ValveNum"] ?? "");
            string ValveProperty = Uri.UnescapeDataString(form["ValveProperty"] ?? "");
            string RepairRecord = Uri.UnescapeDataString(form["RepairRecord"] ?? "");
            return this._UpdateProject(ID, SendPersonName, SendPersonTel, Datetime, ProjectNo, ProjectName, ProjectState, ProjectInfor, ProjectNote, UpLoadFile, AreaRange,
                EquipType, EquipEntityIDs, ProjectProperty, PipeMaterial, CoverTime, CoverDeep, ValveNum, ValveProperty, RepairRecord, f);
        }
        #endregion Post 方式的实现
    }
}
