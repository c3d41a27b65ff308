/*
 * Plain data holders that the REST layer passes to and from AssignWorkManage. Each class only
 * declares public fields and a constructor that fills them with defaults, with no behaviour or
 * validation. BaseModel supplies an integer id and a numeric score, which the fast-dispatch type
 * and repair-person models inherit. The work-order statistics classes stand alone: they keep
 * scores as strings in the query and item rows, but as floats in the per-class totals.
 */
namespace CityServer.MelraVel.Model
{
    /// <summary>
    /// Root for records identified by an integer id and carrying a score; BatchUpdateRepairScore
    /// receives bare instances of it, so id and score are the whole payload there.
    /// </summary>
    public class BaseModel
    {
        public int id;
        public double score;

        public BaseModel()
        {
            // A new instance starts with id -1 rather than the int default 0, so an unset id can
            // be told apart from 0; score starts at 0.
            id = -1;
            score = 0;
        }
    }

    /// <summary>
    /// 快速派单类型类
    /// </summary>
    public class AssignTypeModal : BaseModel
    {
        /// <summary>
        /// 父类型
        /// </summary>
        public string parentType;
        /// <summary>
        /// 子类型
        /// </summary>
        public string sonType;
        /// <summary>
        /// 用户名
        /// </summary>
        public string userName;

        /// <summary>
        /// 构造方法
        /// </summary>
        public AssignTypeModal()
        {
            // Strings start empty instead of null, so code reading a freshly built instance can
            // concatenate or compare them without a null check; the other models below follow the
            // same rule.
            parentType = "";
            sonType = "";
            userName = "";
        }
    }

    /// <summary>
    /// 维修人员类
    /// </summary>
    public class RepairPersonModal : BaseModel
    {
        /// <summary>
        /// 维修人员
        /// </summary>
        public string repairPerson;
        /// <summary>
        /// 操作时间
        /// </summary>
        public string operTime;
        /// <summary>
        /// 用户名
        /// </summary>
        public string userName;

        public RepairPersonModal()
        {
            userName = "";
            repairPerson = "";
            operTime = "";
        }
    }

    /// <summary>
    /// 工单查询
    /// </summary>
    public class WorkSore
    {
        public string department;
        public string jobNumber;
        /// <summary>
        /// Score is held as text here, defaulting to "0", whereas WorkSoreNum keeps its scores as
        /// float.
        /// </summary>
        public string score;
        public string userName;

        public WorkSore()
        {
            userName = "";
            department = "";
            jobNumber = "";
            score = "0";
        }
    }

    /// <summary>
    /// 工单项目查询
    /// </summary>
    public class WorkSoreItem
    {
        public string workNum;
        public string site;
        public string sendMan;
        public string sendTime;
        public string repairTime;
        public string examineTime;
        public string sendScore;
        public string examineMan;
        public string realScore;
        public string bigClass;
        public string smallClass;

        public WorkSoreItem()
        {
            workNum = "";
            site = "";
            sendMan = "";
            sendTime = "";
            sendScore = "0";
            examineMan = "";
            realScore = "0";
            bigClass = "";
            smallClass = "";
            repairTime = "";
            examineTime = "";
        }
    }

    /// <summary>
    /// 工单项目工量统计
    /// </summary>
    public class WorkSoreNum
    {
        public string bigClass;
        public string smallClass;
        public float sendScore;
        public float realScore;

        public WorkSoreNum()
        {
            bigClass = "";
            smallClass = "";
            sendScore = 0;
            realScore = 0;
        }
    }

    /// <summary>
    /// 部门级别代码及名称
    /// </summary>
    public class LevelCode
    {
        public string name;
        public string code;

        public LevelCode()
        {
            name = "";
            code = "";
        }
    }
}
