namespace CityServer.SelveLia
{
    /// <summary>
    /// the SCADA database's sensor types (sensortype.ID) that the water meter sync gives the sensors it writes: no file
    /// holds the enum or the ids, which are the SCADA database's own rows (numbered here from 1 in the order named).
    /// </summary>
    public enum SenSorType
    {
        Flow = 1,
        Total = 2,
        Pressure = 3
    }

    /// <summary>
    /// the SCADA database's station type (stationtype.ID) of the flow meter stations the water meter sync writes.
    /// </summary>
    public enum StationTypeEnum
    {
        LiuLiang = 1
    }
}
