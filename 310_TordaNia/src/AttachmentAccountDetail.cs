/*
 * A property bag holding one detail row with text fields, numeric quantities and a single int
 * field (设施口径). There is no constructor, so string properties start as null and numeric ones start
 * as 0 until a caller assigns them. No property is computed from another. Each numbered series
 * (体积1, 体积2 and so on) is a set of independent values, and nothing keeps them in step.
 */
namespace TordaNia
{
    /// <summary>
    /// The class has no behaviour. Every value, including totals and areas, must be filled in by
    /// whoever builds the row.
    /// </summary>
    public class AttachmentAccountDetail
    {
        public string 序号 { get; set; }
        /// <summary>
        /// 表井拆值 is stored on its own and is not derived from 长, 宽 and 深. For example, setting 长
        /// 1.2, 宽 0.8 and 深 1.0 leaves 表井拆值 at 0 unless it is assigned too.
        /// </summary>
        public string 表井拆方式 { get; set; }
        public double 表井拆长 { get; set; }
        public double 表井拆宽 { get; set; }
        public double 表井拆深 { get; set; }
        public double 表井拆值 { get; set; }

        /// <summary>
        /// This string sits in the 表井砌 group next to the four numeric values. Nothing in this class
        /// reads or fills it.
        /// </summary>
        public string 表井砌占位符 { get; set; }
        public double 表井砌长 { get; set; }
        public double 表井砌宽 { get; set; }
        public double 表井砌深 { get; set; }
        public double 表井砌值 { get; set; }
        public string 工单编号 { get; set; }
        public string 故障地址 { get; set; }
        public string 故障区域 { get; set; }
        public string 设施类别 { get; set; }
        public string 维护内容 { get; set; }

        public string 派工时间 { get; set; }
        public string 情况说明 { get; set; }
        public string 日期 { get; set; }
        public string 材料安装明细 { get; set; }
        public double 路面刨掘长 { get; set; }
        public double 路面刨掘宽 { get; set; }
        /// <summary>
        /// The area is a separate value and is not 长 × 宽. With 长 2 and 宽 1.5, 路面刨掘面积 stays 0 until
        /// a caller sets it to 3.
        /// </summary>
        public double 路面刨掘面积 { get; set; }
        /// <summary>
        /// This is an int here, while AttachmentInfo stores 设施口径 as a string. Copying between them
        /// needs parsing, and non-numeric text cannot be held here.
        /// </summary>
        public int 设施口径 { get; set; }
        public double 路面切割周长 { get; set; }
        public double 柏油体积1 { get; set; }
        public double 柏油体积2 { get; set; }
        public double 混凝土体积1 { get; set; }
        public double 混凝土体积2 { get; set; }
        public double 花砖体积1 { get; set; }
        public double 花砖体积2 { get; set; }
        public double 垫层体积1 { get; set; }
        public double 垫层体积2 { get; set; }
        public double 垫层体积3 { get; set; }
        public double 垫层体积4 { get; set; }
        public double 垫层体积5 { get; set; }
        public double 垫层体积6 { get; set; }
        public double 素土体积1 { get; set; }
        public double 素土体积2 { get; set; }
        public double 素土体积3 { get; set; }
        public double 素土体积4 { get; set; }
        public double 素土体积5 { get; set; }
        public double 素土体积6 { get; set; }
        public double 稀泥体积1 { get; set; }
        public double 稀泥体积2 { get; set; }
        public double 稀泥体积3 { get; set; }
        /// <summary>
        /// 素土体积7 to 9 are declared after the 稀泥 group but are separate properties from 素土体积1 to 6.
        /// Their order in the class does not link them.
        /// </summary>
        public double 素土体积7 { get; set; }
        public double 素土体积8 { get; set; }
        public double 素土体积9 { get; set; }
        public double 混凝土支墩体积1 { get; set; }
        public double 混凝土支墩体积2 { get; set; }
        public double 混凝土支墩体积3 { get; set; }
        public double 其他构筑物体积1 { get; set; }
        public double 其他构筑物体积2 { get; set; }
        public double 其他构筑物体积3 { get; set; }
        public double 砖砌构筑物体积1 { get; set; }
        public double 砖砌构筑物体积2 { get; set; }
        public double 砖砌构筑物体积3 { get; set; }
        public double 人孔井拆值1 { get; set; }
        public double 人孔井拆值2 { get; set; }
        public double 人孔井砌值 { get; set; }
        /// <summary>
        /// 表井拆值1 and 表井拆值2 are distinct from the 表井拆值 property declared earlier. All three can hold
        /// different numbers.
        /// </summary>
        public double 表井拆值1 { get; set; }
        public double 表井拆值2 { get; set; }
        public double 余土外运公里数 { get; set; }
        public double 余土外运体积 { get; set; }
        public double 发电机1 { get; set; }
        public double 发电机2 { get; set; }
        public double 发电机3 { get; set; }
        public double 发电机4 { get; set; }

