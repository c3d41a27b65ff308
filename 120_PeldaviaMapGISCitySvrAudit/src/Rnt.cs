/*
 * Defines the common operation outcome, a success flag plus a message, which is also nested in the
 * list replies.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.Audit
{
   /// <summary>
   /// 返回结果的结构类型
   /// </summary>
   [DataContract]
   public class Rnt
    {
       /// <summary>
        /// 构造
       /// </summary>
        public Rnt()
       {
           // The default is failure with an empty message, so success must be set explicitly.
           IsSuccess = false;
           Msg = "";
       }

      /// <summary>
       /// 操作过程是否成功
      /// </summary>
       [DataMember(Order = 1)]
       public bool IsSuccess { get; set; }

       /// <summary>
       /// 返回提示信息
       /// </summary>
       [DataMember(Order = 2)]
       public string Msg { get; set; }
	   
    }
}
