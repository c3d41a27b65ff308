using System.Data.OleDb;
using CityServer.Lawer;
using System.Linq.Expressions;

namespace CityServer.DorleLix.Model
{
    /// <summary>
    /// 整改通知单实体类
    /// </summary>
    public class CorrectiveItem
    {
        /// <summary>
        /// Unlike the fields below, this one has no description and is not set anywhere in this
        /// class.
        /// </summary>
        public string TYQGisCode;
        /// <summary>
        /// ID自增量
        /// </summary>
        public int ID;
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNo;
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name;
        /// <summary>
        /// 情况说明
        /// </summary>
        public string Desc;
        /// <summary>
        /// 整改时间
        /// </summary>
        public string CorrectTime;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark;
        /// <summary>
        /// 整改前照片1
        /// </summary>
        public string BeforePic;
        /// <summary>
        /// 整改后照片1
        /// </summary>
        public string AfterPic;
    }
}
