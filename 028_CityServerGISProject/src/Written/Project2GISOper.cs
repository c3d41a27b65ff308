/*
 * Sends an audited project's new and joined pipe data to the map service's external-data import
 * and tracks the project's state in CIV_PATROL_ATT_PROJECT. Csv turns report rows into CSV headers
 * and rows, LayerMap builds the layer mapping, and Import writes both files, calls EditREST and
 * records the outcome. GatherData2GIS and ReToGIS pick the network class through NetName before
 * calling Import. GatherData2GIS_Open first stores the given points and lines as a new audited
 * project through Report. The instance methods add joined lines, correct stored codes from
 * attributes, and attach uploaded media to devices found by their GUID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using CityServer.Lawer;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using Peldavia.MapGISCitySvr.Edit;
using Peldavia.MapGISCitySvr.Media;
using TelnoDex;

namespace CityServer.GISProject
{
    /// <summary>
    /// 采集工程入 GIS 库：审核通过（已审核）的工程的新增与接线数据写成点、线两个 CSV（各行的组分类型即其图层，管线以两端的
    /// 本点号、上点号相连），交地图服务的外部数据导入（305 的 OuterDataImport，图层映射为“图层,图层,2,0|1;字段,字段,0,2|...”，
    /// 图层间以 # 隔开），成功后为已入库，否则退回已审核；开放接口的点线数据先成为一个已审核的工程再入库；
    /// 接线数据、点号的更正与外部多媒体文件上传到设备。
    /// </summary>
    public class Project2GISOper
    {
        /// <summary>
        /// Fixed point columns always come first, in this order, ahead of any attribute columns.
        /// </summary>
        private static readonly string[] PointHeads = { "组分类型", "本点号", "横坐标", "纵坐标", "高程" };
        /// <summary>
        /// Lines carry no coordinates; a line is tied to its ends by these two point codes.
        /// </summary>
        private static readonly string[] LineHeads = { "组分类型", "本点号", "上点号" };

        /// <summary>
        /// 一种图形（管点、管线）的 CSV：表头为固定列、各行属性名与工程名称、审核人员，每行一条数据
        /// </summary>
        private static void Csv(IEnumerable<DataRow> rows, bool isLine, string auditor, out List<string> heads, out List<List<string>> data)
        {
            // A fresh copy is taken, so adding attribute columns never changes the shared static
            // arrays.
            heads = new List<string>(isLine ? LineHeads : PointHeads);
            // Each row's NewAtt pieces, as returned by ToolMethod.SplitGISStr, are split at the
            // first colon only, so "材质:PE" gives key 材质 and value PE. A piece with no colon gives
            // an empty value, and a piece with an empty name is dropped. For a repeated name, only
            // the first value is kept.
            List<KeyValuePair<DataRow, Dictionary<string, string>>> items = rows.Select(r => new KeyValuePair<DataRow, Dictionary<string, string>>(r,
                ToolMethod.SplitGISStr(DBTool.ToString(r["NewAtt"])).Select(a => a.Split(new[] { ':' }, 2)).Where(a => a[0] != "")
                .GroupBy(a => a[0]).ToDictionary(g => g.Key, g => g.First().Length > 1 ? g.First()[1] : ""))).ToList();
            // Attribute columns follow the fixed ones in order of first appearance across rows; a
            // name that is already a fixed column is not added again.
            foreach (string field in items.SelectMany(i => i.Value.Keys).Distinct())
            {
                if (!heads.Contains(field))
                {
                    heads.Add(field);
                }
            }
            heads.Add("工程名称");
            heads.Add("审核人员");
            data = new List<List<string>>();
            foreach (var item in items)
            {
                DataRow row = item.Key;
                // Copied so that the fixed fields set below never change the parsed attribute
                // dictionary.
                Dictionary<string, string> values = new Dictionary<string, string>(item.Value);
                values["组分类型"] = DBTool.ToString(row["LayerName"]);
                values["工程名称"] = DBTool.ToString(row["工程名称"]);
                values["审核人员"] = auditor;
                // The event code holds "本点号-上点号" for lines. For example, "J1-J2" gives 本点号 J1 and
                // 上点号 J2, while a point code "J1" gives only J1.
                string[] code = DBTool.ToString(row["事件编号"]).Split('-');
                values["本点号"] = code[0];
                if (isLine)
                {
                    values["上点号"] = code.Length > 1 ? code[1] : "";
                }
                else
                {
                    // NewGeom is "x,y". With no comma, the y column is left empty.
                    string[] xy = DBTool.ToString(row["NewGeom"]).Split(',');
                    values["横坐标"] = xy[0];
                    values["纵坐标"] = xy.Length > 1 ? xy[1] : "";
                }
                // Values are written in header order, and any column a row lacks becomes an empty
                // cell, so every row has as many cells as there are headers.
                data.Add(heads.Select(h => values.ContainsKey(h) ? values[h] ?? "" : "").ToList());
            }
        }

        /// <summary>
        /// Builds one entry per distinct layer, and entries are joined with "#". For example, layer
        /// A with heads [组分类型, 本点号] and isLine false gives "A,A,2,0;组分类型,组分类型,0,2|本点号,本点号,0,2".
        /// With no rows the result is "".
        /// </summary>
        private static string LayerMap(IEnumerable<DataRow> rows, bool isLine, List<string> heads)
        {
            return string.Join("#", rows.Select(r => DBTool.ToString(r["LayerName"])).Distinct()
                .Select(layer => layer + "," + layer + ",2," + (isLine ? 1 : 0) + ";" + string.Join("|", heads.Select(h => h + "," + h + ",0,2"))));
        }

        /// <summary>
        /// 工程入库：写 CSV，改为入库中，交地图服务导入；成功为已入库，否则退回已审核
        /// </summary>
        internal static Status Import(string operUser, string mapServerName, string netName, string pojNo, string ip, string port)
        {
            DataTable all = ProjectQueryOper.GetProjectGisDataDt(pojNo);
            // Rows are split by GeomType. Rows of any other type are not written to either file.
            List<DataRow> points = all.Rows.Cast<DataRow>().Where(r => DBTool.ToString(r["GeomType"]) == "管点").ToList();
            List<DataRow> lines = all.Rows.Cast<DataRow>().Where(r => DBTool.ToString(r["GeomType"]) == "管线").ToList();
            // Points are required, but lines are optional.
            if (points.Count == 0)
            {
                return new Status("0004", "工程没有可入库的管点数据");
            }
            List<string> pointHeads, lineHeads;
            List<List<string>> pointData, lineData;
            Csv(points, false, operUser, out pointHeads, out pointData);
            Csv(lines, true, operUser, out lineHeads, out lineData);
            // Empty maps are dropped, so a project without lines sends only the point mapping,
            // with no trailing "#".
            string layerMap = string.Join("#", new[] { LayerMap(points, false, pointHeads), LayerMap(lines, true, lineHeads) }.Where(s => s != ""));

            // A new GUID folder per call keeps repeated or concurrent imports of the same project
            // from overwriting each other's files.
            string folder = "\\DownLoadFiles\\ExportCSV\\云采集\\" + pojNo + "\\" + Guid.NewGuid() + "\\";
            string pointFile = AppHome.CityTemp + folder + "点合并.csv";
            string lineFile = AppHome.CityTemp + folder + "线合并.csv";
            // The line file is only created when there are lines. If writing either file fails,
            // the method returns before the project state is touched.
            if (!ProjectExportOper.CreateCsvFile(pointHeads, pointData, pointFile) || (lineData.Count > 0 && !ProjectExportOper.CreateCsvFile(lineHeads, lineData, lineFile)))
            {
                return new Status("0006", "生成入库数据文件失败");
            }
            // An empty line path tells the import there is no line file.
            if (lineData.Count == 0)
            {
                lineFile = "";
            }
            else if (!string.IsNullOrWhiteSpace(ip) && !string.IsNullOrWhiteSpace(port))
            {
                lineFile = "http://" + ip + ":" + port + "/CityTemp" + folder.Replace('\\', '/') + "线合并.csv";
            }
            // When ip and port are both given, the service gets URLs under /CityTemp that mirror
            // the temp folder. Otherwise it gets the local paths, as ReToGIS passes.
            if (!string.IsNullOrWhiteSpace(ip) && !string.IsNullOrWhiteSpace(port))
            {
                pointFile = "http://" + ip + ":" + port + "/CityTemp" + folder.Replace('\\', '/') + "点合并.csv";
            }

            // The project is marked as importing before the call. If the process stops before one
            // of the updates below runs, the project stays in this state, and ReToGIS selects such
            // projects.
            ProjectQueryOper.Execute("update CIV_PATROL_ATT_PROJECT set 工程状态 = @p1, 更新时间 = getdate() where 事件编号 = @p0", pojNo, ProjectQueryOper.Importing);
            string message;
            try
            {
                // A thrown exception is turned into the message, so it leads to the same rollback
                // as a rejected import.
                OuterDataImportResult result = new EditREST().OuterDataImport(mapServerName, pointFile, lineFile, "5", netName, layerMap, Guid.NewGuid().ToString());
                message = result == null ? "" : result.message;
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            // Only the message "1" counts as success. Anything else, including a null result,
            // returns the project to audited so it can be imported again.
            if (message != "1")
            {
                ProjectQueryOper.Execute("update CIV_PATROL_ATT_PROJECT set 工程状态 = @p1, 更新时间 = getdate() where 事件编号 = @p0", pojNo, ProjectQueryOper.Audited);
                return new Status("0005", "GIS服务器返回错误:" + message);
            }
            ProjectQueryOper.Execute("update CIV_PATROL_ATT_PROJECT set 工程状态 = @p1, 更新时间 = getdate() where 事件编号 = @p0", pojNo, ProjectQueryOper.Imported);
            // On success, info carries the number of point and line rows sent.
            return new Status { info = (pointData.Count + lineData.Count).ToString() };
        }

        /// <summary>
        /// 入库的网络类：工程所配的，否则通用配置的云采集网络类，否则调用所给的
        /// </summary>
        private static string NetName(DataRow project, string targetServerName)
        {
            // The column is optional in the row, so a table without NetworkClass falls through to
            // the common setting.
            string network = project.Table.Columns.Contains("NetworkClass") ? DBTool.ToString(project["NetworkClass"]) : "";
            if (network != "")
            {
                return network;
            }
            DataDict common = WorkFlowSupport.getNodeFromDataDic("云采集网络类", "通用配置");
            return common != null && !string.IsNullOrWhiteSpace(common.NODEVALUE) ? common.NODEVALUE : targetServerName;
        }

        /// <summary>
        /// Checks the user, that the project exists and that it is audited, then imports. Any
        /// exception becomes status 0006 instead of being thrown.
        /// </summary>
        public static Status GatherData2GIS(string userId, string mapServerName, string targetServerName, string pojNo, string ip, string port)
        {
            try
            {
                string operUser = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userId));
                if (string.IsNullOrWhiteSpace(operUser))
                {
                    return new Status("0001", "当前用户不存在");
                }
                DataRow project = ProjectQueryOper.Project(pojNo);
                if (project == null)
                {
                    return new Status("0002", "工程不存在：" + pojNo);
                }
                // Only audited projects may be imported. This also refuses ones already importing
                // or imported.
                if (DBTool.ToString(project["工程状态"]) != ProjectQueryOper.Audited)
                {
                    return new Status("0003", "工程" + pojNo + "的状态为" + DBTool.ToString(project["工程状态"]) + "，审核通过后才能入库");
                }
                string netName = NetName(project, targetServerName);
                if (string.IsNullOrWhiteSpace(netName))
                {
                    return new Status("0006", "请联系系统管理员配置网络类！");
                }
                return Import(operUser, mapServerName, netName, pojNo, ip, port);
            }
            catch (Exception ex)
            {
                return new Status("0006", ex.Message);
            }
        }

        /// <summary>
        /// 开放接口：所给的管点（本点号、坐标、高程与属性）与管线（本点号、上点号与属性）成为一个已审核的工程，再入库
        /// </summary>
        public static Status GatherData2GIS_Open(string userId, string mapServerName, string pojName, string targetServerName, string ip, string port, GatherData2GIS_Open gisDatas)
        {
            try
            {
                string operUser = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userId));
                if (string.IsNullOrWhiteSpace(operUser))
                {
                    return new Status("0001", "当前用户不存在");
                }
                if (gisDatas == null || gisDatas.pointDatas == null || gisDatas.pointDatas.Count == 0)
                {
                    return new Status("0004", "没有管点数据");
                }
                // Point coordinates keyed by point code. With a repeated code, the first point's
                // xy wins. Line geometry is looked up here.
                Dictionary<string, string> xys = gisDatas.pointDatas.SelectMany(p => p.pointAttr ?? new List<PointAttr>()).GroupBy(p => p.bdh).ToDictionary(g => g.Key, g => g.First().xy);
                foreach (LineAttr line in (gisDatas.lineDatas ?? new List<LineDatas>()).SelectMany(l => l.lineAttr ?? new List<LineAttr>()))
                {
                    // Every line end must be a given point. This check runs before anything is
                    // inserted, so bad input leaves no project behind.
                    if (!xys.ContainsKey(line.bdh ?? "") || !xys.ContainsKey(line.sdh ?? ""))
                    {
                        return new Status("0004", "管线" + line.bdh + "-" + line.sdh + "的端点不在管点数据中");
                    }
                }
                if (string.IsNullOrWhiteSpace(targetServerName))
                {
                    return new Status("0006", "请联系系统管理员配置网络类！");
                }
                // The project number is "OPEN" plus the current time to the millisecond. It is
                // also the value Import looks up.
                string pojNo = "OPEN" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
                // The project is inserted directly as audited, with the caller as reporter,
                // collector and approver, so Import accepts it without a review step.
                // SCOPE_IDENTITY returns the new row's ID, which links the report rows.
                int pojId = DBTool.ToInt(DataBaseHelper.ExecuteScalar(@"insert into CIV_PATROL_ATT_PROJECT (事件编号, 工程名称, 工程状态, 上报人名称, 采集人名称, 上报时间, 更新时间, 审批人, 审批时间, 来源)
                    values (@p0, @p1, @p2, @p3, @p3, getdate(), getdate(), @p3, getdate(), '开放接口'); select SCOPE_IDENTITY()", ProjectQueryOper.Pars(new object[] { pojNo, pojName ?? pojNo, ProjectQueryOper.Audited, operUser })));
                // Builds NewAtt as "name:value" pairs joined by commas, with the extra piece added
                // at the end. Empty pieces are dropped. For example, attrs [材质=PE] with extra
                // "高程:3.2" gives "材质:PE,高程:3.2".
                Func<List<TableValue>, string, string> att = (attrs, extra) => string.Join(",", (attrs ?? new List<TableValue>()).Select(a => a.FieldName + ":" + a.FieldValue).Concat(new[] { extra }).Where(s => s != ""));
                foreach (PointDatas layer in gisDatas.pointDatas)
                {
                    foreach (PointAttr p in layer.pointAttr ?? new List<PointAttr>())
                    {
                        Report(pojId, p.bdh, "管点", layer.layerName, p.xy, att(p.attrs, "高程:" + p.height));
                    }
                }
                foreach (LineDatas layer in gisDatas.lineDatas ?? new List<LineDatas>())
                {
                    foreach (LineAttr l in layer.lineAttr ?? new List<LineAttr>())
                    {
                        // The code "bdh-sdh" is split again by Csv into 本点号 and 上点号. The geometry
                        // is the sdh point's xy, then "|", then the bdh point's xy.
                        Report(pojId, l.bdh + "-" + l.sdh, "管线", layer.layerName, xys[l.sdh] + "|" + xys[l.bdh], att(l.attrs, ""));
                    }
                }
                Status status = Import(operUser, mapServerName, targetServerName, pojNo, ip, port);
                // The message is overwritten with the generated project number so the caller can
                // find the project, while code and info stay as Import set them.
                status.message = pojNo;
                return status;
            }
            catch (Exception ex)
            {
                return new Status("0006", ex.Message);
            }
        }

        private static void Report(int pojId, string code, string geomType, string layerName, string geom, string att)
        {
            // Each row is a new addition with empty old geometry and attributes, is not marked
            // updated or deleted, and is stamped with the current time.
            ProjectQueryOper.Execute(@"insert into CIV_PATROL_ATT_REPORT (ProjectID, 事件编号, Operation, GeomType, LayerName, NewGeom, NewAtt, OldGeom, OldAtt, 上报时间, 更新时间, IsUpdate, 是否删除)
                values (@p0, @p1, '新增', @p2, @p3, @p4, @p5, '', '', getdate(), getdate(), 0, 0)", pojId, code, geomType, layerName, geom, att);
        }

        /// <summary>
        /// 接线：工程的一条连接管线（操作为接线），上报人、部门与时间为所给的
        /// </summary>
        public GisData PostUnionLineData(string projectID, string reportr, string reportrDept, string reportTime, GisData gisData, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int id;
            // A non-numeric ID skips the query, and a deleted project counts as missing.
            DataTable found = int.TryParse(projectID, out id) ? ProjectQueryOper.Rows("select * from CIV_PATROL_ATT_PROJECT where ID = @p0 and (是否删除 = 0 or 是否删除 is null)", id) : null;
            if (found == null || found.Rows.Count == 0 || gisData == null)
            {
                statusCode = "1002";
                errMsg = "没有编号为" + projectID + "的工程或GIS数据";
                return null;
            }
            DateTime reported;
            // The row is stored as a 接线 管线 with the project's work order number. An unparsable
            // report time falls back to the current time. ExecuteScalar fills errMsg, and a null
            // or DBNull result means the insert did not return an ID.
            object value = DataBaseHelper.ExecuteScalar(@"insert into CIV_PATROL_ATT_REPORT (ProjectID, 事件编号, 工单编号, 上报人名称, 上报人部门, 上报时间, 更新时间, Operation, GeomType, OldGeom, OldAtt,
                NewGeom, NewGeomProvider, LatLng, NewAtt, LayerName, FieldName, FieldValue, 经纬度, IsUpdate, 是否删除)
                values (@p0, @p1, @p2, @p3, @p4, @p5, getdate(), '接线', '管线', '', '', @p6, @p7, @p8, @p9, @p10, '', '', @p11, 0, 0); select SCOPE_IDENTITY()",
                ProjectQueryOper.Pars(new object[] { id, gisData.事件编号 ?? "", DBTool.ToString(found.Rows[0]["工单编号"]), reportr ?? "", reportrDept ?? "",
                    DateTime.TryParse(reportTime, out reported) ? reported : DateTime.Now, gisData.NewGeom ?? "", gisData.NewGeomProvider ?? "", gisData.LatLng ?? "", gisData.NewAtt ?? "",
                    gisData.LayerName ?? "", gisData.经纬度 ?? "" }), out errMsg);
            if (value == null || value == DBNull.Value)
            {
                statusCode = "1004";
                errMsg = "保存接线数据失败" + errMsg;
                return null;
            }
            // The given object is returned with its new row ID and the fixed operation and
            // geometry type.
            gisData.ID = DBTool.ToInt(value);
            gisData.Operation = "接线";
            gisData.GeomType = "管线";
            return gisData;
        }

        /// <summary>
        /// 点号更正：工程各条数据的编号取其属性中的本点号（管线为“本点号-上点号”）
        /// </summary>
        public void UpdatePointCode(string projectId, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int id;
            if (!int.TryParse(projectId, out id) || ProjectQueryOper.Rows("select ID from CIV_PATROL_ATT_PROJECT where ID = @p0 and (是否删除 = 0 or 是否删除 is null)", id).Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = "没有编号为" + projectId + "的工程";
                return;
            }
            int changed = 0;
            foreach (DataRow row in ProjectQueryOper.Rows("select ID, GeomType, NewAtt, 事件编号 from CIV_PATROL_ATT_REPORT where ProjectID = @p0 and (是否删除 = 0 or 是否删除 is null)", id).Rows)
            {
                // Unlike Csv, pieces without a colon are dropped here. Duplicate names keep the
                // first value.
                Dictionary<string, string> att = ToolMethod.SplitGISStr(DBTool.ToString(row["NewAtt"])).Select(a => a.Split(new[] { ':' }, 2))
                    .Where(a => a.Length == 2).GroupBy(a => a[0]).ToDictionary(g => g.Key, g => g.First()[1]);
                if (!att.ContainsKey("本点号") || att["本点号"] == "")
                {
                    continue;
                }
                // A line needs both 本点号 and 上点号, and if either is missing the code is "" and the
                // row is skipped. For example, 本点号 J1 with 上点号 J2 gives "J1-J2".
                string code = DBTool.ToString(row["GeomType"]) == "管线" ? (att.ContainsKey("上点号") && att["上点号"] != "" ? att["本点号"] + "-" + att["上点号"] : "") : att["本点号"];
                // Only rows whose stored code differs are written, so running the method again
                // changes nothing.
                if (code != "" && code != DBTool.ToString(row["事件编号"]))
                {
                    ProjectQueryOper.Execute("update CIV_PATROL_ATT_REPORT set 事件编号 = @p1, 更新时间 = getdate() where ID = @p0", DBTool.ToInt(row["ID"]), code);
                    changed++;
                }
            }
            // errMsg reports the count even on success, for example "更正3条".
            errMsg = "更正" + changed + "条";
        }

        /// <summary>
        /// 重新入库：入库中断（入库中）的工程再次入库，入库人为其审批人
        /// </summary>
        public void ReToGIS(string mapServerName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> failed = new List<string>();
            // Selects projects left in the importing state, which Import sets before calling the
            // map service.
            DataTable stopped = ProjectQueryOper.Rows("select * from CIV_PATROL_ATT_PROJECT where 工程状态 = @p0 and (是否删除 = 0 or 是否删除 is null)", ProjectQueryOper.Importing);
            foreach (DataRow project in stopped.Rows)
            {
                string pojNo = DBTool.ToString(project["事件编号"]);
                string netName = NetName(project, "");
                // The approver is used as the importing user. The ip and port are empty, so local
                // file paths are sent. Import leaves projects without points in the importing
                // state, so they are picked up again on every run.
                Status status = string.IsNullOrWhiteSpace(netName) ? new Status("0006", "请联系系统管理员配置网络类！") : Import(DBTool.ToString(project["审批人"]), mapServerName, netName, pojNo, "", "");
                if (!status.IsSuccess())
                {
                    failed.Add(pojNo + "：" + status.errMsg);
                }
            }
            // One failure sets the overall code, while the other projects are still tried.
            if (failed.Count > 0)
            {
                statusCode = "0005";
            }
            errMsg = failed.Count > 0 ? string.Join("；", failed) : "重新入库" + stopped.Rows.Count + "个工程";
        }

        /// <summary>
        /// 外部上传设备的多媒体文件：文件存于上传目录下的 path，交多媒体服务挂到已入库设备（本点号，管线为“本点号-上点号”，其 GUID）上
        /// </summary>
        public void OutUpLoadMediaFile(string needNum, string lastNeedNum, string layerName, string path, string uploader, string mapServerName, Stream stream, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Lines are addressed as "本点号-上点号", matching the codes stored by the methods above.
            string code = string.IsNullOrWhiteSpace(lastNeedNum) ? needNum : needNum + "-" + lastNeedNum;
            // The most recent report row holding a GUID field for this code and layer gives the
            // device's GUID. The query's error goes to errMsg, and a missing GUID overwrites it
            // below.
            string guid = Convert.ToString(DataBaseHelper.ExecuteScalar("select top 1 FieldValue from CIV_PATROL_ATT_REPORT where 事件编号 = @p0 and LayerName = @p1 and FieldName = 'GUID' and (是否删除 = 0 or 是否删除 is null) order by ID desc",
                ProjectQueryOper.Pars(new object[] { code ?? "", layerName ?? "" }), out errMsg));
            if (string.IsNullOrWhiteSpace(guid))
            {
                statusCode = "1002";
                errMsg = "设备" + code + "未入库";
                return;
            }
            // GetFullPath resolves any "..", so the prefix check below can compare against the
            // resolved upload folder.
            string folder = Path.GetFullPath(AppHome.BaseDirectory + "\\BufFile\\OutFiles\\UpLoadFiles\\");
            string file = string.IsNullOrWhiteSpace(path) ? "" : Path.GetFullPath(folder + path);
            // The path must resolve to a file strictly inside the upload folder. An empty path or
            // the folder itself is refused before anything is written.
            if (!file.StartsWith(folder, StringComparison.OrdinalIgnoreCase) || file == folder)
            {
                statusCode = "1001";
                errMsg = "文件路径无效";
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // File.Create overwrites an existing file at the same path, and the whole stream is
            // copied before the media service is called.
            using (FileStream output = File.Create(file))
            {
                stream.CopyTo(output);
            }
            // The service is given the relative path, not the local full path, along with this
            // server's configured IP and port.
            ResultWithoutData answer = new MediaREST().UpLoadDeviceMediaFile(mapServerName, new MobileMediaData
            {
                fldName = "GUID",
                elemGuid = guid,
                mapServerName = mapServerName,
                cityServerIp = WorkFlowSupport.getDataDictValue("本机IP和端口"),
                uploader = uploader,
                layerName = layerName,
                isDelete = false,
                path = path
            });
            // A null answer or a result code of zero or less is reported as failure. The saved
            // file is kept either way.
            if (answer == null || answer.ResultCode <= 0)
            {
                statusCode = "1005";
                errMsg = "上传多媒体失败：" + (answer == null ? "" : answer.ResultMessage);
            }
        }
    }
}
