using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    /// <summary>
    /// 导出矢量结果
    /// </summary>
    [DataContract(Namespace = "http://www.schemas.example/civ")]
    public class ExportCAD
    {
        /// <summary>
        /// 导出时，是否超出IP权限
        /// </summary>
        [DataMember(Order = 0)]
        public bool IPValid { get; set; }
        /// <summary>
        /// 区域
        /// </summary>
        [DataMember(Order = 1)]
        public double area { get; set; }
    }
}
