/*
 * Reads and writes repair-material data with SQL text built by string concatenation, passing every
 * text value through a quote-doubling helper before it goes inside a quoted literal. One query
 * loads the material catalogue and nests it in memory as type, then name, then spec, then unit.
 * Other methods page through the materials used on one work order, insert a usage row, and change
 * the quantity of a row by ID. Each public method reports through out parameters: statusCode
 * starts as "0000" and becomes "1008" for failed queries or "1007" for failed writes, and errMsg
 * gets a Chinese prefix.
 */
using CityServer.TELRALIA.Model;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.TELRALIA.DAL
{
    public class MaterialOper
    {
        /// <summary>
        /// Doubles each single quote, so O'Brien becomes O''Brien, and the value cannot end the
        /// surrounding '...' literal in SQL text or in a DataTable.Select filter. Null is returned
        /// as null, which string interpolation then writes as an empty string.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns true only when every comma-separated part, after trimming and removing one pair
        /// of surrounding brackets, is an existing column of the schema table. For example, "[ID],
        /// 数量" passes. "ID desc" or an empty part such as the one in "ID," fails.
        /// </summary>
        private static bool IsColumnList(string sortFields, DataTable schema)
        {
            foreach (string part in sortFields.Split(','))
            {
                string name = part.Trim();
                // The length check above 2 keeps "[]" from being stripped to an empty name.
                if (name.Length > 2 && name.StartsWith("[") && name.EndsWith("]"))
                {
                    name = name.Substring(1, name.Length - 2);
                }
                if (name.Length == 0 || !schema.Columns.Contains(name))
                {
                    return false;
                }
            }
            return true;
        }

        public List<MaterialItem> GetAllMaterialInfo(out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<MaterialItem> result = new List<MaterialItem>();
            // Rows whose deletion flag is null count as not deleted, the same as 0.
            string sqlStr = $"select 材料类型,材料名称,材料规格,单位 from 维修_材料库 where 是否删除 is null or 是否删除 = 0";
            DataTable dataTable = DataBaseHelper.ExecuteDataTable(sqlStr, out errMsg);
            // On failure the empty list is returned with code 1008, and the library's own message
            // is replaced.
            if (!string.IsNullOrWhiteSpace(errMsg) || dataTable == null)
            {
                statusCode = "1008";
                errMsg = $"维修材料库查询错误！";
                return result;
            }
            //先遍历材料类型
            List<string> matTypeList = dataTable.AsEnumerable().Select(r => r.Field<string>("材料类型")).Distinct().ToList();
            foreach (var mt in matTypeList)
            {
                MaterialItem item = new MaterialItem();
                // Each distinct type becomes a root node. Types keep the order in which they first
                // appear in the rows.
                item.name = DBTool.ToString(mt);
                item.subItems = new List<MaterialItem>();
                //获取每种类型下面的所有材料名称
                DataRow[] drs = dataTable.Select($"材料类型 = '{EscapeQuotes(mt)}'");
                foreach (DataRow dr in drs)
                {
                    string matName = DBTool.ToString(dr["材料名称"]);
                    // FindIndex returns -1 for a name not yet added, so repeated names under one
                    // type give a single child node.
                    if (item.subItems.FindIndex(l => l.name == matName) < 0)
                    {
                        MaterialItem nameItem = new MaterialItem();
                        nameItem.name = DBTool.ToString(matName);
                        nameItem.subItems = new List<MaterialItem>();
                        //获取所有类型下指定名称的所有规格
                        var matRows = dataTable.Select($"材料类型 = '{EscapeQuotes(mt)}' and 材料名称 = '{EscapeQuotes(matName)}'");
                        foreach (DataRow matRow in matRows)
                        {
                            string matSpec = DBTool.ToString(matRow["材料规格"]);
                            // Specs are de-duplicated per name in the same way, keeping first-seen
                            // order.
                            if (nameItem.subItems.FindIndex(l => l.name == matSpec) < 0)
                            {
                                MaterialItem specItem = new MaterialItem();
                                specItem.name = DBTool.ToString(matSpec);
                                specItem.subItems = new List<MaterialItem>();
                                //获取所有类型下指定名称的指定规格的所有单位
                                var matSpecRows = dataTable.Select($"材料类型 = '{EscapeQuotes(mt)}' and 材料名称 = '{EscapeQuotes(matName)}' and 材料规格 = '{EscapeQuotes(matSpec)}'");
                                foreach (DataRow matSpecRow in matSpecRows)
                                {
                                    string matUnit = DBTool.ToString(matSpecRow["单位"]);
                                    // Units are the leaf level. Their subItems list is empty, not
                                    // null, so every node has a list.
                                    if (specItem.subItems.FindIndex(l => l.name == matUnit) < 0)
                                    {
                                        MaterialItem unitItem = new MaterialItem();
                                        unitItem.name = DBTool.ToString(matUnit);
                                        unitItem.subItems = new List<MaterialItem>();
                                        specItem.subItems.Add(unitItem);
                                    }
                                }
                                nameItem.subItems.Add(specItem);
                            }
                        }
                        item.subItems.Add(nameItem);
                    }

                }
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// 按工单编号查询材料使用数据
        /// </summary>
        /// <param name="sortFields">排序字段</param>       
        /// <param name="direction">排序方向</param>
        /// <param name="caseNo">案件编号</param>
        /// <param name="nPageSize">每页数据量</param>
        /// <param name="nPageIndex">当前页</param>
        /// <param name="nTotalNum">总记录数</param>
        /// <param name="statusCode">返回错误码</param>
        /// <param name="errMsg">错误信息</param>      
        /// <returns>材料使用数据</returns>
        public List<MaterialInfo> GetMaterialInfoList(string sortFields, string direction, string caseNo, int nPageSize, int nPageIndex, out int nTotalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            nTotalNum = 0;
            List<MaterialInfo> result = new List<MaterialInfo>();//返回结果
            //构建查询语句
            string sqlStr = "select * from 维修_工单材料使用表 where (是否删除=0 or 是否删除 is null) and 工单编号='" + EscapeQuotes(caseNo) + "'";
            // The total always covers every matching row, whether or not paging is applied.
            nTotalNum = DataBaseHelper.GetRecordCount(sqlStr, out errMsg);
            // Paging is applied only when page size and page index are both positive and sort
            // fields are given. Otherwise every matching row is returned.
            if (nPageSize > 0 && nPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Appending "and 1=0" returns no rows but still gives the column set. IsColumnList
                // uses it to check the caller's sortFields before they go unescaped into the paged
                // SQL.
                DataTable dtSchema = DataBaseHelper.ExecuteDataTable(sqlStr + " and 1=0", out errMsg);
                if (dtSchema == null || errMsg != "" || !IsColumnList(sortFields, dtSchema))
                {
                    errMsg = "工单维修列表查询失败！" + errMsg;
                    statusCode = "1008";
                    return result;
                }
                int nStart = (nPageSize * (nPageIndex - 1)) + 1;//在当前排序规则下的开始索引，第一个值的索引值为1
                // With page size 10 and page index 3, nStart is 21 and nEnd is 31.
                int nEnd = (nPageSize * nPageIndex) + 1;
                // Only the exact lowercase string "desc" passes true. Any other value, including
                // "DESC", passes false.
                sqlStr = DataBaseHelper.GetPagedQuerySql2(sqlStr, sortFields, nStart, nEnd, direction == "desc");
            }
            DataTable dtResult = DataBaseHelper.ExecuteDataTable(sqlStr, out errMsg);
            // errMsg from the count call is overwritten here, so a count failure alone does not
            // fail the method.
            if (dtResult == null || errMsg != "")
            {
                errMsg = "工单维修列表查询失败！" + errMsg;
                statusCode = "1008";
                return result;
            }

            foreach (DataRow dr in dtResult.Rows)
            {
                MaterialInfo materialInfo = new MaterialInfo();
                materialInfo.id = DBTool.ToInt(dr["ID"]);
                materialInfo.caseNo = DBTool.ToString(dr["工单编号"]);
                // The quantity is read and kept as text, not as a number.
                materialInfo.materialNub = DBTool.ToString(dr["数量"]);
                materialInfo.materialType = DBTool.ToString(dr["材料类型"]);
                materialInfo.materialName = DBTool.ToString(dr["材料名称"]);
                materialInfo.materialSpec = DBTool.ToString(dr["材料规格"]);
                materialInfo.materialUnit = DBTool.ToString(dr["单位"]);

                result.Add(materialInfo);
            }

            return result;
        }


        public void SaveMaterialInfo(MaterialInfo param, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // DateTime.Now is written with the current culture's default format inside a quoted
            // literal. The database's date parsing must accept that format.
            string sql = $@"insert into 维修_工单材料使用表(工单编号,数量,操作人,操作时间,材料类型,材料名称,材料规格,单位) 
                            values('{EscapeQuotes(param.caseNo)}','{EscapeQuotes(param.materialNub)}','{EscapeQuotes(param.user)}','{DateTime.Now}','{EscapeQuotes(param.materialType)}','{EscapeQuotes(param.materialName)}',
                            '{EscapeQuotes(param.materialSpec)}','{EscapeQuotes(param.materialUnit)}')";
            int iRes = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            // A negative affected-row count or any non-empty error message counts as failure. Zero
            // affected rows does not.
            if (iRes < 0 || errMsg != "")
            {
                statusCode = "1007";
                errMsg = "材料信息添加失败！" + errMsg;
            }
        }

        public void updateMateiralNum(string id,string num, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int nId;
            // A non-numeric ID returns code 1007 before any SQL runs. Because the ID is parsed to
            // an integer first, it can be placed in the SQL without quotes.
            if (!int.TryParse(id, out nId))
            {
                statusCode = "1007";
                errMsg = "修改信息添加失败！";
                return;
            }
            // The new quantity is stored as a quoted, escaped text value, the same way the insert
            // stores it.
            string sql = $@"update 维修_工单材料使用表 set 数量 = '{EscapeQuotes(num)}' where ID = {nId}";
            int iRes = DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
            if (iRes < 0 || errMsg != "")
            {
                statusCode = "1007";
                errMsg = "修改信息添加失败！" + errMsg;
            }
        }
    }
}
