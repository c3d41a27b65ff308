using System;
using System.Data;
using CityServer.Lawer;
using CityServer.LogManager;

namespace CityServer.ELNOTOR.DAL
{
    /// <summary>
    /// The push of a reported event to the voice hotline system (语音推送), which 014's hooks call after an event is
    /// reported or edited: its answer is YyResModal (success, msg, billno), its files Fileno (base64 with its MD5).
    /// No file names the hotline system's address or the fields of its request, so nothing is sent: the push fails
    /// (an empty answer, which the hooks report as 1001 推送热线系统失败) and is logged.
    /// </summary>
    public class YyEventOper
    {
        /// <summary>The hotline's bill number for the event ("true" when it gives none), "" when the push fails.</summary>
        public string SendEventData(DataRow drData)
        {
            Logger.Append(DateTime.Now, "语音推送", "SendEventData", 1, "未推送", "事件编号：" + DBTool.ToString(drData["事件编号"]) + "，热线系统的地址未配置", DBTool.GetClientIP());
            return "";
        }

        /// <summary>
        /// The state of the event that the hotline knows by its bill number (语音编号, which the hooks keep in the event's
        /// main table): each main table of 工单事件配置表 that has that column; 4001 when no event has the number.
        /// </summary>
        public Status ChangeEventByYyCode(string code, string status)
        {
            if (string.IsNullOrWhiteSpace(code) || string.IsNullOrWhiteSpace(status))
                return new Status("1001", "语音编号和事件状态不能为空");
            int count = 0;
            string errMsg;
            DataTable tables = DataBaseHelper.ExecuteDataTable("select distinct 事件主表 from 工单事件配置表 where 事件主表 is not null and 事件主表 <> ''", out errMsg);
            foreach (DataRow table in tables.Rows)
            {
                string name = DBTool.ToString(table["事件主表"]);
                if (!DataBaseHelper.ExistColumn(name, "语音编号", out errMsg))
                    continue;
                count += DataBaseHelper.ExecuteNonQuery("update [" + name.Replace("]", "]]") + "] set 事件状态 = @status where 语音编号 = @code",
                    DbPara.New("status", status), DbPara.New("code", code));
            }
            return count > 0 ? new Status("0000", "") : new Status("4001", "没有语音编号为" + code + "的事件");
        }
    }
}
