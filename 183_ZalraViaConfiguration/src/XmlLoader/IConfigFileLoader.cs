using System.Xml;
namespace ZalraVia.Configuration.XmlLoader
{
    /// <summary>
    /// 有关MapGIS配置文件加载工具接口。
    /// 在MapGIS中，配置文件数量比较多，分布在不同的子系统、不同模块中，
    /// 为了方便进行基于配置信息的各种操作，版本库管理类将实现这个接口，
    /// 专门管理各种配置文件。比如同时检入检出所有的与DLL文件有关的配置文件，
    /// 升级时，能将每个文件的同一配置项读出等等
    /// 
    /// 各个Section根据这个接口获取对应的配置文件
    /// </summary>
    public interface IConfigFileLoader
    {
        #region API

        /// <summary>
        /// 读取配置文件,relativePath可为相对路径
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        XmlDocument LoadXmlConfigFile(string relativePath);


        /// <summary>
        /// 获取完整路径
        /// 如果是类似/bin/etc/Raltetec.config这样以/开头的相对路径,则等同于程序执行目录
        /// 如果是类似~/bin/etc/Raltetec.config这样以~开头的相对路径,则等同于Web虚拟目录(未实现)
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        string GetAbsolutePath(string relativePath);
        #endregion
    }
}
