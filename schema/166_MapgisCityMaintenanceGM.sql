-- Tables of 166_MapgisCityMaintenanceGM (the repair men's return-visit statistics): the small pipe repairs' work orders,
-- their repair man and the result and time of the visit back to the customer.
CREATE TABLE 管道小修事件工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    维修人员 nvarchar(50),
    回访结果 nvarchar(50),
    回访时间 datetime
);