        public double 抽水1 { get; set; }
        public double 抽水2 { get; set; }
        public double 抽水3 { get; set; }
        public double 抽水4 { get; set; }
        public double 抽水5 { get; set; }
        public string 井室类型 { get; set; }
        public double 清理井室体积 { get; set; }
        public double 松填原土体积 { get; set; }
        public double 夯填原土体积 { get; set; }
        public double 回填石硝体积 { get; set; }
        public double 回填灰土体积 { get; set; }
        public double 回填水稳体积 { get; set; }
        public double 恢复水泥路面面积 { get; set; }
        /// <summary>
        /// Each 恢复 depth is kept as text while its area is a double. Any arithmetic on depth needs
        /// parsing first, and an empty or null depth has no numeric meaning.
        /// </summary>
        public string 恢复水泥路面深 { get; set; }
        public double 恢复商混路面面积 { get; set; }
        public string 恢复商混路面深 { get; set; }
        public double 恢复柏油路面面积 { get; set; }
        public string 恢复柏油路面深 { get; set; }
        public double 恢复花砖路面面积 { get; set; }
        public string 恢复花砖路面深 { get; set; }
        public double 恢复垫层面积 { get; set; }
        public string 恢复垫层深 { get; set; }
        public double 恢复水稳面积 { get; set; }
        public string 恢复水稳深 { get; set; }
        public double 沟槽支撑面积1 { get; set; }
        public double 沟槽支撑面积2 { get; set; }
        public double 沟槽支撑面积3 { get; set; }
        public double 沟槽支撑面积4 { get; set; }
        public double 沟槽深度 { get; set; }
        public double 自吊车1 { get; set; }
        public double 自吊车2 { get; set; }
        public double 自吊车3 { get; set; }
        public double 吊车1 { get; set; }
        public double 吊车2 { get; set; }
        public double 吊车3 { get; set; }
        public double 吊车4 { get; set; }
        public double 吊车5 { get; set; }
        public double 吊车6 { get; set; }
        public double 装载机1 { get; set; }
        public double 装载机2 { get; set; }
        public double 装载机3 { get; set; }
        public double 挖掘机1 { get; set; }
        public double 挖掘机2 { get; set; }
        public double 自卸汽车1 { get; set; }
        public double 自卸汽车2 { get; set; }
        public double 自卸汽车3 { get; set; }
        public double 自卸汽车4 { get; set; }
        public double 自卸汽车5 { get; set; }
        public double 汽车 { get; set; }
        public double 漏水量 { get; set; }
        /// <summary>
        /// These person fields are plain strings that default to null, with no format enforced.
        /// </summary>
        public string 现场施工人 { get; set; }
        public string 安全负责人 { get; set; }
        public string 甲方审核人 { get; set; }
        public string 甲方负责人 { get; set; }

        public string 详情 { get; set; }

        public string 其他 { get; set; }
        /// <summary>
        /// 详情, 其他 and 备注 are free-text strings that default to null when left unset.
        /// </summary>
        public string 备注 { get; set; }
    }
}
