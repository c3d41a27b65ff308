namespace CityServer.IxreDex.DAL
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Net;
    using System.ServiceModel.Web;
    using CityServer.Lawer;
    using CityServer.IxreDex.Model;

    /// <summary>
    /// The projects' bidding that REST calls (tenders, bidders, the opening record, the review and contract
    /// files, the monitors), which no file holds. Written: a table's field values, and the bidders, on the tables
    /// the part's statistics read: the units of each kind (招投标燃气表, 招投标水务表: 招投标&lt;kind&gt;表, with the
    /// 单位, 负责人, 电话 that BidCompany names), a tender's bidders (招投标单位表: 台账ID, 项目编号 of 招标台账表,
    /// 单位, 负责人, 是否删除). No file shows the tables of the tender forms, projects, opening records, files,
    /// review groups and monitors: those answer 501 (README).
    /// </summary>
    public class BiddingOper
    {
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        public Status SaveTenderDataInfo(string tableName, string tzID, FlowNodeMetazb data) => throw Pending();
        public List<BidProject> GetBidProjectInfo(string id, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        /// <summary>A tender's bidders (招投标单位表) of a kind of units.</summary>
        public List<BidCompany> GetBidCompany(string id, string type, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            string units = UnitTable(type);
            if (units == null)
            {
                statusCode = "1001";
                errMsg = "单位类型不正确";
                return new List<BidCompany>();
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable("select ID, 单位, 负责人, 电话 from 招投标单位表 where 台账ID = @id and (是否删除 is NULL or 是否删除 <> 1) " +
                "and 单位 in (select 单位 from " + units + " where 是否删除 is NULL or 是否删除 <> 1) order by ID", DbPara.New("id", id ?? ""));
            return Companies(dt, out totalNum, out statusCode, out errMsg);
        }
        /// <summary>The units of a kind not yet bidding for the tender, whose name or head holds comInfo, a page of them.</summary>
        public List<BidCompany> GetBidCompanys(string id, string type, string comInfo, int pageSize, int pageIndex, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            string units = UnitTable(type);
            if (units == null)
            {
                statusCode = "1001";
                errMsg = "单位类型不正确";
                return new List<BidCompany>();
            }
            string sql = "select ID, 单位, 负责人, 电话 from " + units + " where (是否删除 is NULL or 是否删除 <> 1) and (单位 like @info or 负责人 like @info) " +
                "and 单位 not in (select 单位 from 招投标单位表 where 台账ID = @id and (是否删除 is NULL or 是否删除 <> 1))";
            DbPara[] paras = { DbPara.New("info", "%" + (comInfo ?? "") + "%"), DbPara.New("id", id ?? "") };
            int count = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from (" + sql + ") t", paras));
            if (pageSize > 0 && pageIndex > 0)
            {
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "ID", pageSize * (pageIndex - 1) + 1, pageSize * pageIndex + 1, false);
            }
            List<BidCompany> companies = Companies(DataBaseHelper.ExecuteDataTable(sql, paras), out totalNum, out statusCode, out errMsg);
            totalNum = count;
            return companies;
        }
        /// <summary>The units of a kind given by their IDs made bidders of the tender (each once).</summary>
        public Status SaveBidderInfo(string tzID, string type, string IDs)
        {
            string units = UnitTable(type);
            List<int> ids = (IDs ?? "").Split(',').Select(a => { int i; return int.TryParse(a.Trim(), out i) ? i : 0; }).Where(i => i > 0).ToList();
            if (units == null || ids.Count == 0 || string.IsNullOrWhiteSpace(tzID))
            {
                return new Status("1001", "参数有误");
            }
            int saved = DataBaseHelper.ExecuteNonQuery("insert into 招投标单位表 (台账ID, 项目编号, 单位, 负责人, 电话) select @tzID, (select 项目编号 from 招标台账表 where ID = @tzID), u.单位, u.负责人, u.电话 from " + units +
                " u where u.ID in (" + string.Join(",", ids) + ") and u.单位 not in (select 单位 from 招投标单位表 where 台账ID = @tzID and (是否删除 is NULL or 是否删除 <> 1))", DbPara.New("tzID", tzID));
            return saved < 0 ? new Status("1002", "保存投标单位失败") : new Status();
        }
        /// <summary>Bidders (招投标单位表 IDs) taken off their tenders.</summary>
        public Status DelBidderInfo(string IDs)
        {
            List<int> ids = (IDs ?? "").Split(',').Select(a => { int i; return int.TryParse(a.Trim(), out i) ? i : 0; }).Where(i => i > 0).ToList();
            if (ids.Count == 0)
            {
                return new Status("1001", "参数有误");
            }
            return DataBaseHelper.ExecuteNonQuery("update 招投标单位表 set 是否删除 = 1 where ID in (" + string.Join(",", ids) + ")") > 0 ? new Status() : new Status("1002", "投标单位不存在");
        }
        public List<BidOpencompany> GetBidselectComInfo(string id, string comInfo, int pageSize, int pageIndex, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public Status SaveOpenDataInfo(string tzID, FlowOpenData data) => throw Pending();
        public List<BidFiles> GetBidFiles(string id, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public List<GroupLeader> GetGroupName(string id, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public List<CreateFile> GetHTcomInfo(string id, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public Status SavefileInfo(string tzID, FileData data) => throw Pending();
        public Status SaveProjectTender(string tzID, string gcID) => throw Pending();
        public Status GetbidProject(bool isAll) => throw Pending();
        /// <summary>The values of a field of a table, each once (a table or field that does not exist is refused).</summary>
        public Results<string> GetTableFieldData(string table, string field)
        {
            Results<string> result = new Results<string>();
            string err;
            if (string.IsNullOrWhiteSpace(table) || string.IsNullOrWhiteSpace(field) || !DataBaseHelper.ExistColumn(table, field, out err))
            {
                result.say.statusCode = "1001";
                result.say.errMsg = "表或字段不存在";
                return result;
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable("select distinct [" + field.Replace("]", "]]") + "] from [" + table.Replace("]", "]]") + "]");
            result.getMe = dt == null ? new List<string>() : dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r[0])).Where(v => v != "").ToList();
            return result;
        }
        public Status UpdateProjectNum(bool isAll) => throw Pending();
        public Status DelgcTable(string gcID) => throw Pending();
        public List<MonitorList> Getmonitor(string tzID, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public List<ReviewFile> GetPBcomInfo(string id, out int totalNum, out string statusCode, out string errMsg) => throw Pending();
        public Status SavePBfileInfo(string tzID, FileData data) => throw Pending();
        public Status UpdateZtbfile(string filename, string tzID) => throw Pending();

        /// <summary>The table of a kind of units (招投标&lt;kind&gt;表), null when there is none.</summary>
        private static string UnitTable(string type)
        {
            string table = "招投标" + (type ?? "").Trim() + "表";
            return string.IsNullOrWhiteSpace(type) || type.Contains(" ") || type.Contains("'") || type.Contains("]") || !DataBaseHelper.ExistTable(table) ? null : table;
        }

        private static List<BidCompany> Companies(DataTable dt, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = dt == null ? "1004" : "0000";
            errMsg = dt == null ? "查询单位失败" : "";
            List<BidCompany> companies = dt == null ? new List<BidCompany>() : dt.Rows.Cast<DataRow>().Select(r => new BidCompany
            {
                nodeID = DBTool.ToString(r["ID"]), 单位 = DBTool.ToString(r["单位"]), 负责人 = DBTool.ToString(r["负责人"]), 电话 = DBTool.ToString(r["电话"])
            }).ToList();
            totalNum = companies.Count;
            return companies;
        }
    }
}
