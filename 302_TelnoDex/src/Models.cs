/*
 * Holds a station record: an integer ID plus name and device-type strings, all publicly settable.
 */
using System;

namespace TelnoDex
{

    /// <summary>
    /// 管理站
    /// </summary>
    public class Station
    {
        public Int32 ID { get; set; }
        public string Name { get; set; }
        public string DeviceType { get; set; }
    }
}
