-- Tables of the meter and pipeline projects' data layer (the RalveNia.DAL.SoldeNex classes that 224's factory makes, 158's and
-- those written in lib/) that the jobs of 220's and 157's BLLs read and write, with the columns their SQL and models name.
CREATE TABLE CIV_GLGD_PIPELINEPRO_MAIN (
    PROJECTID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(50) NULL,
    PROJECTNAME nvarchar(255) NULL,
    PROJECTADDRESS nvarchar(255) NULL,
    PROJECTTYPE nvarchar(50) NULL,
    PROJECTCLASS nvarchar(50) NULL,
    FUNDSOURCE nvarchar(100) NULL,
    PROJECTBUDGET nvarchar(50) NULL,
    FUNDDETAIL nvarchar(500) NULL,
    PROJECTNO nvarchar(50) NULL,
    YEARPLAN nvarchar(50) NULL,
    PROJECTMAN nvarchar(50) NULL,
    PLANSTARTTIME nvarchar(50) NULL,
    PLANENDTIME nvarchar(50) NULL,
    APPROVALTIME nvarchar(50) NULL,
    APPROVALMAN nvarchar(50) NULL,
    APPROVALMANID nvarchar(50) NULL,
    PROJECTSTATE nvarchar(50) NULL,
    PROJECTCONTENT nvarchar(2000) NULL,
    PROJECTAREA nvarchar(100) NULL,
    PROJECTPLANTYPE nvarchar(50) NULL,
    GEOMID int NULL,
    EXIST int NULL
);

-- The meter projects (户表工程): the project, its survey, its geometry, its customers with their meters and fee rows, the material
-- library and the materials each project uses.
CREATE TABLE CIV_GCGL_PROJECT_MAIN (
    PROJECTID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(50) NULL,
    APPLYNO nvarchar(50) NULL,
    ACCEPTNO nvarchar(50) NULL,
    PROJECTNAME nvarchar(255) NULL,
    PROJECTSTATE nvarchar(50) NULL,
    PROJECTADDR nvarchar(255) NULL,
    PROJECTDETAIL nvarchar(2000) NULL,
    CREATETIME datetime NULL,
    DISTRACTCENTER nvarchar(50) NULL,
    ST nvarchar(50) NULL,
    BUILDER nvarchar(100) NULL,
    DISPATCHUSER nvarchar(50) NULL,
    DISPATCHUSERID int NULL,
    DISPATCHTIME datetime NULL,
    STARTTIME datetime NULL,
    PLANENDTIME datetime NULL,
    CONTRACTTIME datetime NULL,
    DESIGNLASTTIME datetime NULL,
    JUNGONGLASTTIME datetime NULL,
    PLANWORKDAY int NULL,
    PAYRATE float NULL,
    CONTRUCTRECEIVEMAN nvarchar(50) NULL,
    CONTRUCTRECEIVETIME datetime NULL,
    BOOKUPDATETIME datetime NULL,
    WATERCONFIRMMAN nvarchar(50) NULL,
    WATERCONFIRMTIME datetime NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_EXPLORE_RESULT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    EXPLOREINFO nvarchar(2000) NULL,
    EXPLORER nvarchar(50) NULL,
    EXPLORERID int NULL,
    EXPLORERTIME datetime NULL,
    ST nvarchar(50) NULL,
    ST2 nvarchar(50) NULL,
    Address nvarchar(255) NULL,
    PROJECTTYPEID nvarchar(50) NULL,
    MeterNum nvarchar(50) NULL,
    IsConfirm int NULL,
    IsEnsure int NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_EXPLORE_RESULT_DETAIL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    MeterType nvarchar(50) NULL,
    BORE nvarchar(50) NULL,
    METERNUM int NULL,
    REMARK nvarchar(500) NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_PROJECT_GEOM (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    Geometry nvarchar(max) NULL
);

CREATE TABLE CIV_GCGL_METERPRO_CUSTOMER_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    MeterGroupNo nvarchar(100) NULL,
    S_CID nvarchar(50) NULL,
    S_ST nvarchar(50) NULL,
    S_ST2 nvarchar(50) NULL,
    METEREDITTYPE nvarchar(50) NULL,
    I_BiaoFenL nvarchar(50) NULL,
    S_HM nvarchar(100) NULL,
    ApplyAddr nvarchar(255) NULL,
    WaterType nvarchar(50) NULL,
    Bore nvarchar(50) NULL,
    Telphone nvarchar(50) NULL,
    MeterType nvarchar(50) NULL,
    IDCard nvarchar(50) NULL,
    S_KaiHuYH nvarchar(100) NULL,
    S_KaiHuHM nvarchar(100) NULL,
    S_YinHangZH nvarchar(100) NULL,
    OPERATOR nvarchar(50) NULL,
    ORDERID int NULL,
    IsConfirm int NULL,
    IsEnsure int NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_CUSTOMER_WATERINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    UserID int NULL,
    BarCode nvarchar(50) NULL,
    SteelSeal nvarchar(50) NULL,
    S_CH nvarchar(50) NULL,
    S_MCID nvarchar(50) NULL,
    HookTime datetime NULL,
    HookMan nvarchar(50) NULL,
    URL nvarchar(500) NULL,
    MeterReading int NULL,
    GISX float NULL,
    GISY float NULL,
    IsSupplyWater nvarchar(10) NULL,
    S_CID nvarchar(50) NULL,
    Surveyor nvarchar(50) NULL,
    SurveyTime datetime NULL,
    OldBarCode nvarchar(50) NULL,
    OldSteelSeal nvarchar(50) NULL,
    OldMeterReading nvarchar(50) NULL
);

