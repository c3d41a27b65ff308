/*
 * Defines result envelopes and data shapes for department, user and construction queries. Rnt
 * carries a success flag and a message. DepartUserListResult and DepartListResult extend it with a
 * list created empty, so a failed result still carries an empty list. The construction types are
 * plain field bags, and ConstructionDetailResult wraps one ThreePartConstructionEntity.
 */
using System.Collections.Generic;
using MapgisCity_WorkFlowForm;
namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    ///  返回结果
    /// </summary>
    public class Rnt
    {
        public Rnt()
        {
            // A result starts as failed with an empty message, so IsSuccess must be set to true
            // explicitly once the work succeeds.
            IsSuccess = false;
            Msg = "";
        }
        public bool IsSuccess { get; set; }
        public string Msg { get; set; }
    }
    /// <summary>
    /// 部门人员列表返回结果
    /// </summary>
    public class DepartUserListResult : Rnt
    {
        public DepartUserListResult()
            : base()
        {
            DepartUserList = new List<DepartUser>();
        }

        /// <summary>
        /// This is a public field rather than a property, unlike DepartList. It is created empty in
        /// the constructor, so callers can add to it without a null check.
        /// </summary>
        public List<DepartUser> DepartUserList;
    }
    /// <summary>
    /// 部门下的用户
    /// </summary>
    public class DepartUser
    {
        public DepartUser()
        {
            // Starting at -1 instead of 0 lets an unfilled user be told apart from one whose ID is
            // 0.
            userID = -1;
            userName = "";
        }
        public int userID { get; set; }
        public string userName { get; set; }
    }
    /// <summary>
    /// 部门列表返回结果
    /// </summary>
    public class DepartListResult : Rnt
    {
        public DepartListResult()
        {
            DepartList = new List<DepartmentData>();
        }
        public List<DepartmentData> DepartList { get; set; }
    }
    /// <summary>
    /// 部门
    /// </summary>
    public class DepartmentData
    {
        /// <summary>
        /// DepartmentData has no constructor, so all four strings start as null, unlike in the
        /// result types here.
        /// </summary>
        public string ID { get; set; }
        public string NAME { get; set; }
        public string TYPE { get; set; }
        public string CODE { get; set; }
    }

    public class ConstructionBaseEntity
    {
        public int ID;
        public string eventNum;
        public string state;//状态
        public string reportTime;//上报时间
        public string pojName;//工程名
        public string address;//施工地点
        public string findTime;//巡查发现时间
        public string startTime;//施工日期开始
        public string doneTime;//施工日期结束
        public string reportName;//上报人
        public string remark;//备注
        public string coordinate;// 坐标
    }

    public class ThreePartConstructionEntity : ConstructionBaseEntity
    {
        public string followCount;
        public string constructBaseInfo;//施工基本信息
        public string buildPart;//建设单位
        public string partA;//甲方项目负责人
        public string partATel;//甲方项目负责人电话
        public string constructPart;//施工单位
        public string constructPartRepresent;//施工单位法人代表
        public string constructPartRepresentTel;//法人代表电话
        public string effectArea;//影响范围
        public string reportTel;//上报人联系电话
        public string imagesUrl;//图片
        public string handDepartment;//处理部门
    }

    public class ConstructionFollowEntity
    {
        public string ID;
        public string CONSTRUCTIONID;
        public string GZLXDBH;
        public string BHXYBH;
        public string TZFF;
        public string PQBZ;
        public string CQ;
        public string XCJD;
        public string GJSJ;
        public string BZ;
        public string state;
        public string SBRID;
        public string SBR;
        public string IMAGE;
    }

    public class ConstructionDetailResult : CityServer.Lawer.ResultWithoutData
    {
        public ConstructionDetailResult()
        {
            // Creating the entity up front means a new result never holds a null entity, even
            // before any data is loaded.
            entity = new ThreePartConstructionEntity();
        }
        public ThreePartConstructionEntity entity;

    }
}
