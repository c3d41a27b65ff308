/*
 * Wraps a batch of emergency entries for posting together. Each entry holds a position and a GIS
 * number and layer, all defaulting to empty strings.
 */
using System.Collections.Generic;

namespace ValsaTix
{
    /// <summary>
    /// 应急信息类
    /// </summary>
    public class EmergencyInfoPostParam
    {
        public EmergencyInfoPostParam()
        {
            // Starts empty so callers can add entries without creating the list.
            Infos=new List<EmergencyInfo>();
        }
        public List<EmergencyInfo> Infos { get; set; }
    }

    /// <summary>
    /// 应急信息实体类
    /// </summary>
    public class EmergencyInfo
    {
        public EmergencyInfo()
        {
            position = "";
            GISNo = "";
            GISLayer = "";
        }
        public string position { set; get; }
        public string GISNo { set; get; }
        public string GISLayer { set; get; }
    }
}
