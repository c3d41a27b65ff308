using TelnoDex;

namespace TordaNia.Code.Model
{
    /// <summary>
    /// Adds leak-repair fields to CaseItem. The settlement condition and settlement detail models
    /// for ancillary facilities are declared in this file after it. Those two declare no
    /// constructor: their strings start null, their doubles start 0, and 设施口径 is an int that starts
    /// 0. In the detail model, derived figures such as 路面刨掘面积 are plain fields and are not computed
    /// from length and width. Where 15 or 25 ends a name, the matching summary reads 1.5 or 2.5,
    /// and a trailing 5 in 恢复柏油路面5 reads 0.5. Keep that mapping when reading or filling those
    /// columns.
    /// </summary>
    public class CaseItem_JN : CaseItem
    {
        /// <summary>
        /// 处理结果
        /// </summary>
        public string DealResult;

        /// <summary>
        /// 漏水区域
        /// </summary>
        public string LeakingArea;
        /// <summary>
        /// 漏水地址
        /// </summary>
        public string LeakingAddress;

        /// <summary>
        /// 维修类别
        /// </summary>
        public string RepairType;
        /// <summary>
        /// 构造函数
        /// </summary>
        public CaseItem_JN() {
            // The added fields start as "" rather than null. Whatever the base constructor sets is
            // left to CaseItem.
            this.DealResult = "";
            this.LeakingArea = "";
            this.LeakingAddress = "";
            this.RepairType = "";
        }
    }
    /// <summary>
    /// 附属设施结算条件(2018-01-22)
    /// </summary>
    public class FuShuAccountModal
    {
        /// <summary>
        /// Case单编号
        /// </summary>
        public string caseNo;
        /// <summary>
        /// 地址
        /// </summary>
        public string address;
        /// <summary>
        /// 设施类型
        /// </summary>
        public string equipType;
        /// <summary>
        /// 设施编号
        /// </summary>
        public string sheshiNo;
        /// <summary>
        /// 维修类别
        /// </summary>
        public string repairType;
        /// <summary>
        /// 口径
        /// </summary>
        public string kj;
        /// <summary>
        /// 派工时间
        /// </summary>
        public string pgTime;
        /// <summary>
        /// 情况说明
        /// </summary>
        public string qksm;
        /// <summary>
        /// ID
        /// </summary>
        public string id;
    }
    /// <summary>
    /// 附属设施结算详单(2018-01-22)
    /// </summary>
    public class FuShuAccountDetailModal
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string 编号;
        /// <summary>
        /// 派工时间
        /// </summary>
        public string 派工时间;
        /// <summary>
        /// 工单编号
        /// </summary>
        public string 工单编号;
        /// <summary>
        /// 设施编号
        /// </summary>
        public string 设施编号;
        /// <summary>
        /// 设施类别
        /// </summary>
        public string 设施类别;
        /// <summary>
        /// 维修类别
        /// </summary>
        public string 维修类别;
        /// <summary>
        /// 设施故障地址
        /// </summary>
        public string 设施故障地址;
        /// <summary>
        /// 所属区域
        /// </summary>
        public string 所属区域;
        /// <summary>
        /// 路面性质
        /// </summary>
        public string 路面性质;
        /// <summary>
        /// 路面刨掘长
        /// </summary>
        public double 路面刨掘长;
        /// <summary>
        /// 路面刨掘宽
        /// </summary>
        public double 路面刨掘宽;
        /// <summary>
        /// 路面刨掘面积
        /// </summary>
        public double 路面刨掘面积;
        /// <summary>
        /// 路面刨掘深
        /// </summary>
        public double 路面刨掘深;
        /// <summary>
        /// 设施口径
        /// </summary>
        public int 设施口径;
        /// <summary>
        /// 维修安装明细
        /// </summary>
        public string 维修安装明细;
        /// <summary>
        /// 维修内容
        /// </summary>
        public string 维修内容;
        /// <summary>
        /// 路面切割
        /// </summary>
        public double 路面切割;
        /// <summary>
        /// 管道体积
        /// </summary>
        public double 管道体积;
        /// <summary>
        /// 柏油人工
        /// </summary>
        public double 柏油人工;
        /// <summary>
        /// 柏油机械
        /// </summary>
        public double 柏油机械;
        /// <summary>
        /// 混凝土人工
        /// </summary>
        public double 混凝土人工;
        /// <summary>
        /// 混凝土机械
        /// </summary>
        public double 混凝土机械;
        /// <summary>
        /// 花砖人工
        /// </summary>
        public double 花砖人工;
        /// <summary>
        /// 花砖机械
        /// </summary>
        public double 花砖机械;
        /// <summary>
        /// 垫层水稳人工
        /// </summary>
        public double 垫层水稳人工;
        /// <summary>
        /// 垫层水稳机械
        /// </summary>
        public double 垫层水稳机械;
        /// <summary>
        /// 垫层灰土人工
        /// </summary>
        public double 垫层灰土人工;
        /// <summary>
        /// 垫层灰土机械
        /// </summary>
        public double 垫层灰土机械;
        /// <summary>
        /// 垫层其他人工
        /// </summary>
        public double 垫层其他人工;
        /// <summary>
        /// 垫层其他机械
        /// </summary>
        public double 垫层其他机械;
        /// <summary>
        /// 素土人工1
        /// </summary>
        public double 素土人工1;
        /// <summary>
        /// 素土机械1
        /// </summary>
        public double 素土机械1;
        /// <summary>
        /// 素土人工3
        /// </summary>
        public double 素土人工3;
        /// <summary>
        /// 素土机械3
        /// </summary>
        public double 素土机械3;
        /// <summary>
        /// 素土人工4
        /// </summary>
        public double 素土人工4;
        /// <summary>
        /// 素土机械4
        /// </summary>
        public double 素土机械4;
        /// <summary>
        /// 稀泥人工
        /// </summary>
        public double 稀泥人工;
        /// <summary>
        /// 稀泥机械
        /// </summary>
        public double 稀泥机械;
        /// <summary>
        /// 混凝土支鐓人拆
        /// </summary>
        public double 混凝土支鐓人拆;
        /// <summary>
        /// 混凝土支鐓机拆
        /// </summary>
        public double 混凝土支鐓机拆;
        /// <summary>
        /// 混凝土支鐓人机拆
        /// </summary>
        public double 混凝土支鐓人机拆;
        /// <summary>
        /// 混凝土支墩砌
        /// </summary>
        public double 混凝土支墩砌;
        /// <summary>
        /// 其他构筑物人拆
        /// </summary>
        public double 其他构筑物人拆;
        /// <summary>
        /// 其他构筑物机拆
        /// </summary>
        public double 其他构筑物机拆;
        /// <summary>
        /// 其他构筑物人机拆
        /// </summary>
        public double 其他构筑物人机拆;
        /// <summary>
        /// 其他构筑物砌
        /// </summary>
        public double 其他构筑物砌;
        /// <summary>
        /// 砖砌构筑物人拆
        /// </summary>
        public double 砖砌构筑物人拆;
        /// <summary>
        /// 砖砌构筑物机拆
        /// </summary>
        public double 砖砌构筑物机拆;
        /// <summary>
        /// 砖砌构筑物人机拆
        /// </summary>
        public double 砖砌构筑物人机拆;
        /// <summary>
        /// 砖砌构筑物砌
        /// </summary>
        public double 砖砌构筑物砌;
        /// <summary>
        /// 人孔井人拆
        /// </summary>
        public double 人孔井人拆;
        /// <summary>
        /// 人孔井机拆
        /// </summary>
        public double 人孔井机拆;
        /// <summary>
        /// 人孔井人机拆
        /// </summary>
        public double 人孔井人机拆;
        /// <summary>
        /// 人孔井砌
        /// </summary>
        public double 人孔井砌;
        /// <summary>
        /// 表井人拆
        /// </summary>
        public double 表井人拆;
        /// <summary>
        /// 表井机拆
        /// </summary>
        public double 表井机拆;
        /// <summary>
        /// 表井人机拆
        /// </summary>
        public double 表井人机拆;
        /// <summary>
        /// 表井砌
        /// </summary>
        public double 表井砌;
        /// <summary>
        /// 井室清理
        /// </summary>
        public double 井室清理;
        /// <summary>
        /// 发电机10
        /// </summary>
        public double 发电机10;
        /// <summary>
        /// 发电机30
        /// </summary>
        public double 发电机30;
        /// <summary>
        /// 发电机50
        /// </summary>
        public double 发电机50;
        /// <summary>
        /// 发电机其他
        /// </summary>
        public double 发电机其他;
        /// <summary>
        /// 抽水2
        /// </summary>
        public double 抽水2;
        /// <summary>
        /// 抽水4
        /// </summary>
        public double 抽水4;
        /// <summary>
        /// 抽水其他
        /// </summary>
        public double 抽水其他;
        /// <summary>
        /// 汽车台班
        /// </summary>
        public double 汽车台班;
        /// <summary>
        /// 松填原土
        /// </summary>
        public double 松填原土;
        /// <summary>
        /// 夯填原土
        /// </summary>
        public double 夯填原土;
        /// <summary>
        /// 回填石硝
        /// </summary>
        public double 回填石硝;
        /// <summary>
        /// 回填灰土
        /// </summary>
        public double 回填灰土;
        /// <summary>
        /// 回填水稳
        /// </summary>
        public double 回填水稳;
        /// <summary>
        /// 恢复水泥路面深1
        /// </summary>
        public double 恢复水泥路面深1;
        /// <summary>
        /// 恢复水泥路面深1.5
        /// </summary>
        public double 恢复水泥路面深15;
        /// <summary>
        /// 恢复水泥路面深2
        /// </summary>
        public double 恢复水泥路面深2;
        /// <summary>
        /// 恢复水泥路面深2.5
        /// </summary>
        public double 恢复水泥路面深25;
        /// <summary>
        /// 恢复水泥路面深3
        /// </summary>
        public double 恢复水泥路面深3;
        /// <summary>
        /// 恢复水泥路面深4
        /// </summary>
        public double 恢复水泥路面深4;
        /// <summary>
        /// 恢复水泥路面深其他
        /// </summary>
        public double 恢复水泥路面深其他;
        /// <summary>
        /// 恢复商混路面1
        /// </summary>
        public double 恢复商混路面1;
        /// <summary>
        /// 恢复商混路面1.5
        /// </summary>
        public double 恢复商混路面15;
        /// <summary>
        /// 恢复商混路面2
        /// </summary>
        public double 恢复商混路面2;
        /// <summary>
        /// 恢复商混路面2.5
        /// </summary>
        public double 恢复商混路面25;
        /// <summary>
        /// 恢复商混路面3
        /// </summary>
        public double 恢复商混路面3;
        /// <summary>
        /// 恢复商混路面4
        /// </summary>
        public double 恢复商混路面4;
        /// <summary>
        /// 恢复商混路面其他
        /// </summary>
        public double 恢复商混路面其他;
        /// <summary>
        /// 恢复花砖路面5
        /// </summary>
        public double 恢复花砖路面5;
        /// <summary>
        /// 恢复花砖路面1
        /// </summary>
        public double 恢复花砖路面1;
        /// <summary>
        /// 恢复花砖路面1.5
        /// </summary>
        public double 恢复花砖路面15;
        /// <summary>
        /// 恢复花砖路面2
        /// </summary>
        public double 恢复花砖路面2;
        /// <summary>
        /// 恢复花砖路面2.5
        /// </summary>
        public double 恢复花砖路面25;
        /// <summary>
        /// 恢复花砖路面其他
        /// </summary>
        public double 恢复花砖路面其他;
        /// <summary>
        /// 恢复柏油路面
        /// </summary>
        public double 恢复柏油路面;
        /// <summary>
        /// 恢复柏油路面0.5
        /// </summary>
        public double 恢复柏油路面5;
        /// <summary>
        /// 恢复柏油路面1
        /// </summary>
        public double 恢复柏油路面1;
        /// <summary>
        /// 恢复柏油路面1.5
        /// </summary>
        public double 恢复柏油路面15;
        /// <summary>
        /// 恢复柏油路面2
        /// </summary>
        public double 恢复柏油路面2;
        /// <summary>
        /// 恢复柏油路面2.5
        /// </summary>
        public double 恢复柏油路面25;
        /// <summary>
        ///恢复柏油路面其他 
        /// </summary>
        public double 恢复柏油路面其他;
        /// <summary>
        /// 沟槽支撑原木面积
        /// </summary>
        public double 沟槽支撑原木面积;
        /// <summary>
        /// 沟槽支撑竹排面积
        /// </summary>
        public double 沟槽支撑竹排面积;
        /// <summary>
        /// 沟槽支撑钢板桩面积
        /// </summary>
        public double 沟槽支撑钢板桩面积;
        /// <summary>
        /// 沟槽支撑其他面积
        /// </summary>
        public double 沟槽支撑其他面积;
        /// <summary>
        /// 漏水总量
        /// </summary>
        public double 漏水总量;
        /// <summary>
        /// 余土外运体积
        /// </summary>
        public double 余土外运体积;
        /// <summary>
        /// 余土外运距离
        /// </summary>
        public double 余土外运距离;
        /// <summary>
        /// 情况说明
        /// </summary>
        public string 情况说明;
        /// <summary>
        /// 甲方审核人
        /// </summary>
        public string 甲方审核人;
    }
}
