namespace CitySvr_Repair_Standard.Util
{
    /// <summary>
    /// Builds a paging query from TOP and NOT IN, so the inner query must expose a unique id column
    /// and both orderings must match.
    /// </summary>
    class PageHelper
    {
        /// <summary>
        /// 分页SQL
        /// </summary>
        /// <example>
        /// PageHelper.Paging("SELECT * FROM dbo.Civ_Case_List", 1, 20, "id", "ASC")
        /// </example>
        /// <param name="sql"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static string Paging(string sql, int pageIndex, int pageSize, string sortFields, string direction)
        {
            // Skips (pageIndex - 1) * pageSize rows, e.g. page 3 of 20 skips 40 ids and returns
            // the next 20; sortFields and direction are spliced in as raw text.
            return string.Format("SELECT TOP {2} * FROM ({0}) a WHERE id NOT IN ( SELECT TOP {1} id FROM ({0}) b ORDER BY {3} {4} ) ORDER BY {3} {4}",
                sql,
                (pageIndex - 1) * pageSize,
                pageSize,
                sortFields,
                direction);
        }
    }
}
