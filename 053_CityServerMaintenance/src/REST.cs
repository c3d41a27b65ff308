/*
 * Exposes the maintenance back end as a WCF REST service. Most operations create a Lawer.Status or
 * Lawer.Results and call one method of AccountOper, TaskOper, PlanOper, CareOper, ImpAndExpOper or
 * DeptOper. They receive a status code and message through out parameters, copy them into
 * statusCode and errMsg, and add the row total to totalRcdNum for paged lists. Paging values
 * arrive as strings and are parsed here. The department QR-code, patrol-staff and task-state
 * operations build SQL in this class instead, run it through the database helpers, and pass most
 * quoted values through EscapeSql. The class has no fields, so calls share no state and need no
 * order.
 */
using CityServer.Lawer;
using CityServer.Maintenance.DAL;
using CityServer.Maintenance.Model;
using CityServer.Maintenance.Model.maintenanceInfo;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Text;
using TelnoDex;
using MapGISCitySvr_Patrol_Standard.Entity;

namespace CityServer.Maintenance
{
    /// <summary>
    /// With ConcurrencyMode.Multiple, WCF may run several calls on one instance at once. This works
    /// because the class has no fields: every method uses only locals and the operation objects it
    /// creates itself. MaxItemsInObjectGraph raises how many objects the serializer accepts in one
    /// message, so large result lists can be sent in a single response.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]//兼容asp.net的session
    public class REST : IREST
    {
        //测试服务是否正常
        public string test()
        {
            // Fixed health-check reply that touches no database and no operation class, so a
            // success here only shows that the service host answers.
            return "success";
        }
        /// <summary>
        /// 更新台账表的关联关系
        /// </summary>
        /// <returns></returns>
        public Lawer.Status InitSonAccountTable(string userID, string bizName)
        {
            // Calls the static AccountOper.InitLinkAccountTable and returns only its status code
            // and message; no data comes back to the caller.
            Lawer.Status outStatus = new Lawer.Status();
            string status = "";
            string errMsg = "";
            AccountOper.InitLinkAccountTable(userID, bizName, out status, out errMsg);

            outStatus.statusCode = status;
            outStatus.errMsg = errMsg;
            return outStatus;
        }
        #region 台账模块

