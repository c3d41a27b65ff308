/*
 * Builds and sends the data for a Word report when an emergency-repair case finishes. It only acts
 * when the case's flow is "应急抢修流程". For that flow it reads the case row from its event table and
 * turns its text columns into a properties object. It fetches the case's procedure history and
 * converts each step into a numbered Datasflow row with a 办理状态 label. It adds the first site
 * picture as base64 when there is one. It then looks up the handling user's name and passes
 * everything to exportWord.GetWordUrl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelnoDex;
using System.Net;
using System.Data;
using Robot;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CityServer.Lawer;
using CityWorkFlow.Module;
using CityServer.ELDANEX.Model;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.ELDANEX.Interface
{
    public class patrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// Runs once a case finishes. Every other flow name falls through and does nothing.
        /// </summary>
        public override void AfterFinish(FlowInfoPostParam param)
        {
            string eventType = "应急事故报告";
            // The event type is appended to the export route, giving "jalsadex/应急事故报告".
            string expoWordRouter = "jalsadex/" + eventType;
            string flowName = param.caseInfo.FlowName;
            string eventCode = param.caseInfo.EventCode;
            string table = param.caseInfo.EventMainTable;
            int dealPerson = param.caseInfo.UserID;
            // Serves as the ref argument of both database calls and ends up holding the 名称 found
            // for dealPerson.
            string userName = "";
            string jsonString = "";
            string picImageName = "";
            string pathPic = "";
            string pjpgImage = "";
            string wordPicStr = "";
            // Starts empty; the row loop replaces it with the split picture list.
            string[] pictureArr = new string[] { };
            string caseID = param.caseInfo.CaseNo;

            if (flowName == "应急抢修流程")
            {
                // Single quotes in the event code are doubled so they stay inside the literal, and
                // a null code becomes an empty string; A'1 becomes 'A''1'.
                string sql = "select  单位名称, 单位地址, 性质, 产能, 事故时间, 事故地点, 事故现场情况,事故经过,事故伤亡人数,初步估计直接经济损失,现场图片 from " + table + " where 事件编号 = '" + (eventCode ?? "").Replace("'", "''") + "' ";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref userName);
                // Each row overwrites the previous values, so when several rows share the event
                // code the last one is what gets exported.
                foreach (DataRow dr in dt.Rows)
                {
                    // Holds only the ten text columns; 现场图片 is left out here and handled as a
                    // picture below.
                    wordPicStr = JsonConvert.SerializeObject(new JObject()
                    {
                            { "单位名称",DBTool.ToString(dr["单位名称"]) },
                            { "单位地址",DBTool.ToString(dr["单位地址"]) },
                            { "性质",DBTool.ToString(dr["性质"]) },
                            { "产能",DBTool.ToString(dr["产能"]) },
                            { "事故时间",DBTool.ToString(dr["事故时间"]) },
                            { "事故地点",DBTool.ToString(dr["事故地点"]) },
                            { "事故现场情况",DBTool.ToString(dr["事故现场情况"]) },
                            { "事故经过",DBTool.ToString(dr["事故经过"]) },
                            { "事故伤亡人数",DBTool.ToString(dr["事故伤亡人数"]) },
                            { "初步估计直接经济损失",DBTool.ToString(dr["初步估计直接经济损失"]) }
                    });
                    // Only the first comma-separated entry is used: "a.jpg,b.jpg" leads to a path
                    // ending in "a.jpg".
                    pictureArr = DBTool.ToString(dr["现场图片"]).Split(',');
                    // The picture entry is appended right after "UpLoadFiles" with no separator
                    // added, so any leading separator has to come from the stored value.
                    pathPic = AppHome.BaseDirectory + "\\BufFile\\OutFiles\\UpLoadFiles" + pictureArr[0];
                }

                // DataList[0] is read as a JSON array of procedure steps and deserialized into
                // Datasflow.
                var fetchResult = (ResultData<string>)WorkFlowSupport.FetchCaseProcedureNew(caseID);
                List<Datasflow> retDatasflows = JsonConvert.DeserializeObject<List<Datasflow>>(fetchResult.DataList[0]);
                List<Datasflow> qxDatasflows = new List<Datasflow>();
                // Each step is copied into a fresh Datasflow with a 1-based index, so the third
                // step gets index 3.
                for (int m = 0; m < retDatasflows.Count; m++)
                {
                    Datasflow DatasflowItem = new Datasflow();
                    DatasflowItem.index = m + 1;
                    // Replacing "T" turns an ISO-style timestamp into one with a space between
                    // date and time. 办完时间 uses ?. because a step still in progress can have no
                    // finish time.
                    DatasflowItem.承办时间 = retDatasflows[m].承办时间.Replace("T", " ");
                    DatasflowItem.承办人 = retDatasflows[m].承办人;
                    DatasflowItem.承办部门 = retDatasflows[m].承办部门;
                    DatasflowItem.步骤名称 = retDatasflows[m].步骤名称;
                    DatasflowItem.处理时长 = retDatasflows[m].处理时长;
                    DatasflowItem.办完时间 = retDatasflows[m].办完时间?.Replace("T", " ");
                    DatasflowItem.交办意见 = retDatasflows[m].交办意见;
                    // The first step is always labelled "创建", whatever its 移交方向.
                    if (m == 0)
                    {
                        DatasflowItem.办理状态 = "创建";
                    }
                    else
                    {
                        // A 移交方向 of 1 is split by whether the step is finished: no 办完时间 gives
                        // "待办", otherwise "移交".
                        if (retDatasflows[m].移交方向 == 1)
                        {
                            if (retDatasflows[m].办完时间 == "" || retDatasflows[m].办完时间 == null)
                            {
                                DatasflowItem.办理状态 = "待办";
                            }
                            else
                            {
                                DatasflowItem.办理状态 = "移交";
                            }
                        }
                        else if (retDatasflows[m].移交方向 == -1)
                        {
                            DatasflowItem.办理状态 = "回退";
                        }
                        else if (retDatasflows[m].移交方向 == 0)
                        {
                            DatasflowItem.办理状态 = "平移";
                        }
                        else if (retDatasflows[m].移交方向 == -4)
                        {
                            DatasflowItem.办理状态 = "挂起";
                        }
                        else if (retDatasflows[m].移交方向 == -3)
                        {
                            DatasflowItem.办理状态 = "注销";
                        }
                        else if (retDatasflows[m].移交方向 == 999)
                        {
                            DatasflowItem.办理状态 = "移交";
                        }
                        else
                        {
                            DatasflowItem.办理状态 = "已办";
                        }
                    }
                    qxDatasflows.Add(DatasflowItem);
                }
                // Serialized as an array, this list becomes table "T" in the report JSON.
                var dataflowsJsonStr = JsonConvert.SerializeObject(qxDatasflows);

                // Without a picture the payload is {"properties":{...},"tables":{"T":[...]}}. With
                // one, a "pictures" object keyed "现场图片" is added.
                if (string.IsNullOrWhiteSpace(pictureArr[0]))
                {
                    jsonString = "{\"properties\":" + wordPicStr + ",\"tables\":{\"T\":" + dataflowsJsonStr + "}}";
                }
                else
                {
                    WebClient wc = new WebClient();
                    // Reads the file bytes from the built path and encodes them as base64 for the
                    // binData field.
                    pjpgImage = Convert.ToBase64String(wc.DownloadData(pathPic));
                    picImageName = "{\"maintainAspectRatio\":true,\"binData\":\"" + pjpgImage + "\"}";
                    jsonString = "{\"properties\":" + wordPicStr + ",\"tables\":{\"T\":" + dataflowsJsonStr + "},\"pictures\":{\"现场图片\":" + picImageName + "}}";
                }

                // dealPerson is an int, so it is formatted straight into the query.
                string sqlsub = string.Format("select 名称 from [FLOW_USERS] where [用户ID] = {0} ", dealPerson);
                userName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlsub, ref userName));

                exportWord expo = new exportWord();
                // Receives the event code, table, resolved user name, event type, route and the
                // assembled JSON.
                expo.GetWordUrl(eventCode, table, userName, eventType, expoWordRouter, jsonString);
            }

        }

    }
}
