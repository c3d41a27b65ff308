using System.Collections.Generic;

namespace CityServer.Common.supportClasses
{
    /// <summary>
    /// 从远程数据库同步的配置：connection 为 ConnectionString.xml 中的连接名，dbType 为其类型（sqlserver、oracle 或 oledb），
    /// 各条 SQL 查出约定的列：
    /// stationSql  StationNo, Name, StationType, X, Y, Address；
    /// sensorSql   SensorID, StationNo, Name, SensorType, Unit；
    /// realTimeSql、endSql  SensorID, Value, Time。
    /// </summary>
    public class RemoteDbParam
    {
        public string connection;
        public string dbType;
        public string stationSql;
        public string sensorSql;
        public string realTimeSql;
        public string endSql;
    }

    /// <summary>
    /// 通用数据库抽取的一项：从连接 connection（类型 dbType）用 sql 查出的行，整表替换主库中的 targetTable（列按名称对应）
    /// </summary>
    public class WarehouseTask
    {
        public string connection;
        public string dbType;
        public string sql;
        public string targetTable;
    }

    /// <summary>
    /// 水质接口：在线监测读数（WaterQualityInfoResult）和出厂水、管网水、原水的采样结果
    /// </summary>
    public class WaterQualityParam
    {
        public string url_WaterQuality;
        public string url_ChuChangShui;
        public string url_GuanWangShui;
        public string url_YuanShui;
        public Dictionary<string, string> headers;

        public WaterQualityParam()
        {
            headers = new Dictionary<string, string>();
        }
    }
}
