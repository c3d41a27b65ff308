/*
 * Reads and updates the valve (阀门) and pressure-regulator (调压) event tables and their feedback
 * tables through DatabaseHelper.Instance, building each SQL string with string.Format. Numeric IDs
 * go through CheckNumber before formatting, and free text has its single quotes doubled. Each
 * public method creates its result object, runs its query, and copies columns into entity fields
 * as strings. Thrown exceptions become result.Exception, so callers read a status instead of
 * catching. The FM and TY pairs share UpdateAssistState and GetEquipBaseInfo and differ only in
 * table name or query text.
 */
using CitySvr_Biz_BRARILIN.Entity;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
using System;
using System.Data;
using System.Linq;
using PeldaviaLawer;
using MapgisCity_WorkFlowForm;

namespace CitySvr_Biz_BRARILIN.Module
{
    /// <summary>
    /// All members are static and keep no state between calls; each call issues its own statement
    /// through DatabaseHelper.Instance.
    /// </summary>
    public class AssistEventManager
    {
        #region 供应办事项

        /// <summary>
        /// 获取办事项列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static ResultData<FMEventEntity> GetFMEventList(string userId)
        {
            // The result is created before the try so the catch can record a failure on the same
            // object that is returned.
            ResultData<FMEventEntity> result = new ResultData<FMEventEntity>();
            try
            {
                string message = "";
                // A null or blank userId throws here, and the catch below turns it into a failed
                // result.
                if (string.IsNullOrWhiteSpace(userId))
                {
                    throw new Exception("缺少必要的参数");
                }
                // userId is compared as a quoted string literal with each single quote doubled, so
                // a'b is sent as 'a''b'. Only rows with 状态 = 0, the unhandled state, are selected.
                string sql = string.Format(@"select * from [阀门事件表] where [阀门人员ID] = '{0}' and [状态] = 0;", userId.Replace("'", "''"));
                // The helper fills message; it is used only when the table comes back null.
                DataTable tb = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
                FMEventEntity model = null;
                // A non-null table counts as success even with zero rows, giving an empty
                // DataList. Cells are read with ToString, so NULL cells become empty strings
                // (DBNull.ToString returns ""), while a missing column throws and lands in the
                // catch.
                if (tb != null)
                {
                    for (int i = 0; i < tb.Rows.Count; i++)
                    {
                        DataRow row = tb.Rows[i];
                        model = new FMEventEntity();
                        model.id = row["ID"].ToString();
                        model.ptID = row["碰通ID"].ToString();
                        model.projectName = row["工程名称"].ToString();
                        model.buildTeam = row["施工队"].ToString();
                        model.address = row["施工地点"].ToString();
                        model.fmUserID = row["阀门人员ID"].ToString();
                        model.fmUser = row["阀门人员"].ToString();
                        model.new_fm = row["新增阀门"].ToString();
                        model.old_fm = row["老阀门"].ToString();
                        model.coordinate = row["坐标"].ToString();
                        model.reportTime = row["上报时间"].ToString();
                        model.state = row["状态"].ToString();
                        result.DataList.Add(model);
                    }
                    result.Success();
                    return result;
                }
                // Reached only when the helper returned no table; its message becomes the failure
                // text.
                result.Exception(new Exception(message));
            }
            catch (Exception exc)
            {
                result.Exception(exc);
            }
            return result;
        }

        /// <summary>
        /// 更新操作
        /// </summary>
        /// <param name="id"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static ResultWithoutData UpdateFMState(string id, string state)
        {
            // Passing a fixed table name keeps the bracketed name in UpdateAssistState to a known
            // value; state defaults are handled there.
            return UpdateAssistState(id, state, "阀门事件表");
        }

