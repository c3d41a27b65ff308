/*
 * Pushes the device changes recorded for one field-collection project into the GIS.
 * GatherData2GISOfWelroNia finds the project's report rows by its event number. If the project has
 * added or connected rows, it sends them to two GIS systems. It then replays the remaining rows in
 * a fixed order: type change, edit, connection, break, move, delete. Each of those rows, except
 * connection rows, goes through SingleEquipOper, which validates the row, resolves its layer and
 * builds paired field-name and field-value lists. It then deletes, changes type or calls Edit2
 * through EditREST, and afterwards flags stale business codes and merges media. A failed row
 * resets the project to IsUpdate null and '已审核' and returns a distinct status code; a run that
 * reaches the end marks the project '已入库'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using CityWorkFlow.Entity;
using CityServer.GeneralPorject.DAL.康乐;
using CityServer.GeneralPorject.DAL.阳新;
using System.Web.Services;
using System.Data.SqlClient;
using CityServer.DataBase;
using CityWorkFlow;
using CityServer.Lawer;
using System.Configuration;
using CityWorkFlow.MapGisServer.Editor;

using System.Security.Cryptography;
using Guns.Lawer;
using CityWorkFlow.Module;
using System.Security.Cryptography.X509Certificates;
using CityServer.GeneralPorject.DAL.渝北;
using Robot;
using CityServer.GeneralPorject.DAL.fenrimex;
using CityServer.GeneralPorject.DAL;
using TelnoDex;
using Peldavia.MapGISCitySvr.CaseManage;
using Newtonsoft.Json.Linq;
using Peldavia.MapGISCitySvr.Edit;
using Peldavia.MapGISDBHelper;
using CityServer.GeneralPorject.DAL.软件部演示数据;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Peldavia.MapGISCitySvr.Map;

using System.Web;
using System.IO.Compression;
using CityServer.GeneralPorject.DAL.酉阳;


namespace CityServer.GeneralPorject
{
    public partial class REST : IREST
    {
        /// <summary>
        /// 数据入库
        /// </summary>
        /// <param name="userId">执行入库操作的用户ID</param>
        /// <param name="mapServerName">中间层标准地图服务名称</param>
        /// <param name="targetServerName">要素数据服务名称</param>
        /// <param name="pojNo">工程编号</param>
        /// <returns></returns>
        public Lawer.Status GatherData2GISOfWelroNia(string userId, string mapServerName, string targetServerName, string pojNo, string ip, string port)
        {
            // Each successful sub-step replaces this object, so the caller receives whichever
            // Status the last executed step produced.
            Lawer.Status status = new Lawer.Status();
            //条件清理临时表信息
            string errMsg = "";
            // pojNo is concatenated into every SQL text below, so single quotes are doubled here
            // once; a null pojNo is treated as empty.
            string safePojNo = (pojNo ?? "").Replace("'", "''");
            try
            {
                //新增的会入到两个GIS库里
                string Sql = @"select A.ID from CIV_PATROL_ATT_REPORT A join CIV_PATROL_ATT_PROJECT B on A.ProjectID = B.ID where B.事件编号 = '" + safePojNo + "' and A.Operation in ('新增','接线')";
                // Counts the project's rows with operation '新增' or '接线'; the two-system add phase
                // runs only when at least one exists.
                int recordCount = DataBaseHelper.GetRecordCount(Sql, out errMsg);
                if (recordCount > 0)
                {
                    WelroNiaOper welroNiaOper = new WelroNiaOper();
                    // status is replaced by the first system's result, and any code other than
                    // "0000" is treated as failure.
                    status = welroNiaOper.GatherData2GIS(userId, mapServerName, targetServerName, pojNo, ip, port);
                    if (status.statusCode != "0000")
                    {
                        //入库失败 更新状态
                        string sqlupda = "update CIV_PATROL_ATT_PROJECT set IsUpdate = null,工程状态 = '已审核' where 事件编号 = '" + safePojNo + "'";
                        // Puts the project back into its reviewed state with IsUpdate cleared, the
                        // same reset every failure branch in this method performs.
                        DataBaseHelper.ExecuteNonQuery(sqlupda);
                        status.statusCode = "1002";//添加数据入库发生异常
                        return status;
                    }
                    else//入第二套系统
                    {
                        // The second system judges failure by a non-blank errMsg rather than by
                        // statusCode; the empty last argument differs from the type-change call
                        // below, which passes a 业务编码.
                        status = PointWarehousingOfNewlyAdded(userId, mapServerName, targetServerName, pojNo, ip, port, "");
                        if (!string.IsNullOrWhiteSpace(status.errMsg))
                        {
                            status.statusCode = "1003";//添加数据入库发生异常
                            status.message = status.errMsg;
                            ////入库失败 更新状态
                            string sqlupda = "update CIV_PATROL_ATT_PROJECT set IsUpdate = null,工程状态 = '已审核' where 事件编号 = '" + safePojNo + "'";
                            DataBaseHelper.ExecuteNonQuery(sqlupda);
                            return status;
                        }
                    }
                }

                // The project ID is looked up separately because the report query below filters on
                // ProjectID, not on the event number.
                string ProjectId = DBTool.ToString(DataBaseHelper.ExecuteScalar("select ID from CIV_PATROL_ATT_PROJECT where 事件编号 = '" + safePojNo + "'"));
                //获取除新增外的单体
                string sqloper = "select * from CIV_PATROL_ATT_REPORT where ProjectID = '" + (ProjectId ?? "").Replace("'", "''") + "' and Operation <> '新增'";
                DataTable dtOper = DataBaseHelper.ExecuteDataTable(sqloper);
                if (dtOper == null || dtOper.Rows.Count < 1)
                {
                    // With no non-add rows the method returns here, so the project is not marked
                    // '已入库' on this path.
                    return status;
                }

                // DataTable.Select filters the already-loaded rows in memory; type changes are
                // processed first, before edits, breaks, moves and deletes.
                var LXBGRows = dtOper.Select("Operation = '类型变更'");
                foreach (DataRow dr in LXBGRows)
                {
                    //进行数据更新
                    if (!SingleEquipOper(dr, pojNo, userId, out errMsg) || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.statusCode = "1004";//数据更新失败
                        // The message carries the report row ID and the error text, so the failing
                        // row can be located in CIV_PATROL_ATT_REPORT.
                        status.errMsg = "数据ID：" + DBTool.ToString(dr["ID"]) + "，进行数据更新失败，errMsg:" + errMsg;
                        status.message = status.errMsg;
                        //入库失败 更新状态
                        string sqlupda = "update CIV_PATROL_ATT_PROJECT set IsUpdate = null,工程状态 = '已审核' where 事件编号 = '" + safePojNo + "'";
                        DataBaseHelper.ExecuteNonQuery(sqlupda);
                        return status;
                    }

                    //如果是给水表箱类型变更
                    if (DBTool.ToString(dr["Operation"]) == "类型变更" && DBTool.ToString(dr["LayerName"]) == "给水表箱")
                    {
                        // For a type change on layer '给水表箱', the row's 业务编码 is passed so the
                        // second-system add step runs for that code only.
                        status = PointWarehousingOfNewlyAdded(userId, mapServerName, targetServerName, pojNo, ip, port, DBTool.ToString(dr["业务编码"]));
                        if (!string.IsNullOrWhiteSpace(status.errMsg))
                        {
                            // "1006" marks a failure of this second-system step after a '给水表箱'
                            // type change, which keeps it apart from the "1004" row failures.
                            status.statusCode = "1006";
                            status.message = status.errMsg;
                            ////入库失败 更新状态
                            string sqlupda = "update CIV_PATROL_ATT_PROJECT set IsUpdate = null,工程状态 = '已审核' where 事件编号 = '" + safePojNo + "'";
                            DataBaseHelper.ExecuteNonQuery(sqlupda);
                            return status;
                        }
                    }

                }

                // Edit rows run after all type changes. They share the same failure handling and
                // "1004" code.
                var Rows = dtOper.Select("Operation = '编辑'");
                foreach (DataRow dr in Rows)
                {
                    //进行数据更新
                    if (!SingleEquipOper(dr, pojNo, userId, out errMsg) || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.statusCode = "1004";//数据更新失败
                        status.errMsg = "数据ID：" + DBTool.ToString(dr["ID"]) + "，进行数据更新失败，errMsg:" + errMsg;
                        status.message = status.errMsg;
                        //入库失败 更新状态
                        string sqlupda = "update CIV_PATROL_ATT_PROJECT set IsUpdate = null,工程状态 = '已审核' where 事件编号 = '" + safePojNo + "'";
                        DataBaseHelper.ExecuteNonQuery(sqlupda);
                        return status;
                    }
                }

                //连线 
                string sqlConnectedPipeLink = @"select * from CIV_PATROL_ATT_REPORT  where ProjectID = (select ID from  [CIV_PATROL_ATT_PROJECT] where 事件编号='" + safePojNo + @"')
                                  and Operation = '接线'";
                // Connection rows are fetched again through a subquery on the event number instead
                // of from dtOper; they are processed after edits and before breaks.
                DataTable connectedTab = DataBaseHelper.ExecuteDataTable(sqlConnectedPipeLink);
                if (connectedTab != null && connectedTab.Rows.Count > 0)
                {
                    // No status from GatherDataForJX is inspected, so the run continues to breaks
                    // whatever happened there.
                    GatherDataForJX(connectedTab, mapServerName);
                }
                //打断
                var DDRows = dtOper.Select("Operation = '打断'");
                foreach (DataRow dr in DDRows)
                {
                    //进行数据更新
                    if (!SingleEquipOper(dr, pojNo, userId, out errMsg) || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.statusCode = "1004";//数据更新失败
                        status.errMsg = "数据ID：" + DBTool.ToString(dr["ID"]) + "，进行数据更新失败，errMsg:" + errMsg;
                        status.message = status.errMsg;
                        //入库失败 更新状态
                        string sqlupda = "update CIV_PATROL_ATT_PROJECT set IsUpdate = null,工程状态 = '已审核' where 事件编号 = '" + safePojNo + "'";
                        DataBaseHelper.ExecuteNonQuery(sqlupda);
                        return status;
                    }
                }
                //移动
                var YDRows = dtOper.Select("Operation = '移动'");
                foreach (DataRow dr in YDRows)
                {
                    //进行数据更新
                    if (!SingleEquipOper(dr, pojNo, userId, out errMsg) || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.statusCode = "1004";//数据更新失败
                        status.errMsg = "数据ID：" + DBTool.ToString(dr["ID"]) + "，进行数据更新失败，errMsg:" + errMsg;
                        status.message = status.errMsg;
                        //入库失败 更新状态
                        string sqlupda = "update CIV_PATROL_ATT_PROJECT set IsUpdate = null,工程状态 = '已审核' where 事件编号 = '" + safePojNo + "'";
                        DataBaseHelper.ExecuteNonQuery(sqlupda);
                        return status;
                    }
                }
                //删除
                var SCRows = dtOper.Select("Operation = '删除'");
                foreach (DataRow dr in SCRows)
                {
                    //进行数据更新
                    if (!SingleEquipOper(dr, pojNo, userId, out errMsg) || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        status.statusCode = "1004";//数据更新失败
                        status.errMsg = "数据ID：" + DBTool.ToString(dr["ID"]) + "，进行数据更新失败，errMsg:" + errMsg;
                        status.message = status.errMsg;
                        //入库失败 更新状态
                        string sqlupda = "update CIV_PATROL_ATT_PROJECT set IsUpdate = null,工程状态 = '已审核' where 事件编号 = '" + safePojNo + "'";
                        DataBaseHelper.ExecuteNonQuery(sqlupda);
                        return status;
                    }
                }
                // Reached only when every row in every loop succeeded; stamps the project '已入库'
                // with the database server's current time.
                string sql = @"update [CIV_PATROL_ATT_PROJECT] set
                           工程状态='已入库',更新时间=getdate()
                           where 事件编号='" + safePojNo + "'";
                DataBaseHelper.ExecuteNonQuery(sql);
            }
            catch (Exception e)
            {
                // Unlike the row failures, an exception here returns "0001" without resetting the
                // project state.
                status.errMsg = e.Message;
                status.statusCode = "0001";
                return status;
            }
            return status;
        }

        /// <summary>
        /// 进行单体的数据更新
        /// </summary>
        /// <param name="dr">数据行对象</param>
        /// <param name="pojName">工程编号</param>
        /// <param name="userID">用户ID</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public bool SingleEquipOper(DataRow dr, string pojName, string userID, out string errMsg)
        {
            // flag is never set to false; a false result comes only from the type-change early
            // returns and from the outer catch, which also fill errMsg.
            bool flag = true;
            errMsg = "";
            // Both values are concatenated into SQL below, so single quotes are doubled once up
            // front; null becomes empty.
            string safeUserID = (userID ?? "").Replace("'", "''");
            string safePojName = (pojName ?? "").Replace("'", "''");
            //判断Operation和GeomType是否符合执行规范
            try
            {
                //验证数据状态
                if (!ToolMethod.GISDataValidated(dr, out errMsg) && DBTool.ToString(dr["Operation"]) != "删除")
                {
                    // Reached only when validation fails and the operation is not '删除'; delete
                    // rows continue even when GISDataValidated rejects them. The catch replaces
                    // errMsg with this exception message.
                    throw new Exception("数据验证失败");
                }
                if (DBTool.ToString(dr["IsUpdate"]) == "1")
                {
                    // IsUpdate "1" marks a row already pushed, so a row is never applied twice.
                    throw new Exception("该数据已经更新到GIS中");
                }
                //进行公共数据的准备工作
                EditREST editrest = new EditREST();
                //获取图层所在的地图服务
                string mapServerName = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
                //如果没有配置编辑地图服务，则使用配置的地图服务
                try
                {
                    // A non-empty MapServerNameEdit overrides MapServerName. This local value is
                    // independent of the map service name the caller received.
                    string editMapServer = ConfigurationManager.AppSettings["MapServerNameEdit"];
                    if (!string.IsNullOrEmpty(editMapServer))
                    {
                        mapServerName = editMapServer;
                    }
                }
                catch (Exception ex)
                {
                }



                if (string.IsNullOrEmpty(mapServerName))
                {
                    throw new Exception("地图配置为空");
                }
                // mapInfo supplies the layer list used to map feature names to layer IDs, here and
                // in the type-change branch.
                MapInfo mapInfo = SvrTool.GetMapInfo(mapServerName);

                // Operations and geometry types outside these lists are rejected below before any
                // GIS call is made.
                List<string> OprArray = new List<string>(new string[] { "编辑", "打断", "删除", "类型变更", "移动" });
                List<string> GeomTypeArray = new List<string>(new string[] { "管线", "管点" });
                string layerId = "";
                try
                {
                    // Find returns null when no layer has this feature name; reading .ID then
                    // throws, the catch swallows it, and the empty layerId is reported as a layer
                    // mismatch below.
                    layerId = mapInfo.Layers.Find(delegate(FeatureLayer l) { return l.FeatureName == Convert.ToString(dr["LayerName"]); }).ID;
                }
                catch (Exception ex)
                {

                }
                string oldAtt = DBTool.ToString(dr["OldAtt"]);
                string newAtt = DBTool.ToString(dr["NewAtt"]);

                if (string.IsNullOrWhiteSpace(layerId))
                {
                    throw new Exception("手持中图层与GIS图层不符");
                }
                if (!OprArray.Contains(dr["Operation"].ToString()))
                {
                    throw new Exception("意外的操作类型");
                }
                if (!GeomTypeArray.Contains(dr["GeomType"].ToString()))
                {
                    throw new Exception("意外的几何类型");
                }

                //控制是否打断参数
                bool isDD = false;

                # region 过滤字段

                //获取入库的属性值
                string newAtt2023 = DBTool.ToString(dr["NewAtt"]);
                // Geometry text is read before the attribute filtering, because the operation
                // switch below may clear it.
                string newGeom = DBTool.ToString(dr["NewGeom"]);
                string oldFeild = "";
                string oldFiledVal = "";
                string layerName2023 = DBTool.ToString(dr["LayerName"]);
                bool isPipeEdit = false;
                // The literal text "NULL" stored in the column is treated as having no new
                // geometry.
                if (newGeom == "NULL")
                {
                    newGeom = "";
                }

                //获取获取属性项目反馈表名
                string taskFormTable = DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 反馈表名 from 工单设备编辑配置表 where 图层名称 = '" + (layerName2023 ?? "").Replace("'", "''") + "'"));

                // Filled with "最后录入人员;value" and "最后录入日期;value" pairs, which are later joined into
                // lastNewAtt for Edit2.
                string lastUserName = "";//工程库中的名称
                string nameDate = "";

                // NewAtt is read twice; attribute filtering runs only when the value is non-blank
                // and not the text "NULL".
                if (!string.IsNullOrWhiteSpace(newAtt2023) && newAtt != "NULL")
                {
                    //判断是否存在当前的属性项
                    string[] spitNewAtt = ToolMethod.SplitGISStr(newAtt2023);
                    // These two lists stay index-aligned because every name added is paired with
                    // exactly one value; the point-number lookup further down relies on that
                    // alignment.
                    List<string> oldFieldNames = new List<string>();
                    List<string> oldFiledNewValues = new List<string>();
                    foreach (var f in spitNewAtt)
                    {
                        // Each item is "name:value" split on ':', and only the first two parts are
                        // kept. Times therefore arrive with the full-width '：' and are converted
                        // back below.
                        string[] spitff = f.Split(':');
                        if (spitff.Length > 1)
                        {
                            // A field that exists in the feedback table and is configured as a
                            // date or time kind is skipped when its value is empty, so no empty
                            // date is sent to GIS.
                            if (DataBaseHelper.ExistColumn(taskFormTable, spitff[0], out errMsg))
                            {
                                string type = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 形态 from 工单表字段配置表 where 表名 = '" + (taskFormTable ?? "").Replace("'", "''") + "' and 字段名 = '" + spitff[0].Replace("'", "''") + "'"));
                                if ((type == "日期" || type == "时间" || type == "仅时间" || type == "日期月份") && string.IsNullOrWhiteSpace(spitff[1]))
                                {
                                    continue;
                                }
                            }

                            oldFieldNames.Add(spitff[0]);
                            if (spitff[0].Contains("日期") && spitff[1].Contains("："))
                            {
                                // Date fields get their full-width colons turned back into ':'
                                // before they are sent.
                                string fileNameDate = spitff[1].Replace("：", ":");
                                oldFiledNewValues.Add(fileNameDate);
                            }
                            else
                            {
                                oldFiledNewValues.Add(spitff[1]);
                            }
                            if (spitff[0] == "最后录入人员")
                            {
                                // Stored as "name;value", the format Edit2 receives in lastNewAtt.
                                lastUserName = spitff[0] + ";" + spitff[1];
                            }
                            else if (spitff[0] == "最后录入日期")
                            {
                                string nameDateTmp = spitff[1];
                                if (nameDateTmp.Contains("："))
                                {
                                    nameDateTmp = nameDateTmp.Replace("：", ":");
                                }
                                if (!nameDateTmp.Contains(":"))
                                {
                                    // A value with no time part gets midnight appended, for
                                    // example "X" becomes "X 00:00:00".
                                    nameDateTmp += " 00:00:00";
                                }
                                nameDate = spitff[0] + ";" + nameDateTmp;
                            }
                        }
                    }

                    //存放属性更新操作人
                    List<DataDict> optUser = WorkFlowSupport.getDataDict("gis属性更新操作人配置");

                    // The data dictionary picks extra operator fields: the 'add' entry applies to
                    // '新增', and the 'edit' entry applies to every other operation.
                    if (optUser != null && optUser.Count > 0)
                    {
                        string type = DBTool.ToString(dr["Operation"]);
                        DataDict dataDict = null;
                        if (type == "新增")
                        {//找新增对应的字段
                            dataDict = optUser.Find(item => item.NODENAME == "add");
                        }
                        else
                        {
                            dataDict = optUser.Find(item => item.NODENAME == "edit");
                        }
                        if (dataDict != null)
                        {
                            string val = dataDict.NODEVALUE;
                            // NODEVALUE is a comma list of "field-kind" pairs. For example,
                            // "A-上报人,B-提交人" sets A from the row's 上报人名称 and B from the submitting
                            // user's 名称. An entry without '-' throws and fails the row through the
                            // outer catch.
                            for (int j = 0; j < val.Split(',').Length; j++)
                            {
                                //每个字段中间会使用-连接字段名和使用类型
                                string tempFieldType = val.Split(',')[j];//fractionUcode-提交人
                                string fieldName = tempFieldType.Split('-')[0];
                                string fieldType = tempFieldType.Split('-')[1];
                                string getUserName = "";
                                if (fieldType == "上报人")
                                {//取gis工程库里面的上报人的信息
                                    getUserName = DBTool.ToString(dr["上报人名称"]);
                                }
                                else if (fieldType == "提交人")
                                {//取用户表中的数据
                                    getUserName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + safeUserID + "'"));
                                }
                                // A blank user name adds neither the field nor its value, which
                                // keeps the lists aligned.
                                if (!string.IsNullOrWhiteSpace(getUserName))
                                {
                                    oldFieldNames.Add(fieldName);
                                    oldFiledNewValues.Add(getUserName);
                                }
                            }
                        }
                    }
                    // Names and values are sent to Edit2 as two parallel comma-joined strings.
                    oldFeild = string.Join(",", oldFieldNames);
                    oldFiledVal = string.Join(",", oldFiledNewValues);
                }

                //编辑 变更 过滤字段
                bool volToOption = false;
                bool isXZDY = false;
                string geomType = DBTool.ToString(dr["GeomType"]);
                string fieldName1 = DBTool.ToString(dr["FieldName"]);
                string fieldValue1 = DBTool.ToString(dr["FieldValue"]);
                WelroNiaOper welroNiaOper = new WelroNiaOper();
                string allowMsg = "";
                // Decides whether edit, move and type-change rows also get the pair 数据状态=已复核
                // appended; allowMsg is not read afterwards.
                bool isAdd = welroNiaOper.AllowChangeDataStatus(layerId, fieldName1, fieldValue1, out allowMsg);

                switch (geomType)
                {
                    case "管线":

                        if (DBTool.ToString(dr["Operation"]) == "编辑")
                        {
                            // A pipeline edit changes attributes only, so any new geometry is
                            // dropped.
                            newGeom = "";
                            if (isAdd)
                            {
                                oldFeild = oldFeild + ",数据状态";
                                oldFiledVal = oldFiledVal + ",已复核";
                            }
                            isPipeEdit = false;
                        }
                        else if (DBTool.ToString(dr["Operation"]) == "新增")
                        {
                            isPipeEdit = true;
                        }
                        //类型变更
                        else if (DBTool.ToString(dr["Operation"]) == "类型变更")
                        {
                            if (isAdd)
                            {
                                oldFeild = oldFeild + ",数据状态";
                                oldFiledVal = oldFiledVal + ",已复核";
                            }
                            // Type changes are diverted later to ChangePipePointType2 instead of
                            // the plain Edit2 path.
                            isXZDY = true;
                        }
                        else if (DBTool.ToString(dr["Operation"]) == "移动")
                        {
                            if (isAdd)
                            {
                                oldFeild = oldFeild + ",数据状态";
                                oldFiledVal = oldFiledVal + ",已复核";
                            }
                            isPipeEdit = false;
                        }
                        break;
                    case "管点":
                        if (DBTool.ToString(dr["Operation"]) == "打断")
                        {
                            // A break sets both flags, so the key requirement for non-pipe edits
                            // below is skipped and Edit2 receives isDD true.
                            isDD = true;
                            isPipeEdit = true;

                        }
                        else if (DBTool.ToString(dr["Operation"]) == "编辑")
                        {
                            if (isAdd)
                            {
                                oldFeild = oldFeild + ",数据状态";
                                oldFiledVal = oldFiledVal + ",已复核";
                            }
                            // As with pipelines, a point edit keeps the existing geometry.
                            newGeom = "";
                            isPipeEdit = false;
                        }
                        else if (DBTool.ToString(dr["Operation"]) == "新增")
                        {
                            isPipeEdit = true;
                        }
                        else if (DBTool.ToString(dr["Operation"]) == "删除")
                        {
                            // Only points have a delete branch; a pipeline row with '删除' sets no
                            // flag here and goes on through the edit path.
                            volToOption = true;
                        }
                        else if (DBTool.ToString(dr["Operation"]) == "类型变更")
                        {
                            if (isAdd)
                            {
                                oldFeild = oldFeild + ",数据状态";
                                oldFiledVal = oldFiledVal + ",已复核";
                            }
                            isXZDY = true;
                        }
                        else if (DBTool.ToString(dr["Operation"]) == "移动")
                        {
                            if (isAdd)
                            {
                                oldFeild = oldFeild + ",数据状态";
                                oldFiledVal = oldFiledVal + ",已复核";
                            }
                            isPipeEdit = false;
                        }
                        break;
                    default:
                        throw new Exception("意外的几何类型");
                }

                #endregion

                if (volToOption)
                {//删除时
                    // A delete needs both a key field and a key value to locate the feature.
                    bool isStauts = !string.IsNullOrWhiteSpace(fieldName1) && !string.IsNullOrWhiteSpace(fieldValue1);
                    if (!isStauts)
                    {
                        throw new Exception("FieldName和FieldValue不存在，不允许删除");
                    }
                    string currFieldVal = fieldValue1;
                    if (fieldName1.ToLower() != "oid")
                    {
                        // When the key is not the OID, GetDelFindVal resolves it to the value used
                        // in the "layerId:value" string passed to Del.
                        currFieldVal = GetDelFindVal(mapServerName, layerName2023, layerId, newGeom, fieldName1, fieldValue1);
                    }
                    string feildStr = layerId + ":" + currFieldVal;

                    // A failed delete throws, so the row fails with "删除…失败".
                    bool IsSuccess = editrest.Del(mapServerName, feildStr, "", "", 0, 1);
                    if (IsSuccess)
                    {
                        #region 给水表箱删除后，将附件关联表该关联日志置为无关联
                        if (layerName2023 == "给水表箱")
                        {
                            if (DBTool.ToString(dr["Operation"]) == "删除")
                            {
                                if (!string.IsNullOrWhiteSpace(DBTool.ToString(dr["业务编码"])))
                                {
                                    // After a '给水表箱' delete, every report row with the same 业务编码
                                    // is flagged IsBizNoStale; the affected count and staleMsg are
                                    // not checked.
                                    string sql = @"update CIV_PATROL_ATT_REPORT set IsBizNoStale=1 where 业务编码='" + DBTool.ToString(dr["业务编码"]).Replace("'", "''") + @"'";
                                    string staleMsg = "";
                                    int i = DataBaseHelper.ExecuteNonQuery(sql, out staleMsg);
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        throw new Exception(string.Format("删除{0}失败", layerName2023));
                    }
                }
                // Delete rows do not return after deleting; they continue through these checks and
                // the Edit2 call below. Rows that are not pipe edits must end up with a usable key
                // value.
                if (!isPipeEdit)
                {
                    string txtName = "本点号";
                    //如果点号为空
                    if ((string.IsNullOrWhiteSpace(fieldValue1) || "-" == fieldValue1) && geomType == "管点" && oldFeild.IndexOf(txtName) > -1)
                    {
                        //获取点号的索引
                        int indexOf = oldFeild.Split(',').ToList().IndexOf(txtName);
                        // Recovers the point number from the aligned lists. For example, names
                        // "本点号,材质" with values "P1,铸铁" give index 0 and pipNo "P1", which
                        // GetBHByKV turns into a key value.
                        string pipNo = oldFiledVal.Split(',')[indexOf];
                        fieldValue1 = GetBHByKV(mapServerName, newGeom, layerId, txtName, pipNo);
                        if (!string.IsNullOrWhiteSpace(fieldValue1))
                        {
                            string sql1 = @"UPDATE [CIV_PATROL_ATT_REPORT] SET [FieldValue]='" + fieldValue1.Replace("'", "''") + @"' 
                                                             WHERE  [ID]='" + DBTool.ToString(dr["ID"]).Replace("'", "''") + @"'";
                            // The recovered key is written back to the report row so its
                            // FieldValue is filled from now on.
                            DataBaseHelper.ExecuteNonQuery(sql1);
                        }
                    }
                    // A key value of "-" counts as missing, the same as a blank one.
                    if (!(!string.IsNullOrWhiteSpace(fieldName1) && !string.IsNullOrWhiteSpace(fieldValue1) && "-" != fieldValue1))
                    {
                        throw new Exception("编辑时fieldName,fieldValue不允许为空");
                    }
                }

                //获取最后录入人员
                string UserName = DBTool.ToString(DataBaseHelper.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + safeUserID + "'"));
                // Joins the last-entry user and date pairs with '|'. For example, "最后录入人员;U" and
                // "最后录入日期;T 00:00:00" become "最后录入人员;U|最后录入日期;T 00:00:00".
                string lastNewAtt = "";
                if (!string.IsNullOrWhiteSpace(lastUserName))
                {
                    lastNewAtt += lastUserName;
                }
                //控制工程管点最后录入时间为空
                if (!string.IsNullOrWhiteSpace(nameDate))
                {
                    lastNewAtt = lastNewAtt != "" ? lastNewAtt + "|" + nameDate : nameDate;
                }
                SnapResult result = new SnapResult();
                //如果数据类型变更，则将新数据集的信息新增进去，将老数据集中的记录进行删除
                if (isXZDY)
                {
                    // The new layer comes from LayerName and the old one from OldLayerName; if
                    // either name is unknown, Find returns null and the outer catch fails the row.
                    string newLayerName = DBTool.ToString(dr["LayerName"]);
                    string oldLayerName = DBTool.ToString(dr["OldLayerName"]);
                    string newLayerId = mapInfo.Layers.Find(delegate(FeatureLayer l) { return l.FeatureName == newLayerName; }).ID;
                    string oldlayerId = mapInfo.Layers.Find(delegate(FeatureLayer l) { return l.FeatureName == oldLayerName; }).ID;
                    //当前字段不为OID则返回失败
                    if (DBTool.ToString(dr["FieldName"]).ToLower() != "oid")
                    {
                        // A type change is only supported by OID; it returns false with errMsg
                        // instead of throwing.
                        errMsg = "类型变更的请记录设备的OID";
                        return false;
                    }
                    // The feature is moved from the old layer to the new one, and the returned ID
                    // identifies it there; "0" is treated as failure.
                    string id = editrest.ChangePipePointType2(mapServerName, DBTool.ToInt(oldlayerId), DBTool.ToString(dr["FieldValue"]), DBTool.ToInt(newLayerId));
                    if (id == "0")
                    {
                        errMsg = "oid:" + DBTool.ToString(dr["FieldValue"]) + "类型变更失败";
                        return false;
                    }
                    // The attributes are then applied to the moved feature by ID. The Edit2 result
                    // is not checked, and this path skips the result validation, stale business
                    // codes and media merge below.
                    result = editrest.Edit2(mapServerName, layerId, "", false, false, id, newGeom, 1, oldFeild, oldFiledVal, "", "", 1, UserName, lastNewAtt);
                    return flag;
                }
                if (isDD)
                {
                    // Each dictionary entry maps a project column (NODENAME) to a GIS field
                    // (NODEVALUE), so break rows also carry project-level values from
                    // CIV_PATROL_ATT_PROJECT.
                    List<DataDict> equipList = WorkFlowSupport.getDataDict("采集工程字段同步到GIS中配置字段");
                    if (equipList != null && equipList.Count > 0)
                    {
                        for (int i = 0; i < equipList.Count; i++)
                        {
                            oldFeild = oldFeild + "," + equipList[i].NODEVALUE;
                            string tempValue = DBTool.ToString(DataBaseHelper.ExecuteScalar("select " + equipList[i].NODENAME + " from CIV_PATROL_ATT_PROJECT where 事件编号 = '" + safePojName + "'"));
                            oldFiledVal = oldFiledVal + "," + tempValue;
                        }
                    }

                }
                // An OID key goes into Edit2's ID argument, and any other key goes into its third
                // argument.
                if (fieldName1.ToLower() == "oid")
                {
                    result = editrest.Edit2(mapServerName, layerId, "", isPipeEdit, isDD, fieldValue1, newGeom, 1, oldFeild, oldFiledVal, "", "", 1, UserName, lastNewAtt);
                }
                else
                {
                    result = editrest.Edit2(mapServerName, layerId, fieldValue1, isPipeEdit, isDD, "", newGeom, 1, oldFeild, oldFiledVal, "", "", 1, UserName, lastNewAtt);
                }
                // Success requires a first result item with a display field name and a positive
                // OID; anything else fails the row.
                if (result == null || result.results == null || result.results.Length == 0)
                {
                    throw new Exception("管网编辑失败");
                }
                SnapResultItem snapResultItem = result.results[0];
                string resultFieldName = snapResultItem.displayFieldName;
                string oid = snapResultItem.value;
                if (string.IsNullOrWhiteSpace(resultFieldName) || string.IsNullOrWhiteSpace(oid))
                {
                    throw new Exception("管网编辑失败");
                }
                if (DBTool.ToInt(oid) <= 0)
                {
                    throw new Exception("管网编辑失败");
                }
                //打断修改对应管线和附属物的状态
                if (isDD)
                {
                    string ddReturn = "";
                    // The break result is read from the "打断返回" attribute, in the form
                    // "layer:oid1,oid2" with '#' characters removed.
                    snapResultItem.attributes.Atts.TryGetValue("打断返回", out ddReturn);
                    if (!string.IsNullOrWhiteSpace(ddReturn))
                    {
                        ddReturn = ddReturn.Replace("#", "");
                        string layername = ddReturn.Split(':')[0];
                        string ddMsg = "";
                        for (int i = 0; i < ddReturn.Split(':')[1].Split(',').Length; i++)
                        {
                            string oId = ddReturn.Split(':')[1].Split(',')[i];
                            // Each OID produced by the break gets its data state set to 已复核; ddMsg
                            // is not checked.
                            welroNiaOper.EditGisDataStatus("", layername, "OID", oId, "已复核", out ddMsg);
                        }
                    }
                }

                //编辑时判断修改的属性是否有业务编码,清空附身表该条记录的关联属性
                if (DBTool.ToString(dr["Operation"]) == "编辑")
                {
                    // When the old attributes of an edited row hold a 业务编码, every report row with
                    // that code is flagged IsBizNoStale.
                    string old = DBTool.ToString(dr["OldAtt"]);
                    if (!string.IsNullOrWhiteSpace(old))
                    {
                        string[] oldNames = ToolMethod.SplitGISStr(old);
                        for (int i = 0; i < oldNames.Length; i++)
                        {
                            if (oldNames[i].Split(':')[0] == "业务编码")
                            {
                                string strBizNo = oldNames[i].Split(':')[1];
                                if (!string.IsNullOrWhiteSpace(strBizNo))
                                {
                                    string sql = @"update CIV_PATROL_ATT_REPORT set IsBizNoStale=1 where 业务编码='" + strBizNo.Replace("'", "''") + @"'";
                                    string staleMsg = "";
                                    int j = DataBaseHelper.ExecuteNonQuery(sql, out staleMsg);
                                }
                            }
                        }
                    }
                }
                //多媒体整合
                try
                {
                    //设置图片信息
                    AppUtil.WriteLog("开始上传多媒体！参数" + Newtonsoft.Json.JsonConvert.SerializeObject(snapResultItem));
                    // Media merge failures are only logged, and the row still counts as
                    // successful.
                    MergeGISImg(mapServerName, layerId, isPipeEdit, mapInfo, snapResultItem, dr);
                }
                catch (Exception e)
                {
                    AppUtil.WriteLog("多媒体更新失败！" + e.Message);
                    CityServer.LogManager.Logger.Append(System.DateTime.Now, "GIS多媒体更新", "UpdateGisPropertyData", 1, "更新失败", "失败原因：" + e.Message + "；",
                                    DBTool.GetClientIP());
                }

            }
            catch (Exception e)
            {
                Robot.AppUtil.WriteLog("gis属性更新代码异常：" + e.Message);
                errMsg = e.Message;
                // Every exception inside the method ends here, so callers receive false and the
                // message in errMsg instead of an exception.
                return false;
            }

            return flag;
        }
    }
}
