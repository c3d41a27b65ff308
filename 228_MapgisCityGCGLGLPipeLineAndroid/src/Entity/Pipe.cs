/*
 * Defines the data types exchanged with the Android client: two report bodies that the manager
 * turns into insert rows, the project summary returned by the list call, and the generic Result<T>
 * envelope that every operation returns.
 */
using MapgisCity_GCGL_GL_PipeLine_Android.Code;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using DatabaseDAL;
using Peldavia.MapGISCitySvr.Lawer.Base;
using MapgisCity_GCGL_GL_PipeLine_Android.Utils;

namespace MapgisCity_GCGL_GL_PipeLine_Android.Entity
{
    public class Error
    {

    }

    #region 管道工程上报状态
    /// <summary>
    /// Construction-state report; its int fields are formatted into the insert SQL as bare numbers,
    /// and a null or empty bidID is replaced with "-1" before writing.
    /// </summary>
    public class PipeProjectState
    {
        public string detail;
        public int exist;
        public int isFinish;
        public string photo;
        public string position;
        public int projectId;
        public string remark;
        public string reporter;
        public int reporterId;
        public string reportTime;
        public string state;
        public int stateId;
        public string bidID;
    }
    #endregion

    #region 管道监管上报事件
    /// <summary>
    /// Body of an external-construction report; all fields are strings, and money is overwritten
    /// with "0" for the 质量监管 and 安全监管 subtypes.
    /// </summary>
    public class PipeReportItem
    {
        public string projectID;
        public string caseNo;
        public string type;
        public string typeID;
        public string subType;
        public string money;
        public string reporterID;
        public string reporter;
        public string position;
        public string reporttime;
        public string detail;
        public string photo;
        public string remark;
        public string bidID;
    }
    #endregion

    #region 管道工程信息
    /// <summary>
    /// One row of the in-progress list, filled column by column from a DataRow; schedule holds
    /// either a state value or the text 暂未上报.
    /// </summary>
    public class PipeProjectInfo
    {
        public string projectID;
        public string caseNo;
        public string projectName;
        public string projectType;
        public string projectContent;
        public string projectAdd;
        public string projectDetail;
        public string projectState;
        public string createTime;
        public string isExist;
        public string projectGeometry;
        public string schedule;
        public string bidID;
        public string bidName;

    }
    #endregion

    #region 自定义相应数据类型
    /// <summary>
    /// 自定义的响应数据类型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Result<T>
    {
        /// <summary>
        /// These defaults keep ResultCode at 0 and both message strings empty, so a failed list
        /// call still serializes empty strings rather than null; resultContent stays null until it
        /// is set.
        /// </summary>
        public Result()
        {
            ResultCode = 0;

            ResultMessage = "";

            ResultErrorDetail = "";
        }
        public int ResultCode { get; set; }
        public string ResultMessage { get; set; }
        public string ResultErrorDetail { get; set; }
        public T[] resultContent { get; set; }
    }
    #endregion
}
