/*
 * Holds the fields of replies from a vehicle location service. ResultModal, TokenRes, CarDetailRes
 * and TraceRes each carry a code, a success flag, a message and a result. That result is a list of
 * Car, CarDetail or Trace records, or a single Token. The types hold only public fields and no
 * logic, so whatever fills them, such as a reader that matches keys to field names, decides every
 * value, and unset fields keep their type defaults.
 */
using System.Collections.Generic;

namespace EvleVel.Code.DAL
{
    public class ResultModal
    {
        public int code;
        public bool success;
        public string message;
        public List<Car> result;
    }

    public class Car
    {
        public string licensePlate;//车牌号
        public string imei;
        public string vehicleGroupId;
        public string vehicleGroupName;
        public string vehicleTypeId;
        public string vehicleType;
        public string vehicleDriver;
        public string dispatchName;
        public string speedImit;
        public string annualInspection;
        public string insuranceExpired;
        public string vehicleNumber;
        public int isItUsed;
        public string createBy;
        public string createTime;
        public string updateBy;
        public string updateTime;
    }

    public class TokenRes
    {
        public int code;
        public bool success;
        public string message;
        public Token result;
    }

    public class Token
    {
        /// <summary>
        /// The token, expiresIn and refreshToken arrive together. Nothing here tracks expiry, so
        /// callers must weigh expiresIn against tokenCreateTime themselves.
        /// </summary>
        public string accessToken;
        public int expiresIn;
        public string refreshToken;
        public string tokenCreateTime;
        public string account;
        public string appKey;
    }

    public class CarDetailRes
    {
        public int code;
        public bool success;

        public string message;

        public List<CarDetail> result;

    }

    public class CarDetail
    {
        public string imei;//设备识别号
        public int status;
        public int locationType;
        public double lng;//经度
        public double lat;//纬度
        public int gpsDirectionValue;//GPS航向 cod
        public int expireFlag;//数据超时否
        public string gpsTime;
        public string hbTime;
        public int speed;//速度 km/h
        public int accStatus;//ACC状态 0 未知 1 OFF 2 ON
        public double electricQuantity;
        public int mileage;//里程信息
    }

    public class TraceRes
    {
        public int code;
        public bool success;
        public string message;
        public List<Trace> result;
    }

    /// <summary>
    /// One recorded point of a trace. Its heading is in direction and its speed in gpsSpeed, where
    /// CarDetail uses gpsDirectionValue and speed.
    /// </summary>
    public class Trace //track
    {
        public double lng;

        public double lat;

        public string gpsTime;

        public int direction;

        public int gpsSpeed;

        public int mileage;

        public int accStatus;
    }

}
