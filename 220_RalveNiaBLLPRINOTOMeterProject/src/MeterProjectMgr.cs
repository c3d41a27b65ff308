/*
 * Business-layer facade for meter projects: nearly every public method hands its arguments
 * unchanged to one shared data-access object and returns that call's result, with out parameters
 * such as totalNum, statusCode and errMsg filled by the same call. Several attachment methods do
 * more. They validate input and resolve a file-type entry in the workflow data dictionary by name
 * and parent before they reach the data layer. Writers stamp the entry's NODENAME into FileType on
 * every item and then call UpdateAttachment; readers pass the entry's NODEVALUE to GetAttachment.
 * Their own failures report statusCode 3001 for bad input and 1019 for a missing dictionary entry,
 * and return -1 or null.
 */
using System;
using System.Collections.Generic;
using RalveNia.DAL.PRINOTO_IDAL;
using RalveNia.DAL.PelvoTo;
using CityWorkFlow.Module;
using System.Web;
using CityWorkFlow.Entity;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;

namespace RalveNia.BLL.PRINOTO_MeterProject
{
    /// <summary>
    /// 水表工程管理类b层
    /// </summary>
    public class MeterProjectMgr
    {
        /// <summary>
        /// Created once when the type is initialized and shared by every instance, so the class
        /// keeps no per-object state; every method below goes through this single data-access
        /// object.
        /// </summary>
        private static readonly IMeterProjectMgr dal = DataAccess.CreateMeterProjectMgr();

        #region 水表工程申办
        /// <summary>
        /// 录入水表工程申办业务
        /// </summary>
        /// <returns></returns>
        public int InsertMeterProjectApplyInfo(MeterApplyInfo info, out string errMsg)
        {
            // No checks happen here: info goes to the data layer as given, and both the int result
            // and errMsg come from that call.
            return dal.InsertMeterProjectApplyInfo(info, out errMsg);
        }

        /// <summary>
        /// 获取所有勘探员的姓名列表——方便手机GIS，Winform上手工转办勘探员
        /// </summary>
        /// <returns>以FlowUser实体的集合返回</returns>
        public List<FlowUser> GetExploreMenNames()
        {
            // The list comes back exactly as the data layer built it, with no filtering or sorting
            // in this layer.
            return dal.GetExploreMenNames();
        }
        #endregion
        #region 案卷查看
        /// <summary>
        /// Paged query of in-progress cases. pageSize, pageIndex, sortFields and direction are
        /// forwarded untouched, so any range or allowed-value rule for them sits in the data layer;
        /// totalNum, statusCode and errMsg are whatever that call sets.
        /// </summary>
        public List<MeterProjectCaseInfo> GetDoingProjectCaseInfo(string UserID, string applyNo, string acceptNo, string activeName, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string distractCenter, bool queryActiveOnly)
        {
            // ProjectName, distractCenter and queryActiveOnly follow the out parameters in the
            // call, so positional callers must keep this order.
            return dal.GetDoingProjectCaseInfo(UserID, applyNo, acceptNo, activeName, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg, ProjectName, distractCenter, queryActiveOnly);
        }

        /// <summary>
        /// Same argument order as the in-progress query but without distractCenter; ProjectName and
        /// queryActiveOnly again come after the out parameters.
        /// </summary>
        public List<MeterProjectCaseInfo> GetDoneProjectCaseInfo(string UserID, string applyNo, string acceptNo, string activeName, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg, string ProjectName, bool queryActiveOnly)
        {
            return dal.GetDoneProjectCaseInfo(UserID, applyNo, acceptNo, activeName, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg, ProjectName,queryActiveOnly);
        }

        /// <summary>
        /// History search with many filters. Most are forwarded as plain strings, including From/To
        /// pairs for activity, apply, settle and deposit dates.
        /// </summary>
        public List<MeterProjectCaseInfo> GetHistoryCaseInfoWithPaging(string userid, int pageSize, int pageNum, string sortField, string direction, string proApplyNo, string proAcceptNo, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string activeName,string activeFrom,string activeTo, bool queryActiveOnly, string projectState, string projectCustom, string applyDateFrom, string applyDateTo, string settleDateFrom, string settleDateTo, string depositDateFrom, string depositDateTo, string contractNo, string distractCenter, string station, string exploreMan, string meterProperty, string meterPrjType, string depositMan, string builder)
        {
            // Because most of these filters share the string type, swapping two adjacent arguments
            // still compiles and silently filters on the wrong column, so keep this order
            // identical to the data-layer signature.
            return dal.GetHistoryCaseInfoWithPaging(userid, pageSize, pageNum, sortField, direction, proApplyNo, proAcceptNo, out totalNum, out statusCode, out errMsg, ProjectName, activeName, activeFrom, activeTo, queryActiveOnly,projectState, projectCustom, applyDateFrom, applyDateTo, settleDateFrom, settleDateTo, depositDateFrom, depositDateTo, contractNo, distractCenter, station, exploreMan, meterProperty, meterPrjType, depositMan, builder);
        }

