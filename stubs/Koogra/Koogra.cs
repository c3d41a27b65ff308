// Stand-in for the Koogra Excel reader (Net.SourceForge.Koogra.Excel), which no registry serves: the members
// that 331's water meter import calls (Workbook(path).Sheets, Rows.MinRow/MaxRow, Rows[i].Cells[j].FormattedValue()),
// reading the .xls/.xlsx file through the NPOI package.
using System.Collections.Generic;
using System.IO;
using NPOI.SS.UserModel;

namespace Net.SourceForge.Koogra.Excel
{
    /// <summary>A workbook read from a file.</summary>
    public class Workbook
    {
        public List<Worksheet> Sheets { get; } = new List<Worksheet>();

        public Workbook(string path)
        {
            using (FileStream fs = File.OpenRead(path))
            {
                IWorkbook book = WorkbookFactory.Create(fs);
                for (int i = 0; i < book.NumberOfSheets; i++)
                    Sheets.Add(new Worksheet(book.GetSheetAt(i)));
            }
        }
    }

    /// <summary>One sheet and its rows.</summary>
    public class Worksheet
    {
        public RowCollection Rows { get; }

        internal Worksheet(ISheet sheet) { Rows = new RowCollection(sheet); }
    }

    /// <summary>The rows of a sheet by their 0-based index; a row that holds nothing is null.</summary>
    public class RowCollection
    {
        private readonly ISheet sheet;

        internal RowCollection(ISheet sheet) { this.sheet = sheet; }

        public uint MinRow { get { return (uint)System.Math.Max(0, sheet.FirstRowNum); } }

        public uint MaxRow { get { return (uint)System.Math.Max(0, sheet.LastRowNum); } }

        public Row this[uint index]
        {
            get { IRow row = sheet.GetRow((int)index); return row == null ? null : new Row(row); }
        }
    }

    /// <summary>A row's cells by their 0-based column; an empty cell is null.</summary>
    public class Row
    {
        public CellCollection Cells { get; }

        internal Row(IRow row) { Cells = new CellCollection(row); }
    }

    public class CellCollection
    {
        private readonly IRow row;

        internal CellCollection(IRow row) { this.row = row; }

        public Cell this[int index]
        {
            get { ICell cell = row.GetCell(index); return cell == null ? null : new Cell(cell); }
        }
    }

    /// <summary>A cell; FormattedValue is its value as the sheet shows it.</summary>
    public class Cell
    {
        private readonly ICell cell;

        internal Cell(ICell cell) { this.cell = cell; }

        public string FormattedValue()
        {
            return new DataFormatter().FormatCellValue(cell);
        }
    }
}
