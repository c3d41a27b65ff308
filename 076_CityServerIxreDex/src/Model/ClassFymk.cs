/*
 * Declares a business exception and data holders for contracts, personal profiles and the bidding
 * tables: project details, bidders, opening records, notices, review pages and evaluation groups.
 * Most classes are plain field records. The wrappers FlowNodeMetazb, FlowNodeMetabidder,
 * FlowOpenData and FileData each create an empty Values list in their constructor. Their row
 * classes TableValuezb, TableValuebidder, TableValueopen and TableValuefile set every string to ""
 * in the parameterless constructor, and the other constructor fills the fields by argument
 * position. Most records without constructors leave their strings null, so the two groups differ
 * in how an unset value looks.
 */
using System;
using System.Collections.Generic;

namespace CityServer.IxreDex.Model
{
    /// <summary>
    /// Carries a status code and message as readonly fields. The constructor uses the parameterless
    /// Exception base, so Message holds the framework's default text rather than errMsg, and
    /// handlers must read errMsg and statusCode directly.
    /// </summary>
    public class BizException : Exception
    {
        public readonly string statusCode;
        public readonly string errMsg;

        public BizException(string statusCode, string errMsg)
        {
            this.statusCode = statusCode;
            this.errMsg = errMsg;
        }
    }
    //图侧 -- 合同
    public class ContractModal
    {
        public string ID;
        public string userName;
        public string filePath;
        public string uploadMan;
        public string uploadTime;
        /// <summary>
        /// price and lifespan are strings, so no number or period format is checked here.
        /// </summary>
        public string price;
        public string lifespan;

        public string type;
        public string userFilePath;
    }
    //图侧--个人档案
    public class ProfileInfo
    {
        //personal_profiles,多对多
        public string userID;
        //user_name,人员名称
        public string userName;
        public string projectID;
        //project_name,项目名称
        public string projectName;
        //人员信息-7项
        //labor_state,劳务合同
        public int laborState;
        //insure_state,保险合同
        public int insureState;
        //根据人员不同，尽调资料-需填5/6
        //company_state,公司项目经理(需上传单位资质)
        public bool companyState;
        //project_state,项目负责人(需上报项目资质)
        public bool projectState;
        //team_state,安全负责人(需上报项目资质)
        public bool teamState;
        //no edu_state，三级安全教育情况

