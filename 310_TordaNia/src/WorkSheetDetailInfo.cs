namespace TordaNia
{
    /// <summary>
    /// Full repair worksheet. Every measurement is held as text: lengths, widths, depths, volumes,
    /// generator and pump run times, counts, consumption, and leak quantities. This includes each
    /// volume next to its own length, width and depth. No property derives one value from another,
    /// so a volume does not follow when its dimensions change. Any product or total must be worked
    /// out and written by the caller. The properties are auto-implemented with no constructor, so
    /// every string starts null and the int ID starts 0. Code that reads these fields must handle
    /// null as well as empty text before parsing. Groups follow a repeated naming pattern: a 方式
    /// field, then 长, 宽, 深 and 体积. Demolition and rebuild pairs (拆 and 砌) are separate properties,
    /// and each of those must be set on its own.
    /// </summary>
    public class WorkSheetDetailInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 工单编号
        /// </summary>
        public string 工单编号 { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string 单位 { get; set; }
        /// <summary>
        /// 填单时间
        /// </summary>
        public string 填单时间 { get; set; }
        /// <summary>
        /// 漏水地址
        /// </summary>
        public string 漏水地址 { get; set; }
        /// <summary>
        /// 漏水区域
        /// </summary>
        public string 漏水区域 { get; set; }
        /// <summary>
        /// 配属队伍
        /// </summary>
        public string 配属队伍 { get; set; }
        /// <summary>
        /// 报漏形式
        /// </summary>
        public string 报漏形式 { get; set; }
        /// <summary>
        /// 维修类别
        /// </summary>
        public string 维修类别 { get; set; }
        /// <summary>
        /// 给水号
        /// </summary>
        public string 给水号 { get; set; }
        /// <summary>
        /// 管材
        /// </summary>
        public string 管材 { get; set; }
        /// <summary>
        /// 管道口径
        /// </summary>
        public string 管道口径 { get; set; }

        /// <summary>
        /// 路面性质
        /// </summary>
        public string 路面性质 { get; set; }

        /// <summary>
        /// 覆土深度
        /// </summary>
        public string 覆土深度 { get; set; }

        /// <summary>
        /// 漏水原因
        /// </summary>
        public string 漏水原因 { get; set; }
        /// <summary>
        /// 派工时间
        /// </summary>
        public string 派工时间 { get; set; }
        /// <summary>
        /// 材料安装明细
        /// </summary>
        public string 材料安装明细 { get; set; }
        /// <summary>
        /// 路面刨掘长
        /// </summary>
        public string 路面刨掘长 { get; set; }
        /// <summary>
        /// 路面刨掘宽
        /// </summary>
        public string 路面刨掘宽 { get; set; }
        /// <summary>
        /// 路面刨掘深
        /// </summary>
        public string 路面刨掘深 { get; set; }
        /// <summary>
        /// 路面刨掘体积
        /// </summary>
        public string 路面刨掘体积 { get; set; }
        /// <summary>
        /// 路面切割长
        /// </summary>
        public string 路面切割长 { get; set; }
        /// <summary>
        /// 路面切割宽
        /// </summary>
        public string 路面切割宽 { get; set; }
        /// <summary>
        /// 路面切割周长
        /// </summary>
        public string 路面切割周长 { get; set; }
        /// <summary>
        /// 柏油方式
        /// </summary>
        public string 柏油方式 { get; set; }
        /// <summary>
        /// 柏油长
        /// </summary>
        public string 柏油长 { get; set; }
        /// <summary>
        /// 柏油宽
        /// </summary>
        public string 柏油宽 { get; set; }
        /// <summary>
        /// 柏油深
        /// </summary>
        public string 柏油深 { get; set; }
        /// <summary>
        /// 柏油体积
        /// </summary>
        public string 柏油体积 { get; set; }
        /// <summary>
        /// 混凝土方式
        /// </summary>
        public string 混凝土方式 { get; set; }
        /// <summary>
        /// 混凝土长
        /// </summary>
        public string 混凝土长 { get; set; }
        /// <summary>
        /// 混凝土宽
        /// </summary>
        public string 混凝土宽 { get; set; }
        /// <summary>
        /// 混凝土深
        /// </summary>
        public string 混凝土深 { get; set; }
        /// <summary>
        /// 混凝土体积
        /// </summary>
        public string 混凝土体积 { get; set; }
        /// <summary>
        /// 花砖方式
        /// </summary>
        public string 花砖方式 { get; set; }
        /// <summary>
        /// 花砖长
        /// </summary>
        public string 花砖长 { get; set; }
        /// <summary>
        /// 花砖宽
        /// </summary>
        public string 花砖宽 { get; set; }
        /// <summary>
        /// 花砖深
        /// </summary>
        public string 花砖深 { get; set; }
        /// <summary>
        /// 花砖体积
        /// </summary>
        public string 花砖体积 { get; set; }

        /// <summary>
        /// 垫层类型
        /// </summary>
        public string 垫层类型 { get; set; }
        /// <summary>
        /// 垫层方式
        /// </summary>
        public string 垫层方式 { get; set; }
        /// <summary>
        /// 垫层长
        /// </summary>
        public string 垫层长 { get; set; }
        /// <summary>
        /// 垫层宽
        /// </summary>
        public string 垫层宽 { get; set; }
        /// <summary>
        /// 垫层深
        /// </summary>
        public string 垫层深 { get; set; }
        /// <summary>
        /// 垫层体积
        /// </summary>
        public string 垫层体积 { get; set; }

        /// <summary>
        /// 素土类型
        /// </summary>
        public string 素土类型 { get; set; }
        /// <summary>
        /// 素土方式
        /// </summary>
        public string 素土方式 { get; set; }
        /// <summary>
        /// 素土长
        /// </summary>
        public string 素土长 { get; set; }
        /// <summary>
        /// 素土宽
        /// </summary>
        public string 素土宽 { get; set; }
        /// <summary>
        /// 素土深
        /// </summary>
        public string 素土深 { get; set; }
        /// <summary>
        /// 素土体积
        /// </summary>
        public string 素土体积 { get; set; }
        /// <summary>
        /// 稀泥方式
        /// </summary>
        public string 稀泥方式 { get; set; }
        /// <summary>
        /// 稀泥长
        /// </summary>
        public string 稀泥长 { get; set; }
        /// <summary>
        /// 稀泥宽
        /// </summary>
        public string 稀泥宽 { get; set; }
        /// <summary>
        /// 稀泥深
        /// </summary>
        public string 稀泥深 { get; set; }
        /// <summary>
        /// 稀泥体积
        /// </summary>
        public string 稀泥体积 { get; set; }
        /// <summary>
        /// 混凝土支墩拆方式
        /// </summary>
        public string 混凝土支墩拆方式 { get; set; }
        /// <summary>
        /// 混凝土支墩拆长
        /// </summary>
        public string 混凝土支墩拆长 { get; set; }
        /// <summary>
        /// 混凝土支墩拆宽
        /// </summary>
        public string 混凝土支墩拆宽 { get; set; }
        /// <summary>
        /// 混凝土支墩拆深
        /// </summary>
        public string 混凝土支墩拆深 { get; set; }
        /// <summary>
        /// 混凝土支墩拆体积
        /// </summary>
        public string 混凝土支墩拆体积 { get; set; }
        /// <summary>
        /// 混凝土支墩砌长
        /// </summary>
        public string 混凝土支墩砌长 { get; set; }
        /// <summary>
        /// 混凝土支墩砌宽
        /// </summary>
        public string 混凝土支墩砌宽 { get; set; }
        /// <summary>
        /// 混凝土支墩砌深
        /// </summary>
        public string 混凝土支墩砌深 { get; set; }
        /// <summary>
        /// 混凝土支墩砌体积
        /// </summary>
        public string 混凝土支墩砌体积 { get; set; }
        /// <summary>
        /// 其它构筑物拆方式
        /// </summary>
        public string 其它构筑物拆方式 { get; set; }
        /// <summary>
        /// 其它构筑物拆长
        /// </summary>
        public string 其它构筑物拆长 { get; set; }
        /// <summary>
        /// 其它构筑物拆宽
        /// </summary>
        public string 其它构筑物拆宽 { get; set; }
        /// <summary>
        /// 其它构筑物拆深
        /// </summary>
        public string 其它构筑物拆深 { get; set; }
        /// <summary>
        /// 其它构筑物拆体积
        /// </summary>
        public string 其它构筑物拆体积 { get; set; }
        /// <summary>
        /// 其它构筑物砌长
        /// </summary>
        public string 其它构筑物砌长 { get; set; }
        /// <summary>
        /// 其它构筑物砌宽
        /// </summary>
        public string 其它构筑物砌宽 { get; set; }
        /// <summary>
        /// 其它构筑物砌深
        /// </summary>
        public string 其它构筑物砌深 { get; set; }
        /// <summary>
        /// 其它构筑物砌体积
        /// </summary>
        public string 其它构筑物砌体积 { get; set; }
        /// <summary>
        /// 砖砌构筑物拆方式
        /// </summary>
        public string 砖砌构筑物拆方式 { get; set; }
        /// <summary>
        /// 砖砌构筑物拆长
        /// </summary>
        public string 砖砌构筑物拆长 { get; set; }
        /// <summary>
        /// 砖砌构筑物拆宽
        /// </summary>
        public string 砖砌构筑物拆宽 { get; set; }
        /// <summary>
        /// 砖砌构筑物拆深
        /// </summary>
        public string 砖砌构筑物拆深 { get; set; }
        /// <summary>
        /// 砖砌构筑物拆体积
        /// </summary>
        public string 砖砌构筑物拆体积 { get; set; }
        /// <summary>
        /// 砖砌构筑物砌长
        /// </summary>
        public string 砖砌构筑物砌长 { get; set; }
        /// <summary>
        /// 砖砌构筑物砌宽
        /// </summary>
        public string 砖砌构筑物砌宽 { get; set; }
        /// <summary>
        /// 砖砌构筑物砌深
        /// </summary>
        public string 砖砌构筑物砌深 { get; set; }
        /// <summary>
        /// 砖砌构筑物砌体积
        /// </summary>
        public string 砖砌构筑物砌体积 { get; set; }
        /// <summary>
        /// 人孔井拆方式
        /// </summary>
        public string 人孔井拆方式 { get; set; }
        /// <summary>
        /// 人孔井拆值
        /// </summary>
        public string 人孔井拆值 { get; set; }
        /// <summary>
        /// 人孔井砌值
        /// </summary>
        public string 人孔井砌值 { get; set; }
        /// <summary>
        /// 表井拆方式
        /// </summary>
        public string 表井拆方式 { get; set; }
        /// <summary>
        /// 表井拆值
        /// </summary>
        public string 表井拆值 { get; set; }
        /// <summary>
        /// 表井砌值
        /// </summary>
        public string 表井砌值 { get; set; }
        /// <summary>
        /// 管道体积值
        /// </summary>
        public string 管道体积值 { get; set; }
        /// <summary>
        /// 发电机30KW运行时间
        /// </summary>
        public string 发电机30KW运行时间 { get; set; }
        /// <summary>
        /// 发电机10KW运行时间
        /// </summary>
        public string 发电机10KW运行时间 { get; set; }
        /// <summary>
        /// 发电机50KW运行时间
        /// </summary>
        public string 发电机50KW运行时间 { get; set; }
        /// <summary>
        /// 发电机其它运行时间
        /// </summary>
        public string 发电机其它运行时间 { get; set; }
        /// <summary>
        /// 抽水汽油机运行时间
        /// </summary>
        public string 抽水汽油机运行时间 { get; set; }
        /// <summary>
        /// 抽水二寸泵运行时间
        /// </summary>
        public string 抽水二寸泵运行时间 { get; set; }
        /// <summary>
        /// 抽水三寸泵运行时间
        /// </summary>
        public string 抽水三寸泵运行时间 { get; set; }
        /// <summary>
        /// 抽水四寸泵运行时间
        /// </summary>
        public string 抽水四寸泵运行时间 { get; set; }
        /// <summary>
        /// 抽水其它运行时间
        /// </summary>
        public string 抽水其它运行时间 { get; set; }
        /// <summary>
        /// 松填原土体积
        /// </summary>
        public string 松填原土体积 { get; set; }
        /// <summary>
        /// 夯填原土体积
        /// </summary>
        public string 夯填原土体积 { get; set; }
        /// <summary>
        /// 回填水稳体积
        /// </summary>
        public string 回填水稳体积 { get; set; }
        /// <summary>
        /// 恢复水泥路面深
        /// </summary>
        public string 恢复水泥路面深 { get; set; }
        /// <summary>
        /// 恢复水泥路面值
        /// </summary>
        public string 恢复水泥路面值 { get; set; }
        /// <summary>
        /// 恢复商混路面深
        /// </summary>
        public string 恢复商混路面深 { get; set; }
        /// <summary>
        /// 恢复商混路面值
        /// </summary>
        public string 恢复商混路面值 { get; set; }
        /// <summary>
        /// 恢复花砖路面深
        /// </summary>
        public string 恢复花砖路面深 { get; set; }
        /// <summary>
        /// 恢复花砖路面值
        /// </summary>
        public string 恢复花砖路面值 { get; set; }
        /// <summary>
        /// 余土外运距离
        /// </summary>
        public string 余土外运距离 { get; set; }
        /// <summary>
        /// 沟槽支撑类型
        /// </summary>
        public string 沟槽支撑类型 { get; set; }
        /// <summary>
        /// 沟槽支撑长
        /// </summary>
        public string 沟槽支撑长 { get; set; }
        /// <summary>
        /// 其他
        /// </summary>
        public string 其他 { get; set; }
        /// <summary>
        /// 漏水量C
        /// </summary>
        public string 漏水量C { get; set; }
        /// <summary>
        /// 漏水量P
        /// </summary>
        public string 漏水量P { get; set; }
        /// <summary>
        /// 漏水量
        /// </summary>
        public string 漏水量 { get; set; }
        /// <summary>
        /// 反馈时间
        /// </summary>
        public string 反馈时间 { get; set; }
        /// <summary>
        /// 现场施工
        /// </summary>
        public string 现场施工 { get; set; }
        /// <summary>
        /// 反馈人员
        /// </summary>
        public string 反馈人员 { get; set; }
        /// <summary>
        /// 安全负责人
        /// </summary>
        public string 安全负责人 { get; set; }
        /// <summary>
        /// 甲方负责人
        /// </summary>
        public string 甲方负责人 { get; set; }

        /// <summary>
        /// 甲方审核人
        /// </summary>
        public string 甲方审核人 { get; set; }
        /// <summary>
        /// 情况说明
        /// </summary>
        public string 情况说明 { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string 备注 { get; set; }

        /// <summary>
        /// 定点编号
        /// </summary>
        public string 定点编号 { get; set; }
        /// <summary>
        /// 回填石硝体积
        /// </summary>
        public string 回填石硝体积 { get; set; }
        /// <summary>
        /// 回填石硝长
        /// </summary>
        public string 回填石硝长 { get; set; }
        /// <summary>
        /// 回填石硝宽
        /// </summary>
        public string 回填石硝宽 { get; set; }
        /// <summary>
        /// 回填石硝深
        /// </summary>
        public string 回填石硝深 { get; set; }
        /// <summary>
        /// 回填灰土体积
        /// </summary>
        public string 回填灰土体积 { get; set; }
        /// <summary>
        /// 回填灰土长
        /// </summary>
        public string 回填灰土长 { get; set; }
        /// <summary>
        /// 回填灰土宽
        /// </summary>
        public string 回填灰土宽 { get; set; }
        /// <summary>
        /// 回填灰土深
        /// </summary>
        public string 回填灰土深 { get; set; }
        /// <summary>
        /// 人孔井拆内径
        /// </summary>
        public string 人孔井拆内径 { get; set; }
        /// <summary>
        /// 人孔井拆深
        /// </summary>
        public string 人孔井拆深 { get; set; }
        /// <summary>
        /// 人孔井砌内径
        /// </summary>
        public string 人孔井砌内径 { get; set; }
        /// <summary>
        /// 人孔井砌深
        /// </summary>
        public string 人孔井砌深 { get; set; }
        /// <summary>
        /// 表井砌长
        /// </summary>
        public string 表井砌长 { get; set; }
        /// <summary>
        /// 表井砌宽
        /// </summary>
        public string 表井砌宽 { get; set; }
        /// <summary>
        /// 表井砌深
        /// </summary>
        public string 表井砌深 { get; set; }
        /// <summary>
        /// 表井拆长
        /// </summary>
        public string 表井拆长 { get; set; }
        /// <summary>
        /// 表井拆宽
        /// </summary>
        public string 表井拆宽 { get; set; }
        /// <summary>
        /// 表井拆深
        /// </summary>
        public string 表井拆深 { get; set; }
        /// <summary>
        /// 管道体积口径
        /// </summary>
        public string 管道体积口径 { get; set; }
        /// <summary>
        /// 管道体积长度
        /// </summary>
        public string 管道体积长度 { get; set; }
        /// <summary>
        /// 发电机10KW数量
        /// </summary>
        public string 发电机10KW数量 { get; set; }
        /// <summary>
        /// 发电机10KW消耗
        /// </summary>
        public string 发电机10KW消耗 { get; set; }
        /// <summary>
        /// 发电机30KW数量
        /// </summary>
        public string 发电机30KW数量 { get; set; }
        /// <summary>
        /// 发电机30KW消耗
        /// </summary>
        public string 发电机30KW消耗 { get; set; }
        /// <summary>
        /// 发电机50KW数量
        /// </summary>
        public string 发电机50KW数量 { get; set; }
        /// <summary>
        /// 发电机50KW消耗
        /// </summary>
        public string 发电机50KW消耗 { get; set; }
        /// <summary>
        /// 发电机其它数量
        /// </summary>
        public string 发电机其它数量 { get; set; }
        /// <summary>
        /// 发电机其它消耗
        /// </summary>
        public string 发电机其它消耗 { get; set; }
        /// <summary>
        /// 抽水汽油机数量
        /// </summary>
        public string 抽水汽油机数量 { get; set; }
        /// <summary>
        /// 抽水汽油机消耗
        /// </summary>
        public string 抽水汽油机消耗 { get; set; }
        /// <summary>
        /// 抽水二寸泵数量
        /// </summary>
        public string 抽水二寸泵数量 { get; set; }
        /// <summary>
        /// 抽水二寸泵消耗
        /// </summary>
        public string 抽水二寸泵消耗 { get; set; }
        /// <summary>
        /// 抽水三寸泵数量
        /// </summary>
        public string 抽水三寸泵数量 { get; set; }
        /// <summary>
        /// 抽水三寸泵消耗
        /// </summary>
        public string 抽水三寸泵消耗 { get; set; }
        /// <summary>
        /// 抽水四寸泵数量
        /// </summary>
        public string 抽水四寸泵数量 { get; set; }
        /// <summary>
        /// 抽水四寸泵消耗
        /// </summary>
        public string 抽水四寸泵消耗 { get; set; }
        /// <summary>
        /// 抽水其它数量
        /// </summary>
        public string 抽水其它数量 { get; set; }
        /// <summary>
        /// 抽水其它消耗
        /// </summary>
        public string 抽水其它消耗 { get; set; }
        /// <summary>
        /// 松填原土长
        /// </summary>
        public string 松填原土长 { get; set; }
        /// <summary>
        /// 松填原土宽
        /// </summary>
        public string 松填原土宽 { get; set; }
        /// <summary>
        /// 松填原土深
        /// </summary>
        public string 松填原土深 { get; set; }
        /// <summary>
        /// 夯填原土长
        /// </summary>
        public string 夯填原土长 { get; set; }
        /// <summary>
        /// 夯填原土宽
        /// </summary>
        public string 夯填原土宽 { get; set; }
        /// <summary>
        /// 夯填原土深
        /// </summary>
        public string 夯填原土深 { get; set; }
        /// <summary>
        /// 回填水稳长
        /// </summary>
        public string 回填水稳长 { get; set; }
        /// <summary>
        /// 回填水稳宽
        /// </summary>
        public string 回填水稳宽 { get; set; }
        /// <summary>
        /// 回填水稳深
        /// </summary>
        public string 回填水稳深 { get; set; }
        /// <summary>
        /// 恢复水泥路面长
        /// </summary>
        public string 恢复水泥路面长 { get; set; }
        /// <summary>
        /// 恢复水泥路面宽
        /// </summary>
        public string 恢复水泥路面宽 { get; set; }
        /// <summary>
        /// 恢复商混路面长
        /// </summary>
        public string 恢复商混路面长 { get; set; }
        /// <summary>
        /// 恢复商混路面宽
        /// </summary>
        public string 恢复商混路面宽 { get; set; }
        /// <summary>
        /// 恢复花砖路面长
        /// </summary>
        public string 恢复花砖路面长 { get; set; }
        /// <summary>
        /// 恢复花砖路面宽
        /// </summary>
        public string 恢复花砖路面宽 { get; set; }
    }
}
