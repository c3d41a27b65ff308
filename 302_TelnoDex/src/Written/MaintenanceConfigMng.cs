/*
 * Loads one business's row of 设备养护配置表, joined by 业务名称 to its feedback settings in 设备养护反馈配置表, into
 * public fields that callers read after a call. A new instance holds empty strings and zero flags.
 * InitConfig queries through DatabaseHelper and copies the first matching row into the fields,
 * answering 1, or answers 0 with a status code and a message. The shorter overload forwards with
 * an empty feedback type, so both overloads run one path.
 */
using System;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace TelnoDex
{
    /// <summary>
    /// 巡检任务配置
    /// (No part holds TelnoDex's class; 009's case centre keeps a copy of it in its ImportModel, from
    /// which this one is taken: a business's row of 设备养护配置表 with its feedback settings.)
    /// </summary>
    public class MaintenanceConfigMng
    {
        public string relateEvent;      // 关联事件           
        public string accountTable;     // 设备台账表
        public string accountFields;        //台账字段集
        public string feedBackTable;        //设备反馈表
        public string accountShowFields;    //台账显示字段
        public string taskTable;            //设备任务表
        public string taskExportField;      //任务字段集
        public string taskField;            //任务显示字段集
        public int isAreaShow;              //能否GIS分区
        public int isDelay;                 //能否延期
        public int isDrawBack;              //能否退单
        public int allowEditAccount;        //能否编辑台账
        public int hasConsumable;           //能否添加耗材
        public int hasMaterial;             //能否添加材料
        public int hasCaiGouOrder;          //能否添加采购单
        /// <summary>
        /// feedBackTable, taskPlanType and feedbackIncludeFields are not set by the constructor, so
        /// they stay null until InitConfig assigns them.
        /// </summary>
        public string taskPlanType;         //计划养护类型
        public string feedbackIncludeFields;   //巡检数据包含字段集
        public string preCode;                  //任务编码前缀
        public int isSynData;                   // 能否同步数据
        /// <summary>
        /// 构造函数，初始化配置信息
        /// </summary>
        public MaintenanceConfigMng()
        {
            relateEvent = "";      // 关联事件           
            accountTable = "";     // 设备台账表
            accountFields = "";        //台账字段集
            accountShowFields = "";    //台账显示字段
            accountShowFields = "";    
            taskTable = "";            //设备任务表
            taskExportField = "";      //任务字段集
            taskField = "";            //任务显示字段集
            isAreaShow = 0;              //能否GIS分区
            isDelay = 0;                 //能否延期
            isDrawBack = 0;                 //能否退单
            allowEditAccount = 0;        //能否编辑台账
            hasConsumable = 0;           //能否添加耗材
            hasMaterial = 0;             //能否添加材料
            hasCaiGouOrder = 0;          //能否添加采购单
            preCode = "";                  //任务编码前缀
            isSynData = 0;                 // 能否同步数据
        }
        /// <summary>
        /// 初始化配置信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="filterField">过滤条件字段</param>
        /// <param name="filterValue">过滤条件值</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>1：成功 0：失败</returns>
        public int InitConfig(string userID, string bizName, string filterField, string filterValue, out string statusCode, out string errMsg)
        {
            // An empty feedback type adds no 反馈类型 condition, so any feedback type matches.
            return InitConfig(userID, bizName, filterField, filterValue, string.Empty, out statusCode, out errMsg);
        }
        /// <summary>
        /// 初始化配置信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="filterField">过滤条件字段</param>
        /// <param name="filterValue">过滤条件值</param>
        /// <param name="feedbackType">反馈类型</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>1：成功 0：失败</returns>
        public int InitConfig(string userID, string bizName, string filterField, string filterValue,string feedbackType, out string statusCode, out string errMsg)
        {
            // Success keeps "0000"; each failing check below overwrites it with 1001 to 1004 and
            // returns 0.
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "设备类型参数不能为空";
                return 0;
            }
            // The LEFT JOIN keeps the configuration row without a feedback row, but any t2 filter
            // added below drops such rows, since their t2 columns are null and never equal a
            // value.
            string sql = @"SELECT top 1  t1.*, t2.[设备反馈表], t2.[包含字段集],t2.[排除字段集]
                            FROM [设备养护配置表] t1 LEFT JOIN [设备养护反馈配置表] t2 ON t1.[业务名称] = t2.[业务名称] 
                            WHERE t1.[业务名称] = '{0}'";
            // Doubling single quotes keeps the value inside the SQL literal, e.g. a'b becomes
            // a''b.
            sql = string.Format(sql, bizName.Replace("'", "''"));
            // Blank or whitespace-only filters add no condition.
            if (!string.IsNullOrWhiteSpace(filterField))
            {
                sql += string.Format(" and t2.过滤条件字段='{0}'", filterField.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(filterValue))
            {
                sql += string.Format(" and t2.过滤条件值='{0}'", filterValue.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(feedbackType))
            {
                sql += string.Format(" AND t2.反馈类型='{0}'", feedbackType.Replace("'", "''"));
            }
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Either a null table or any error text counts as a failed query.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                errMsg = "数据库查询出现错误." + errMsg;
                return 0;
            }
            if (dt.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg = "设备养护配置表的配置不正确";
                return 0;
            }
            // With top 1 and no ORDER BY, the query does not fix which row comes first when
            // several match.
            System.Data.DataRow dr = dt.Rows[0];
            //关联事件，可能暂时还没有,判断一下
            if (DatabaseHelper.Instance.ExistColumn("设备养护配置表", "关联事件", ref errMsg))
            {
                relateEvent = dr["关联事件"].ToString();
            }
            accountTable = dr["设备台账表"].ToString();
            // Trim strips only leading and trailing commas: ",A,B," becomes "A,B", while an inner
            // empty entry such as "A,,B" stays.
            accountFields = dr["台账字段集"].ToString().Trim(new char[] { ',' });
            accountShowFields = dr["台账显示字段"].ToString().Trim(new char[] { ',' });
            feedBackTable = dr["设备反馈表"].ToString();
            taskPlanType = dr["计划养护类型"].ToString();
            taskTable = dr["设备任务表"].ToString();
            taskExportField = dr["任务字段集"].ToString().Trim(new char[] { ',' });
            taskField = dr["任务显示字段集"].ToString().Trim(new char[] { ',' });
            feedbackIncludeFields = dr["包含字段集"].ToString().Trim(new char[] { ',' });
            isAreaShow = DBTool.ToInt(dr["能否GIS分区"]);
            isDelay = DBTool.ToInt(dr["能否延期"]);
            isDrawBack = DBTool.ToInt(dr["能否退单"]);
            allowEditAccount = DBTool.ToInt(dr["能否编辑台账"]);
            hasConsumable = DBTool.ToInt(dr["能否添加耗材"]);
            hasMaterial = DBTool.ToInt(dr["能否添加材料"]);
            hasCaiGouOrder = DBTool.ToInt(dr["能否添加材料"]);
            preCode = dr["任务编码前缀"].ToString();
            isSynData = DBTool.ToInt(dr["能否同步数据"]);
            // This check runs after every field is assigned, so on code 1004 the instance still
            // holds the loaded values.
            if (string.IsNullOrWhiteSpace(accountShowFields) || string.IsNullOrWhiteSpace(accountTable))
            {
                statusCode = "1004";
                errMsg = "台账表或显示字段不能为空";
                return 0;
            }
            return 1;
        }
    }
}
