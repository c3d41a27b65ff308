/*
 * Plain data holders for the project workflow: three statistic row models, attachment, budget and
 * maintenance material records, completion and settlement records, customer, application and
 * survey records, and a meter-book lookup result. The types do not call one another, except that
 * WaterMeterBookResult holds a list of BookResult, and BookResult holds a MapPoint from the
 * imported base namespace. All state lives in auto-properties. Where a constructor assigns
 * starting values, fields read as "", 0 or -1 instead of null; the other types leave strings null
 * and numbers 0 until a caller fills them. The one method, CustomerInfo.trimValues, depends on the
 * CustomerInfo constructor's "" defaults and must run only while every string it trims is
 * non-null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    #region 工程材料使用情况Model
    /// <summary>
    /// A statistic row in which every member except ID is text. 单价, 实际数量 and 金额 therefore arrive as
    /// strings, and a caller must parse them before doing arithmetic. The constructor assigns
    /// nothing, so each string starts null and ID starts at 0.
    /// </summary>
    public class GCCLStatisticModel
    {
        public GCCLStatisticModel()
        {
        }

        /// <summary>
        /// The DataMember Order values in this class run from 0 to 9 in declaration order. A member
        /// added here should take the next number so that sequence stays intact.
        /// </summary>
        [DataMember(Order = 0)]
        //ID
        public int ID
        {
            set;
            get;
        }

        [DataMember(Order = 1)]
        //受理号
        public string 受理号
        {
            set;
            get;

        }

        [DataMember(Order = 2)]
        //施工队
        public string 施工单位
        {
            set;
            get;
        }

        [DataMember(Order = 3)]
        //品种名称
        public string 材料名称
        {
            set;
            get;
        }

        [DataMember(Order = 4)]
        ///规格
        public string 规格
        {
            set;
            get;
        }

        [DataMember(Order = 5)]
        //单位
        public string 单位
        {
            set;
            get;
        }

        /// <summary>
        /// Price, quantity and amount are all strings, and nothing here computes 金额 from 单价 and
        /// 实际数量. The three values can therefore disagree, and a null or non-numeric entry only
        /// fails when some caller tries to parse it.
        /// </summary>
        [DataMember(Order = 6)]
        //单价
        public string 单价
        {
            set;
            get;
        }

        [DataMember(Order = 7)]
        //实际数量
        public string 实际数量
        {
            set;
            get;
        }

        [DataMember(Order = 8)]
        //金额
        public string 金额
        {
            set;
            get;
        }

        /// <summary>
        /// A date held as a string with no format enforced. Comparing or sorting these as text
        /// matches date order only if every writer uses one fixed-width format. For example, "2-1"
        /// sorts after "10-1" as text.
        /// </summary>
        [DataMember(Order = 9)]
        //领用日期
        public string 领用日期
        {
            set;
            get;
        }

    }

    #endregion
    #region 工程水表使用统计Model
    /// <summary>
    /// Has the same layout and Order numbers as GCCLStatisticModel, with 水表类型 and 水表口径 at Orders 3
    /// and 4 in place of 材料名称 and 规格. Every member except ID is a string and starts null, because
    /// the constructor is empty.
    /// </summary>
    public class GCSBStatisticModel
    {
        public GCSBStatisticModel()
        {
        }

        [DataMember(Order = 0)]
        //ID
        public int ID
        {
            set;
            get;
        }

        [DataMember(Order = 1)]
        //受理号
        public string 受理号
        {
            set;
            get;

        }

        [DataMember(Order = 2)]
        //施工队
        public string 施工单位
        {
            set;
            get;
        }

        /// <summary>
        /// Meter type and bore are free text. Nothing here restricts them to a fixed list of
        /// values, so grouping rows by them depends on writers spelling each value the same way.
        /// </summary>
        [DataMember(Order = 3)]
        //水表类型
        public string 水表类型
        {
            set;
            get;
        }

        [DataMember(Order = 4)]
        //水表口径
        public string 水表口径
        {
            set;
            get;
        }

        [DataMember(Order = 5)]
        //单位
        public string 单位
        {
            set;
            get;
        }

        /// <summary>
        /// A text price with no default and no check. Anyone parsing it must handle null, "" and
        /// non-numeric input.
        /// </summary>
        [DataMember(Order = 6)]
        //单价
        public string 单价
        {
            set;
            get;
        }

        [DataMember(Order = 7)]
        //实际数量
        public string 实际数量
        {
            set;
            get;
        }

        /// <summary>
        /// Like 金额 in the material statistic, this amount is stored as given and is not derived
        /// from 单价 and 实际数量 inside the class.
        /// </summary>
        [DataMember(Order = 8)]
        //金额
        public string 金额
        {
            set;
            get;
        }

        [DataMember(Order = 9)]
        //领用日期
        public string 领用日期
        {
            set;
            get;
        }

    }

    #endregion
    #region 工程计划材料领用统计Model
    /// <summary>
    /// Orders 0 to 9 mirror GCCLStatisticModel, except that 数量 replaces 实际数量 at Order 7. Four more
    /// string members follow without any DataMember attribute. The constructor is empty, so every
    /// string starts null.
    /// </summary>
    public class GCJHCLStatisticModel
    {
        public GCJHCLStatisticModel()
        { }

        #region Model
        [DataMember(Order = 0)]
        //ID
        public int ID
        {
            set;
            get;
        }
        [DataMember(Order = 1)]
        //受理号
        public string 受理号
        {
            set;
            get;

        }
        [DataMember(Order = 2)]
        //施工队
        public string 施工单位
        {
            set;
            get;
        }
        [DataMember(Order = 3)]
        //品种名称
        public string 材料名称
        {
            set;
            get;
        }
        [DataMember(Order = 4)]
        ///规格
        public string 规格
        {
            set;
            get;
        }
        [DataMember(Order = 5)]
        //单位
        public string 单位
        {
            set;
            get;
        }
        [DataMember(Order = 6)]
        //单价
        public string 单价
        {
            set;
            get;
        }
        /// <summary>
        /// Order 7 is 数量 here, while the other two statistic models hold 实际数量 at the same position.
        /// Code that maps rows of these types by Order must not treat the two names as
        /// interchangeable.
        /// </summary>
        [DataMember(Order = 7)]
        //数量
        public string 数量
        {
            set;
            get;
        }
        [DataMember(Order = 8)]
        //金额
        public string 金额
        {
            set;
            get;
        }
        /// <summary>
        /// Order 9 is the last attributed member. 工程名称, 领料人, 分中心 and 站点 below carry no DataMember
        /// attribute, so they sit outside the numbered sequence.
        /// </summary>
        [DataMember(Order = 9)]
        //领用日期
        public string 领用日期
        {
            set;
            get;
        }
        /// <summary>
        /// 工程名称
        /// </summary>
        public string 工程名称
        {
            set;
            get;
        }
        /// <summary>
        /// 领料人
        /// </summary>
        public string 领料人
        {
            set;
            get;
        }
        /// <summary>
        /// 分中心
        /// </summary>
        public string 分中心
        {
            set;
            get;
        }
        /// <summary>
        /// 站点
        /// </summary>
        public string 站点
        {
            set;
            get;
        }
        #endregion Model

    }

    #endregion


    #region 附件信息Model
    /// <summary>
    /// Describes one attached file, keyed to a project by ProjectID. The constructor gives every
    /// string "" and every int 0, so no member of a freshly built instance is null.
    /// </summary>
    public class AttachmentInfo
    {
        /// <summary>
        /// The assignment list covers all eleven members. A member added to the class without a
        /// line here would start null if it is a string, unlike its neighbours.
        /// </summary>
        public AttachmentInfo()
        {
            this.ID = 0;
            this.ProjectID = 0;
            this.FileType = "";
            this.FileName = "";
            this.FileSize = "";
            this.url = "";
            this.UploadTime = "";
            this.Uploader = "";
            this.IsFullPath = 0;
            this.Remark = "";
            this.DicType = "";
        }
        public int ID
        {
            get;
            set;
        }

        public int ProjectID
        {
            get;
            set;
        }

        public string FileType
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// FileSize is text, not a number, so any size comparison or sum must parse it. Its
        /// starting value "" will not parse as a number.
        /// </summary>
        public string FileSize
        {
            get;
            set;
        }

        public string url
        {
            get;
            set;
        }

        /// <summary>
        /// UploadTime is a string with no format enforced. Its starting value "" means a missing
        /// time must be tested as an empty string, not as null.
        /// </summary>
        public string UploadTime
        {
            get;
            set;
        }

        public string Uploader
        {
            get;
            set;
        }

        /// <summary>
        /// IsFullPath is an int that starts at 0. The class attaches no rule to it beyond that
        /// default, and nothing here limits it to 0 and 1.
        /// </summary>
        public int IsFullPath
        {
            get;
            set;
        }

        public string Remark
        {
            get;
            set;
        }

        public string DicType
        {
            get;
            set;
        }
    }
    #endregion

    #region 预算材料Model

    /// <summary>
    /// A material budget line with no constructor defaults. Every string starts null, and ID,
    /// ProjectID, SumPrice and SumCount start at 0. Count and Price are strings even though they
    /// hold a quantity and a price.
    /// </summary>
    public class BudgetMaterial
    {
        public BudgetMaterial()
        { }
        #region Model
        public int ID
        {
            set;
            get;
        }
        /// <summary>
        /// ProjectID is an int key, while ApplyNumber and AcceptNumber below are text identifiers.
        /// A lookup by either kind must use the matching type.
        /// </summary>
        public int ProjectID
        {
            set;
            get;
        }
        /// <summary>
        /// 业务办理单号
        /// </summary>
        public string ApplyNumber
        {
            set;
            get;
        }
        /// <summary>
        /// 受理单号
        /// </summary>
        public string AcceptNumber
        {
            set;
            get;
        }
        /// <summary>
        /// 种类
        /// </summary>
        public string Type
        {
            set;
            get;
        }
        /// <summary>
        /// 材料名称
        /// </summary>
        public string MaterialName
        {
            set;
            get;
        }
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec
        {
            set;
            get;
        }
        /// <summary>
        /// 预算数量
        /// </summary>
        public string Count
        {
            set;
            get;
        }
        /// <summary>
        /// 价格
        /// </summary>
        public string Price
        {
            set;
            get;
        }
        /// <summary>
        /// 厂家
        /// </summary>
        public string Maker
        {
            set;
            get;
        }
        /// <summary>
        /// 价格确定时间
        /// </summary>
        public string SurePriceTime
        {
            set;
            get;
        }
        /// <summary>
        ///修改人
        /// </summary>
        public string ModifyMan
        {
            set;
            get;
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string ModifyTime
        {
            set;
            get;
        }
        /// <summary>
        /// 编号
        /// </summary>
        public string MaterialCode
        {
            set;
            get;
        }

        /// <summary>
        /// tableName is a plain string with no default. The class itself never reads it.
        /// </summary>
        public string tableName
        {
            set;
            get;
        }

        public string Unit
        {
            set;
            get;
        }
        /// <summary>
        /// SumPrice and SumCount are floats, while Count and Price are strings, and nothing here
        /// derives the totals. Whoever fills the totals must parse the strings and add them. A
        /// float keeps about 7 significant digits, so 1234567.89 is stored as 1234567.875.
        /// </summary>
        public float SumPrice
        {
            set;
            get;
        }
        /// <summary>
        /// SumCount is a float even though counts are usually whole, so a summed value such as
        /// 16777217 cannot be held exactly and reads back as 16777216.
        /// </summary>
        public float SumCount
        {
            set;
            get;
        }

        /// <summary>
        /// AcceptMan is a free-text string that starts null. The class gives it no link to
        /// ModifyMan or Operator.
        /// </summary>
        public string AcceptMan
        {
            set;
            get;
        }

        /// <summary>
        /// 用来指定操作者，用于预算外成交合同材料回退时使用的
        /// </summary>
        public string Operator
        {
            set;
            get;
        }

        /// <summary>
        /// 如果材料是过光，那么Operator储存的为过户这个字符串，OperatorId储存旧受理号
        /// </summary>
        public string OperatorId
        {
            set;
            get;
        }
        #endregion Model
    }

    #endregion

    #region 竣工数据上传Model
    /// <summary>
    /// Holds a project's completion-data upload status. Every int starts at -1, and operateMan and
    /// operateTime start at "". A field still at -1 has not been written since construction,
    /// provided no caller ever writes -1 itself.
    /// </summary>
    public class CompletionData
    {
        public CompletionData()
        {
            this.projectID = -1;
            this.customerInfo = -1;
            this.materialInfo = -1;
            this.juGongTu = -1;
            this.operateMan = "";
            this.operateTime = "";
            this.exist = -1;
        }
        /// <summary>
        /// projectID starts at -1 here, while ProjectID in AttachmentInfo and CustomerInfo starts
        /// at 0. A check for an unassigned project must use the default of the type in hand.
        /// </summary>
        public int projectID
        {
            get;
            set;
        }
        public int customerInfo
        {
            get;
            set;
        }
        public int materialInfo
        {
            get;
            set;
        }
        /// <summary>
        /// customerInfo, materialInfo and juGongTu are ints despite their names, and share the -1
        /// starting value. The class sets no allowed range for them.
        /// </summary>
        public int juGongTu
        {
            get;
            set;
        }
        public string operateMan
        {
            get;
            set;
        }
        public string operateTime
        {
            get;
            set;
        }
        /// <summary>
        /// exist also starts at -1, so on a new instance it differs from the 0 default that exist
        /// has in FinalAcceptance and FinancialSettle.
        /// </summary>
        public int exist
        {
            get;
            set;
        }


    }
    #endregion

    #region 自来水工程进度查询Model
    /// <summary>
    /// A flat text record of a project's case and its current workflow step. Every member,
    /// including ProjectID and StepID, is a string. The constructor is empty, so every member
    /// starts null.
    /// </summary>
    public class ContractCaseInfo
    {
        /// <summary>
        /// Because nothing is assigned here, callers that concatenate or Trim these members must
        /// first guard against null.
        /// </summary>
        public ContractCaseInfo()
        {
        }

        /// <summary>
        /// 项目编号
        /// </summary>
        public string ProjectID
        {
            get;
            set;
        }

        /// <summary>
        /// 案卷号
        /// </summary>
        public string CaseNO
        {
            get;
            set;
        }

        /// <summary>
        /// 申请单号
        /// </summary>
        public string ApplyNO
        {
            get;
            set;
        }

        /// <summary>
        /// 受理号
        /// </summary>
        public string AcceptNO
        {
            get;
            set;
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName
        {
            get;
            set;
        }

        /// <summary>
        /// 项目状态
        /// </summary>
        public string ProjectState
        {
            get;
            set;
        }

        /// <summary>
        /// 步骤ID
        /// </summary>
        public string StepID
        {
            get;
            set;
        }

        /// <summary>
        /// 案卷名称
        /// </summary>
        public string CaseName
        {
            get;
            set;
        }

        /// <summary>
        /// 流程名称
        /// </summary>
        public string FlowName
        {
            get;
            set;
        }

        /// <summary>
        /// 环节名称
        /// </summary>
        public string ActiveName
        {
            get;
            set;
        }

        /// <summary>
        /// 意见
        /// </summary>
        public string Opinion
        {
            get;
            set;
        }

        /// <summary>
        /// 受理时间
        /// </summary>
        public string AcceptTime
        {
            get;
            set;
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string FinishTime
        {
            get;
            set;
        }

        /// <summary>
        /// 建单时间
        /// </summary>
        public string CreateTime
        {
            get;
            set;
        }

        /// <summary>
        /// 操作人
        /// </summary>
        public string UserID
        {
            get;
            set;
        }

        /// <summary>
        /// 工程地址
        /// </summary>
        public string ProjectAddr
        {
            get;
            set;
        }

        /// <summary>
        /// 是否办结
        /// </summary>
        public string IsOver
        {
            get;
            set;
        }

        /// <summary>
        /// Geometry holds plain text, so this class carries no parsed shape. Geometry and
        /// ContractNO have no summary, and like the rest they start null.
        /// </summary>
        public string Geometry
        {
            get;
            set;
        }

        public string ContractNO
        {
            get;
            set;
        }
    }
    #endregion

    #region 工程客户实体
    /// <summary>
    /// Holds one customer or meter record within a project. The constructor gives every member a
    /// value, "" for strings and 0 for ints, except SteelSeal, which starts null. trimValues relies
    /// on those "" defaults because it calls Trim on each string it lists.
    /// </summary>
    public class CustomerInfo
    {
        /// <summary>
        /// This assignment list and the one in trimValues must stay in step. A string property
        /// added to trimValues but not assigned here starts null, and trimValues would throw
        /// NullReferenceException on a freshly built object.
        /// </summary>
        public CustomerInfo()
        {
            this.ID = 0;
            this.ProjectID = 0;
            this.ApplyNO = "";
            this.AcceptNO = "";
            this.S_ST = "";
            this.S_ST2 = "";
            this.I_BiaoFenL = "";
            this.S_HM = "";
            this.ApplyAddr = "";
            this.WaterType = "";
            this.MeterType = "";
            this.Bore = "";
            this.Telphone = "";
            this.IDCard = "";
            this.S_KaiHuYH = "";
            this.S_KaiHuHM = "";
            this.S_YinHangZH = "";
            this.OPERATOR = "";
            this.MeterGroupNo = "";
            this.S_CID = "";
            // JoinID is one of the int members, and the constructor sets it to 0 alongside ID,
            // ProjectID and OrderID. It is not touched by trimValues.
            this.JoinID = 0;
            this.S_CH = "";
            this.BarCode = "";
            this.GISX = "";
            this.GISY = "";
            this.HookMan = "";
            this.HookTime = "";
            this.S_MCID = "";
            // MeterReading is an int that starts at 0, while OldMeterReading is a string that
            // starts at "". Copying a reading from one to the other needs an explicit conversion,
            // and "" does not parse as a number.
            this.MeterReading = 0;
            this.IsSupplyWater = 0;
            this.URL = "";
            this.IsChecked = 0;
            this.OrderID = 0;
            this.FLOOR = "";
            this.TotalFee = "";
            this.IsConfirm = 0;
            this.IsEnsure = 0;
            this.EXIST = 0;
            this.MeterEditType = "";
            this.OldBarCode = "";
            this.OldSteelSeal = "";
            this.OldMeterReading = "";
            this.BillNo = "";
            this.PayState = "";
        }
        /// <summary>
        /// ID is an int that starts at 0. OrderID below is a separate int used for ordering, so
        /// sorting by ID and sorting by OrderID can give different sequences.
        /// </summary>
        public int ID
        {
            get;
            set;
        }

        /// <summary>
        /// 工程施工存储顺序，目的在于按施工的顺序来排
        /// </summary>
        public int OrderID
        {
            get;
            set;
        }

        public int ProjectID
        {
            get;
            set;
        }

        public string ApplyNO
        {
            get;
            set;
        }

        public string AcceptNO
        {
            get;
            set;
        }
        public string S_ST
        {
            get;
            set;
        }

        public string S_ST2
        {
            get;
            set;
        }

        public string I_BiaoFenL
        {
            get;
            set;
        }

        public string S_HM
        {
            get;
            set;
        }

        /// <summary>
        /// 实际用水地点
        /// </summary>
        public string ApplyAddr
        {
            get;
            set;
        }

        public string MeterType
        {
            get;
            set;
        }

        public string WaterType
        {
            get;
            set;
        }
        /// <summary>
        /// 口径
        /// </summary>
        public string Bore
        {
            get;
            set;
        }
        /// <summary>
        /// 联系电话
        /// </summary>
        public string Telphone
        {
            get;
            set;
        }
        public string IDCard
        {
            get;
            set;
        }
        public string S_KaiHuYH
        {
            get;
            set;
        }
        public string S_KaiHuHM
        {
            get;
            set;
        }
        public string S_YinHangZH
        {
            get;
            set;
        }

        //新旅馆的所属管家
        public string OPERATOR
        {
            get;
            set;
        }

        public string S_CID
        {
            get;
            set;
        }
        public string MeterGroupNo
        {
            get;
            set;
        }

        public int JoinID
        {
            get;
            set;
        }
        public string S_CH
        {
            get;
            set;
        }
        public string BarCode
        {
            get;
            set;
        }
        /// <summary>
        /// SteelSeal is the only string the constructor leaves unassigned, and trimValues does not
        /// touch it. It can therefore be null on a new instance and keeps any surrounding spaces it
        /// is given.
        /// </summary>
        public string SteelSeal
        {
            get;
            set;
        }
        public string GISX
        {
            get;
            set;
        }
        public string GISY
        {
            get;
            set;
        }
        public string HookMan
        {
            get;
            set;
        }

        public string HookTime
        {
            get;
            set;
        }

        public string S_MCID
        {
            get;
            set;
        }

        /// <summary>
        /// An int reading, in contrast to the string OldMeterReading kept for the replaced meter.
        /// Values past 2147483647 cannot be stored here.
        /// </summary>
        public int MeterReading
        {
            get;
            set;
        }

        /// <summary>
        /// IsSupplyWater, IsChecked, IsEnsure, IsConfirm and EXIST are int flags that each start at
        /// 0. The class sets no allowed range for them, so any int is accepted.
        /// </summary>
        public int IsSupplyWater
        {
            get;
            set;
        }

        public string URL
        {
            get;
            set;
        }

        public int IsChecked
        {
            get;
            set;
        }

        /// <summary>
        /// FLOOR is text that starts at "" and is trimmed by trimValues, so " 3 " becomes "3". It
        /// is never converted to a number here.
        /// </summary>
        public string FLOOR
        {
            get;
            set;
        }

        /// <summary>
        /// TotalFee is text that starts at "". Summing fees means parsing each value, and the empty
        /// default will not parse as a number.
        /// </summary>
        public string TotalFee
        {
            get;
            set;
        }

        public int IsEnsure
        {
            get;
            set;
        }

        public int IsConfirm
        {
            get;
            set;
        }

        public int EXIST
        {
            get;
            set;
        }

        #region 新增字段

        //换表的类型：修理(恢复)、原装
        public string MeterEditType
        {
            get;
            set;
        }

        //旧表的信息
        public string OldBarCode
        {
            get;
            set;
        }

        /// <summary>
        /// OldSteelSeal is assigned "" by the constructor and trimmed by trimValues, unlike
        /// SteelSeal, which gets neither.
        /// </summary>
        public string OldSteelSeal
        {
            get;
            set;
        }

        public string OldMeterReading
        {
            get;
            set;
        }


        //新增票号和交费状态
        public string BillNo
        {
            get;
            set;
        }
        public string PayState
        {
            get;
            set;
        }
        #endregion


        /// <summary>
        /// 删除传入字符串的左右空格
        /// </summary>
        public void trimValues()
        {
            // Trim removes leading and trailing whitespace only, so " A 01 " becomes "A 01". Each
            // line reads and writes the same property, so their order does not matter. A property
            // that is null makes its Trim call throw NullReferenceException, and every property
            // before it has already been trimmed. A caller that has assigned null to any listed
            // member must set it to "" before calling.
            this.ApplyNO = this.ApplyNO.Trim();
            this.AcceptNO = this.AcceptNO.Trim();
            this.S_ST = this.S_ST.Trim();
            this.S_ST2 = this.S_ST2.Trim();
            this.I_BiaoFenL = this.I_BiaoFenL.Trim();
            this.S_HM = this.S_HM.Trim();
            this.ApplyAddr = this.ApplyAddr.Trim();
            this.WaterType = this.WaterType.Trim();
            this.MeterType = this.MeterType.Trim();
            this.Bore = this.Bore.Trim();
            this.Telphone = this.Telphone.Trim();
            this.IDCard = this.IDCard.Trim();
            this.S_KaiHuYH = this.S_KaiHuYH.Trim();
            this.S_KaiHuHM = this.S_KaiHuHM.Trim();
            this.S_YinHangZH = this.S_YinHangZH.Trim();
            this.OPERATOR = this.OPERATOR.Trim();
            this.MeterGroupNo = this.MeterGroupNo.Trim();
            this.S_CID = this.S_CID.Trim();
            this.S_CH = this.S_CH.Trim();
            this.BarCode = this.BarCode.Trim();
            this.GISX = this.GISX.Trim();
            this.GISY = this.GISY.Trim();
            this.HookMan = this.HookMan.Trim();
            this.HookTime = this.HookTime.Trim();
            this.S_MCID = this.S_MCID.Trim();
            this.URL = this.URL.Trim();
            this.FLOOR = this.FLOOR.Trim();
            this.TotalFee = this.TotalFee.Trim();
            this.MeterEditType = this.MeterEditType.Trim();
            this.OldBarCode = this.OldBarCode.Trim();
            this.OldSteelSeal = this.OldSteelSeal.Trim();
            this.OldMeterReading = this.OldMeterReading.Trim();
            this.BillNo = this.BillNo.Trim();
            // Int members are left out because only strings can carry whitespace. SteelSeal is
            // also absent from this list, so a new string property needs a line here and one in
            // the constructor to get the same treatment.
            this.PayState = this.PayState.Trim();

        }

    }

    #endregion

    #region 竣工资料实体
    /// <summary>
    /// Holds one project's completion acceptance and its costs. The constructor sets ID to -1, most
    /// text to "" and the money fields to 0. projectID, exist, isEnsure-style flags other than
    /// isEnsure, and the two float costs keep their 0 defaults. userID, jieSuanDate, jieSuanDanNo
    /// and JungongRemark are not assigned and start null.
    /// </summary>
    public class FinalAcceptance
    {
        public FinalAcceptance()
        {
            // ID starts at -1, while projectID, which has no assignment here, starts at 0. The two
            // differ on a new instance.
            this.ID = -1;
            this.projectNumber = "";
            this.projectName = "";
            this.shiGongDui = "";
            this.realJunGongDate = "";
            this.projectYanShouYuan = "";
            this.yanShouResult = "";
            this.buHeGeReason = "";
            this.isEnsure = 0;
            #region 字段



            // Every double listed from here starts at 0, so a cost left unfilled reads as 0 rather
            // than as missing. The class cannot tell a real zero from an unset value.
            this.predictProjectCost = 0;
            this.constructionTeamCallCost = 0;
            this.realProjectMaterialMoney = 0;
            this.realProjectMeterMoney = 0;
            this.managementFee = 0;
            this.waterDamageFee = 0;
            this.waterDamageDanJia = 0;
            this.waterDamageZongJia = 0;
            this.realPayMoney = 0;
            this.payedTotalMoney = 0;
            this.JieSuanJinE = 0;
            this.otherFee = 0;
            this.otherFeeRemark = "";
            this.gainCustomerMoney = 0;
            this.projectRealTotalCost = 0;
            this.yanShouDate = "";
            this.diapatchTime = "";
            this.buider = "";
            this.planWorkDay = 0;
            this.payRate = 0;
            this.qiTaKouKuan = 0;
            this.yingShouSituation = 0;
            #endregion

        }
        /// <summary>
        /// 上面的主键
        /// </summary>
        public int ID
        {
            get;
            set;
        }
        /// <summary>
        /// projectID is an int that is not set in the constructor, so it stays 0 until assigned.
        /// </summary>
        public int projectID
        {
            get;
            set;
        }
        public int isEnsure
        {
            get;
            set;
        }
        public string projectNumber
        {
            get;
            set;
        }
        public string shiGongDui
        {
            get;
            set;
        }
        public string realJunGongDate
        {
            get;
            set;
        }
        /// <summary>
        /// anZhuangZaoJia and tuJianZaoJia are floats, unlike the double cost fields, and are not
        /// assigned in the constructor. Assigning one of those doubles here needs an explicit cast
        /// and keeps only about 7 significant digits, so 12345678.9 becomes 12345679.
        /// </summary>
        public float anZhuangZaoJia
        {
            get;
            set;
        }
        public float tuJianZaoJia
        {
            get;
            set;
        }
        /// <summary>
        /// jieSuanDate and jieSuanDanNo are strings without defaults, so they start null, while
        /// realJunGongDate and yanShouDate start as "".
        /// </summary>
        public string jieSuanDate
        {
            get;
            set;
        }
        public string jieSuanDanNo
        {
            get;
            set;
        }
        public string projectYanShouYuan
        {
            get;
            set;
        }
        public string yanShouResult
        {
            get;
            set;
        }
        public string buHeGeReason
        {
            get;
            set;
        }
        /// <summary>
        /// ifDoByChart, ifShiYa and ifWashed are int flags that start at 0 and are not assigned in
        /// the constructor. Nothing here limits them to 0 and 1.
        /// </summary>
        public int ifDoByChart
        {
            get;
            set;
        }
        public int ifShiYa
        {
            get;
            set;
        }
        public int ifWashed
        {
            get;
            set;
        }
        public int exist
        {
            get;
            set;
        }
        /// <summary>
        /// userID starts null because the constructor does not set it, unlike projectYanShouYuan
        /// and the other text members that start at "".
        /// </summary>
        public string userID
        {
            get;
            set;
        }

        #region 字段
        public double predictProjectCost
        {
            get;
            set;
        }
        public double constructionTeamCallCost
        {
            get;
            set;
        }
        public double realProjectMaterialMoney
        {
            get;
            set;
        }
        public double realProjectMeterMoney
        {
            get;
            set;
        }
        public double managementFee
        {
            get;
            set;
        }
        public double waterDamageFee
        {
            get;
            set;
        }
        public double realPayMoney
        {
            get;
            set;
        }
        public double otherFee
        {
            get;
            set;
        }
        public string otherFeeRemark
        {
            get;
            set;
        }
        /// <summary>
        /// JungongRemark is the one string in this region that the constructor does not set, so it
        /// starts null while otherFeeRemark starts at "".
        /// </summary>
        public string JungongRemark
        {
            get;
            set;
        }
        public double gainCustomerMoney
        {
            get;
            set;
        }
        public double projectRealTotalCost
        {
            get;
            set;
        }
        public string yanShouDate
        {
            get;
            set;
        }
        public string projectName
        {
            get;
            set;
        }
        public string diapatchTime
        {
            get;
            set;
        }
        public string buider
        {
            get;
            set;
        }
        /// <summary>
        /// planWorkDay is an int that starts at 0. It holds whole days only, so a fraction from any
        /// calculation is dropped when assigned with a cast.
        /// </summary>
        public int planWorkDay
        {
            get;
            set;
        }
        /// <summary>
        /// payRate is a double with no range check. The class does not fix whether a rate is
        /// written as 0.8 or as 80, so callers that read and write it must agree on one form.
        /// </summary>
        public double payRate
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// JieSuanJinE and the doubles after it are declared outside the region above, but the
        /// constructor still sets each of them to 0.
        /// </summary>
        public double JieSuanJinE
        {
            get;
            set;
        }

        public double payedTotalMoney
        {
            get;
            set;
        }

        public double waterDamageDanJia
        {
            get;
            set;
        }
        public double waterDamageZongJia
        {
            get;
            set;
        }
        public double qiTaKouKuan
        {
            get;
            set;
        }
        /// <summary>
        /// yingShouSituation is a double even though the name suggests a status. It starts at 0 and
        /// accepts any double.
        /// </summary>
        public double yingShouSituation
        {
            get;
            set;
        }
    }

    #endregion
    #region 财务结算实体
    /// <summary>
    /// A settlement record that repeats every FinalAcceptance member with the same names, types and
    /// starting values. It adds settlementAmount, settlementCode, operateMan, operateTime,
    /// settlementTime, remark, sumFee and JiesuanRemark. It does not derive from FinalAcceptance,
    /// so values move between the two only by copying each property, and a member added to one
    /// class is not seen in the other.
    /// </summary>
    public class FinancialSettle
    {
        public FinancialSettle()
        {
            // The six settlement strings assigned first start at "". sumFee, JiesuanRemark,
            // userID, jieSuanDate, jieSuanDanNo and JungongRemark are not assigned and start null.
            this.settlementAmount = "";
            this.settlementCode = "";
            this.operateMan = "";
            this.operateTime = "";
            this.settlementTime = "";
            this.remark = "";
            this.ID = -1;
            this.projectNumber = "";
            this.projectName = "";
            this.shiGongDui = "";
            this.realJunGongDate = "";
            this.projectYanShouYuan = "";
            this.yanShouResult = "";
            this.buHeGeReason = "";
            this.isEnsure = 0;
            #region 字段



            this.predictProjectCost = 0;
            this.constructionTeamCallCost = 0;
            this.realProjectMaterialMoney = 0;
            this.realProjectMeterMoney = 0;
            this.managementFee = 0;
            this.waterDamageFee = 0;
            this.waterDamageDanJia = 0;
            this.waterDamageZongJia = 0;
            this.realPayMoney = 0;
            this.payedTotalMoney = 0;
            this.JieSuanJinE = 0;
            this.otherFee = 0;
            this.otherFeeRemark = "";
            this.gainCustomerMoney = 0;
            this.projectRealTotalCost = 0;
            this.yanShouDate = "";
            this.diapatchTime = "";
            this.buider = "";
            this.planWorkDay = 0;
            this.payRate = 0;
            this.qiTaKouKuan = 0;
            this.yingShouSituation = 0;
            #endregion

        }



        /// <summary>
        /// projectID is declared first here but is not assigned by the constructor, so it starts at
        /// 0 while ID starts at -1.
        /// </summary>
        public int projectID
        {
            get;
            set;
        }
        /// <summary>
        /// settlementAmount and sumFee are text, while JieSuanJinE and the cost fields are doubles.
        /// Moving an amount between them needs parsing or formatting, and the "" default of
        /// settlementAmount will not parse.
        /// </summary>
        public string settlementAmount
        {
            get;
            set;
        }
        public string settlementCode
        {
            get;
            set;
        }
        public string operateMan
        {
            get;
            set;
        }
        public string operateTime
        {
            get;
            set;
        }
        public string settlementTime
        {
            get;
            set;
        }
        public string remark
        {
            get;
            set;
        }
        /// <summary>
        /// exist is an int that starts at 0 here, while CompletionData starts its exist at -1.
        /// </summary>
        public int exist
        {
            get;
            set;
        }
        public string userID
        {
            get;
            set;
        }


        public string sumFee
        {
            get;
            set;
        }
        /// <summary>
        /// 上面的主键
        /// </summary>
        public int ID
        {
            get;
            set;
        }
        public int isEnsure
        {
            get;
            set;
        }
        public string projectNumber
        {
            get;
            set;
        }
        public string shiGongDui
        {
            get;
            set;
        }
        public string realJunGongDate
        {
            get;
            set;
        }
        public float anZhuangZaoJia
        {
            get;
            set;
        }
        public float tuJianZaoJia
        {
            get;
            set;
        }
        public string jieSuanDate
        {
            get;
            set;
        }
        public string jieSuanDanNo
        {
            get;
            set;
        }
        public string projectYanShouYuan
        {
            get;
            set;
        }
        public string yanShouResult
        {
            get;
            set;
        }
        public string buHeGeReason
        {
            get;
            set;
        }
        public int ifDoByChart
        {
            get;
            set;
        }
        public int ifShiYa
        {
            get;
            set;
        }
        public int ifWashed
        {
            get;
            set;
        }

        #region 字段
        public double predictProjectCost
        {
            get;
            set;
        }
        public double constructionTeamCallCost
        {
            get;
            set;
        }
        public double realProjectMaterialMoney
        {
            get;
            set;
        }
        public double realProjectMeterMoney
        {
            get;
            set;
        }
        public double managementFee
        {
            get;
            set;
        }
        public double waterDamageFee
        {
            get;
            set;
        }
        public double realPayMoney
        {
            get;
            set;
        }
        public double otherFee
        {
            get;
            set;
        }
        public string otherFeeRemark
        {
            get;
            set;
        }
        public string JungongRemark
        {
            get;
            set;
        }
        /// <summary>
        /// JiesuanRemark exists only in this class and not in FinalAcceptance. A copy from a
        /// FinalAcceptance leaves it null unless set separately.
        /// </summary>
        public string JiesuanRemark
        {
            get;
            set;
        }
        public double gainCustomerMoney
        {
            get;
            set;
        }
        public double projectRealTotalCost
        {
            get;
            set;
        }
        public string yanShouDate
        {
            get;
            set;
        }
        public string projectName
        {
            get;
            set;
        }
        public string diapatchTime
        {
            get;
            set;
        }
        public string buider
        {
            get;
            set;
        }
        public int planWorkDay
        {
            get;
            set;
        }
        public double payRate
        {
            get;
            set;
        }

        #endregion

        public double JieSuanJinE
        {
            get;
            set;
        }

        public double payedTotalMoney
        {
            get;
            set;
        }

        public double waterDamageDanJia
        {
            get;
            set;
        }
        public double waterDamageZongJia
        {
            get;
            set;
        }
        public double qiTaKouKuan
        {
            get;
            set;
        }
        public double yingShouSituation
        {
            get;
            set;
        }
    }

    #endregion

    #region 完工信息Model
    /// <summary>
    /// Holds completion figures, mostly as strings, with no constructor defaults. Its strings start
    /// null and its ints start at 0.
    /// </summary>
    public class FinishInfo
    {
        public FinishInfo()
        {
        }

        public int ID
        {
            get;
            set;
        }
        public int ProjectID
        {
            get;
            set;
        }

        /// <summary>
        /// The money and quantity members from here on are strings. They can hold empty or
        /// non-numeric text, so a caller must parse them before any arithmetic.
        /// </summary>
        public string YuFuGongChengKuan
        {
            get;
            set;
        }

        public string HuiShouGongChengKuan
        {
            get;
            set;
        }

        public string DianFuGongChengKuan
        {
            get;
            set;
        }

        public string FuShiGongDuiKuan
        {
            get;
            set;
        }

        /// <summary>
        /// Budgeted and actual quantities are held as a pair of strings with nothing linking them.
        /// A difference between budget and actual must be computed by the caller after parsing
        /// both.
        /// </summary>
        public string YuShuanHunNingTu
        {
            get;
            set;
        }

        public string ShiJiHunNingTu
        {
            get;
            set;
        }
        public string YuShuanTuFangLiang
        {
            get;
            set;
        }
        public string ShiJiTuFangLiang
        {
            get;
            set;
        }

        public string AnZhuangZongJia
        {
            get;
            set;
        }
        public string TuJianZongJia
        {
            get;
            set;
        }

        public string JieShuanDanBianHao
        {
            get;
            set;
        }

        /// <summary>
        /// JieShuanRiQi is a date held as text with no format enforced and no default.
        /// </summary>
        public string JieShuanRiQi
        {
            get;
            set;
        }
        public string XiangMuYanShouYuan
        {
            get;
            set;
        }
        public string YanShouJieGuo
        {
            get;
            set;
        }
        public string BuHeGeYuanYing
        {
            get;
            set;
        }

        /// <summary>
        /// AnTuShiGong, ShiYa and CongXi are int values that start at 0. Nothing here limits them
        /// to 0 and 1.
        /// </summary>
        public int AnTuShiGong
        {
            get;
            set;
        }
        public int ShiYa
        {
            get;
            set;
        }
        public int CongXi
        {
            get;
            set;
        }

        public string ShiJiJunGongRiQi
        {
            get;
            set;
        }

        /// <summary>
        /// ShiGongDui is an int here, whereas FinalAcceptance and FinancialSettle hold shiGongDui
        /// as a string. Copying between them needs a conversion, and text that is not a whole
        /// number will not fit.
        /// </summary>
        public int ShiGongDui
        {
            get;
            set;
        }

    }

    #endregion

    #region 水表簿编位置
    /// <summary>
    /// Marked DataContract, so only the members tagged DataMember are serialized. They are written
    /// under the Name given and in Order 1 to 4. Renaming a property leaves the serialized name
    /// unchanged, but editing Name changes what a reader of the output must expect.
    /// </summary>
    [DataContract]
    public class BookResult
    {
        /// <summary>
        /// The constructor fills all three strings with string.Empty and creates a MapPoint, so
        /// none of the four members is null on a new instance.
        /// </summary>
        public BookResult()
        {
            this.oid = string.Empty;
            this.bookNo = string.Empty;
            this.devCode = string.Empty;
            this.dot = new MapPoint();
        }

        /// <summary>
        /// oid
        /// </summary>
        [DataMember(Order = 1, Name = "oid")]
        public string oid
        {
            get;
            set;
        }

        /// <summary>
        /// 器件标识
        /// </summary>
        [DataMember(Order = 2, Name = "devCode")]
        public string devCode
        {
            get;
            set;
        }

        /// <summary>
        /// Order 3 places dot between devCode and bookNo. Serialized order follows Order, not
        /// declaration order: oid, devCode, dot, then bookNo.
        /// </summary>
        [DataMember(Order = 3, Name = "dot")]
        public MapPoint dot
        {
            get;
            set;
        }

        [DataMember(Order = 4, Name = "bookNo")]
        public string bookNo
        {
            get;
            set;
        }
    }

    /// <summary>
    /// An envelope for a meter-book query, holding a success flag and the list of BookResult items.
    /// Both members are serialized under the names given in their DataMember attributes.
    /// </summary>
    [DataContract]
    public class WaterMeterBookResult
    {
        /// <summary>
        /// The constructor creates an empty list, so callers can Add results without a null check.
        /// isSuccess is not set and starts false, so a result that no caller marks reads as a
        /// failure.
        /// </summary>
        public WaterMeterBookResult()
        {
            this.result = new List<BookResult>();
        }

        [DataMember(Order = 1, Name = "isSuccess")]
        public bool isSuccess
        {
            get;
            set;
        }

        [DataMember(Order = 2, Name = "result")]
        public List<BookResult> result
        {
            get;
            set;
        }
    }
    #endregion

    #region 材料明细工具Model
    /// <summary>
    /// Holds one material line with mixed numeric types: Num and InOut are int, Price is double and
    /// Total is float. Nothing here computes Total from Num and Price. A caller that does so must
    /// cast the double product to float; 3 × 12.5 = 37.5 fits exactly, but results past about 7
    /// significant digits lose precision.
    /// </summary>
    public class MaterialDetail
    {
        /// <summary>
        /// Every member gets 0 or "", so a new line reads as quantity 0, price 0, total 0 and not
        /// confirmed.
        /// </summary>
        public MaterialDetail()
        {
            this.ID = 0;
            this.ProjectID = 0;
            this.Name = "";
            this.Spec = "";
            this.Unit = "";
            this.Num = 0;
            this.InOut = 0;
            this.Price = 0;
            this.Total = 0;
            this.Remark = "";
            this.Modifyer = "";
            this.ModifyTime = "";
            this.IsConfirm = 0;
            this.Confirmer = "";
            this.ConfirmTime = "";
            this.PriceTime = "";
            this.Productor = "";
            this.Exist = 0;
        }

        public int ID
        {
            get;
            set;
        }

        public int ProjectID
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Spec
        {
            get;
            set;
        }

        public string Unit
        {
            get;
            set;
        }

        public int Num
        {
            get;
            set;
        }

        /// <summary>
        /// InOut is an int with no fixed set of values. It starts at 0 like the other int members.
        /// </summary>
        public int InOut
        {
            get;
            set;
        }

        public double Price
        {
            get;
            set;
        }

        public float Total
        {
            get;
            set;
        }

        public string Remark
        {
            get;
            set;
        }

        public string Modifyer
        {
            get;
            set;
        }

        public string ModifyTime
        {
            get;
            set;
        }

        /// <summary>
        /// IsConfirm is an int here but a string in MeterExploreInfo. Flags copied between the two
        /// need a conversion.
        /// </summary>
        public int IsConfirm
        {
            get;
            set;
        }

        public string Confirmer
        {
            get;
            set;
        }

        public string ConfirmTime
        {
            get;
            set;
        }

        public string PriceTime
        {
            get;
            set;
        }

        public string Productor
        {
            get;
            set;
        }

        public int Exist
        {
            get;
            set;
        }
    }
    #endregion

    #region 维修材料Model
    /// <summary>
    /// Uses the same member names as the first fourteen members of BudgetMaterial, but Count is an
    /// int and Price a float rather than strings. Copying between the two types needs parsing in
    /// one direction and formatting in the other. The constructor is empty, so every string starts
    /// null.
    /// </summary>
    public class MaterialMaintenance
    {
        public MaterialMaintenance()
        { }

        #region Model
        /// <summary>
        /// ID and ProjectID are ints that start at 0, matching their types in BudgetMaterial.
        /// </summary>
        public int ID
        {
            set;
            get;
        }
        public int ProjectID
        {
            set;
            get;
        }
        /// <summary>
        /// 业务办理单号
        /// </summary>
        public string ApplyNumber
        {
            set;
            get;
        }
        /// <summary>
        /// 受理单号
        /// </summary>
        public string AcceptNumber
        {
            set;
            get;
        }
        /// <summary>
        /// 种类
        /// </summary>
        public string Type
        {
            set;
            get;
        }
        /// <summary>
        /// 材料名称
        /// </summary>
        public string MaterialName
        {
            set;
            get;
        }
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec
        {
            set;
            get;
        }
        /// <summary>
        /// 预算数量
        /// </summary>
        public int Count
        {
            set;
            get;
        }
        /// <summary>
        /// 价格
        /// </summary>
        public float Price
        {
            set;
            get;
        }
        /// <summary>
        /// 厂家
        /// </summary>
        public string Maker
        {
            set;
            get;
        }
        /// <summary>
        /// 价格确定时间
        /// </summary>
        public string SurePriceTime
        {
            set;
            get;
        }
        /// <summary>
        ///修改人
        /// </summary>
        public string ModifyMan
        {
            set;
            get;
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string ModifyTime
        {
            set;
            get;
        }
        /// <summary>
        /// 编号
        /// </summary>
        public string MaterialCode
        {
            set;
            get;
        }
        #endregion Model
    }

    #endregion

    #region 维修材料汇总Model
    /// <summary>
    /// A summary row in which ID is a string rather than an int, declared after ProjectID. An int
    /// key from MaterialMaintenance must be converted with ToString when filling it. Count and
    /// SumCount are ints, so a total above 2147483647 cannot be stored.
    /// </summary>
    public class MaterialMaintenanceSum
    {
        public MaterialMaintenanceSum()
        { }

        #region Model
        /// <summary>
        /// ProjectID is an int key, and the constructor is empty, so it starts at 0 and every
        /// string starts null.
        /// </summary>
        public int ProjectID
        {
            set;
            get;
        }
        /// <summary>
        /// 业务办理单号
        /// </summary>
        public string ID
        {
            set;
            get;
        }
        /// <summary>
        /// 工程号
        /// </summary>
        public string ApplyNumber
        {
            set;
            get;
        }
        /// <summary>
        /// 受理单号
        /// </summary>
        public string AcceptNumber
        {
            set;
            get;
        }
        /// <summary>
        /// 种类
        /// </summary>
        public string Type
        {
            set;
            get;
        }
        /// <summary>
        /// 材料名称
        /// </summary>
        public string MaterialName
        {
            set;
            get;
        }
        /// <summary>
        /// 规格
        /// </summary>
        public string Spec
        {
            set;
            get;
        }
        /// <summary>
        /// 预算数量
        /// </summary>
        public int Count
        {
            set;
            get;
        }
        /// <summary>
        /// 价格
        /// </summary>
        public float Price
        {
            // Price is a float, as in MaterialMaintenance, so a value like 0.1 is held
            // approximately and can show small rounding when summed.
            set;
            get;
        }
        /// <summary>
        /// 厂家
        /// </summary>
        public string Maker
        {
            set;
            get;
        }
        /// <summary>
        /// 价格确定时间
        /// </summary>
        public string SurePriceTime
        {
            set;
            get;
        }
        /// <summary>
        /// 汇总的数量，这个是给大的备料会议材料单使用的
        /// </summary>
        public int SumCount
        {
            set;
            get;
        }


        #endregion Model
    }

    #endregion

    #region 材料工程自定义的Model，目前认为只用到了案卷号
    /// <summary>
    /// Holds a subset of ContractCaseInfo's members with the same names and string types, leaving
    /// out CreateTime, ProjectAddr, Geometry and ContractNO. The two are separate classes, so
    /// values must be copied member by member. The constructor is empty, so every member starts
    /// null.
    /// </summary>
    public class MaterialProjectCaseInfo
    {
        public MaterialProjectCaseInfo()
        {
        }


        /// <summary>
        /// 项目编号
        /// </summary>
        public string ProjectID
        {
            get;
            set;
        }


        /// <summary>
        /// 案卷号
        /// </summary>
        public string CaseNO
        {
            get;
            set;
        }

        /// <summary>
        /// 申请单号
        /// </summary>
        public string ApplyNO
        {
            get;
            set;
        }

        /// <summary>
        /// 受理号
        /// </summary>
        public string AcceptNO
        {
            get;
            set;
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName
        {
            get;
            set;
        }

        /// <summary>
        /// 项目状态
        /// </summary>
        public string ProjectState
        {
            get;
            set;
        }

        /// <summary>
        /// 步骤ID
        /// </summary>
        public string StepID
        {
            get;
            set;
        }

        /// <summary>
        /// 案卷名称
        /// </summary>
        public string CaseName
        {
            get;
            set;
        }

        /// <summary>
        /// 流程名称
        /// </summary>
        public string FlowName
        {
            get;
            set;
        }

        /// <summary>
        /// 环节名称
        /// </summary>
        public string ActiveName
        {
            get;
            set;
        }

        /// <summary>
        /// 意见
        /// </summary>
        public string Opinion
        {
            get;
            set;
        }

        /// <summary>
        /// 受理时间
        /// </summary>
        public string AcceptTime
        {
            get;
            set;
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string FinishTime
        {
            get;
            set;
        }

        /// <summary>
        /// 操作人
        /// </summary>
        public string UserID
        {
            get;
            set;
        }

        /// <summary>
        /// 是否办结
        /// </summary>
        public string IsOver
        {
            get;
            set;
        }
    }
    #endregion

    #region 工程申请实体
    /// <summary>
    /// Holds an application record. The constructor sets every string to "" and HasLargeDiameter to
    /// 0, so no member is null on a new instance.
    /// </summary>
    public class MeterApplyInfo
    {
        public MeterApplyInfo()
        {
            this.ApplyNo = "";
            this.CustomerName = "";
            this.Address = "";
            this.ContactPhone = "";
            this.IDCard = "";
            this.ApplyTime = "";
            this.ExplorePerson = "";
            this.ExploreOrderTime = "";
            this.SuggestType = "";
            // HasLargeDiameter starts at 0 here but at -1 in MeterExploreInfo. Code that copies
            // one into the other, or tests for an unset value, must treat the two defaults
            // differently.
            this.HasLargeDiameter = 0;
            this.ST = "";
            this.ST2 = "";
            this.S_EMAIL = "";
            this.Remark = "";
        }

        public string ApplyNo
        {
            get;
            set;
        }
        public string CustomerName
        {
            get;
            set;
        }
        public string Address
        {
            get;
            set;
        }
        public string ContactPhone
        {
            get;
            set;
        }
        public string IDCard
        {
            get;
            set;
        }
        /// <summary>
        /// ApplyTime is text with no format enforced, starting at "". Comparing times as strings
        /// only matches time order when every writer uses one fixed-width format.
        /// </summary>
        public string ApplyTime
        {
            get;
            set;
        }

        /// <summary>
        /// 探勘人
        /// </summary>
        public string ExplorePerson
        {
            get;
            set;
        }

        /// <summary>
        /// 勘探时间
        /// </summary>
        public string ExploreOrderTime
        {
            get;
            set;
        }

        //报审费类型
        public string SuggestType
        {
            get;
            set;
        }

        /// <summary>
        /// An int flag with no range check. Any int is accepted, not only 0 and 1.
        /// </summary>
        public int HasLargeDiameter
        {
            get;
            set;
        }

        /// <summary>
        /// 地理位置
        /// </summary>
        public string ST
        {
            get;
            set;
        }

        /// <summary>
        /// ST2
        /// </summary>
        public string ST2
        {
            get;
            set;
        }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string S_EMAIL
        {
            get;
            set;
        }

        /// <summary>
        /// 保存备注
        /// </summary>
        public string Remark
        {
            get;
            set;
        }
    }
    #endregion

    #region 工程踏勘明细实体
    /// <summary>
    /// Holds one meter line of a survey, keyed to a project by ProjectID. MeterNum is an int, and
    /// MeterType and MeterBore are text. The constructor sets every member to 0 or "", so a new
    /// line counts zero meters.
    /// </summary>
    public class MeterExploreDetail
    {
        public MeterExploreDetail()
        {
            // ID and ProjectID start at 0. A new instance therefore cannot be told apart by key
            // from a stored row whose key is 0.
            this.ID = 0;
            this.ProjectID = 0;
            this.MeterType = "";
            this.MeterBore = "";
            this.MeterNum = 0;
            this.Remark = "";
        }

        /// <summary>
        /// 主键、自增
        /// </summary>
        public int ID
        {
            get;
            set;
        }

        /// <summary>
        /// 项目编号
        /// </summary>
        public int ProjectID
        {
            get;
            set;
        }

        /// <summary>
        /// 水表类型
        /// </summary>
        public string MeterType
        {
            get;
            set;
        }

        /// <summary>
        /// 水表口径
        /// </summary>
        public string MeterBore
        {
            get;
            set;
        }

        /// <summary>
        /// 水表数量
        /// </summary>
        public int MeterNum
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get;
            set;
        }
    }
    #endregion

    #region 工程踏勘实体
    /// <summary>
    /// Holds a survey record. The constructor sets most members, but CustomerName, Address,
    /// ContactPhone and ExploreOrderTime are not assigned and start null. IsConfirm is a string
    /// that starts at "", unlike the int IsConfirm in CustomerInfo and MaterialDetail.
    /// </summary>
    public class MeterExploreInfo
    {
        public MeterExploreInfo()
        {
            this.ID = 0;
            this.ProjectID = 0;
            this.ApplyNO = "";
            this.AcceptNO = "";
            this.ProjectTypeID = "";
            this.ExploreInfo = "";
            this.Explorer = "";
            this.ExplorerID = 0;
            this.ExplorerTime = "";
            this.Total = "";
            this.SuggestType = "";
            // HasLargeDiameter starts at -1 here, so a test such as HasLargeDiameter == 0 is false
            // on a record that no caller has filled in. In MeterApplyInfo the same test is true.
            this.HasLargeDiameter = -1;
            this.ST = "";
            this.ST2 = "";
            this.ProjectGeometry = "";
            this.ProjectName = "";
            this.AcceptTime = "";
            this.S_EMAIL = "";
            this.Remark = "";
            //照搬受理的
            this.IDCard = "";
            this.ContactMen = "";
            this.R_ST = "";
            this.R_ST2 = "";
            this.R_Address = "";
            this.C_ID = "";
            this.BULIDER = "";
            this.IsConfirm = "";

        }

        /// <summary>
        /// 主键、自增
        /// </summary>
        public int ID
        {
            get;
            set;
        }

        /// <summary>
        /// 项目编号
        /// </summary>
        public int ProjectID
        {
            get;
            set;
        }

        /// <summary>
        /// 申请单号
        /// </summary>
        public string ApplyNO
        {
            get;
            set;
        }

        /// <summary>
        /// 受理号
        /// </summary>
        public string AcceptNO
        {
            get;
            set;
        }



        /// <summary>
        /// 业务分类人事id
        /// </summary>
        public string ProjectTypeID
        {
            get;
            set;
        }

        /// <summary>
        /// 勘探说明
        /// </summary>
        public string ExploreInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 勘探人
        /// </summary>
        public string Explorer
        {
            get;
            set;
        }

        /// <summary>
        /// 勘探人Id
        /// </summary>
        public int ExplorerID
        {
            // ExplorerID is an int that starts at 0, while Explorer holds the name as text. The
            // class keeps nothing linking the two.
            get;
            set;
        }

        /// <summary>
        /// 勘探完成时间
        /// </summary>
        public string ExplorerTime
        {
            get;
            set;
        }

        /// <summary>
        /// 预计总额
        /// </summary>
        public string Total
        {
            get;
            set;
        }

        /// <summary>
        /// 是否同口径旧水表更新
        /// </summary>
        public string SuggestType
        {
            get;
            set;
        }

        /// <summary>
        /// 水表用户姓名
        /// </summary>
        public string CustomerName
        {
            get;
            set;
        }

        /// <summary>
        /// Address, like CustomerName and ContactPhone, is not assigned by the constructor and
        /// starts null. Code that concatenates or trims it must guard against null.
        /// </summary>
        public string Address
        {
            get;
            set;
        }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContactPhone
        {
            get;
            set;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public string ExploreOrderTime
        {
            get;
            set;
        }

        /// <summary>
        /// Starts at -1 from the constructor. Copying it into MeterApplyInfo, whose default is 0,
        /// carries the -1 across unless the caller maps it.
        /// </summary>
        public int HasLargeDiameter
        {
            get;
            set;
        }

        /// <summary>
        /// 地理位置
        /// </summary>
        public string ST
        {
            get;
            set;
        }

        /// <summary>
        /// ProjectGeometry is plain text that starts at "". The class holds no parsed shape.
        /// </summary>
        public string ProjectGeometry
        {
            get;
            set;
        }

        public string ProjectName
        {
            get;
            set;
        }

        public string AcceptTime
        {
            get;
            set;
        }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string S_EMAIL
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get;
            set;
        }

        /// <summary>
        /// ST2
        /// </summary>
        public string ST2
        {
            get;
            set;
        }
        //照搬受理的
        public string IDCard
        {
            get;
            set;
        }
        public string ContactMen
        {
            get;
            set;
        }
        public string R_ST
        {
            get;
            set;
        }
        public string R_ST2
        {
            get;
            set;
        }
        public string R_Address
        {
            get;
            set;
        }
        public string C_ID
        {
            get;
            set;
        }
        public string BULIDER
        {
            get;
            set;
        }
        /// <summary>
        /// IsConfirm is a string that starts at "". Testing it against an int flag from another
        /// type needs a conversion, and "" will not parse as a number.
        /// </summary>
        public string IsConfirm
        {
            get;
            set;
        }

    }
    #endregion
}
