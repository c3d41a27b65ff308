/*
 * Generates patrol inspection tasks from plan templates and keeps the task tables tidy. The
 * constructor caches the plan layer filters, the cycle definitions and the XML settings, and the
 * task builders below read those caches. CreatePatrolTaskItem is the main path: it checks the plan
 * and its cycle, deletes the plan's unsent pending tasks, and gathers the fixed points from the
 * plan plus the filtered points from a local keypoint table or from the GIS service. It then walks
 * the cycle windows, inserting one task per window with InsertTask, adding points in batches with
 * InsertMulKeyPointRcd and recomputing totals with UpdateTaskInfoAfterCreated. Other public
 * methods archive old tasks, remove duplicates, rebuild a task's points, upload feedback photos to
 * GIS and change task states, and they report failures through strLastErrInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.Concurrent;
using System.Xml;
using System.Data;

using Peldavia.MapgisK9.GisSever.Client;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

using System.Configuration;
using System.Net;
using Robot;

using Peldavia.MapGISCitySvr.Lawer.Map;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Redis;
using Peldavia.MapGISCitySvr.Plug.ServiceManage;
using TelnoDex;

using System.ServiceModel.Web;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using CityServer.LogManager;
using MapGISCitySvr_Patrol_Standard.Entity;
using System.IO;
using Newtonsoft.Json;
using CityServer.Lawer;
using CityWorkFlow.Module;
using Point = SyraTix.Code.Entity.Point;
using System.Json;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// Filters, cycles and XML settings are loaded only once, in the constructor, so an instance
    /// does not see later edits to those tables or to the parameter file; create a new instance to
    /// pick them up.
    /// </summary>
    public class PatrolOper
    {
        #region 构造函数
        /// <summary>
        /// Every cached member first gets an empty value so that it is set even if loading throws
        /// part way; GetXmlInfo can still replace xmlInfo with null when the parameter file cannot
        /// be read.
        /// </summary>
        public PatrolOper()
        {
            doc = new XmlDocument();
            filterInfoList = new List<PlanFilterInfo>();
            planCycleInfoList = new List<PlanCycleInfo>();
            xmlInfo = new XmlInfo();
            strLastErrInfo = string.Empty;

            // Any exception from the loaders or from the schema checks is kept in strLastErrInfo
            // instead of escaping the constructor; lists loaded before the failure are kept and
            // the rest stay empty.
            try
            {
                filterInfoList = GetAllPlanFilterInfo();
                planCycleInfoList = GetAllCycleInfo();
                xmlInfo = GetXmlInfo();

                string strErr = string.Empty;
                // The RADIUS column is added to task points only in databases that have the
                // per-plan radius table; InsertMulKeyPointRcd writes patrolRadius whenever it
                // finds a Radius column on that table.
                if (DatabaseHelper.Instance.ExistTable("CIV_PATROL_RADIUS", out strErr))
                {
                    if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK_POINT", "RADIUS", out strErr))
                    {
                        DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_TASK_POINT" }, new string[] { "RADIUS" }, new string[] { "float" }, ref strErr);
                    }
                }

                // GetMapServerName selects MapServerName from this table, so the column is created
                // here before any lookup can run.
                if (!DatabaseHelper.Instance.ExistColumn("CIV_MAPCONFIGS", "MapServerName", out strErr))
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_MAPCONFIGS" }, new string[] { "MapServerName" }, new string[] { "varchar(50)" }, ref strErr);
                }
            }
            catch (Exception zc)
            {
                strLastErrInfo = zc.Message;
            }
        }
        #endregion

        #region 变量
        private XmlDocument doc;
        /// <summary>
        /// Filters grouped by template ID (one PlanFilterInfo per TmpID); GetKeyPointInfoList scans
        /// this list for the plan being generated.
        /// </summary>
        protected List<PlanFilterInfo> filterInfoList;
        /// <summary>
        /// All live cycles; CreatePatrolTaskItem passes this list to GetCycleInfo to resolve a
        /// plan's CycleID into a cycle kind.
        /// </summary>
        protected List<PlanCycleInfo> planCycleInfoList;
        /// <summary>
        /// Settings from PatrolParam.xml: bAutoSend decides whether new tasks start as dispatched,
        /// and gisServerName is the service used by UpdateMediaToGis; null when the file failed to
        /// load.
        /// </summary>
        protected XmlInfo xmlInfo;
        /// <summary>
        /// Message from the most recent failure; failing calls overwrite it, it is never cleared
        /// here, and some helpers write into it through out or ref parameters.
        /// </summary>
        private string strLastErrInfo;
        #endregion

        #region 公共接口
        // 根据用户获取GIS服务名
        public string GetMapServerName(int uid)
        {
            // Linked users are stored as a comma-wrapped list, so matching ',uid,' avoids partial
            // hits: for uid 5 the pattern ',5,' does not match ',15,'. Only the first returned
            // value is used, and a missing or blank name falls back to the MapServerName app
            // setting.
            string strGis = string.Format("SELECT MapServerName FROM [CIV_MAPCONFIGS]  where 关联用户 like '%,{0},%' ", uid);
            string strErr;
            string strGisServerName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strGis, out strErr));
            if (string.IsNullOrWhiteSpace(strGisServerName))
            {
                strGisServerName = DBTool.ToString(ConfigurationManager.AppSettings["MapServerName"]);
            }

            return strGisServerName;
        }

        // 创建归档表
        private bool CreatePatrolFileBackTbl()
        {
            // Returns true whenever the archive table already exists, after adding any missing
            // columns; when the table has to be created, the result follows the count returned by
            // ExecuteNonQuery, and a count below 1 gives false, which makes BackTask stop for this
            // run.
            string strErr = string.Empty;
            string strSql;
            int nRet;
            // 尝试创建任务归档表
            if (DatabaseHelper.Instance.ExistTable("CIV_PATROL_FILE_BACK", out strErr))
            {
                // 表格已存在，补充缺失的列
                List<string> columNames = new List<string>();
                List<string> columDefines = new List<string>();
                // Missing columns are collected so that a single InsertColumn call adds them all;
                // the two lists are parallel, name i going with definition i.
                if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_FILE_BACK", "Code", out strErr))
                {
                    columNames.Add("Code");
                    columDefines.Add("varchar(50)");
                }
                if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_FILE_BACK", "ArrivedNod", out strErr))
                {
                    columNames.Add("ArrivedNod");
                    columDefines.Add("varchar(MAX)");
                }
                if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_FILE_BACK", "UnArrivedNod", out strErr))
                {
                    columNames.Add("UnArrivedNod");
                    columDefines.Add("varchar(MAX)");
                }
                if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_FILE_BACK", "CreateTime", out strErr))
                {
                    columNames.Add("CreateTime");
                    columDefines.Add("datetime");
                }

                // Guards that both parallel lists line up before they are turned into arrays for
                // InsertColumn.
                if (columNames.Count > 0 && columDefines.Count == columNames.Count)
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_FILE_BACK" }, columNames.ToArray(), columDefines.ToArray(), ref strErr);
                }

                // 表格已经创建
                return true;
            }
            else
            {
                // 表格未创建创建表
                strSql = @" CREATE TABLE CIV_PATROL_FILE_BACK 
                                                 (  ID bigint identity(1,1) not null,
                                                    TaskID bigint  not null,
                                                    Code varchar(50),
                                                    ArrivedPipe varchar(MAX),
                                                    UnArrivedPipe varchar(MAX),
                                                    ArrivedNod varchar(MAX),
                                                    UnArrivedNod varchar(MAX),
                                                    CreateTime datetime
                                                    )";
                nRet = DatabaseHelper.Instance.ExecuteNonQuery(strSql);
                if (nRet < 1)
                    return false;
                else
                    return true;
            }
        }

        // 巡检任务归档（gis资源和属性资源）
        public void BackTask()
        {
            // 尝试创建归档表格
            if (!CreatePatrolFileBackTbl())
                return;

            // 任务归档状态 自动任务如果一直没有执行 确保只归档一次
            try
            {
                // Runs at the start of every pass: tasks that already have an archive row are
                // marked archived, then duplicate archive rows are removed, keeping the lowest ID
                // per TaskID. Example: archive rows with ID 7 and 9 for TaskID 3 get row numbers 1
                // and 2, so row 9 is deleted. A task is therefore archived only once, even if an
                // earlier pass inserted its row without marking it.
                string strSql = @"
                        update [CIV_PATROL_TASK] set TaskState = '归档'
                        where ID in (SELECT TaskID FROM [CIV_PATROL_FILE_BACK]) and (TaskState != '归档' or TaskState is null);
                        delete from CIV_PATROL_FILE_BACK
                        where ID in
                        (
	                        select ID from
	                        (
		                        select *, row_number() over 
		                        (partition by TaskID order by ID asc) rowNumber
		                        from CIV_PATROL_FILE_BACK
	                        ) temp
	                        where rowNumber > 1
                         )                
                      ";
                // Failures of this cleanup are swallowed on purpose so that archiving of new
                // candidates still proceeds.
                DatabaseHelper.Instance.ExecuteNonQuery(strSql);
            }
            catch (Exception)
            {
            }

            // 任务归档
            string strSql1 = "select * from CIV_PATROL_TASK where 1 = 1 and GETDATE() - EndTime > 180 and (TaskState != '归档' or TaskState is null)";
            // Candidates are unarchived tasks whose EndTime lies more than 180 days before the
            // database's current time; a task that ended 200 days ago qualifies, one that ended
            // 100 days ago waits.
            DataTable dtTask = DatabaseHelper.Instance.ExecuteDataTable(strSql1);

            if (dtTask == null || dtTask.Rows.Count < 1)
                return;

            // 遍历当前任务逐一归档
            foreach (DataRow dr in dtTask.Rows)
            {
                // TryParse leaves 0 for an unreadable ID, and such rows are skipped by the check
                // below.
                long nTaskID = 0;
                long.TryParse(Convert.ToString(dr["ID"].ToString()), out nTaskID);
                if (nTaskID < 1)
                    continue;

                // 取出任务点
                strSql1 = string.Format("select * from CIV_PATROL_TASK_POINT where TaskID = {0}", nTaskID);
                DataTable dtTaskPoints = DatabaseHelper.Instance.ExecuteDataTable(strSql1);

                // A task without any points is marked archived directly and gets no archive row.
                if (dtTaskPoints == null || dtTaskPoints.Rows.Count < 1)
                {
                    string strSql2 = string.Format(" update CIV_PATROL_TASK set TaskState = '归档' where ID ={0} ", nTaskID);
                    DatabaseHelper.Instance.ExecuteNonQuery(strSql2);
                    continue;
                }

                // 处理反馈或日志的任务点
                string strTaskCode = dr["Code"].ToString();
                // Four pipe-terminated accumulators: points of Type 1 go to the node lists, every
                // other type to the pipe lists. An arrived point is written as 'geom,time,man|'
                // and an unarrived one as 'geom|'; e.g. an arrived Type 1 point with geom g, time
                // t and man m adds 'g,t,m|' to strArriNods.
                string strArriPnts = string.Empty;
                string strUnArriPnts = string.Empty;
                string strArriNods = string.Empty;
                string strUnArriNods = string.Empty;

                // 组织任务点
                foreach (DataRow dr2 in dtTaskPoints.Rows)
                {
                    string strType = dr2["Type"].ToString();
                    string strGeom = dr2["Geom"].ToString();
                    int IsArrive = DBTool.ToInt(dr2["IsArrive"].ToString());
                    // Any positive IsArrive value counts as arrived.
                    if (IsArrive > 0)
                    {
                        string strATime = dr2["ArriveTime"].ToString();
                        string strATMan = dr2["ArriveMan"].ToString();
                        if (strType == "1")
                            strArriNods += string.Format("{0},{1},{2}|", strGeom, strATime, strATMan);
                        else
                            strArriPnts += string.Format("{0},{1},{2}|", strGeom, strATime, strATMan);
                    }
                    else
                    {
                        if (strType == "1")
                            strUnArriNods += string.Format("{0}|", strGeom);
                        else
                            strUnArriPnts += string.Format("{0}|", strGeom);
                    }
                }

                // The insert does not change TaskState; the task becomes archived on the next
                // BackTask pass, whose first statement marks every task that has an archive row.
                // CreateTime is not set by this insert.
                string strSqlBack = string.Format(@"insert into CIV_PATROL_FILE_BACK 
                                                    (TaskID, ArrivedPipe, UnArrivedPipe, Code, ArrivedNod, UnArrivedNod) 
                                                        values ({0}, '{1}', '{2}', '{3}', '{4}', '{5}')", nTaskID, strArriPnts, strUnArriPnts, strTaskCode, strArriNods, strUnArriNods);
                int ret = DatabaseHelper.Instance.ExecuteNonQuery(strSqlBack);
            }
        }

        // 删除多余的巡检任务
        public void DelRepeatedTask()
        {
            // Groups future, still existing, unfinished tasks by Name, PlanID, StartTime, EndTime
            // and UserNames and returns MIN(ID) of every group with more than one row. The scalar
            // read below is therefore the first such ID, used only as a non-zero test that some
            // duplicate group remains.
            string strSql = @"select ID from(
                                  select MIN(ID) ID, COUNT(*) contTemp from [CIV_PATROL_TASK] 
                                  where [StartTime]> getdate() and [IsExist]=1 and IsFinish=0
                                  group by [Name], [PlanID] , [StartTime], [EndTime], [UserNames]
                                   )T where contTemp > 1";

            int nRecoderCount = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(strSql));

            // 尝试清除多余的任务
            while (nRecoderCount > 0)
            {
                // Each pass deletes the smallest ID of every duplicate group, so the highest ID
                // survives: a group of three copies needs two passes (3 to 2 to 1), after which
                // its count is 1 and it drops out of the query.
                string strDeleteRepTask = "delete [CIV_PATROL_TASK] where ID in (\r\n" + strSql + "\r\n)";
                DatabaseHelper.Instance.ExecuteNonQuery(strDeleteRepTask);
                nRecoderCount = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(strSql));
            }
        }

        // 更新巡检任务对应的关键点
        public bool UpdatePatrolTaskKeyPointsByTaskCode(string strTaskCode)
        {
            // Rebuilds a task's points from its plan: find the task by code, load the plan,
            // regenerate the filtered points, delete the old points, insert the new ones and
            // recompute totals. Each failing step sets strLastErrInfo and returns false.
            if (string.IsNullOrEmpty(strTaskCode))
            {
                strLastErrInfo = "传入任务编号为空。";
                return false;
            }
            // Quotes are doubled once so the code can be placed inside the quoted literals of
            // every query in this method.
            string strCodeSql = strTaskCode.Replace("'", "''");

            // 查找任务信息
            string strSql = string.Format("select * from CIV_PATROL_TASK where IsExist = 1 and code = '{0}'", strCodeSql);
            string strErr;
            DataTable dtTaskInfo = DatabaseHelper.Instance.ExecuteDataTable(strSql, out strErr);
            if (dtTaskInfo == null || dtTaskInfo.Rows.Count < 1)
            {
                strLastErrInfo = "根据任务编号查询任务信息失败。";
                return false;
            }

            // 获取任务ID
            if (string.IsNullOrEmpty(dtTaskInfo.Rows[0]["ID"].ToString()))
            {
                strLastErrInfo = "获取任务ID失败。";
                return false;
            }

            long nTaskID = Convert.ToInt32(dtTaskInfo.Rows[0]["ID"].ToString());

            // 获取模板ID
            if (string.IsNullOrEmpty(dtTaskInfo.Rows[0]["PlanID"].ToString()))
            {
                strLastErrInfo = "获取任务对应的模板ID失败。";
                return false;
            }

            long nPlanID = Convert.ToInt32(dtTaskInfo.Rows[0]["PlanID"].ToString());

            // 获取模板信息
            PlanInfoEx tmpInfo = GetPlanTempletInfo(nPlanID);
            if (tmpInfo == null)
            {
                strLastErrInfo = "根据模板ID获取模板信息失败。";
                return false;
            }

            // 获取关键点信息
            List<KeyPointEx> keyPointInfos = new List<KeyPointEx>();
            // Only the filter-based points from GetKeyPointInfoList are regenerated; the fixed
            // points from CIV_PATROL_PLAN_POINT, which CreatePatrolTaskItem adds, are not part of
            // this rebuild.
            List<KeyPointInfo> keyPointInfoList = GetKeyPointInfoList(tmpInfo);
            if (keyPointInfoList != null)
            {
                foreach (KeyPointInfo pointInfo in keyPointInfoList)
                    keyPointInfos.AddRange(pointInfo.keyPointList);
            }
            if (keyPointInfos == null || keyPointInfos.Count < 1)
            {
                strLastErrInfo = "关键点信息为空。";
                return false;
            }

            // 将关键点的任务ID改为修改的任务的ID
            foreach (KeyPointEx info in keyPointInfos)
                info.PlanID = (int)nTaskID;

            // 删除该任务的所有任务点
            strSql = string.Format(" delete from CIV_PATROL_TASK_POINT where TaskID = {0} ", nTaskID);
            // The old points are deleted only after new ones were generated, so the earlier
            // failures leave the task unchanged; a failure of the insert below leaves it without
            // points.
            DatabaseHelper.Instance.ExecuteNonQuery(strSql);

            // 批量插入该任务最新关键点
            long ret = InsertMulKeyPointRcd(keyPointInfos, 100, out strLastErrInfo);
            if (ret < 1)
                return false;

            // 重计算该任务复核点数，总长度，总点个数
            strSql = string.Format(" update CIV_PATROL_TASK set TotalLenth = t2.总长度,TotalSum = t3.总数量, TotalFBSum = t4.总数量\r\n" +
                                        "from CIV_PATROL_TASK  t1 left  join\r\n" +
                                        "(select SUM(lenth) as 总长度, TaskID from CIV_PATROL_TASK_POINT where type = 2 and TaskID is not null group by TaskID) t2\r\n" +
	                                    "on ( t1.ID = t2.TaskID) \r\n" +
	                                    "left  join\r\n" +
                                        "(select count(lenth) as 总数量, TaskID from CIV_PATROL_TASK_POINT where type = 1 group by TaskID) t3\r\n" +
                                         "on (t1.ID = t3.TaskID )\r\n" +
                                         "left join\r\n" +
                                         "(select count(lenth) as 总数量, TaskID from CIV_PATROL_TASK_POINT where type = 1 and (Class != 0 or Class is null ) group by TaskID) t4 \r\n" +
                                         $"on (t1.ID = t4.TaskID) where code = '{strCodeSql}'");
            DatabaseHelper.Instance.ExecuteNonQuery(strSql);

            // Replaces the nulls left by the left joins, so a task without line points shows a
            // length of 0 instead of null.
            strSql = $@"  update CIV_PATROL_TASK set TotalSum = 0
                                         where TotalSum is null and code = '{strCodeSql}'
                         update CIV_PATROL_TASK set TotalLenth = 0
                                         where TotalLenth is null and code = '{strCodeSql}'
                         update CIV_PATROL_TASK set TotalFBSum = 0
                                         where TotalFBSum is null and code = '{strCodeSql}'";
            DatabaseHelper.Instance.ExecuteNonQuery(strSql);
            return true;
        }

        // 根据周期ID获取周期信息
        public bool GetCycleInfo(int CycleID, List<PlanCycleInfo> planCycleInfoList, out string strCycleName, out PlanCycleEnum cycleEnum, out PlanCycleInfo cycleInfo)
        {
            // Linear search by ID. The out values start as UnKnown and empty, so both an unknown
            // ID and a cycle whose CycleLen, Unit and Frequency match no known pattern return
            // false. The list comes in as a parameter that hides the field of the same name.
            strCycleName = string.Empty;
            cycleEnum = PlanCycleEnum.UnKnown;
            cycleInfo = new PlanCycleInfo();
            foreach (PlanCycleInfo info in planCycleInfoList)
            {
                if (info.ID == CycleID)
                {
                    strCycleName = info.Name;
                    cycleEnum = GetCycleEnum(info);
                    cycleInfo = info;
                    break;
                }
            }
            if (cycleEnum == PlanCycleEnum.UnKnown)
            {
                strLastErrInfo = "模板周期类型有误。";
                return false;
            }
            return true;
        }

        // 任务创建后重计算总长度，总点个数，复核点数
        protected void UpdateTaskInfoAfterCreated(long nTaskID)
        {
            // The totals given to InsertTask come from counts made before inserting; this
            // recomputes them from the rows actually stored. Example: Type 1 points with Class 0,
            // 1 and null, plus Type 2 points of lenth 10 and 5.5, give TotalSum 3, TotalFBSum 2
            // and TotalLenth 15.5.
            string strSql = string.Format(" update CIV_PATROL_TASK set TotalLenth = t2.总长度,TotalSum = t3.总数量, TotalFBSum = t4.总数量\r\n" +
                                        "from CIV_PATROL_TASK  t1 left  join\r\n" +
                                        "(select SUM(lenth) as 总长度, TaskID from CIV_PATROL_TASK_POINT where type = 2 and TaskID is not null group by TaskID) t2\r\n" +
                                        "on ( t1.ID = t2.TaskID) \r\n" +
                                        "left  join\r\n" +
                                        "(select count(lenth) as 总数量, TaskID from CIV_PATROL_TASK_POINT where type = 1 group by TaskID) t3\r\n" +
                                        "on (t1.ID = t3.TaskID )\r\n" +
                                        "left join\r\n" +
                                        "(select count(lenth) as 总数量, TaskID from CIV_PATROL_TASK_POINT where type = 1 and (Class != 0 or Class is null ) group by TaskID) t4 \r\n" +
                                        "on (t1.ID = t4.TaskID) where ID = {0}", nTaskID);
            DatabaseHelper.Instance.ExecuteNonQuery(strSql);

            // Tasks without points of a given kind get 0 instead of the null left by the joins
            // above.
            strSql = string.Format(@"  update CIV_PATROL_TASK set TotalSum = 0
                                         where TotalSum is null and ID = {0}
                                         update CIV_PATROL_TASK set TotalLenth = 0
                                                         where TotalLenth is null and ID = {0}
                                         update CIV_PATROL_TASK set TotalFBSum = 0
                                                         where TotalFBSum is null and ID = {0}", nTaskID);
            DatabaseHelper.Instance.ExecuteNonQuery(strSql);
        }

        // 通过模板ID删除巡检任务
        public bool DeletePatrolTask(long templatID)
        {
            // Soft-deletes (IsExist = 0) only this template's tasks that are unchecked (CheckID
            // 0), unsent (IsSend 0) and still existing; dispatched or checked tasks stay.
            // DeleteTask reports failures through its own return value, which is not checked here,
            // so true also comes back when nothing matched.
            if (templatID < 1)
                return false;
            try
            {
                DeleteTask(string.Format(" PlanID = {0} and CheckID = 0 and IsSend = 0 and IsExist = 1", templatID));
            }
            catch (Exception zc)
            {
                strLastErrInfo = zc.Message;
                return false;
            }
            return true;
        }

        // GIS获取任务点信息
        public List<KeyPointInfo> GetTaskPoints(long areaID, long layerID, long taskID, string itemWhere = "", string userId = "")
        {
            // Returns the points that one layer filter yields inside an area, tagged with the task
            // ID; all three IDs must be positive.
            if (areaID < 1 || layerID < 1 || taskID < 1)
            {
                strLastErrInfo = "传入参数有误";
                return null;
            }

            // The GIS service is chosen per user, falling back to the app setting when the user
            // has no configured map.
            string mapServerName = GetMapServerName(DBTool.ToInt(userId));

            // 输出结果
            List<KeyPointInfo> keyPointInfos = new List<KeyPointInfo>();

            // 获取巡检范围界限点
            string strRegion = string.Empty;
            // An unknown area or an unreadable polygon leaves the region empty or null, and the
            // GIS queries below then search without a spatial limit.
            AreaInfoEx areaInfo = GetAreaInfoByID(areaID);
            if (areaInfo != null)
                strRegion = CvtJosnToPointTxt(areaInfo.AreaPolygon);
            string strErrInfo = string.Empty;
            // 位置 is requested only when task points have a Remark column, because that value is
            // later stored in Remark.
            bool bExit = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK_POINT", "Remark", out strErrInfo);

            string field = "编号,GUID";
            if (bExit)
                field = "编号,GUID,位置";
            else
                field = "编号,GUID";

            // 获取巡检过滤条件
            LayerFilterInfo layerFilterInfo = GetLayerFilterInfoByID(layerID);
            // layerID is the ID of a row in 工单设备反馈配置表, which holds the layer name, the GIS layer
            // and the filter condition.
            if (layerFilterInfo == null)
            {
                strLastErrInfo = "属性信息获取失败";
                return null;
            }
            string strGisFilter = layerFilterInfo.LayerFilterCon;
            string strLayerName = layerFilterInfo.LayerName;
            string strGisLayerName = layerFilterInfo.GisLayerName;

            // itemWhere is ANDed onto the layer's own condition, or used alone when the layer has
            // none.
            if (!string.IsNullOrEmpty(itemWhere) && !string.IsNullOrEmpty(strGisFilter))
            {
                strGisFilter = strGisFilter + " AND " + itemWhere;
            }
            if (!string.IsNullOrEmpty(itemWhere) && string.IsNullOrEmpty(strGisFilter))
            {
                strGisFilter = itemWhere;
            }

            // 区分关键点和非关键点
            if (strGisLayerName == "关键点")
            {
                // Layers whose GIS layer is '关键点' are read from the local CIV_PATROL_KEYPOINT
                // table instead of GIS. For the default or an empty layer name, rows with a null,
                // empty or equal LayerName all match; any other name needs an exact match.
                string strLayerNameWhere = string.Empty;
                if (strLayerName == "关键点" || string.IsNullOrEmpty(strLayerName))
                    strLayerNameWhere = string.Format(" (LayerName is null or LayerName = '' or LayerName = '{0}')", strLayerName);
                else
                    strLayerNameWhere = string.Format(" (LayerName = '{0}')", strLayerName);

                string strSql = string.Empty;
                // 关键点需要过滤条件
                if (string.IsNullOrEmpty(strGisFilter))
                    strSql = string.Format("select * from CIV_PATROL_KEYPOINT where AreaID = {0} and {1} ", areaID, strLayerNameWhere);
                else
                    strSql = string.Format("select * from CIV_PATROL_KEYPOINT where AreaID = {0} and {1} and {2}", areaID, strLayerNameWhere, strGisFilter);

                // Here the filter is inserted as raw SQL against CIV_PATROL_KEYPOINT, so its
                // column names must exist in that table.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                if (dt != null)
                {
                    // 统计复核点个数
                    KeyPointInfo keyPointInfo = new KeyPointInfo();

                    foreach (DataRow dr in dt.Rows)
                    {
                        KeyPointEx keyPoint = new KeyPointEx();

                        // 巡检点数据格式定义 
                        keyPoint.FiledName = "编号";
                        // The keypoint row ID is stored as the value of field 编号, and Geometry
                        // serves as both position and Geom.
                        keyPoint.FiledVal = dr["ID"].ToString();
                        keyPoint.LayerName = strLayerName;
                        keyPoint.GisLayer = strGisLayerName;
                        keyPoint.Type = 1;
                        // 巡查位置
                        string strPosition = dr["Geometry"].ToString();
                        keyPoint.position = strPosition;

                        // 巡查点范围
                        keyPoint.Geom = strPosition;
                        // 对应的任务ID
                        keyPoint.PlanID = (int)taskID;

                        // 巡检点地址备注
                        if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_KEYPOINT", "Remark", out strErrInfo))
                        {
                            keyPoint.remark = dr["Remark"].ToString();
                        }

                        // 巡检点类型统计
                        if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_KEYPOINT", "Class", out strErrInfo))
                        {
                            // An empty Class counts as 1, so only an explicit 0 keeps a point out
                            // of nFBPntCount. Example: classes '', '0' and '2' give classType 1, 0
                            // and 2, and nFBPntCount 2.
                            string strClass = dr["Class"].ToString();
                            if (string.IsNullOrEmpty(strClass))
                                keyPoint.classType = 1;
                            else
                                keyPoint.classType = DBTool.ToInt(strClass);
                            if (keyPoint.classType != 0)
                                keyPointInfo.nFBPntCount++;
                        }
                        // 如果kpc的图层名字段有值，说明点是从其他图层导入，带上图层名
                        if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_KEYPOINT", "LayerName", out strErrInfo))
                        {
                            // A non-empty LayerName on the row replaces GisLayer in this preview;
                            // GetKeyPointInfoList uses the same value to replace LayerName
                            // instead.
                            if (!string.IsNullOrEmpty(dr["LayerName"].ToString()))
                                keyPoint.GisLayer = dr["LayerName"].ToString();
                        }

                        keyPointInfo.keyPointList.Add(keyPoint);
                    }

                    // Every keypoint row counts toward nPntCount, whatever its Class.
                    keyPointInfo.nPntCount = keyPointInfo.keyPointList.Count;
                    keyPointInfos.Add(keyPointInfo);
                }
            }
            else
            {
                // Line layers need 管长 so that GetKeyPointsFromGisData and GetKeyPointsFromGisData2
                // can total the pipe length.
                field += ",管长";
                // The OID-then-database route goes first; it returns null on any failure or an
                // empty hit, and the attribute query through the GIS service is then tried.
                KeyPointInfo pointInfos = GetKeyPointsFromGisData2(mapServerName, strGisFilter, strRegion, strLayerName, strGisLayerName, field);
                if (pointInfos == null)
                {
                    // 获取主力数据，尝试读组件
                    pointInfos = GetKeyPointsFromGisData(mapServerName, strGisFilter, strRegion, strLayerName, strGisLayerName, field);
                }
                if (pointInfos != null)
                {
                    // The task ID travels in PlanID, the same convention InsertMulKeyPointRcd
                    // expects.
                    foreach (KeyPointEx point in pointInfos.keyPointList)
                    {
                        // 需要备注巡检点对应的任务ID
                        point.PlanID = (int)taskID;
                    }

                    keyPointInfos.Add(pointInfos);
                }
            }
            // The list holds at most one KeyPointInfo; it is empty when the keypoint query
            // returned null or both GIS routes failed.
            return keyPointInfos;
        }

        // 获取巡检配置XML参数文件数据
        public XmlInfo GetXmlInfo()
        {
            // Any failure (missing file, missing MonthDay or StartDay node, non-numeric text,
            // missing MapServerName app setting) is caught, stored in strLastErrInfo and returns
            // null instead of partial settings.
            XmlInfo xmlInfo = new XmlInfo();
            try
            {
                string strPath = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.ConfCenterCityInterface + "\\conf\\MapGISCitySvr_Patrol_Standard\\PatrolParam.xml";
                XmlDocument doc = new XmlDocument();
                // The XPath '//Root//X' finds X at any depth under a Root element. MonthDay and
                // StartDay are read without a null check, so both must exist; AutoSend may be
                // absent, and then, like an empty value or '0', it means no auto-dispatch, while
                // any other text turns it on.
                doc.Load(strPath);

                // 地图配置节点
                XmlNode caseNode = doc.SelectSingleNode("//Root//MapServerName");
                // 月份日配置节点
                XmlNode monthDayNode = doc.SelectSingleNode("//Root//MonthDay");
                // 开始日配置节点
                XmlNode startDayNode = doc.SelectSingleNode("//Root//StartDay");
                // 发送模式
                XmlNode autoSendNode = doc.SelectSingleNode("//Root//AutoSend");

                // GIS服务名
                xmlInfo.gisServerName = ConfigurationManager.AppSettings["MapServerName"].ToString();

                // 月份日
                if (!string.IsNullOrEmpty(monthDayNode.InnerText))
                    xmlInfo.monthDay = Convert.ToInt32(monthDayNode.InnerText);

                // 开始日
                if (!string.IsNullOrEmpty(startDayNode.InnerText))
                    xmlInfo.beginDay = Convert.ToInt32(startDayNode.InnerText);

                // 发送模式
                if (autoSendNode == null || string.IsNullOrEmpty(autoSendNode.InnerText) || autoSendNode.InnerText == "0")
                    xmlInfo.bAutoSend = false;
                else
                    xmlInfo.bAutoSend = true;

                // CheckDay replaces any MonthDay outside 1..28 with 1: 31 becomes 1 and 15 stays
                // 15; 28 is the largest day number that every month has.
                int nMonthDay = xmlInfo.monthDay;
                CheckDay(nMonthDay, out xmlInfo.monthDay);
            }
            catch (Exception zc)
            {
                strLastErrInfo = zc.Message;
                return null;
            }
            return xmlInfo;
        }

        // 获取错误信息
        public string GetLastErrorInfo()
        {
            return strLastErrInfo;
        }

        // 上传多媒体数据到GIS服务
        public bool UpdateMediaToGis()
        {
            // 多媒体存储表
            string strFBTbl = "PATROL_FBRESULTS";
            // 上传状态列名
            string strColumName = "IMAGE_CONVERT";
            // SQL语句
            string strSql = string.Empty;
            // Pushes feedback photos of the last year to the GIS service once per (task, feedback
            // time) pair and sets IMAGE_CONVERT to 1 after a successful upload, so later calls
            // skip those rows.
            string strErr = string.Empty;

            // 检查表是否存在
            if (!DatabaseHelper.Instance.ExistTable(strFBTbl, out strErr))
            {
                strLastErrInfo = string.Format("数据库表 {0} 不存在", strFBTbl);
                return false;
            }
            // 检查多媒体上传状态列是否存在，不存在就添加
            if (!DatabaseHelper.Instance.ExistColumn(strFBTbl, strColumName, out strErr))
            {
                // The new status column defaults to 0, so existing rows count as not uploaded; the
                // query below also treats null as not uploaded.
                strSql = string.Format("alter table {0} add {1} int default 0", strFBTbl, strColumName);
                long ret = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref strErr);
                // 这种情况只出现在添加了多媒体存储列，但添加服务上传状态列失败
                if (!string.IsNullOrEmpty(strErr))
                {
                    strLastErrInfo = string.Format("数据库表 {0} 添加字段 {1} 失败", strFBTbl, strColumName);
                    return false;
                }
            }
            // 检查反馈日期列
            if (!DatabaseHelper.Instance.ExistColumn(strFBTbl, "FB_TIME", out strErr))
            {
                strLastErrInfo = string.Format("数据库表 {0} 中缺失字段FB_TIME", strFBTbl);
                return false;
            }

            // 默认查询最近一年的反馈
            DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
            // The window runs from 00:00:00 on the same calendar day one year back to 23:59:59
            // today; AddYears(-1) moves a leap day to the day before.
            DateTime preTime = now.AddYears(-1);
            preTime = new DateTime(preTime.Year, preTime.Month, preTime.Day, 0, 0, 0);
            string strWhereTime = string.Format(" FB_TIME > '{0}' and FB_TIME < '{1}' ",preTime.ToString(),now.ToString());
            strSql = string.Format("select TASKID, FB_TIME  from {0} where {1} group by TASKID, FB_TIME ", strFBTbl, strWhereTime);
            DataTable dtTaskFBs = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (dtTaskFBs == null)
                return true;
            // Only the key set matters: the (TASKID, FB_TIME) string pair identifies one feedback,
            // and a pair seen twice is skipped, because one upload sends all photos of that
            // feedback.
            Dictionary<KeyValuePair<string, string>, bool> taskIDFBTimeDirs = new Dictionary<KeyValuePair<string, string>, bool>();
            // 遍历反馈，将每次反馈数据加入list（任务ID和反馈时间相同，则只需要一次，因为此次上传会把此次反馈点的所有照片全部上传）
            foreach (DataRow dr in dtTaskFBs.Rows)
            {
                string strTaskID = dr["TASKID"].ToString();
                string strFBTime = dr["FB_TIME"].ToString();
                if (string.IsNullOrEmpty(strTaskID) || string.IsNullOrEmpty(strFBTime))
                    continue;
                KeyValuePair<string, string> tempKV = new KeyValuePair<string, string>(strTaskID, strFBTime);
                if (taskIDFBTimeDirs.ContainsKey(tempKV))
                {
                    continue;
                }
                taskIDFBTimeDirs.Add(tempKV, true);
            }
            // 遍历多媒体，上传
            foreach(KeyValuePair<KeyValuePair<string, string>, bool> kv in taskIDFBTimeDirs)
            {
                // 查询该任务该次反馈的所有反馈内容
                string strSel = string.Format(@"select FB_DESC, FB_VALUE, FB_IMAGE from {0} where TASKID = {1} and FB_TIME = '{2}' 
                                                    and ({3} != 1 or {3} is null) and (FB_DESC = 'EQUIPTYPE' or FB_DESC = 'EQUIPENTITY' or FB_VALUE = 'FB_IMAGE')", strFBTbl, kv.Key.Key, kv.Key.Value, strColumName);
                // Fetches the device type row, the device entity row and all image rows of the
                // feedback that are not yet uploaded; fewer than three rows cannot hold a type, an
                // entity and an image, so such a feedback is skipped.
                DataTable dtFBcont = DatabaseHelper.Instance.ExecuteDataTable(strSel);
                if (dtFBcont == null)
                    continue;
                // 保证只上传多媒体的反馈
                if (dtFBcont.Rows.Count < 3)
                {
                    continue;
                }
                string strEquipType = string.Empty;
                string strEquipEntity = string.Empty;
                string strUploadFile = string.Empty;
                // 遍历数据并组织上传
                foreach (DataRow dr in dtFBcont.Rows)
                {
                    // The EQUIPTYPE value is passed as the GIS layer name and the EQUIPENTITY
                    // value as the element key to UploadMediaToGisData.
                    if (dr["FB_DESC"].ToString() == "EQUIPTYPE")
                        strEquipType = dr["FB_VALUE"].ToString();
                    else if (dr["FB_DESC"].ToString() == "EQUIPENTITY")
                        strEquipEntity = dr["FB_VALUE"].ToString();
                    else
                    {
                        if (dr["FB_VALUE"].ToString() == "FB_IMAGE")
                        {
                            if (dr["FB_IMAGE"] != System.DBNull.Value)
                            {
                                // Each image blob goes through ZipOper into the upload folder, and
                                // the returned names are joined with commas, which
                                // UploadMediaToGisData splits again.
                                byte[] bytes = (byte[])dr["FB_IMAGE"];
                                //Zip压缩使用
                                string strCurrentPath = EnvironmentTool.OutFilesDownloadPath ?? "";
                                string strNewPath = EnvironmentTool.OutFilesUploadPath;
                                ZipOper zipOper = new ZipOper();
                                strUploadFile += (string.IsNullOrEmpty(strUploadFile) ? "" : ",") + zipOper.ZipToFile(zipOper.GetByteToZip(bytes, strCurrentPath), strNewPath, bytes.Length);
                            }
                        }
                    }
                }
                // 上传
                bool flag = UploadMediaToGisData(xmlInfo.gisServerName, strEquipType, strEquipEntity, strUploadFile);
                // Only a successful upload marks every row of this pair as uploaded; after a
                // failure nothing is marked and the pair is tried again on the next call.
                if (flag)
                {
                    // 改写上传状态
                    strSql = string.Format("Update {0} set {1} = 1 where TASKID = {2} and FB_TIME = '{3}'", strFBTbl, strColumName,kv.Key.Key, kv.Key.Value);
                    DatabaseHelper.Instance.ExecuteNonQuery(strSql);
                }
            }
            // Returns true once the table checks pass, whether or not the individual uploads
            // succeeded.
            return true;
        }
        #endregion

        #region 受保护的方法
        // 按照区域复制巡检任务
        private long CopyAreaInfo(int areaID)
        {
            // Copies an existing area into a new CIV_PATROL_AREA row (InsertAreaInfo stores it
            // with IsExist 0) and returns the new ID, or 0 for an invalid or unknown area.
            if (areaID < 1)
                return 0;

            AreaInfoEx areaInfo = GetAreaInfoByID(areaID);
            if (areaInfo == null)
                return 0;

            return InsertAreaInfo(areaInfo);
        }

        // 根据过滤图层获取巡检过滤启用的OID集合
        private List<string> GetCheckOIDs(int planId , string gisLayer, string layerName)
        {
            // Returns the OIDs chosen for a plan's GIS layer in CIV_PATROL_CHECKEQMENT; when the
            // 巡检对象 column exists and the layer is not '关键点', only rows for this layer name count.
            string strErr = "";
            List<string> OIDList = new List<string>();
            string strCheckSQ = string.Format("select OID from CIV_PATROL_CHECKEQMENT where PlanId ={0} and [GIS图层]='{1}'", planId, gisLayer);
            if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_CHECKEQMENT", "巡检对象", out strErr) && layerName != "关键点")
            {
                strCheckSQ = strCheckSQ + " and 巡检对象='" + layerName + "'";
            }
            DataTable dtCheckSet = DatabaseHelper.Instance.ExecuteDataTable(strCheckSQ);
            foreach (DataRow dr in dtCheckSet.Rows)
            {
                OIDList.Add(DBTool.ToString(dr["OID"]));
            }
            return OIDList;
        }

        // 根据模板读取相应数据，生成巡检点信息
        protected List<KeyPointInfo> GetKeyPointInfoList(PlanInfoEx planInfo)
        {
            // Builds a plan's filter-based points. Returns null when the plan, the XML settings or
            // the area is missing; otherwise the list holds one KeyPointInfo for each filter layer
            // that produced a result.
            if (planInfo == null)
                return null;
            if (xmlInfo == null)
                return null;
            string strErr = string.Empty;
            // The column probes decide which extra fields GIS is asked for: Remark takes either
            // the configured column or 位置, and Remark1 takes 阀门编号.
            bool bRemark = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK_POINT", "Remark", out strErr);
            bool bRemark1 = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK_POINT", "Remark1", out strErr);
            // isCheckItem is true only when the plan has rows in CIV_PATROL_CHECKEQMENT; then only
            // the chosen OIDs are kept, and a layer with none chosen gets a condition that matches
            // nothing (1=0).
            bool isCheckItem = DatabaseHelper.Instance.ExistTable("CIV_PATROL_CHECKEQMENT", out strErr) 
                && DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar("select count(*) from CIV_PATROL_CHECKEQMENT where [PlanId]=" + planInfo.ID)) > 0;
            // Names the GIS field to read into Remark instead of 位置 when configured.
            string fanKuiConfigColumn = WorkFlowSupport.getDataDictValue("巡检任务设备点Remark对应字段");

            // 巡检点集合
            List<KeyPointInfo> keyPointInfos = new List<KeyPointInfo>();

            // 获取巡检范围界限点
            string strRegion = string.Empty;
            AreaInfoEx areInfo = GetAreaInfoByID(planInfo.AreaID);
            if (areInfo == null)
                return null;
            // The area polygon becomes the 'x, y|' text that the GIS readers parse into polygon
            // vertices.
            strRegion = CvtJosnToPointTxt(areInfo.AreaPolygon);

            // 过滤条件集合（多个过滤条件）
            string strFilterIDs = planInfo.FilterNames;         // 过滤条件名
            // where holds one condition per filter name, comma-separated and paired by position
            // with FilterNames, with '-' meaning none. Example: FilterNames 'A,B' and where
            // '-,X>1' give layer A no extra condition and layer B 'X>1'.
            string strWhereStr = planInfo.where;                //额外的过滤条件信息

            // 先把所有的双引号字符，替换为单引号
            System.Text.StringBuilder sb = new System.Text.StringBuilder(strWhereStr);
            // Double quotes become single quotes so the stored conditions use SQL string literals.
            strWhereStr = sb.Replace("\"", "'").ToString();

            string[] strFilterLayerNames = strFilterIDs.Split(',');
            string[] strFilterLayerWheres = strWhereStr.Split(',');
            // The GIS service follows the plan creator's user ID, falling back to the app setting.
            string gisServerName = GetMapServerName(planInfo.CreatorId);
            foreach (PlanFilterInfo filterInfo in filterInfoList)
            {
                // Only filters of this plan are used; GetAllPlanFilterInfo merges all filters of a
                // template into one entry, and the break at the end of the loop body stops after
                // that entry.
                if (planInfo.ID != filterInfo.TmpID)
                    continue;

                foreach (LayerFilterInfo lFilterInfo in filterInfo.filterList)
                {
                    // 获取巡检的字段信息
                    string field = string.Empty;

                    // 编号 and GUID are always requested because the GIS readers take one of them as
                    // the point key.
                    field = "编号,GUID";
                    if (bRemark)
                    {
                        if (!string.IsNullOrWhiteSpace(fanKuiConfigColumn))
                        {
                            field = field+"," + fanKuiConfigColumn;
                        }
                        else
                        {
                            field += ",位置";
                        }
                    }
                    if (bRemark1)
                        field += ",阀门编号";

                    // 获取过滤条件
                    string strGisFilter = lFilterInfo.LayerFilterCon;
                    string strLayerName = lFilterInfo.LayerName;
                    string strGisLayerName = lFilterInfo.GisLayerName;

                    // 添加自定义where过滤条件
                    string strWhere2Add = "";
                    if (!string.IsNullOrEmpty(strWhereStr))
                    {
                        int iArrTemp = 0;
                        // When the same layer name appears twice in FilterNames, the condition at
                        // the later position wins.
                        foreach (string str in strFilterLayerNames)
                        {
                            if (str == strLayerName)
                            {
                                strWhere2Add = strFilterLayerWheres[iArrTemp];
                                if (strWhere2Add == "-")
                                {
                                    strWhere2Add = "";
                                }
                            }
                            iArrTemp++;
                        }
                    }

                    if (!string.IsNullOrEmpty(strWhere2Add) && !string.IsNullOrEmpty(strGisFilter))
                    {
                        strGisFilter = strGisFilter + " AND " + strWhere2Add;
                    }
                    if (!string.IsNullOrEmpty(strWhere2Add) && string.IsNullOrEmpty(strGisFilter))
                    {
                        strGisFilter = strWhere2Add;
                    }
                    // The feedback table configured for this layer name is copied onto every point
                    // produced for it.
                    string fanKuiConfigTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 反馈表名 from [工单设备反馈配置表] where [图层名称]='"+strLayerName+"'"));
                    // 区分关键点和非关键点
                    if (strGisLayerName == "关键点")
                    {
                        string strLayerNameWhere = string.Empty;
                        if (strLayerName == "关键点" || string.IsNullOrEmpty(strLayerName))
                            strLayerNameWhere = string.Format(" (LayerName is null or LayerName = '' or LayerName = '{0}')", strLayerName);
                        else
                            strLayerNameWhere = string.Format(" (LayerName = '{0}')", strLayerName);

                        // Same LayerName matching as in GetTaskPoints, with the plan's area
                        // limiting the keypoint rows.
                        string strSql = string.Format("select * from CIV_PATROL_KEYPOINT where AreaID = {0} and {1} ", planInfo.AreaID, strLayerNameWhere);
                        if (!string.IsNullOrWhiteSpace(strGisFilter))
                        {
                            strSql = strSql + " and " + strGisFilter + " ";
                        }
                        if (isCheckItem)
                        {
                            var oIDList = GetCheckOIDs(planInfo.ID, strGisLayerName, strLayerName);
                            if (oIDList.Count > 0)
                            {
                                // For keypoint layers the chosen OIDs are CIV_PATROL_KEYPOINT IDs,
                                // so they filter the ID column.
                                strSql = strSql + " and ID in (" + String.Join(",", oIDList) + ") ";
                            }
                            else
                            {
                                strSql = strSql + " and 1=0 ";
                            }
                        }

                        DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                        if (dt != null)
                        {
                            // 巡检点
                            KeyPointInfo keyPointInfo = new KeyPointInfo();

                            // 巡检点集合
                            List<KeyPointEx> keyPointlist = new List<KeyPointEx>();

                            // 添加巡检点到集合
                            foreach (DataRow dr in dt.Rows)
                            {
                                KeyPointEx keyPoint = new KeyPointEx();

                                // 巡检点数据格式定义 
                                keyPoint.FiledName = "编号";
                                keyPoint.FiledVal = dr["ID"].ToString();
                                keyPoint.LayerName = strLayerName;
                                keyPoint.GisLayer = strGisLayerName;
                                keyPoint.Type = 1;

                                // 巡查位置
                                string strPosition = dr["Geometry"].ToString();
                                keyPoint.position = strPosition;
                                keyPoint.Geom = strPosition;

                                // 获取该图层的巡检范围
                                if (planInfo.dicPatrolSpecRadius != null && planInfo.dicPatrolSpecRadius.ContainsKey(strLayerName))
                                {
                                    // Radius lookup: a value from SpecialRadius for this layer and
                                    // point wins, otherwise the plan's point radius applies.
                                    // Example: dicPatrolSpecRadius['L']['12'] = 30 gives point 12
                                    // of layer L a radius of 30, and every other point
                                    // patrolPntRadius.
                                    if (planInfo.dicPatrolSpecRadius[strLayerName].ContainsKey(keyPoint.FiledVal))
                                    {
                                        Dictionary<string, double> dicRadius = planInfo.dicPatrolSpecRadius[strLayerName];
                                        keyPoint.patrolRadius = Convert.ToDouble(dicRadius[keyPoint.FiledVal].ToString());
                                    }
                                    else
                                        keyPoint.patrolRadius = planInfo.patrolPntRadius;
                                }
                                else
                                    keyPoint.patrolRadius = planInfo.patrolPntRadius;
                                // 巡检点地址备注
                                if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_KEYPOINT", "Remark", out strErr))
                                    keyPoint.remark = dr["Remark"].ToString();

                                // 巡检点类型统计
                                if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_KEYPOINT", "Class", out strErr))
                                {
                                    string strClass = dr["Class"].ToString();
                                    if (string.IsNullOrEmpty(strClass))
                                        keyPoint.classType = 1;
                                    else
                                        keyPoint.classType = DBTool.ToInt(strClass);
                                    if (keyPoint.classType != 0)
                                        keyPointInfo.nFBPntCount++;
                                }
                                // 如果kpc的图层名字段有值，说明点是从其他图层导入，带上图层名
                                if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_KEYPOINT", "LayerName", out strErr))
                                {
                                    // A non-empty LayerName on the keypoint row replaces the
                                    // filter's layer name, so imported points keep their source
                                    // layer.
                                    if (!string.IsNullOrEmpty(dr["LayerName"].ToString()))
                                        keyPoint.LayerName = dr["LayerName"].ToString();
                                }
                                keyPoint.feedbackTable = fanKuiConfigTable;
                                keyPointlist.Add(keyPoint);
                            }
                            keyPointInfo.keyPointList.AddRange(keyPointlist);
                            keyPointInfo.nPntCount = keyPointInfo.keyPointList.Count;
                            keyPointInfos.Add(keyPointInfo);
                        }
                    }
                    else
                    {
                        // Added here, after the remark fields, because only GIS layers are asked
                        // for pipe length.
                        field += ",管长";
                        if (isCheckItem)
                        {
                            var oIDList = GetCheckOIDs(planInfo.ID, strGisLayerName, strLayerName);
                            if (oIDList.Count > 0)
                            {
                                if (string.IsNullOrWhiteSpace(strGisFilter))
                                {
                                    // For GIS layers the selection becomes an OID condition on the
                                    // GIS query; with no earlier condition the text starts with a
                                    // space, e.g. ' OID in (4,9) '.
                                    strGisFilter = strGisFilter + " OID in (" + String.Join(",", oIDList) + ") ";
                                }
                                else
                                {
                                    strGisFilter = strGisFilter + " and OID in (" + String.Join(",", oIDList) + ") ";
                                }
                            }
                            else
                            {
                                if (string.IsNullOrWhiteSpace(strGisFilter))
                                {
                                    strGisFilter = strGisFilter + " 1=0 ";
                                }
                                else
                                {
                                    strGisFilter = strGisFilter + " and 1=0 ";
                                }
                            }
                        }
                        // Same two-route read as in GetTaskPoints: direct database read first,
                        // service attribute query when that returns null.
                        KeyPointInfo pointInfos = GetKeyPointsFromGisData2(gisServerName, strGisFilter, strRegion, strLayerName, strGisLayerName, field);
                        if (pointInfos == null)
                        {
                            // 获取主力数据，尝试读组件
                            pointInfos = GetKeyPointsFromGisData(gisServerName, strGisFilter, strRegion, strLayerName, strGisLayerName, field);
                        }
                        if (pointInfos != null)
                        {
                            // classType comes from the plan's NeedFeedBack (1 when empty), so a
                            // whole GIS layer either counts as needing feedback or not. Type 1
                            // points take the point radius, Type 2 lines the line radius, and
                            // other types keep their default radius; per-point overrides apply to
                            // both.
                            foreach (KeyPointEx point in pointInfos.keyPointList)
                            {
                                //填入模板过滤任务点回传设置
                                point.classType = planInfo.NeedFeedBack;
                                // 填入每个巡检点对应的范围，这样子后续写点信息不用再操心这方面的东西
                                if (point.Type == 1)
                                {
                                    // 指定巡检范围，当点特殊，则取指定值，否则取模板巡检范围值
                                    if (planInfo.dicPatrolSpecRadius != null && planInfo.dicPatrolSpecRadius.ContainsKey(strLayerName))
                                    {
                                        if (planInfo.dicPatrolSpecRadius[strLayerName].ContainsKey(point.FiledVal))
                                        {
                                            Dictionary<string, double> dicRadius = planInfo.dicPatrolSpecRadius[strLayerName];
                                            point.patrolRadius = Convert.ToDouble(dicRadius[point.FiledVal].ToString());
                                        }
                                        else
                                            point.patrolRadius = planInfo.patrolPntRadius;
                                    }
                                    else
                                        point.patrolRadius = planInfo.patrolPntRadius;
                                }
                                if (point.Type == 2)
                                {
                                    // 指定巡检范围，当点特殊，则取指定值，否则取模板巡检范围值
                                    if (planInfo.dicPatrolSpecRadius != null && planInfo.dicPatrolSpecRadius.ContainsKey(strLayerName))
                                    {
                                        if (planInfo.dicPatrolSpecRadius[strLayerName].ContainsKey(point.FiledVal))
                                        {
                                            Dictionary<string, double> dicRadius = planInfo.dicPatrolSpecRadius[strLayerName];
                                            point.patrolRadius = Convert.ToDouble(dicRadius[point.FiledVal].ToString());
                                        }
                                        else
                                            point.patrolRadius = planInfo.patrolLinRadius;
                                    }
                                    else
                                        point.patrolRadius = planInfo.patrolLinRadius;
                                }

                                point.feedbackTable = fanKuiConfigTable;
                            }
                            keyPointInfos.Add(pointInfos);
                        }
                    }
                }
                // The break limits the outer loop to the plan's single filter entry.
                break;
            }
            return keyPointInfos;
        }

        // 获取计划对应的巡检点信息
        protected KeyPointInfo GetPlanPintsInfo(long nPlanId)
        {
            // Returns an empty KeyPointInfo, never null, when the fixed-point table is missing or
            // the query fails.
            KeyPointInfo keyPointInfos = new KeyPointInfo();

            string strErr = string.Empty;
            if (!DatabaseHelper.Instance.ExistTable("CIV_PATROL_PLAN_POINT", out strErr))
                return keyPointInfos;

            string strSql = "select * from CIV_PATROL_PLAN_POINT where PlanID=" + nPlanId;
            // When the 是否选中 column exists, only rows marked '是' or left null are used.
            if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN_POINT", "是否选中", out strErr))
            {
                strSql += " and (是否选中='是' or 是否选中 is null)";
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out strErr);
            if (dt == null)
                return keyPointInfos;

            // Caches the feedback table per layer name so that each layer is queried once; 50
            // points on 2 layers need 2 lookups.
            Dictionary<string, string> dicLayerFeedback = new Dictionary<string, string>();
            // 巡检点集合
            foreach (DataRow dr in dt.Rows)
            {
                KeyPointEx keyPoint = new KeyPointEx();
                keyPoint.Type = 1;

                keyPoint.LayerName = dr["LayerName"].ToString();
                keyPoint.GisLayer = dr["GisLayer"].ToString();
                keyPoint.FiledName = dr["FieldName"].ToString();
                keyPoint.FiledVal = dr["FieldValue"].ToString();
                keyPoint.position = dr["Position"].ToString();
                keyPoint.Geom = dr["Position"].ToString();
                keyPoint.remark = dr["Remark"].ToString();
                //填入设备反馈对应表
                if (!string.IsNullOrWhiteSpace(keyPoint.LayerName) && !dicLayerFeedback.ContainsKey(keyPoint.LayerName))
                {
                    string fanKuiConfigTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 反馈表名 from [工单设备反馈配置表] where [图层名称]='" + keyPoint.LayerName + "'"));
                    dicLayerFeedback[keyPoint.LayerName] = fanKuiConfigTable;
                }
                // A point with an empty LayerName is never cached, so it gets no feedback table.
                if (dicLayerFeedback.ContainsKey(keyPoint.LayerName))
                {
                    keyPoint.feedbackTable = dicLayerFeedback[keyPoint.LayerName];
                }
                keyPointInfos.keyPointList.Add(keyPoint);
            }
            keyPointInfos.nPntCount = keyPointInfos.keyPointList.Count;
            // Every fixed point counts both toward the total and toward the feedback points.
            keyPointInfos.nFBPntCount = keyPointInfos.keyPointList.Count;
            return keyPointInfos;
        }

        // 通过接口方式从GIS服务中获取数据
        public KeyPointInfo GetKeyPointsFromGisData(string mapServerName, string attCon, string regCon, string layerName, string gisLayerName, string field)
        {
            // One request asks the GIS service for the attributes and coordinates of a layer,
            // filtered by attribute and an optional polygon. Returns an empty KeyPointInfo when
            // the map is unknown or the reply cannot be turned into a table, and null when the
            // request fails or anything throws.
            KeyPointInfo keyPointInfo = new KeyPointInfo();
            try
            {
                Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapInfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(mapServerName);
                if ((mapInfo == null))
                {
                    return keyPointInfo;
                }

                // 获取GIS服务初始化对象
                GisSeverClient mGisClient = new GisSeverClient();
                // The client is set up from the map source: DSN and Aux1 (parsed as an integer)
                // configure the connection and Aux2 names the map.
                mGisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "");

                // 从数据表加载GIS资源,传入过滤条件
                PwSingleLayerQueryOpr pRequest = new PwSingleLayerQueryOpr { opName = "GVP_QueryOper.SingleLayerQuery" };

                pRequest.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;

                pRequest.strLayerName = gisLayerName;
                pRequest.strCustomField = field;

                pRequest.strCon = $"{attCon}";

                // 根据巡检范围得到过滤条件
                if (string.IsNullOrEmpty(regCon))
                {
                    // 获取整个GIS数据或属性数据
                    pRequest.nGeomType = 0;
                }
                else
                {
                    // 属性和范围查询
                    pRequest.nGeomType = 4;
                    // regCon has the 'x, y|' form from CvtJosnToPointTxt; pieces without exactly
                    // two parts are skipped, and the space before y is accepted by Double.Parse.
                    // Example: '10, 20|30, 40|' gives two vertices.
                    List<D_Dot> dotList = new List<D_Dot>();
                    string[] pointArr = regCon.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var p in pointArr)
                    {
                        string[] tPoint = p.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (tPoint.Length != 2)
                            continue;
                        D_Dot pot = new D_Dot();
                        pot.x = Double.Parse(tPoint[0]);
                        pot.y = Double.Parse(tPoint[1]);
                        dotList.Add(pot);
                    }

                    pRequest.pPolyXY = dotList.ToArray();
                    pRequest.nPolyLen = dotList.Count;
                }

                // 读取GIS数据
                BaseResultInfo ret1 = mGisClient.SendRequest(pRequest);
                // Only ErrFlag 1 counts as success; anything else returns null, which ends the
                // caller's attempts for this layer.
                if (ret1 == null || ret1.ErrFlag != 1)
                    return null;
                if (ret1.ErrFlag == 1)
                {
                    // The reply is text in the system default encoding shaped 'type#total#xml';
                    // type is the geometry kind used for every point. With no text before the
                    // first '#' (index 0 or -1) the result stays empty.
                    string data = System.Text.Encoding.Default.GetString(ret1.rtnData, 0, ret1.rtnData.Length);
                    int idx = data.IndexOf("#");
                    if (idx > 0)
                    {
                        // 解析返回值
                        string type = data.Substring(0, idx);
                        data = data.Substring(idx + 1);
                        string strTotalNumber = data.Substring(0, data.IndexOf("#"));
                        data = data.Substring(data.IndexOf("#") + 1);

                        // 加载为XML格式DataSet
                        data = data.Replace("&", ",");
                        DataSet ds = new DataSet();
                        Peldavia.MapGISCitySvr.Lawer.Base.Tools.GetDSFromXML(data, out ds);
                        if (ds == null)
                            return keyPointInfo;
                        DataTable dt = ds.Tables[0];
                        if (dt == null)
                            return keyPointInfo;

                        // 遍历取出每个属性
                        double totalPipeLen = 0.0;
                        foreach (DataRow dr in dt.Rows)
                        {
                            KeyPointEx keyPoint = new KeyPointEx();
                            keyPoint.LayerName = layerName;
                            keyPoint.GisLayer = gisLayerName;

                            try
                            {
                                // A row with neither 编号 nor GUID is skipped; 编号 wins when both are
                                // present.
                                string bianhao = "";
                                string guid = "";
                                if (dt.Columns.Contains("编号"))
                                {
                                    bianhao = dr["编号"].ToString();
                                }
                                if (dt.Columns.Contains("GUID"))
                                {
                                    guid = dr["GUID"].ToString();
                                }
                                if (string.IsNullOrEmpty(bianhao)&& string.IsNullOrEmpty(guid))
                                {
                                    // 没有编号 GUID 则忽略
                                    continue;
                                }
                                if (!string.IsNullOrEmpty(bianhao))
                                {
                                    keyPoint.FiledName = "编号";
                                    keyPoint.FiledVal = bianhao;
                                }
                                else
                                {
                                    keyPoint.FiledName = "GUID";
                                    keyPoint.FiledVal = guid;
                                }


                                string remark = "";
                                if (dt.Columns.Contains("位置"))
                                {
                                    remark = dr["位置"].ToString();
                                }
                                keyPoint.remark = remark;

                                string remark1 = "";
                                if (dt.Columns.Contains("阀门编号"))
                                {
                                    remark1 = dr["阀门编号"].ToString();
                                }
                                keyPoint.remark1 = remark1;
                            }
                            catch (Exception)
                            {
                                keyPoint.FiledName = string.Empty;
                                keyPoint.FiledVal = string.Empty;
                            }
                            // The type from the reply header applies to every row.
                            keyPoint.Type = Convert.ToInt32(type);

                            if (type == "2")
                            {
                                // For lines xyPoints is a flat 'x1,y1,x2,y2,...' list that needs
                                // an even count and at least two vertices. position is the last
                                // vertex and Geom 'first|last' with three decimals: '1,2,3,4,5,6'
                                // gives position '5.000,6.000' and Geom '1.000,2.000|5.000,6.000'.
                                string tPoints = dr["xyPoints"].ToString();
                                string[] geomCnt = tPoints.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                if (geomCnt.Length % 2 != 0 || geomCnt.Length < 4)
                                {
                                    // 点数需要是偶数
                                    continue;
                                }
                                keyPoint.position = string.Format("{0},{1}", Convert.ToDouble(geomCnt[geomCnt.Length - 2]).ToString("0.000"), Convert.ToDouble(geomCnt[geomCnt.Length - 1]).ToString("0.000"));
                                keyPoint.Geom += string.Format("{0},{1}|{2},{3}",
                                    Convert.ToDouble(geomCnt[0]).ToString("0.000"), Convert.ToDouble(geomCnt[1]).ToString("0.000"),
                                Convert.ToDouble(geomCnt[geomCnt.Length - 2]).ToString("0.000"), Convert.ToDouble(geomCnt[geomCnt.Length - 1]).ToString("0.000"));

                                // 统计总管长
                                double pointLen = DBTool.ToFloat(dr["管长"].ToString());
                                // Lines add their 管长 to the layer total as well as to each point's
                                // Lenth.
                                totalPipeLen += pointLen;
                                keyPoint.Lenth = pointLen;

                                keyPointInfo.keyPointList.Add(keyPoint);
                            }
                            else
                            {

                                string tPoints = dr["xyPoints"].ToString();
                                string[] geomCnt = tPoints.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                // Exactly two numbers are formatted to three decimals; any other
                                // coordinate text, such as a polygon's, is stored unchanged.
                                if (geomCnt.Length != 2)
                                {
                                    // 不是点类型则直接返回坐标
                                    keyPoint.position = dr["xyPoints"].ToString();
                                    keyPoint.Geom = dr["xyPoints"].ToString();
                                }
                                else
                                {
                                    keyPoint.position = string.Format("{0},{1}", Convert.ToDouble(geomCnt[0]).ToString("0.000"), Convert.ToDouble(geomCnt[1]).ToString("0.000"));
                                    keyPoint.Geom = string.Format("{0},{1}", Convert.ToDouble(geomCnt[0]).ToString("0.000"), Convert.ToDouble(geomCnt[1]).ToString("0.000"));
                                }
                                keyPointInfo.keyPointList.Add(keyPoint);
                            }
                        }

                        // Points count toward both the total and the feedback points, lines only
                        // add length (nPntCount stays 0), and polygons count toward the total
                        // only.
                        if (type == "1")
                        {
                            keyPointInfo.nPntCount = keyPointInfo.keyPointList.Count;
                            keyPointInfo.nFBPntCount = keyPointInfo.keyPointList.Count;
                        }
                        if (type == "2")
                            keyPointInfo.dPipeLen = totalPipeLen;
                        else if (type == "3")
                            keyPointInfo.nPntCount = keyPointInfo.keyPointList.Count;
                    }
                }
            }
            catch (Exception zc)
            {
                string err = zc.Message;
                return null;
            }
            return keyPointInfo;
        }

        //通过GIS接口获取数据oid，再直连GIS数据库读取要素
        private KeyPointInfo GetKeyPointsFromGisData2(string mapServerName, string attCon, string regCon, string layerName, string gisLayerName, string field)
        {
            // Two steps: the GIS service returns only the matching OIDs, then attributes and
            // geometry of those OIDs are read straight from the geodatabase through the 'gdb'
            // connection. Every failure is logged and returns null, so the callers fall back to
            // GetKeyPointsFromGisData.
            string cidataConn = CityServer.Lawer.ConnectionStringManager.GetConnString("gdb");
            if (string.IsNullOrWhiteSpace(cidataConn))
            {
                return null;
            }

            KeyPointInfo keyPointInfo = new KeyPointInfo();
            try
            {
                Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapInfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(mapServerName);
                if ((mapInfo == null))
                {
                    return null;
                }

                // The map layer is found by FeatureName; its GeometryType maps Point, Polyline and
                // Polygon to '1', '2' and '3', the same Type codes the service route returns.
                FeatureLayer featureLayer = new FeatureLayer();
                for (int i = 0; i < mapInfo.Layers.Count; i++)
                {
                    if (mapInfo.Layers[i].FeatureName == gisLayerName)
                    {
                        featureLayer = mapInfo.Layers[i];
                        break;
                    }
                }

                string gisMapTypeEx = String.Empty;
                switch (featureLayer.GeometryType)
                {
                    case "Point":
                        gisMapTypeEx = "1";
                        break;
                    case "Polyline":
                        gisMapTypeEx = "2";
                        break;
                    case "Polygon":
                        gisMapTypeEx = "3";
                        break;
                    default:
                        break;
                }

                // 组织查询OID的请求
                PwQueryLayer queryLayer = new PwQueryLayer();
                // Only OIDs are requested, with the same attribute condition and polygon as the
                // other route.
                queryLayer.layerid = long.Parse(featureLayer.ID);
                queryLayer.strCondition = attCon;
                queryLayer.customfields = "OID";

                PwQueryOpr queryOpr = new PwQueryOpr();
                queryOpr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
                queryOpr.opName = "GVP_QueryOper.QueryDataIDs";
                queryOpr.DataLst = new PwQueryLayer[1];
                queryOpr.DataLst[0] = queryLayer;
                queryOpr.nCount = 1;

                if (string.IsNullOrEmpty(regCon))
                {
                    // 获取整个GIS数据或属性数据
                    queryOpr.nGeomType = 0;
                }
                else
                {
                    // 属性和范围查询
                    queryOpr.nGeomType = 4;
                    List<D_Dot> dotList = new List<D_Dot>();
                    string[] pointArr = regCon.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var pstr in pointArr)
                    {
                        string[] tPoint = pstr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (tPoint.Length != 2)
                            continue;
                        D_Dot pot = new D_Dot();
                        pot.x = Double.Parse(tPoint[0]);
                        pot.y = Double.Parse(tPoint[1]);
                        dotList.Add(pot);
                    }

                    queryOpr.pPolyXY = dotList.ToArray();
                    queryOpr.nPolyLen = dotList.Count;
                }

                CityServer.LogManager.Logger.Append(System.DateTime.Now, "创建巡检任务", "CreatePatrolTask", 1, "直连GIS生成任务点开始", "直连GIS生成任务开始：" + gisLayerName, CityServer.Lawer.DBTool.GetClientIP());
                GisSeverClient mGisClient = new GisSeverClient();
                mGisClient.InitWebSvr(mapInfo.LayersInfo.MapDataSource.DSN, Int32.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "");

                // 查询GIS数据
                BaseResultInfo result = mGisClient.SendRequest(queryOpr);
                // Here only ErrFlag 0 counts as failure, unlike the other route, which requires 1.
                if (result == null || result.ErrFlag == 0)
                {
                    CityServer.LogManager.Logger.Append(DateTime.Now, "创建巡检任务", "CreatePatrolTask", 1, "直连GIS生成任务点失败", "直连GIS生成任务失败：" + JsonConvert.SerializeObject(result), DBTool.GetClientIP());
                    return null;
                }

                // The reply is 'count#oids'; a count of 0 or below returns null, so an empty hit
                // also falls back to the service route.
                string data = System.Text.Encoding.Default.GetString(result.rtnData, 0, result.rtnData.Length);
                int idx = data.IndexOf("#");
                if (idx < 1)
                {
                    CityServer.LogManager.Logger.Append(DateTime.Now, "创建巡检任务", "CreatePatrolTask", 1, "直连GIS生成任务点失败", "直连GIS生成任务失败：" + data, DBTool.GetClientIP());
                    return null;
                }

                string[] datas = data.Split(new char[] { '#' });
                if (Convert.ToInt64(datas[0]) <= 0)
                {
                    CityServer.LogManager.Logger.Append(DateTime.Now, "创建巡检任务", "CreatePatrolTask", 1, "直连GIS生成任务点失败", "直连GIS生成任务失败：" + JsonConvert.SerializeObject(datas), DBTool.GetClientIP());
                    return null;
                }

                // 展开OID列表（形如 1-5 的区间展开为单个OID）
                string oids = datas[1];
                // Ranges are expanded: '3-5,9' becomes 3,4,5,9, ready for an IN list.
                List<string> oidList = new List<string>();
                string[] oidArr = oids.Split(',');
                for (int i = 0; i < oidArr.Length; i++)
                {
                    string oid = oidArr[i];
                    if (oid.Contains("-"))
                    {
                        int nBegin = DBTool.ToInt(oid.Split('-')[0]);
                        int nEnd = DBTool.ToInt(oid.Split('-')[1]);
                        for (int n = nBegin; n <= nEnd; n++)
                        {
                            oidList.Add(n.ToString());
                        }
                    }
                    else
                    {
                        oidList.Add(oid);
                    }
                }
                oids = string.Join(",", oidList.ToArray());

                // The database name is the text between the first pair of single quotes in the
                // connection string; without quotes this throws and ends in the catch below.
                string cidataName = cidataConn.Split('\'')[1];
                // The feature class ID found by layer name is the suffix of that layer's attribute
                // and geometry table names.
                string sql_FCLSID = "select FCLSID from [" + cidataName + "].[MPDB_FCLS]  where Name = '" + gisLayerName + "'";
                string _err;
                DataTable tc1 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql_FCLSID, cidataConn, out _err);
                // An empty result throws on Rows[0] and is caught by the outer catch, which logs
                // it and returns null.
                if (!(tc1 != null && tc1.Rows[0] != null) || _err != "")
                {
                    CityServer.LogManager.Logger.Append(System.DateTime.Now, "创建巡检任务", "CreatePatrolTask", 1, "直连GIS生成任务点失败", "直连GIS生成任务失败：" + _err + ",sql:" + sql_FCLSID, CityServer.Lawer.DBTool.GetClientIP());
                    return null;
                }
                string FCLSID = tc1.Rows[0]["FCLSID"].ToString();

                // Attribute table 'MA' plus the class ID is joined with geometry table 'MF' plus
                // the class ID on OID, so class 12 reads MA12 and MF12. Lines need the Data blob;
                // other types use XMIN and YMIN as their coordinate.
                string sql1 = "SELECT ";
                if (gisMapTypeEx == "2")
                    sql1 = sql1 + " a.*, F.Data, F.TYPE FROM [dbo].[MA" + FCLSID + "] a LEFT JOIN [dbo].[MF" + FCLSID + "] f ON f.FID = a.OID ";
                else
                    sql1 = sql1 + " a.*, F.XMIN, F.YMIN, F.TYPE FROM [dbo].[MA" + FCLSID + "] a LEFT JOIN [dbo].[MF" + FCLSID + "] f ON f.FID = a.OID ";
                sql1 = sql1 + " where f.FID in (" + oids + ")";

                DataTable dttable = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql1, cidataConn, out _err);
                if(dttable == null || !string.IsNullOrWhiteSpace(_err))
                {
                    CityServer.LogManager.Logger.Append(System.DateTime.Now, "创建巡检任务", "CreatePatrolTask", 1, "直连GIS生成任务点失败", "直连GIS生成任务失败，查询gis数据失败：" + _err + ",sql:" + sql1, CityServer.Lawer.DBTool.GetClientIP());
                    return null;
                }

                // Column presence is checked once per table instead of once per row.
                bool bbianhao = false;
                bool bguid = false;
                bool bposition = false;
                bool bremark1 = false;
                if (dttable.Columns.Contains("编号")) bbianhao = true;
                if (dttable.Columns.Contains("GUID")) bguid = true;
                if (dttable.Columns.Contains("位置")) bposition = true;
                if (dttable.Columns.Contains("阀门编号")) bremark1 = true;

                // 遍历取出每个属性
                double totalPipeLen = 0.0;
                string code = "";
                string gidou = "";
                string wz = "";
                string fmbh = "";
                // The bag is filled from a single loop; its enumeration order, and so the order of
                // the final list, is not promised to follow row order.
                ConcurrentBag<KeyPointEx> cb = new ConcurrentBag<KeyPointEx>();

                for (int i = 0; i < dttable.Rows.Count; i++)
                {
                    KeyPointEx keyPoint = new KeyPointEx();
                    DataRow dr = dttable.Rows[i];

                    keyPoint.LayerName = layerName;
                    keyPoint.GisLayer = gisLayerName;
                    try
                    {
                        if (bbianhao) code = dr["编号"].ToString();
                        if (bguid) gidou = dr["GUID"].ToString();
                        if (string.IsNullOrEmpty(code) && string.IsNullOrEmpty(gidou))
                        {
                            continue;
                        }
                        if (!string.IsNullOrEmpty(code))
                        {
                            keyPoint.FiledName = "编号";
                            keyPoint.FiledVal = code;
                        }
                        else
                        {
                            keyPoint.FiledName = "GUID";
                            keyPoint.FiledVal = gidou;
                        }

                        if (bposition) wz = dr["位置"].ToString();
                        keyPoint.remark = wz;

                        if (bremark1) fmbh = dr["阀门编号"].ToString();
                        keyPoint.remark1 = fmbh;
                    }
                    catch (Exception)
                    {
                        keyPoint.FiledName = string.Empty;
                        keyPoint.FiledVal = string.Empty;
                    }

                    // An empty type, left when the layer was not found or has another geometry
                    // type, makes this conversion throw, and the outer catch returns null.
                    keyPoint.Type = Convert.ToInt32(gisMapTypeEx);

                    if (gisMapTypeEx == "2")
                    {
                        // An empty decode, from a bad blob length or an unhandled point layout,
                        // skips the row; position and Geom follow the same last-vertex and
                        // first|last rule as the service route.
                        List<List<double>> line = CvtLinBytesToPolyLine((byte[])dr["Data"]);
                        if (line == null || line.Count == 0)
                        {
                            continue;
                        }
                        keyPoint.position = string.Format("{0},{1}", line[line.Count - 1][0].ToString("0.000"), line[line.Count - 1][1].ToString("0.000"));
                        keyPoint.Geom += string.Format("{0},{1}|{2},{3}",
                            line[0][0].ToString("0.000"), line[0][1].ToString("0.000"),
                            line[line.Count - 1][0].ToString("0.000"), line[line.Count - 1][1].ToString("0.000"));

                        // 统计总管长
                        double pointLen = DBTool.ToFloat(dr["管长"].ToString());
                        totalPipeLen += pointLen;
                        keyPoint.Lenth = pointLen;
                        cb.Add(keyPoint);
                    }
                    else
                    {
                        // Point coordinates are copied as the database formats them, without the
                        // three-decimal rounding of the service route.
                        string strX = dr["XMIN"].ToString();
                        string strY = dr["YMIN"].ToString();
                        keyPoint.position = string.Format("{0},{1}", strX, strY);
                        keyPoint.Geom = string.Format("{0},{1}", strX, strY);
                        cb.Add(keyPoint);
                    }
                }
                keyPointInfo.keyPointList = cb.ToList();
                // Same per-type counting as GetKeyPointsFromGisData, so both routes report the
                // same kind of totals.
                if (gisMapTypeEx == "1")
                {
                    keyPointInfo.nPntCount = keyPointInfo.keyPointList.Count;
                    keyPointInfo.nFBPntCount = keyPointInfo.keyPointList.Count;
                }
                else if (gisMapTypeEx == "2")
                    keyPointInfo.dPipeLen = totalPipeLen;
                else if (gisMapTypeEx == "3")
                    keyPointInfo.nPntCount = keyPointInfo.keyPointList.Count;
            }
            catch (Exception zc)
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "创建巡检任务", "CreatePatrolTask", 1, "直连GIS生成任务点失败", "直连GIS生成任务失败：" + zc.Message, CityServer.Lawer.DBTool.GetClientIP());
                return null;
            }
            CityServer.LogManager.Logger.Append(DateTime.Now, "创建巡检任务", "CreatePatrolTask", 1, "直连GIS生成任务点成功", "直连GIS生成任务成功，任务点条数：" + keyPointInfo.keyPointList.Count, CityServer.Lawer.DBTool.GetClientIP());
            return keyPointInfo;
        }

        /// <summary>
        /// Byte layout used by CvtLinBytesToPolyLine: coordinates start after the first
        /// kLinFieldSize bytes, each value takes kGeoUnitSize bytes, and a 16-bit count sits at
        /// kLinFieldShpStruCntIndex.
        /// </summary>
        private const int kLinFieldSize = 6;
        private const int kGeoUnitSize = 8;
        private const int kLinFieldShpStruCntIndex = 2;

        private List<System.Collections.Generic.List<double>> CvtLinBytesToPolyLine(byte[] data)
        {
            // The bytes after the lead must be a whole number of 8-byte values, and ptCnt is that
            // number divided by the stored count. Example: 38 bytes with count 2 give (38-6)/8 = 4
            // values and ptCnt 2, so pairs are read at offsets 6 and 22; the same bytes with count
            // 1 give ptCnt 4 and an empty list. With ptCnt 3 only the first two values of each
            // triple are kept.
            var res = new List<System.Collections.Generic.List<double>>();
            if (data == null || (data.Length - kLinFieldSize) % kGeoUnitSize != 0)
            {
                return res;
            }
            var partCnt = BitConverter.ToInt16(data, kLinFieldShpStruCntIndex);
            var ptCnt = (data.Length - kLinFieldSize) / kGeoUnitSize / partCnt;
            switch (ptCnt)
            {
                case 2:
                    for (int i = kLinFieldSize; i < data.Length; i += kGeoUnitSize * 2)
                    {
                        var line = new List<double>() { BitConverter.ToDouble(data, i), BitConverter.ToDouble(data, i + kGeoUnitSize) };
                        res.Add(line);
                    }
                    break;
                case 3:
                    for (int i = kLinFieldSize; i < data.Length; i += kGeoUnitSize * 3)
                    {
                        var line = new List<double>() { BitConverter.ToDouble(data, i), BitConverter.ToDouble(data, i + kGeoUnitSize) };
                        res.Add(line);
                    }
                    break;
                default:
                    break;
            }
            return res;
        }

        // 上传多媒体数据到GIS服务
        // @mediaPath 多媒体文件相对上传文件夹的相对路径，多个以逗号分隔
        private bool UploadMediaToGisData(string mapServerName, string layerName, string gisNoCode, string mediaPath)
        {
            // Sends files already in the upload folder to the GIS media upload for one element,
            // then deletes the local copies whenever a request was made, successful or not.
            // Returns false without touching files when no path is given, the map is unknown or
            // none of the files exist.
            if (string.IsNullOrWhiteSpace(mediaPath))
            {
                return false;
            }

            MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);
            if (mapInfo == null)
                return false;

            // 获取当前机器的IP
            string strName = Dns.GetHostName();
            // The first resolved address of this host builds the download URLs and, compared with
            // the DSN text, chooses local mode.
            IPHostEntry ipEntry = Dns.GetHostByName(strName);
            IPAddress ipAddr = ipEntry.AddressList[0];
            string ip = ipAddr.ToString();
            // 获取配置gis服务的IP和端口
            string gisServerConn = mapInfo.LayersInfo.MapDataSource.DSN;

            // 尝试解析多媒体存储路径
            string[] filePath = mediaPath.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> fileNameList = new List<string>();
            List<string> filePathList = new List<string>();
            List<string> filePathListNet = new List<string>();
            // WebOperationContext.Current must be set, so this only works while serving a web
            // request; the URL takes that request's port.
            string strHeadUrl = $"http://{ip}:{WebOperationContext.Current.IncomingRequest.UriTemplateMatch.BaseUri.Port}/buffile/OutFiles/UpLoadFiles/";
            for (int i = 0; i < filePath.Length; i++)
            {
                string strTmp = filePath[i];
                string strTmpPath = EnvironmentTool.OutFilesUploadPath + strTmp;
                // Names that do not exist in the upload folder are skipped, so the lists hold only
                // existing files.
                if (!System.IO.File.Exists(strTmpPath))
                {
                    // 该目录下没有已上传的该文件
                    continue;
                }
                else
                {
                    // 将名字和路径放入集合
                    fileNameList.Add(Path.GetFileName(strTmpPath));
                    filePathList.Add(strTmpPath);
                    filePathListNet.Add(strHeadUrl + strTmp);
                }
            }

            // 若文件集合数量不对或者文件集合为空则上传失败
            if (fileNameList.Count == 0 || filePathList.Count + filePathListNet.Count == 0)
                return false;
            // 设置传输媒体文件参数
            PwMobileMediaUpLoadOpr pUpLoadMediaOpr = new PwMobileMediaUpLoadOpr();
            pUpLoadMediaOpr.mapName = mapInfo.LayersInfo.MapDataSource.Aux2;
            pUpLoadMediaOpr.opName = "GVP_MobileMediaOper.UpLoadMediaFile";
            pUpLoadMediaOpr.strLayerName = layerName;
            pUpLoadMediaOpr.strElemGUID = gisNoCode;
            pUpLoadMediaOpr.strFileName = ListToString(fileNameList);
            // When the GIS host is this machine, the service receives file paths (bLocal 1);
            // otherwise it receives HTTP URLs into the buffile download folder.
            if (ip == gisServerConn)
            {
                pUpLoadMediaOpr.bLocal = 1;
                pUpLoadMediaOpr.url = ListToString(filePathList);
            }
            else
            {
                pUpLoadMediaOpr.bLocal = 0;
                pUpLoadMediaOpr.url = ListToString(filePathListNet);
            }

            // 多媒体上传人
            pUpLoadMediaOpr.strUploader = "webgisAuto";
            // 多媒体关键字
            pUpLoadMediaOpr.strFldName = "编号";

            // 初始化GIS服务初始化类
            GisSeverClient mGisClient = new GisSeverClient();
            mGisClient.InitWebSvr(gisServerConn, int.Parse(mapInfo.LayersInfo.MapDataSource.Aux1), "", false);

            // 传输媒体文件，参数为请求操作类
            BaseResultInfo ret1;
            try
            {
                ret1 = mGisClient.SendRequest(pUpLoadMediaOpr);
            }
            catch (Exception ex)
            {
                strLastErrInfo = ex.Message;
                DelFileList(filePathList);
                return false;
            }
            // ErrFlag 0 and an empty reply both count as failure and leave the message in
            // strLastErrInfo.
            if (ret1.ErrFlag == 0)
            {
                strLastErrInfo = ret1.ErrDisc;
                DelFileList(filePathList);
                return false;
            }
            string data = System.Text.Encoding.Default.GetString(ret1.rtnData, 0, ret1.rtnData.Length);
            if (string.IsNullOrWhiteSpace(data))
            {
                // 上传失败 删除缓存的多媒体文件
                strLastErrInfo = ret1.ErrDisc;
                DelFileList(filePathList);
                return false;
            }
            else
            {
                // 上传成功 删除缓存的多媒体文件
                DelFileList(filePathList);
                return true;
            }
        }

        // 集合按逗号拼接为字符串
        private string ListToString(List<string> list)
        {
            // Same result as string.Join(",", list): ['a', 'b'] gives 'a,b', and a null or empty
            // list gives ''.
            string str = "";
            if (list == null || list.Count == 0)
            {
                return str;
            }
            else
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (i == list.Count - 1)
                    {
                        str += list[i];
                    }
                    else
                    {
                        str = str + list[i] + ",";
                    }
                }
                return str;
            }
        }

        // 删除文件集合中所有文件
        private void DelFileList(List<string> pathList)
        {
            // File.Delete ignores a missing file but throws for a locked file or a bad path, and
            // such an exception is not caught here.
            foreach (string tempPath in pathList)
            {
                //删除原文件
                System.IO.File.Delete(tempPath);
            }
        }

        // 获取所有巡检周期信息
        private List<PlanCycleInfo> GetAllCycleInfo()
        {
            // Loads live cycles: rows with an empty ID are skipped and empty CycleLen or Frequency
            // become 0; an exception returns the cycles read so far.
            List<PlanCycleInfo> planCycleInfoList = new List<PlanCycleInfo>();
            try
            {
                string strErr;
                string strSql = "select *  from CIV_PATROL_CYCLE where IsExist=1";
                DataTable dtPlan = DatabaseHelper.Instance.ExecuteDataTable(strSql, out strErr);
                if (dtPlan == null)
                    return planCycleInfoList;

                foreach (DataRow dr in dtPlan.Rows)
                {
                    PlanCycleInfo planCycleInfo = new PlanCycleInfo();

                    // 巡检周期编号
                    if (string.IsNullOrEmpty(dr["ID"].ToString()))
                        continue;
                    else
                        planCycleInfo.ID = Convert.ToInt32(dr["ID"].ToString());

                    // 巡检周期名
                    planCycleInfo.Name = dr["Name"].ToString();

                    // 周期时间长度（周期周期量词后的数值）
                    if (string.IsNullOrEmpty(dr["CycleLen"].ToString()))
                        planCycleInfo.CycleLen = 0;
                    else
                        planCycleInfo.CycleLen = Convert.ToInt32(dr["CycleLen"].ToString());

                    // 量词
                    planCycleInfo.Unit = dr["Unit"].ToString();

                    // 巡检发生次数
                    if (string.IsNullOrEmpty(dr["Frequency"].ToString()))
                        planCycleInfo.Frequency = 0;
                    else
                        planCycleInfo.Frequency = Convert.ToInt32(dr["Frequency"].ToString());

                    planCycleInfoList.Add(planCycleInfo);
                }
            }
            catch (Exception)
            {
                return planCycleInfoList;
            }
            return planCycleInfoList;
        }

        // 获取周期枚举量
        public static PlanCycleEnum GetCycleEnum(PlanCycleInfo cycleInfo)
        {
            // The first matching branch wins, so the order matters: (15, 日, 1) is HalfMonthTime
            // before the general CycleLen > 1 rule, (7, 日, 1) is MultiDayTimes and (7, 日, 0)
            // SpaceDayTime. A Frequency of -1 marks MonthTimeNew and WeekTimes, and a combination
            // such as (1, 日, 3) stays UnKnown.
            PlanCycleEnum cycleEnum = PlanCycleEnum.UnKnown;
            if (cycleInfo == null)
                return cycleEnum;

            if (cycleInfo.CycleLen == 1 && cycleInfo.Unit == "日" && cycleInfo.Frequency == 1)
                cycleEnum = PlanCycleEnum.DayTime;
            else if (cycleInfo.CycleLen == 1 && cycleInfo.Unit == "月" && cycleInfo.Frequency == -1)
                cycleEnum = PlanCycleEnum.MonthTimeNew;
            else if (cycleInfo.CycleLen == 1 && cycleInfo.Unit == "日" && cycleInfo.Frequency == 2)
                cycleEnum = PlanCycleEnum.DayTimes;
            else if (cycleInfo.CycleLen == 1 && cycleInfo.Unit == "周" && cycleInfo.Frequency == 1)
                cycleEnum = PlanCycleEnum.WeekTime;
            else if (cycleInfo.CycleLen == 1 && cycleInfo.Unit == "月" && cycleInfo.Frequency == 1)
                cycleEnum = PlanCycleEnum.MonthTime;
            else if (cycleInfo.CycleLen == 15 && cycleInfo.Unit == "日" && cycleInfo.Frequency == 1)
                cycleEnum = PlanCycleEnum.HalfMonthTime;
            else if (cycleInfo.CycleLen == 3 && cycleInfo.Unit == "月" && cycleInfo.Frequency == 1)
                cycleEnum = PlanCycleEnum.QuarterTime;
            else if (cycleInfo.CycleLen > 1 && cycleInfo.Unit == "日" && cycleInfo.Frequency == 1)
                cycleEnum = PlanCycleEnum.MultiDayTimes;
            else if (cycleInfo.CycleLen > 1 && cycleInfo.Unit == "日" && cycleInfo.Frequency == 0)
                cycleEnum = PlanCycleEnum.SpaceDayTime;
            else if (cycleInfo.CycleLen == 6 && cycleInfo.Unit == "月" && cycleInfo.Frequency == 1)
                cycleEnum = PlanCycleEnum.HalfYearTime;
            else if (cycleInfo.CycleLen == 1 && cycleInfo.Unit == "年" && cycleInfo.Frequency == 1)
                cycleEnum = PlanCycleEnum.YearTime;
            else if (cycleInfo.CycleLen == 1 && cycleInfo.Unit == "周" && cycleInfo.Frequency == -1)
                cycleEnum = PlanCycleEnum.WeekTimes;
            else if (cycleInfo.CycleLen == 2 && cycleInfo.Unit == "年" && cycleInfo.Frequency == 1)
                cycleEnum = PlanCycleEnum.TwoYearTime;
            else if (cycleInfo.CycleLen == 1 && cycleInfo.Unit == "月" && cycleInfo.Frequency == 2)
                cycleEnum = PlanCycleEnum.MonthTimeStartDay;//每月定时发生 巡检周期:每月1日
            else if (cycleInfo.CycleLen == 2 && cycleInfo.Unit == "月" && cycleInfo.Frequency == 1)
                cycleEnum = PlanCycleEnum.TwoMonthTimes;

            return cycleEnum;
        }

        // 通过条件删除当前正在执行和未进行的任务
        // strCon 删除任务的条件
        // bDelete 若为true，表示删除记录，否则设置为不可视
        public bool DeleteTask(string strCon, bool bDelete = false)
        {
            // strCon is raw SQL placed after WHERE; a blank one is refused so that no call can
            // touch the whole table. Returns false when no row was affected or an error occurred.
            try
            {
                if (string.IsNullOrWhiteSpace(strCon))
                {
                    return false;
                }
                string strSql = string.Empty;

                if (bDelete)
                {
                    strSql = string.Format("delete from CIV_PATROL_TASK  where {0}", strCon);
                }
                else
                {
                    strSql = string.Format("update CIV_PATROL_TASK set IsExist = 0 where {0}", strCon);
                }
                if (DatabaseHelper.Instance.ExecuteNonQuery(strSql) < 1)
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        // 删除非法的任务点和区域
        private void DelTaskPointAndArea()
        {
            // First removes soft-deleted areas that no task references, then points whose TaskID
            // belongs to no task (EXCEPT keeps TaskIDs that appear in points but not in tasks).
            string strSql = "delete from CIV_PATROL_AREA where IsExist = 0 and ID not in (select distinct(AreaID) from CIV_PATROL_TASK )";
            DatabaseHelper.Instance.ExecuteNonQuery(strSql);

            strSql = @"delete from civ_patrol_task_point where taskid in
                                        (
	                                        select distinct taskid from civ_patrol_task_point
	                                        except
	                                        select id from civ_patrol_task
                                        )";
            DatabaseHelper.Instance.ExecuteNonQuery(strSql);
        }

        // 获取所有区域信息
        private List<AreaInfoEx> GetAllAreaInfo()
        {
            // Loads all live areas; rows with an empty ID are skipped and an exception returns the
            // areas read so far.
            List<AreaInfoEx> areaInfoEx = new List<AreaInfoEx>();
            try
            {
                string strErr = string.Empty;

                string strSql = "select *  from CIV_PATROL_AREA where IsExist=1 ";
                DataTable dtArea = DatabaseHelper.Instance.ExecuteDataTable(strSql, out strErr);
                if (dtArea == null)
                    return areaInfoEx;

                foreach (DataRow dr in dtArea.Rows)
                {
                    AreaInfoEx areaInfo = new AreaInfoEx();
                    // 巡检区域ID
                    if (string.IsNullOrEmpty(dr["ID"].ToString()))
                        continue;
                    else
                        areaInfo.AreaID = Convert.ToInt32(dr["ID"].ToString());

                    // 巡检区域名
                    areaInfo.Name = dr["Name"].ToString();

                    // 巡检轨迹采集范围
                    areaInfo.PathPolygon = dr["PathPolygon"].ToString();

                    // 巡检任务范围
                    areaInfo.AreaPolygon = dr["AreaPolygon"].ToString();

                    // 巡检类型（车巡，人巡，摩巡）
                    if (string.IsNullOrEmpty(dr["AreaType"].ToString()))
                        areaInfo.AreaType = 0;
                    else
                        areaInfo.AreaType = Convert.ToInt32(dr["AreaType"].ToString());

                    areaInfo.station = dr["station"].ToString();

                    areaInfo.UserIDs = dr["UserIDs"].ToString();

                    areaInfo.UserNames = dr["UserNames"].ToString();

                    if (string.IsNullOrEmpty(dr["ParentID"].ToString()))
                        areaInfo.ParentID = 0;
                    else
                        areaInfo.ParentID = Convert.ToInt32(dr["ParentID"].ToString());

                    areaInfo.Area = DBTool.ToFloat(dr["Area"]);

                    areaInfoEx.Add(areaInfo);
                }
            }
            catch (Exception)
            {
                return areaInfoEx;
            }
            return areaInfoEx;
        }

        // 获取单个区域记录
        private AreaInfoEx GetAreaInfoByID(long nAreaID)
        {
            // Returns null for an ID below 1, a missing row or any conversion error; AreaID comes
            // from the argument, not from the row.
            if (nAreaID < 1)
                return null;
            AreaInfoEx areaInfo = new AreaInfoEx();
            try
            {
                string strSql = string.Format("select *  from CIV_PATROL_AREA where ID = {0}", nAreaID);
                DataTable dtArea = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                if (dtArea == null)
                    return null;
                if (dtArea.Rows.Count < 1)
                    return null;
                DataRow dr = dtArea.Rows[0];
                if (dr == null)
                    return null;
                // 巡检区域ID
                areaInfo.AreaID = (int)nAreaID;

                // 巡检区域名
                areaInfo.Name = dr["Name"].ToString();

                // 巡检轨迹采集范围
                areaInfo.PathPolygon = dr["PathPolygon"].ToString();

                // 巡检任务范围
                areaInfo.AreaPolygon = dr["AreaPolygon"].ToString();

                // 巡检类型（车巡，人巡）
                if (string.IsNullOrEmpty(dr["AreaType"].ToString()))
                    areaInfo.AreaType = 0;
                else
                    areaInfo.AreaType = Convert.ToInt32(dr["AreaType"].ToString());

                areaInfo.station = dr["station"].ToString();

                areaInfo.UserIDs = dr["UserIDs"].ToString();

                areaInfo.UserNames = dr["UserNames"].ToString();

                if (string.IsNullOrEmpty(dr["ParentID"].ToString()))
                    areaInfo.ParentID = 0;
                else
                    areaInfo.ParentID = Convert.ToInt32(dr["ParentID"].ToString());

                areaInfo.Area = DBTool.ToFloat(dr["Area"]);
            }
            catch (Exception)
            {
                return null;
            }
            return areaInfo;
        }

        // 获取所有巡检图层过滤条件
        private List<PlanFilterInfo> GetAllPlanFilterInfo()
        {
            // Joins in memory: each (PlanID, layerID) row of CIV_PATROL_PLAN_LAYERS looks up the
            // not-deleted filter row with that ID, and filters are grouped by PlanID. Example:
            // rows (5,10), (5,11) and (6,10) give template 5 filters 10 and 11 and template 6
            // filter 10.
            List<PlanFilterInfo> planFilterInfoList = new List<PlanFilterInfo>();
            try
            {
                string strErr = string.Empty;

                string strSql = "select *  from CIV_PATROL_PLAN_LAYERS";
                DataTable dtPlanFilter = DatabaseHelper.Instance.ExecuteDataTable(strSql, out strErr);
                if (dtPlanFilter == null)
                    return planFilterInfoList;

                string strFilterLayerSql = @"select *  from 工单设备反馈配置表 
                                     where (是否删除 is null or 是否删除 =0)";
                DataTable dtFilterLayer = DatabaseHelper.Instance.ExecuteDataTable(strFilterLayerSql);
                if (dtFilterLayer == null)
                {
                    return planFilterInfoList;
                }

                foreach (DataRow dr in dtPlanFilter.Rows)
                {
                    long nPlanID = 0;
                    long nLayerID = 0;

                    // 获取巡检对应的模板ID
                    if (string.IsNullOrEmpty(dr["PlanID"].ToString()))
                        continue;
                    else
                        nPlanID = Convert.ToInt32(dr["PlanID"].ToString());

                    // 获取巡检对应的过滤条件LayerID
                    if (string.IsNullOrEmpty(dr["layerID"].ToString()))
                        continue;
                    else
                        nLayerID = Convert.ToInt32(dr["layerID"].ToString());

                    // 根据过滤条件LayerID找到具体的过滤条件LayerFilter
                    DataRow[] drs = dtFilterLayer.Select("ID=" + nLayerID);
                    // DataTable.Select returns an empty array rather than null, so a missing or
                    // deleted filter row simply adds nothing.
                    if (drs == null)
                        continue;

                    // 获取过滤条件集合
                    List<LayerFilterInfo> filterList = new List<LayerFilterInfo>();

                    // 填入对应的过滤条件信息
                    foreach (DataRow drTmp in drs)
                    {
                        LayerFilterInfo filterInfo = new LayerFilterInfo();

                        // 巡检过滤条件型ID
                        if (string.IsNullOrEmpty(drTmp["ID"].ToString()))
                            continue;
                        else
                            filterInfo.ID = Convert.ToInt32(drTmp["ID"].ToString());
                        // 过滤图层名称
                        filterInfo.LayerName = drTmp["图层名称"].ToString();
                        // 过滤条件信息
                        filterInfo.LayerFilterCon = drTmp["GIS过滤条件"].ToString();
                        // GIS图层
                        filterInfo.GisLayerName = drTmp["GIS图层"].ToString();

                        // 追加到过滤集合中
                        filterList.Add(filterInfo);
                    }

                    // 查找该过滤集合是否在ID中，存在就追加，不存在就新添加
                    bool bExit = false;
                    // A linear search merges filters into an existing template entry, which keeps
                    // one PlanFilterInfo per template.
                    foreach (PlanFilterInfo planInfo in planFilterInfoList)
                    {
                        if (planInfo.TmpID == nPlanID)
                        {
                            bExit = true;
                            planInfo.filterList.AddRange(filterList);
                            break;
                        }
                    }

                    // 没查找到相应的模板
                    if (!bExit)
                    {
                        PlanFilterInfo pInfo = new PlanFilterInfo();
                        pInfo.TmpID = (int)nPlanID;
                        pInfo.filterList.AddRange(filterList);
                        planFilterInfoList.Add(pInfo);
                    }
                }
            }
            catch (Exception)
            {
                return planFilterInfoList;
            }
            return planFilterInfoList;
        }

        // 查找单个过滤条件对象（ID巡检过滤条件）
        private LayerFilterInfo GetLayerFilterInfoByID(long nFilterID)
        {
            // Unlike the cached list, this lookup does not skip rows marked 是否删除.
            if (nFilterID < 1)
                return null;
            LayerFilterInfo filterInfo = new LayerFilterInfo();
            try
            {
                string strSql = string.Format("select *  from 工单设备反馈配置表 where ID = {0}", nFilterID);
                DataTable dtFilter = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                if (dtFilter == null)
                    return null;
                if (dtFilter.Rows.Count < 1)
                    return null;
                DataRow dr = dtFilter.Rows[0];
                if (dr == null)
                    return null;
                // 巡检过滤条件型ID
                filterInfo.ID = (int)nFilterID;

                // 过滤图层名称
                filterInfo.LayerName = dr["图层名称"].ToString();

                // 过滤条件信息
                filterInfo.LayerFilterCon = dr["GIS过滤条件"].ToString();

                // GIS图层
                filterInfo.GisLayerName = dr["GIS图层"].ToString();
            }
            catch (Exception)
            {
                return null;
            }
            return filterInfo;
        }
        #endregion

        #region 生成符合条件的任务数组（批量）
        // 生成任务对象
        public string CreatePatrolTaskItem(PlanInfoEx tmpInfo, out List<long> taskIds)
        {
            // Validates the plan's dates and cycle, removes unsent pending tasks of the plan,
            // gathers fixed and filtered points once, then walks cycle windows from StartTime to
            // EndTime and creates one task per window. Returns '' when at least one task was
            // inserted, otherwise a message.
            taskIds = new List<long>();

            // 获取任务开始的时间
            DateTime taskCreateTime = DateTime.Now;

            // 对请求过来的模板进行合法性检查
            if (tmpInfo == null)
            {
                return "计划已停用";
            }

            // 计划时间不起作用
            if (tmpInfo.StartTime > tmpInfo.EndTime)
            {
                return "计划模板信息有误：开始时间大于结束时间";
            }
            // A plan that has already ended produces nothing.
            if (tmpInfo.EndTime < taskCreateTime)
            {
                return "计划模板信息有误：结束时间小于当前时间";
            }

            // 获取模板周期
            string strCycleName = string.Empty;
            PlanCycleEnum cycleEnum = PlanCycleEnum.UnKnown;
            PlanCycleInfo planCycleInfo = new PlanCycleInfo();
            // The cached cycle list from the constructor resolves the plan's CycleID; an unknown
            // ID or unrecognised pattern stops here.
            bool bRet = GetCycleInfo(tmpInfo.CycleID, planCycleInfoList, out strCycleName, out cycleEnum, out planCycleInfo);
            if (!bRet)
            {
                return "模板周期类型有误";
            }

            #region 清理已有的巡检任务
            // 避免重复生成巡检任务
            DeleteTask(string.Format(" PlanID = {0} and CheckID = 0 and IsSend = 0 and IsExist = 1", tmpInfo.ID), true);
            #endregion

            // 巡检要素和过滤条件，若没有添加巡检要素则不往下跑
            List<KeyPointEx> keyPointExs = new List<KeyPointEx>();
            // The hard delete above (bDelete true) removes this plan's unchecked, unsent tasks so
            // that regenerating does not stack copies; their points are left for
            // DelTaskPointAndArea to clear as orphans.
            long nTotalKeyPointCount = 0;
            double dTotalPipeLen = 0;
            long nTotalFBPointCount = 0;       // 长度点类型置为1的个数，供派违者使用

            // 生成固定点任务对象
            KeyPointInfo planPointInfos = GetPlanPintsInfo(tmpInfo.ID);
            // Fixed points count fully, both toward the total and toward the feedback points.
            if (planPointInfos != null && planPointInfos.keyPointList.Count > 0)
            {
                nTotalKeyPointCount += planPointInfos.nPntCount;
                nTotalFBPointCount += planPointInfos.nFBPntCount;
                keyPointExs.AddRange(planPointInfos.keyPointList);
            }

            // 生成非固定点任务对象
            List<KeyPointInfo> keyPointInfos = GetKeyPointInfoList(tmpInfo);
            // All tasks of this run share one point list; only PlanID is rewritten per task before
            // each insert.
            if (keyPointInfos != null)
            {
                foreach (KeyPointInfo keyPoint in keyPointInfos)
                {
                    // 复核点
                    nTotalKeyPointCount += keyPoint.nPntCount;

                    // 管道总长度
                    dTotalPipeLen += keyPoint.dPipeLen;

                    // 长度点类型置为1的个数，供派违者使用
                    nTotalFBPointCount += keyPoint.nFBPntCount;

                    keyPointExs.AddRange(keyPoint.keyPointList);
                }
                // 巡检点
                if (keyPointExs.Count == 0)
                {
                    // The 'no points' check runs only when a list came back; a null result, for
                    // example a missing area, lets generation continue with the fixed points
                    // alone, even none.
                    return "未查询到巡检点，请联系管理员检查GIS服务";
                }
            }

            // 根据应用系统配置，是否恢复已删除的任务
            bool isAbleRecoverDeled = (WorkFlowSupport.getDataDictValue("允许删除的任务恢复") == "0") ? false : true;

            // 根据配置文件决定是否生成下月或者明年的任务
            bool isAlwaysCreateNext = (WorkFlowSupport.getDataDictValue("总是生成下个月任务") == "1");
            // 递归生成task
            DateTime endRangeTime = tmpInfo.EndTime;
            // Recovery is off only for the value '0', so a missing entry means on; it limits
            // InsertTask's duplicate check to existing tasks, letting a soft-deleted twin be
            // replaced. Always-create-next is on only for '1'.
            DateTime nextTaskStartTime = tmpInfo.StartTime;
            string otherErr = "";
            // Each pass advances nextTaskStartTime from the returned task; a null task ends the
            // loop, and windows with IsInsert 0 are skipped but still advance.
            while (nextTaskStartTime <= endRangeTime)
            {
                TaskInfoEx taskInfo = CreateTaskInfoItem(tmpInfo, planCycleInfo, cycleEnum, taskCreateTime, nTotalFBPointCount, nTotalKeyPointCount, dTotalPipeLen, nextTaskStartTime);
                if (taskInfo == null)
                {
                    otherErr += tmpInfo.Name + "创建任务为空；";
                    break;
                }
                nextTaskStartTime = taskInfo.nextTaskStartTime;
                if (taskInfo.IsInsert == 0)
                {
                    otherErr += taskInfo.Name + "无需新增；";
                    continue;
                }

                // Windows are clipped to the plan's range: a monthly window ending on the 31st in
                // a plan that ends on the 20th is cut to the 20th.
                if (taskInfo.EndTime > tmpInfo.EndTime)
                {
                    taskInfo.EndTime = tmpInfo.EndTime;
                }
                if (taskInfo.StartTime < tmpInfo.StartTime)
                {
                    taskInfo.StartTime = tmpInfo.StartTime;
                }

                // Stops at a window that starts after a horizon counted from the first day of the
                // current month: two months ahead for monthly and four for quarterly plans, and
                // two years from the start of this year for yearly ones. A window starting exactly
                // on the horizon is still created.
                if (isAlwaysCreateNext)
                {
                    if (cycleEnum == PlanCycleEnum.MonthTime)
                    {
                        bool isNextTimeCurMonth = taskInfo.StartTime > new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(2);
                        if (isNextTimeCurMonth)
                        {
                            otherErr += tmpInfo.Name + "本月和下月任务已生成";
                            break;
                        }
                    }
                    if (cycleEnum == PlanCycleEnum.YearTime)
                    {
                        bool isNextTimeAfterYear = taskInfo.StartTime > new DateTime(DateTime.Now.Year, 1, 1).AddYears(2);
                        if (isNextTimeAfterYear)
                        {
                            otherErr += tmpInfo.Name + "今年和明年任务已生成";
                            break;
                        }
                    }
                    if (cycleEnum == PlanCycleEnum.QuarterTime)
                    {
                        bool isNextTimeAfterYear = taskInfo.StartTime > new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(4);
                        if (isNextTimeAfterYear)
                        {
                            otherErr += tmpInfo.Name + "本季和下季任务已生成";
                            break;
                        }
                    }
                }
                if (UseAreaTaskName)
                {
                    taskInfo.Name = taskInfo.AreaName;
                }
                // The start date suffix also makes InsertTask's duplicate check, which compares
                // Name, specific to each window.
                taskInfo.Name = taskInfo.Name + "_" + System.Convert.ToDateTime(taskInfo.StartTime).ToString("yyyy-MM-dd");

                int ExistOldTask = 0;
                long nTaskID = InsertTask(taskInfo, isAbleRecoverDeled, tmpInfo.planType,out ExistOldTask);

                // 0 means an identical task exists and -1 an insert error; both are logged and
                // skipped. With UpdatePatrolPointWhenExist set to '1', the existing task's
                // matching points get fresh field names and values.
                if (nTaskID <= 0)
                {
                    otherErr += taskInfo.Name + "新增失败；";
                    if (ExistOldTask > 0 && IsUpdatePatrolPointWhenExist)
                    {
                        UpdatePoint(ExistOldTask, keyPointExs);
                    }
                    continue;
                }

                // 批量插入巡检点
                foreach (KeyPointEx keyPoint in keyPointExs)
                    keyPoint.PlanID = (int)nTaskID;
                string err;
                // An error from the batch insert ends the whole run and is returned; tasks already
                // inserted stay.
                InsertMulKeyPointRcd(keyPointExs, 100, out err);
                if (!string.IsNullOrWhiteSpace(err))
                {
                    return err;
                }

                // 最后更新任务的总长度，总点数和复核点数
                UpdateTaskInfoAfterCreated(nTaskID);
                // Totals are recomputed from the stored points before the ID is reported as
                // created.
                taskIds.Add(nTaskID);
            }
            if (!string.IsNullOrWhiteSpace(otherErr))
            {
                Logger.Append(DateTime.Now, "任务生成", "MapGISCitySvr_Patrol_Standard", 1, "err", otherErr, DBTool.GetClientIP());
            }
            // The run succeeds if any task was inserted, even when some windows failed or were
            // skipped.
            return taskIds.Count > 0 ? "" : "任务生成失败或没有需要生成的任务:";
        }

        //任务存在则更新任务点状态以及信息
        private void UpdatePoint(int taskId, List<KeyPointEx> keyPoints)
        {
            // Points are matched by TaskID, Geom, LayerName and GisLayer, and only FieldName and
            // FieldValue are rewritten; points without a match are neither added nor removed. The
            // count of changed rows is logged.
            int succUpdateCount = 0;

            foreach (var item in keyPoints)
            {
                string sql = $@"update [CIV_PATROL_TASK_POINT] set [FieldName]='{item.FiledName}' ,[FieldValue]='{item.FiledVal}'
                                where [TaskID]={taskId} and [Geom]='{item.Geom}' 
                                and [LayerName]='{item.LayerName}' and [GisLayer]='{item.GisLayer}'";
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql) > 0)
                {
                    succUpdateCount++;
                }
            }
            Logger.Append(DateTime.Now, "更新巡检点", "MapGISCitySvr_Patrol_Standard", 1, "info", $"任务【{taskId}】更新了【{succUpdateCount}】个点位信息", DBTool.GetClientIP());
        }

        // 生成任务对象（构件形式）-手动生成
        public TaskInfoEx CreateTaskInfoItem(PlanInfoEx tmpInfo, PlanCycleInfo planCycleInfo, PlanCycleEnum cycleEnum, DateTime taskCreateTime, long nTotalFBPointCount, long nTotalKeyPointCount, double dTotalPipeLen, DateTime nextTaskStartTime)
        {

            // Builds the task for the window that begins at nextTaskStartTime; the returned
            // nextTaskStartTime tells the caller where the next window starts, since the parameter
            // is only changed locally.
            TaskInfoEx taskInfoEx = new TaskInfoEx();

            // 计算希望生成的任务时间范围
            DateTime taskBeginTime = DateTime.Now;
            DateTime taskEndTime = DateTime.Now;

            // CalTaskTime_Manual returns DateTime.MaxValue when no further window exists, and null
            // is then returned to end the caller's loop.
            nextTaskStartTime = PatrolOperTools.CalTaskTime_Manual(nextTaskStartTime, cycleEnum, planCycleInfo, tmpInfo, out taskBeginTime, out taskEndTime);
            if (nextTaskStartTime == DateTime.MaxValue)
            {
                taskInfoEx = null;
                return taskInfoEx;
            }
            taskInfoEx.IsInsert = 1;
            taskInfoEx.StartTime = taskBeginTime;
            taskInfoEx.EndTime = taskEndTime;
            taskInfoEx.nextTaskStartTime = nextTaskStartTime;
            // IsValidTask can veto the window (IsInsert 0) while the object is still returned, so
            // the caller can advance past it.
            taskInfoEx.IsInsert = PatrolOperTools.IsValidTask(tmpInfo, cycleEnum, taskInfoEx) ? 1 : 0;


            taskInfoEx.PlanID = tmpInfo.ID;
            taskInfoEx.Type = "常规";
            taskInfoEx.Name = tmpInfo.Name;
            taskInfoEx.CycleID = tmpInfo.CycleID;
            taskInfoEx.AreaID = tmpInfo.AreaID;
            taskInfoEx.AreaName = tmpInfo.AreaName;
            taskInfoEx.FilterID = tmpInfo.FilterIDs;
            taskInfoEx.FilterName = tmpInfo.FilterNames;
            taskInfoEx.TolenceTime = tmpInfo.TolenceTime;
            taskInfoEx.Travel = tmpInfo.Travel;

            // 累计完成长度和完成数 初始为0
            taskInfoEx.Creator = tmpInfo.Creator;
            taskInfoEx.Description = tmpInfo.Description;
            taskInfoEx.Station = tmpInfo.Station;

            taskInfoEx.IsSend = tmpInfo.IsSend;
            taskInfoEx.CreateTime = taskCreateTime;
            taskInfoEx.CheckState = "未审核";

            taskInfoEx.IsSend = tmpInfo.IsSend;
            // A plan whose IsSend is CAN_MODIRY_AFTER_SENDING gives a dispatched task in that
            // mode; otherwise auto-send from the XML settings gives a dispatched task with
            // CREATE_SEND, and without it the task stays '未审核' with the plan's IsSend. InsertTask
            // applies the same rule again.
            if (taskInfoEx.IsSend == (int)(TaskSendType.CAN_MODIRY_AFTER_SENDING))
            {
                //如果模板为可下发后修改，则巡检任务可下发
                taskInfoEx.CheckState = "已派发";
                taskInfoEx.IsSend = (int)TaskSendType.CAN_MODIRY_AFTER_SENDING;
            }
            else
            {
                // 任务下发
                if (xmlInfo.bAutoSend)
                {
                    taskInfoEx.CheckState = "已派发";
                    taskInfoEx.IsSend = (int)TaskSendType.CREATE_SEND;
                }
            }
            // These totals are provisional; UpdateTaskInfoAfterCreated replaces them with counts
            // from the stored points.
            taskInfoEx.TotalFBSum = nTotalFBPointCount;

            // 任务的总点数
            taskInfoEx.TotalSum = nTotalKeyPointCount;

            // 任务的复核点总长
            taskInfoEx.PipeLenth = 0.0;

            // 复核任务的总长
            taskInfoEx.TotalLenth = dTotalPipeLen;

            // 周期名称
            taskInfoEx.CycleName = planCycleInfo.Name;

            taskInfoEx.AreaID = tmpInfo.AreaID;

            // 巡检人选择
            taskInfoEx.UserIDs = tmpInfo.UserIDs;
            taskInfoEx.UserNames = tmpInfo.UserNames;

            return taskInfoEx;
        }
        #endregion

        #region 获取父模板
        //条件不为空则用条件查询，为空则用后续参数查询
        protected List<PlanInfoEx> GetParentTempletInfo(string myUser, string name, string regName, string filter, string cycleName, string dateFrom, string dateTo, string datePlanFrom, string datePlanTo, string station, string creator, string patroler, string description, string useflag, string sqlWhere,string sysType="")
        {
            // Builds one SELECT over existing, enabled plans with their area and cycle names and
            // adds an AND clause for each non-empty argument, doubling quotes; sqlWhere is raw
            // SQL. An exception returns what was gathered, normally an empty list.
            List<PlanInfoEx> planInfoEx = new List<PlanInfoEx>();
            try
            {
                string strErr;
                string strSql = @"select plans.*,area.Name as AreaName,cycle.Name as CycleName from CIV_PATROL_PLAN plans 
                               left join CIV_PATROL_AREA area on plans.AreaID = area.ID 
                               left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                               where plans.IsExist = 1 and UseFlag = 1";

                #region 模糊查询
                // One text searches filter names, the plan name, the area name and the description
                // together.
                if (!string.IsNullOrEmpty(description))
                    // 添加描述查询
                    strSql += string.Format(" and (plans.FilterNames like '%{0}%' or plans.Name like '%{0}%' or area.Name like '%{0}%' or plans.description like '%{0}%')", description.Trim().Replace("'", "''")); //巡检计划、巡检范围和巡检查询都可以进行搜索

                // 过滤条件
                if (!string.IsNullOrEmpty(filter))
                    strSql += " and " + "area.FilterName like '%," + filter.Replace("'", "''") + ",%'";

                // 巡检周期 

                if (!string.IsNullOrEmpty(cycleName))
                    strSql += " and " + "cycle.Name = '" + cycleName.Replace("'", "''") + "'";

                // 创建人

                if (!string.IsNullOrEmpty(creator))
                    strSql += " and " + "plans.Creator = '" + creator.Replace("'", "''") + "'";

                // 巡检人 UserNames

                if (!string.IsNullOrEmpty(patroler))
                    strSql += " and " + "plans.UserNames like '%," + patroler.Replace("'", "''") + ",%'";

                // Station matching comes from the given list or, when none is given, from the
                // user's stations.
                string strStationCond = GetPlanStationCondition(station, myUser,sysType);
                if (!string.IsNullOrWhiteSpace(strStationCond))
                {
                    strSql = strSql + " and (" + strStationCond + ")";
                }
                // 计划启用状态：CIV_PATROL_PLAN.UseFlag
                if (!string.IsNullOrEmpty(useflag))
                    strSql += " and " + "plans.UseFlag = '" + useflag.Replace("'", "''") + "'";
                // datePlanFrom and datePlanTo select plans whose period overlaps that span: ending
                // on or after the start and starting before the end.
                if (!string.IsNullOrWhiteSpace(datePlanFrom))
                    strSql = strSql + string.Format(" and plans.EndTime >= '{0}'", datePlanFrom.Replace("'", "''"));
                if (!string.IsNullOrWhiteSpace(datePlanTo))
                    strSql = strSql + string.Format(" and plans.StartTime < '{0}'", datePlanTo.Replace("'", "''"));
                if (!string.IsNullOrWhiteSpace(dateFrom))
                    strSql = strSql + string.Format(" and plans.CreateTime >= '{0}'", dateFrom.Replace("'", "''"));
                if (!string.IsNullOrWhiteSpace(dateTo))
                    strSql = strSql + string.Format(" and plans.CreateTime <= '{0}'", dateTo.Replace("'", "''"));
                // Without sqlWhere, plans with a 计划分类 value are left out when that column exists,
                // so classified plans appear only when the caller passes a condition.
                if (!string.IsNullOrWhiteSpace(sqlWhere))
                {
                    strSql = strSql + string.Format(" and {0}", sqlWhere);
                }
                else
                {
                    //没有条件的只查询计划的数据，专项的数据需要带上查询条件才可以查询到
                    if (DatabaseHelper.Instance.ExistColumn("CIV_PATROL_PLAN", "计划分类", out strErr))
                    {
                        strSql = strSql + " and 计划分类 is null";
                    }
                }

                #endregion

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out strErr);
                planInfoEx.AddRange(PlanDt2PlanInfoExs(dt));
            }
            catch (Exception)
            {
                return planInfoEx;
            }
            return planInfoEx;
        }
        private List<PlanInfoEx> PlanDt2PlanInfoExs(DataTable dt)
        {
            // Maps rows to PlanInfoEx with defaults for empty cells: numbers 0, dates
            // DateTime.MinValue, and WeekEndTask and NeedFeedBack 1. Each row also runs extra
            // lookups for the area name, the creator's user ID and the radius settings.
            var ls = new List<PlanInfoEx>();
            if (dt != null)
            {

                foreach (DataRow dr in dt.Rows)
                {
                    PlanInfoEx planInfo = new PlanInfoEx();

                    // 计划ID
                    if (string.IsNullOrEmpty(dr["ID"].ToString()))
                        planInfo.ID = 0;
                    else
                        planInfo.ID = Convert.ToInt32(dr["ID"].ToString());

                    // 计划名
                    string strPlanName = dr["Name"].ToString();
                    planInfo.Name = strPlanName;
                    // 周期ID
                    if (string.IsNullOrEmpty(dr["CycleID"].ToString()))
                        planInfo.CycleID = 0;
                    else
                        planInfo.CycleID = Convert.ToInt32(dr["CycleID"].ToString());

                    // 区域ID
                    if (string.IsNullOrEmpty(dr["AreaID"].ToString()))
                        planInfo.AreaID = 0;
                    else
                        planInfo.AreaID = Convert.ToInt32(dr["AreaID"].ToString());

                    // 区域名
                    if (planInfo.AreaID > 0)
                    {
                        // The area name is queried separately for every plan with a positive
                        // AreaID.
                        string strAreaName = "select name from CIV_PATROL_AREA where ID=" + planInfo.AreaID;
                        planInfo.AreaName =
                            DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strAreaName));
                    }

                    // 过滤条件ID
                    string strFilterIDs = dr["FilterIDs"].ToString();
                    planInfo.FilterIDs = strFilterIDs;

                    // 过滤条件名
                    string strFilterNames = dr["FilterNames"].ToString();
                    planInfo.FilterNames = strFilterNames;

                    // 截止时间
                    if (string.IsNullOrEmpty(dr["TolenceTime"].ToString()))
                        planInfo.TolenceTime = 0;
                    else
                        planInfo.TolenceTime = Convert.ToInt32(dr["TolenceTime"].ToString());

                    // 出行方式
                    string strTravel = dr["Travel"].ToString();
                    planInfo.Travel = strTravel;

                    // 创建者
                    planInfo.Creator = dr["Creator"].ToString();

                    // The creator's user ID later picks the GIS service in GetKeyPointInfoList.
                    planInfo.CreatorId = WorkFlowSupport.GetUserIDByTrueName(planInfo.Creator);

                    // 创建所属单位
                    string strCreatorDept = dr["CreatorDept"].ToString();
                    planInfo.CreatorDept = strCreatorDept;

                    // 巡检范围所编辑的专业
                    string strStation = dr["Station"].ToString();
                    planInfo.Station = strStation;

                    // 创建时间
                    if (string.IsNullOrEmpty(dr["CreateTime"].ToString()))
                        planInfo.CreateTime = DateTime.MinValue;
                    else
                        planInfo.CreateTime = Convert.ToDateTime(dr["CreateTime"].ToString());

                    // 是否启用
                    if (string.IsNullOrEmpty(dr["UseFlag"].ToString()))
                        planInfo.UseFlag = 0;
                    else
                        planInfo.UseFlag = Convert.ToInt32(dr["UseFlag"].ToString());

                    // 是否删除
                    if (string.IsNullOrEmpty(dr["IsExist"].ToString()))
                        planInfo.IsExist = 0;
                    else
                        planInfo.IsExist = Convert.ToInt32(dr["IsExist"].ToString());

                    // 特殊计划开始时间
                    if (string.IsNullOrEmpty(dr["StartTime"].ToString()))
                        planInfo.StartTime = DateTime.MinValue;
                    else
                        planInfo.StartTime = Convert.ToDateTime(dr["StartTime"].ToString());

                    // 特殊计划截至时间
                    if (string.IsNullOrEmpty(dr["EndTime"].ToString()))
                        planInfo.EndTime = DateTime.MinValue;
                    else
                        planInfo.EndTime = Convert.ToDateTime(dr["EndTime"].ToString());

                    // 选择的月
                    string startMonth = dr["StartMonth"].ToString();
                    planInfo.StartMonth = startMonth;

                    // 选择的周
                    string startWeek = dr["StartWeek"].ToString();
                    planInfo.StartWeek = startWeek;

                    // 选择的天
                    string startWeekday = dr["StartWeekday"].ToString();
                    planInfo.StartWeekday = startWeekday;

                    // 添加巡检人选择
                    string userIDs = dr["UserIDs"].ToString();
                    planInfo.UserIDs = userIDs;
                    string userNames = dr["UserNames"].ToString();
                    planInfo.UserNames = userNames;

                    // 添加巡检模板的描述
                    string description = dr["Description"].ToString();
                    planInfo.Description = description;

                    if (string.IsNullOrEmpty(dr["SeedID"].ToString()))
                        planInfo.SeedID = 0;
                    else
                        planInfo.SeedID = Convert.ToInt32(dr["SeedID"].ToString());

                    if (string.IsNullOrEmpty(dr["IsSend"].ToString()))
                        planInfo.IsSend = 0;
                    else
                        planInfo.IsSend = Convert.ToInt32(dr["IsSend"].ToString());

                    //year begintime
                    if (string.IsNullOrEmpty(dr["time1"].ToString()))
                        planInfo.Time1 = DateTime.MinValue;
                    else
                        planInfo.Time1 = Convert.ToDateTime(dr["time1"].ToString());

                    //year endtime
                    if (string.IsNullOrEmpty(dr["time2"].ToString()))
                        planInfo.Time2 = DateTime.MinValue;
                    else
                        planInfo.Time2 = Convert.ToDateTime(dr["time2"].ToString());

                    //是否周末任务
                    if (string.IsNullOrEmpty(dr["WeekEndTask"].ToString()))
                        planInfo.WeekEndTask = 1;
                    else
                        planInfo.WeekEndTask = Convert.ToInt32(dr["WeekEndTask"].ToString());

                    //模板自动添加回传字段
                    if (string.IsNullOrEmpty(dr["NeedFeedBack"].ToString()))
                        planInfo.NeedFeedBack = 1;
                    else
                        planInfo.NeedFeedBack = Convert.ToInt32(dr["NeedFeedBack"].ToString());

                    // Condition and TimeSapnForTwoOnDay are optional columns, read only when the
                    // table has them.
                    if (dt.Columns.Contains("Condition"))
                    {
                        var cond = DBTool.ToString(dr["Condition"]);
                        planInfo.where = cond;
                    }
                    if (dt.Columns.Contains("TimeSapnForTwoOnDay"))
                    {
                        planInfo.TimeSapnForTwoOnDay = DBTool.ToString(dr["TimeSapnForTwoOnDay"]);
                        // Any value containing the text 'undefined' is cleared.
                        if (planInfo.TimeSapnForTwoOnDay != null && planInfo.TimeSapnForTwoOnDay.Contains("undefined"))
                        {
                            planInfo.TimeSapnForTwoOnDay = "";
                        }
                    }
                    // 获取巡检点范围信息
                    double pointRad = 0;
                    double lineRad = 0;
                    Dictionary<string, Dictionary<string, double>> dicSpecRad = new Dictionary<string, Dictionary<string, double>>();

                    // Point radius, line radius and per-point overrides come from
                    // CIV_PATROL_RADIUS and are later used for each generated point.
                    GetPatrolRadius(planInfo.ID, out pointRad, out lineRad, out dicSpecRad);

                    planInfo.patrolPntRadius = pointRad;
                    planInfo.patrolLinRadius = lineRad;
                    planInfo.dicPatrolSpecRadius = dicSpecRad;

                    if (dt.Columns.Contains("计划分类"))
                    {
                        planInfo.planType = DBTool.ToString(dr["计划分类"]);
                    }
                    ls.Add(planInfo);
                }
            }
            return ls;
        }

        private string GetPlanStationCondition(string station, string userId,string sysType)
        {
            // station is a comma list with optional outer commas; when it gives no IDs, the user's
            // stations are fetched. Each ID becomes a LIKE on ',id,', joined with OR: ',3,7,'
            // gives "plans.Station like '%,3,%' or plans.Station like '%,7,%'". An empty result
            // means no station filter.
            string strCondition = "";
            List<string> lstStationSource = null;
            if (!string.IsNullOrEmpty(station))
            {
                lstStationSource = station.Trim(',').Split(',').ToList();
            }
            if ((lstStationSource == null || lstStationSource.Count == 0) && !string.IsNullOrWhiteSpace(userId))
            {
                var planstationIDsJson = MyPlan.FetchPlanStationList(userId, sysType);
                if (planstationIDsJson != null)
                {
                    lstStationSource = planstationIDsJson.getMe;
                }
            }
            if (lstStationSource != null)
            {
                List<string> buff = new List<string>();
                foreach (var item in lstStationSource)
                {
                    if (string.IsNullOrEmpty(item))
                    {
                        continue;
                    }
                    buff.Add(" plans.Station like '%," + item.Replace("'", "''") + ",%' ");
                }
                if (buff.Count > 0)
                {
                    strCondition = string.Join(" or ", buff);
                }
            }
            return strCondition;
        }
        #endregion

        #region 获取模板
        // 获取单个巡检模板信息
        protected PlanInfoEx GetPlanTempletInfo(long nPlanID)
        {
            // Only existing, enabled plans are found, and radius settings are loaded through
            // PlanDt2PlanInfoExs.
            if (nPlanID < 1)
                return null;
            try
            {
                string strSql = string.Format("select * from CIV_PATROL_PLAN where ID = {0} and IsExist = 1 and useflag = 1", nPlanID);
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                var ls = PlanDt2PlanInfoExs(dt);
                if (ls == null || ls.Count == 0)
                {
                    return null;
                }

                return ls[0];
            }
            catch (Exception)
            {
                return null;
            }
        }

        // 获取指定计划相关的空间范围
        private void GetPatrolRadius(long nPlanID, out double pntRadius, out double linRadius, out Dictionary<string, Dictionary<string, double>> dicspecRadius)
        {
            // 初始化范围值
            pntRadius = 0.0;
            // Values start at 0 and an empty dictionary, and only the plan's first radius row is
            // read. A SpecialRadius text that fails to parse yields null, which
            // GetKeyPointInfoList checks before use; other exceptions keep the values assigned so
            // far.
            linRadius = 0.0;
            dicspecRadius = new Dictionary<string, Dictionary<string, double>>();
            if (nPlanID < 1)
                return;

            // 查找数据表
            string strErr;
            if (!DatabaseHelper.Instance.ExistTable("CIV_PATROL_RADIUS", out strErr))
                return;
            try
            {
                string strSql = string.Format("select * from CIV_PATROL_RADIUS where PlanID = {0} ", nPlanID);
                DataTable dtTable = DatabaseHelper.Instance.ExecuteDataTable(strSql);
                if (dtTable == null)
                    return;
                if (dtTable.Rows.Count < 1)
                    return;
                DataRow dr = dtTable.Rows[0];
                if (dr == null)
                    return;
                // 单个点范围
                if (string.IsNullOrEmpty(dr["PointRadius"].ToString()))
                    pntRadius = 0.0;
                else
                    pntRadius = Convert.ToDouble(dr["PointRadius"].ToString());

                // 线元素范围
                if (string.IsNullOrEmpty(dr["LineRadius"].ToString()))
                    linRadius = 0.0;
                else
                    linRadius = Convert.ToDouble(dr["LineRadius"].ToString());

                // 特殊巡检范围
                string strSpecPnts = dr["SpecialRadius"].ToString();
                dicspecRadius = CvtJosnToSpectRadius(strSpecPnts);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 原子操作
        // 插入任务
        protected long InsertTask(TaskInfoEx taskInfo, bool isAbleRecoverDeled, string planType,out int oldTaskId)
        {
            // Returns the new task ID, 0 when an identical open task exists (its ID in oldTaskId),
            // or -1 on failure.
            long taskID = -1;
            oldTaskId = 0;
            try
            {

                //自动下发的方案会在计划模板保存后更改任务状态为已派发
                if (taskInfo.IsSend == (int)(TaskSendType.CAN_MODIRY_AFTER_SENDING))
                {
                    //如果模板为可下发后修改，则巡检任务可下发
                    taskInfo.CheckState = "已派发";
                    // Same dispatch rule as in CreateTaskInfoItem, applied to the object actually
                    // being stored.
                    taskInfo.IsSend = (int)TaskSendType.CAN_MODIRY_AFTER_SENDING;
                }
                else
                {
                    // 任务下发
                    if (xmlInfo.bAutoSend)
                    {
                        taskInfo.CheckState = "已派发";
                        taskInfo.IsSend = (int)TaskSendType.CREATE_SEND;
                    }
                }


                // With recovery enabled, only tasks with IsExist 1 count as duplicates, so a
                // soft-deleted twin does not block a new one.
                string isExistCons = isAbleRecoverDeled ? "and t.IsExist=1" : "";

                // An identical task has the same plan, name, users, start and end, is unfinished
                // and not rejected ('未通过'); the dates are written with the same DateTime.ToString
                // format as the insert below, so the values match.
                string strSql = $@"select ID from CIV_PATROL_TASK t
                                   where t.PlanID={taskInfo.PlanID} and  t.Name='{taskInfo.Name}' 
                                   and  t.UserNames='{taskInfo.UserNames}'
                                   and t.StartTime ='{taskInfo.StartTime}' and t.EndTime='{taskInfo.EndTime}'
                                   and t.IsFinish = 0 and t.CheckState <> '未通过'" + isExistCons;

                //已经存在任务,IsExist可能为1/0
                oldTaskId = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(strSql));
                if (oldTaskId > 0)
                {
                    return 0;
                }
                // When the plan has a PatrolType, the second insert form, with that extra column,
                // replaces the first.
                string patrolType = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar($"select PatrolType from CIV_PATROL_PLAN where ID = '{ taskInfo.PlanID}'"));

                strSql = string.Format(@" insert into CIV_PATROL_TASK(PlanID, Type,Name, CycleID, AreaID, FilterID, FilterName,   
                                            TolenceTime, Travel, StartTime,EndTime,CheckState,TotalSum
                                            ,PipeLenth,TotalLenth,CreateTime,Creator,Station,Description
                                            ,IsExist, CycleName, CheckID, UserIDs, UserNames, IsSend 
                                            ,IsFinish, ArriveSum, FeedbackSum,TotalFBSum) 
                                            values({0},'{1}', '{2}',
                                            {3}, {4}, '{5}',
                                            '{6}', {7}, '{8}',
                                            '{9}', '{10}',
                                            '{11}', {12}, {13},
                                            {14}, '{15}', '{16}',
                                            '{17}', '{18}', {19},
                                            '{20}', {21}, '{22}',
                                            '{23}', {24}, 0, 0, 0,
                                            {25})", taskInfo.PlanID, taskInfo.Type, taskInfo.Name, taskInfo.CycleID, taskInfo.AreaID, taskInfo.FilterID, taskInfo.FilterName, taskInfo.TolenceTime, taskInfo.Travel, taskInfo.StartTime, taskInfo.EndTime, taskInfo.CheckState, taskInfo.TotalSum, taskInfo.PipeLenth, taskInfo.TotalLenth, taskInfo.CreateTime, taskInfo.Creator, taskInfo.Station, taskInfo.Description, taskInfo.IsExist, taskInfo.CycleName, taskInfo.CheckID, taskInfo.UserIDs, taskInfo.UserNames, taskInfo.IsSend, taskInfo.TotalFBSum);
                if (!string.IsNullOrWhiteSpace(patrolType))
                {
                    strSql = string.Format(@" insert into CIV_PATROL_TASK(PlanID, Type,Name, CycleID, AreaID, FilterID, FilterName,   
                                            TolenceTime, Travel, StartTime,EndTime,CheckState,TotalSum
                                            ,PipeLenth,TotalLenth,CreateTime,Creator,Station,Description
                                            ,IsExist, CycleName, CheckID, UserIDs, UserNames, IsSend 
                                            ,IsFinish, ArriveSum, FeedbackSum,TotalFBSum,PatrolType) 
                                            values({0},'{1}', '{2}',
                                            {3}, {4}, '{5}',
                                            '{6}', {7}, '{8}',
                                            '{9}', '{10}',
                                            '{11}', {12}, {13},
                                            {14}, '{15}', '{16}',
                                            '{17}', '{18}', {19},
                                            '{20}', {21}, '{22}',
                                            '{23}', {24}, 0, 0, 0,
                                            {25},'{26}')", taskInfo.PlanID, taskInfo.Type, taskInfo.Name, taskInfo.CycleID, taskInfo.AreaID, taskInfo.FilterID, taskInfo.FilterName, taskInfo.TolenceTime, taskInfo.Travel, taskInfo.StartTime, taskInfo.EndTime, taskInfo.CheckState, taskInfo.TotalSum, taskInfo.PipeLenth, taskInfo.TotalLenth, taskInfo.CreateTime, taskInfo.Creator, taskInfo.Station, taskInfo.Description, taskInfo.IsExist, taskInfo.CycleName, taskInfo.CheckID, taskInfo.UserIDs, taskInfo.UserNames, taskInfo.IsSend, taskInfo.TotalFBSum, patrolType);
                }

                // SELECT @@IDENTITY returns the last identity value made in this session, which
                // gives the ID of the row just inserted.
                strSql = string.Format("{0};SELECT @@IDENTITY", strSql);
                string err = "";
                object objID = DatabaseHelper.Instance.ExecuteScalar(strSql, out err);
                if (null == objID || !string.IsNullOrWhiteSpace(err))
                {
                    CityServer.LogManager.Logger.Append(DateTime.Now, "nTaskID", "CreatePatrolTask", 1, "巡检信息", err + ":" + strSql, CityServer.Lawer.DBTool.GetClientIP());
                    return taskID;
                }
                taskID = DBTool.ToInt(objID);
                if (taskID <= 0)
                {
                    return taskID;
                }

                taskInfo.ID = (int)taskID;

                // The task code is built only after the ID exists, from the object with its ID
                // filled in and the plan type.
                strSql = string.Format("Update CIV_PATROL_TASK set code = '{0}' where ID = {1}", taskInfo.GetCode(planType), taskID);
                DatabaseHelper.Instance.ExecuteNonQuery(strSql);

                // Tasks that start dispatched get their trace fence immediately.
                if (taskInfo.CheckState == "已派发")
                {
                    TraceFenceOper.CreatePatrolTraceFence(taskID.ToString());
                }

                return taskID;
            }
            catch (Exception zc)
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "nTaskID", "CreatePatrolTask", 1, "巡检信息", zc.Message, CityServer.Lawer.DBTool.GetClientIP());
                return -1;
            }
        }

        // 插入巡检任务点
        public long InsertKeyPointRcd(KeyPointEx keyPoint)
        {
            // Single-row insert that always returns 0 and swallows errors; unlike the batch insert
            // it writes no Class, Remark1, Radius or feedbackTable.
            long keyPointID = 0;
            try
            {
                // 巡检点备注属性
                string strErrInfo = string.Empty;
                bool bRemark = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK_POINT", "Remark", out strErrInfo);

                // 插入巡检点数据
                string strSql = string.Empty;
                if (!bRemark)
                {
                    strSql = string.Format("insert into CIV_PATROL_TASK_POINT ( Type, TaskID, LayerName, FieldName, FieldValue, Position,Geom,Lenth,IsArrive,IsFeedback,FeedbackID, GisLayer) values ({0},{1},'{2}','{3}','{4}', '{5}', '{6}', {7}, {8},{9},{10}, '{11}') ",
                                                            keyPoint.Type, keyPoint.PlanID, keyPoint.LayerName, keyPoint.FiledName, keyPoint.FiledVal, keyPoint.position, keyPoint.Geom, keyPoint.Lenth, 0, 0, 0, keyPoint.GisLayer);
                }
                else
                {
                    strSql = string.Format("insert into CIV_PATROL_TASK_POINT ( Type, TaskID, LayerName, FieldName, FieldValue, Position,Geom,Lenth,IsArrive,IsFeedback,FeedbackID, GisLayer, Remark) values ({0},{1},'{2}','{3}','{4}', '{5}', '{6}', {7}, {8},{9},{10}, '{11}', '{12}') ",
                                                           keyPoint.Type, keyPoint.PlanID, keyPoint.LayerName, keyPoint.FiledName, keyPoint.FiledVal, keyPoint.position, keyPoint.Geom, keyPoint.Lenth, 0, 0, 0, keyPoint.GisLayer, keyPoint.remark);
                }
                DatabaseHelper.Instance.ExecuteNonQuery(strSql);
            }
            catch (Exception)
            {
                return keyPointID;
            }
            return keyPointID;
        }

        // 批量插入任务点
        public long InsertMulKeyPointRcd(List<KeyPointEx> keyPointlist, int nNum, out string err)
        {
            // Writes multi-row INSERTs of at most nNum rows (100 when nNum is 0 or less): 250
            // points go as 100, 100 and 50. Returns the affected count of the last batch, or 0 for
            // a null list; null entries are skipped.
            err = "";
            long nRet = 0;
            if (keyPointlist == null)
                return 0;
            if (nNum <= 0)
                nNum = 100;
            try
            {
                // 巡检点备注属性
                bool bRemark = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK_POINT", "Remark", out err);
                bool bRemark1 = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK_POINT", "Remark1", out err);
                bool bRadius = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK_POINT", "Radius", out err);
                // The feedbackTable column is added when missing because every row below writes
                // it.
                if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK_POINT", "feedbackTable", out err))
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_TASK_POINT" }, new string[] { "feedbackTable" }, new string[] { "varchar(50)" }, ref err);
                }

                // SQL语句
                string strSql = string.Empty;
                string columnName = string.Empty;
                columnName = "Type, TaskID, LayerName, FieldName, FieldValue, Position,Geom,Lenth,IsArrive,IsFeedback,FeedbackID, GisLayer, Class";
                if (bRemark)
                    columnName += ",Remark";
                if (bRemark1)
                    columnName += ",Remark1";
                if (bRadius)
                    columnName += ",Radius";
                columnName += ",feedbackTable";
                strSql = string.Format("insert into CIV_PATROL_TASK_POINT ({0}) values ", columnName);
                for (var i = 0; i < keyPointlist.Count; i += nNum)
                {
                    for (var j = 0; j < nNum; j++)
                    {
                        if (i + j >= keyPointlist.Count)
                            break;
                        KeyPointEx keyPoint = keyPointlist[i + j];
                        if (keyPoint == null)
                            continue;

                        string pointTxt = string.Empty;
                        string ele1 = string.Empty;
                        // Values must follow the order of columnName: 13 fixed values, then
                        // Remark, Remark1 and Radius when those columns exist, then feedbackTable;
                        // IsArrive, IsFeedback and FeedbackID start at 0.
                        ele1 = string.Format("{0},{1},'{2}','{3}','{4}', '{5}', '{6}', {7}, {8},{9},{10}, '{11}', {12}", keyPoint.Type, keyPoint.PlanID, keyPoint.LayerName, keyPoint.FiledName, keyPoint.FiledVal, keyPoint.position, keyPoint.Geom,
                                                                keyPoint.Lenth, 0, 0, 0, keyPoint.GisLayer, keyPoint.classType);
                        if (bRemark)
                            ele1 += string.Format(",'{0}'", keyPoint.remark);
                        if (bRemark1)
                            ele1 += string.Format(",'{0}'", keyPoint.remark1);
                        if (bRadius)
                            ele1 += string.Format(",{0}", keyPoint.patrolRadius);
                        ele1 += ",'" + keyPoint.feedbackTable + "'";
                        pointTxt = string.Format("({0})", ele1);
                        strSql += pointTxt;
                        strSql += ",";
                    }

                    // Removes the comma left after the last row tuple of the batch.
                    strSql = strSql.Trim(',');
                    nRet = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref err);
                    if (i < keyPointlist.Count)
                        strSql = string.Format("insert into CIV_PATROL_TASK_POINT ({0}) values ", columnName);
                }
            }
            catch (Exception)
            {
                return nRet;
            }
            return nRet;
        }
        #endregion

        #region 其他方法
        // 计算区域面积（多边形面积公式）
        public static float CalculateArea(List<Point> vectorPoints)
        {
            // Shoelace formula: half the absolute sum of x(i)*y(i+1) - x(i+1)*y(i), with the last
            // vertex wrapping to the first. Example: (0,0), (4,0), (4,3), (0,3) give terms 0, 12,
            // 12, 0, so the area is 12; an empty list gives 0.
            int i = 0;
            int vectorCnt;
            double delta = 0.0;

            vectorCnt = vectorPoints.Count;
            for (i = 0; i < vectorCnt; i++)
            {
                delta += vectorPoints[i].X * vectorPoints[(i + 1) % vectorCnt].Y - vectorPoints[(i + 1) % vectorCnt].X * vectorPoints[i].Y;
            }
            return (float)Math.Abs(0.5 * delta);
        }

        // 插入区域到数据表
        private long InsertAreaInfo(AreaInfoEx areaInfo)
        {
            // Returns the new area ID, or 0 on failure; the copy is stored with IsExist 0.
            long nAreaID = 0;
            try
            {
                // 插入巡检区域计算面积
                List<Point> pointList = new List<Point>();
                string strPoint = areaInfo.AreaPolygon;
                if (!string.IsNullOrWhiteSpace(strPoint))
                {
                    // The polygon text is cut by position: the first 12 characters are dropped and
                    // the rest is cut at ']]]'. For '{"rings":[[[0,0],[4,0],[4,3],[0,3]]]}' this
                    // leaves '0,0],[4,0],[4,3],[0,3', which becomes '0,0|4,0|4,3|0,3' and an area
                    // of 12.
                    strPoint = strPoint.Substring(12);
                    strPoint = strPoint.Substring(0, strPoint.IndexOf("]]]"));
                    strPoint = strPoint.Replace("],[", "|");
                    foreach (string tmpPoint in strPoint.Split(new char[] { '|' }))
                    {
                        if (!tmpPoint.Contains(","))
                        {
                            continue;
                        }
                        pointList.Add(new Point(Convert.ToDouble(tmpPoint.Split(new char[] { ',' })[0]), Convert.ToDouble(tmpPoint.Split(new char[] { ',' })[1])));
                    }
                    areaInfo.Area = CalculateArea(pointList);
                }

                // 巡检区域
                string strSql = string.Format("insert into CIV_PATROL_AREA ( Name, PathPolygon,AreaPolygon, AreaType, station, UserIDs, UserNames, ParentID, IsExist, Area) values ('{0}','{1}','{2}',{3},'{4}', '{5}', '{6}', {7}, '{8}', '{9}')",
                                                        areaInfo.Name, areaInfo.PathPolygon, areaInfo.AreaPolygon, areaInfo.AreaType, areaInfo.station, areaInfo.UserIDs, areaInfo.UserNames, areaInfo.ParentID, 0, areaInfo.Area);
                // The same statement returns the identity of the new area row.
                strSql = string.Format("{0};SELECT @@IDENTITY", strSql);

                object objID = DatabaseHelper.Instance.ExecuteScalar(strSql);
                if (null == objID)
                    return nAreaID;

                nAreaID = DBTool.ToInt(objID);
            }
            catch (Exception)
            {
                return 0;
            }

            return nAreaID;
        }

        // 从数据表删除区域信息
        private long DeleteAreaInfo(long nAreaID)
        {
            // Hard-deletes one area and returns the affected row count, 0 on error.
            long ret = 0;
            try
            {
                string strSql = string.Format("delete from CIV_PATROL_AREA where ID = {0}", nAreaID);

                ret = DatabaseHelper.Instance.ExecuteNonQuery(strSql);
            }
            catch (Exception)
            {
                return 0;
            }

            return ret;
        }

        // 检查日期是否合法，若大于28或者小于1，则修改为1
        private void CheckDay(int nDay, out int newDay)
        {
            // Keeps day numbers that exist in every month; anything outside 1..28 becomes 1.
            newDay = nDay;
            if (nDay < 1 || nDay > 28)
                newDay = 1;
        }

        //将json格式的范围定义转为txt的范围格式
        public string CvtJosnToPointTxt(string strJosn)
        {
            try
            {
                // Uses the first ring of 'rings' and writes 'x, y|' for each vertex, e.g. rings
                // [[[0,0],[4,0]]] give '0, 0|4, 0|'. Null or unreadable JSON returns null.
                string txt = string.Empty;
                JsonObject jObject = JsonObject.Parse(strJosn.Trim());
                JsonProperty jProperty = jObject["rings"][0];
                foreach (JsonProperty polp in jProperty)
                {
                    string strTmp = string.Format("{0}, {1}|", polp[0].ToString(), polp[1].ToString());
                    txt += strTmp;
                }
                return txt;
            }
            catch (Exception)
            {
                return null;
            }
        }

        //将json格式的特殊巡检范围定义转为字典（图层名 -> 编号 -> 范围）
        private Dictionary<string, Dictionary<string, double>> CvtJosnToSpectRadius(string strJosn)
        {
            // Uses the same rings[0] layout, but each entry is [key, layer, radius]; the radius is
            // stored under dic[layer][key], grouping keys by layer. A repeated key within one
            // layer throws, and any failure returns null rather than a partial dictionary.
            Dictionary<string, Dictionary<string, double>> dic = new Dictionary<string, Dictionary<string, double>>();
            try
            {
                string txt = string.Empty;
                JsonObject jObject = JsonObject.Parse(strJosn.Trim());
                JsonProperty jProperty = jObject["rings"][0];
                foreach (JsonProperty polp in jProperty)
                {
                    string strKey = string.Empty;
                    string strVal = string.Empty;
                    double fRadius = 0.0;

                    strKey = polp[0].ToString();
                    strVal = polp[1].ToString();
                    fRadius = Convert.ToDouble(polp[2].ToString());

                    if (dic.ContainsKey(strVal))
                    {
                        dic[strVal].Add(strKey, fRadius);
                    }
                    else
                    {
                        Dictionary<string, double> dicTmp = new Dictionary<string, double>();

                        dicTmp.Add(strKey, fRadius);
                        dic.Add(strVal, dicTmp);
                    }

                }
                return dic;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region 巡检任务暂停、正常
        //设置巡检任务状态 TaskState：正常，暂停，任务状态
        public bool SetPatroloPlanState(string taskid, string taskState)
        {
            // taskid reaches the SQL only after TryParse has confirmed a positive integer, and
            // quotes in the state are doubled.
            int nRtid = 0;
            if (!int.TryParse(taskid, out nRtid) || nRtid <= 0)
            {
                strLastErrInfo = "参数错误";
                return false;
            }
            if (string.IsNullOrWhiteSpace(taskState))
            {
                strLastErrInfo = "参数错误";
                return false;
            }

            string Strtable = "CIV_PATROL_TASK";
            string Strcoloum = "TaskState";
            // The TaskState column is created when missing; strLastErrInfo receives the helpers'
            // messages, and the result depends on it being empty after the update.
            bool isExist = DatabaseHelper.Instance.ExistColumn(Strtable, Strcoloum, out strLastErrInfo);

            if (!isExist)
            {
                isExist = DatabaseHelper.Instance.InsertColumn(new string[] { Strtable }, new string[] { Strcoloum }, new string[] { "varchar(50)" }, ref strLastErrInfo);
            }
            if (!isExist)
            {
                return false;
            }
            string strSqlMD = "UPDATE {0} SET {1}='{2}' WHERE ID={3}";
            strSqlMD = string.Format(strSqlMD, Strtable, Strcoloum, taskState.Replace("'", "''"), taskid);
            DatabaseHelper.Instance.ExecuteNonQuery(strSqlMD, ref strLastErrInfo);
            if (string.IsNullOrWhiteSpace(strLastErrInfo))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region 查看巡检日志
        // 根据传入条件查询巡检日志
        public static ResultData<LogInfo> FetchLogListByCode(string code)
        {
            // Returns ResultCode -100 with an empty list when no log row matches and 200
            // otherwise; 上报日期 is formatted as yyyy-MM-dd.
            ResultData<LogInfo> resultData = new ResultData<LogInfo>();
            List<LogInfo> rs = new List<LogInfo>();
            string sql = "select * from CIV_PATROL_LOG where 任务编号 = '" + (code ?? "").Replace("'", "''") + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            if (dt == null || dt.Rows.Count < 1)
            {
                resultData.ResultCode = -100;
                resultData.DataList = rs;
                return resultData;
            }

            foreach (DataRow dr in dt.Rows)
            {
                LogInfo singleRs = new LogInfo();
                singleRs.ID = DBTool.ToInt(dr["ID"]);
                singleRs.任务编号 = DBTool.ToString(dr["任务编号"]);
                singleRs.日志描述 = DBTool.ToString(dr["日志描述"]);
                singleRs.填报人员 = DBTool.ToString(dr["填报人员"]);
                singleRs.上报日期 = DBTool.ToDateString(dr["上报日期"], "yyyy-MM-dd");
                rs.Add(singleRs);
            }
            resultData.ResultCode = 200;
            resultData.DataList = rs;
            return resultData;
        }
        #endregion

        #region 巡检点做现场反馈时间范围
        public void GetTaskTimeRange(PlanInfoEx tmpInfo, PlanCycleEnum cycleEnum, DateTime teplStartTime, DateTime preTaskMaxDate, PlanCycleInfo cycleInfo, out DateTime beginTime, out DateTime endTime)
        {
            // Begins at the current whole hour, moved forward to the template's start day or to
            // the day after the previous task's last date when either is later. The end is the
            // last day of the month after the begin at 23:59:59: a begin on the 10th of month M
            // ends on the last day of M+1.
            DateTime now = DateTime.Now;
            beginTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0);
            if (System.DateTime.Compare(beginTime, teplStartTime) < 0)
            {
                beginTime = new DateTime(teplStartTime.Year, teplStartTime.Month, teplStartTime.Day, 0, 0, 0);
            }
            if (System.DateTime.Compare(beginTime, preTaskMaxDate) < 0)
            {
                beginTime = new DateTime(preTaskMaxDate.Year, preTaskMaxDate.Month, preTaskMaxDate.Day, 0, 0, 0);
                beginTime = beginTime.AddDays(1);
            }
            endTime = beginTime.AddMonths(1);

            int monthDay = 0;
            // First of the month, plus one month, minus one day gives the last day of that month,
            // whatever its length.
            DateTime tmpEndTime = new DateTime(endTime.Year, endTime.Month, 1, 0, 0, 0);
            tmpEndTime = tmpEndTime.AddMonths(1);
            tmpEndTime = tmpEndTime.AddDays(-1);
            monthDay = tmpEndTime.Day;
            endTime = new DateTime(endTime.Year, endTime.Month, monthDay, 23, 59, 59);
        }

        public void GetTaskTimeRangeOverMonths(PlanCycleEnum cycleEnum, DateTime teplStartTime, DateTime preTaskMaxDate, PlanCycleInfo cycleInfo, out DateTime beginTime, out DateTime endTime)
        {
            // Begins at the later of the template start day and the previous task's last date,
            // both at midnight. The end is the end of the current month unless the cycle is
            // half-yearly, yearly or quarterly.
            DateTime now = DateTime.Now;

            beginTime = new DateTime(teplStartTime.Year, teplStartTime.Month, teplStartTime.Day, 0, 0, 0);
            if (preTaskMaxDate > beginTime)
                beginTime = new DateTime(preTaskMaxDate.Year, preTaskMaxDate.Month, preTaskMaxDate.Day, 0, 0, 0);

            int monthDay = 0;

            DateTime tmpEndTime = new DateTime(now.Year, now.Month, 1, 0, 0, 0);
            tmpEndTime = tmpEndTime.AddMonths(1);
            tmpEndTime = tmpEndTime.AddDays(-1);
            monthDay = tmpEndTime.Day;
            endTime = new DateTime(now.Year, now.Month, monthDay, 23, 59, 59);
            switch (cycleEnum)
            {
                case PlanCycleEnum.HalfYearTime:
                    // Traced by month: in month 5 the half-year end is the end of June, in month 6
                    // the end of December; a yearly cycle ends this year before month 6 and next
                    // year from month 6.
                    if (now.Month < 6)
                    {
                        endTime = new DateTime(now.Year, 6, 30, 23, 59, 59);
                    }
                    else
                    {
                        endTime = new DateTime(now.Year, 12, 31, 23, 59, 59);
                    }
                    break;
                case PlanCycleEnum.YearTime:
                    if (now.Month < 6)
                    {
                        endTime = new DateTime(now.Year, 12, 31, 23, 59, 59);
                    }
                    else//若当前在半年后，则跨年
                    {
                        endTime = new DateTime(now.Year + 1, 12, 31, 23, 59, 59);
                    }
                    break;

                case PlanCycleEnum.QuarterTime:
                    // Month 2 ends at the end of March, months 3 to 5 at the end of June, months 6
                    // to 8 at the end of September and later months at the end of December.
                    if (now.Month < 3)
                    {
                        endTime = new DateTime(now.Year, 3, 31, 23, 59, 59);
                    }
                    else if (now.Month < 6)
                    {
                        endTime = new DateTime(now.Year, 6, 30, 23, 59, 59);
                    }
                    else if (now.Month < 9)
                    {
                        endTime = new DateTime(now.Year, 9, 30, 23, 59, 59);
                    }
                    else
                    {
                        endTime = new DateTime(now.Year, 12, 31, 23, 59, 59);
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Both switches are read once, when the class is first used, and only the value '1' turns
        /// them on; IsUpdatePatrolPointWhenExist lets CreatePatrolTaskItem refresh points of
        /// existing tasks, and UseAreaTaskName names tasks after their area.
        /// </summary>
        private static bool IsUpdatePatrolPointWhenExist = (WorkFlowSupport.getDataDictValue("UpdatePatrolPointWhenExist") == "1" ? true : false);
        private static bool UseAreaTaskName = (WorkFlowSupport.getDataDictValue("UseAreaPatrolTaskName") == "1" ? true : false);
    }
}
