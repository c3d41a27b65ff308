/*
 * Turns an uploaded Excel workbook into a new collection project that awaits review.
 * GetFileFinalPath locates the file and NPOI loads it. The 工程信息 sheet supplies the project fields,
 * and every sheet named after a configured layer is read into header-keyed rows. Points are
 * validated and indexed by 本点号 in a coordinate map, and every line must find both of its ends in
 * that map. Only after all of these checks pass are the project row and one 新增 report row per
 * point and line written.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using CityServer.Lawer;
using CityWorkFlow.Module;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace CityServer.GISProject
{
    /// <summary>
    /// 历史成果导入：导入模板（ProjectExportOper.DownImportTpl）填好的工作簿成为一个待审核的采集工程——“工程信息”表的
    /// 工程名称、采集人与创建时间，各图层表（表名为图层的 GIS图层）的管点（经度、纬度、本点号、高程与属性）和管线（本点号、上点号、
    /// 高程与属性，两端为同一工作簿中的管点）。上传的文件在上传目录（BufFile\OutFiles\UpLoadFiles\）或本方案的临时目录下。
    /// </summary>
    public class ProjectImportOper
    {
        /// <summary>
        /// 上传文件的全路径：本方案临时目录（CityTemp\方案名\）下的，否则上传目录下的；都没有为空
        /// </summary>
        public string GetFileFinalPath(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return "";
            }
            // The solution's temp folder is tried before the upload folder, so a file present in
            // both resolves to the temp copy.
            foreach (string folder in new[] { AppHome.CityTemp + "\\" + AppConfigXml.SolutionName + "\\", AppHome.BaseDirectory + "\\BufFile\\OutFiles\\UpLoadFiles\\" })
            {
                string root = Path.GetFullPath(folder);
                // Both paths are normalised, so segments such as .. are resolved before the prefix
                // check; a path that resolves outside the folder fails the check and the next
                // folder is tried.
                string file = Path.GetFullPath(root + filePath);
                if (file.StartsWith(root, StringComparison.OrdinalIgnoreCase) && File.Exists(file))
                {
                    return file;
                }
            }
            return "";
        }

        /// <summary>
        /// A missing row or cell reads as an empty string, otherwise as the cell's trimmed text, so
        /// callers can index any row and column without null checks.
        /// </summary>
        private static string Text(IRow row, int column)
        {
            ICell cell = row == null ? null : row.GetCell(column);
            return cell == null ? "" : cell.ToString().Trim();
        }

        public Status ImportGatherPoj(string userID, string filePath)
        {
            string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            if (string.IsNullOrWhiteSpace(userName))
            {
                return new Status("0001", "操作用户不存在");
            }
            string file = GetFileFinalPath(filePath);
            if (file == "")
            {
                return new Status("0002", "没有找到该文件，请确定文件是否存在！");
            }
            IWorkbook book;
            try
            {
                using (FileStream fs = File.OpenRead(file))
                {
                    // The extension alone picks the format: .xlsx in any case is read as XSSF and
                    // anything else as HSSF; a parse failure returns 0002 with the library
                    // message.
                    book = file.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new XSSFWorkbook(fs) : new HSSFWorkbook(fs);
                }
            }
            catch (Exception ex)
            {
                return new Status("0002", "Excel文件解析失败:" + ex.Message);
            }
            ISheet info = book.GetSheet("工程信息");
            // Project fields come from row index 1 of 工程信息: column 0 is the name, 1 the collector
            // and 2 the creation time, and an unparseable time falls back to now.
            string pojName = info == null ? "" : Text(info.GetRow(1), 0);
            if (pojName == "")
            {
                return new Status("0003", "工程信息表缺少工程名称");
            }
            string gatheror = Text(info.GetRow(1), 1);
            DateTime created;
            if (!DateTime.TryParse(Text(info.GetRow(1), 2), out created))
            {
                created = DateTime.Now;
            }

            List<LayerConfig> configs = ProjectSettingOper.GetLayerConfigs(userID).getMe;
            // 各图层表的行：表头为列名，点按本点号
            List<Tuple<LayerConfig, List<Dictionary<string, string>>>> layers = new List<Tuple<LayerConfig, List<Dictionary<string, string>>>>();
            for (int s = 0; s < book.NumberOfSheets; s++)
            {
                ISheet sheet = book.GetSheetAt(s);
                // Sheets are matched to the user's layer configurations by a name exactly equal to
                // GIS图层; unmatched sheets are skipped.
                LayerConfig config = configs.Find(c => c.GIS图层 == sheet.SheetName);
                if (config == null)
                {
                    continue;
                }
                IRow head = sheet.GetRow(0);
                List<string> heads = head == null ? new List<string>() : Enumerable.Range(0, head.LastCellNum).Select(i => Text(head, i)).ToList();
                List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
                for (int r = 1; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null || heads.All(h => Text(row, heads.IndexOf(h)) == ""))
                    {
                        continue;
                    }
                    // Each row becomes a name-to-text map; columns with a blank header are
                    // dropped, and when two columns share a header the leftmost value wins.
                    rows.Add(heads.Select((h, i) => new KeyValuePair<string, string>(h, Text(row, i))).Where(p => p.Key != "").GroupBy(p => p.Key).ToDictionary(g => g.Key, g => g.First().Value));
                }
                layers.Add(Tuple.Create(config, rows));
            }
            if (layers.Sum(l => l.Item2.Count) == 0)
            {
                return new Status("0003", "Excel文件缺少点线数据");
            }
            Dictionary<string, string> gps = new Dictionary<string, string>();
            // Layer type 2 marks line layers and every other type is a point layer; point codes
            // must be unique across all point sheets because lines look up their ends by code
            // alone.
            foreach (var layer in layers.Where(l => DBTool.ToInt(l.Item1.图层类型) != 2))
            {
                foreach (var point in layer.Item2)
                {
                    string code = point.ContainsKey("本点号") ? point["本点号"] : "";
                    double lon, lat;
                    if (code == "" || !double.TryParse(point.ContainsKey("经度") ? point["经度"] : "", out lon) || !double.TryParse(point.ContainsKey("纬度") ? point["纬度"] : "", out lat))
                    {
                        return new Status("0003", layer.Item1.GIS图层 + "有本点号或经纬度不正确的管点：" + code);
                    }
                    if (gps.ContainsKey(code))
                    {
                        return new Status("0003", "管点本点号重复：" + code);
                    }
                    // Longitude, latitude and elevation are joined by commas, e.g. 120.10, 30.20
                    // and 5.3 become 120.1,30.2,5.3; a missing elevation leaves a trailing comma.
                    gps[code] = lon + "," + lat + "," + (point.ContainsKey("高程") ? point["高程"] : "");
                }
            }
            // A missing 上点号 or 本点号 reads as empty and never matches, because point codes are
            // non-empty; this loop ends before the first insert.
            foreach (var line in layers.Where(l => DBTool.ToInt(l.Item1.图层类型) == 2).SelectMany(l => l.Item2))
            {
                string from = line.ContainsKey("上点号") ? line["上点号"] : "", to = line.ContainsKey("本点号") ? line["本点号"] : "";
                if (!gps.ContainsKey(from) || !gps.ContainsKey(to))
                {
                    return new Status("0003", "管线" + to + "-" + from + "的端点不在管点数据中");
                }
            }

            string pojNo = "LS" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            string stations = string.Join(",", WorkFlowManageOperStations(userID));
            // @p6, the comma-joined station list, fills both 上报站点 and 处理站点; SCOPE_IDENTITY returns
            // the new project ID.
            int pojId = DBTool.ToInt(DataBaseHelper.ExecuteScalar(@"insert into CIV_PATROL_ATT_PROJECT (事件编号, 工程名称, 工程状态, 上报人名称, 上报人部门, 采集人名称, 上报站点, 处理站点, 上报时间, 更新时间, 来源)
                values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p6, @p7, getdate(), '历史成果导入'); select SCOPE_IDENTITY()",
                ProjectQueryOper.Pars(new object[] { pojNo, pojName, ProjectQueryOper.Waiting, userName, WorkFlowSupport.GetDepartmentByUserID3(DBTool.ToInt(userID)), gatheror == "" ? userName : gatheror, stations, created })));
            if (pojId < 1)
            {
                return new Status("0004", "插入工程失败！");
            }
            foreach (var layer in layers)
            {
                bool isLine = DBTool.ToInt(layer.Item1.图层类型) == 2;
                foreach (var row in layer.Item2)
                {
                    // Attributes are every column except 经度 and 纬度, written as key:value pairs in
                    // header order, e.g. 本点号:P1,高程:5.3.
                    string att = string.Join(",", row.Where(p => !(p.Key == "经度" || p.Key == "纬度")).Select(p => p.Key + ":" + p.Value));
                    // A line's code is its own point code, a dash, then the upstream code, e.g.
                    // P2-P1; the checks above guarantee both keys exist.
                    string code = isLine ? row["本点号"] + "-" + row["上点号"] : row["本点号"];
                    // A line's 经纬度 joins the upstream and the own point entries with |, e.g.
                    // 120.1,30.2,5.3|120.2,30.3,4.9, while a point uses its own entry.
                    ProjectQueryOper.Execute(@"insert into CIV_PATROL_ATT_REPORT (ProjectID, 事件编号, Operation, GeomType, LayerName, NewGeom, NewAtt, OldGeom, OldAtt, 经纬度, 上报人名称, 上报时间, 更新时间, IsUpdate, 是否删除)
                        values (@p0, @p1, '新增', @p2, @p3, '', @p4, '', '', @p5, @p6, @p7, getdate(), 0, 0)",
                        pojId, code, isLine ? "管线" : "管点", layer.Item1.GIS图层, att, isLine ? gps[row["上点号"]] + "|" + gps[row["本点号"]] : gps[row["本点号"]], userName, created);
                }
            }
            return new Status { info = pojNo };
        }

        private static List<string> WorkFlowManageOperStations(string userID)
        {
            return TelnoDex.WorkFlowManageOper.GetStation(userID, "", "").getMe ?? new List<string>();
        }
    }
}
