/*
 * Plain classes with public string or list fields and no serialization attributes.
 * MonitorPointBasicInfo groups a point's name and location with its device list.
 * MonitorPointAttachment keeps picture and document entries as string lists. The four
 * MonitorPointDevice record classes have no field that points back to a device, so any code that
 * uses them must keep track of which device a record belongs to.
 */
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Data.OleDb;

namespace CityServer.IntegratedServer
{
    public class MonitorPointBasicInfo
    {
        public string name;

        public string location;

        /// <summary>
        /// The devices installed at this point. Each MonitorPointDevice carries its own id.
        /// </summary>
        public List<MonitorPointDevice> devices; 
    }

    public class MonitorPointAttachment
    {
        public List<string> pictures;

        public List<string> docs;
    }

    public class MonitorPointDevice
    {
        public string id;

        public string name;

        public string guige;

        public string biahao;

        public string bumen;
    }

    /// <summary>
    /// Every field here, including date, is a plain string, so this type checks no format or range.
    /// </summary>
    public class MonitorPointDeviceBaoYang
    {
        public string date;

        public string type;

        public string content;

        public string remarks;
    }

    public class MonitorPointDeviceWeiXiu
    {
        public string happenTime;

        public string fixTime;

        public string guzhangXingzhi;

        public string guzhangWenti;

        public string weixiuNeirong;

        public string yijian;

        public string chuliJieguo;

        public string remark;
    }

    public class MonitorPointDeviceZiChanChuLi
    {
        public string chuliTime;

        public string chuliqianState;

        public string chulihouState;

        public string zhidanren;
    }

    public class MonitorPointDeviceZiChanDiaoBo
    {
        public string diaoboDate;

        public string diaoboqianBumen;

        public string diaobohouBumen;

        public string diaoboqianBaoguandian;

        public string diaobohouBaoguandian;

        public string zhidannren;
    }
}
