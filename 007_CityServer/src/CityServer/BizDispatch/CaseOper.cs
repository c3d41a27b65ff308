/*
 * Runs a filtered, optionally paged query against a caller-named table on the "patrol" connection
 * and returns chosen columns as rows of strings. GetCaseInfo builds one SQL string step by step:
 * the deletion filter, a LIKE search over listed columns, an optional caller condition
 * (RSA-decrypted first when encryption is "1"), and a coordinate box check. It then counts the
 * matching rows, pages the query and reads the selected columns. Table, search and coordinate
 * column names must pass IsSafeIdentifier, or the method returns null with status "Ex1001".
 */
using System;
using Newtonsoft.Json;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;
using System.Text.RegularExpressions;

namespace CityServer.BizDispatch
{
    public class CaseOper
    {
        /// <summary>
        /// Returns null on a failed name check, an empty list with status "1001" on a query error,
        /// and otherwise one list per row holding the retrunFields values in the order they were
        /// given. sum is the match count before paging.
        /// </summary>
        internal List<List<string>> GetCaseInfo(string tableName, string retrunFields, string pageSize, string pageIndex, string area, string xyField, string fields, string fieldValue, string customSql, string encryption, out string errMsg, out string statusCode, out int sum)
        {
            statusCode = "0000"; ;
            errMsg = "";
            sum = 0;
            string connString = ConnectionStringManager.GetConnString("patrol");
            List<List<string>> taskInfoList = new List<List<string>>();

            #region 数据查询

            //用于过滤已经被逻辑删除的工程
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(retrunFields))
            {
                statusCode = "Ex1001";
                errMsg = "表名和返回字段名不能为空";
                return null;
            }
            // The table name goes into the SQL text as it stands, so it must be made only of word
            // characters and dots.
            if (!IsSafeIdentifier(tableName))
            {
                statusCode = "Ex1001";
                errMsg = "表名不合法";
                return null;
            }
            string selectSql = $@"select * from {tableName} 
                                where (是否删除 = 0 or 是否删除 is null)";
            if (!string.IsNullOrEmpty(fields) && !string.IsNullOrEmpty(fieldValue))
            {
                // Quotes are doubled so the search text stays inside its LIKE literal; "a'b"
                // becomes '%a''b%'.
                string safeValue = fieldValue.Replace("'", "''");
                if (!fields.Split(',').All(IsSafeIdentifier))
                {
                    statusCode = "Ex1001";
                    errMsg = "查询字段名不合法";
                    return null;
                }
                // With "A,B" the clause becomes "and ( A like '%v%'  or B like '%v%' )", so a row
                // matches when any listed column contains the value.
                if (fields.Contains(','))
                {
                    selectSql += "and ( ";
                    for (int i = 0; i < fields.Split(',').Length; i++)
                    {
                        selectSql = selectSql + (fields.Split(',')[i] + " like '%" + safeValue + "%' ");
                        if (i < (fields.Split(',').Length - 1))
                        {
                            selectSql += " or ";
                        }
                    }
                    selectSql += ")";
                }
                else
                {
                    selectSql = selectSql + " and " + fields + " like '%" + safeValue + "%'";
                }
            }
            if (!string.IsNullOrEmpty(customSql))
            {
                if (!string.IsNullOrWhiteSpace(encryption))
                {
                    if (encryption == "1")
                    {
                        // Any other encryption value uses customSql as plain text, and it is added
                        // as its own parenthesised AND term.
                        customSql = RSADecrypt(customSql);
                    }
                }
                selectSql = selectSql + " and (" + customSql + ")";
            }
            //判断是否进行区域过滤
            if (!string.IsNullOrEmpty(area))
            {
                xyField = string.IsNullOrEmpty(xyField) ? "坐标位置" : xyField;
                if (!IsSafeIdentifier(xyField))
                {
                    statusCode = "Ex1001";
                    errMsg = "坐标字段名不合法";
                    return null;
                }
                selectSql = selectSql + " and " + xyField + " is not null and " + xyField + " <> ''";
                string[] areaArray = area.Split(',');
                double minLongitude = Convert.ToDouble(areaArray[0]);
                double minLatitude = Convert.ToDouble(areaArray[1]);
                double maxLongitude = Convert.ToDouble(areaArray[2]);
                double maxLatitude = Convert.ToDouble(areaArray[3]);
                // The coordinate column holds "x,y" text. For "120.5,30.2", charindex gives 6, so
                // substring(...,0,6) yields "120.5" and the part after the comma yields "30.2". A
                // part that is not numeric is read as 0. Both parts must then fall inside the box.
                selectSql = string.Format(@"select * from ({0})T Where 
                            case isnumeric(substring({1},0,charindex(',', {2}))) when 1 then cast( substring({3},0,charindex(',', {4})) as decimal(20,9)) else 0 end >= {5}
                            and case isnumeric(substring({6},0,charindex(',', {7}))) when 1 then cast( substring({8},0,charindex(',', {9})) as decimal(20,9)) else 0 end <= {10}
                            and case isnumeric(substring({11}, charindex(',',{12}) + 1 ,len({13}) - charindex(',', {14}))) when 1 then cast( substring({15}, charindex(',',{16}) + 1 ,len({17}) - charindex(',', {18})) as decimal(20,9)) else 0 end >= {19}
                            and case isnumeric(substring({20}, charindex(',',{21}) + 1 ,len({22}) - charindex(',', {23}))) when 1 then cast( substring({24}, charindex(',',{25}) + 1 ,len({26}) - charindex(',', {27})) as decimal(20,9)) else 0 end <= {28}", selectSql, xyField, xyField, xyField, xyField, minLongitude, xyField, xyField, xyField, xyField, maxLongitude, xyField, xyField, xyField, xyField, xyField, xyField, xyField, xyField, minLatitude, xyField, xyField, xyField, xyField, xyField, xyField, xyField, xyField, maxLatitude);

            }
            if (!string.IsNullOrEmpty(connString))
            {
                // The count runs before paging is applied, so sum covers every match and not just
                // one page.
                sum = DataBaseHelper.GetRecordCount(selectSql, connString, out errMsg);
            }
            else
            {
                sum = DataBaseHelper.GetRecordCount(selectSql, out errMsg);
            }
            int pageSizeInt = Convert.ToInt32(pageSize);
            int pageIndexInt = Convert.ToInt32(pageIndex);
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                // With pageSize 10 and pageIndex 2, pageStart is 11 and pageEnd is 21. If either
                // value is zero or less, paging is skipped and every row is returned.
                int pageStart = pageSizeInt * (pageIndexInt - 1) + 1;
                int pageEnd = pageSizeInt * (pageIndexInt) + 1;
                selectSql = DataBaseHelper.GetPagedQuerySql2(selectSql, "ID", pageStart, pageEnd, true);
            }
            DataTable pipeDataTable = string.IsNullOrEmpty(connString) ? DataBaseHelper.ExecuteDataTable(selectSql, out errMsg) : DataBaseHelper.ExecuteDataTable(selectSql, connString, out errMsg);
            if (pipeDataTable == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = errMsg + errMsg;
                return taskInfoList;
            }
            string[] returnArray = retrunFields.Split(',');
            foreach (DataRow drRow in pipeDataTable.Rows)
            {
                string singleData = "";
                List<string> singleDataList = new List<string>();
                //返回对应的字段
                for (int i = 0; i < returnArray.Length; i++)
                {
                    // The DataRow indexer throws if a requested return field is not a column of
                    // the result.
                    singleData = DBTool.ToString(drRow[returnArray[i] ?? ""]);
                    singleDataList.Add(singleData);
                }
                taskInfoList.Add(singleDataList);
            }

            #endregion
            return taskInfoList;
        }
        /// <summary>
        /// Accepts only letters, digits, underscores and dots, so bracketed or quoted names are
        /// rejected.
        /// </summary>
        private static bool IsSafeIdentifier(string name)
        {
            return !string.IsNullOrEmpty(name) && Regex.IsMatch(name, @"^[\w.]+$");
        }
        public string RSADecrypt(string text)
        {
            // The decryption key is the SHA_EncryptHash of the client IP, or of "unknownip" when
            // none is found. The sender must derive its key from the same address the server sees.
            string sys = Utils.GetClientIP();
            if (string.IsNullOrEmpty(sys))
            {
                sys = "unknownip";
            }
            string sykey = EncryptHelper.SHA_EncryptHash(sys);
            return EncryptHelper.RSADecrypt(text, sykey);
        }
    }
}
