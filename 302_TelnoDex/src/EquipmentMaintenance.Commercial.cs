/*
 * Handles commercial-customer equipment accounts and their meter data. It lists and soft-deletes
 * account rows from a table chosen per business by a config row, and assigns each account to a GIS
 * region by testing its coordinate against region polygons. It also reads and writes
 * meter-replacement records, builds a six-period meter-reading report, and exports that report.
 * Every public method reports through out parameters, where statusCode "0000" means success. Every
 * user-supplied value goes through EscapeSqlText or ToSqlNumber before it is formatted into SQL
 * text, and the report export depends on GetCommeicalStatisticalReport for its rows.
 */
namespace TelnoDex
{
    using CityWorkFlow.Module;
    using Robot;
    using DBTool = CityServer.Lawer.DBTool;
    using Point = SyraTix.Code.Entity.Point;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using TelnoDex.DAL.Xa;

    /// <summary>
    /// 设备管理
    /// </summary>
    public partial class EquipmentMaintenance
    {
        /// <summary>
        /// 获取商业台账列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="deviceID"></param>
        /// <param name="bizName"></param>
        /// <param name="station"></param>
        /// <param name="taskInfo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ScheduleTask> GetCommericalEquipmentList(string userID, string deviceID, string bizName, string station,
            string taskInfo, out string statusCode, out string errMsg)
        {
            // Success codes are preset so any early return that does not overwrite them still
            // reports "0000"; the config lookup below overwrites both from its own out parameters.
            statusCode = "0000";
            errMsg = "";

            // The caller always receives a list, never null; on every failure path it is simply
            // empty and statusCode explains why.
            List<ScheduleTask> result_value = new List<ScheduleTask>();
            //1.获取设备台账表的配置信息
            DataRow equipmentAccountConfigInfo = GetEquipmentAccountConfigInfo("", bizName, "", "", out statusCode, out errMsg);
            // No config row for bizName ends the call with an empty list, keeping whatever
            // statusCode and errMsg GetEquipmentAccountConfigInfo produced.
            if (equipmentAccountConfigInfo == null)
            {
                return result_value;
            }

            string bizAccountTable = equipmentAccountConfigInfo["设备台账表"].ToString();               //台账表
            string accountFields = equipmentAccountConfigInfo["台账字段集"].ToString();                 //台账字段集
            // Leading and trailing commas are trimmed so a stored value like ",A,B," becomes "A,B"
            // before it is copied into each ScheduleTask.
            accountFields = accountFields.Trim(',');
            string showFieldList = equipmentAccountConfigInfo["台账显示字段"].ToString();               //台账显示字段
            int haveDelay = 0;
            int.TryParse(equipmentAccountConfigInfo["能否延期"].ToString(), out haveDelay);
            int haveReturnOrder = 0;
            int.TryParse(equipmentAccountConfigInfo["能否退单"].ToString(), out haveReturnOrder);
            showFieldList = showFieldList.Trim(',');
            // Split after trimming so ",名称,地址," yields exactly two names with no empty entries at
            // the ends; an empty setting yields one empty entry, which the check below rejects.
            List<string> fieldList = showFieldList.Split(',').ToList();

            //如果不存在是否删除这个字段，就创建
            if (!DatabaseHelper.Instance.ExistColumn(bizAccountTable, "是否删除", out errMsg))
            {
                // The soft-delete column is added on first use because the select below filters on
                // it and would fail on a table without it.
                string[] tableNames = new string[] { bizAccountTable };
                string[] columnNames = new string[] { "是否删除" };
                string[] columnTypes = new string[] { "int" };
                if (!DatabaseHelper.Instance.InsertColumn(tableNames, columnNames, columnTypes, ref errMsg))
                {
                    statusCode = "1010";
                    errMsg = "插入是否删除字段失败";
                    return result_value;
                }

            }

            // Validation runs after the column check, so a config row with a blank display-field
            // list still gets the soft-delete column added before 1004 is returned.
            if (string.IsNullOrWhiteSpace(showFieldList) || string.IsNullOrWhiteSpace(bizAccountTable))
            {
                statusCode = "1004";
                errMsg = "台账表不能为空";
                return result_value;
            }

            // Rows with 是否删除 = 1 are hidden; NULL counts as not deleted, so rows written before
            // the column existed still appear.
            string sql = string.Format("select * from {0} where (是否删除 !=1 or 是否删除 is null)  ", bizAccountTable);    //查询台账表中的数据
            
            if (!string.IsNullOrEmpty(deviceID))                        //PID，主设备的ID，不为空则查指定的
            {
                // A non-empty deviceID narrows the list to child rows whose PID equals it; an
                // empty one returns every non-deleted row.
                sql += string.Format("and PID = '{0}'", EscapeSqlText(deviceID));
            }
            DataTable dtResult = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any non-empty errMsg is treated as failure even when a table came back.
            if (dtResult == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return result_value;
            }

            // Only fields named in the display list are mapped, and their order in fieldSchemaList
            // decides the order of WebRow entries.
            List<FieldSchema> fieldSchemaList = GetFieldTableInfo(fieldList, bizAccountTable, "", out errMsg);  //获取字段表定义


            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                return result_value;
            }

