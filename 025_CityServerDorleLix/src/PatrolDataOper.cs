/*
 * Moves legacy patrol, leak and case records into a newer event and work-order scheme, and builds
 * patrol attendance statistics and an Excel export. PatrolPoint2KeyPoint walks every patrol area
 * and hands it to AddKp2Area, which turns point equipment from the old plan tables into
 * CIV_PATROL_KEYPOINT rows. The Old*2NewEvent methods read old event rows and resubmit each one
 * through ReportEvent. ReportEvent looks up the event's main table and business code in 工单事件配置表
 * and saves through EventMethod.SaveEventData. The caller then patches the new row's status and,
 * for case-backed events, links it to its flow case. All state lives in the database; the class
 * keeps no fields, and SqlText doubles quotes in the parameters of the statistics queries.
 */
using CityServer.Lawer;
using NPOI.HPSF;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;

namespace CityServer.DorleLix
{
    /// <summary>
    /// The migration helpers are static, while the statistics and export methods are instance
    /// methods that use no instance state, so any instance can serve as their call target.
    /// </summary>
    public class PatrolDataOper
    {
        /// <summary>
        /// 点转区并过滤
        /// </summary>
        /// <returns></returns>
        internal static string PatrolPoint2KeyPoint()
        {
            // Each area row drives one AddKp2Area call, and the old plan area is matched by the
            // area's Name, not by its ID.
            var areas =  DataBaseHelper.ExecuteDataTable("select * from [CIV_PATROL_AREA]");
            foreach(DataRow  area in areas.Rows)
            {                
                string areaName = DBTool.ToString(area["Name"]);
                int areaId = DBTool.ToInt(area["ID"]);

                AddKp2Area(areaName,areaId);
            }

            // Always returns an empty string; the only visible result is the rows added to
            // CIV_PATROL_KEYPOINT.
            return "";
        }

        /// <summary>
        /// One pending key-point row, built in AddKp2Area and keyed there by the equipment entity
        /// identifier; geometry holds a single "x,y" point string taken from EQUIP_POS.
        /// </summary>
        class KP
        {
            public int areaId;
            public string areaName;
            public string geometry;
            public string Remark;
            public string PointName;
        }

        /// <summary>
        /// Collects the point equipment of every plan in the old area with the same name, keeps
        /// only entities found in the GIS table, and inserts one key point per entity unless that
        /// area already has a point with the same integer coordinates. Always returns an empty
        /// string.
        /// </summary>
        static string AddKp2Area(string newAreaName,int newAreaId)
        {
            // Only an active plan area (isexit=1) whose AREANAME equals the new area's name
            // supplies the old ID used to select plans and equipment below.
            int oldAreaId = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(@"select ID from PATROL_PLANAREA 
                                 where  AREANAME = '{0}' and isexit=1",newAreaName)));
           

            // The join repeats the area's equipment rows once for every plan in that area, so the
            // same entity can come up many times; the kps dictionary later keeps only its first
            // occurrence.
            var equipsData = DataBaseHelper.ExecuteDataTable(string.Format(@"select T.ID, T.planName,T1.[EQUIP_POS],T1.[EQUIP_TYPE],T1.EQUIP_ENTITIES
                           FROM [PATROL_PLANTBL] T
                           join [PATROL_EQUIPS] T1 on T.AREAID=T1.[EQUIPAREA]
                           where  T.AREAID={0} "
                           ,oldAreaId));


            if(equipsData == null)
            {
                return "";
            }

            // The whole GIS table is loaded once, and each entity is then checked in memory with
            // DataTable.Select against its 编号 column instead of one query per entity.
            var kpData = DataBaseHelper.ExecuteDataTable(@"select * FROM [SOLDANIA_GIS_2014].[dbo].[MA274]");

             // Keyed by entity identifier, so the plan name and geometry of the first row that
             // mentions an entity are the ones inserted.
             Dictionary<string,KP> kps = new Dictionary<string, KP>();

            //巡检任务
            foreach(DataRow item in equipsData.Rows)
            {
                string planName = DBTool.ToString(item["planName"]);//巡检任务
                string type = DBTool.ToString(item["EQUIP_TYPE"]);//设备类型
                // Entities are split first on '|' and then on ','; positions are split first on
                // '|' and then on '*'. Example: entities "A,B|C" give [A,B,C], and positions
                // "1,2*3,4|5,6" give ["1,2","3,4","5,6"], so each point keeps its own comma.
                string[] entities_Set = DBTool.ToString(item["EQUIP_ENTITIES"]).Split(new char[]{'|'});//设备实体标识集合
                List<string> entities = new List<string>();
                foreach (var item2 in entities_Set)
                {
                    entities.AddRange( item2.Split(new char[] { ',' }));
                }
                string[] geometry_Set = DBTool.ToString(item["EQUIP_POS"]).Split(new char[] { '|' });//点集合 
                List<string> geometrys = new List<string>();
                foreach (var item2 in geometry_Set)
                {
                    geometrys.AddRange(item2.Split(new char[] { '*' }));
                }
                // The two lists are paired by index, so a record whose counts differ is skipped
                // whole rather than pairing entities with the wrong points.
                if(entities.Count != geometrys.Count)
                {
                    continue;
                }

                for (int j = 0; j < entities.Count; j++)
                {
                    string entitie = entities[j];
                    string geo = geometrys[j];                  

                    if(geo.Contains('-'))
                    {
                        //线元素，过滤掉
                        continue;
                    }
                    //地理数据库中必须存在                    
                    var kpRow = kpData.Select("编号='"+entitie+"'");
                          
                    if(kpRow == null || kpRow.Length == 0)
                    {
                        continue;
                    }                                                
                    // A later occurrence of an entity that is already collected is ignored, so
                    // first-seen wins.
                    if(kps.ContainsKey(entitie))
                    {
                        continue;
                    }

                    KP kp = new KP();      
                    kp.areaId = newAreaId;     
                    kp.areaName = newAreaName;       
                    kp.PointName = planName;
                    kp.geometry = geo;
                    kp.Remark = type;
                    kps.Add(entitie, kp);                    
                }         
            }

            //插入关键点
            foreach(KP item in kps.Values)
            {
                // The area ID is written as a quoted literal, Class is fixed at '1' and LayerName
                // is fixed at '关键点'; Remark carries the equipment type and PointName carries the
                // plan name.
                string sql = string.Format(@"INSERT INTO [CIV_PATROL_KEYPOINT]
                                        ([Geometry]
                                        ,[AreaID]
                                        ,[AreaName]
                                        ,[Class]
                                        ,[LayerName]
                                        ,[Remark]
                                        ,[PointName])
                                    VALUES ('{0}','{1}','{2}','1','关键点','{3}','{4}')",
                                    item.geometry,
                                    item.areaId,
                                    item.areaName,
                                    item.Remark,
                                    item.PointName
                                    );

                // The duplicate check compares integer parts only and expects geometry in "x,y"
                // form. Example: "123.45,678.9" gives x "123" and y "678", and the pattern
                // '123.%,678.%' matches any point already stored for that area name with those
                // integer parts.
                string[] points = item.geometry.Split(',');
                string x = points[0].Split('.')[0];
                string y = points[1].Split('.')[0];

                int isInsert = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(@"select ID from CIV_PATROL_KEYPOINT 
                                       where AreaName='{0}'
                                       and Geometry like '{1}.%,{2}.%'",
                                       item.areaName,x,y)));

                // The insert runs only when the lookup found no matching point, so repeated runs
                // do not add the same key point twice.
                if(isInsert <= 0)
                {
                   DataBaseHelper.ExecuteNonQuery(sql);
                }              
            }

