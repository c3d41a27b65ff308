-- Tables of 039_CityServerIntegratedServer (CityServer.IntegratedServer), on the connections of the solution
-- (ConfCenter/default/ConnectionString.xml), all in this database here:
--   scada: the duty rosters (业务类型, 当班人员, 当班信息) and the main valves (主控阀门);
--   cis:   the gas users' monthly consumption (chanzhi_mx) and its alarm rates (AlertLimitSetting);
--   gas:   the gas suppliers (supplier), their daily intake (Daily_Inlet), the readings (cbmx, dzmx).
-- 用气报警记录 is made by the service itself (UserAlarmOper.CalQlAlarmPre).
-- The hotline, video link and emergency tables (HotlineCase, VideoLinkData, 应急物资...) are made by the service itself.
CREATE TABLE 业务类型 (
    编号 int IDENTITY(1,1) PRIMARY KEY,
    业务类型 nvarchar(50)
);

CREATE TABLE 当班人员 (
    编号 int PRIMARY KEY,
    姓名 nvarchar(50),
    部门 nvarchar(100),
    业务类型 int
);

CREATE TABLE 当班信息 (
    编号 int IDENTITY(1,1) PRIMARY KEY,
    换班时间 datetime,
    当班人员 int,
    登录名 nvarchar(50),
    业务类型 int,
    角色 nvarchar(50)
);

CREATE TABLE 主控阀门 (
    编号 nvarchar(50) PRIMARY KEY,
    SIM编号 nvarchar(50),
    名称 nvarchar(100),
    类型 nvarchar(50),
    区域 nvarchar(100),
    x float,
    y float,
    LastValue int,
    LastTime datetime,
    目的指令 int,
    操作状态 nvarchar(50),
    上次操作时间 datetime,
    指令超时时间 int
);

CREATE TABLE chanzhi_mx (
    yhm nvarchar(100),
    yhh nvarchar(50),
    nian int,
    yue int,
    ql float,
    -- the monthly count of the readings (UserAlarmOper.Statistics_chanzhimx) and the alarms read from it
    fgs varchar(50),
    jlql float,
    tjql float,
    jfql float,
    cz float,
    cust_type_name varchar(50),
    cust_subtype_name varchar(50),
    meter_type varchar(50),
    community varchar(50),
    real_read_date datetime,
    staff_name varchar(50),
    mr_staff_id varchar(50),
    minPrice float,
    maxPrice float,
    read_period varchar(50),
    pro_name varchar(100),
    read_way varchar(50),
    -- gas: the month's gas by branch and customer kind (GetGasByKhlxAndFgs)
    fgs_id int,
    khlx_id int,
    khlxdl_id int
);

-- cis: the users' meters (bjmx) and the IoT meters' billing at the meter (wlw_bdjf) and the centre (wlw_zxjf),
-- which the monthly count (Statistics_chanzhimx) reads with the readings (cbmx)
CREATE TABLE bjmx (
    user_no varchar(50),
    cust_name varchar(100),
    dept_name varchar(100),
    meter_no varchar(50),
    meter_type varchar(50),
    community varchar(100),
    cust_type varchar(10),
    cust_type_name varchar(50),
    cust_subtype_name varchar(50),
    staff_name varchar(50),
    mr_staff_id varchar(50),
    mr_plan_no varchar(50),
    mr_plan_name varchar(100),
    read_order varchar(50),
    cust_mobile varchar(50),
    last_docimasy_date datetime,
    -- the address's state and the meter's place (GetUserData)
    addr_status varchar(10),
    install_position_name varchar(50),
    -- the day the gas was first lit (GetSecurityCheckByYear: the users due a check in a year)
    fired_date datetime
);

CREATE TABLE wlw_bdjf (
    meter_no varchar(50),
    cumulate_amt float,
    cumulate_qty float,
    price float,
    create_time datetime
);

CREATE TABLE wlw_zxjf (
    meter_no varchar(50),
    CREDIT_AMT float,
    CREDIT_QTY float,
    price float,
    create_time datetime
);

-- gas: the branches (fgs), the customer kinds (kehulx) and the registered users by kind (用户统计表)
CREATE TABLE fgs (
    id int IDENTITY(1,1) PRIMARY KEY,
    fgs_idx int,
    mc nvarchar(100),
    fgs_id varchar(50)
);

CREATE TABLE kehulx (
    khlx_id varchar(50),
    khlx_idx int,
    khlxdl_id int,
    mc nvarchar(50)
);

CREATE TABLE 用户统计表 (
    分公司 nvarchar(100),
    年 int,
    月 int,
    总入册合计 int,
    工商 int,
    居民 int,
    壁挂炉 int,
    低保 int,
    工业 int,
    公福 int,
    加气站 int,
    民用 int,
    商业 int,
    小商业 int,
    直供 int
);

-- cis: the monthly alarm rates (UserAlarmOper.RecordLimitVal, GetGasLimit)
CREATE TABLE AlertLimitSetting (
    nian int,
    yue int,
    addLimit varchar(50),
    misLimit varchar(50)
);

-- gas: the readings' details (cbmx) and the users' addresses (dzmx) of the over-read households (GetCBHS)
CREATE TABLE cbmx (
    user_no varchar(50),
    cust_name varchar(100),
    cust_type int,
    real_read_date datetime,
    this_read_condition varchar(50),
    staff_name varchar(50),
    mr_staff_id varchar(50),
    this_qty float,
    adjust_qty float,
    billing_qty float,
    payable_amt float,
    unit_price1 float,
    unit_price2 float,
    unit_price3 float,
    read_period varchar(50),
    pro_name varchar(100),
    read_way varchar(50)
);

CREATE TABLE dzmx (
    user_no varchar(50),
    community varchar(100),
    dept_name varchar(100),
    street varchar(100),
    addr_status varchar(10),
    -- the users' kinds and reader (GetUseCount, GetUserData)
    cust_type varchar(10),
    cust_type_name varchar(50),
    cust_subtype_name varchar(50),
    staff_name varchar(50)
);

-- gas: the suppliers' daily intake (QuaviRo's EditDailyInLet)
CREATE TABLE Daily_Inlet (
    ID int IDENTITY(1,1) PRIMARY KEY,
    supplierID varchar(50),
    fillingTime varchar(50),
    fillingMan varchar(50),
    yesterdayInlet varchar(50),
    tomorrowReply varchar(50),
    gasType varchar(50),
    readme varchar(200),
    name varchar(100),
    gasline varchar(100)
);

-- scada: the special safety checks (安全专项管理)
CREATE TABLE 安全专项管理 (
    编号 int IDENTITY(1,1) PRIMARY KEY,
    被检查单位 nvarchar(100),
    检查类型 nvarchar(50),
    检查时间 varchar(50),
    检查内容 nvarchar(1000),
    整改内容 nvarchar(1000),
    复查结果 nvarchar(1000),
    上报人 nvarchar(50),
    上报时间 varchar(50),
    上报部门 nvarchar(100)
);