        //son_table1,安全教育考核记录表，
        /// 公司安全教育（项目级别3 ）、项目级别安全教育（项目级别4）、班组级别安全教育（项目级别5）
        /// date,教育时间，man,教育人员，sheet,公司节点，photo,照片
        public double safetyDuration;
        /// <summary>
        /// The only field in this class with an initializer: personLiable starts as an empty
        /// string, while the other strings start null and the ints, bools and safetyDuration start
        /// at zero or false.
        /// </summary>
        public string personLiable = "";
    }
    //侧图--个人歧视档案---明细
    public class PersonContract
    {
        /// <summary>
        /// Repeats ContractModal's file fields, without ID, type or userFilePath.
        /// </summary>
        public string userName;
        public string filePath;
        public string lifespan;
        public string price;
        public string uploadMan;
        public string uploadTime;
    }
    //表格
    public class FlowNodeMetazb
    {
        /// <summary>
        /// The constructor creates this list empty so rows can be added at once; assigning null to
        /// Values later replaces it.
        /// </summary>
        public List<TableValuezb> Values;
        public FlowNodeMetazb()
        {
            Values = new List<TableValuezb>();
        }
    }
    public class TableValuezb
    {
        public string 工程名称;
        public string 主要工程量;
        public string 项目造价;
        /// <summary>
        /// editID is an int here, while the other row IDs in this file, such as BidProject.ID and
        /// TableValueopen.editID, are strings, so moving an ID between them needs a conversion.
        /// </summary>
        public int editID;
        public TableValuezb()
        {
            工程名称 = "";
            主要工程量 = "";
            项目造价 = "";
            editID = 0;
        }
        /// <summary>
        /// Parameter names do not match the fields: fieldName sets 工程名称, fieldValue sets 主要工程量,
        /// xmzj sets 项目造价 and editid sets editID, so arguments bind only by position.
        /// </summary>
        public TableValuezb(string fieldName, string fieldValue,string xmzj, int editid)
        {
            工程名称 = fieldName;
            主要工程量 = fieldValue;
            项目造价 = xmzj;
            editID = editid;
        }
    }
    //表格--评标报告
    //工程明细表
    public class BidProject
    {
        public string ID;
        public string projectName;
        public string workAmount;
        public string projectPrice;
    }
    //参与投标单位
    public class BidCompany
    {
        /// <summary>
        /// Holds the same four fields, under the same names, as TableValuebidder.
        /// </summary>
        public string nodeID;
        public string 单位;
        public string 负责人;
        public string 电话;
    }
    //开标记录表---公司列表
    public class BidOpencompany
    {
        /// <summary>
        /// Every figure, including scores, rates and ranking, is a string, so an ordinal text sort
        /// by ranking or allScore puts "10" before "9".
        /// </summary>
        public string nodeID;
        public string unitID;
        public string unit;
        public string responser;
        public string downRate;
        public string score;
        public string review;
        public string creditScore;
        public string allScore;
        public string ranking;
        public string remarks;
        public string selecteRate;
        public string bidderRate;
        public string intervalFloat;
        public string tel;
        public string arrive;
        public string membership;
        public string basicFloat;
    }
    //通知书表---生成合同列表
    public class CreateFile
    {
        /// <summary>
        /// The 必填 marks are comments only; nothing here rejects a null or empty required value.
        /// </summary>
        public string 合同模板;//必填
        public string 中标项目名称;//必填
        public string 工号;//必填
        public string 发包单位;//必填
        public string 中标单位;//必填
        public string 地点;
        public string 日期;
        public string 金额;
        public string 小写;
        public string 工期;
        public string 总包项目经理;
        public string 分包项目经理;
        public string 分包负责人;
        public string 下浮率;
        public string 计征方式;
        public string 开工时间;
        public string ID;
    }
    public class FlowNodeMetabidder
    {
        public List<TableValuebidder> Values;
        public FlowNodeMetabidder()
        {
            Values = new List<TableValuebidder>();
        }
    }
    public class TableValuebidder
    {
        public string 单位;
        public string 负责人;
        public string 电话;
        public string nodeID;
        public TableValuebidder()
        {
            单位 = "";
            负责人 = "";
            电话 = "";
            nodeID = "";
        }
        /// <summary>
        /// Binds by position: fieldName sets 单位, fieldValue sets 负责人, tel sets 电话 and IDs sets
        /// nodeID.
        /// </summary>
        public TableValuebidder(string fieldName, string fieldValue,string tel,string IDs)
        {
            单位 = fieldName;
            负责人 = fieldValue;
            电话 = tel;
            nodeID = IDs;
        }
    }
    public class FlowOpenData
    {
        public List<TableValueopen> Values;
        public FlowOpenData()
        {
            Values = new List<TableValueopen>();
        }
    }
    public class TableValueopen
    {
        /// <summary>
        /// Holds the row id as a string, where BidOpencompany uses nodeID and unitID; this class
        /// has no tel field.
        /// </summary>
        public string editID;
        public string 单位;
        public string 负责人;
        public string downRate;
        public string score;
        public string review;
        public string creditScore;
        public string allScore;
        public string ranking;
        public string remarks;
        public string selecteRate;
        public string bidderRate;
        public string intervalFloat;
        public string arrive;
        public string membership;
        public string basicFloat;

        public TableValueopen()
        {
            editID = "";
            单位 = "";
            负责人 = "";
            downRate = "";
            score = "";
            review = "";
            creditScore = "";
            allScore = "";
            ranking = "";
            remarks = "";
            selecteRate = "";
            bidderRate = "";
            intervalFloat = "";
            arrive = "";
            membership = "";
            basicFloat = "";
        }
        /// <summary>
        /// Arguments map by position. fieldName sets 单位, fieldValue sets 负责人 and IDs sets editID,
        /// even though editID is declared first. The remaining thirteen follow the field order from
        /// downRate to basicFloat.
        /// </summary>
        public TableValueopen(string fieldName, string fieldValue, string IDs, string downRates, string scores, string reviews,
                              string creditScores,string allScores,string rankings,string remark,string selecteRates,string bidderRates,string intervalFloats,
                              string arrives,string memberships,string basicFloats)
        {
            单位 = fieldName;
            负责人 = fieldValue;
            editID = IDs;
            downRate = downRates;
            score = scores;
            review = reviews;
            creditScore = creditScores;
            this.allScore = allScores;
            ranking = rankings;
            remarks = remark;
            this.selecteRate = selecteRates;
            this.bidderRate = bidderRates;
            this.intervalFloat = intervalFloats;
            arrive = arrives;
            this.membership = memberships;
            this.basicFloat = basicFloats;
        }
    }
    //表格--招标
    public class BidFiles
    {
        /// <summary>
        /// Dates and prices are kept as unparsed strings. The three child lists Gclist, unitlist
        /// and filelist start empty rather than null, so rows can be added directly.
        /// </summary>
        public string ID;
        //模板
        public string type;
        //计划编码
        public string projectNum;
        //申报单位发起时间
        public string dateTime;
        //答疑时间
        public string questionTime;
        //报名时间
        public string applyTime;
        //截标时间
        public string cutoffTime;
        //开标时间
        public string openTime;
        //控制价及下浮费率
        public string controlPrice;
        //控制价及固定系数
        public string controlPrice2;
        //联系人
        public string contactman;
        //联系方式
        public string tel;
        //到场方式
        public string projectArrived;

