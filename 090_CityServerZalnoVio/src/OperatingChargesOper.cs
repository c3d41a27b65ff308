/*
 * Copies billing and customer data from a linked source database into local tables, rebuilds a
 * reporting view, and serves paged queries, complaint add, edit and delete, and a merge into a
 * summary table. TimingUpdateDataBase copies missing per-year fee tables, then refreshes four
 * lookup tables through updateDataTable, and last redefines a view over the current year's fee
 * table. UpdateChargeData separately rebuilds customer, business and per-year usage tables from
 * source views. Every public method reports through statusCode and errMsg, with "0000" meaning
 * success, and stops at the first failing step, keeping the steps already done. Values reach SQL
 * through SqlText and identifiers through SqlName.
 */
using CityServer.Lawer;
using CityServer.LogManager;
using CityServer.OMS;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Configuration;
using CityServer.DataTypes;

namespace CityServer.ZalnoVio
{
    /// <summary>
    /// Holds no state, so its methods can be called in any order. The lookups over WaterMeterInfo
    /// return rows only after UpdateChargeData has filled that table.
    /// </summary>
    public class OperatingChargesOper
    {
        //各年维度表同步
        public void TimingUpdateDataBase(out string statusCode, out string errMsg)
        {
            // Success is the default; every failure below sets EX1001 with a message and returns
            // at once, so a failed run leaves earlier tables created or refreshed.
            statusCode = "0000";
            errMsg = "";
            // If the current year is Y, the loop checks tables from startYear through Y-1. The
            // current year is left out because the view built at the end reads the current year's
            // fee table straight from the source.
            int year = DateTime.Now.Year;
            int startYear = 2016;
            // Every step in this method uses the "cdb" connection. UpdateChargeData instead uses
            // the helper overloads that take no connection string.
            string connStr = ConnectionStringManager.GetConnString("cdb");

            for (int i = startYear; i < year; i++)
            {
                // ExistTable signals failure through errMsg rather than its return value, so
                // errMsg must be checked before hasTable is trusted.
                bool hasTable = DataBaseHelper.ExistTable("WaterFeeMasterN" + i, connStr, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "检查表 WaterFeeMasterN" + i + "是否存在失败：" + errMsg;
                    return;
                }
                if (!hasTable)
                {
                    // select into creates the table with the source's columns and copies its rows
                    // in one statement. A year table that already exists is never refreshed. Zero
                    // copied rows counts as failure, but the local table has already been created,
                    // so a later run finds it and skips it.
                    int num = DataBaseHelper.ExecuteNonQuery("select * into WaterFeeMasterN" + i + " from link.ewater.dbo.WaterFeeMasterN" + i, connStr, out errMsg);
                    if (num <= 0 || !string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "EX1001";
                        errMsg = "同步表 WaterFeeMasterN" + i + "失败：" + errMsg;
                        return;
                    }
                }
            }
            //卡类型
            bool bhasTable = DataBaseHelper.ExistTable("CardType", connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "检查表 CardType是否存在失败：" + errMsg;
                return;
            }
            if (!bhasTable)
            {
                // This overload returns no error text, so only the row count decides success.
                // errMsg is still empty here from the check above.
                int num = DataBaseHelper.ExecuteNonQuery("select * into CardType from link.ewater.dbo.CardType", connStr);
                if (num <= 0)
                {
                    statusCode = "EX1001";
                    errMsg = "同步表 CardType失败,请检查！";
                    return;
                }
            }
            else
            {
                // updateDataTable overwrites both out values, so its status and message pass
                // straight through to the caller.
                updateDataTable("CardType", connStr, out statusCode, out errMsg);
                if (statusCode != "0000")
                {
                    return;
                }
            }
            //各水类总使用量字典表

            bool bhasTable2 = DataBaseHelper.ExistTable("quantityPercent", connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "检查表 quantityPercent是否存在失败：" + errMsg;
                return;
            }
            if (!bhasTable2)
            {
                int num = DataBaseHelper.ExecuteNonQuery("select * into quantityPercent from link.ewater.dbo.quantityPercent", connStr);
                if (num <= 0)
                {
                    statusCode = "EX1001";
                    errMsg = "同步表 quantityPercent失败,请检查！";
                    return;
                }
            }
            else
            {
                updateDataTable("quantityPercent", connStr, out statusCode, out errMsg);
                if (statusCode != "0000")
                {
                    return;
                }
            }

            //IC卡-水价设置
            bool bhasTable3 = DataBaseHelper.ExistTable("waterRateItem", connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "检查表 waterRateItem是否存在失败：" + errMsg;
                return;
            }
            if (!bhasTable3)
            {
                int num = DataBaseHelper.ExecuteNonQuery("select * into waterRateItem from link.ewater.dbo.waterRateItem", connStr);
                if (num <= 0)
                {
                    statusCode = "EX1001";
                    errMsg = "同步表 waterRateItem失败,请检查！";
                    return;
                }
            }
            else
            {
                updateDataTable("waterRateItem", connStr, out statusCode, out errMsg);
                if (statusCode != "0000")
                {
                    return;
                }
            }

            //水价价目信息
            bool bhasTable4 = DataBaseHelper.ExistTable("priceRateItem", connStr, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "检查表 priceRateItem是否存在失败：" + errMsg;
                return;
            }
            if (!bhasTable4)
            {
                int num = DataBaseHelper.ExecuteNonQuery("select * into priceRateItem from link.ewater.dbo.priceRateItem", connStr);
                if (num <= 0)
                {
                    statusCode = "EX1001";
                    errMsg = "同步表 priceRateItem失败,请检查！";
                    return;
                }
            }
            else
            {
                updateDataTable("priceRateItem", connStr, out statusCode, out errMsg);
                if (statusCode != "0000")
                {
                    return;
                }
            }
            //更新视图
            int num2 = DataBaseHelper.ExecuteNonQuery(string.Format(@"alter view vWaterMeterMonthUseDataNew as  select
        a.customerno hh,
        a.YearPay+a.MonthPay as shijian,
        a.Currentquantity ysl,
        a.Recorder chaobiaoyuan,
        b.cardType ishb,
        d.item jflx 
    from
        link.ewater.dbo.waterfeemastern{0} a 
    inner join
        link.ewater.dbo.CardType b 
            on a.CardTypeId=b.cardCode 
    inner join
        (
            select
                CustomerId,
                MIN(item)item 
            from
                link.ewater.dbo.quantityPercent a 
            inner join
                (
                    select
                        waterKindId,
                        stuff((select
                            ','+item 
                        from
                            link.ewater.dbo.WaterRateItem a  
                        inner join
                            link.ewater.dbo.priceRateItem b 
                                on a.itemId=b.itemId 
                        where
                            t.waterkindid=waterKindId for xml path('')),
                        1,
                        1,
                        '')as item 
                    from
                        (select
                            b.waterKindId,
                            a.itemId 
                        from
                            link.ewater.dbo.WaterRateItem a  
                        inner join
                            link.ewater.dbo.priceRateItem b 
                                on a.itemId=b.itemId)t 
                    group by
                        waterKindId)t1 
                            on a.WaterKinkId=t1.waterKindId 
                    group by
                        CustomerId)d 
                            on a.CustomerId=d.CustomerId 
                    where
                        a.copystateid<>'00' 
                    union
                    select
                        b.customerno hh,
                        a.YearPay+a.MonthPay as shijian,
                        b.Currentquantity ysl,
                        b.Recorder chaobiaoyuan,
                        c.cardType ishb,
                        d.item jflx 
                    from
                        link.ewater.dbo.paywatermaster a 
                    inner join
                        link.ewater.dbo.watercard b 
                            on a.customeridpay=b.customerid 
                    inner join
                        link.ewater.dbo.CardType c 
                            on b.CardTypeId=c.cardCode 
                    inner join
                        (
                            select
                                CustomerId,
                                MIN(item)item 
                            from
                                link.ewater.dbo.quantityPercent a 
                            inner join
                                (
                                    select
                                        waterKindId,
                                        stuff((select
                                            ','+item 
                                        from
                                            link.ewater.dbo.WaterRateItem a  
                                        inner join
                                            link.ewater.dbo.priceRateItem b 
                                                on a.itemId=b.itemId 
                                        where
                                            t.waterkindid=waterKindId for xml path('')),
                                        1,
                                        1,
                                        '')as item 
                                    from
                                        (select
                                            b.waterKindId,
                                            a.itemId 
                                        from
                                            link.ewater.dbo.WaterRateItem a  
                                        inner join
                                            link.ewater.dbo.priceRateItem b 
                                                on a.itemId=b.itemId)t 
                                    group by
                                        waterKindId)t1 
                                            on a.WaterKinkId=t1.waterKindId 
                                    group by
                                        CustomerId)d 
                                            on a.CustomerIdPay=d.CustomerId 
                                    where
                                        yearpay=(
                                            select
                                                value 
                                            from
                                                link.ewater.dbo.sysdefine 
                                            where
                                                define='currentyear'
                                        ) 
                                        and MONTHpay=(
                                            select
                                                value 
                                            from
                                                link.ewater.dbo.sysdefine 
                                            where
                                                define='currentmonth'
                                        ) 
                                        and b.copystateid<>'00'", year), connStr, out errMsg);
            // Only errMsg decides success, because the affected-row count of ALTER VIEW carries no
            // meaning here.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "更新视图 vWaterMeterMonthUseDataNew失败,请检查！";
                return;
            }
        }

        /// <summary>
        /// 更新数据表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="conn"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void updateDataTable(string tableName, string conn, out string statusCode, out string errMsg)
        {
            // Empties the table, then reloads it from the same-named source table. The two
            // statements run separately, so if the insert fails the table stays empty until a
            // later run succeeds.
            statusCode = "0000";
            errMsg = "";

            // delete keeps the local schema, so the positional INSERT ... SELECT * below needs
            // local and source columns in the same order. That order holds when the table was
            // first made by select into.
            int iCount = DataBaseHelper.ExecuteNonQuery("delete from " + tableName, conn, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "清空 " + tableName + "失败,请检查！";
                return;
            }

            // This overload reports no error text, so zero inserted rows is the only failure
            // signal. An empty source table therefore always reports EX1001.
            iCount = DataBaseHelper.ExecuteNonQuery("INSERT INTO " + tableName + " SELECT * FROM link.ewater.dbo." + tableName, conn);
            if (iCount <= 0)
            {
                statusCode = "EX1001";
                errMsg = "同步表 " + tableName + "失败,请检查！";
                return;
            }
        }

        /// <summary>
        /// Rebuilds WaterMeterInfo, WaterMeterBusiness and one WaterUseInfo table per year from
        /// source views. Each table is created when missing or emptied when present, then refilled,
        /// so a run replaces all earlier content. Lookup failures use EX1002 and all other failures
        /// EX1001.
        /// </summary>
        public void UpdateChargeData(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";


            // Unlike TimingUpdateDataBase, the loop below runs through the current year (i <=
            // year), so the current year's usage table is rebuilt as well.
            int year = DateTime.Now.Year;
            int startYear = 2016;

            //同步用户视图 vWaterMeterData
            if (!DataBaseHelper.ExistTable("WaterMeterInfo", out errMsg))
            {
                // MeterID, MeterName, StationName, MeterRadeMethod, MeterRadeFreq and the three
                // dates are declared but never filled by the insert below, so they stay NULL.
                // WaterNatureID is filled by the update that follows the insert.
                DataBaseHelper.ExecuteNonQuery(@"CREATE TABLE WaterMeterInfo (
                    [ID] [int] IDENTITY(1,1) NOT NULL,
                    [UserID] [varchar](50) NOT NULL,
                    [UserName] [varchar](200) NULL,
                    [MeterID] [int] NULL,
                    [MeterName] [varchar](255) NULL,
                    [WaterNature] [varchar](50) NULL,
                    [StationName] [varchar](200) NULL,
                    [PhoneNumber] [varchar](30) NULL,
                    [Address] [varchar](200) NULL,
                    [MeterRadeMethod] [varchar](100) NULL,
                    [MeterRadeFreq] [int] NULL,
                    [OpenAccountDate] [date] NULL,
                    [TransferDate] [date] NULL,
                    [CancelDate] [date] NULL,
                    [UserState] [varchar](50) NULL,
                    [PayType] [varchar](MAX) NULL,
                    [UnitPrice] [varchar](MAX) NULL,
                    [Contacts] [varchar](50) NULL,
                    [Caliber] [varchar](50) NULL,
                    [WaterMeterManufacturer] [varchar](50) NULL,
                    [WaterMeterType] [varchar](50) NULL,
                    [IsHB] [varchar](50) NULL,
                    [IsDelete] [int] NULL,
                    [LastZD] [numeric](18,2) NULL,
                    [LastDate] [datetime] NULL,
                    [WaterNatureID] [int] NULL,
                    ) ON [PRIMARY]", out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建WaterMeterInfo失败：" + errMsg;
                    return;
                }
            }
            else
            {
                // An existing table is emptied, not dropped, so its schema is kept. A column added
                // to the CREATE TABLE above appears only where the table does not yet exist.
                DataBaseHelper.ExecuteNonQuery("delete from WaterMeterInfo", out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "清空WaterMeterInfo数据失败：" + errMsg;
                    return;
                }
            }
            // Target columns and select columns pair up by position, so the commented-out entries
            // in both lists must stay aligned. Only rows with isdelete=0 are copied, which means
            // every row here passes the IsDelete='0' filter in CM_WaterUserInfo.
            DataBaseHelper.ExecuteNonQuery(@"INSERT INTO WaterMeterInfo
                   ([UserID]
                   ,[UserName]
                   --,[MeterID]
                   --,[MeterName]
                   ,[WaterNature]
                   --,[StationName]
                   ,[PhoneNumber]
                   ,[Address]
                   --,[MeterRadeMethod]
                   --,[MeterRadeFreq]
                   --,[OpenAccountDate]
                   --,[TransferDate]
                   --,[CancelDate]
                    ,[UserState]
                    ,[PayType]
                    ,[UnitPrice]
                    ,[Contacts]
                    ,[Caliber]
                    ,[WaterMeterManufacturer]
                    ,[WaterMeterType]
                    ,[IsHB]
                    ,[IsDelete]
                    ,[LastZD]
                    ,[LastDate]
                   )
              select
                    hh--户号
                   ,hm--户名
                   ,yhlx--用户类型
                   ,lxdh--联系电话
                   ,dz--地址
                   ,yhzt--用户状态
                   ,jflx--缴费类型
                   ,dj--单价
                   ,lxr--联系人
                   ,kj--口径
                   ,sbcj--水表厂家
                   ,sblx--水表类型
                   ,ishb--是否户表
                   ,isdelete--是否删除
                   ,lastzhidu--最新止度
                   ,lastriqi--最新日期
                   from
                   [YXdata].[dbo].vWaterMeterData
                   where isdelete=0
                   ", out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "同步WaterMeterInfo数据失败：" + errMsg;
                return;
            }

            //更改水类性质ID
            DataBaseHelper.ExecuteNonQuery("update t1 set t1.WaterNatureID = t2.ID from WaterMeterInfo t1,WaterNatureType t2 where t1.WaterNature = t2.WaterNature", out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1002";
                errMsg = "同步WaterMeterInfo数据失败：" + errMsg;
                return;
            }
            //同步用户业务信息表 vWaterMeterBusiness

            if (!DataBaseHelper.ExistTable("WaterMeterBusiness", out errMsg))
            {
                // Holds one row per business change of a customer, with no key besides the
                // identity column, so one customer can have many rows.
                DataBaseHelper.ExecuteNonQuery(@"CREATE TABLE WaterMeterBusiness (
                    [ID] [int] IDENTITY(1,1) NOT NULL,
                    [UserID] [varchar](50) NOT NULL,
                    [businessType] [varchar](50) NULL,
                    [number] [float] NULL,
                    [changeTime] [datetime] NULL
                    ) ON [PRIMARY]", out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "新建WaterMeterBusiness失败：" + errMsg;
                    return;
                }
            }
            else
            {
                // Emptied rather than dropped, for the same reason as WaterMeterInfo above.
                DataBaseHelper.ExecuteNonQuery("delete from WaterMeterBusiness", out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "清空WaterMeterBusiness数据失败：" + errMsg;
                    return;
                }
            }
            // The whole source view is copied without any filter.
            DataBaseHelper.ExecuteNonQuery(@"INSERT INTO WaterMeterBusiness
                   ([UserID]
                   ,[businessType]
                   ,[number]
                   ,[changeTime]
                   )
              select
                    hh--户号
                   ,changeType--业务类型
                   ,bianhao--编号
                   ,biangengriqi--变更时间
                   from
                   [YXdata].[dbo].vWaterMeterBusiness", out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "同步WaterMeterBusiness数据失败：" + errMsg;
                return;
            }