-- scada ([PIMS]): the heat plants' indexes, each a unit's (SHB) reading (NR) at a sensor (TagName)
CREATE TABLE SelectIndex (
    DC nvarchar(100),
    CHQ nvarchar(50),
    SHB nvarchar(100),
    NR nvarchar(50),
    TagName nvarchar(50)
);

CREATE TABLE supplier (
    ID int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(100),
    gastype nvarchar(50),
    InorOut nvarchar(50),
    readme nvarchar(200),
    contacts nvarchar(50),
    tel nvarchar(50),
    pipename nvarchar(100),
    gasline nvarchar(100),
    upFileList nvarchar(max)
);

-- scada: the duty shift's handover items (交换班: GetChangeDutys, AddChangeDutys, DeleteChangeDuty, UpadteChangeDuty)
CREATE TABLE 交换班 (
    编号 int IDENTITY(1,1) PRIMARY KEY,
    创建时间 varchar(50),
    创建人 nvarchar(50),
    创建人部门 nvarchar(100),
    类型 nvarchar(50),
    详情 nvarchar(1000),
    是否完成 int,
    可见部门 nvarchar(500),
    是否删除 int
);

-- scada: the production safety checks (安全生产检查) and the anti-terror checks (安全反恐管理), as the special ones
CREATE TABLE 安全生产检查 (
    编号 int IDENTITY(1,1) PRIMARY KEY,
    被检查单位 nvarchar(100),
    检查时间 varchar(50),
    检查内容 nvarchar(1000),
    整改内容 nvarchar(1000),
    复查结果 nvarchar(1000),
    上报人 nvarchar(50),
    上报时间 varchar(50),
    上报部门 nvarchar(100)
);

CREATE TABLE 安全反恐管理 (
    编号 int IDENTITY(1,1) PRIMARY KEY,
    被检查单位 nvarchar(100),
    检查时间 varchar(50),
    检查内容 nvarchar(1000),
    整改内容 nvarchar(1000),
    复查结果 nvarchar(1000),
    上报人 nvarchar(50),
    上报时间 varchar(50),
    上报部门 nvarchar(100)
);

-- gas: the emergency resources, files, teams, drill plans, processes, summaries and improvements (QuaviRo's)
CREATE TABLE EmergencyResources (
    ID int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(100),
    firstLevel nvarchar(100),
    secondaryLevel nvarchar(100),
    quantity nvarchar(50),
    site nvarchar(200),
    director nvarchar(50),
    phone nvarchar(50)
);

CREATE TABLE EmergencyFile (
    ID int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(100),
    type nvarchar(50),
    summary nvarchar(1000),
    enclosureUrl nvarchar(500),
    remark nvarchar(500),
    editTime varchar(50),
    Editor nvarchar(50),
    fileId nvarchar(100)
);

CREATE TABLE EmergencyResponseTeam (
    ID int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(100),
    contents nvarchar(1000),
    leader nvarchar(50),
    phone nvarchar(50),
    members nvarchar(1000)
);

CREATE TABLE EmergencyDrillPlan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(100),
    purpose nvarchar(1000),
    principle nvarchar(1000),
    requirement nvarchar(1000),
    planCategory nvarchar(100),
    department nvarchar(100),
    drillType nvarchar(100),
    drillTime varchar(50),
    remarks nvarchar(1000),
    drillsOrNot nvarchar(50)
);

CREATE TABLE EmergencyDrillProcess (
    ID int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(100),
    alarmDisposal nvarchar(1000),
    consoleDisposal nvarchar(1000),
    emergencyResources nvarchar(1000),
    headquartersDisposal nvarchar(1000),
    emergencyManagement nvarchar(1000),
    [end] nvarchar(1000),
    principle nvarchar(1000)
);

CREATE TABLE DrillSummary (
    ID int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(100),
    alarmResults nvarchar(1000),
    alarmDuration nvarchar(50),
    consoleResults nvarchar(1000),
    consoleDuration nvarchar(50),
    usage nvarchar(1000),
    confirmationDuration nvarchar(50),
    headquartersResults nvarchar(1000),
    headquartersDuration nvarchar(50),
    responseResults nvarchar(1000),
    responseDuration nvarchar(50),
    disposalResults nvarchar(1000),
    disposalDuration nvarchar(50)
);

CREATE TABLE ImprovementMeasures (
    ID int IDENTITY(1,1) PRIMARY KEY,
    name nvarchar(100),
    alarmOptimization nvarchar(1000),
    consoleOptimization nvarchar(1000),
    resourceOptimization nvarchar(1000),
    headquartersOptimization nvarchar(1000),
    responseOptimization nvarchar(1000)
);

-- gas: the suppliers' yearly plans (Supplier_Plan) and the week's supply plan (Daily_Plan)
CREATE TABLE Supplier_Plan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    supplierID nvarchar(50),
    fillingTime varchar(50),
    fillingManID nvarchar(50),
    annualPlan nvarchar(50),
    readme nvarchar(1000),
    january nvarchar(50),
    february nvarchar(50),
    march nvarchar(50),
    april nvarchar(50),
    may nvarchar(50),
    june nvarchar(50),
    july nvarchar(50),
    august nvarchar(50),
    september nvarchar(50),
    october nvarchar(50),
    november nvarchar(50),
    december nvarchar(50)
);

CREATE TABLE Daily_Plan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    yesterdaySupply nvarchar(50),
    yesterdayInlet nvarchar(50),
    fillingTime varchar(50),
    fillingMan nvarchar(50),
    todayPlan nvarchar(50),
    day1Plan nvarchar(50),
    day2Plan nvarchar(50),
    day3Plan nvarchar(50),
    day4Plan nvarchar(50),
    day5Plan nvarchar(50),
    day6Plan nvarchar(50),
    readme nvarchar(1000),
    yesterdayStoCNG nvarchar(50),
    yesterdayStoLNG nvarchar(50),
    yesterdayStoPIPE nvarchar(50)
);

-- The video platform's regions: their shapes and the stations they hang on (Product's SetHiKRegionLocation,
-- SetHiKLocationHangup, GetHiKRegionLocation; the last adds stationID, name and stationName where they lack)
CREATE TABLE civ_hik_regions (
    id int IDENTITY(1,1) PRIMARY KEY,
    code nvarchar(100),
    geometry nvarchar(max),
    stationID int,
    name varchar(500),
    stationName varchar(500)
);

-- workflow: the projects' investment information (IxraLin's UpdateInvestInfo, DeleteInvestInfo, GetInvestInfo)
CREATE TABLE 工程项目信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工程编码 nvarchar(100),
    工程名称 nvarchar(200),
    施工员 nvarchar(50),
    项目负责部门 nvarchar(100),
    工程责任人 nvarchar(50),
    工程类型 nvarchar(50),
    工程状态 nvarchar(50),
    工程级别 nvarchar(50),
    管理组织 nvarchar(100),
    建设单位 nvarchar(100),
    工程地址 nvarchar(200),
    坐标 nvarchar(max),
    开工时间 varchar(50),
    成本 nvarchar(50),
    验收时间 varchar(50),
    竣工资料 nvarchar(500)
);