        //评标基准价
        public string reviewPrice;
        //评标基准下浮率
        public string bidDownrate;
        //公示期限
        public string timeLimit;
        //项目预算价
        public string ysPrice;

        //工程明细表
        public List<BidProject> Gclist = new List<BidProject>();
        //开标记录表
        public List<BidOpencompany> unitlist = new List<BidOpencompany>();
        //通知书表
        public List<CreateFile> filelist = new List<CreateFile>();
    }
    //表格--评标报告 第二个页面专用
    public class ReviewFile
    {
        /// <summary>
        /// 地点 and 下浮率 also appear in CreateFile, while 公示期限, 评标报价 and 预算价 appear only here and in
        /// TableValuefile.
        /// </summary>
        public string 地点;
        public string 评标报价;
        public string 下浮率;
        public string 公示期限;
        public string 预算价;
        public string ID;
    }
    //评标组报告用
    public class Gcdetial
    {
        /// <summary>
        /// Differs from the lower-case gcdetial in this namespace only by letter case; C# treats
        /// the two as distinct types.
        /// </summary>
        public string projectName;
        public string workAmount;
        public string ProjectCost;
    }
    //评标组报告用
    public class Unitdetial
    {
        /// <summary>
        /// Has the same nine fields, in the same order, as BidOpencompany from unit through
        /// remarks.
        /// </summary>
        public string unit;
        public string responser;
        public string downRate;
        public string score;
        public string review;
        public string creditScore;
        public string allScore;
        public string ranking;
        public string remarks;
    }
    //用于获取评标组
    public class GroupLeader
    {
        public string name;
    }
    public class FileData
    {
        public List<TableValuefile> Values;
        public FileData()
        {
            Values = new List<TableValuefile>();
        }
    }
    public class TableValuefile
    {
        /// <summary>
        /// Combines every CreateFile field with 公示期限, 评标报价 and 预算价.
        /// </summary>
        public string 合同模板;
        public string 中标项目名称;
        public string 工号;
        public string 发包单位;
        public string 中标单位;
        public string 地点;
        public string 日期;
        public string 金额;
        public string 小写;
        public string 工期;
        public string 总包项目经理;
        public string 分包项目经理;
        public string 分包负责人;
        public string 下浮率;
        public string 计征方式;
        public string 开工时间;
        public string ID;
        public string 公示期限;
        public string 评标报价;
        public string 预算价;
        public TableValuefile()
        {
            合同模板 = "";
            中标项目名称 = "";
            工号 = "";
            发包单位 = "";
            中标单位 = "";
            地点 = "";
            日期 = "";
            金额 = "";
            小写 = "";
            工期 = "";
            总包项目经理 = "";
            分包项目经理 = "";
            分包负责人 = "";
            下浮率 = "";
            计征方式 = "";
            开工时间 = "";
            ID = "";
            评标报价 = "";
            公示期限 = "";
            预算价 = "";
        }
        /// <summary>
        /// Binds by position: the first sixteen follow CreateFile's field order, then IDs sets ID,
        /// followed by 公示期限, 评标报价 and 预算价.
        /// </summary>
        public TableValuefile(string 合同模板1, string 中标项目名称1, string 工号1, string 发包单位1, string 中标单位1, string 地点1,
string 日期1, string 金额1, string 小写1, string 工期1, string 总包项目经理1, string 分包项目经理1,
string 分包负责人1, string 下浮率1, string 计征方式1, string 开工时间1,
string IDs, string 公示期限1, string 评标报价1, string 预算价1)
        {
            合同模板 = 合同模板1;
            中标项目名称 = 中标项目名称1;
            工号 = 工号1;
            发包单位 = 发包单位1;
            中标单位 = 中标单位1;
            地点 = 地点1;
            日期 = 日期1;
            金额 = 金额1;
            小写 = 小写1;
            工期 = 工期1;
            总包项目经理 = 总包项目经理1;
            分包项目经理 = 分包项目经理1;
            分包负责人 = 分包负责人1;
            下浮率 = 下浮率1;
            计征方式 = 计征方式1;
            开工时间 = 开工时间1;
            ID = IDs;
            评标报价 = 评标报价1;
            公示期限 = 公示期限1;
            预算价 = 预算价1;
        }
    }
    //表格--评标组 第三个页面专用
    public class MonitorList
    {
        //记录完整性
        public string company;
        public string leader;
        /// <summary>
        /// Starts empty. company and leader are also repeated on each Member, and nothing here
        /// keeps those copies equal.
        /// </summary>
        public List<Member> List = new List<Member>();
    }
    public class Member
    {
        public string groupMan;
        public string zbTime;
        public string gcName;
        public string company;
        public string leader;
    }
}
