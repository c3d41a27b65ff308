/*
 * Holds one row of audit event configuration and a simple model that pairs an ID with display
 * columns. AccountConfig's constructor sets every string property to an empty string and both
 * integers to zero, so a new instance never carries null text. AccountModel starts with an empty
 * WebRow list, ready for columns to be added.
 */
using ADODB;
using LS.WebAppBuilderForSL.Utility;
using MelveTec.EgovInterface;
using Robot;
using Robot.Config;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using TelnoDex;
using TelnoDex.TelneniaDatabase;
namespace TelnoDex
{
    /// <summary>
    /// 审计配置信息
    /// </summary>
    public class AccountConfig
    {
        /// <summary>
        /// Nothing is left null here, so string members can be concatenated or compared without
        /// null checks.
        /// </summary>
        public AccountConfig()
        {
            ID = 0;
            BizName = "";
            AccountName = "";
            TableName = "";
            // The field-group properties hold their field lists as plain strings, and no format is
            // checked here.
            FieldGroup = "";
            AddFieldGroup = "";
            EditFieldGroup = "";
            SearchFieldGroup = "";
            SearchFieldGroupBM = "";
            WebShowFieldGroup = "";
            MobileShowFieldGroup = "";
            InterfaceName = "";
            Order = 0;
            DataSource = "";
        }

        /// <summary>
        /// 配置表ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string BizName { get; set; }

        /// <summary>
        /// 审计事件名称
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// 业务表保存在哪张表里
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 涉及所有字段
        /// </summary>
        public string FieldGroup { get; set; }

        // 这个为1.0 遗留手持端，X平台弃用
        public string AddFieldGroup { get; set; }
        // 弃用
        public string EditFieldGroup { get; set; }
        // 列表查询字段
        public string SearchFieldGroup { get; set; }
        // 编码查询字段
        public string SearchFieldGroupBM { get; set; }
        // 列表显示字段
        public string WebShowFieldGroup { get; set; }
        // 移动端列表查询字段
        public string MobileShowFieldGroup { get; set; }

        /// <summary>
        /// 数据接口事件名
        /// </summary>
        public string InterfaceName { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        ///审计数据源
        /// </summary>
        public string DataSource { get; set; }
    }

    /// <summary>
    /// Pairs a numeric ID with a list of TableColumn entries.
    /// </summary>
    public class AccountModel
    {
        public AccountModel()
        {
            // WebRow is created up front so callers can add columns at once; setting null through
            // the public setter would undo this.
            WebRow = new List<TableColumn>();
        }

        public int ID { get; set; }

        public List<TableColumn> WebRow { get; set; }
    }
}
