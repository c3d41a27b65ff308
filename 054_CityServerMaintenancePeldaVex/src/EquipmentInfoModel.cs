/*
 * Holds one equipment record as string key/value pairs plus a foreign-key field string. The
 * constructor creates an empty dictionary.
 */
using System.Collections.Generic;

namespace CityServer.Maintenance.PeldaVex
{
    /// <summary>
    /// 设备信息
    /// </summary>
    public class EquipmentInfoModel
    {
        //业务表的外键字段
        public string fields;
        //设备数据
        public Dictionary<string, string> equipmentInfo;
        public EquipmentInfoModel()
        {
            equipmentInfo = new Dictionary<string, string>();
        }
    }
}
