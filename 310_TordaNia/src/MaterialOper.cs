/*
 * Reads and writes material rows in 工单材料使用表 for the repair and partial-renovation (局部改造) workflows
 * by building SQL text and running it through DatabaseHelper.Instance. Most public methods report
 * through out parameters: statusCode stays "0000" on success and changes to a code such as "1001",
 * "1004" or "1006" on failure, with errMsg carrying the detail. Materials enter through
 * PostMaterials or PostGetOrBackMaterials, which insert rows without setting 使用情况.
 * FetchProcessingMaterial lists such unset rows, ConfirmMaterials stamps a state on them, and
 * closeMaterialsList closes the 领料 workflow before confirming its materials as 已领料, which
 * FetchReceivedMaterial then offers for return. The statistics paths, FetchUsedMaterialsWithPaging
 * and ExportUsedMaterialsInfo, share one join template and the filter clauses from
 * GetQueryMaterialCondition, while SqlText, SqlNumber and IsSafeSortFields shape every value
 * before it is concatenated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Data;
using Robot;
using CitySupport;
using CityServer.LogManager;
using System.Web.Configuration;
using CityWorkFlow;
using TelnoDex;
using MelveTec.WorkFlowDotNet;
using CityServer.Lawer;

namespace TordaNia
{
    /// <summary>
    /// Holds no fields, so each call builds its own SQL and keeps no state between calls.
    /// </summary>
    public class MaterialOper
    {
        /// <summary>
        /// 暗漏维修获取处理中的材料信息
        /// </summary>
        /// <param name="caseNo">暗漏维修流程的工单编号</param>
        /// <returns></returns>
        public List<MaterialInfo> FetchProcessingMaterial(string caseNo,string flowName, string user, out string statusCode, out string errMsg)
        {
            // Returns null when the query fails, an empty list when nothing matches, and otherwise
            // one MaterialInfo per row whose 使用情况 is still unset.
            statusCode = "0000";
            errMsg = "";
            List<MaterialInfo> lstResult = new List<MaterialInfo>();
            // Material rows are filed under the 工单编号 of 局部改造领料工单表 records, so the subquery maps
            // the renovation case number passed in to those request numbers; a row counts as still
            // in process while 使用情况 is null or has length zero.
            string sql = "select m.* from 工单材料使用表 m where (len(m.使用情况)<=0 or m.使用情况 is null) and m.工单编号 in (select 工单编号 from 局部改造领料工单表 where 局改工单编号='" + SqlText(caseNo) + "')";

            if (!string.IsNullOrEmpty(user))
            {
                // An empty or null user skips this filter and returns the materials of every
                // adder.
                sql += " and 添加人员='" + SqlText(user) + "'";
            }
         

            // ExecuteDataTable reports failure through errMsg, so both a null table and a
            // non-empty message are treated as failure below.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            //如果执行SQL语句失败,返回错误代码及信息
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return null;
            }

            if (dt.Rows.Count != 0)
            {
                foreach (DataRow dataRow in dt.Rows)
                {
                    //处理中材料状态都没更改，仍然为null
                    MaterialInfo mInfo = new MaterialInfo();
                    // ID, price, quantity and total go through DBTool converters, while text
                    // columns use Convert.ToString, which turns a DBNull cell into an empty
                    // string.
                    mInfo.ID = DBTool.ToString(dataRow["ID"]);
                    mInfo.MType = Convert.ToString(dataRow["材料类型"]);
                    mInfo.No = Convert.ToString(dataRow["材料编号"]);
                    mInfo.Name = Convert.ToString(dataRow["材料名称"]);
                    mInfo.Texture = Convert.ToString(dataRow["材质"]);
                    mInfo.Specifications = Convert.ToString(dataRow["规格"]);
                    mInfo.Unit = Convert.ToString(dataRow["单位"]);                  
                    mInfo.Price = DBTool.ToDouble(dataRow["价格"]);
                    mInfo.Firm = Convert.ToString(dataRow["厂商"]);
                    mInfo.Num = DBTool.ToDouble(dataRow["数量"]);
                    mInfo.SupplyMode = Convert.ToString(dataRow["供货方式"]);
                    mInfo.AddMan = Convert.ToString(dataRow["添加人员"]);
                    mInfo.AddTime = Convert.ToString(dataRow["添加时间"]);
                    mInfo.TotalPrice = DBTool.ToDouble(dataRow["总价"]);
                    lstResult.Add(mInfo);
                }
            }

            // Callers can tell "no rows" from "query failed" because the first gives an empty list
            // and the second gives null.
            return lstResult;
        }

        /// <summary>
        /// 获取待退还材料信息         
        /// </summary>
        /// <param name="caseNo"></param>
        /// <returns></returns>
        public List<MaterialInfo> FetchReceivedMaterial(string caseNo, string flowName, out string statusCode, out string errMsg)
        {
            // Lists materials already marked 已领料 that belong to completed 领料 requests, so they can
            // be offered for return in the 退料 flow.
            statusCode = "0000";
            errMsg = "";
            List<MaterialInfo> lstResult = new List<MaterialInfo>();
            //用于关联的领料单的工单编号
            string sql = "";
            // Only the 退料 flow has return candidates; any other flow name gets an empty list at
            // once, without touching the database.
            if (flowName.Equals("局部改造退料流程"))
            {
                //退料流程关联时获取判断其依赖的领料子流程是否已经回审,退料审的材料的工单编号未经过确认
                sql = "select 工单编号 from 局部改造领料工单表 where 局改工单编号='" + SqlText(caseNo) + "' and 更新状态='局部改造领料流程已完成'";
            }
            else
            {
                return lstResult;
            }
            //获取领料确认单的工单编号以获得没待退还的材料信息
            //必须是已领料的，否则不能退料
            sql = "select m.* from 工单材料使用表 m where m.使用情况='已领料' and m.工单编号 in (" + sql + ")";
            


            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            //如果执行SQL语句失败,返回错误代码及信息
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return null;
            }

            if (dt.Rows.Count != 0)
            {
                foreach (DataRow dataRow in dt.Rows)
                {
                    MaterialInfo mInfo = new MaterialInfo();
                    mInfo.ID = DBTool.ToString(dataRow["ID"]);
                    mInfo.MType = Convert.ToString(dataRow["材料类型"]);
                    mInfo.No = Convert.ToString(dataRow["材料编号"]);
                    mInfo.Name = Convert.ToString(dataRow["材料名称"]);
                    mInfo.Texture = Convert.ToString(dataRow["材质"]);
                    mInfo.Specifications = Convert.ToString(dataRow["规格"]);
                    mInfo.Unit = Convert.ToString(dataRow["单位"]);
                    mInfo.Price = DBTool.ToDouble(dataRow["价格"]);
                    mInfo.Firm = Convert.ToString(dataRow["厂商"]);
                    mInfo.Num = DBTool.ToDouble(dataRow["数量"]);
                    mInfo.SupplyMode = Convert.ToString(dataRow["供货方式"]);
                    mInfo.AddMan = Convert.ToString(dataRow["添加人员"]);
                    mInfo.AddTime = Convert.ToString(dataRow["添加时间"]);
                    mInfo.TotalPrice = DBTool.ToDouble(dataRow["总价"]);
                    lstResult.Add(mInfo);
                }
            }


            return lstResult;
        }
        /// <summary>
        /// 确认材料 支持批量操作
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="infos"></param>
        /// <param name="state"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int ConfirmMaterials(string caseNo, List<MaterialInfo> infos, string state,out string statusCode,out string errMsg)
        {
            // Writes one state plus each item's quantity and total into 工单材料使用表 in a single
            // statement, and returns the number of rows the update touched.
            int result = 0;
            statusCode = "0000";
            errMsg = "";
            // A null or empty list returns 0 with statusCode left at "0000", so an empty batch
            // does not count as a failure.
            if (infos == null || infos.Count < 1)
            {
                return result;
            }

            

            //更新工单材料表 该更新方法使用了sql2008的特性
            string sql2 = "with t1 as ( ";
            List<string> sqlUnions = new List<string>();
            foreach (MaterialInfo info in infos)
            {


                // Each item becomes one row of an inline table; for items (ID 5, Num 2, TotalPrice
                // 20) and (ID 7, Num 1, TotalPrice 8) the CTE body reads "select 5 as ID,2 as
                // Num,20 as TotalPrice union all select 7 as ID,1 as Num,8 as TotalPrice".
                sqlUnions.Add(string.Format("select {0} as ID,{1} as Num,{2} as TotalPrice", SqlNumber(info.ID), info.Num, info.TotalPrice));
            }
            sql2 += string.Join(" union all ", sqlUnions.ToArray()) + ")";
            // The update joins the inline table to 工单材料使用表 on ID, so only rows whose IDs appear in
            // the list change; each gets the shared state and its own Num and TotalPrice.
            sql2 += ("update 工单材料使用表 set 使用情况='" + SqlText(state) + "',数量=t1.Num, 总价=t1.TotalPrice from t1,工单材料使用表 t where t.ID=t1.ID");


            // A count of zero is taken as failure, which also covers the case where no listed ID
            // matched any row.
            result = DatabaseHelper.Instance.ExecuteNonQuery(sql2);
  
            //如果判断执行SQL语句失败，则返回错误代码和信息
            if (result == 0)
            {
                statusCode = "1001";
                errMsg = errMsg + errMsg;
                return 0;
            }


            return result;
        }

        /// <summary>
        /// 获取工单材料库存表 局改领料选择材料弹出框
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<MaterialInfo> FetchMaterialKu(out string statusCode, out string errMsg)
        {
            // Loads the whole material catalogue from 工单材料库表 for the picker; only name, texture,
            // specification, unit and price are copied into each item.
            statusCode = "0000";
            errMsg = "";
            List<MaterialInfo> lstResult = new List<MaterialInfo>();
            string sql = "SELECT * FROM 工单材料库表 where 1=1";


            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            //如果执行SQL语句失败,返回错误代码及信息
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                // Unlike the other fetch methods, failure here returns the empty list rather than
                // null, with statusCode set to "1006".
                return lstResult;
            }


            foreach (DataRow row in dt.Rows)
            {
                MaterialInfo mInfo = new MaterialInfo();
                mInfo.Name = Convert.ToString(row["材料名称"]);
                mInfo.Texture = Convert.ToString(row["材质"]);
                mInfo.Specifications = Convert.ToString(row["规格"]);
                mInfo.Unit = Convert.ToString(row["单位"]);
                // A null price becomes 0 instead of failing the conversion.
                mInfo.Price = (row["价格"] == DBNull.Value) ? 0 : Convert.ToDouble(row["价格"]);
                lstResult.Add(mInfo);

            }

            return lstResult;
        }

        /// <summary>
        /// 获取施工事件已领用的材料信息
        /// </summary>
        /// <param name="caseNo">工单编号（注意是施工工单的编号）</param>
        /// <param name="flowName">施工流程名称（管道维修流程|暗漏维修流程|附属设施处理流程）</param>
        /// <returns></returns>
        public List<MaterialInfo> FetchUsedMaterials(string caseNo, string flowName, out string statusCode, out string errMsg)
        {
            // Joins the workflow status table to the event table picked by flowName and to
            // 工单材料使用表, and returns the materials of that flow, optionally narrowed to one case.
            statusCode = "0000";
            errMsg = "";
            List<MaterialInfo> lstResult = new List<MaterialInfo>();

            //根据流程名称获取对应的工单表和事件表
            string caseTableName = "";
            string eventTableName = "";

            //选取的列
            string sql1 = "select m.* ";
            //事件、工单结合
            string sql2 = "";

            // Each known flow name picks its own case and event tables; the two repair flows also
            // add the leak address column, and the pipe flow adds the hotline number.
            if (flowName.Equals("管道维修流程"))
            {
                caseTableName = "管道维修工单表";
                eventTableName = "管道维修事件表";
                sql1 += ",t1.热线工单号,t1.漏水地址";
            }
            if (flowName.Equals("暗漏维修流程"))
            {
                caseTableName = "暗漏维修工单表";
                eventTableName = "暗漏维修事件表";
                sql1 += ", t1.漏水地址";

            }
            if (flowName.Equals("附属设施处理流程"))
            {
                caseTableName = "附属设施工单表";
                eventTableName = "附属设施事件表";
            }
            if (flowName.Equals("局部改造领料流程"))
            {
                caseTableName = "局部改造领料工单表";
                eventTableName = "局部改造领料工单表";
            }
            if (flowName.Equals("局部改造退料流程"))
            {
                caseTableName = "局部改造退料工单表";
                eventTableName = "局部改造退料工单表";
            }

            // Only placeholders {0} and {2} appear in this template, so only the event table name
            // and the flow name end up in the query; caseTableName is passed to Format but unused.
            sql2 = @" from 工单流程状态表 t
                                        join {0} t1 on t.事件编号 = t1.事件编号
                                        join 工单材料使用表 m on m.工单编号= t.工单编号
                                        where 1 = 1";

            //流程名称不为空时需要根据流程名称过滤(否则材料添加和查询的流程名称不一致，会导致显示的是其他流程的材料信息而非该流程添加的材料信息)
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                // The {2} placeholder exists only when flowName is not blank, so the flow name is
                // inserted by the Format call below only in that case.
                sql2 += " and t.流程名称='{2}'";
            }

            sql2 = string.Format(sql2, eventTableName, caseTableName, SqlText(flowName));

            string conditionSql = "";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                // A blank caseNo leaves out this clause, and the query then returns the materials
                // of every case in the flow.
                conditionSql += " and m.工单编号='" + SqlText(caseNo) + "'";
            }
            string sql = sql1 + sql2 + conditionSql;

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            //如果执行SQL语句失败,返回错误代码及信息
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return null;
            }

            if (dt.Rows.Count != 0)
            {
                foreach (DataRow dataRow in dt.Rows)
                {
                    MaterialInfo mInfo = new MaterialInfo();
                    mInfo.ID = DBTool.ToString(dataRow["ID"]);
                    mInfo.MType = Convert.ToString(dataRow["材料类型"]);
                    mInfo.No = Convert.ToString(dataRow["材料编号"]);
                    mInfo.Name = Convert.ToString(dataRow["材料名称"]);
                    mInfo.Texture = Convert.ToString(dataRow["材质"]);
                    mInfo.Specifications = Convert.ToString(dataRow["规格"]);
                    mInfo.Unit = Convert.ToString(dataRow["单位"]);
                    mInfo.Price = DBTool.ToDouble(dataRow["价格"]);
                    mInfo.Firm = Convert.ToString(dataRow["厂商"]);
                    mInfo.Num = DBTool.ToDouble(dataRow["数量"]);
                    mInfo.AddMan = Convert.ToString(dataRow["添加人员"]);
                    mInfo.AddTime = Convert.ToString(dataRow["添加时间"]);
                    mInfo.TotalPrice = DBTool.ToDouble(dataRow["总价"]);
                    mInfo.SupplyMode = Convert.ToString(dataRow["供货方式"]);
                    // The address column exists only for the two repair flows, so it is read only
                    // when the result set contains it.
                    if (dt.Columns.Contains("漏水地址"))
                    {
                        mInfo.LeakageAddress = Convert.ToString(dataRow["漏水地址"]);
                    }

                    // The pipe flow shows its hotline number as the case number; every other flow
                    // shows the material row's own 工单编号.
                    if (!string.IsNullOrWhiteSpace(flowName))
                    {
                        if (flowName.Equals("管道维修流程"))
                        {
                            mInfo.CaseNo = Convert.ToString(dataRow["热线工单号"]);
                        }
                        else
                        {
                            mInfo.CaseNo = Convert.ToString(dataRow["工单编号"]);
                        }
                    }

                    lstResult.Add(mInfo);
                }
            }
            return lstResult;
        }

        /// <summary>
        /// 获取施工事件已领用的材料信息(带排序和分页)
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="flowName">工单类型</param>
        /// <returns></returns>
        public List<MaterialInfo> FetchUsedMaterialsWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string flowName, string dateFrom,
            string dateTo, string type, string texture, string spec, string num, string supplyMode, string eventInfo, string leakageArea, string firm, string pipeSizeMin, string pipeSizeMax, string maintenanceType, string team, out int totalNum, out string statusCode, out string errMsg)
        {
            // Statistics query over finished, approved cases of the two repair flows, with
            // filters, an overall count and optional row-number paging.
            totalNum = 0;
            statusCode = "0000";   //状态码
            errMsg = "";   //错误信息
            string caseTableName = "";
            string eventTableName = "";
            string sql1 = "";
            string sql2 = "";
            List<MaterialInfo> lstResult = new List<MaterialInfo>();

            // A blank flow name is rejected with "1006" and a null result before any SQL is built.
            if (string.IsNullOrWhiteSpace(flowName))
            {
                statusCode = "1006";
                errMsg = "请正确配置流程名称";
                return null;
            }

            //根据流程名称获取对应的工单表和事件表
           

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                // The pipe flow takes leak area and address from the case table (t2), whereas the
                // dark-leak flow takes them from the event table (t1); GetQueryMaterialCondition
                // follows the same split.
                if (flowName.Equals("管道维修流程"))
                {
                    //材料统计(新）
                    caseTableName = "管道维修工单表";
                    eventTableName = "管道维修事件表";
                    sql1 = "select m.*,t.结束时间,t1.热线工单号, t2.漏水区域,t2.漏水地址";
                 }
                else if (flowName.Equals("暗漏维修流程"))
                {
                    caseTableName = "暗漏维修工单表";
                    eventTableName = "暗漏维修事件表";
                    sql1 = "select m.*,t.结束时间,t1.漏水区域,t1.漏水地址";

                }
            }

            //材料统计(新修改)
            sql2 = sql1 + @" from 工单流程状态表 t join {0} t1 on t.事件编号 = t1.事件编号
                                    join {1} t2 on t.工单编号 = t2.工单编号
                                    join 工单材料使用表 m  on t2.工单编号 = m.工单编号 
                                    where 1=1 and t.是否结束 = 1";
            //流程名称不为空时需要根据流程名称过滤(否则材料添加和查询的流程名称不一致，会导致显示的是其他流程的材料信息而非该流程添加的材料信息)
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                //材料统计(改)
                sql2 += " and t.流程名称 = '{2}'";

                // The pipe flow counts only cases whose 签证意见 is 通过, and the dark-leak flow only
                // those whose 甲方审核意见 is 通过; together with 是否结束 = 1 this limits statistics to
                // closed, approved work.
                if (flowName.Equals("管道维修流程"))
                {
                    //材料统计(新修改信息清洗)
                    sql2 += " and t2.签证意见 = '通过'";
                }

                if (flowName.Equals("暗漏维修流程"))
                {
                    sql2 += " and t2.甲方审核意见 = '通过'";
                }
            }

            // In this template {0} is the event table joined as t1 and {1} is the case table
            // joined as t2, so t1 and t2 mean the same tables that GetQueryMaterialCondition
            // refers to.
            sql2 = string.Format(sql2, eventTableName, caseTableName, SqlText(flowName));

            // The filter clauses are appended after Format, so braces inside user values cannot be
            // taken as format placeholders.
            sql2 += GetQueryMaterialCondition(flowName, dateFrom, dateTo, type, texture, spec, num, supplyMode, eventInfo, leakageArea, firm, pipeSizeMin, pipeSizeMax, maintenanceType, team);
                                 
            // The total is counted on the filtered but unpaged query, so it reflects every
            // matching row, not just one page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql2,out errMsg);
            //排序
            DataTable dtMater;
            //分页

            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields) && IsSafeSortFields(sortFields))
            {
                //分页
                int rowNumFrom = pageSize * (pageIndex - 1) + 1;
                // With pageSize 20 and pageIndex 3 the bounds are 41 and 61; paging only happens
                // when both numbers are positive and sortFields is non-blank and passes
                // IsSafeSortFields, otherwise the full result is returned.
                int rowNumTo = pageSize * (pageIndex) + 1;
                sql2 = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql2, sortFields, rowNumFrom, rowNumTo, (direction == "desc") ? true : false);
            }

            dtMater = DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);


            //如果执行SQL语句失败,返回错误代码及信息
            if (dtMater == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return lstResult;
            }

            foreach (DataRow dataRow in dtMater.Rows)
            {
                // A row that fails to map is skipped, and its exception message is added to errMsg
                // while the loop goes on with the rest.
                try
                {
                    MaterialInfo mInfo = new MaterialInfo();

                    // This matches the CaseNo choice in FetchUsedMaterials: the hotline number for
                    // the pipe flow and the material row's 工单编号 otherwise.
                    if (flowName.Equals("管道维修流程"))
                    {
                        mInfo.CaseNo = dataRow["热线工单号"].ToString();
                    }
                    else
                    {
                        mInfo.CaseNo = dataRow["工单编号"].ToString();

                    }


                    mInfo.MType = Convert.ToString(dataRow["材料类型"]);
                    mInfo.No = Convert.ToString(dataRow["材料编号"]);
                    mInfo.Name = Convert.ToString(dataRow["材料名称"]);
                    mInfo.Texture = Convert.ToString(dataRow["材质"]);
                    mInfo.Specifications = Convert.ToString(dataRow["规格"]);
                    mInfo.Unit = Convert.ToString(dataRow["单位"]);
                    mInfo.Price = DBTool.ToDouble(dataRow["价格"]);
                    mInfo.Firm = Convert.ToString(dataRow["厂商"]);
                    mInfo.Num = DBTool.ToDouble(dataRow["数量"]);
                    mInfo.SupplyMode = Convert.ToString(dataRow["供货方式"]);
                    // The case end time is used as the pass time and formatted as "yyyy-MM-dd
                    // HH:mm:ss"; a null end time becomes an empty string.
                    mInfo.PassTime = ((dataRow["结束时间"] == DBNull.Value) ? ("") : DBTool.ToDateString(dataRow["结束时间"], "yyyy-MM-dd HH:mm:ss"));
                    mInfo.TotalPrice = DBTool.ToDouble(dataRow["总价"]);
                    mInfo.LeakageAddress = Convert.ToString(dataRow["漏水地址"]);
                    mInfo.LeakageArea = Convert.ToString(dataRow["漏水区域"]);
                    lstResult.Add(mInfo);
                }
                catch (Exception ex)
                {
                    errMsg += ex.Message;
                }
            }

            return lstResult;
        }

        /// <summary>
        /// Runs the same filtered statistics query as FetchUsedMaterialsWithPaging without paging,
        /// writes the table to an Excel file, and returns a one-item list holding the file path.
        /// </summary>
        public List<string> ExportUsedMaterialsInfo(string sortFields, string direction, string flowName, string dateFrom,
            string dateTo, string type, string texture, string spec, string num, string supplyMode, string eventInfo, string leakageArea, string firm, string pipeSizeMin, string pipeSizeMax, string maintenanceType,string flag, string team, out string statusCode, out string errMsg)
        {
            statusCode = "0000";   //状态码
            errMsg = "";   //错误信息
            string caseTableName = "";
            string eventTableName = "";
            // The aliases 签证通过时间 and 单价 become the export's column headers.
            string sql1 = "select m.工单编号,m.材料名称,m.材质,m.规格,m.数量,m.单位,m.供货方式,t.结束时间 签证通过时间,m.价格 单价,总价,厂商";
            List<string> result = new List<string>();

            if (string.IsNullOrWhiteSpace(flowName))
            {
                statusCode = "1006";
                errMsg = "请正确配置流程名称";
                return result;
            }
            //根据流程名称获取对应的工单表和事件表 
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                if (flowName.Equals("管道维修流程"))
                {
                    caseTableName = "管道维修工单表";
                    eventTableName = "管道维修事件表";
                    //材料统计(新）
                    sql1 += ",t1.热线工单号, t2.漏水区域,t2.漏水地址";
                    
                }
                else if (flowName.Equals("暗漏维修流程"))
                {

                    caseTableName = "暗漏维修工单表";
                    eventTableName = "暗漏维修事件表";
                    sql1 += ",t1.漏水区域,t1.漏水地址";
                }
            }
            //材料统计(新修改)
            string sql2 = sql1 + @" from 工单流程状态表 t join {0} t1 on t.事件编号 = t1.事件编号
                                    join {1} t2 on t.工单编号 = t2.工单编号
                                    join 工单材料使用表 m  on t2.工单编号 = m.工单编号 
                                    where 1=1  and t.流程名称='{2}' and t.是否结束 = 1";


            // These are the same approval filters as the paged query, so the export and the
            // on-screen statistics cover the same rows.
            if (flowName.Equals("管道维修流程"))
            {//材料统计

                sql2 += " and t2.签证意见 = '通过'";
            }

            if (flowName.Equals("暗漏维修流程"))
            {//材料统计

                sql2 += " and t2.甲方审核意见 = '通过'";
            }
            sql2 = string.Format(sql2, eventTableName, caseTableName, SqlText(flowName));
            sql2 += GetQueryMaterialCondition(flowName, dateFrom, dateTo, type, texture, spec, num, supplyMode, eventInfo, leakageArea, firm, pipeSizeMin, pipeSizeMax, maintenanceType, team);
            
            //排序
            if (!string.IsNullOrEmpty(sortFields) && IsSafeSortFields(sortFields))
            {
                // The order clause is added only when sortFields passes IsSafeSortFields, and
                // direction is appended only when it is asc or desc in any letter case.
                sql2 += " order by " + sortFields;
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    sql2 += " " + direction;
                }
            }


            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);
            //如果执行SQL语句失败,返回错误代码及信息
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return result;
            }

            // For the pipe flow the internal case number column is dropped, and the hotline number
            // is moved to the first column in its place.
            if (flowName.Equals("管道维修流程"))
            {
                dt.Columns.Remove("工单编号");
                dt.Columns["热线工单号"].SetOrdinal(0);
            }

            string fileName = "";
            // The date part of the file name is added only when both dates are given; flag "1"
            // names a range made of the text before the first space in each date, joined by 至.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                if (!string.IsNullOrWhiteSpace(flag) && flag.Equals("1"))
                {
                    string[] dateFrom1 = dateFrom.Split(new char[] { ' ' });
                    string[] dateTo1 = dateTo.Split(new char[] { ' ' });
                    string time = dateFrom1[0] + "至" + dateTo1[0];
                    fileName += time;
                }
                else{
                    // Without flag "1", dateFrom is split on '-' and its first two parts are taken
                    // as year and month, so a "Y-M-D" value yields "Y年M月".
                    string[] times = dateFrom.Split(new char[]{'-'});
                    string time = times[0]+"年"+times[1]+"月";
                    fileName += time;
                }

            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                fileName += leakageArea;
            }
            //管道直径 
            if (!string.IsNullOrWhiteSpace(pipeSizeMin) && !string.IsNullOrWhiteSpace(pipeSizeMax))
            {
                fileName += (pipeSizeMin+"至"+pipeSizeMax);
            }

            fileName += "维修材料统计信息";
            // Export2Excel sets statusCode and errMsg, so its result replaces the earlier "0000".
            string filePath = CitySupport.ExportOper.Export2Excel(dt, fileName, out statusCode, out errMsg);
            result.Add(filePath);
            return result;
        }

        /// <summary>
        /// Builds the shared " and ..." filter suffix for the statistics queries; each non-blank
        /// argument adds one clause, and the t1/t2 aliases assume the join template used by both
        /// callers.
        /// </summary>
        public string GetQueryMaterialCondition(string flowName, string dateFrom, string dateTo,
            string type, string texture, string spec, string num, string supplyMode, string eventInfo, string leakageArea, string firm, string pipeSizeMin, string pipeSizeMax, string maintenanceType,string team)
        {
            string queryWhere = "";
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                queryWhere += string.Format(" and 结束时间 >='{0}'", SqlText(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                queryWhere += string.Format(" and 结束时间<='{0}'", SqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(type))
            { 
                queryWhere += string.Format(" and 材料名称='{0}'", SqlText(type));
            }
            if (!string.IsNullOrWhiteSpace(texture))
            {
                queryWhere += string.Format(" and 材质 ='{0}'", SqlText(texture));
            }
            if (!string.IsNullOrWhiteSpace(spec))
            {
                queryWhere += string.Format(" and 规格= '{0}'", SqlText(spec));
            }
            if (!string.IsNullOrWhiteSpace(num))
            {
                // The quantity is placed without quotes via SqlNumber, so text that is not numeric
                // becomes "数量= NULL".
                queryWhere += string.Format(" and 数量= {0}", SqlNumber(num));
            }
            if (!string.IsNullOrWhiteSpace(supplyMode))
            {
                queryWhere += string.Format(" and 供货方式= '{0}'", SqlText(supplyMode));
            }
            //相关单号
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The free-text lookup matches as a substring on two columns at once: for the pipe
                // flow the hotline number or the case table's address, otherwise the case number
                // or the event table's address.
                if (flowName.Equals("管道维修流程"))
                {
                    queryWhere += string.Format(" and (t1.热线工单号 like '%{0}%' or t2.漏水地址 like '%{0}%')", SqlText(eventInfo.Trim()));
                }
                else
               {
                   queryWhere += string.Format(" and (t2.工单编号 like '%{0}%' or t1.漏水地址 like '%{0}%')", SqlText(eventInfo.Trim()));
               }            
            }
            if (!string.IsNullOrWhiteSpace(leakageArea))
            {
                // Leak area is read from the case table for the pipe flow and from the event table
                // for other flows, matching the select lists above.
                if (flowName.Equals("管道维修流程"))
                {
                    queryWhere += string.Format(" and t2.漏水区域= '{0}'", SqlText(leakageArea));
                }
                else
                {
                    queryWhere += string.Format(" and t1.漏水区域= '{0}'", SqlText(leakageArea));
                }
            }
            if (!string.IsNullOrWhiteSpace(team))
            { 
                queryWhere += string.Format(" and t2.配属队伍= '{0}'", SqlText(team));
            }
            if (!string.IsNullOrWhiteSpace(firm))
            {
                queryWhere += string.Format(" and 厂商= '{0}'", SqlText(firm));
            }
            if (!string.IsNullOrWhiteSpace(maintenanceType))
            {
                queryWhere += string.Format(" and t2.维修类别= '{0}'", SqlText(maintenanceType));

            }
            if (!string.IsNullOrWhiteSpace(pipeSizeMin) && !string.IsNullOrWhiteSpace(pipeSizeMax))
            {
                // The pipe diameter range applies only when both bounds are given; a single bound
                // on its own adds nothing.
                queryWhere += string.Format(" and t2.管道口径>= {0} and t2.管道口径<= {1}", SqlNumber(pipeSizeMin), SqlNumber(pipeSizeMax));
            }
            return queryWhere;
        }


        /// <summary>
        /// 工单现场添加材料
        /// </summary>
        /// <param name="caseNo">事件表工单号时间表的工单编号</param>
        /// <param name="m"></param>
        /// <returns></returns>
        public int PostMaterials(string caseNo, MaterialInfo m, out string statusCode, out string errMsg)
        {
            // Inserts one material row for a case when m is given, then always rebuilds the case's
            // 材料安装明细 summary from every material row of that case.
            int result = 0;
            statusCode = "0000";
            errMsg = "";

            //处理状态类
            Status dStatus = new Status();

            string sql = "";
            if (m != null)
            {
                sql = "INSERT INTO 工单材料使用表(工单编号,材料名称,材质,规格,单位,价格,数量,厂商,供货方式,添加人员,添加时间,总价) VALUES(" +
                "'{0}','{1}','{2}','{3}','{4}',{5},{6},'{7}','{8}','{9}','{10}',{11})";
                // The stored total is always recomputed as Price times Num, so any TotalPrice
                // already on m is ignored.
                sql = string.Format(sql, SqlText(caseNo), SqlText(m.Name), SqlText(m.Texture), SqlText(m.Specifications), SqlText(m.Unit), m.Price, m.Num, SqlText(m.Firm),
                    SqlText(m.SupplyMode), SqlText(m.AddMan), SqlText(m.AddTime), m.Price * m.Num);
                result = DatabaseHelper.Instance.ExecuteNonQuery(sql);
        

                //如果判断执行SQL语句失败，则返回错误代码和信息
                if (result == 0)
                {
                    statusCode = "1006";
                    errMsg = errMsg + errMsg;
                    return 0;
                }
            }

            //更新工单材料信息字段（用于工单列表的填写）
            sql = string.Format("select 事件名称 from 工单流程状态表 where 工单编号 = '{0}'", SqlText(caseNo));
            // The case table to update is picked from the event name in the status table by
            // substring, so names containing 暗漏维修, 管道维修 or 附属设施 map to their own case tables.
            string flowName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            string updateTableName = "";
            if (flowName.Contains("暗漏维修"))
            {
                updateTableName = "暗漏维修工单表";
            }
            else if (flowName.Contains("管道维修"))
            {
                updateTableName = "管道维修工单表";
            }
            else if (flowName.Contains("附属设施"))
            {
                updateTableName = "附属设施工单表";
            }

            sql = string.Format("select * from 工单材料使用表 where 工单编号 = '{0}'", SqlText(caseNo));
            DataTable matDt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (matDt == null)
            {
                return result;
            }
            string matInfo = "";
            if (matDt.Rows.Count > 0)
            {
                foreach (DataRow dataRow in matDt.Rows)
                {
                    // Each row is written as specification, texture, name, quantity, unit and
                    // supply mode with no separator, and rows are joined by full-width commas; for
                    // example, DN100, PE, 管, 2, 米 and 自购 yield "DN100PE管2米自购".
                    matInfo += dataRow["规格"].ToString() + dataRow["材质"].ToString() + dataRow["材料名称"].ToString() + dataRow["数量"].ToString() + dataRow["单位"].ToString() +
                        dataRow["供货方式"].ToString() + "，";
                }
                matInfo = matInfo.Trim('，');
                sql = string.Format("update {0} set 材料安装明细 = '{1}' where 工单编号 = '{2}'", updateTableName, SqlText(matInfo), SqlText(caseNo));
            }
            if (matDt.Rows.Count == 0)
            {
                // With no material rows left, the summary field is cleared; the format arguments
                // after {0} other than {2} are not used here.
                sql = string.Format("update {0} set 材料安装明细 = '' where 工单编号 = '{2}'", updateTableName, SqlText(matInfo), SqlText(caseNo));
            }
            DatabaseHelper.Instance.ExecuteNonQuery(sql);
            // On success errMsg returns the rebuilt summary text rather than an error, so callers
            // can show it directly.
            errMsg = matInfo;
            return result;

        }

        /// <summary>
        /// 从表中获取字段的值(所有不重复的值)
        /// 获取字段的值时根据流程类型进行过滤
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public List<string> GetFieldValueFromTable(string flowName,string fieldName, out string statusCode, out string errMsg)
        {
            // Returns the distinct non-empty values of one column of 工单材料使用表, optionally limited
            // to one flow, to fill filter drop-downs.
            statusCode = "0000";
            errMsg = "";

            // The field name is put into the SQL as a bare identifier, so only word characters are
            // accepted; anything else returns null with "1004".
            if (fieldName == null || !Regex.IsMatch(fieldName, @"^\w+$"))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：字段名称无效";
                return null;
            }

            string sql = string.Format("select distinct {0} from 工单材料使用表 where 1=1 ", fieldName);
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += " and  流程名称 ='" + SqlText(flowName) + "'";
            }
            // Null and empty-string values are excluded in SQL, and whitespace-only values are
            // also dropped while copying rows below.
            sql += string.Format(" and ({0} is not null and {0} != '')", fieldName);
            sql += string.Format(" group by {0}", fieldName);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> values = new List<string>();

            //值 代码
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // The value is read back by the same column name that was selected.
                string value = dt.Rows[i][fieldName].ToString();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    values.Add(value);
                }
            }

            return values;
        }

        #region 2017-7-17-局改领料
        /// <summary>
        /// 局部改造流程添加领料退料材料
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="eventID"></param>
        /// <param name="infos"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int PostGetOrBackMaterials(string flowName, string eventID, List<MaterialInfo> infos,out string statusCode, out string errMsg)
        {
            // Inserts a batch of materials for a 局部改造 领料 or 退料 request, identified by its table
            // ID, under that request's 工单编号.
            int result = 0;
            statusCode = "0000";
            errMsg = "";           

            //处理状态类
            Status dStatus = new Status();

            string sql = "";
            string matTableName = "";
            //查询对应的工单编号
            if (flowName == "局部改造领料流程")
            {
                matTableName = "局部改造领料工单表";
            }
            else if (flowName == "局部改造退料流程")
            {
                matTableName = "局部改造退料工单表";
            }
            // eventID goes through SqlNumber, so a non-numeric ID becomes "ID = NULL"; a blank
            // case number or any error message then ends the call with "1001".
            sql = string.Format("select 工单编号 from {0} where ID = {1}", matTableName, SqlNumber(eventID));
            string caseNo = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
            if (string.IsNullOrWhiteSpace(caseNo) || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                errMsg = "EX1001：材料记录添加失败";
                return 0;
            }

            // Rows are inserted one by one; the first failed insert returns 0, and rows inserted
            // before it stay in the table.
            foreach (MaterialInfo m in infos)
            {
                if (m != null)
                {
                    sql = "INSERT INTO 工单材料使用表(工单编号,材料名称,材质,规格,单位,价格,数量,厂商,供货方式,添加人员,添加时间,总价) VALUES(" +
                         "'{0}','{1}','{2}','{3}','{4}',{5},{6},'{7}','{8}','{9}','{10}',{11})";
                    // The add time comes from DBTool.GetNowTime() rather than from m.AddTime, and
                    // the total is again Price times Num.
                    sql = string.Format(sql, SqlText(caseNo), SqlText(m.Name), SqlText(m.Texture), SqlText(m.Specifications), SqlText(m.Unit), m.Price, m.Num, SqlText(m.Firm),
                        SqlText(m.SupplyMode), SqlText(m.AddMan), DBTool.GetNowTime(), m.Price * m.Num);
                    result = DatabaseHelper.Instance.ExecuteNonQuery(sql);

                    //如果判断执行SQL语句失败，则返回错误代码和信息
                    if (result == 0)
                    {
                        statusCode = "1001";
                        errMsg = errMsg + errMsg;
                        return 0;
                    }
                }
            }

            // The result is the row count of the last insert, so an empty list returns 0.
            return result;

        }

        /// <summary>
        /// 局部改造流程添加和退料材料
        /// </summary>
        /// <param name="flowName"></param>
        /// <param name="eventID"></param>
        /// <param name="infos"></param>
        /// <param name="userID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int closeMaterialsList(string flowName, string eventID, List<MaterialInfo> infos, string userID, out string statusCode, out string errMsg)
        {
            // Closes a 局部改造领料 request in the workflow engine and then marks all of its materials
            // as 已领料; the order matters, because materials are confirmed only once the close
            // succeeds.
            int result = 0;
            statusCode = "0000";
            errMsg = "";

            string sql = "";
            string sql_inner = "";
            string matTableName = "";
            //查询对应的工单编号
            if (flowName == "局部改造领料流程")
            {
                // Only the 领料 flow name maps to a table here.
                matTableName = "局部改造领料工单表";
            }
            sql = string.Format("select 工单编号,事件编号 from {0} where ID = {1}", matTableName, SqlNumber(eventID));
            // A failed query or an ID with no match leaves caseNo empty and reaches the 1001
            // branch.
            DataTable dtCase = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            DataRow dr = (dtCase != null && dtCase.Rows.Count > 0) ? dtCase.Rows[0] : null;
            string caseNo = dr == null ? "" : DBTool.ToString(dr["工单编号"]);
            string envetCode = dr == null ? "" : DBTool.ToString(dr["事件编号"]);
            if (string.IsNullOrWhiteSpace(caseNo) || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                errMsg = "EX1001：无法关单";
                return 0;
            }
            //进行当前节点的流程数据更新操作,使用CityServer有程序更新数据
            sql_inner = string.Format("select ID0 from FLOWDOINGCASE where 案件编号='{0}'", SqlText(caseNo));
            // The current step ID is read from FLOWDOINGCASE by case number, because the workflow
            // post below needs it to move the running case forward.
            string stepId = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql_inner, ref errMsg));
            FlowConfigOper fConfig = new FlowConfigOper();
            FlowInfoPostParam fParams = new FlowInfoPostParam();
            // These settings finish the case at the 领料申请 node and close its event instead of
            // sending it on to a next node, using the case number and event code read above.
            fParams.caseInfo.ToFinishCase = 1;      //是否完结案件 =0 提交至下一节点 ,=1 不提交至下一节点
            fParams.caseInfo.FlowName = flowName;              //流程名称
            fParams.caseInfo.NodeName = "领料申请";              //节点名称
            fParams.caseInfo.UserID = DBTool.ToInt(userID);             //处理用户ID
            fParams.caseInfo.CaseNo = caseNo;               //案件编号
            fParams.caseInfo.CloseEvent = 1;        //关闭事件  1关闭
            fParams.caseInfo.BizCode = "JGLL";    
            fParams.caseInfo.EventMainTable = "局部改造领料工单表";    
            fParams.caseInfo.EventName = "局改领料";
            fParams.caseInfo.IsCreate = 49;
            fParams.caseInfo.OperType = "办理关单";
            fParams.caseInfo.EventCode = envetCode;     //事件编号
            fParams.caseInfo.Opinion = "";         //审批意见
            fParams.caseInfo.Station = "";         //退单站点
            fParams.caseInfo.TableGroup = "";
            fParams.caseInfo.Direction = 1;         //退单: 正序=1倒序=2
            fParams.caseInfo.StepID = DBTool.ToInt(stepId);           //正序必填 案件参数
            // A failed close returns at once with the workflow status, and materials are not
            // confirmed.
            fConfig.PostFlowNodeData(fParams,out statusCode,out errMsg);
            if (statusCode != "0000")
            {
                return 0;
            }
            

            // This reads the materials through the 局部改造领料流程 branch of FetchUsedMaterials, which
            // joins 局部改造领料工单表 as the event table; if that query fails it returns null, and
            // ConfirmMaterials then returns 0 without updating anything.
            List<MaterialInfo> lstResult = FetchUsedMaterials(caseNo, flowName, out statusCode, out errMsg);
            //更新工单材料表 该更新方法使用了sql2008的特性
            int result1 = ConfirmMaterials(caseNo, lstResult, "已领料", out statusCode, out errMsg);


            return result;

        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside one quoted SQL literal; for
            // example, O'Neil becomes O''Neil, and null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将数值文本转换为SQL数值，无法识别时返回NULL
        /// </summary>
        private static string SqlNumber(string value)
        {
            double number;
            // Parses with invariant culture after trimming, so " 12.5 " gives "12.5" and "1e3"
            // gives "1000", while text that does not parse, or null, gives the bare keyword NULL.
            if (value != null && double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "NULL";
        }

        /// <summary>
        /// 排序字段只允许字段名、逗号、点和空白
        /// </summary>
        private static bool IsSafeSortFields(string sortFields)
        {
            // Accepts only word characters, whitespace, commas and dots, so "m.数量 desc, m.材料名称"
            // passes while any text containing quotes, semicolons or brackets fails.
            return Regex.IsMatch(sortFields, @"^[\w\s,\.]+$");
        }
    }
}
