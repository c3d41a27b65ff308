/*
 * Fills one day's rows in a daily sensor volume table from cumulative readings. It reads the
 * cumulative rows for the day and the next day, the day's existing daily rows, and the FIQS_
 * sensor list from the scada connection. Each sensor name becomes a FIQ(n) key. Where both
 * cumulative readings exist, next minus day is written as that day's PV: by update when a daily
 * row exists, by insert otherwise. Status defaults to 0001 and the method sets 0000 first, so any
 * failure leaves 0001 with a message.
 */
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using DBTool = CityServer.Lawer.DBTool;


namespace EvleVel
{
    #region DbHelper

    /// <summary>
    /// 单个对象的返回结果
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Results<T>
    {
        /// <summary>
        /// Starts with a fresh Status, an empty non-null list and zero paging values, so a result
        /// reads as failed until its Status is set.
        /// </summary>
        public Results()
        {
            this.say = new Status();
            this.getMe = new List<T>();
            this.currentPageIndex = 0;
            this.totalRcdNum = 0;
        }

        /// <summary>
        /// 返回的状态
        /// </summary>
        public Status say { get; set; }

        /// <summary>
        /// 结果集
        /// </summary>
        public List<T> getMe { get; set; }

        /// <summary>
        /// 返回记录的页码
        /// </summary>
        public int currentPageIndex { get; set; }

        /// <summary>
        /// 总的记录数据
        /// </summary>
        public int totalRcdNum { get; set; }
    }

    /// <summary>
    /// 后台返回状态对象
    /// </summary>
    public class Status
    {
        public Status()
        {
            // 0001 is the code this document's method uses for failure, so an untouched Status
            // reads as an error.
            this.statusCode = "0001";
            this.errMsg = "";
        }

        /// <summary>
        /// 返回的状态码
        /// </summary>
        public string statusCode { get; set; }

        /// <summary>
        /// 返回的提示信息
        /// </summary>
        public string errMsg { get; set; }
    }

    #endregion

    /// <summary>
    /// 临时方案
    /// </summary>
    public partial class GasManageOper
    {
        /// <summary>
        /// Read once when the class is first used. Only the sensor query passes it; the other
        /// queries and the writes call the overloads without it.
        /// </summary>
        public static string SCADA = CityServer.Lawer.ConnectionStringManager.GetConnString("scada");

        /// <summary>
        /// 同步某天的气量
        /// </summary>
        /// <param name="day"></param>
        /// <returns></returns>
        public Status SyncQLDayCache(string day)
        {
            Status status = new Status();
            // Each failed query below returns at once with 0001. A failed write sets 0001 but lets
            // the method carry on.
            status.statusCode = "0000";

            //未传日期时取前一天
            if (string.IsNullOrWhiteSpace(day))
            {
                // Empty input means the calendar day before the server's current date.
                day = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            }

            DateTime dayTime;
            if (!DateTime.TryParse(day, out dayTime))
            {
                status.statusCode = "0001";
                status.errMsg = "日期格式错误";
                return status;
            }
            // Reformatted so a value with a time part is cut back to the date before it is
            // compared with PT and used as a range bound.
            day = dayTime.ToString("yyyy-MM-dd");

            //查询前一天
            string sql1 = "select * from 传感器日气量累计表 where PT='" + day + "'";
            string err;
            DataTable sqlDT1 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql1, out err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                status.statusCode = "0001";
                status.errMsg = err;
                return status;
            }

            //查询后一天
            string sql2 = "select * from 传感器日气量累计表 where PT='" + DateTime.Parse(day).AddDays(1).ToString("yyyy-MM-dd") + "'";
            string err2;
            DataTable sqlDT2 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql2, out err2);
            if (!string.IsNullOrWhiteSpace(err2))
            {
                status.statusCode = "0001";
                status.errMsg = err2;
                return status;
            }

            //查询当前日
            string sql3 = "select * from 传感器日气量表 where PT between '" + day + "' and '" + day + " 23:59:59'";
            string err3;
            DataTable sqlDT3 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql3, out err3);
            if (!string.IsNullOrWhiteSpace(err3))
            {
                status.statusCode = "0001";
                status.errMsg = err3;
                return status;
            }

            string sql4 = "select * from sensor where Name like 'FIQS_%'";
            string err4;
            DataTable sqlDT4 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql4,SCADA, out err4);
            if (!string.IsNullOrWhiteSpace(err4))
            {
                status.statusCode = "0001";
                status.errMsg = err4;
                return status;
            }

            string sql = "";
            string sql_2 = "";
            Regex reg = new Regex("[0-9]+");

            //遍历sensor

            foreach (DataRow dr in sqlDT4.Rows)
            {
                string tempS = DBTool.ToString(dr["Name"]);
                // Leading zeros are dropped, so FIQS_007 becomes FIQ(7). A name with only zeros or
                // no digits gives FIQ().
                string num = reg.Match(tempS).ToString().TrimStart('0');
                string packName = "FIQ(" + num + ")";//机制名

                

                // Select filters rows already loaded in memory, so no query runs per sensor.
                DataRow[] drDay = sqlDT3.Select("传感器='" + packName + "'");//有没有机制对应的传感器
                //获取前一天数量
                DataRow[] drCalemlativePre = sqlDT1.Select("传感器='" + packName + "'");//本传感器前一天累计
                DataRow[] drCalemlativeNext = sqlDT2.Select("传感器='" + packName + "'");//本传感器后一天累计
                //如果有那么就是增加了
                if (drCalemlativePre.Length != 0 && drCalemlativeNext.Length != 0)
                {
                    // For example, a next-day PV of 1250.5 and a day PV of 1200 give 50.5. A lower
                    // next reading yields a negative value that is stored unchanged.
                    double thePv = DBTool.ToDouble(drCalemlativeNext[0]["PV"]) - DBTool.ToDouble(drCalemlativePre[0]["PV"]);

                    if (drDay.Length != 0)
                    {
                        sql_2 += string.Format("update 传感器日气量表 set PV='{0}' where 传感器='{1}' and PT='{2}';", thePv, packName, day);
                    }
                    else
                    {
                        sql += string.Format("insert into 传感器日气量表(传感器,PV,PT) values('{0}','{1}','{2}'); ", packName, thePv, day);
                    }
                }
            }

            // Updates run before inserts. An update error sets 0001 but inserts still run, and a
            // later failure replaces errMsg.
            if (!string.IsNullOrWhiteSpace(sql_2))
            {
                int i = CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql_2, out err4);
                if (!string.IsNullOrWhiteSpace(err4))//修改语句
                {
                    status.statusCode = "0001";
                    status.errMsg = err4;
                }
            }

            if (!string.IsNullOrWhiteSpace(sql))
            {
                int i = CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, out err4);//插入
                if (!string.IsNullOrWhiteSpace(err4))
                {
                    status.statusCode = "0001";
                    status.errMsg = err4;
                }
            }

            // When no sensor qualifies, nothing is written and 0000 is still returned.
            return status;
        }
    }
}
