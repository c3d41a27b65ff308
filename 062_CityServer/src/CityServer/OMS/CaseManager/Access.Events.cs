using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using CityServer.Lawer;

namespace CityServer.OMS.CaseManager
{
    /// <summary>
    /// The event type work of the case manager that the OMS service's CM_ operations call and no
    /// part holds, written beside Access.2's AddEventType / GetEventType on the same table.
    /// </summary>
    public static partial class Access
    {
        /// <summary>
        /// 查询工单事件类型
        /// </summary>
        public static List<EventType> QueryEventTypes()
        {
            var ids = new List<int>();
            using (SqlConnection con = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                con.Open();
                using (var cmd = con.CreateCommand())
                {
                    cmd.CommandText = "select ID from 工单事件配置表 order by 显示顺序, ID";
                    using (SqlDataReader reader = cmd.ExecuteReader())
                        while (reader.Read())
                            ids.Add(Convert.ToInt32(reader.GetInt64(0)));
                }
            }
            var result = new List<EventType>();
            foreach (int id in ids)
                result.Add(GetEventType(id));
            return result;
        }
    }
}