        /// <summary>
        /// 获取办事项列表
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static ResultData<TYEventEntity> GetTYEventList(string userId)
        {
            ResultData<TYEventEntity> result = new ResultData<TYEventEntity>();
            try
            {
                string message = "";
                if (string.IsNullOrWhiteSpace(userId))
                {
                    throw new Exception("缺少必要的参数");
                }
                // Unlike the valve query, the regulator user ID is compared unquoted, so userId
                // must parse as a long: "12" is sent as 12, while "abc" throws 参数格式不正确 and comes
                // back as a failed result.
                string sql = string.Format(@"select * from [调压事件表] where [调压人员ID] = {0} and [状态] = 0;", CheckNumber(userId));
                DataTable tb = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
                TYEventEntity model = null;
                if (tb != null)
                {
                    for (int i = 0; i < tb.Rows.Count; i++)
                    {
                        DataRow row = tb.Rows[i];
                        model = new TYEventEntity();
                        model.id = row["ID"].ToString();
                        model.ptID = row["碰通ID"].ToString();
                        model.projectName = row["工程名称"].ToString();
                        model.buildTeam = row["施工队"].ToString();
                        model.address = row["施工地点"].ToString();
                        model.tyUserID = row["调压人员ID"].ToString();
                        model.tyUser = row["调压人员"].ToString();
                        model.new_ty = row["新开通调压器"].ToString();
                        model.old_ty = row["老调压器"].ToString();
                        model.coordinate = row["坐标"].ToString();
                        model.reportTime = row["上报时间"].ToString();
                        model.state = row["状态"].ToString();
                        result.DataList.Add(model);
                    }
                    result.Success();
                    return result;
                }
                result.Exception(new Exception(message));
            }
            catch (Exception exc)
            {
                result.Exception(exc);
            }
            return result;
        }

        /// <summary>
        /// 更新操作
        /// </summary>
        /// <param name="id"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static ResultWithoutData UpdateTYState(string id, string state)
        {
            // Same update as UpdateFMState, but against the regulator event table.
            return UpdateAssistState(id, state, "调压事件表");
        }

        /// <summary>
        /// 协管项更新状态
        /// </summary>
        /// <param name="Id">协管项ID</param>
        /// <param name="state">状态：0-未处理，1-已处理</param>
        /// <returns></returns>
        public static ResultWithoutData UpdateAssistState(string Id, string state, string tableName)
        {
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                string message = "";
                // The blank check runs before CheckNumber so the error names the missing event ID
                // rather than giving the generic format error.
                if (string.IsNullOrWhiteSpace(Id))
                {
                    throw new Exception("事件ID为空");
                }
                // A blank state defaults to "1", so calling with an empty state marks the event as
                // handled.
                if (string.IsNullOrWhiteSpace(state))
                {
                    state = "1";
                }

                // {0} is the parsed numeric ID, {1} the state quoted with its single quotes
                // doubled, and {2} the table name inserted inside brackets exactly as passed;
                // UpdateFMState and UpdateTYState pass fixed names.
                string sql = string.Format(@"update [{2}]
                                            set [状态] = '{1}'
                                            where ID = {0};", CheckNumber(Id), state.Replace("'", "''"), tableName);
                int d = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref message);
                // Zero affected rows, such as an ID that matches no row, is treated as failure and
                // reported with whatever message the helper set.
                if (d <= 0)
                {
                    throw new Exception(message);
                }
                result.Success();
                return result;
            }
            catch (Exception exc)
            {
                result.Exception(exc);
            }
            return result;
        }

        #endregion

        #region 抢修反馈

