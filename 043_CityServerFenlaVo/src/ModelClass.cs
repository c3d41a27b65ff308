/*
 * Data-transfer classes for the project workflow: project details, pipe features and their edits,
 * uploaded files, submissions, scrap records, per-stage summaries and counts, and the request and
 * reply shapes of the SMS interface. Apart from errorData's constructor, which presets a success
 * code and an empty error list, none of them has behaviour. Fields are public and most are
 * strings, dates, lengths and statuses included, so callers format and parse those values
 * themselves.
 */
using System.Collections.Generic;

namespace CityServer.FenlaVo
{
    /// <summary>
    ///工程信息
    /// </summary>
    public class ProInfoData
    {
        /// <summary>
        /// ProInfoData is filled row by row in GetProDatas. Fields that method does not set, such
        /// as designLength, uploadDate or comReviewStatus, stay null on objects it returns.
        /// </summary>
        public string proCode; //工程编码
        public string proName; //工程名称
        public string creater; //立项人
        public string createDate; //立项时间
        public string region; //区域
        public string projectNode; //所属工程节点
        public string auditStatus; //审核状态
        public string designStatus; //设计状态
        /// <summary>
        /// buildStatus copies the BuildStatus column, while builState below receives the status
        /// GetProDatas derives from ProjectNode, AuditStatus and CompleteStatus, even though both
        /// carry the same comment.
        /// </summary>
        public string buildStatus; //施工状态
        public string buildRate; //施工进度
        public string projectStage; //工程阶段
        public string planner; //规划人
        public string projectType; //工程类型
        public string projectClient; //委托单位
        public string entrustContacts; //委托单位联系人
        public string parentCode; //父工程编码
        public string builState; //施工状态
        public string builManage; //施工管理单位
        public string builCompany; //施工单位
        public string installBuilCompany;
        public string constructor; //施工人
        public string builContact; //施工联系人
        public string builRemarks; //施工备注
        /// <summary>
        /// Lengths are kept as strings in metres, so a unit or number format is whatever the
        /// producer wrote.
        /// </summary>
        public string designLength; //设计长度(单位：m)
        public string resultLength; //成果图长度(单位：m)
        public string uploadDate; //上传时间
        public string measureUnit; //测量单位
        public string supervisorUnit; //监理单位
        public string associatedNumber; //关联单号

        public string auditOpinion; //审核意见
        public string notes; //备注
        /// <summary>
        /// Filled from the EngineerConstruction column, which is separate from the ProjectName
        /// column behind proName, although both fields carry the same comment.
        /// </summary>
        public string engineerConstruction; //工程名称
        public string majorRepairNum; //大修合同号     
        public string entrustingDate; //委托时间       
        public string engineeringStatus; //工程状态

        /// <summary>
        /// GetProDatas fills this with the FielUrl of the newest surveyed CAD upload for the
        /// project and node, or an empty string when there is none.
        /// </summary>
        public string resultImg; //测绘成果图地址
        //施工竣工信息新加字段
        public string buildCompleteder; //施工竣工人
        public string buildCompletedOpinions; //施工竣工意见说明
        public string buildCompleteddate; //施工竣工时间

        public string comReviewStatus; //竣工审批状态
        public string comReviewOption; //竣工审批审批意见

        public string buildToCompleteStatus; //施工节点申请转竣工审批状态
        public string manageToCompleteStatus; //监理节点申请转竣工审批状态

        public string buildToCompleteOpinion; //施工节点申请转竣工审批意见
        public string manageToCompleteOpinion; //监理节点申请转竣工审批意见
    }

    /// <summary>
    /// 管线类
    /// </summary>
    public class PipeData
    {
        /// <summary>
        /// PipeData describes one pipe feature of a project. geometry, firstPoint and lastPoint are
        /// strings, so their coordinate format is set by whoever fills them.
        /// </summary>
        public string proCode;
        public string proNode;
        public string distance;
        public string geomType;
        public string geometry;
        public string layerName;
        public string firstPoint;
        public string lastPoint;
        public string fieldNames;
        public string fieldValues;
        public string fileID;
        public string pointNo;
        public string upperNo;
    }

    /// <summary>
    /// 公共返回类
    /// </summary>
    public class errorData
    {
        /// <summary>
        /// errorData is a shared reply shape with a status code, a message and a list of error
        /// texts.
        /// </summary>
        public string statusCode;
        public string msg;
        public List<string> errorList;

        /// <summary>
        /// A new instance reports '0000' with an empty errorList and a null msg.
        /// </summary>
        public errorData()
        {
            // '0000' is the code GetProDatas and PatrolInterface also return when nothing fails,
            // so a fresh instance reads as success until a caller changes it.
            statusCode = "0000";
            // Created up front so callers can Add errors without checking for null.
            errorList = new List<string>();
        }
    }

