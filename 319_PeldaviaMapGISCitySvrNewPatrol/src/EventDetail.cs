/*
 * Serializable detail view of one reported event. It holds a header list and a value list of
 * strings, picture names with a folder path, the affected equipment's type and code, a list of
 * EventField entries, and two FilePathInfo groups for large images and sound files. The
 * constructor seeds every member, so a new instance serializes with empty lists and strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 事件详情描述类
    /// </summary>
    [DataContract]
    public class EventDetail
    {
        /// <summary>
        /// 事件详情描述类
        /// </summary>
        public EventDetail() 
        {
            EventField = new List<string>();
            EventValue = new List<string>();
            Pics = new List<string>();
            // Default folder paired with Pics. BigImg and Sound below get FilePathInfo's own
            // default upload temp folder, so a fresh instance carries two different base paths.
            PicPath = "/BufFile/OutFiles/DownLoadFiles/DownPic/";
            EquipType = "";
            EquipCode = "";
            CFields = new List<EventField>();
            BigImg = new FilePathInfo();
            Sound = new FilePathInfo();
        }


        /// <summary>
        /// 表头
        /// </summary>
        [DataMember(Order = 1)]
        public List<string> EventField { get; set; }

        /// <summary>
        /// 事件数据
        /// </summary>
        [DataMember(Order = 2)]
        public List<string> EventValue { get; set; }

        /// <summary>
        /// 图片列表
        /// </summary>
        [DataMember(Order = 3)]
        public List<string> Pics { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        [DataMember(Order = 4)]
        public string PicPath { get; set; }

        /// <summary>
        /// 上报事件影响设备类型
        /// </summary>
        [DataMember(Order = 5)]
        public string EquipType { get; set; }

        /// <summary>
        /// 上报事件影响设备编码
        /// </summary>
        [DataMember(Order = 6)]
        public string EquipCode { get; set; }

        /// <summary>
        /// 事件自定义结构数据
        /// </summary>
        [DataMember(Order = 7)]
        public List<EventField> CFields { get; set; }

        /// <summary>
        /// 大图路径及图片名称集合
        /// </summary>
        [DataMember(Order = 8)]
        public FilePathInfo BigImg { get; set; }

        /// <summary>
        /// 语音路径及文件名称集合
        /// </summary>
        [DataMember(Order = 9)]
        public FilePathInfo Sound { get; set; }
    }
}
