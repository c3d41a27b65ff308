/*
 * Holds the data types for maintenance plans, tasks and the device points of a task, and the SQL
 * that writes tasks and device points to the database. A task is built from a plan and a cycle,
 * then inserted after a check for an identical live task; the ID that the insert returns has to be
 * stored in the task's ID before CreateTaskNo and CallBackInfo2Task can produce and save its task
 * number. Device points carry a plan ID and a task ID, and each one inserts a single row. Every
 * string value is placed inside quoted SQL literals through SqlText.Quote. The remaining classes
 * carry list, detail and form data and have no behavior.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;
using MapGISCitySvr_Patrol_Standard.Module;
using System.Web;
using TelnoDex;
using System.Web.Hosting;

namespace CityServer.Maintenance
{
    /// <summary>
    /// Plain coordinate pair. The constructor sets both values, and the properties only read and
    /// write the backing fields.
    /// </summary>
    public class Point
    {
        private double x;

        public double X
        {
            get { return x; }
            set { x = value; }
        }
        private double y;

        public double Y
        {
            get { return y; }
            set { y = value; }
        }
        public Point(double x,double y)
        {
            this.x = x;
            this.y = y;
        }

    }

    internal static class SqlText
    {
        /// <summary>
        /// Doubles every single quote so the value can sit between '...' in SQL text; for example
        /// a'b becomes a''b. A null input returns null, and string.Format writes that as an empty
        /// string, so the column receives '' and not NULL.
        /// </summary>
        internal static string Quote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }

    /// <summary>
    /// 养护任务设备点表
    /// </summary>
    public class YHDevicePoint
    {
        public Int32 ID;
        public int planId;//计划ID
        public int taskId;//任务ID
        public int deviceID;//设备ID
        public string deviceName;//设备名称
        public string deviceNo;//设备编号
        public string bizName;//设备业务名称
        public string deviceType;//设备类别
        public string deviceTable;//设备记录表
        public int parentId;//所属节点ID
        public string deviceStatus;//设备巡检状态：空、已巡检、未巡检
        /// <summary>
        /// Defaults to 1, so a point needs feedback unless the caller sets 0.
        /// </summary>
        public int needFeedBack = 1;//需要反馈 0 不需要 1 要
        public int needScanCode = 1;//需要扫码 0 不需要 1 要
        public string dept;//所属部门
        public string addr;//安装地点
        public string specModel;//规格型号
        /// <summary>
        /// Writes this point as one row. Numeric fields go in unquoted and string fields inside
        /// quotes. ID and parentId are not written.
        /// </summary>
        internal bool insert2Db()
        {
            string sql = string.Format(@"INSERT INTO [设备管理_养护任务设备点表]
                           ([计划ID]
                           ,[任务ID]
                           ,[设备ID]
                           ,[设备名称]
                           ,[设备编号]
                           ,[设备业务名称]
                           ,[设备类别]
                           ,[设备记录表]
                           ,[设备巡检状态]
                           ,[需要反馈]
                           ,[需要扫码]
                           ,所属部门
                           ,安装地点
                           ,规格型号)
                          VALUES ({0},{1}
                     ,{2},'{3}','{4}','{5}','{6}','{7}'
                     ,'{8}',{9},{10},'{11}','{12}','{13}')",
                                        planId,
                                        taskId,
                                        deviceID,
                                        SqlText.Quote(deviceName),
                                        SqlText.Quote(deviceNo),
                                        SqlText.Quote(bizName),
                                        SqlText.Quote(deviceType),
                                        SqlText.Quote(deviceTable),
                                        SqlText.Quote(deviceStatus),
                                        needFeedBack,
                                        needScanCode,
                                        SqlText.Quote(dept),
                                        SqlText.Quote(addr),
                                        SqlText.Quote(specModel)
                                        );

            // Returns true when at least one row was affected. It does not return the new row's
            // ID.
            int result = DataBaseHelper.ExecuteNonQuery(sql);
            return result > 0;
        }
    }

    /// <summary>
    /// 养护计划表WEB接口
    /// </summary>
    public class YHPlan
    {
        public Int32 ID;
        public string planNo;//计划编号
        public string planName;//计划名称
        public DateTime startTime;//计划开始时间
        public DateTime endTime;//计划结束时间
        public string startWeek;//开始周
        public string startWeekday;//开始周天
        public string startMonth;//开始月份
        public string planCycle;//计划执行周期
        public int planCycleId;//计划执行周期ID
        public string executors;//执行人
        public string executorIds;//执行人ID
        public DateTime createTime;//创建时间
        public string creator;//创建人
        public string station;//所属站点

        /// <summary>
        /// Copies the plan's fields into a PlanInfoEx field by field. planNo and planCycle have no
        /// target there and are dropped, while planCycleId is carried as CycleID.
        /// </summary>
        public PlanInfoEx YHPlan2PlanInfoExAdapter()
        {
            PlanInfoEx r = new PlanInfoEx();
            r.ID = ID;
            r.Name = planName;
            r.CycleID = planCycleId;
            r.Creator = creator;
            r.Station = station;
            r.CreateTime = createTime;
            r.StartTime = startTime;
            r.EndTime = endTime;
            r.StartMonth = startMonth;
            r.StartWeek = startWeek;
            r.StartWeekday = startWeekday;
            r.UserIDs = executorIds;
            r.UserNames = executors;
            return r;
        }
    }
    /// <summary>
    /// Extends the plan with display data. sTime, eTime and cTime hold the times as strings,
    /// alongside the DateTime fields it inherits.
    /// </summary>
    public class YHPlanList : YHPlan
    {
        //设备类型
        public string equipType;
        //所属站点
        public string remarks;
        //历史查询次数
        public int historySum;
        //计划开始时间
        public string sTime;
        //计划结束时间
        public string eTime;
        //创建时间
        public string cTime;
    }
    /// <summary>
    /// 用于展示正在执行任务的类
    /// </summary>
    public class EditTaskInfo
    {
        //计划ID
        public string planId { get; set; }
        //计划周期
        public string planCycle { get; set; }
        //计划名称
        public string planName { get; set; }
        //执行人姓名
        public string executors { get; set; }
        //计划开始时间
        public string startTime { get; set; }
        //计划结束时间
        public string endTime { get; set; }
        //备注
        public string remarks { get; set; }
        //开始月
        public string startMonth { get; set; }
        //开始周
        public string startWeek { get; set; }
        //开始周天
        public string startWeekday { get; set; }
    }

    public class CreatePlanInfo
    {
        //巡检员ID
        public string creatorID;
        //周期ID
        public string cycleID;
        //周期名称
        public string cycleName;
        //开始时间 2016-10-25
        public string startTime;
        //结束时间
        public string endTime;
        //计划名称
        public string planName;
        //所属站点
        public string remark;
        //月
        public string startMonth;
        //周
        public string startWeek;
        //周天
        public string startWeekday;
        //执行人ID列表，逗号分隔
        public string userIDs;
        //执行人姓名列表，逗号分隔
        public string userNames;
        //设备对象信息表 icf表ID1-icf类型ID1#baseinfoID1-baseinfoType1-ICFLayerID1,icf表ID1-icf类型ID1#baseinfoID1-baseinfoType1-ICFLayerID2
        public string idInfos;
        //备注
        public string station;
        //巡检员名称
        public string creatorName;
        public string creatTime;
    }

    /// <summary>
    /// 养护任务表WEB接口
    /// </summary>
    public class YHTask
    {
        public Int32 ID;
        public int planId;// 计划ID
        public string taskNo;//任务编号
        public string taskType;// 任务类型
        public string taskName;// 任务名称
        public DateTime startTime;// 任务开始时间
        public DateTime endTime;// 任务结束时间
        public string taskCycle;// 执行周期
        public int taskCycleId;
        public string executors;// 执行人
        public string executorIds;//执行人ID
        public DateTime createTime;//创建时间
        public string creator;// 创建人
        public string station;// 所属站点
        public string taskStatus;//任务状态

        public YHTask() { }
        /// <summary>
        /// Builds an unsaved task from a plan and a cycle. The task name, executors and station
        /// come from the plan, and the cycle name and ID come from the cycle. The type is fixed to
        /// 常规 and the status to 已分派. ID stays 0 and taskNo stays null until the task is inserted
        /// and numbered.
        /// </summary>
        public YHTask(string userName, YHPlan plan, PlanCycleInfo cycle, DateTime now, DateTime taskBeginTime, DateTime taskEndTime)
        {
            this.planId = plan.ID;
            this.taskType = "常规";
            this.taskName = plan.planName;
            this.startTime = taskBeginTime;
            this.endTime = taskEndTime;
            this.taskCycle = cycle.Name;
            this.taskCycleId = cycle.ID;
            this.executors = plan.executors;
            this.executorIds = plan.executorIds;
            this.createTime = now;
            this.creator = userName;
            this.station = plan.station;
            this.taskStatus = "已分派";
        }

        /// <summary>
        /// Returns 0 when an identical live task already exists, -1 when the insert reports an
        /// error, and otherwise the new row's identity value. Callers can use these to tell a
        /// duplicate apart from a failure.
        /// </summary>
        internal int insert2Db()
        {
            // A task counts as a duplicate when the plan, name, cycle, start time, end time and
            // executor names all match. Rows whose 是否删除 is 0 or NULL count as live. The times are
            // formatted through string.Format, which uses the current culture, so this match
            // depends on the same format being used when the task was stored.
            string sqlTest = string.Format(@"select ID from 设备管理_养护任务表 
                                 where 计划ID={0} and 任务名称='{1}' and 执行周期='{2}'
                                  and 任务开始时间='{3}' and 任务结束时间='{4}'
                                  and 执行人='{5}' and (是否删除=0 or 是否删除 is null)",
            this.planId, SqlText.Quote(this.taskName), SqlText.Quote(this.taskCycle), this.startTime, this.endTime, SqlText.Quote(this.executors));
            var d0 = DataBaseHelper.ExecuteScalar(sqlTest);
            // Any positive ID found means the task already exists, so nothing is inserted.
            if (DBTool.ToInt(d0) > 0)
            {
                return 0;
            }
            // The ";SELECT @@IDENTITY" added to the end makes ExecuteScalar return the generated
            // ID. taskNo is not written here, because it can only be derived once the ID exists.
            string sqlInsert = string.Format(
                @"insert into 设备管理_养护任务表([计划ID]
                                        ,[任务类型]
                                        ,[任务名称]
                                        ,[任务开始时间]
                                        ,[任务结束时间]
                                        ,[执行人Id]
                                        ,[执行人]
                                        ,[执行周期]
                                        ,[创建时间]
                                        ,[创建人]
                                        ,[任务状态]
                                        ,[所属站点]) VALUES
                                         ({0},'{1}','{2}','{3}','{4}'
                                   ,'{5}','{6}','{7}'
                                   ,'{8}','{9}','{10}','{11}')",
                                   this.planId, SqlText.Quote(this.taskType), SqlText.Quote(this.taskName), this.startTime,
                                   this.endTime,
                                   SqlText.Quote(this.executorIds), SqlText.Quote(this.executors), SqlText.Quote(this.taskCycle),
                                   this.createTime,
                                   SqlText.Quote(this.creator), SqlText.Quote(this.taskStatus),
                                   SqlText.Quote(this.station))
                                   + ";SELECT @@IDENTITY";
            string err = "";
            int result = DBTool.ToInt(DataBaseHelper.ExecuteScalar(sqlInsert, out err));
            // The error text, not the scalar, decides failure. A non-blank message returns -1 even
            // if a value was read.
            if (!string.IsNullOrWhiteSpace(err))
            {
                return -1;
            }
            return result;
        }

        internal string CreateTaskNo()
        {
            // D8 pads the ID with zeros to eight digits: ID 123 gives RWYH00000123. An ID longer
            // than eight digits is printed in full. An unsaved task with ID 0 or less gets an
            // empty string.
            if (this.ID > 0) return "RWYH" + string.Format("{0:D8}", this.ID);
            return "";
        }

        /// <summary>
        /// Saves the task number to the existing row. It does nothing for a task without a positive
        /// ID.
        /// </summary>
        internal void CallBackInfo2Task()
        {
            if (this.ID <= 0) return;
            // Collects column assignments and joins them with commas into the SET clause. When
            // taskNo is blank nothing is collected and no UPDATE runs.
            List<string> litem = new List<string>();
            if (!string.IsNullOrWhiteSpace(this.taskNo))
            {
                litem.Add(" 任务编号='" + SqlText.Quote(taskNo) + "' ");
            }

            if (litem.Count > 0)
            {
                string sql = "update 设备管理_养护任务表 " + " set " + string.Join(" , ", litem)
                    + " where ID=" + this.ID;
                DataBaseHelper.ExecuteNonQuery(sql);
            }

        }
    }

    public class YHTaskList : YHTask
    {
        //所属站点
        public string remarks;
        //任务开始时间
        public string sTime;
        //任务结束时间
        public string eTime;
        //创建时间
        public string cTime;
        /// <summary>
        /// The feedback and arrival counts describe the device points of one task in a list view.
        /// </summary>
        public int needFeedBackNum;//需要反馈点数
        public int feedBackNum;//反馈点数
        public int needArriveNum; //要求到位点数
        public int arriveNum; //已到位点数
        public int notNeedFeedBackNum;//不需要反馈点数
        public int notNeedArriveNum; //不需要到位点数
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool isFeedBack=true;

    }

    /// <summary>
    /// One device point of a task as shown in detail views. The field names match the Chinese
    /// column names.
    /// </summary>
    public class YHTaskDetail
    {
        public int ID;
        public string 业务名称;// 业务名称
        public string 设备类型;// 设备类型
        public string 设备编号;// 设备编号
        public string 设备名称;// 设备名称
        public int 是否到位;//是否到位  1 到位、0 未到位
        public string 到位人;// 到位人
        public string 到位时间;//到位时间
        public int 是否反馈;// 是否反馈 0-未反馈 1-已反馈
        public string 反馈人;//反馈人
        public string 反馈时间;// 反馈时间
        public string 反馈手机型号;// 反馈手机型号
        public string 是否扫码;// 是否扫码
        public string 设备ID;// 设备ID
        public string 所属部门;// 所属部门 
        public string 巡检人部门;//巡检人部门
        public string 安装位置;// 安装位置
        public string 规格型号;// 规格型号
        /// <summary>
        /// A list of FlowNodeMeta entries that make up the device's details.
        /// </summary>
        public List<FlowNodeMeta> 设备详情;        //设备详情

    }
    public class DepartmentCodeInfo
    {
        public string name;
        public string feedbackName;
        public string feedbackImg;
        public string feedbackTime;
        public string xy;
    }
    public class PatrolerInfoList
    {
        //用户id
        public int ID;
        //用户姓名
        public string Name;
        //站点id
        public int StationID;
        //站点名称
        public string StationName;
    }
}