CREATE TABLE CIV_GCGL_METERPRO_FEE_DETAIL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    C_ID int NULL,
    楼层 nvarchar(50) NULL,
    表前管 float NULL,
    表组 float NULL,
    上墙管 float NULL,
    脚手架 float NULL,
    路面修复 float NULL,
    路面回填 float NULL,
    增加表前管 float NULL,
    增加上墙管 float NULL,
    工程款 float NULL,
    勘查设计费 float NULL,
    其它费用 float NULL,
    批减 float NULL,
    合计 float NULL,
    备注 nvarchar(500) NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_MATERIALLIB_GL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    MATERIALNAME nvarchar(100) NULL,
    UNIT nvarchar(20) NULL,
    SPEC nvarchar(100) NULL,
    PRICE float NULL,
    PRODUCTOR nvarchar(100) NULL,
    PRICETIME nvarchar(50) NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPROJECT_MATERIAL_GL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    NAME nvarchar(100) NULL,
    SPEC nvarchar(100) NULL,
    UNIT nvarchar(20) NULL,
    NUM float NULL,
    INOUT int NULL,
    PRICE float NULL,
    PRODUCTOR nvarchar(100) NULL,
    PRICETIME nvarchar(50) NULL,
    ISCONFIRM int NULL,
    REMARK nvarchar(500) NULL,
    EXIST int NULL
);

-- The project's fee (158's budget jobs), its payments, its completion flags and its files.
CREATE TABLE CIV_GCGL_METERPRO_FEE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    预算人 nvarchar(50) NULL,
    预算日期 datetime NULL,
    工程款批减 float NULL,
    勘查设计费批减 float NULL,
    预算工程款 float NULL,
    合同工程款 float NULL,
    应收勘查设计费 float NULL,
    水损单价 float NULL,
    水损总价 float NULL,
    损失水量 float NULL,
    应收工程款 float NULL,
    勘查设计费 float NULL,
    最终预算总价 float NULL,
    建议付施工单位款 float NULL,
    建议工期 float NULL,
    建议施工队 nvarchar(100) NULL,
    楼层基准价 nvarchar(50) NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_PAY_DETAIL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    PAYNO nvarchar(50) NULL,
    XIANGMUGONGCHENGKUAN float NULL,
    KANCHASHEJIFEI float NULL,
    GUANDAOGONGCHENGKUAN float NULL,
    GONGCHENGSHUISHUN float NULL,
    GAOCHENGWEIHUFEI float NULL,
    WASTEWATERMONEY float NULL,
    PERTOTALFEE float NULL,
    TOTALMONEY float NULL,
    PAYTYPE nvarchar(50) NULL,
    ISPAY int NULL,
    OPERUSER nvarchar(50) NULL,
    OPERTIME nvarchar(50) NULL,
    ENDPAYFEETIME nvarchar(50) NULL,
    PAYTIME nvarchar(50) NULL,
    REMARK nvarchar(500) NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_COMPLETION (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    CUSTOMERINFO int NULL,
    MATERIALINFO int NULL,
    JUGONGTU int NULL,
    OPERATEMAN nvarchar(50) NULL,
    OPERATETIME nvarchar(50) NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_ATTACHMENT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    FILETYPE nvarchar(50) NULL,
    FILENAME nvarchar(255) NULL,
    FILESIZE nvarchar(50) NULL,
    URL nvarchar(500) NULL,
    UPLOADTIME datetime NULL,
    UPLOADER nvarchar(50) NULL,
    ISFULLPATH int NULL,
    REMARK nvarchar(500) NULL,
    EXIST int NULL
);

