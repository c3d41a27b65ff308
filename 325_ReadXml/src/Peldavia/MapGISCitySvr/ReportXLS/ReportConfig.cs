/*
 * Holds the table name and the four column names that createDataSet uses to build the report
 * DataTable, so the data and the template share one set of names.
 */
namespace Peldavia.MapGISCitySvr.ReportXLS
{
    class ReportConfig
    {
        public const string DATATABLE_NAME = "Rs";
        public const string COLUMN_NAME_A = "id";
        public const string COLUMN_NAME_B = "position";
        public const string COLUMN_NAME_C = "nname";
        public const string COLUMN_NAME_D = "standard";
    }
}
