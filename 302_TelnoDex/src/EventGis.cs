/*
 * One GIS edit tied to an event: the operation, geometry type, old and new geometry and
 * attributes, layer names and the changed field and value. GISDataWithReportTime adds a reportTime
 * string to it.
 */
using System;

namespace TelnoDex
{
    /// <summary>
    /// 事件Gis数据类型
    /// </summary>
    public class GisData
    {
        /// <summary>
        /// ID and 业务编码 have no initializer, so a new GisData has ID 0 and 业务编码 null, while the
        /// other strings start empty.
        /// </summary>
        public int ID;
        public string 业务编码;
        public string Operation = "";//操作类型：新增、编辑、删除
        public string GeomType = "";//图形类型
        public string OldGeom = "";//原始图形信息
        public string OldAtt = "";//原始属性
        public string NewGeom = "";//新的图形数据
        public string NewGeomProvider = "";//新的图形数据来源
        public string LatLng = "";//经纬度
        public string NewAtt = "";//新的属性数据
        public string LayerName = "";//图层信息
        public string OldLayerName = "";//老的图层信息
        public string FieldName = "";//文件名，新增、删除情况则直接写*，编辑记录具体修改字段
        public string FieldValue = "";//修改值，新增、删除情况则直接写*，编辑记录具体值
        public string 上报时间 = "";
        public string 更新时间 = "";
        public string 事件编号 = "";
        public string 经纬度 = "";

        /// <summary>
        /// Calling Equals on the literal makes a null GeomType give false instead of throwing, and
        /// the match is exact and case-sensitive.
        /// </summary>
        public bool IsDot()
        {
            return "管点".Equals(GeomType);
        }

        /// <summary>
        /// A GeomType that matches neither literal makes both IsDot and IsLine false.
        /// </summary>
        public bool IsLine()
        {
            return "管线".Equals(GeomType);
        }
    }

    /// <summary>
    /// 增加一个报告时间
    /// </summary>
    public class GISDataWithReportTime : GisData
    {
        /// <summary>
        /// 报告时间
        /// </summary>
        public string reportTime;
    }
}
