-- 125 AICares, on the scada connection: the sensors' readings (PT time, PV value, Date the day they
-- were read in), the days' weather by city, the holidays (是否调休 1: a working day moved), and the
-- city each sensor is in.
CREATE TABLE SensorHistory (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SensorID nvarchar(50),
    PV float,
    PT datetime,
    Date datetime
);

CREATE TABLE WaetherInfo (
    CityID nvarchar(50),
    W_Date date,
    Temp_highest float,
    Temp_lowest float,
    Weather nvarchar(50)
);

CREATE TABLE HolidayInfo (
    H_Date date,
    是否调休 int
);

CREATE TABLE Sample (
    SensorID nvarchar(50),
    CityID nvarchar(50)
);