        /// <summary>
        /// The public name differs from the data method it calls, GetProjectDepositManCollection;
        /// the list is returned unchanged.
        /// </summary>
        public List<string> GetDepositManCollections(string userID)
        {
            return dal.GetProjectDepositManCollection(userID);
        }
       
        /// <summary>
        /// Paged query with the same leading parameter layout as the cancelled-case query below:
        /// user, paging, sorting, apply and accept numbers, then the out values, then ProjectName
        /// and activeName.
        /// </summary>
        public List<MeterProjectCaseInfo> GetDepositCaseInfoWithPaging(string userid, int pageSize, int pageNum, string sortField, string direction, string proApplyNo, string proAcceptNo, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string activeName)
        {
            return dal.GetDepositCaseInfoWithPaging(userid, pageSize, pageNum, sortField, direction, proApplyNo, proAcceptNo, out totalNum, out statusCode, out errMsg, ProjectName, activeName);
        }

        /// <summary>
        /// Mirrors the deposit query but calls the data layer's cancelled-case method; neither adds
        /// any checks of its own.
        /// </summary>
        public List<MeterProjectCaseInfo> GetCanceledCaseInfoWithPaging(string userid, int pageSize, int pageNum, string sortField, string direction, string proApplyNo, string proAcceptNo, out int totalNum, out string statusCode, out string errMsg, string ProjectName, string activeName)
        {
            return dal.GetCanceledCaseInfoWithPaging(userid, pageSize, pageNum, sortField, direction, proApplyNo, proAcceptNo, out totalNum, out statusCode, out errMsg, ProjectName, activeName);
        }
        #endregion
        #region 工程申办
        /// <summary>
        /// Writes the whole project entity; the int result, statusCode and errMsg all come from the
        /// data layer.
        /// </summary>
        public int UpdateMeterProjectInfo(MeterProjectInfo projectInfo, out string statusCode, out string errMsg)
        {
            return dal.UpdateMeterProjectInfo(projectInfo, out statusCode, out errMsg);
        }

        /// <summary>
        /// 根据工程ID获取该工程的所有水表工程信息属性
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="statusCode">操作结果状态码</param>
        /// <param name="errMsg">操作过程中可能发生的异常信息</param>
        /// <returns></returns>
        public MeterProjectInfo GetMeterProjectInfo(string projectID, out string statusCode, out string errMsg)
        {
            // projectID is a string here and goes through without validation, so an empty ID is
            // left to the data layer.
            return dal.GetMeterProjectInfo(projectID, out statusCode, out errMsg);
        }
        #endregion
        #region 工程勘察
        /// <summary>
        /// Calls GetKanChaProjectInfo on the data layer and returns the same MeterProjectGeoInfo
        /// type that the geo-info list and update methods below use.
        /// </summary>
        public MeterProjectGeoInfo GetProjectKanChaInfo(string projectID, out string statusCode, out string errMsg)
        {
            return dal.GetKanChaProjectInfo(projectID, out statusCode, out errMsg);
        }
        #endregion
        #region 合同执行
        /// <summary>
        /// 根据工程状态值获取有工程实体信息的工程字段信息
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public List<MeterProjectGeoInfo> GetProjectGeoInfos(string state,out string statusCode,out string errMsg)
        {
            // state is a free string with no check here, so an empty or unknown value is passed as
            // is.
            return dal.GetProjectGeoInfos(state,out statusCode,out errMsg);
        }
        /// <summary>
        /// 通过工程号更新工程实体信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public int UpdateProjectGeoInfo(MeterProjectGeoInfo info,out string statusCode,out string errMsg)
        {
            // Counterpart of GetProjectGeoInfos: writes one MeterProjectGeoInfo back and returns
            // the data layer's int with its status outputs.
            return dal.UpdateProjectGeoInfo(info, out statusCode, out errMsg);
        }
        #region 表务管理
        #region 工程汇表
        #region 依据工程编号删除附件信息
        /// <summary>
        /// The public name ends in Info, but the call goes to DeleteAttachment, and ID reaches it
        /// with no range check.
        /// </summary>
        public int DeleteAttachmentInfo(int ID,out string statusCode,out string errMsg)
        {
            return dal.DeleteAttachment(ID,out statusCode,out errMsg);
        }
        #endregion
        #endregion
        #endregion
        #region 相关工具方法
        /// <summary>
        /// 获取图纸导入页面的附件信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AttachmentInfo> GetAttachmentInfo(int projectID,out string statusCode,out string errMsg)
        {
            // Only negative IDs are rejected, so 0 goes on to the dictionary lookup; every other
            // project-scoped attachment getter in this class rejects 0 as well.
            if (projectID < 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }

            // Resolves the 施工图 entry under 文件类型. GetSGDrawingInfo and UpdateSGDrawingInfo use the
            // same pair, so this method reads the category those methods write.
            DataDict m = WorkFlowSupport.getNodeFromDataDic("施工图","文件类型");

            // This guard lets NODEID 0 through, while every other dictionary check in this class
            // requires NODEID above 0.
            if (m == null || m.NODEID < 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return null;
            }

            //清空NODEID,避免当字典表重新生成时因附件信息引用了错误NodID而导致查询失败
            m.NODEID = 0;

            // Only NODEVALUE goes to GetAttachment, so the reset of NODEID just above has no
            // effect on which attachments are queried.
            return dal.GetAttachment(projectID, m.NODEVALUE, out statusCode, out errMsg);
        }

