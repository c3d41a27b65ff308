/*
 * Converts ConfInforOfWaterOrTip configuration objects to and from UTF-8 JSON text with
 * DataContractJsonSerializer; a null object maps to an empty string, and a null or empty string
 * maps back to null.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;
using Peldavia.MapGISCitySvr.Conf;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 配置文件序列化和反序列化的帮助类
    /// </summary>
    public class ConfTool
    {
        /// <summary>
        /// 将配置对象序列化为字符串
        /// </summary>
        public static string ConfToString(ConfInforOfWaterOrTip item)
        {
            // A null item yields an empty string rather than a serialized null.
            if (item == null)
            {
                return string.Empty;
            }
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ConfInforOfWaterOrTip));
            MemoryStream stream = new MemoryStream();
            serializer.WriteObject(stream, item);
            StringBuilder builder = new StringBuilder();
            // ToArray copies the whole buffer regardless of the stream position, and the
            // serializer writes UTF-8 by default, so the bytes decode directly.
            builder.Append(Encoding.UTF8.GetString(stream.ToArray()));
            return builder.ToString();
        }

        /// <summary>
        /// 将字符串反序列化为配置对象
        /// </summary>
        public static ConfInforOfWaterOrTip StringToConf(string strSerializer)
        {
            if (string.IsNullOrEmpty(strSerializer))
            {
                return null;
            }
            DataContractJsonSerializer d = new DataContractJsonSerializer(typeof(ConfInforOfWaterOrTip));
            MemoryStream s = new MemoryStream(Encoding.UTF8.GetBytes(strSerializer));
            try
            {
                // The `as` cast returns null instead of throwing if the JSON yields another type.
                ConfInforOfWaterOrTip item= d.ReadObject(s) as ConfInforOfWaterOrTip;
                return item;
            }
            catch (Exception ex)
            {
                // Any parse failure is rethrown as a FaultException carrying the original message,
                // so service callers receive it as a fault.
                throw new System.ServiceModel.FaultException("序列化格式错误,请检查:"+ ex.Message);
            }
        }

    }
}
