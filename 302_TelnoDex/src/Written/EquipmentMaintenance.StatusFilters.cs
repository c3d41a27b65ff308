using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
using AreaInfo = CityServer.BraraNo.Model.AreaInfo;
using TaskMakerList = CityServer.BraraNo.Model.TaskMakerList;

namespace TelnoDex
{
    /// <summary>
    /// The forms of the maintenance plan lists that 046's service calls: the account's plans filtered also by the
    /// equipment's state (设备状态, as 078's plan list filters it: 正常 takes the plans with no state too) and the
    /// state of its GIS feature (GIS状态), the areas with their ids, and the plans picked for a task by those filters.
    /// </summary>
    public partial class EquipmentMaintenance
    {
        /// <summary>The filter given with the conditions of the equipment's and GIS states joined to it.</summary>
        private static string StatusFilter(string filter, string equipStatus, string gisStatus)
        {
            List<string> conditions = new List<string>();
            if (!string.IsNullOrWhiteSpace(filter))
            {
                conditions.Add(filter);
            }
            if (!string.IsNullOrWhiteSpace(equipStatus))
            {
                conditions.Add(equipStatus == "正常" ? "(设备状态 like '%正常%' or 设备状态 is NULL)" : "设备状态 like '%" + EscapeSqlValue(equipStatus) + "%'");
            }
            if (!string.IsNullOrWhiteSpace(gisStatus))
            {
                conditions.Add("GIS状态 like '%" + EscapeSqlValue(gisStatus) + "%'");
            }
            return string.Join(" and ", conditions);
        }

        public List<ScheduleTask> GetEquipmentMaintenancePlanList(string userID, int pageSize, int pageIndex, string sortFields, string direction, string bizName,
            string dateFrom, string dateTo, string station, string area, string planStatus, string useStatus, string taskInfo, string typeValve, string filter,
            string equipStatus, string gisStatus, out int totalNum, out string statusCode, out string errMsg)
        {
            return GetEquipmentMaintenancePlanList(userID, pageSize, pageIndex, sortFields, direction, bizName, dateFrom, dateTo, station, area, planStatus, useStatus, taskInfo,
                typeValve, StatusFilter(filter, equipStatus, gisStatus), out totalNum, out statusCode, out errMsg);
        }

        public List<string> ExportEquipmentMaintenancePlanList(string userID, int pageSize, int pageIndex, string sortFields, string direction, string bizName,
            string dateFrom, string dateTo, string station, string area, string taskInfo, string typeValve, string filter, string planStatus, string useStatus,
            string equipStatus, string gisStatus, out int totalNum, out string statusCode, out string errMsg)
        {
            return ExportEquipmentMaintenancePlanList(userID, pageSize, pageIndex, sortFields, direction, bizName, dateFrom, dateTo, station, area, taskInfo, typeValve,
                StatusFilter(filter, equipStatus, gisStatus), planStatus, useStatus, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>
        /// The areas of a business (设备养护区域表), of the station when one is given: each with its id, its parent area and its
        /// stations. GetAreaNamesRelationToBizName's areas.
        /// </summary>
        public List<AreaInfo> GetAreasRelationToBizName(string userID, string bizName, string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或业务名称不能为空";
                return new List<AreaInfo>();
            }
            string sql = "select ID, 区域名称, 上级区域ID, 站点 from 设备养护区域表 where isExist = 1 and 业务名称 = @BizName";
            List<DbParam> paras = new List<DbParam> { DbParam.New("BizName", bizName) };
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and ',' + @Station + ',' like 站点";
                paras.Add(DbParam.New("Station", station));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql + " order by ID", out errMsg, paras);
            if (dt == null || errMsg != "")
            {
                statusCode = "1002";
                return new List<AreaInfo>();
            }
            return dt.Rows.Cast<DataRow>().Select(r => new AreaInfo
            {
                ID = r["ID"].ToString(),
                Name = r["区域名称"].ToString(),
                ParentID = r["上级区域ID"].ToString(),
                StationName = r["站点"].ToString().Trim(',')
            }).ToList();
        }

        /// <summary>
        /// MultiTentativeInfoSaveInfo's tasks for the plans given, or, without them, for the plans that the list's filters
        /// (with the valve type and the equipment's and GIS states) pick.
        /// </summary>
        public int MultiTentativeInfoSaveInfo(TaskMakerList items, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            TentativeScheduleTask info = items == null ? null : items.schedule;
            if (info == null)
            {
                statusCode = "0004";
                errMsg = "参数错误";
                return -1;
            }
            if (items.flag == false || string.IsNullOrWhiteSpace(info.ID))
            {
                List<int> ids = GetEquipmentMaintenancePlanListID(items.userID, items.bizName, items.dateFrom, items.dateTo, items.station, items.area, items.planStatus, "",
                    items.taskInfo, items.typeValve, "", items.equipStatus, items.gisStatus, out statusCode, out errMsg);
                info.ID = string.Join(",", ids);
            }
            List<string> taskCodeList = MultiTentativeInfoSave(info, out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg) || taskCodeList == null)
            {
                return -1;
            }
            if (taskCodeList.Count == 0)
            {
                statusCode = "0005";
                errMsg = "没有生成任务";
                return -1;
            }
            return 1;
        }
    }
}