-- The meter and material stores, and the meters and materials each project takes (a returned meter as a negative count).
CREATE TABLE CIV_GCGL_METERPRO_METER_LIB (
    ID int IDENTITY(1,1) PRIMARY KEY,
    MATERIALNAME nvarchar(100) NULL,
    MATERIALCODE nvarchar(50) NULL,
    COUNT nvarchar(50) NULL,
    SPEC nvarchar(100) NULL,
    PRICE nvarchar(50) NULL,
    MAKER nvarchar(100) NULL,
    SUREPRICETIME nvarchar(50) NULL,
    UNIT nvarchar(20) NULL,
    MARK nvarchar(500) NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_MATERIAL_LIB (
    ID int IDENTITY(1,1) PRIMARY KEY,
    TYPE nvarchar(50) NULL,
    MATERIALNAME nvarchar(100) NULL,
    MATERIALCODE nvarchar(50) NULL,
    UNIT nvarchar(20) NULL,
    SPEC nvarchar(100) NULL,
    PRICE nvarchar(50) NULL,
    SUREPRICETIME nvarchar(50) NULL,
    MAKER nvarchar(100) NULL,
    COUNT nvarchar(50) NULL,
    MARK nvarchar(500) NULL,
    OPERATOR nvarchar(50) NULL,
    OPERATORID int NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_METER_RECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    MATERIALNAME nvarchar(100) NULL,
    SPEC nvarchar(100) NULL,
    COUNT int NULL,
    PRICE float NULL,
    MAKER nvarchar(100) NULL,
    SUREPRICETIME nvarchar(50) NULL,
    MODIFYMAN nvarchar(50) NULL,
    MODIFYTIME datetime NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_MATERIAL_RECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    TYPE nvarchar(50) NULL,
    MATERIALNAME nvarchar(100) NULL,
    MATERIALCODE nvarchar(50) NULL,
    SPEC nvarchar(100) NULL,
    COUNT int NULL,
    PRICE float NULL,
    MAKER nvarchar(100) NULL,
    SUREPRICETIME nvarchar(50) NULL,
    MODIFYMAN nvarchar(50) NULL,
    MODIFYTIME datetime NULL,
    EXIST int NULL
);

-- The meter projects' applications, contracts, hook-up and check cases, meter checks and hook records, bills, acceptance,
-- financial settlement and the mobile client's construction reports.
CREATE TABLE CIV_GCGL_METERPRO_ACCEPTINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    APPLYID nvarchar(50) NULL,
    CUSTOMERNAME nvarchar(100) NULL,
    CONTACTMEN nvarchar(50) NULL,
    ADDRESS nvarchar(255) NULL,
    PHONE nvarchar(50) NULL,
    IDCARD nvarchar(50) NULL,
    APPLYTIME nvarchar(50) NULL,
    EXPLOREPERSON nvarchar(50) NULL,
    EXPLOREORDERTIME nvarchar(50) NULL,
    SUGGESTTYPE nvarchar(50) NULL,
    HASLARGEDIAMETER int NULL,
    ST nvarchar(50) NULL,
    ST2 nvarchar(50) NULL,
    S_EMAIL nvarchar(100) NULL,
    REMARK nvarchar(500) NULL,
    C_ID nvarchar(50) NULL,
    OPERTIME datetime NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_CONTRACTINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    CONTRACTNO nvarchar(50) NULL,
    CONTRACTTYPE nvarchar(50) NULL,
    SAVEMAN nvarchar(50) NULL,
    SAVETIME datetime NULL
);

CREATE TABLE CIV_GCGL_METERPRO_FLOW_METERJOIN (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    METERHOOKCASENO nvarchar(50) NULL
);

CREATE TABLE CIV_GCGL_METERPRO_FLOW_CASEINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    CaseNO nvarchar(50) NULL,
    FLOWNAME nvarchar(80) NULL,
    FinishFlag int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_PARTCHECKINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    USERID int NULL,
    CHECKMAN nvarchar(50) NULL,
    METERCHECKCASENO nvarchar(50) NULL
);