-- gas: the branches' gas use by meter kind and month (GasUseData: GetGasUseData) and the readings' state by month
-- (GasReadData: GetReadDataByMonth)
CREATE TABLE GasUseData (
    ID int IDENTITY(1,1) PRIMARY KEY,
    bj nvarchar(50),
    rq datetime,
    ql float,
    cust_type nvarchar(50),
    dept_name nvarchar(100),
    community nvarchar(100)
);

CREATE TABLE GasReadData (
    ID int IDENTITY(1,1) PRIMARY KEY,
    [date] datetime,
    zt nvarchar(50),
    [state] nvarchar(50),
    hs int,
    ql float,
    cust_type nvarchar(50),
    dept_name nvarchar(100),
    community nvarchar(100)
);

-- The dispatch day report (DayReportQuery, DayReportSave, ExportDayReport): the plants' production (水厂), the
-- quality by department (水质), the water moved between areas (区域调水) and the totals and notes (汇总及说明)
CREATE TABLE 水厂 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    部门 nvarchar(50),
    制水量 nvarchar(50),
    供水量 nvarchar(50),
    电耗 nvarchar(50),
    矾耗 nvarchar(50),
    氯耗 nvarchar(50),
    氧耗 nvarchar(50),
    浊度竞赛标准 nvarchar(50),
    浊度基本标准 nvarchar(50),
    浊度均值 nvarchar(50),
    pH均值 nvarchar(50),
    pH合格率 nvarchar(50),
    余氯均值 nvarchar(50),
    余氯合格率 nvarchar(50),
    日期 varchar(50)
);

CREATE TABLE 水质 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    部门 nvarchar(50),
    浊度均值 nvarchar(50),
    [浊度≤1NTU] nvarchar(50),
    [浊度浮动+0.4] nvarchar(50),
    余氯均值 nvarchar(50),
    余氯合格率 nvarchar(50),
    压力均值 nvarchar(50),
    压力合格率 nvarchar(50),
    日期 varchar(50)
);

CREATE TABLE 区域调水 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    部门 nvarchar(50),
    调水量 nvarchar(50),
    日期 varchar(50)
);

CREATE TABLE 汇总及说明 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    总制水量 nvarchar(50),
    总供水量 nvarchar(50),
    水厂生产及供水情况 nvarchar(2000),
    备注 nvarchar(2000),
    日期 varchar(50),
    编制人 nvarchar(50),
    校核人 nvarchar(50)
);

-- gas: the large users (large_customer, the kind "big" of QuaviRo.GetUserTable) and their yearly plans
-- (LargeCustomer_Plan, GetUserPlanTable's); the other kinds' tables (gxq_..._customer, gxq_..._Plan) have the same columns
CREATE TABLE large_customer (
    ID int IDENTITY(1,1) PRIMARY KEY,
    userNo nvarchar(50),
    contractNo nvarchar(50),
    Openvolume nvarchar(50),
    meterNo nvarchar(50),
    username nvarchar(100),
    usertype nvarchar(50),
    meterbookNo nvarchar(50),
    Usetype nvarchar(50),
    contacts nvarchar(50),
    tel nvarchar(50),
    wechat nvarchar(50),
    address nvarchar(200),
    openDate varchar(50),
    transferDate varchar(50),
    closeDate varchar(50),
    Region nvarchar(100),
    GISkey nvarchar(100),
    upFileList nvarchar(1000),
    Useline nvarchar(100),
    heatStation nvarchar(100)
);

CREATE TABLE LargeCustomer_Plan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LargeCustomerID nvarchar(50),
    fillingTime varchar(50),
    fillingManID nvarchar(50),
    annualPlan nvarchar(50),
    readme nvarchar(1000),
    january nvarchar(50),
    february nvarchar(50),
    march nvarchar(50),
    april nvarchar(50),
    may nvarchar(50),
    june nvarchar(50),
    july nvarchar(50),
    august nvarchar(50),
    september nvarchar(50),
    october nvarchar(50),
    november nvarchar(50),
    december nvarchar(50),
    upFileList nvarchar(1000)
);

-- The project custody events (工程监护事件表: RenmeVex/GetProjectCustodyTypeNum, ...WithPaging) and the local pipe
-- rebuilding events (局部管网改造事件表: the ...Process operations, by 改管原因)
CREATE TABLE 工程监护事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工程名称 nvarchar(200),
    工程类型 nvarchar(50),
    处理站点 nvarchar(100),
    事件状态 nvarchar(50),
    上报人名称 nvarchar(50),
    上报时间 datetime,
    施工区域 nvarchar(200),
    施工单位 nvarchar(200)
);

CREATE TABLE 局部管网改造事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工程名称 nvarchar(200),
    改管原因 nvarchar(100),
    处理站点 nvarchar(100),
    事件状态 nvarchar(50),
    上报人名称 nvarchar(50),
    上报时间 datetime,
    施工区域 nvarchar(200),
    -- RenmeVexBi/GetPartPipeNetworkTotal: the length changed (text, summed where ISNUMERIC).
    长度 nvarchar(50)
);

-- The gas volume statistics (PeltaTra's getGasVolume, getGasAlarmInfos, getGasVolumeAndIncome, getGasNatureProportion,
-- getCompanyList, getWaterNatureType): the branches' monthly volumes by kind, their volume and income, the kinds and
-- the branches
CREATE TABLE WaterSumVolume (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ReadDate datetime,
    AreaName nvarchar(100),
    xiaoqu nvarchar(100),
    用水性质 nvarchar(50),
    sumVolume float,
    sumVolumeLastMonth float,
    sumVolumeLastYearM float,
    avgVolLastY float
);

CREATE TABLE WaterVolumeAndIncome (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ReadDate varchar(50),
    AreaName nvarchar(100),
    WaterNature nvarchar(50),
    sumVolume float,
    sumActualCharge float
);

CREATE TABLE WaterNatureType (
    ID int IDENTITY(1,1) PRIMARY KEY,
    WaterNature nvarchar(50)
);

CREATE TABLE WaterAreaType (
    ID int IDENTITY(1,1) PRIMARY KEY,
    areaName nvarchar(100)
);

-- scada: the dispatch logs (调度日志: SendLog, GetLogInfo, GetHisLogInfo, DeleteLog), their kinds of a business
-- (日志类型: GetLogTypes) and the logs each user pinned or hid (日志置顶隐藏: HideTopLogs, ShowTopLogs)
CREATE TABLE 调度日志 (
    编号 int IDENTITY(1,1) PRIMARY KEY,
    发布内容 nvarchar(2000),
    发布时间 varchar(50),
    发布人 nvarchar(50),
    当班人员 nvarchar(200),
    日志类型 int,
    是否置顶 int,
    是否删除 int,
    可见部门 nvarchar(500),
    交接班编号 int
);

