using System.Collections.Generic;

namespace CityServer.Lawer.GISServerK9.supportClasses.MediaOper
{
    /// <summary>
    /// Request to attach one media file to the feature identified by layer ID and OID.
    /// </summary>
    [System.Serializable]
    public class PwMdiOpr:BaseSerialOper
    {
        /// <summary>
        /// Layer and feature together identify the feature the media belongs to.
        /// </summary>
        public int nLayerID;
        public int nOID;
        /// <summary>
        /// 图片在本地的路径
        /// </summary>
        public string strFile;
        /// <summary>
        /// 存到数据库中的文件名
        /// </summary>
        public string strGUID;
        /// <summary>
        /// 是工程图件关系设置里的工程图
        /// </summary>
        public int bProjectPic;
    }

    /// <summary>
    /// Request to remove media files from one feature.
    /// </summary>
    [System.Serializable]
    public class PwMediaDeleteOpr : BaseSerialOper
    {
        /// <summary>
        /// Layer and feature identify whose files are removed; strFiles names them, separated by
        /// ";".
        /// </summary>
        public int nLayerID;
        public int nOID;
        /// <summary>
        /// 以";"隔开
        /// </summary>
        public string strFiles;
    }

    /// <summary>
    /// Media search request; the spatial fields describe a rectangle, circle or polygon search
    /// area.
    /// </summary>
    [System.Serializable]
    public class PwMediaSelectOpr : BaseSerialOper
    {
        /// <summary>
        /// 选择空间图层多媒体，请传-1
        /// </summary>
        public int nLayerID;
        /// <summary>
        /// 连接字符串
        /// </summary>
        public string strDevCon;
        /// <summary>
        /// 关键字字符串
        /// </summary>
        public string strMediaKeyWord;
        /// <summary>
        /// 分类时恢复剔除工程图
        /// </summary>
        public int nType;
        /// <summary>
        /// 范围框
        /// </summary>
        public D_Rect rect;
        /// <summary>
        /// 圆中心点
        /// </summary>
        public D_Dot center;
        /// <summary>
        /// 半径
        /// </summary>
        public double dRad;
        /// <summary>
        /// 点数
        /// </summary>
        public int nPolyLen;
        /// <summary>
        /// 点串
        /// </summary>
        public List<D_Dot> pPolyXY;

    }
    /// <summary>
    /// Request to change media file names and remarks of one feature.
    /// </summary>
    [System.Serializable]
    public class PwMediaUpdateOpr : BaseSerialOper
    {
        /// <summary>
        /// strFileName and strFileList are both ";"-separated lists.
        /// </summary>
        public int nLayerID;
        public int nOID;
        /// <summary>
        /// 文件名，以;隔开
        /// </summary>
        public string strFileName;
        /// <summary>
        /// 文件存放的原始地址，以;隔开
        /// </summary>
        public string strFileList;
        /// <summary>
        /// 文件备注
        /// </summary>
        public string strFileRemark;
    }
    /// <summary>
    /// Request to upload one media file for a feature.
    /// </summary>
    [System.Serializable]
    public class PwMediaUpLoadOpr : BaseSerialOper
    {
        /// <summary>
        /// 空间图层ID
        /// </summary>
        public int nLayerID;
        /// <summary>
        /// 要素OID
        /// </summary>
        public int nOID;
        /// <summary>
        /// 文件名称
        /// </summary>
        public string strFileName;
        /// <summary>
        /// 是否只保存到本地服务文件夹
        /// </summary>
        public int bLocal;
    }

    /// <summary>
    /// Request for the engineering drawings linked to one feature.
    /// </summary>
    [System.Serializable]
    public class PwProjectMediaQueryOpr : BaseSerialOper
    {
        /// <summary>
        /// 图层ID
        /// </summary>
        public int nLayerId;
        /// <summary>
        /// 图层OID
        /// </summary>
        public int nOid;
    }
}
