/*
 * Fetches defect records for three device types and turns each row into a DeviceInfo that pairs a
 * position with every column value. GetEquipmentInfoResult picks which types to query from the two
 * filters and merges the lists. GetEquipmentInfoItem runs two SQL queries for one type: one for
 * the rows and one for the column names. Status is passed back through out parameters: "0000"
 * means success, and a negative code means a query failed.
 */
using CityServer.Lawer;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace CityServer.Maintenance.PeldaVex
{
    public class EquipmentOpr
    {
        public List<DeviceInfo> GetEquipmentInfoResult(string deviceType, string deviceNo, out string statusCode, out string errMsg)
        {
            List<DeviceInfo> info = new List<DeviceInfo>();
            // The types queried when no deviceType is given; order here sets the order of the
            // merged results.
            var type = new List<string>()
            {
                "检查井",
                "雨水口",
                "管段"
            };

            statusCode = "0000";
            errMsg = "";

            // With both filters empty, every type is queried unfiltered, because deviceNo is empty
            // and adds no WHERE clause.
            if (string.IsNullOrEmpty(deviceType) && string.IsNullOrEmpty(deviceNo))
            {
                foreach (var item in type)
                {
                    // The first failing type's status and message are kept for the caller.
                    string itemCode, itemMsg;
                    info.AddRange(GetEquipmentInfoItem(item, deviceNo, out itemCode, out itemMsg));
                    if (itemCode != "0000" && statusCode == "0000")
                    {
                        // Rows from types that succeeded are still returned alongside the first
                        // failure's code.
                        statusCode = itemCode;
                        errMsg = itemMsg;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(deviceType))
            {
                //根据设备类型返回对应设备类型的查询
                info.AddRange(GetEquipmentInfoItem(deviceType, deviceNo, out statusCode, out errMsg));
            }
            else if (!string.IsNullOrEmpty(deviceNo))
            {
                //根据设备编号返回类型下的设备信息
                foreach (var item in type)
                {
                    string itemCode, itemMsg;
                    info.AddRange(GetEquipmentInfoItem(item, deviceNo, out itemCode, out itemMsg));
                    if (itemCode != "0000" && statusCode == "0000")
                    {
                        statusCode = itemCode;
                        errMsg = itemMsg;
                    }
                }
            }

            return info;
        }

        public List<DeviceInfo> GetEquipmentInfoItem(string deviceType, string deviceNo,out string statusCode, out string errMsg)
        {
            List<DeviceInfo> info = new List<DeviceInfo>();
            string tableName = "";
            string deviceNoWhere = "";

            statusCode = "0000";
            errMsg = "";

            // Doubling single quotes keeps the value inside the SQL string literal, for example
            // O'Neil becomes O''Neil.
            string safeDeviceNo = string.IsNullOrEmpty(deviceNo) ? deviceNo : deviceNo.Replace("'", "''");

            switch (deviceType)
            {
                case "检查井":
                    tableName = "检查井缺陷基本信息";
                    deviceNoWhere = string.IsNullOrEmpty(deviceNo) ? "" : "and 检查井编号 = '" + safeDeviceNo + "'";
                    break;
                case "雨水口":
                    tableName = "雨水口缺陷基本信息";
                    deviceNoWhere = string.IsNullOrEmpty(deviceNo) ? "" : "and 雨水口编号 = '" + safeDeviceNo + "'";
                    break;
                case "管段":
                    tableName = "管段缺陷基本信息";
                    deviceNoWhere = string.IsNullOrEmpty(deviceNo) ? "" : "and 管段编号 = '" + safeDeviceNo + "'";
                    break;
                default:
                    break;
            }
            // The "where 1=1" lets deviceNoWhere start with "and" whether or not a number filter
            // is present.
            var dt = DataBaseHelper.ExecuteDataTable("select * from " + tableName + " where 1=1 " + deviceNoWhere , out errMsg);
            // Failure is detected only by a non-empty errMsg, and an empty list is returned with
            // it.
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1001";
                return info;
            }
            // FOR XML PATH('') joins every column name with a trailing comma into one string, for
            // example "a,b,c,".
            var fieldObj = DataBaseHelper.ExecuteScalar("select COLUMN_NAME + ',' from information_schema.COLUMNS where table_name = '"+ tableName + "' for xml path('');",out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-1002";
                return info;
            }
            // Trimming the comma gives "a,b,c", which is split into column names for each row.
            var fields = fieldObj.ToString().TrimEnd(',');
            foreach (DataRow item in dt.Rows)
            {
                EquipmentInfoModel eim = new EquipmentInfoModel();
                eim.fields = fields;
                var fieldList = fields.Split(',');
                foreach (var field in fieldList)
                {
                    // Each column name is stored with its value as a string, so null database
                    // values become text through ToString.
                    eim.equipmentInfo.Add(field, item[field].ToString());
                }
                // The table must have a 坐标位置 column, which supplies pos for the device.
                info.Add(new DeviceInfo() { deviceType = deviceType, pos = item["坐标位置"].ToString(), data = eim });
            }

            return info;
        }
    }


}