CREATE TABLE 日志类型 (
    编号 int IDENTITY(1,1) PRIMARY KEY,
    日志类型 nvarchar(50),
    业务类型 int
);

CREATE TABLE 日志置顶隐藏 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    日志编号 int,
    登录名 nvarchar(50)
);

-- The plant's equipment archive (WeldaTro; the JiMo/ queries GetSBQX, GetYFWHData, GetDQGZData, GetJXJLData, whose own SQL
-- names these tables, JXJL and SBBM under the owner JSERP8): the equipment codes with their code path (SBBM_BMGX, "A/B/C"),
-- the defects and their dictionaries, the preventive maintenance, the regular work and the repair records.
CREATE TABLE SBBM (
    SBBM_SBBM nvarchar(50) PRIMARY KEY,
    SBBM_BMGX nvarchar(500)
);

CREATE TABLE SBJBXX (SBJBXX_SBID nvarchar(50) PRIMARY KEY);
CREATE TABLE SBQXBZ (SBQXBZ_BZBH nvarchar(50) PRIMARY KEY, SBQXBZ_BZMC nvarchar(100), SBQXBZ_ZYID nvarchar(50));
CREATE TABLE SBQXYY (SBQXYY_YYID nvarchar(50) PRIMARY KEY, SBQXYY_YYJS nvarchar(200));
CREATE TABLE SBQXXX (SBQXXX_XXID nvarchar(50) PRIMARY KEY, SBQXXX_QXXX nvarchar(200));
CREATE TABLE SBQXLB (SBQXLB_LBID nvarchar(50) PRIMARY KEY, SBQXLB_LBMC nvarchar(100));
CREATE TABLE SBQXCLQK (SBQXCLQK_QKID nvarchar(50) PRIMARY KEY, SBQXCLQK_CLQK nvarchar(200), SBQXCLQK_YXQX nvarchar(50));
CREATE TABLE YXZY (YXZY_ZYID nvarchar(50) PRIMARY KEY, YXZY_ZYMC nvarchar(100));
CREATE TABLE SBQXCLCS (SBQXCLCS_CSID nvarchar(50) PRIMARY KEY, SBQXCLCS_CSMC nvarchar(200));
CREATE TABLE SBSLJZ (SBSLJZ_SLJZID nvarchar(50) PRIMARY KEY, SBSLJZ_SLJZMC nvarchar(100));
CREATE TABLE GC (GC_GCID nvarchar(50) PRIMARY KEY, GC_GCMC nvarchar(100));

CREATE TABLE SBQX (
    SBQX_QXID nvarchar(50) PRIMARY KEY,
    SBQX_FXSJ datetime, SBQX_FXBZ nvarchar(50), SBQX_FXR nvarchar(50), SBQX_SBID nvarchar(50), SBQX_SBBM nvarchar(50),
    SBQX_QXBW nvarchar(200), SBQX_QXLB nvarchar(50), SBQX_SSZY nvarchar(50), SBQX_KFGJ nvarchar(50), SBQX_XXID nvarchar(50),
    SBQX_XXMS nvarchar(500), SBQX_APQX nvarchar(50), SBQX_YXQZ nvarchar(50), SBQX_LXSJ datetime, SBQX_LXBZ nvarchar(50),
    SBQX_LXR nvarchar(50), SBQX_QXZD nvarchar(50), SBQX_JHXQSJ datetime, SBQX_XQKSSJ datetime, SBQX_XQJSSJ datetime,
    SBQX_XQZYNR nvarchar(500), SBQX_XQFZR nvarchar(50), SBQX_CLQK nvarchar(50), SBQX_XYTS nvarchar(50), SBQX_SLCD nvarchar(50),
    SBQX_CSID nvarchar(50), SBQX_WFHANDLER nvarchar(50), SBQX_YYID nvarchar(50), SBQX_SBMC nvarchar(100),
    SBQX_YXYSYJ nvarchar(200), SBQX_YXYSQZ nvarchar(50), SBQX_YXYSCS nvarchar(200), SBQX_YXYSSJ datetime, SBQX_JXYSYJ nvarchar(200),
    SBQX_SLJZ nvarchar(50), SBQX_JXYSQZ nvarchar(50), SBQX_JXYSSJ datetime, SBQX_DJYSQZ nvarchar(50), SBQX_DJYSSJ datetime,
    SBQX_DOCGRPID nvarchar(50), SBQX_FJS int, SBQX_GCID nvarchar(50), SBQX_GDWHBZ nvarchar(1), SBQX_SFBZ nvarchar(1)
);

CREATE TABLE SBYFWHJL (
    SBYFWHJL_WFID nvarchar(50), SBYFWHJL_WFINST nvarchar(50), SBYFWHJL_GZRQ datetime, SBYFWHJL_XH int, SBYFWHJL_XMBH nvarchar(50),
    SBYFWHJL_XMMC nvarchar(100), SBYFWHJL_FLID nvarchar(50), SBYFWHJL_WHNR nvarchar(500), SBYFWHJL_WHBZ nvarchar(500),
    SBYFWHJL_SBBM nvarchar(50), SBYFWHJL_SBMC nvarchar(100), SBYFWHJL_ZRBM nvarchar(50), SBYFWHJL_BZBH nvarchar(50),
    SBYFWHJL_CLR nvarchar(50), SBYFWHJL_CLSJ datetime, SBYFWHJL_FXWT nvarchar(500), SBYFWHJL_CLJG nvarchar(500),
    SBYFWHJL_DOCGRPID nvarchar(50), SBYFWHJL_FJS int, SBYFWHJL_BZ nvarchar(500), SBYFWHJL_WHR nvarchar(50),
    SBYFWHJL_WHRID nvarchar(50), SBYFWHJL_WHSJ datetime
);

CREATE TABLE YXDQGZQK (
    YXDQGZQK_DQGZID nvarchar(50) PRIMARY KEY, YXDQGZQK_GZRQ datetime, YXDQGZQK_BC nvarchar(50), YXDQGZQK_BCMC nvarchar(50),
    YXDQGZQK_ZBID nvarchar(50), YXDQGZQK_ZBMC nvarchar(50), YXDQGZQK_GZQK nvarchar(500), YXDQGZQK_CZR nvarchar(50),
    YXDQGZQK_CZSJ datetime, YXDQGZQK_JSSJ datetime, YXDQGZQK_JHR nvarchar(50), YXDQGZQK_SHR nvarchar(50), YXDQGZQK_SHRQ datetime,
    YXDQGZQK_GCID nvarchar(50), YXDQGZQK_DOCGRPID nvarchar(50), YXDQGZQK_FJS int, YXDQGZQK_WHR nvarchar(50),
    YXDQGZQK_WHRID nvarchar(50), YXDQGZQK_WHSJ datetime, YXDQGZQK_WFID nvarchar(50), YXDQGZQK_WFINST nvarchar(50)
);

