/*
 * Reads and writes project bags, contracts, and the payment and receipt records of a funding
 * ledger by building SQL text with string.Format, running it through
 * DatabaseHelper.BusinessDBInstance, and copying the DataTable rows into model objects. Free-text
 * values pass through SqlText before they go into the text, and caller-supplied sort fields and
 * directions pass through SqlOrderBy and SqlDirection. Paged reads number rows with ROW_NUMBER and
 * skip pageSize * (pageIndex - 1) of them. Each matching count method loads every matching row and
 * returns how many came back, so a pager calls both with the same filter. Payment and receipt rows
 * carry running totals, so the batch update methods shift the totals of the edited record and
 * every later one by the same difference. DeleteSpecifiedRecord runs the WithTimes variants before
 * it removes a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.Model;
using System.Data;
using RalveNia.DAL.DALFactory;
using RalveNia.DAL.IDAL;

namespace RalveNia.DAL.DatabaseDAL
{
    /// <summary>
    /// 资金管理
    /// </summary>
    public class FundManage : IFundManage
    {

        #region SQL文本安全处理
        /// <summary>
        /// 转义拼接到SQL字符串中的值
        /// </summary>
        private static string SqlText(object value)
        {
            // Convert.ToString turns a null object into an empty string, so null and empty input
            // both come back as empty text from the check below.
            string text = Convert.ToString(value);
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            // Doubling each single quote lets the value sit inside a '...' literal as written, so
            // it's becomes it''s.
            return text.Replace("'", "''");
        }

        /// <summary>
        /// 排序字段只保留字母、数字、下划线、逗号、点和空格
        /// </summary>
        private static string SqlOrderBy(string fields)
        {
            // Null or empty input is returned as is.
            if (string.IsNullOrEmpty(fields))
            {
                return fields;
            }
            StringBuilder sb = new StringBuilder();
            // A character outside the allowed set is dropped rather than rejected, so "ID desc;--"
            // becomes "ID desc" and "name)" becomes "name". char.IsLetterOrDigit works on Unicode,
            // so non-ASCII letters are kept too.
            foreach (char c in fields)
            {
                if (char.IsLetterOrDigit(c) || c == '_' || c == ',' || c == '.' || c == ' ')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 排序方向只允许 asc 或 desc
        /// </summary>
        private static string SqlDirection(string direction)
        {
            // Null, empty or all-blank input comes back unchanged and untrimmed. Any other text
            // maps to exactly one keyword.
            if (string.IsNullOrEmpty(direction) || direction.Trim().Length == 0)
            {
                return direction;
            }
            // The match ignores case and surrounding spaces, so " DESC " gives desc, while "down",
            // "ascending" or "Asc" all give asc.
            return string.Equals(direction.Trim(), "desc", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc";
        }
        #endregion

        #region 获取项目包信息 根据项目id
        /// <summary>
        /// 获取项目包信息
        /// </summary>
        /// <param name="prjBagName"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public List<Model.ProjectBagBaseInfo> GetProjectBags(int ItemID, string prjBagName,
            int pageSize, int pageIndex, string sortFields, string direction)
        {
            // Two templates are kept because the placeholder positions differ. With an item ID,
            // {3} is the ID and {4}/{5} are the sort; without one, the sort moves to {3}/{4}.
            string sql = "";
            string pagelist = "";
            // An ItemID of zero or less means no ID filter. A positive value keeps only rows whose
            // ID column equals it.
            if (ItemID > 0)
            {
                // Rows are numbered in the requested order after the name and ID filters apply,
                // so the offset counts matching rows.
                sql = @"select top {0} * from
                   (select ROW_NUMBER() over(order by {4} {5}) as rows,* from PROJECTBAGBASCINFO where ITEMNAME like '%{2}%' and ID = {3})
                    p where p.rows > {1} order by p.rows";
                // pageIndex is 1-based. pageSize 10 and pageIndex 3 give rows > 20 under top 10,
                // which is rows 21 to 30. pageIndex 0 gives rows > -10, which returns the same
                // rows as page 1. Only the name is quote-escaped; ItemID is an int and formats as
                // digits.
                pagelist = string.Format(sql, pageSize, pageSize * (pageIndex - 1), SqlText(prjBagName), ItemID, SqlOrderBy(sortFields), SqlDirection(direction));
            }
            else
            {
                sql = @"select top {0} * from
                   (select ROW_NUMBER() over(order by {3} {4}) as rows,* from PROJECTBAGBASCINFO where ITEMNAME like '%{2}%')
                    p where p.rows > {1} order by p.rows";
                pagelist = string.Format(sql, pageSize, pageSize * (pageIndex - 1), SqlText(prjBagName), SqlOrderBy(sortFields), SqlDirection(direction));
            }


            // Each returned row is copied into a new model, and the rows column added by the
            // numbering is ignored.
            DataTable dt = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(pagelist);
            List<Model.ProjectBagBaseInfo> pi = new List<Model.ProjectBagBaseInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                Model.ProjectBagBaseInfo p = new Model.ProjectBagBaseInfo();
                p.ID = Convert.ToInt32(dr["ID"]);
                p.ITEMNAME = dr["ITEMNAME"].ToString();
                p.SUBPROJECT = dr["SUBPROJECT"].ToString();
                p.ITEMDETAIL = dr["ITEMDETAIL"].ToString();
                p.APPROVALNUM = dr["APPROVALNUM"].ToString();
                // PROJECTBUDGET is read as text and parsed with float.Parse, so the column must
                // hold a number the current culture can read. An empty value from DBNull throws
                // FormatException.
                p.PROJECTBUDGET = float.Parse(dr["PROJECTBUDGET"].ToString());
                p.ITEMTYPE = dr["ITEMTYPE"].ToString();
                pi.Add(p);
            }

            return pi;
        }
        #endregion

        #region
        public int GetPrjBagsCount(string prjBagName, int itemID)
        {
            int count;
            // Applies the same name and ID filters as GetProjectBags, so the count matches the
            // rows that paging walks through. The count comes from loading every matching row into
            // a DataTable.
            string sql = @"select * from PROJECTBAGBASCINFO where ITEMNAME like '%{0}%'";
            if (itemID > 0)
            {
                // itemID is an int, so appending it adds only digits. The name placeholder {0} is
                // filled afterwards.
                sql += " and ID = " + itemID;
            }
            string mySql = string.Format(sql, SqlText(prjBagName));
            DataTable dt = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(mySql);
            count = dt.Rows.Count;
            return count;
        }
        #endregion

        #region 获取合同信息
        /// <summary>
        /// 获取合同信息
        /// </summary>
        /// <returns></returns>
        public List<ContractInfo> GetContractsById(string id)
        {
            // Contracts are joined to SYSDATADICTIONARY on nodeid = CONTRACTFUNDTYPE, so a
            // contract whose fund type has no dictionary node is left out. The ROW_NUMBER column
            // is computed but no page bounds are applied. Every contract whose ITEMID equals the
            // given text is returned, ordered by id.
            string sql = @"select * from (select ROW_NUMBER() over(order by ID) as rows,*
                        from (select * from CONTRACTBASCINFO c,SYSDATADICTIONARY s where s.nodeid = c.CONTRACTFUNDTYPE) d)
            p where p.ITEMID = '{0}' order by id";
            // id is compared as quoted text, so it is escaped like any other string value.
            string mySql = string.Format(sql, SqlText(id));
            DataTable dt = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(mySql);
            List<ContractInfo> ci = new List<ContractInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                ContractInfo con = new ContractInfo();
                con.ID = Convert.ToInt32(dr["ID"]);
                con.CONTRACTNAME = dr["CONTRACTNAME"].ToString();
                con.CONTRACTNUM = dr["CONTRACTNUM"].ToString();
                con.CONTRACTTYPE = dr["CONTRACTTYPE"].ToString();
                con.CONSUNIT = dr["CONSUNIT"].ToString();
                con.CONTRACTPRICE = float.Parse(dr["CONTRACTPRICE"].ToString());
                con.SIGNTIME = dr["SIGNTIME"].ToString();
                con.REMARK = dr["REMARK"].ToString();
                // CONTRACTFUNDTYPE receives the joined dictionary's NODENAME, not the
                // CONTRACTFUNDTYPE value stored on the contract row.
                con.CONTRACTFUNDTYPE = dr["NODENAME"].ToString();
                ci.Add(con);
            }
            return ci;
        }
        #endregion

        #region 收款
        /// <summary>
        /// 收款
        /// </summary>
        /// <param name="cr"></param>
        /// <returns></returns>
        public int InsertReceipt(ContractReceiptRecord cr)
        {

            // The contract-based insert is built first. It fills contract name and number, project
            // number and change money, and leaves the bag columns unset. RECEIVEDTIMES and
            // RECORDID skip SqlText and are placed inside quotes as their ToString text.
            string sql = string.Format(@"insert into PROJECTRECEIPTRECORD (CONTRACTNAME,CONTRACTNUM,FINSOURCE,RECEIVED,PAYAPPOINT,RECEIVEDDATE,RECEIVEDTIMES,GRANDMONEY,RECORDID,RECORDNAME,RECORDTIME,PROJECTNUM,CHANGEMONEY) 
                    values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}')"
                , SqlText(cr.CONTRACTNAME), SqlText(cr.CONTRACTNUM), SqlText(cr.FINSOURCE), SqlText(cr.RECEIVED), SqlText(cr.PAYAPPOINT), SqlText(cr.RECEIVEDDATE), cr.RECEIVEDTIMES, SqlText(cr.GRANDMONEY), cr.RECORDID, SqlText(cr.RECORDNAME), SqlText(cr.RECORDTIME), SqlText(cr.PROJECTNUM), SqlText(cr.CHANGEMONEY));
            // A nonzero BagId replaces the text above with a bag-based insert. That means this
            // method writes a receipt either for a contract (BagId 0) or for a bag, never with
            // both sets of columns. The bag form stores BagName, BagId and ReceiveItemName and
            // omits CONTRACTNAME, CONTRACTNUM, PROJECTNUM and CHANGEMONEY.
            if (!string.IsNullOrEmpty(cr.BagId.ToString()) && cr.BagId != 0)
            {
                sql = string.Format(@"insert into PROJECTRECEIPTRECORD (FINSOURCE,RECEIVED,PAYAPPOINT,RECEIVEDDATE,RECEIVEDTIMES,GRANDMONEY,RECORDID,RECORDNAME,RECORDTIME,BagName,BagId, ReceiveItemName) 
                    values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}', '{11}')", SqlText(cr.FINSOURCE), SqlText(cr.RECEIVED), SqlText(cr.PAYAPPOINT), SqlText(cr.RECEIVEDDATE), cr.RECEIVEDTIMES, SqlText(cr.GRANDMONEY), cr.RECORDID, SqlText(cr.RECORDNAME), SqlText(cr.RECORDTIME), SqlText(cr.BagName), cr.BagId, SqlText(cr.ReceiveItemName));
            }
            // The value from ExecuteNonQuery is returned unchanged; this method does not inspect
            // it.
            int result = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
            return result;
        }
        #endregion

        #region 付款
        /// <summary>
        /// 付款
        /// </summary>
        /// <param name="cr"></param>
        /// <returns></returns>
        public int InsertPayment(ContractPayRecord cr)
        {
            // Follows the same two-shape pattern as InsertReceipt. This contract form writes
            // FINALCOST, PROJECTNUM and CHANGEMONEY, which the bag form below leaves out.
            string sql = string.Format(@"insert into PROJECTPAYRECORD (CONTRACTNAME,CONTRACTNUM,PAYTIMES,PAYNOW,PAYTOTALEARLIER,PAYTOTAL,FINALCOST,KEEPCOST,RECORDID,RECORDNAME,RECORDTIME,PROJECTNUM,CHANGEMONEY) 
                    values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}', '{11}','{12}')"
               , SqlText(cr.CONTRACTNAME), SqlText(cr.CONTRACTNUM), cr.PAYTIMES, SqlText(cr.PAYNOW), SqlText(cr.PAYTOTALEARLIER), SqlText(cr.PAYTOTAL), SqlText(cr.FINALCOST), SqlText(cr.KEEPCOST), cr.RECORDID, SqlText(cr.RECORDNAME), SqlText(cr.RECORDTIME), SqlText(cr.PROJECTNUM), SqlText(cr.CHANGEMONEY));
            // When BagId is nonzero, the bag form replaces the text. It stores BagName, BagId and
            // PayItemName alongside PAYTIMES, PAYNOW, PAYTOTALEARLIER, PAYTOTAL and KEEPCOST.
            if (!string.IsNullOrEmpty(cr.BagId.ToString()) && cr.BagId != 0)
            {
                sql = string.Format(@"insert into PROJECTPAYRECORD (PAYTIMES,PAYNOW,PAYTOTALEARLIER,PAYTOTAL,KEEPCOST,RECORDID,RECORDNAME,RECORDTIME,BagName,BagId, PayItemName) 
                    values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}')"
               , cr.PAYTIMES, SqlText(cr.PAYNOW), SqlText(cr.PAYTOTALEARLIER), SqlText(cr.PAYTOTAL), SqlText(cr.KEEPCOST), cr.RECORDID, SqlText(cr.RECORDNAME), SqlText(cr.RECORDTIME), SqlText(cr.BagName), cr.BagId, SqlText(cr.PayItemName));
            }
            int result = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
            return result;
        }
        #endregion

        #region
        public string YearOrDate(string year, string month, string date)
        {
            // Returns a WHERE fragment, not finished SQL, so the caller must append it to a
            // template and fill {2} and {3} with its own string.Format call. With no date, the
            // fragment matches RECORDTIME by year {2} and month {3}. With a date, it matches
            // RECORDTIME exactly against the text in {2}. None of the arguments are inserted here.
            if (string.IsNullOrEmpty(date))
            {
                return "and year(RECORDTIME) = {2} and month(RECORDTIME) = {3}";
            }
            else
            {
                return "and RECORDTIME = '{2}'";
            }
        }
        #endregion

        #region 查询单次付款记录
        /// <summary>
        /// 查询单次付款记录
        /// </summary>
        /// <returns></returns>
        public List<ContractPayRecord> GetPayments(string contractnum, int pageSize, int pageIndex, string sortFields, string direction)
        {

            // Numbering by ID descending puts the contract's newest record first.
            string sql = @"select top {0} * from
                   (select ROW_NUMBER() over(order by ID desc) as rows,* from PROJECTPAYRECORD where CONTRACTNUM = '{2}')
            p where p.rows > {1} and p.rows <= {0} + {1}  order by {3} {4}";
            // The contract template is always built, and it is used unless the argument carries
            // the bag marker checked below. Paging uses both bounds: pageSize 10 and pageIndex 2
            // keep rows 11 to 20 of the newest-first numbering. Only then are those rows ordered
            // by the caller's sort fields, so sorting never moves a record to another page.
            string pagelist = string.Format(sql, pageSize, pageSize * (pageIndex - 1), SqlText(contractnum), SqlOrderBy(sortFields), SqlDirection(direction));
            // contractnum doubles as a bag selector. Text containing "bagId", such as "bagId_42",
            // is split on '_', and element 1 (42) becomes the BagId filter. The argument must be
            // non-null, and the part after the first underscore must be an integer or
            // Convert.ToInt32 throws.
            if (contractnum.Contains("bagId"))
            {
                int bagId = Convert.ToInt32(contractnum.Split('_')[1]);
                sql = @"select top {0} * from
                   (select ROW_NUMBER() over(order by ID desc) as rows,* from PROJECTPAYRECORD where BagId = '{2}')
            p where p.rows > {1} and p.rows <= {0} + {1}  order by {3} {4}";
                // bagId is an int here, so it needs no escaping, though the BagId comparison is
                // still written in quotes.
                pagelist = string.Format(sql, pageSize, pageSize * (pageIndex - 1), bagId, SqlOrderBy(sortFields), SqlDirection(direction));
            }

            DataTable dt = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(pagelist);
            List<ContractPayRecord> cpr = new List<ContractPayRecord>();
            // A null or empty table yields an empty list rather than null.
            if (null != dt && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ContractPayRecord contract = new ContractPayRecord();
                    DataRow dr = dt.Rows[i];
                    contract.CHANGEMONEY = dr["CHANGEMONEY"].ToString();
                    contract.CONTRACTNAME = dr["CONTRACTNAME"].ToString();
                    contract.CONTRACTNUM = dr["CONTRACTNUM"].ToString();
                    contract.FINALCOST = dr["FINALCOST"].ToString();
                    // ID, PAYTIMES and RECORDID pass through text to Convert.ToInt32, so these
                    // columns must hold whole numbers. The money columns are kept as text.
                    contract.ID = Convert.ToInt32(dr["ID"].ToString());
                    contract.KEEPCOST = dr["KEEPCOST"].ToString();
                    contract.PAYNOW = dr["PAYNOW"].ToString();
                    contract.PAYTIMES = Convert.ToInt32(dr["PAYTIMES"].ToString());
                    contract.PAYTOTAL = dr["PAYTOTAL"].ToString();
                    contract.PAYTOTALEARLIER = dr["PAYTOTALEARLIER"].ToString();
                    contract.PROJECTNUM = dr["PROJECTNUM"].ToString();
                    contract.RECORDID = Convert.ToInt32(dr["RECORDID"].ToString());
                    contract.RECORDNAME = dr["RECORDNAME"].ToString();
                    contract.RECORDTIME = dr["RECORDTIME"].ToString();
                    // BagName and PayItemName are read for both contract and bag records. For
                    // contract records, these are columns the contract insert left unset.
                    contract.BagName = dr["BagName"].ToString();
                    contract.PayItemName = dr["PayItemName"].ToString();

                    cpr.Add(contract);
                }
            }

            return cpr;
        }
        #endregion

        #region 查询单次付款数量
        public int GetQueryPaysCount(string contractnum)
        {
            int count;
            // Counts payments by CONTRACTNUM alone, matching the contract filter of GetPayments.
            // It loads every matching row and returns how many came back.
            string sql = @"select * from PROJECTPAYRECORD where CONTRACTNUM = '{0}'";
            string mySql = string.Format(sql, SqlText(contractnum));
            DataTable dt = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(mySql);
            count = dt.Rows.Count;
            return count;
        }
        #endregion

        #region 查询单次到账记录
        /// <summary>
        /// 查询单次到账记录
        /// </summary>
        /// <returns></returns>
        public List<ContractReceiptRecord> GetRecipts(string contractnum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            string sql = @"select top {0} * from
                    (select ROW_NUMBER() over(order by ID desc) as rows,* from PROJECTRECEIPTRECORD where CONTRACTNUM = '{2}')
            p where p.rows > {1} and p.rows <= {0} + {1}  order by {3} {4}";
            // Mirrors GetPayments on PROJECTRECEIPTRECORD: newest-first numbering by ID, page
            // bounds offset < rows <= offset + pageSize, then the caller's order inside the page.
            string pagelist = string.Format(sql, pageSize, pageSize * (pageIndex - 1), SqlText(contractnum), SqlOrderBy(sortFields), SqlDirection(direction));
            // Uses the same bag selector as GetPayments. "bagId_7" filters on BagId 7, and a
            // non-integer second part throws.
            if (contractnum.Contains("bagId"))
            {
                int bagId = Convert.ToInt32(contractnum.Split('_')[1]);
                sql = @"select top {0} * from
                    (select ROW_NUMBER() over(order by ID desc) as rows,* from PROJECTRECEIPTRECORD where BagId = '{2}')
            p where p.rows > {1} and p.rows <= {0} + {1}  order by {3} {4}";
                pagelist = string.Format(sql, pageSize, pageSize * (pageIndex - 1), bagId, SqlOrderBy(sortFields), SqlDirection(direction));
            }

            DataTable dt = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(pagelist);
            List<ContractReceiptRecord> crr = new List<ContractReceiptRecord>();
            if (null != dt && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ContractReceiptRecord contract = new ContractReceiptRecord();
                    DataRow dr = dt.Rows[i];
                    contract.ID = Convert.ToInt32(dr["ID"].ToString());
                    contract.CONTRACTNAME = dr["CONTRACTNAME"].ToString();
                    contract.CONTRACTNUM = dr["CONTRACTNUM"].ToString();
                    contract.FINSOURCE = dr["FINSOURCE"].ToString();
                    contract.RECEIVED = dr["RECEIVED"].ToString();
                    contract.PAYAPPOINT = dr["PAYAPPOINT"].ToString();
                    // RECEIVEDDATE is parsed with DateTime.Parse and rewritten as yyyy-MM-dd,
                    // dropping any time part. A value DateTime.Parse cannot read, including the
                    // empty text of DBNull, throws.
                    contract.RECEIVEDDATE = DateTime.Parse(dr["RECEIVEDDATE"].ToString()).ToString("yyyy-MM-dd");
                    // RECEIVEDTIMES, like ID and RECORDID, must hold a whole number for
                    // Convert.ToInt32.
                    contract.RECEIVEDTIMES = Convert.ToInt32(dr["RECEIVEDTIMES"].ToString());
                    contract.GRANDMONEY = dr["GRANDMONEY"].ToString();
                    contract.RECORDID = Convert.ToInt32(dr["RECORDID"].ToString());
                    contract.RECORDNAME = dr["RECORDNAME"].ToString();
                    contract.RECORDTIME = dr["RECORDTIME"].ToString();
                    contract.PROJECTNUM = dr["PROJECTNUM"].ToString();
                    contract.CHANGEMONEY = dr["CHANGEMONEY"].ToString();
                    contract.BagName = dr["BagName"].ToString();
                    contract.ReceiveItemName = dr["ReceiveItemName"].ToString();
                    crr.Add(contract);
                }
            }

            return crr;
        }
        #endregion

        #region 查询单次到账数量
        public int GetQueryReceptsCount(string contractnum)
        {
            int count;
            // Counts receipts of one contract number the same way GetQueryPaysCount counts
            // payments: every matching row is loaded and Rows.Count is returned.
            string sql = @"select * from PROJECTRECEIPTRECORD where CONTRACTNUM = '{0}'";
            string mySql = string.Format(sql, SqlText(contractnum));
            DataTable dt = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(mySql);
            count = dt.Rows.Count;
            return count;
        }
        #endregion

        #region 获取服务项目下所有项目包
        /// <summary>
        /// 获取服务项目下所有项目包
        /// </summary>
        /// <returns></returns>
        public List<Model.ProjectBagBaseInfo> GetAllBags(string bag, int pageSize, int pageIndex, string sortFields, string direction)
        {
            // Bags are linked to projects through PROJECTRELATEBAG, whose ITEMNAME column holds
            // the bag's ID, and then to PROJECTBASEINFO by project number. A bag related to
            // several projects therefore appears once per project. The name filter sits inside the
            // numbered query, so row numbers count only matching rows. The page is cut from the
            // numbering by bag ID before the caller's sort is applied within it.
            string sql = @"select top {0} * from
                   (select ROW_NUMBER() over(order by oid) as rows,OID,ITEMNAME,SUBPROJECT,ITEMDETAIL,APPROVALNUM,PROJECTBUDGET,ITEMTYPE,s.PROJECTNUM,PROJECTNAME
                    from (select o.ID AS oid,g.PROJECTNUM,o.ITEMNAME,o.SUBPROJECT,o.ITEMDETAIL,o.APPROVALNUM,o.PROJECTBUDGET,o.ITEMTYPE from PROJECTBAGBASCINFO o,PROJECTRELATEBAG g where g.ITEMNAME = o.ID)
                        s ,PROJECTBASEINFO p where s.projectnum = p.projectnum and s.ITEMNAME like '%{2}%')
            m where m.rows > {1} and m.rows <= {0} + {1} order by {3} {4}";
            // Sort fields must name columns of the outer result m, such as OID, ITEMNAME or
            // PROJECTNAME, because the final ORDER BY runs on it.
            string pagelist = string.Format(sql, pageSize, pageSize * (pageIndex - 1), SqlText(bag), SqlOrderBy(sortFields), SqlDirection(direction));

            DataTable dt = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(pagelist);
            List<Model.ProjectBagBaseInfo> pi = new List<Model.ProjectBagBaseInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                Model.ProjectBagBaseInfo p = new Model.ProjectBagBaseInfo();
                // The bag's ID from the join goes into OID. ID, SUBPROJECT and ITEMDETAIL are not
                // copied, though the query selects the last two.
                p.OID = Convert.ToInt32(dr["OID"]);
                p.ITEMNAME = dr["ITEMNAME"].ToString();
                p.ITEMTYPE = dr["ITEMTYPE"].ToString();
                p.APPROVALNUM = dr["APPROVALNUM"].ToString();
                p.PROJECTBUDGET = float.Parse(dr["PROJECTBUDGET"].ToString());
                p.PROJECTNUM = dr["PROJECTNUM"].ToString();
                p.PROJECTNAME = dr["PROJECTNAME"].ToString();
                pi.Add(p);
            }
            return pi;
        }
        #endregion

        #region 查询总包数量
        public int GetQueryBagsCount(string bag)
        {
            // Uses the same three-way join as GetAllBags but filters by name outside the
            // numbering. Numbering does not change how many rows pass the filter, so the count
            // matches the rows GetAllBags pages through for the same bag text.
            string sql = @"select * from (select ROW_NUMBER() over(order by oid) as rows,OID,ITEMNAME,SUBPROJECT,ITEMDETAIL,APPROVALNUM,PROJECTBUDGET,ITEMTYPE,s.PROJECTNUM,PROJECTNAME
                    from (select o.ID AS oid,g.PROJECTNUM,o.ITEMNAME,SUBPROJECT,ITEMDETAIL,APPROVALNUM,PROJECTBUDGET,ITEMTYPE from PROJECTBAGBASCINFO o,PROJECTRELATEBAG g where g.ITEMNAME = o.ID)
                        s ,PROJECTBASEINFO p where s.projectnum = p.projectnum)
            m where ITEMNAME like '%{0}%'";
            string mySql = string.Format(sql, SqlText(bag));
            DataTable dt = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(mySql);
            int count = dt.Rows.Count;
            return count;
        }
        #endregion

        #region 设置付款记录金额和判断需要修改的付款记录行数
        /// <summary>
        /// 设置付款记录金额和判断需要修改的付款记录行数
        /// </summary>
        /// <param name="cr"></param>
        /// <returns></returns>
        public int batchUpdatePayment(ContractPayRecord cr)
        {
            int result = 0;
            // cr supplies only the record's ID and its new PAYNOW, which must be text
            // Convert.ToDecimal can read.
            decimal paynow = Convert.ToDecimal(cr.PAYNOW);
            string paynowid = cr.ID.ToString();
            // Reads the edited record and every record of the same contract with an equal or
            // larger id, ordered by PAYTIMES. Row 0 is treated as the edited record. An unknown id
            // gives no rows, and the method returns 0 without writing.
            string querySql = string.Format(@"SELECT * FROM PROJECTPAYRECORD WHERE CONTRACTNUM = ( SELECT CONTRACTNUM FROM PROJECTPAYRECORD WHERE id = {0} ) AND id >= {0} order by paytimes asc", paynowid, paynowid);
            DataTable dtSearchResult = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(querySql);
            int count = dtSearchResult.Rows.Count;
            if (count > 0)
            {
                DataRow cdr = dtSearchResult.Rows[0];
                decimal currentDb = Convert.ToDecimal(cdr["PAYNOW"].ToString());
                // chadb is the change in this payment. Old PAYNOW 100 and new 150 give 50, which
                // is added to this record's total and to both totals of each later record.
                decimal chadb = paynow - currentDb;
                string updateSqlTotalPayNow = "update PROJECTPAYRECORD set PAYNOW = {0}, PAYTOTAL = {1} where id = {2}";
                string updateSql = "update PROJECTPAYRECORD set PAYTOTALEARLIER = {0}, PAYTOTAL = {1} where id = {2}";
                int updatecount = 0;
                List<string> sqlL = new List<string>();
                for (int i = 0; i < count; i++)
                {
                    string sql1 = "";
                    if (i == 0)
                    {
                        // Row 0 gets the new PAYNOW and has its PAYTOTAL moved by the change. For
                        // example, 300 becomes 350. Its PAYTOTALEARLIER stays as read.
                        decimal paytoatl = Convert.ToDecimal(dtSearchResult.Rows[i]["PAYTOTAL"].ToString());
                        decimal zx_paytotal = paytoatl + chadb;
                        string id = dtSearchResult.Rows[i]["ID"].ToString();
                        sql1 = string.Format(updateSqlTotalPayNow, paynow, zx_paytotal, id);
                    }
                    else
                    {
                        sql1 = updateSql;
                        // Later rows keep their own PAYNOW while both totals move by the same
                        // change. Continuing the example, a next record with earlier total 350 and
                        // total 500 becomes 400 and 550.
                        decimal _paytotalearlier = Convert.ToDecimal(dtSearchResult.Rows[i]["PAYTOTALEARLIER"].ToString());
                        decimal zx_paytotalearlier = _paytotalearlier + chadb;
                        decimal paytoatl = Convert.ToDecimal(dtSearchResult.Rows[i]["PAYTOTAL"].ToString());
                        decimal zx_paytotal = paytoatl + chadb;
                        string id = dtSearchResult.Rows[i]["ID"].ToString();
                        sql1 = string.Format(updateSql, zx_paytotalearlier, zx_paytotal, id);
                    }
                    sqlL.Add(sql1);
                }
                // All updates go out in one ExecuteNonQueryMul call, joined by ';'.
                string sql_allNeed = string.Join(";", sqlL.ToArray());
                string errMess = "";
                updatecount = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExecuteNonQueryMul(sql_allNeed, out errMess);
                // Returns 1 only when no error text comes back and the count ExecuteNonQueryMul
                // reports equals the number of rows read; otherwise it returns 0.
                if (string.IsNullOrEmpty(errMess))
                {
                    if (updatecount == count)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }
            return result;
        }
        #endregion

        #region 删除最近添加的某一项付款记录
        public int DeletePayment(string id)
        {
            string ErrorMsg = "";
            // Removes one payment row by id through Robot.DatabaseHelper.Instance instead of the
            // business instance used elsewhere. The totals of later payments are not touched here.
            string sql = string.Format(@"delete PROJECTPAYRECORD  where id = '{0}'", SqlText(id));
            int result = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, out ErrorMsg);
            // Any non-empty error text maps to 0; otherwise the helper's result is returned.
            if (ErrorMsg != "")
                return 0;
            else
                return result;
        }
        #endregion

        #region 设置到账记录金额和判断需要修改的到账记录行数
        public int batchUpdateRecept(ContractReceiptRecord cr)
        {
            int result = 0;
            // This is the receipt counterpart of batchUpdatePayment, and cr supplies the ID and
            // the new RECEIVED amount.
            decimal recept = Convert.ToDecimal(cr.RECEIVED);
            string receiveId = cr.ID.ToString();
            // Reads the edited receipt and every receipt of the same contract with an equal or
            // larger id, ordered by RECEIVEDTIMES. Row 0 is treated as the edited one.
            string querySql = string.Format(@"SELECT * FROM PROJECTRECEIPTRECORD WHERE CONTRACTNUM = ( SELECT CONTRACTNUM FROM PROJECTRECEIPTRECORD WHERE id = {0} ) AND id >= {1} order by RECEIVEDTIMES asc", receiveId, receiveId);
            DataTable dtSearchResult = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(querySql);
            int count = dtSearchResult.Rows.Count;
            if (count > 0)
            {
                DataRow cdr = dtSearchResult.Rows[0];
                decimal currentDb = Convert.ToDecimal(cdr["RECEIVED"].ToString());
                // For example, RECEIVED 200 changed to 180 gives -20. Row 0 gets RECEIVED 180 and
                // its GRANDMONEY of 500 becomes 480, and a later row's GRANDMONEY of 700 becomes
                // 680.
                decimal chadb = recept - currentDb;
                string updateSqlTotalPayNow = "update PROJECTRECEIPTRECORD set RECEIVED = {0}, GRANDMONEY = {1} WHERE ID = {2}";
                string updateSql = "update PROJECTRECEIPTRECORD set GRANDMONEY = {0} WHERE ID = {1}";
                int updatecount = 0;
                List<string> sqlL = new List<string>();
                for (int i = 0; i < count; i++)
                {
                    string sql1 = "";
                    if (i == 0)
                    {
                        decimal grandmoney = Convert.ToDecimal(dtSearchResult.Rows[i]["GRANDMONEY"].ToString());
                        decimal zx_grandmoney = grandmoney + chadb;
                        string id = dtSearchResult.Rows[i]["ID"].ToString();
                        sql1 = string.Format(updateSqlTotalPayNow, recept, zx_grandmoney, id);
                    }
                    else
                    {
                        // On later rows only GRANDMONEY is changed; RECEIVED stays as stored.
                        sql1 = updateSql;
                        decimal _grandmoney = Convert.ToDecimal(dtSearchResult.Rows[i]["GRANDMONEY"].ToString());
                        decimal zx_grandmoney = _grandmoney + chadb;
                        string id = dtSearchResult.Rows[i]["ID"].ToString();
                        sql1 = string.Format(updateSql, zx_grandmoney, id);
                    }
                    sqlL.Add(sql1);
                }
                string sql_allNeed = string.Join(";", sqlL.ToArray());
                string errMess = "";
                updatecount = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExecuteNonQueryMul(sql_allNeed, out errMess);
                // Applies the same success rule as batchUpdatePayment: 1 when there is no error
                // text and every read row is reported updated, else 0.
                if (string.IsNullOrEmpty(errMess))
                {
                    if (updatecount == count)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }
            return result;
        }
        #endregion
        //到账
        public int batchUpdateReceptWithTimes(ContractReceiptRecord cr)
        {
            int result = 0;
            // DeleteSpecifiedRecord calls this with RECEIVED "0", which makes the change equal to
            // minus the removed receipt's amount.
            decimal recept = Convert.ToDecimal(cr.RECEIVED);
            string receiveId = cr.ID.ToString();
            // The format uses only {1}, filled with the same id, and the query filters on id
            // alone. It therefore reads every receipt row whose id is at least the given one,
            // ordered by RECEIVEDTIMES, whatever its contract or bag.
            string querySql = string.Format(@"SELECT * FROM PROJECTRECEIPTRECORD WHERE id >= {1} order by RECEIVEDTIMES asc", receiveId, receiveId);
            DataTable dtSearchResult = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(querySql);
            int count = dtSearchResult.Rows.Count;
            if (count > 0)
            {
                DataRow cdr = dtSearchResult.Rows[0];
                decimal currentDb = Convert.ToDecimal(cdr["RECEIVED"].ToString());
                // Row 0 is taken as the receipt being removed, and its RECEIVED sets the change.
                // With RECEIVED 200 and a new amount of 0, the change is -200.
                decimal chadb = recept - currentDb;
                string updateSqlTotalPayNow = "update PROJECTRECEIPTRECORD set RECEIVEDTIMES = {0}, GRANDMONEY = {1} WHERE ID = {2}";
                int updatecount = 0;
                List<string> sqlL = new List<string>();
                for (int i = 0; i < count; i++)
                {
                    string sql1 = "";
                    // Unlike in batchUpdateRecept, row 0 is handled like every other row. Each
                    // row's GRANDMONEY moves by the change and its RECEIVEDTIMES drops by one, so
                    // a row at 800 with count 4 becomes 600 with count 3.
                    decimal grandmoney = Convert.ToDecimal(dtSearchResult.Rows[i]["GRANDMONEY"].ToString());
                    decimal zx_grandmoney = grandmoney + chadb;
                    string id = dtSearchResult.Rows[i]["ID"].ToString();
                    int timeNum = Convert.ToInt32(dtSearchResult.Rows[i]["RECEIVEDTIMES"].ToString()) - 1;
                    sql1 = string.Format(updateSqlTotalPayNow, timeNum, zx_grandmoney, id);
                    sqlL.Add(sql1);
                }
                string sql_allNeed = string.Join(";", sqlL.ToArray());
                string errMess = "";
                updatecount = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExecuteNonQueryMul(sql_allNeed, out errMess);
                // Returns 1 when no error text comes back and the reported count equals the rows
                // read, else 0. DeleteSpecifiedRecord deletes only when this returns 1.
                if (string.IsNullOrEmpty(errMess))
                {
                    if (updatecount == count)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }
            return result;
        }
        //付款上移
        public int batchUpdatePaymentWithTimes(ContractPayRecord cr)
        {
            int result = 0;
            // This is the payment counterpart of batchUpdateReceptWithTimes. It is called with
            // PAYNOW "0", so the change is minus the removed payment's amount.
            decimal paynow = Convert.ToDecimal(cr.PAYNOW);
            string paynowid = cr.ID.ToString();
            // Filters on id alone, reading every payment row with an id at least the given one,
            // ordered by PAYTIMES.
            string querySql = string.Format(@"SELECT * FROM PROJECTPAYRECORD WHERE id >= {0} order by paytimes asc", paynowid, paynowid);
            DataTable dtSearchResult = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(querySql);
            int count = dtSearchResult.Rows.Count;
            if (count > 0)
            {
                DataRow cdr = dtSearchResult.Rows[0];
                decimal currentDb = Convert.ToDecimal(cdr["PAYNOW"].ToString());
                // Row 0 is taken as the payment being removed, so PAYNOW 100 and a new value of 0
                // give a change of -100.
                decimal chadb = paynow - currentDb;
                string updateSqlTotalPayNow = "update PROJECTPAYRECORD set PAYTIMES = {0}, PAYTOTALEARLIER = {1}, PAYTOTAL = {2} where id = {3}";
                int updatecount = 0;
                List<string> sqlL = new List<string>();
                for (int i = 0; i < count; i++)
                {
                    string sql1 = "";
                    sql1 = updateSqlTotalPayNow;
                    decimal paytotalearlier = Convert.ToDecimal(dtSearchResult.Rows[i]["PAYTOTALEARLIER"].ToString());
                    decimal zx_paytotalearlier = paytotalearlier + chadb;
                    decimal paytotal = Convert.ToDecimal(dtSearchResult.Rows[i]["PAYTOTAL"].ToString());
                    decimal zx_paytotal = paytotal + chadb;
                    string id = dtSearchResult.Rows[i]["ID"].ToString();
                    // Every row, including row 0, has PAYTIMES lowered by one and both
                    // PAYTOTALEARLIER and PAYTOTAL moved by the change. A row with count 3,
                    // earlier total 300 and total 450 becomes 2, 200 and 350.
                    int timeNum = Convert.ToInt32(dtSearchResult.Rows[i]["PAYTIMES"].ToString()) - 1;
                    sql1 = string.Format(updateSqlTotalPayNow, timeNum, zx_paytotalearlier, zx_paytotal, id);
                    sqlL.Add(sql1);
                }
                string sql_allNeed = string.Join(";", sqlL.ToArray());
                string errMess = "";
                updatecount = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExecuteNonQueryMul(sql_allNeed, out errMess);
                // Returns 1 when no error text comes back and every read row is reported updated,
                // else 0. This gates the delete in DeleteSpecifiedRecord.
                if (string.IsNullOrEmpty(errMess))
                {
                    if (updatecount == count)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }
            return result;
        }

        #region 删除指定记录项
        public int DeleteSpecifiedRecord(string type, int BagId, int id)
        {
            // Returns the delete's result. It returns 0 when type is neither "recept" nor "pay",
            // when the shifting step does not report success, or when an exception is thrown
            // before the delete.
            int ret = 0;
            switch (type)
            {
                case "recept":
                    {
                        // String literals are interned, so every lock on "recept" in the process
                        // shares one object, and receipt deletions through this method run one at
                        // a time. Payments lock on a separate literal.
                        lock ("recept")
                        {
                            // Any exception in this block is caught and discarded, so ret stays 0
                            // unless the delete already ran.
                            try
                            {
                                // Only records of the same bag with a larger id count as newer.
                                // Whether any exist decides whether totals and counts must be
                                // shifted before the row goes.
                                string queryNewerRecord = string.Format("select * from PROJECTRECEIPTRECORD where BagId = {0} and id > {1}", BagId, id);
                                DataTable dtSearchResult = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryNewerRecord);

                                string deleteSql = string.Format("delete from PROJECTRECEIPTRECORD where BagId = {0} and id = {1}", BagId, id);

                                int count = dtSearchResult.Rows.Count;
                                int updateResult = 0;
                                int deleteResult = 0;
                                // When newer records exist, totals and counts are first shifted by
                                // calling batchUpdateReceptWithTimes with a zero amount. The row
                                // is deleted only when that call returns 1.
                                if (count > 0)
                                {
                                    RalveNia.DAL.Model.ContractReceiptRecord model = new ContractReceiptRecord();
                                    model.BagId = BagId;
                                    model.ID = id;
                                    model.RECEIVED = "0";
                                    updateResult = batchUpdateReceptWithTimes(model);
                                    if (updateResult == 1)
                                    {
                                        deleteResult = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(deleteSql);
                                        ret = deleteResult;
                                    }
                                }
                                else
                                {
                                    // With no newer record there is nothing to shift, so the row
                                    // is deleted at once.
                                    deleteResult = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(deleteSql);
                                    ret = deleteResult;
                                }
                            }
                            catch (Exception ex)//屏蔽异常 2015年8月22日
                            {
                            }
                        }
                    }
                    break;
                case "pay":
                    {
                        // Runs the same sequence for payments under its own literal lock, shifting
                        // through batchUpdatePaymentWithTimes with PAYNOW "0".
                        lock ("pay")
                        {
                            try
                            {
                                string queryNewerRecord = string.Format("select * from PROJECTPAYRECORD where BagId = {0} and id > {1}", BagId, id);
                                DataTable dtSearchResult = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExcuteDataTable(queryNewerRecord);

                                string deleteSql = string.Format("delete from PROJECTPAYRECORD where BagId = {0} and id = {1}", BagId, id);

                                int count = dtSearchResult.Rows.Count;
                                int updateResult = 0;
                                int deleteResult = 0;
                                if (count > 0)
                                {
                                    RalveNia.DAL.Model.ContractPayRecord model = new ContractPayRecord();
                                    model.BagId = BagId;
                                    model.ID = id;
                                    model.PAYNOW = "0";
                                    updateResult = batchUpdatePaymentWithTimes(model);
                                    if (updateResult == 1)
                                    {
                                        deleteResult = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(deleteSql);
                                        ret = deleteResult;
                                    }
                                }
                                else
                                {
                                    // With no newer payment in the bag, the row is deleted
                                    // directly.
                                    deleteResult = RalveNia.DAL.DBUtility.DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(deleteSql);
                                    ret = deleteResult;
                                }
                            }
                            catch (Exception ex)//屏蔽异常 2015年8月22日
                            {
                            }
                        }

                    }
                    break;
                // An unknown type falls through with ret still 0 and nothing read or written.
                default:
                    break;
            }
            return ret;
        }
        #endregion

        #region 工厂模式设计单个实例
        /// <summary>
        /// Created once, when the class is first initialized, by DataAccess.CreateFundManage.
        /// </summary>
        private static readonly IFundManage dal = RalveNia.DAL.DALFactory.DataAccess.CreateFundManage();
        #endregion
    }
}
