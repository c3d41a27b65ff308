namespace TordaNia
{
    /// <summary>
    /// Cost accounting row for a repair. Numbered fields are declared out of numeric order, so do
    /// not rely on declaration order to list them.
    /// </summary>
    public class MaintenanceAccountDetailInfo
    {
        /// <summary>
        /// 相伴工单编号
        /// </summary>
        public string 序号 { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string 日期 { get; set; }

        /// <summary>
        /// 热线工单号 
        /// </summary>
        public string 热线工单号 { get; set; }

        /// <summary>
        /// 漏水地址
        /// </summary>
        public string 漏水地址 { get; set; }

        /// <summary>
        /// 派工时间
        /// </summary>
        public string 派工时间 { get; set; }

        /// <summary>
        /// 路面性质
        /// </summary>
        public string 路面性质 { get; set; }

        /// <summary>
        /// 路面刨掘长
        /// </summary>
        public double 路面刨掘长 { get; set; }

        /// <summary>
        /// 路面刨掘宽
        /// </summary>
        public double 路面刨掘宽 { get; set; }

        /// <summary>
        /// 路面刨掘面积
        /// </summary>
        public double 路面刨掘面积 { get; set; }

        /// <summary>
        /// 路面刨掘深
        /// </summary>
        public double 路面刨掘深 { get; set; }

        /// <summary>
        /// 覆土深度
        /// </summary>
        public double 覆土深度 { get; set; }

        /// <summary>
        /// 漏水原因
        /// </summary>
        public string 漏水原因 { get; set; }

        /// <summary>
        /// 处理结果
        /// </summary>
        public string 处理结果 { get; set; }

        /// <summary>
        /// 维修类别
        /// </summary>
        public string 维修类别 { get; set; }

        /// <summary>
        /// 情况说明
        /// </summary>
        public string 情况说明 { get; set; }

        /// <summary>
        /// 管材
        /// </summary>
        public string 管材 { get; set; }

        /// <summary>
        /// 管道口径 
        /// </summary>
        public int 管道口径 { get; set; }

        /// <summary>
        /// 报漏形式
        /// </summary>
        public string 报漏形式 { get; set; }

        /// <summary>
        /// 维修材料（输出Excel表时显示的）
        /// </summary>
        public string 维修材料 { get; set; }

        /// <summary>
        /// 路面切割侧长
        /// </summary>
        public double 路面切割周长 { get; set; }

        /// <summary>
        /// 柏油体积1
        /// </summary>
        public double 柏油体积1 { get; set; }

        /// <summary>
        /// 柏油体积2
        /// </summary>
        public double 柏油体积2 { get; set; }

        /// <summary>
        /// 柏油体积3
        /// </summary>
        public double 柏油体积3 { get; set; }

        /// <summary>
        /// 混凝土体积1
        /// </summary>
        public double 混凝土体积1 { get; set; }

        /// <summary>
        /// 混凝土体积2
        /// </summary>
        public double 混凝土体积2 { get; set; }

        /// <summary>
        /// 混凝土体积3
        /// </summary>
        public double 混凝土体积3 { get; set; }

        /// <summary>
        /// 花砖体积1
        /// </summary>
        public double 花砖体积1 { get; set; }

        /// <summary>
        /// 花砖体积2
        /// </summary>
        public double 花砖体积2 { get; set; }

        /// <summary>
        /// 垫层体积1
        /// </summary>
        public double 垫层体积1 { get; set; }

        /// <summary>
        /// 垫层体积2
        /// </summary>
        public double 垫层体积2 { get; set; }

        /// <summary>
        /// 垫层体积7
        /// </summary>
        public double 垫层体积7 { get; set; }

        /// <summary>
        /// 垫层体积3
        /// </summary>
        public double 垫层体积3 { get; set; }

        /// <summary>
        /// 垫层体积4
        /// </summary>
        public double 垫层体积4 { get; set; }

        /// <summary>
        /// 垫层体积8
        /// </summary>
        public double 垫层体积8 { get; set; }

        /// <summary>
        /// 垫层体积5
        /// </summary>
        public double 垫层体积5 { get; set; }

        /// <summary>
        /// 垫层体积6
        /// </summary>
        public double 垫层体积6 { get; set; }

        /// <summary>
        /// 垫层体积9
        /// </summary>
        public double 垫层体积9 { get; set; }

        /// <summary>
        /// 素土体积1
        /// </summary>
        public double 素土体积1 { get; set; }

        /// <summary>
        /// 素土体积2
        /// </summary>
        public double 素土体积2 { get; set; }

        /// <summary>
        /// 素土体积3
        /// </summary>
        public double 素土体积3 { get; set; }

        /// <summary>
        /// 素土体积4
        /// </summary>
        public double 素土体积4 { get; set; }

        /// <summary>
        /// 素土体积7
        /// </summary>
        public double 素土体积7 { get; set; }

        /// <summary>
        /// 素土体积5
        /// </summary>
        public double 素土体积5 { get; set; }

        /// <summary>
        /// 素土体积6
        /// </summary>
        public double 素土体积6 { get; set; }

        /// <summary>
        /// 稀泥体积1
        /// </summary>
        public double 稀泥体积1 { get; set; }

        /// <summary>
        /// 稀泥体积2
        /// </summary>
        public double 稀泥体积2 { get; set; }

        /// <summary>
        /// 稀泥体积3
        /// </summary>
        public double 稀泥体积3 { get; set; }

        /// <summary>
        /// 管道体积(为了配合输入表格时的信息一致性，添加字段）
        /// </summary>
        public double 管道体积 { get; set; }

        /// <summary>
        /// 混凝土支墩体积1
        /// </summary>
        public double 混凝土支墩体积1 { get; set; }

        /// <summary>
        /// 混凝土支墩体积2
        /// </summary>
        public double 混凝土支墩体积2 { get; set; }

        /// <summary>
        /// 混凝土支墩体积4
        /// </summary>
        public double 混凝土支墩体积4 { get; set; }

        /// <summary>
        /// 混凝土支墩体积3
        /// </summary>
        public double 混凝土支墩体积3 { get; set; }

        /// <summary>
        /// 其他构筑物体积1
        /// </summary>
        public double 其他构筑物体积1 { get; set; }

        /// <summary>
        /// 其他构筑物体积2
        /// </summary>
        public double 其他构筑物体积2 { get; set; }

        /// <summary>
        /// 其他构筑物体积4
        /// </summary>
        public double 其他构筑物体积4 { get; set; }

        /// <summary>
        /// 其他构筑物体积3
        /// </summary>
        public double 其他构筑物体积3 { get; set; }

        /// <summary>
        /// 砖砌构筑物体积1
        /// </summary>
        public double 砖砌构筑物体积1 { get; set; }

        /// <summary>
        /// 砖砌构筑物体积2
        /// </summary>
        public double 砖砌构筑物体积2 { get; set; }

        /// <summary>
        /// 砖砌构筑物体积4
        /// </summary>
        public double 砖砌构筑物体积4 { get; set; }

        /// <summary>
        /// 砖砌构筑物体积3
        /// </summary>
        public double 砖砌构筑物体积3 { get; set; }

        /// <summary>
        /// 人孔井拆值1
        /// </summary>
        public double 人孔井拆值1 { get; set; }

        /// <summary>
        /// 人孔井拆值2
        /// </summary>
        public double 人孔井拆值2 { get; set; }

        /// <summary>
        /// 人孔井拆值3
        /// </summary>
        public double 人孔井拆值3 { get; set; }

        /// <summary>
        /// 人孔井砌值
        /// </summary>
        public double 人孔井砌值 { get; set; }

        /// <summary>
        /// 表井拆值1
        /// </summary>
        public double 表井拆值1 { get; set; }

        /// <summary>
        /// 表井拆值2
        /// </summary>
        public double 表井拆值2 { get; set; }

        /// <summary>
        /// 表井拆值3
        /// </summary>
        public double 表井拆值3 { get; set; }

        /// <summary>
        /// 表井砌值
        /// </summary>
        public double 表井砌值 { get; set; }

        /// <summary>
        /// 余土外运公里数
        /// </summary>
        public double 余土外运公里数 { get; set; }

        /// <summary>
        /// 余土外运体积
        /// </summary>
        public double 余土外运体积 { get; set; }

        /// <summary>
        /// 发电机1
        /// </summary>
        public double 发电机1 { get; set; }

        /// <summary>
        /// 发电机2
        /// </summary>
        public double 发电机2 { get; set; }

        /// <summary>
        /// 发电机3
        /// </summary>
        public double 发电机3 { get; set; }

        /// <summary>
        /// 发电机4
        /// </summary>
        public double 发电机4 { get; set; }

        /// <summary>
        /// 抽水1
        /// </summary>
        public double 抽水1 { get; set; }

        /// <summary>
        /// 抽水2
        /// </summary>
        public double 抽水2 { get; set; }

        /// <summary>
        /// 抽水3
        /// </summary>
        public double 抽水3 { get; set; }

        /// <summary>
        /// 抽水4
        /// </summary>
        public double 抽水4 { get; set; }

        /// <summary>
        /// 抽水5
        /// </summary>
        public double 抽水5 { get; set; }

        /// <summary>
        /// 松填原土体积
        /// </summary>
        public double 松填原土体积 { get; set; }

        /// <summary>
        /// 夯填原土体积
        /// </summary>
        public double 夯填原土体积 { get; set; }

        /// <summary>
        /// 回填石硝体积
        /// </summary>
        public double 回填石硝体积 { get; set; }

        /// <summary>
        /// 回填灰土体积
        /// </summary>
        public double 回填灰土体积 { get; set; }

        /// <summary>
        /// 回填水稳体积
        /// </summary>
        public double 回填水稳体积 { get; set; }

        /// <summary>
        /// 恢复水泥路面1
        /// </summary>
        public double 恢复水泥路面1 { get; set; }

        /// <summary>
        /// 恢复水泥路面2
        /// </summary>
        public double 恢复水泥路面2 { get; set; }

        /// <summary>
        /// 恢复水泥路面3
        /// </summary>
        public double 恢复水泥路面3 { get; set; }

        /// <summary>
        /// 恢复水泥路面4
        /// </summary>
        public double 恢复水泥路面4 { get; set; }

        /// <summary>
        /// 恢复水泥路面5
        /// </summary>
        public double 恢复水泥路面5 { get; set; }

        /// <summary>
        /// 恢复水泥路面6
        /// </summary>
        public double 恢复水泥路面6 { get; set; }

        /// <summary>
        /// 恢复水泥路面7
        /// </summary>
        public double 恢复水泥路面7 { get; set; }

        /// <summary>
        /// 恢复商混路面1
        /// </summary>
        public double 恢复商混路面1 { get; set; }

        /// <summary>
        /// 恢复商混路面2
        /// </summary>
        public double 恢复商混路面2 { get; set; }

        /// <summary>
        /// 恢复商混路面3
        /// </summary>
        public double 恢复商混路面3 { get; set; }

        /// <summary>
        /// 恢复商混路面4
        /// </summary>
        public double 恢复商混路面4 { get; set; }

        /// <summary>
        /// 恢复商混路面5
        /// </summary>
        public double 恢复商混路面5 { get; set; }

        /// <summary>
        /// 恢复商混路面6
        /// </summary>
        public double 恢复商混路面6 { get; set; }

        /// <summary>
        /// 恢复商混路面7
        /// </summary>
        public double 恢复商混路面7 { get; set; }

        /// <summary>
        /// 恢复花砖路面1
        /// </summary>
        public double 恢复花砖路面1 { get; set; }

        /// <summary>
        /// 恢复花砖路面2
        /// </summary>
        public double 恢复花砖路面2 { get; set; }

        /// <summary>
        /// 恢复花砖路面3
        /// </summary>
        public double 恢复花砖路面3 { get; set; }

        /// <summary>
        /// 恢复花砖路面4
        /// </summary>
        public double 恢复花砖路面4 { get; set; }

        /// <summary>
        /// 恢复花砖路面5
        /// </summary>
        public double 恢复花砖路面5 { get; set; }

        /// <summary>
        /// 恢复花砖路面6
        /// </summary>
        public double 恢复花砖路面6 { get; set; }

        /// <summary>
        /// 恢复柏油路面1
        /// </summary>
        public double 恢复柏油路面1 { get; set; }

        /// <summary>
        /// 恢复柏油路面2
        /// </summary>
        public double 恢复柏油路面2 { get; set; }

        /// <summary>
        /// 恢复柏油路面3
        /// </summary>
        public double 恢复柏油路面3 { get; set; }

        /// <summary>
        /// 恢复柏油路面4
        /// </summary>
        public double 恢复柏油路面4 { get; set; }

        /// <summary>
        /// 恢复柏油路面5
        /// </summary>
        public double 恢复柏油路面5 { get; set; }

        /// <summary>
        /// 恢复柏油路面6
        /// </summary>
        public double 恢复柏油路面6 { get; set; }

        /// <summary>
        /// 沟槽支撑面积1
        /// </summary>
        public double 沟槽支撑面积1 { get; set; }

        /// <summary>
        /// 沟槽支撑面积2
        /// </summary>
        public double 沟槽支撑面积2 { get; set; }

        /// <summary>
        /// 沟槽支撑面积3
        /// </summary>
        public double 沟槽支撑面积3 { get; set; }

        /// <summary>
        /// 沟槽支撑面积4
        /// </summary>
        public double 沟槽支撑面积4 { get; set; }

        /// <summary>
        /// 漏水量
        /// </summary>
        public double 漏水量 { get; set; }

        /// <summary>
        /// 现场施工人
        /// </summary>
        public string 现场施工人 { get; set; }

        /// <summary>
        /// 安全负责人
        /// </summary>
        public string 安全负责人 { get; set; }

        /// <summary>
        /// 甲方审核人
        /// </summary>
        public string 甲方审核人 { get; set; }

        /// <summary>
        /// 给水号
        /// </summary>
        public string 给水号 { get; set; }

        /// <summary>
        /// 甲方负责人
        /// </summary>
        public string 甲方负责人 { get; set; }

        /// <summary>
        /// 拆表测压内容
        /// </summary>
        public string 拆表测压内容 { get; set; }

        /// <summary>
        /// 其他
        /// </summary>
        public string 其他 { get; set; }
    }
}
