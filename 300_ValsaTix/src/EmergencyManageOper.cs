/*
 * Takes a JSON array of emergency reports and, for each one, saves a repair-task event and starts
 * its workflow. PostEmergencyData deserializes the array and calls SaveEmergencyData on each item
 * in array order. It stops at the first item that does not produce an event ID, an event code and
 * an empty error message. SaveEmergencyData reads the business code, event name and main table
 * from the work-order event configuration and resolves the user's station. It then saves the event
 * record and posts the first node of its flow.
 */
using System;
using Robot;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer.Base;
using TelnoDex;
using CityWorkFlow;
using MapgisCity_WorkFlow;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowDotNet;

namespace ValsaTix
{
    public class EmergencyManageOper
    {
        /// <summary>
        /// Returns 1 when every item was saved, and otherwise 0 or the failing item's result.
        /// statusCode stays "0000" unless a check fails, so an empty array "[]" skips the loop and
        /// returns 0 with "0000".
        /// </summary>
        public int PostEmergencyData(string param,int userID, string reporter,string Opinion, string Undertakeman, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int result = 0;
            int eventID = 0;
            string strEventCode = "";
            // Null input, blank input and the JSON literal null all leave infos null and end in
            // code 1001.
            List<ValsaTix.EmergencyInfo> infos = string.IsNullOrWhiteSpace(param) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<List<ValsaTix.EmergencyInfo>>(param);
            if (infos == null)
            {
                statusCode = "1001";
                errMsg = "EX1001：事件信息为空";
                return 0;
            }
            //表单插入数据
            foreach (EmergencyInfo info in infos)
            {
                result = SaveEmergencyData(info,userID, reporter, Opinion, Undertakeman,out eventID, out strEventCode, out errMsg);
                // errMsg here is the last value written inside SaveEmergencyData, which is the
                // flow post's when the save got that far. A message from that step therefore fails
                // the batch even when the item returned 1. A UserID below 1 also lands here,
                // because eventID stays 0.
                if(eventID<1||strEventCode==""||errMsg!="")
                {
                    statusCode = "1001";
                    errMsg = "EX1001：事件信息保存失败，" + errMsg;
                    return result;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns 1 on success, and 0 when UserID is below 1 or any step throws. On 0, the out
        /// values keep whatever was set before the failure, so eventID and eventCode may already
        /// describe a saved event.
        /// </summary>
        public int SaveEmergencyData(EmergencyInfo info,int UserID,string reporter,string Opinion, string Undertakeman, out int eventID, out string eventCode, out string errMsg)
        {
            string statusCode = "";
            eventID = 0;
            eventCode = "";
            errMsg = "";
            if (UserID < 1)
            {
                return 0;//参数错误               
            }
            try
            {
                //根据事件名称获取到事件表名称
                string queryStr = string.Format("select 业务编码,事件名称,事件主表 from 工单事件配置表 where 事件名称='{0}'", "抢险任务上报");
                System.Data.DataTable dtyijz = Robot.DatabaseHelper.Instance.ExecuteDataTable(queryStr, ref errMsg);
                if (dtyijz == null || dtyijz.Rows.Count == 0)
                {
                    throw new Exception("未查询到相应的事件");
                }
                string bizCode = dtyijz.Rows[0]["业务编码"].ToString();
                string eventName = dtyijz.Rows[0]["事件名称"].ToString();
                string mainTable = dtyijz.Rows[0]["事件主表"].ToString();       
                string station = "";
                // The first station returned for the user is used; if there is none, the station
                // field and the case's station are both empty.
                CityServer.Lawer.Results<string> result = TelnoDex.WorkFlowManageOper.GetStation(UserID.ToString(), "", "");
                if (result.getMe.Count < 1)
                {
                    station = "";
                }
                else
                {
                    station = result.getMe[0];
                }
                //插入数据关联业务表
                TelnoDex.EventInfoPostParam eventInfoPostParam = new TelnoDex.EventInfoPostParam();
                eventInfoPostParam.DataParam = new TelnoDex.FlowInfoPostParam();
                eventInfoPostParam.TableName = mainTable;
                eventInfoPostParam.EventName = eventName;
                eventInfoPostParam.DataParam.caseInfo.UserID = UserID;                             
                eventInfoPostParam.DataParam.flowNodeMeta.Values.Add(new TelnoDex.TableValue("GIS图层", info.GISLayer));
                eventInfoPostParam.DataParam.flowNodeMeta.Values.Add(new TelnoDex.TableValue("GIS编号", info.GISNo));
                eventInfoPostParam.DataParam.flowNodeMeta.Values.Add(new TelnoDex.TableValue("坐标位置", info.position));
                eventInfoPostParam.DataParam.flowNodeMeta.Values.Add(new TelnoDex.TableValue("处理站点", station));
                eventInfoPostParam.DataParam.flowNodeMeta.Values.Add(new TelnoDex.TableValue("任务描述", Opinion));
                eventInfoPostParam.BizCode = bizCode;
                // SaveEventData fills eventID and eventCode, and the flow post below is addressed
                // by that event code, so this call must come first.
                if (TelnoDex.EventMethod.SaveEventData(eventInfoPostParam, out eventID, out eventCode, out errMsg) < 1)
                {
                    throw new Exception("数据插入失败,可能是字段不符");
                }
                 //新建流程并跳转下一环节
                TelnoDex.FlowConfigOper FCOper = new TelnoDex.FlowConfigOper();
                TelnoDex.FlowInfoPostParam flowInfoPostParam = new TelnoDex.FlowInfoPostParam();
                flowInfoPostParam.caseInfo.Direction = 1;
                flowInfoPostParam.caseInfo.EventCode = eventCode;
                flowInfoPostParam.caseInfo.EventMainTable = mainTable;
                flowInfoPostParam.caseInfo.EventName = eventName;
                flowInfoPostParam.caseInfo.FlowName = "抢险任务";//从抢险任务开始进行配置
                flowInfoPostParam.caseInfo.NodeName = "派单";
                flowInfoPostParam.caseInfo.Station = station;
                flowInfoPostParam.caseInfo.UserID = UserID;               
                flowInfoPostParam.caseInfo.Opinion = Opinion;
                flowInfoPostParam.caseInfo.Undertakeman = Undertakeman;
                // Only errMsg leaves the method from this call; its statusCode goes into a local
                // variable.
                FCOper.PostFlowNodeData(flowInfoPostParam, out statusCode, out errMsg);               
            }
            catch (Exception)
            {
                return 0;
            }
            return 1;//正常
        }        
    }
}
