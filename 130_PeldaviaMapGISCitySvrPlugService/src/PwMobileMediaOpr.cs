using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 手机端多媒体文件查询，删除常用请求
    /// </summary>
    [Serializable]
    public class PwMobileMediaOpr : BaseSerialOper
    {
        /// <summary>
        /// 层名称
        /// </summary>
        public string strLayerName;
        /// <summary>
        /// 字段名称
        /// </summary>
        public string strFldName;
        /// <summary>
        /// 要素唯一标识
        /// </summary>
        public string strElemGUID;
        /// <summary>
        /// 文件名称
        /// 文件间以','分隔，为空查询所有
        /// 查询：仅文件名
        /// 删除：'<filename>'格式
        /// </summary>
        public string strFiles;

        /// <summary>
        /// 是否是工程中使用的图片
        /// 不为0：是工程中图片
        /// </summary>
        public int bProjectPic;

        /// <summary>
        /// Empty strFiles means query all files. Empty strings, not null, let the receiver split
        /// and compare without null checks.
        /// </summary>
        public PwMobileMediaOpr()
        {
            strLayerName = string.Empty;
            strElemGUID = string.Empty;
            strFiles = string.Empty;
            // 0 means not a project picture; any non-zero value counts as one.
            bProjectPic = 0;
            strFldName = string.Empty;
        }
    }
}
