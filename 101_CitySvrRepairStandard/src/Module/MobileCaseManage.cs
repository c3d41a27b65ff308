/*
 * Serves the mobile side of repair work orders. One query lists the cases at the 工单维修 workflow
 * node, another builds one case's detail from four result sets, and the other public methods
 * record each field action: read, accept, arrive, delay, repair, finish and return. Each action
 * method checks caseIsBack before writing, and that check needs the case to still have a
 * CIV_GD_WX_CASE_FLOW row. CaseBack deletes that row, so once a case is returned every later
 * action on it answers -408. Most actions stamp a status or time on CIV_GD_WX_FEEDBACK, then
 * append a CIV_GD_WX_REPORT row naming the actor from FLOW_USERS and the department from
 * WorkFlowSupport; FetchCaseDetail reads those report rows back.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using CitySvr_Repair_Standard.Entity;
using Robot;
using CityServer.Lawer;
using CaseManageEntity = CitySvr_Repair_Standard.Entity.CaseManageEntity;
using MapgisCity_BRITENIX_Product;
using CityWorkFlow.Module;
using CityWorkFlow.Entity;

namespace CitySvr_Repair_Standard.Module
{
    /// <summary>
    /// 用于处理移动端对工单的请求
    /// </summary>
    public class MobileCaseManage
    {
        /// <summary>
        /// 获取维修中的工单列表
        /// </summary>
        public ResultData<CaseItemV2> GetMaintenanceDoingCase(int UserID)
        {
            // The result starts at -403 with "no result", but only two outcomes leave this method:
            // -404 for a null table, or 200 after the loop. A query that runs and returns zero
            // rows therefore still reports 200 with an empty list, and -403 is never returned.
            ResultData<CaseItemV2> resultData = new ResultData<CaseItemV2>();
            resultData.ResultCode = -403;
            resultData.ResultMessage = "未查询到结果";

            string sqlStr;
            string sqlTemp;
            //判断工单表是否存在“表卡号”列
            string str1 = "";
            // The outcome of this column check is used twice. It decides whether the SELECT
            // includes main.表卡号. Per row, it also decides whether the meter number is read or the
            // user's name and phone are folded into Description instead.
            bool isHasMeterId = DatabaseHelper.Instance.ExistColumn("CIV_GD_WX_CASELIST", "表卡号", ref str1);

          // The {0} after main.用户电话 is a string.Format slot for the optional meter column. The
          // comma-separated tables after the LEFT JOINs are inner-joined through the WHERE clause.
          // A case is listed only if it has a flow link row, a FLOWDOINGCASE row at the node named
          // 工单维修, and a feedback row. Subquery D keeps only each case's delay row with the highest
          // ID. landPre is the previous step and supplies 承办意见. Columns read below but not named
          // here, such as 处理状态 or 分派人员, arrive through feedback.*, the only wildcard.
          sqlTemp = @"                
                   select main.CaseID 工单ID
                    , main.EVENTID
                    , main.EVENTSOURCE
                    , main.发生地址
                    , main.接报时间
                    , main.紧急程度
                    , main.处理级别
                    , main.反映内容
                    , main.CASECODE
					, main.反映类别
					, main.坐标
                    , main.图片
                    , main.录音
                    , main.受理备注
                    , main.事件描述
                    , main.用户姓名
                    , main.用户电话{0}
                    ,e.LayerName,e.FieldName,e.FieldValue
                    , doing.ID0
                    , doing.案件编号
                    , doing.案件名称
                    , doing.流程名称
                    , doing.流程ID
                    , doing.活动名称
                    , doing.活动ID
                    , doing.承办人
                    , doing.承办人ID
                    , landPre.承办意见
                    , doing.承办时间
                    , doing.移交方向
                    , node.节点类型
                    , caseJoin.CaseNO
                    , node.节点ID
					, feedback.* 
					, case when feedback.阅单时间 is not null then '已阅读' else '未阅读' end as 是否阅读
                    , E.EVENTCODE,D.APPLYTIME,D.APPLYFINISHTIME,D.STATE
                from CIV_GD_WX_CASELIST main 
                    LEFT JOIN 
                   (SELECT A.* FROM CIV_GD_CASEDELAY A, (SELECT CASEID,MAX(ID) ID FROM CIV_GD_CASEDELAY GROUP BY CASEID) B WHERE A.ID=B.ID) D 
                    ON main.CASEID=D.CASEID 
                    LEFT JOIN CIV_GD_PATROLEVENT E ON main.EVENTID=E.ID
                    , FLOWDOINGCASE doing
                    , FLOWNODE node
                    , FLOWCTRLTBL caseInfo
                    , LANDFLOWGLOB landNow left join LANDFLOWGLOB landPre on landNow.PRESTEP = landPre.ID0
                    , CIV_GD_WX_CASE_FLOW caseJoin
					, CIV_GD_WX_FEEDBACK feedback
                where landNow.ID0 = doing.ID0
                    and doing.活动ID = node.活动ID
                    and doing.流程ID = caseInfo.流程ID
                    and caseJoin.CaseID = main.CaseID
                    and caseJoin.CaseNO = doing.案件编号
					and main.CaseID = feedback.CaseID
                    and node.节点名称 = '工单维修'
                    and main.EXIST = 1";

            //1.根据查询条件拼接查询SQL语句
            if (UserID != 0)
            {
                // UserID 0 means no handler filter; UserID 15, for example, appends " and
                // doing.承办人ID=15". This text is appended before string.Format runs, and since it
                // contains no braces the {0} slot is unaffected.
                sqlTemp = sqlTemp + " and doing.承办人ID=" + UserID;
            }
            if (isHasMeterId)
            {
                // With the column present, {0} becomes ",main.表卡号", so the select list reads
                // "main.用户电话,main.表卡号". Without the column the slot is replaced by an empty
                // string.
                sqlStr = string.Format(sqlTemp, ",main.表卡号");
            }
            else
            {
                sqlStr = string.Format(sqlTemp,"");
            }
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlStr);
            // A null table is the only failure reported here, as -404. An empty table falls
            // through to the 200 result with an empty list.
            if (dt == null)
            {
                resultData.ResultCode = -404;
                resultData.ResultMessage = "查询数据库失败";
                return resultData;
            }

            // Loaded once before the loop. Each row's 处理级别 value is then matched against NODEVALUE
            // to get its display name.
            List<DataDict> listDict = WorkFlowSupport.getDataDict("维修工单处理级别");
            // Builds one CaseItemV2 per row in query order. Column names used below must match the
            // query's aliases or the feedback.* columns, because the DataRow indexer throws on an
            // unknown name and this method has no catch.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                CaseItemV2 caseInfo = new CaseItemV2();
                DataRow row = dt.Rows[i];
                caseInfo.CaseID = row["工单ID"].ToString();
                caseInfo.CaseNO = row["CaseNO"].ToString();
                caseInfo.CaseCode = row["CaseCode"].ToString();
                caseInfo.EventID = row["EventID"].ToString();
                caseInfo.Address = row["发生地址"].ToString();
                caseInfo.ReportContent = row["反映内容"].ToString();
                caseInfo.EmergencyLevel = row["紧急程度"].ToString();
                caseInfo.Level = "";
                // The comparison is done on strings. When no dictionary entry matches, Level keeps
                // the empty string set just above.
                DataDict dataDict = listDict.FirstOrDefault(k=>k.NODEVALUE.ToString() == row["处理级别"].ToString());
                if (dataDict != null)
                {
                    caseInfo.Level = dataDict.NODENAME;
                }
                caseInfo.EventClass = row["反映内容"].ToString();
                caseInfo.EventType = row["反映类别"].ToString();
                caseInfo.Position = row["坐标"].ToString();
                caseInfo.FlowName = row["流程名称"].ToString();
                caseInfo.FlowID = row["流程ID"].ToString();
                caseInfo.ID0 = row["ID0"].ToString();
                caseInfo.CaseCode = row["CASECODE"].ToString();
                caseInfo.ActiveID = row["活动ID"].ToString();
                caseInfo.ActiveName = row["活动名称"].ToString();
                caseInfo.Opinion = row["承办意见"].ToString();
                caseInfo.Direction = row["移交方向"].ToString();
                caseInfo.UserName = row["承办人"].ToString();
                caseInfo.UserID = row["承办人ID"].ToString();
                // Node type "2" gives IsOver "1"; any other value, including an empty one, gives
                // "0".
                caseInfo.IsOver = row["节点类型"].ToString() == "2" ? "1" : "0";
                caseInfo.State = row["处理状态"].ToString();
                caseInfo.EventSource = row["EventSource"].ToString();
                caseInfo.Picture = row["图片"].ToString();
                caseInfo.Recording = row["录音"].ToString();
                caseInfo.DispatchMan = row["分派人员"].ToString();
                caseInfo.Description = row["事件描述"].ToString();
                caseInfo.UserTrueName = Convert.ToString(row["用户姓名"]);
                caseInfo.UserTel = Convert.ToString(row["用户电话"]);
                // When there is no meter column and either the name or the phone is non-empty,
                // both are prefixed onto Description. For example, an empty name and phone 123
                // produce "用户姓名:;用户电话:123;" followed by the original description. When both are
                // empty, Description is left unchanged.
                if (isHasMeterId)
                {
                    caseInfo.WaterMeterNo = Convert.ToString(row["表卡号"]);
                }
                else
                {
                    if (!string.IsNullOrEmpty(caseInfo.UserTrueName) || !string.IsNullOrEmpty(caseInfo.UserTel))
                    {
                        string userTel = "用户姓名:" + caseInfo.UserTrueName + ";用户电话:" + caseInfo.UserTel + ";";
                        caseInfo.Description = userTel + caseInfo.Description;
                    }
                }

                caseInfo.Address = row["发生地址"].ToString();
                caseInfo.Remark = row["受理备注"].ToString();

                // Each time field is normalised to yyyy-MM-dd HH:mm:ss when it parses, and the raw
                // text is kept otherwise. A NULL column gives "" from ToString;
                // Convert.ToDateTime("") then throws and the catch stores "". Missing times
                // therefore come out as empty strings and do not fail the row.
                try
                {
                    caseInfo.ReceiveTime = Convert.ToDateTime(row["接报时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch
                {
                    caseInfo.ReceiveTime = row["接报时间"].ToString();
                }
                try
                {
                    caseInfo.AcceptTime = Convert.ToDateTime(row["承办时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    caseInfo.AcceptTime = row["承办时间"].ToString();
                }
                try
                {
                    caseInfo.PredictFinishTime = Convert.ToDateTime(row["预计完成时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    caseInfo.PredictFinishTime = row["预计完成时间"].ToString();
                }
                try
                {
                    caseInfo.DelayFinishTime = Convert.ToDateTime(row["延期完成时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    caseInfo.DelayFinishTime = row["延期完成时间"].ToString();
                }
                // 是否阅读 is computed in the SQL from 阅单时间, which CaseRead sets. It is '已阅读' once
                // that column is non-null and '未阅读' before then.
                caseInfo.IsRead = row["是否阅读"].ToString();
                caseInfo.ReportMan = row["上报人"].ToString();
                caseInfo.ReportDepartment = row["上报人部门"].ToString();
                try
                {
                    caseInfo.OccurTime = Convert.ToDateTime(row["上报时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    caseInfo.OccurTime = row["上报时间"].ToString();
                }
                caseInfo.DispatchMan = row["分派人员"].ToString();
                caseInfo.DispatchDepartment = row["分派部门"].ToString();
                try
                {
                    caseInfo.DispatchTime = Convert.ToDateTime(row["分派时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    caseInfo.DispatchTime = row["分派时间"].ToString();
                }
                caseInfo.RepairMan = row["维修人员"].ToString();
                caseInfo.RepairDepartment = row["维修部门"].ToString();
                try
                {
                    caseInfo.ConfirmTime = Convert.ToDateTime(row["接单时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    caseInfo.ConfirmTime = row["接单时间"].ToString();
                }
                try
                {
                    caseInfo.ArriveTime = Convert.ToDateTime(row["到场时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    caseInfo.ArriveTime = row["到场时间"].ToString();
                }
                try
                {
                    caseInfo.RepairTime = Convert.ToDateTime(row["维修时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    caseInfo.RepairTime = row["维修时间"].ToString();
                }
                try
                {
                    caseInfo.CaseFinishTime = Convert.ToDateTime(row["修复时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    caseInfo.CaseFinishTime = row["修复时间"].ToString();
                }
                caseInfo.VerifyMan = row["审核人员"].ToString();
                caseInfo.VerifyDepartment = row["审核部门"].ToString();
                try
                {
                    caseInfo.VerifyTime = Convert.ToDateTime(row["审核时间"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                catch (Exception)
                {
                    caseInfo.VerifyTime = row["审核时间"].ToString();
                }
                // These columns come from the LEFT JOINs, so they are NULL when the case has no
                // patrol event or no delay request. Convert.ToString turns DBNull into an empty
                // string.
                caseInfo.EventCode = Convert.ToString(row["EVENTCODE"]);
                // STATE, APPLYTIME and APPLYFINISHTIME come from the single newest delay row per
                // case, as chosen by subquery D.
                caseInfo.DelayRequestState = Convert.ToString(row["STATE"]);
                caseInfo.DelayRequestTime = Convert.ToString(row["APPLYTIME"]);
                caseInfo.DelayTargetTime = Convert.ToString(row["APPLYFINISHTIME"]);
                caseInfo.LayerName = Convert.ToString(row["LayerName"]);
                caseInfo.FieldName = Convert.ToString(row["FieldName"]);
                caseInfo.FieldValue = Convert.ToString(row["FieldValue"]);
                resultData.DataList.Add(caseInfo);
            }
            resultData.ResultCode = 200;
            resultData.ResultMessage = "查询成功";
            return resultData;
        }

        /// <summary>
        /// 获取工单的详细信息
        /// </summary>
        public static ResultData<CaseFullyDetail> FetchCaseDetail(int caseID)
        {
            // Any exception inside the try ends in ResultCode -200. The message is errMsg when the
            // database helper filled it, and the exception text otherwise.
            ResultData<CaseFullyDetail> reuslt = new ResultData<CaseFullyDetail>();
            string errMsg = "";
            try
            {
                #region 获取SQL
                // Four statements are sent as one semicolon-separated batch. The code below reads
                // the DataSet tables by position: Tables[0] is the case joined with feedback, [1]
                // the field reports, [2] the delay records and [3] the return records. The
                // NODENAME subquery turns 处理级别 into its display name from the 维修工单处理级别 dictionary,
                // matching the in-memory lookup in GetMaintenanceDoingCase.
                string sqlStr = "SELECT E.EVENTCODE,D.NODENAME,L.*,F.* FROM CIV_GD_WX_CASELIST L "
                                + "LEFT JOIN CIV_GD_PATROLEVENT E ON L.EVENTID = E.ID "
                                + "LEFT JOIN (SELECT NODEVALUE,NODENAME FROM SYSDATADICTIONARY "
                                + "WHERE PARENTID IN (SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME='维修工单处理级别')) D ON L.处理级别=D.NODEVALUE,"
                                + "CIV_GD_WX_FEEDBACK F WHERE L.CASEID=F.CASEID AND L.CaseID ={0};";
                //获取人工环节上报信息
                sqlStr = sqlStr + "SELECT * FROM CIV_GD_WX_REPORT WHERE CASEID={0} AND 类型名 IN ('到场','维修','完工') ORDER BY 上报时间 DESC;";
                sqlStr = sqlStr + "SELECT * FROM CIV_GD_CASEDELAY WHERE CASEID ={0} ORDER BY APPLYTIME DESC;";//延期记录
                sqlStr = sqlStr + "SELECT * FROM CIV_GD_CASEBACK WHERE CASEID = {0} ORDER BY BACKTIME DESC";
                // A single Format call fills every {0} in all four statements with caseID. For
                // example, 7 yields "L.CaseID =7" in the first statement and "CASEID=7" in the
                // second.
                sqlStr = string.Format(sqlStr, caseID);
                #endregion

                //执行SQL语句
                DataSet dataSet = DatabaseHelper.Instance.ExecuteDataSet(sqlStr, out errMsg);
                // Only the case table is required. The feedback table is inner-joined, so a case
                // without a CIV_GD_WX_FEEDBACK row also yields zero rows here. The thrown message
                // becomes the -200 result.
                if (dataSet == null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
                    throw new Exception("没有查询到详情信息");

                //获取工单信息
                DataRow row = dataSet.Tables[0].Rows[0];
                CaseFullyDetail info = new CaseFullyDetail();
                CaseItemV2 baseInfo = new CaseItemV2();

                #region 获取基本信息
                //基本信息
                baseInfo.CaseID = row["CaseID"].ToString();
                baseInfo.CaseNO = Convert.ToString(row["CaseNo"]);
                baseInfo.CaseCode = Convert.ToString(row["CaseCode"]);
                baseInfo.EventCode = row["EVENTCODE"].ToString();
                baseInfo.EventClass = row["反映内容"].ToString();
                baseInfo.EventType = row["反映类别"].ToString();
                baseInfo.ReportMan = row["上报人"].ToString();
                baseInfo.ReportDepartment = row["上报人部门"].ToString();
                baseInfo.OccurTime = Convert.ToString(row["发生时间"]);
                baseInfo.EmergencyLevel = row["紧急程度"].ToString();
                // NODENAME comes from the dictionary LEFT JOIN. It is NULL when no entry matches,
                // which becomes "".
                baseInfo.Level = Convert.ToString(row["NODENAME"]);
                // This assignment replaces the 上报人 value set a few lines above, so ReportMan ends
                // up holding 反映人.
                baseInfo.ReportMan = row["反映人"].ToString();
                baseInfo.ReportGroup = row["反映人部门"].ToString();
                baseInfo.UserCode = row["用户编号"].ToString();
                baseInfo.UserTel = row["用户电话"].ToString();
                baseInfo.UserTrueName = row["用户姓名"].ToString();
                //补充字段
                baseInfo.ReportType = row["反映类别"].ToString();
                baseInfo.ReportContent = row["反映内容"].ToString();
                baseInfo.EventSource = row["EventSource"].ToString();
                baseInfo.Picture = row["图片"].ToString();
                baseInfo.Recording = row["录音"].ToString();
                baseInfo.Position = row["坐标"].ToString();
                baseInfo.DispatchMan = row["分派人员"].ToString();
                baseInfo.DispatchDepartment = row["分派部门"].ToString();
                baseInfo.RepairMan = row["维修人员"].ToString();
                baseInfo.RepairDepartment = row["维修部门"].ToString();
                baseInfo.Description = row["事件描述"].ToString();
                baseInfo.UserTrueName = row["用户姓名"].ToString();
                baseInfo.UserTel = row["用户电话"].ToString();
                // The list query prefixes name and phone only when there is no meter column. Here
                // they are prefixed whenever either one is non-empty.
                if (!string.IsNullOrEmpty(baseInfo.UserTrueName) || !string.IsNullOrEmpty(baseInfo.UserTel))
                {
                    string userTel = "用户姓名:" + baseInfo.UserTrueName + ";用户电话:" + baseInfo.UserTel + ";";
                    baseInfo.Description = userTel + baseInfo.Description;
                }
                baseInfo.Address = row["发生地址"].ToString();
                baseInfo.Remark = row["受理备注"].ToString();
                baseInfo.DispatchTime = Convert.ToString(row["分派时间"]);
                baseInfo.PredictFinishTime = Convert.ToString(row["预计完成时间"]);
                baseInfo.DelayFinishTime = Convert.ToString(row["延期完成时间"]);
                info.BaseInfo = baseInfo;
                #endregion

                // info is added before its lists are filled. The list holds that same object, so
                // the list assignments below are visible through the result.
                reuslt.ResultCode = 200;
                reuslt.ResultMessage = "获取信息成功";
                reuslt.DataList.Add(info);

                //工单处理信息
                if (dataSet.Tables[1].Rows.Count > 0)
                {
                    // Each list is created only when its table has rows; for an empty table this
                    // method leaves the property unassigned. Rows come back newest 上报时间 first and
                    // are limited to the types 到场, 维修 and 完工.
                    info.ProcessInfoList = new List<WorkBillProcess>();
                    foreach (DataRow row_step in dataSet.Tables[1].Rows)
                    {
                        WorkBillProcess c = new WorkBillProcess();
                        c.WorkBillState = row_step["类型名"].ToString();
                        // Convert.ToInt32 throws on a NULL 上报人ID, and that exception sends the
                        // whole call to the catch.
                        c.ReporterID = Convert.ToInt32(row_step["上报人ID"]);
                        c.ReporterName = Convert.ToString(row_step["上报人"]);
                        c.ReporterDept = Convert.ToString(row_step["上报人部门"]);
                        c.Time = Convert.ToString(row_step["上报时间"]);
                        c.Images = row_step["照片"].ToString();
                        c.Audios = row_step["录音"].ToString();
                        c.Remark = row_step["描述"].ToString();
                        info.ProcessInfoList.Add(c);
                    }
                }

                //延期信息
                if (dataSet.Tables[2].Rows.Count > 0)
                {
                    // Table 2 holds every delay record for the case, newest APPLYTIME first. The
                    // list query, by contrast, keeps only the latest one by ID.
                    info.DelayInfoList = new List<CaseDelayInfo>();
                    foreach (DataRow row_step in dataSet.Tables[2].Rows)
                    {
                        CaseDelayInfo c = new CaseDelayInfo();
                        c.ID = row_step["ID"].ToString();
                        c.CaseID = row_step["CaseID"].ToString();
                        c.ApplyMan = row_step["ApplyMan"].ToString();
                        c.ApplyGroup = row_step["ApplyGroup"].ToString();
                        c.ApplyTime = Convert.ToString(row_step["ApplyTime"]);
                        c.ApplyFinishTime = Convert.ToString(row_step["ApplyFinishTime"]);
                        c.VerifyMan = row_step["VerifyMan"].ToString();
                        c.VerifyGroup = row_step["VerifyGroup"].ToString();
                        c.VerifyTime = Convert.ToString(row_step["VerifyTime"]);
                        c.State = row_step["State"].ToString();
                        c.Reason = row_step["Reason"].ToString();
                        info.DelayInfoList.Add(c);
                    }
                }

                //退单信息
                if (dataSet.Tables[3].Rows.Count > 0)
                {
                    // Table 3 holds the return history that CaseBack writes, newest BACKTIME
                    // first.
                    info.BackInfoList = new List<CaseBackInfo>();
                    foreach (DataRow row_step in dataSet.Tables[3].Rows)
                    {
                        CaseBackInfo c = new CaseBackInfo();
                        c.ID = row_step["ID"].ToString();
                        c.CaseID = row_step["CaseID"].ToString();
                        c.ActiveName = row_step["ActiveName"].ToString();
                        c.BackMan = row_step["BackMan"].ToString();
                        c.BackManDepart = row_step["BackManDepart"].ToString();
                        c.BackTime = Convert.ToString(row_step["BackTime"]);
                        c.Reason = row_step["Reason"].ToString();
                        info.BackInfoList.Add(c);
                    }
                }
                return reuslt;
            }
            catch (Exception ex)
            {
                reuslt.ResultCode = -200;
                reuslt.ResultMessage = string.IsNullOrEmpty(errMsg) ? ex.Message : errMsg;
            }
            return reuslt;
        }
        /// <summary>
        /// 上位机阅读行为点击事件
        /// </summary>
        /// <param name="CaseID"></param>
        /// <returns></returns>
        public ResultWithoutData CaseRead(int CaseID)
        {
            ResultWithoutData resultData = new ResultWithoutData();
            try
            {
                //先判断工单是否能被阅单，如果被退单则不允许修改
                if (!this.caseIsBack(CaseID))
                {
                    // caseIsBack returns false once the case has no CIV_GD_WX_CASE_FLOW row, which
                    // CaseBack deletes. In that case the read is refused with -408 and nothing is
                    // written.
                    resultData.ResultCode = -408;
                    resultData.ResultMessage = "该维修工单已被退单";
                    return resultData;
                }
                // The stamp is server time, formatted by DateTime.ToString under the current
                // culture. Setting 阅单时间 is what turns 是否阅读 into '已阅读' in GetMaintenanceDoingCase.
                // Only a negative return counts as failure, so an update that touches zero rows
                // still reports success.
                string sqlStr = $"update CIV_GD_WX_FEEDBACK set 阅单时间 = '{DateTime.Now.ToString()}' where CASEID = {CaseID}";
                if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr) < 0)
                {
                    resultData.ResultCode = -404;
                    resultData.ResultMessage = "修改阅单时间失败";
                    return resultData;
                }
                resultData.ResultCode = 200;
                resultData.ResultMessage = "修改阅单时间成功";
            }
            catch (Exception ex)
            {
                resultData.ResultCode = -200;
                resultData.ResultMessage = ex.Message;
            }
            return resultData;
        }

        /// <summary>
        /// 上位机接单
        /// </summary>
        /// <param name="UserID">行为人ID</param>
        /// <param name="CaseID">工单ID</param>
        /// <param name="opinion">备注</param>
        /// <returns></returns>
        public ResultWithoutData CaseReceive(int UserID, int CaseID, string opinion)
        {
            ResultWithoutData resultData = new ResultWithoutData();

            //接单时间要求唯一与服务器时间一致，这里先统一获取时间
            //先判断工单是否能被接单，如果被退单则不允许修改
            if (!this.caseIsBack(CaseID))
            {
                // The same link check as in CaseRead. Because it runs before anything else, a
                // returned case changes nothing.
                resultData.ResultCode = -408;
                resultData.ResultMessage = "该维修工单已被退单";
                return resultData;
            }
            // Captured once and reused for the feedback update and the report insert, so 接单时间 and
            // the report's 上报时间 hold the same text.
            string Time = DateTime.Now.ToString();
            //更新接单时间
            string sqlStr;
            // Marks the feedback row '已接受'. As in CaseRead, only a negative count is treated as
            // failure.
            sqlStr = $"update CIV_GD_WX_FEEDBACK set 接单时间 = '{Time}', 处理状态 = '已接受' where CASEID = {CaseID}";
            if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr) < 0)
            {
                resultData.ResultCode = -404;
                resultData.ResultMessage = "修改接单时间失败";
                return resultData;
            }
            //插入上报表
            sqlStr = "select 名称 from FLOW_USERS where 用户ID = " + UserID;
            // Takes the first cell of the first row. This method has no try/catch, so an unknown
            // UserID makes Rows[0] throw out to the caller.
            string vName = DatabaseHelper.Instance.ExecuteDataTable(sqlStr).Rows[0][0].ToString();
            string reporterDept = "";
            //获取部门
            try
            {
                // Uses the first entry of the department list. Any exception, for example from an
                // empty list, is swallowed and leaves the department as "".
                reporterDept = WorkFlowSupport.GetDepartmentByUserID2(UserID)[0];
            }
            catch (Exception)
            {

            }
            string errMsg = "";
            // Report type 接受 records the acceptance step, and opinion is stored in 描述. All values
            // are bound as parameters.
            sqlStr = "insert into CIV_GD_WX_REPORT (CASEID,类型名,上报人ID,上报人,上报人部门,上报时间,描述) values (@caseId,@typeName,@reporterId,@reporter,@reporterDept,@reportTime,@description)";
            List<DbParam> dbParams = new List<DbParam>()
            {
                DbParam.New("caseId", CaseID),
                DbParam.New("typeName", "接受"),
                DbParam.New("reporterId", UserID),
                DbParam.New("reporter", vName),
                DbParam.New("reporterDept", reporterDept),
                DbParam.New("reportTime", Time),
                DbParam.New("description", opinion)
            };
            // Only the returned count decides the -405 result. A negative count fails; zero rows
            // does not.
            if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg, dbParams) < 0)
            {
                resultData.ResultCode = -405;
                resultData.ResultMessage = "插入上报表失败";
                return resultData;
            }
            resultData.ResultCode = 200;
            resultData.ResultMessage = "接单成功";
            return resultData;
        }
        /// <summary>
        /// 上位机工单到场接口
        /// </summary>
        /// <param name="CaseID">工单ID</param>
        /// <param name="UserID">到场人ID</param>
        /// <param name="feedback">上报的反馈信息的整合类,这里只用到照片、录音、描述</param>
        /// <returns></returns>
        public ResultWithoutData CaseArrive(int CaseID, int UserID, CaseManageEntity.FeedbackV2 feedback)
        {
            ResultWithoutData resultData = new ResultWithoutData();

            //到场时间要求唯一与服务器时间一致，这里先统一获取时间
            //先判断工单是否能被接单，如果被退单则不允许修改
            if (!this.caseIsBack(CaseID))
            {
                // The link check runs before the null check, so a returned case answers "已被退单"
                // even when feedback is null. Both refusals share code -408.
                resultData.ResultCode = -408;
                resultData.ResultMessage = "该维修工单已被退单";
                return resultData;
            }
            if (feedback == null)
            {
                resultData.ResultCode = -408;
                resultData.ResultMessage = "上报信息为空";
                return resultData;
            }
            string errMsg= "";

            //更新到场时间
            string sqlStr;
            // A single DateTime stamps both 到场时间 and the report's 上报时间, passed as a typed
            // parameter rather than as text.
            DateTime specificTime = DateTime.Now;
            sqlStr = "update CIV_GD_WX_FEEDBACK set 到场时间 = @arriveTime, 处理状态 = '已到场' where CASEID = @CaseID";
            if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg,
                DbParam.New("arriveTime", specificTime), DbParam.New("CaseID", CaseID)) < 0)
            {
                resultData.ResultCode = -404;
                resultData.ResultMessage = "修改到场时间失败";
                return resultData;
            }
            //插入上报表
            sqlStr = "select 名称 from FLOW_USERS where 用户ID = @UserID";
            // ToString is called directly on the scalar, so a lookup that yields null throws here,
            // and this method has no catch.
            string vName = DatabaseHelper.Instance.ExecuteScalar(sqlStr, ref errMsg, DbParam.New("UserID", UserID)).ToString();
            string reporterDept = "";
            //获取部门
            try
            {
                reporterDept = WorkFlowSupport.GetDepartmentByUserID2(UserID)[0];
            }
            catch (Exception)
            {
                //do nothing
            }
            sqlStr = @"INSERT INTO CIV_GD_WX_REPORT (CASEID, 类型名, 上报人ID, 上报人, 上报人部门, 上报时间, 照片, 录音, 描述) 
                    VALUES (@caseId, @typeName, @reporterId, @reporter, @reporterDept, @reportTime, @photo, @record, @description)";
            // Only Photo, Record and Desc are taken from feedback, and they are bound exactly as
            // given.
            List<DbParam> dbParams = new List<DbParam>()
            {
                DbParam.New("caseId", CaseID),
                DbParam.New("typeName", "到场"),
                DbParam.New("reporterId", UserID),
                DbParam.New("reporter", vName),
                DbParam.New("reporterDept", reporterDept),
                DbParam.New("reportTime", specificTime),
                DbParam.New("photo", feedback.Photo),
                DbParam.New("record", feedback.Record),
                DbParam.New("description", feedback.Desc)
            };
            
            if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg, dbParams) < 0)
            {
                resultData.ResultCode = -405;
                resultData.ResultMessage = "插入上报表失败";
                return resultData;
            }


            resultData.ResultCode = 200;
            resultData.ResultMessage = "到场成功";
            return resultData;
        }
        /// <summary>
        /// 上位机延期接口
        /// </summary>
        /// <param name="CaseID">工单ID</param>
        /// <param name="UserID">申请人ID</param>
        /// <param name="ApplyFinishTime">预计时间</param>
        /// <param name="Opinion">原因</param>
        /// <returns></returns>
        public ResultWithoutData CaseDelay(int CaseID, int UserID, string ApplyFinishTime, string Opinion)
        {
            ResultWithoutData resultData = new ResultWithoutData();
            //延期时间要求唯一与服务器时间一致，这里先统一获取时间
            //先判断工单是否能被延期，如果被退单则不允许修改
            if (!this.caseIsBack(CaseID))
            {
                resultData.ResultCode = -408;
                resultData.ResultMessage = "该维修工单已被退单";
                return resultData;
            }
            // One text timestamp is used for APPLYTIME and for the report's 上报时间.
            string time = DateTime.Now.ToString();
            string sqlStr;
            //先检测是不是已经有“待审核”的状态，如果是则将其覆盖
            sqlStr = "select ID from CIV_GD_CASEDELAY where CASEID = {0} and state = '{1}'";
            // Looks for a pending request for the case. For example, case 7 gives "...where CASEID
            // = 7 and state = '待审核'".
            sqlStr = string.Format(sqlStr, CaseID, "待审核");
            // Convert.ToInt32 turns a null scalar, meaning no pending row, into 0, and 0 selects
            // the insert branch. A positive ID selects the overwrite branch.
            int ID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlStr));
            //插入上报表
            sqlStr = "select 名称 from FLOW_USERS where 用户ID = " + UserID;
            // The same name lookup as in CaseReceive. The name is used for APPLYMAN and for the
            // report's 上报人.
            string vName = DatabaseHelper.Instance.ExecuteDataTable(sqlStr).Rows[0][0].ToString();
            string reporterDept = "";
            //获取部门
            try
            {
                reporterDept = WorkFlowSupport.GetDepartmentByUserID2(UserID)[0];
            }
            catch (Exception)
            {

            }
            string errMsg = "";
            List<DbParam> dbParams;
            //插入延期表
            if (ID > 0)
            {
                //覆盖
                sqlStr = "update CIV_GD_CASEDELAY set APPLYTIME = @applyTime , APPLYFINISHTIME = @applyFinishTime,REASON = @reason where ID = @id";
                // The overwrite replaces only APPLYTIME, APPLYFINISHTIME and REASON, and keeps
                // APPLYMAN, APPLYGROUP and STATE. Repeated requests while one is 待审核 therefore
                // update that row instead of adding new ones.
                dbParams = new List<DbParam>()
                {
                    DbParam.New("applyTime", time),
                    DbParam.New("applyFinishTime", ApplyFinishTime),
                    DbParam.New("reason", Opinion),
                    DbParam.New("id", ID)
                };
            }
            else
            {
                //插入
                sqlStr = "insert into CIV_GD_CASEDELAY(CASEID,APPLYMAN,APPLYGROUP,APPLYTIME,APPLYFINISHTIME,STATE,REASON) values (@caseId,@applyMan,@applyGroup,@applyTime,@applyFinishTime,@state,@reason)";
                // A new request starts in state 待审核, which is the value the lookup above matches
                // on the next call.
                dbParams = new List<DbParam>()
                {
                    DbParam.New("caseId", CaseID),
                    DbParam.New("applyMan", vName),
                    DbParam.New("applyGroup", reporterDept),
                    DbParam.New("applyTime", time),
                    DbParam.New("applyFinishTime", ApplyFinishTime),
                    DbParam.New("state", "待审核"),
                    DbParam.New("reason", Opinion)
                };
            }
            // The delay write fails only on a negative count. The report insert below fails on
            // zero rows as well (<= 0).
            if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg, dbParams) < 0)
            {
                resultData.ResultCode = -405;
                resultData.ResultMessage = "操作延期表失败";
                return resultData;
            }

            //插入上报表
            sqlStr = "insert into CIV_GD_WX_REPORT (CASEID,类型名,上报人ID,上报人,上报人部门,上报时间,描述) values (@caseId,@typeName,@reporterId,@reporter,@reporterDept,@reportTime,@description)";
            // A 延期 report row is written in both the overwrite and the new-request branch.
            dbParams = new List<DbParam>()
            {
                DbParam.New("caseId", CaseID),
                DbParam.New("typeName", "延期"),
                DbParam.New("reporterId", UserID),
                DbParam.New("reporter", vName),
                DbParam.New("reporterDept", reporterDept),
                DbParam.New("reportTime", time),
                DbParam.New("description", Opinion)
            };
            if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg, dbParams) <= 0)
            {
                resultData.ResultCode = -405;
                resultData.ResultMessage = "插入上报表失败";
                return resultData;
            }

            resultData.ResultCode = 200;
            resultData.ResultMessage = "申请成功";
            return resultData;
        }

        /// <summary>
        /// 上位机工单维修接单
        /// </summary>
        /// <param name="CaseID">工单ID</param>
        /// <param name="UserID">维修人ID</param>
        /// <param name="feedback">上报的反馈信息的整合类,这里只用到照片、录音、描述</param>
        /// <returns></returns>
        public ResultWithoutData CaseRepair(int CaseID, int UserID, CaseManageEntity.FeedbackV2 feedback)
        {
            ResultWithoutData resultData = new ResultWithoutData();

            // This check runs before the link check. A non-null feedback whose Desc fails
            // DBTool.ProcessSqlStr is refused with -405. A null feedback skips it and is refused
            // below with -408, after the link check.
            if (feedback != null && !DBTool.ProcessSqlStr(feedback.Desc))
            {
                resultData.ResultCode = -405;
                resultData.ResultMessage = "用户请求存在SQL注入风险，无法提交。";
                return resultData;
            }
            //维修时间要求唯一与服务器时间一致，这里先统一获取时间
            //先判断工单是否能被维修，如果被退单则不允许修改
            if (!this.caseIsBack(CaseID))
            {
                resultData.ResultCode = -408;
                resultData.ResultMessage = "该维修工单已被退单";
                return resultData;
            }
            if (feedback == null)
            {
                resultData.ResultCode = -408;
                resultData.ResultMessage = "上报信息为空";
                return resultData;
            }
            string errMsg = "";
            //更新维修时间
            string sqlStr;
            // One DateTime stamps 维修时间 on the feedback row and 上报时间 on the report row.
            DateTime time = DateTime.Now;
            sqlStr = "update CIV_GD_WX_FEEDBACK set 处理状态='处理中',维修时间 = @time where CASEID = @CaseID";
            if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg,
                DbParam.New("time", time), DbParam.New("CaseID", CaseID)) < 0)
            {
                resultData.ResultCode = -404;
                resultData.ResultMessage = "修改处理状态失败";
                return resultData;
            }
            //插入上报表
            sqlStr = "select 名称 from FLOW_USERS where 用户ID = @UserID";
            // Convert.ToString turns a null scalar into "". An unknown user here gives an empty
            // reporter name, whereas CaseArrive and CaseDone call ToString and throw.
            string vName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlStr, ref errMsg, DbParam.New("UserID", UserID)));
            string RepairManDepartment = "";
            //获取部门
            try
            {
                RepairManDepartment = WorkFlowSupport.GetDepartmentByUserID2(UserID)[0];
            }
            catch (Exception)
            {

            }
            // Report type 维修. The parameter names differ from the other inserts but bind the same
            // columns.
            sqlStr = @"INSERT INTO CIV_GD_WX_REPORT (CASEID, 类型名, 上报人ID, 上报人, 上报人部门, 上报时间, 照片, 录音, 描述) VALUES (@CaseID, @TypeName, @UserID, @Name, @RepairManDepartment, @Time, @Photo, @Record, @Desc)";
            List<DbParam> dbParams = new List<DbParam>()
            {
                DbParam.New("CaseID", CaseID),
                DbParam.New("TypeName", "维修"),
                DbParam.New("UserID", UserID),
                DbParam.New("Name", vName),
                DbParam.New("RepairManDepartment", RepairManDepartment),
                DbParam.New("Time", time),
                DbParam.New("Photo", feedback.Photo),
                DbParam.New("Record", feedback.Record),
                DbParam.New("Desc", feedback.Desc)
            };
            // A count of zero or less is reported as -405.
            if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg, dbParams) <= 0)
            {
                resultData.ResultCode = -405;
                resultData.ResultMessage = "插入上报表失败";
                return resultData;
            }


            resultData.ResultCode = 200;
            resultData.ResultMessage = "信息上报成功";
            return resultData;
        }


        /// <summary>
        /// 上位机工单维修完成处理接口
        /// </summary>
        /// <param name="UserID">完成人ID</param>
        /// <param name="CaseID">工单ID</param>
        /// <param name="StepID">环节ID</param>
        /// <param name="feedback">上报的反馈信息的整合类,这里只用到照片、录音、描述</param>
        /// <returns></returns>
        public ResultWithoutData CaseDone(int UserID, int CaseID, long StepID, CaseManageEntity.FeedbackV2 feedback)
        {
            ResultWithoutData resultData = new ResultWithoutData();
            //处理时间要求唯一与服务器时间一致，这里先统一获取时间
            //先判断工单是否能被维修完成，如果被退单则不允许修改
            if (!this.caseIsBack(CaseID))
            {
                resultData.ResultCode = -408;
                resultData.ResultMessage = "该维修工单已被退单";
                return resultData;
            }
            if (feedback == null)
            {
                resultData.ResultCode = -408;
                resultData.ResultMessage = "上报信息为空";
                return resultData;
            }

            string errMsg = "";
            //更新修复时间和状态
            string sqlStr;
            DateTime time = DateTime.Now;

            // Marks the feedback row 已完工 with its 修复时间 before the report is written and the
            // workflow is advanced.
            sqlStr = "UPDATE CIV_GD_WX_FEEDBACK SET 修复时间 = @time, 处理状态 = '已完工' WHERE CASEID = @CaseID";
            if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg,
                DbParam.New("time", time), DbParam.New("CaseID", CaseID)) < 0)
            {
                resultData.ResultCode = -404;
                resultData.ResultMessage = "修改修复时间失败";
                return resultData;
            }
            //插入上报表
            sqlStr = "SELECT 名称 FROM FLOW_USERS WHERE 用户ID = @UserID";
            // As in CaseArrive, ToString on a null scalar throws, and this method has no catch.
            string vName = DatabaseHelper.Instance.ExecuteScalar(sqlStr, ref errMsg, DbParam.New("UserID", UserID)).ToString();
            string reporterDept = "";
            //获取部门
            try
            {
                reporterDept = WorkFlowSupport.GetDepartmentByUserID2(UserID)[0];
            }
            catch (Exception)
            {

            }
            sqlStr = @"INSERT INTO CIV_GD_WX_REPORT (CASEID,类型名,上报人ID,上报人,上报人部门,上报时间,照片,录音,描述) 
                    VALUES (@caseId, @typeName, @reporterId, @reporter, @reporterDept, @reportTime, @photo, @record, @description)";
            List<DbParam> dbParams = new List<DbParam>()
            {
                DbParam.New("caseId", CaseID),
                DbParam.New("typeName", "完工"),
                DbParam.New("reporterId", UserID),
                DbParam.New("reporter", vName),
                DbParam.New("reporterDept", reporterDept),
                DbParam.New("reportTime", time),
                DbParam.New("photo", feedback.Photo),
                DbParam.New("record", feedback.Record),
                DbParam.New("description", feedback.Desc)
            };
            // The report insert must affect at least one row, or the call returns -405 before the
            // workflow is touched.
            if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg, dbParams) <= 0)
            {
                resultData.ResultCode = -405;
                resultData.ResultMessage = "插入上报表失败";
                return resultData;
            }
            //把流程推进至下一步          
            var result = WorkFlowSupport.WFCaseHandOver(StepID, 0, null, 1, "");
            if (!string.IsNullOrEmpty(result))
            {
                resultData.ResultCode = -406;
                resultData.ResultMessage = result;
                return resultData;
            }
            resultData.ResultCode = 200;
            resultData.ResultMessage = "提交信息成功";
            return resultData;
        }

        /// <summary>
        /// 上位机工单退单处理接口
        /// </summary>
        /// <param name="UserID">退单人</param>
        /// <param name="CaseID">工单ID</param>
        /// <param name="StepID">节点ID</param>
        /// <param name="Opinion">退回意见</param>
        /// <returns></returns>
        public ResultWithoutData CaseBack(int UserID, int CaseID, long StepID, string Opinion)
        {
            // Any exception, including the department error thrown below, ends as -400 with its
            // message.
            ResultWithoutData resultData = new ResultWithoutData();
            try
            {
                // A case that is already unlinked is refused, so a second CaseBack on the same
                // case returns -408.
                if (!this.caseIsBack(CaseID))
                {
                    resultData.ResultCode = -408;
                    resultData.ResultMessage = "该维修工单已被退单";
                    return resultData;
                }
                //1.根据ID查询“审核人”所在部门状况
                string BackManDept = "";
                try
                {
                    // Unlike the other methods, a missing department aborts the return here,
                    // before the workflow is deleted.
                    BackManDept = WorkFlowSupport.GetDepartmentByUserID2(Convert.ToInt32(UserID))[0];
                }
                catch (Exception)
                {
                    // Thrown before any change is made, so a user without a department leaves the
                    // case untouched.
                    throw new Exception("无法获取审核人的所在部门");
                }

                // The workflow case for StepID is deleted first. A non-blank returned message
                // means failure, and nothing else is changed.
                string errMsg = WorkFlowSupport.WFDeleteOneCase(StepID);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    resultData.ResultCode = -300;
                    resultData.ResultMessage = "删除流程失败";
                    return resultData;
                }


                //2.删除业务表与工作流的关联关系
                string sqlStr = "DELETE FROM CIV_GD_WX_CASE_FLOW WHERE CaseID = @CaseID";
                // Deleting the link row must affect at least one row. Once it is gone, caseIsBack
                // returns false for this case, so every other action in this class answers -408.
                // errMsg is reused by ref and is known to be blank at this point.
                if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg,
                    DbParam.New("CaseID", CaseID)) < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    resultData.ResultCode = -300;
                    resultData.ResultMessage = "操作数据库失败";
                    return resultData;
                }

                //3.修改对应事件的状态为“退单”
                sqlStr = "SELECT EVENTSOURCE,EVENTID FROM CIV_GD_WX_CASELIST WHERE CaseID = @CaseID";
                // The case row must exist. Its EVENTID links it to the patrol event that is
                // updated next.
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, ref errMsg,
                    DbParam.New("CaseID", CaseID));
                if (table == null || table.Rows.Count < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    resultData.ResultCode = -300;
                    resultData.ResultMessage = "操作数据库失败";
                    return resultData;
                }
                string eventID = table.Rows[0]["EVENTID"].ToString();
                sqlStr = "UPDATE CIV_GD_PATROLEVENT SET EVENTSTATE = '退单', REASON = @Opinion WHERE ID = @EventID";
                // A NULL EVENTID gives "", which short-circuits the && and skips the update.
                // Otherwise the event is set to 退单 with the opinion as REASON, and the update must
                // affect at least one row.
                if (!string.IsNullOrEmpty(eventID) && (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg,
                    DbParam.New("Opinion", Opinion), DbParam.New("EventID", eventID)) < 1
                    || !string.IsNullOrWhiteSpace(errMsg)))
                {
                    resultData.ResultCode = -300;
                    resultData.ResultMessage = "操作数据库失败";
                    return resultData;
                }

                //4.往工单的“上报表”插入一条语句
                sqlStr = "select 名称 from FLOW_USERS where 用户ID = " + UserID;
                // Any exception from this lookup, such as an unknown user, is caught above and
                // returned as -400.
                string vName = DatabaseHelper.Instance.ExecuteDataTable(sqlStr).Rows[0][0].ToString();
                sqlStr = @"INSERT INTO CIV_GD_WX_REPORT (CaseID, 类型名, 上报人ID, 上报人, 上报人部门, 上报时间, 描述) 
                        VALUES (@caseId, @typeName, @reporterId, @reporter, @reporterDept, @reportTime, @description)";
                // Report type 维修退单, with the department found at the start of the method.
                List<DbParam> dbParams = new List<DbParam>()
                {
                    DbParam.New("caseId", CaseID),
                    DbParam.New("typeName", "维修退单"),
                    DbParam.New("reporterId", UserID),
                    DbParam.New("reporter", vName),
                    DbParam.New("reporterDept", BackManDept),
                    DbParam.New("reportTime", DateTime.Now),
                    DbParam.New("description", Opinion)
                };

                if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg, dbParams) < 1
                    || !string.IsNullOrWhiteSpace(errMsg))
                {
                    resultData.ResultCode = -300;
                    resultData.ResultMessage = "操作数据库失败";
                    return resultData;
                }

                //7.往CaseBack表里面插入一条回退记录
                sqlStr = @"INSERT INTO CIV_GD_CASEBACK (CaseID, ACTIVENAME, BACKMAN, BACKMANDEPART, BACKTIME, REASON) 
                        VALUES (@caseId, @activeName, @backMan, @backManDept, @backTime, @reason)";
                // FetchCaseDetail returns this row in BackInfoList. The activity name is fixed to
                // 工单维修.
                dbParams = new List<DbParam>()
                {
                    DbParam.New("caseId", CaseID),
                    DbParam.New("activeName", "工单维修"),
                    DbParam.New("backMan", vName),
                    DbParam.New("backManDept", BackManDept),
                    DbParam.New("backTime", DateTime.Now),
                    DbParam.New("reason", Opinion)
                };

                if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg, dbParams) < 1
                    || !string.IsNullOrWhiteSpace(errMsg))
                {
                    resultData.ResultCode = -300;
                    resultData.ResultMessage = "操作数据库失败";
                    return resultData;
                }
                //8.修改反馈表的状态
                sqlStr = "UPDATE CIV_GD_WX_FEEDBACK SET 处理状态 = '退单' WHERE CaseID = @CaseID";
                // As the last step, the feedback row's 处理状态 becomes 退单. Only after this does the
                // method report 200.
                if (DatabaseHelper.Instance.ExecuteNonQuery(sqlStr, ref errMsg,
                    DbParam.New("CaseID", CaseID)) < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    resultData.ResultCode = -300;
                    resultData.ResultMessage = "操作数据库失败";
                    return resultData;
                }

                resultData.ResultCode = 200;
                resultData.ResultMessage = "退单成功";
            }
            catch (Exception e)
            {
                resultData.ResultCode = -400;
                resultData.ResultMessage = e.Message;
            }
            return resultData;
        }
        /// <summary>
        /// 判断工单是否仍与流程关联（未被退单）
        /// </summary>
        /// <param name="caseID"></param>
        /// <returns></returns>
        private bool caseIsBack(int caseID)
        {
            string errMsg = "";
            string sqlStr = "select * from CIV_GD_WX_CASE_FLOW where CaseID = @caseID";
            // Returns true when a link row exists and the count ran without an error message. A
            // database error therefore also returns false, which every caller reports as 已被退单
            // (-408).
            if (DatabaseHelper.Instance.GetRecordCount(sqlStr, ref errMsg, DbParam.New("caseID", caseID)) > 0 && errMsg == "")//仍存在绑定关系，没有被退单
                return true;
            return false;
        }

    }
}
