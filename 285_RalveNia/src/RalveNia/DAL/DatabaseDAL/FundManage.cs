/*
 * Serves the fund screens: project bags, their contracts, and each contract's payment and receipt
 * records, all built as SQL strings against the business database. Text values go through
 * SqlValue, and sort columns and direction are filtered through SqlSortFields and SqlDirection
 * before being placed in ORDER BY. Paged queries number rows with ROW_NUMBER and keep pageSize
 * rows after pageSize*(pageIndex-1). Each list method has a count partner that runs the same
 * filter without paging and returns the number of rows fetched, so the two must share one filter
 * to keep page totals consistent.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RalveNia.DAL.DBUtility;
using RalveNia.DAL.IDAL;
using System.Data;
using RalveNia.DAL.Model;
using System;


namespace RalveNia.DAL.DatabaseDAL
{
    public class FundManage : IFundManage
    {
        private static readonly IFundManage dal = DALFactory.DataAccess.CreateFundManage();

        //转义SQL字符串值
        private static string SqlValue(object value)
        {
            // Null becomes an empty string and apostrophes are doubled, so for example null in a
            // LIKE filter becomes '%%'.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
        //校验排序字段
        private static string SqlSortFields(string sortFields, string defaultField)
        {
            // Only letters, digits, underscore, comma, dot and whitespace pass, so "ID desc" or
            // "ITEMNAME,ID" is kept, while anything with another character, or an empty value,
            // falls back to defaultField.
            if (string.IsNullOrEmpty(sortFields) || !Regex.IsMatch(sortFields, @"^[A-Za-z0-9_,.\s]+$"))
                return defaultField;
            return sortFields;
        }
        //校验排序方向
        private static string SqlDirection(string direction)
        {
            // Only asc or desc in any case survives, trimmed, so " DESC " becomes "DESC"; null or
            // any other word becomes "", which leaves SQL's default ascending order.
            if (direction == null)
                return "";
            string trimmed = direction.Trim();
            if (string.Equals(trimmed, "asc", StringComparison.OrdinalIgnoreCase) || string.Equals(trimmed, "desc", StringComparison.OrdinalIgnoreCase))
                return trimmed;
            return "";
        }

        //查询工程包
        public List<ProjectBagBaseInfo> GetProjectBags(string prjBagName,int pageSize,int pageIndex, string sortFields,string direction)
        {
            //拼分页SQL
            string sqlstr = "select top {0} * from (select ROW_NUMBER() over(order by {3} {4}) as rows,* from PROJECTBAGBASCINFO where ITEMNAME like '%{2}%') p where p.rows > {1} order by p.rows";
            // With pageSize 10 and pageIndex 3 the offset is 20, so top 10 returns rows 21 to 30;
            // pageIndex 1 gives offset 0.
            sqlstr = string.Format(sqlstr, pageSize, pageSize * (pageIndex - 1), SqlValue(prjBagName), SqlSortFields(sortFields, "ID"), SqlDirection(direction));
            //执行SQL
            DataTable records = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            List<ProjectBagBaseInfo> lstRecords = new List<ProjectBagBaseInfo>();
            foreach (DataRow row in records.Rows)
            {
                ProjectBagBaseInfo record = new ProjectBagBaseInfo();
                record.ID = Convert.ToInt32(row["ID"]);
                record.ITEMNAME = row["ITEMNAME"].ToString();
                record.SUBPROJECT = row["SUBPROJECT"].ToString();
                record.ITEMDETAIL = row["ITEMDETAIL"].ToString();
                record.APPROVALNUM = row["APPROVALNUM"].ToString();
                // float.Parse uses the current culture, and an empty or NULL budget makes it
                // throw.
                record.PROJECTBUDGET = float.Parse(row["PROJECTBUDGET"].ToString());
                record.ITEMTYPE = row["ITEMTYPE"].ToString();
                lstRecords.Add(record);
            }
            return lstRecords;
        }
        //查询工程包 总数
        public int GetPrjBagsCount(string prjBagName)
        {
            int count;
            //拼SQL
            string sqlstr = "select * from PROJECTBAGBASCINFO where ITEMNAME like '%{0}%'";
            // The count comes from fetching every matching row and taking Rows.Count, with no
            // paging.
            sqlstr = string.Format(sqlstr, SqlValue(prjBagName));
            //执行SQL
            DataTable records = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            count = records.Rows.Count;
            return count;
        }
        //根据工程包ID获取合同信息
        public List<ContractInfo> GetContractsById(string id)
        {
            //拼SQL
            string sqlstr = "select * from (select ROW_NUMBER() over(order by ID) as rows,* from (select * from CONTRACTBASCINFO c,SYSDATADICTIONARY s where s.nodeid = c.CONTRACTFUNDTYPE) d) p where p.ITEMID = '{0}' order by id";
            // Contracts are joined to the data dictionary on CONTRACTFUNDTYPE, so a contract
            // without a matching dictionary node is left out; all matches are returned, ordered by
            // ID, with no paging.
            sqlstr = string.Format(sqlstr, SqlValue(id));
            //执行SQL
            DataTable records = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            List<ContractInfo> lstRecords = new List<ContractInfo>();
            foreach (DataRow row in records.Rows)
            {
                ContractInfo record = new ContractInfo();
                record.ID = Convert.ToInt32(row["ID"]);
                record.CONTRACTNAME = row["CONTRACTNAME"].ToString();
                record.CONTRACTNUM = row["CONTRACTNUM"].ToString();
                record.CONTRACTTYPE = row["CONTRACTTYPE"].ToString();
                record.CONSUNIT = row["CONSUNIT"].ToString();
                record.CONTRACTPRICE = float.Parse(row["CONTRACTPRICE"].ToString());
                record.SIGNTIME = row["SIGNTIME"].ToString();
                record.REMARK = row["REMARK"].ToString();
                // The fund type is read from the dictionary's NODEVALUE column, not from the
                // contract's own code.
                record.CONTRACTFUNDTYPE = row["NODEVALUE"].ToString();
                lstRecords.Add(record);
            }
            return lstRecords;
        }
        //插入收款记录
        public int InsertReceipt(ContractReceiptRecord cr)
        {
            // All eleven values, numbers included, are written as quoted string literals in the
            // order of the column list.
            string sql = string.Format("insert into PROJECTRECEIPTRECORD (CONTRACTNAME,CONTRACTNUM,FINSOURCE,RECEIVED,PAYAPPOINT,RECEIVEDDATE,RECEIVEDTIMES,GRANDMONEY,RECORDID,RECORDNAME,RECORDTIME) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}')", SqlValue(cr.CONTRACTNAME), SqlValue(cr.CONTRACTNUM), SqlValue(cr.FINSOURCE), SqlValue(cr.RECEIVED),SqlValue(cr.PAYAPPOINT),SqlValue(cr.RECEIVEDDATE),SqlValue(cr.RECEIVEDTIMES),SqlValue(cr.GRANDMONEY),SqlValue(cr.RECORDID),SqlValue(cr.RECORDNAME),SqlValue(cr.RECORDTIME));
            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
            return result;
        }
        //插入付款记录
        public int InsertPayment(ContractPayRecord cr)
        {
            // Same pattern as InsertReceipt: eleven quoted values whose order must match the
            // column list.
            string sql = string.Format("insert into PROJECTPAYRECORD (CONTRACTNAME,CONTRACTNUM,PAYTIMES,PAYNOW,PAYTOTALEARLIER,PAYTOTAL,FINALCOST,KEEPCOST,RECORDID,RECORDNAME,RECORDTIME) values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}')", SqlValue(cr.CONTRACTNAME), SqlValue(cr.CONTRACTNUM), SqlValue(cr.PAYTIMES), SqlValue(cr.PAYNOW), SqlValue(cr.PAYTOTALEARLIER),SqlValue(cr.PAYTOTAL),SqlValue(cr.FINALCOST),SqlValue(cr.KEEPCOST),SqlValue(cr.RECORDID),SqlValue(cr.RECORDNAME),SqlValue(cr.RECORDTIME));
            int result = DatabaseHelper.BusinessDBInstance.ExecuteNonQuery(sql);
            return result;
        }
        //yearOrDate SQL语句
        public string YearOrDate(string year, string month, string date)
        {
            // Returns a fragment with {2}/{3} placeholders for a later string.Format; a missing
            // date gives a year and month filter, otherwise an exact RECORDTIME match.
            if (string.IsNullOrEmpty(date))
                return "and year(RECORDTIME) = {2} and month(RECORDTIME) = {3}";
            else
                return "and RECORDTIME = '{2}'";
        }
        //根据合同编号查询付款记录
        public List<ContractPayRecord> GetPayments(string contractnum,int pageSize, int pageIndex, string sortFields, string direction)
        {
            //拼分页SQL
            string sqlstr = "select top {0} * from (select ROW_NUMBER() over(order by ID desc) as rows,* from PROJECTPAYRECORD where CONTRACTNUM = '{2}') p where p.rows > {1} and p.rows <= {0} + {1}  order by {3} {4}";
            // Rows are numbered by ID descending before paging, so sortFields and direction only
            // reorder the rows inside the chosen page, not which rows it holds.
            sqlstr = string.Format(sqlstr, pageSize, pageSize * (pageIndex - 1), SqlValue(contractnum), SqlSortFields(sortFields, "ID"), SqlDirection(direction));
            //执行SQL
            DataTable records = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            List<ContractPayRecord> lstRecords = new List<ContractPayRecord>();
            foreach (DataRow row in records.Rows)
            {
                // Mapper.ToEnity maps each column onto ContractPayRecord, so every column of the
                // table is carried over.
                lstRecords.Add((ContractPayRecord)Mapper.ToEnity(row, typeof(ContractPayRecord)));
            }
            return lstRecords;
        }
        //合同付款记录 总数
        public int GetQueryPaysCount(string contractnum)
        {
            int count;
            //拼SQL
            string sqlstr = "select * from PROJECTPAYRECORD where CONTRACTNUM = '{0}'";
            // Counts with the same CONTRACTNUM filter as GetPayments so paging totals match.
            sqlstr = string.Format(sqlstr, SqlValue(contractnum));
            //执行SQL
            DataTable records = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            count = records.Rows.Count;
            return count;
        }
        //根据合同编号查询收款记录
        public List<ContractReceiptRecord> GetRecipts(string contractnum, int pageSize, int pageIndex, string sortFields, string direction)
        {
            //拼分页SQL
            string sqlstr = "select top {0} * from (select ROW_NUMBER() over(order by ID desc) as rows,* from PROJECTRECEIPTRECORD where CONTRACTNUM = '{2}') p where p.rows > {1} and p.rows <= {0} + {1}  order by {3} {4}";
            // Same paging as GetPayments on PROJECTRECEIPTRECORD: rows numbered by ID descending,
            // page picked by offset, then sorted within the page.
            sqlstr = string.Format(sqlstr, pageSize, pageSize * (pageIndex - 1), SqlValue(contractnum), SqlSortFields(sortFields, "ID"), SqlDirection(direction));
            //执行SQL
            DataTable records = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            List<ContractReceiptRecord> lstRecords = new List<ContractReceiptRecord>();
            foreach (DataRow row in records.Rows)
            {
                lstRecords.Add((ContractReceiptRecord)Mapper.ToEnity(row, typeof(ContractReceiptRecord)));
            }
            return lstRecords;
        }
        //合同收款记录 总数
        public int GetQueryReceptsCount(string contractnum)
        {
            int count;
            //拼SQL
            string sqlstr = "select * from PROJECTRECEIPTRECORD where CONTRACTNUM = '{0}'";
            sqlstr = string.Format(sqlstr, SqlValue(contractnum));
            //执行SQL
            DataTable records = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            count = records.Rows.Count;
            return count;
        }
        //查找工程包
        public List<ProjectBagBaseInfo> GetAllBags(string bag, int pageSize, int pageIndex, string sortFields, string direction)
        {
            //拼分页SQL
            string sqlstr = "select top {0} * from (select ROW_NUMBER() over(order by oid) as rows,OID,ITEMNAME,SUBPROJECT,ITEMDETAIL,APPROVALNUM,PROJECTBUDGET,ITEMTYPE,s.PROJECTNUM,PROJECTNAME from (select o.ID AS oid,g.PROJECTNUM,o.ITEMNAME,o.SUBPROJECT,o.ITEMDETAIL,o.APPROVALNUM,o.PROJECTBUDGET,o.ITEMTYPE from PROJECTBAGBASCINFO o,PROJECTRELATEBAG g where g.ITEMNAME = o.ID) s ,PROJECTBASEINFO p where s.projectnum = p.projectnum and s.ITEMNAME like '%{2}%') m where m.rows > {1} and m.rows <= {0} + {1} order by {3} {4}";
            // Bags are linked to projects through PROJECTRELATEBAG, whose ITEMNAME holds the bag
            // ID, and then to PROJECTBASEINFO by project number; a bag related to two projects
            // appears twice, and the default sort is OID.
            sqlstr = string.Format(sqlstr, pageSize, pageSize * (pageIndex - 1), SqlValue(bag), SqlSortFields(sortFields, "OID"), SqlDirection(direction));
            //执行SQL
            DataTable records = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            List<ProjectBagBaseInfo> lstRecords = new List<ProjectBagBaseInfo>();
            foreach (DataRow row in records.Rows)
            {
                ProjectBagBaseInfo record = new ProjectBagBaseInfo();
                // Only the columns shown on this list are set; ID and SUBPROJECT stay unset here.
                record.OID = Convert.ToInt32(row["OID"]);
                record.ITEMNAME = row["ITEMNAME"].ToString();
                record.ITEMTYPE = row["ITEMTYPE"].ToString();
                record.APPROVALNUM = row["APPROVALNUM"].ToString();
                record.PROJECTBUDGET = float.Parse(row["PROJECTBUDGET"].ToString());
                record.PROJECTNUM = row["PROJECTNUM"].ToString();
                record.PROJECTNAME = row["PROJECTNAME"].ToString();
                lstRecords.Add(record);
            }
            return lstRecords;
        }
        //查询工程包 总数 
        public int GetQueryBagsCount(string bag)
        {
            // Repeats GetAllBags' joins and name filter without paging, so the count includes one
            // row per bag and project link.
            string sqlstr = "select * from (select ROW_NUMBER() over(order by oid) as rows,OID,ITEMNAME,SUBPROJECT,ITEMDETAIL,APPROVALNUM,PROJECTBUDGET,ITEMTYPE,s.PROJECTNUM,PROJECTNAME from (select o.ID AS oid,g.PROJECTNUM,o.ITEMNAME,SUBPROJECT,ITEMDETAIL,APPROVALNUM,PROJECTBUDGET,ITEMTYPE from PROJECTBAGBASCINFO o,PROJECTRELATEBAG g where g.ITEMNAME = o.ID) s ,PROJECTBASEINFO p where s.projectnum = p.projectnum) m where ITEMNAME like '%{0}%'";
            sqlstr = string.Format(sqlstr, SqlValue(bag));
            //执行SQL
            DataTable records = DatabaseHelper.BusinessDBInstance.ExcuteDataTable(sqlstr);
            int count = records.Rows.Count;
            return count;
        }
    }
}
