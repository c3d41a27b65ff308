using System.Collections.Generic;

namespace ValsaTix
{
    /// <summary>
    /// 查询请求结果类
    /// </summary>
    public class ExistingValueResult
    {
        /// <summary>
        /// 操作结果
        /// </summary>
        public bool isSuccess;

        /// <summary>
        /// 如果执行失败，返回执行失败的具体原因
        /// </summary>
        public string errMsg,field;

        /// <summary>
        /// 字段现有值
        /// </summary>
        public List<string> values;

        /// <summary>
        /// 初始化方法
        /// </summary>
        public ExistingValueResult()
        {
            // Starts as a failure; field and values start empty and non-null.
            isSuccess = false;
            errMsg = "";
             field= "";
             values = new List<string>();
        }
    }
    
}
