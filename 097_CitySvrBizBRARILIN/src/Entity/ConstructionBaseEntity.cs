using Robot;
using CityServer.Lawer;

namespace CitySvr_Biz_BRARILIN.Entity
{
    /// <summary>
    /// 施工点基本信息
    /// </summary>
    public class ConstructionBaseEntity
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 施工点编号
        /// </summary>
        public string eventNum;
        /// <summary>
        /// 状态:1-审批中,2-审批通过,3-审批否决,4-施工中,5-施工完成
        /// </summary>
        public string state;
        /// <summary>
        /// 上报时间
        /// </summary>
        public string reportTime;
        /// <summary>
        /// 所属工程
        /// </summary>
        public string pojName;
        /// <summary>
        /// 位置
        /// </summary>
        public string address;
        /// <summary>
        /// 发现时间
        /// </summary>
        public string findTime;
        /// <summary>
        /// 开工时间
        /// </summary>
        public string startTime;
        /// <summary>
        /// 完工时间
        /// </summary>
        public string doneTime;
        /// <summary>
        /// 上报人姓名
        /// </summary>
        public string reportName;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 坐标
        /// </summary>
        public string coordinate;
        /// <summary>
        /// 管控级别
        /// </summary>
        public string gkLevel;
        
    }
    /// <summary>
    /// 施工点基本信息2
    /// </summary>
    public class ConstructionBaseEntity2
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 施工点编号
        /// </summary>
        public string eventNum;
            
        /// <summary>
        /// 状态:10-正常，20-预警，30-报警
        /// </summary>
        public string state;
        /// <summary>
        /// 上报时间
        /// </summary>
        public string reportTime;
        /// <summary>
        /// 所属工程
        /// </summary>
        public string pojName;
        /// <summary>
        /// 位置
        /// </summary>
        public string address;
        /// <summary>
        /// 发现时间
        /// </summary>
        public string findTime;
        /// <summary>
        /// 开工时间
        /// </summary>
        public string startTime;
        /// <summary>
        /// 完工时间
        /// </summary>
        public string doneTime;
        /// <summary>
        /// 上报人姓名
        /// </summary>
        public string reportName;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 坐标
        /// </summary>
        public string coordinate;
        /// <summary>
        /// 施工级别:2-需要干预的施工点,1-仅告知的施工点
        /// </summary>
        public string level;

    }
    /// <summary>
    /// 施工点三方信息
    /// </summary>
    public class ThreePartConstructionEntity:ConstructionBaseEntity
    {
        /// <summary>
        /// 随工次数
        /// </summary>
        public string followCount;
            
        /// <summary>
        /// 施工基本信息
        /// </summary>
            
        public string constructBaseInfo;
            
        /// <summary>
        /// 建设方
        /// </summary>
            
        public string buildPart;
        /// <summary>
        /// 建设方负责人
        /// </summary>
            
        public string partA;
        /// <summary>
        /// 建设方负责人联系电话
        /// </summary>
            
        public string partATel;
        /// <summary>
        /// 施工方
        /// </summary>
            
        public string constructPart;
        /// <summary>
        /// 施工方代表姓名
        /// </summary>
            
        public string constructPartRepresent;
        /// <summary>
        /// 施工方负责人联系电话
        /// </summary>
            
        public string constructPartRepresentTel;
        /// <summary>
        /// 施工影响范围
        /// </summary>
            
        public string effectArea;
            
        /// <summary>
        /// 上报人联系电话
        /// </summary>
            
        public string reportTel;
        /// <summary>
        /// 施工图
        /// </summary>
            
        public string imagesUrl;
            
        /// <summary>
        /// 上报单位、变更科室
        /// </summary>
        public string handDepartment;
            

    }

    /// <summary>
    /// 施工随工信息
    /// </summary>
    public class ConstructionFollowEntity
    {
        /// <summary>
        /// ID
        /// </summary>
        public string ID;
        /// <summary>
        /// 施工点ID
        /// </summary>
        public string CONSTRUCTIONID;
        /// <summary>
        /// 工作联系单编号
        /// </summary>
            
        public string GZLXDBH;
        /// <summary>
        /// 不合格处理报告编号
        /// </summary>
            
        public string BHXYBH;
        /// <summary>
        /// 探坑方式
        /// </summary>
            
        public string TZFF;
        /// <summary>
        /// 平起标志
        /// </summary>
            
        public string PQBZ;
        /// <summary>
        /// 超期
        /// </summary>
            
        public string CQ;
        /// <summary>
        /// 现场进度
        /// </summary>
            
        public string XCJD;
            
        /// <summary>
        /// 告警时间
        /// </summary>
        public string GJSJ;
        /// <summary>
        /// 备注
        /// </summary>
            
        public string BZ;
        /// <summary>
        /// 施工状态
        /// </summary>
        public string state;
        /// <summary>
        /// 上报人ID
        /// </summary>
        public string SBRID;
        /// <summary>
        /// 上报人
        /// </summary>
        public string SBR;
        /// <summary>
        /// 片块图
        /// </summary>
        public string IMAGE;

    }

    //施工点详情结果集
    public class ConstructionDetailResult : ResultWithoutData
    {
        /// <summary>
        /// 施工点详情数据结果
        /// </summary>
        public ThreePartConstructionEntity entity;
        /// <summary>
        /// 类的构造函数，实例化一个施工工地详情data类
        /// </summary>
        public ConstructionDetailResult()
        {
            // Creating entity here means both the base and the third-party fields can be set
            // straight away.
            this.entity = new ThreePartConstructionEntity();
        }
    }
}
