/*
 * Lists devices whose number of records in 设备维修记录表 is strictly greater than the given count.
 * Example: RepairNum "3" returns devices with four or more records. A non-integer argument returns
 * an empty list with errMsg 参数错误, and a failed query also yields an empty list.
 */
using CityServer.Lawer;
using System.Collections.Generic;
using System.Data;

namespace CityServer.CaseCenter
{
    public class EmentRepairOper
    {
        public List<EmentRepairInfo> GetEmentRepairInfo(string RepairNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            List<EmentRepairInfo> list = new List<EmentRepairInfo>();
            int repairCount;
            if (!int.TryParse(RepairNum, out repairCount))
            {
                errMsg = "参数错误";
                return list;
            }
            sql = "select * from  (select COUNT(*) as 维修次数,设备ID from 设备维修记录表 GROUP BY 设备ID) t where t.维修次数 > " + repairCount;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null)
            {
                return list;
            }
            foreach (DataRow model in dt.Rows)
            {
                EmentRepairInfo ementRepairInfo = new EmentRepairInfo();
                ementRepairInfo.设备ID = DBTool.ToString(model["设备ID"]);
                ementRepairInfo.RepairNum = DBTool.ToInt(model["维修次数"]);
                list.Add(ementRepairInfo);

            }

            return list;


        }

    }
}
