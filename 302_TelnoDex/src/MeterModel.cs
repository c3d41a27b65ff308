/*
 * Identifies one meter by ID, GIS code, device number and address, all strings the constructor
 * sets to empty.
 */
using System.Web;

namespace TelnoDex
{
    /// <summary>
    /// MeterModel 的摘要说明
    /// </summary>
    public class MeterModel
    {
        public string ID;

        public string GISCode;

        public string DeviceNo;  //设备编号

        public string Addr;  //设备地址

        public MeterModel()
        {
            ID = "";

            GISCode = "";

            DeviceNo = "";
            Addr = "";
        }

    }

}
