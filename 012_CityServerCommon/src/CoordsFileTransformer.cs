/*
 * Validates a conversion request and registers it in a shared in-memory state table keyed by file
 * name, then runs the work on a thread-pool thread. Transform reads all rows as string lists,
 * converts each data row's X and Y through Convert, appends two result columns and writes the rows
 * back in the source format. Callers poll GetState with the same file name. The State object is
 * created before the work is queued and is filled in place by the worker.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using NPOI.SS.UserModel;

namespace CityServer.Common
{
    /// <summary>
    /// 坐标文件的转换：.csv（UTF-8，逗号隔开）或 .xls/.xlsx（第一个工作表），第一行为表头，
    /// 坐标在表头为 X、Y 的两列。to=xy：X、Y 为经纬度（度），按椭球和中央经线作高斯投影，
    /// 结果 X 为东坐标（含 500000）加 xoffset，Y 为北坐标加 yoffset；to=bl：反过来。
    /// 结果文件为“原名_转换结果.扩展名”，在原文件旁，每行后加“转换X”“转换Y”两列。
    /// 转换在后台进行，状态按文件名记在内存中。
    /// </summary>
    public static class CoordsFileTransformer
    {
        public const string Folder = "CoordsTransformation";

        /// <summary>
        /// Progress of one job. In both the success and failure paths, finished is set last, after
        /// the other fields.
        /// </summary>
        public class State
        {
            public bool finished;
            public bool success;
            public string message;
            public string resultFile;
            public int count;
        }

        /// <summary>
        /// Keys ignore case, so "a.CSV" and "A.csv" share one state. Every access locks on the
        /// dictionary itself.
        /// </summary>
        private static readonly Dictionary<string, State> states = new Dictionary<string, State>(StringComparer.OrdinalIgnoreCase);

        public static State GetState(string fileName)
        {
            lock (states)
            {
                State state;
                // Returns null for a null name or a file that was never started. Entries are never
                // removed, so a finished job stays readable.
                return fileName != null && states.TryGetValue(fileName, out state) ? state : null;
            }
        }

        /// <summary>
        /// 检查参数后在后台开始转换；参数不对时返回原因
        /// </summary>
        public static string Start(string folder, string fileName, string ellipsoidType, string middleLine, double xoffset, double yoffset, string to)
        {
            // Requires a bare file name: "x.csv" passes, but "sub\x.csv" fails because
            // Path.GetFileName differs from it. The folder is concatenated directly, so it has to
            // end with a separator.
            if (string.IsNullOrWhiteSpace(fileName) || Path.GetFileName(fileName) != fileName || !File.Exists(folder + fileName))
            {
                return "文件不存在：" + fileName;
            }
            string ext = Path.GetExtension(fileName).ToLower();
            if (ext != ".csv" && ext != ".xls" && ext != ".xlsx")
            {
                return "只能转换 .csv、.xls、.xlsx 文件";
            }
            Ellipsoid ellipsoid;
            try
            {
                ellipsoid = Ellipsoid.GetEllipsoid(ellipsoidType);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            double l0;
            // The central meridian must parse with invariant culture and lie in −180..180, so
            // "117.5" passes and "117,5" fails.
            if (!double.TryParse(middleLine, NumberStyles.Float, CultureInfo.InvariantCulture, out l0) || l0 < -180 || l0 > 180)
            {
                return "中央经线不正确：" + middleLine;
            }
            if (to != "xy" && to != "bl")
            {
                return "转换方向应为 xy（经纬度转平面）或 bl（平面转经纬度）";
            }
            var state = new State { message = "正在转换" };
            lock (states)
            {
                State running;
                // A second Start for a file whose job is still unfinished is refused. A finished
                // job's state is replaced by the new one.
                if (states.TryGetValue(fileName, out running) && !running.finished)
                {
                    return "该文件正在转换";
                }
                states[fileName] = state;
            }
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    string result = Path.GetFileNameWithoutExtension(fileName) + "_转换结果" + ext;
                    // The result sits beside the source, so "pipes.xlsx" produces
                    // "pipes_转换结果.xlsx" and overwrites any earlier result.
                    state.count = Transform(folder + fileName, folder + result, p => Convert(ellipsoid, l0, xoffset, yoffset, to, p));
                    state.resultFile = result;
                    state.success = true;
                    state.message = "转换成功";
                }
                catch (Exception ex)
                {
                    state.message = "转换失败：" + ex.Message;
                }
                state.finished = true;
            });
            // Null means the job was queued; any returned string is a validation error.
            return null;
        }

        /// <summary>
        /// 一个点的转换
        /// </summary>
        public static double[] Convert(Ellipsoid ellipsoid, double l0, double xoffset, double yoffset, string to, double[] point)
        {
            double a, b;
            // In the forward direction, point[0] is longitude and point[1] latitude, in degrees.
            // The output swaps the projection's outputs: index 0, b plus xoffset, is the X column,
            // and index 1, a plus yoffset, is the Y column.
            if (to == "xy")
            {
                CoorTransUtils.GaussProjectForward(ellipsoid, CoorTransUtils.degree2rad(point[1]), CoorTransUtils.degree2rad(point[0]), CoorTransUtils.degree2rad(l0), out a, out b);
                return new[] { b + xoffset, a + yoffset };
            }
            // In the backward direction, the offsets are removed first and the Y value is passed
            // before X. The radian results are turned back to degrees, with b as X and a as Y.
            CoorTransUtils.GaussProjectBackward(ellipsoid, point[1] - yoffset, point[0] - xoffset, CoorTransUtils.degree2rad(l0), out a, out b);
            return new[] { CoorTransUtils.rad2degree(b), CoorTransUtils.rad2degree(a) };
        }

        /// <summary>
        /// The header match trims the cell and ignores case, so " x " finds the X column. The first
        /// match wins, and a missing column aborts the whole job.
        /// </summary>
        private static int Column(IList<string> header, string name)
        {
            for (int i = 0; i < header.Count; i++)
            {
                if (string.Equals((header[i] ?? "").Trim(), name, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            throw new Exception("表头中没有 " + name + " 列");
        }

        /// <summary>
        /// row is the 1-based line number, used only in the error message. An empty or missing cell
        /// fails parsing and aborts the job.
        /// </summary>
        private static double Number(string text, int row)
        {
            double value;
            if (!double.TryParse((text ?? "").Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw new Exception("第" + row + "行的坐标不是数：" + text);
            }
            return value;
        }

        /// <summary>
        /// 读出各行，逐行转换后写结果文件；返回转换的行数
        /// </summary>
        private static int Transform(string source, string result, Func<double[], double[]> convert)
        {
            List<List<string>> rows = Path.GetExtension(source).ToLower() == ".csv" ? ReadCsv(source) : ReadSheet(source);
            if (rows.Count == 0)
            {
                throw new Exception("文件是空的");
            }
            List<string> header = rows[0];
            int xColumn = Column(header, "X"), yColumn = Column(header, "Y");
            header.Add("转换X");
            header.Add("转换Y");
            for (int i = 1; i < rows.Count; i++)
            {
                List<string> row = rows[i];
                // ElementAtOrDefault yields null for a short row, and Number rejects null as not a
                // number, so every data row must hold both coordinates.
                double[] point = convert(new[] { Number(row.ElementAtOrDefault(xColumn), i + 1), Number(row.ElementAtOrDefault(yColumn), i + 1) });
                // Rows shorter than the original header are padded so the results land under 转换X
                // and 转换Y. For example, a 4-column header becomes 6 columns, and a 3-cell row gets
                // one empty cell before its two results.
                while (row.Count < header.Count - 2)
                {
                    row.Add("");
                }
                // At most six decimals with invariant formatting and trailing zeros dropped, so
                // 512345.10 is written as "512345.1".
                row.Add(point[0].ToString("0.######", CultureInfo.InvariantCulture));
                row.Add(point[1].ToString("0.######", CultureInfo.InvariantCulture));
            }
            if (Path.GetExtension(source).ToLower() == ".csv")
            {
                // CSV output is written without a byte order mark, with cells joined by plain
                // commas.
                File.WriteAllLines(result, rows.Select(r => string.Join(",", r)), new UTF8Encoding(false));
            }
            else
            {
                WriteSheet(result, rows);
            }
            return rows.Count - 1;
        }

        private static List<List<string>> ReadCsv(string file)
        {
            // Blank or whitespace-only lines are dropped, and each remaining line is split on
            // every comma.
            return File.ReadAllLines(file, Encoding.UTF8).Where(l => l.Trim().Length > 0).Select(l => l.Split(',').ToList()).ToList();
        }

        private static List<List<string>> ReadSheet(string file)
        {
            var rows = new List<List<string>>();
            using (FileStream fs = File.OpenRead(file))
            {
                ISheet sheet = WorkbookFactory.Create(fs).GetSheetAt(0);
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null)
                    {
                        continue;
                    }
                    var values = new List<string>();
                    for (int c = 0; c < row.LastCellNum; c++)
                    {
                        ICell cell = row.GetCell(c);
                        // Numeric cells are formatted with invariant culture, so the decimal dot
                        // survives the later parse. Other cells use their ToString text.
                        values.Add(cell == null ? "" : cell.CellType == CellType.Numeric ? cell.NumericCellValue.ToString(CultureInfo.InvariantCulture) : cell.ToString());
                    }
                    rows.Add(values);
                }
            }
            return rows;
        }

        private static void WriteSheet(string file, List<List<string>> rows)
        {
            // The workbook type follows the result extension: .xlsx gets an XSSF workbook and .xls
            // an HSSF one. Every value, numbers included, is written as a text cell.
            IWorkbook workbook = Path.GetExtension(file).ToLower() == ".xlsx" ? (IWorkbook)new NPOI.XSSF.UserModel.XSSFWorkbook() : new NPOI.HSSF.UserModel.HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("转换结果");
            for (int r = 0; r < rows.Count; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Count; c++)
                {
                    row.CreateCell(c).SetCellValue(rows[r][c]);
                }
            }
            using (FileStream fs = File.Create(file))
            {
                workbook.Write(fs);
            }
        }
    }
}