CREATE TABLE YXDQGZNR (YXDQGZNR_DQGZID nvarchar(50), YXDQGZNR_SBBM nvarchar(50), YXDQGZNR_GZNR nvarchar(500));

CREATE TABLE JXJL (
    JXJL_JXJLBH nvarchar(50) PRIMARY KEY, JXJL_JXFLBM nvarchar(50), JXJL_BMID nvarchar(50), JXJL_BZBH nvarchar(50),
    JXJL_ZRRGH nvarchar(50), JXJL_ZRRID nvarchar(50), JXJL_ZRR nvarchar(50), JXJL_ZYID nvarchar(50), JXJL_JZID nvarchar(50),
    JXJL_SBBM nvarchar(50), JXJL_SBMC nvarchar(100), JXJL_JXKSSJ datetime, JXJL_JXJSSJ datetime, JXJL_XQZT nvarchar(50),
    JXJL_JXNR nvarchar(500), JXJL_QXCS nvarchar(500), JXJL_YLWT nvarchar(500), JXJL_BZ nvarchar(500), JXJL_WHR nvarchar(50),
    JXJL_WHRID nvarchar(50), JXJL_WHSJ datetime, JXJL_FJS int, JXJL_DOCGRPID nvarchar(50)
);

-- The water sales' statistics (Product: GetWaterChargeType, GetWaterUserCountByUserType, GetUserChangeData, GetSalesVolumeHistory...;
-- IxraLin: GetWaterBusinessData), on the main connection: the ways of paying, the branch centres (a meter's regionID is a
-- WaterRegionType's ID), the meters' business orders (opening, change, cancel: businessType) and 018's meters' kind of user
-- (ishb), centre and nature of use (WaterNatureID, a WaterNatureType's ID, whose 用水性质 Product reads).
CREATE TABLE WaterChargeModeType (
    ID int IDENTITY(1,1) PRIMARY KEY,
    缴费方式 nvarchar(50)
);

CREATE TABLE WaterRegionType (
    ID int IDENTITY(1,1) PRIMARY KEY,
    regionName nvarchar(50),
    regionTypeID int
);

CREATE TABLE WaterMeterBusiness (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserID float,
    businessType nvarchar(50),
    changeTime datetime,
    createTime datetime,
    endTime datetime
);

ALTER TABLE WaterMeterInfo ADD ishb nvarchar(50) NULL;
ALTER TABLE WaterMeterInfo ADD regionID int NULL;
ALTER TABLE WaterMeterInfo ADD WaterNatureID int NULL;
ALTER TABLE WaterNatureType ADD 用水性质 nvarchar(50) NULL;

-- gas: the branches (area: a customer's ownership code starts with its dept_out_code), the customer system's work
-- orders (cisgd) and their kinds (workorder_type), the residential communities with the ring (area) each is put in
-- (jmxqmx) and the monthly reading book (cbbc: households to read, billed gas, reading period yyyymm..., the reader);
-- read by GetPdsAreaList, GetVillageList, EditVillageArea, GetJmLargeGasData, GetCisNumByType, GetworkNumByStaion,
-- GetCisCount and GetCaseManageNum; an address's state (dzmx.addr_status) by GetCisCount.
-- gas: the billing system's charges (cost_record: the kind of business, the tenant, the customer's kind, when the charge
-- was made, when its payment began and when it was paid, its state, the branch dept_id of area), read by
-- GetGasChargeDataNew (GetGasChargeData). The checks of a year (ajjlx_<year>: user_no, user_name, ajname, stores_name,
-- safecheck_name, exec_time, user_type, cust_type) and the readings of a year (WaterUseInfo<year>, main connection: ID,
-- USERID, READDATE, WATERVOLUME, ISCHARGE, SHOULDCHARGE, ACTUALCHARGE, stationName) are made by the billing system's
-- syncs, one table a year, which no file holds: the service only reads them.
-- The meter reading's month by station (MeterReadHistory: readdate yyyy-MM, the meters to read and those read) and the
-- stations' service centres (AreaTypes), read by GetMeterReadAnalysisData (getMeterReadAnalysisData).
CREATE TABLE MeterReadHistory (
    ID int IDENTITY(1,1) PRIMARY KEY,
    readdate varchar(7),
    stationName nvarchar(50),
    ShouldRead int,
    actualRead int
);

CREATE TABLE AreaTypes (
    ID int IDENTITY(1,1) PRIMARY KEY,
    stationName nvarchar(50),
    areaName nvarchar(50)
);

CREATE TABLE cost_record (
    ID int IDENTITY(1,1) PRIMARY KEY,
    dept_id varchar(20),
    business_type varchar(10),
    tenant_id varchar(50),
    cust_type varchar(10),
    state varchar(10),
    payable_amt float,
    cost_produce_date datetime,
    begin_pay_date datetime,
    pay_time datetime
);

CREATE TABLE area (
    ID int IDENTITY(1,1) PRIMARY KEY,
    dept_id varchar(20),
    dept_name varchar(100),
    dept_out_code varchar(50)
);

CREATE TABLE workorder_type (
    id varchar(20) PRIMARY KEY,
    name varchar(100)
);

CREATE TABLE cisgd (
    id int IDENTITY(1,1) PRIMARY KEY,
    user_no varchar(50),
    type_id varchar(20),
    ownership varchar(50),
    create_time datetime
);

CREATE TABLE jmxqmx (
    ID int IDENTITY(1,1) PRIMARY KEY,
    dept_id varchar(20),
    dept_name varchar(100),
    street varchar(100),
    community varchar(100),
    area varchar(50)
);

CREATE TABLE cbbc (
    dept_id varchar(20),
    street varchar(100),
    community varchar(100),
    stores_name varchar(100),
    staff_name varchar(50),
    cust_type varchar(10),
    read_period varchar(20),
    real_num float,
    billing_qty float
);

-- gas: the large users' readings (QuaviRo's UpdateLargeGas, GetLargeGasList: CustomerUse_Info for the kind big and an
-- unknown kind), and the other kinds' users, plans and readings (GetUserTable, GetUserPlanTable, GetUseGasTable: the
-- kinds ordinary, gas, rl (heat, with its heat station), common, resident, rg (read), jzgr (central heating)), as big's.
CREATE TABLE CustomerUse_Info (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserNo nvarchar(50),
    meterNo nvarchar(50),
    ReadTime datetime,
    Reader nvarchar(50),
    ReaderID int,
    EndMark nvarchar(50),
    ShouldCharge nvarchar(50),
    userName nvarchar(100),
    useGasVolume nvarchar(50),
    useLine nvarchar(100)
);

