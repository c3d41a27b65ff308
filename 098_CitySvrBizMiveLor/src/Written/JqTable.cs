namespace CitySvr_Biz_MiveLor.Module
{
    /// <summary>
    /// A page of rows for the browser's table (Utils.GetByProcpagination fills it; no file held it).
    /// </summary>
    public class JqTable
    {
        public string aaData;
    }
}
