using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.SOLDANIABusiness
{
    /// <summary>
    /// One team's monthly report, sent over WCF as a single data contract with the seven sections
    /// below.
    /// </summary>
    [DataContract]
    public class PatrolStatisDataResult
    {
        /// <summary>
        /// Every section is created up front so callers can assign fields straight away without
        /// null checks; a deserialized instance does not run this constructor, so a section missing
        /// from the message stays null.
        /// </summary>
        public PatrolStatisDataResult()
        {
            patrolGeneralData = new PatrolGeneralData();
            constructConData = new ConstructConData();
            pipeDeviceConData = new PipeDeviceConData();
            leakGeneralData = new LeakGeneralData();
            leakStatisData = new LeakStatisData();
            leakageTypeData = new LeakageTypeData();
            projectRepairData = new ProjectRepairData();
        }

        /// <summary>
        /// Free text as stored; no format is enforced here.
        /// </summary>
        [DataMember]
        public string team { get; set; }

        /// <summary>
        /// Kept as a string, so any month format passes through unchecked and sorting follows text
        /// order.
        /// </summary>
        [DataMember]
        public string reportMonth { get; set; }

        /// <summary>
        /// The section types carry no DataContract attribute, so their public read/write properties
        /// are serialized by name; renaming one breaks clients that exchange this contract.
        /// </summary>
        [DataMember]
        public PatrolGeneralData patrolGeneralData { get; set; }

        [DataMember]
        public ConstructConData constructConData { get; set; }

        [DataMember]
        public PipeDeviceConData pipeDeviceConData { get; set; }

        [DataMember]
        public LeakGeneralData leakGeneralData { get; set; }

        [DataMember]
        public LeakStatisData leakStatisData { get; set; }

        [DataMember]
        public LeakageTypeData leakageTypeData { get; set; }

        [DataMember]
        public ProjectRepairData projectRepairData { get; set; }
    }

    /// <summary>
    /// Patrol counts laid out as a grid: the row prefix (GG, PE, QT, HKZT, DX, HZ) picks the
    /// category and the suffix picks the customer column, with Xj as that row's subtotal.
    /// </summary>
    public class PatrolGeneralData
    {
        /// <summary>
        /// 备注
        /// </summary>
        public string Bz { get; set; }

        /// <summary>
        /// 管岗-工业
        /// </summary>
        public string GG_Gy { get; set; }

        /// <summary>
        /// 管岗-餐饮业
        /// </summary>
        public string GG_Cgy { get; set; }

        /// <summary>
        /// 管岗-住宅(1万户)
        /// </summary>
        public string GG_ZyA { get; set; }

        /// <summary>
        /// 管岗-住宅(1-2万户)
        /// </summary>
        public string GG_ZyB { get; set; }

        /// <summary>
        /// 管岗-单位
        /// </summary>
        public string GG_Dy { get; set; }

        /// <summary>
        /// 管岗-小计
        /// </summary>
        public string GG_Xj { get; set; }

        /// <summary>
        /// 瓶岗-工业
        /// </summary>
        public string PE_Gy { get; set; }

        /// <summary>
        /// 瓶岗-餐饮业
        /// </summary>
        public string PE_Cgy { get; set; }

        /// <summary>
        /// 瓶岗-住宅(1万户)
        /// </summary>
        public string PE_ZyA { get; set; }

        /// <summary>
        /// 瓶岗-住宅(1-2万户)
        /// </summary>
        public string PE_ZyB { get; set; }

        /// <summary>
        /// 瓶岗-单位
        /// </summary>
        public string PE_Dy { get; set; }

        /// <summary>
        /// 瓶岗-小计
        /// </summary>
        public string PE_Xj { get; set; }

        /// <summary>
        /// 其他-工业
        /// </summary>
        public string QT_Gy { get; set; }

        /// <summary>
        /// 其他-餐饮业
        /// </summary>
        public string QT_Cgy { get; set; }

        /// <summary>
        /// 其他-住宅(1万户)
        /// </summary>
        public string QT_ZyA { get; set; }

        /// <summary>
        /// 其他-住宅(1-2万户)
        /// </summary>
        public string QT_ZyB { get; set; }

        /// <summary>
        /// 其他-单位
        /// </summary>
        public string QT_Dy { get; set; }

        /// <summary>
        /// 其他-小计
        /// </summary>
        public string QT_Xj { get; set; }

        /// <summary>
        /// 合计-工业
        /// </summary>
        public string HKZT_Gy { get; set; }

        /// <summary>
        /// 合计-餐饮业
        /// </summary>
        public string HKZT_Cgy { get; set; }

        /// <summary>
        /// 合计-住宅(1万户)
        /// </summary>
        public string HKZT_ZyA { get; set; }

        /// <summary>
        /// 合计-住宅(1-2万户)
        /// </summary>
        public string HKZT_ZyB { get; set; }

        /// <summary>
        /// 合计-单位
        /// </summary>
        public string HKZT_Dy { get; set; }

        /// <summary>
        /// 合计-小计
        /// </summary>
        public string HKZT_Xj { get; set; }

        /// <summary>
        /// 电子巡检-工业
        /// </summary>
        public string DX_Gy { get; set; }

        /// <summary>
        /// 电子巡检-餐饮业
        /// </summary>
        public string DX_Cgy { get; set; }

        /// <summary>
        /// 电子巡检-住宅(1万户)
        /// </summary>
        public string DX_ZyA { get; set; }

        /// <summary>
        /// 电子巡检-住宅(1-2万户)
        /// </summary>
        public string DX_ZyB { get; set; }

        /// <summary>
        /// 电子巡检-单位
        /// </summary>
        public string DX_Dy { get; set; }

        /// <summary>
        /// 电子巡检-小计
        /// </summary>
        public string DX_Xj { get; set; }

        /// <summary>
        /// The HZ row has no labels here; it uses the same column suffixes as the rows above and is
        /// set by callers like any other field.
        /// </summary>
        public string HZ_Gy { get; set; }

        public string HZ_Cgy { get; set; }

        public string HZ_ZyA { get; set; }

        public string HZ_ZyB { get; set; }

        public string HZ_Dy { get; set; }

        public string HZ_Xj { get; set; }
    }

    /// <summary>
    /// 工程建设情况
    /// </summary>
    public class ConstructConData
    {
        /// <summary>
        /// 占道工程（区域）
        /// </summary>
        public string Zdgzqy { get; set; }

        /// <summary>
        /// 开挂占
        /// </summary>
        public string Kgzs { get; set; }

        /// <summary>
        /// 顾及占
        /// </summary>
        public string Gjzs { get; set; }

        /// <summary>
        /// 外围工
        /// </summary>
        public string Wwg { get; set; }

        /// <summary>
        /// 硬围工
        /// </summary>
        public string Ywg { get; set; }

        /// <summary>
        /// 单守防护（处）
        /// </summary>
        public string Dsfph { get; set; }

        /// <summary>
        /// 立显灯（处）
        /// </summary>
        public string Lxd { get; set; }

        /// <summary>
        /// 告示栏（处）
        /// </summary>
        public string Gzs { get; set; }

        /// <summary>
        /// 洗车池(处）
        /// </summary>
        public string Xys { get; set; }

        /// <summary>
        /// 压缩天燃气汽车（辆）
        /// </summary>
        public string Ysqll { get; set; }

        /// <summary>
        /// 穿墙（处）
        /// </summary>
        public string Cq { get; set; }

        /// <summary>
        /// 跑墙（处）
        /// </summary>
        public string Pq { get; set; }

        /// <summary>
        /// 巡查井（处）
        /// </summary>
        public string Xcjd { get; set; }
    }

    /// <summary>
    /// 管道设备情况
    /// </summary>
    public class PipeDeviceConData
    {
        /// <summary>
        /// Unlabeled field; every value in this section is an unparsed string, so units and number
        /// formats are left to the producer and the consumer.
        /// </summary>
        public string Szxcs { get; set; }

        /// <summary>
        /// 门站调压站（个）
        /// </summary>
        public string Yjcs { get; set; }

        /// <summary>
        /// 调压器/区（个）
        /// </summary>
        public string Tyq { get; set; }

        /// <summary>
        /// 计量柜（个）
        /// </summary>
        public string Bzt { get; set; }

        /// <summary>
        /// 电气阀（个）
        /// </summary>
        public string Bzz { get; set; }

        /// <summary>
        /// 阀门(个）
        /// </summary>
        public string Fmj { get; set; }

        /// <summary>
        /// 阀选井（个）
        /// </summary>
        public string Fsj { get; set; }

        /// <summary>
        /// 省井（个）
        /// </summary>
        public string Sj { get; set; }

        /// <summary>
        /// 穿墙井（km）
        /// </summary>
        public string Csj { get; set; }
    }

    /// <summary>
    /// 泄漏情况
    /// </summary>
    public class LeakGeneralData
    {
        /// <summary>
        /// 管岗-工业
        /// </summary>
        public string GG_Gy { get; set; }

        /// <summary>
        /// 管岗-餐饮业
        /// </summary>
        public string GG_Cgy { get; set; }

        /// <summary>
        /// 管岗-住宅(1万户)
        /// </summary>
        public string GG_ZyA { get; set; }

        /// <summary>
        /// 管岗-住宅(1-2万户)
        /// </summary>
        public string GG_ZyB { get; set; }

        /// <summary>
        /// 管岗-单位
        /// </summary>
        public string GG_Dy { get; set; }

        /// <summary>
        /// 管岗-出市住宅
        /// </summary>
        public string GG_CszyA { get; set; }

        /// <summary>
        /// 管岗-出市_单位
        /// </summary>
        public string GG_Csdy { get; set; }

        /// <summary>
        /// 管岗-小计
        /// </summary>
        public string GG_Xj { get; set; }

        /// <summary>
        /// 瓶岗-工业
        /// </summary>
        public string PE_Gy { get; set; }

        /// <summary>
        /// 瓶岗-餐饮业
        /// </summary>
        public string PE_Cgy { get; set; }

        /// <summary>
        /// 瓶岗-住宅(1万户)
        /// </summary>
        public string PE_ZyA { get; set; }

        /// <summary>
        /// 瓶岗-住宅(1-2万户)
        /// </summary>
        public string PE_ZyB { get; set; }

        /// <summary>
        /// 瓶岗-单位
        /// </summary>
        public string PE_Dy { get; set; }

        /// <summary>
        /// 瓶岗-出市住宅
        /// </summary>
        public string PE_CszyA { get; set; }

        /// <summary>
        /// 瓶岗-出市-单位
        /// </summary>
        public string PE_Csdy { get; set; }

        /// <summary>
        /// 瓶岗-小计
        /// </summary>
        public string PE_Xj { get; set; }

        /// <summary>
        /// 其他-工业
        /// </summary>
        public string QT_Gy { get; set; }

        /// <summary>
        /// 其他-餐饮业
        /// </summary>
        public string QT_Cgy { get; set; }

        /// <summary>
        /// 其他-住宅(1万户)
        /// </summary>
        public string QT_ZyA { get; set; }

        /// <summary>
        /// 其他-住宅(1-2万户)
        /// </summary>
        public string QT_ZyB { get; set; }

        /// <summary>
        /// 其他-单位
        /// </summary>
        public string QT_Dy { get; set; }

        /// <summary>
        /// 其他-出市-住宅
        /// </summary>
        public string QT_CszyA { get; set; }

        /// <summary>
        /// 其他-出市-单位
        /// </summary>
        public string QT_Csdy { get; set; }

        /// <summary>
        /// 其他-小计
        /// </summary>
        public string QT_Xj { get; set; }

        /// <summary>
        /// 合计-工业
        /// </summary>
        public string HKZT_Gy { get; set; }

        /// <summary>
        /// 合计-餐饮业
        /// </summary>
        public string HKZT_Cgy { get; set; }

        /// <summary>
        /// 合计-住宅(1万户)
        /// </summary>
        public string HKZT_ZyA { get; set; }

        /// <summary>
        /// 合计-住宅(1-2万户)
        /// </summary>
        public string HKZT_ZyB { get; set; }

        /// <summary>
        /// 合计-单位
        /// </summary>
        public string HKZT_Dy { get; set; }

        /// <summary>
        /// 合计-出市-住宅
        /// </summary>
        public string HKZT_CszyA { get; set; }

        /// <summary>
        /// 合计-出市-单位
        /// </summary>
        public string HKZT_Csdy { get; set; }

        /// <summary>
        /// 合计-小计
        /// </summary>
        public string HKZT_Xj { get; set; }

        /// <summary>
        /// 电子巡检-工业
        /// </summary>
        public string DX_Gy { get; set; }

        /// <summary>
        /// 电子巡检-餐饮业
        /// </summary>
        public string DX_Cgy { get; set; }

        /// <summary>
        /// 电子巡检-住宅(1万户)
        /// </summary>
        public string DX_ZyA { get; set; }

        /// <summary>
        /// 电子巡检-住宅(1-2万户)
        /// </summary>
        public string DX_ZyB { get; set; }

        /// <summary>
        /// 电子巡检-单位
        /// </summary>
        public string DX_Dy { get; set; }

        /// <summary>
        /// 电子巡检-出市-住宅
        /// </summary>
        public string DX_CszyA { get; set; }

        /// <summary>
        /// 电子巡检-出市-单位
        /// </summary>
        public string DX_Csdy { get; set; }

        /// <summary>
        /// 电子巡检-小计
        /// </summary>
        public string DX_Xj { get; set; }

        /// <summary>
        /// 合計-工业
        /// </summary>
        public string HZ_Gy { get; set; }

        /// <summary>
        /// 合計-餐饮业
        /// </summary>
        public string HZ_Cgy { get; set; }

        /// <summary>
        /// 合計-住宅(1万户)
        /// </summary>
        public string HZ_ZyA { get; set; }

        /// <summary>
        /// 合計-住宅(1-2万户)
        /// </summary>
        public string HZ_ZyB { get; set; }

        /// <summary>
        /// 合計-单位
        /// </summary>
        public string HZ_Dy { get; set; }

        /// <summary>
        /// 合計-出市-住宅
        /// </summary>
        public string HZ_CszyA { get; set; }

        /// <summary>
        /// 合計-出市-单位
        /// </summary>
        public string HZ_Csdy { get; set; }

        /// <summary>
        /// 合計-小計
        /// </summary>
        public string HZ_Xj { get; set; }
    }

    /// <summary>
    /// 其他泄漏情况
    /// </summary>
    public class LeakStatisData
    {
        /// <summary>
        /// 燃气-工业
        /// </summary>
        public string ZJ_Gy { get; set; }

        /// <summary>
        /// 燃气-餐饮业
        /// </summary>
        public string ZJ_Cgy { get; set; }

        /// <summary>
        /// 燃气-住宅(1万户)
        /// </summary>
        public string ZJ_ZyA { get; set; }

        /// <summary>
        /// 燃气-住宅(1-2万户)
        /// </summary>
        public string ZJ_ZyB { get; set; }

        /// <summary>
        /// 燃气-单位
        /// </summary>
        public string ZJ_Dy { get; set; }

        /// <summary>
        /// 燃气-出市-住宅
        /// </summary>
        public string ZJ_CszyA { get; set; }

        /// <summary>
        /// 燃气-出市-单位
        /// </summary>
        public string ZJ_Csdy { get; set; }

        /// <summary>
        /// 燃气-小计
        /// </summary>
        public string ZJ_Xj { get; set; }

        /// <summary>
        /// 投诉-工业
        /// </summary>
        public string TB_Gy { get; set; }

        /// <summary>
        /// 投诉-餐饮业
        /// </summary>
        public string TB_Cgy { get; set; }

        /// <summary>
        /// 投诉-住宅(1万户)
        /// </summary>
        public string TB_ZyA { get; set; }

        /// <summary>
        /// 投诉-住宅(1-2万户)
        /// </summary>
        public string TB_ZyB { get; set; }

        /// <summary>
        /// 投诉-单位
        /// </summary>
        public string TB_Dy { get; set; }

        /// <summary>
        /// 投诉-出市-住宅
        /// </summary>
        public string TB_CszyA { get; set; }

        /// <summary>
        /// 投诉-出市-单位
        /// </summary>
        public string TB_Csdy { get; set; }

        /// <summary>
        /// 投诉-小计
        /// </summary>
        public string TB_Xj { get; set; }

        /// <summary>
        /// 陈漏-工业
        /// </summary>
        public string XLDJKS_Gy { get; set; }

        /// <summary>
        /// 陈漏-餐饮业
        /// </summary>
        public string XLDJKS_Cgy { get; set; }

        /// <summary>
        /// 陈漏-住宅(1万户)
        /// </summary>
        public string XLDJKS_ZyA { get; set; }

        /// <summary>
        /// 陈漏-住宅(1-2万户)
        /// </summary>
        public string XLDJKS_ZyB { get; set; }

        /// <summary>
        /// 陈漏-单位
        /// </summary>
        public string XLDJKS_Dy { get; set; }

        /// <summary>
        /// 陈漏-出市-住宅
        /// </summary>
        public string XLDJKS_CszyA { get; set; }

        /// <summary>
        /// 陈漏-出市-单位
        /// </summary>
        public string XLDJKS_Csdy { get; set; }

        /// <summary>
        /// 陈漏-小計
        /// </summary>
        public string XLDJKS_Xj { get; set; }
    }

    /// <summary>
    /// 泄漏类场所点位类型统计
    /// </summary>
    public class LeakageTypeData
    {
        /// <summary>
        /// 管岗-建筑地下
        /// </summary>
        public string GG_Jk { get; set; }

        /// <summary>
        /// 管岗-非建筑地下
        /// </summary>
        public string GG_Fs { get; set; }

        /// <summary>
        /// 管岗-本净化井
        /// </summary>
        public string GG_Bjycj { get; set; }

        /// <summary>
        /// 管岗-阀门
        /// </summary>
        public string GG_Fm { get; set; }

        /// <summary>
        /// 管岗-省井
        /// </summary>
        public string GG_Sj { get; set; }

        /// <summary>
        /// 管岗-阀选井
        /// </summary>
        public string GG_Fsj { get; set; }

        /// <summary>
        /// 管岗-其他
        /// </summary>
        public string GG_Qt { get; set; }

        /// <summary>
        /// 管岗-小計
        /// </summary>
        public string GG_Xj { get; set; }

        /// <summary>
        /// 瓶岗-建筑地下
        /// </summary>
        public string PE_Jk { get; set; }

        /// <summary>
        /// 瓶岗-非建筑地下
        /// </summary>
        public string PE_Fs { get; set; }

        /// <summary>
        /// 瓶岗-本净化井
        /// </summary>
        public string PE_Bjycj { get; set; }

        /// <summary>
        /// 瓶岗-阀门
        /// </summary>
        public string PE_Fm { get; set; }

        /// <summary>
        /// 瓶岗-省井
        /// </summary>
        public string PE_Sj { get; set; }

        /// <summary>
        /// 瓶岗-阀选井
        /// </summary>
        public string PE_Fsj { get; set; }

        /// <summary>
        /// 瓶岗-其他
        /// </summary>
        public string PE_Qt { get; set; }

        /// <summary>
        /// 瓶岗-小计
        /// </summary>
        public string PE_Xj { get; set; }

        /// <summary>
        /// 其他-建筑地下
        /// </summary>
        public string QT_Jk { get; set; }

        /// <summary>
        /// 其他-非建筑地下
        /// </summary>
        public string QT_Fs { get; set; }

        /// <summary>
        /// 其他-本净化井
        /// </summary>
        public string QT_Bjycj { get; set; }

        /// <summary>
        /// 其他-阀门
        /// </summary>
        public string QT_Fm { get; set; }

        /// <summary>
        /// 其他-省井
        /// </summary>
        public string QT_Sj { get; set; }

        /// <summary>
        /// 其他-阀选井
        /// </summary>
        public string QT_Fsj { get; set; }

        /// <summary>
        /// 其他-其他
        /// </summary>
        public string QT_Qt { get; set; }

        /// <summary>
        /// 其他-小计
        /// </summary>
        public string QT_Xj { get; set; }

        /// <summary>
        /// 合计-建筑地下
        /// </summary>
        public string HKZT_Jk { get; set; }

        /// <summary>
        /// 合计-非建筑地下
        /// </summary>
        public string HKZT_Fs { get; set; }

        /// <summary>
        /// 合计-本净化井
        /// </summary>
        public string HKZT_Bjycj { get; set; }

        /// <summary>
        /// 合计-阀门
        /// </summary>
        public string HKZT_Fm { get; set; }

        /// <summary>
        /// 合计-省井
        /// </summary>
        public string HKZT_Sj { get; set; }

        /// <summary>
        /// 合计-阀选井
        /// </summary>
        public string HKZT_Fsj { get; set; }

        /// <summary>
        /// 合计-其他
        /// </summary>
        public string HKZT_Qt { get; set; }

        /// <summary>
        /// 合计-小计
        /// </summary>
        public string HKZT_Xj { get; set; }

        /// <summary>
        /// 电子巡检-建筑地下
        /// </summary>
        public string DX_Jk { get; set; }

        /// <summary>
        /// 电子巡检-非建筑地下
        /// </summary>
        public string DX_Fs { get; set; }

        /// <summary>
        /// 电子巡检-本净化井
        /// </summary>
        public string DX_Bjycj { get; set; }

        /// <summary>
        /// 电子巡检-阀门
        /// </summary>
        public string DX_Fm { get; set; }

        /// <summary>
        /// 电子巡检-省井
        /// </summary>
        public string DX_Sj { get; set; }

        /// <summary>
        /// 电子巡检-阀选井
        /// </summary>
        public string DX_Fsj { get; set; }

        /// <summary>
        /// 电子巡检-其他
        /// </summary>
        public string DX_Qt { get; set; }

        /// <summary>
        /// 电子巡检-小计
        /// </summary>
        public string DX_Xj { get; set; }

        /// <summary>
        /// 合计-建筑地下
        /// </summary>
        public string HZ_Jk { get; set; }

        /// <summary>
        /// 合计-非建筑地下
        /// </summary>
        public string HZ_Fs { get; set; }

        /// <summary>
        /// 合计-本净化井
        /// </summary>
        public string HZ_Bjycj { get; set; }

        /// <summary>
        /// 合计-阀门
        /// </summary>
        public string HZ_Fm { get; set; }

        /// <summary>
        /// 合计-省井
        /// </summary>
        public string HZ_Sj { get; set; }

        /// <summary>
        /// 合计-阀选井
        /// </summary>
        public string HZ_Fsj { get; set; }

        /// <summary>
        /// 合计-其他
        /// </summary>
        public string HZ_Qt { get; set; }

        /// <summary>
        /// 合计-小计
        /// </summary>
        public string HZ_Xj { get; set; }
    }

    /// <summary>
    /// 維修工程数量
    /// </summary>
    public class ProjectRepairData
    {
        /// <summary>
        /// Repair counts using the same column suffixes as the patrol grid, but with no catering
        /// column; JLS_Xj is stored independently and is not computed from the other four.
        /// </summary>
        public string JLS_Gy { get; set; }

        public string JLS_ZyA { get; set; }

        public string JLS_ZyB { get; set; }

        public string JLS_Dy { get; set; }

        public string JLS_Xj { get; set; }
    }
}
