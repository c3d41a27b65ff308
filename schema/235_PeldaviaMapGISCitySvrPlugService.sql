-- 235's DMA plug-in (243's DMA service), database of ConfForDMA.xml and kelyy.xml: the meters bound to an area, an area's leakage
-- rules (a JSON text, its single quotes kept as @), the leakage computed a month, the SCADA monthly values and each main meter's
-- sub-meters. The users (WaterUserInfo) are 107's; their yearly water use (WASTEWATER_<year>) and the dispatch's yearly tag values
-- (Y<year>) are tables of each year.
CREATE TABLE DMA_AREA_METER (
    区域图层标识 NVARCHAR(100),
    区域编号 NVARCHAR(50),
    区域级别 NVARCHAR(20),
    设备图层标识 NVARCHAR(100),
    设备编号 NVARCHAR(50)
)
GO
CREATE TABLE AreaDmaRulesInfo (
    区域图层名称 NVARCHAR(100),
    区域编号 NVARCHAR(50),
    规则信息 NVARCHAR(MAX)
)
GO
CREATE TABLE DmaAnalysisResult (
    区域图层名称 NVARCHAR(100),
    区域编号 NVARCHAR(50),
    计算月份 NVARCHAR(6),
    漏损值 FLOAT,
    漏损率 FLOAT,
    计算时间 NVARCHAR(50),
    规则类型 NVARCHAR(50)
)
GO
CREATE TABLE ScadaDataForDma (
    siteid NVARCHAR(50),
    sname NVARCHAR(50),
    checktime DATETIME,
    checkvalue FLOAT
)
GO
CREATE TABLE 分表信息 (
    总表户号 NVARCHAR(50),
    分表户号 NVARCHAR(50)
)
GO
