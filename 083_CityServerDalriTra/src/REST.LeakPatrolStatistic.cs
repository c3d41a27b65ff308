/*
 * Answers the service's leak-monitoring, patrol and repair statistics requests. Most members build
 * their result from literal values in code; they either read none of their arguments or only parse
 * them back into the object they return. GetLeakStatisticByRegion queries the SCADA hourly cache
 * twice: first for each zone's net metered supply, then for its greening-project usage. It joins
 * the two by zone name to derive a loss rate. GetPatrolEventsType and GetPatrolEvents both start
 * from the 客服事件 flow configuration to find the work-order tables, test each table for its category
 * columns, and then read those tables on the patrol connection.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Data;
using Newtonsoft.Json;
using CityServer.DalriTra.supportClasses;
using CityServer.DalriTra.util;


namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        #region 漏损监控部分
        //获取漏损监控报警列表（返回全部报警信息，只是标记是否已读）
        public List<LeakAlarmInfo> GetLeakAlarm(string time)
        {
            // Two alarms are added only when time is null or empty; any other value gives an empty
            // list. Each alarm's setting id equals its own id.
            List<LeakAlarmInfo> result = new List<LeakAlarmInfo>();

            if (string.IsNullOrEmpty(time))
            {
                result.Add(new LeakAlarmInfo
                {
                    id = 1,
                    comment = "中生大道压力骤然超过50%",
                    time = "2016-06-01 08:00:00",
                    beenRead = false,
                    value = 0,
                    setting = new LeakAlarmSetting
                    {
                        id = 1,
                        sensorID = 1,
                        sensorName = "压力",
                        stationID = 1,
                        stationName = "中生大道",
                        compareType = "骤然超过",
                        compareValue = 50,
                        startTime = "00:00",
                        endTime = "23:59"
                    }
                });
                result.Add(new LeakAlarmInfo
                {
                    id = 2,
                    comment = "中心大道1号瞬时流速大于150m³/h",
                    time = "2016-06-01 08:30:00",
                    beenRead = false,
                    value = 0,
                    setting = new LeakAlarmSetting
                    {
                        id = 2,
                        sensorID = 8,
                        sensorName = "瞬时流量",
                        stationID = 3,
                        stationName = "中心大道1号",
                        compareType = "大于",
                        compareValue = 150,
                        startTime = "00:00",
                        endTime = "08:00"
                    }
                });
            }

            return result;
        }

        //将指定漏损监控报警置为已读
        public bool SetLeakAlarmBeenRead(string id)
        {
            // Returns true for any id, including null, without reading or changing anything.
            return true;
        }

        //获取指定站点漏损监控报警设置
        public List<LeakAlarmSetting> GetLeakAlarmSettings(string stationID)
        {
            // Both settings get the same station id from int.Parse, which throws on a null, empty
            // or non-numeric stationID before the list is built. stationName is left empty.
            return new List<LeakAlarmSetting>
            {
                new LeakAlarmSetting
                {
                    id = 1,
                    sensorID = 10,
                    sensorName = "压力",
                    stationID = int.Parse(stationID),
                    stationName = "",
                    compareType = "骤然超过",
                    compareValue = 50,
                    startTime = "00:00",
                    endTime = "23:59"
                },
                  new LeakAlarmSetting
                {
                    id = 2,
                    sensorID = 11,
                    sensorName = "瞬时流量",
                    stationID = int.Parse(stationID),
                    stationName = "",
                    compareType = "大于",
                    compareValue = 150,
                    startTime = "00:00",
                    endTime = "08:00"
                }
            };
        }

        //新增指定站点漏损监控报警设置
        public LeakAlarmSetting AddLeakAlarmSetting(string sensorID, string sensorName,
            string stationID, string stationName, string compareType, string compareValue,
            string startTime, string endTime)
        {
            // Echoes the arguments back as a setting whose id is always 1, and nothing is stored.
            // int.Parse and double.Parse throw on a bad sensorID, stationID or compareValue, and
            // double.Parse reads compareValue in the current culture's number format.
            return new LeakAlarmSetting
            {
                id = 1,
                sensorID = int.Parse(sensorID),
                sensorName = sensorName,
                stationID = int.Parse(stationID),
                stationName = stationName,
                compareType = compareType,
                compareValue = double.Parse(compareValue),
                startTime = startTime,
                endTime = endTime
            };
        }

        //删除指定漏损监控报警设置
        public bool DeleteLeakAlarmSetting(string id)
        {
            // Reports success for any id without deleting anything.
            return true;
        }

        //按分区统计管网区域供水/用水数据
        public List<RegionLeakStatisticData> GetLeakStatisticByRegion(string startTime, string endTime)
        {
            List<RegionLeakStatisticData> result = new List<RegionLeakStatisticData>();

            try
            {
                string err = "";
                // Null times become empty strings and each single quote is doubled, so the values
                // stay inside the quoted '{0}' and '{1}' SQL literals.
                string safeStart = (startTime ?? "").Replace("'", "''");
                string safeEnd = (endTime ?? "").Replace("'", "''");
                // For each zone and each cumulative flow sensor (flow meter or factory water), the
                // reading span MAX(PV)-MIN(PV) over the window counts as positive for an inlet
                // (入口) and negative otherwise. The spans are then summed per zone. For example, an
                // inlet going from 1000 to 1600 and an outlet going from 200 to 350 give 600 - 150
                // = 450.
                DataTable dt = Lawer.DataBaseHelper.ExecuteDataTable(string.Format(
                    @"select x.分区名称,SUM(x.YSL) YSL  from (select a.分区名称,b.sensorID,b.计量方位,case when b.计量方位='入口' 
                    then MAX(c.PV)-MIN(c.PV) else -(MAX(c.PV)-MIN(c.PV)) end YSL from 分区表 a,分区传感器对应表 b,HourCacheData c where 
                    a.分区编码=b.分区编码 and b.sensorID=c.SensorID and b.FlowType='累计' and (b.sensorType='流量计' or b.sensorType='出厂水') and 
                    c.PT>='{0}' and c.PT<='{1}' group by a.分区名称,b.sensorID,b.计量方位) x group by x.分区名称",
                    safeStart, safeEnd), Lawer.ConnectionStringManager.SCADAConnectionString, out err);

                // Any error text from the helper becomes an exception, which the catch below
                // rethrows, so the caller gets no partial list.
                if (!string.IsNullOrEmpty(err))
                {
                    throw new Exception(err);
                }

                // One entry is made per zone found by this first query. A zone that has only
                // greening meters never appears, because the second query only fills in existing
                // entries.
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        RegionLeakStatisticData data = new RegionLeakStatisticData
                        {
                            region = Lawer.DBTool.ToString(dt.Rows[i]["分区名称"]),
                            supply = Math.Round(Lawer.DBTool.ToDouble(dt.Rows[i]["YSL"]), 2)
                        };

                        result.Add(data);
                    }
                }

                // Usage per zone is the reading span of each meter linked to the zone's greening
                // projects, summed without any sign, so all usage counts as positive.
                DataTable dt2 = Lawer.DataBaseHelper.ExecuteDataTable(string.Format(
                    @"select x.分区名称,SUM(x.YSL) YSL from (select a.分区名称,c.sensorid,
                    MAX(d.PV)-MIN(d.PV) YSL from 分区表 a,绿化项目表 b,绿化项目与大表关系表 c,HourCacheData d 
                    where a.分区编码=b.分区编码 and b.编号=c.编号 and c.sensorid=d.SensorID and d.PT>='{0}' and d.PT<='{1}' 
                    group by a.分区名称,c.sensorid) x group by x.分区名称",
                    safeStart, safeEnd), Lawer.ConnectionStringManager.SCADAConnectionString, out err);

                // err is reused from the first query and reassigned by this call, so only this
                // query's error is tested here.
                if (!string.IsNullOrEmpty(err))
                {
                    throw new Exception(err);
                }

                if (dt2 != null && dt2.Rows.Count > 0)
                {
                    for (int i = 0; i < dt2.Rows.Count; i++)
                    {
                        // Matches by exact zone name. A zone with no usage row keeps the usage and
                        // rate it was created with.
                        foreach (RegionLeakStatisticData data in result)
                        {
                            if (data.region == Lawer.DBTool.ToString(dt2.Rows[i]["分区名称"]))
                            {
                                data.usage = Math.Round(Lawer.DBTool.ToDouble(dt2.Rows[i]["YSL"]), 2);
                                // The rate is the unaccounted share of supply as a percentage:
                                // with supply 450 and usage 90 it is (450 - 90) / 450 * 100 = 80.
                                // It is forced to 0 when supply is 0, which avoids dividing by
                                // zero, and when usage reaches supply, so it never goes negative.
                                if (data.supply == 0 || data.usage >= data.supply)
                                {
                                    data.rate = 0;
                                }
                                else
                                {
                                    data.rate = Math.Round((data.supply - data.usage) / data.supply * 100, 2);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }
        #endregion

        #region 巡检统计部分
        //按人员统计巡检里程数据
        public List<PatrolMilesData> GetPatrolMilesStatisticByMan(string startTime, string endTime)
        {
            // Four patrollers whose lengths and rates are written as literals; startTime and
            // endTime are not read.
            return new List<PatrolMilesData>
            {
                new PatrolMilesData
                {
                    name="巡检员甲",
                    pipeLength=123.45,
                    patrolLength=100.9,
                    rate=81.73
                },
                new PatrolMilesData
                {
                    name="巡检员乙",
                    pipeLength=89.34,
                    patrolLength=80.1,
                    rate=89.66
                },
                new PatrolMilesData
                {
                    name="巡检员丙",
                    pipeLength=100.01,
                    patrolLength=89.7,
                    rate=89.69
                },
                new PatrolMilesData
                {
                    name="巡检员丁",
                    pipeLength=66.76,
                    patrolLength=60.01,
                    rate=82.42
                }
            };
        }

        //按人员获取巡检范围和巡检设施
        public List<PatrolAreaData> GetPatrolAreasAndEquips(string startTime, string endTime)
        {
            // Every entry has a null geometry, layer 1 and the same object ids 1, 2 and 3, so
            // callers must cope with a missing geometry.
            return new List<PatrolAreaData>
            {
                new PatrolAreaData
                {
                    name="巡检员甲",
                    geometry=null,
                    layerId=1,
                    oids=new List<int>{1,2,3}
                },
                new PatrolAreaData
                {
                    name="巡检员乙",
                    geometry=null,
                    layerId=1,
                    oids=new List<int>{1,2,3}
                },
                new PatrolAreaData
                {
                    name="巡检员丙",
                    geometry=null,
                    layerId=1,
                    oids=new List<int>{1,2,3}
                },
                new PatrolAreaData
                {
                    name="巡检员丁",
                    geometry=null,
                    layerId=1,
                    oids=new List<int>{1,2,3}
                }
            };
        }
        #endregion

        #region 巡检处理事件类型统计
        public List<RegionEventStatisticData> GetPatrolEventStatisticByRegion(string startTime, string endTime, string eventType)
        {
            // Six zones with literal event counts; the time range and eventType are not read.
            return new List<RegionEventStatisticData>
            {
                new RegionEventStatisticData
                {
                    region="东北部综合片区",
                    eventCount=2
                },
              new RegionEventStatisticData
                {
                    region="北部综合片区",
                    eventCount=3
                },
              new RegionEventStatisticData
                {
                    region="生态核心片区",
                    eventCount=2
                },
              new RegionEventStatisticData
                {
                    region="中部综合片区",
                    eventCount=4
                },
              new RegionEventStatisticData
                {
                    region="西南部综合片区",
                    eventCount=7
                },
              new RegionEventStatisticData
                {
                    region="南部综合片区",
                    eventCount=5
                }
            };
        }

        //获取事件类别列表
        public List<StatisEventType> GetPatrolEventsType()
        {
            // Builds one entry per flow name, each holding the distinct non-empty 具体类别 and 具体事项
            // values found across all of that flow's tables.
            List<StatisEventType> result = new List<StatisEventType>();
            try
            {
                string err = "";
                // Returns distinct table and flow pairs for flows configured under the 客服事件 event.
                // A flow can appear with several tables, which is why results are merged by flow
                // name below.
                DataTable dt1 = Lawer.DataBaseHelper.ExecuteDataTable(@"select distinct b.表名,a.流程名称 from 工单事件流程配置表 a,工单流程节点配置表 b 
                            where a.事件名称='客服事件' and a.流程名称=b.流程名称", Lawer.ConnectionStringManager.PatrolConnectionString, out err);
                // A null table or a table with no rows gives an empty list.
                if (dt1 == null || dt1.Rows.Count == 0)
                {
                    return result;
                }

                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    string sql = "select distinct ";

                    string tableName = dt1.Rows[i]["表名"].ToStringSafe();

                    // A missing column is replaced by an empty-string literal under the same
                    // alias. Every row of dt2 therefore has both columns, and the lookups below
                    // never fail on a missing name.
                    if (Lawer.DataBaseHelper.ExistColumn(tableName, "具体类别", out err))
                    {
                        sql += "具体类别";
                    }
                    else
                    {
                        sql += "'' as 具体类别";
                    }

                    if (Lawer.DataBaseHelper.ExistColumn(tableName, "具体事项", out err))
                    {
                        sql += ",具体事项";
                    }
                    else
                    {
                        sql += ",'' as 具体事项";
                    }

                    // with(nolock) reads without taking shared locks, so rows from transactions
                    // that are not yet committed may be seen.
                    sql += " from " + tableName + " with(nolock)";

                    DataTable dt2 = Lawer.DataBaseHelper.ExecuteDataTable(sql, Lawer.ConnectionStringManager.PatrolConnectionString, out err);
                    // A table whose query returns null is skipped without adding anything for it.
                    if (dt2 != null)
                    {
                        bool added = false;
                        // If an earlier table already created the entry for this flow, the new
                        // values are merged into it. Contains keeps each list free of duplicates,
                        // and empty values are skipped. For example, flow A with tables T1
                        // (categories x, y) and T2 (y, z) ends up as one entry with x, y and z.
                        foreach (StatisEventType tt in result)
                        {
                            if (tt.eventType == dt1.Rows[i]["流程名称"].ToStringSafe())
                            {
                                added = true;

                                foreach (DataRow dr in dt2.Rows)
                                {
                                    if (!string.IsNullOrEmpty(dr["具体类别"].ToStringSafe()) && (!tt.specificType.Contains(dr["具体类别"].ToStringSafe())))
                                    {
                                        tt.specificType.Add(dr["具体类别"].ToStringSafe());
                                    }
                                    if (!string.IsNullOrEmpty(dr["具体事项"].ToStringSafe()) && (!tt.specificMatter.Contains(dr["具体事项"].ToStringSafe())))
                                    {
                                        tt.specificMatter.Add(dr["具体事项"].ToStringSafe());
                                    }
                                }
                            }
                        }

                        // This is the first table seen for this flow, so a new entry is built with
                        // the same filtering.
                        if (!added)
                        {
                            StatisEventType st = new StatisEventType
                            {
                                eventType = dt1.Rows[i]["流程名称"].ToStringSafe(),
                            };

                            foreach (DataRow dr in dt2.Rows)
                            {
                                if (!string.IsNullOrEmpty(dr["具体类别"].ToStringSafe()) && (!st.specificType.Contains(dr["具体类别"].ToStringSafe())))
                                {
                                    st.specificType.Add(dr["具体类别"].ToStringSafe());
                                }
                                if (!string.IsNullOrEmpty(dr["具体事项"].ToStringSafe()) && (!st.specificMatter.Contains(dr["具体事项"].ToStringSafe())))
                                {
                                    st.specificMatter.Add(dr["具体事项"].ToStringSafe());
                                }
                            }

                            result.Add(st);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        //获取案件列表
        public List<PatrolEventData> GetPatrolEvents(string startTime, string endTime, string eventType, string specificType, string specificMatter)
        {
            // Returns events reported in the time range that have coordinates, one row per event,
            // optionally filtered by flow, 具体类别 and 具体事项.
            List<PatrolEventData> result = new List<PatrolEventData>();
            try
            {
                string err = "";
                // Unlike GetPatrolEventsType, only the table names are needed, since the flow name
                // comes from the status table later.
                DataTable dt1 = Lawer.DataBaseHelper.ExecuteDataTable(@"select distinct b.表名 from 工单事件流程配置表 a,工单流程节点配置表 b 
                            where a.事件名称='客服事件' and a.流程名称=b.流程名称", Lawer.ConnectionStringManager.PatrolConnectionString, out err);
                if (dt1 == null || dt1.Rows.Count == 0)
                {
                    return result;
                }

                List<string> sqlList = new List<string>();
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    // Every subquery yields 工单编号, 具体类别 and 具体事项 in that order, padding missing
                    // columns with empty strings, because the union below needs the same columns
                    // in each part.
                    string sql = "select 工单编号";

                    string tableName = dt1.Rows[i]["表名"].ToStringSafe();

                    if (Lawer.DataBaseHelper.ExistColumn(tableName, "具体类别", out err))
                    {
                        sql += ",具体类别";
                    }
                    else
                    {
                        sql += ",'' as 具体类别";
                    }

                    if (Lawer.DataBaseHelper.ExistColumn(tableName, "具体事项", out err))
                    {
                        sql += ",具体事项";
                    }
                    else
                    {
                        sql += ",'' as 具体事项";
                    }

                    sql += " from " + tableName + " with(nolock)";

                    sqlList.Add(sql);
                }
                // {0} is the union of the work-order subqueries, {1} and {2} are the time bounds
                // and {3} holds the optional filters on x. ROW_NUMBER over each 事件编号, ordered by
                // b.ID descending and kept at r=1, leaves only the status row with the highest ID,
                // so an event appears once. Events marked 无效 or lacking coordinates are left out.
                // The template has no other braces, which string.Format would otherwise read as
                // placeholders.
                string sql2 = @"select * from (select a.事件编号,a.地址,a.上报时间,b.流程名称,c.具体类别,
                    c.具体事项,a.坐标,ROW_NUMBER() over (partition by a.事件编号 order by b.ID desc) r from 客服事件表 a with(nolock),
                    工单流程状态表 b with(nolock),({0}) c where a.事件状态<>'无效' and a.上报时间>='{1}' and a.上报时间<='{2}' and 
                    a.坐标 is not null and a.事件编号=b.事件编号 and b.工单编号=c.工单编号) x where x.r=1 {3}";

                string condition = "";
                // Blank or whitespace filters add nothing. Each value has its quotes doubled
                // before it is placed in a quoted literal.
                if (!string.IsNullOrWhiteSpace(eventType))
                {
                    condition += " and x.流程名称='" + eventType.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(specificType))
                {
                    condition += " and x.具体类别='" + specificType.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(specificMatter))
                {
                    condition += " and x.具体事项='" + specificMatter.Replace("'", "''") + "'";
                }

                string safeStart = (startTime ?? "").Replace("'", "''");
                string safeEnd = (endTime ?? "").Replace("'", "''");
                // sqlList is never empty here because dt1 had at least one row, so the union
                // always has at least one part.
                DataTable dt = Lawer.DataBaseHelper.ExecuteDataTable(string.Format(sql2, string.Join(" union ", sqlList), safeStart, safeEnd, condition), Lawer.ConnectionStringManager.PatrolConnectionString, out err);
                if (dt == null || dt.Rows.Count == 0)
                {
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    // Coordinates are read as x,y text: "123.4,56.7" gives x 123.4 and y 56.7. A
                    // value that does not split into exactly two parts drops the event silently.
                    string[] coords = dr["坐标"].ToStringSafe().Split(',');
                    if (coords.Length == 2)
                    {
                        CityServer.DataTypes.MapPoint pt = new CityServer.DataTypes.MapPoint { x = coords[0].ToDouble(), y = coords[1].ToDouble() };
                        PatrolEventData data = new PatrolEventData
                        {
                            id = dr["事件编号"].ToStringSafe(),
                            eventType = dr["流程名称"].ToStringSafe(),
                            specificType = dr["具体类别"].ToStringSafe(),
                            specificMatter = dr["具体事项"].ToStringSafe(),
                            geometry = pt
                        };
                        result.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }
        #endregion

        #region 维修数据统计
        //按供应商统计维修次数
        public List<SupplierRepairCountData> GetRepairStatisticBySupplier(string startTime, string endTime, string equipType)
        {
            // Six suppliers with literal counts; neither the time range nor equipType is read.
            return new List<SupplierRepairCountData>
            {
                new SupplierRepairCountData
                {
                    supplier="供应商A",
                    repairCount=20
                },
                new SupplierRepairCountData
                {
                    supplier="供应商B",
                    repairCount=28
                },
                new SupplierRepairCountData
                {
                    supplier="供应商C",
                    repairCount=75
                },
                new SupplierRepairCountData
                {
                    supplier="供应商D",
                    repairCount=15
                },
                new SupplierRepairCountData
                {
                    supplier="供应商E",
                    repairCount=8
                },
                new SupplierRepairCountData
                {
                    supplier="供应商F",
                    repairCount=27
                }
            };
        }
        #endregion
    }
}
