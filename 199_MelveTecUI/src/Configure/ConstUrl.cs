using System.Web;
using ZalraVia.Configuration;
using MelveTec.UI.Security;
using MelveTec.UI.Common;

namespace MelveTec.UI.Configure
{
    /// <summary>
    /// url常量列表
    /// </summary>
    public class ConstURL
    {
        // 系统对应虚拟URL路径配置文件
        public const string SYSURLCONFIG = "~/conf/DynamicLink.config";
    }
}