    /// <summary>
    /// 管线类（用于创建新要素时传递参数）
    /// </summary>
    public class MovePipeModel
    {
        /// <summary>
        /// One instance carries both oldGeometry and newGeometry for a layerName within a proCode,
        /// so it describes a change of shape rather than a single feature.
        /// </summary>
        public string proCode;
        public string layerName;
        public string oldGeometry;
        public string newGeometry;
        public string geomType;
        public string distance;
    }

    /// <summary>
    /// 管线类（用于创建新要素时传递参数）
    /// </summary>
    public class PipeModel
    {
        /// <summary>
        /// PipeModel keeps code and projectCode as two separate fields, and distance is a string
        /// like the rest.
        /// </summary>
        public string code;
        public string layerName;
        public string geomType;
        public string geometry;
        public string distance;
        public string remarks;
        public string fieldNames;
        public string fieldValues;
        public string projectCode;
    }

    //提交工程
    public class ProSubmitModel
    {
        /// <summary>
        /// A single record holds both the submission (submitter, date, opinion, file) and the
        /// fields of its audit (auditor, date, opinion, operation).
        /// </summary>
        public string id;
        public string proCode;
        public string submitter; //提交人
        public string submitteDate; //提交时间
        public string submitteOpinion; //提交意见
        public string projectFile; //数据文件
        public string actualAuditor; //实际审核人
        public string auditoDate; //审核时间
        public string auditoOpinion; //审核意见
        public string auditoOperation; //审核操作
    }

    /// <summary>
    /// 工程上传文件实体
    /// </summary>
    public class ProFileModel
    {
        /// <summary>
        /// One uploaded project file: its URL, result type and pipe length, all as strings.
        /// </summary>
        public string ID;
        public string proCode; //工程编码
        public string uploader; //上传人
        public string uploadDate; //上传时间
        public string fielUrl; //文件地址
        public string resultType; //结果图类型
        public string pipeLength; //管线长度
    }

    /// <summary>
    /// 可编辑事件实体类
    /// </summary>
    public class BuildFileModel
    {
        /// <summary>
        /// BuildFileModel holds point and line file URLs together with review fields for each
        /// stage. isEdit is its only non-string field.
        /// </summary>
        public string ID;
        public string proCode;
        public string uploader;
        public string uploadDate;
        public string pointFielUrl;
        public string lineFielUrl;
        public string auditoType;
        public string auditor;
        public string actualAuditor;
        public string auditStatus;
        public string auditoDate;
        public string auditOpinion;
        //编辑标识
        public int isEdit;

        //审核人信息
        public string InitiatingAuditor;
        public string auditInitiationTime;

        public string pipeLength;
        //施工段
        public string sectionName;

        //施工验收
        public string projectCheck;
        public string buildReviewTime;
        public string buildReviewOpinions;
        public string buildReviewer;
        //竣工初审
        public string manageReviewTime;
        public string manageReviewOpinions;
        public string manageReviewer;

        public string reviewCheck;
        public string pictureUrl;
        public string buildReviewCheck;
        public string manageReviewCheck;
    }

    /// <summary>
    /// 设备是否可以安装状态
    /// </summary>
    public class InstallState
    {
        private int state;
    }

    /// <summary>
    /// 工程参数类（工程报建表导入）
    /// </summary>
    public class ProParameter
    {
        /// <summary>
        /// 项目编号（工程编码）
        /// </summary>
        public string ProjectNum;

        /// <summary>
        ///  项目名称
        /// </summary>
        public string ProjectName;

        /// <summary>
        /// 工程阶段
        /// </summary>
        public string EngineeringPhase;

        /// <summary>
        /// 所在区域
        /// </summary>
        public string BelongArea;

        /// <summary>
        /// 规划方案号
        /// </summary>
        public string PlanNum;

        /// <summary>
        /// 规划方案日期
        /// </summary>
        public string PlanTime;

        /// <summary>
        /// 拟开口人（规划人）
        /// </summary>
        public string Planner;

        /// <summary>
        /// 规划审核人
        /// </summary>
        public string PlanningAuditor;

        /// <summary>
        /// 设计完成日期
        /// </summary>
        public string DesignTime;

        /// <summary>
        /// 设计人
        /// </summary>
        public string Designer;

        /// <summary>
        /// 设计审核人
        /// </summary>
        public string DesignReviewer;

        /// <summary>
        /// 施工管理单位
        /// </summary>
        public string ConstructManagement;

        /// <summary>
        /// 施工单位
        /// </summary>
        public string ConstructUnit;

        /// <summary>
        /// 施工人
        /// </summary>
        public string Builder;

        /// <summary>
        /// 施工联系电话
        /// </summary>
        public string BuilderTelephone;

        /// <summary>
        /// 竣工审核人
        /// </summary>
        public string ConstructionAuditor;

