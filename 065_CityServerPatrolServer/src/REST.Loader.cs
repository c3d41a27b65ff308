/*
 * Serves the patrol module over REST: areas with key points, Excel imports of points, patrol plans
 * with their points, task lookups, statistics and task areas for a time span. Endpoint methods run
 * their work inside Answer and report problems by throwing an Exception with a message. Statistic
 * methods use Statistic instead, which puts that message into a Results with code 1002. Saving an
 * area or a plan deletes and reinserts all its child points, then reads the record back through
 * the same query the lookups use. Post variants read the same arguments from a form body.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.BizDispatch;
using CityServer.Lawer;
using CityServer.PatrolServer.supportClasses;
using Newtonsoft.Json;

namespace CityServer.PatrolServer
{
    /// <summary>
    /// 巡检轨迹载入器、巡检报表统计与任务分配
    /// </summary>
    public partial class REST
    {
        #region 巡检轨迹载入器：区域

        private static PatrolAreaInfo Area(DataRow row)
        {
            // Maps one row of AreaSql. Station, UserIDs and UserNames lose their surrounding
            // commas, a null Area becomes 0, and hasChild collapses the child count to 0 or 1.
            return new PatrolAreaInfo
            {
                ID = DBTool.ToInt(row["ID"]),
                Name = row["Name"].ToString(),
                PathPolygon = row["PathPolygon"].ToString(),
                AreaPolygon = row["AreaPolygon"].ToString(),
                AreaType = DBTool.ToInt(row["AreaType"]),
                Station = row["Station"].ToString().Trim(','),
                UserIDs = row["UserIDs"].ToString().Trim(','),
                UserNames = row["UserNames"].ToString().Trim(','),
                ParentID = DBTool.ToInt(row["ParentID"]),
                ParentName = row["ParentName"].ToString(),
                IsExist = DBTool.ToInt(row["IsExist"]),
                Area = row["Area"] == DBNull.Value ? 0 : Convert.ToDouble(row["Area"]),
                hasChild = DBTool.ToInt(row["hasChild"]) > 0 ? 1 : 0
            };
        }

        /// <summary>
        /// Only live areas are returned, and hasChild counts only live children. Callers append
        /// either an order clause or "and ..." conditions, which is why the text ends with a space
        /// after the where clause.
        /// </summary>
        private const string AreaSql = @"select a.*, p.Name as ParentName,
            (select count(*) from CIV_PATROL_AREA c where c.ParentID = a.ID and c.IsExist = 1) as hasChild
            from CIV_PATROL_AREA a left join CIV_PATROL_AREA p on p.ID = a.ParentID where a.IsExist = 1 ";

        /// <summary>
        /// 区域与其关键点（巡逻路线轨迹即区域的 PathPolygon）
        /// </summary>
        private static object AreaWithPoints(DataRow row)
        {
            PatrolAreaInfo area = Area(row);
            // Key points are queried once per area, so a list of N areas costs N extra queries.
            return new { area, keyPoints = List(Rows("select ID, Geometry, Class, LayerName, Remark from CIV_PATROL_KEYPOINT where AreaID = @p0 order by ID", area.ID)) };
        }

        /// <summary>
        /// 用户所在的部门（站点：类型 1 的机构）
        /// </summary>
        private static string Station(string userId)
        {
            int id;
            // A non-numeric ID gives an empty station without any query. A user with no type 1
            // group also gives an empty string, because Convert.ToString maps null and DBNull to
            // empty.
            return int.TryParse(userId, out id) ? Convert.ToString(Scalar(@"select top 1 g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on g.机构ID = r.机构ID
                where r.用户ID = @p0 and g.类型 = 1", id)) : "";
        }

        /// <summary>
        /// 区域的关键点（“|”分隔的点）换为新的一组
        /// </summary>
        private static void KeyPoints(int areaId, string areaName, string points)
        {
            // All existing points of the area are removed first, so an empty or null list clears
            // them. Each |-separated piece becomes one row, so "1,2|3,4" gives two points. Class,
            // LayerName and Remark are not set on this path.
            Execute("delete from CIV_PATROL_KEYPOINT where AreaID = @p0", areaId);
            foreach (string point in (points ?? "").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Execute("insert into CIV_PATROL_KEYPOINT (Geometry, AreaID, AreaName) values (@p0, @p1, @p2)", point, areaId, areaName);
            }
        }

        private static void SameAreaName(string areaName, int areaId)
        {
            if (string.IsNullOrWhiteSpace(areaName))
            {
                throw new Exception("区域名称不能为空");
            }
            // Names are unique among live areas only. The area's own ID is excluded so re-saving
            // it unchanged passes, and a deleted area does not block reuse of its name.
            if (DBTool.ToInt(Scalar("select count(*) from CIV_PATROL_AREA where IsExist = 1 and Name = @p0 and ID <> @p1", areaName, areaId)) > 0)
            {
                throw new Exception("已存在同名区域,请更换名称再进行保存");
            }
        }

        /// <summary>
        /// 用户（不填即全部）负责的区域，及其巡逻路线与关键点
        /// </summary>
        public Message GetPatrolArea(string userId)
        {
            return Answer(() =>
            {
                // The like pattern needs commas on both sides of the ID, so user 12 matches a
                // stored list ",3,12," but not ",112,".
                DataTable dt = string.IsNullOrWhiteSpace(userId) ? Rows(AreaSql + "order by a.ID")
                    : Rows(AreaSql + "and a.UserIDs like @p0 order by a.ID", "%," + Id(userId, "用户ID") + ",%");
                return dt.Rows.Cast<DataRow>().Select(AreaWithPoints).ToList();
            });
        }

        public Message GetPatrolAreaPost(Stream requestStream)
        {
            return GetPatrolArea(Form(requestStream)["userId"]);
        }

        /// <summary>
        /// 巡检员（可选的区域负责人）：用户（不填即全部）所在部门的巡检人员
        /// </summary>
        public Message GetXJYInfoList(string userId)
        {
            return Answer(() =>
            {
                // distinct removes rows repeated by the joins. Patrolmen with STATE -1 or with
                // EXIST other than 1 are left out.
                string sql = @"select distinct m.USERID, u.名称 as USERNAME, g.名称 as DEPARTMENT, m.STATE, ph.PHONE_NUMBER
                    from PATROLMAN m join FLOW_USERS u on u.用户ID = m.USERID
                    left join (select r.用户ID, d.机构ID, d.名称 from FLOW_USER_ROLE r join FLOW_GROUPS d on d.机构ID = r.机构ID and d.类型 = 1) g on g.用户ID = m.USERID
                    left join PATROL_PHONE ph on ph.PHONE_ID = m.PHONE_ID
                    where m.EXIST = 1 and m.STATE <> -1 ";
                if (string.IsNullOrWhiteSpace(userId))
                {
                    return List(Rows(sql + "order by m.USERID"));
                }
                // With a user given, only patrolmen in a type 1 group that one of the user's roles
                // belongs to are returned.
                return List(Rows(sql + "and g.机构ID in (select 机构ID from FLOW_USER_ROLE where 用户ID = @p0) order by m.USERID", Id(userId, "用户ID")));
            });
        }

        public Message AddPatrolArea(string userId, string areaName, string parentId, string userIds, string userNames,
            string areaPolygon, string fillColor, string fillAlpha, string patrolPaths, string patrolKeyPoints)
        {
            return Answer(() =>
            {
                // ID 0 is passed so no existing area is excluded from the name check.
                SameAreaName(areaName, 0);
                // A blank parent means a top-level area. The stored area type is then 0, and it is
                // 1 when a parent is given.
                int parent = string.IsNullOrWhiteSpace(parentId) ? 0 : Id(parentId, "上级区域");
                // The insert and SCOPE_IDENTITY run in one batch, so the new ID comes back from
                // the same scope. Station comes from the creating user's department, not from the
                // request.
                int id = DBTool.ToInt(Scalar(@"insert into CIV_PATROL_AREA (Name, PathPolygon, AreaPolygon, AreaType, Station, UserIDs, UserNames, ParentID, FillColor, FillAlpha, IsExist)
                    values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, 1); select SCOPE_IDENTITY()",
                    areaName, patrolPaths, areaPolygon, parent > 0 ? 1 : 0, Wrapped(Station(userId)), Wrapped(userIds), Wrapped(userNames), parent, fillColor, fillAlpha));
                // Key points are written after the area row because they need its new ID.
                KeyPoints(id, areaName, patrolKeyPoints);
                // Reading back through AreaSql returns the same shape as GetPatrolAreaById,
                // including ParentName and hasChild.
                return AreaWithPoints(Rows(AreaSql + "and a.ID = @p0", id).Rows[0]);
            });
        }

        public Message AddPatrolAreaPost(Stream requestStream)
        {
            NameValueCollection p = Form(requestStream);
            return AddPatrolArea(p["userId"], p["areaName"], p["parentId"], p["userIds"], p["userNames"], p["areaPolygon"], p["fillColor"], p["fillAlpha"], p["patrolPaths"], p["patrolKeyPoints"]);
        }

        public Message GetPatrolAreaById(string areaId)
        {
            return Answer(() =>
            {
                // A deleted area is reported as missing, because AreaSql keeps only live areas.
                DataTable dt = Rows(AreaSql + "and a.ID = @p0", Id(areaId, "区域ID"));
                if (dt.Rows.Count == 0)
                {
                    throw new Exception("区域不存在");
                }
                return AreaWithPoints(dt.Rows[0]);
            });
        }

        /// <summary>
        /// 删除区域（标为不存在），有下级区域的不删
        /// </summary>
        public Message DeletePatrolArea(string areaId)
        {
            return Answer(() =>
            {
                int id = Id(areaId, "区域ID");
                DataTable dt = Rows(AreaSql + "and a.ID = @p0", id);
                if (dt.Rows.Count == 0)
                {
                    throw new Exception("区域不存在");
                }
                // Only live children block deletion. The area is marked IsExist = 0 rather than
                // removed, so its key points stay in their table.
                if (Area(dt.Rows[0]).hasChild > 0)
                {
                    throw new Exception("该区域下有子区域，不能删除");
                }
                Execute("update CIV_PATROL_AREA set IsExist = 0 where ID = @p0", id);
                return new { success = true, msg = "删除成功" };
            });
        }

        public Message ModifyPatrolArea(string areaId, string userId, string areaName, string areaType, string userIds,
            string userNames, string areaPolygon, string fillColor, string fillAlpha, string patrolPaths,
            string patrolKeyPoints)
        {
            return Answer(() =>
            {
                int id = Id(areaId, "区域ID");
                // Existence is checked before the name, so a missing or deleted area reports that
                // rather than a name conflict.
                if (Rows(AreaSql + "and a.ID = @p0", id).Rows.Count == 0)
                {
                    throw new Exception("区域不存在");
                }
                SameAreaName(areaName, id);
                // A blank areaType stores 0. Station and ParentID are not part of this update and
                // keep their stored values.
                Execute(@"update CIV_PATROL_AREA set Name = @p1, PathPolygon = @p2, AreaPolygon = @p3, AreaType = @p4, UserIDs = @p5, UserNames = @p6,
                    FillColor = @p7, FillAlpha = @p8 where ID = @p0", id, areaName, patrolPaths, areaPolygon, string.IsNullOrWhiteSpace(areaType) ? 0 : Id(areaType, "区域类型"),
                    Wrapped(userIds), Wrapped(userNames), fillColor, fillAlpha);
                KeyPoints(id, areaName, patrolKeyPoints);
                return AreaWithPoints(Rows(AreaSql + "and a.ID = @p0", id).Rows[0]);
            });
        }

        public Message ModifyPatrolAreaPost(Stream requestStream)
        {
            NameValueCollection p = Form(requestStream);
            return ModifyPatrolArea(p["areaId"], p["userId"], p["areaName"], p["areaType"], p["userIds"], p["userNames"], p["areaPolygon"], p["fillColor"], p["fillAlpha"], p["patrolPaths"], p["patrolKeyPoints"]);
        }
        #endregion

        #region 巡检轨迹载入器：Excel 中的点

        /// <summary>
        /// 上传到本方案临时目录（CityTemp\方案名\）下的工作簿，其各表
        /// </summary>
        private static List<DataTable> Workbook(string filePath)
        {
            // The path is resolved against the solution's temp folder and must still lie inside it
            // after resolution. A name that climbs out with ..\ fails with the same not-found
            // message as a missing file, and so does a blank name.
            string folder = Path.GetFullPath(AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\");
            string file = string.IsNullOrWhiteSpace(filePath) ? "" : Path.GetFullPath(folder + filePath);
            if (!file.StartsWith(folder, StringComparison.OrdinalIgnoreCase) || !File.Exists(file))
            {
                throw new Exception("没有找到该文件，请确定文件是否存在！");
            }
            using (NPOIExcelHelper excel = new NPOIExcelHelper(file))
            {
                // Sheets that come back null or without rows are dropped, so an empty sheet never
                // reaches the callers' column checks.
                return excel.ExcelToDataTable().Where(t => t != null && t.Rows.Count > 0).ToList();
            }
        }

        private static string Cell(DataRow row, string column)
        {
            // A missing column reads as an empty string, which callers treat the same as a blank
            // cell.
            return row.Table.Columns.Contains(column) ? DBTool.ToString(row[column]).Trim() : "";
        }

        /// <summary>
        /// 关键点：每行的横、纵坐标，级别（需反馈为 1）与备注
        /// </summary>
        public Message GetPatrolKeyPointsFromXls(string filePath)
        {
            return Answer(() =>
            {
                List<object> points = new List<object>();
                // Rows of all sheets are handled as one list. A single row with a blank coordinate
                // aborts the whole import, so no partial list is returned.
                foreach (DataRow row in Workbook(filePath).SelectMany(t => t.Rows.Cast<DataRow>()))
                {
                    string x = Cell(row, "横坐标"), y = Cell(row, "纵坐标");
                    if (x == "" || y == "")
                    {
                        throw new Exception("有记录坐标值为空，未导入，请检查");
                    }
                    // Coordinates stay as the trimmed cell text. Only a 级别 of exactly 需反馈 gives
                    // type "1"; any other value or a missing column gives "0".
                    points.Add(new { x, y, type = Cell(row, "级别") == "需反馈" ? "1" : "0", remark = Cell(row, "备注") });
                }
                return points;
            });
        }

        /// <summary>
        /// 巡检类型：巡检流程“巡检反馈”节点的设备图层（工单设备反馈配置表）；只要关键点类型时为关键点已有的类型
        /// </summary>
        public Message GetPatrolPointClassInfoList(string returnKeyPointClassOnly)
        {
            return Answer(() =>
            {
                List<object> classes = new List<object>();
                // Accepts 1, or true in any letter case. Anything else, including null, returns
                // both groups.
                bool keyOnly = returnKeyPointClassOnly == "1" || string.Equals(returnKeyPointClassOnly, "true", StringComparison.OrdinalIgnoreCase);
                if (!keyOnly)
                {
                    // Configured layers come first, ordered by 顺序 and then ID. A null 是否删除 counts
                    // as not deleted.
                    foreach (DataRow row in Rows(@"select ID, 图层名称, GIS图层 from 工单设备反馈配置表 where 流程名称 = '巡检流程' and 节点名称 = '巡检反馈'
                        and (是否删除 = 0 or 是否删除 is null) order by 顺序, ID").Rows)
                    {
                        classes.Add(new { ID = row["ID"].ToString(), Name = row["图层名称"].ToString(), GisLayer = row["GIS图层"].ToString(), IsKeyPoint = false });
                    }
                }
                // Key point classes are added in both modes, with empty ID and GisLayer and
                // IsKeyPoint true to set them apart from configured layers.
                foreach (DataRow row in Rows("select distinct Class from CIV_PATROL_KEYPOINT where Class is not null and Class <> '' order by Class").Rows)
                {
                    classes.Add(new { ID = "", Name = row["Class"].ToString(), GisLayer = "", IsKeyPoint = true });
                }
                return classes;
            });
        }

        /// <summary>
        /// 任务点：任务导入模板（DownImportTpl）的各表，表名即巡检的设备图层，每行的编号、位置与横、纵坐标
        /// </summary>
        public Message GetPatrolPlanPointsFromXls(string filePath)
        {
            return Answer(() =>
            {
                List<object> points = new List<object>();
                foreach (DataTable sheet in Workbook(filePath))
                {
                    // Each sheet stands for one equipment layer, and its name must match a
                    // configured 图层名称 of the patrol feedback node.
                    if (!sheet.Columns.Contains("编号"))
                    {
                        throw new Exception("导入的Excel表缺编号字段");
                    }
                    string gisLayer = Convert.ToString(Scalar(@"select GIS图层 from 工单设备反馈配置表 where 图层名称 = @p0 and 流程名称 = '巡检流程' and 节点名称 = '巡检反馈'
                        and (是否删除 = 0 or 是否删除 is null)", sheet.TableName));
                    if (string.IsNullOrWhiteSpace(gisLayer))
                    {
                        throw new Exception("模板中巡检对象[" + sheet.TableName + "]缺失");
                    }
                    // Codes are checked per sheet before any of its points are added. Codes [A1,
                    // A2, A1] have 2 distinct of 3 and fail; the same code on two different sheets
                    // is allowed.
                    List<string> codes = sheet.Rows.Cast<DataRow>().Select(r => Cell(r, "编号")).ToList();
                    if (codes.Contains(""))
                    {
                        throw new Exception("导入的" + sheet.TableName + "存在编号为空的记录，请检查");
                    }
                    if (codes.Distinct().Count() < codes.Count)
                    {
                        throw new Exception("导入的" + sheet.TableName + "存在重复编号，请检查");
                    }
                    foreach (DataRow row in sheet.Rows)
                    {
                        string x = Cell(row, "横坐标"), y = Cell(row, "纵坐标");
                        if (x == "" || y == "")
                        {
                            throw new Exception("有记录坐标值为空，未导入，请检查");
                        }
                        // Position joins x and y with a comma, so 120.5 and 30.2 give
                        // "120.5,30.2". The 位置 column becomes the remark, and ID stays null.
                        points.Add(new PlanPoint { LayerName = sheet.TableName, GisLayer = gisLayer, FieldName = "编号", FieldValue = Cell(row, "编号"), Position = x + "," + y, Remark = Cell(row, "位置") });
                    }
                }
                return points;
            });
        }
        #endregion

        #region 巡检轨迹载入器：计划与任务

        /// <summary>
        /// 计划的一个巡检点（设备图层中按字段值找到的设备与其位置）
        /// </summary>
        public class PlanPoint
        {
            /// <summary>
            /// Left unset by the Excel import and never written by PlanPoints.
            /// </summary>
            public string ID;
            public string LayerName;
            public string GisLayer;
            public string FieldName;
            public string FieldValue;
            public string Position;
            public string Remark;
        }

        /// <summary>
        /// 计划的巡检点换为新的一组（JSON 数组）
        /// </summary>
        private static void PlanPoints(int planId, string patrolPlanPoints)
        {
            // The JSON is parsed before anything is deleted, so malformed input throws and the
            // existing points stay. A literal null array is treated as empty and clears them.
            List<PlanPoint> points = string.IsNullOrWhiteSpace(patrolPlanPoints) ? new List<PlanPoint>() : JsonConvert.DeserializeObject<List<PlanPoint>>(patrolPlanPoints);
            Execute("delete from CIV_PATROL_PLAN_POINT where PlanID = @p0", planId);
            foreach (PlanPoint p in points ?? new List<PlanPoint>())
            {
                Execute("insert into CIV_PATROL_PLAN_POINT (PlanID, LayerName, GisLayer, FieldName, FieldValue, Position, Remark) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                    planId, p.LayerName, p.GisLayer, p.FieldName, p.FieldValue, p.Position, p.Remark);
            }
        }

        /// <summary>
        /// 计划的字段：区域须存在（其负责人即计划的巡检人员），频次须为已有的周期，名称不与他计划同名
        /// </summary>
        private static object[] PlanValues(int planId, string patrolAreaId, string planName, string planFrequency, string validWeekBteween, string validWeekDayBetween,
            string startTime, string endTime, string patrolWay, string remark, string patrolPointClassIds, string patrolPointClassNames)
        {
            // planId 0 on add excludes no plan from the name check. Modify passes its own ID, so
            // keeping the same name passes.
            if (string.IsNullOrWhiteSpace(planName))
            {
                throw new Exception("计划名称不能为空");
            }
            if (DBTool.ToInt(Scalar("select count(*) from CIV_PATROL_PLAN where IsExist = 1 and Name = @p0 and ID <> @p1", planName, planId)) > 0)
            {
                throw new Exception("已存在同名计划,请更换名称再进行保存");
            }
            // The area's users, user names and station are copied into the plan when it is saved.
            // Later changes to the area reach the plan only when the plan is saved again.
            DataTable area = Rows("select UserIDs, UserNames, Station from CIV_PATROL_AREA where IsExist = 1 and ID = @p0", Id(patrolAreaId, "巡检区域"));
            if (area.Rows.Count == 0)
            {
                throw new Exception("巡检区域不存在");
            }
            // The cycle is checked for existence by ID alone.
            int cycle = Id(planFrequency, "巡检频次");
            if (DBTool.ToInt(Scalar("select count(*) from CIV_PATROL_CYCLE where ID = @p0", cycle)) == 0)
            {
                throw new Exception("巡检频次不存在");
            }
            // Element order matches parameters @p0 to @p14 in the insert and update below, and
            // index 0 is the plan ID, used only in the update's where clause. Reordering these
            // shifts every column.
            return new object[] { planId, planName, cycle, Id(patrolAreaId, "巡检区域"), Wrapped(patrolPointClassIds), Wrapped(patrolPointClassNames), patrolWay,
                Time(startTime, "开始时间"), Time(endTime, "结束时间"), validWeekBteween, validWeekDayBetween, area.Rows[0]["UserIDs"], area.Rows[0]["UserNames"], area.Rows[0]["Station"], remark };
        }

        private static object Plan(int planId)
        {
            DataTable dt = Rows(@"select p.*, a.Name as AreaName, c.Name as CycleName from CIV_PATROL_PLAN p left join CIV_PATROL_AREA a on a.ID = p.AreaID
                left join CIV_PATROL_CYCLE c on c.ID = p.CycleID where p.IsExist = 1 and p.ID = @p0", planId);
            if (dt.Rows.Count == 0)
            {
                throw new Exception("计划不存在");
            }
            // List(dt)[0] relies on the row check above. Points come back in ID order.
            return new { plan = List(dt)[0], points = List(Rows("select * from CIV_PATROL_PLAN_POINT where PlanID = @p0 order by ID", planId)) };
        }

        public Message AddPatrolPlan(string userId, string patrolAreaId, string planName, string planFrequency,
            string validWeekBteween, string validWeekDayBetween, string startTime, string endTime, string patrolWay,
            string remark, string patrolPointClassIds, string patrolPointClassNames, string patrolPlanPoints)
        {
            return Answer(() =>
            {
                object[] values = PlanValues(0, patrolAreaId, planName, planFrequency, validWeekBteween, validWeekDayBetween, startTime, endTime, patrolWay, remark, patrolPointClassIds, patrolPointClassNames);
                int user;
                // The creator is stored by name. A non-numeric user ID gives an empty creator
                // without any query.
                string creator = int.TryParse(userId, out user) ? Convert.ToString(Scalar("select 名称 from FLOW_USERS where 用户ID = @p0", user)) : "";
                // creator and station are appended as @p15 and @p16. A new plan starts with IsSend
                // 0, UseFlag 1 and the database server's time.
                int id = DBTool.ToInt(Scalar(@"insert into CIV_PATROL_PLAN (Name, CycleID, AreaID, FilterIDs, FilterNames, Travel, StartTime, EndTime, StartWeek, StartWeekday,
                    UserIDs, UserNames, Station, Description, Creator, CreatorDept, CreateTime, IsSend, UseFlag, IsExist)
                    values (@p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, getdate(), 0, 1, 1); select SCOPE_IDENTITY()",
                    values.Concat(new object[] { creator, Station(userId) }).ToArray()));
                PlanPoints(id, patrolPlanPoints);
                return Plan(id);
            });
        }

        public Message AddPatrolPlanPost(Stream requestStream)
        {
            NameValueCollection p = Form(requestStream);
            return AddPatrolPlan(p["userId"], p["patrolAreaId"], p["planName"], p["planFrequency"], p["validWeekBteween"], p["validWeekDayBetween"], p["startTime"], p["endTime"],
                p["patrolWay"], p["remark"], p["patrolPointClassIds"], p["patrolPointClassNames"], p["patrolPlanPoints"]);
        }

        public Message ModifyPatrolPlan(string planId, string patrolAreaId, string planName, string planFrequency,
            string validWeekBteween, string validWeekDayBetween, string startTime, string endTime, string patrolWay,
            string remark, string patrolPointClassIds, string patrolPointClassNames, string patrolPlanPoints)
        {
            return Answer(() =>
            {
                int id = Id(planId, "计划ID");
                // Called only so that it throws when the plan is missing or deleted, before
                // anything is written.
                Plan(id);
                // Creator, CreatorDept, CreateTime, IsSend and UseFlag are not part of this update
                // and keep their first values.
                Execute(@"update CIV_PATROL_PLAN set Name = @p1, CycleID = @p2, AreaID = @p3, FilterIDs = @p4, FilterNames = @p5, Travel = @p6, StartTime = @p7, EndTime = @p8,
                    StartWeek = @p9, StartWeekday = @p10, UserIDs = @p11, UserNames = @p12, Station = @p13, Description = @p14 where ID = @p0",
                    PlanValues(id, patrolAreaId, planName, planFrequency, validWeekBteween, validWeekDayBetween, startTime, endTime, patrolWay, remark, patrolPointClassIds, patrolPointClassNames));
                PlanPoints(id, patrolPlanPoints);
                return Plan(id);
            });
        }

        public Message ModifyPatrolPlanPost(Stream requestStream)
        {
            NameValueCollection p = Form(requestStream);
            return ModifyPatrolPlan(p["planId"], p["patrolAreaId"], p["planName"], p["planFrequency"], p["validWeekBteween"], p["validWeekDayBetween"], p["startTime"], p["endTime"],
                p["patrolWay"], p["remark"], p["patrolPointClassIds"], p["patrolPointClassNames"], p["patrolPlanPoints"]);
        }

        public Message GetPatrolPlanById(string planId)
        {
            return Answer(() => Plan(Id(planId, "计划ID")));
        }

        public Message GetPlanFrequences()
        {
            // A null IsExist counts as live.
            return Answer(() => List(Rows("select ID, Name, CycleLen, Unit, Frequency from CIV_PATROL_CYCLE where IsExist = 1 or IsExist is null order by ID")));
        }

        public Message GetPatrolPlanPointList(string planId)
        {
            return Answer(() => List(Rows("select * from CIV_PATROL_PLAN_POINT where PlanID = @p0 order by ID", Id(planId, "计划ID"))));
        }

        public Message GetPatrolTaskById(string taskId)
        {
            return Answer(() =>
            {
                int id = Id(taskId, "任务ID");
                // A null IsExist counts as existing here, unlike areas and plans, which require
                // IsExist = 1.
                DataTable dt = Rows("select t.*, a.Name as AreaName from CIV_PATROL_TASK t left join CIV_PATROL_AREA a on a.ID = t.AreaID where t.ID = @p0 and (t.IsExist = 1 or t.IsExist is null)", id);
                if (dt.Rows.Count == 0)
                {
                    throw new Exception("任务不存在");
                }
                return new { task = List(dt)[0], points = List(Rows("select * from CIV_PATROL_TASK_POINT where TaskID = @p0 order by ID", id)) };
            });
        }
        #endregion

        #region 巡检报表和统计

        private static Results<T> Statistic<T>(Func<List<T>> job)
        {
            // Any exception from job, including validation thrown while reading the time bounds,
            // becomes code 1002 with its message, and getMe is left unset.
            Results<T> result = new Results<T>();
            try
            {
                result.getMe = job();
            }
            catch (Exception ex)
            {
                result.say.statusCode = "1002";
                result.say.errMsg = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 各部门（站点）人员在时段内的有效巡检里程（PATROLSTATISTICS，米计，答复为公里）与其站点任务所巡管线的总长
        /// </summary>
        public Results<MileItem> MileStatisticByStation(string startTime, string endTime)
        {
            return Statistic(() =>
            {
                object from = Time(startTime, "开始时间"), to = Time(endTime, "结束时间");
                // Mileage is joined through roles to type 1 groups, so a user in several such
                // groups counts toward each of them. The null tests use the raw bounds @p0 and
                // @p1, while the comparisons use the day strings from Day as @p2 and @p3.
                DataTable miles = Rows(@"select g.名称 as station, g.编码 as aliasName, sum(isnull(s.有效里程, 0)) as validMile
                    from PATROLSTATISTICS s join FLOW_USER_ROLE r on r.用户ID = s.用户编号 join FLOW_GROUPS g on g.机构ID = r.机构ID and g.类型 = 1
                    where (@p0 is null or s.在线日期 >= @p2) and (@p1 is null or s.在线日期 <= @p3)
                    group by g.名称, g.编码 order by g.名称", from, to, Day(from), Day(to));
                // Line length is grouped by the raw Station text of each task, which may list
                // several stations.
                DataTable lines = Rows(@"select Station, sum(isnull(TotalLenth, 0)) as lineMile from CIV_PATROL_TASK
                    where (IsExist = 1 or IsExist is null) and (@p0 is null or StartTime >= @p0) and (@p1 is null or StartTime <= @p1) group by Station", from, to);
                // validMile is metres divided by 1000 and rounded to 3 places, so 12345.6 gives
                // 12.346. lineMile sums every group whose comma-split Station contains this
                // station, so a group ",A,B," with 5 adds 5 to both A and B. A station without a
                // mileage row does not appear.
                return miles.Rows.Cast<DataRow>().Select(row => new MileItem
                {
                    station = row["station"].ToString(),
                    aliasName = row["aliasName"].ToString(),
                    validMile = Math.Round(Convert.ToDouble(row["validMile"]) / 1000, 3),
                    lineMile = Math.Round(lines.Rows.Cast<DataRow>().Where(l => l["Station"].ToString().Trim(',').Split(',').Contains(row["station"].ToString()))
                        .Sum(l => Convert.ToDouble(l["lineMile"])), 3)
                }).ToList();
            });
        }

        private static object Day(object time)
        {
            // DBNull passes through so the SQL null test still holds. A DateTime is cut to its
            // yyyy-MM-dd text, dropping the time of day.
            return time == DBNull.Value ? time : ((DateTime)time).ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 各上报部门各类事件（工单事件配置表所配的事件）在时段内的上报数
        /// </summary>
        public Results<EventReportItem> EventReportStatisticByDept(string depts, string eventNames, string startTime, string endTime)
        {
            return Statistic(() =>
            {
                object from = Time(startTime, "开始时间"), to = Time(endTime, "结束时间");
                // The event SQL comes from EventOper for the given event names. An empty string
                // means there is nothing to count, and an empty list is returned.
                string events = new EventOper().GetEventOverviewSqlMain(sysType: "", eventName: eventNames);
                if (events == "")
                {
                    return new List<EventReportItem>();
                }
                List<string> deptList = (depts ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                // The event SQL is embedded as a subquery, and its 上报时间 is bounded by the optional
                // range. Departments are filtered in memory after grouping, and an empty depts
                // list keeps all of them.
                return Rows("select 上报人部门 as dept, 事件名称 as eventName, count(*) as count from (" + events + @"
                    ) E where (@p0 is null or 上报时间 >= @p0) and (@p1 is null or 上报时间 <= @p1) group by 上报人部门, 事件名称 order by 上报人部门, 事件名称", from, to)
                    .Rows.Cast<DataRow>().Where(row => deptList.Count == 0 || deptList.Contains(row["dept"].ToString()))
                    .Select(row => new EventReportItem { dept = row["dept"].ToString(), eventName = row["eventName"].ToString(), count = DBTool.ToInt(row["count"]) }).ToList();
            });
        }

        /// <summary>
        /// 各站点在时段内开始的巡检任务的到位、反馈与管线覆盖
        /// </summary>
        public Results<TaskItem> PatrolTaskStatisticByStation(string startTime, string endTime)
        {
            return Statistic(() =>
            {
                object from = Time(startTime, "开始时间"), to = Time(endTime, "结束时间");
                // Sums arrivals, feedback and pipe lengths per raw Station text. Commas are
                // trimmed only for the reply's station name, and the sums pass to TaskItem
                // unchanged.
                return Rows(@"select Station, sum(isnull(ArriveSum, 0)) as arrive, sum(isnull(TotalSum, 0)) as arriveSum, sum(isnull(FeedbackSum, 0)) as feedback,
                    sum(isnull(TotalFBSum, 0)) as fbSum, sum(isnull(PipeLenth, 0)) as pipeLen, sum(isnull(TotalLenth, 0)) as pipeSum from CIV_PATROL_TASK
                    where (IsExist = 1 or IsExist is null) and (@p0 is null or StartTime >= @p0) and (@p1 is null or StartTime <= @p1) group by Station order by Station", from, to)
                    .Rows.Cast<DataRow>().Select(row => new TaskItem(row["Station"].ToString().Trim(','), DBTool.ToInt(row["arrive"]), DBTool.ToInt(row["arriveSum"]),
                        DBTool.ToInt(row["feedback"]), DBTool.ToInt(row["fbSum"]), Convert.ToDouble(row["pipeLen"]), Convert.ToDouble(row["pipeSum"]))).ToList();
            });
        }

        /// <summary>
        /// 各片区在时段内开始的巡检任务所巡的管长与应巡的管线总长
        /// </summary>
        public Results<PipeItem> PatrolPipeStatisticByArea(string startTime, string endTime)
        {
            return Statistic(() =>
            {
                object from = Time(startTime, "开始时间"), to = Time(endTime, "结束时间");
                // The inner join drops tasks whose area row is missing, and grouping by name
                // merges areas that share a name. Both lengths are rounded to 2 places.
                return Rows(@"select a.Name as area, sum(isnull(t.PipeLenth, 0)) as patrolMile, sum(isnull(t.TotalLenth, 0)) as lineMile
                    from CIV_PATROL_TASK t join CIV_PATROL_AREA a on a.ID = t.AreaID
                    where (t.IsExist = 1 or t.IsExist is null) and (@p0 is null or t.StartTime >= @p0) and (@p1 is null or t.StartTime <= @p1) group by a.Name order by a.Name", from, to)
                    .Rows.Cast<DataRow>().Select(row => new PipeItem { area = row["area"].ToString(), patrolMile = Math.Round(Convert.ToDouble(row["patrolMile"]), 2), lineMile = Math.Round(Convert.ToDouble(row["lineMile"]), 2) }).ToList();
            });
        }
        #endregion

        #region 巡检任务分配

        public Stream DownImportTpl(string userId)
        {
            return PatrolTaskTpl.DownImportTpl(userId);
        }

        /// <summary>
        /// 时段内有任务的巡查区域，及其任务数与巡检人员
        /// </summary>
        public Message GetAreaInfoOfPatrolTask(string dateFrom, string dateTo)
        {
            return Answer(() =>
            {
                object from = Time(dateFrom, "开始时间"), to = Time(dateTo, "结束时间");
                // A task is included when its span overlaps the range: it starts no later than the
                // end and ends no earlier than the start. So a task covering the whole range
                // counts, and a null bound leaves that side open.
                DataTable tasks = Rows(@"select t.AreaID, a.Name, a.AreaPolygon, t.UserNames from CIV_PATROL_TASK t join CIV_PATROL_AREA a on a.ID = t.AreaID
                    where (t.IsExist = 1 or t.IsExist is null) and (@p1 is null or t.StartTime <= @p1) and (@p0 is null or t.EndTime >= @p0) order by t.AreaID", from, to);
                // Tasks are grouped by area, and name and polygon come from the first row of each
                // group. TaskCount is the number of tasks. User names are merged and
                // de-duplicated, so "a,b" and "b,c" give "a,b,c".
                return tasks.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToInt(r["AreaID"])).Select(g => new
                {
                    AreaID = g.Key,
                    AreaName = g.First()["Name"].ToString(),
                    AreaPolygon = g.First()["AreaPolygon"].ToString(),
                    TaskCount = g.Count(),
                    UserNames = string.Join(",", g.SelectMany(r => r["UserNames"].ToString().Split(',')).Where(n => n != "").Distinct())
                }).ToList();
            });
        }
        #endregion
    }
}