        /// <summary>
        /// 获取所有阀门反馈列表
        /// </summary>
        /// <param name="ptID"></param>
        /// <returns></returns>
        public static FMfkListResult GetFMfkList(string ptID)
        {
            FMfkListResult result = new FMfkListResult();
            try
            {
                string msg = "";
                //1.先根据碰通ID查找阀门事件ID
                //2.再根据阀门事件ID查找阀门反馈表
                string sql = string.Format(@"select t1.* from 阀门碰通反馈表 t1,阀门事件表 t2,CIV_TOUCHPASS t3 where t3.ID=t2.碰通ID and t2.ID=t1.阀门事件ID and t3.ID={0}", CheckNumber(ptID));
                // The join runs from feedback to event to the CIV_TOUCHPASS record, so only
                // feedback whose event points at this 碰通 ID is returned. A null or non-numeric
                // ptID throws in CheckNumber and ends in the catch.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out msg);
                // A non-empty helper message returns at once with code -100 and no Success call;
                // an empty or null table falls through to success with an empty fkList.
                if (!string.IsNullOrEmpty(msg))
                {
                    result.ResultCode = -100;
                    result.ResultMessage = msg;
                    return result;
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        FMfkData dataModel = new FMfkData();
                        dataModel.id = dt.Rows[i]["ID"].ToString();
                        dataModel.name = dt.Rows[i]["阀门名称"].ToString();
                        dataModel.bh = dt.Rows[i]["阀门编号"].ToString();
                        dataModel.address = dt.Rows[i]["阀门位置"].ToString();
                        dataModel.clr = dt.Rows[i]["开关操作人员"].ToString();
                        dataModel.xjfm = dt.Rows[i]["新旧阀门"].ToString();
                        result.fkList.Add(dataModel);
                    }
                }
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        /// 获取所有调压器反馈列表
        /// </summary>
        /// <param name="ptID"></param>
        /// <returns></returns>
        public static TYfkListResult GetTYfkList(string ptID)
        {
            TYfkListResult result = new TYfkListResult();
            try
            {
                string msg = "";
                //1.先根据碰通ID查找调压事件ID
                //2.再根据调压事件ID查找调压器反馈表
                string sql = string.Format(@"select t1.* from (select ID,调压事件ID,调压器名称,调压器编号,调压器地址 
                            as 地址,开通人员 as 处理人员,ISNEW=1 from 新增调压器碰通反馈表 union select ID,
                            调压事件ID,调压器名称,调压器编号,调压器位置 as 地址,开关操作人员 as 处理人员,ISNEW=0 from 老调压器碰通反馈表) t1,
                            调压事件表 t2,CIV_TOUCHPASS t3 where t3.ID=t2.碰通ID and t2.ID=t1.调压事件ID and t3.ID={0}", CheckNumber(ptID));
                // The subquery UNIONs the new and old regulator feedback tables into one shape.
                // Their address columns are both renamed 地址 and their handler columns 处理人员, and
                // ISNEW marks the source: 1 for new, 0 for old. UNION also drops rows that are
                // identical in every selected column. An ID alone does not say which table it came
                // from, so isNew selects between GetTYNewfkDetailByID and GetTYOldfkDetailByID.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    result.ResultCode = -100;
                    result.ResultMessage = msg;
                    return result;
                }
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        TYfkData dataModel = new TYfkData();
                        dataModel.id = dt.Rows[i]["ID"].ToString();
                        dataModel.name = dt.Rows[i]["调压器名称"].ToString();
                        dataModel.bh = dt.Rows[i]["调压器编号"].ToString();
                        dataModel.address = dt.Rows[i]["地址"].ToString();
                        dataModel.clr = dt.Rows[i]["处理人员"].ToString();
                        dataModel.isNew = dt.Rows[i]["ISNEW"].ToString();
                        result.fkList.Add(dataModel);
                    }
                }
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        /// 根据ID获取阀门反馈详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static FMfkDetailResult GetFMfkDetailByID(string id)
        {
            FMfkDetailResult result = new FMfkDetailResult();
            try
            {
                string sql = string.Format(@"select * from 阀门碰通反馈表 where ID={0}", CheckNumber(id));
                string msg = "";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    result.ResultCode = -100;
                    result.ResultMessage = msg;
                    return result;
                }
                // Only the first row is read because ID selects a single record. When nothing
                // matches, Success is still called and fkDetail keeps whatever values it was
                // created with.
                if (dt != null && dt.Rows.Count > 0)
                {
                    result.fkDetail.id = dt.Rows[0]["ID"].ToString();
                    result.fkDetail.fmEventID = dt.Rows[0]["阀门事件ID"].ToString();
                    result.fkDetail.wtlx = dt.Rows[0]["问题类型"].ToString();
                    result.fkDetail.wtms = dt.Rows[0]["问题描述"].ToString();
                    result.fkDetail.kgczry = dt.Rows[0]["开关操作人员"].ToString();
                    result.fkDetail.xcfzr = dt.Rows[0]["现场负责人"].ToString();
                    result.fkDetail.ckcadorgis = dt.Rows[0]["开关阀门前查看图CAD或GIS"].ToString();
                    result.fkDetail.sxdxckcfm = dt.Rows[0]["事先到现场勘察阀门"].ToString();
                    result.fkDetail.fmmc = dt.Rows[0]["阀门名称"].ToString();
                    result.fkDetail.fmbh = dt.Rows[0]["阀门编号"].ToString();
                    result.fkDetail.fmwz = dt.Rows[0]["阀门位置"].ToString();
                    result.fkDetail.fmkj = dt.Rows[0]["阀门口径"].ToString();
                    result.fkDetail.fmyl = dt.Rows[0]["阀门压力"].ToString();
                    result.fkDetail.fmqk = dt.Rows[0]["阀门情况"].ToString();
                    result.fkDetail.fmkgqk = dt.Rows[0]["阀门开关情况"].ToString();
                    result.fkDetail.gbsj = dt.Rows[0]["阀门关闭时间"].ToString();
                    result.fkDetail.sftzddgb = dt.Rows[0]["是否通知调度_关闭"].ToString();
                    result.fkDetail.kqsj = dt.Rows[0]["阀门开启时间"].ToString();
                    result.fkDetail.sftzddkq = dt.Rows[0]["是否通知调度_开启"].ToString();
                }
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        /// 根据ID获取新增调压器反馈详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static TYNewfkDetailResult GetTYNewfkDetailByID(string id)
        {
            TYNewfkDetailResult result = new TYNewfkDetailResult();
            try
            {
                string sql = string.Format(@"select * from 新增调压器碰通反馈表 where ID={0}", CheckNumber(id));
                string msg = "";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    result.ResultCode = -100;
                    result.ResultMessage = msg;
                    return result;
                }
                // Same pattern as the valve detail: first row only, and no match still succeeds.
                // Every column name here must exist in 新增调压器碰通反馈表, since a missing column throws
                // on lookup and the whole call fails.
                if (dt != null && dt.Rows.Count > 0)
                {
                    result.fkDetail.id = dt.Rows[0]["ID"].ToString();
                    result.fkDetail.tyEventID = dt.Rows[0]["调压事件ID"].ToString();
                    result.fkDetail.tyqmc = dt.Rows[0]["调压器名称"].ToString();
                    result.fkDetail.tyqxh = dt.Rows[0]["调压器型号"].ToString();
                    result.fkDetail.tyqbh = dt.Rows[0]["调压器编号"].ToString();
                    result.fkDetail.tyqdz = dt.Rows[0]["调压器地址"].ToString();
                    result.fkDetail.tyqxs = dt.Rows[0]["调压器形式"].ToString();
                    result.fkDetail.jkzgyl = dt.Rows[0]["进口_最高压力"].ToString();
                    result.fkDetail.jkzdyl = dt.Rows[0]["进口_最低压力"].ToString();
                    result.fkDetail.ckzgyl = dt.Rows[0]["出口_最高压力"].ToString();
                    result.fkDetail.ckzdyl = dt.Rows[0]["出口_最低压力"].ToString();
                    result.fkDetail.ll = dt.Rows[0]["流量"].ToString();
                    result.fkDetail.gwjz = dt.Rows[0]["管网级制"].ToString();
                    result.fkDetail.pzjs = dt.Rows[0]["配置简述"].ToString();
                    result.fkDetail.zlyxyl = dt.Rows[0]["主路运行压力"].ToString();
                    result.fkDetail.zlgbyl = dt.Rows[0]["主路_关闭压力"].ToString();
                    result.fkDetail.zlqdyl = dt.Rows[0]["主路_切断压力"].ToString();
                    result.fkDetail.flyxyl = dt.Rows[0]["辅路运行压力"].ToString();
                    result.fkDetail.flgbyl = dt.Rows[0]["辅路_关闭压力"].ToString();
                    result.fkDetail.flqdyl = dt.Rows[0]["辅路_切断压力"].ToString();
                    result.fkDetail.fsyl = dt.Rows[0]["放散压力"].ToString();
                    result.fkDetail.xtbssfzq = dt.Rows[0]["调压箱箱体标识是否正确"].ToString();
                    result.fkDetail.xmkgsfzc = dt.Rows[0]["调压箱门开关是否正常"].ToString();
                    result.fkDetail.gdyssfpp = dt.Rows[0]["放散管高度及油漆颜色等是否匹配"].ToString();
                    result.fkDetail.sfjzpz = dt.Rows[0]["调压器内外地坪及通道是否浇筑及平整"].ToString();
                    result.fkDetail.hljzsfwh = dt.Rows[0]["护栏及护栏门及基座是否完好"].ToString();
                    result.fkDetail.uxgjg = dt.Rows[0]["灭火器U型管及胶管"].ToString();
                    result.fkDetail.ylb = dt.Rows[0]["压力表"].ToString();
                    result.fkDetail.fmsbbs = dt.Rows[0]["阀门手柄及切断阀扳手"].ToString();
                    result.fkDetail.sflq = dt.Rows[0]["进出口法兰和调压器所有接口处是否存在漏气"].ToString();
                    result.fkDetail.sfqj = dt.Rows[0]["其他进出口阀门是否清洁"].ToString();
                    result.fkDetail.jfdb = dt.Rows[0]["甲方代表"].ToString();
                    result.fkDetail.sgdw = dt.Rows[0]["施工单位"].ToString();
                    result.fkDetail.sgdwry = dt.Rows[0]["施工单位人员"].ToString();
                    result.fkDetail.tyqcj = dt.Rows[0]["调压器厂家"].ToString();
                    result.fkDetail.tyqcjry = dt.Rows[0]["调压器厂家人员"].ToString();
                    result.fkDetail.ktry = dt.Rows[0]["开通人员"].ToString();
                    result.fkDetail.ktrq = dt.Rows[0]["开通日期"].ToString();
                }
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        /// 根据ID获取老调压器反馈详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static TYOldfkDetailResult GetTYOldfkDetailByID(string id)
        {
            TYOldfkDetailResult result = new TYOldfkDetailResult();
            try
            {
                string sql = string.Format(@"select * from 老调压器碰通反馈表 where ID={0}", CheckNumber(id));
                string msg = "";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    result.ResultCode = -100;
                    result.ResultMessage = msg;
                    return result;
                }
                // Reads from 老调压器碰通反馈表; rows that GetTYfkList marks with isNew = 0 belong to this
                // lookup, because the same ID value could also exist in the new-regulator table.
                if (dt != null && dt.Rows.Count > 0)
                {
                    result.fkDetail.id = dt.Rows[0]["ID"].ToString();
                    result.fkDetail.tyEventID = dt.Rows[0]["调压事件ID"].ToString();
                    result.fkDetail.kgczry = dt.Rows[0]["开关操作人员"].ToString();
                    result.fkDetail.xcfzr = dt.Rows[0]["现场负责人"].ToString();
                    result.fkDetail.ckcadorgis = dt.Rows[0]["开关调压器前查看图CAD或GIS"].ToString();
                    result.fkDetail.sxxgtyq = dt.Rows[0]["事先到现场勘察需关闭调压器"].ToString();
                    result.fkDetail.tyqmc = dt.Rows[0]["调压器名称"].ToString();
                    result.fkDetail.tyqbh = dt.Rows[0]["调压器编号"].ToString();
                    result.fkDetail.tyqwz = dt.Rows[0]["调压器位置"].ToString();
                    result.fkDetail.gbqyl = dt.Rows[0]["关闭前压力"].ToString();
                    result.fkDetail.gbsj = dt.Rows[0]["关闭时间"].ToString();
                    result.fkDetail.sftzdd = dt.Rows[0]["是否通知调度"].ToString();
                    result.fkDetail.kqsj = dt.Rows[0]["开启时间"].ToString();
                    result.fkDetail.fscsnd = dt.Rows[0]["放散测试浓度"].ToString();
                    result.fkDetail.cszcry = dt.Rows[0]["测试在场人员"].ToString();
                    result.fkDetail.kqhyl = dt.Rows[0]["开启后压力"].ToString();
                }
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>
        /// 获取设备基本信息 -- 调压器
        /// </summary>
        /// <param name="eventID"></param>
        /// <returns></returns>
        public static EquipBaseInfoResult GetTYEquipBaseInfo(string eventID)
        {
            // The aliases date, projName, operater, principal, isViewCadOrGis and isCloseEquip
            // must equal the property names of result.info, because GetEquipBaseInfo copies
            // columns by property name. {0} is filled later with the checked event ID.
            string sql = @"SELECT distinct [日期] date,[配合施工工程名称] projName,[开关操作人员] operater,[现场负责人] principal,[开关调压器前查看图CAD或GIS] isViewCadOrGis,[事先到现场勘察需关闭调压器] isCloseEquip FROM [老调压器碰通反馈表] where [调压事件ID] = {0}";
            return GetEquipBaseInfo(eventID, sql);
        }

        /// <summary>
        /// 获取设备基本信息 -- 阀门
        /// </summary>
        /// <param name="eventID"></param>
        /// <returns></returns>
        public static EquipBaseInfoResult GetFMEquipBaseInfo(string eventID)
        {
            // Uses the same six aliases as the regulator query but reads the valve feedback table
            // by 阀门事件ID. DISTINCT collapses feedback rows that repeat the same six values into
            // one.
            string sql = @"SELECT DISTINCT [日期] date,[配合施工工程名称] projName,[开关操作人员] operater,[现场负责人] principal,[开关阀门前查看图CAD或GIS] isViewCadOrGis,[事先到现场勘察需关闭阀门] isCloseEquip FROM [阀门碰通反馈表] WHERE [阀门事件ID] = {0}";
            return GetEquipBaseInfo(eventID, sql);
        }

        /// <summary>
        /// sql is a format template and must contain no braces other than {0}; any other brace
        /// makes string.Format throw, and the catch reports it.
        /// </summary>
        private static EquipBaseInfoResult GetEquipBaseInfo(string eventID, string sql)
        {
            EquipBaseInfoResult result = new EquipBaseInfoResult();
            try
            {
                // A null eventID throws a NullReferenceException at the ToString call, which the
                // catch also turns into a failed result.
                if (string.IsNullOrWhiteSpace(eventID.ToString()))
                {
                    throw new Exception("事件ID为空");
                }
                string msg = "";
                sql = string.Format(sql, CheckNumber(eventID));
                DataTable tb = DatabaseHelper.Instance.ExecuteDataTable(sql, out msg);
                // A null table means the query failed, so the helper's message becomes the
                // exception text.
                if (tb == null)
                {
                    throw new Exception(msg);
                }
                // No matching rows is not an error: ResultCode 200 and the 暂无基本信息 message are set
                // directly, without calling Success.
                if (tb.Rows.Count == 0)
                {
                    result.ResultCode = 200;
                    result.ResultMessage = "暂无基本信息";
                }
                else
                {
                    DataRow row = tb.Rows[0];
                    // Only the first row is used. Each public property of result.info receives the
                    // same-named column as a string, so adding a property without a matching alias
                    // in both queries makes row[pi.Name] throw and the call fail.
                    System.Reflection.PropertyInfo[] pis = result.info.GetType().GetProperties();
                    foreach (System.Reflection.PropertyInfo pi in pis)
                    {
                        pi.SetValue(result.info, row[pi.Name].ToString(), null);
                    }
                    result.Success();
                }
            }
            catch (Exception exc)
            {
                result.Exception(exc);
            }
            return result;
        }

        #endregion

        /// <summary>
        /// 校验数字参数，防止拼接SQL注入
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string CheckNumber(string value)
        {
            long number;
            // long.TryParse with the default integer style accepts surrounding spaces and a
            // leading sign, and rejects anything else, null, or values beyond the long range.
            // Re-rendering the number gives canonical digits: " 007 " becomes "7" and "+7" becomes
            // "7", while "12a" or a 20-digit value throws 参数格式不正确, which each caller in this class
            // catches into its result.
            if (!long.TryParse(value, out number))
            {
                throw new Exception("参数格式不正确");
            }
            return number.ToString();
        }
        
    }
}
