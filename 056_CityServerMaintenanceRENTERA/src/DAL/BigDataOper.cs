/*
 * Gathers one day's figures for the GIS business system and saves them as one row of 大数据记录表, keyed
 * by today's date. It adds up the GIS database's file sizes and subtracts the total stored for
 * yesterday. It also counts today's logins and tallies today's non-invalid events from three event
 * tables by status. All of this is written in a single MERGE. The method returns an empty string
 * on success, or a Chinese message if configuration or the size query fails or an exception is
 * caught.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using System;
using System.Data;

namespace CityServer.Maintenance.RENTERA.DAL
{
    public class BigDataOper
    {
        /// <summary>
        /// 定时任务  更新业务数据到大数据
        /// </summary>
        public string UpdateYWdataToBigData()
        {
            // result stays empty unless the catch sets it, so "" means success; the early returns
            // below exit before anything is written.
            string result = "";
            string msg = "";
            try
            {
                //先获取系统日期
                string strToday = DateTime.Now.ToString("yyyy-MM-dd");
                #region 数据计算
                //1.获取核心业务数据大小  目前只有GIS库
                string gisConn = ConnectionStringManager.GDBConnectionString;
                if (string.IsNullOrWhiteSpace(gisConn))
                {
                    return "请配置gis数据库链接！";
                }
                // The database name is taken as the text between the first and second single quote
                // of the connection string; a string without a quote makes the index throw, which
                // lands in the catch.
                string gisBaoHu = gisConn.Split(new char[] { '\'' })[1];
                // sysfiles reports size in 8 KB pages, so size * 8 / 1024 gives megabytes, e.g.
                // 1280 pages → 10 MB.
                DataTable dtData = DataBaseHelper.ExecuteDataTable("select name, convert(float,size) * (8192.0/1024.0)/1024. as 大小 from [" + gisBaoHu + "].dbo.sysfiles");
                if (dtData == null || dtData.Rows.Count < 1)
                {
                    return "获取当前数据库失败，请联系系统管理员！";
                }
                // Every file row returned is added in, so the total covers all files the database
                // lists.
                double dataSize = 0;
                foreach (DataRow row in dtData.Rows)
                {
                    dataSize += DBTool.ToDouble(row["大小"]);
                }
                //获取前一天的大小值
                string slqGetBefore = "select top 1 原数据大小 from 大数据记录表 where 日期 = '" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") + "'";
                //判断是否有前一天的数据
                double lastSize = 0;
                // The same query runs twice, once to count and once to read the value; with no row
                // for yesterday lastSize stays 0. Example: today 10.5 MB, yesterday 10.25 MB →
                // lastSize 0.25.
                if (DataBaseHelper.GetRecordCount(slqGetBefore, out msg) > 0)
                {
                    double lastDataSize = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(slqGetBefore));
                    //本次大数据大小减去前一天大数据大小  保留2位小数
                    lastSize = Math.Round(dataSize - lastDataSize, 2);
                }                

                //2.获取系统日访问量 需求记录用户登录日志表  获取登录日志表的数据
                int visitTimes = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(ID) from 用户登录记录表 where 登录时间 >= '" + strToday + " 00:00:00' and 登录时间 <= '" + strToday + " 23:59:59'"));

                //3.获取业务系统已处理和未处理事件  巡检、热线、公众、投诉
                DataTable dtDeal = DataBaseHelper.ExecuteDataTable(@"select count(事件状态) as 数量,事件状态 from (select 事件状态 from 巡检维修事件表 where (是否删除 is NULL or 是否删除 <> '1')
                                 and 上报时间 >= '" + strToday + " 00:00:00' and 上报时间 <= '" + strToday + @" 23:59:59'
                                 union all select 事件状态 from 热线抢修事件表 where (是否删除 is NULL or 是否删除 <> '1') 
                                 and 上报时间 >= '" + strToday + " 00:00:00' and 上报时间 <= '" + strToday + @" 23:59:59'
                                 union all select 事件状态 from CIV_PATROL_ATT_REPORT where (是否删除 is NULL or 是否删除 <> '1')
                                 and 上报时间 >= '" + strToday + " 00:00:00' and 上报时间 <= '" + strToday + @" 23:59:59') T 
                                 where 事件状态 <> '无效' group by 事件状态");
                int unDealNum = 0;
                int allNum = 0;
                int dealNum = 0;
                if (dtDeal != null && dtDeal.Rows.Count > 0)
                {
                    foreach (DataRow row in dtDeal.Rows)
                    {
                        // dealNum ends up holding the 待处理 count and unDealNum the remainder; the
                        // MERGE writes unDealNum into 已处理数量 and dealNum into 未处理数量. Example: 待处理 3
                        // and 已完成 5 → allNum 8, dealNum 3, unDealNum 5.
                        if (DBTool.ToString(row["事件状态"]) == "待处理")
                        {
                            dealNum += DBTool.ToInt(row["数量"]);
                        }
                        allNum += DBTool.ToInt(row["数量"]);
                    }
                    // With no events reported today all three counts stay 0. The MERGE then
                    // inserts today's row (系统名称 set to GIS系统 only on insert) or overwrites it on a
                    // rerun the same day; 数据大小 gets the day's growth lastSize and 原数据大小 the
                    // absolute total dataSize, which the next day's run reads back.
                    if (allNum > 0)
                    {
                        unDealNum = allNum - dealNum;
                    }
                }
                #endregion
                
                //统一更新数据
                DataBaseHelper.ExecuteNonQuery(string.Format(@"merge into 大数据记录表 a using(select {0} 数据大小,'{1}' 核心业务数据条数,'{2}' 日访问量,
                                     '{3}' 已处理数量,'{4}' 未处理数量,'{5}' 日期,'{6}' 原数据大小) b on a.日期 = b.日期 
                                     when not matched then insert (数据大小,核心业务数据条数,日访问量,已处理数量,未处理数量,日期,系统名称,原数据大小)
                                     values('{7}','{8}','{9}','{10}','{11}','{12}','GIS系统','{13}')
                                     when matched then update set a.数据大小=b.数据大小,a.核心业务数据条数=b.核心业务数据条数,a.日访问量=b.日访问量,
                                     a.已处理数量=b.已处理数量,a.未处理数量=b.未处理数量,a.原数据大小=b.原数据大小;",
                                     lastSize, allNum, visitTimes, unDealNum, dealNum, strToday, dataSize, lastSize,
                                     allNum, visitTimes, unDealNum, dealNum, strToday, dataSize));
            }
            catch (Exception ex)
            {
                // Any failing query or parse above ends here, and its message is returned rather
                // than thrown to the caller.
                result = "程序异常，异常信息为：" + ex.Message;
            }
            return result;
        }
    }
}