CREATE TABLE MobileDigRecord (
    ID int IDENTITY(1,1) PRIMARY KEY,
    BarCode nvarchar(50) NULL,
    SteelSeal nvarchar(50) NULL,
    MeterReading int NULL,
    HookMan nvarchar(50) NULL,
    MeterProperty nvarchar(50) NULL
);

CREATE TABLE CIV_GCGL_METERPRO_BILL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ACCEPTNO nvarchar(50) NULL,
    BILLNO nvarchar(50) NULL,
    BILLDEPARTMENT nvarchar(100) NULL,
    BANKACCOUNT nvarchar(100) NULL,
    BILLSUMVALUE nvarchar(50) NULL,
    REGISTERMAN nvarchar(50) NULL,
    REGISTERTIME datetime NULL,
    MAKEBILLTIME datetime NULL,
    STATE nvarchar(50) NULL,
    PAYMENTTIME datetime NULL,
    REMARK nvarchar(500) NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_FINALACCEPTANCE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    isEnsure int NULL,
    shiGongDui nvarchar(100) NULL,
    realJunGongDate nvarchar(50) NULL,
    anZhuangZaoJia float NULL,
    tuJianZaoJia float NULL,
    jieSuanDate nvarchar(50) NULL,
    jieSuanDanNo nvarchar(50) NULL,
    projectYanShouYuan nvarchar(50) NULL,
    yanShouResult nvarchar(50) NULL,
    buHeGeReason nvarchar(500) NULL,
    ifDoByChart int NULL,
    ifShiYa int NULL,
    ifWashed int NULL,
    yanShouDate nvarchar(50) NULL,
    JungongRemark nvarchar(500) NULL,
    userID nvarchar(50) NULL,
    constructionTeamCallCost float NULL,
    realProjectMaterialMoney float NULL,
    realProjectMeterMoney float NULL,
    managementFee float NULL,
    waterDamageFee float NULL,
    waterDamageDanJia float NULL,
    waterDamageZongJia float NULL,
    qiTaKouKuan float NULL,
    JieSuanJinE float NULL,
    realPayMoney float NULL,
    otherFee float NULL,
    otherFeeRemark nvarchar(500) NULL,
    predictProjectCost float NULL,
    gainCustomerMoney float NULL,
    projectRealTotalCost float NULL,
    payedTotalMoney float NULL,
    yingShouSituation float NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_FINANCIAL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    结算金额 nvarchar(50) NULL,
    结算单编号 nvarchar(50) NULL,
    结算人 nvarchar(50) NULL,
    结算日期 nvarchar(50) NULL,
    operateTime nvarchar(50) NULL,
    remark nvarchar(500) NULL,
    sumFee nvarchar(50) NULL,
    JiesuanRemark nvarchar(500) NULL,
    userID nvarchar(50) NULL,
    损失水量 float NULL,
    水损单价 float NULL,
    水损总价 float NULL,
    验收日期 nvarchar(50) NULL,
    施工单位报结算 float NULL,
    实际工程水表款 float NULL,
    实际工程材料款 float NULL,
    管理费 float NULL,
    已付总金额 float NULL,
    其他扣款 float NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_FINANCIAL_LIST (
    ID int IDENTITY(1,1) PRIMARY KEY,
    FinancialNO nvarchar(50) NULL,
    FinancialTime nvarchar(50) NULL,
    FinancialUser nvarchar(50) NULL,
    FinancialUserID int NULL
);

CREATE TABLE CIV_GCGL_METERPRO_FINANCIAL_PROJECT_JOIN (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ProjectID int NULL,
    FinancialNO nvarchar(50) NULL
);

CREATE TABLE CIV_GCGL_PROJECT_STATE_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    STATE nvarchar(50) NULL,
    STATEID int NULL,
    REPORTERID nvarchar(50) NULL,
    REPORTER nvarchar(50) NULL,
    REPORTTIME datetime NULL,
    POSITION nvarchar(200) NULL,
    PHOTO nvarchar(2000) NULL,
    REMARK nvarchar(500) NULL,
    ISFINISH int NULL,
    EXIST int NULL
);

CREATE TABLE CIV_GCGL_PROJECT_EVENT_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    TYPE nvarchar(50) NULL,
    SUBTYPE nvarchar(50) NULL,
    MONEY nvarchar(50) NULL,
    REPORTERID nvarchar(50) NULL,
    REPORTER nvarchar(50) NULL,
    REPORTTIME datetime NULL,
    POSITION nvarchar(200) NULL,
    PHOTO nvarchar(2000) NULL,
    DETAIL nvarchar(2000) NULL,
    REMARK nvarchar(500) NULL
);
