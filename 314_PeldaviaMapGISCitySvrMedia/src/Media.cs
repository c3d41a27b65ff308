/*
 * Defines the data contracts that the media service reads and returns. MediaInfo bundles query
 * parameters, and CommonRtnStru, MediaPath, MediaList, UpLoadResultInfo and MediaDataList with its
 * MediaDataItem rows are result shapes. MediaREST builds MediaInfo from URI values, MediaService
 * hands these objects unchanged to the plug-in IMediaFactory, and the factory fills the result
 * objects that the REST layer serializes. DataMember Order values fix the member order in
 * serialized output, and several constructors preset failure values, so an object left untouched
 * reports failure.
 */
#region 引用
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Peldavia.MapGISCitySvr.Media;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
#endregion

namespace Peldavia.MapGISCitySvr.Media
{
    /// <summary>
    /// 通用返回结构
    /// </summary>
    [DataContract]
    public class CommonRtnStru
    {
        /// <summary>
        /// Starts every result as a failure with an empty data string, so a factory only has to
        /// overwrite the fields that change on success.
        /// </summary>
        public CommonRtnStru()
        {
            m_strData = "";
            // Success is held as the text "true" or "false" rather than a bool, so it serializes
            // as a string value.
            m_strSuccess = "false";
            m_strMsgInfo = "本次未返回数据";
        }
        /// <summary>
        /// 数据
        /// </summary>
        [DataMember(Order = 0)]
        public string m_strData
        {
            get;
            set;
        }

        /// <summary>
        /// 成功与否 true 成功  false 失败
        /// </summary>
        [DataMember(Order = 1)]
        public string m_strSuccess
        {
            get;
            set;
        }

        /// <summary>
        /// 消息描述 
        /// </summary>
        [DataMember(Order = 2)]
        public string m_strMsgInfo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 影像服务参数
    /// </summary>
    [DataContract]
    public class MediaInfo
    {
        /// <summary>
        /// Full parameter set used by the download operation. The f argument is stored in format,
        /// which is the only property whose name differs from its argument.
        /// </summary>
        public MediaInfo(string ServerName, string layerid, string tag, string filename, string fileguid, string filepath, bool iszip,bool isproject, string f)
        {
            this.ServerName = ServerName;
            this.layerid = layerid;
            this.tag = tag;
            this.filename = filename;
            this.fileguid = fileguid;
            this.filepath = filepath;
            this.iszip = iszip;
            this.isproject = isproject;
            this.format = f;
        }

        /// <summary>
        /// Constructor for the listing operation: filename, fileguid and filepath stay null, and
        /// iszip and isproject stay false.
        /// </summary>
        public MediaInfo(string ServerName, string layerid, string tag, string f)
        {
            this.ServerName = ServerName;
            this.layerid = layerid;
            this.tag = tag;
            this.format = f;
        }

        public string ServerName
        {
            get;
            set;
        }

        public string layerid
        {
            get;
            set;
        }

        public string tag
        {
            get;
            set;
        }

        public string filename
        {
            get;
            set;
        }
        public string fileguid
        {
            get;
            set;
        }

        public string filepath
        {
            get;
            set;
        }

        public bool  isproject
        {
            get;
            set;
        }

        public bool iszip
        {
            get;
            set;
        }

        public string format
        {
            get;
            set;
        }
        
    }
    /// <summary>
    /// 影像文件路径
    /// </summary>
    [DataContract]
    public class MediaPath
    {
      /// <summary>
      /// Zipfilenames starts as an empty list, so a factory can add names without a null check, and
      /// an unfilled result serializes an empty list. Success and HasFolder start false.
      /// </summary>
      public MediaPath()
        {
            Zipfilenames = new List<string>();
        }
        [DataMember(Order = 0)]
        public Boolean Success
        {
            get;
            set;
        }

        [DataMember(Order = 1)]
        public Boolean HasFolder
        {
            get;
            set;
        }

        [DataMember(Order = 2)]
        public String Pathroot
        {
            get;
            set;
        }
        [DataMember(Order = 3)]
        public List<String> Zipfilenames
        {
            get;
            set;
        }


    }

       /// <summary>
       /// Result of a listing. Both dictionaries are keyed by file guid: one maps to the file name
       /// and one to its path. The DataMember Name values rename them to List and Pathlist in the
       /// output.
       /// </summary>
       [DataContract]
    public class MediaList
    {
        /// <summary>
        /// Both dictionaries are created empty, so a listing that finds nothing still serializes
        /// collections rather than null.
        /// </summary>
        public MediaList()
        {
            fileguid_name = new Dictionary<string, string>();
            fileguid_path = new Dictionary<string, string>();
            
        }

