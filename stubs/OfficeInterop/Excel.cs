// Stand-in for Microsoft Excel driven through Microsoft.Office.Interop.Excel (a whole desktop program, which no
// registry serves and this machine can't run): the members that 325's ExcelLib (HTML table to workbook) and
// ExcelOper (workbook to HTML page) and 175's ExcelStatistic (a template's %-marked cells filled) call. A workbook is opened, filled and saved through the NPOI package; saving
// as HTML writes each sheet as a plain table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign { xlHAlignCenter = -4108, xlHAlignLeft = -4131, xlHAlignRight = -4152 }
    public enum XlVAlign { xlVAlignCenter = -4108 }
    public enum XlBordersIndex { xlEdgeLeft = 7, xlEdgeTop = 8, xlEdgeBottom = 9, xlEdgeRight = 10 }
    public enum XlBorderWeight { xlThin = 2 }
    public enum XlFileFormat { xlHtml = 44 }
    public enum XlSaveAsAccessMode { xlNoChange = 1, xlExclusive = 3 }

    public abstract class _Application
    {
        public Application Application => (Application)this;
    }

    /// <summary>The program: its open workbooks.</summary>
    public class Application : _Application
    {
        public Application() { Workbooks = new Workbooks(this); }

        public int SheetsInNewWorkbook { get; set; }
        public bool DisplayAlerts { get; set; }
        public Workbooks Workbooks { get; }
        public Workbook ActiveWorkbook { get; internal set; }

        public void Quit() { Workbooks.Close(); }
    }

    public class Workbooks
    {
        private readonly Application app;
        private readonly List<Workbook> open = new List<Workbook>();

        internal Workbooks(Application app) { this.app = app; }

        /// <summary>Opens the file (the other arguments are Excel's options, all left missing by the callers).</summary>
        public Workbook Open(string Filename, params object[] options)
        {
            // The options are ignored, so a read-only flag or password passed here has no effect,
            // whereas Excel honors them.
            IWorkbook book;
            using (FileStream fs = File.OpenRead(Filename))
                book = WorkbookFactory.Create(fs);
            Workbook workbook = new Workbook(book, Filename);
            open.Add(workbook);
            app.ActiveWorkbook = workbook;
            return workbook;
        }

        public void Close()
        {
            open.Clear();
            app.ActiveWorkbook = null;
        }
    }

    public interface _Workbook
    {
        void Save();
        void SaveCopyAs(object Filename);
        void SaveAs(object Filename, object FileFormat, params object[] options);
        void Close(params object[] options);
    }

    public class Workbook : _Workbook
    {
        internal readonly IWorkbook Book;
        private readonly string path;

        internal Workbook(IWorkbook book, string path)
        {
            Book = book;
            this.path = path;
            Worksheets = new Sheets(this);
        }

        public Sheets Worksheets { get; }

        public void Save() { SaveCopyAs(path); }

        public void SaveCopyAs(object Filename)
        {
            using (FileStream fs = File.Create(Convert.ToString(Filename)))
                Book.Write(fs);
        }

        /// <summary>As an HTML page (xlHtml): each sheet a table of the values its cells show; else as a workbook.</summary>
        public void SaveAs(object Filename, object FileFormat, params object[] options)
        {
            // Any other format is written in the workbook's own NPOI format, where Excel converts;
            // Excel also moves the workbook to the new name, while here Save still writes the file
            // first opened.
            if (!(FileFormat is XlFileFormat) || (XlFileFormat)FileFormat != XlFileFormat.xlHtml)
            {
                SaveCopyAs(Filename);
                return;
            }
            DataFormatter formatter = new DataFormatter();
            StringBuilder html = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body>");
            for (int s = 0; s < Book.NumberOfSheets; s++)
            {
                ISheet sheet = Book.GetSheetAt(s);
                html.Append("<table border=\"1\">");
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    html.Append("<tr>");
                    for (int c = 0; row != null && c < row.LastCellNum; c++)
                        html.Append("<td>").Append(WebUtility.HtmlEncode(row.GetCell(c) == null ? "" : formatter.FormatCellValue(row.GetCell(c)))).Append("</td>");
                    html.Append("</tr>");
                }
                html.Append("</table>");
            }
            File.WriteAllText(Convert.ToString(Filename), html.Append("</body></html>").ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Nothing is saved and the workbook stays in the open list, whereas Excel's Close with
        /// SaveChanges true saves it and removes it.
        /// </summary>
        public void Close(params object[] options) { }
    }

    /// <summary>The sheets of a workbook: Item[n] is the n-th (from 1).</summary>
    public class Sheets
    {
        private readonly Workbook workbook;

        internal Sheets(Workbook workbook) { this.workbook = workbook; }

        public Sheets Item => this;

        [System.Runtime.CompilerServices.IndexerName("Sheet")]
        public object this[object index]
        {
            // Only a number is taken: a sheet name makes Convert.ToInt32 throw, while Excel also
            // accepts names.
            get { return new Worksheet(workbook.Book.GetSheetAt(Convert.ToInt32(index) - 1)); }
        }
    }

    public interface _Worksheet
    {
        Range Cells { get; }
        Range get_Range(object Cell1, object Cell2);
    }

    public class Worksheet : _Worksheet
    {
        private readonly ISheet sheet;

        internal Worksheet(ISheet sheet) { this.sheet = sheet; }

        public Range Cells => new Range(sheet, 0, 0, int.MaxValue, int.MaxValue);

        /// <summary>The rectangle between two cells, named like "A1" and "C3" or given as ranges (their first cells).</summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            CellReference a = Cell1 is Range r1 ? new CellReference(r1.Row - 1, r1.Column - 1) : new CellReference(Convert.ToString(Cell1));
            object second = Cell2 ?? Cell1;
            CellReference b = second is Range r2 ? new CellReference(r2.Row - 1, r2.Column - 1) : new CellReference(Convert.ToString(second));
            return new Range(sheet, Math.Min(a.Row, b.Row), Math.Min(a.Col, b.Col), Math.Max(a.Row, b.Row), Math.Max(a.Col, b.Col));
        }

        /// <summary>Range[Cell1, Cell2], as get_Range.</summary>
        public RangeOfCells Range => new RangeOfCells(this);
    }

    /// <summary>The sheet's indexed property Range[Cell1, Cell2].</summary>
    public class RangeOfCells
    {
        private readonly Worksheet sheet;

        internal RangeOfCells(Worksheet sheet) { this.sheet = sheet; }

        public Range this[object Cell1, object Cell2] => sheet.get_Range(Cell1, Cell2);
    }

    /// <summary>A rectangle of cells (0-based, inclusive).</summary>
    public class Range
    {
        private readonly ISheet sheet;
        private readonly int row1, col1, row2, col2;

        internal Range(ISheet sheet, int row1, int col1, int row2, int col2)
        {
            this.sheet = sheet;
            this.row1 = row1;
            this.col1 = col1;
            this.row2 = row2;
            this.col2 = col2;
        }

        /// <summary>The one cell at a row and column (from 1) of this range; set, its value.</summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int r = row1 + Convert.ToInt32(RowIndex) - 1, c = col1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(sheet, r, c, r, c);
            }
            set { ((Range)this[RowIndex, ColumnIndex]).set_Value(null, value); }
        }

        /// <summary>The row and column (from 1) of the range's first cell.</summary>
        public int Row => row1 + 1;
        public int Column => col1 + 1;

        /// <summary>The text the first cell shows.</summary>
        public object Text
        {
            get
            {
                ICell cell = sheet.GetRow(row1)?.GetCell(col1);
                return cell == null ? "" : new DataFormatter().FormatCellValue(cell);
            }
        }

        public Font Font => new Font(this);

        internal void SetFont(string name, double size)
        {
            Restyle(style =>
            {
                IFont old = sheet.Workbook.GetFontAt(style.FontIndex);
                IFont font = sheet.Workbook.CreateFont();
                font.FontName = name ?? old.FontName;
                font.FontHeightInPoints = size > 0 ? size : old.FontHeightInPoints;
                style.SetFont(font);
            });
        }

        public void set_Value(object RangeValueDataType, object value)
        {
            // Every value, numbers included, is stored as text, and an array writes its type name
            // into each cell; Excel keeps numbers numeric and spreads an array over the cells.
            foreach (ICell cell in CellsOf())
                cell.SetCellValue(Convert.ToString(value));
        }

        public Range EntireColumn => new Range(sheet, 0, col1, Math.Max(sheet.LastRowNum, 0), col2);

        /// <summary>Widens each column to its longest text.</summary>
        public object AutoFit()
        {
            // Width comes from the UTF-8 byte count plus two, capped at 255, not from the rendered
            // font as in Excel.
            DataFormatter formatter = new DataFormatter();
            for (int c = col1; c <= col2; c++)
            {
                int longest = 0;
                for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                {
                    ICell cell = sheet.GetRow(r)?.GetCell(c);
                    if (cell != null)
                        longest = Math.Max(longest, Encoding.UTF8.GetByteCount(formatter.FormatCellValue(cell)));
                }
                if (longest > 0)
                    sheet.SetColumnWidth(c, Math.Min(255, longest + 2) * 256);
            }
            return true;
        }

        public object MergeCells
        {
            get
            {
                for (int i = 0; i < sheet.NumMergedRegions; i++)
                {
                    CellRangeAddress region = sheet.GetMergedRegion(i);
                    if (region.FirstRow == row1 && region.FirstColumn == col1 && region.LastRow == row2 && region.LastColumn == col2)
                        return true;
                }
                return false;
            }
            set
            {
                // False is ignored and existing merges stay, whereas Excel unmerges the cells.
                if (Convert.ToBoolean(value) && (row1 != row2 || col1 != col2))
                    sheet.AddMergedRegion(new CellRangeAddress(row1, row2, col1, col2));
            }
        }

        public object HorizontalAlignment
        {
            // Reads give null here, unlike Excel; a value other than center or left sets right,
            // and VerticalAlignment below centers whatever is set.
            get { return null; }
            set
            {
                XlHAlign align = (XlHAlign)value;
                Restyle(style => style.Alignment = align == XlHAlign.xlHAlignCenter ? NPOI.SS.UserModel.HorizontalAlignment.Center
                    : align == XlHAlign.xlHAlignLeft ? NPOI.SS.UserModel.HorizontalAlignment.Left : NPOI.SS.UserModel.HorizontalAlignment.Right);
            }
        }

        public object VerticalAlignment
        {
            get { return null; }
            set { Restyle(style => style.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center); }
        }

        public Borders Borders => new Borders(this);

        /// <summary>A thin black line on one edge of the range.</summary>
        internal void Border(XlBordersIndex edge)
        {
            foreach (ICell cell in CellsOf())
            {
                int r = cell.RowIndex, c = cell.ColumnIndex;
                if (edge == XlBordersIndex.xlEdgeLeft && c == col1)
                    Restyle(cell, style => { style.BorderLeft = BorderStyle.Thin; style.LeftBorderColor = IndexedColors.Black.Index; });
                else if (edge == XlBordersIndex.xlEdgeRight && c == col2)
                    Restyle(cell, style => { style.BorderRight = BorderStyle.Thin; style.RightBorderColor = IndexedColors.Black.Index; });
                else if (edge == XlBordersIndex.xlEdgeTop && r == row1)
                    Restyle(cell, style => { style.BorderTop = BorderStyle.Thin; style.TopBorderColor = IndexedColors.Black.Index; });
                else if (edge == XlBordersIndex.xlEdgeBottom && r == row2)
                    Restyle(cell, style => { style.BorderBottom = BorderStyle.Thin; style.BottomBorderColor = IndexedColors.Black.Index; });
            }
        }

        private void Restyle(Action<ICellStyle> change)
        {
            foreach (ICell cell in CellsOf())
                Restyle(cell, change);
        }

        private void Restyle(ICell cell, Action<ICellStyle> change)
        {
            ICellStyle style = sheet.Workbook.CreateCellStyle();
            style.CloneStyleFrom(cell.CellStyle);
            change(style);
            cell.CellStyle = style;
        }

        /// <summary>The range's cells, made where they don't exist yet.</summary>
        private IEnumerable<ICell> CellsOf()
        {
            for (int r = row1; r <= row2; r++)
            {
                IRow row = sheet.GetRow(r) ?? sheet.CreateRow(r);
                for (int c = col1; c <= col2; c++)
                    yield return row.GetCell(c) ?? row.CreateCell(c);
            }
        }
    }

    public class Borders
    {
        private readonly Range range;

        internal Borders(Range range) { this.range = range; }

        public Border this[XlBordersIndex index] => new Border(range, index);

        /// <summary>Any line style set draws all four edges thin.</summary>
        public object LineStyle
        {
            get { return 1; }
            // Reads always give 1, and any value set, xlLineStyleNone included, draws all four
            // edges, while Excel removes them for none.
            set
            {
                foreach (XlBordersIndex edge in Enum.GetValues(typeof(XlBordersIndex)))
                    range.Border(edge);
            }
        }
    }

    /// <summary>The font of a range's cells: its name and size.</summary>
    public class Font
    {
        private readonly Range range;

        internal Font(Range range) { this.range = range; }

        public object Name
        {
            get { return null; }
            set { range.SetFont(Convert.ToString(value), 0); }
        }

        public object Size
        {
            get { return null; }
            set { range.SetFont(null, Convert.ToDouble(value)); }
        }
    }

    /// <summary>One edge of a range: any weight set draws it thin, any color black.</summary>
    public class Border
    {
        private readonly Range range;
        private readonly XlBordersIndex edge;

        internal Border(Range range, XlBordersIndex edge)
        {
            this.range = range;
            this.edge = edge;
        }

        public object Weight
        {
            get { return XlBorderWeight.xlThin; }
            // The weight set and the Color below are ignored: every edge is drawn thin and black.
            set { range.Border(edge); }
        }

        public object Color { get; set; }
    }
}
