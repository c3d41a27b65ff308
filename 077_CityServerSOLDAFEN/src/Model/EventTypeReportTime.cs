using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.SOLDAFEN.Model
{
    /// <summary>
    /// 事件上报根据时间来画图
    /// </summary>
    public class EventTypeReportTime
    {
        /// <summary>
        /// 事件上报根据时间来画图
        /// </summary>
        /// <param name="tableName">第一个表明</param>
        /// <param name="tableName2">第二个表名</param>
        /// <param name="geometry">坐标参数</param>
        /// <returns></returns>
        public List<TimeType> getEventTimeByTable(string tableName, string tableName2, string geometry)
        {
            List<string> rowList = getRowList(tableName, tableName2);
            List<string> coordinateList = getInrangeCoordinateLis(rowList, geometry);
            DataSet ds = getEventTimeList(coordinateList, tableName, tableName2);
            List<TimeType> list = getListByDataSet(ds);
            return list;
        }
        public List<string> getRowList(string tableName, string tableName2)
        {
            string w = "select 坐标位置 from " + tableName + " UNION  select 坐标位置 from " + tableName2;
            string errMsg = "";
            DataSet result = DataBaseHelper.ExecuteDataSet(w, out errMsg);
            //判断是否有错误和查询结果是否为空
            if (errMsg != "" || result == null)
            {
                return null;
            }
            List<string> cs = new List<string>();
            foreach (DataTable dt in result.Tables)
            {
                List<string> columns = new List<string>(dt.Columns.Count);
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    columns.Add(dt.Columns[i].ColumnName);
                    Type typr = dt.Columns[i].DataType;
                }
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    DataRow row = dt.Rows[j];
                    for (int k = 0; k < columns.Count; k++)
                    {
                        string x = row[columns[k]].ToString();
                        cs.Add(x);
                    }
                }
            }
            return cs;
        }
        /// <summary>
        /// 根据传过来的经纬度范围来判断存放坐标的list里面有无在这个范围内的坐标 
        /// </summary>
        /// <param name="rowList"></param>
        /// <param name="geometry"></param>
        /// <returns></returns>
        public List<string> getInrangeCoordinateLis(List<string> rowList, string geometry)
        {
            Newtonsoft.Json.Linq.JObject js = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(geometry);

            double jd = (double)js["x"];

            double wd = (double)js["y"];

            double radius = 50;

            List<string> list = new List<string>();
            for (int i = 0; i < rowList.Count; i++)
            {
                string[] coord = null;
                if (rowList[i].Contains(","))
                {
                    coord = rowList[i].Split(',');
                }
                else
                {
                    continue;
                }
                double x = double.Parse(coord[0]);
                double y = double.Parse(coord[1]);
                double result1 = Math.Pow((x - jd), 2) + Math.Pow((y - wd), 2);
                double sqrt = Math.Sqrt(result1);
                if (sqrt <= radius)
                {
                    list.Add(rowList[i]);
                }
            }
            return list;
        }
        public DataSet getEventTimeList(List<string> coordinateList, string tableName, string tableName2)
        {
            //拼接要查取的坐标
            string coordinate = null;
            if (coordinateList.Count == 0)
            {
                return new DataSet();
            }
            for (int i = 0; i < coordinateList.Count; i++)
            {
                if (i == coordinateList.Count - 1)
                {
                    coordinate = coordinate + "'" + coordinateList[i].Replace("'", "''") + "'";
                }
                else
                {
                    coordinate = coordinate + "'" + coordinateList[i].Replace("'", "''") + "',";
                }
            }
            //如果表名为临时事件表则为类型字段，如果表名是检漏事件表则为漏点类型字段
            string leftType = null;
            if (tableName == "绍兴临时事件表")
            {
                leftType = "类型";
            }
            else if (tableName == "绍兴检漏事件表")
            {
                leftType = "漏点类型";
            }
            string w = "select 事件编号,上报时间,类型 from " + tableName + " WHERE 坐标位置 in (" + coordinate + ")" + " UNION  select 事件编号,上报时间,漏点类型 from " + tableName2 + " WHERE 坐标位置 in (" + coordinate + ")ORDER BY 上报时间 ASC ";
            string errMsg = "";
            DataSet result = DataBaseHelper.ExecuteDataSet(w, out errMsg);
            if (errMsg != "" || result == null)
            {
                return new DataSet();
            }
            return result;
        }
        public List<TimeType> getListByDataSet(DataSet ds)
        {
            List<TimeType> list = new List<TimeType>();
            foreach (DataTable dt in ds.Tables)
            {
                List<string> columns = new List<string>(dt.Columns.Count);
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    columns.Add(dt.Columns[i].ColumnName);
                    Type typr = dt.Columns[i].DataType;
                }
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    DataRow row = dt.Rows[j];
                    Dictionary<string, object> f = new Dictionary<string, object>();
                    string eventType = null;
                    TimeType timeType = new TimeType();
                    for (int k = 0; k < columns.Count; k++)
                    {
                        if (columns[k] == "事件编号")
                        {
                            eventType = row[columns[k]].ToString();
                        }
                        else
                        {
                            if (columns[k] == "类型" && (row[columns[k]] == null || row[columns[k]] == DBNull.Value))
                            {
                                if (eventType != null && eventType.StartsWith("LS"))
                                {
                                    timeType.type = "临时维修";
                                }
                                else
                                {
                                    timeType.type = "检漏维修";
                                }
                            }
                            else
                            {
                                if (columns[k] == "上报时间")
                                {
                                    timeType.time = row[columns[k]].ToString();
                                }
                                else if (columns[k] == "类型")
                                {
                                    timeType.type = row[columns[k]].ToString();
                                }
                            }
                        }
                    }
                    list.Add(timeType);
                }
            }
            return list;
        }
    }

    public class TimeType
    {
        public string time { get; set; }

        public string type { get; set; }
    }
}