CREATE TABLE gxq_ordinary_customer (
    ID int IDENTITY(1,1) PRIMARY KEY,
    userNo nvarchar(50),
    contractNo nvarchar(50),
    Openvolume nvarchar(50),
    meterNo nvarchar(50),
    username nvarchar(100),
    usertype nvarchar(50),
    meterbookNo nvarchar(50),
    Usetype nvarchar(50),
    contacts nvarchar(50),
    tel nvarchar(50),
    wechat nvarchar(50),
    address nvarchar(200),
    openDate varchar(50),
    transferDate varchar(50),
    closeDate varchar(50),
    Region nvarchar(100),
    GISkey nvarchar(100),
    upFileList nvarchar(1000),
    Useline nvarchar(100),
    heatStation nvarchar(100)
);

CREATE TABLE gxq_gas_customer (
    ID int IDENTITY(1,1) PRIMARY KEY,
    userNo nvarchar(50),
    contractNo nvarchar(50),
    Openvolume nvarchar(50),
    meterNo nvarchar(50),
    username nvarchar(100),
    usertype nvarchar(50),
    meterbookNo nvarchar(50),
    Usetype nvarchar(50),
    contacts nvarchar(50),
    tel nvarchar(50),
    wechat nvarchar(50),
    address nvarchar(200),
    openDate varchar(50),
    transferDate varchar(50),
    closeDate varchar(50),
    Region nvarchar(100),
    GISkey nvarchar(100),
    upFileList nvarchar(1000),
    Useline nvarchar(100),
    heatStation nvarchar(100)
);

CREATE TABLE gxq_heat_customer (
    ID int IDENTITY(1,1) PRIMARY KEY,
    userNo nvarchar(50),
    contractNo nvarchar(50),
    Openvolume nvarchar(50),
    meterNo nvarchar(50),
    username nvarchar(100),
    usertype nvarchar(50),
    meterbookNo nvarchar(50),
    Usetype nvarchar(50),
    contacts nvarchar(50),
    tel nvarchar(50),
    wechat nvarchar(50),
    address nvarchar(200),
    openDate varchar(50),
    transferDate varchar(50),
    closeDate varchar(50),
    Region nvarchar(100),
    GISkey nvarchar(100),
    upFileList nvarchar(1000),
    Useline nvarchar(100),
    heatStation nvarchar(100)
);

CREATE TABLE gxq_common_customer (
    ID int IDENTITY(1,1) PRIMARY KEY,
    userNo nvarchar(50),
    contractNo nvarchar(50),
    Openvolume nvarchar(50),
    meterNo nvarchar(50),
    username nvarchar(100),
    usertype nvarchar(50),
    meterbookNo nvarchar(50),
    Usetype nvarchar(50),
    contacts nvarchar(50),
    tel nvarchar(50),
    wechat nvarchar(50),
    address nvarchar(200),
    openDate varchar(50),
    transferDate varchar(50),
    closeDate varchar(50),
    Region nvarchar(100),
    GISkey nvarchar(100),
    upFileList nvarchar(1000),
    Useline nvarchar(100),
    heatStation nvarchar(100)
);

CREATE TABLE gxq_resident_customer (
    ID int IDENTITY(1,1) PRIMARY KEY,
    userNo nvarchar(50),
    contractNo nvarchar(50),
    Openvolume nvarchar(50),
    meterNo nvarchar(50),
    username nvarchar(100),
    usertype nvarchar(50),
    meterbookNo nvarchar(50),
    Usetype nvarchar(50),
    contacts nvarchar(50),
    tel nvarchar(50),
    wechat nvarchar(50),
    address nvarchar(200),
    openDate varchar(50),
    transferDate varchar(50),
    closeDate varchar(50),
    Region nvarchar(100),
    GISkey nvarchar(100),
    upFileList nvarchar(1000),
    Useline nvarchar(100),
    heatStation nvarchar(100)
);

CREATE TABLE gxq_read_customer (
    ID int IDENTITY(1,1) PRIMARY KEY,
    userNo nvarchar(50),
    contractNo nvarchar(50),
    Openvolume nvarchar(50),
    meterNo nvarchar(50),
    username nvarchar(100),
    usertype nvarchar(50),
    meterbookNo nvarchar(50),
    Usetype nvarchar(50),
    contacts nvarchar(50),
    tel nvarchar(50),
    wechat nvarchar(50),
    address nvarchar(200),
    openDate varchar(50),
    transferDate varchar(50),
    closeDate varchar(50),
    Region nvarchar(100),
    GISkey nvarchar(100),
    upFileList nvarchar(1000),
    Useline nvarchar(100),
    heatStation nvarchar(100)
);

CREATE TABLE gxq_centralHeat_customer (
    ID int IDENTITY(1,1) PRIMARY KEY,
    userNo nvarchar(50),
    contractNo nvarchar(50),
    Openvolume nvarchar(50),
    meterNo nvarchar(50),
    username nvarchar(100),
    usertype nvarchar(50),
    meterbookNo nvarchar(50),
    Usetype nvarchar(50),
    contacts nvarchar(50),
    tel nvarchar(50),
    wechat nvarchar(50),
    address nvarchar(200),
    openDate varchar(50),
    transferDate varchar(50),
    closeDate varchar(50),
    Region nvarchar(100),
    GISkey nvarchar(100),
    upFileList nvarchar(1000),
    Useline nvarchar(100),
    heatStation nvarchar(100)
);

CREATE TABLE gxq_OrdinaryCustomer_Plan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LargeCustomerID nvarchar(50),
    fillingTime varchar(50),
    fillingManID nvarchar(50),
    annualPlan nvarchar(50),
    readme nvarchar(1000),
    january nvarchar(50),
    february nvarchar(50),
    march nvarchar(50),
    april nvarchar(50),
    may nvarchar(50),
    june nvarchar(50),
    july nvarchar(50),
    august nvarchar(50),
    september nvarchar(50),
    october nvarchar(50),
    november nvarchar(50),
    december nvarchar(50),
    upFileList nvarchar(1000)
);

CREATE TABLE gxq_GasCustomer_Plan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LargeCustomerID nvarchar(50),
    fillingTime varchar(50),
    fillingManID nvarchar(50),
    annualPlan nvarchar(50),
    readme nvarchar(1000),
    january nvarchar(50),
    february nvarchar(50),
    march nvarchar(50),
    april nvarchar(50),
    may nvarchar(50),
    june nvarchar(50),
    july nvarchar(50),
    august nvarchar(50),
    september nvarchar(50),
    october nvarchar(50),
    november nvarchar(50),
    december nvarchar(50),
    upFileList nvarchar(1000)
);

CREATE TABLE gxq_HeatCustomer_Plan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LargeCustomerID nvarchar(50),
    fillingTime varchar(50),
    fillingManID nvarchar(50),
    annualPlan nvarchar(50),
    readme nvarchar(1000),
    january nvarchar(50),
    february nvarchar(50),
    march nvarchar(50),
    april nvarchar(50),
    may nvarchar(50),
    june nvarchar(50),
    july nvarchar(50),
    august nvarchar(50),
    september nvarchar(50),
    october nvarchar(50),
    november nvarchar(50),
    december nvarchar(50),
    upFileList nvarchar(1000)
);

