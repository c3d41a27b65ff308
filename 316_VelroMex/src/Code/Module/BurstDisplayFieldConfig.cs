/*
 * Plain holder for one burst-analysis display setting: the burst type, the feature class and
 * WebGIS layer it applies to, and the PC and mobile field lists.
 */
using System.Web;

namespace VelroMex.Code.Module
{
    /// <summary>
    /// 爆管显示字段配置
    /// </summary>
    public class BurstDisplayFieldConfig
    {
        public int ID;

        // 爆管类型
        public string BurstType;

        // 要素类中文名
        public string FeatureMetaTypeName;

        // webgis中图层名称
        public string LayerName;

        // pc端需要显示的字段
        public string DisplayFields;

        // moble端需要显示的字段
        public string MobileDisplayFields;


    }
}
