using ZalraVia.WebFx.Resource;
using ZalraVia.Commons.Container;

namespace ZalraVia.WebFx.Module
{
    /// <summary>
    /// Module定义
    /// </summary>
    public interface IEbpWebModule
    {
        /// <summary>
        /// 名称
        /// 名称需要与目录名称保持一致（Module类需要将自身所有的路径相对化）
        /// </summary>
        string ModuleName
        {
            get;
        }

        /// <summary>
        /// 指定Module绝对（物理）地址
        /// </summary>
        string ModulePath
        {
            get;
        }

        /// <summary>
        /// EbpWebModule looks in the extension folder first and then in the base module.
        /// </summary>
        EbpFile GetModuleFile(string fileName);

        /// <summary>
        /// 得到Module内部URl
        /// </summary>
        /// <param name="urlInModule"></param>
        /// <returns></returns>
        string GetModuleURL(string urlInModule);

        /// <summary>
        /// 获得相应模块配置信息
        /// </summary>
        EbpWebModuleConfig ModuleConfig
        {
            get;
        }
    }
}
