/*
 * Declares records for hazard rectification flow data, patrol history, material consumption by
 * project and month, dashboard counts, notices, project geometry, camera bindings and welding
 * machine readings. MonthlyData, Supervise and InfoNotic create their lists in a constructor or
 * field initializers, so those lists start empty. The other classes leave their strings and lists
 * null and their numbers at zero. The welding records keep every reading as a string.
 */
using System.Collections.Generic;

namespace CityServer.IxreDex.Model
{
    /// <summary>
    /// data wraps a ResModal, so hazard fields are reached through data.data, and either level may
    /// be null.
    /// </summary>
    public class YhzgModel
    {
        //流程名称
        public string flowName;
        //事件号
        public string eventNo;
        //其它数据
        public ResModal data;
    }

    
    //执法端  威胁分析 - 执法端历史巡检
    public class XJModel
    {
        /// <summary>
        /// All six values are strings; time and times are separate fields, and nothing here
        /// converts between them.
        /// </summary>
        public string img;
        public string time;
        public string report;
        public string des;
        public string type;
        public string times;
    }

    //流程节点
    public class NameModel {
        public string name;
    }



    //物资管理流程实体
    public class MaterialConsume
    {
        public long id;
        public string projectNo;
        public string materialName;
        public string materialType;
        public string materialUnit;
        /// <summary>
        /// A float keeps about seven significant digits, so 1234567.8 is stored as 1234567.75, and
        /// values above 8388608 keep no fraction at all.
        /// </summary>
        public float planAmount ;
        public float actualAmount;
    }
    //月度统计  数据展示，主要针对主材
    public class MonthlyMaterialConsume
    {
        public long id;
        /// <summary>
        /// year and month are separate ints, so nothing here checks that month lies between 1 and
        /// 12.
        /// </summary>
        public long materialId;
        public string projectNo;
        public int year;
        public int month;
        public float planAmount;
        public float actualAmount;
        public string materialName;
        public string materialType;
        public string materialUnit;
    }
    public class MonthlyData
    {
        //当前月
        public int currentMonth;
        /// <summary>
        /// currentMonth, currentYear and currentMonthProgress stay at 0 until set, because the
        /// constructor only creates the three lists.
        /// </summary>
        public int currentYear;
        //当前的工程量
        public int currentMonthProgress;

        //每种物资的工程总量
        public List<MaterialConsume> totalData;
        public List<MonthlyMaterialConsume> currentMonthData;
        public List<MonthlyMaterialConsume> nextMonthData;

        /// <summary>
        /// Creating the lists here means totalData, currentMonthData and nextMonthData start empty
        /// rather than null.
        /// </summary>
        public MonthlyData()
        {
            totalData = new List<MaterialConsume>();
            currentMonthData = new List<MonthlyMaterialConsume>();
            nextMonthData = new List<MonthlyMaterialConsume>();
        }
    }

    //钉钉部分开始------------
    //隐患整改历史记录率
    public class YHzgRate
    {
        /// <summary>
        /// All four counts are strings, so they must be parsed before any arithmetic.
        /// </summary>
        public string azcNum;
        public string xmbNum;
        public string rectified;
        public string unrectified;
    }

    /// <summary>
    /// Each statistic is an empty list of strings, not a single number.
    /// </summary>
    public class Supervise
    {
        //今登记巡检任务  已登记   待巡检
        public List<string> ProjectDoing=new List<string>();
        //巡检反馈  400   /  本月巡检反馈任务总数    
        public  List<string> PatrolFeedBackTotal=new List<string>();
        //本月巡检反馈区域数1个
        public List<string> PatrolAreaNum=new List<string>();
    }

    public class Attendance
    {
        public string time;
        public int value;
    }

    public class Units
    {
        public string buildUnit;
        public int projectNum;
        public int buildingNum;
        public int scores;
    }

    /// <summary>
    /// day and allDay are separate ints, and nothing here bounds day by allDay.
    /// </summary>
    public class Sites
    {
        //提醒的工地
        public string name;
        //当月已巡查5次
        public int day;
        //本月应巡查6次
        public int allDay;
        //当月具体丨位置
        public string position;
        //此处可忽略
        public string projectNum;
    }

    /// <summary>
    /// Six independent int counts that start at 0; nothing here requires them to add up to a total.
    /// </summary>
    public class Works
    {
        //今日正在设计施工图的项目
        public int designs;
        //正在找图审公司的项目
        public int approvals;
        //正在引进施工方的项目
        public int bidders;
        //正在建设中的项目
        public int building;
        //今日停工的项目
        public int stopbuilt;
        //超期服务的项目
        public int overbuilt;
    }

    public class ClockIn
    {
        public int members;
    }

    public class InfoNotic
    {
        /// <summary>
        /// Both lists start empty, so historyList and nowlist can be added to without a null check.
        /// </summary>
        public List<Noticlist> historyList = new  List<Noticlist>();
        public List<Noticlist> nowlist = new  List<Noticlist>();
    }

