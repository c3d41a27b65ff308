/*
 * A table's id and name, with a copy method.
 */
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    /// <summary>
    /// 单表信息
    /// </summary>
    [DataContract(Namespace = "http://www.schemas.example/civ")]
    public class TableInfo
    {
        /// <summary>
        /// 单表编号
        /// </summary>
        [DataMember]
        public int id { get; set; }
        /// <summary>
        /// 单表名称
        /// </summary>
        [DataMember]
        public string name { get; set; }

        /// <summary>
        /// The fields are an int and an immutable string, so the copy is fully independent. The
        /// members lack Order, so serialization writes them alphabetically.
        /// </summary>
        public TableInfo Clone()
        {
            TableInfo ti = new TableInfo();
            ti.id = this.id;
            ti.name = this.name;
            return ti;
        }
    }
}
