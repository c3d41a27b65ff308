/*
 * Serializable result of an operation, made of a success flag and an error message.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.PRINOTO_Model.SH3H
{
    /// <summary>
    /// 功能返回对象
    /// </summary>
    [DataContract]
    public class FuncBackInfo
    {
        public FuncBackInfo()
        {
            // Defaults to failure with an empty message, so success has to be set explicitly.
            IsResult = false;
            ErrorMsg = "";
        }

        [DataMember]
        public bool IsResult { get; set; }

        [DataMember]
        public string ErrorMsg { get; set; }
    }
}
