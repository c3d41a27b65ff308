/*
 * Reads drainage maintenance and survey data for cases from configured tables. GetNodeNameByCaseNo
 * turns the 是 flags of a work-quantity record into comma-separated field lists, asking getFileds
 * for the configured fields of each flag. The two survey methods first resolve table names from
 * configuration tables, then read the case rows and their feedback rows into survey models.
 * FetchTaskPatrolList lists patrol user names. All SQL is built as text, with EscapeSql for quoted
 * values and QuoteTableName for table names that come from parameters or configuration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;

using System.Web;
using System.ServiceModel.Web;
using System.ServiceModel;


using System.ServiceModel.Channels;
// using CityServer.Lawer.Models; (no part declares it)


// using Models; (no part declares it)
using CityWorkFlow.Module;
// using CityServer.BravaFen.Models; (no part declares it)
using CityServer.BravaFen.DAL;
using Robot;
using TelnoDex;
using DBTool = CityServer.Lawer.DBTool;


namespace CityServer.BravaFen.DAL
{
    class ProjectManage
    {
        /// <summary> 根据工单编号获取辅助视图节点名称
        /// 
        /// 
        /// </summary>
        /// <returns></returns>
        public List<string> GetNodeNameByCaseNo(string caseNo, string tableName, string ID, out string statusCode, out string errMsg)
        {
            List<string> list = new List<string>();
            string fields = "";
            statusCode = "1001";
            errMsg = "";
            // At most one record for the case and ID is read, and each flag column equal to 是 adds
            // its configured fields. Example: 雨水口 = 是 with configuration giving 长度,宽度, and 雨水口清疏 =
            // 否, yields the single entry "长度,宽度," with its trailing comma kept.
            if (tableName.Contains("维修工程量"))
            {
                fields = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable("select top 1 雨水口,雨水口清疏,雨水口新建,是否雨水口修复 from " + QuoteTableName(tableName) + " where 工单编号 ='" + EscapeSql(caseNo) + "' and ID = '" + EscapeSql(ID) + "'", out errMsg);
                if (errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004：" + errMsg;
                    return null;
                }
                foreach (DataRow item in dt.Rows)
                {
                    if (item["雨水口"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "雨水口", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";

                    }

                    if (item["雨水口清疏"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "雨水口清疏", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }
                    if (item["雨水口新建"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "雨水口新建", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }
                    if (item["是否雨水口修复"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "是否雨水口修复", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }


                }

                // The entry is added even when no flag was 是 or no record matched, so the caller
                // gets one empty string rather than an empty list.
                list.Add(fields);
                return list;
            }
            // Unlike the first branch, this branch and the ones after it do not return, so each
            // pattern that tableName contains appends its own entry to the list.
            if (tableName.Contains("维修沟渠工程量"))
            {
                fields = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable("select top 1 是否沟渠更换,是否沟渠新建,沟渠清疏 from " + QuoteTableName(tableName) + " where 工单编号 ='" + EscapeSql(caseNo) + "' and ID ='" + EscapeSql(ID) + "'", out errMsg);
                if (errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004：" + errMsg;
                    return null;
                }
                foreach (DataRow item in dt.Rows)
                {
                    if (item["是否沟渠更换"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "是否沟渠更换", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }

                    if (item["是否沟渠新建"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "是否沟渠新建", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }
                    if (item["沟渠清疏"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "沟渠清疏", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }
                }

                list.Add(fields);


            }
            // Each flag column is tested on its own, so several 是 values join their field lists;
            // for example "a,b," followed by "c," gives "a,b,c,".
            if (tableName.Contains("维修检查井工程量"))
            {
                fields = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable("select top 1 是否检查井更换,检查井新建,检查井修复,检查井清疏 from " + QuoteTableName(tableName) + " where 工单编号 ='" + EscapeSql(caseNo) + "' and ID ='" + EscapeSql(ID) + "'", out errMsg);
                if (errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004：" + errMsg;
                    return null;
                }
                foreach (DataRow item in dt.Rows)
                {
                    if (item["是否检查井更换"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "是否检查井更换", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }

                    if (item["检查井新建"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "检查井新建", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }
                    if (item["检查井修复"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "检查井修复", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }
                    if (item["检查井清疏"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "检查井清疏", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }

                }
                list.Add(fields);

            }

            if (tableName.Contains("维修管道工程量"))
            {
                fields = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable("select top 1 管道更换,管道新建,管道清疏 from " + QuoteTableName(tableName) + " where 工单编号 ='" + EscapeSql(caseNo) + "' and ID='" + EscapeSql(ID) + "'", out errMsg);
                if (errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004：" + errMsg;
                    return null;
                }
                foreach (DataRow item in dt.Rows)
                {
                    if (item["管道更换"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "管道更换", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }

                    if (item["管道新建"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "管道新建", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }
                    if (item["管道清疏"].ToString() == "是")
                    {
                        string str = getFileds(tableName, "管道清疏", out errMsg);
                        if (errMsg != "")
                        { return list; }
                        fields = fields + str + ",";
                    }
                }
                list.Add(fields);

            }
            // For this table the entry holds every 字段名 configured for the table name, in the order
            // returned, with no flag check. For example, rows 地址 and 面积 give "地址,面积,".
            if (tableName.Contains("排水户勘察反馈"))
            {
                fields = "";
                DataTable dt = DataBaseHelper.ExecuteDataTable("select 字段名 from 工单表字段配置表 where 表名 = '" + EscapeSql(tableName) + "'", out errMsg);
                if (errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004：" + errMsg;
                    return null;
                }
                foreach (DataRow item in dt.Rows)
                {
                   
                    fields = fields + item["字段名"].ToString() + ",";
                }
                list.Add(fields);

                
            }
            // When tableName matches none of the patterns the list is empty.
            return list;

        }

        /// <summary>
        /// Returns the configured field list for one flag column of a table. It returns an empty
        /// string when the query fails, when no configuration exists, or when the chosen text has
        /// no colon.
        /// </summary>
        public string getFileds(string tableName, string fieldName, out string errMsg)
        {
            errMsg = "";
            string result = "";
            DataTable dtt = DataBaseHelper.ExecuteDataTable("select 配置信息 from 工单表字段配置表 where 表名 ='" + EscapeSql(tableName) + "' and 字段名 ='" + EscapeSql(fieldName) + "'", out errMsg);

            if (errMsg != "")
            { return result; }

            // When several configuration rows exist, the last non-empty 配置信息 wins.
            foreach (DataRow item in dtt.Rows)
            {
                if (item["配置信息"].ToString() != "")
                {
                    result = item["配置信息"].ToString();
                }
            }

            // The configuration is split on ';' and the last segment containing 是 is kept; if no
            // segment contains it, the whole text stays. The text after the first ':' (up to any
            // next ':') is returned. Example: "是:长度,宽度;否:" selects "是:长度,宽度" and returns "长度,宽度".
            string[] ss = result.Split(';');
            for (int s = 0; s < ss.Length; s++)
            {
                
                if (ss[s].Contains("是"))
                {
                    result = ss[s];
                }
            }

            result = result.IndexOf(':') >= 0 ? result.Split(':')[1] : "";

            return result;
        }

        //根据工单编号获取勘察信息
        public List<caseSurveyInfo> GetCaseSurveyInfoOld(string caseNo, string flowName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            #region 获取数据
            //1.首先 根据流程名称和节点名称获取该工单的表名
            string table = "";
            string viewTable = "";
            string viewFields = "";
            List<caseSurveyInfo> list = new List<caseSurveyInfo>();

            // Three configuration lookups must succeed in order, and each failure returns null
            // with statusCode 1001 and its own message. They find the case table of the 排水户勘察
            // node, that node's view parameters, and the device feedback table registered for the
            // first view parameter.
            table = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 表名 from [工单流程节点配置表] where 流程名称 = '" + EscapeSql(flowName) + "' and 节点名称 = '排水户勘察'"));
            if (string.IsNullOrWhiteSpace(table))
            {
                statusCode = "1001";
                errMsg = "获取工单表失败！";
                return null;
            }

            viewFields = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 视图参数 from [工单流程辅助视图配置表] where 流程名称 = '" + EscapeSql(flowName) + "' and 节点名称 = '排水户勘察'"));
            if (string.IsNullOrWhiteSpace(viewFields))
            {
                statusCode = "1001";
                errMsg = "获取视图参数失败！";
                return null;
            }

            // Only the text before the first comma of 视图参数 names the business; for example,
            // "排水户勘察,其他" looks up 排水户勘察.
            viewTable = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 设备反馈表 from [设备养护反馈配置表] where 业务名称 = '" + EscapeSql(viewFields.Split(',')[0]) + "'"));

            if (string.IsNullOrWhiteSpace(viewTable))
            {
                statusCode = "1001";
                errMsg = "获取设备反馈表失败！";
                return null;
            }
            //2.然后 根据工单表 工单编号 和 设备反馈表 工单编号 提取信息

            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from " + QuoteTableName(table) + " where 工单编号 = '" + EscapeSql(caseNo) + "'", out errMsg);
            // A query error here returns null with statusCode 1001 and the database message left
            // in errMsg.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return null;
            }

            // Feedback rows with 是否删除 = 1 are excluded, and a null flag counts as not deleted.
            DataTable dt2 = DataBaseHelper.ExecuteDataTable("select * from " + QuoteTableName(viewTable) + " where 工单编号 = '" + EscapeSql(caseNo) + "' and (是否删除 is null or 是否删除 <> 1)", out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return null;
            }

            // Every feedback row of the case is attached to every case-table row, so several case
            // rows would each carry the full connection list.
            foreach (DataRow item in dt.Rows)
            {
                caseSurveyInfo mianData = new caseSurveyInfo();
                mianData.jcrq = DBTool.ToString(item["检查日期"]);
                mianData.pshqc = DBTool.ToString(item["排水户全称"]);
                mianData.fddbr = DBTool.ToString(item["法定代表人"]);
                mianData.xxdz = DBTool.ToString(item["详细地址"]);
                mianData.lxdh = DBTool.ToString(item["联系电话"]);
                mianData.pshlx = DBTool.ToString(item["排水户类型"]);
                mianData.psxz = DBTool.ToString(item["排水户性质"]);
                mianData.wfs = DBTool.ToString(item["污废水"]);
                mianData.pstz = DBTool.ToString(item["排水体制"]);
                mianData.sffhyq = DBTool.ToString(item["是否符合要求"]);

                mianData.sfsydlwsclzz = DBTool.ToString(item["是否设有独立污水处理装置"]);

                mianData.sfsygyc = DBTool.ToString(item["是否设有隔油池"]);

                mianData.gyccc = DBTool.ToString(item["隔油池尺寸"]);
                // Sizes get a " mm" suffix only when non-blank, so an empty size stays empty
                // instead of reading " mm".
                if (!string.IsNullOrWhiteSpace(mianData.gyccc))
                {
                    mianData.gyccc = mianData.gyccc + " mm";
                }

                mianData.sfsycsc = DBTool.ToString(item["是否设有沉砂池"]);

                mianData.csccc = DBTool.ToString(item["沉砂池尺寸"]);
                if (!string.IsNullOrWhiteSpace(mianData.csccc))
                {
                    mianData.csccc = mianData.csccc + " mm";
                }

                mianData.sfsyhfc = DBTool.ToString(item["是否设有化粪池"]);

                mianData.hfccc = DBTool.ToString(item["化粪池尺寸"]);
                if (!string.IsNullOrWhiteSpace(mianData.hfccc))
                {
                    mianData.hfccc = mianData.hfccc + " mm";
                }

                mianData.wszx = DBTool.ToString(item["污水走向"]);
                mianData.yszx = DBTool.ToString(item["雨水走向"]);
                mianData.ywdwyj = DBTool.ToString(item["运维单位意见"]);
                mianData.bcsm = DBTool.ToString(item["补充说明"]);
                foreach (DataRow row in dt2.Rows)
                {
                    caseLineConnection line = new caseLineConnection();
                    line.xqld = DBTool.ToString(row["小区路段"]);
                    line.ljgj = DBTool.ToString(row["连接管径"]);
                    line.ldmc = DBTool.ToString(row["路段名称"]);
                    line.szgj = DBTool.ToString(row["市政管径"]);
                    line.qksm = DBTool.ToString(row["情况说明"]);
                    mianData.gxjbqk.Add(line);
                }

                list.Add(mianData);
            }
            #endregion
            return list;
        }

        //根据工单编号获取勘察信息
        public List<kcdataModal> GetCaseSurveyInfo(string caseNo, string flowName, out string statusCode, out string errMsg)
        {
            // Returns one kcdataModal per row of the 排水户勘察 case table. statusCode 1001 covers a
            // missing table configuration or a failed query; 1002 means an empty 现场勘查 value.
            statusCode = "0000";
            errMsg = "";
            #region 获取数据
            //1.首先 根据流程名称和节点名称获取该工单的表名
            string table = "";
            string viewTable = "";

            List<kcdataModal> list = new List<kcdataModal>();

            table = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 表名 from [工单流程节点配置表] where 流程名称 = '" + EscapeSql(flowName) + "' and 节点名称 = '排水户勘察'"));
            if (string.IsNullOrWhiteSpace(table))
            {
                statusCode = "1001";
                errMsg = "获取工单表失败！";
                return null;
            }

            //2.然后 根据工单表 工单编号 
            DataTable dt = DataBaseHelper.ExecuteDataTable("select * from " + QuoteTableName(table) + " where 工单编号 = '" + EscapeSql(caseNo) + "'", out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return null;
            }
            //勘察表类型
            string kctype = dt.Rows.Count > 0 ? DBTool.ToString(dt.Rows[0]["现场勘查"]) : "";
            // The first case row's 现场勘查 decides the feedback table, and having no rows or an empty
            // value stops the export with 1002.
            if (string.IsNullOrEmpty(kctype))
            {
                statusCode = "1002";
                errMsg = "现场勘查的值为空，导出失败！";
                return null;
            }

            // Only the value 排水户接驳信息表 selects 排水接驳情况反馈表; any other non-empty value reads 排水户勘察反馈表.
            // viewTable is always one of these two fixed names, and it is concatenated without
            // QuoteTableName.
            viewTable = kctype == "排水户接驳信息表" ? "排水接驳情况反馈表" : "排水户勘察反馈表";
            #endregion
            DataTable dt2 = DataBaseHelper.ExecuteDataTable("select * from " + viewTable + " where 工单编号 = '" + EscapeSql(caseNo) + "'", out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1001";
                return null;
            }

            foreach (DataRow item in dt.Rows)
            {
                kcdataModal mianData = new kcdataModal();
                List<jbInfo> jbxx = new List<jbInfo>();
                List<psbaInfo> baxx = new List<psbaInfo>();
                mianData.现场勘查 = DBTool.ToString(item["现场勘查"]);
                mianData.申请单位 = DBTool.ToString(item["申请单位"]);
                mianData.申请人 = DBTool.ToString(item["申请人"]);
                mianData.联系电话 = DBTool.ToString(item["联系电话"]);
                mianData.身份证号 = DBTool.ToString(item["身份证号"]);
                mianData.排水地点 = DBTool.ToString(item["排水地点"]);
                mianData.建筑面积 = DBTool.ToString(item["建筑面积"]);
                mianData.用水量 = DBTool.ToString(item["用水量"]);
                mianData.街道 = DBTool.ToString(item["街道"]);
                mianData.排水户性质 = DBTool.ToString(item["排水户性质"]);
                mianData.屋面雨水 = DBTool.ToString(item["屋面雨水"]);
                mianData.建筑阳台排水 = DBTool.ToString(item["建筑阳台排水"]);
                mianData.排水体制 = DBTool.ToString(item["排水体制"]);
                mianData.是否设有化粪池 = DBTool.ToString(item["是否设有化粪池"]);
                mianData.化粪池尺寸 = DBTool.ToString(item["化粪池尺寸"]);
                // Sizes gain an mm suffix, with no space in this method, only when the column text
                // is not empty.
                mianData.化粪池尺寸 = mianData.化粪池尺寸 == "" ? "" : mianData.化粪池尺寸 + "mm";
                mianData.化粪池数量 = DBTool.ToString(item["化粪池数量"]);
                mianData.是否设有隔油池 = DBTool.ToString(item["是否设有隔油池"]);
                mianData.隔油池尺寸 = DBTool.ToString(item["隔油池尺寸"]);
                mianData.隔油池尺寸 = mianData.隔油池尺寸 == "" ? "" : mianData.隔油池尺寸 + "mm";
                mianData.隔油池数量 = DBTool.ToString(item["隔油池数量"]);
                mianData.是否设有沉砂池 = DBTool.ToString(item["是否设有沉砂池"]);
                mianData.沉砂池尺寸 = DBTool.ToString(item["沉砂池尺寸"]);
                mianData.沉砂池尺寸 = mianData.沉砂池尺寸 == "" ? "" : mianData.沉砂池尺寸 + "mm";
                mianData.沉砂池数量 = DBTool.ToString(item["沉砂池数量"]);
                mianData.其他预处理设施 = DBTool.ToString(item["其他预处理设施"]);
                mianData.是否纳入重点排污名录 = DBTool.ToString(item["是否纳入重点排污名录"]);
                mianData.污水接驳口 = DBTool.ToString(item["污水接驳口"]);
                mianData.雨水接驳口 = DBTool.ToString(item["雨水接驳口"]);
                mianData.是否设置污水处理设施 = DBTool.ToString(item["是否设置污水处理设施"]);
                mianData.污水处理工艺 = DBTool.ToString(item["污水处理工艺"]);
                mianData.是否设置专用检测井 = DBTool.ToString(item["是否设置专用检测井"]);
                mianData.专用检测井编码 = DBTool.ToString(item["专用检测井编码"]);
                mianData.污水接驳口位置 = DBTool.ToString(item["污水接驳口位置"]);
                mianData.污水接驳口编号 = DBTool.ToString(item["污水接驳口编号"]);
                mianData.是否安装在线监测设备 = DBTool.ToString(item["是否安装在线监测设备"]);
                mianData.污染物种类 = DBTool.ToString(item["污染物种类"]);
                mianData.接驳信息 = null;
                mianData.备案信息 = null;
                // Each row's own 现场勘查 chooses which list is filled from all feedback rows of the
                // case, and the other list stays null. The connection list reads 接入管管径 and 连接管管径,
                // while the filing list reads a single 管径 column.
                if (mianData.现场勘查 == "排水户接驳信息表")
                {          //接驳情况反馈表
                    foreach (DataRow row in dt2.Rows)
                    {
                        jbInfo line = new jbInfo();
                        line.连接管类型 = DBTool.ToString(row["连接管类型"]);
                        line.接入管管径 = DBTool.ToString(row["接入管管径"]);
                        line.接入路段 = DBTool.ToString(row["接入路段"]);
                        line.接驳井编码或坐标 = DBTool.ToString(row["接驳井编码或坐标"]);
                        line.接入管属性 = DBTool.ToString(row["接入管属性"]);
                        line.连接管序号 = DBTool.ToString(row["连接管序号"]);
                        line.连接管管径 = DBTool.ToString(row["连接管管径"]);
                        jbxx.Add(line);
                    }
                    mianData.接驳信息 = jbxx;
                }
                else {
                    //排水户勘察反馈表
                    foreach (DataRow row in dt2.Rows)
                    {
                        psbaInfo bainfo = new psbaInfo();
                        bainfo.连接管类型 = DBTool.ToString(row["连接管类型"]);
                        bainfo.接入路段 = DBTool.ToString(row["接入路段"]);
                        bainfo.管径 = DBTool.ToString(row["管径"]);
                        bainfo.连接管序号 = DBTool.ToString(row["连接管序号"]);
                        baxx.Add(bainfo);
                    }
                    mianData.备案信息 = baxx;
                }


                list.Add(mianData);
            }
            return list;

        }
        /// <summary>
        /// 获取市政巡查人员列表
        /// </summary>
        public List<string> FetchTaskPatrolList(string dept,string userId,string sysType,out string statusCode, out string errMsg)
        {

            statusCode = "";
            errMsg = "";
            string taskSQLStr = "0";
            // Returns distinct names, sorted by 名称, of users who have a PATROLMAN record and a
            // role in a group; a non-empty dept narrows this to the group with that 名称. statusCode
            // is left empty, and errMsg receives any database message through the ref call.
            if (!string.IsNullOrEmpty(dept))
            {
                    taskSQLStr = @"select distinct 名称 from (select * from  FLOW_USERS  T join  PATROLMAN patrolman on patrolman.USERID = T.用户ID) A where A.用户ID in
					(select roles.用户ID  from  FLOW_USER_ROLE roles,FLOW_GROUPS groups where groups.机构ID = roles.机构ID and groups.名称 = '" + EscapeSql(dept) + "')";
            }

            else
            {
                taskSQLStr = @"select distinct 名称 from (select * from  FLOW_USERS  T join  PATROLMAN patrolman on patrolman.USERID = T.用户ID) A where A.用户ID in
					(select roles.用户ID  from  FLOW_USER_ROLE roles,FLOW_GROUPS groups where groups.机构ID = roles.机构ID )";
            }

            taskSQLStr += string.Format(" order by 名称");
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(taskSQLStr, ref errMsg);
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();

            foreach (DataRow row in dt.Rows)
            {
                string mName = row["名称"].ToString();
                list.Add(mName);
            }
            return list;
        }

        /// <summary>
        /// Doubles single quotes for values placed inside quoted SQL literals; null is returned
        /// unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Brackets each dot-separated part of a table name. Each part is trimmed, one surrounding
        /// bracket pair is removed with ]] turned back into ], and ] is doubled when the part is
        /// bracketed again. Example: dbo.[工单 表] becomes [dbo].[工单 表], and a]b becomes [a]]b].
        /// </summary>
        private static string QuoteTableName(string name)
        {
            return string.Join(".", name.Split('.').Select(p =>
            {
                string s = p.Trim();
                if (s.Length > 1 && s.StartsWith("[") && s.EndsWith("]"))
                {
                    s = s.Substring(1, s.Length - 2).Replace("]]", "]");
                }
                return "[" + s.Replace("]", "]]") + "]";
            }));
        }
   
    }

}
