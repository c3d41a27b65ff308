/*
 * Serializable attachment record for an application number, holding file name, file type and URL,
 * each starting empty.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 附件信息
    /// </summary>
    [DataContract]
    public class MaterialInfo
    {
        public MaterialInfo()
        {
            ApplyNo = "";
            FileName = "";
            FileType = "";
            URL = "";
        }

        /// <summary>
        /// Only members marked DataMember are serialized, and all four properties here carry it.
        /// </summary>
        [DataMember]
        public string ApplyNo { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public string FileType { get; set; }

        [DataMember]
        public string URL { get; set; }
    }
}
