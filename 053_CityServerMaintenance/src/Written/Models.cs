// Written from their callers (053's REST, TaskOper, ImpAndExpOper and 033's device services): the
// maintenance service's result and parameter types, which no part holds.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;

namespace CityServer.Maintenance.Model
{
    /// <summary>
    /// 养护任务
    /// </summary>
    public class Task
    {
        /// <summary>
        /// Compared by value in deviceTaskInfoList2TaskList, where two Task objects with the same
        /// id count as one task.
        /// </summary>
        public long id { get; set; }
        public int planId { get; set; }
        public string taskNo { get; set; }
        public string taskType { get; set; }
        public string taskName { get; set; }
        public string execCycle { get; set; }
        /// <summary>
        /// Start, end and create times are held as strings, not DateTime, so their format is
        /// whatever the filler writes; nothing in this type parses or checks them.
        /// </summary>
        public string startTime { get; set; }
        public string endTime { get; set; }
        public string createTime { get; set; }
        public string execPersonIds { get; set; }
        public string execPersons { get; set; }
        public string createPerson { get; set; }
        public string taskState { get; set; }
        public string belongStation { get; set; }
        public string remark { get; set; }
        //已反馈、未反馈、无需反馈的设备点数
        public int feedbackCount { get; set; }
        public int unFeedbackCount { get; set; }
        public int noNeedFeedbackCount { get; set; }
        /// <summary>
        /// Device points of the task; nothing here fills it, so it stays null until a caller
        /// assigns it.
        /// </summary>
        public List<DeviceBaseInfo> taskPoints { get; set; }
    }

    /// <summary>
    /// 养护任务设备点
    /// </summary>
    public class DeviceBaseInfo
    {
        public int id { get; set; }
        public int planId { get; set; }
        public int taskId { get; set; }
        public int deviceId { get; set; }
        public string deviceName { get; set; }
        public string deviceNo { get; set; }
        public string bizName { get; set; }
        public string deviceType { get; set; }
        public string deviceInfoTable { get; set; }
        public string patrolState { get; set; }
        /// <summary>
        /// These flags are ints, not bools; in PlanOper the matching columns of the point tables
        /// (需要反馈, 是否反馈, 是否到位) are written or read as 1 for yes and 0 for no.
        /// </summary>
        public int isArrived { get; set; }
        public string arrivedPerson { get; set; }
        public string arrivedTime { get; set; }
        public int requireScan { get; set; }
        public int requireFeedback { get; set; }
        public int isNeedFeedback { get; set; }
        public int isFeedback { get; set; }
        public string feedbackPerson { get; set; }
        public string feedbackTime { get; set; }
        public string belongDept { get; set; }
        public string responsiblePerson { get; set; }
        public string deviceModel { get; set; }
        public string deviceInstallAddress { get; set; }
    }

    /// <summary>
    /// 设备点与其所在任务
    /// </summary>
    public class DeviceTaskInfo
    {
        /// <summary>
        /// Either part may be null; deviceTaskInfoList2TaskList skips entries whose task is null.
        /// </summary>
        public DeviceBaseInfo device { get; set; }
        public Task task { get; set; }

        /// <summary>
        /// The parameterless constructor leaves both parts null, for callers that set them through
        /// the properties afterwards.
        /// </summary>
        public DeviceTaskInfo() { }

        /// <summary>
        /// Stores the two references as given, without copying them or checking for null.
        /// </summary>
        public DeviceTaskInfo(DeviceBaseInfo device, Task task)
        {
            this.device = device;
            this.task = task;
        }

        /// <summary>
        /// 设备点所在的任务，每个任务一次
        /// </summary>
        public static List<Task> deviceTaskInfoList2TaskList(List<DeviceTaskInfo> list)
        {
            // A null list gives null, not an empty list, so callers must check for null; an empty
            // list gives an empty list.
            if (list == null) return null;
            List<Task> tasks = new List<Task>();
            foreach (DeviceTaskInfo item in list)
            {
                // Keeps the first Task seen for each id and drops later ones, even if they are
                // different objects with other values. For tasks with ids 5, 7 and 5 plus one null
                // task, the result is [5, 7] in input order. Exists scans the result list each
                // time, so the cost grows with the square of the number of distinct tasks.
                if (item.task != null && !tasks.Exists(t => t.id == item.task.id))
                {
                    tasks.Add(item.task);
                }
            }
            return tasks;
        }
    }