CREATE TABLE gxq_CommonCustomer_Plan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LargeCustomerID nvarchar(50),
    fillingTime varchar(50),
    fillingManID nvarchar(50),
    annualPlan nvarchar(50),
    readme nvarchar(1000),
    january nvarchar(50),
    february nvarchar(50),
    march nvarchar(50),
    april nvarchar(50),
    may nvarchar(50),
    june nvarchar(50),
    july nvarchar(50),
    august nvarchar(50),
    september nvarchar(50),
    october nvarchar(50),
    november nvarchar(50),
    december nvarchar(50),
    upFileList nvarchar(1000)
);

CREATE TABLE gxq_ResidentCustomer_Plan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LargeCustomerID nvarchar(50),
    fillingTime varchar(50),
    fillingManID nvarchar(50),
    annualPlan nvarchar(50),
    readme nvarchar(1000),
    january nvarchar(50),
    february nvarchar(50),
    march nvarchar(50),
    april nvarchar(50),
    may nvarchar(50),
    june nvarchar(50),
    july nvarchar(50),
    august nvarchar(50),
    september nvarchar(50),
    october nvarchar(50),
    november nvarchar(50),
    december nvarchar(50),
    upFileList nvarchar(1000)
);

CREATE TABLE gxq_ReadCustomer_Plan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LargeCustomerID nvarchar(50),
    fillingTime varchar(50),
    fillingManID nvarchar(50),
    annualPlan nvarchar(50),
    readme nvarchar(1000),
    january nvarchar(50),
    february nvarchar(50),
    march nvarchar(50),
    april nvarchar(50),
    may nvarchar(50),
    june nvarchar(50),
    july nvarchar(50),
    august nvarchar(50),
    september nvarchar(50),
    october nvarchar(50),
    november nvarchar(50),
    december nvarchar(50),
    upFileList nvarchar(1000)
);

CREATE TABLE gxq_centralHeat_Plan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LargeCustomerID nvarchar(50),
    fillingTime varchar(50),
    fillingManID nvarchar(50),
    annualPlan nvarchar(50),
    readme nvarchar(1000),
    january nvarchar(50),
    february nvarchar(50),
    march nvarchar(50),
    april nvarchar(50),
    may nvarchar(50),
    june nvarchar(50),
    july nvarchar(50),
    august nvarchar(50),
    september nvarchar(50),
    october nvarchar(50),
    november nvarchar(50),
    december nvarchar(50),
    upFileList nvarchar(1000)
);

CREATE TABLE gxq_OrdinaryUse_Info (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserNo nvarchar(50),
    meterNo nvarchar(50),
    ReadTime datetime,
    Reader nvarchar(50),
    ReaderID int,
    EndMark nvarchar(50),
    ShouldCharge nvarchar(50),
    userName nvarchar(100),
    useGasVolume nvarchar(50),
    useLine nvarchar(100)
);

CREATE TABLE gxq_GasUse_Info (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserNo nvarchar(50),
    meterNo nvarchar(50),
    ReadTime datetime,
    Reader nvarchar(50),
    ReaderID int,
    EndMark nvarchar(50),
    ShouldCharge nvarchar(50),
    userName nvarchar(100),
    useGasVolume nvarchar(50),
    useLine nvarchar(100)
);

CREATE TABLE gxq_HeatUse_Info (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserNo nvarchar(50),
    meterNo nvarchar(50),
    ReadTime datetime,
    Reader nvarchar(50),
    ReaderID int,
    EndMark nvarchar(50),
    ShouldCharge nvarchar(50),
    userName nvarchar(100),
    useGasVolume nvarchar(50),
    useLine nvarchar(100),
    heatStation nvarchar(100)
);

CREATE TABLE gxq_CommonUse_Info (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserNo nvarchar(50),
    meterNo nvarchar(50),
    ReadTime datetime,
    Reader nvarchar(50),
    ReaderID int,
    EndMark nvarchar(50),
    ShouldCharge nvarchar(50),
    userName nvarchar(100),
    useGasVolume nvarchar(50),
    useLine nvarchar(100)
);

CREATE TABLE gxq_ResidentUse_Info (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserNo nvarchar(50),
    meterNo nvarchar(50),
    ReadTime datetime,
    Reader nvarchar(50),
    ReaderID int,
    EndMark nvarchar(50),
    ShouldCharge nvarchar(50),
    userName nvarchar(100),
    useGasVolume nvarchar(50),
    useLine nvarchar(100)
);

CREATE TABLE gxq_ReadUse_Info (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserNo nvarchar(50),
    meterNo nvarchar(50),
    ReadTime datetime,
    Reader nvarchar(50),
    ReaderID int,
    EndMark nvarchar(50),
    ShouldCharge nvarchar(50),
    userName nvarchar(100),
    useGasVolume nvarchar(50),
    useLine nvarchar(100)
);

CREATE TABLE gxq_centralHeat_Info (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserNo nvarchar(50),
    meterNo nvarchar(50),
    ReadTime datetime,
    Reader nvarchar(50),
    ReaderID int,
    EndMark nvarchar(50),
    ShouldCharge nvarchar(50),
    userName nvarchar(100),
    useGasVolume nvarchar(50),
    useLine nvarchar(100)
);

