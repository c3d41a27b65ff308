/*
 * Exposes the project patrol and construction operations as a WCF REST service. Every operation
 * except UploadFile hands its arguments unchanged to the static methods of the business-layer
 * ProjectPatrolAndConstruction class and returns that result as is. UploadFile is the only method
 * that does its own work. It buffers the request body into a byte array, builds a folder per
 * table, report type and day under the upload root, checks that the file name stays inside that
 * folder, and writes the bytes there. Error handling and plug-in loading come from the
 * ProjectService base class, which adds a fault handler to every channel dispatcher when the host
 * is built.
 */
using System;
using System.Collections.Generic;
using RalveNia.DAL.Model;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Peldavia.MapGISCity.GudangBox.ProjectPatrolAndConstruction;
using System.IO;
using RalveNia.DAL.Tools;
namespace Peldavia.MapGISCitySvr.CityServer_ProjectPatrolAndConstruction
{ 
    /// <summary>
    /// 工程管理REST风格服务
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]//ASP.NET 兼容性模式设置为允许(在非IIS环境下启动必须设置，否则报错)
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ProjectPatrolAndConstructionREST : ProjectService, IProjectPatrolAndConstructionREST
    {
        #region IProjectPatrolAndConstructionREST 成员
        /// <summary>
        /// 从项目字典表中查找所有的项目工程信息
        /// </summary>
        /// <param name="userId">用户id</param>  
        /// <returns>项目工程名称列表</returns>
        public List<ProjectDictionary> QueryProjectNameList(string userId)
        {
            // This is a pure pass-through, as is every operation below except UploadFile, so any
            // filtering, checking or paging happens in the business layer.
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.QueryProjectNameList(userId);
        }
        /// <summary>
        /// 插入巡视信息
        /// </summary>
        /// <param name="pp">巡视信息</param>
        /// <returns>操作结果</returns>
        public Rnt InsertProjectPatrolInfo(ProjectPatrolByMobile pp)
        {
            // WCF deserializes the posted body into pp before this call, and it is forwarded
            // without any check, so a null or incomplete body reaches the business layer as is.
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.InsertProjectPatrolInfo(pp);
        }

        /// <summary>
        /// 插入施工信息
        /// </summary>
        /// <param name="cl">施工信息</param>
        /// <returns>操作结果</returns>
        public Rnt InsertConstructionInfo(ConstructLog cl)
        {
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.InsertConstructionInfo(cl);
        }
        /// <summary>
        /// 插入监理信息
        /// </summary>
        /// <param name="sl">监理信息</param>
        /// <returns>操作结果</returns>
        public Rnt InsertSuperviseInfo(SuperviseLog sl)
        {
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.InsertSuperviseInfo(sl);
        }

        /// <summary>
        /// 上传文件(图片或视频)
        /// </summary>
        /// <param name="fileName">文件名称(由时间编码+用户名称组成)</param>
        /// <param name="tableName">表名(目前有projectNum与constructNum)</param>
        /// <param name="infoNo">上报类型(目前有conIns与conRec)</param>
        /// <param name="file">文件流</param> 
        /// <returns>操作结果</returns>
        public string UploadFile(string fileName, Stream file, string  tableName = "projectNum", string  infoNo = "reportType")
        {
            // The C# defaults "projectNum" and "reportType" on this signature apply only when a
            // caller omits those arguments through a ProjectPatrolAndConstructionREST reference;
            // the interface declares none. The Content-Length value read here counts as unknown
            // when it is zero or less.
            long length = System.ServiceModel.Web.WebOperationContext.Current.IncomingRequest.ContentLength;
            if (length <= 0)
            {
                // Without a usable length, the whole stream is copied into memory first so its
                // real size can be measured and the buffer below sized exactly; an empty body
                // still leaves length at 0.
                MemoryStream ms = new MemoryStream();
                file.CopyTo(ms);
                // Rewinding makes the read loop start at the first byte of the copy; without it,
                // Read would return 0 at once and an empty file would be written.
                ms.Position = 0;
                length = ms.Length;
                file = ms;
            }
            // A body that is still empty skips the write entirely, yet the method still reports
            // success below.
            if (length > 0)
            {
                byte[] fs = new byte[length];
                int offset = 0;
                // Stream.Read may return fewer bytes than asked, so the loop repeats until the
                // buffer is full. If the stream ends early because the header promised more than
                // was sent, the loop stops and offset holds the bytes actually received; only
                // those are written.
                while (offset < fs.Length)
                {
                    int read = file.Read(fs, offset, fs.Length - offset);
                    if (read <= 0)
                    {
                        break;
                    }
                    offset += read;
                }
                string realPath = "";
                // For example, tableName "projectNum" and infoNo "conIns" give <upload
                // root>工程管理/projectNum/conIns/<current day as yyyy-MM-dd>/, so each day's uploads
                // land in a new folder.
                realPath = EnvironmentTool.OutFilesUploadPath + "工程管理/" + tableName + "/" + infoNo + "/" +
                    DateTime.Now.ToString("yyyy-MM-dd") + "/";
                string baseDir = Path.GetFullPath(EnvironmentTool.OutFilesUploadPath + "工程管理/");
                string fullDir = Path.GetFullPath(realPath);
                string fullFile = Path.GetFullPath(realPath + fileName);
                // First, the dated folder must lie under <upload root>工程管理/, which rejects a
                // tableName or infoNo such as ".." that climbs out. Second, the file's parent
                // folder plus a separator must equal that folder, which rejects a fileName such as
                // "sub/a.jpg" or "../a.jpg". The separator is appended because fullDir keeps the
                // trailing one from realPath.
                if (!fullDir.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) ||
                    !string.Equals(Path.GetDirectoryName(fullFile) + Path.DirectorySeparatorChar, fullDir, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("文件路径无效");
                }
                // The folder is created only after both checks pass, so a rejected name leaves no
                // directory behind.
                if (!Directory.Exists(realPath))
                {
                    Directory.CreateDirectory(realPath);
                }
                // File.Create overwrites an existing file of the same name, so a repeated fileName
                // on the same day replaces the earlier upload.
                using (FileStream fw = File.Create(fullFile))
                {
                    fw.Write(fs, 0, offset);
                    fw.Close();
                }
            }
            // The same text is returned whether bytes were written or the body was empty; failures
            // surface only as exceptions, which reach the error handler that ProjectService
            // registers.
            return "上报成功";
        }

        /// <summary>
        /// 获取施工负责人与监理信息
        /// </summary>
        /// <returns>角色列表</returns>
        public List<Role> GetRoleList()
        {
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.GetRoleList();
        }

        /// <summary>
        /// 获取施工负责人与监理列表
        /// </summary>
        /// <param name="roleCode">角色编码(施工负责人传2197,监理传2190)</param>
        /// <returns>施工负责人与监理的列表</returns>
        public List<ConstructionUser> GetUserList(string roleCode)
        {
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.GetUserList(roleCode);
        }

        /// <summary>
        /// 绑定施工负责人表与人员表
        /// </summary>
        /// <param name="userId">用户编码</param>
        ///  /// <param name="coding">工程编码</param>
        /// <param name="type">施工类型（施工负责人为:负责;监理为:监理）</param>
        /// <returns>返回结果</returns>
        public Rnt AddConstructionMan(string userId, string coding,string type)
        {
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.AddConstructionMan(userId, coding, type);
        }
        /// <summary>
        /// 添加施工人员
        /// </summary>
        /// <param name="ouID">施工单位或监理部门编码</param>
        /// <param name="name">施工人员姓名</param>
        /// <param name="loginName">施工人员登录名(唯一)</param>
        /// <param name="loginPwd">施工人员登录密码</param>
        /// /// <param name="type">施工类型（施工负责人、施工、监理）</param>
        /// <returns>返回结果</returns>
        public Rnt AddSupOrConsMan(string ouID, string name, string loginName, string loginPwd, string type)
        {
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.AddSupOrConsMan(ouID, name, loginName, loginPwd, type);
        }
        /// <summary>
        /// 删除施工负责人
        /// </summary>
        /// <param name="userId">用户编码</param>
        /// <returns>返回结果</returns>
        public Rnt DelConstructionMan(string userId)
        { 
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.DelConstructionMan(userId);
        }

        /// <summary>
        /// 控制施工人员、监理、施工负责人人员的分页
        /// </summary>
        /// <param name="loginName">登录名</param>  
        /// <param name="pageIndex">当前页码</param> 
        /// <param name="pageSize">页面大小</param> 
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <returns>查询施工负责人表里面重复人员个数、查询施工负责人信息列表表里的总个数以及分页后的施工负责人等的信息</returns>
        public QueryContructionManListResult GetConstructionManList(string loginName,
            int pageIndex, int pageSize, string sortFields, string direction)
        {
            // pageIndex and pageSize reach this method as integers, while sortFields and direction
            // are passed on as raw text.
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.GetConstructionManList(loginName,
            pageIndex, pageSize, sortFields, direction);//sortFields:排序字段排序,direction:排序方向
        }


        /// <summary>
        /// 施工人表excise=1
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>返回结果</returns>
        public Rnt SetContructionExist(string userId)
        {
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.SetContructionExist(userId);
        }
        /// <summary>
        /// 获取移动端施工部门人员列表
        /// </summary>
        /// <param name="type">施工类型</param>
        /// <returns>施工部门人员列表</returns>
        public List<ConstructionUsers> GetConstructionUsers(string type)
        {
            // The operation name differs from the business method it calls. Its ConstructionUsers
            // result type also differs from the ConstructionUser items that GetUserList and
            // GetManagerUsers return.
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.GetDepartWithUsers(type);
        }
        /// <summary>
        /// 获取移动端管理部门人员列表
        /// </summary>
        /// <returns>管理部门人员列表</returns>
        public List<ConstructionUser> GetManagerUsers()
        {
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.GetManagerUsers();
        }
        /// <summary>
        /// 根据用户编码获取通知巡视过的项目列表
        /// </summary>
        /// <param name="userid">用户编码</param>
        /// <returns>巡视过的项目列表</returns>
        public List<ProjectInfo> GetNotifiedPatrolInfoProjectList(string userid)
        {
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.GetNotifiedPatrolInfoProjectList(userid);
        }
        /// <summary>
        /// 获取施工或监理部门列表
        /// </summary>
        /// <param name="type">施工类型</param>
        /// <returns>施工或监理部门列表</returns>
        public List<DepartmentInfo> GetSupOrConDepartmentList(string type)
        {
            return RalveNia.BLL.ProjectPatrolAndConstruction.ProjectPatrolAndConstruction.GetSupOrConDepartmentList(type);
        }
        #endregion
    }
} 
