/*
 * Declares the REST contract for a material library and the paged result it returns. Each
 * operation maps to a URI template under Material/. Path and query variables arrive as strings
 * that the implementing class converts itself, and POST bodies carry a MaterialItem or a
 * ProjectMaterialUseRecord. Reads cover paged library queries, a per-project material list and
 * project usage records. Writes add, edit and delete library items and add or delete usage
 * records. The GET routes Material/{userID}/list, Material/{userID}/ProjectMaterialLib and
 * Material/{userID}/{Id} share the same two-segment shape, so a change to one template has to be
 * checked against the others.
 */
namespace Peldavia.MapGISCitySvr.CityServer_Material
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using RalveNia.DAL.Model;
    using Peldavia.MapGISCitySvr.Lawer.Base;


    #region 服务契约
    /// <summary>
    /// 材料库查询结果数据
    /// </summary>
    [DataContract]
    public class QueryMaterialResult
    {
        /// <summary>
        /// Runs when server code creates the result, so a page whose list is never assigned still
        /// serializes an empty materialList rather than null. DataContractSerializer does not call
        /// constructors when deserializing, so on the receiving side the list holds only what the
        /// payload contains. The DataMember Order values fix the output as currentPageIndex, then
        /// totalNumber, then materialList.
        /// </summary>
        public QueryMaterialResult()
        {
            // This is only a default, because GetMaterialRecords replaces the list with the query
            // result. Anything added here before that assignment is discarded.
            this.materialList = new List<MaterialItem>();
        }

        /// <summary>
        /// 当前页数
        /// </summary>
        [DataMember(Order = 1)]
        public int currentPageIndex { get; set; }
        /// <summary>
        /// 总记录数
        /// </summary>
        [DataMember(Order = 2)]
        public int totalNumber { get; set; }
        /// <summary>
        /// 查询到的材料列表
        /// </summary>
        [DataMember(Order = 3)]
        public List<MaterialItem> materialList { get; set; }
    }
    /// <summary>
    /// RESTful风格
    /// </summary>
    [ServiceContract(Namespace = "http://services.example/civ")]
    public interface IMaterialREST
    {
        #region 查询

        /// <summary>
        /// 获取材料库中的材料
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="materialType">材料类型</param>
        /// <param name="materialSubType">子材料类型</param>
        /// <param name="spec">材料规格型号</param>
        /// <param name="pageSize">pageSize</param>
        /// <param name="pageIndex">pageIndex</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Material/{userID}/list?materialType={materialType}&materialSubType={materialSubType}&spec={spec}&pageSize={pageSize}&pageIndex={pageIndex}&sortFields={sortFields}&direction={direction}")]
        [CityOperationInterceptor(InterceptionType.GetInterception)]
        QueryMaterialResult GetMaterialRecords(string userID, string materialType, string materialSubType, string spec, string pageSize, string pageIndex, string sortFields, string direction);

        /// <summary>
        /// 根据projectID获取可以选择的材料，排除供应商
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="projectID">工程ID</param>
        /// <param name="materialType">材料类型</param>
        /// <param name="materialSubType">子材料类型</param>
        /// <param name="spec">材料规格型号</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Material/{userID}/ProjectMaterialLib?projectID={projectID}&materialType={materialType}&materialSubType={materialSubType}&spec={spec}")]
        [CityOperationInterceptor(InterceptionType.GetInterception)]
        List<MaterialItem> GetProjectMaterialLibRecords(string userID,
                                                        string projectID,
                                                        string materialType,
                                                        string materialSubType,
                                                        string spec);

        /// <summary>
        /// 查询工程与材料表
        /// </summary>
        /// <param name="projectID">工程ID</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Material/GetProjectMaterialUseRecord?projectID={projectID}")]
        [CityOperationInterceptor(InterceptionType.GetInterception)]
        List<ProjectMaterialUseRecord> GetProjectMaterialUseRecord(string projectID);

        /// <summary>
        /// 工程中材料删除
        /// </summary>
        /// <param name="recordID">记录ID</param>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Material/DeleteProjectMaterialUseRecord?recordID={recordID}")]
        [CityOperationInterceptor(InterceptionType.GetInterception)]
        Rnt DeleteProjectMaterialUseRecord(string recordID);


        /// <summary>
        /// 添加新材料到工程中
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Material/InsertProjectMaterilaUse")]
        [CityOperationInterceptor(InterceptionType.GetInterception)]
        Rnt InsertProjectMaterilaUse(ProjectMaterialUseRecord info);

        #endregion

        #region 入库
        /// <summary>
        /// 工程中新增材料到材料库中
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="materialItem">材料信息</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Material/{userID}")]
        [CityOperationInterceptor(InterceptionType.SetInterception)]
        int SaveNewMaterial(string userID, MaterialItem materialItem);

        /// <summary>
        /// 编辑保存材料库中材料
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="materialItem">材料信息</param>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Material/{userID}/UpdateMaterialData")]
        [CityOperationInterceptor(InterceptionType.SetInterception)]
        int UpdateMaterialData(string userID, MaterialItem materialItem);
        
        /// <summary>
        /// 删除材料
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "GET", UriTemplate = "Material/{userID}/{Id}")]
        [CityOperationInterceptor(InterceptionType.GetInterception)]
        int DeleteMaterialItem(string userID, string Id);

        #endregion
    }

    #endregion
   
}
