/*
 * Lists device ledger records by looking up in 设备关系配置表 which ledger tables hold each device type,
 * then running one UNION ALL query across those tables. GetStationRecordCollection works from
 * device names, and GetStationAllEquipments works from a parent device ID and parent type. Both
 * add the 是否删除 column to a ledger table when it is missing, skip rows marked deleted, and wrap
 * each row as a DeviceModel with a WebRow of TableColumn pairs. Codes: 1001 for bad input, 1002
 * for the configuration query, 1003 for the union query, 1004 for mapping and 1010 for a failed
 * column add.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Robot;
using CityServer.LogManager;

namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {
        /// <summary>
        /// [设备台账][根据设备名称返回台账记录]
        /// 通过设备关系配置表返回对应的数据表，进而查询对应的数据
        /// 参数是设备名称
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<DeviceModel> GetStationRecordCollection(string userID, string deviceName, string parentDevice, string bizName, string level, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<DeviceModel> retObj = new List<DeviceModel>();

            if (string.IsNullOrWhiteSpace(deviceName) || string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "参数有误";
                return retObj;
            }

            //获取该**的配置
            string sqlStr = "select * from 设备关系配置表 where 1=1";
            // Outer commas are trimmed first, so ",A," is treated as the single name A.
            deviceName = deviceName.Trim(',');//截取首尾‘，’
            string deviceNameWhere = string.Format(" and 设备名称='{0}'", EscapeSqlValue(deviceName));
            //判断是单个名字还是组集
            if (deviceName.Contains(","))
            {
                string[] names;
                names = deviceName.Split(',');
                string deviceNames = "";
                foreach (string ids in names)
                {
                    if (!string.IsNullOrEmpty(ids))
                    {
                        deviceNames += string.Format(",'{0}'", EscapeSqlValue(ids));
                    }
                }
                deviceNames = deviceNames.Trim(',');
                deviceNameWhere = string.Format(" and 设备名称 in ({0})", deviceNames);
            }

            //根据列拼接条件
            sqlStr += deviceNameWhere;

            if (!string.IsNullOrWhiteSpace(bizName))
            {
                sqlStr += string.Format(" and 业务类型='{0}'", EscapeSqlValue(bizName));
            }

            //添加判断 台账级别 可能是0（档案综合台账） 或1（场 站）、2（设备）
            if (!string.IsNullOrWhiteSpace(level))
            {
                // Narrows the configuration to one ledger level when a level is given.
                sqlStr += string.Format(" and 级别='{0}'", EscapeSqlValue(level));
            }

            DataTable deviceConfigTable = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
            if (deviceConfigTable == null || errMsg != "")
            {
                statusCode = "1002";
                return retObj;
            }

            //获取该**涉及的所有台账表
            string unionSql = "";
            Dictionary<string, bool> dicAccount = new Dictionary<string, bool>();

            //去除设备台账表同样的设备台账 ，在这里通过反向遍历把没必要再查的设备台账剔除,检查涉及的设备台账表实例
            for (int i = deviceConfigTable.Rows.Count - 1; i >= 0; i--)
            {
                DataRow dr = deviceConfigTable.Rows[i];
                string accountKey = dr["设备台账表"].ToString() + "|" + dr["设备名称"].ToString();
                if (dicAccount.ContainsKey(accountKey))
                {
                    deviceConfigTable.Rows.RemoveAt(i);
                }
                else
                    dicAccount.Add(accountKey, true);
            }

            for (int i = 0; i < deviceConfigTable.Rows.Count; i++)
            {
                DataRow dr = deviceConfigTable.Rows[i];
                //判断是否有删除字段，没有则加上
                if (!DatabaseHelper.Instance.ExistColumn(dr["设备台账表"].ToString(), "是否删除", out errMsg))
                {
                    string[] tbNames = { dr["设备台账表"].ToString() };
                    string[] fldNames = { "是否删除" };
                    string[] fldTypes = { "int" };
                    if (!DatabaseHelper.Instance.InsertColumn(tbNames, fldNames, fldTypes, ref errMsg))
                    {
                        statusCode = "1010";
                        errMsg = "插入是否删除字段失败";
                        return retObj;
                    }
                }

                // Each configuration row adds one SELECT with the same four columns, as UNION ALL
                // needs. The device name appears both as a literal 设备名称 column and as the 设备类型
                // filter.
                unionSql += string.Format("select ID,名称,编号,'{0}' 设备名称 from {1} where (是否删除 !=1 or 是否删除 is null) and 设备类型 = '{2}'",
                    dr["设备名称"].ToString(), dr["设备台账表"].ToString(), dr["设备名称"].ToString());
                // The separator is added only between parts, never after the last one.
                if (i < deviceConfigTable.Rows.Count - 1)//后面有的时候用union all
                {
                    unionSql += "union all ";
                }
            }

            DataTable dtDeviceRecord = DatabaseHelper.Instance.ExecuteDataTable(unionSql, out errMsg);
            if (dtDeviceRecord == null || errMsg != "")
            {
                statusCode = "1003";
                return retObj;
            }

            try
            {
                // Only 名称 and 编号 are exposed in WebRow; ID and 设备名称 go into the model's own
                // properties.
                foreach (DataRow dr in dtDeviceRecord.Rows)
                {
                    DeviceModel dm = new DeviceModel();
                    dm.ID = dr["ID"].ToString();
                    dm.DeviceName = dr["设备名称"].ToString();
                    List<TableColumn> dataRow = new List<TableColumn>();

                    TableColumn typeColumn = new TableColumn();
                    typeColumn.FieldName = "名称";
                    typeColumn.FieldValue = dr["名称"].ToString();
                    dataRow.Add(typeColumn);

                    TableColumn nickColumn = new TableColumn();
                    nickColumn.FieldName = "编号";
                    nickColumn.FieldValue = dr["编号"].ToString();
                    dataRow.Add(nickColumn);

                    dm.WebRow = dataRow;
                    retObj.Add(dm);
                }
            }
            catch (Exception ex)
            {
                statusCode = "1004";
                errMsg = ex.Message;
            }
            return retObj;
        }

        /// <summary>
        /// 通过deviceID查询设备的详细信息，这个是所有查询设备信息的基类
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceName"></param>
        /// <param name="parentDevice"></param>
        /// <param name="deviceID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<DeviceModel> GetStationAllEquipments(string userID, string deviceName, string parentDevice, string deviceID,
        string bizName, string level, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<DeviceModel> result = new List<DeviceModel>();

            // The parent and the device ID are required; deviceName is optional and narrows the
            // configuration.
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(parentDevice) || string.IsNullOrWhiteSpace(deviceID))
            {
                statusCode = "1001";
                errMsg = "查询参数不足";
                return result;
            }

            //获取关系配置表的表名以及对应的表字段集
            string sqlStr = "select * from 设备关系配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(deviceName))
            {
                sqlStr += string.Format(" and 设备名称='{0}'", EscapeSqlValue(deviceName));
            }
            //考虑到场站的父级设备ID为null，添加父级设备时用父名称进查询
            if (!string.IsNullOrWhiteSpace(parentDevice))
            {
                // The parent is matched by substring here, so any configuration row whose 父设备名称
                // contains the given text is included.
                sqlStr += string.Format(" and 设备关系配置表.父设备名称 like '%{0}%'", EscapeSqlValue(parentDevice));
            }

            if (!string.IsNullOrWhiteSpace(bizName))
            {
                sqlStr += string.Format(" and 业务类型='{0}'", EscapeSqlValue(bizName));
            }

            //添加判断 台账级别 可能是0（档案综合台账） 或1（场 站）、2（设备）
            if (!string.IsNullOrWhiteSpace(level))
            {
                sqlStr += string.Format(" and 级别='{0}'", EscapeSqlValue(level));
            }

            DataTable dtResult = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
            if (dtResult == null || errMsg != "")
            {
                statusCode = "1002";
                return result;
            }

            //拼接表
            string selectSql = "";

            for (int i = 0; i < dtResult.Rows.Count; i++)
            {
                DataRow dr = dtResult.Rows[i];
                //判断是否有删除字段，没有则加上
                if (!DatabaseHelper.Instance.ExistColumn(dr["设备台账表"].ToString(), "是否删除", out errMsg))
                {
                    string[] tbNames = { dr["设备台账表"].ToString() };
                    string[] fldNames = { "是否删除" };
                    string[] fldTypes = { "int" };
                    if (!DatabaseHelper.Instance.InsertColumn(tbNames, fldNames, fldTypes, ref errMsg))
                    {
                        statusCode = "1010";
                        errMsg = "插入是否删除字段失败";
                        return result;
                    }
                }

                // Each table's rows must have PID equal to deviceID and 父设备类型 exactly equal to
                // parentDevice. The table name is also selected as a literal 台账表 column, so every
                // row records where it came from.
                selectSql += string.Format("select ID,名称,编号,上次养护时间,任务养护人,'{0}' 设备名称,'{1}' 业务类型,'{2}' 台账表, 设备类型  from {2} where (是否删除 !=1 or 是否删除 is null) and PID='{3}' and 父设备类型='{4}'",
                    dr["设备名称"].ToString(), dr["业务类型"].ToString(), dr["设备台账表"].ToString(), EscapeSqlValue(deviceID), EscapeSqlValue(parentDevice));
                // deviceName is overwritten with the name from this configuration row, so the
                // filter below uses the configured name and not the caller's argument.
                deviceName = dr["设备名称"].ToString();
                //根据设备名称不同加上不同的设备类型条件（根据设备关系配置表的值来的）
                if (!string.IsNullOrWhiteSpace(deviceName))
                {
                    selectSql += string.Format(" and 设备类型='{0}'", deviceName);
                }

                //后面有的时候用union all
                if (i < dtResult.Rows.Count - 1)
                {
                    // The separator has spaces on both sides and appears only between parts.
                    selectSql += " union all ";
                }
            }

            //执行查询操作
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(selectSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                return result;
            }
            try
            {
                // WebRow exposes 设备类型, 名称, 编号 and 上次养护时间 in that order. Business type and source
                // table go into the model's properties, so callers can act on the right ledger
                // table.
                foreach (DataRow dr in dt.Rows)
                {
                    DeviceModel dm = new DeviceModel();
                    dm.ID = dr["ID"].ToString();
                    dm.DeviceName = dr["设备名称"].ToString();
                    dm.BizName = dr["业务类型"].ToString();
                    dm.AccountTable = dr["台账表"].ToString();

                    List<TableColumn> dataRow = new List<TableColumn>();

                    TableColumn typeColumn = new TableColumn();
                    typeColumn.FieldName = "设备类型";
                    typeColumn.FieldValue = dr["设备类型"].ToString();
                    dataRow.Add(typeColumn);

                    TableColumn nameColumn = new TableColumn();
                    nameColumn.FieldName = "名称";
                    nameColumn.FieldValue = dr["名称"].ToString();
                    dataRow.Add(nameColumn);

                    TableColumn nickColumn = new TableColumn();
                    nickColumn.FieldName = "编号";
                    nickColumn.FieldValue = dr["编号"].ToString();
                    dataRow.Add(nickColumn);

                    TableColumn lastyhsjColumn = new TableColumn();
                    lastyhsjColumn.FieldName = "上次养护时间";
                    lastyhsjColumn.FieldValue = dr["上次养护时间"].ToString();
                    dataRow.Add(lastyhsjColumn);

                    dm.WebRow = dataRow;
                    result.Add(dm);
                }
            }
            catch (Exception ex)
            {
                statusCode = "1004";
                errMsg = ex.Message;
            }
            return result;
        }
    }
}