            // Each row becomes one ScheduleTask carrying the table name and field set so later
            // edits know where to write.
            foreach (DataRow row in dtResult.Rows)
            {
                try
                {
                    // Convert.ToInt32 throws for a DBNull or non-numeric ID, which lands in the
                    // catch below and drops only that row.
                    ScheduleTask Task = new ScheduleTask
                    {
                        ID = Convert.ToInt32(row["ID"]),
                        BizName = bizName,
                        AccountFields = accountFields,           //台账表的字段集，用于修改
                        BizAccountTable = bizAccountTable
                    };
                    // Each schema field becomes one TableColumn labelled with its Alias and
                    // holding the row value as text.
                    foreach (FieldSchema field in fieldSchemaList)
                    {
                        TableColumn tableColumn = new TableColumn();
                        tableColumn.FieldName = field.Alias;
                        tableColumn.FieldValue = row[field.FieldName].ToString();
                        // The type test uses the DataTable column, not the schema, so any DateTime
                        // column is reformatted, e.g. to "2020-01-02 03:04:05" style text.
                        if (row.Table.Columns[field.FieldName].DataType.FullName == "System.DateTime")
                        {
                            tableColumn.FieldValue = DBTool.ToDateString(row[field.FieldName], "yyyy-MM-dd HH:mm:ss");
                        }
                        Task.WebRow.Add(tableColumn);
                    }


                    result_value.Add(Task);
                }
                catch (Exception ex)
                {
                    // A failing row is skipped and its message appended to errMsg while statusCode
                    // stays unchanged, so a caller can get "0000" with partial results and a
                    // non-empty errMsg.
                    errMsg = errMsg + ex.Message;
                }
            }