        /// <summary>
        /// 是否成功
        /// </summary>
        [DataMember(Order = 0, Name = "Success")]
        public bool Success
        {
            get;
            set;
        }

        /// <summary>
        /// 文件ID和名称的映射
        /// </summary>
        [DataMember(Order = 1, Name = "List")]
        public Dictionary<string, string> fileguid_name
        {
            get;
            set;
        }

        /// <summary>
        /// 文件ID和路径的映射
        /// </summary>
        [DataMember(Order = 2, Name = "Pathlist")]
        public Dictionary<string, string> fileguid_path
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 文件上传结果
    /// </summary>
    [DataContract]
    public class UpLoadResultInfo
    {
        /// <summary>
        /// An upload has two stages, one to the web side and one to GISServer. Each stage starts as
        /// failed with its own message, so a caller can see which stage was not completed.
        /// </summary>
        public UpLoadResultInfo()
        {
            m_strToWebSuccess = "false";
            m_strToWebMsgInfo = "文件上至Web传失败";
            m_strToGISServerSuccess = "false";
            m_strToGISServerMsgInfo = "文件上GISServer传失败";
        }
        /// <summary>
        /// 上至WEB结果
        /// </summary>
        [DataMember(Order = 0)]
        public string m_strToWebSuccess
        {
            get;
            set;
        }

        /// <summary>
        /// 上至WEB返回信息 
        /// </summary>
        [DataMember(Order = 1)]
        public string m_strToWebMsgInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 传的GISServer端结果
        /// </summary>
        [DataMember(Order = 2)]
        public string m_strToGISServerSuccess
        {
            get;
            set;
        }

        /// <summary>
        /// 上至GISServer返回信息
        /// </summary>
        [DataMember(Order = 3)]
        public string m_strToGISServerMsgInfo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 影像文件数据列表
    /// </summary>
    [DataContract]
    public class MediaDataList
    {
        /// <summary>
        /// These are public fields rather than properties: success defaults to false and message to
        /// null until a factory sets them.
        /// </summary>
        [DataMember(Order = 1)]
        public bool success;
        [DataMember(Order = 2)]
        public string message;
        [DataMember(Order = 3)]
        public List<MediaDataItem> mediaDataItemList;
        /// <summary>
        /// The item list starts empty, so a query with no matches still returns a list.
        /// </summary>
        public MediaDataList()
        {
            mediaDataItemList = new List<MediaDataItem>();
        }
    }

    /// <summary>
    /// 影像文件数据
    /// </summary>
    [DataContract]
    public class MediaDataItem
    {
        /// <summary>
        /// 图层Id
        /// </summary>
        [DataMember(Order = 1)]
        public int layerID;
        /// <summary>
        /// 图层名
        /// </summary>
        [DataMember(Order = 2)]
        public string layerName;
        /// <summary>
        /// 要素Id
        /// </summary>
        [DataMember(Order = 3)]
        public long OID;
        /// <summary>
        /// 文件名
        /// </summary>
        [DataMember(Order = 4)]
        public string fileName;
        /// <summary>
        /// 上传人
        /// </summary>
        [DataMember(Order = 5)]
        public string upLoadUser;
        /// <summary>
        /// 文件备注
        /// </summary>
        [DataMember(Order = 6)]
        public string fileRemark;
        /// <summary>
        /// 文件Guid
        /// </summary>
        [DataMember(Order = 7)]
        public string fileGuid;
        /// <summary>
        /// 文件类型
        /// </summary>
        [DataMember(Order = 9, EmitDefaultValue = true)]
        public string fileType;
        /// <summary>
        /// 上传时间
        /// </summary>
        [DataMember(Order = 8, EmitDefaultValue = true)]
        public string upLoadTime;
    }

    /// <summary>
    /// Request body for UpLoadDeviceMediaFile. It carries the same values that
    /// UpLoadMobileMediaFile takes as separate arguments, plus strBase64s, and it is passed whole
    /// to the factory.
    /// </summary>
    [DataContract]
    public class MobileMediaData
    {
        [DataMember(Order = 1)]
        public string mapServerName;
        [DataMember(Order = 2)]
        public string layerName;
        [DataMember(Order = 3)]
        public string elemGuid;
        [DataMember(Order = 4)]
        public string cityServerIp;
        [DataMember(Order = 5)]
        public string path;
        [DataMember(Order = 6)]
        public string uploader;
        [DataMember(Order = 7)]
        public string fldName;
        /// <summary>
        /// Defaults to true for objects created with new, matching the isDelete default of the
        /// factory's UpLoadMobileMediaFile.
        /// </summary>
        [DataMember(Order = 8)]
        public bool isDelete = true;
        [DataMember(Order = 9)]
        public string strBase64s;
    }
}
