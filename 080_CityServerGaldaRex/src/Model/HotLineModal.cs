using System.Collections.Generic;
using TelnoDex;

namespace CityServer.GaldaRex.Model
{
    /// <summary>
    /// 大响应平台对接工单
    /// </summary>
    public class HotLineModal
    {
        /// <summary>
        /// The field names head and body become the JSON keys of the request.
        /// </summary>
        public Head head;
        public Body body;
    }

    /// <summary>
    /// 大响应平台对接工单--批量对接工单
    /// </summary>
    public class HotLineModalNew
    {
        public Head head;
        public BodyNew body;
    }

    /// <summary>
    /// 大响应平台对接工单-批量上传文件
    /// </summary>
    public class HotLineModalFile
    {
        public Head head;
        public BodyFile body;
    }

    /// <summary>
    /// 大响应平台对接工单头部
    /// </summary>
    public class Head
    {
        //每次请求的传入参数
        public string msgid = "05ee662100db478f8b06888c6ea2c2b1";
        /// <summary>
        /// 请求参数
        /// </summary>
        public string msgcode;
        /// <summary>
        /// 时间
        /// </summary>
        public long time;
        /// <summary>
        /// 请求来源系统简称
        /// </summary>
        public string source = "GIS_TO_CRM";
        /// <summary>
        /// 请求目标系统
        /// </summary>
        public string target = "CRM";
    }

    /// <summary>
    /// 对接工单返回对象-单独工单
    /// </summary>
    public class Body
    {
        public Req req;
    }

    /// <summary>
    /// 对接工单返回对象-批量工单
    /// </summary>
    public class BodyNew
    {
        public ReqNew req;
    }

    /// <summary>
    /// 上传文件对象
    /// </summary>
    public class BodyFile
    {
        /// <summary>
        /// Must be filled before files are added; the upload test creates it empty.
        /// </summary>
        public List<Files> files;
        public Req req;
    }

    /// <summary>
    /// 批量对接执行参数
    /// </summary>
    public class ReqNew
    {
        /// <summary>
        /// 工单对接工单编号
        /// </summary>
        public string orderId;
        /// <summary>
        /// 操作人
        /// </summary>
        public string userId;
    }

    /// <summary>
    /// Shared by the completion message and the file upload, where only orderId and userId are set
    /// and the rest serialize as null.
    /// </summary>
    public class Req
    {
        /// <summary>
        /// 工单编号--新增
        /// </summary>
        public string orderId;
        /// <summary>
        /// 操作人--新增
        /// </summary>
        public string userId;
        /// <summary>
        /// 派单时间
        /// </summary>
        public string dtsendOrderTime;
        /// <summary>
        /// 到场时间
        /// </summary>
        public string dtarriveTime;
        /// <summary>
        /// 完成时间
        /// </summary>
        public string dtcompleteTime;
        /// <summary>
        /// 故障环节
        /// </summary>
        public string nvoverHaul;
        /// <summary>
        /// 实际抢修人
        /// </summary>
        public string nvdealUserName;
        /// <summary>
        /// 故障原因
        /// </summary>
        public string nvoccurReason;
        /// <summary>
        /// 实际抢修情况
        /// </summary>
        public string nvdealedMeasure;
        /// <summary>
        /// 备注
        /// </summary>
        public string nvdealedRemark;
    }

    /// <summary>
    /// 上传文件对象
    /// </summary>
    public class Files
    {
        /// <summary>
        /// 文件名
        /// </summary>
        public string fileName;
        /// <summary>
        /// 文件大小
        /// </summary>
        public string fileSize;
        /// <summary>
        /// 文件后缀名
        /// </summary>
        public string fileSuffix;
        /// <summary>
        /// 文件存储路径
        /// </summary>
        public string filePath;
        /// <summary>
        /// fileBase64
        /// </summary>
        public string fileBase64;
    }

    /// <summary>
    /// 返回结果-工单结构
    /// </summary>
    public class BodyRes
    {
        /// <summary>
        /// 执行状态
        /// </summary>
        public string state;
        /// <summary>
        /// 错误编码
        /// </summary>
        public string errCode;
        /// <summary>
        /// 错误信息
        /// </summary>
        public string errMsg;
    }

    /// <summary>
    /// 返回结果-头部结构
    /// </summary>
    public class HeadRes
    {
        /// <summary>
        /// 消息id
        /// </summary>
        public string msgid = "";
        /// <summary>
        /// 请求功能
        /// </summary>
        public string msgcode;
        /// <summary>
        /// 来源系统
        /// </summary>
        public string source = "";
        /// <summary>
        /// 目标系统
        /// </summary>
        public string target = "";
        /// <summary>
        /// 时间
        /// </summary>
        public string time;
    }

    /// <summary>
    /// 返回结果json
    /// </summary>
    public class ResponseModal
    {
        /// <summary>
        /// TestOne and TestTwo read body.state without a null check, so a reply with no body throws
        /// inside their try blocks.
        /// </summary>
        public HeadRes head;
        public BodyRes body;
    }
}