            return result_value;

        }

        /// <summary>
        /// 删除商业户台账
        /// </summary>
        /// <param name="bizName"></param>
        /// <param name="deviceID"></param>
        /// <returns></returns>
        public int DeleteCommericalEquipment(string bizName, string deviceID, out string statusCode, out string errMsg)
        {
            try
            {
                // Presets are overwritten by the config lookup right after; they matter only if
                // that lookup throws before assigning them.
                statusCode = "0000";
                errMsg = "";
                //1.获取设备台账表的配置信息
                DataRow equipmentAccountConfigInfo = GetEquipmentAccountConfigInfo("", bizName, "", "", out statusCode, out errMsg);
                // Missing config returns -1 with the status and message from the lookup rather
                // than the generic 0001 of the catch.
                if (equipmentAccountConfigInfo == null)
                {
                    return -1;
                }

                string bizAccountTable = equipmentAccountConfigInfo["设备台账表"].ToString();               //台账表
                string accountFields = equipmentAccountConfigInfo["台账字段集"].ToString();                 //台账字段集
                accountFields = accountFields.Trim(',');
                string showFieldList = equipmentAccountConfigInfo["台账显示字段"].ToString();               //台账显示字段
                int haveDelay = 0;
                int.TryParse(equipmentAccountConfigInfo["能否延期"].ToString(), out haveDelay);
                int haveReturnOrder = 0;
                int.TryParse(equipmentAccountConfigInfo["能否退单"].ToString(), out haveReturnOrder);
                showFieldList = showFieldList.Trim(',');
                List<string> fieldList = showFieldList.Split(',').ToList();

                // Both the display-field list and the table name must be non-blank, mirroring the
                // list method, so an account type is deletable only where it is listable.
                if (string.IsNullOrWhiteSpace(showFieldList) || string.IsNullOrWhiteSpace(bizAccountTable))
                {
                    statusCode = "1004";
                    errMsg = "台账表不能为空";
                    return -1;
                }

                // Deletion is soft: the row is flagged and then hidden by the list query; a
                // non-numeric deviceID becomes NULL, and "id = NULL" matches no row.
                string sql = string.Format("update {0} set 是否删除=1 where id = {1}", bizAccountTable, ToSqlNumber(deviceID));
                // ExecuteNonQuery reports through errMsg, so a non-empty message is rethrown to
                // reach the shared catch.
                DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                // The unit-side cleanup runs only after the flag update succeeded; its non-empty
                // return string is an error message, and the row stays flagged if it fails.
                errMsg = new CommercialOper().DeleteUnit(bizAccountTable, deviceID);
                if (!string.IsNullOrWhiteSpace(errMsg))
                    throw new Exception(errMsg);
                return 1;

            }
            catch (Exception ex)
            {
                // Every failure inside the try collapses to statusCode 0001 and -1 with the raw
                // exception message.
                errMsg = ex.Message;
                statusCode = "0001";
                return -1;
            }

        }

        /// <summary>
        /// 检查点是否在多边形内
        /// </summary>
        /// <param name="point"></param>
        /// <param name="polygon">一个多边形由多个点连接而成（不闭合）</param>
        /// <returns></returns>
        public static bool IsPolygonContainPoint(Point point, List<Point> polygon)
        {
            // 交点数量，为偶数则不包含，为奇数则包含
            var intersections = 0;
            // Ray casting: a horizontal ray runs from the point toward +X and every edge it
            // crosses is counted; the closing edge from the last vertex to the first comes from
            // the modulo index.
            for (var i = 0; i < polygon.Count; i++)
            {
                var p1 = polygon[i];
                // With one vertex p1 equals p2, and an empty polygon never enters the loop, so
                // both give zero crossings and false.
                var p2 = polygon[(i + 1) % polygon.Count];
                // Horizontal edges can never be crossed by a horizontal ray and would divide by
                // zero below.
                if (p1.Y == p2.Y)
                    continue;
                if (point.Y < Math.Min(p1.Y, p2.Y))
                    continue;
                // The half-open range min <= Y < max makes a vertex shared by two edges count
                // once, not twice, when the ray passes exactly through it.
                if (point.Y >= Math.Max(p1.Y, p2.Y))
                    continue;
                // Y坐标是在p1与p2之间的，利用射线算法检查点的X轴是否有交点
                var x = (point.Y - p1.Y) * (p2.X - p1.X) / (p2.Y - p1.Y) + p1.X;
                // Only crossings strictly to the right count; in the square example only x = 2 > 1
                // qualifies, giving one crossing, which is odd, so the point is inside.
                if (x > point.X)
                    intersections++;
            }
            // 相交次数为奇数则包含，为偶数则不包含
            return intersections % 2 == 1;
        }

        /// <summary>
        /// 初始化设备台账表，给能否GIS分区的台账表的区域名称赋值
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="statusCode">状态编码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public int InitCommericalTable(string userID, string bizName, out string statusCode, out string errMsg)
        {
            // The CommercialOper initialisation runs first; a non-empty return string is its error
            // message and stops the method before any region work.
            errMsg = new CommercialOper().InitCommericalTable(bizName, "", "");
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "0001";
                return -1;
            }

            // This dictionary value decides below whether a matching region also overwrites the
            // account's 养护人; only the exact string "1" enables it.
            string existBoth = WorkFlowSupport.getDataDictValue("区域责任人是否同步至养护人");

            //2.查询区域
            //查询是否可GIS分区
            string sql = string.Format("select * from 设备养护配置表 where 业务名称 = '{0}'", EscapeSqlText(bizName));
            DataTable dtConfig = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A missing config row is reported as 0001 with its own message, while a query error
            // keeps the database message.
            if (dtConfig == null || !string.IsNullOrEmpty(errMsg) || dtConfig.Rows.Count < 1)
            {
                statusCode = "0001";
                if (string.IsNullOrEmpty(errMsg))
                    errMsg = "设备养护配置不存在";
                return -1;
            }
            string bizAccountTable = dtConfig.Rows[0]["设备台账表"].ToString();                                         //台账表

            // DBNull counts as 0; only a positive value triggers partitioning, otherwise the
            // method falls through to the final errMsg check and returns 1.
            int canGISDistricting = (dtConfig.Rows[0]["能否GIS分区"] == DBNull.Value) ? 0 :
                    Convert.ToInt32(dtConfig.Rows[0]["能否GIS分区"]);

            if (canGISDistricting > 0)
            {
                // A user with no station is not an error: the method returns success without
                // touching any rows.
                List<string> list = WorkFlowManageOper.GetStation(userID, "", "").getMe;
                if (list == null || list.Count < 1)
                {
                    statusCode = "0000";
                    return 1;
                }
                string station = list[0];                       //当前用户的站点

                station = "," + station + ",";
                string selectBizName = bizName;

                // These three business names have no regions of their own and are matched against
                // the regions stored under 工商户安检.
                if (bizName == "工商户表具养护" || bizName == "工商户表具" || bizName == "工商户表具台账")
                {
                    selectBizName = "工商户安检";
                }

                // Only active polygon regions (区域类型 = 1, IsExist = 1) of the selected business are
                // loaded.
                sql = string.Format("select * from 设备养护区域表 where 业务名称 = '{0}' and 区域类型 = 1 and IsExist = 1",
                    EscapeSqlText(selectBizName), station);
                DataTable dtRegion = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);


                //3.查询台账
                sql = string.Format("select * from {0} where (坐标位置 != '' and 坐标位置 is not null) or (区域名称 = '' or 区域名称 is null)",
                    bizAccountTable);
                DataTable dtBiz = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

                // No regions or no candidate rows is treated as success with nothing to change.
                if (dtRegion == null || dtRegion.Rows.Count < 1 || dtBiz == null || dtBiz.Rows.Count < 1)
                {
                    statusCode = "0000";
                    return 1;
                }
                else
                {
                    for (int i = 0; i < dtBiz.Rows.Count; i++)
                    {
                        // The account coordinate is expected as "x,y"; an empty one skips polygon
                        // tests and leads straight to 未分区.
                        string xy = dtBiz.Rows[i]["坐标位置"].ToString();
                        string bizID = dtBiz.Rows[i]["ID"].ToString();
                        string bizSite = dtBiz.Rows[i]["所属站点"].ToString();
                        bool existXY = false;
                        if (!string.IsNullOrEmpty(xy))
                        {
                            for (int j = 0; j < dtRegion.Rows.Count; j++)
                            {
                                string regionName = dtRegion.Rows[j]["区域名称"].ToString();
                                string _region = dtRegion.Rows[j]["区域坐标"].ToString();
                                string _userNames = dtRegion.Rows[j]["用户名称"].ToString();
                                string _site = dtRegion.Rows[j]["站点"].ToString();
                                // Regions without coordinate text are skipped, so they can never
                                // claim an account.
                                if (string.IsNullOrEmpty(_region))
                                    continue;
                                List<Point> list1 = new List<Point>();
                                // The region text must contain "]]]" after its first 12
                                // characters; otherwise Substring throws. The remaining pairs
                                // separated by "],[" are turned into "|"-separated "x,y" pairs.
                                _region = _region.Substring(12);
                                _region = _region.Substring(0, _region.IndexOf("]]]"));
                                _region = _region.Replace("],[", "|");
                                foreach (string oneXY in _region.Split('|'))
                                {
                                    // Fragments without a comma are ignored, so stray brackets or
                                    // empty pieces do not become vertices.
                                    if (!oneXY.Contains(","))
                                        continue;
                                    list1.Add(new Point(Convert.ToDouble(oneXY.Split(',')[0]), Convert.ToDouble(oneXY.Split(',')[1])));
                                }

                                double _x = Convert.ToDouble(xy.Split(',')[0]);
                                double _y = Convert.ToDouble(xy.Split(',')[1]);
                                // A hit needs both geometry and station: the region's station list
                                // must contain the account's station wrapped in commas, e.g.
                                // ",A,B," matches station "B" via ",B,".
                                if (IsPolygonContainPoint(new Point(_x, _y), list1) && _site.Contains("," + bizSite + ","))
                                {
                                    // With the setting on, the region's 用户名称 is copied into 养护人
                                    // along with the region name.
                                    if (existBoth == "1")
                                    {
                                        sql = string.Format("update {0} set 区域名称='{1}',养护人='{3}' where ID = '{2}'", bizAccountTable, EscapeSqlText(regionName), EscapeSqlText(bizID), EscapeSqlText(_userNames));
                                        DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                                        existXY = true;
                                        // The first matching region in query order wins; later
                                        // overlapping regions are not tested for this account.
                                        break;
                                    }
                                    else
                                    {
                                        sql = string.Format("update {0} set 区域名称='{1}' where ID = '{2}'", bizAccountTable, EscapeSqlText(regionName), EscapeSqlText(bizID));
                                        DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                                        existXY = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // Any row left unmatched, including rows without a coordinate, is labelled
                        // 未分区 so it no longer has a blank region.
                        if (!existXY)
                        {
                            sql = string.Format("update {0} set 区域名称='{1}' where ID = '{2}'", bizAccountTable, "未分区", EscapeSqlText(bizID));
                            DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                        }
                    }
                }
            }

            // errMsg is overwritten by each database call, so the outcome reflects only the most
            // recent query or update.
            if (string.IsNullOrEmpty(errMsg))
            {
                statusCode = "0000";
                return 1;
            }
            else
            {
                statusCode = "0001";
                return -1;
            }
        }

        /// <summary>
        /// 根据工商户台账ID获取变更记录
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CommeicalChangeInfo> GetCommeicalChangeDataByEventCode(string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // A blank event code returns null with 2001 before any query.
            if (string.IsNullOrWhiteSpace(eventCode))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：事件编号不存在，请检查";
                return null;
            }

            string sql = string.Format(" select * from 工商户置换表具记录表 where 事件编号 = '{0}'", EscapeSqlText(eventCode));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Query errors return null with 1004 and an "EX" prefix; an empty result also returns
            // null but keeps "0000", so callers must null-check and read statusCode to tell the
            // two apart.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }

            List<CommeicalChangeInfo> changeDataList = new List<CommeicalChangeInfo>();
            foreach (DataRow row in dt.Rows)
            {
                // Each column is read through DBTool.ToString and mapped one-to-one onto the
                // CommeicalChangeInfo properties.
                CommeicalChangeInfo changeData = new CommeicalChangeInfo
                {
                    ID = DBTool.ToString(row["ID"]),
                    EventCode = DBTool.ToString(row["事件编号"]),
                    Code = DBTool.ToString(row["编号"]),
                    SteelGrade = DBTool.ToString(row["表钢号"]),
                    Type = DBTool.ToString(row["类型"]),
                    ModelType = DBTool.ToString(row["型号"]),
                    InitialValue = DBTool.ToString(row["表底数"]),
                    MeasurementIsNormal = DBTool.ToString(row["表具计量是否正常"]),
                    IsInfuseOil = DBTool.ToString(row["是否注油"]),
                    Remark = DBTool.ToString(row["备注"])
                };

                changeDataList.Add(changeData);
            }

            return changeDataList;
        }

        /// <summary>
        /// 根据ID删除记录
        /// </summary>
        /// <param name="recordId"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int DeleteCommeicalChangeDataByID(string recordId, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // -1 is kept only when validation fails or the delete throws; otherwise the
            // affected-row count is returned.
            int value = -1;

            if (string.IsNullOrWhiteSpace(recordId))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：记录ID不能为空";
                return value;
            }

            // A non-numeric recordId becomes NULL, so the delete matches nothing and ends in the
            // 0-row branch below.
            string sql = string.Format("delete from 工商户置换表具记录表 where ID = {0}", ToSqlNumber(recordId));
            try
            {
                value = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            }
            catch (Exception ex)
            {
                // An exception leaves value at -1 and appends its message to any database message.
                statusCode = "1001";
                errMsg = errMsg + ex.Message;
            }

            // Zero affected rows means no record had that ID, reported as 1001 with the returned
            // 0.
            if (value == 0)
            {
                statusCode = "1001";
                errMsg = errMsg + "不存在对应ID的记录";
            }
            return value;
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        /// <param name="data"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateCommeicalChangeData(CommeicalChangeInfo data, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int value = -1;

            // The ID is required because it is the only key for the update.
            if (string.IsNullOrWhiteSpace(data.ID))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：记录ID不能为空";
                return value;
            }
            // Only the descriptive columns are rewritten; 事件编号 and 编号 keep their stored values. A
            // null property escapes to null, which string.Format renders as empty, so it is saved
            // as ''.
            string sql = string.Format(@"update 工商户置换表具记录表 set 表钢号='{0}', 类型='{1}', 型号='{2}', 
                    表底数='{3}', 表具计量是否正常='{4}', 是否注油='{5}', 备注='{6}'  where ID = {7}",
                EscapeSqlText(data.SteelGrade), EscapeSqlText(data.Type), EscapeSqlText(data.ModelType),
                    EscapeSqlText(data.InitialValue), EscapeSqlText(data.MeasurementIsNormal), EscapeSqlText(data.IsInfuseOil), EscapeSqlText(data.Remark), ToSqlNumber(data.ID));

            try
            {
                value = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            }
            catch (Exception ex)
            {
                statusCode = "1001";
                errMsg = errMsg + ex.Message;
            }
            // Zero affected rows again means the ID did not exist; the caller gets 0 and 1001.
            if (value == 0)
            {
                statusCode = "1001";
                errMsg = errMsg + "不存在对应ID的记录";
            }
            return value;
        }

        /// <summary>
        /// 新增记录
        /// </summary>
        /// <param name="data"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int AddCommeicalChangeData(CommeicalChangeInfo data, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int value = -1;
            // Only the event code is required; every other field may be blank and is stored as ''.
            if (string.IsNullOrWhiteSpace(data.EventCode))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：事件编号不能为空";
                return value;
            }

            // ID is not part of the insert column list; every value is quoted as text after
            // single-quote escaping.
            string sql = string.Format(@"insert into 工商户置换表具记录表 (事件编号,编号,表钢号,类型,型号,表底数,表具计量是否正常,是否注油,备注)
                values ('{0}', '{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}')",
                EscapeSqlText(data.EventCode), EscapeSqlText(data.Code), EscapeSqlText(data.SteelGrade), EscapeSqlText(data.Type), EscapeSqlText(data.ModelType), EscapeSqlText(data.InitialValue),
                EscapeSqlText(data.MeasurementIsNormal), EscapeSqlText(data.IsInfuseOil), EscapeSqlText(data.Remark));

            try
            {
                value = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            }
            catch (Exception ex)
            {
                statusCode = "1001";
                errMsg = errMsg + ex.Message;
            }

            // A successful insert affects one row, so this branch fires only when the insert
            // affected nothing.
            if (value == 0)
            {
                statusCode = "1001";
                errMsg = errMsg + "不存在对应ID的记录";
            }
            return value;
        }

        /// <summary>
        /// 获取工商户抄表统计报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="region"></param>
        /// <param name="cycle"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CommeicalStatisticalReport> GetCommeicalStatisticalReport(string dateFrom, string dateTo, string region,
            string cycle, out string statusCode, out string errMsg)
        {

            statusCode = "0000";
            errMsg = "";

            List<CommeicalStatisticalReport> statisticalReport = new List<CommeicalStatisticalReport>();

            //查询本月抄表记录
            string sql = @"select D1.*, D2.上月表底数, D3.上上月表底数, D4.上上上月表底数, D5.上上上上月表底数, D6.上上上上上月表底数 from 
                          (select T1.ID, 用户名称, 位置, 表钢号, 养护周期 as 抄表周期, 完成时间 as 抄表时间, 任务养护人 as 抄表人, T3.表底数 as 当期表底数, T3.备注 from 工商户抄表信息表 T1
                          join (select a.* from ( select t.*, row_number() over (partition by 计划ID order by 完成时间 desc) rn from 
                          (select 反馈ID,计划ID,任务养护人,完成时间 from 工商户抄表任务表 where 审核状态='已完成' ";

            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The current window applies only when both dates are given and is inclusive at
                // both ends.
                sql = sql + " and 完成时间 >= '" + EscapeSqlText(dateFrom) + "' and  完成时间 <= '" + EscapeSqlText(dateTo) + "'";
            }

            // Each latest task links back to its plan through 计划ID and to its reading through
            // 反馈ID.
            sql = sql + @" )t)a where a.rn = 1) T2 on T1.ID = T2.计划ID join ( select ID,表底数,备注 from 工商户抄表记录表 ) T3 on T3.ID = T2.反馈ID ";

            if (!string.IsNullOrWhiteSpace(region))
            {
                // The same region filter is repeated in every subquery so all six columns cover
                // the same set of plans.
                sql = sql + " where T1.区域名称 = '" + EscapeSqlText(region) + "'";
            }

            // The D2 to D6 subqueries repeat the same latest-task pattern and differ only in their
            // date window and output column name.
            sql = sql + @") D1 left join (select T1.ID ,T3.表底数 as 上月表底数 from 工商户抄表信息表 T1 join 
                          (select a.* from ( select t.*, row_number() over (partition by 计划ID order by 完成时间 desc) rn from
                          (select 反馈ID, 计划ID, 完成时间 from 工商户抄表任务表 where 审核状态='已完成'";

            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dateF = new DateTime();
                DateTime dateT = new DateTime();
                DateTime.TryParse(dateFrom, out dateF);
                DateTime.TryParse(dateFrom, out dateT);
                // Only dateFrom sets the earlier windows: D2 runs from one month before dateFrom
                // up to one millisecond before dateFrom, so dateFrom on the first of a month
                // covers the whole previous month.
                dateF = dateF.AddMonths(-1);
                dateT = dateT.AddMilliseconds(-1);
                sql = sql + " and 完成时间 >= '" + dateF.ToString() + "' and  完成时间 <= '" + dateT.ToString() + "'";
            }

            sql = sql + @" )t)a where a.rn = 1) T2 on T1.ID = T2.计划ID join ( select ID,表底数 from 工商户抄表记录表 ) T3 on T3.ID = T2.反馈ID ";

            if (!string.IsNullOrWhiteSpace(region))
            {
                sql = sql + " where T1.区域名称 = '" + EscapeSqlText(region) + "'";
            }

            sql = sql + @" ) D2 on D1.ID = D2.ID left join (select T1.ID ,T3.表底数 as 上上月表底数 from 工商户抄表信息表 T1 join 
                     (select a.* from ( select t.*, row_number() over (partition by 计划ID order by 完成时间 desc) rn from
                     (select 反馈ID,计划ID, 完成时间 from 工商户抄表任务表 where 审核状态='已完成'";

            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dateF = new DateTime();
                DateTime dateT = new DateTime();
                DateTime.TryParse(dateFrom, out dateF);
                DateTime.TryParse(dateFrom, out dateT);
                dateF = dateF.AddMonths(-2);
                // The window is shifted back one more month: D3 covers from two months before
                // dateFrom to one millisecond before one month before it.
                dateT = dateT.AddMonths(-1).AddMilliseconds(-1);
                sql = sql + " and 完成时间 >= '" + dateF.ToString() + "' and  完成时间 <= '" + dateT.ToString() + "'";
            }

            sql = sql + @" )t)a where a.rn = 1) T2 on T1.ID = T2.计划ID join ( select ID, 表底数 from 工商户抄表记录表 ) T3 on T3.ID = T2.反馈ID ";

            if (!string.IsNullOrWhiteSpace(region))
            {
                sql = sql + " where T1.区域名称 = '" + EscapeSqlText(region) + "'";
            }


            sql = sql + @" ) D3 on D1.ID = D3.ID left join (select T1.ID, T3.表底数 as 上上上月表底数 from 工商户抄表信息表 T1 join 
                     (select a.* from ( select t.*, row_number() over (partition by 计划ID order by 完成时间 desc) rn from 
                     (select 反馈ID, 计划ID, 完成时间 from 工商户抄表任务表 where 审核状态='已完成' ";

            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dateF = new DateTime();
                DateTime dateT = new DateTime();
                DateTime.TryParse(dateFrom, out dateF);
                DateTime.TryParse(dateFrom, out dateT);
                // D4 covers from three months before dateFrom to just under two months before it.
                dateF = dateF.AddMonths(-3);
                dateT = dateT.AddMonths(-2).AddMilliseconds(-1);
                sql = sql + " and 完成时间 >= '" + dateF.ToString() + "' and  完成时间 <= '" + dateT.ToString() + "'";
            }

            sql = sql + @")t)a where a.rn = 1) T2 on T1.ID = T2.计划ID join ( select ID, 表底数 from 工商户抄表记录表 ) T3 on T3.ID = T2.反馈ID ";

            if (!string.IsNullOrWhiteSpace(region))
            {
                sql = sql + " where T1.区域名称 = '" + EscapeSqlText(region) + "'";
            }

            sql = sql + @") D4 on D1.ID = D4.ID left join (select T1.ID, T3.表底数 as 上上上上月表底数 from 工商户抄表信息表 T1 join 
                  (select a.* from ( select t.*, row_number() over (partition by 计划ID order by 完成时间 desc) rn from 
                  (select 反馈ID, 计划ID, 完成时间 from 工商户抄表任务表 where 审核状态='已完成' ";

            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dateF = new DateTime();
                DateTime dateT = new DateTime();
                DateTime.TryParse(dateFrom, out dateF);
                DateTime.TryParse(dateFrom, out dateT);
                // D5 covers from four months before dateFrom to just under three months before it.
                dateF = dateF.AddMonths(-4);
                dateT = dateT.AddMonths(-3).AddMilliseconds(-1);
                sql = sql + " and 完成时间 >= '" + dateF.ToString() + "' and  完成时间 <= '" + dateT.ToString() + "'";
            }

            sql = sql + @")t)a where a.rn = 1)T2 on T1.ID = T2.计划ID join
                   ( select ID, 表底数 from 工商户抄表记录表 ) T3 on T3.ID = T2.反馈ID ";

            if (!string.IsNullOrWhiteSpace(region))
            {
                sql = sql + " where T1.区域名称 = '" + EscapeSqlText(region) + "'";
            }

            sql = sql + @") D5 on D1.ID = D5.ID left join (select T1.ID, T3.表底数 as 上上上上上月表底数 from 工商户抄表信息表 T1 join 
                  (select a.* from ( select t.*, row_number() over (partition by 计划ID order by 完成时间 desc) rn from 
                  (select 反馈ID, 计划ID, 完成时间 from 工商户抄表任务表 where 审核状态='已完成' ";

            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dateF = new DateTime();
                DateTime dateT = new DateTime();
                DateTime.TryParse(dateFrom, out dateF);
                DateTime.TryParse(dateFrom, out dateT);
                // D6 covers from five months before dateFrom to just under four months before it.
                dateF = dateF.AddMonths(-5);
                dateT = dateT.AddMonths(-4).AddMilliseconds(-1);
                sql = sql + " and 完成时间 >= '" + dateF.ToString() + "' and  完成时间 <= '" + dateT.ToString() + "'";
            }

            sql = sql + @")t)a where a.rn = 1)T2 on T1.ID = T2.计划ID join
                   ( select ID, 表底数 from 工商户抄表记录表 ) T3 on T3.ID = T2.反馈ID ";

            if (!string.IsNullOrWhiteSpace(region))
            {
                sql = sql + " where T1.区域名称 = '" + EscapeSqlText(region) + "'";
            }

            sql = sql + @") D6 on D1.ID = D6.ID";

            DataTable resultDT = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // Query failure returns null without changing statusCode from "0000".
            if (resultDT == null || errMsg != "")
                return null;

            foreach (DataRow row in resultDT.Rows)       //计算上月气量、当月气量、波动幅度
            {
                CommeicalStatisticalReport Report = new CommeicalStatisticalReport
                {
                    ID = row["ID"].ToString(),
                    UserNames = row["用户名称"].ToString(),
                    Position = row["位置"].ToString(),
                    SteelGrade = row["表钢号"].ToString(),
                    Cycle = row["抄表周期"].ToString(),
                    MeterReader = row["抄表人"].ToString(),
                    MeterTime = row["抄表时间"].ToString()
                };

                // The oldest base uses four-periods-back, then five-periods-back, then 0. Each
                // newer period falls back to the one before it, so a gap produces zero consumption
                // instead of a jump. Example: readings 100 (five back), none (four back), 130,
                // 160, 200 give bases 100, 130, 160, 200.
                double beginningMonth = row["上上上上月表底数"].ToString() == "" ? Convert.ToDouble(row["上上上上上月表底数"].ToString() == "" ? "0.0" :
                    row["上上上上上月表底数"]) : Convert.ToDouble(row["上上上上月表底数"]);
                double beforeMonth = row["上上上月表底数"].ToString() == "" ? beginningMonth : Convert.ToDouble(row["上上上月表底数"]);
                double afterMonth = row["上上月表底数"].ToString() == "" ? beforeMonth : Convert.ToDouble(row["上上月表底数"]);
                double lastMonth = row["上月表底数"].ToString() == "" ? afterMonth : Convert.ToDouble(row["上月表底数"]);

                Report.CurrentDigit = row["当期表底数"].ToString();
                // The prior-period digit shown is the filled-in value, so it can come from an
                // older period when last period's reading is missing.
                Report.PriorPeriodDigit = lastMonth.ToString();

                // Consumption per period is the difference of consecutive bases; in the example
                // fForth = 30, fThree = 30 and fSecond = 40.
                double fForth = beforeMonth - beginningMonth;
                double fThree = afterMonth - beforeMonth;
                double fSecond = lastMonth - afterMonth;

                // Current consumption is the current digit minus the filled-in last base, with an
                // empty current digit taken as 0; in the example a reading of 250 gives 50.
                Report.CurrentCapacity = (Convert.ToDouble(Report.CurrentDigit == "" ? "0.0" : Report.CurrentDigit) - lastMonth).ToString();
                Report.PriorPeriodCapacity = fSecond.ToString();

                // Fluctuation is the percentage change of current over prior-period consumption,
                // rounded to two places; in the example (50 - 40) * 100 / 40 gives "25%", and a
                // prior consumption of 0 reports "0%" instead of dividing by zero.
                string fluctuationRangeFir = fSecond == 0 ? "0%" : Math.Round((Convert.ToDouble(Report.CurrentCapacity) - fSecond) * 100 / fSecond,
                    2, MidpointRounding.AwayFromZero).ToString() + "%";
                string fluctuationRangeSec = fThree == 0 ? "0%" : Math.Round((fSecond - fThree) * 100 / fThree,
                    2, MidpointRounding.AwayFromZero).ToString() + "%";
                string fluctuationRangeThir = fForth == 0 ? "0%" : Math.Round((fThree - fForth) * 100 / fForth,
                    2, MidpointRounding.AwayFromZero).ToString() + "%";

                // Only the current-versus-prior fluctuation is exposed on the report row.
                Report.FluctuationRange = fluctuationRangeFir;
                Report.Note = row["备注"].ToString();

                statisticalReport.Add(Report);
            }

            return statisticalReport;
        }

        /// <summary>
        /// 获取区域名称列表
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetRegionList(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Empty names are excluded in SQL; the list holds each distinct region of the
            // reading-info table once, in database order.
            string sql = @"select distinct 区域名称 from 工商户抄表信息表 where 区域名称 != ''";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // Errors return null with 1004 and an "EX" prefixed message.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + ":" + errMsg;
                return null;
            }

            List<string> RegionList = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                RegionList.Add(row["区域名称"].ToString());
            }

            return RegionList;
        }

        /// <summary>
        /// 下载工商户抄表报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="region"></param>
        /// <param name="cycle"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string ExportCommeicalStatisticalReport(string dateFrom, string dateTo, string region, string cycle,
            out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            EquipmentMaintenance oper = new EquipmentMaintenance();
            // The report method's status and message are overwritten later by the export call.
            List<CommeicalStatisticalReport> usepowerTable = oper.GetCommeicalStatisticalReport(dateFrom, dateTo, region, cycle,
                out statusCode, out errMsg);

            // Column names here are the sheet headers, and their order is the column order in the
            // exported file.
            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("用户名称");
            dt.Columns.Add("位置");
            dt.Columns.Add("表钢号");
            dt.Columns.Add("抄表周期");
            dt.Columns.Add("抄表人");
            dt.Columns.Add("抄表时间");
            dt.Columns.Add("上期表底数");
            dt.Columns.Add("上期气量");
            dt.Columns.Add("当期表底数");
            dt.Columns.Add("当期气量");
            dt.Columns.Add("波动幅度");
            dt.Columns.Add("备注");

            for (int i = 0; i < usepowerTable.Count; i++)
            {
                DataRow dr = dt.NewRow();

                // 序号 is a 1-based running number in report order, not the database ID.
                dr["序号"] = (i + 1).ToString();
                dr["用户名称"] = usepowerTable[i].UserNames;
                dr["位置"] = usepowerTable[i].Position;
                dr["表钢号"] = usepowerTable[i].SteelGrade;
                dr["抄表周期"] = usepowerTable[i].Cycle;
                dr["抄表人"] = usepowerTable[i].MeterReader;
                dr["抄表时间"] = usepowerTable[i].MeterTime;
                dr["上期表底数"] = usepowerTable[i].PriorPeriodDigit;
                dr["上期气量"] = usepowerTable[i].PriorPeriodCapacity;
                dr["当期表底数"] = usepowerTable[i].CurrentDigit;
                dr["当期气量"] = usepowerTable[i].CurrentCapacity;
                dr["波动幅度"] = usepowerTable[i].FluctuationRange;
                dr["备注"] = usepowerTable[i].Note;

                dt.Rows.Add(dr);
            }

            // The exporter's return string is handed straight back, and its status and message
            // replace those of the report step.
            return ExportOper.Export2Excel(dt, "工商户抄表报表", out statusCode, out errMsg, null);
        }

        /// <summary>
        /// 获取工商户抄表报表详细信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CommeicalRecord> CommeicalStatisticalReportDetailInfo(string id, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<CommeicalRecord> statisticalReport = new List<CommeicalRecord>();

            // All readings linked to any task of the plan are returned, not just the latest, and
            // task 审核状态 is not checked; a non-numeric id becomes NULL and yields no rows.
            string sql = string.Format(@"select * from 工商户抄表记录表 where ID in (select 反馈ID from 工商户抄表任务表 where 计划ID = {0})", ToSqlNumber(id));
            DataTable resultDT = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // Unlike the other methods, a query failure is thrown rather than returned through
            // statusCode.
            if (resultDT == null || errMsg != "")
                throw new Exception(errMsg);

            foreach (DataRow row in resultDT.Rows)
            {
                // Each database column is copied as text into the CommeicalRecord property of
                // matching meaning.
                CommeicalRecord Record = new CommeicalRecord
                {
                    ID = row["ID"].ToString(),
                    GISCoverage = row["GIS图层"].ToString(),
                    GISNo = row["GIS编号"].ToString(),
                    LastDigit = row["上期表底数"].ToString(),
                    MeterTime = row["抄表时间"].ToString(),
                    MeterReader = row["抄表人"].ToString(),
                    Digit = row["表底数"].ToString(),
                    Picture = row["现场照片"].ToString(),
                    Note = row["备注"].ToString(),
                    WhetherNormal = row["结果是否正常"].ToString()
                };

                statisticalReport.Add(Record);
            }

            return statisticalReport;
        }

        /// <summary>
        /// 修改表底数
        /// </summary>
        /// <param name="id"></param>
        /// <param name="digit"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int EditDigitInfo(string id, string digit, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int value = -1;
            if (string.IsNullOrWhiteSpace(id))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：ID不能为空";
                return value;
            }

            // Only the reading of the plan's latest task by 完成时间 is changed, whatever its 审核状态.
            // The digit is stored as quoted text, and the subquery yields at most one 反馈ID because
            // it is limited to a single 计划ID.
            string sql = string.Format(@"update 工商户抄表记录表 set 表底数 = '{0}' where ID = 
               (select a.反馈ID from ( select t.*, row_number() over (partition by 计划ID order by 完成时间 desc) rn from 
                          (select 反馈ID,计划ID,任务养护人,完成时间 from 工商户抄表任务表 where 计划ID = {1}
                           )t)a where a.rn = 1)", EscapeSqlText(digit), ToSqlNumber(id));

            try
            {
                value = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            }
            catch (Exception ex)
            {
                statusCode = "1001";
                errMsg = errMsg + ex.Message;
            }

            // A plan with no tasks, or a non-numeric id turned into NULL, updates nothing and is
            // reported as 1001 with the returned 0.
            if (value == 0)
            {
                statusCode = "1001";
                errMsg = errMsg + "不存在对应ID的记录";
            }
            return value;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Single quotes are doubled so the value stays inside its SQL string literal, e.g. a'b
            // becomes a''b; null passes through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将数字ID转换为SQL文本，非数字时返回NULL
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            long number;
            // long.TryParse accepts surrounding whitespace and a sign, so " 42 " yields "42",
            // while "4x", null or an out-of-range number yields the literal NULL, which matches no
            // row in an equality test.
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }
    }
}
