using System;
using System.Collections.Generic;
using System.Web;

namespace TelnoDex
{
    /// <summary>
    /// 第三方施工统计
    /// </summary>
    public class ThirdConstructionReport
    {
        /// <summary>
        /// 当前时间
        /// </summary>
        public string TodayTime;
        /// <summary>
        /// 今天
        /// </summary>
        public string Today;
        /// <summary>
        /// 当日新增总数
        /// </summary>
        public string DayNewAdd;
        /// <summary>
        /// 月计划数
        /// </summary>
        public string MonthNewAdd;
        /// <summary>
        /// 年计划数
        /// </summary>
        public string YearNewAdd;
        /// <summary>
        /// 一级
        /// </summary>
        public string OneLevel;
        /// <summary>
        /// 二级
        /// </summary>
        public string TwoLevel;
        /// <summary>
        /// 三级
        /// </summary>
        public string ThreeLevel;
        /// <summary>
        /// 完成总数
        /// </summary>
        public string YearTotal;
        /// <summary>
        /// 未完成总数
        /// </summary>
        public string YearFinishTotal;
        /// <summary>
        /// 中压
        /// </summary>
        public string MiddlePress;
        /// <summary>
        /// 低压
        /// </summary>
        public string YieldPipe;
        /// <summary>
        /// 乡村
        /// </summary>
        public string Village;

        //事件明细
        public List<ThirdConstructionEvent> EventRow;

        public ThirdConstructionReport()
        {
            // TodayTime is stamped once, when the report object is built, in the server's local
            // time and culture long-date format, so a report held across midnight keeps the
            // earlier date.
            TodayTime = DateTime.Now.ToLongDateString();
            // All counts are strings and start empty rather than "0", so a consumer cannot tell an
            // unfilled count from a zero one without checking for empty.
            Today = "";
            DayNewAdd = "";
            MonthNewAdd = "";
            YearNewAdd = "";
            OneLevel = "";
            TwoLevel = "";
            ThreeLevel = "";
            // YearTotal is documented as the finished count and YearFinishTotal as the unfinished
            // one; the field names read the other way round, so go by the documentation when
            // filling them.
            YearTotal = "";
            YearFinishTotal = "";
            MiddlePress = "";
            // YieldPipe holds the low-pressure count, the counterpart of MiddlePress.
            YieldPipe = "";
            Village = "";

            // EventRow starts as an empty list, never null, so callers can add rows or iterate
            // without a null check.
            EventRow = new List<ThirdConstructionEvent>();
        }

    }