            //同步vWaterMeterMonthUseData表
            for (int i = startYear; i <= year; i++)
            {
                // One table per year, named WaterUseInfo followed by the loop year. Each year is
                // created or emptied and then refilled before the next year starts.
                if (!DataBaseHelper.ExistTable("WaterUseInfo" + i, out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery(string.Format(@"CREATE TABLE WaterUseInfo{0} (
                    [ID] [int] IDENTITY(1,1) NOT NULL,
                    [UserID] [varchar](50) NOT NULL,
                    [ReadDate] [date] NULL,
                    [WaterVolume] [float] NULL,
                    [Reader] [varchar](50) NULL,
                    [StartMark] [float] NULL,
                    [EndMark] [float] NULL,
                    [IsCharge] [int] NULL,
                    [Recovery] [int] NULL,
                    [ShouldCharge] [float] NULL,
                    [ActualCharge] [float] NULL,
                    [ChargeMode] [varchar](50) NULL,
                    [StationName] [varchar](255) NULL,
                    ) ON [PRIMARY]", i), out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "EX1001";
                        errMsg = "新建WaterUseInfo" + i + "失败：" + errMsg;
                        return;
                    }
                }
                else
                {
                    DataBaseHelper.ExecuteNonQuery(string.Format("delete from WaterUseInfo{0}", i), out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "EX1001";
                        errMsg = "清空WaterUseInfo" + i + "数据失败：" + errMsg;
                        return;
                    }
                }

                // shijian holds a year and month as yyyyMM text. Appending '01' and converting
                // with style 112 (yyyymmdd) gives the first day of that month. The where clause
                // keeps only months that fall from 1 January to 31 December of year i, so each
                // source row lands in exactly one year table. IsCharge and Recovery are both 0
                // when the paid amount is exactly 0.00 and 1 otherwise. Reader, StartMark, EndMark
                // and StationName stay NULL.
                DataBaseHelper.ExecuteNonQuery(string.Format(@"INSERT INTO  WaterUseInfo{0}
                   ([UserID]
                   ,[ReadDate]
                   ,[WaterVolume]
                   ,[IsCharge]
                   ,[Recovery]
                   ,[ShouldCharge]
                   ,[ActualCharge]
                   ,[ChargeMode]
                   )
              select
                    hh--户号
                   ,convert(datetime,shijian+'01',112) --时间
                   ,ysl--用水量
                   ,CASE shijiaojine --实缴金额
                        WHEN 0.00 THEN 0
                    ELSE 1 END as IsCharge
                   ,CASE shijiaojine --实缴金额
                        WHEN 0.00 THEN 0
                    ELSE 1 END as Recovery
                   ,yingjiaoje--应缴金额
                   ,shijiaojine--实缴金额
                   ,jffs--缴费方式
                   from
                   [YXdata].[dbo].[vWaterMeterMonthUseData_charge]
                   where convert(datetime,shijian+'01',112) >= '{1}' and convert(datetime,shijian+'01',112) <='{2}'
                   ", i, i + "-01-01 00:00:00", i + "-12-31 23:59:59"), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1001";
                    errMsg = "同步 WaterUseInfo" + i + "数据失败：" + errMsg;
                    return;
                }
                //更新ChargeModeID
                DataBaseHelper.ExecuteNonQuery(string.Format("update t1 set t1.ChargeModeID = t2.ID from WaterUseInfo{0} t1,WaterChargeModeType t2 where t1.ChargeMode = t2.ChargeMode", i), out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "EX1002";
                    errMsg = "同步 WaterUseInfo" + i + "数据失败：" + errMsg;
                    return;
                }
            }


        }
        /// <summary>
        /// 查询用户类型、缴费类型
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<UserTypeOrPayTypeInfo> CM_GetUserType(out string statusCode, out string errMsg)
        {
            // Returns a single list of two kinds of entries. First come entries with only userType
            // set, one per distinct WaterNature; then entries with only payType set, one per
            // distinct PayType. Callers tell them apart by which field is filled.
            statusCode = "0000";
            errMsg = "";
            List<UserTypeOrPayTypeInfo> UserTypeOrPayTypesInfo = new List<UserTypeOrPayTypeInfo>();
            //查询所有用户类型
            string strReadSQL = @"select distinct WaterNature from WaterMeterInfo;";
            DataTable dataReadTable = DataBaseHelper.ExecuteDataTable(strReadSQL, out errMsg);
            // errMsg must be exactly empty for success. Text made only of whitespace also counts
            // as failure here.
            if (dataReadTable == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "查询用户类型失败:" + errMsg;
                return null;
            }
            //查询所有缴费类型
            string strChargeSQL = @"select distinct PayType from WaterMeterInfo;";
            DataTable dataChargeTable = DataBaseHelper.ExecuteDataTable(strChargeSQL, out errMsg);
            if (dataChargeTable == null || errMsg != "")
            {
                statusCode = "1002";
                errMsg = "查询缴费类型失败:" + errMsg;
                return null;
            }
            foreach (DataRow dr in dataReadTable.Rows)
            {
                UserTypeOrPayTypeInfo userTypePayType = new UserTypeOrPayTypeInfo();
                userTypePayType.userType = DBTool.ToString(dr["WaterNature"]);
                UserTypeOrPayTypesInfo.Add(userTypePayType);
            }
            foreach (DataRow dr in dataChargeTable.Rows)
            {
                UserTypeOrPayTypeInfo userTypePayType = new UserTypeOrPayTypeInfo();
                // DataRow lookup by name falls back to a case-insensitive match, so "payType"
                // finds the PayType column.
                userTypePayType.payType = DBTool.ToString(dr["payType"]);
                UserTypeOrPayTypesInfo.Add(userTypePayType);
            }
            return UserTypeOrPayTypesInfo;

        }

        /// <summary>
        /// 查询用户信息
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<WaterUserInfo> CM_WaterUserInfo(int pageIndex, int pageSize, string sortFields, string direction,
              int UserID, string UserName, string IsHB, string PayType, string Address, string Contacts, string infomation, out int totalNum, out string statusCode, out string errMsg)
        {
            // Filters are combined with AND, and empty filters are skipped. totalNum counts all
            // matches before paging, while the returned list holds only the requested page.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;
            string sql = ""; //执行SQL语句
            List<WaterUserInfo> waterUserInfos = new List<WaterUserInfo>();
            try
            {
                //查询总数
                sql = "select * from WaterMeterInfo where IsDelete='0' ";
                // A UserID of 0 means no filter. Because UserID is an int, it goes into the SQL
                // without escaping.
                if (UserID != 0)
                {
                    sql += " and UserID='" + UserID + "' ";
                }
                if (!string.IsNullOrWhiteSpace(UserName))
                {
                    sql += " and UserName='" + SqlText(UserName) + "' ";
                }
                if (!string.IsNullOrWhiteSpace(IsHB))
                {
                    sql += " and IsHB='" + SqlText(IsHB) + "' ";
                }
                if (!string.IsNullOrWhiteSpace(PayType))
                {
                    sql += " and PayType='" + SqlText(PayType) + "' ";
                }
                if (!string.IsNullOrWhiteSpace(Address))
                {
                    sql += " and Address='" + SqlText(Address) + "' ";
                }
                if (!string.IsNullOrWhiteSpace(Contacts))
                {
                    sql += " and Contacts='" + SqlText(Contacts) + "' ";
                }
                // The free-text value is a substring match on any of four columns, and it is ANDed
                // with the exact-match filters above.
                if (!string.IsNullOrWhiteSpace(infomation))
                {
                    string info = SqlText(infomation);
                    sql += " and (UserID like '%" + info + "%' or UserName like '%" + info + "%' or Address like '%" + info + "%' or Contacts like '%" + info + "%')";
                }

                // The count is taken on the filtered but unpaged query. Its errMsg is overwritten
                // by the data query below, so a failed count shows only as totalNum.
                totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
                // Sorting defaults to UserID. direction must be exactly "desc" for descending
                // order, so "DESC" or any other value sorts ascending.
                if (string.IsNullOrWhiteSpace(sortFields))
                {
                    sortFields = "UserID";
                }
                // Paging applies only when both values are positive; otherwise all matching rows
                // are returned. Example: pageSize 10 and pageIndex 3 give startRow 21 and endRow
                // 31.
                if (pageIndex > 0 && pageSize > 0)
                {
                    var startRow = pageSize * (pageIndex - 1) + 1;
                    var endRow = pageSize * (pageIndex) + 1;
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, startRow, endRow, direction == "desc");
                }
                var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

                if (dt == null || errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = "查询数据失败:" + errMsg;
                    return null;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    WaterUserInfo waterUserInfo = new WaterUserInfo();
                    waterUserInfo.UserID = DBTool.ToInt(dr["UserID"]);
                    waterUserInfo.UserName = DBTool.ToString(dr["UserName"]);
                    waterUserInfo.WaterNature = DBTool.ToString(dr["WaterNature"]);
                    waterUserInfo.UserState = DBTool.ToString(dr["UserState"]);
                    waterUserInfo.PayType = DBTool.ToString(dr["PayType"]);
                    waterUserInfo.Address = DBTool.ToString(dr["Address"]);
                    waterUserInfo.Contacts = DBTool.ToString(dr["Contacts"]);
                    waterUserInfo.LastZD = DBTool.ToString(dr["LastZD"]);
                    // A NULL LastDate becomes an empty string. Other values are formatted as
                    // yyyy-MM-dd HH:mm:ss.
                    waterUserInfo.LastDate = dr["LastDate"] == DBNull.Value ? "" : Convert.ToDateTime(dr["LastDate"]).ToString("yyyy-MM-dd HH:mm:ss");
                    waterUserInfo.UnitPrice = DBTool.ToString(dr["UnitPrice"]);
                    waterUserInfo.PhoneNumber = DBTool.ToString(dr["PhoneNumber"]);
                    waterUserInfo.Caliber = DBTool.ToString(dr["Caliber"]);
                    waterUserInfo.WaterMeterManufacturer = DBTool.ToString(dr["WaterMeterManufacturer"]);
                    waterUserInfo.WaterMeterType = DBTool.ToString(dr["WaterMeterType"]);
                    waterUserInfo.IsHB = DBTool.ToString(dr["IsHB"]);
                    waterUserInfos.Add(waterUserInfo);
                }
                return waterUserInfos;
            }
            catch (Exception e)
            {
                statusCode = "EX1001";
                errMsg = "异常:" + e;
                return null;
            }
        }
        /// <summary>
        /// 查询意见投诉表信息
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="tableName"></param>
        /// <param name="retrunFields"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="fields"></param>
        /// <param name="fieldValue"></param>
        /// <param name="customSql"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="sum"></param>
        /// <returns></returns>
        public List<List<string>> ComplaintInfo(string dateFrom, string dateTo, string tableName, string retrunFields, string pageSize, string pageIndex
            , string fields, string fieldValue, string customSql, out string statusCode, out string errMsg, out int sum)
        {
            statusCode = "0000";
            errMsg = "";
            sum = 0;
            // Uses the "patrol" connection when one is configured. When it is empty, the count and
            // the data query both fall back to the helper's default connection.
            string connstr = ConnectionStringManager.GetConnString("patrol");
            List<List<string>> resList = new List<List<string>>();
            // This validation code is spelled "Ex1001" with a lowercase x, unlike the "EX1001"
            // used elsewhere. The method returns null here but an empty list on query failure
            // further down.
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(retrunFields))
            {
                statusCode = "Ex1001";
                errMsg = "表名和返回字段名不能为空";
                return null;
            }
            // where 1=1 lets every later filter be appended with " and ".
            string sql = "select * from " + SqlName(tableName) + " where 1=1";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // The date filter applies only when both bounds are given. Both ends are
                // inclusive, and the values are compared as passed.
                sql += " and 上报时间 >= '" + SqlText(dateFrom) + "' and 上报时间 <= '" + SqlText(dateTo) + "'";
            }
            if (!string.IsNullOrEmpty(fields) && !string.IsNullOrEmpty(fieldValue))
            {
                // Comma-separated field names are ORed inside one group. For example, fields "A,B"
                // with value "x" give [A] like '%x%' or [B] like '%x%'.
                if (fields.Contains(','))
                {
                    sql += "and ( ";
                    for (int i = 0; i < fields.Split(',').Length; i++)
                    {
                        sql += SqlName(fields.Split(',')[i]) + " like '%" + SqlText(fieldValue) + "%' ";
                        if (i < fields.Split(',').Length - 1)
                            sql += " or ";
                    }
                    sql += ")";
                }
                else
                {
                    sql += " and " + SqlName(fields) + " like '%" + SqlText(fieldValue) + "%'";
                }
            }
            // customSql is added verbatim as one more AND condition, so it must be valid SQL for
            // the chosen table.
            if (!string.IsNullOrEmpty(customSql))
            {
                sql += " and (" + customSql + ")";
            }
            // sum counts every row that matches the filters, before paging.
            if (!string.IsNullOrEmpty(connstr))
            {
                sum = DataBaseHelper.GetRecordCount(sql, connstr, out errMsg);
            }
            else
            {
                sum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            }

