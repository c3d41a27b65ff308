using System;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    // QUERY_RTYPE stood here as a copy of 130's (QUERY_RTYPE.cs, with the geometry names 302 uses): built there.
    /// <summary>
    /// Paging flag: first page or next page of a query.
    /// </summary>
    public enum QUERY_FLG : int
    {
        QUERY_FIRST = 0,
        QUERY_NEXT = 1
    }
}
