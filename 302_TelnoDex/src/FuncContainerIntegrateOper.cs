/*
 * Reads the work-order function integration configuration table, optionally filtered by group name
 * and sorted by display order, and maps each row to a FuncContainerIntegrateModel. A failed query
 * yields null with status 1004, while a query with no rows yields an empty list with status 0000.
 */
using CityServer.FileDownload.Core;
using CityServer.LogManager;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using MyToos;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Peldavia.MapGISCitySvr.WorkFlowEngine;
using Peldavia.MapGISCitySvr.Lawer;

namespace TelnoDex
{
    /// <summary>
    /// 功能组件化供调用实现方法
    /// </summary>
    public class FuncContainerIntegrateOper
    {
        public List<FuncContainerIntegrateModel> GetParamsByGroupName(string typeName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<FuncContainerIntegrateModel> moduleList = new List<FuncContainerIntegrateModel>();

            // "where 1=1" lets the optional group filter be appended as a plain "and" clause.
            string str = "select * from 工单功能集成配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(typeName))
            {
                // Single quotes are doubled, so a name such as O'Neil becomes 'O''Neil' inside the
                // string literal.
                str = str + string.Format(" and 组名 = '{0}'", typeName.Replace("'", "''"));
            }
            str += "Order by 显示顺序";
            DataTable dtGroup = DatabaseHelper.Instance.ExecuteDataTable(str, out errMsg);
            // The query overwrites errMsg, so any non-empty message from it counts as failure even
            // when a table comes back, and it is replaced by a fixed message.
            if (dtGroup == null || errMsg != "")                                   //数据查询语句执行出错，截获异常
            {
                statusCode = "1004";
                errMsg = "EX1004:获取组名参数列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            else
            {
                if (dtGroup != null && dtGroup.Rows.Count > 0)
                {
                    foreach (DataRow dtRow in dtGroup.Rows)
                    {
                        FuncContainerIntegrateModel model = new FuncContainerIntegrateModel();
                        model.ID = DBTool.ToInt(dtRow["ID"]);
                        model.GroupName = dtRow["组名"].ToString();
                        model.LabelName = dtRow["标签名称"].ToString();
                        model.ViewName = dtRow["视图模块"].ToString();
                        model.OrderNo = DBTool.ToInt(dtRow["显示顺序"]);
                        moduleList.Add(model);
                    }
                }
                return moduleList;
            }
        }
    }
}
