-- Tables of 032_CityServer (CityServer.SelveLia) that no other part's schema holds:
--   the hotline system's call records (HotLineOper reads its view SG_VW_HOTLINEINFO; a table here),
--   the business dictionary's stations (ProjectOpr.getMarketStation), the projects' invoices (casedb: ProjectMange.GetInvoice).
CREATE TABLE SG_VW_HOTLINEINFO (
    serial_no nvarchar(50),
    task_no nvarchar(50),
    dl_status nvarchar(50),
    fy_leibie nvarchar(50),
    fy_neirong nvarchar(200),
    dl_station nvarchar(50),
    happened_address nvarchar(200),
    jiebao_time datetime,
    receive_station nvarchar(50),
    jj_peldavex nvarchar(50),
    cl_jibie nvarchar(50),
    pq_dc_limittime datetime,
    dc_time datetime,
    pq_cl_limittime2 datetime,
    cl_time datetime,
    hf_state nvarchar(20),
    hf_satisfied_level nvarchar(20)
);

CREATE TABLE SG_BUSINESS_DICT (
    Field nvarchar(50),
    Type nvarchar(100),
    SubType nvarchar(100)
);

CREATE TABLE 户表_工程发票记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    发票金额 float,
    状态 nvarchar(20)
);

