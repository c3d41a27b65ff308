/*
 * Reads a case's handling history from LANDFLOWGLOB, joined to node names in flownode and to
 * handler names in FLOW_USERS. GetTimeAxis returns every record in ascending 承办时间 order as
 * TimeAxis entries. GetThroughFlowSteps walks the same history newest first and collects distinct
 * node names. Of the two parallel activities it keeps only the latest occurrence, then reverses
 * the list into chronological order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MapgisCity_WorkFlowForm.Code.Entity.GD;
using Robot;
using CityServer.Lawer;

namespace MapgisCity_WorkFlowForm.Code.Module
{
    /// <summary>
    /// 时间轴
    /// </summary>
    public class TimeAxisManager
    {
        /// <summary>
        /// 根据案件编号，查询当前办理过程
        /// </summary>
        /// <param name="caseNo">案件编号</param>
        /// <returns>返回案件的处理过程</returns>
        public static ResultData<TimeAxis> GetTimeAxis(string caseNo)
        {
            string zn = @"  select  b.节点名称 ,c.名称,a.承办意见,a.承办人ID,a.承办时间,a.[活动ID] from [LANDFLOWGLOB] a  inner join flownode b on  a.活动ID=B.活动ID  
                                  left join FLOW_USERS c on a.承办人ID=C.用户ID where 案件编号='" + (caseNo ?? "").Replace("'", "''") + "' order by a.承办时间   ";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(zn);
            ResultData<TimeAxis> result = new ResultData<TimeAxis>();
            // Because FLOW_USERS is left-joined, a handler with no user row has a DBNull name,
            // which becomes an empty string.
            foreach (DataRow model in dt.Rows)
            {
                TimeAxis taxis = new TimeAxis();
                taxis.ActiveName = model["节点名称"].ToString();
                taxis.TransactionMan = model["名称"].ToString();
                taxis.OptionMsg = model["承办意见"].ToString();
                taxis.TransactTime = model["承办时间"].ToString();
                taxis.TransactionManId = model["承办人ID"].ToString();
                result.DataList.Add(taxis);
            }
            result.Success();
            return result;
        }


            /// <summary>
            /// 根据案件编号，查询当前办理过程
            /// 并更具并行步骤取前两个并行步骤中间步骤的所有节点名称
            /// </summary>
            /// <param name="caseNo">案件编号</param>
            /// <returns>返回案件的处理过程</returns>
            public static ResultData<string> GetThroughFlowSteps(string caseNo, string parallelingStep)
        {
            string zn = @"  select  b.节点名称 ,c.名称,a.承办意见,a.承办时间,a.[活动ID] from [LANDFLOWGLOB] a  inner join flownode b on  a.活动ID=B.活动ID  
                                  left join FLOW_USERS c on a.承办人ID=C.用户ID where 案件编号='" + (caseNo ?? "").Replace("'", "''") + "' order by a.承办时间 desc  ";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(zn);
            // parallelingStep must contain at least two '|'-separated activity IDs; only the first
            // two are compared.
            string[] steps= parallelingStep.Split('|');
            List<string> stepsNames = new List<string>();
            bool hasActive = false;
            foreach (DataRow model in dt.Rows)
            {
                // Activity IDs are compared as strings against the two parallel step IDs.
                if (model["活动ID"].ToString() == steps[0]|| model["活动ID"].ToString() == steps[1])
                {
                    // Rows are sorted newest first, so only the most recent row matching either
                    // parallel ID is kept, and any later match is skipped.
                    if (!hasActive)   //避免流转途中回跳导致同一个节点多次获得
                    {
                        stepsNames.Add(model["节点名称"].ToString());
                        hasActive = true;
                    }
                }
                else
                {
                    bool isExist = false;
                    // Other node names are added once, at their most recent occurrence; the check
                    // also covers the parallel node name already added.
                    foreach (string names in stepsNames)
                    {
                        if (names == model["节点名称"].ToString())
                        {
                            isExist = true;
                        }
                    }
                    if (!isExist)
                    {
                        stepsNames.Add(model["节点名称"].ToString());
                    }
                }

            }
            ResultData<string> result = new ResultData<string>();
            //大索引在前是流转的时间顺序; 所有索引后缀打印是时间流转的逆序, 转回正顺序即可;
            for (int i = stepsNames.Count - 1; i >= 0; i-- ) {
                result.DataList.Add(stepsNames[i]);
            }
            result.Success();
            return result;
        }
    }
}
