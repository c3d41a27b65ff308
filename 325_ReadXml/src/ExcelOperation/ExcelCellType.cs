/*
 * Declares a short-backed enum with three values, 0 to 2: EXCEL_NULL, EXCEL_PIC and EXCEL_LST.
 */
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace ExcelOperation
{
    public enum ExcelCellType : short
    {
        EXCEL_NULL = 0,
        EXCEL_PIC = 1,
        EXCEL_LST = 2,
    }
}