    public class Noticlist
    {
        public string gcname;

        public string unit;

        public string time;

        public string number;
    }

    public class VideoModal
    {
    }

    public class ProjectInfo
    {
        /// <summary>
        /// geometry is kept as text and is neither parsed nor validated here.
        /// </summary>
        public string projectNo;
        public string projectName;
        //几何信息，wkt格式
        public string geometry;
    }

    public class CameraBindInfo
    {
        public string cameraID;
        public string projectName;
        public string projectID;
        /// <summary>
        /// x and y are strings, so any numeric conversion happens outside this class.
        /// </summary>
        public string x;
        public string y;
    }

    public class ProjectInfoPositionModal
    {
        //预警编号
        public string code;
        //工程名称
        public string projectName;
        //工程地点
        public string position;
        //项目部
        public string xmb;
        //施工方
        public string sgy;
        //状态
        public string status;
        /// <summary>
        /// A string, while ClockIn.members is an int.
        /// </summary>
        public string clockMembers;
    }


    public class WeldingMchineModal
    {
        /// <summary>
        /// Forty-two string readings with no initializers. The first eleven fields, plus hjwd,
        /// hjwz, mgwz, wdfx and jdfx, also appear in WeldingMchineModalForElectricity.
        /// </summary>
        public string xmhkh;
        public string hkbh;
        public string hjxh;
        public string xmbh;
        public string xmmc;
        public string hjbh;
        public string hjlx;
        public string hjsj;
        public string bhhjbh;
        public string hjjg;
        public string hjbz;
        public string ccb;
        public string cz;
        public string gj;
        public string gcys;
        public string gcpc;
        public string gccj;
        public string hjwd;
        public string sdhjwd;
        public string sjhjwd;
        public string fztdy;
        public string tdy;
        public string hjzyl;
        public string sdhjyl;
        public string jbwy;
        public string sdjbsj;
        public string jbsj;
        public string sdjbyl;
        public string sjjbyl;
        public string sdxrsj;
        public string sjxrsj;
        public string sdxryl;
        public string sjxryl;
        public string qhsj;
        public string sysj;
        public string sdlqsj;
        public string sjlqsj;
        public string wgjc;
        public string hjwz;
        public string mgwz;
        public string wdfx;
        public string jdfx;


    }

    /// <summary>
    /// Shares those sixteen fields with WeldingMchineModal and adds nine of its own, gjlx through
    /// wdbc2. Every value is still a string.
    /// </summary>
    public class WeldingMchineModalForElectricity
    {
        public string xmhkh;
        public string hkbh;
        public string hjxh;
        public string xmbh;
        public string xmmc;
        public string hjbh;
        public string hjlx;
        //焊接时间
        public string hjsj;
        public string bhhjbh;
        public string hjjg;
        public string hjbz;
        //钢结构座数
        public string gjlx;
        public string gjtm;
        //设定焊接电压
        public string sdhjdy;
        //实际焊接电压
        public string sjhjdy;
        //实际焊接电流
        public string sjhjdl;
        //设定焊接时间
        public string sdhjsj;
        //实际焊接时间
        public string sjhjsj;
        //焊接温度
        public string hjwd;
        //外部传感器温度
        public string wdbc;
        public string wdbc2;
        //纬度
        public string hjwz;
        //经度
        public string mgwz;
        //纬度方向
        public string wdfx;
        //经度方向
        public string jdfx;
    }
}



// xmhkh        工程行业号
// hkbh         设备编号
// hjxh         焊接序号
// xmbh         工程编号
// xmmc         工程名称
// hjbh         焊接编号
// hjlx         焊接类型
// hjsj         焊接时间
// bhhjbh       被焊件编号
// hjjg         焊接结果
// hjbz         批量生产出的合格产品
// ccb          被测钢板类型编号 
// cz           钢板厚度
// gj           钢板宽度
// gcys         钢板光洁度 
// gcpc         钢板整体凸凹变形
// gccj         成型精度，钢板变形大小
// hjwd         焊接温度
// sdhjwd       设定焊接温度
// sjhjwd       实际焊接温度
// fztdy        反转推运电压
// tdy          推运电压
// hjzyl        焊接摘要类
// sdhjyl       设定焊接压力
// jbwy         角变位移（软件）
// sdjbsj       设定角变开始时间
// jbsj         角变时间
// sdjbyl       设定角变压力
// sjjbyl       实际角变压力
// sdxrsj       设定下压开始时间
// sjxrsj       实际下压时间
// sdxryl       设定下压压力
// sjxryl       实际下压压力
// qhsj         切焊时间
// sysj         顶锻基值时间
// sdlqsj       设定冷却时间
// sjlqsj       实际冷却时间
// wgjc         外观检查
// hjwz         纬度
// mgwz         经度
// wdfx         纬度方向
// jdfx         经度方向
