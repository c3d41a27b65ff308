/*
 * Hooks into case-flow events through CaseManagerInjection overrides. After a row is inserted into
 * one of three named feedback tables, AfterTableInsert scans the node's submitted values and
 * writes a summary state into that row's 状态 column. It returns false with a status code and
 * message when the column is missing or the update changes no row.
 */
using System;
using TelnoDex;
using Robot;


namespace LanreTra
{
    /// <summary>
    /// 三防 移动端反馈后台数据
    /// </summary>
    public class HotlineInterface : CaseManagerInjection
    {
        public override void AfterCreate(FlowInfoPostParam param)
        {
            string err = "";
            if (param.caseInfo.FlowName == "工程管理外来资金" && param.caseInfo.NodeName == "立项")
            {
                string sql = "";
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
                return;
            }


        }

        public override void AfterHandover(FlowInfoPostParam param)
        {

        }
        //表插入后触发
        public override bool AfterTableInsert(string tableName, string id, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "";
            errMsg = "";
            // Any other table falls through to the final return true without a check or update.
            if (tableName == "舟山三巡安全反馈表" || tableName == "舟山三巡设备反馈表" || tableName == "舟山三巡工艺反馈表")
            {
                //插入状态字段汇总状态
                if (!DatabaseHelper.Instance.ExistColumn(tableName, "状态", out errMsg))
                {
                    statusCode = "4001";
                    errMsg = "EX4001：反馈表没有状态字段";
                    return false;
                }
                string state = "正常";
                // Each schema field of each group is matched by name against the submitted values;
                // one match of 异常 or 否 sets the state to 异常. The break only leaves the innermost
                // loop, so scanning goes on, but nothing sets the state back to 正常.
                foreach (var data in nodeMeta.Groups)
                {
                    foreach (var field in data.Schema)
                    {
                        foreach (var value in nodeMeta.Values)
                        {
                            if (value.FieldName == field.FieldName)
                            {
                                if (value.FieldValue == "异常" || value.FieldValue == "否")
                                {
                                    state = "异常";
                                    break;
                                }
                            }
                        }
                    }
                }
                // Single quotes in id are doubled so it stays one literal, and a null id becomes
                // empty; tableName can only be one of the three names checked above.
                string sql = string.Format(@"update {0} set 状态 ='{1}' where id = '{2}'", tableName, state, (id ?? "").Replace("'", "''"));
                // Fewer than one changed row means no row had that id, which is reported as 3001.
                if (DatabaseHelper.Instance.ExecuteNonQuery(sql) < 1)
                {
                    statusCode = "3001";
                    errMsg = "EX3001：修改反馈数据状态失败";
                    return false;
                }
            }
            return true;
        }
    }
}
