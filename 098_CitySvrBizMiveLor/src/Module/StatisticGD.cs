/*
 * Runs work-order statistics stored procedures with filter values bound as named database
 * parameters, and wraps what comes back in ResultDataTable objects. GetStatistic sends its filters
 * and paging bounds through Utils.GetByProcForPageBehind. Each list method hands its procedure and
 * the column name ID0 to Utils.GetByProc. Each Report method runs the same procedure as its list
 * counterpart through Utils.GetTableByProc, drops the ID0 column, exports the table with
 * ExportOper.Export2Excel and maps every outcome to a code and message. The class holds no state,
 * so calls are independent and need no order.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using Robot;
using CityServer.Lawer;
using Utils = CitySvr_Biz_MiveLor.Util.Utils;
using CitySvr_Biz_MiveLor.Util;

namespace CitySvr_Biz_MiveLor.Module
{
    /// <summary>
    /// Only static methods and no fields; every call builds its own parameter objects.
    /// </summary>
    class StatisticGD
    {
        /// <summary>
        /// 工单统计
        /// </summary>
        public static ResultDataTable GetStatistic(int level, string companyName, int uid, string GDState, string startTime, string endTime, int sIndex, int eIndex)
        {
            // The name given here is the name the parameter carries when the procedure runs; every
            // string parameter in this class is created with a length argument of 50, and integers
            // are bound as given.
            DbParameter dLevel = DatabaseHelper.Instance.Oper.GetIntDbParameter("level");
            dLevel.Value = level;
            DbParameter dCompanyName = DatabaseHelper.Instance.Oper.GetStringDbParameter("companyName", 50);
            dCompanyName.Value = companyName;
            DbParameter duid = DatabaseHelper.Instance.Oper.GetIntDbParameter("uid");
            duid.Value = uid;
            DbParameter gdState = DatabaseHelper.Instance.Oper.GetStringDbParameter("GDState", 50);
            gdState.Value = GDState;
            DbParameter dStartTime = DatabaseHelper.Instance.Oper.GetStringDbParameter("startTime", 50);
            dStartTime.Value = startTime;
            DbParameter dEndTime = DatabaseHelper.Instance.Oper.GetStringDbParameter("endTime", 50);
            dEndTime.Value = endTime;
            DbParameter dsIndex = DatabaseHelper.Instance.Oper.GetIntDbParameter("sIndex");
            dsIndex.Value = sIndex;
            DbParameter deIndex = DatabaseHelper.Instance.Oper.GetIntDbParameter("eIndex");
            deIndex.Value = eIndex;
            // sIndex and eIndex are handed to GD_PROC_statistic as ordinary parameters, next to
            // the filters.
            return Utils.GetByProcForPageBehind("GD_PROC_statistic", dLevel, dCompanyName, duid, gdState, dStartTime, dEndTime, dsIndex, deIndex);
        }

        #region 维修单统计
        /// <summary>
        /// Passes ID0 to Utils.GetByProc together with the eight filters; WX_StatisticListReport
        /// binds the same eight parameters to the same procedure, so a change to the filter list
        /// must be made in both methods.
        /// </summary>
        public static ResultDataTable GetWX_StatisticList(int level, int uid, string eventSource, int GDType, string sTime, string eTime, string area, string fyType)
        {
            DbParameter dLevel = DatabaseHelper.Instance.Oper.GetIntDbParameter("level");
            dLevel.Value = level;
            DbParameter duid = DatabaseHelper.Instance.Oper.GetIntDbParameter("uid");
            duid.Value = uid;
            DbParameter dEventSource = DatabaseHelper.Instance.Oper.GetStringDbParameter("eventSource", 50);
            dEventSource.Value = eventSource;
            DbParameter dGDType = DatabaseHelper.Instance.Oper.GetIntDbParameter("GDType");
            dGDType.Value = GDType;
            DbParameter dsTime = DatabaseHelper.Instance.Oper.GetStringDbParameter("sTime", 50);
            dsTime.Value = sTime;
            DbParameter deTime = DatabaseHelper.Instance.Oper.GetStringDbParameter("eTime", 50);
            deTime.Value = eTime;
            DbParameter darea = DatabaseHelper.Instance.Oper.GetStringDbParameter("area", 50);
            darea.Value = area;
            DbParameter dfyType = DatabaseHelper.Instance.Oper.GetStringDbParameter("fyType", 50);
            dfyType.Value = fyType;
            return Utils.GetByProc("GD_PROC_GetWX_StatisticList", "ID0", dLevel, duid, dEventSource, dGDType, dsTime, deTime, darea, dfyType);
        }
        /// <summary>
        /// Returns 400 with the file location from Export2Excel in ResultMessage on success; -400
        /// marks a procedure or export error, and -404 marks an empty result or a failed column
        /// removal.
        /// </summary>
        public static ResultDataTable WX_StatisticListReport(int level, int uid, string eventSource, int GDType, string sTime, string eTime, string area, string fyType)
        {
            ResultDataTable result = new ResultDataTable();
            // Both locals are overwritten by the out arguments of GetTableByProc and Export2Excel
            // before they are read, so their initial values never matter.
            string error = "";
            string ResultCode = "0001";

            DbParameter dLevel = DatabaseHelper.Instance.Oper.GetIntDbParameter("level");
            dLevel.Value = level;
            DbParameter duid = DatabaseHelper.Instance.Oper.GetIntDbParameter("uid");
            duid.Value = uid;
            DbParameter dEventSource = DatabaseHelper.Instance.Oper.GetStringDbParameter("eventSource", 50);
            dEventSource.Value = eventSource;
            DbParameter dGDType = DatabaseHelper.Instance.Oper.GetIntDbParameter("GDType");
            dGDType.Value = GDType;
            DbParameter dsTime = DatabaseHelper.Instance.Oper.GetStringDbParameter("sTime", 50);
            dsTime.Value = sTime;
            DbParameter deTime = DatabaseHelper.Instance.Oper.GetStringDbParameter("eTime", 50);
            deTime.Value = eTime;
            DbParameter darea = DatabaseHelper.Instance.Oper.GetStringDbParameter("area", 50);
            darea.Value = area;
            DbParameter dfyType = DatabaseHelper.Instance.Oper.GetStringDbParameter("fyType", 50);
            dfyType.Value = fyType;
            // A non-empty error takes the final else branch, so Rows is only read when the
            // procedure call reported no error.
            DataTable dt = Utils.GetTableByProc("GD_PROC_GetWX_StatisticList", "ID0", out error, dLevel, duid, dEventSource, dGDType, dsTime, deTime, darea, dfyType);
            if (string.IsNullOrEmpty(error))
            {
                if (dt.Rows.Count > 0)
                {
                    try
                    {
                        // Dropping ID0 keeps it out of the table handed to the exporter;
                        // DataColumnCollection.Remove throws ArgumentException when the column is
                        // absent, which ends the method here with -404 and the exception text
                        // before any export.
                        dt.Columns.Remove("ID0");
                    }
                    catch(Exception ex)
                    {
                        result.ResultMessage = ex.Message;
                        result.ResultCode = -404;
                        return result;
                    }
                    string excelUrl = ExportOper.Export2Excel(dt, "维修工单统计", "", out ResultCode, out error);
                    // Success needs both the out code 0000 and an empty error; for example, an out
                    // code of 0001, or 0000 with any error text, yields -400 even if excelUrl is
                    // non-empty.
                    if (ResultCode == "0000" && string.IsNullOrEmpty(error))
                    {
                        result.ResultMessage = excelUrl;
                        // In this method 400 is the success code.
                        result.ResultCode = 400;
                    }
                    else
                    {
                        result.ResultMessage = error;
                        result.ResultCode = -400;
                    }
                }
                else
                {
                    // Zero rows skip the export entirely and return -404 with a fixed message
                    // asking the caller to change the filters.
                    result.ResultMessage = "没有查询到导出数据，请更改条件再试";
                    result.ResultCode = -404;
                }
            }
            else
            {
                // Procedure errors are passed through as the message with -400, the same code used
                // for export failures.
                result.ResultMessage = error;
                result.ResultCode = -400;
            }
            return result;
        }
        #endregion

        #region 接单统计
        /// <summary>
        /// Binds the same eight filters as GetWX_StatisticList but reads
        /// GD_PROC_GetReceive_StatisticList; Receive_StatisticListReport must keep the same
        /// parameter list.
        /// </summary>
        public static ResultDataTable GetReceive_StatisticList(int level, int uid, string eventSource, int GDType, string sTime, string eTime, string area, string fyType)
        {
            DbParameter dLevel = DatabaseHelper.Instance.Oper.GetIntDbParameter("level");
            dLevel.Value = level;
            DbParameter duid = DatabaseHelper.Instance.Oper.GetIntDbParameter("uid");
            duid.Value = uid;
            DbParameter dEventSource = DatabaseHelper.Instance.Oper.GetStringDbParameter("eventSource", 50);
            dEventSource.Value = eventSource;
            DbParameter dGDType = DatabaseHelper.Instance.Oper.GetIntDbParameter("GDType");
            dGDType.Value = GDType;
            DbParameter dsTime = DatabaseHelper.Instance.Oper.GetStringDbParameter("sTime", 50);
            dsTime.Value = sTime;
            DbParameter deTime = DatabaseHelper.Instance.Oper.GetStringDbParameter("eTime", 50);
            deTime.Value = eTime;
            DbParameter darea = DatabaseHelper.Instance.Oper.GetStringDbParameter("area", 50);
            darea.Value = area;
            DbParameter dfyType = DatabaseHelper.Instance.Oper.GetStringDbParameter("fyType", 50);
            dfyType.Value = fyType;
            return Utils.GetByProc("GD_PROC_GetReceive_StatisticList", "ID0", dLevel, duid, dEventSource, dGDType, dsTime, deTime, darea, dfyType);
        }
        /// <summary>
        /// Follows WX_StatisticListReport step for step, with the receive procedure and a different
        /// export title, and uses the same codes: 400 with the file location, -400 on procedure or
        /// export errors, -404 on no rows or a missing ID0 column.
        /// </summary>
        public static ResultDataTable Receive_StatisticListReport(int level, int uid, string eventSource, int GDType, string sTime, string eTime, string area, string fyType)
        {
            ResultDataTable result = new ResultDataTable();
            string error = "";
            string ResultCode = "0001";

            DbParameter dLevel = DatabaseHelper.Instance.Oper.GetIntDbParameter("level");
            dLevel.Value = level;
            DbParameter duid = DatabaseHelper.Instance.Oper.GetIntDbParameter("uid");
            duid.Value = uid;
            DbParameter dEventSource = DatabaseHelper.Instance.Oper.GetStringDbParameter("eventSource", 50);
            dEventSource.Value = eventSource;
            DbParameter dGDType = DatabaseHelper.Instance.Oper.GetIntDbParameter("GDType");
            dGDType.Value = GDType;
            DbParameter dsTime = DatabaseHelper.Instance.Oper.GetStringDbParameter("sTime", 50);
            dsTime.Value = sTime;
            DbParameter deTime = DatabaseHelper.Instance.Oper.GetStringDbParameter("eTime", 50);
            deTime.Value = eTime;
            DbParameter darea = DatabaseHelper.Instance.Oper.GetStringDbParameter("area", 50);
            darea.Value = area;
            DbParameter dfyType = DatabaseHelper.Instance.Oper.GetStringDbParameter("fyType", 50);
            dfyType.Value = fyType;
            DataTable dt = Utils.GetTableByProc("GD_PROC_GetReceive_StatisticList", "ID0", out error, dLevel, duid, dEventSource, dGDType, dsTime, deTime, darea, dfyType);
            if (string.IsNullOrEmpty(error))
            {
                if (dt.Rows.Count > 0)
                {
                    try
                    {
                        // An absent ID0 column makes Remove throw, returning -404 with the
                        // exception message.
                        dt.Columns.Remove("ID0");
                    }
                    catch (Exception ex)
                    {
                        result.ResultMessage = ex.Message;
                        result.ResultCode = -404;
                        return result;
                    }
                    string excelUrl = ExportOper.Export2Excel(dt, "接单统计", "", out ResultCode, out error);
                    if (ResultCode == "0000" && string.IsNullOrEmpty(error))
                    {
                        result.ResultMessage = excelUrl;
                        result.ResultCode = 400;
                    }
                    else
                    {
                        result.ResultMessage = error;
                        result.ResultCode = -400;
                    }
                }
                else
                {
                    result.ResultMessage = "没有查询到导出数据，请更改条件再试";
                    result.ResultCode = -404;
                }
            }
            else
            {
                result.ResultMessage = error;
                result.ResultCode = -400;
            }
            return result;
        }
        #endregion
    }
}