        /// <summary>
        /// 更新图纸导入页面附件信息的值
        /// </summary>
        /// <param name="infos">需更新的附件信息字段(该集合的每一项都必须包含所关联的工程编号和附件所属类型的描述)</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateAttachmentInfors(List<AttachmentInfo> infos, out string statusCode, out string errMsg)
        {
            // The list must be non-empty and its first item must carry a DicType. Only that first
            // item's DicType is read, and the type it resolves to is applied to every item in the
            // list.
            if (infos == null || infos.Count == 0 || string.IsNullOrWhiteSpace(infos[0].DicType))
            {
                statusCode = "3001";
                errMsg = "EX13001:附件信息为空或附件类型参数有误";
                return -1;
            }

            // DicType must hold a dictionary name and a parent separated by a comma. For example,
            // "施工图,文件类型" splits into temp[0] 施工图 and temp[1] 文件类型. Without a comma the array has
            // one element, and temp[1] throws IndexOutOfRangeException before any status is set;
            // parts after the second are ignored.
            string[] temp = infos[0].DicType.Split(',');
            // Unlike the fixed-category writers below, the dictionary name and parent here come
            // from caller data rather than literals.
            DataDict d =  WorkFlowSupport.getNodeFromDataDic(temp[0], temp[1]);

            // A missing entry or a NODEID of 0 or less aborts with 1019 before any item is
            // modified.
            if (d == null || d.NODEID <= 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return -1;
            }
            // Overwrites FileType on the caller's own objects, including items whose DicType
            // differs from the first item's, so the list is changed in place even when the update
            // later fails.
            infos.ForEach(item=>{
                item.FileType = d.NODENAME;
            });
            // The -1 returns above come from this method's own checks; from here on, the int and
            // status outputs are the data layer's.
            return dal.UpdateAttachment(infos, out statusCode, out errMsg);
        }
        /// <summary>
        /// 获取合同拟定页面附件信息的值
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="type"></param>
        /// <param name="parent"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AttachmentInfo> GetAttachmentInfors(int projectID, string type, string parent, out string statusCode, out string errMsg)
        {
            // The caller supplies both the dictionary name (type) and the parent. A blank type, a
            // blank parent or a project ID of 0 or less all produce the same 3001 status and the
            // same message.
            if (projectID <= 0 || string.IsNullOrWhiteSpace(type) || string.IsNullOrWhiteSpace(parent))
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }

            // Fully qualified here but the same DataDict type the other methods use through the
            // using directive.
            CityWorkFlow.Entity.DataDict dict = WorkFlowSupport.getNodeFromDataDic(type,parent);
            // An entry with NODEID of 0 or less counts as missing, the same as null, and returns
            // null with 1019.
            if (dict == null || dict.NODEID <= 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return null;
            }
            // The resolved NODEVALUE, not the type name the caller passed, is what selects the
            // attachments.
            return dal.GetAttachment(projectID, dict.NODEVALUE, out statusCode, out errMsg);
        }