        /// <summary>
        /// 根据系统名称得到系统下的设备类型
        /// 2017-11-23
        /// </summary>
        /// <param name="sys">系统名称</param>
        /// <returns>各类型设备数量列表</returns>
        public Lawer.Results<SysItem> GetAccountSysTypes(string sys, string bizName)
        {
            // sys and bizName are passed through unchanged, and getMe is replaced outright by the
            // list the operation returns rather than appended to.
            Lawer.Results<SysItem> result = new Lawer.Results<SysItem>();
            string status = "";
            string errMsg = "";
            AccountOper oper = new AccountOper();
            result.getMe = oper.GetAccountSysTypes(sys,bizName, out status, out errMsg);

            result.say.statusCode = status;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 获取设备中设备分组信息
        /// </summary>
        /// <param name="sys"></param>
        /// <returns></returns>
        public Lawer.Results<GroupItem> GetAccountGroupInfo(string sys)
        {
            // Same pattern as the type lookup, but keyed by sys alone; the returned group list
            // replaces getMe.
            Lawer.Results<GroupItem> result = new Lawer.Results<GroupItem>();

            string status = "";
            string errMsg = "";
            AccountOper oper = new AccountOper();
            result.getMe = oper.GetAccountGroupInfo(sys, out status, out errMsg);

            result.say.statusCode = status;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 获取设备中设备分组信息
        /// </summary>
        /// <param name="sys"></param>
        /// <returns></returns>
        public Lawer.Results<GroupItem> GetAccountGroupInfoPost(Stream requestStream)
        {
            // Reads the whole POST body as URL-encoded form text using the system default code
            // page. A body of sys=A yields "A" for the sys key, and a body without sys yields
            // null.
            var dic = System.Web.HttpUtility.ParseQueryString(new System.IO.StreamReader(requestStream, Encoding.Default).ReadToEnd());
            // Delegates to the GET variant, so both routes produce identical responses for the
            // same sys value.
            return GetAccountGroupInfo(dic["sys"]);
        }

       
        /// <summary>
        /// 根据分页要求和查询条件，获取台账列表
        /// 2017-11-23
        /// </summary>
        /// <param name="sys">系统名称</param>
        /// <param name="fault">搜索关键字</param>
        /// <param name="all">是否是检索全部</param>
        /// <param name="startTime">入库开始时间</param>
        /// <param name="endTime">入库结束时间</param>
        /// <param name="startTimeBF">报废开始时间</param>
        /// <param name="endTimeBF">报废结束时间</param>
        /// <param name="status">设备状态</param>
        /// <param name="info">备注信息</param>
        /// <param name="param">分组参数集合</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="fj">是否包含附件，1或0</param>
        /// <param name="userName">检索用户名，来自检索用户接口返回值</param>
        /// <param name="sortFields">排序字段名</param>
        /// <param name="direction">排序方向：asc/desc</param>
        /// <returns>设备台账列表，分页的页面信息</returns>
        public Lawer.Results<string> GetAccountList(string fault, string sys, bool all, string startTime, string endTime, string startTimeBF,
             string endTimeBF, string status, string info, AccountParams param, string pageIndex, string pageSize, string fj, string userName,string sortFields,string direction)
        {
            // Builds a one-element result: the operation returns the whole page as a single
            // string, which becomes the only item of getMe, while totalCount goes to totalRcdNum.
            Lawer.Results<string> result = new Lawer.Results<string>();
            string st = "";
            string err = "";
            int totalCount = 0;
            int ipageSize = 0;
            int ipageIndex = 0;
            // int.TryParse leaves zero when the text is missing or not numeric. pageSize "20"
            // becomes 20, while "" or "abc" becomes 0, and that zero is passed on as is.
            int.TryParse(pageSize, out ipageSize);
            int.TryParse(pageIndex, out ipageIndex);
            AccountOper oper = new AccountOper();
            // param must be non-null, because its station, dept and groupValue members are read
            // here. station and dept go between status and info, and groupValue goes before the
            // paging values.
            result.getMe.Add(oper.GetAccountList(fault, sys, all, startTime, endTime, startTimeBF,
             endTimeBF, status, param.station, param.dept, info, param.groupValue, ipageIndex, ipageSize, fj, userName,sortFields,direction, out totalCount,  out st, out err));

            result.say.statusCode = st;
            result.say.errMsg = err;
            result.totalRcdNum = totalCount;
            return result;
        }


        /// <summary>
        /// 删除台账设备
        /// 2017-11-23
        /// </summary>
        /// <param name="idInfos">设备EMID列表</param>
        /// <param name="userId">操作人用户Id</param>
        /// <returns>状态信息</returns>
        public Lawer.Status DeleteEquips(List<string> idInfos, string userId)
        {
            Lawer.Status status = new Lawer.Status();
            string st = "";
            string err = "";
            AccountOper oper = new AccountOper();
            // idInfos and userId go to AccountOper.DeleteEquips unchanged; the response is built
            // from the st and err values the operation sets.
            bool ret = oper.DeleteEquips(idInfos, userId, out st, out err);

            status.statusCode = st;
            status.errMsg = err;
            return status;

        }
        /// <summary>
        /// 批量改变负责人
        /// 2017-11-23
        /// </summary>
        /// <param name="idInfos">设备EMID列表</param>
        /// <param name="personName">新负责人名称</param>
        /// <param name="userId">操作人用户Id</param>
        /// <param name="remark">焦点地图本地库记录的附带信息 </param>
        /// <returns>状态信息</returns>
        public Lawer.Status ChangePerson(List<string> idInfos, string personName, string userId, string remark)
        {
            Lawer.Status status = new Lawer.Status();
            string st = "";
            string err = "";
            AccountOper oper = new AccountOper();
            // remark is forwarded untouched, together with the new person name and the operator's
            // Id, in that order.
            bool ret = oper.ChangePerson(idInfos, personName,userId,remark, out st, out err);

            status.statusCode = st;
            status.errMsg = err;
            return status;
        }
        /// <summary>
        /// 批量改变设备状态
        /// 2017-11-23
        /// </summary>
        /// <param name="idInfos">设备ID列表</param>
        /// <param name="status">新状态</param>
        /// <param name="userId">操作人用户Id</param>
        /// <returns>状态信息</returns>
        public Lawer.Status ChangeStatus(List<string> idInfos, string status, string userId)
        {
            // The status parameter is the new equipment state passed to the operation. The
            // response object is named egStatus so the two stay apart.
            Lawer.Status egStatus = new Lawer.Status();
            string st = "";
            string err = "";
            AccountOper oper = new AccountOper();
            bool ret = oper.ChangeStatus(idInfos, status, userId, out st, out err);

            egStatus.statusCode = st;
            egStatus.errMsg = err;
            return egStatus;
        }
        /// <summary>
        /// 保存台账信息
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="userId"></param>
        /// <param name="data"></param>
        /// <returns>操作表的条数，没有保存成功为-1</returns>
        public Lawer.Results<int> SaveTableDataInfo(string tableName, string userId, FlowNodeMeta data)
        {
            Lawer.Results<int> result = new Lawer.Results<int>();

            string st = "";
            string err = "";
            AccountOper oper = new AccountOper();
            // userId is passed after the out arguments to match the operation's signature. The
            // returned count becomes the single element of getMe, whatever st says.
            int ret = oper.SaveTableDataInfo(tableName, data, out st, out err, userId);
            result.getMe.Add(ret);
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;

        }
        /// <summary>
        /// 保存台账信息
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="id">表中要找的ID对应的key，若填""，则使用表中自带的ID进行查找</param>
        /// <param name="key">表中要找的字段名称</param>
        /// <param name="value">表中要找的字段对应的值</param>
        /// <param name="userId"></param>
        /// <param name="data"></param>
        /// <returns>操作表的条数，没有保存成功为-1</returns>
        public Lawer.Results<int> EditTableData(string tableName, string key, string value, string id, string userId, FlowNodeMeta data)
        {
            Lawer.Results<int> result = new Lawer.Results<int>();

            string st = "";
            string err = "";
            AccountOper oper = new AccountOper();
            // When an id is supplied but no key, the lookup falls back to the ID column: id "15"
            // with key "" becomes key "ID" and value "15". When key is non-blank, id is ignored
            // and key and value are used as given.
            if (!string.IsNullOrWhiteSpace(id) && string.IsNullOrWhiteSpace(key))
            {
                key = "ID";
                value = id;
            }
            int ret = oper.EditTableDataInfo(tableName, key, value, data, out st, out err, userId);
            result.getMe.Add(ret);
            result.say.statusCode = st;
            result.say.errMsg = err;
            return result;

        }

        /// <summary>
        /// 导入耦合设备台账
        /// </summary>
        /// <param name="importCoupling"></param>
        /// <returns></returns>
        public Lawer.Status ImportCoupling(ImportCoupling importCoupling, string userId)
        {
            // The "0000" start value is always replaced, because ImportCoupling must assign its
            // out parameter. importCoupling must be non-null, since filePath and idInfos are read
            // from it.
            string status = "0000";
            string errMsg = "";
            Lawer.Status result = new Lawer.Status();
            AccountOper oper = new AccountOper();
            oper.ImportCoupling(importCoupling.filePath, importCoupling.idInfos, userId, out status, out errMsg);

            result.statusCode = status;
            result.errMsg = errMsg;

            return result;
        }

        #endregion

        #region 计划任务模块
        /// <summary>
        /// 由计划手动创建任务
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="planId"></param>
        /// <returns></returns>
        public Lawer.Status CreateTask(string uid, string planId)
        {
            
            // Passes the literal "1" as the third argument and returns TaskOper's Status object as
            // is, without copying fields.
            return TaskOper.CreateTask(uid, planId, "1");
            
        }


        /// <summary>
        /// 由任务调度自动创建任务和设备
        /// </summary>   
        /// <returns></returns>
        public Lawer.Status CreateTaskAuto(string dispatchTask)
        {
           // dispatchTask is forwarded unparsed, and the Status comes straight from TaskOper.
           return TaskOper.CreateTaskAuto(dispatchTask);
        }


        /// <summary>
        /// 分页获取计划列表
        /// </summary>
        /// <param name="searchInfo">检索信息：计划名称，站点，创建人，执行人</param>
        /// <param name="dateFrom">筛选开始日期：2017-01-01格式</param>
        /// <param name="dateTo">筛选结束日期：2017-01-01格式</param>
        /// <param name="pageIndex">当前页码：整数字符串，从1起，小于1时返回全部记录</param>
        /// <param name="pageSize">每页记录量：整数字符串，小于1时返回全部记录</param>
        /// <returns></returns>
        public Lawer.Results<YHPlanList> GetPlanList(string uid, string dateFrom, string dateTo, string pageIndex, string pageSize, string searchInfo,string station, string createMan,string executor,string department)
        {
            Lawer.Results<YHPlanList> result = new Lawer.Results<YHPlanList>();
            string status = "";
            string errMsg = "";
            int totalCount = 0;
            int ipageSize = 0;
            int ipageIndex = 0;
            // Unparseable page values become 0 before they reach PlanOper; uid and the filter
            // strings go through unchanged.
            int.TryParse(pageSize, out ipageSize);
            int.TryParse(pageIndex, out ipageIndex);
            PlanOper oper = new PlanOper();
            result.getMe = oper.GetPlanList(uid,dateFrom, dateTo, ipageIndex, ipageSize, searchInfo,station,createMan,executor, department,out totalCount, out status, out errMsg);
            result.say.statusCode = status;
            result.say.errMsg = errMsg;
            result.totalRcdNum = totalCount;
            return result;
        }
        /// <summary>
        /// 获取台账设备的生命周期数据
        /// </summary>
        /// <param name="bizName">业务名称，台账类型</param>
        /// <param name="emId">设备ID</param>
        /// <returns></returns>
        public Lawer.Results<LifeCycleModel> GetLifeCycleData(string bizName, string emId)
        {
            // The initial "0000" is overwritten by the out parameter, and the lifecycle list from
            // AccountOper replaces getMe.
            string status = "0000";
            string err = "";
            Lawer.Results<LifeCycleModel> result = new Lawer.Results<LifeCycleModel>();
            AccountOper oper = new AccountOper();
            result.getMe = oper.GetLifeCycleData(bizName, emId, out status, out err);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        /// 根据设备Id或设备号获取设备信息（）
        /// </summary>
        /// <param name="userID">用户Id</param>
        /// <param name="bizName">台账表中业务名称字段值</param>
        /// <param name="deviceNo">台账表中设备号字段值</param>
        /// <returns></returns>
        public Lawer.Results<FlowNodeMeta> GetDeviceInfo(string userID, string bizName, string deviceNo)
        {
            Lawer.Results<FlowNodeMeta> result = new Lawer.Results<FlowNodeMeta>();
            string errCode = "";
            string errMsg = "";

            Dictionary<string, string> attrInfo;
            // Looks up by deviceNo only and passes null for the device Id. The attribute
            // dictionary that also comes back is discarded in this operation.
            var deviceInfo = new AccountOper().GetDeviceInfo(userID, bizName, deviceNo, null, out attrInfo, out errCode, out errMsg);
            // getMe stays empty when no device object is returned, while the status code still
            // reports the lookup outcome.
            if (deviceInfo != null)
            {
                result.getMe.Add(deviceInfo);
            }
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 根据设备Id或设备号获取设备信息及设备当前任务（）
        /// </summary>
        /// <param name="userID">用户Id</param>
        /// <param name="bizName">台账表中业务名称字段值</param>
        /// <param name="deviceNo">台账表中设备号字段值</param>
        /// <returns></returns>
        public Lawer.Results<DeviceTasks> GetDeviceAndTasks(string userID, string bizName, string deviceNo)
        {
            Lawer.Results<DeviceTasks> result = new Lawer.Results<DeviceTasks>();
            string errCode = "";
            string errMsg = "";

            Dictionary<string, string> attrInfo;
            var deviceInfo = new AccountOper().GetDeviceInfo(userID, bizName, deviceNo, null, out attrInfo, out errCode, out errMsg);
            // The task lookup runs only when the device lookup returned "0000". Any other code
            // leaves getMe empty and reports the device lookup's own status.
            if ("0000".Equals(errCode))
            {
                // Bundles the attribute dictionary and the node metadata of the same device, so
                // the client receives both views in one item.
                DeviceTasks deviceTasks = new DeviceTasks();
                deviceTasks.deviceInfo = attrInfo;
                deviceTasks.flowNodeMeta = deviceInfo;
                int recordNum;
                // Fetches the device's tasks in state 已分派 by passing deviceNo in the fourth
                // position and leaving every other filter blank. errCode and errMsg are
                // overwritten here, so the final status reflects this task query, not the device
                // lookup.
                List<Task> tasks=DeviceTaskInfo.deviceTaskInfoList2TaskList( new TaskOper().GetYHDeviceTask(userID, "已分派", "", deviceNo, "", "", "", "", "", "", "", out recordNum,out errCode,out errMsg));
                if (tasks != null)
                {
                    deviceTasks.tasks.AddRange(tasks);
                }
                // totalRcdNum counts the device, not its tasks: it is 1 when node metadata exists
                // and keeps its default otherwise. The DeviceTasks item is added below either way.
                if (deviceTasks.flowNodeMeta != null)
                {
                    result.totalRcdNum = 1;
                }
                result.getMe.Add(deviceTasks);
            }
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 根据设备Id或设备号获取设备信息及设备当前任务（）
        /// </summary>
        /// <param name="userID">用户Id</param>
        /// <param name="bizName">台账表中业务名称字段值</param>
        /// <param name="deviceId">设备Id</param>
        /// <returns></returns>
        public Lawer.Results<DeviceTasks> GetDeviceAndTasksById(string userID, string bizName, string deviceId)
        {
            Lawer.Results<DeviceTasks> result = new Lawer.Results<DeviceTasks>();
            string errCode = "";
            string errMsg = "";

            Dictionary<string, string> attrInfo;
            // Same flow as GetDeviceAndTasks, but the lookup uses deviceId with a null device
            // number.
            var deviceInfo = new AccountOper().GetDeviceInfo(userID, bizName, null, deviceId, out attrInfo, out errCode, out errMsg);
            if ("0000".Equals(errCode))
            {
                DeviceTasks deviceTasks = new DeviceTasks();
                deviceTasks.deviceInfo = attrInfo;
                deviceTasks.flowNodeMeta = deviceInfo;
                int recordNum;
                // Here deviceId fills the fifth argument and the device number slot is blank, the
                // mirror of the by-number variant; the status is again overwritten by this query.
                List<Task> tasks = DeviceTaskInfo.deviceTaskInfoList2TaskList(new TaskOper().GetYHDeviceTask(userID, "已分派", "", "", deviceId, "", "", "", "", "", "", out recordNum, out errCode, out errMsg));
                if (tasks != null)
                {
                    deviceTasks.tasks.AddRange(tasks);
                }
                if (deviceTasks.flowNodeMeta != null)
                {
                    result.totalRcdNum = 1;
                }
                result.getMe.Add(deviceTasks);
            }
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 根据设备Id或设备号获取设备台账属性信息
        /// </summary>
        /// <param name="userID">用户Id</param>
        /// <param name="bizName">台账表中业务名称字段值</param>
        /// <param name="deviceNo">台账表中设备号字段值</param>
        /// <param name="deviceId">设备Id</param>
        /// <returns>成功时getMe字段包含字典结构的设备属性信息</returns>
        public Lawer.Results<KeyValuePair<string,string> > GetDeviceAttributeInfo(string userID, string bizName, string deviceNo, string deviceId)
        {
            Lawer.Results<KeyValuePair<string, string>> result = new Lawer.Results<KeyValuePair<string, string>>();
            string status;
            string errCode;
            string resultCode = "";
            string errMsg = "";

            Dictionary<string, string> attrInfo;
            // A non-blank deviceNo wins, and deviceId is used only when deviceNo is null, empty or
            // whitespace. For example, deviceNo " " with deviceId "7" looks up by Id.
            if (!string.IsNullOrWhiteSpace(deviceNo))
            {
                // Of the four out values, only resultCode and errMsg reach the response; status
                // and errCode are received and not passed on.
                attrInfo = new AccountOper().GetDeviceAttrInfoByNo(userID, bizName, deviceNo, out status, out errCode, out resultCode, out errMsg);
            }
            else {
                attrInfo = new AccountOper().GetDeviceAttrInfoById(userID, bizName, deviceId, out status, out errCode, out resultCode, out errMsg);
            }
            if (attrInfo != null)
            {
                // AddRange enumerates the dictionary, so each attribute becomes one key/value pair
                // in getMe, in the dictionary's enumeration order.
                result.getMe.AddRange(attrInfo);
            }
            result.say.statusCode = resultCode;
            result.say.errMsg = errMsg;

            return result;
        }
        /// <summary>
        /// 分页获取任务列表
        /// </summary>
        /// <param name="userID">用户Id</param>
        /// <param name="taskStatus">任务状态</param>
        /// <param name="taskSearchKeyword">任务查询关键字</param>
        /// <param name="startTime">泛指开始时间</param>
        /// <param name="endTime">泛指结束时间</param>
        /// <param name="pageIndex">分页索引</param>
        /// <param name="pageSize">每页记录条数</param>
        /// <param name="orderField">排序字段名</param>
        /// <param name="isDesc">是否倒序：1表识倒序排序，其他值为正序</param>
        /// <returns></returns>
        public Lawer.Results<Task> GetTasks(string userID, string taskStatus, string taskSearchKeyword, string startTime, string endTime, string pageIndex, string pageSize, string orderField, string isDesc)
        {
            Lawer.Results<Task> result = new Lawer.Results<Task>();
            string errCode = "";
            string errMsg = "";
            int recordNum;
            // Paging, ordering and isDesc stay strings here and are handed to TaskOper as
            // received, unlike the list operations that convert paging values locally.
            List< Task> tasks = new TaskOper().GetYHTask(userID, taskStatus,taskSearchKeyword,startTime, endTime, pageIndex,  pageSize,  orderField,  isDesc,out recordNum, out errCode, out errMsg);
            if (tasks != null)
            {
                result.getMe.AddRange(tasks);
            }

            // recordNum, the count TaskOper reports, goes to totalRcdNum independently of how many
            // tasks were added to getMe.
            result.totalRcdNum = recordNum;
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 获取台账设备生命周期数据
        /// </summary>
        /// <param name="bizName">台账类型</param>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="deviceId">设备Id</param>
        /// <param name="operType">操作类型，YH:养护，GX:更新养护最新日期</param>
        /// <returns></returns>
        public Lawer.Results<Lifecycle> GetDeviceLifecycle(string bizName, string deviceNo, string deviceId, string operType)
        {
            Lawer.Results<Lifecycle> result = new Lawer.Results<Lifecycle>();
            string errCode = "";
            string errMsg = "";

            // operType and both identifiers, deviceNo and deviceId, are forwarded exactly as
            // received, and the lifecycle list replaces getMe.
            result.getMe = new AccountOper().GetLifecycle(bizName, deviceNo, deviceId, operType, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 获取台账设备事件生命周期维修记录数据
        /// </summary>
        /// <param name="bizName">台账类型</param>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="deviceId">设备Id</param>
        /// <returns></returns>
        public Results<EventItem> GetDeviceRepairRecord(string bizName, string deviceNo, string deviceId)
        {
            Lawer.Results<EventItem> result = new Lawer.Results<EventItem>();
            string errCode = "";
            string errMsg = "";

            // Forwards both identifiers as received and replaces getMe with the repair record list
            // from AccountOper.
            result.getMe = new AccountOper().GetDeviceRepairRecord(bizName, deviceNo, deviceId, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 根据任务，按设备温度分组查询设备信息
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="taskFeedbackState">任务分组后的设备反馈状态，"feedbacked"或"unfeedback"</param>
        /// <param name="searchKeyword">任务设备查询关键字</param>
        /// <param name="searchBizNames">分组后的设备类型列表，形式如：业务表列表：表1,表2,...</param>
        /// <param name="dept">分组后的部门</param>
        /// <returns></returns>
        public Lawer.Results<DeviceBaseInfo> GetDevicesByTaskId(string taskId, string taskFeedbackState, string searchKeyword, string searchBizNames, string dept)
        {
            Lawer.Results<DeviceBaseInfo> result = new Lawer.Results<DeviceBaseInfo>();
            string errCode = "";
            string errMsg = "";

            // All five filters go straight to TaskOper, and searchBizNames keeps its
            // comma-separated form.
            result.getMe = new TaskOper().GetDevicesByTaskId(taskId,taskFeedbackState, searchKeyword, searchBizNames,dept, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 获取当前登录人（单位人员）具有的任务下的设备列表
        /// </summary>
        /// <param name="userID">用户Id</param>
        /// <param name="deviceFeedbackState">设备反馈状态，"feedbacked"或"unfeedback"</param>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="deviceSearchKeyword">设备查询关键字</param>
        /// <returns></returns>
        public Lawer.Results<DeviceTaskInfo> GetAllTaskDevices(string userID, string deviceFeedbackState, string deviceNo, string deviceSearchKeyword)
        {
            Lawer.Results<DeviceTaskInfo> result = new Lawer.Results<DeviceTaskInfo>();
            string errCode = "";
            string errMsg = "";
            int recordNum;
            // Restricts the query to tasks in state 已分派. The feedback state, device number and
            // keyword fill the third, fourth and seventh slots, and the rest are blank.
            List<DeviceTaskInfo> deviceTaskList = new TaskOper().GetYHDeviceTask(userID, "已分派", deviceFeedbackState, deviceNo, "", "", deviceSearchKeyword, "", "", "", "", out recordNum, out errCode, out errMsg);

            result.getMe = deviceTaskList;
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            // totalRcdNum is the size of the returned list, not the recordNum total from the
            // query, and a null list gives 0.
            result.totalRcdNum = deviceTaskList == null ? 0 : deviceTaskList.Count;
            return result;
        }

        /// <summary>
        /// 获取指定任务下的所有设备类型列表
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="deptName">部门名称</param>
        /// <returns></returns>
        public Lawer.Results<string> GetDeviceBizNamesByTaskId(string taskId, string deptName)
        {
            Lawer.Results<string> result = new Lawer.Results<string>();
            string errCode = "";
            string errMsg = "";

            // taskId and deptName pass through unchanged, and the list of device type names
            // replaces getMe.
            result.getMe = new TaskOper().GetDeviceBizNamesByTaskId(taskId, deptName, out errCode, out errMsg);
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// 获取设备任务反馈的数据Schema描述
        /// </summary>
        /// <param name="deviceNo">设备编号</param>
        /// <param name="taskNo">任务编号</param>
        /// <returns></returns>
        public Lawer.Results<FlowNodeMeta> GetFeedbackSchemaByDeviceNo(string deviceNo, string taskNo)
        {
            Lawer.Results<FlowNodeMeta> result = new Lawer.Results<FlowNodeMeta>();
            string status = "";
            string errMsg = "";
            try
            {
                // The factory call sits inside the try, so any exception from building CareOper or
                // reading its schema becomes status 1005 with the exception message instead of
                // reaching WCF.
                CareOper oper = CareOper.CreateByDeviceNo(deviceNo, taskNo);
                result.getMe = oper.GetFeedbackTableSchema(out status, out errMsg);
                result.say.statusCode = status;
                result.say.errMsg = errMsg;
            }
            catch (Exception ex)
            {
                result.say.statusCode = "1005";
                result.say.errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 获取设备任务反馈的数据Schema描述
        /// </summary>
        /// <param name="deviceId">设备Id</param>
        /// <param name="taskNo">任务编号</param>
        /// <returns></returns>
        public Lawer.Results<FlowNodeMeta> GetFeedbackSchemaByDeviceId(string deviceId, string taskNo)
        {
            Lawer.Results<FlowNodeMeta> result = new Lawer.Results<FlowNodeMeta>();
            string status = "";
            string errMsg = "";
            try
            {
                // Same as the by-number schema lookup, but the operator is built from the device
                // Id; exceptions again map to status 1005.
                CareOper oper = CareOper.CreateByDeviceId(deviceId, taskNo);
                result.getMe = oper.GetFeedbackTableSchema(out status, out errMsg);
                result.say.statusCode = status;
                result.say.errMsg = errMsg;
            }
            catch (Exception ex)
            {
                result.say.statusCode = "1005";
                result.say.errMsg = ex.Message;
            }
            return result;
        }
        /// <summary>
        /// 设备任务反馈
        /// </summary>
        /// <param name="flowNodeMeta"></param>
        /// <param name="userID"></param>
        /// <param name="deviceNo"></param>
        /// <param name="deviceId">设备Id，为""时取deviceNo,优先取deviceId</param>
        /// <param name="taskNo"></param>
        /// <returns></returns>
        public Lawer.Results<int> DeviceFeedback(FlowNodeMeta flowNodeMeta, string userID, string deviceNo, string deviceId,  string taskNo)
        {
            Lawer.Results<int> result = new Lawer.Results<int>();
            string errCode = "";
            string errMsg = "";

            try
            {
                CareOper oper;
                // deviceNo takes precedence: when it is non-blank, the operator is built from the
                // number. deviceId is used only when deviceNo is null, empty or whitespace.
                if(!string.IsNullOrWhiteSpace(deviceNo))
                {
                    oper = CareOper.CreateByDeviceNo(deviceNo, taskNo);
                }
                else
                {
                    oper = CareOper.CreateByDeviceId(deviceId, taskNo);
                }
                // The saved record count becomes the single element of getMe. If an exception is
                // thrown first, getMe stays empty and the status is 1005.
                int recordNum=oper.SaveFeedbackData(userID, flowNodeMeta, out errCode, out errMsg);
                result.getMe.Add(recordNum);

                result.say.statusCode = errCode;
                result.say.errMsg = errMsg;
            }
            catch (Exception ex)
            {
                result.say.statusCode = "1005";
                result.say.errMsg = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 设备到位
        /// </summary>
        /// <param name="deviceId">设备Id，为""时取deviceNo,优先取deviceId</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="userID">用户Id</param>
        /// <returns></returns>
        public Lawer.Status DeviceArrive(string deviceId, string taskId,  string userID)
        {
            Lawer.Status result = new Lawer.Status();
            string status = "";
            string errMsg = "";

            // The static helper reports through out parameters; deviceId and taskId are passed in
            // that order, ahead of userID.
            CareOper.DeviceArrive(deviceId, taskId, userID, out status, out errMsg);
            result.statusCode = status;
            result.errMsg = errMsg;

            return result;
        }

        /// <summary>
        /// 设备到位
        /// </summary>
        /// <param name="deviceNo">设备编号，优先取deviceId</param>
        /// <param name="userID">用户Id</param>
        /// <returns></returns>
        public Lawer.Status DeviceArriveByNo(string deviceNo, string userID)
        {
            Lawer.Status result = new Lawer.Status();
            string status = "";
            string errMsg = "";

            // Uses the two-argument DeviceArrive overload, so no task Id is involved and the
            // device is identified only by its number.
            CareOper.DeviceArrive(deviceNo, userID, out status, out errMsg);
            result.statusCode = status;
            result.errMsg = errMsg;
            return result;
        }
        /// <summary>
        /// 删除计划
        /// </summary>
        /// <param name="planId"></param>
        /// <returns></returns>
        public Status DeletePlan(string planId)
        {
            // Returns PlanOper's Status unchanged; no local status is built.
            return PlanOper.DeletePlan(planId);
        }
        /// <summary>
        /// 修改计划
        /// </summary>
        /// <param name="editData"></param>
        /// <returns></returns>
        public Status EditPlan(EditTaskInfo editData)
        {
            // The edit data goes to PlanOper as one object, and its Status is returned directly.
            return PlanOper.EditPlan(editData);
        }

        #endregion

        #region 报修记录模块
        /// <summary>
        /// 事件的部件的维修记录 2017-11-25
        /// </summary>
        /// <param name="bizName">业务名称，台账类型</param>
        /// <param name="emId">设备Id</param>
        /// <returns>设备的维修记录列表容器</returns>
        public Lawer.Results<EventItem> GetRepairRecordData(string userID,string bizName, string emId)
        {
            string status = "0000";
            string err = "";
            Lawer.Results<EventItem> result = new Lawer.Results<EventItem>();
            AccountOper oper = new AccountOper();
            // userID is forwarded ahead of bizName and emId, and the starting "0000" is
            // overwritten by the out parameter.
            result.getMe = oper.GetRepairRecordData(userID,bizName, emId, out status, out err);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }
        #endregion

        #region 调度记录模块
        /// <summary>
        /// 事件的部件的调度记录 2017-11-25
        /// </summary>
        /// <param name="bizName">业务名称，台账类型</param>
        /// <param name="emId">设备Id</param>
        /// <returns>设备的调度记录列表容器</returns>
        public Lawer.Results<AllocationModel> GetAllocationRecordData(string userID,string bizName, string emId)
        {
            string status = "0000";
            string err = "";
            Lawer.Results<AllocationModel> result = new Lawer.Results<AllocationModel>();
            AccountOper oper = new AccountOper();
            // Mirrors the repair record lookup but asks AccountOper for allocation records of the
            // same device.
            result.getMe = oper.GetAllocationRecordData(userID,bizName, emId, out status, out err);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }
        #endregion

        #region 养护组织模块
        /// <summary>
        /// 分页获取养护任务列表
        /// </summary>
        /// <param name="searchInfo">检索信息：计划名称，站点，创建人，执行人</param>
        /// <param name="dateFrom">筛选开始日期：2017-01-01格式</param>
        /// <param name="dateTo">筛选结束日期：2017-01-01格式</param>
        /// <param name="pageIndex">当前页码：整数字符串，从1起，小于1时返回全部记录</param>
        /// <param name="pageSize">每页记录量：整数字符串，小于1时返回全部记录</param>
        /// <param name="equipType">指定养护类型</param>
        /// <returns></returns>
        public Lawer.Results<YHTaskList> GetTaskList(string uid, string dateFrom, string dateTo,
            string pageIndex, string pageSize, string searchInfo, string station, string createMan, string executor,string cycle,string status, string taskType,string planId,string orderField,string isDesc,string equipType)
        {
            Lawer.Results<YHTaskList> result = new Lawer.Results<YHTaskList>();
            string st = "";
            string errMsg = "";
            int totalCount = 0;
            int ipageSize = 0;
            int ipageIndex = 0;
            // Both paging values go through TryParse, so unparseable text is sent as 0; the other
            // fourteen filters pass through as strings.
            int.TryParse(pageSize, out ipageSize);
            int.TryParse(pageIndex, out ipageIndex);
            TaskOper oper = new TaskOper();
            result.getMe = oper.GetTaskList(uid, dateFrom, dateTo,
             ipageIndex, ipageSize, searchInfo, station, createMan, executor, cycle, status, taskType, planId, orderField, isDesc, equipType,out totalCount,  out st, out errMsg);
            result.say.statusCode = st;
            result.say.errMsg = errMsg;
            result.totalRcdNum = totalCount;
            return result;
        }

        /// <summary>
        /// 根据任务Id删除任务
        /// </summary>
        /// <param name="taskId">季度计划Id</param>
        /// <returns></returns>
        public Lawer.Status DeleteTask(string taskId)
        {
            // Returns TaskOper's Status without change; taskId is not checked here.
            return TaskOper.DeleteTask(taskId);
        }
        /// <summary>
        /// 根据任务Id修改任务
        /// </summary>
        /// <param name="editData">季度任务信息</param>
        /// <returns></returns>
        public Lawer.Status EditTask(EditTaskInfo editData)
        {
            // The whole edit object is handed to TaskOper, whose Status is returned as is.
            return TaskOper.EditTask(editData);
        }
        /// <summary>
        /// 分页获取养护任务状态数
        /// </summary>
        /// <param name="searchInfo">检索信息：计划名称，站点，创建人，执行人</param>
        /// <param name="dateFrom">筛选开始日期：2017-01-01格式</param>
        /// <param name="dateTo">筛选结束日期：2017-01-01格式</param>
        /// <param name="pageIndex">当前页码：整数字符串，从1起，小于1时返回全部记录</param>
        /// <param name="pageSize">每页记录量：整数字符串，小于1时返回全部记录</param>
        /// <returns></returns>
        public Lawer.Results<TaskItemState> GetStatusNum(string uid, string dateFrom, string dateTo, string pageIndex, string pageSize, string searchInfo, string station, string createMan, string executor, string cycle, string taskType, string equipType)
        {
            Lawer.Results<TaskItemState> result = new Lawer.Results<TaskItemState>();
            string status = "";
            string errMsg = "";
            int totalCount = 0;
            int ipageSize = 0;
            int ipageIndex = 0;
            int.TryParse(pageSize, out ipageSize);
            int.TryParse(pageIndex, out ipageIndex);
            TaskOper oper = new TaskOper();
            // Same paging conversion as GetTaskList. The list of per-state counts replaces getMe,
            // and totalCount goes to totalRcdNum.
            result.getMe = oper.GetStatusNum(uid, dateFrom, dateTo, ipageIndex, ipageSize, searchInfo, station, createMan, executor, cycle, taskType, equipType, out totalCount, out status, out errMsg);
            result.say.statusCode = status;
            result.say.errMsg = errMsg;
            result.totalRcdNum = totalCount;
            return result;
        }

        /// <summary>
        /// 获取台账设备的养护记录数据
        /// </summary>
        /// <param name="bizName">业务名称，台账类型</param>
        /// <param name="emId">设备ID</param>
        /// <returns></returns>
        public Lawer.Results<MaintainModel> GetMaintainRecordData(string bizName, string emId)
        {
            string status = "0000";
            string err = "";
            Lawer.Results<MaintainModel> result = new Lawer.Results<MaintainModel>();
            AccountOper oper = new AccountOper();
            // bizName and emId are forwarded unchanged, and the maintenance records replace getMe.
            result.getMe = oper.GetMaintainRecordData(bizName, emId, out status, out err);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }
        #endregion

        #region 导出导入设备台账模块

        /// <summary>
        /// 导出模板
        /// </summary>
        /// <param name="exportName"></param>
        /// <param name="bizInfo"></param>
        /// <returns></returns>
        public Lawer.Results<string> ExportTemplate(string exportName, List<string> bizInfo)
        {
            string status = "0000";
            string err = "";
            string ret = "";
            Results<string> result = new Results<string>();
            ImpAndExpOper oper = new ImpAndExpOper();
            
            // The value returned by ImpAndExpOper is added as the single element of getMe whatever
            // status it reports.
            ret = oper.ExportTemplate(exportName, bizInfo, out status, out err);
            result.say.statusCode = status;
            result.say.errMsg = err;
            result.getMe.Add(ret);
            return result;
        }

        /// <summary>
        /// 导入模板数据
        /// 2017-12-05
        /// </summary>
        /// <param name="userName">执行导入操作用户名</param>
        /// <param name="filePath">用户选择的本地导入文件路径</param>
        /// <returns></returns>
        public Status ImportTemplateData(string userName, string filePath)
        {
            string status = "0000";
            string err = "";
            Status result = new Status();
            ImpAndExpOper oper = new ImpAndExpOper();
            // filePath and userName are passed in the reverse order of this method's parameters,
            // to match the operation's signature.
            oper.ImportTemplateData(filePath, userName, out status, out err);
            result.statusCode = status;
            result.errMsg = err;
            return result;

        }
        #endregion

        #region 养护计划模块
        /// <summary>
        /// 调度指派任务
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <returns></returns>
        public Lawer.Status DispatchTask(string taskId)
        {
            // Dispatch is a static TaskOper call whose Status is returned directly.
            return TaskOper.DispatchTask(taskId);
        }

        /// <summary>
        /// 根据任务Id获取任务详细信息
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <returns></returns>
        public Lawer.Results<YHTaskDetail> GetTaskDetail(string taskId)
        {
            string status = "0000";
            string err = "";
            Lawer.Results<YHTaskDetail> result = new Lawer.Results<YHTaskDetail>();
            TaskOper oper = new TaskOper();
            // The task detail list replaces getMe, and the out status overwrites the initial
            // "0000".
            result.getMe = oper.GetTaskDetail(taskId,out status,out err);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }
        #endregion

        #region 创建养护计划模块
        /// <summary>
        /// 对于给定的用户Id，获取其能操作的计划周期配置信息
        /// </summary>
        /// <param name="userID">用户Id</param>
        /// <returns></returns>
        public Lawer.Results<MapGISCitySvr_Patrol_Standard.Entity.CycleInfo> FetchPlanCycleList(string userID)
        {
            string status = "0000";
            string err = "";
            Results<MapGISCitySvr_Patrol_Standard.Entity.CycleInfo> result = new Results<MapGISCitySvr_Patrol_Standard.Entity.CycleInfo>();
            PlanOper oper = new PlanOper();
            // FetchPlanCycleList reports no status, so the response always carries "0000" and an
            // empty message, whatever the list holds.
            result.getMe = oper.FetchPlanCycleList(userID);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }
        /// <summary>
        /// 创建临时计划
        /// </summary>
        /// <param name="planData"></param>
        /// <returns></returns>

        public Status CreatePlan(CreatePlanInfo planData)
        {
            // Plan creation returns PlanOper's Status directly; nothing is checked here.
            return PlanOper.CreatePlan(planData);                       
        }

        /// <summary>
        /// 临时任务
        /// </summary>
        /// <param name="taskData"></param>
        /// <returns></returns>
        public Status CreateTempTask(CreatePlanInfo taskData)
        {
            // Temporary tasks use the same CreatePlanInfo shape as plans but a separate PlanOper
            // entry point.
            return PlanOper.CreateTempTask(taskData);
        }
        #endregion

        #region 获取设备列表信息
        /// <summary>
        /// 获取所有设备设施类型
        /// 2017-12-07
        /// </summary>
        /// <param name="bizName">业务名称</param>
        /// <returns>状态信息</returns>
        public Lawer.Results<string> getEquipmentType(string bizName)
        {
            Lawer.Results<string> result = new Lawer.Results<string>();
            string status = "0000";
            string errMsg = "";
            AccountOper oper = new AccountOper();

            // The list of equipment type names replaces getMe, and the out status overwrites the
            // initial "0000".
            result.getMe = oper.getEquipmentType(bizName, out status, out errMsg);
            result.say.errMsg = errMsg;
            result.say.statusCode = status;

            return result;
        }
        /// <summary>
        /// 获取部件登记数据
        /// </summary>
        /// <returns></returns>
        public Lawer.Results<EquipmentModel> GetEquipmentList(string pageSize, string pageIndex, string bizName,string emType ,string emInfo, string station,string status, string department,string sTime,string eTime)
        {
            Lawer.Results<EquipmentModel> result = new Lawer.Results<EquipmentModel>();
            string st = "";
            string errMsg = "";
            int totalCount = 0;
            int ipageSize = 0;
            int ipageIndex = 0;
            // pageIndex is parsed first and then pageSize. The operation takes them as size then
            // index, the reverse of this method's parameter list.
            int.TryParse(pageIndex, out ipageIndex);
            int.TryParse(pageSize, out ipageSize);
            AccountOper oper = new AccountOper();
            result.getMe = oper.GetEquipmentList(ipageSize, ipageIndex, bizName,emType, emInfo,station, status, department, sTime, eTime, out totalCount, out st, out errMsg);

            result.say.statusCode = st;
            result.say.errMsg = errMsg;
            // The parsed page index is echoed in currentPageIndex, so pageIndex "3" returns 3 and
            // "x" returns 0.
            result.currentPageIndex = ipageIndex;
            result.totalRcdNum = totalCount;
            return result;
        }

        #endregion

        #region 获取部件班次
        /// <summary>
        ///生成每个部件的gisNumber 和 initDate
        /// </summary>
        /// <param name="bizInfo">业务信息</param>
        /// <returns></returns>
        public Lawer.Status GenerateGisNumber(string sysInfo, List<string> bizInfo)
        {
            string status = "0000";
            string err = "";
            Lawer.Status result = new Lawer.Status();
            AccountOper oper = new AccountOper();
            // Reports status only; sysInfo and bizInfo go through unchanged.
            oper.GenerateGisNumber(sysInfo,bizInfo, out status, out err);
            result.statusCode = status;
            result.errMsg = err;

            return result;
        }
        #endregion

        #region 上报
        /// <summary>
        /// 流程上报
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public Lawer.Status PostFlowNodeDatas(FlowInfoPostParams param)
        {
            Lawer.Status status = new Lawer.Status();
            string recordnum = "";//rest服务返回收文编号错误
            string errMsg ="";
            // One posting pass runs per comma-separated entry of eqInfo. "a,b,c" gives three
            // passes, and an empty string still gives one pass. eqInfo must be non-null for Split.
            string[] eqList = param.eqInfo.Split(',');
            foreach (var item in eqList)
            {
                bool isCustom = false;
                // The interface document name is looked up from the flow name on every pass; a
                // blank result means no custom handler applies.
                string docName = FlowMethod.GetInterfaceDocByFlowName(param.caseInfo.FlowName);
                if (!string.IsNullOrWhiteSpace(docName))
                {
                    // The custom handler's return value decides whether the standard path runs.
                    // When it returns true, FlowConfigOper is skipped, and the handler's recordnum
                    // and errMsg become the values carried forward.
                    isCustom = TelnoDex.Interface.CustomPostFlowNodeData(docName, (FlowInfoPostParam)param, out recordnum, out errMsg);
                }
                // Standard posting runs when no custom document exists or when the custom handler
                // returned false.
                if (!isCustom)
                {
                    new FlowConfigOper().PostFlowNodeData((FlowInfoPostParam)param, out recordnum, out errMsg);
                    // A non-blank errMsg from the standard path stops the loop at once, so later
                    // entries are not posted. recordnum becomes the status code, and the message
                    // gets the interruption prefix.
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.statusCode = recordnum;
                        status.errMsg = "事件上报中断，业务类型：" + errMsg;
                        return status;
                    }
                }
            }
            // After all passes, the status comes from the last pass. A message left by a custom
            // handler is therefore returned without the interruption prefix.
            status.statusCode = recordnum;
            status.errMsg = errMsg;
            return status;
        }

        /// <summary>
        /// 维修记录添加
        /// 2018-1-24
        /// </summary>
        /// <param name="tableName">维修记录表名</param>
        /// <returns></returns>
        public Lawer.Status addRepairRecord(string tableName, string eventID, string eqInfo, string userName)
        {
            string status = "0000";
            string err = "";
            Lawer.Status result = new Lawer.Status();
            AccountOper oper = new AccountOper();

            // tableName, eventID, eqInfo and userName are forwarded in order; only the operation's
            // status and message are returned.
            oper.addRepairRecord(tableName, eventID, eqInfo, userName, out status, out err);
            result.statusCode = status;
            result.errMsg = err;

            return result;
        }
        #endregion

        #region 事件上报
        /// <summary>
        /// 输入事件信息,选择部件(逻辑是选择台账数据)
        ///     运营统计上报获取设备列表
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <returns></returns>
        public Lawer.Results<EquipInfo> GetEventEqmentList(string eventType, string tableName,string eventCode)
        {
            string status = "0000";
            string err = "";
            Lawer.Results<EquipInfo> result = new Lawer.Results<EquipInfo>();
            AccountOper oper = new AccountOper();
            // eventType, tableName and eventCode are forwarded unchanged, and the equipment list
            // replaces getMe.
            result.getMe = oper.GetEventEqmentList(eventType, tableName, eventCode, out status, out err);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }

        /// <summary>
        ///  获取设备养护页面的 设备养护情况
        /// </summary>
        /// <param name="planId">计划Id</param>
        /// <returns></returns>
        public Lawer.Results<EquipInfo> GetYHPlanEquipmentList(string planId)
        {
            string status = "0000";
            string err = "";
            Lawer.Results<EquipInfo> result = new Lawer.Results<EquipInfo>();
            PlanOper oper = new PlanOper();
            // planId is the only input, and the equipment maintenance list from PlanOper replaces
            // getMe.
            result.getMe = oper.GetYHPlanEquipmentList(planId, out status, out err);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }
        #endregion

        /// <summary>
        /// 添加设备部件登记表二维码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Lawer.Status addEquipmentQRCode(List<QRCodeModel> data)
        {
            Lawer.Status status = new Lawer.Status();
            string result = "0000";
            string errMsg = "";
            AccountOper oper = new AccountOper();
            // The list is forwarded as is, and only the operation's code and message come back to
            // the caller.
            oper.addEquipmentQRCode(data, out result, out errMsg);
            status.errMsg = errMsg;
            status.statusCode = result;
            return status;
        }

        #region 运营中心
        /// <summary>
        /// 业务信息
        /// parent关系
        /// </summary>
        /// <returns></returns>
        public Lawer.Results<BizInfoModel> GetBizInfoData()
        {
            string result = "0000";
            string errMsg = "";

            AccountOper oper = new AccountOper();
            Lawer.Results<BizInfoModel> results_sub1 = new Lawer.Results<BizInfoModel>();
            // Takes no filter; the business info list from AccountOper replaces getMe, with its
            // code and message.
            results_sub1.getMe = oper.GetBizInfoData(out result, out errMsg);
            results_sub1.say.statusCode = result;
            results_sub1.say.errMsg = errMsg;

            return results_sub1;
        }

        /// <summary>
        /// 设备数量
        /// </summary>
        /// <param name="bizName">业务名称</param>
        /// <returns></returns>
        public Lawer.Results<BizEquipmentNumber> GetBizEquipmentNumber(string bizName, string sysType)
        {
            string result = "0000";
            string errMsg = "";

            AccountOper oper = new AccountOper();
            Lawer.Results<BizEquipmentNumber> results_sub1 = new Lawer.Results<BizEquipmentNumber>();
            // bizName and sysType both go to AccountOper, and the counts list replaces getMe.
            results_sub1.getMe = oper.GetBizEquipmentNumber(bizName, sysType, out result, out errMsg);
            results_sub1.say.statusCode = result;
            results_sub1.say.errMsg = errMsg;
            return results_sub1;
        }

        /// <summary>
        /// 故障数量
        /// </summary>
        /// <param name="bizName">业务名称</param>
        /// <returns></returns>
        public Lawer.Results<BizEquipmentNumber> GetEquipmentFaultNumber(string bizName)
        {
            string result = "0000";
            string errMsg = "";

            AccountOper oper = new AccountOper();
            Lawer.Results<BizEquipmentNumber> results_sub1 = new Lawer.Results<BizEquipmentNumber>();
            // Same shape as the equipment count, but keyed by bizName alone.
            results_sub1.getMe = oper.GetEquipmentFaultNumber(bizName, out result, out errMsg);
            results_sub1.say.statusCode = result;
            results_sub1.say.errMsg = errMsg;
            return results_sub1;
        }

        /// <summary>
        /// 维修数量总数
        /// </summary>
        /// <param name="date">日期年或月，例如2017,或者2017.11</param>
        /// <returns></returns>
        public Results<MaintainNumberModel> GetMaintainNumber(string date)
        {
            string result = "0000";
            string errMsg = "";

            AccountOper oper = new AccountOper();
            Lawer.Results<MaintainNumberModel> results_sub1 = new Lawer.Results< MaintainNumberModel>();
            // date is passed through as text without any parsing or checking here.
            results_sub1.getMe = oper.GetMaintainNumber(date, out result, out errMsg);
            results_sub1.say.statusCode = result;
            results_sub1.say.errMsg = errMsg;
            return results_sub1;
        }

        /// <summary>
        /// 养护数量总数
        /// </summary>
        /// <param name="date"> 日期年或月，例如2017,或者2017.11</param>
        /// <returns></returns>
        public Results<RepairNumberModel> GetRepairNumber(string date)
        {
            string result = "0000";
            string errMsg = "";

            AccountOper oper = new AccountOper();
            Lawer.Results<RepairNumberModel> results_sub = new Lawer.Results<RepairNumberModel>();
            // Same pattern as GetMaintainNumber, reading a different AccountOper count with the
            // same date text.
            results_sub.getMe = oper.GetRepairNumber(date, out result, out errMsg);
            results_sub.say.statusCode = result;
            results_sub.say.errMsg = errMsg;
            return results_sub;
        }
        #endregion

        #region 二维码
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal, e.g.
            // a'b becomes a''b. Null stays null instead of becoming an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取设备类型下的部门列表
        /// </summary>
        /// <param name="bizName"></param>
        /// <returns></returns>
        public List<string> GetDerpartmentQrcode(List<string> bizName)
        {

            // Collects, in first-seen order, the departments used in the ledger tables configured
            // under each of the given parent device names.
            List<string> adepartmentName = new List<string>();
            // a holds every name added so far, concatenated into one string; the duplicate test
            // below checks whether a new name already occurs inside it.
            string a = "";
            for (int i = 0; i < bizName.Count; i++)
            {
                // Finds ledger table names: device names whose parent is bizName[i] are matched to
                // 业务名称 in the maintenance configuration. DISTINCT keeps each table once, even if
                // several device types share it.
                string departmentSql = @"select  distinct 设备台账表 from 设备养护配置表 where 业务名称 in  
                                    (select 设备名称 from 设备关系配置表 where 父设备名称  in ('" + EscapeSql(bizName[i]) + "'))";
                DataTable departmentTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(departmentSql);
                foreach (DataRow curRow in departmentTable.Rows)
                {
                    string bizName1 = curRow["设备台账表"].ToString();
                    // The table name comes from the configuration row and is placed in the SQL
                    // unquoted; only rows whose 是否删除 is 0 or NULL are read.
                    string tableSql = "select 所属部门 from " + bizName1 + " where (是否删除 = 0 or 是否删除 is null) ";
                    DataTable newTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(tableSql);
                    foreach (DataRow curRow1 in newTable.Rows)
                    {
                        string departmentName = curRow1["所属部门"].ToString();
                        // An empty department name is never added, because every string contains
                        // the empty string.
                        if (!a.Contains(departmentName))
                        {
                            a = a + departmentName;
                            adepartmentName.Add(departmentName);
                        }
                    }
                }

            }
            return adepartmentName;
        }

        /// <summary>
        /// 增加部门码
        /// </summary>
        /// <param name="name"></param>
        /// <param name="creator"></param>
        /// <returns></returns>
        public string AddDepartQrcode(string name, string creator)
        {
            // The returned text is the only result: a duplicate-name message, the failed-insert
            // message, or whatever message ExecuteNonQuery left when a row was inserted.
            string strErrMsg = "";
            string strStatus = "";
            //判断是否存在该部门
            if (DataBaseHelper.GetRecordCount("select ID from 设备管理_部门二维码信息表 where 部门名称 = '" + EscapeSql(name) + "'", out strStatus) > 0)
            {
                // The existence check counts rows with exactly this name, and any positive count
                // stops this method before it inserts anything.
                strErrMsg = "已经存在该部门:" + name;
                return strErrMsg;
            }

            // Creation time is stored as day-only text in yyyy-MM-dd form, with no time of day.
            string time = System.DateTime.Now.ToString("yyyy-MM-dd");

            string insertSql = "insert into  设备管理_部门二维码信息表(部门名称,创建人,创建时间)  values('" + EscapeSql(name) + "','" + EscapeSql(creator) + "','" + time + "')";
            if (DataBaseHelper.ExecuteNonQuery(insertSql, out strErrMsg) < 1)
            {
                // Fewer than one affected row replaces the helper's message with the SQL text
                // followed by the failure note.
                strErrMsg = insertSql + ",插入数据失败！";
            }
            return strErrMsg;
        }

        /// <summary>
        /// 获取一个部门的信息
        /// </summary>
        /// <param name="departmentName"></param>
        /// <returns></returns>
        public List<Dictionary<string, string>> GetDepartQrcode(string departmentName)
        {
            string strStatus = "";
            List<Dictionary<string, string>> resultList = new List<Dictionary<string, string>>();
            // 1=1 lets optional conditions be appended with and. Rows flagged 是否删除 = '1' are
            // excluded, and NULL counts as not deleted.
            string sql = "select * from 设备管理_部门二维码信息表 where 1=1 and (是否删除 <> '1' or 是否删除 is NULL)";
            if (!string.IsNullOrEmpty(departmentName))
            {
                // Substring match: the escaped name is wrapped in % on both sides, and a null or
                // empty departmentName skips this filter and returns every non-deleted row.
                sql += " and 部门名称 like '%" + EscapeSql(departmentName) + "%'";
            }

            DataTable table = DataBaseHelper.ExecuteDataTable(sql, out strStatus);

            // A null table or one with no rows gives an empty list, not null.
            if (table != null && table.Rows.Count > 0)
            {
                foreach (DataRow row in table.Rows)
                {
                    Dictionary<string, string> rowInfo = new Dictionary<string, string>();
                    foreach (DataColumn cname in table.Columns)
                    {
                        string ckey = cname.ColumnName;
                        // Every column is copied by name. Convert.ToString turns DBNull into an
                        // empty string, so NULL columns appear as "".
                        rowInfo[ckey] = Convert.ToString(row[ckey]);
                    }

                    resultList.Add(rowInfo);
                }
            }
            return resultList;
        }

        /// <summary>
        /// 删除部门
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string DelDepartQrcode(string id)
        {
            string status = "";
            // Removes the row itself, unlike the 是否删除 flag the read query filters on; the helper's
            // status text is the return value.
            DataBaseHelper.ExecuteNonQuery("delete 设备管理_部门二维码信息表  where ID = '" + EscapeSql(id) + "'", out status);

            return status;
        }

        /// <summary>
        /// 保存二维码信息到服务器端
        /// </summary>
        /// <param name="dataArr">部门名称与二维码图片数据列表</param>
        /// <returns></returns>
        public string AddEquipmentQRCodeNew(List<string> dataArr)
        {
            string strStatus = "";
            string errMsg = "";
            // Entries are handled in order, and the method returns on the first failure, so files
            // and rows saved for earlier entries stay in place.
            for (int i = 0; i < dataArr.Count; i++)
            {
                // Each entry is read as a department name, a hyphen, then a data string whose part
                // after the first comma is Base64. Text before the first hyphen is the name, e.g.
                // D1-prefix,<Base64> gives D1.
                string departmentName = dataArr[i].Split('-')[0];
                // The name becomes a file name, so characters invalid in file names and the names
                // . and .. are refused before anything is written.
                if (departmentName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || departmentName == "." || departmentName == "..")
                {
                    return "失败" + "部门名称有误:" + departmentName;
                }
                // An entry with no hyphen, or with no comma after it, throws an index exception,
                // and invalid Base64 throws FormatException; neither is caught here.
                byte[] bytes = Convert.FromBase64String(dataArr[i].Split('-')[1].Split(',')[1]);
                // Files go into a fixed folder, named after the department with a .jpg extension,
                // so a second save for the same department targets the same path.
                string fileName = @"\示例设备管理系统\部门二维码\" + departmentName + ".jpg";
                //先保存文件  
                if (FileDownload.FileCenter.AddFile(bytes, fileName, true, out errMsg))
                {
                    // Once the file is stored, the row with this department name gets the file
                    // path in its 二维码 column.
                    int updateNum = DataBaseHelper.ExecuteNonQuery("update 设备管理_部门二维码信息表 set 二维码 = '" + EscapeSql(fileName) + "' where 部门名称 = '" + EscapeSql(departmentName) + "'", out strStatus);
                    // Any status text from the helper, or zero updated rows, counts as failure. A
                    // department without a row therefore fails after its file is already saved.
                    if (strStatus != "" || updateNum < 1)
                    {
                        return "失败" + strStatus;
                    }
                }
                else
                {
                    return "失败" + errMsg;
                }
            }
            // On full success this is the last update's status text, and an empty list returns an
            // empty string.
            return strStatus;
        }
        #endregion

        #region 养护任务详情
        /// <summary>
        /// 不同部门养护详情
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public List<TaskDetailModal> GetTaskDepartDetail(string taskId)
        {
            // Returns TaskOper's list directly, without wrapping it in a Results object or adding
            // a status.
            return TaskOper.GetTaskDepartDetail(taskId);
        }
        #endregion
        #region 运营单位上报

        /// <summary>
        /// 部门处理信息反馈
        /// </summary>
        /// <param name="userID">用户ID，目前登记设备、采集任务、养护任务都要带该参数</param>
        /// <param name="deptName">部门名称</param>
        /// <param name="taskIdStr">任务ID</param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetDeptFeedbackInfo(string userID, string deptName, string taskIdStr)
        {
            Results<FlowNodeMeta> result = new Results<FlowNodeMeta>();
            string errCode = "";
            string errMsg = "";
            int taskId = 0;
            // Both values must be non-blank, and taskIdStr must parse to an integer of at least 1.
            // "12" passes, while "0" and "a" give code 1001.
            if (string.IsNullOrWhiteSpace(deptName) || string.IsNullOrWhiteSpace(taskIdStr))
            {
                errCode = "1001";
                errMsg = "查询参数不能为空";
            }
            else if (!int.TryParse(taskIdStr, out taskId) || taskId < 1)
            {
                errCode = "1001";
                errMsg = "查询参数有误";
            }
            else
            {
                // Only a non-null metadata object is added; the DeptOper code and message are
                // passed on either way.
                FlowNodeMeta flowNodeMeta = new DeptOper().GetDeptFeedbackInfo(userID, deptName, taskId, out errCode, out errMsg);
                if (flowNodeMeta != null)
                {
                    result.getMe.Add(flowNodeMeta);
                }
            }
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;

            return result;
        }



        /// <summary>
        /// 部门处理信息反馈
        /// </summary>
        /// <param name="flowNodeMeta"></param>
        /// <param name="userID">用户ID，目前登记设备、采集任务、养护任务都要带该参数</param>
        /// <param name="deptName">部门名称</param>
        /// <param name="taskIdStr">任务ID</param>
        /// <returns></returns>
        public Results<int> DeptFeedback(FlowNodeMeta flowNodeMeta, string userID, string deptName, string taskIdStr)
        {
            Results<int> result = new Results<int>();
            string errCode = "";
            string errMsg = "";
            int taskId = 0;
            // Same validation as GetDeptFeedbackInfo, with a different message for a bad task Id;
            // nothing is saved when it fails.
            if (string.IsNullOrWhiteSpace(deptName) || string.IsNullOrWhiteSpace(taskIdStr))
            {
                errCode = "1001";
                errMsg = "查询参数不能为空";
            }
            else if (!int.TryParse(taskIdStr, out taskId) || taskId < 1)
            {
                errCode = "1001";
                errMsg = "上报参数有误";
            }
            else
            {
                // A workflow Id above zero is returned as the single item. Zero or a negative Id
                // leaves getMe empty, while the DeptOper status still goes out.
                int workFlowId = new DeptOper().SaveDeptFeedbackInfo(flowNodeMeta, userID, deptName, taskId, out errCode, out errMsg);
                if (workFlowId > 0)
                {
                    result.getMe.Add(workFlowId);
                }
            }
            result.say.statusCode = errCode;
            result.say.errMsg = errMsg;

            return result;
        }

        #endregion
        #region 巡检员信息

        /// <summary>
        /// 根据部门名称获取对应巡检员【部门名称、巡检员信息】
        ///     指定某公司下能进行某任务的巡检员列表
        /// </summary>
        /// <param name="deptName"></param>
        /// <returns></returns>
        public Results<PatrolerInfoList> GetPatrolerInfoList(string deptName)
        {
            Results<PatrolerInfoList> result = new Results<PatrolerInfoList>();
            string strErr = "";
            // Selects users holding a role in groups of 类型 2 whose name starts with 站点 plus a
            // literal underscore, since [_] escapes the LIKE wildcard. The group's VISIBLE value
            // must be one of four listed values. DISTINCT drops duplicates caused by several
            // roles.
            string sql = @"	SELECT DISTINCT groups.名称 AS 站点, groups.机构ID, users.*
		                            FROM FLOW_USERS users
			                            JOIN FlOW_USER_ROLE roles ON users.用户ID = roles.用户ID
			                            JOIN FLOW_GROUPS groups ON groups.机构ID = roles.机构ID
		                            WHERE groups.类型 = 2
			                            AND groups.名称 LIKE '站点[_]%'
			                            AND (groups.VISIBLE = '业务系统' or groups.VISIBLE = '巡检系统' or groups.VISIBLE = '手持系统' or groups.VISIBLE = 'all')";
            // The 状态 filter is added only when FLOW_USERS has that column, so the query runs
            // whether or not the column exists.
            if (DataBaseHelper.ExistColumn("FLOW_USERS", "状态", out strErr))
            {
                sql += " and users.状态='正常'";
            }
            if (!string.IsNullOrEmpty(deptName))
            {
                // deptName is translated into a station value through the 所属站点 data dictionary,
                // and the first entry whose NODENAME equals deptName wins.
                List<CityWorkFlow.Entity.DataDict> dicts = CityWorkFlow.Module.WorkFlowSupport.getDataDict("所属站点");
                string stationValue = "";
                for (int i = 0; i < dicts.Count; i++)
                {
                    if (dicts[i].NODENAME == deptName)
                    {
                        stationValue = dicts[i].NODEVALUE;
                        break;
                    }
                }
                // With no dictionary match, stationValue stays empty and the query unfiltered, so
                // an unknown deptName returns patrol staff of every station.
                if (stationValue != "")
                {
                    // The station filter is applied by wrapping the query as a subquery on 站点
                    // instead of editing its WHERE clause.
                    sql = "select * from (" + sql + ") T where T.站点 = '" + stationValue + "'";
                }
                
            }

            // A null table returns with only errMsg set, and statusCode is left untouched.
            DataTable table = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out strErr);
            if (table == null)
            {
                result.say.errMsg = strErr;
                return result;
            }
            for (int i = 0; i < table.Rows.Count; i++)
            {
                PatrolerInfoList tmp = new PatrolerInfoList();
                tmp.StationName = table.Rows[i]["站点"].ToString();
                // int.Parse throws on an empty or non-numeric 机构ID or 用户ID, which ends the whole
                // request.
                tmp.StationID = int.Parse(table.Rows[i]["机构ID"].ToString());
                tmp.ID = int.Parse(table.Rows[i]["用户ID"].ToString());
                tmp.Name = table.Rows[i]["名称"].ToString();
                result.getMe.Add(tmp);
            }
            return result;

        }

        /// <summary>
        /// 更新特定任务状态(采集任务在任务详情特定任务状态的地方修改)
        /// </summary>
        public string UpdateTaskState()
        {
            string errMsg = "";
            // Pass one: not-deleted tasks in state 已分派 are checked and promoted to 已完成 once their
            // device points are done.
            DataTable tableTask = DataBaseHelper.ExecuteDataTable(@"select ID,任务结束时间 from 设备管理_养护任务表 where 1=1 and  (是否删除 is NULL  or 是否删除 <> '1') 
                                    and 任务状态 <> '已完成' and 任务状态 = '已分派'");
            // With no assigned tasks the method returns here, so the reopening pass below is
            // skipped as well.
            if (tableTask == null || tableTask.Rows.Count < 1)
            {
                return errMsg;
            }
            foreach (DataRow curRow in tableTask.Rows)
            {
                // Device points are read task by task, using the task ID converted to an integer.
                DataTable tableDeviceTask = DataBaseHelper.ExecuteDataTable(string.Format("select 需要反馈,需要扫码,是否到位,是否反馈 from 设备管理_养护任务设备点表 where 任务ID = '{0}' and  (是否删除 is NULL or 是否删除 <> '1')", Convert.ToInt32(curRow["ID"])));

                // isComplete turns false at the first unmet requirement, and unRequire stays true
                // only when no point requires feedback or a scan.
                bool isComplete = true;
                bool unRequire = true;
                foreach (DataRow row in tableDeviceTask.Rows)
                {
                    int needRescue = DBTool.ToInt(row["需要反馈"]);
                    int needCode = DBTool.ToInt(row["需要扫码"]);
                    int isReceive = DBTool.ToInt(row["是否反馈"]);
                    int isCode = DBTool.ToInt(row["是否到位"]);
                    // A point that needs feedback must have 是否反馈 = 1; its scan flag is then not
                    // looked at.
                    if (needRescue == 1)
                    {
                        unRequire = false;
                        if (isReceive != 1)
                        {
                            isComplete = false;
                            break;
                        }
                    }
                    else
                    {

                        // A point that needs no feedback but needs a scan must have 是否到位 = 1;
                        // points needing neither are ignored.
                        if (needCode == 1)
                        {
                            unRequire = false;
                            if (isCode != 1)
                            {
                                isComplete = false;
                                break;
                            }
                        }
                    }
                }
                // Worked case: points (feedback needed, fed back), (scan needed, arrived) and
                // (neither) leave isComplete true and unRequire false, so the task becomes 已完成. A
                // task with no points, or only points needing neither, keeps 已分派.
                string sql = "update 设备管理_养护任务表 set 任务状态 = '已完成'  where ID = '" + curRow["ID"].ToString() + "'";
                if ((isComplete && !unRequire) || (isComplete && !unRequire && DateTime.Now > Convert.ToDateTime(curRow["任务结束时间"])))
                    DataBaseHelper.ExecuteNonQuery(sql);
            }
            //已完成的任务若仍有设备点未完成，恢复为已分派
            DataTable allTaskCompleted = DataBaseHelper.ExecuteDataTable(@"select ID,任务结束时间 from 设备管理_养护任务表 where 1=1 and  (是否删除 is NULL  or 是否删除 <> '1') 
                                    and 任务状态 = '已完成'");
            // Pass two re-reads every 已完成 task, including ones just promoted, and applies the same
            // per-point rules.
            foreach (DataRow curRow in allTaskCompleted.Rows)
            {
                DataTable tableDeviceTask = DataBaseHelper.ExecuteDataTable(string.Format("select 需要反馈,需要扫码,是否到位,是否反馈 from 设备管理_养护任务设备点表 where 任务ID = '{0}' and  (是否删除 is NULL or 是否删除 <> '1')", Convert.ToInt32(curRow["ID"])));

                bool isComplete = true;
                bool unRequire = true;
                foreach (DataRow row in tableDeviceTask.Rows)
                {
                    int needRescue = DBTool.ToInt(row["需要反馈"]);
                    int needCode = DBTool.ToInt(row["需要扫码"]);
                    int isReceive = DBTool.ToInt(row["是否反馈"]);
                    int isCode = DBTool.ToInt(row["是否到位"]);
                    if (needRescue == 1)
                    {
                        unRequire = false;
                        if (isReceive != 1)
                        {
                            isComplete = false;
                            break;
                        }
                    }
                    else
                    {

                        if (needCode == 1)
                        {
                            unRequire = false;
                            if (isCode != 1)
                            {
                                isComplete = false;
                                break;
                            }
                        }
                    }
                }
                // A completed task goes back to 已分派 only when some point with a requirement is
                // unmet; tasks whose points require nothing stay completed.
                string sql1 = "update 设备管理_养护任务表 set 任务状态 = '已分派'  where ID = '" + curRow["ID"].ToString() + "'";
                if ((!isComplete && !unRequire) )
                    DataBaseHelper.ExecuteNonQuery(sql1);
            }

            return errMsg;
        }
        #endregion


        #region 获取执行人

        /// <summary>
        /// 获取任务下运营公司所有巡检员
        /// </summary>
        /// <returns></returns>
        public Lawer.Results<string> GetPatrilerExecuter()
        {
            string status = "0000";
            string err = "";
            Lawer.Results<string> result = new Lawer.Results<string>();
            TaskOper oper = new TaskOper();
            // Takes no filter; the string list from TaskOper replaces getMe, along with its status
            // and message.
            result.getMe = oper.GetPatrilerExecuter(out status, out err);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }


        /// <summary>
        /// 获取巡检员的部门信息
        /// </summary>
        /// <returns></returns>
        public Lawer.Results<string> GetDepartment(string userList)
        {
            string status = "0000";
            string err = "";
            Lawer.Results<string> result = new Lawer.Results<string>();
            TaskOper oper = new TaskOper();
            // userList is forwarded as a single string, and the department list replaces getMe.
            result.getMe = oper.GetDepartment(userList, out status, out err);
            result.say.statusCode = status;
            result.say.errMsg = err;
            return result;
        }
        #endregion

    }
}
