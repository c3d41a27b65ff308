/*
 * Three plain data holders with public fields and parameterless constructors, and no methods or
 * shared state, so there is no required call order. Each constructor sets every string field to an
 * empty string and every int field to zero. As a result, a newly built object never holds a null
 * field. historyData keeps 48 text fields, jiaYa pairs one text field with three integer counts,
 * and ziLiaoWeiHu keeps ten text fields.
 */
namespace CityServer.ZenreNo.Model
{
    /// <summary>
    /// 二供历史数据
    /// </summary>
    public class historyData
    {
        /// <summary>
        /// Every field of this class is a string, so any value, whatever it represents, is stored
        /// as text and must be parsed by whoever needs a number or date.
        /// </summary>
        public string ID;
        public string 编号;
        public string 项目名称;
        public string 分区编码;
        public string 地址;
        public string 项目性质;
        public string 市政接入管道口径;
        public string 水表口径;
        public string 水表档案编号;
        public string 供水高度;
        public string 用户数量;
        public string 调查日期;
        public string 二供审批批文;
        public string 备注;
        public string 泵房位置;
        public string 加压方式;
        public string 设备厂家;
        public string 设备水箱材质;
        public string 设备投入运行时间;
        public string 进口;
        public string 出口;
        public string 分区;
        public string 供水层数;
        public string 供水水压;
        public string 数量;
        public string 功率;
        public string 流量;
        public string 扬程;
        public string 水泵运行参数;
        public string 二次加压电费;
        /// <summary>
        /// This field is separate from 二次加压电费 on the line above; the two start empty and are never
        /// linked by this code.
        /// </summary>
        public string 二次加压电费1;
        public string 市政直供水压;
        public string 定期监测周期;
        public string 不监测;
        public string 设备运行状态;
        public string 设备清洗消毒周期;
        public string 水箱是否专用;
        public string 自管;
        public string 代管;
        public string 锁;
        public string 未锁;
        public string 应持;
        public string 实持;
        public string 用户用水压力效果;
        public string 设备维护部门;
        public string 存在问题;
        public string 录入时间;
        public string 坐标位置;
        /// <summary>
        /// The constructor assigns all 48 fields, so reading a field before it is written yields an
        /// empty string instead of a null reference. A field added above must also be set here to
        /// keep that rule.
        /// </summary>
        public historyData()
        {
            this.ID = "";
            this.编号 = "";
            this.项目名称 = "";
            this.分区编码 = "";
            this.地址 = "";
            this.项目性质 = "";
            this.市政接入管道口径 = "";
            this.水表口径 = "";
            this.水表档案编号 = "";
            this.供水高度 = "";
            this.用户数量 = "";
            this.调查日期 = "";
            this.二供审批批文 = "";
            this.备注 = "";
            this.泵房位置 = "";
            this.加压方式 = "";
            this.设备厂家 = "";
            this.设备水箱材质 = "";
            this.设备投入运行时间 = "";
            this.进口 = "";
            this.出口 = "";
            this.分区 = "";
            this.供水层数 = "";
            this.供水水压 = "";
            this.数量 = "";
            this.功率 = "";
            this.流量 = "";
            this.扬程 = "";
            this.水泵运行参数 = "";
            this.二次加压电费 = "";
            this.二次加压电费1 = "";
            this.市政直供水压 = "";
            this.定期监测周期 = "";
            this.不监测 = "";
            this.设备运行状态 = "";
            this.设备清洗消毒周期 = "";
            this.水箱是否专用 = "";
            this.自管 = "";
            this.代管 = "";
            this.锁 = "";
            this.未锁 = "";
            this.应持 = "";
            this.实持 = "";
            this.用户用水压力效果 = "";
            this.设备维护部门 = "";
            this.存在问题 = "";
            this.录入时间 = "";
            this.坐标位置 = "";
        }
    }

    public class jiaYa
    {
        /// <summary>
        /// Only this field is text; the other three hold integer counts.
        /// </summary>
        public string 时间;
        public int 水箱变频;
        public int 箱式无负压;
        public int 罐式无负压;
        /// <summary>
        /// The int fields would already default to 0, so the zero assignments only restate the
        /// default. The string assignment is what keeps 时间 from starting as null.
        /// </summary>
        public jiaYa()
        {
            this.时间 = "";
            this.水箱变频 = 0;
            this.箱式无负压 = 0;
            this.罐式无负压 = 0;
        }
    }

    /// <summary>
    /// 资料维护
    /// </summary>
    public class ziLiaoWeiHu
    {
        public string 受理编号;
        public string 工程编号;
        public string 业务性质;
        public string 工程名称;
        public string 工程地址;
        public string 当前环节;
        public string 申报人姓名;
        public string 报装时间;
        public string 是否结束;
        public string 事件编号;

        /// <summary>
        /// All ten fields start as empty strings, so any value never supplied stays empty rather
        /// than null.
        /// </summary>
        public ziLiaoWeiHu() 
        {
            this.受理编号 = "";
            this.工程编号 = "";
            this.业务性质 = "";
            this.工程名称 = "";
            this.工程地址 = "";
            this.当前环节 = "";
            this.申报人姓名 = "";
            this.报装时间 = "";
            this.是否结束 = "";
            this.事件编号 = "";
        }
    }
}