-- gas: the branches' output (chanzhi) and the yearly and monthly plans (jihua_n, jihua_y), in the layout that the import
-- (PeltaTra's ImportExcel) creates them with (its czid ... dj2, cz_nian, cz_yue; the plans as it names them); the
-- statistics (GetGasQlData, GetGasUseByYear, GetGasUseReportData, GetGasUse, GetGasSupplyRate...2) read chanzhi by year
-- and month as nian, yue, with the branch's name dept_name and the customers' kind KHLXDL_DES, CUST_SUB_NAME; a branch's
-- plans join fgs by its fgs_id and kehulx by khlx_id.
CREATE TABLE chanzhi (
    czid int IDENTITY(1,1) PRIMARY KEY,
    czfl_id varchar(50),
    fgs_id varchar(50),
    qy_id varchar(50),
    khlx_id varchar(50),
    khlxdl_id varchar(50),
    cz_nian varchar(50),
    cz_yue varchar(50),
    ql float,
    ljql float,
    cz float,
    ljcz float,
    dj1 float,
    dj2 float,
    nian varchar(50),
    yue varchar(50),
    dept_name varchar(100),
    KHLXDL_DES varchar(50),
    CUST_SUB_NAME varchar(50)
);

CREATE TABLE jihua_n (
    jhid int IDENTITY(1,1) PRIMARY KEY,
    czfl_id varchar(50),
    fgs_id varchar(50),
    qy_id varchar(50),
    khlx_id varchar(50),
    khlxdl_id varchar(50),
    jh_nian varchar(50),
    jhqnql float,
    jhqncz float,
    qnsjql float,
    qnsjcz float
);

CREATE TABLE jihua_y (
    jhid int IDENTITY(1,1) PRIMARY KEY,
    czfl_id varchar(50),
    fgs_id varchar(50),
    qy_id varchar(50),
    khlx_id varchar(50),
    khlxdl_id varchar(50),
    jh_nian varchar(50),
    jh_yue varchar(50),
    jhdyql float,
    jhdycz float,
    qntqql float,
    qntqljql float,
    qntqcz float,
    qntqljcz float
);

-- gas: each kind's readings summed (GetChargeSystem: the state-taxed kinds' and the residents' gas of a line by day,
-- GetTotalGas: with the other kinds' readings), the day of the readings, their gas and the gas line.

CREATE TABLE CustomerUse_Sum (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ReadTime datetime,
    useGasVolume float,
    useLine nvarchar(100)
);

CREATE TABLE gxq_OrdinaryUse_Sum (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ReadTime datetime,
    useGasVolume float,
    useLine nvarchar(100)
);

CREATE TABLE gxq_CommonUse_Sum (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ReadTime datetime,
    useGasVolume float,
    useLine nvarchar(100)
);

CREATE TABLE gxq_centralHeatUse_Sum (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ReadTime datetime,
    useGasVolume float,
    useLine nvarchar(100)
);

CREATE TABLE gxq_ResidentUse_Sum (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ReadTime datetime,
    useGasVolume float,
    useLine nvarchar(100)
);

-- gas: the month's controlled gas by branch (monthPlan: planned, monthUse: used, monthXianQuUse: the counties' use) and
-- the day's use by station (dailyUse), kept and listed by EditGasData and GetGasList (the used month also read by
-- GetGasSupplyRateByYear2).

CREATE TABLE monthPlan (
    ID int IDENTITY(1,1) PRIMARY KEY,
    fgs_id varchar(50),
    name nvarchar(100),
    ql float,
    year int,
    month int,
    editTime datetime
);

CREATE TABLE monthUse (
    ID int IDENTITY(1,1) PRIMARY KEY,
    fgs_id varchar(50),
    name nvarchar(100),
    ql float,
    year int,
    month int,
    editTime datetime
);

CREATE TABLE monthXianQuUse (
    ID int IDENTITY(1,1) PRIMARY KEY,
    fgs_id varchar(50),
    name nvarchar(100),
    ql float,
    year int,
    month int,
    editTime datetime
);

CREATE TABLE dailyUse (
    ID int IDENTITY(1,1) PRIMARY KEY,
    zq_id varchar(50),
    name nvarchar(100),
    ql float,
    date varchar(20),
    editTime datetime
);

-- The video links (Product's getVideoLinkList/addVideoLink by the layer's id, ...OfLayerName by its name; each makes
-- the table with its own key when none is there, so the other's jobs found no column): both keys, the other's left at
-- its default.
CREATE TABLE VideoLinkData (
    ID int IDENTITY(1,1) PRIMARY KEY,
    layerId int NOT NULL DEFAULT 0,
    layerName varchar(100) NOT NULL DEFAULT '',
    objectId int NOT NULL,
    videoFile varchar(500),
    subtitleFile varchar(500),
    direction bit NOT NULL DEFAULT 1,
    date varchar(50)
);

-- gas: the A-class users and the 创源 users whose tie to the company (position) PeltaTra/UpdataPosition sets, by user number.
CREATE TABLE chanzhi_user (
    yhh varchar(50),
    position varchar(50)
);

CREATE TABLE chanzhi_user_cy (
    yhh varchar(50),
    position varchar(50)
);

-- gas: all the users with their branch, address and community, which the users' alarm list (PeltaTra/GetWarnList) joins.
CREATE TABLE chanzhi_user_all (
    yhh varchar(50),
    fgs varchar(100),
    yhdz nvarchar(200),
    community nvarchar(100),
    position varchar(50)
);

-- scada: the SCADA alarm log that GetFactoryData and GetFactoryProcessFlowChart read (an alarm of a tag, its transitions
-- ALM/ACK/RTN with their comment).
CREATE TABLE AlarmMaster (
    AlarmId int PRIMARY KEY,
    TagName nvarchar(200),
    Time datetime
);

CREATE TABLE AlarmDetail (
    AlarmId int,
    AlarmTransition nvarchar(10),
    CommentId int
);

CREATE TABLE Comment (
    CommentId int PRIMARY KEY,
    Comment nvarchar(500)
);

-- The sensors' item number that GetFactoryData and GetFactoryProcessFlowChart read with each sensor (018's sensor).
ALTER TABLE sensor ADD itemNo nvarchar(50) NULL;

-- RenmeVexBi's hotline statistics (GetHotlineDataTotal, GetHotlineContrastData, GetHotlineType): the hotline system's work
-- orders, the view v_whzd_gwgd read through the linked server that the dictionary 统计配置's 热线工单链接数据库IP names (the
-- stand-in's linked servers are its own database), with the columns they read: the fault's kind and the completion time.
CREATE TABLE v_whzd_gwgd (
    FaultName nvarchar(100),
    CompleteTime datetime
);
-- RenmeVexBi's pipe network databases (GetGISPipeOverview, Statistics, GetRepairCaseTotal, GetRepairCaseTotalOfHiddenLeak):
-- an area's name, its GIS database's connection (标签), its network and scrapped network, whether its pipes carry the
-- old-pipe field, and the business of its leak repair events, as their SQL reads them.
CREATE TABLE 管网数据库配置表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(50),
    标签 nvarchar(50),
    管网名称 nvarchar(100),
    报废管网 nvarchar(100),
    是否包含危旧字段 nvarchar(10),
    检漏维修事件名称 nvarchar(50)
);
-- RenmeVexBi's water supply survey (GetWaterSupplyBaseInfo, UpdateWaterSupplyBaseInfo, GetWaterSupplySurvey): the big
-- data centre's views, read through the linked server that the dictionary 大屏供水概况区域配置信息's 大数据中心IP names
-- (the stand-in's own database): the divisions (their id, name, level, parents DV2/DV3, users and area), the divisions'
-- monthly supply and sale, the plants' real-time readings; and the areas' survey that UpdateWaterSupplyBaseInfo keeps.
CREATE TABLE v_leak_basic_division (
    ID int,
    NAME nvarchar(100),
    LEVEL int,
    DV2 int,
    DV3 int,
    USER_COUNT int,
    AREA float
);
CREATE TABLE v_leakreport_month (
    DIVISION_ID int,
    MONTH_STRING varchar(7),
    SUPPLY_EDIT float,
    SELL_EDIT float
);
CREATE TABLE v_leakcon_scada_realtime (
    zdname nvarchar(100),
    sensorname nvarchar(100),
    v float
);
CREATE TABLE waterSupplySurvey (
    areaName varchar(50),
    pipLength float,
    userCount int,
    areaSpace float
);
