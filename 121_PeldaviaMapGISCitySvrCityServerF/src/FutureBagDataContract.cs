/*
 * Defines the paged result envelopes returned by the paged query operations: each pairs a total
 * row count with the echoed page index and the rows of one page. DataMember Order fixes the
 * serialized member order as total, index, then rows. Each constructor starts the list empty, so a
 * box whose list is never replaced serializes an empty list rather than null.
 */
using System.Collections.Generic;
using RalveNia.DAL.Model;


namespace Peldavia.MapGISCitySvr.CityServer_FundManage
{
    /// <summary>
    /// Returned by GetProjectBags; PrjBagsBoxTotalNum counts every bag under the filter, not just
    /// those in PrjBags.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class PrjBagBox
    {
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public int PrjBagsBoxTotalNum { get; set; }

        /// <summary>
        /// Holds the pageIndex the caller sent, unchanged.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Order = 2)]
        public int currentPageIndex { get; set; }

        [System.Runtime.Serialization.DataMember(Order = 3)]
        public List<ProjectBagBaseInfo> PrjBags { get; set; }

        /// <summary>
        /// GetProjectBags replaces this list with the business layer's result.
        /// </summary>
        public PrjBagBox()
        {
            PrjBags = new List<ProjectBagBaseInfo>();           
        }
    }

    [System.Runtime.Serialization.DataContract]
    public class QueryReceptsBox
    {
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public int QueryReceptsBoxTotalNum { get; set; }

        [System.Runtime.Serialization.DataMember(Order = 2)]
        public int currentPageIndex { get; set; }

        [System.Runtime.Serialization.DataMember(Order = 3)]
        public List<ContractReceiptRecord> QueryRecepts { get; set; }

        public QueryReceptsBox()
        {
            QueryRecepts = new List<ContractReceiptRecord>();
        }
    }

    [System.Runtime.Serialization.DataContract]
    public class QueryPaysBox
    {
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public int QueryPaysBoxTotalNum { get; set; }

        [System.Runtime.Serialization.DataMember(Order = 2)]
        public int currentPageIndex { get; set; }

        [System.Runtime.Serialization.DataMember(Order = 3)]
        public List<ContractPayRecord> QueryPays { get; set; }

        public QueryPaysBox()
        {
            QueryPays = new List<ContractPayRecord>();
        }
    }

    /// <summary>
    /// Same total, index and rows layout, holding ProjectBaseAllQuery rows.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class QueryProjectsBox
    {
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public int QueryProjectsBoxTotalNum { get; set; }

        [System.Runtime.Serialization.DataMember(Order = 2)]
        public int currentPageIndex { get; set; }

        [System.Runtime.Serialization.DataMember(Order = 3)]
        public List<ProjectBaseAllQuery> QueryProjects { get; set; }

        public QueryProjectsBox()
        {
            QueryProjects = new List<ProjectBaseAllQuery>();
        }
    }

    /// <summary>
    /// Returned by GetAllBags, with the same ProjectBagBaseInfo rows as PrjBagBox.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class QueryBagsBox
    {
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public int QueryBagsBoxTotalNum { get; set; }

        [System.Runtime.Serialization.DataMember(Order = 2)]
        public int currentPageIndex { get; set; }

        [System.Runtime.Serialization.DataMember(Order = 3)]
        public List<ProjectBagBaseInfo> QueryBags { get; set; }

        public QueryBagsBox()
        {
            QueryBags = new List<ProjectBagBaseInfo>();
        }
    }
}
