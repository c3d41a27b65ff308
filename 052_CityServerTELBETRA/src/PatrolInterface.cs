/*
 * Hooks into case management at two points. Before an event is reported, it refuses a second open
 * event with the same GIS number and problem type. After a repair-workflow case is created, it
 * writes the event code onto that case's work-order row. Both hooks read values from the posted
 * parameters and run SQL through DataBaseHelper, doubling single quotes in the values they embed
 * in string literals.
 */
using System;
using System.Linq;
using CityServer.Lawer;
using TelnoDex;
using CityWorkFlow;

namespace CityServer.TELBETRA
{
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// Returns false with status "1000" and a message naming the device and problem type to
        /// stop the report; every other path returns true with "0000" and an empty message.
        /// </summary>
        public override bool BeforeEventReport(EventInfoPostParam param, string eventName, string eventMainTable, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Only the event named 事件上报 is checked; reports under any other event name pass
            // straight through.
            if (eventName == "事件上报")
            {
                string equipmentNo = "";
                string problemType = "";
                // Fields are matched by FieldName among the posted flow-node values; a missing
                // field leaves its value as an empty string.
                var gisBH = param.DataParam.flowNodeMeta.Values.Find(item => item.FieldName == "GIS编号");
                var wtlx = param.DataParam.flowNodeMeta.Values.Find(item => item.FieldName == "问题类型");
                if (gisBH != null)
                {
                    equipmentNo = gisBH.FieldValue;
                }
                if (wtlx != null)
                {
                    problemType = wtlx.FieldValue;
                }
                // The duplicate check runs only when both values are non-blank; if either is blank
                // or whitespace the report proceeds unchecked.
                if (!string.IsNullOrWhiteSpace(equipmentNo) && !string.IsNullOrWhiteSpace(problemType))
                {
                    //判断是否有未关闭的同类型事件
                    var dt = DataBaseHelper.ExecuteDataTable($@"select * from {eventMainTable} where (事件状态 = '处理中' or 事件状态 = '待处理') and (是否删除 is NULL or 是否删除 <> '1')
                                and GIS编号 = '{equipmentNo.Replace("'", "''")}' and 问题类型 = '{problemType.Replace("'", "''")}'");
                    // Any row that is 处理中 or 待处理 and not marked deleted blocks the report; a null
                    // table counts as no rows.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        statusCode = "1000";
                        errMsg = "【"+ equipmentNo + "】的设备已有类型：【"+ problemType + "】的事件且正在处理，请检查！";
                        return false;
                    }
                }
            }
            return true;
        }

        public override void AfterCreate(FlowInfoPostParam param)
        {
            // Only cases of the 维修处理流程 flow are linked; a null EventCode or CaseNo becomes an
            // empty string before its quotes are doubled.
            if(param.caseInfo.FlowName== "维修处理流程")
            {
                DataBaseHelper.ExecuteNonQuery($"update 维修处理工单表 set 事件编号 = '{ (param.caseInfo.EventCode ?? "").Replace("'", "''") }' where 工单编号 = '{ (param.caseInfo.CaseNo ?? "").Replace("'", "''") }'");
            }
        }
    }
}
