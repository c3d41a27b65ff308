/*
 * Exposes the project-bag operations declared in IProjectBagBaseInfoREST as a WCF REST service,
 * and defines the doneProject data contract. Each operation passes its arguments unchanged to the
 * business-layer ProjectBagBaseInfo class and returns that result as is. Most calls go to static
 * methods, while the material and bag-delete calls create a fresh business-layer instance per
 * request. Path lookup, plug-in loading and the error handler installed on the channel dispatchers
 * come from the ProjectService base class.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace Peldavia.MapGISCitySvr.CityServer_ProjectBagBaseInfo
{
    /// <summary>
    /// DataContractSerializer writes and expects elements in the sequence id, username, password,
    /// email, phone set by the Order values. An incoming message that lists them in another
    /// sequence loses the out-of-place values, so renumbering breaks existing clients.
    /// </summary>
    [DataContract] //DATA
    public class doneProject
    {
        [DataMember(Order = 1)]
        public int id { get; set; }
        [DataMember(Order = 2)]
        public string username { get; set; }
        [DataMember(Order = 3)]
        public string password { get; set; }
        [DataMember(Order = 4)]
        public string email { get; set; }
        [DataMember(Order = 5)]
        public string phone { get; set; }
    }  

    /*add这一句设置本WCF支持HTTP请求访问*/
    [System.ServiceModel.Activation.AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ProjectBagBaseInfoREST : ProjectService, IProjectBagBaseInfoREST
    {
        /// <summary>
        /// With ConcurrencyMode.Multiple, several requests may run on one instance at the same
        /// time. Neither this class nor ProjectService declares fields, so no state is shared
        /// between those calls.
        /// </summary>
        public System.Collections.Generic.List<RalveNia.DAL.Model.ProjectBaseInfo> GetProjectList()
        {    
            return RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.GetProjectList();
        }

         public RalveNia.DAL.Model.Rnt CreateBag(string BagName, string BagDescribe)
        {
            RalveNia.DAL.Model.Rnt m = new RalveNia.DAL.Model.Rnt();
            m.success = true;
            m.msg = "OK";
            return m;
        }


         /// <summary>
         /// The bag deserialized from the POST body is passed through untouched, and the Rnt reply
         /// comes straight back from the business layer.
         /// </summary>
         public RalveNia.DAL.Model.Rnt CreateOrUpdateBag(RalveNia.DAL.Model.ProjectBagBaseInfo pbbi)
         {
             return RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.CreateOrUpdateBag(pbbi);
         }

         /// <summary>
         /// No check of pageIndex, pageSize, sortFields or direction happens here. Any range or
         /// value rules for them are those of the business layer's GetProjectBagList.
         /// </summary>
         public RalveNia.DAL.Model.QueryProjectBagBaseInfoResult GetProjectBagList(int ItemID, string ProjectBagName, int pageIndex, int pageSize, string sortFields, string direction)
         {
             RalveNia.DAL.Model.QueryProjectBagBaseInfoResult rlt = new RalveNia.DAL.Model.QueryProjectBagBaseInfoResult();
             return RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.GetProjectBagList(ItemID,ProjectBagName, pageIndex, pageSize, sortFields, direction);
         }

         public RalveNia.DAL.Model.QueryProjectBagInfoMngResult GetProjectBagMngList(string ProjectBagName, int pageIndex, int pageSize, string sortFields, string direction)
         {
             return RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.GetProjectBagMngList(ProjectBagName, pageIndex, pageSize, sortFields, direction);
         }

         /// <summary>
         /// Unlike the static pass-throughs, this method and the material methods below build a new
         /// business-layer object on every request, so concurrent requests never share one. idArray
         /// is handed over as a single string.
         /// </summary>
         public int DeleteProjectBagInfo(string idArray)
         {
             RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo bbi = new RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo();
             return bbi.DeleteProjectBagInfo(idArray);
         }

         public RalveNia.DAL.Model.QueryMarkResult GetProjectMarkList(string ProjectBagId, string MarkName, int pageIndex, int pageSize, string sortFields, string direction)
         {
             return RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.GetProjectMarkList(ProjectBagId, MarkName, pageIndex, pageSize, sortFields, direction);
         }

         /// <summary>
         /// The mark comes from the POST body, and the Rnt reply is returned unchanged.
         /// </summary>
         public RalveNia.DAL.Model.Rnt HandleMark(RalveNia.DAL.Model.ProjectMark pm)
         {
             return RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.HandleMark(pm);

         }
        /// <summary>
        /// QueryObject reaches the business layer as the raw query-string value. Nothing here
        /// imposes a structure on it.
        /// </summary>
        public System.Collections.Generic.List<RalveNia.DAL.Model.ProjectBaseInfo> GetProjectInBagList(string ProjectBagId, string QueryObject)
        {
            return RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.GetProjectInBagList(ProjectBagId, QueryObject);
        }

         /// <summary>
         /// 从wcf这边获取项目包合同信息
         /// </summary>
        public RalveNia.DAL.Model.QueryContractResult GetContractList(string ProjectBagId, string ContractName, int pageIndex, int pageSize, string sortFields, string direction, string ContractType)
         {
             // ContractType is the last argument, after direction, matching the order in the
             // contract's parameter list.
             return RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.GetContractList(ProjectBagId, ContractName, pageIndex, pageSize, sortFields, direction,ContractType);
         }

         public RalveNia.DAL.Model.Rnt HandleContract(RalveNia.DAL.Model.ContractInfo  ci)
         {
             return RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.HandleContract(ci);
         }

         /// <summary>
         /// DeleteContract and DelMark report through an Rnt object. DeleteProjectBagInfo and
         /// DeleteProjectBagMaterial instead return the business layer's bare int.
         /// </summary>
         public RalveNia.DAL.Model.Rnt DeleteContract(string ContractId)
         {
             return RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.DeleteContract( ContractId);
         }


         public RalveNia.DAL.Model.Rnt DelMark(string id)
         {
             return  RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.DelMark(id);
         }

         public System.Collections.Generic.List<RalveNia.DAL.Model.ProjectBaseInfo> GetProjectInMarkList(string MarkId)
         {
             return RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.GetProjectInMarkList(MarkId);
         }



         public System.Collections.Generic.List<RalveNia.DAL.Model.ProjectBaseInfo> GetProjectInContractList(string ContractId)
         {
             return RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo.GetProjectInContractList(ContractId);
         }

         /// <summary>
         /// The material object comes from the POST body, and the int result from the per-call
         /// business-layer instance is returned unchanged.
         /// </summary>
         public int InsertProjectBagMaterial(RalveNia.DAL.Model.ProjectBagMaterial bm)
         {
             RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo bbi = new RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo();
             return bbi.InsertProjectBagMaterial(bm);
         }

         public int DeleteProjectBagMaterial(int itemid)
         {
             RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo bbi = new RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo();
             return bbi.DeleteProjectBagMaterial(itemid);
         }

         /// <summary>
         /// All four filters arrive as strings, including itemID, which is an int in
         /// DeleteProjectBagMaterial.
         /// </summary>
         public System.Collections.Generic.List<RalveNia.DAL.Model.ProjectBagLibMaterial> ProjectBagLibMaterial(string itemID, string materialType, string materialSubType, string spec)
         {
             RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo bbi = new RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo();
             return bbi.ProjectBagLibMaterial(itemID, materialType, materialSubType, spec);

         }

         /// <summary>
         /// itemID, materialID and supplier are passed in that order to the per-call business-layer
         /// instance, whose Rnt is returned.
         /// </summary>
         public RalveNia.DAL.Model.Rnt UpdateMaterialUsed(string itemID, string materialID,string supplier)
         {
             RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo bbi = new RalveNia.BLL.ProjectBagBaseInfo.ProjectBagBaseInfo();
             return bbi.UpdateMaterialUsed(itemID, materialID, supplier);
         }
    }
}
