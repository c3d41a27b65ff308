/*
 * Declares records for hazard reports, the wrappers that return them with an error message, user
 * and worker details, safety cards with training rows, and delay requests. YHModal sets every
 * string except fbInfo to an empty string and hasImgForAz to false. ResModal and ProjectInfoModal
 * wrap one YHModal or a list of them, with an errMsg that defaults to empty. Lists and nested
 * records such as SafetyCardModal's levels and UserInfoModal2.result have no initializer, so they
 * are null until set.
 */
using System.Collections.Generic;

namespace CityServer.IxreDex.Model
{
    //钉钉监督模块  print表示可打印
    //这次用来存放隐患信息
    //公用模型
    //监督模块的验证规则
    //隐患信息
    public class YHModal
    {
        //环节信息
        public string fbInfo;

        //工程名称
        public string projectName = "";

        //项目实际地址
        public string projectAddress = "";

        //巡查组
        public string duiwu = "";

        //print-项目部
        public string xmb = "";

        //print-施工方
        public string sgy = "";

        //隐患描述
        public string yhms = "";

        //上报时间--print
        public string reportTime = "";

        //print-上报单位
        public string reportDepart = "";

        //print-上报人
        public string reportMan = "";

        //整改措施
        public string zgcs = "";

        //print-落位整治人
        public string lwzzr = "";                                            

        //聘用人员
        public string jlMan = "";

        /// <summary>
        /// Like the other time fields, jlTime is a plain string with no format enforced.
        /// </summary>
        public string jlTime = "";

        public string jlDepartment = "";

        //print-聘用审批人
        public string jlspMan = "";

        public string jlspTime = "";

        //print-聘用部门
        public string jlspDepartment = "";

        //整改说明--print
        public string zgsm = "";

        //整改图片--print
        public string zgImg = "";

        //print-领导交办人
        public string ldMan = "";

        public string ldTime = "";

        //print-领导交办审批人
        public string ldspMan = "";

        //公司侧--领导交办审批人
        public string ldspTime = "";

        public string planTime = "";

        public string caseNo = "";

        /// <summary>
        /// The only non-string field of YHModal; it stays false unless the filler sets it.
        /// </summary>
        public bool hasImgForAz = false;

        //线下整改实际落位整治人
        public string lwzzrName = "";

        //整改金额
        public string cfje = "";

        //整改项目部

        public string cfjexmb = "";

        public string kf = "";
    }

    //直接封装返回体和YHModal
    public class ResModal
    {
        /// <summary>
        /// data is null by default and errMsg is empty by default; nothing here ties the two
        /// together.
        /// </summary>
        public YHModal data;
        public string errMsg = "";
    }

    //返回整改项目信息
    public class ProjectInfoModal
    {
        public List<YHModal> data;
        public string errMsg = "";
    }

    //用于获取人名或者项目名
    public class CodeModal
    {
        public string code;
    }
    //钉钉返回的人员信息
    public class UserInfoModal2
    {

        /// <summary>
        /// Has errcode, request_id and errmsg beside a nested result. result stays null unless
        /// filled, so read result.name only after a null check.
        /// </summary>
        public int errcode;
        public string request_id;
        public string errmsg;

        public UserInfo result;

    }
    public class UserInfo
    {
        public string name;
        public string userid;
    }

    //图片base64转字符串
    public class Base64
    {
        public string str;
    }

    public class ProjectInfoForDD
    {
        /// <summary>
        /// Each inner list is one row of TelnoDex.TableValue items; code defaults to 0 and errMsg
        /// to an empty string.
        /// </summary>
        public List<List<TelnoDex.TableValue>> data;
        public string errMsg = "";
        public int code = 0;
    }

    public class LaoWuManInfoModal
    {
        //userid
        public string userId;
        //姓名
        public string name;
        //性别
        public string sex;
        //年龄
        public int age;
        //身份证号码
        public string IDCard;
        //户籍地址
        public string address;
        //手机号码
        public string mobile;
        //报名日期
        public string date;
        //附件照片地址
        public string imgUrl;
    }
    public class SafetyCardModal
    {
        //基本信息
        public LaoWuManInfoModal userInfo;
        //公司隐患整改附件
        public string documents;
        //附件pdf绝对地址编号#FilePath#
        public string documentsPath;
        //公司级培训情况
        public List<EDUTRecordModal> companyLevel;
        /// <summary>
        /// companyLevel, projectLevel and teamLevel share the EDUTRecordModal row type and are all
        /// null until assigned.
        /// </summary>
        public List<EDUTRecordModal> projectLevel;
        public List<EDUTRecordModal> teamLevel;
    }
    //培训情况
    public class EDUTRecordModal
    {
        //培训时间
        public string date;
        //时长
        public double duration;
        //培训人
        public string man;
        public string sheet;
        //学习交流记录
        public string photo;
    }

    /// <summary>
    /// Every field is a string and null by default, including the dates planTime and yqTime.
    /// </summary>
    public class YQModal
    {
        //延期号
        public string caseNo;
        //申请人
        public string applyMan;
        //申请人userid
        public string applyManId;
        //申请单位
        public string applyDept;
        //计划整改时间
        public string planTime;
        //申请延期时间
        public string yqTime;
        //申请原因
        public string applyReason;
        //状态
        public string state;


        //审批人
        public string checkMan;
        //审批人userid
        public string checkManId;
        //审批意见
        public string checkIdea;

        //领导审核
        public string checkLeader;
        public string checkLeaderId;
        public string checkLeaderIdea;

        //流程名称
        public string flowName;
        public string ID;

        public string eventCode;
        public string nodeName;
    }


    public class UserInfoModal
    {
        public string userName;
        public string userId;
        /// <summary>
        /// isCheck starts false, while userName and userId start null.
        /// </summary>
        public bool isCheck = false;
    }
}
