using System.Collections.Generic;

namespace CityServer.GeneralPorject.DAL.青岛
{
    #region 先把各种类型定义下
    /// <summary>
    /// Body sent when creating a case on the tracing platform; the field names make up the JSON
    /// keys, so renaming one changes the payload.
    /// </summary>
    public class ParamModal
    {
        //溯源创建案件保存JSON
        public string type;//类型
        public string time;//时间
        public string reportperson;//上报人
        public string address;//地址
        public string comment;//备注
        public string urgencyLevel;//紧急程度
        public string status;//案件状态
        public string wsId;//工作空间id
        public string driver;//驾驶员
        public string vehicleNo;//车辆编号
        public string otherOperator;//其他操作人
        public string formId;//稽查表单Id
        public LocationModal location;//包含坐标信息点集合
        /// <summary>
        /// Each entry names a table and carries its fields as name/value string pairs.
        /// </summary>
        public List<bizDatasetModal> bizDataset;//"系统业务类型的字段"
    }
    public class FieldModal
    {
        //对应的字段名和值
        public string name;//名称
        public string value;//值
    }
    public class bizDatasetModal
    {
        //案件表
        public string table;//表名
        public List<FieldModal> fields;//包含字段集合FieldModal类
    }
    public class LocationModal
    {
        //点集合
        public string type;//类型
        /// <summary>
        /// Coordinates are held as one string and not as a number array.
        /// </summary>
        public string coordinates;//坐标点

    }
    public class UserRes
    {
        /// <summary>
        /// 高精度坐标接口返回类
        /// </summary>
        public string data;
        public bool success;
        public string message;
    }
    public class ResSendModal
    {
        /// <summary>
        /// 青岛溯源创建案件返回JSON
        /// </summary>
        public int code;//状态值
        public string message;//状态信息
        public IDModal data;//案件编号
    }
    public class IDModal
    {
        /// <summary>
        /// 案件编号类
        /// </summary>
        public string id;//案件编号
        public string transToWS;//工作空间id
    }
    public class FileSendModal
    {

        public string relationType;
        /// <summary>
        /// The id here comes from IDModal.id in the create-case reply, so files can only be sent
        /// after the case has been created.
        /// </summary>
        public string relationId;//案件编号（入库后获取的id)
        public List<FileInfoModal> fileInfos;
        /// <summary>
        /// Uploader and device default to empty strings, so they are sent as "" when no value is
        /// set.
        /// </summary>
        public string uploader = "";
        public string uploadPDA = "";

    }
    public class FileInfoModal
    {
        /// <summary>
        /// 文件参数类
        /// </summary>

        public string fileId;//文件在git平台上的fileId    
        public string fileHash;
        public string fileName;
        public string fileSize;
        public string fileType;
        public string mediaType;
        public string previewUrl;
        public string fileUrl;
    }
    //--------------------------送检检验文件上传平台
    public class FileResDataModal
    {
        public string id;
        public string fileId;//文件id
    }
    //-----------------------------------稽查文件上传平台保留字段
    public class UpLoadCaseFileQDModal
    {
        /// <summary>
        /// This model holds fileId as an int, whereas FileInfoModal and FileResDataModal hold it as
        /// a string.
        /// </summary>
        public int fileId;//文件ID
        public string url;//文件预览地址
        public string downloadUrl;//文件下载地址
        public string fileType;//文件类型
        public string fileSize;//文件大小主要用于界面显示
        public string fileHash;//文件唯一id（md5）
        public string originFileName;//文件原始名称
    }
    public class FileResModal
    {
        /// <summary>
        /// 检查文件的返回类
        /// </summary>
        public int code;//测试请求成功接口返回的CODE均为200（文档基础接口）
        public string message;//成功后返回“ok”
        public List<FileResDataModal> data;//返回信息集合
    }
    #endregion
}