    /// <summary>
    /// 统计明细
    /// </summary>
    public class ThirdConstructionEvent
    {
        /// <summary>
        /// ID is a string here, while the related record classes use an int ID; convert when
        /// matching rows across them.
        /// </summary>
        public string ID;
        public string EventCode;            //案卷编码
        public string EventState;           //流程状态
        public string Undertasker;          //建设单位
        public string ConstructionPlace;    //施工地点
        public string ConstructionAddress;  //施工详述
        public string ConstructionType;     //施工类别
        public string ConstructionMajor;    //施工作业
        public string ConstructionWay;      //施工方式
        /// <summary>
        /// Times are kept as free-form strings; nothing here parses or checks their format, so
        /// ordering or comparing them depends on the producer's formatting.
        /// </summary>
        public string BeginTime;            //开工时间
        public string PlanFinishTime;       //计划竣工时间      
        public string BuildDepart;          //施工单位
        public string BuildContactMan;      //施工单位联系人
        public string BuildContactPhone;    //施工单位联系电话
        public string BuildContactWay;      //施工单位联系方式
        public string ConstructionDepart;   //天然气公司
        public string ConstructionContactMan;      //天然气公司联系人
        public string ConstructionContactPhone;    //天然气公司联系电话
        public string ConstructionContactWay;      //天然气公司联系方式
        public string Remark;               //备注
        public string ApplyWay;             //申请途径
        public string PressureLevel;        //燃气管道压力等级
        public string PipeType;             //燃气管道类型
        public string ConstructionPipeDistance;     //施工作业范围内管道距离
        public string PipeHeight;           //施工作业范围内管道埋深(高度)
        public string PipeinConstructionArea;  //施工范围内管道位置
        public string PipeProperty;         //燃气管道属性
        public string PipeRunCondition;     //燃气管道运行状态
        public string PipeSafeguardProcedure;  //施工防护程序
        public string PipeControlLevel;     //燃气管道控制级别
        public string PipeControlType;      //燃气管道控制类型
        public string NotTellReason;        //未告知原因
        public string SecurityAdvertise;    //施工安全宣传
        public string ProtectionAndNotification;    //保护方案及措施告知情况
        public string UndergroundSpace;     //施工地点属于地下密闭空间
        public string UndergroundSpacePosition;     //地下密闭空间类型
        public string UndergroundSpacePositionRelation;     //施工点与管道位置关系
        public string UndergroundSpacePositionDescribe;     //施工单位详细描述当前燃气管道位置
        public string ConstructionWayDescribe;      //施工方式和机械设备
        public string ConstructionEquipmentDescribe;    //施工机械设备、燃气管道的材质、规格、埋设时间、埋深等   
        public string MaxPore;              //管道最大孔位坐标
        public string ValueNum;             //管道上阀门数量
        /// <summary>
        /// The 100 metre figure comes from the field's own description; the value is stored as
        /// text.
        /// </summary>
        public string WorkClose;            //关阀至影响范围小于100米
        public string ValueStatus;          //阀门编号和开关状况
        public string NotAssignedReason;    //未分配原因
        public string ConstructionSolution; //处理方案
        public string ConstructionStep;     //施工步骤
        public string DetectivePipe;        //探测前申报方案是否完整、具有针对性
        public string ProtectSolution;      //保护方案是否完整、具有针对性
        public string TubeTime;             //必须在施工现场燃气的短管时间
        public string BuildingLine;         //建构筑物至管道水平投影外边线的距离
        public string ConstructionPrevent;  //燃气管道施工防范
        /// <summary>
        /// Fields from here down are not set by any constructor and stay null until assigned,
        /// unlike the report's own string fields.
        /// </summary>
        public string EmergencySolution;    //燃气泄漏应急抢险方案
        /// <summary>
        /// 管道施工完成后是否同步完成了地下重要岗位的工作？
        /// </summary>
        public string FinishUnderScore;
        /// <summary>
        /// 地下重要岗位工作未能完成原因说明
        /// </summary>
        public string NoneFinishUnderReason;
        /// <summary>
        /// 管道施工完成后是否同步完成了对管道保护措施的恢复？
        /// </summary>
        public string ConstructionWell;
        /// <summary>
        /// 工程管理单位对管理范围内的工程安排（含外单位）有没有功能性的日、周、月动态统计表？
        /// </summary>
        public string ConstructionDynamic;
        /// <summary>
        /// 外单位工程施工方安排的施工动态图上管道标注是否准确、完整？
        /// </summary>
        public string ConstructionScheme;
        /// <summary>
        /// 是否依法配备、使用了与作业行为有关的、安全且有效的专用保护措施？
        /// </summary>
        public string LawFull;
        /// <summary>
        /// 燃气疏通维护抢修作业时能不能与管理范围内的地下管道保护单位进行有效合作？
        /// </summary>
        public string InnerCooperation;
        /// <summary>
        /// 落实需监护情况
        /// </summary>
        public string NeedWatch;
        /// <summary>
        /// 燃气单位监护现场记录（找坐标）
        /// </summary>
        public string WatchRecord;
        /// <summary>
        /// 电话录音作为证据留存
        /// </summary>
        public string PhoneEvidence;
        /// <summary>
        /// 抢险方案
        /// </summary>
        public string EmergencyGasSolution;
        /// <summary>
        /// 暂停燃气作业
        /// </summary>
        public string StopGasConstruction;
        /// <summary>
        /// 管线材质
        /// </summary>
        public string PipeMaterial;
        /// <summary>
        /// 施工范围内管线与施工作业最小距离
        /// </summary>
        public string PositionRelation;
        /// <summary>
        /// 燃气管道规格型号
        /// </summary>
        public string PipeSize;
        /// <summary>
        /// 是否从探测控制桩开始施工，施工作业是否偏离探测范围
        /// </summary>
        public string probeComplete;
        /// <summary>
        /// 施工过程中施工单位是否按照探测方案施工
        /// </summary>
        public string probeWay;
        /// <summary>
        /// 施工现场保护情况
        /// </summary>
        public string LivePictures;


    }
}
