/*
 * Declares plain, field-only data holders for vehicle tracking: token replies, vehicle lists,
 * current positions and track histories, plus an emergency request and a login reply. They carry
 * no attributes and almost no logic. Most replies pair a status field (ret, code or rspCode) with
 * a message or a list of entries. Coordinates are doubles in some shapes and strings in others, so
 * callers must read each type on its own terms. Only CarInfo, EmergencyRequisition and
 * CarInfoResult_New set anything at construction.
 */
using System;
using Peldavia.MapGISCitySvr.Lawer;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
     /// <summary>
     /// ret and msg report the call's outcome next to the token. The class keeps no issue time, so
     /// an expiry check needs a start time recorded elsewhere.
     /// </summary>
     public class AccessTokenResult
   {
       public string access_token;
       public int expires_in;
       public int ret;
       public string msg;
    }
     public class CarInfoResult
     {
        public System.Collections.Generic.List<CarInfo> data;
        public int ret;
        public string msg;

     }

     /// <summary>
     /// Each vehicle entry holds device and group identity, raw and converted coordinates, several
     /// timestamps and display details. time and sudu are strings, while the other time values are
     /// doubles.
     /// </summary>
     public class CarInfo
     {
         public string imei;
         public string name;
         public string number;
         public string phone;
         public int group_id;
         public string group_name;
         public string time;
         public string dev_type;
         public int in_time;
         public int out_time;   
         public string sudu;
         public bool efence_support;
        /// <summary>
        /// 转换后的坐标
        /// </summary>
         public double x;
        /// <summary>
        /// 转换后的坐标
        /// </summary>
         public double y;
         /// <summary>
         /// lng and lat hold the position as received. The x and y above are filled separately with
         /// converted values, so the two pairs can differ.
         /// </summary>
         public double lng;
         public double lat;
         public double server_time;
         public double heart_time;
         public double sys_time;

         public double gps_time;

         /// <summary>
         /// 第三方查找车辆的key值
         /// </summary>
         public string keyForCar;
         /// <summary>
         /// 车辆对应的照片
         /// </summary>
         public string photo;
         /// <summary>
         /// 车辆是否在线
         /// </summary>
         public bool isonline;
         /// <summary>
         /// 货车、轿车
         /// </summary>
         public string carType;
         /// <summary>
         /// 车辆品牌
         /// </summary>
         public string carBrand;
         /// <summary>
         /// 车辆状态
         /// </summary>
         public string carStatus;

         /// <summary>
         /// 当前乘车司机信息
         /// </summary>
         public System.Collections.Generic.List<Passengers> passengers;
         /// <summary>
         /// 乘客数量
         /// </summary>
         public int passengerCount;

         /// <summary>
         /// 行程标增
         /// </summary>
         public string tripId;

         public CarInfo()
         {
             // passengers starts as an empty list, so a new entry never has a null list.
             // passengerCount is a separate field and is not derived from the list's Count.
             passengers = new System.Collections.Generic.List<Passengers>();
         }
     }

     public class Passengers
     {
         /// <summary>
         /// 乘客姓名
         /// </summary>
         public string name;
         public string telephone;
     }

     /// <summary>
     /// In this reply, ret and msg describe the outcome and data holds one entry per device, each
     /// carrying its imei.
     /// </summary>
     public class CarPositionResult
     {
         public int ret;
         public string msg;
         public System.Collections.Generic.List<CarPositionInfo> data;
     }

     public class CarPositionInfo
     {
         public string imei;
         public int device_info;
         public int device_info_new;
         public double gps_time;
         public double sys_time;
         public double heart_time;
         public double server_time;
         public double lng;
         public double lat;
         public double course;
         public double speed;


        /// <summary>
        /// 自己界定的状态
        /// </summary>
         public string status;
     }

     public class CarHistoryResult
     {
         public int ret;
         public string msg;
         public System.Collections.Generic.List<CarHistoryPoint> data;
     }

     /// <summary>
     /// Each track point keeps raw lng and lat next to converted x and y, and holds a time both as
     /// the double gps_time and as the string time.
     /// </summary>
     public class CarHistoryPoint
     {
         public double gps_time;
         public double lng;
         public double lat;
         public double course;
         public double speed;
         public double x;
         public double y;
         public string time;
     }

     /// <summary>
     /// The shapes suffixed _v3 use code in place of ret and carry no message. Their list field is
     /// named dataList here but data in CarCurrPositionResult_v3.
     /// </summary>
     public class CarInfoResult_v3
     {
         public System.Collections.Generic.List<CarInfo_v3> dataList;
         public int code;
     }

     public class CarInfo_v3
     {
         /// <summary>
         /// 车牌
         /// </summary>
         public string Plate;
         /// <summary>
         /// 设备号(UID)
         /// </summary>
         public string DeviceID;        
         /// <summary>
         ///  SIM卡
         /// </summary>
         public string Sim;
         public string Company;
     }

     public class CarCurrPositionResult_v3
     {
         public System.Collections.Generic.List<CarCurrPosition_v3> data;
         public int code;
     }

     /// <summary>
     /// Position and time are strings here, so they must be parsed before being used as numbers.
     /// </summary>
     public class CarCurrPosition_v3
     {
         ///<summary>
         ///车牌
         ///</summary>
         public string plate;
         ///<summary>
         ///经度
         ///</summary>
         public string longitude;
         //<summary>
         //纬度
         //</summary>
         public string latitude;
         //<summary>
         //定位时间
         //</summary>
         public string postime;
         ///<summary>
         ///0：离线  1：在线
         ///</summary>
         public int IsOnline;
         //<summary>
         //司机姓名
         //</summary>
         public string DriverName;
         //<summary>
         //司机照片
         //</summary>
         public string DriverPhoto;
     }

     public class CarPositionResult_v3
     {
         public int code;
         public System.Collections.Generic.List<CarPositionInfo_v3> dataList;
     }

     /// <summary>
     /// Unlike CarCurrPosition_v3, speed and heading are doubles here while position and time stay
     /// strings. ACC and Positioned are stored as ints.
     /// </summary>
     public class CarPositionInfo_v3
     {
         //经度
         public string longitude;

         //纬度
         public string latitude;

         //定位时间
         public string postime;

         //速度
         public double SpeedSatellite;

         //方向角
         public double DirectionSatellite;

         //ACC点火状态。True:点火  False:熄火
         public int ACC;

         //定位状态。True:已定位   False:未定位
         public int Positioned;
     }

     /// <summary>
     /// rspCode is a string status. dataSize and realDataSize are two separate counts reported
     /// beside list, and nothing here ties either count to list.Count.
     /// </summary>
     public class CarHistoryResult_New
     {
         public int dataSize;
         public int realDataSize;
         public string rspCode;
         public System.Collections.Generic.List<CarHistoryPoint_New> list;
        
     }

     public class CarHistoryPoint_New
     {
         public string lat;
         public string lng;
         public string mile;
         public string time;
         public string speed;
     }


     public class EmergencyRequisition
     {
         /// <summary>
         /// action is preset on every instance, so a caller fills in only Type, Guid and XY.
         /// </summary>
         public string action = "EmergencyRequisiton";
         /// <summary>
         /// 0喜报，1捷报
         /// </summary>
         public string Type;
         /// <summary>
         /// 车辆ID
         /// </summary>
         public string Guid;
         /// <summary>
         /// 空格分割的点
         /// </summary>
         public string XY;
     }


     public class EmergencyRequisitionResult
     {
         public string Code;
     }


     public class loginResult
     {
         public string sessionId;
     }

     #region
     public class CarInfoResult_New
     {
         /// <summary>
         /// 成功 0
         /// </summary>
         public string rspCode;

         public System.Collections.Generic.List<CarInfo_New> list;

         public CarInfoResult_New()
         {
             // A new result reads as success ("0") with an empty list, unlike the isSuccess =
             // false default used by the other replies. Code that builds one must set rspCode
             // itself to report a failure.
             rspCode = "0";
             list = new System.Collections.Generic.List<CarInfo_New>();
         }

     }

     public class CarInfo_New
     {
         public string carId;

     }

     public class CarPositionResult_New
     {
         public string rspCode;

         public System.Collections.Generic.List<CarPositionInfo_New> list;

     }

     /// <summary>
     /// Every value here is a string, numeric ones included, so lat, lng, speed and time need
     /// parsing before any arithmetic.
     /// </summary>
     public class CarPositionInfo_New
     {
         /// <summary>
         /// 方向
         /// </summary>
         public string drct;

         /// <summary>
         /// 车牌
         /// </summary>
         public string carPlate;

         public string lat;
         public string lng;
         public string time;
         public string speed;

         /// <summary>
         /// "行驶"
         /// </summary>
         public string state;

         public string carName;
         public string carId;

     }

     #endregion
}
