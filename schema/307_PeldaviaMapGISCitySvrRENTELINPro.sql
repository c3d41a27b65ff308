-- 307's RENTELINProjectBox (ConfCenter/CityInterface/conf/ZalroRio/rentelin.xml): the gas addresses bound to a standpipe
-- (MA271) and the users of the standpipes asked for (its temp table), in the database of its ConnString; the business
-- database's tables it reads through the linked server (linkServer.busdb.dbo.t, which stand in this database): the gas
-- addresses (yongqidizhi), their persons' and companies' SMS numbers (gerenkehu, danweikehu), with 012's meter books
-- (ruhujihua, their description added) and departments (bumen).
CREATE TABLE MA271 (
    yqdz_id nvarchar(50),
    所属立管 nvarchar(50),
    LoginName nvarchar(100),
    Time datetime
);

CREATE TABLE RENTELIN_TEMP (
    id nvarchar(50)
);

CREATE TABLE yongqidizhi (
    yqdz_id nvarchar(50) PRIMARY KEY,
    yqdz_sm nvarchar(200),
    yqdz_cbc_id nvarchar(50),
    yqdz_fwz_id int,
    yqdz_ic int,
    yqdz_kh_lx int,
    yqdz_kh_id nvarchar(50)
);

CREATE TABLE gerenkehu (
    gr_id nvarchar(50) PRIMARY KEY,
    gr_sj_for_sms nvarchar(50)
);

CREATE TABLE danweikehu (
    kh_id nvarchar(50) PRIMARY KEY,
    kh_sj_for_sms nvarchar(50)
);

ALTER TABLE ruhujihua ADD rh_jhsm nvarchar(200);