        /// <summary>
        /// 竣工日期
        /// </summary>
        public string CompletionTime;

        /// <summary>
        /// 竣工审核
        /// </summary>
        public string CompletionAudit;

        /// <summary>
        /// ProjectNode has no comment of its own. In PROJECT_INFO_GIS the column with this name
        /// holds values such as '施工管理' or '竣工管理'.
        /// </summary>
        public string ProjectNode;
        /// <summary>
        /// 施工节点申请转竣工审核人
        /// </summary>		
        public string Complete1Reviewer;
        /// <summary>
        /// 监理节点申请转竣工审核人
        /// </summary>		
        public string Complete2Reviewer;
        /// <summary>
        /// 关联编码
        /// </summary>	
        public string AssociatedNumber;
    }

    /// <summary>
    /// 工程参数类（工程报建表导入）
    /// </summary>
    public class ProNewFileDate
    {
        ///创建日期
        public string uploadDateType;
    }

    /// <summary>
    /// One feature to scrap, identified by an int layerID together with oID and gisCode. isDigOut
    /// is kept as a string.
    /// </summary>
    public class ProScrapModel
    {
        public int ID;
        public int layerID;
        public string layerName;
        public string oID;
        public string gisCode;
        public string isDigOut;
        public string projectCode;
        public string geomType;
        public string geometry;
    }

    /// <summary>
    /// PlanProjectData, BuildProjectData, CompletedProjectData and ScrapProjectData all share
    /// project name, region, state and auditorDate as strings. Only distance is a double, so summed
    /// lengths need no parsing.
    /// </summary>
    public class PlanProjectData
    {
        public string planNo;
        public string projectName;
        public string region;
        public string planTime;
        public string planMan;
        public string auditor;
        public string createMan;
        public string calibre;
        public double distance;
        public string state;
        public string auditorDate;
    }

    public class BuildProjectData
    {
        public string planNo;
        public string projectName;
        public string region;
        public string measurementUnit;
        public string supervisionUnit;
        public double distance;
        public string state;
        public string auditorDate;
    }
    public class CompletedProjectData
    {
        public string planNo;
        public string projectName;
        public string region;
        public string measurementUnit;
        public string supervisionUnit;
        public string completeAuditor;
        public double distance;
        public string state;
        public string auditorDate;
    }
    public class ScrapProjectData
    {
        public string projectCode;
        public string projectName;
        public string region;
        public string createTime;
        public string createMan;
        public string auditor;
        public double distance;
        public string state;
        public string auditorDate;
    }

    /// <summary>
    /// ScrapStates extends Status, so one reply carries statusCode, errMsg and info next to four
    /// int counts and three double values.
    /// </summary>
    public class ScrapStates : Status
    {
        public int zs;
        public int dtjsh;
        public int dsh;
        public int ysh;
        public double bfzgc;
        public double wwc;
        public double ywc;
    }
    /// <summary>
    /// Every field is a string, auditorDate and projectStatus included.
    /// </summary>
    public class DesignProjectData
    {
        public string parentNo;
        public string projectNo;
        public string projectName;
        public string area;
        public string wtf;
        public string projectType;
        public string designMan;
        public string checkMan;
        public string auditorDate;
        public string projectStatus;
    }

    /// <summary>
    /// Five int counts plus errMsg, so a count result and its error travel together without using
    /// Status.
    /// </summary>
    public class DesignStatusNum
    {
        public int dwtNum;
        public int dDesignNum;
        public int designChcekNum;
        public int designFinishNum;
        public int designChangeNum;
        public string errMsg;
    }

    /// <summary>
    /// 短信发送接口参数类
    /// </summary>
    public class MessageParams
    {
        /// <summary>
        /// Every request value for the SMS interface is a string, timestamp included.
        /// </summary>
        public string userid;
        public string pwd;
        public string mobile;
        public string content;
        public string timestamp;
        public string svrtype;
        public string exno;
        public string custid;
        public string exdata;
    }

    /// <summary>
    /// 短信发送返回结果类
    /// </summary>
    public class MessageResult
    {
        /// <summary>
        /// result is an int and msgid a long, so a reply must hold numbers in those two places.
        /// </summary>
        public int result;
        public string desc;
        public long msgid;
        public string custid;
    }

    /// <summary>
    /// 批量报废实体
    /// </summary>
    public class PScrapModel
    {
        /// <summary>
        /// The batch counterpart of ProScrapModel. oIDs, gisCodes, geometrys and distances each
        /// pack several items into one string, and layerID here is a string rather than an int.
        /// </summary>
        public string layerID;
        public string layerName;
        public string oIDs;
        public string gisCodes;
        public string geomType;
        public string geometrys;
        public string distances;
        public string IsDigOut;
        public string ProjectCode;
    }
}