        /// <summary>
        /// Performs no validation or dictionary lookup. projectID is a string and fileType goes as
        /// given to GetAttachmentForInitUploadPanel, unlike the int-ID getters that first turn a
        /// type name into a NODEVALUE.
        /// </summary>
        public List<AttachmentInfo> GetAttachmentForUpload(string projectID, string fileType, out string statusCode, out string errMsg)
        {
            return dal.GetAttachmentForInitUploadPanel( projectID,  fileType, out statusCode, out errMsg);
        }

        /// <summary>
        /// Writer for the CAD设计图 category; GetCADDrawingInfo reads back by the same dictionary
        /// entry.
        /// </summary>
        public int UpdateCADDrawingInfo(List<AttachmentInfo> infos, out string statusCode, out string errMsg)
        {
            // An empty list is rejected with 3001 and -1 rather than sent to the data layer as a
            // no-op update.
            if (infos == null || infos.Count == 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:附件信息为空";
                return -1;
            }

            // A fixed name and parent pair, so every item saved here gets the same FileType no
            // matter what the caller set.
            DataDict d = WorkFlowSupport.getNodeFromDataDic("CAD设计图", "文件类型");

            if (d == null || d.NODEID <= 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return -1;
            }

            // Stamps NODENAME on every item before saving, overwriting any FileType the caller
            // supplied.
            infos.ForEach(item=>
            {
                item.FileType = d.NODENAME;
            });

            // The caller's list has already been modified at this point, even if the update fails.
            return dal.UpdateAttachment(infos, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取评审导入页面附件信息的值
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AttachmentInfo> GetCADDrawingInfo(int projectID, out string statusCode, out string errMsg)
        {
            // IDs of 0 or below are rejected before the dictionary is consulted, so no lookup
            // happens for them.
            if (projectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }

            // Must stay the same pair as UpdateCADDrawingInfo, or this getter would stop finding
            // the files that method saves.
            DataDict d = WorkFlowSupport.getNodeFromDataDic("CAD设计图", "文件类型");

            if (d == null || d.NODEID <= 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return null;
            }

            // Filters the project's attachments by the entry's NODEVALUE, while the writer stores
            // NODENAME in FileType; both come from the same dictionary row.
            return dal.GetAttachment(projectID, d.NODEVALUE,out statusCode,out errMsg);
        }

        /// <summary>
        /// Writer for the 评审文档 category and the counterpart of GetPsDocInfo; it follows the same
        /// check, lookup and stamp sequence as the other fixed-type writers.
        /// </summary>
        public int UpdatePsDocInfo(List<AttachmentInfo> infos, out string statusCode, out string errMsg)
        {
            if (infos == null || infos.Count == 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:附件信息为空";
                return -1;
            }

            // If this entry is absent from the dictionary, the method returns -1 with 1019 and
            // nothing is saved.
            DataDict d = WorkFlowSupport.getNodeFromDataDic("评审文档", "文件类型");

            if (d == null || d.NODEID <= 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return -1;
            }
            // Every item receives the 评审文档 NODENAME, whatever it held before.
            infos.ForEach(item => 
            {
                item.FileType = d.NODENAME;
            });

            return dal.UpdateAttachment(infos, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取审批通过导入页面附件信息的值
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AttachmentInfo> GetPsDocInfo(int projectID, out string statusCode, out string errMsg)
        {
            // Reads the 评审文档 category that UpdatePsDocInfo writes.
            if (projectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }

            // Same lookup pair as UpdatePsDocInfo; a change in one must be matched in the other.
            DataDict d = WorkFlowSupport.getNodeFromDataDic("评审文档", "文件类型");

            if (d == null || d.NODEID <= 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return null;
            }

            // Returns the data layer's list; the null returns above come from this method's own
            // checks.
            return dal.GetAttachment(projectID, d.NODEVALUE, out statusCode, out errMsg);
        }

        /// <summary>
        /// 更新施施工平面图信息
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateSGDrawingInfo(List<AttachmentInfo> infos, out string statusCode, out string errMsg)
        {
            // Rejects a null or empty list with 3001 before the dictionary lookup.
            if (infos == null || infos.Count == 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:附件信息为空";    
                return -1;
            }
            // 施工图 under 文件类型 is the pair GetAttachmentInfo and GetSGDrawingInfo read by.
            DataDict d = WorkFlowSupport.getNodeFromDataDic("施工图", "文件类型");

            if (d == null || d.NODEID <= 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return -1;
            }
            // FileType is overwritten on each item with the resolved NODENAME.
            infos.ForEach(item =>
            {
                item.FileType = d.NODENAME;
            });

            return dal.UpdateAttachment(infos, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取施工平面图导入页面附件信息的值
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AttachmentInfo> GetSGDrawingInfo(int projectID, out string statusCode, out string errMsg)
        {
            // Differs from GetAttachmentInfo, which reads the same category, in rejecting an ID of
            // 0 as well.
            if (projectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }

            // A NODEID of 0 is treated as missing here, while GetAttachmentInfo accepts it.
            DataDict d = WorkFlowSupport.getNodeFromDataDic("施工图", "文件类型");

            if (d == null || d.NODEID <= 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return null;
            }

            // The data layer receives the int project ID and the NODEVALUE of the 施工图 entry.
            return dal.GetAttachment(projectID, d.NODEVALUE, out statusCode, out errMsg);
        }

        /// <summary>
        /// 更新施工结的附件信息
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateJGDrawingInfo(List<AttachmentInfo> infos, out string statusCode, out string errMsg)
        {
            // Writer for the 竣工图 category, paired with GetJGDrawingInfo.
            if (infos == null || infos.Count == 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:附件信息为空";
                return -1;
            }
            // The 竣工图 entry must exist with a positive NODEID, or the method returns -1 with 1019.
            DataDict d = WorkFlowSupport.getNodeFromDataDic("竣工图", "文件类型");

            if (d == null || d.NODEID <= 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return -1;
            }
            // Every item is stamped with the 竣工图 NODENAME before the save.
            infos.ForEach(item=>
            {
                item.FileType = d.NODENAME;
            });
            // The result and status come from UpdateAttachment, the same data method every writer
            // in this class uses.
            return dal.UpdateAttachment(infos, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取施工竣工图导入页面附件信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AttachmentInfo> GetJGDrawingInfo(int projectID, out string statusCode, out string errMsg)
        {
            // IDs of 0 or below give null with status 3001.
            if (projectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }

            // Same pair as UpdateJGDrawingInfo, so it reads what that method saved.
            DataDict d = WorkFlowSupport.getNodeFromDataDic("竣工图", "文件类型");

            if (d == null || d.NODEID <= 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return null;
            }

            // The resolved NODEVALUE selects the 竣工图 attachments for the project.
            return dal.GetAttachment(projectID, d.NODEVALUE, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取合同拟定页面的工程信息
        /// </summary>
        /// <returns></returns>
        public List<ContractCaseInfo> GetContractProjectList(string projectName,string applyNumber,int pageIndex,int pageSize,string orderFields,string direction)
        {
            // pageIndex comes before pageSize here, the reverse of
            // GetContractProjectListWithPaging, so the two methods cannot share positional
            // arguments.
            return dal.GetContractProjectList(projectName,applyNumber,pageIndex,pageSize,orderFields,direction);
        }

        /// <summary>
        /// 分页显示符合条件记录
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="applyNumber"></param>
        /// <param name="acceptNumber"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ContractCaseInfo> GetContractProjectListWithPaging(string projectName, string applyNumber, string acceptNumber, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Paged version with totalNum, statusCode and errMsg out values, all set by the data
            // call.
            return dal.GetContractProjectListWithPaging(projectName, applyNumber, acceptNumber, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>
        /// 录入合同编号
        /// </summary>
        /// <param name="contractNO"></param>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public int SaveContractNO(string projectID, string contractNO, string saveMan, string contractType)
        {
            // projectID comes first and contractNO second, despite the doc comment's parameter
            // order; the int result is the data layer's.
            return dal.SaveContractNO(projectID, contractNO, saveMan, contractType);
        }
        /// <summary>
        /// 水表拆卸页面显示工程
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="projectName"></param>
        /// <param name="applyNumber"></param>
        /// <param name="acceptNumber"></param>
        /// <returns></returns>
        public List<MeterHookCaseInfo> GetMeterHookProjectList(string userID, string projectName, string applyNumber, string acceptNumber, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // userID is a string here, while LaunchMeterHookFlow takes an int user ID.
            return dal.GetMeterHookProjectList(userID, projectName, applyNumber, acceptNumber, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }
        /// <summary>
        /// 获取当前工程下建设了水表拆卸业务的施工单位集合
        /// </summary>
        /// <returns></returns>
        public List<string> GetMeterHookMenNames(string projectID)
        {
            // projectID is forwarded unchecked; the list comes back unchanged.
            return dal.GetMeterHookMenNames(projectID);
        }

        /// <summary>
        /// 获取变更工程下建设了水表拆卸业务的施工单位集合
        /// </summary>
        /// <returns></returns>
        public List<string> GetPartFinishMenNames(string projectID)
        {
            // Uses the same projectID-in, name-list-out shape as GetMeterHookMenNames but calls a
            // different data method.
            return dal.GetPartFinishMenNames(projectID);
        }

        /// <summary>
        /// 启动水表拆卸流程
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="underTakeMan"></param>
        /// <param name="projectID"></param>
        /// <param name="opinion"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int LaunchMeterHookFlow(int UserID, string underTakeMan, string projectID, string opinion, out string errMsg)
        {
            // UserID is an int and the other arguments are strings; only errMsg is reported back,
            // with no statusCode.
            return dal.LaunchMeterHookFlow(UserID, underTakeMan, projectID, opinion, out errMsg);
        }
        /// <summary>
        /// 施工页面显示正在拆卸的工程
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="projectName"></param>
        /// <param name="applyNo"></param>
        /// <param name="acceptNo"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MeterHookCaseInfo> GetDoingMeterHookCaseInfo(string UserID, string projectName, string applyNo, string acceptNo, int pageSize, int pageIndex, string sortFields, string direction, out int totalNum, out string statusCode, out string errMsg)
        {
            // Paged list with the same out values as the other case queries.
            return dal.GetDoingMeterHookCaseInfo(UserID, projectName, applyNo, acceptNo, pageSize, pageIndex, sortFields, direction, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>
        /// 更新MobileDigRecord条码
        /// </summary>
        /// <param name="barCode">水表条码</param>
        /// <param name="meterReading">水表读数</param>
        /// <param name="joinID">用表类型，MobileDigRecord表中对应字段MeterProperty</param>
        /// <param name="oldBarCode">旧条码</param>
        /// <param name="oldMeterReading">旧读数</param>
        /// <returns></returns>
        public int UpdateMeterHookBarCode(string barCode, string steelSeal, int meterReading, string hookMan, string joinID, string oldBarCode,string oldSteelSeal, int oldMeterReading)
        {
            // The new values (barCode, steelSeal, meterReading) come first, then hookMan and
            // joinID, then the old values. Since several of them are strings, a swapped argument
            // still compiles.
            return dal.UpdateMeterHookBarCode(barCode, steelSeal, meterReading, hookMan, joinID, oldBarCode, oldSteelSeal, oldMeterReading);
        }

        /// <summary>
        /// 获取水表拆卸页面工程信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MeterHookProjectInfo> GetMeterHookProjectInfo(string projectID, out string statusCode, out string errMsg)
        {
            // Returns a list even though a single projectID is passed; the contents come from the
            // data layer.
            return dal.GetMeterHookProjectInfo(projectID, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取水表拆表表底
        /// </summary>
        /// <param name="projectID">工程编号</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MeterCustomerStat> GetMeterCustomerStatInfo(string projectID, out string statusCode, out string errMsg)
        {
            // The projectID string is passed through along with the status outputs.
            return dal.GetMeterCustomerStatInfo(projectID, out statusCode, out errMsg);
        }

        /// <summary>
        /// 更新账本状态
        /// </summary>
        /// <param name="projectID"></param>
        public int UpdateBook(string projectID)
        {
            // Returns the data layer's int and has no status outputs.
            return dal.UpdateBook(projectID);
        }
        /// <summary>
        /// 工程中所有客户表底抄录完毕
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="userName"></param>
        public int ConfirmWaterInfo(string projectID, string userName)
        {
            // userName is passed along with projectID; the result is the data layer's int.
            return dal.ConfirmWaterInfo(projectID,userName);
        }

        /// <summary>
        /// An int count for the project, taken straight from the data layer.
        /// </summary>
        public int GetCustomerHookNum(string projectID)
        {
            return dal.GetCustomerHookNum(projectID);
        }
        #endregion

        /// <summary>
        /// Count of in-progress cases for the user, returned unchanged.
        /// </summary>
        public int GetDoingProjectCaseNum(string userID)
        {
            return dal.GetDoingProjectCaseNum(userID);
        }

        /// <summary>
        /// 施工完成页面完成工程后保存施工单位录入的工程信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="contructReceiveMan"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public int UpdateContructInfo(string projectID, string contructReceiveMan, out string statusCode, out string errMsg)
        {
            // contructReceiveMan is saved against projectID; status and message come from the data
            // call.
            return dal.UpdateContructInfo(projectID, contructReceiveMan, out statusCode, out errMsg);
        }

        /// <summary>
        /// 启动水表验表流程
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="underTakeMan"></param>
        /// <param name="projectID"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int LaunchMeterCheckFlow(int UserID, string underTakeMan, string projectID, out string errMsg)
        {
            // Uses the same int user ID convention as LaunchMeterHookFlow but takes no opinion
            // argument.
            return dal.LaunchMeterCheckFlow(UserID, underTakeMan, projectID, out errMsg);
        }

        #region 收费模块
        /// <summary>
        /// 根据指定条件分页获取单据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="acceptNO"></param>
        /// <param name="registerMan"></param>
        /// <param name="registerTimeFrom"></param>
        /// <param name="registerTimeTo"></param>
        /// <param name="makeBillTimeFrom"></param>
        /// <param name="makeBillTimeTo"></param>
        /// <param name="state"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<BillInfo> GetBillInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction, string acceptNO, string registerMan, string registerTimeFrom, string registerTimeTo, string makeBillTimeFrom, string makeBillTimeTo, string state, out int totalNum, out string statusCode, out string errMsg)
        {
            // Date bounds are strings passed as From/To pairs; their format is not checked here.
            return dal.GetBillInfoWithPaging(pageSize, pageNum, sortFields, direction, acceptNO, registerMan, registerTimeFrom, registerTimeTo, makeBillTimeFrom, makeBillTimeTo, state, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取各种收费类型的单位名的集合
        /// </summary>
        /// <returns></returns>
        public List<string> GetBillInfoQueryCon()
        {
            // The public name is shortened from the data method GetBillInfoQueryCondition; the
            // list is returned unchanged.
            return dal.GetBillInfoQueryCondition();
        }

        /// <summary>
        /// 点击删除按钮删除单据
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public int DeleteBillInfo(int billId)
        {
            // billId is forwarded without a range check.
            return dal.DeleteBillInfo(billId);
        }

        /// <summary>
        /// 更新或返回流水号
        /// </summary>
        /// <param name="billInfo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public int AddOrUpdateBillInfo(BillInfo billInfo, out string statusCode, out string errMsg)
        {
            // A single call serves both add and update; the returned int is the data layer's.
            return dal.AddOrUpdateBillInfo(billInfo, out statusCode, out errMsg);
        }

        public int AddOrUpdateMeterInfo(WaterMeterStorsge model, out string statusCode, out string errMsg)
        {
            // Same add-or-update pattern for a WaterMeterStorsge model.
            return dal.AddOrUpdateMeterInfo(model, out statusCode, out errMsg);
        }
        #endregion

        #region 结算协议
        /// <summary>
        /// 获取施工页面施工结算协议附件信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AttachmentInfo> GetSettlementProtocolInfos(int projectID, out string statusCode, out string errMsg)
        {
            // Rejects IDs of 0 or below with 3001 before the lookup.
            if (projectID <= 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:不明确的工程";
                return null;
            }

            // 施工结算协议 under 文件类型 is shared with UpdateSettleProtocolAttachment.
            DataDict d = WorkFlowSupport.getNodeFromDataDic("施工结算协议", "文件类型");

            if (d == null || d.NODEID <= 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return null;
            }

            // The NODEVALUE of the settlement-protocol entry filters the project's attachments.
            return dal.GetAttachment(projectID, d.NODEVALUE, out statusCode, out errMsg);
        }

        /// <summary>
        /// 更新施工上传施工结算协议附件信息
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateSettleProtocolAttachment(List<AttachmentInfo> infos, out string statusCode, out string errMsg)
        {
            // An empty or null list returns -1 with 3001.
            if (infos == null || infos.Count == 0)
            {
                statusCode = "3001";
                errMsg = "EX13001:附件信息为空";
                return -1;
            }

            // Must match the pair used by GetSettlementProtocolInfos, so saved files can be found
            // again.
            DataDict d = WorkFlowSupport.getNodeFromDataDic("施工结算协议", "文件类型");

            if (d == null || d.NODEID <= 0)
            {
                statusCode = "1019";
                errMsg = "EX21019:可能需要更新数据库,请联系DBA";
                return -1;
            }

            // Each item's FileType is replaced by the entry's NODENAME.
            infos.ForEach(item =>
            {
                item.FileType = d.NODENAME;
            });

            // The caller's list is already changed before this save.
            return dal.UpdateAttachment(infos, out statusCode, out errMsg);
        }

        /// <summary>
        /// 更新水表工程结算协议导入页面的信息
        /// </summary>
        /// <param name="sePro"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateSettlementProtocolInfo(SettlementProtocol sePro, out string statusCode, out string errMsg)
        {
            // Forwards to UpdateSettlementProtocol, whose name lacks the Info suffix.
            return dal.UpdateSettlementProtocol(sePro, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取水表工程结算协议的信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public SettlementProtocol GetSettlementFieldsInfo(string projectID, out string statusCode, out string errMsg)
        {
            // Forwards to GetSettlementFields.
            return dal.GetSettlementFields(projectID, out statusCode, out errMsg);
        }
        #endregion

        #region 工程验收
        /// <summary>
        /// 更新工程验收记录到表
        /// </summary>
        /// <param name="fac"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateFinalAcceptanceInfo(FinalAcceptance fac, out string statusCode, out string errMsg)
        {
            // One of three writers that take the same FinalAcceptance object; each forwards it to
            // a different data method.
            return dal.UpdateFinalAcceptanceInfo(fac, out statusCode, out errMsg);
        }
        /// <summary>
        /// Same FinalAcceptance input as the method above, but it goes to
        /// UpdateConstructionTeamSettle.
        /// </summary>
        public int UpdateConstructionTeamSettle(FinalAcceptance fac, out string statusCode, out string errMsg)
        {
            return dal.UpdateConstructionTeamSettle(fac, out statusCode, out errMsg);
        }

        /// <summary>
        /// Calls the data method of the same name, including its spelling.
        /// </summary>
        public int UpdateProjectRevnueSituation(FinalAcceptance fac, out string statusCode, out string errMsg)
        {
            return dal.UpdateProjectRevnueSituation(fac, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取工程验收的信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public FinalAcceptance GetFinalAcceptanceInfo(string projectID, out string statusCode, out string errMsg)
        {
            // Reads back the FinalAcceptance for projectID.
            return dal.GetFinalAcceptanceInfo(projectID, out statusCode, out errMsg);
        }
        #endregion

        #region 财务结算
        /// <summary>
        /// 更新财务结算信息
        /// </summary>
        /// <param name="fse"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateFinancialInfo(FinancialSettle fse, out string statusCode, out string errMsg)
        {
            // Forwards to UpdateFinancialSettle.
            return dal.UpdateFinancialSettle(fse, out statusCode, out errMsg);
        }

        /// <summary>
        /// 获取财务结算信息
        /// </summary>
        /// <param name="projectID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public FinancialSettle GetFinancialSettleInfo(string projectID, out string statusCode, out string errMsg)
        {
            // Returns the data layer's FinancialSettle for projectID.
            return dal.GetFinancialSettleInfo(projectID, out statusCode, out errMsg);
        }
        #endregion

        /// <summary>
        /// 获取相应表中有多少条记录
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public int GetRecordsCount(string tableName,string where)
        {
            // @where is the verbatim form of the identifier where and names the same parameter;
            // tableName and where reach GetRecordCounts unchanged.
            return dal.GetRecordCounts(tableName, @where);
        }

        /// <summary>
        /// 获取所有的勘探员字段
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public List<string> GetExploreMansForQuery(string UserID, out string statusCode, out string errMsg)
        {
            // Forwards to GetAllExporeManToList with the user ID and status outputs.
            return dal.GetAllExporeManToList(UserID, out statusCode, out errMsg);
        }

        /// <summary>
        /// 施工完成度详细
        /// </summary>
        /// <param name="projectID">工程Id</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ConstructionStateModel> GetConstructionState(string projectID, out string statusCode, out string errMsg)
        {
            // Returns the data layer's list for projectID.
            return dal.GetConstructionState(projectID, out statusCode, out errMsg);
        }

        /// <summary>
        /// 施工完成情况
        /// </summary>
        /// <param name="projectID">工程ID</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ConstuctionSurpvisionModel> GetConstructionSupervision(string projectID, out string statusCode, out string errMsg)
        {
            // Same shape as GetConstructionState but returns ConstuctionSurpvisionModel items.
            return dal.GetConstructionSupervision(projectID, out statusCode, out errMsg);
        }
        #endregion
    }
}