            //分页
            int pSize = Convert.ToInt32(pageSize);
            int pIndex = Convert.ToInt32(pageIndex);
            if (pSize > 0 && pIndex > 0)
            {
                // Example: pSize 20 and pIndex 2 give startRow 21 and endRow 41. Paged results are
                // sorted by 上报时间 descending.
                var startRow = pSize * (pIndex - 1) + 1;
                var endRow = pSize * (pIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "上报时间", startRow, endRow, true);
            }
            else
            {
                // Unpaged results are sorted the same way, newest report time first.
                sql += " ORDER BY 上报时间 DESC";
            }

            var dt = string.IsNullOrEmpty(connstr) ? DataBaseHelper.ExecuteDataTable(sql, out errMsg) : DataBaseHelper.ExecuteDataTable(sql, connstr, out errMsg);
            // On query failure the empty result list is returned, not null, together with status
            // 1001.
            if (dt == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = errMsg + errMsg;
                return resList;
            }
            // Each result row is a list of strings in the order given by retrunFields. Names are
            // not trimmed, so "a, b" looks up " b". A name that is not a column makes the indexer
            // throw, and that exception is not caught here.
            string[] fieldNames = retrunFields.Split(',');
            foreach (DataRow dr in dt.Rows)
            {
                string reString = "";
                List<string> tempList = new List<string>();
                for (int i = 0; i < fieldNames.Length; i++)
                {
                    reString = DBTool.ToString(dr[fieldNames[i] ?? ""]);
                    tempList.Add(reString);
                }
                resList.Add(tempList);
            }
            return resList;

        }
        /// <summary>
        /// 录入意见投诉表信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="actionType"></param>
        /// <param name="nameValue"></param>
        /// <param name="phoneNumValue"></param>
        /// <param name="onMapValue"></param>
        /// <param name="complaintCommunity"></param>
        /// <param name="addressValue"></param>
        /// <param name="valueComplaint"></param>
        /// <param name="sourceValue"></param>
        /// <param name="typeValue"></param>
        /// <param name="receiveTimeValue"></param>
        /// <param name="dealTimeValue"></param>
        /// <param name="dealPeople"></param>
        /// <param name="dealPeopleID"></param>
        /// <param name="dealMethodValue"></param>
        /// <param name="dealInfo"></param>
        /// <param name="dealResult"></param>
        /// <param name="imgInfo"></param>
        /// <param name="tableName"></param>
        /// <param name="lgn"></param>
        /// <param name="status"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void ComplaintInfoEnter(int id, string actionType, string nameValue, string phoneNumValue, string onMapValue, string complaintCommunity, string addressValue,
            string valueComplaint, string sourceValue, string typeValue, string receiveTimeValue, string dealTimeValue, string dealPeople, string dealPeopleID, string dealMethodValue,
            string dealInfo, string dealResult, string imgInfo, string tableName, string lgn, string status, out string statusCode, out string errMsg)
        {
            // actionType "add" inserts a row and "edit" updates the row with the given id. Any
            // other value leaves sql empty. Errors from the statement come back as 1001, and
            // exceptions as EX1001 with only the message.
            statusCode = "0000";
            errMsg = "";
            try
            {
                string sql = "";
                if (string.IsNullOrEmpty(tableName))
                {
                    statusCode = "Ex1001";
                    errMsg = "表名不能为空";
                    return;
                }
                // The table name is bracketed by SqlName before use; every value below is escaped
                // by SqlText.
                tableName = SqlName(tableName);
                if (actionType == "add")
                {
                    // Columns and values pair by position. dealPeopleID is stored in 登录名, lgn in
                    // 上报人名称, and status in 事件状态.
                    sql = "insert into " + tableName + " (投诉人姓名,手机号码,坐标位置,投诉小区,投诉地址,投诉内容,投诉来源,事件类型,上报时间,投诉处理时间,处理人员,登录名,处理方式,处理信息,处理结果,现场图片,事件状态,上报人名称)\r\n                    values ('" + SqlText(nameValue) + "','" + SqlText(phoneNumValue) + "','" + SqlText(onMapValue) + "','" + SqlText(complaintCommunity) + "','" + SqlText(addressValue) + "','" + SqlText(valueComplaint) + "','" + SqlText(sourceValue) + "','" + SqlText(typeValue) + "','" + SqlText(receiveTimeValue) + "'";
                    // A blank processing time is stored as NULL rather than as an empty string.
                    if (string.IsNullOrWhiteSpace(dealTimeValue))
                    {
                        sql += ",NULL";
                    }
                    else
                    {
                        sql += ",'" + SqlText(dealTimeValue) + "'";
                    }
                    sql += ",'" + SqlText(dealPeople) + "','" + SqlText(dealPeopleID) + "','" + SqlText(dealMethodValue) + "','" + SqlText(dealInfo) + "','" + SqlText(dealResult) + "','" + SqlText(imgInfo) + "','" + SqlText(status) + "','" + SqlText(lgn) + "')";
                }
                if (actionType == "edit")
                {
                    // An edit writes every column, so callers must send all fields, including
                    // unchanged ones. Any field they leave out is overwritten with an empty
                    // string.
                    sql = "update " + tableName + "\r\n                    set 投诉人姓名 = '" + SqlText(nameValue) + "',手机号码 = '" + SqlText(phoneNumValue) + "',坐标位置 = '" + SqlText(onMapValue) + "',投诉地址 = '" + SqlText(addressValue) + "',投诉小区 = '" + SqlText(complaintCommunity) + "',投诉内容 = '" + SqlText(valueComplaint) + "',投诉来源 = '" + SqlText(sourceValue) + "',事件类型 = '" + SqlText(typeValue) + "',上报时间 = '" + SqlText(receiveTimeValue) + "'";
                    if (string.IsNullOrWhiteSpace(dealTimeValue))
                    {
                        sql += ",投诉处理时间 = NULL";
                    }
                    else
                    {
                        sql += ",投诉处理时间 = '" + SqlText(dealTimeValue) + "'";
                    }
                    // The eight values and id fill placeholders {0} to {8} in order. id is an int,
                    // so it is written inside quotes without escaping.
                    sql += string.Format(",处理人员 = '{0}',登录名 = '{1}',处理方式 = '{2}',处理信息 = '{3}',处理结果 = '{4}',现场图片 = '{5}',事件状态 = '{6}',上报人名称 = '{7}'\r\n" +
                        "                    where ID = '{8}' ", SqlText(dealPeople), SqlText(dealPeopleID), SqlText(dealMethodValue), SqlText(dealInfo), SqlText(dealResult), SqlText(imgInfo), SqlText(status), SqlText(lgn), id);
                }
                DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                if (errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = errMsg + errMsg;
                }
            }
            catch (Exception err)
            {
                errMsg = err.Message;
                statusCode = "EX1001";
            }
        }
        /// <summary>
        /// 删除投诉记录
        /// </summary>
        /// <param name="id"></param>
        /// <param name="tableName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void ComplaintInfoDelete(int id, string tableName, out string statusCode, out string errMsg)
        {
            // Deletes at most the rows whose ID equals id. An id that matches nothing is not
            // reported, because the affected-row count is ignored.
            statusCode = "0000";
            errMsg = "";
            try
            {
                if (string.IsNullOrEmpty(tableName))
                {
                    statusCode = "Ex1001";
                    errMsg = "表名不能为空";
                    return;
                }
                // The table name is bracketed by SqlName; id is an int and needs no escaping.
                DataBaseHelper.ExecuteNonQuery(string.Format("delete from {0} where ID = '{1}'", SqlName(tableName), id), out errMsg);
                if (errMsg != "")
                {
                    statusCode = "1001";
                    errMsg = errMsg + errMsg;
                }

            }
            catch (Exception err)
            {
                errMsg = err.Message;
                statusCode = "EX1001";
            }
        }
        /// <summary>
        /// 维度表插入更新
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public ProductResults<string> EditMarketSummaryData(Stream stream)
        {
            // Reads a form-encoded body whose "params" field holds a JSON array of
            // MarketSummaryData. All entries are merged into 营销汇总表 in one statement.
            ProductResults<string> resProduct = new ProductResults<string>();
            List<string> strSqls = new List<string>();
            try
            {
                using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                {
                    // A missing "params" field makes deserialization throw, and the catch below
                    // reports that as -1001.
                    var strParams = HttpUtility.ParseQueryString(sr.ReadToEnd())["params"];

                    List<MarketSummaryData> strList = JsonConvert.DeserializeObject<List<MarketSummaryData>>(strParams);
                    foreach (MarketSummaryData summaryData in strList)
                    {
                        // An empty currentValue becomes SQL NULL, so the merge clears the stored
                        // value for that Name and Date.
                        if (string.IsNullOrEmpty(summaryData.currentValue))
                        {
                            strSqls.Add("select '" + SqlText(summaryData.name) + "' Name, NULL CurrentValue,'" + SqlText(summaryData.date) + "' Date");
                            continue;
                        }
                        strSqls.Add("select '" + SqlText(summaryData.name) + "' Name,'" + SqlText(summaryData.currentValue) + "' CurrentValue,'" + SqlText(summaryData.date) + "' Date");
                    }
                    // Each entry becomes a one-row select, and union all turns them into the merge
                    // source. Rows are matched on Name and Date: a match updates CurrentValue, and
                    // no match inserts a new row. With an empty array no statement runs and the
                    // call still reports success.
                    if (strSqls.Count > 0)
                    {
                        DataBaseHelper.ExecuteScalar(@"merge into 营销汇总表 local
                                using (" + string.Join(" union all ", strSqls) + @") remote
                                on local.Name = remote.Name and local.Date = remote.Date
                                when matched then update set
                                    CurrentValue = remote.CurrentValue
                                when not matched then insert(Name,CurrentValue,Date)
                                values(remote.Name,remote.CurrentValue,remote.Date);", out resProduct.errMsg);
                        // A failed merge returns status -1002, success false, and the message in
                        // both errMsg and data.
                        if (!string.IsNullOrEmpty(resProduct.errMsg))
                        {
                            resProduct.data.Add("更新失败，" + resProduct.errMsg);
                            resProduct.success = false;
                            resProduct.statusCode = "-1002";
                            return resProduct;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                resProduct.success = false;
                resProduct.statusCode = "-1001";
                resProduct.errMsg = ex.Message;
                return resProduct;
            }
            // Reached only when no error was returned or thrown above.
            resProduct.success = true;
            resProduct.statusCode = "0000";
            return resProduct;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubles each single quote so the value stays inside one quoted SQL literal; for
            // example it's becomes it''s. Null becomes an empty string. The result is meaningful
            // only when placed between single quotes.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 以方括号包裹SQL标识符
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string SqlName(string name)
        {
            // Splits on dots and trims spaces and brackets from each part. Any remaining ] is
            // doubled, and each part is wrapped in brackets. For example, "dbo.T" and "[dbo].[T]"
            // both become [dbo].[T]. A null name throws.
            return string.Join(".", name.Split('.').Select(p => "[" + p.Trim().Trim('[', ']').Replace("]", "]]") + "]"));
        }
    }
}
