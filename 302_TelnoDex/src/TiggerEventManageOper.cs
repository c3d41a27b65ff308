/*
 * Builds a one-item list holding an event's flow record and its screen metadata for a user. It
 * asks EventManageOper for the user's flows, keeps the one whose EventName matches and stamps it
 * with the caller's field group. It then asks FlowConfigOper for that table and field group's
 * metadata. Each failure returns null with statusCode and errMsg set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using RalveNia.DAL.Common_Model;

namespace TelnoDex
{
    /// <summary>
    /// 指挥分拨的数据库操作类
    /// 
    /// 开始时间为2015年11月26日
    /// 
    /// </summary>
    public class TiggerEventManageOper
    {
        /// <summary>
        /// <para>获取某事件的配置数据，节数据通过字段分组来分离</para>
        /// 
        /// <para>目前只有手机端调用</para>
        /// 
        /// <para>修改于2016年3月31日</para>
        /// 
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="eventName"></param>
        /// <param name="eventFieldGroup"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<TriggerEventData> GetTiggerEventData(string userID, string eventName, string eventFieldGroup, out string statusCode, out string errMsg)
        {
            // These defaults are overwritten by both later lookups, so on success the caller sees
            // whatever the metadata lookup wrote.
            statusCode = "0000";
            errMsg = "";


            // A null, empty or whitespace user id stops here with code 2001, before any lookup
            // runs.
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + ": 当前用户无效...";
                return null;
            }

            List<TriggerEventData> triggers = new List<TriggerEventData>();

            EventManageOper eventOper = new EventManageOper();

            // 先获取对应的事件信息
            List<FlowCenterData> flows = eventOper.GetFlowCenterData(userID, "", "", out statusCode, out errMsg, 0);

            TriggerEventData trigger = new TriggerEventData();
            trigger.flowData = null;

            // 从传入的字段分组的序列对象里面，获取对应事件的，且字段分组序列复合的字段分组对话
            if (flows != null && flows.Count > 0)
            {
                foreach (FlowCenterData flow in flows)
                {
                    // The loop never breaks, so if several flows share the name the last one wins;
                    // each match gets its FieldGroup overwritten in place.
                    if (flow.EventName == eventName)
                    {
                        trigger.flowData = flow;
                        trigger.flowData.FieldGroup = eventFieldGroup;
                    }
                }
            }
            else
            {
                statusCode = "1001";
                errMsg = "EX1001：无法获取事件的配置信息，请联系系统管理员";
                return null;
            }

            // Flows came back but none matched the name; this reuses code 1001 with a message
            // about event setup and reporting rights.
            if (trigger.flowData == null)
            {
                statusCode = "1001";
                errMsg = "EX1001：无法获取事件的配置信息，请检查相应的事件配置及事件上报权限";
                return null;
            }


            // 再获取对应的界面信息
            FlowConfigOper fOper = new FlowConfigOper();

            List<FlowNodeMeta> _node = fOper.GetTableGroupMetaByFieldGroup(trigger.flowData.TableName, trigger.flowData.FieldGroup, "", out statusCode, out errMsg);

            if (_node == null || _node.Count < 1)
            {
                statusCode = "1001";
                errMsg = "EX1001：无法获取事件的界面架构，请联系系统管理员";
                return null;
            }
            // Only the first metadata entry is kept; any others are dropped.
            trigger.nodeMeta = _node[0];

            triggers.Add(trigger);

            return triggers;
        }
    }
}
