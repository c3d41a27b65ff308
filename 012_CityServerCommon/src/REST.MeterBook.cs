/*
 * Serves project records, meter-reading books and their workload statistics, service-area order
 * summaries, special places and meter-reading projects, all in the main database. Most methods
 * answer through Result, which produces a flat JSON object with IsSuccess, Msg and the properties
 * of an optional data object. List methods use GetPaging to turn a "top:" or "mid:" string into
 * zero-based record bounds and then cut the already loaded rows in memory, so the reported count
 * is always the unpaged total. Publishing a project first updates line parameters in the GIS map
 * service and only then sets the published flag. Special-place edits build column lists from
 * caller-given field names that are checked by IsSafeName.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text.RegularExpressions;
using CityServer.Common.supportClasses;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using Newtonsoft.Json;

namespace CityServer.Common
{
    /// <summary>
    /// 工程管理（ZD_ProjectManager）、现场抄表（抄表册信息表；班组 bumen、入户计划 ruhujihua、抄表记录；
    /// 服务所 ServicePlaceInfo 与工单 OrderDetailInfo）、重点场所（SpecialPlace）和抄表项目（METER_PROJECT），
    /// 都在主库。结果为 {IsSuccess, Msg, ...}。
    /// </summary>
    public partial class REST
    {
        #region 公共方法

        /// <summary>
        /// 解析分页参数：top:[条数] 或 mid:[起始位置],[结束位置]（从1开始）或 空；
        /// 返回 0：不分页，1：参数不正确，2：分页（起止为从0开始的记录号）
        /// </summary>
        private static int GetPaging(string paging, out int startRcd, out int endRcd)
        {
            startRcd = 0;
            endRcd = 0;
            if (string.IsNullOrWhiteSpace(paging))
            {
                return 0;
            }
            // Only the part after the first colon is used as the range; anything after a second
            // colon is ignored.
            string[] pagingArr = paging.Split(':');
            if (pagingArr.Length < 2 || string.IsNullOrEmpty(pagingArr[1]))
            {
                return 1;
            }
            string mode = pagingArr[0].ToLower();
            string[] rangeArr = pagingArr[1].Split(',');
            int first, last;
            // For top only the last number counts, e.g. "top:10" or "top:1,10" both give records
            // 0..9, meaning the first ten.
            if (mode == "top" && int.TryParse(rangeArr[rangeArr.Length - 1], out last) && last > 0)
            {
                endRcd = last - 1;
                return 2;
            }
            // Mid is one-based and inclusive, e.g. "mid:11,20" gives startRcd 10 and endRcd 19,
            // which is ten records; a reversed or zero start returns 1.
            if (mode == "mid" && rangeArr.Length == 2 && int.TryParse(rangeArr[0], out first) && int.TryParse(rangeArr[1], out last) && first > 0 && last >= first)
            {
                startRcd = first - 1;
                endRcd = last - 1;
                return 2;
            }
            return 1;
        }

        private const string PagingMessage = "分页参数不正确，正确的格式为：'mid:[起始位置],[结束位置]'或'top:[起始位置],[结束位置]'";

        private static Dictionary<string, string> RowToDictionary(DataRow row)
        {
            // DateTime values are turned into date strings and everything else into strings, so
            // every value in the JSON is text.
            return row.Table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => row[c] is DateTime ? DBTool.ToDateString(row[c]) : DBTool.ToString(row[c]));
        }

        private static Message Result(bool isSuccess, string msg, object data = null)
        {
            // A null message becomes "", so Msg is always present.
            var result = new Dictionary<string, object> { { "IsSuccess", isSuccess }, { "Msg", msg ?? "" } };
            if (data != null)
            {
                // The data object's public properties are copied to the top level, e.g. new { Type
                // = "new" } yields {IsSuccess, Msg, Type}; a property named IsSuccess or Msg would
                // overwrite those keys.
                foreach (var property in data.GetType().GetProperties())
                {
                    result[property.Name] = property.GetValue(data);
                }
            }
            return Json(result);
        }

        #endregion

        #region 工程管理

        /// <summary>
        /// 工程列表：new 新建、completed 已完成未发布、published 已发布；Where 为附加的查询条件
        /// </summary>
        public Message GetProjectData(string Paging, string Type, string Where)
        {
            if (string.IsNullOrWhiteSpace(Type))
            {
                return Result(false, "参数不能为空", new { Type = Type });
            }
            int startRcd, endRcd;
            // Paging is parsed before the query so a bad paging string fails without touching the
            // database.
            int pageFlag = GetPaging(Paging, out startRcd, out endRcd);
            if (pageFlag == 1)
            {
                return Result(false, PagingMessage, new { Type = Type });
            }
            string sqlstr = "select * from ZD_ProjectManager where " + (string.IsNullOrWhiteSpace(Where) ? "1=1 " : Where + " ");
            // The known types add the remark filters; any other value adds nothing and lists every
            // project.
            switch (Type)
            {
                case "new":
                    sqlstr += "and PublicRemark=0 and FinishRemark=0";
                    break;
                case "completed":
                    sqlstr += "and PublicRemark=0 and FinishRemark=1";
                    break;
                case "published":
                    sqlstr += "and PublicRemark=1 and FinishRemark=1";
                    break;
            }
            DataTable dt;
            try
            {
                dt = Query(sqlstr + " order by AssBeginTime DESC");
            }
            catch (Exception ex)
            {
                return Result(false, ex.Message, new { Type = Type });
            }
            // An empty result is reported as a failure, not as an empty success.
            if (dt.Rows.Count == 0)
            {
                return Result(false, "查询结果为0", new { Type = Type });
            }
            var rows = dt.Rows.Cast<DataRow>();
            if (pageFlag == 2)
            {
                rows = rows.Skip(startRcd).Take(endRcd - startRcd + 1);
            }
            // RcdNum is the count before paging, while listInfo holds only the requested slice.
            return Result(true, "", new { Type = Type, RcdNum = dt.Rows.Count, listInfo = rows.Select(RowToDictionary).ToList() });
        }

        /// <summary>
        /// 工程操作：insert 创建、update 修改、delete 删除、publish 发布（先按任务编号更新地图服务中的线参数）
        /// </summary>
        public Message ProjectOperation(string Type, string AssignmentID, string AssignmentContent, string ProjectName, string AssBeginTime, string Construction, string ProjectManager, string Linkman, string LinkmanNum, string AssignmentPrjMan, string ProjectContent, string Remark, string mapServerName)
        {
            if (string.IsNullOrWhiteSpace(Type) || string.IsNullOrWhiteSpace(AssignmentID))
            {
                return Result(false, "参数不能为空");
            }
            string sqlstr;
            switch (Type)
            {
                case "insert":
                    // Insert checks for an existing task number first, because the insert itself
                    // would otherwise add a second row with the same number.
                    if (Query("select AssignmentID from ZD_ProjectManager where AssignmentID=@AssignmentID", P("@AssignmentID", AssignmentID)).Rows.Count > 0)
                    {
                        return Result(false, "该任务编号已存在，请更换");
                    }
                    sqlstr = @"insert into ZD_ProjectManager(AssignmentID,AssignmentContent,ProjectName,AssBeginTime,Construction,ProjectManager,Linkman,LinkmanNum,AssignmentPrjMan,ProjectContent,Remark,PublicRemark,FinishRemark)
                               values(@AssignmentID,@AssignmentContent,@ProjectName,@AssBeginTime,@Construction,@ProjectManager,@Linkman,@LinkmanNum,@AssignmentPrjMan,@ProjectContent,@Remark,0,0)";
                    break;
                case "update":
                    // An update changes neither AssBeginTime nor AssignmentPrjMan.
                    sqlstr = @"update ZD_ProjectManager set AssignmentContent=@AssignmentContent,ProjectName=@ProjectName,Construction=@Construction,
                               ProjectManager=@ProjectManager,Linkman=@Linkman,LinkmanNum=@LinkmanNum,ProjectContent=@ProjectContent,Remark=@Remark where AssignmentID=@AssignmentID";
                    break;
                case "delete":
                    sqlstr = "delete from ZD_ProjectManager where AssignmentID=@AssignmentID";
                    break;
                case "publish":
                    // The map service is updated before the flag is set; if it fails, the project
                    // stays unpublished and the reason is returned.
                    string error = UpdateLinParaByTaskNo(mapServerName, AssignmentID);
                    if (error != null)
                    {
                        return Result(false, "任务发布失败,原因：" + error);
                    }
                    sqlstr = "update ZD_ProjectManager set PublicRemark=1 where AssignmentID=@AssignmentID";
                    break;
                default:
                    return Result(false, "参数错误,请检查参数");
            }
            // The same full parameter set is passed for every statement type, with nulls replaced
            // by empty strings.
            int rows = Execute(sqlstr, P("@AssignmentID", AssignmentID), P("@AssignmentContent", AssignmentContent ?? ""), P("@ProjectName", ProjectName ?? ""),
                P("@AssBeginTime", AssBeginTime ?? ""), P("@Construction", Construction ?? ""), P("@ProjectManager", ProjectManager ?? ""), P("@Linkman", Linkman ?? ""),
                P("@LinkmanNum", LinkmanNum ?? ""), P("@AssignmentPrjMan", AssignmentPrjMan ?? ""), P("@ProjectContent", ProjectContent ?? ""), P("@Remark", Remark ?? ""));
            // Zero affected rows, for example updating or deleting an unknown number, is reported
            // as a missing task number.
            return rows > 0 ? Result(true, "操作成功") : Result(false, "该任务编号不存在");
        }

        /// <summary>
        /// 按任务编号更新地图服务中的线参数（GIS服务）；失败时返回原因
        /// </summary>
        private static string UpdateLinParaByTaskNo(string mapServerName, string taskNo)
        {
            try
            {
                // A server that resolves to no map name is reported without calling the edit
                // client.
                string mapName = GISServerK9ClientUtils.GetMapNameFromServer(mapServerName);
                if (string.IsNullOrEmpty(mapName))
                {
                    return "地图服务不存在";
                }
                // Returns null on success, so callers test for null to know that the update
                // worked.
                return new EditOperClient(mapServerName, ClientInfo.GetClientIP()).G_UpdateLinParaByTaskNo(mapName, taskNo) ? null : "地图服务更新线参数失败";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        #endregion

        #region 现场抄表服务

        /// <summary>
        /// 在管理图中概览各个抄表班组相关的抄表册
        /// </summary>
        public Message QueryOverviewInfo()
        {
            // Only departments with bm_sfhqz = '1' are listed, each joined to its books through
            // rh_yys_id.
            DataTable dt = Query(@"select t1.bm_mc 名称, t2.rh_id 抄表册号 from bumen t1, ruhujihua t2
                                   where t1.bm_id = t2.rh_yys_id and t1.bm_sfhqz = '1' order by t1.bm_id, t2.rh_id");
            if (dt.Rows.Count == 0)
            {
                return Result(false, "没有查询到抄表班组以及其关联的抄表册,请检查数据库数据正确性");
            }
            // Rows are grouped by department name; sum is the number of books in that group.
            var list = dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["名称"]))
                .Select(g => new { className = g.Key, bookNumber = g.Select(r => DBTool.ToString(r["抄表册号"])).ToArray(), sum = g.Count() }).ToList();
            return Result(true, "", new { list = list });
        }

        /// <summary>
        /// 指定抄表册（多个用逗号隔开）的详细信息；没有的册号各项为空，未绘制
        /// </summary>
        public Message QueryDetailInfo(string IDs)
        {
            if (string.IsNullOrWhiteSpace(IDs))
            {
                return Result(false, "没有抄表册,请检查");
            }
            string[] ids = IDs.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var books = new Dictionary<string, DataRow>();
            // The whole book table is loaded once into a map keyed by book number; a repeated
            // number keeps the last row read.
            foreach (DataRow row in Query("select * from 抄表册信息表").Rows)
            {
                books[DBTool.ToString(row["抄表册号"])] = row;
            }
            // Output follows the requested order; unknown numbers get empty fields and, having no
            // points, the state "未绘制".
            var list = ids.Select(id =>
            {
                DataRow row;
                books.TryGetValue(id, out row);
                string points = row == null ? "" : DBTool.ToString(row["区域点"]);
                return new
                {
                    bookNumber = id,
                    reporter = row == null ? "" : DBTool.ToString(row["录入人"]),
                    reportTime = row == null ? "" : DBTool.ToString(row["录入时间"]),
                    points = points,
                    centerPoint = row == null ? "" : DBTool.ToString(row["区域中心坐标"]),
                    state = string.IsNullOrWhiteSpace(points) ? "未绘制" : "已绘制"
                };
            }).ToList();
            return Result(true, "", new { list = list });
        }

        /// <summary>
        /// 抄表册的增删改：creat、modify、delete
        /// </summary>
        public Message OperateMeterBook(string type, string bookNumber, string reporter, string centerPoint, string geometry, string area)
        {
            if (string.IsNullOrWhiteSpace(type) || string.IsNullOrWhiteSpace(bookNumber))
            {
                return Result(false, "输入的参数不正确,请确认操作类型和抄表册号是否正确输入", new { type = type, bookNumber = bookNumber });
            }
            string sqlQuery;
            switch (type)
            {
                case "creat":
                    // Creation is refused if the number already exists, because nothing else here
                    // stops duplicates.
                    if (Query("select 抄表册号 from 抄表册信息表 where 抄表册号=@bookNumber", P("@bookNumber", bookNumber)).Rows.Count > 0)
                    {
                        return Result(false, "该抄表册号已存在", new { type = type, bookNumber = bookNumber });
                    }
                    sqlQuery = "insert into 抄表册信息表(抄表册号,录入人,录入时间,区域中心坐标,区域点,面积) values(@bookNumber,@reporter,@reportTime,@centerPoint,@geometry,@area)";
                    break;
                case "modify":
                    sqlQuery = "update 抄表册信息表 set 录入人=@reporter,录入时间=@reportTime,区域中心坐标=@centerPoint,区域点=@geometry,面积=@area where 抄表册号=@bookNumber";
                    break;
                case "delete":
                    sqlQuery = "delete from 抄表册信息表 where 抄表册号=@bookNumber";
                    break;
                default:
                    return Result(false, "操作类型不正确,应为 creat、modify 或 delete", new { type = type, bookNumber = bookNumber });
            }
            // The report time is always set to now, for create and modify alike.
            int result = Execute(sqlQuery, P("@bookNumber", bookNumber), P("@reporter", reporter ?? ""), P("@reportTime", Now()),
                P("@centerPoint", centerPoint ?? ""), P("@geometry", geometry ?? ""), P("@area", area ?? ""));
            return result > 0 ? Result(true, "", new { type = type, bookNumber = bookNumber })
                : Result(false, "没有该抄表册,请检查参数传递是否正确", new { type = type, bookNumber = bookNumber });
        }

        /// <summary>
        /// 抄表册号模糊查询
        /// </summary>
        public Message QueryList(string MeterBook)
        {
            // A null search string becomes "%%", which matches every book.
            DataTable dt = Query("select * from 抄表册信息表 where 抄表册号 like @MeterBook order by 抄表册号", P("@MeterBook", "%" + (MeterBook ?? "") + "%"));
            if (dt.Rows.Count == 0)
            {
                return Result(false, "没有查询到相应的抄表册,请更换查询条件,然后重试");
            }
            var list = dt.Rows.Cast<DataRow>().Select(row => new Dictionary<string, string>
            {
                { "抄表册号", DBTool.ToString(row["抄表册号"]) },
                { "录入人", DBTool.ToString(row["录入人"]) },
                { "录入时间", DBTool.ToString(row["录入时间"]) },
                { "区域中心坐标", DBTool.ToString(row["区域中心坐标"]) },
                { "区域点", DBTool.ToString(row["区域点"]) }
            }).ToList();
            // DisplayFieldList names the columns a client should show, leaving out 区域点 even though
            // it is returned.
            return Result(true, "", new { RcdNum = dt.Rows.Count, DisplayFieldList = "抄表册号,录入人,录入时间,区域中心坐标", List = list });
        }

        /// <summary>
        /// 一段时间内的抄表工作量：不给班组时按班组统计，给班组名称时按该班组的抄表员统计。
        /// 抄表面积为所抄抄表册面积之和，户数为抄到的户号数，平均用气量为总用气量除以户数。
        /// </summary>
        public Message StatWorkload(string ClassName, string startDate, string endDate)
        {
            DateTime start, end;
            // Both dates must parse; there are no open-ended ranges here.
            if (!DateTime.TryParse(startDate, out start) || !DateTime.TryParse(endDate, out end))
            {
                return Result(false, "起止日期不正确");
            }
            DataTable dt = Query(@"select t1.bm_id, t1.bm_mc, t3.抄表册号, t3.户号, t3.抄表员, t3.用气量, t4.面积
                                   from bumen t1, ruhujihua t2, 抄表记录 t3 left join 抄表册信息表 t4 on t3.抄表册号 = t4.抄表册号
                                   where t1.bm_id = t2.rh_yys_id and t2.rh_id = t3.抄表册号 and t1.bm_sfhqz = '1'
                                   and t3.抄表日期 >= @start and t3.抄表日期 < @end" + (string.IsNullOrWhiteSpace(ClassName) ? "" : " and t1.bm_mc = @className"),
                P("@start", start.ToString("yyyy-MM-dd HH:mm:ss")), P("@end", end.AddDays(end.TimeOfDay == TimeSpan.Zero ? 1 : 0).ToString("yyyy-MM-dd HH:mm:ss")), P("@className", ClassName));
            // Without a department, rows are grouped by department ID; with one, they are grouped
            // by reader within that department.
            Func<DataRow, string> key = string.IsNullOrWhiteSpace(ClassName) ? (Func<DataRow, string>)(r => DBTool.ToString(r["bm_id"])) : r => DBTool.ToString(r["抄表员"]);
            var list = dt.Rows.Cast<DataRow>().GroupBy(key).Select(g =>
            {
                // Households count distinct 户号, so several readings of one household count once.
                int households = g.Select(r => DBTool.ToString(r["户号"])).Distinct().Count();
                double total = g.Sum(r => DBTool.ToDouble(r["用气量"]));
                return new
                {
                    ID = g.Key,
                    名称 = string.IsNullOrWhiteSpace(ClassName) ? DBTool.ToString(g.First()["bm_mc"]) : g.Key,
                    抄表区域面积 = g.GroupBy(r => DBTool.ToString(r["抄表册号"])).Sum(b => DBTool.ToDouble(b.First()["面积"])),
                    总用气量 = total,
                    抄表户数 = households,
                    平均用气量 = households == 0 ? 0 : Math.Round(total / households, 2)
                };
            }).ToList();
            return Result(true, "", new { list = list });
        }

        /// <summary>
        /// 所辖范围的服务情况：一段时间内有坐标的工单，按所在的服务所（ServicePlaceInfo 的范围）和工单类型汇总
        /// </summary>
        public Message StatOrderService(string startTime, string endTime, string servicePlace, string type)
        {
            // All service places are loaded in ID order and optionally narrowed to one name; that
            // order decides which place claims an order below.
            var places = Query("select * from ServicePlaceInfo order by ID").Rows.Cast<DataRow>()
                .Select(r => new ServicePlaceInfo { ID = DBTool.ToInt(r["ID"]), Name = DBTool.ToString(r["Name"]), State = DBTool.ToString(r["State"]), Geometry = DBTool.ToString(r["Geometry"]) })
                .Where(p => string.IsNullOrWhiteSpace(servicePlace) || p.Name == servicePlace).ToList();
            // Both time bounds are exclusive, and orders without coordinates are left out before
            // any point test.
            string sql = "select 工单类型, X, Y from OrderDetailInfo where 工单创建日期 > @startTime and 工单创建日期 < @endTime and X is not null and Y is not null";
            if (!string.IsNullOrWhiteSpace(type))
            {
                sql += " and 工单类型 = @type";
            }
            DataTable orders = Query(sql, P("@startTime", startTime ?? ""), P("@endTime", endTime ?? ""), P("@type", type));
            var located = orders.Rows.Cast<DataRow>().Select(r => new
            {
                type = DBTool.ToString(r["工单类型"]),
                x = DBTool.ToDouble(r["X"]),
                y = DBTool.ToDouble(r["Y"]),
                place = places.FirstOrDefault(p => !string.IsNullOrWhiteSpace(p.Geometry) && RangeTools.IsPtInPoly(p.Geometry, DBTool.ToDouble(r["X"]), DBTool.ToDouble(r["Y"])))
            }).Where(o => o.place != null).ToList();
            if (located.Count == 0)
            {
                return Result(false, "所选日期内没有工单信息,请更改条件后重试");
            }
            // Groups are keyed by place and order type, sorted by place ID then type, and 坐标 lists
            // the points as "x,y;x,y".
            var resultList = located.GroupBy(o => new { o.place.ID, o.place.Name, o.type }).OrderBy(g => g.Key.ID).ThenBy(g => g.Key.type)
                .Select(g => new { 服务所 = g.Key.Name, 工单类型 = g.Key.type, 坐标 = string.Join(";", g.Select(o => o.x + "," + o.y)), 数量 = g.Count() }).ToList();
            return Result(true, "", new { resultList = resultList });
        }

        #endregion

        #region 重点场所

        private static bool IsSafeName(string name)
        {
            // Accepts only word characters and dots, since field names are placed into the SQL
            // text.
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^[\w\.]+$");
        }

        /// <summary>
        /// 名称含关键字的重点场所，每行为各列的值
        /// </summary>
        public Message QuerySpecialPlace(string key)
        {
            DataTable dt = Query("select * from SpecialPlace where 名称 like @key", P("@key", "%" + (key ?? "") + "%"));
            if (dt.Rows.Count == 0)
            {
                return Json(new { isSuccess = false, msg = "没有查询到相应结果", list = new string[0][] });
            }
            // Each row becomes an array of strings in column order, matching the comma list in
            // fields.
            var list = dt.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(v => v is DateTime ? DBTool.ToDateString(v) : Convert.ToString(v)).ToArray()).ToList();
            return Json(new { isSuccess = true, msg = "", fields = string.Join(",", dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName)), list = list });
        }

        /// <summary>
        /// 操作重点场所表。add：fields 为逗号隔开的字段，values 为冒号隔开的值；
        /// modify：fields、values 都冒号隔开，第一个字段和值定位记录；delete：fields 为一个字段，values 为它的值
        /// </summary>
        public Message SpecialPlaceOper(string fields, string values, string operType)
        {
            string sql;
            var parameters = new List<SqlParameter>();
            switch (operType)
            {
                case "add":
                    // For add, the field names are comma-separated and trimmed, while the values
                    // are colon-separated, e.g. fields "名称,地址" and values "A:B" give insert into
                    // SpecialPlace(名称,地址,录入时间) values(@v0,@v1,@time).
                    string[] addFields = (fields ?? "").Split(',').Select(f => f.Trim()).ToArray();
                    string[] addValues = (values ?? "").Split(':');
                    // Counts must match, so a value that itself contains a colon shifts the count
                    // and the request is rejected.
                    if (addFields.Any(f => !IsSafeName(f)) || addFields.Length != addValues.Length)
                    {
                        return Json(new { isSuccess = false, msg = "错误的字段名，请重试" });
                    }
                    for (int k = 0; k < addValues.Length; k++)
                    {
                        parameters.Add(P("@v" + k, addValues[k]));
                    }
                    parameters.Add(P("@time", Now()));
                    sql = string.Format("insert into SpecialPlace({0},录入时间) values({1},@time)", string.Join(",", addFields), string.Join(",", addValues.Select((v, k) => "@v" + k)));
                    break;
                case "modify":
                    // For modify, both lists use colons and the first pair selects the row, e.g.
                    // fields "ID:名称" and values "5:A" give update SpecialPlace set 名称=@v1 where
                    // ID=@w; at least one field besides the key is needed.
                    string[] modifyFields = (fields ?? "").Split(':');
                    string[] modifyValues = (values ?? "").Split(':');
                    if (modifyFields.Any(f => !IsSafeName(f)) || modifyFields.Length < 2 || modifyFields.Length != modifyValues.Length)
                    {
                        return Json(new { isSuccess = false, msg = "错误的字段名，请重试" });
                    }
                    parameters.Add(P("@w", modifyValues[0]));
                    for (int i = 1; i < modifyFields.Length; i++)
                    {
                        parameters.Add(P("@v" + i, modifyValues[i]));
                    }
                    sql = string.Format("update SpecialPlace set {0} where {1}=@w", string.Join(",", modifyFields.Skip(1).Select((f, i) => f + "=@v" + (i + 1))), modifyFields[0]);
                    break;
                case "delete":
                    // For delete, fields is a single column name and values is the entire value,
                    // without splitting.
                    if (!IsSafeName(fields))
                    {
                        return Json(new { isSuccess = false, msg = "错误的字段名，请重试" });
                    }
                    parameters.Add(P("@w", values));
                    sql = string.Format("delete from SpecialPlace where {0}=@w", fields);
                    break;
                default:
                    return Json(new { isSuccess = false, msg = "错误的操作类型，请重试" });
            }
            try
            {
                int rows = Execute(sql, parameters.ToArray());
                // Zero affected rows counts as failure.
                return Json(new { isSuccess = rows > 0, msg = rows > 0 ? "" : "没有符合条件的记录" });
            }
            catch (Exception ex)
            {
                return Json(new { isSuccess = false, msg = ex.Message });
            }
        }

        #endregion

        #region 抄表项目

        /// <summary>
        /// 户数、采集盒数的条件：两个数为范围，一个数为等于；返回 null 表示不是数
        /// </summary>
        private static string RangeCondition(string column, string value, string name, List<SqlParameter> parameters)
        {
            // A blank value adds no condition; null is kept for input that is not a number, so
            // callers can tell the two apart.
            if (string.IsNullOrWhiteSpace(value))
            {
                return "";
            }
            string[] parts = value.Split(',');
            int low, high;
            // Two numbers give an inclusive range, e.g. "10,20" with name "@users" adds
            // 户数>=@users0 and 户数<=@users1.
            if (parts.Length == 2 && int.TryParse(parts[0], out low) && int.TryParse(parts[1], out high))
            {
                parameters.Add(P(name + "0", low));
                parameters.Add(P(name + "1", high));
                return " and " + column + ">=" + name + "0 and " + column + "<=" + name + "1";
            }
            // One number gives equality, e.g. "15" adds 户数=@users0; three parts or any non-integer
            // fall through to null.
            if (parts.Length == 1 && int.TryParse(parts[0], out low))
            {
                parameters.Add(P(name + "0", low));
                return " and " + column + "=" + name + "0";
            }
            return null;
        }

        public Message QueryMeterProject(string Name, string Type, string UserNum, string BoxNum, string Paging)
        {
            int startRcd, endRcd;
            int pagingFlag = GetPaging(Paging, out startRcd, out endRcd);
            if (pagingFlag == 1)
            {
                return Result(false, PagingMessage);
            }
            var parameters = new List<SqlParameter>();
            string where = " where 1=1";
            if (!string.IsNullOrWhiteSpace(Name))
            {
                where += " and 名称 like @name";
                parameters.Add(P("@name", "%" + Name + "%"));
            }
            if (!string.IsNullOrWhiteSpace(Type))
            {
                where += " and 类型 = @type";
                parameters.Add(P("@type", Type));
            }
            // Different name prefixes keep the user and box parameters from clashing in the shared
            // list.
            string users = RangeCondition("户数", UserNum, "@users", parameters);
            string boxes = RangeCondition("采集盒数", BoxNum, "@boxes", parameters);
            if (users == null || boxes == null)
            {
                return Result(false, "户数和采集盒数应为一个数或用逗号隔开的两个数");
            }
            DataTable dt = Query("select ID,名称,类型,户数,采集盒数,区域范围,进度 from METER_PROJECT" + where + users + boxes + " order by ID", parameters.ToArray());
            var rows = dt.Rows.Cast<DataRow>();
            if (pagingFlag == 2)
            {
                rows = rows.Skip(startRcd).Take(endRcd - startRcd + 1);
            }
            var list = rows.Select(r => new
            {
                ID = DBTool.ToInt(r["ID"]),
                Name = DBTool.ToString(r["名称"]),
                Type = DBTool.ToString(r["类型"]),
                UserNum = DBTool.ToInt(r["户数"]),
                BoxNum = DBTool.ToInt(r["采集盒数"]),
                Area = DBTool.ToString(r["区域范围"]),
                Schedule = DBTool.ToString(r["进度"])
            }).ToList();
            // RcdNum is the total before paging.
            return Result(true, "", new { RcdNum = dt.Rows.Count, ResultList = list });
        }

        public Message AddMeterProject(string Name, string Type, string UserNum, string BoxNum, string Area, string Schedule)
        {
            int users, boxes;
            // The numeric fields must parse as integers; Schedule is optional and stored as ""
            // when null.
            if (string.IsNullOrWhiteSpace(Name) || string.IsNullOrWhiteSpace(Type) || string.IsNullOrWhiteSpace(Area)
                || !int.TryParse(UserNum, out users) || !int.TryParse(BoxNum, out boxes))
            {
                return Result(false, "参数不能为空，户数和采集盒数应为整数");
            }
            int id = Insert("insert into METER_PROJECT(名称,类型,户数,采集盒数,区域范围,进度) values (@name,@type,@users,@boxes,@area,@schedule)",
                P("@name", Name), P("@type", Type), P("@users", users), P("@boxes", boxes), P("@area", Area), P("@schedule", Schedule ?? ""));
            return Result(true, "", new { ID = id });
        }

        /// <summary>
        /// 按ID改给出的项（空的不改）
        /// </summary>
        public Message EditMeterProject(string ID, string Name, string Type, string UserNum, string BoxNum, string Area, string Schedule)
        {
            int? id = ToId(ID);
            if (id == null)
            {
                return Result(false, "参数ID不能为空");
            }
            var sets = new List<string>();
            var parameters = new List<SqlParameter> { P("@id", id) };
            // Index order matters: entries 2 and 3 are the numeric columns, and each parameter is
            // named by its index, such as @p2 for 户数.
            var columns = new[] { new[] { "名称", Name }, new[] { "类型", Type }, new[] { "户数", UserNum }, new[] { "采集盒数", BoxNum }, new[] { "区域范围", Area }, new[] { "进度", Schedule } };
            for (int i = 0; i < columns.Length; i++)
            {
                // Blank values are skipped, so a column cannot be cleared through this method.
                if (!string.IsNullOrWhiteSpace(columns[i][1]))
                {
                    int number;
                    if (i == 2 || i == 3)
                    {
                        if (!int.TryParse(columns[i][1], out number))
                        {
                            return Result(false, "户数和采集盒数应为整数");
                        }
                        parameters.Add(P("@p" + i, number));
                    }
                    else
                    {
                        parameters.Add(P("@p" + i, columns[i][1]));
                    }
                    sets.Add(columns[i][0] + "=@p" + i);
                }
            }
            // With nothing to set, no update runs and success is returned even if the ID does not
            // exist.
            if (sets.Count > 0 && Execute("update METER_PROJECT set " + string.Join(",", sets) + " where ID=@id", parameters.ToArray()) == 0)
            {
                return Result(false, "抄表项目不存在");
            }
            return Result(true, "");
        }

        public Message DeleteMeterProjects(string IDs)
        {
            List<int> ids = ToIds(IDs);
            if (ids == null || ids.Count == 0)
            {
                return Result(false, "IDs不能为空");
            }
            var parameters = new List<SqlParameter>();
            // InList receives the parameter list that the command then sends; RcdNum reports how
            // many projects were actually deleted, and unknown IDs still return success.
            int rows = Execute("delete from METER_PROJECT where ID" + InList("@id", ids, parameters), parameters.ToArray());
            return Result(true, "", new { RcdNum = rows });
        }

        #endregion
    }
}