            return "";
        }

        /// <summary>
        /// Maps the legacy source labels to the new event names, e.g. "热线上报" becomes "热线事件"; any
        /// other value is returned unchanged.
        /// </summary>
        static string GetEventName(string eventName)
        {
            switch(eventName)
            {
                case "巡线上报":
                    eventName = "巡线事件";
                    break;
                case "热线上报":
                    eventName = "热线事件";
                    break;
                case "检漏上报":
                    eventName = "检漏事件";
                    break;
                case "临时上报":
                    eventName = "临时事件";
                    break;
            }
            return eventName;
        }

        /// <summary>
        /// 巡线事件转新的事件类型
        /// </summary>
        /// <returns></returns>
        internal static string OldPatrolEvent2NewEvent()
        {
            // Only invalid patrol events with a non-empty address are migrated, all under the
            // fixed event name 巡线事件.
            var tbl = DataBaseHelper.ExecuteDataTable(@"select * from [CIV_GD_PATROLEVENT] 
                          where [EVENTSTATE]='无效' and [ADDRESS] <> ''");
            if(tbl == null)
            {
                return "";
            }

            string eventName = "巡线事件";
            foreach (DataRow dr in tbl.Rows)
            {
                string table = "";
                // ReportEvent returns the new event code and, through the out parameter, the main
                // table it was written to; an empty code means nothing was saved.
                string eventCode= ReportEvent(eventName,dr,out table);
                
               if(!string.IsNullOrWhiteSpace(eventCode))
               {
                    // The migrated row is forced back to 无效, and its 更新时间 is set equal to its
                    // 上报时间.
                    DataBaseHelper.ExecuteNonQuery(string.Format(@"update {0} set 事件状态='无效',更新时间=上报时间 where [事件编号]='{1}'",table,eventCode));
               }                                              
            }

            return "";
        }

        /// <summary>
        /// 检漏转新的事件类型
        /// </summary>
        /// <returns></returns>
        internal static string OldLeakEvent2NewEvent()
        {
            // Both pending and invalid leak events are migrated; each keeps its state through the
            // mapping below.
            var tbl = DataBaseHelper.ExecuteDataTable(@"select * from [CIV_GD_LEAKEVENT]
                           where [EVENTSTATE] in ('未处理','无效')");
            if(tbl == null)
            {
                return "";
            }

            string eventName = "检漏事件";
            foreach (DataRow dr in tbl.Rows)
            {
                string table = "";
                string eventCode = ReportEvent(eventName, dr, out table);
               if(!string.IsNullOrWhiteSpace(eventCode))
               {
                    // 未处理 maps to 待处理, and every other selected state (only 无效 by the query) stays
                    // 无效.
                    string status = DBTool.ToString(dr["EVENTSTATE"]) == "未处理" ? "待处理" : "无效";
                    DataBaseHelper.ExecuteNonQuery(string.Format(@"update {0} set 事件状态='{1}',更新时间=上报时间 where [事件编号]='{2}'", 
                                table,status, eventCode));
               }
            }
            return "";
        }

        internal static string OldEvent2NewEvent()
        {
            // Reads old case-list rows from temporary and patrol sources and resubmits each as a
            // new event. For rows with a case number it sets the status from the case, writes the
            // case link, adds the repair work-order row, and optionally raises a dispatch-notice
            // event for CASENO2.
            var tbl = DataBaseHelper.ExecuteDataTable(@"select * from [CIV_GD_CASELIST] where [EVENTSOURCE]='临时上报' or [EVENTSOURCE]='巡线上报'");
            if (tbl == null)
            {
                return "";
            }
            foreach (DataRow dr in tbl.Rows)
            {
                string eventName = GetEventName(DBTool.ToString(dr["EVENTSOURCE"]));
                string caseNO = DBTool.ToString(dr["CASENO"]);

                // A row that names a case which is missing from FLOW_CASEINFO is skipped; a row
                // with no case number still continues.
                if (!string.IsNullOrWhiteSpace(caseNO))
                {
                    //选择历史流程调度的现回放数据偶发工单不存在问题
                    if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from [FLOW_CASEINFO] where 案件编号='" + caseNO + "'")) <= 0)
                    {
                        continue;
                    }
                }
                #region 历史工单上继续加字段

                if (eventName == "热线事件")
                {
                    string field2 = "";
                    // ExistColumn reports whether 热线事件上报表 has the 反映人名称 column; if it does not,
                    // the column is added as varchar(50) so the 反映人名称 field sent on submission has
                    // somewhere to land.
                    if (!DataBaseHelper.ExistColumn("热线事件上报表", "反映人名称", out field2))
                    {
                        CityServer.Lawer.DataBaseHelper.InsertColumn(new string[] { "热线事件上报表" }, new string[] { "反映人名称" }, new string[] { "varchar(50)" }, out field2);
                    }
                }

                #endregion

                //上报事件
                string eventTable = "";

                //存在工单时不再生成工单
                if (string.IsNullOrWhiteSpace(caseNO) && eventName == "热线事件")
                {

                    // Without a case number, a hotline row is posted as a new flow case through
                    // ReportEventV2, and none of the status or link steps below run for it.
                    ReportEventV2(eventName, dr, out eventTable);
                    continue;
                }

                // CASENO2 names a second flow case; it is used only after the main event is saved,
                // to raise a dispatch-notice event.
                string processNo = DBTool.ToString(dr["CASENO2"]);

                string eventCode = ReportEvent(eventName, dr, out eventTable);

                if (!string.IsNullOrWhiteSpace(eventCode))
                {
                    //更新工单状态
                    if (!string.IsNullOrWhiteSpace(caseNO))
                    {
                        // The status comes from the case's history flag (see GetEventStatus) and
                        // overwrites the state that ReportEvent just saved.
                        string status = GetEventStatus(caseNO);
                        DataBaseHelper.ExecuteNonQuery("update " + eventTable + " set 事件状态='" + status + "' where [事件编号]='" + eventCode + "'");

                        //关系表
                        if (Insert2EventCaseLink(eventCode, caseNO, eventName, "管网抢修"))
                        {
                            Insert2Case(caseNO, dr);
                        }
                        //创建新工单
                        if (!string.IsNullOrWhiteSpace(processNo))
                        {
                            // The notice event is created only when the CASENO2 case exists in
                            // FLOW_CASEINFO.
                            if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(*) from [FLOW_CASEINFO] where 案件编号='" + processNo + "'")) > 0)
                            {
                                CreateNotifyCase(dr, processNo);
                            }
                        }
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Saves the same source row again as a 调度通知事件上报 event, sets its status from the given case
        /// and links it under the flow name 调度通知. Unlike the main path it writes no repair
        /// work-order row, and it ignores the link result.
        /// </summary>
        static void CreateNotifyCase(DataRow dr,string caseNO)
        {
            string eventtable = "";
            string eventName = "调度通知事件上报";
            string eventCode = PatrolDataOper.ReportEvent(eventName, dr, out eventtable);
            if(string.IsNullOrWhiteSpace(eventCode))
            {
                return;
            }

            string status = GetEventStatus(caseNO);
            DataBaseHelper.ExecuteNonQuery("update " + eventtable + " set 事件状态='" + status + "' where [事件编号]='" + eventCode + "'");
            PatrolDataOper. Insert2EventCaseLink(eventCode, caseNO, eventName, "调度通知");
        }


        /// <summary>
        /// Builds a hotline case-creation request with the fixed business code RXSB, flow 管网抢修,
        /// node 创建工单 and IsCreate 2, then posts it through FlowConfigOper.PostFlowNodeData.
        /// Whatever the post returns, eventTable and the returned code stay empty strings.
        /// </summary>
        static string ReportEventV2(string eventName, DataRow dr, out string eventTable)
        {
            eventTable = "";
            string eventCode = "";
            string caseNo = "";
            var info = new FlowInfoPostParam();
            var cinfo = new CaseInfo();

            cinfo.BizCode = "RXSB";
            cinfo.EventMainTable = "热线事件上报表";
            cinfo.EventName = "热线事件";
            cinfo.FlowName = "管网抢修";
            cinfo.IsCreate = 2;
            cinfo.NodeName = "创建工单";
            cinfo.UserID = DBTool.ToInt(dr["REPORTERID"]);
            info.caseInfo = cinfo;

            List<TableValue> datas = new List<TableValue>();
            datas.Add(new TableValue("现场图片", DBTool.ToString(dr["IMAGES"])));
            datas.Add(new TableValue("坐标位置", DBTool.ToString(dr["POSITION"])));
            datas.Add(new TableValue("上报时间", DBTool.ToString(dr["REPORTTIME"])));
            datas.Add(new TableValue("上报人电话", DBTool.ToString(dr["REPORTERTEL"])));
            datas.Add(new TableValue("反映人名称", DBTool.ToString(dr["REPORTER"])));
            datas.Add(new TableValue("事件描述", DBTool.ToString(dr["DESCRIPTION"])));
            datas.Add(new TableValue("事件地址", DBTool.ToString(dr["ADDRESS"])));
            datas.Add(new TableValue("备注", DBTool.ToString(dr["REMARK"])));

            FlowNodeMeta meta = new FlowNodeMeta();
            meta.Values = datas;
            info.flowNodeMeta = meta;

            string errMsg = "";
            FlowConfigOper oper = new FlowConfigOper();
             oper.PostFlowNodeData(info, out errMsg,out caseNo);
                     
            
            return eventCode;
        }

        /// <summary>
        /// 上报事件
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="dr"></param>
        static string ReportEvent(string eventName,DataRow dr,out string eventTable)
        {
            eventTable = "";
            string id = "";
            string errMsg = "";
            int isCreate = 0;

            EventInfoPostParam param = new EventInfoPostParam();

            System.Data.DataTable tbl = DataBaseHelper.ExecuteDataTable("select * from [工单事件配置表] where [事件名称]='"+eventName+"'");
            if(tbl == null || tbl.Rows.Count == 0)
            {
                return "";
            }

            // If several configuration rows share the event name, only the first is used.
            DataRow bizcodeRow = tbl.Rows[0];
            
             // eventTable is set before the save, so it is filled even when the save later yields
             // no id; callers use it only when the id is not blank.
             eventTable= DBTool.ToString(bizcodeRow["事件主表"]);
            //业务信息编码，必填  
            param.BizCode = DBTool.ToString(bizcodeRow["业务编码"]);
            //移动接口表名，必填
            param.TableName = DBTool.ToString(bizcodeRow["事件主表"]);
            //事件名称，必填
            param.EventName = eventName;

            CaseInfo info1 = new CaseInfo();
            info1.EventMainTable = param.TableName;
            info1.EventName = eventName;
            info1.BizCode = param.BizCode;
            info1.Station = "";;
            info1.UserID = DBTool.ToInt(dr["REPORTERID"]);
            param.DataParam.caseInfo = info1;            

            List<TableValue> datas = new List<TableValue>();
            datas.Add(new TableValue("现场图片", DBTool.ToString(dr["IMAGES"])));
            datas.Add(new TableValue("坐标位置", DBTool.ToString(dr["POSITION"])));
            datas.Add(new TableValue("上报时间", DBTool.ToString(dr["REPORTTIME"])));
            datas.Add(new TableValue("上报人电话", DBTool.ToString(dr["REPORTERTEL"])));
            // Each case adds the fields that event type carries, read by column name from the
            // source row. The row must therefore have every column named there; for example, 检漏事件
            // needs 泄漏部位, LEAKADDRESS, LEAKSIZE and 浓度单位. An event name with no case gets only the
            // four common fields.
            switch(eventName)
            {
                case "巡线事件":            
                    datas.Add(new TableValue("事件描述", DBTool.ToString(dr["DESCRIPTION"])));
                    datas.Add(new TableValue("事件地址", DBTool.ToString(dr["ADDRESS"])));
                    datas.Add(new TableValue("施工方", DBTool.ToString(dr["施工方"])));
                    datas.Add(new TableValue("联系人", DBTool.ToString(dr["联系人"])));
                    datas.Add(new TableValue("联系电话", DBTool.ToString(dr["联系电话"])));
                    datas.Add(new TableValue("备注", DBTool.ToString(dr["REMARK"])));
                    break;
                case "热线事件":
                    datas.Add(new TableValue("反映人名称", DBTool.ToString(dr["REPORTER"])));
                    datas.Add(new TableValue("事件描述", DBTool.ToString(dr["DESCRIPTION"])));
                    datas.Add(new TableValue("事件地址", DBTool.ToString(dr["ADDRESS"])));
                    datas.Add(new TableValue("备注", DBTool.ToString(dr["REMARK"])));
                    break;
                case "检漏事件":
                    datas.Add(new TableValue("泄漏部位", DBTool.ToString(dr["泄漏部位"])));
                    datas.Add(new TableValue("备注", DBTool.ToString(dr["REMARK"])));
                    datas.Add(new TableValue("事件地址", DBTool.ToString(dr["LEAKADDRESS"])));
                    datas.Add(new TableValue("材质", DBTool.ToString(dr["MATERIAL"])));
                    datas.Add(new TableValue("泄漏浓度", DBTool.ToString(dr["LEAKSIZE"])));
                    datas.Add(new TableValue("初判级别", DBTool.ToString(dr["INITIALLEVEL"])));
                    datas.Add(new TableValue("单位", DBTool.ToString(dr["浓度单位"])));
                    break;
                case "临时事件":
                    datas.Add(new TableValue("事件内容", DBTool.ToString(dr["SUBTYPE"])));
                    datas.Add(new TableValue("事件类型", DBTool.ToString(dr["EVENTTYPE"])));
                    datas.Add(new TableValue("事件描述", DBTool.ToString(dr["DESCRIPTION"])));
                    datas.Add(new TableValue("事件地址", DBTool.ToString(dr["ADDRESS"])));
                    datas.Add(new TableValue("备注", DBTool.ToString(dr["REMARK"])));
                    break;
                case "调度通知事件上报":
                    datas.Add(new TableValue("事件内容", DBTool.ToString(dr["SUBTYPE"])));
                    datas.Add(new TableValue("事件类型", DBTool.ToString(dr["EVENTTYPE"])));
                    datas.Add(new TableValue("事件描述", DBTool.ToString(dr["DESCRIPTION"])));
                    datas.Add(new TableValue("事件地址", DBTool.ToString(dr["ADDRESS"])));
                    datas.Add(new TableValue("备注", DBTool.ToString(dr["REMARK"])));
                    // Notice events always record 热线事件 as their source and take their work-order
                    // number from CASENO2.
                    datas.Add(new TableValue("事件来源", "热线事件"));
                    datas.Add(new TableValue("工单编号", DBTool.ToString(dr["CASENO2"])));
                    break;
            }

            FlowNodeMeta meta = new FlowNodeMeta();
            meta.Values = datas;
            param.DataParam.flowNodeMeta = meta;

            // Only id is used; isCreate and errMsg are read into locals and not examined.
            EventMethod.SaveEventData(param , out isCreate, out id, out errMsg);



            return id;
        }

        /// <summary>
        /// A blank case number gives 待处理, a 历史标志 of 1 gives 已关闭, and any other flag value gives
        /// 处理中.
        /// </summary>
        static string GetEventStatus(string caseNo)
        {
            if(string.IsNullOrWhiteSpace(caseNo))
            {
                return "待处理";
            }

            int his = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select 历史标志 from [FLOW_CASEINFO] where 案件编号='" + caseNo + "'"));
            if(his == 1)
            {
                return "已关闭";
            }
            
            return "处理中";
        }


        /// <summary>
        /// Writes one repair work-order row: urgency and accident level come from the source row,
        /// and the repairman from the case feedback fills both 反馈人 and 抢修人. It makes no check for
        /// an existing row with the same 工单编号.
        /// </summary>
        static void Insert2Case(string caseNo,DataRow dr)
        {
            string level = DBTool.ToString(dr["URGENCYDEGREE"]);
            string acl = DBTool.ToString(dr["ACCIDENTLEVEL"]);

            string feed = DBTool.ToString(DataBaseHelper.ExecuteScalar("select [REPAIRMAN] from [CIV_GD_CASEFEEDBACK] where [CASENO]='" + caseNo + "'"));

            //工单表
            DataBaseHelper.ExecuteNonQuery(@"insert into [港华抢修工单表]([工单编号],紧急程度,事故级别,反馈人,抢修人) 
                           values('" + caseNo + "','" + level + "','" + acl + "','" + feed + "','" + feed + "')");
        }

        /// <summary>
        /// Copies the case's start time, completion time and history flag into 工单流程状态表 and returns
        /// true only when exactly one case row was found and exactly one link row was inserted.
        /// </summary>
        static bool Insert2EventCaseLink(string eventCode,string caseNO,string eventName,string flowName)
        {
            var tbl = DataBaseHelper.ExecuteDataTable("select * from [FLOW_CASEINFO] where 案件编号='" + caseNO + "'");
            if (tbl == null || tbl.Rows.Count != 1)
            {
                return false;
            }
            DataRow item = tbl.Rows[0];

            int his = DBTool.ToInt(item["历史标志"]);
            string start = DBTool.ToString(item["开始时间"]);
            // A blank completion time becomes the bare SQL NULL, and a filled one becomes a quoted
            // literal, so {5} below is left unquoted.
            string end = DBTool.ToString(item["办结时间"]) == "" ? "NULL" : "'" + DBTool.ToString(item["办结时间"]) + "'";

            // 是否结束 receives the history flag unquoted, so a case with 历史标志 1 is stored as ended.
            string sql = string.Format(@"insert into [工单流程状态表]([工单编号]
                              ,[事件编号]
                              ,[事件名称]
                              ,[流程名称]
                              ,[开始时间]
                              ,[结束时间]
                              ,[是否结束])values
                            ('{0}', '{1}', '{2}', '{3}', '{4}',{5}, {6})", caseNO, eventCode, eventName, flowName, start, end, his);

            return DataBaseHelper.ExecuteNonQuery(sql) == 1;
        }

        /// <summary>
        /// For every link row whose event code starts with RXSB, checks whether LANDFLOWGLOB has a
        /// row for its case. If the scalar comes back blank, the hotline event is marked 是否删除=1
        /// rather than deleted. Always returns an empty string.
        /// </summary>
        internal static string DelErrEvent()
        {
            DataTable tbl = DataBaseHelper.ExecuteDataTable("select * from [工单流程状态表] where 事件编号 like 'RXSB%'");
            foreach(DataRow dr in tbl.Rows)
            {
                string caseNo = CityServer.Lawer.DBTool.ToString(dr["工单编号"]);
                string eventCode= CityServer.Lawer.DBTool.ToString(dr["事件编号"]);

                // ExecuteScalar yields the first column of the top row, so a missing row and a row
                // whose first column is blank are treated alike.
                if(string.IsNullOrWhiteSpace( CityServer.Lawer.DBTool.ToString(DataBaseHelper.ExecuteScalar("select top(1) * from LANDFLOWGLOB where 案件编号='" + caseNo + "'"))))
                {
                    DataBaseHelper.ExecuteNonQuery("update [热线事件上报表] set 是否删除=1 where 事件编号='" + eventCode + "'");
                }
            }
            return "";
        }

        /// <summary>
        /// Prepares a value for a single-quoted SQL literal by doubling each quote, e.g. a'b
        /// becomes a''b; null becomes "".
        /// </summary>
        static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 任务工单到位情况统计
        /// </summary>
        /// <param name="sttime"></param>
        /// <param name="endtime"></param>
        /// <param name="departID"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<StaticArriveModel> StaticArriveByPerGH(string sttime, string endtime, string departID)
        {
            Results<StaticArriveModel> results = new Results<StaticArriveModel>();
            string errMsg = null;
            DataTable dtFlowUser = DataBaseHelper.ExecuteDataTable(string.Format(@"with temp as (select DISTINCT 名称 as name,用户ID,ArriveSum as Arrive,TotalSum as ArriveSum,FeedbackSum as FeedBack,TotalFBSum as FeedBackSum,code from CIV_PATROL_TASK ,FLOW_USERS where UserIDs like '%,'+cast(用户ID as varchar(20))+',%' and EndTime > '{0}' and EndTime <= '{1}'

                        and('{2}' = '' or('{2}' <> '' AND 名称 in (select a.名称 from FLOW_USERS a, FLOW_USER_ROLE b where a.用户ID = b.用户ID and b.机构ID = CONVERT(INT, '{2}'))))
						 group by 名称,用户ID,ArriveSum,TotalSum,FeedbackSum,TotalFBSum,code)
						select DISTINCT t.name name, t.用户ID,sum(t.Arrive) Arrive,sum(t.ArriveSum) ArriveSum,sum(t.FeedBack) FeedBack,sum(t.FeedBackSum) FeedBackSum, sum(t1.cnt) cnt from temp t left outer join(select 任务编号, count(*) as cnt from temp, (select 任务编号, 上报时间 from 工单事件工单关联表) kk where 任务编号 = code

                            and 上报时间 >= '{0}' and 上报时间< '{1}' group by  任务编号) t1 on t.code = t1.任务编号 group by t.name,t.用户ID", SqlText(sttime), SqlText(endtime), SqlText(departID)), out errMsg);
            // On a query error the result carries the message with statusCode "0001" and an empty
            // list.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "0001";
                return results;
            }
            foreach (DataRow dr in dtFlowUser.Rows)
            {
                StaticArriveModel model = new StaticArriveModel();
                model.userName = DBTool.ToString(dr["name"]);
                model.userID = DBTool.ToString(dr["用户ID"]);
                model.arrive = DBTool.ToString(dr["Arrive"]);
                model.arriveSum = DBTool.ToString(dr["ArriveSum"]);
                model.feedBack = DBTool.ToString(dr["FeedBack"]);
                model.feedBackSum = DBTool.ToString(dr["FeedBackSum"]);
                model.cnt = DBTool.ToString(dr["cnt"]);

                results.getMe.Add(model);
            }

            return results;
        }

        /// <summary>
        /// 个人在某一段时间到位情况
        /// </summary>
        /// <returns></returns>
        public CityServer.Lawer.Results<OneArriveModel> OneArrive(string sttime, string endtime, string userid)
        {
            Results<OneArriveModel> results = new Results<OneArriveModel>();
            string errMsg = null;

            if (!string.IsNullOrWhiteSpace(sttime))
            {
                DateTime t = Convert.ToDateTime(sttime);
                sttime = t.ToString("yyyy-MM-dd");
            }
            if (!string.IsNullOrWhiteSpace(endtime))
            {
                DateTime t = Convert.ToDateTime(endtime);
                t = t.AddDays(1);
                endtime = t.ToString("yyyy-MM-dd");
            }
            // The SQL sets step to (days from start to end, plus 1) / 15 + 1 in integer
            // arithmetic, and bucket level n (1 to 15) starts at endtime - n*step + 1. Example: a
            // 30-day difference gives 31/15 + 1 = 3, so the buckets are 3 days wide. Each row is
            // labelled with its bucket's last day, dt + step - 1. userid passes through SqlText
            // twice because it sits in a literal nested inside the dynamic @v_StrSql string.
            DataTable dtFlowUser = DataBaseHelper.ExecuteDataTable(@"if exists(select * from tempdb..sysobjects where id=object_id('tempdb..#temptbl1'))
                                drop table  #temptbl1;
                            create table #temptbl1
                            (
	                            [dt] nvarchar(20)
                            )
                            declare @v_StrSql  VARCHAR(7000);
                            declare @level int
                            declare @step int
	                            set @level = 1;
		                        set @step= (datediff(day,'" + sttime + "', '" + endtime + @"')+1)/15+1;
		                        while(@level<16)
			                        begin
				                        insert into #temptbl1 select CONVERT(varchar (10) ,DateAdd (day,(-@level)*@step+1,'" + endtime + @"'),  120);
				                        set @level = @level +1;
			                        end;
			
		                        set @v_StrSql = 'with temp as (select  isnull(sum(ArriveSum),0) as Arrive,isnull(sum(TotalSum),0) as ArriveSum,isnull(sum(FeedbackSum),0) as FeedBack,
			                        isnull(sum(TotalFBSum),0) as FeedBackSum,dt from CIV_PATROL_TASK i, #temptbl1 d where USERIDs like ''%," + SqlText(SqlText(userid)) + @",%'' and i.StartTime < dateadd(day,'+CONVERT(varchar,@step)+',d.dt) and i.StartTime >= d.dt'
			                        +' group by d.dt)
			                        select convert(varchar(10),dateadd(day,' + CONVERT(varchar (10),@step)+'-1,t1.dt),120) dt, isnull(Arrive,0) as Arrive,isnull(ArriveSum,0) as ArriveSum,isnull(FeedBack,0) as FeedBack,
			                        isnull(FeedBackSum,0) as FeedBackSum from #temptbl1 t1 left outer join temp t2  on t1.dt =t2.dt order by t1.dt';
			                        exec(@v_StrSql);
                            drop table  #temptbl1;", out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "0001";
                return results;
            }
            // Only the bucket label, Arrive and FeedBack are copied; the totals columns of the
            // query are not used.
            foreach (DataRow dr in dtFlowUser.Rows)
            {
                OneArriveModel model = new OneArriveModel();
                model.time = DBTool.ToString(dr["dt"]);
                model.arrive = DBTool.ToString(dr["Arrive"]);
                model.feedBack = DBTool.ToString(dr["FeedBack"]);
                results.getMe.Add(model);
            }

            return results;
        }

        /// <summary>
        /// 巡检执行率
        /// </summary>
        /// <param name="sttime"></param>
        /// <param name="endtime"></param>
        /// <returns></returns>
        public CityServer.Lawer.Results<string> ExportToXlsArriveGH(string sttime, string endtime,string departID)
        {
            Results<string> results = new Results<string>();
            string errMsg = null;
            System.Data.DataTable tb = DataBaseHelper.ExecuteDataTable(string.Format(@"with temp as (select DISTINCT 名称 as name,用户ID,ArriveSum as Arrive,TotalSum as ArriveSum,FeedbackSum as FeedBack,TotalFBSum as FeedBackSum,code from CIV_PATROL_TASK ,FLOW_USERS where UserIDs like '%,'+cast(用户ID as varchar(20))+',%' and EndTime > '{0}' and EndTime <= '{1}'

                        and('{2}' = '' or('{2}' <> '' AND 名称 in (select a.名称 from FLOW_USERS a, FLOW_USER_ROLE b where a.用户ID = b.用户ID and b.机构ID = CONVERT(INT, '{2}'))))
						 group by 名称,用户ID,ArriveSum,TotalSum,FeedbackSum,TotalFBSum,code)
						select DISTINCT t.name name, t.用户ID,sum(t.Arrive) Arrive,sum(t.ArriveSum) ArriveSum,sum(t.FeedBack) FeedBack,sum(t.FeedBackSum) FeedBackSum, sum(t1.cnt) cnt from temp t left outer join(select 任务编号, count(*) as cnt from temp, (select 任务编号, 上报时间 from 工单事件工单关联表) kk where 任务编号 = code

                            and 上报时间 >= '{0}' and 上报时间< '{1}' group by  任务编号) t1 on t.code = t1.任务编号 group by t.name,t.用户ID", SqlText(sttime), SqlText(endtime), SqlText(departID)), out errMsg);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "0001";
                return results;
            }

            String filePath = "";
            String fpath = "";
            // The export root is formed from the parent of the parent of the application base
            // directory, and it is created on first use.
            fpath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel";
            if (!System.IO.Directory.Exists(fpath))
            {
                System.IO.Directory.CreateDirectory(fpath);//创建文件目录
            }
            // A fresh GUID folder for each export gives every file its own path even when two
            // exports share the same timestamp.
            string guid = Guid.NewGuid().ToString();
            if (!System.IO.Directory.Exists(fpath + "\\" + guid))
            {
                System.IO.Directory.CreateDirectory(fpath + "\\" + guid);//创建文件目录
            }
            // Colons are replaced because they are not allowed in Windows file names.
            string dt = System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss").Replace(':', '_');
            //创建Excel文件的对象
            HSSFWorkbook book = new HSSFWorkbook();
            //创建一个文件档对象
            DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
            //添加属性，也就是来自哪里(这只是一个属性，可忽略)
            dsi.Company = "TalsaRa";
            SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
            si.Author = "TalsaRa";
            si.LastAuthor = "TalsaRa";
            si.CreateDateTime = System.DateTime.Now;
            book.DocumentSummaryInformation = dsi;
            book.SummaryInformation = si;
            //添加一个sheet
            HSSFSheet sheet1 = book.CreateSheet("Sheet1") as HSSFSheet;
            HSSFCell cell = sheet1.CreateRow(0).CreateCell(0) as HSSFCell;
            cell.SetCellValue("巡检执行率");
            HSSFCellStyle cellStyle = book.CreateCellStyle() as HSSFCellStyle;
            cellStyle.Alignment = HorizontalAlignment.Center;
            HSSFFont font = book.CreateFont() as HSSFFont;
            // NPOI font height is counted in twentieths of a point, so 18*18 = 324 gives a 16.2 pt
            // title.
            font.FontHeight = 18 * 18;
            font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
            cellStyle.SetFont(font);
            cell.CellStyle = cellStyle;
            //合并单元格
            sheet1.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(0, 0, 0, 2));
            HSSFCellStyle cellStyle1 = book.CreateCellStyle() as HSSFCellStyle;
            HSSFFont font1 = book.CreateFont() as HSSFFont;
            font1.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
            cellStyle1.SetFont(font1);
            sheet1.CreateRow(1).CreateCell(0).SetCellValue("巡检人员");
            sheet1.GetRow(1).CreateCell(1).SetCellValue("到位率");
            sheet1.GetRow(1).CreateCell(2).SetCellValue("上报事件数");
            for (int j = 0; j < 3; j++)
            {
                sheet1.GetRow(1).GetCell(j).CellStyle = cellStyle1;
                // Column width is counted in 1/256 of a character, so 80*80 = 6400 is 25
                // characters.
                sheet1.SetColumnWidth(j, 80 * 80);
            }
            if (tb != null && tb.Rows.Count > 0)
            {
                for (int i = 0; i < tb.Rows.Count; i++)
                {
                    int k = i + 2;
                    if (sheet1.GetRow(k) == null)
                    {
                        sheet1.CreateRow(k);
                    }
                    // Cells are read by position, following the query's order: name, 用户ID, Arrive,
                    // ArriveSum, FeedBack, FeedBackSum, cnt. Example: Arrive 8 and ArriveSum 10
                    // show as "8/10".
                    sheet1.GetRow(k).CreateCell(0).SetCellValue(tb.Rows[i][0].ToString());
                    sheet1.GetRow(k).CreateCell(1).SetCellValue(tb.Rows[i][2].ToString() + "/" + tb.Rows[i][3].ToString());
                    // A user with no linked work orders has an empty cnt, which is written as "0".
                    if (string.IsNullOrEmpty(tb.Rows[i][6].ToString()))
                    {
                        sheet1.GetRow(k).CreateCell(2).SetCellValue("0");
                    }
                    else
                    {
                         sheet1.GetRow(k).CreateCell(2).SetCellValue(tb.Rows[i][6].ToString());
                    }
                }
            }
            filePath = fpath + "\\" + guid + "\\" + "巡检执行率 " + dt + ".xls";
            System.IO.FileStream files = new System.IO.FileStream(filePath, System.IO.FileMode.Create);
            book.Write(files);
            files.Close();
            // The returned path mirrors the folder layout under BufFile with forward slashes, for
            // download by relative URL.
            string msg = "/BufFile/OutFiles/DownLoadFiles/ExportExcel/" + guid + "/" + "巡检执行率 " + dt + ".xls";
            results.getMe.Add(msg);
            return results;
        }                                     
    }
}
