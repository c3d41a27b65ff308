/*
 * Serves two groups of service operations. The first group loads and saves pending GIS attribute
 * edits stored in CIV_PATROL_ATT_REPORT, and moves GIS device status along as projects are
 * approved or committed. The second group mostly forwards calls to operation classes and builds
 * SQL for event statistics. GetGisPropertyUpdateDataOfWelroNia and EditGISAttrsOfWelroNia use the
 * same two-stage lookup in 工单设备编辑配置表 and 工单表字段配置表. The read turns stored "field:value" pairs into
 * alias-labelled TableValue lists, and the save maps the labels back to field names. Failures are
 * mostly reported through statusCode and errMsg rather than thrown. CommitProject only commits
 * after every GIS status update has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelveTec.WorkFlowDotNet;
using CityServer.Services;
using CityServer.Lawer.WorkFlow;
using System.IO;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.Lawer;
using System.Data.SqlClient;
using System.Data;
using CityServer.GISProject;
using CityWorkFlow.Module;
using Newtonsoft.Json;
using TelnoDex;
using CityServer.CaseCenter;
using CityServer.GeneralPorject.Model;
using CityServer.GISProject.DAL;
using Newtonsoft.Json.Linq;
using MapGISCitySvr_Patrol_Standard.Entity;
using CityServer.SMS;
using CityServer.LogManager;
using CityServer.GeneralPorject.DAL.诸暨;
using CityServer.GeneralPorject.DAL.阳新;
using CityServer.GeneralPorject.DAL.青岛;
using CityServer.GeneralPorject.Model.青岛;

namespace CityServer.GeneralPorject
{
    public partial class REST : IREST
    {
        #region 阳新新增方法
        /// <summary>
        /// 获取阳新修改GIS属性数据
        /// </summary>
        /// <param name="ID">主键ID</param>
        /// <returns></returns>
        public Results<GisProperty> GetGisPropertyUpdateDataOfWelroNia(string ID)
        {
            // strSql holds the query text and is then reused as the out parameter for the error
            // text.
            string strSql = "";
            Results<GisProperty> results = new Results<GisProperty>();
            GisProperty data = new GisProperty();
            if (string.IsNullOrWhiteSpace(ID))
            {
                results.say.statusCode = "1001";
                results.say.errMsg = "查询参数不能为空";
                return results;
            }
            else
            {
                // Single quotes in ID are doubled so the value stays inside the string literal.
                strSql = string.Format("SELECT * FROM CIV_PATROL_ATT_REPORT WHERE [ID]='{0}'", ID.Replace("'", "''"));

                // After this call strSql holds error text, so any non-empty value is treated as a
                // failure together with a null table.
                DataTable _device_data = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql, out strSql);
                if (_device_data == null || strSql != "")
                {
                    results.say.statusCode = "1002";
                    results.say.errMsg += strSql;
                    return results;
                }

                // Every row writes into the same data object. If several rows match, the last
                // row's scalar fields win, while the property lists keep growing.
                for (int i = 0; i < _device_data.Rows.Count; i++)
                {
                    DataRow _rowDevice = _device_data.Rows[i];

                    data.EventCode = DBTool.ToString(_rowDevice["事件编号"]);
                    data.CaseNo = DBTool.ToString(_rowDevice["工单编号"]);
                    data.EventState = DBTool.ToString(_rowDevice["事件状态"]);
                    data.EventName = DBTool.ToString(_rowDevice["事件名称"]);
                    data.ReportStation = DBTool.ToString(_rowDevice["上报站点"]);
                    data.DealStation = DBTool.ToString(_rowDevice["处理站点"]);
                    data.ReporterName = DBTool.ToString(_rowDevice["上报人名称"]);
                    data.ReporterDepart = DBTool.ToString(_rowDevice["上报人部门"]);
                    data.ReportTime = DBTool.ToDateString(_rowDevice["上报时间"], "yyyy-MM-dd HH:mm:ss");
                    data.LivePhotos = DBTool.ToString(_rowDevice["现场图片"]);
                    data.LiveAudios = DBTool.ToString(_rowDevice["现场录音"]);
                    data.MapPosition = DBTool.ToString(_rowDevice["坐标位置"]);
                    data.UpdateTime = DBTool.ToDateString(_rowDevice["更新时间"], "yyyy-MM-dd HH:mm:ss");
                    data.UpdateStatus = DBTool.ToString(_rowDevice["更新状态"]);
                    data.Operation = DBTool.ToString(_rowDevice["Operation"]);
                    data.GeomType = DBTool.ToString(_rowDevice["GeomType"]);
                    data.OldGeom = DBTool.ToString(_rowDevice["OldGeom"]);
                    data.OldAttr = DBTool.ToString(_rowDevice["OldAtt"]);
                    data.NewGeom = DBTool.ToString(_rowDevice["NewGeom"]);
                    data.NewAttr = DBTool.ToString(_rowDevice["NewAtt"]);
                    data.LayerName = DBTool.ToString(_rowDevice["LayerName"]);
                    data.FieldName = DBTool.ToString(_rowDevice["FieldName"]);
                    data.FieldValue = DBTool.ToString(_rowDevice["FieldValue"]);
                    data.IsUpdate = DBTool.ToString(_rowDevice["IsUpdate"]);
                    data.EventRemark = DBTool.ToString(_rowDevice["事件备注"]);

                    // A null layer name becomes empty, and quotes are doubled before the name is
                    // embedded in the SQL below.
                    string layerName = (data.LayerName ?? "").Replace("'", "''");
                    // ExecuteScalar finding no config row converts to 0 here. In that case the
                    // stored name is treated as a GIS图层 value and replaced by the configured 图层名称.
                    if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("SELECT ID FROM 工单设备编辑配置表 WHERE 图层名称 = '" + layerName + "'")) == 0)
                    {
                        // gis图层字段转发1图层名称
                        layerName = (DBTool.ToString(DataBaseHelper.ExecuteScalar("SELECT 图层名称 FROM 工单设备编辑配置表 WHERE GIS图层 = '" + layerName + "'")) ?? "").Replace("'", "''");
                    }
                    // Takes 别名 and 字段名 pairs whose table is the layer's 反馈表名 and whose 字段名 appears
                    // comma-wrapped in 字段集, ordered by 显示顺序. For example, a 字段集 of ",管径,材质,"
                    // matches 管径, but "管径,材质" without edge commas does not match either name.
                    string sql = @"select [别名],[字段名] from [工单表字段配置表],
                                    (SELECT * FROM 工单设备编辑配置表 WHERE 图层名称 = '" + layerName + @"') T
                                    where T.字段集 like '%,' + 字段名 + ',%' and T.反馈表名 = 表名
                                    order by [显示顺序] asc";
                    // strSql again receives the error text from this query.
                    DataTable _dt = DataBaseHelper.ExecuteDataTable(sql, out strSql);
                    if (!string.IsNullOrWhiteSpace(strSql))
                    {
                        // On a query error, the result is returned as it was initialised, with no
                        // data added.
                        return results;
                    }
                    // When 字段集 selects nothing, every configured field of the layer's 反馈表名 table
                    // is used, without display ordering.
                    if (_dt.Rows.Count == 0)
                    {
                        sql = @"select [别名],[字段名] from [工单表字段配置表] where 表名 in (select 反馈表名 from 工单设备编辑配置表 where 图层名称 = '" + layerName + "')";
                        _dt = DataBaseHelper.ExecuteDataTable(sql, out strSql);
                    }
                    // If both lookups fail or return nothing, the method stops with status 1001
                    // and a message naming the stored layer.
                    if (!string.IsNullOrWhiteSpace(strSql) || _dt.Rows.Count == 0)
                    {
                        results.say.statusCode = "1001";
                        results.say.errMsg = "工单表字段配置表未配置[" + data.LayerName + "]编辑界面";
                        return results;
                    }
                    #region 解析旧属性
                    // Each entry from SplitGISStr is split at its first colon only, so values that
                    // contain colons survive intact. For example, "压力:0.3:A" gives the key 压力 and
                    // the value "0.3:A".
                    if (!string.IsNullOrWhiteSpace(data.OldAttr))
                    {
                        var _array = ToolMethod.SplitGISStr(data.OldAttr);
                        // One TableValue is produced per configured field, in configuration order.
                        // OldProperty therefore follows _dt row by row, whatever the stored string
                        // contains.
                        foreach (DataRow _row in _dt.Rows)
                        {
                            string _alias = DBTool.ToString(_row[0]);
                            string _fieldName = DBTool.ToString(_row[1]);
                            var _property = new TableValue();
                            // The alias is the default label. In this old-attribute branch, a
                            // matching entry replaces it with the stored field name on the next
                            // lines.
                            _property.FieldName = _alias;
                            for (int j = 0; j < _array.Length; j++)
                            {
                                string[] _attr = _array[j].Split(new char[] { ':' }, 2);
                                // Keys are compared exactly and case-sensitively against 字段名. An
                                // entry with no colon still ends the search but leaves the value
                                // unset.
                                if (!_attr[0].Equals(_fieldName)) continue;
                                if (_attr.Length == 2)
                                {
                                    _property.FieldName = _attr[0];
                                    _property.FieldValue = _attr[1];
                                }
                                break;
                            }
                            // For labels containing 日期 or 时间, full-width colons "：" in the value
                            // become ASCII ":", so a time typed as "12：30" reads as "12:30".
                            if ((_property.FieldName.Contains("日期") || _property.FieldName.Contains("时间")) && _property.FieldValue.Contains("："))
                            {
                                _property.FieldValue = _property.FieldValue.Replace("：", ":");
                            }
                            data.OldProperty.Add(_property);
                        }
                    }
                    #endregion

                    #region 解析新属性
                    // The new attributes are parsed the same way, except the alias label is kept
                    // when a field matches.
                    if (!string.IsNullOrWhiteSpace(data.NewAttr))
                    {
                        var _array = ToolMethod.SplitGISStr(data.NewAttr);
                        foreach (DataRow _row in _dt.Rows)
                        {
                            string _alias = DBTool.ToString(_row[0]);
                            string _fieldName = DBTool.ToString(_row[1]);
                            var _property = new TableValue();
                            _property.FieldName = _alias;
                            for (int j = 0; j < _array.Length; j++)
                            {
                                string[] _attr = _array[j].Split(new char[] { ':' }, 2);
                                if (!_attr[0].Equals(_fieldName)) continue;
                                if (_attr.Length == 2)
                                {
                                    _property.FieldValue = _attr[1];
                                }
                                break;
                            }
                            if ((_property.FieldName.Contains("日期") || _property.FieldName.Contains("时间")) && _property.FieldValue.Contains("："))
                            {
                                _property.FieldValue = _property.FieldValue.Replace("：", ":");
                            }
                            data.NewProperty.Add(_property);
                        }
                    }
                    #endregion
                }

                #region 处理删除属性后，新属性里没有此字段

                // Only when the two lists differ in length is OldProperty rebuilt to mirror
                // NewProperty, entry for entry, so the old and new values line up pairwise.
                List<TableValue> list = new List<TableValue>();

                // Because both lists come from the same field configuration, lengths usually
                // differ when one attribute string was blank. For example, a blank OldAttr with
                // three configured fields gives old = 0 and new = 3, which becomes three old
                // entries with empty values.
                if (data.NewProperty.Count != data.OldProperty.Count)
                {
                    foreach (var newPro in data.NewProperty)
                    {
                        // FindLast picks the last old entry whose label equals the new label. A
                        // missing or blank old value becomes "".
                        var oldPro = data.OldProperty.FindLast(item => newPro.FieldName == item.FieldName);
                        TableValue oldPro2 = new TableValue();
                        oldPro2.FieldName = newPro.FieldName;
                        oldPro2.FieldValue = "";
                        if (oldPro != null)
                        {
                            if (!string.IsNullOrWhiteSpace(oldPro.FieldValue))
                            {
                                oldPro2.FieldValue = oldPro.FieldValue;
                            }
                        }
                        list.Add(oldPro2);
                    }

                    data.OldProperty.Clear();
                    data.OldProperty.AddRange(list);
                }
                #endregion

                // Exactly one GisProperty is added. If no report row matched the ID, it is an
                // empty object.
                results.getMe.Add(data);
            }

            return results;
        }
        /// <summary>
        /// 保存阳新修改GIS
        /// </summary>
        /// <param name="ID">主键ID</param>
        /// <param name="xy">几何值</param>
        /// <param name="attrs">属性</param>
        /// <returns></returns>
        public Lawer.ResultWithoutData EditGISAttrsOfWelroNia(string ID, string xy, TableValue[] attrs)
        {
            // Validation errors, lookup failures and a failed update are all thrown inside the try
            // and returned through result.Exception instead of escaping.
            Lawer.ResultWithoutData result = new Lawer.ResultWithoutData();
            try
            {
                string strErr = string.Empty;
                if (string.IsNullOrWhiteSpace(ID))
                {
                    throw new Exception("ID不能为空");
                }
                #region 获取属性字段名
                string _sql = "";
                // The LayerName query text is built here and executed on the next step; quotes in
                // ID are doubled.
                string _layerName = DBTool.ToString(string.Format("SELECT LayerName FROM CIV_PATROL_ATT_REPORT WHERE [ID]='{0}'", ID.Replace("'", "''")));
                // 图层名称
                _layerName = DBTool.ToString(DataBaseHelper.ExecuteScalar(_layerName));
                // This is the same fallback from a GIS图层 value to the configured 图层名称 that the
                // read method uses, so labels map the same way in both directions.
                if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("SELECT ID FROM 工单设备编辑配置表 WHERE 图层名称 = '" + _layerName + "'")) == 0)
                {
                    // gis图层字段转发1图层名称
                    _layerName = DBTool.ToString(DataBaseHelper.ExecuteScalar("SELECT 图层名称 FROM 工单设备编辑配置表 WHERE GIS图层 = '" + _layerName + "'"));
                }
                // This uses the same two-stage field lookup as GetGisPropertyUpdateDataOfWelroNia,
                // so the aliases the client was shown can be translated back.
                _sql = @"select [别名],[字段名] from [工单表字段配置表],
                                    (SELECT * FROM 工单设备编辑配置表 WHERE 图层名称 = '" + _layerName + @"') T
                                    where T.字段集 like '%,' + 字段名 + ',%' and T.反馈表名 = 表名
                                    order by [显示顺序] asc";
                DataTable _dt = DataBaseHelper.ExecuteDataTable(_sql, out strErr);
                if (_dt.Rows.Count == 0)
                {
                    _sql = @"select [别名],[字段名] from [工单表字段配置表] where 表名 in (select 反馈表名 from 工单设备编辑配置表 where 图层名称 = '" + _layerName + "')";
                    _dt = DataBaseHelper.ExecuteDataTable(_sql, out strErr);
                }
                #endregion

                #region 处理属性赋值
                // 属性
                string strAttr = string.Empty;
                // When attrs is null, strAttr stays empty and NEWATT is overwritten with an empty
                // string.
                if (attrs != null)
                {
                    List<string> _list = new List<string>();
                    // Each label is searched as a 别名. If found, it is replaced by its 字段名;
                    // otherwise the label is written as it is. For example, {FieldName "管径",
                    // FieldValue "300"} with 别名 管径 mapped to 字段名 X gives "X:300".
                    foreach (var _attr in attrs)
                    {
                        string _fieldName = _attr.FieldName;
                        // 根据别名查询字段名
                        var _rows = _dt.Select("别名 = '" + _fieldName + "'");
                        if (_rows.Length > 0)
                        {
                            _fieldName = DBTool.ToString(_rows[0]["字段名"]);
                        }
                        _list.Add(_fieldName + ":" + _attr.FieldValue);
                    }
                    // The pairs are joined with commas into the single NEWATT string, which is the
                    // same colon-separated pair form the read method splits.
                    strAttr = string.Join(",", _list);
                }
                #endregion
                // Geometry and attributes are written with parameters, so xy and the attribute
                // text need no escaping.
                string sql = "UPDATE CIV_PATROL_ATT_REPORT SET [NEWGEOM]=@NEWGEOM,[NEWATT]=@NEWATT WHERE [ID]=@ID";
                var pars = new List<Robot.DbPara>();
                pars.Add(Robot.DbPara.New("NEWGEOM", xy));
                pars.Add(Robot.DbPara.New("NEWATT", strAttr));
                pars.Add(Robot.DbPara.New("ID", ID));
                int successNum = Robot.DatabaseHelper.Instance.ExecuteNonQuery(sql, out strErr, pars.ToArray());
                // Anything other than exactly one affected row is treated as failure. The database
                // error text becomes the exception message caught below.
                if (successNum != 1)
                {
                    throw new Exception(strErr);
                }
                result.Success();
                return result;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }

        /// <summary>
        /// 施工处理状态审批
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pojNo"></param>
        /// <param name="oPinion"></param>
        /// <returns></returns>
        public CityServer.Lawer.Status YXProjectRemove(string userId, string pojNo, string oPinion)
        {
            Status sta = new Status();
            //事件编号SQL格式
            string PojNo = "";
            // pojNo is a comma-separated list of event numbers. Each one is quoted with its quotes
            // doubled to build an IN list, so "A,B'" becomes 'A','B'''.
            string[] strArr = pojNo.Split(',');
            WelroNiaOper welroniaOper = new WelroNiaOper();
            for (int i = 0; i < strArr.Length; i++)
            {
                PojNo = PojNo + "'" + strArr[i].Replace("'", "''") + "'" + ",";
            }
            PojNo = PojNo.TrimEnd(new char[] { ',' });
            // The approver's name is resolved from the numeric user ID and stored on the project
            // row.
            string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userId));//用户名
            string proState = "采集中"; //施工状态
            string strErr = "";
            //修改GIS库状态
            string strSql = @"select * from CIV_PATROL_ATT_REPORT  where ProjectID in (select ID from  [CIV_PATROL_ATT_PROJECT] where 事件编号 in (" + PojNo + @"))
                                  and Operation <> '接线' and Operation <> '新增'";
            DataTable tablegtgd = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(strSql, new DbPara[0]);

            foreach (DataRow dr in tablegtgd.Rows)
            {
                string FieldName = DBTool.ToString(dr["FieldName"]);
                string FieldValue = DBTool.ToString(dr["FieldValue"]);
                string LayerName = DBTool.ToString(dr["LayerName"]);

                // The first device that fails, or that returns any error text, stops the loop with
                // status 1006. Devices already changed stay changed.
                if (!welroniaOper.EditGisDataStatus(LayerName, "", FieldName, FieldValue, "未复核", out strErr) || !string.IsNullOrWhiteSpace(strErr))
                {
                    sta.statusCode = "1006";
                    sta.errMsg = "改变GIS设备的数据状态失败";
                    return sta;
                }
            }
            //修改工程表状态
            strSql = @"update [CIV_PATROL_ATT_PROJECT] set
                           工程状态='" + proState + "',审批人='" + userName + "',审批时间=getdate()\r\n" + @"
                           ,审批意见='" + (oPinion ?? "").Replace("'", "''") + "',更新时间=getdate()\r\n" + @"
                           where 事件编号 in (" + PojNo + ")";
            int successNum = CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(strSql, new DbPara[0]);

            // If no project row was updated, status 1001 is reported; otherwise the default Status
            // is returned.
            if (successNum <= 0)
            {
                sta.errMsg = "审批失败";
                sta.statusCode = "1001";
            }

            return sta;
        }

        /// <summary>
        /// 提交项目 - 带事务
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="pojNo"></param>
        /// <param name="auditDept"></param>
        /// <returns></returns>
        public Lawer.Status CommitProject(string userId, string pojNo, string auditDept)
        {
            int num = 0;
            // The user ID must parse to a positive integer and the project number must be
            // non-blank before any database work starts.
            if (!int.TryParse(userId, out num) || num < 1 || string.IsNullOrWhiteSpace(pojNo))
            {
                return new Status("1001", "参数有误");
            }
            // 更新工程对应设备GIS状态
            Status sta = UpdateProjectDeviceGisState(userId, pojNo);
            if (!sta.IsSuccess())
            {
                return sta;
            }
            return ProjectQueryOper.CommitProject(userId, pojNo, auditDept);
        }
        /// <summary>
        /// 修改对应GIS库数据的数据状态
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="projectNo">工程编号</param>
        /// <returns></returns>
        private CityServer.Lawer.Status UpdateProjectDeviceGisState(string userId, string projectNo)
        {
            Lawer.Status sta = new Lawer.Status();
            // Only edit, move, delete and type-change rows affect existing GIS devices. The
            // project is found by 事件编号 through a parameter, and the "=" subquery expects at most
            // one matching project.
            string strSql = @"SELECT LayerName, OldLayerName, Operation, FieldName, FieldValue FROM CIV_PATROL_ATT_REPORT 
                            WHERE Operation IN ('编辑', '移动', '删除', '类型变更') 
                                AND ProjectID = (SELECT ID FROM CIV_PATROL_ATT_PROJECT WHERE 事件编号 = @projectNo)";
            string strErr = "";
            DataTable _tablegtgd = Lawer.DataBaseHelper.ExecuteDataTable(strSql, new SqlParameter[] { new SqlParameter("projectNo", projectNo) }, out strErr);
            if (!string.IsNullOrWhiteSpace(strErr))
            {
                sta.statusCode = "1001";
                sta.errMsg = "查询工程数据失败：" + strErr;
                return sta;
            }
            // A project with no qualifying rows leaves every device untouched and returns the
            // default Status.
            if (_tablegtgd != null && _tablegtgd.Rows.Count > 0)
            {
                WelroNiaOper oper = new WelroNiaOper();
                foreach (DataRow _row in _tablegtgd.Rows)
                {
                    string layerName = DBTool.ToString(_row["LayerName"]);
                    string oldLayerName = DBTool.ToString(_row["OldLayerName"]);
                    string _operation = DBTool.ToString(_row["Operation"]);
                    string fieldName = DBTool.ToString(_row["FieldName"]);
                    string fieldValue = DBTool.ToString(_row["FieldValue"]);
                    // Rows lacking a field name, a field value or an operation cannot identify a
                    // device, so they are skipped.
                    if (string.IsNullOrWhiteSpace(fieldName) || string.IsNullOrWhiteSpace(fieldValue) || string.IsNullOrWhiteSpace(_operation))
                    {
                        continue;
                    }
                    // 类型变更 rows address the device through OldLayerName; all other operations use
                    // LayerName.
                    var _layerName = _operation == "类型变更" ? oldLayerName : layerName;
                    // Each device gets status "待审核". The first failure returns 1001 with the error
                    // text, and devices updated earlier keep their new status.
                    var _repet = oper.EditGisDataStatus(_layerName, string.Empty, fieldName, fieldValue, "待审核", out strErr);
                    if (!_repet)
                    {
                        sta.statusCode = "1001";
                        sta.errMsg = "设备状态更新失败：" + strErr;
                        return sta;
                    }
                }
            }
            return sta;
        }
        #endregion

        #region 青岛定制
        /// <summary>
        /// 更新用户组信息
        /// </summary>
        /// <returns></returns>
        public Status SyncGroups()
        {
            // Group synchronisation is carried out entirely by SingleOper.
            SingleOper oper = new SingleOper();
            return oper.SyncGroups();
        }
        /// <summary>
        /// 单点登陆
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public System.ServiceModel.Channels.Message SingleLogin(string code)
        {
            // SingleOper builds the whole HTTP reply for the login code.
            SingleOper oper = new SingleOper();
            return oper.SingleLogin(code);
        }

        /// <summary>
        /// 青岛人员出勤统计报表
        /// </summary>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sysType"></param>
        /// <param name="UserID"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="department"></param>
        /// <param name="role"></param>
        /// <param name="patrolType"></param>
        /// <returns></returns>
        public Robot.ResultsEx<PersonnelWorkSumInfoQD> PersonnelWorkReport(string station,
            string dateFrom, string dateTo, string sysType, string UserID, string sortFields, string direction, string department, string role, string patrolType)
        {
            // Forwards every filter unchanged to QD_Myplan.PersonnelWorkReportForQD.
            return CityServer.GeneralPorject.DAL.青岛.QD_Myplan.PersonnelWorkReportForQD(station,
                dateFrom, dateTo, sysType, UserID, sortFields, direction, department, role, patrolType);
        }

        /// <summary>
        /// 导出青岛人员出勤统计报表
        /// </summary>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sysType"></param>
        /// <param name="UserID"></param>
        /// <param name="showType"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="department"></param>
        /// <param name="role">模式，人员巡检统计&养护统计</param>
        /// <returns></returns>
        public Robot.ResultsEx<string> ExportPersonnelWorkReportForQD(string station, string dateFrom, string dateTo,
            string sysType, string UserID, string showType, string sortFields, string direction, string department, string role, string mileageType)
        {
            Robot.ResultsEx<string> results = new Robot.ResultsEx<string>();
            string strCode = "";
            string strErr = "";
            // The export returns a file path plus a status code and message in out parameters. The
            // path is added to getMe whatever code comes back.
            string excelPath = CityServer.GeneralPorject.DAL.青岛.QD_Myplan.ExportPersonnelWorkReport(station,
                dateFrom, dateTo, sysType, UserID, showType, sortFields, direction, department, out strCode, out strErr, role, mileageType);

            results.say.statusCode = strCode;
            results.say.errMsg = strErr;
            results.getMe.Add(excelPath);
            return results;
        }
        /// <summary>
        /// 导出巡检养护统计报表
        /// </summary>
        /// <param name="dept">部门</param>
        /// <param name="taskType">任务类型</param>
        /// <param name="station">站点</param>
        /// <param name="dateFrom">计划开始时间</param>
        /// <param name="dateTo">计划结束时间</param>
        /// <param name="userName">用户名</param>
        /// <param name="cycle">周期</param>
        /// <param name="sysType">平台类型</param>
        /// <param name="patrolType">巡检类型</param>
        /// <returns></returns>
        public Robot.ResultsEx<string> ExportTaskStatisticalReport(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "", string patrolType = "")
        {
            Robot.ResultsEx<string> results = new Robot.ResultsEx<string>();
            string strCode = "";
            string strErr = "";
            // Same pattern as the personnel export: the code, the message and the returned path
            // are copied into the result as they are.
            string excelPath = CityServer.GeneralPorject.DAL.青岛.QD_Myplan.ExportTaskStatisticalReport(dept, taskType, station, dateFrom, dateTo, userName, cycle, sysType, out strCode, out strErr, patrolType);
            results.say.statusCode = strCode;
            results.say.errMsg = strErr;
            results.getMe.Add(excelPath);
            return results;
        }

        /// <summary>
        /// 根据坐标查询区域名称和派班单位
        /// </summary>
        /// <param name="position">坐标</param>
        /// <returns></returns>
        public Message GetAreaNameAndGroupNoOfQD(string position,string BusinessType)
        {
            // Area and unit lookup by coordinate is delegated to SingleOper, which returns the raw
            // Message.
            SingleOper oper = new SingleOper();
            return oper.GetAreaNameAndGroupNoOfQD(position, BusinessType);
        }
        /// <summary>
        /// 根据部门名称查询机构下人员
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Message GetDepartMentMan(string name)
        {
            // Users are joined to groups through FLOW_USER_ROLE and filtered by the group's 名称. A
            // null name becomes empty, and quotes are doubled. A user with several role rows in
            // the group appears once per row.
            string sql = @"select A.* from flow_users A join FLOW_USER_ROLE B on A.用户ID = B.用户ID join flow_groups C on B.机构ID = C.机构ID
                            where C.名称 = '" + (name ?? "").Replace("'", "''") + "'";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            JArray jray = new JArray();
            foreach(DataRow _row in dt.Rows)
            {
                JObject jbj = new JObject();
                jbj["name"] = DBTool.ToString(_row["名称"]);
                jbj["userId"] = DBTool.ToString(_row["用户ID"]);
                jray.Add(jbj);
            }
            // The JSON array of {name, userId} is written as a raw text response. This needs
            // WebOperationContext.Current, so it only works inside a WCF web request.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(jray), "application/json; charset=utf-8");
        }
        /// <summary>
        /// 导入外业数据
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pointPath">点文件路径</param>
        /// <param name="linePath">线文件路径</param>
        /// <param name="client">工程创建部门</param>
        /// <param name="netWork">网络类型</param>
        /// <param name="shUserId">审核人userId</param>
        /// <returns></returns>
        public Status ImportPointAndLine(string userID, string pointPath, string linePath, string client, string netWork, string shUserId)
        {
            // Import of point and line files is carried out by QD_GatherOper.
            QD_GatherOper oper = new QD_GatherOper();
            return oper.ImportPointAndLine(userID, pointPath, linePath, client, netWork,shUserId);
        }
        /// <summary>
        /// 获取工程list 青岛定制
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="station">展示站点</param>
        /// <param name="gisGatherMan">工程采集人</param>
        /// <param name="gisProjectStatus">外业工程状态</param>
        /// <param name="gisProjectInfo">工程外业名称</param>
        /// <param name="gisProjectIds">数据编号</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页条数</param>
        /// <param name="isDXB">是否从多源转换表获取</param>
        /// <param name="type">外业工程类型 为0过滤仅为数据导入记录</param>
        /// <returns></returns>
        public Results<ProjectInfoQd> GetProjectList(string userId, string station, string gisGatherMan, string gisProjectStatus, string gisProjectInfo, string gisProjectIds, string dateFrom, string dateTo, string pageIndex, string pageSize, bool isDXB = false, string type="")
        {
            // All paging and filter strings, plus isDXB and type, are passed through to
            // QD_GatherOper.
            QD_GatherOper oper = new QD_GatherOper();
            return oper.GetProjectList(userId, station, gisGatherMan, gisProjectStatus, gisProjectInfo, gisProjectIds, dateFrom, dateTo, pageIndex, pageSize, isDXB, type);
        }
        /// <summary>
        /// 青岛任务统计汇总 巡检&养护
        /// </summary>
        /// <param name="dept"></param>
        /// <param name="taskType"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userName"></param>
        /// <param name="cycle"></param>
        /// <param name="sysType"></param>
        /// <param name="UserID"></param>
        /// <param name="patrolType"></param>
        /// <returns></returns>
        public string QDTaskStatisticalReport(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, string UserID, string patrolType)
        {
            // The typed result is serialised with Newtonsoft.Json, so callers receive a JSON
            // string rather than a typed object.
            Robot.ResultsEx<TaskStatisticalSum> getData = QD_Myplan.TaskStatisticalReport(dept, taskType, station, dateFrom, dateTo, userName, cycle, sysType, UserID, patrolType);
            string json = JsonConvert.SerializeObject(getData);
            return json;
        }
        /// <summary>
        /// 青岛工程坐标转换
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        public string GetCoorTransToBLOfQD(string X, string Y)
        {
            // Coordinate conversion is delegated to QD_CaseOper.
            QD_CaseOper oper = new QD_CaseOper();
            return oper.GetCoorTransToBLOfQD(X, Y);
        }
        /// <summary>
        /// 传入图片地址并在对应单号事项详情或过程插入图片
        /// </summary>
        /// <param name="number"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public string SentImgUrlQD(string number, string path)
        {
            // Attaching the image path to a case is delegated to QD_CaseOper.
            QD_CaseOper oper = new QD_CaseOper();
            return oper.SentImgUrlQD(number,path);
        }
        /// <summary>
        /// 青岛提交工单
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ProjectInfoQd.QD_CaseStatusModal CaseStatusUpdate(ProjectInfoQd.QD_CaseInfoModal data)
        {
            // The case submission model goes to QD_CaseOper unchanged.
            QD_CaseOper oper = new QD_CaseOper();
            return oper.CaseStatusUpdate(data);
        }

        /// <summary>
        /// 获取工单编号
        /// </summary>
        /// <returns></returns>
        public string GetCaseNumberByEventNo()
        {
            // QD_CaseOper produces the case number.
            QD_CaseOper oper = new QD_CaseOper();
            return oper.GetCaseNumberByEventNo();
        }

        /// <summary>
        /// Builds one SQL Server statement that counts events across every configured event table,
        /// grouped by station and/or event name. It returns an empty string when no event tables
        /// are configured.
        /// </summary>
        private string GetEventStatisticSql(string eventTypes, string stations, string startTime, string endTime, string stationField, string statType = "", string status = "")
        {
            // Quotes are doubled in the values later embedded as string literals.
            if (stations != null) stations = stations.Replace("'", "''");
            if (startTime != null) startTime = startTime.Replace("'", "''");
            if (endTime != null) endTime = endTime.Replace("'", "''");
            //固定字段，每个事件表都有的字段，
            string baseFields = "事件编号,事件状态,事件名称,处理站点,上报站点,上报人名称,上报人部门,上报时间,坐标位置,更新时间,更新状态,现场图片,现场录音";
            List<CaseEventConfig> types = CaseManageOper.GetCaseEventConfig(eventTypes);
            string fields = baseFields;
            string condition1 = "";
            // These time bounds are applied inside each table's SELECT, limiting rows before the
            // station split.
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                condition1 += " and 上报时间>='" + startTime + "'";
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                condition1 += " and 上报时间<='" + endTime + "'";
            }
            // There is one SELECT per configured event table, and rows whose 是否删除 is '1' are left
            // out.
            string unionAll = string.Join(" union all ", types.Select(cf => "select " + fields + "  from " + cf.eventTable + " where 1=1  and (是否删除 is NULL or 是否删除 <> '1') " + condition1));
            string condition = "";
            string groupBy = "站点, 事件名称";
            string strSql = "";
            if (string.IsNullOrEmpty(unionAll))
                return strSql;
            // "station" groups by station only and "eventType" by event name only. Any other
            // value, including the default, groups by both, which GetEventCount relies on.
            if (statType == "station")
            {
                groupBy = "站点";//按站点统计
            }
            else if (statType == "eventType")
            {
                groupBy = "事件名称";//按事件类型统计
            }
            // The station column defaults to 处理站点. It is bracket-quoted with "]" doubled so it can
            // be used as an identifier.
            if (string.IsNullOrEmpty(stationField))
                stationField = "处理站点";
            stationField = "[" + stationField.Trim().Replace("]", "]]") + "]";

            if (!string.IsNullOrEmpty(stations))
            {
                // The filter is a substring test: the station, minus any "站点_" prefix, must occur
                // in the stations text. Station "A" therefore also matches a list "AB,C".
                condition += " and CHARINDEX(replace(站点,'站点_',''), '" + stations + "')>0 ";
            }
            if (!string.IsNullOrEmpty(startTime))
            {
                condition += " and 上报时间 >='" + startTime + "'";
            }
            if (!string.IsNullOrEmpty(endTime))
            {
                condition += " and 上报时间 <='" + endTime + "'";
            }
            // The status filter is optional; GetEventCount passes "已结束" to count finished events.
            if (!string.IsNullOrWhiteSpace(status))
            {
                condition += " and 事件状态 = '" + status + "'";
            }

            // The station column can hold several comma-separated stations. Each value is wrapped
            // as XML <n> elements and split with CROSS APPLY, so an event at "S1,S2" counts once
            // for S1 and once for S2. LEN(站点)>0 drops empty pieces, and pieces are read as
            // nvarchar(80). ARITHABORT ON is set because SQL Server requires it for xml data type
            // methods.
            strSql = "Set ARITHABORT ON; select "+groupBy+", count(1) count\r\n"+ @"
                            from  (select 事件状态,事件编号,"+stationField+@",上报时间, 事件名称, convert(xml, '<n>' + replace("+stationField+@", ',', '</n><n>') + '</n>') as vxml 
                                from  ("+unionAll+@") t) a
                                   cross apply (select k.n.value('.', 'nvarchar(80)') 站点
                               from  a.vxml.nodes('n') k(n) ) bs  
                                where
                                    LEN(站点)>0 "+condition+@" 
                                group by 
                                    "+groupBy;
            return strSql;
        }

        /// <summary>
        /// 获取事件统计,用于前台的“事件统计”
        /// </summary>
        /// <param name="eventTypes">事件类型表，用逗号隔开</param>
        /// <param name="stations">站点名称列表，用逗号隔开</param>
        /// <returns>事件数</returns>
        public Results<StatisticDataQD> GetEventCount(string eventTypes, string stations, string startTime, string endTime, string stationField)
        {
            Results<StatisticDataQD> results = new Results<StatisticDataQD>();
            List<StatisticDataQD> retList = new List<StatisticDataQD>();
            string strErr;
            string stateCode = "0000";
            // The first statement counts all events per station and event name; the second counts
            // only events in state "已结束".
            string strSql = GetEventStatisticSql(eventTypes, stations, startTime, endTime, stationField);
            DataTable _dt = DataBaseHelper.ExecuteDataTable(strSql, out strErr);

            string strSqlFinish = GetEventStatisticSql(eventTypes, stations, startTime, endTime, stationField, "", "已结束");
            DataTable _dtFinish = DataBaseHelper.ExecuteDataTable(strSqlFinish, out strErr);
            // By this point strErr holds the error text of the finished-count query.
            if (!string.IsNullOrEmpty(strErr))
            {
                results.say.statusCode = "1002";
                results.say.errMsg = strErr;
                return results;
            }

            int tatalCount = 0;
            // Each total row is paired with the finished row for the same event name and station,
            // or 0 if there is none. For example, totals (S1, 漏水, 5) and finished (S1, 漏水, 3) give
            // count 5 and finishCount 3.
            foreach (DataRow _row in _dt.Rows)
            {
                string station = _row["站点"].ToString();
                string eventType = _row["事件名称"].ToString();
                int _count = DBTool.ToInt(_row["count"]);

                // totalRcdNum sums the per-station counts, so an event shared by two stations adds
                // 2.
                tatalCount = tatalCount + _count;
                int _count2 = 0;
                // The station and event name are embedded in a DataTable.Select filter expression
                // to find the matching finished row.
                DataRow[] _row2 = _dtFinish.Select("事件名称 = '" + eventType + "' and 站点 = '" + station + "'");
                if (_row2.Length > 0)
                {
                    _count2 = DBTool.ToInt(_row2[0]["count"]);
                }

                retList.Add(new StatisticDataQD()
                {
                    station = station,
                    type = eventType,
                    count = _count,
                    finishCount = _count2
                });
            }
            results.getMe = retList;
            results.totalRcdNum = tatalCount;
            results.say.statusCode = stateCode;
            results.say.errMsg = strErr;
            return results;
        }
        /// <summary>
        /// 消息发送
        /// </summary>
        /// <param name="phonelist"></param>
        /// <param name="msg"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Status SMSSend(string phonelist, string msg, int userId)
        {
            string _status = "0000";

            string _msg = "";
            Status sta = new Status();
            CarPatrolOper carOper = new CarPatrolOper();
            // The "0000" initial value is always replaced, because the out parameters receive
            // CarPatrolOper's status and message.
            carOper.SMSSend(phonelist, msg, userId,out _status, out _msg);

            sta.statusCode = _status;
            sta.errMsg = _msg;
            return sta;
        }
        /// <summary>
        /// 消息发送
        /// </summary>
        /// <param name="requestStream"></param>
        /// <returns></returns>
        public Status SendMessagePost(Stream requestStream)
        {
            string _phonelist = "";
            string _msg = "";
            int _userId = 0;
            // The body is decoded with Encoding.Default, the system ANSI code page, and then
            // parsed as a URL-encoded form.
            StreamReader _reader = new StreamReader(requestStream, Encoding.Default);
            var _post = System.Web.HttpUtility.ParseQueryString(_reader.ReadToEnd());

            _phonelist = _post["phonelist"];
            _msg = _post["msg"];
            // int.Parse throws when userId is missing or not numeric, so such a request never
            // reaches SMSSend.
            _userId = int.Parse(_post["userId"]);

            return SMSSend(_phonelist, _msg, _userId);
        }
        /// <summary>
        /// 绑定设备
        /// </summary>
        /// <param name="IMEI"></param>
        /// <returns></returns>
        public Lawer.Status BindDevice(string IMEI)
        {
            // Device binding by IMEI is handled by AlarmOper.
            AlarmOper oper = new AlarmOper();
            return oper.BindDevice(IMEI);
        }
        /// <summary>
        /// 解绑设备
        /// </summary>
        /// <param name="IMEI"></param>
        /// <returns></returns>
        public Lawer.Status UnbindDevice(string IMEI)
        {
            // Unbinding by IMEI is handled by AlarmOper.
            AlarmOper oper = new AlarmOper();
            return oper.UnbindDevice(IMEI);
        }
        /// <summary>
        /// 同步历史告警数据
        /// </summary>
        /// <returns></returns>
        public Lawer.Status SyncHisAlarm()
        {
            // Historical alarm synchronisation is carried out by AlarmOper.
            AlarmOper oper = new AlarmOper();
            return oper.SyncHisAlarm();
        }
        /// <summary>
        /// 获取实时告警
        /// </summary>
        /// <returns></returns>
        public Lawer.Results<AlarmData> GetRealTimeAlarm()
        {
            // Real-time alarms are read through AlarmOper and returned as they are.
            AlarmOper oper = new AlarmOper();
            return oper.GetRealTimeAlarm();
        }
        #endregion

    }
}
