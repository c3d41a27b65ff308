/*
 * Builds a path to a widget configuration XML file, either in the default widgetconfigs folder or
 * under a solution subfolder, and returns its text in a Rnt result. Rnt starts out as a failure
 * with empty strings, so only a completed read sets isSuccess.
 */
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.ConfCenter
{
    /// <summary>
    /// 通用返回值对象
    /// </summary>
    [DataContract]
    public class Rnt
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        [DataMember]
        public bool isSuccess;
        /// <summary>
        /// 消息提示
        /// </summary>
        [DataMember]
        public string msg;
        /// <summary>
        /// 通用XML返回对象
        /// </summary>
        [DataMember]
        public string configXML;

        public Rnt()
        {
            // These defaults make every path that skips the read report failure.
            this.isSuccess = false;
            this.msg = "";
            this.configXML = "";
        }
    }

    
    /// <summary>
    /// WEBAPIREST契约实现。
    /// </summary>
    public class ConfCenterREST : IConfCenterREST
    {
        /// <summary>
        /// 读取配置文件中心微件的配置文件
        /// 配置中心XML配置
        /// </summary>
        /// <returns>
        /// 返回消息体
        /// </returns>
        public Rnt WidgetConfig(string solution, string fileName)
        {
            Rnt rnt = new Rnt();
            //拼接配置文件路径
            string filePath;
            // A null or empty solution uses the default folder. With solution "a" and fileName
            // "b.xml", the path is ConfigPath + "a\widgetconfigs\b.xml".
            if (string.IsNullOrEmpty(solution))
            {//为空则读取默认配置文件
                filePath = EnvironmentTool.ConfigPath + "widgetconfigs\\" + fileName;
            }
            else
            {
                filePath = EnvironmentTool.ConfigPath + solution + "\\widgetconfigs\\" + fileName;
            }
            // The resolved full path must start with the configuration root, compared
            // case-insensitively. A name whose ".." segments lead outside that root gets the
            // not-found message.
            if (File.Exists(filePath) && Path.GetFullPath(filePath).StartsWith(Path.GetFullPath(EnvironmentTool.ConfigPath), System.StringComparison.OrdinalIgnoreCase))
            {
                // FileShare.ReadWrite lets the read go ahead while another process has the file
                // open for writing.
                FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                StreamReader sr = new StreamReader(fs);
                rnt.configXML = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                fs.Dispose();
                rnt.isSuccess = true;
            }
            else
            {
                rnt.msg = "请求的配置文件不存在";
            }
            return rnt;
        }
    }
}