    /// <summary>
    /// 设备信息及其当前任务
    /// </summary>
    public class DeviceTasks
    {
        /// <summary>
        /// Device fields as name-to-value strings; nothing here sets it, so it stays null until
        /// assigned.
        /// </summary>
        public Dictionary<string, string> deviceInfo { get; set; }
        public FlowNodeMeta flowNodeMeta { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new instance has no tasks rather than a null list.
        /// </summary>
        public List<Task> tasks { get; set; } = new List<Task>();
    }

    /// <summary>
    /// 设备生命周期记录（设备管理_设备生命周期记录表）
    /// </summary>
    public class Lifecycle
    {
        public int id { get; set; }
        public string bizName { get; set; }
        public int deviceId { get; set; }
        public string deviceName { get; set; }
        public string operType { get; set; }
        public string operPerson { get; set; }
        public string operTime { get; set; }
        public string operDesc { get; set; }
        public string detailTable { get; set; }
        public string detailId { get; set; }
        public string pcUrl { get; set; }
        public string appUrl { get; set; }
    }

    /// <summary>
    /// 部门巡检详情
    /// </summary>
    public class TaskDetailModal
    {
        public string departmentName { get; set; }
        public DepartmentCodeInfo departmentCodeInfo { get; set; }
        public List<YHTaskDetail> yhDetail { get; set; }
    }

    /// <summary>
    /// 导入耦合设备台账
    /// </summary>
    public class ImportCoupling
    {
        public string filePath { get; set; }
        public List<string> idInfos { get; set; }
    }

    /// <summary>
    /// 调度记录（设备管理_调拨记录表）
    /// </summary>
    public class AllocationModel
    {
        /// <summary>
        /// ID is a string here, unlike the integer ID of EquipmentModel and EquipInfo.
        /// </summary>
        public string ID { get; set; }
        public string allocationTime { get; set; }
        public string allocationPerson { get; set; }
        public string operDesc { get; set; }
        public string pcUrl { get; set; }
        public string appUrl { get; set; }
    }

    /// <summary>
    /// 养护记录
    /// </summary>
    public class MaintainModel
    {
        public int taskId { get; set; }
        public string taskNo { get; set; }
        public string taskName { get; set; }
        public string taskCycle { get; set; }
        public string feedbackPerson { get; set; }
        public string feedbackTime { get; set; }
        public int isArrived { get; set; }
        public int isFeedback { get; set; }
    }

    /// <summary>
    /// 部件登记（台账设备）
    /// </summary>
    public class EquipmentModel
    {
        public int ID { get; set; }
        public string bizName { get; set; }
        public string emType { get; set; }
        public string emNo { get; set; }
        public string emName { get; set; }
        public string station { get; set; }
        public string department { get; set; }
        public string status { get; set; }
        public string fault { get; set; }
        public string inDate { get; set; }
        public string address { get; set; }
        public string specModel { get; set; }
    }

    /// <summary>
    /// 设备（事件上报、养护计划的设备）
    /// </summary>
    public class EquipInfo
    {
        public int ID { get; set; }
        public string bizName { get; set; }
        /// <summary>
        /// Name of the table holding the device's record; PlanOper builds queries with it and
        /// copies it into the plan point's 设备记录表 column.
        /// </summary>
        public string tableName { get; set; }
        public string equipType { get; set; }
        public string equipNo { get; set; }
        public string equipName { get; set; }
        public string department { get; set; }
        public string address { get; set; }
        /// <summary>
        /// In GetYHPlanEquipmentList this carries 已反馈, 已到位 or 未养护, taken from the device's latest
        /// task point in the plan.
        /// </summary>
        public string state { get; set; }
    }

    /// <summary>
    /// 设备二维码
    /// </summary>
    public class QRCodeModel
    {
        public string bizName { get; set; }
        public string id { get; set; }
        public string qrcode { get; set; }
    }

    /// <summary>
    /// 业务信息（父子关系）
    /// </summary>
    public class BizInfoModel
    {
        public string bizName { get; set; }
        public string parent { get; set; }
        public string tableName { get; set; }
        public int level { get; set; }
    }

