namespace CityServer.IxreDex.DAL
{
    using System.Collections.Generic;
    using System.Net;
    using System.ServiceModel.Web;
    using CityServer.Lawer;
    using CityServer.IxreDex.Model;

    /// <summary>
    /// The projects' bidding that REST calls (tenders, bidders, the opening record, the review and contract
    /// files, the monitors): no file holds it, and none shows the tables it reads and writes (the models of
    /// Model/ClassFymk.cs name fields but no table). Each member answers 501 (README).
    /// </summary>
    public class BiddingOper
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public Status SaveTenderDataInfo(string tableName, string tzID, FlowNodeMetazb data) => throw Pending();
        public List<BidProject> GetBidProjectInfo(string id, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public List<BidCompany> GetBidCompany(string id, string type, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public List<BidCompany> GetBidCompanys(string id, string type, string comInfo, int pageSize, int pageIndex, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public Status SaveBidderInfo(string tzID, string type, string IDs) => throw Pending();
        public Status DelBidderInfo(string IDs) => throw Pending();
        public List<BidOpencompany> GetBidselectComInfo(string id, string comInfo, int pageSize, int pageIndex, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public Status SaveOpenDataInfo(string tzID, FlowOpenData data) => throw Pending();
        public List<BidFiles> GetBidFiles(string id, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public List<GroupLeader> GetGroupName(string id, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public List<CreateFile> GetHTcomInfo(string id, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public Status SavefileInfo(string tzID, FileData data) => throw Pending();
        public Status SaveProjectTender(string tzID, string gcID) => throw Pending();
        public Status GetbidProject(bool isAll) => throw Pending();
        public Results<string> GetTableFieldData(string table, string field) => throw Pending();
        public Status UpdateProjectNum(bool isAll) => throw Pending();
        public Status DelgcTable(string gcID) => throw Pending();
        public List<MonitorList> Getmonitor(string tzID, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public List<ReviewFile> GetPBcomInfo(string id, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public Status SavePBfileInfo(string tzID, FileData data) => throw Pending();
        public Status UpdateZtbfile(string filename, string tzID) => throw Pending();
    }
}
