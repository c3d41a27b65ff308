using System.Data;

namespace Robot
{
    /// <summary>
    /// A paged case query run on two threads: the count of the rows of sqlCount and the rows of
    /// sqlDt (302's case boxes start GetRecordCount and GetDataTable as thread starts, join both and
    /// read count and dt).
    /// </summary>
    public class CaseThreadMethod
    {
        public string sqlCount = "";
        public string sqlDt = "";
        public int count;
        public DataTable dt;
        public string errMsg = "";

        public void GetRecordCount(object state)
        {
            string err;
            count = DatabaseHelper.Instance.GetRecordCount(sqlCount, out err);
            if (!string.IsNullOrEmpty(err)) errMsg = err;
        }

        public void GetDataTable(object state)
        {
            string err;
            dt = DatabaseHelper.Instance.ExecuteDataTable(sqlDt, out err);
            if (!string.IsNullOrEmpty(err)) errMsg = err;
        }
    }
}
