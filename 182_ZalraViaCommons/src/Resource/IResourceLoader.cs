/*
 * Contract for turning a relative path into an absolute physical path.
 */
namespace ZalraVia.Commons.Resource
{
    public interface IResourceLoader
    {
        /// <summary>
        /// 根据相对路径获取绝对（物理）路径
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        string GetAbsolutePath(string relativePath);


    }


}