    /// <summary>
    /// 业务的设备（或故障设备）数量
    /// </summary>
    public class BizEquipmentNumber
    {
        public string bizName { get; set; }
        public string type { get; set; }
        public int number { get; set; }
    }

    /// <summary>
    /// 维修数量
    /// </summary>
    public class MaintainNumberModel
    {
        public string bizName { get; set; }
        public int number { get; set; }
    }

    /// <summary>
    /// 养护数量
    /// </summary>
    public class RepairNumberModel
    {
        public string bizName { get; set; }
        public int number { get; set; }
        public int finished { get; set; }
    }

    /// <summary>
    /// 表格导入的一张表
    /// </summary>
    public class AccountImportDBModal
    {
        /// <summary>
        /// These are plain public fields set together by the constructor, so a table is paired with
        /// its business name and type key from the moment it is created.
        /// </summary>
        public string bizName;
        public DataTable dt;
        public string typeKey;

        public AccountImportDBModal(string bizName, DataTable dt, string typeKey)
        {
            this.bizName = bizName;
            // The DataTable is kept by reference, so later changes to it are seen through this
            // object.
            this.dt = dt;
            this.typeKey = typeKey;
        }
    }

    /// <summary>
    /// 一个业务导入的记录ID
    /// </summary>
    public class ImportModal
    {
        public string bizName;
        /// <summary>
        /// Starts as an empty string, so reading ids before any are added gives empty text, never
        /// null.
        /// </summary>
        public string ids = "";
    }

    /// <summary>
    /// 多设备的流程上报
    /// </summary>
    public class FlowInfoPostParams : FlowInfoPostParam
    {
        //设备信息，逗号分隔
        public string eqInfo { get; set; }
    }

    /// <summary>
    /// 三个计数（任务的已反馈、待反馈、无需反馈设备点）
    /// </summary>
    public class Triple<T1, T2, T3>
    {
        /// <summary>
        /// These are public fields with no constructor, so each starts at its type's default (0 for
        /// int, null for references) until it is set.
        /// </summary>
        public T1 First;
        public T2 Second;
        public T3 Third;
    }

    /// <summary>
    /// 任务设备点的反馈与到位计数
    /// </summary>
    public class Five<T1, T2, T3, T4, T5, T6>
    {
        /// <summary>
        /// There are six fields, each with its own type parameter: need, done and not-needed for
        /// feedback, then the same three for arrival.
        /// </summary>
        public T1 NeedFeedBackNum;
        public T2 FeedBackNum;
        public T3 NotNeedFeedBackNum;
        public T4 NeedArriveNum;
        public T5 ArriveNum;
        public T6 NotNeedArriveNum;
    }
}

namespace CityServer.Maintenance.Model.maintenanceInfo
{
    /// <summary>
    /// 台账列表的分组参数
    /// </summary>
    public class AccountParams
    {
        public string station { get; set; }
        public string dept { get; set; }
        public string groupValue { get; set; }
    }

    /// <summary>
    /// 系统下的设备类型及数量
    /// </summary>
    public class SysItem
    {
        public string name { get; set; }
        public string tableName { get; set; }
        public int count { get; set; }
    }

    /// <summary>
    /// 设备分组：业务、类别的树（设备关系配置表）；叶子的id为"类别ID-业务名称"，value为"上级@...@类别@业务名称"
    /// </summary>
    public class GroupItem
    {
        public string id { get; set; }
        public string text { get; set; }
        public string value { get; set; }
        public int count { get; set; }
        /// <summary>
        /// Children start as an empty list, so a leaf has zero items rather than null and callers
        /// can add to it directly.
        /// </summary>
        public List<GroupItem> items { get; set; } = new List<GroupItem>();
    }

    /// <summary>
    /// 设备生命周期
    /// </summary>
    public class LifeCycleModel
    {
        /// <summary>
        /// Carries the same operation fields as Lifecycle, without its id, business, device or
        /// device-name fields.
        /// </summary>
        public string operType { get; set; }
        public string operTime { get; set; }
        public string operPerson { get; set; }
        public string operDesc { get; set; }
        public string detailTable { get; set; }
        public string detailId { get; set; }
        public string pcUrl { get; set; }
        public string appUrl { get; set; }
    }
}
