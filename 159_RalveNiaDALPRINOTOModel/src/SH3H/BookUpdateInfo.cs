/*
 * Carries a book operation: an operation code together with book and station identifiers.
 */
namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 操作表信息实体
    /// </summary>
    public class BookUpdateInfo
    {
        public BookUpdateInfo()
        {
            // OperCode starts at -1 rather than 0, while both identifiers start empty.
            OperCode = -1;
            BookID = "";
            StationID = "";
        }

        public int OperCode { get; set; }

        public string BookID { get; set; }

        public string StationID { get; set; }
    }
}
