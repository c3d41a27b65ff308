using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 手机端多媒体文件上传请求
    /// </summary>
    [Serializable]
    public class PwMobileMediaUpLoadOpr:BaseSerialOper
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
        /// 文件是否存于本地
        /// 1：文件在本地 2：文件存网络
        /// </summary>
        public long bLocal;
        /// <summary>
        /// 文件信息：文件名，文件大小（以','分隔）
        /// 多个文件以':'分隔
        /// </summary>
        public string strFileName;
        /// <summary>
        /// 文件创建者
        /// 用户名
        /// </summary>
        public string strUploader;
        /// <summary>
        /// 文件base64字符串
        /// '<filename>:<filesize>:<filebase64>'格式
        /// 多个文件的描述以','分隔
        /// </summary>
        public string strBase64s;

        /// <summary>
        /// strUploader is not set here and stays null unless the caller fills it. Note that
        /// strFileName separates size with ',' and files with ':', while strBase64s uses ':' inside
        /// an entry and ',' between entries.
        /// </summary>
        public PwMobileMediaUpLoadOpr()
        {
            strLayerName = string.Empty;
            strElemGUID = string.Empty;
            // 1 means the file is stored locally; 2 means it is stored on the network.
            bLocal = 1;
            strFileName = string.Empty;
            strFldName = string.Empty;
            strBase64s = string.Empty;
        }
    }
}
