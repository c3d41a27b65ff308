/*
 * Plain data holders for two kinds of results: cost figures per period for the water plants and
 * the wastewater plant, and real-time monitoring snapshots returned under what the comments call
 * service tag 1 and service tag 2. Every class has only public fields and a constructor that sets
 * each string field to an empty string and each list field to a new empty list, so a fresh
 * instance holds no null members. The monitoring result types put a success flag and message over
 * lists of group items, whose members are in turn lists of CommonValueItem readings, one list per
 * station or measurement. No type here has behavior or shared state; other code must fill the
 * fields.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CityServer.IntegratedServer.GarteRel;
using System.Linq.Expressions;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    /// <summary>
    /// 二模结果数据结构
    /// </summary>
    public class FactoryCostResultItem
    {
        /// <summary>
        /// Kept as a string like every other field in this class, so the format of the period is
        /// set by whoever fills it, not by this type.
        /// </summary>
        public string time; // 时间
        /// <summary>
        /// All cost figures are strings rather than numbers, so code that computes with them must
        /// parse them first; an empty string means the field was never set, since the constructor
        /// starts every field there.
        /// </summary>
        public string sc2ELEC; // 二厂电消耗
        public string sc2HA; // 二厂折合标油
        public string sc2SH; // 二厂折合标煤
        public string sc2PAFC; // 聚合氯化铝
        /// <summary>
        /// The perT fields sit beside the totals for the same plant, but nothing in this class
        /// derives one from the other, so each is set on its own by the writer.
        /// </summary>
        public string sc2ELECperT; // 二厂万吨消耗
        public string sc2HAperT;  // 二厂万吨标油
        public string sc2SHperT;  // 二厂万吨标煤
        public string sc2PAFCperT; // 聚合维斯
        public string sc2Supply; // 供水量
        /// <summary>
        /// The sc3 group mirrors the sc2 group field for field, nine fields each, ending with
        /// Supply.
        /// </summary>
        public string sc3ELEC; // 三厂电消耗
        public string sc3HA; // 三厂折合标油
        public string sc3SH; // 三厂折合标煤
        public string sc3PAFC; // 三厂聚合氯化铝
        public string sc3ELECperT; // 三厂万吨消耗
        public string sc3HAperT; // 三厂万吨标油
        public string sc3SHperT; // 三厂万吨标煤
        public string sc3PAFCperT; // 三厂聚合维斯
        /// <summary>
        /// Counterpart of sc2Supply in the sc3 group.
        /// </summary>
        public string sc3Supply;

        /// <summary>
        /// Starting every field at an empty string means a partly filled item carries no nulls; a
        /// field added above needs its own line here or it stays null.
        /// </summary>
        public FactoryCostResultItem()
        {
            this.time = "";
            this.sc2ELEC = "";
            this.sc2HA = "";
            this.sc2SH = "";
            this.sc2PAFC = "";
            this.sc2ELECperT = "";
            this.sc2HAperT = "";
            this.sc2SHperT = "";
            this.sc2PAFCperT = "";
            this.sc2Supply = "";
            this.sc3ELEC = "";
            this.sc3HA = "";
            this.sc3SH = "";
            this.sc3PAFC = "";
            this.sc3ELECperT = "";
            this.sc3HAperT = "";
            this.sc3SHperT = "";
            this.sc3PAFCperT = "";
            this.sc3Supply = "";
        }
    }

    /// <summary>
    /// Cost result for the wastewater plant alone; the same four wsc fields reappear under the same
    /// names in CostResultItem.
    /// </summary>
    public class DirtyFactoryCostResultItem
    {
        public string time; // 时间
        public string wscELEC;  // 污水厂电消耗
        public string wscPFS; // 污水厂聚合硫酸铁
        public string wscPAC; // 污水厂聚合氯化铝
        public string wscPAM; // 污水厂聚丙烯酰胺

        /// <summary>
        /// Same empty-string defaults as the other cost items, covering all five fields.
        /// </summary>
        public DirtyFactoryCostResultItem()
        {
            this.time = "";
            this.wscELEC = "";
            this.wscPFS = "";
            this.wscPAC = "";
            this.wscPAM = "";
        }
    }

    /// <summary>
    /// Combined cost row: the four totals each of sc2 and sc3 from FactoryCostResultItem, without
    /// the perT or Supply fields, plus the four wsc fields of DirtyFactoryCostResultItem, all under
    /// one time value. The field names match those types, so values can be carried across by name.
    /// </summary>
    public class CostResultItem
    {
        public string time; // 时间
        public string sc2ELEC; // 二厂电消耗
        public string sc2HA; // 二厂折合标油
        public string sc2SH; // 二厂折合标煤
        public string sc2PAFC; // 聚合氯化铝
        public string sc3ELEC; // 三厂电消耗
        public string sc3HA; // 三厂折合标油
        public string sc3SH; // 三厂折合标煤
        public string sc3PAFC; // 三厂聚合氯化铝
        public string wscELEC;  // 污水厂电消耗
        public string wscPFS; // 污水厂聚合硫酸铁
        public string wscPAC; // 污水厂聚合氯化铝
        public string wscPAM; // 污水厂聚丙烯酰胺

        /// <summary>
        /// All thirteen fields are set to an empty string, so a row with only some groups filled
        /// still has every member non-null.
        /// </summary>
        public CostResultItem()
        {
            this.time = "";
            this.sc2ELEC = "";
            this.sc2HA = "";
            this.sc2SH = "";
            this.sc2PAFC = "";
            this.sc3ELEC = "";
            this.sc3HA = "";
            this.sc3SH = "";
            this.sc3PAFC = "";
            this.wscELEC = "";
            this.wscPFS = "";
            this.wscPAC = "";
            this.wscPAM = "";
        }
    }
}





///////////////////////////////////////////////实时监控图////////////////////////////////////////////////////

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    /// <summary>
    /// 返回实时监控的数据结构
    /// service tag 1
    /// </summary>
    public class GetDDTableDataNewResult
    {
        /// <summary>
        /// Starts false in the constructor, so a result returned before anything sets it reads as a
        /// failure.
        /// </summary>
        public bool success;   // 是否成功
        /// <summary>
        /// Empty by default, so a caller can test for an empty message instead of null.
        /// </summary>
        public string message;  // 错误消息
        /// <summary>
        /// Each FactoryItem carries its own stationName, so an entry can be identified by that
        /// field.
        /// </summary>
        public List<FactoryItem> factory;  //  一厂，二厂，三厂
        /// <summary>
        /// The two erCiGongShui lists split the tag 1 secondary supply stations across two item
        /// types, each with one list per station.
        /// </summary>
        public List<ErCiGongShuiFirstItem> erCiGongShuiFirst; //  二次供水
        public List<ErCiGongShuiSecondItem> erCiGongShuiSecond; // 二次供水
        public List<ShuiZhiZaiXianItem> shuiZhiZaiXian; // 水质在线
        public List<NongCunJiaYaBengItem> NongCunJiaYaBeng; // 农村加压泵
        /// <summary>
        /// The five GuanWangJianCeDian lists each use a distinct item type; the tag 2 result keeps
        /// the same field names but switches to a separate set of five types.
        /// </summary>
        public List<GuanWangJianCeDianOne> GuanWangJianCeDian1; // 管网检测点一
        public List<GuanWangJianCeDianTwo> GuanWangJianCeDian2; // 管网检测点二
        public List<GuanWangJianCeDianThree> GuanWangJianCeDian3; // 管网检测点三
        public List<GuanWangJianCeDianFour> GuanWangJianCeDian4; // 管网检测点四
        public List<GuanWangJianCeDianFive> GuanWangJianCeDian5; // 管网检测点五
        public List<ChengQuLiuLiangJiItem> chengQuLiuLiangJi; // 城区流量计

        /// <summary>
        /// Every list is created empty, so a consumer can read or append to any group without a
        /// null check even when that group has no data.
        /// </summary>
        public GetDDTableDataNewResult()
        {
            this.success = false;
            this.message = "";
            this.factory = new List<FactoryItem>();
            this.erCiGongShuiFirst = new List<ErCiGongShuiFirstItem>();
            this.erCiGongShuiSecond = new List<ErCiGongShuiSecondItem>();
            this.shuiZhiZaiXian = new List<ShuiZhiZaiXianItem>();
            this.NongCunJiaYaBeng = new List<NongCunJiaYaBengItem>();
            this.GuanWangJianCeDian1 = new List<GuanWangJianCeDianOne>();
            this.GuanWangJianCeDian2 = new List<GuanWangJianCeDianTwo>();
            this.GuanWangJianCeDian3 = new List<GuanWangJianCeDianThree>();
            this.GuanWangJianCeDian4 = new List<GuanWangJianCeDianFour>();
            this.GuanWangJianCeDian5 = new List<GuanWangJianCeDianFive>();
            this.chengQuLiuLiangJi = new List<ChengQuLiuLiangJiItem>();
        }
    }

    /// <summary>
    /// 返回实时监控的数据结构
    /// service tag 2
    /// </summary>
    public class GetDDTableDataNewResult2
    {
        /// <summary>
        /// Shares the flag, message, factory, water quality, rural pump and flow meter fields with
        /// the tag 1 result, including their item types; the supply and pump groups grow from two
        /// lists to eight, and the five monitoring-point lists use their tag 2 item types.
        /// </summary>
        public bool success;   // 是否成功
        public string message;  // 错误消息
        public List<FactoryItem> factory;  //  一厂，二厂，三厂
        public List<ErCiGongShuiFirstItem2> erCiGongShuiFirst; // 一次加压泵1-3
        public List<ErCiGongShuiSecondItem2> erCiGongShuiSecond; // 一次加压泵5-8
        public List<ErCiGongShuiThirdItem2> erCiGongShuiThird; // 二次供水
        /// <summary>
        /// This group has no label comment; like the others it gets its own item type and starts as
        /// an empty list.
        /// </summary>
        public List<ErCiGongShuiFourthItem2> erCiGongShuiFourth;
        public List<ErCiGongShuiFifthItem> erCiGongShuiFifth; // 一次加压泵5
        public List<ErCiGongShuiSixthItem> erCiGongShuiSixth; // 一次加压泵6
        public List<ErCiGongShuiSeventhItem> erCiGongShuiSeventh; // 一次加压泵7
        public List<ErCiGongShuiEighthItem> erCiGongShuiEighth; // 一次加压泵8
        public List<ShuiZhiZaiXianItem> shuiZhiZaiXian; // 水质在线
        public List<NongCunJiaYaBengItem> NongCunJiaYaBeng; // 农村加压泵
        public List<GuanWangJianCeDianOne2> GuanWangJianCeDian1; // 管网检测点一
        public List<GuanWangJianCeDianTwo2> GuanWangJianCeDian2; // 管网检测点二
        public List<GuanWangJianCeDianThree2> GuanWangJianCeDian3; // 管网检测点三
        public List<GuanWangJianCeDianFour2> GuanWangJianCeDian4; // 管网检测点四
        public List<GuanWangJianCeDianFive2> GuanWangJianCeDian5; // 管网检测点五
        public List<ChengQuLiuLiangJiItem> chengQuLiuLiangJi; // 城区流量计

        /// <summary>
        /// Defaults match the tag 1 result: success false, message empty and every list created
        /// empty, so a failed or partly filled response never exposes a null group.
        /// </summary>
        public GetDDTableDataNewResult2()
        {
            this.success = false;
            this.message = "";
            this.factory = new List<FactoryItem>();
            this.erCiGongShuiFirst = new List<ErCiGongShuiFirstItem2>();
            this.erCiGongShuiSecond = new List<ErCiGongShuiSecondItem2>();
            this.erCiGongShuiThird = new List<ErCiGongShuiThirdItem2>();
            this.erCiGongShuiFourth = new List<ErCiGongShuiFourthItem2>();
            this.erCiGongShuiFifth = new List<ErCiGongShuiFifthItem>();
            this.erCiGongShuiSixth = new List<ErCiGongShuiSixthItem>();
            this.erCiGongShuiSeventh = new List<ErCiGongShuiSeventhItem>();
            this.erCiGongShuiEighth = new List<ErCiGongShuiEighthItem>();
            this.shuiZhiZaiXian = new List<ShuiZhiZaiXianItem>();
            this.NongCunJiaYaBeng = new List<NongCunJiaYaBengItem>();
            this.GuanWangJianCeDian1 = new List<GuanWangJianCeDianOne2>();
            this.GuanWangJianCeDian2 = new List<GuanWangJianCeDianTwo2>();
            this.GuanWangJianCeDian3 = new List<GuanWangJianCeDianThree2>();
            this.GuanWangJianCeDian4 = new List<GuanWangJianCeDianFour2>();
            this.GuanWangJianCeDian5 = new List<GuanWangJianCeDianFive2>();
            this.chengQuLiuLiangJi = new List<ChengQuLiuLiangJiItem>();
        }
    }

    /// <summary>
    /// 返回的水厂数据结构
    /// service tag 1, 2
    /// </summary>
    public class FactoryItem
    {
        /// <summary>
        /// Each measurement is a list of CommonValueItem rather than a single value, so one station
        /// can carry any number of readings for a measurement, including none.
        /// </summary>
        public string stationName; // 厂站名称
        public List<CommonValueItem> jinShuiLiuLiang; // 进水流量
        public List<CommonValueItem> jinShuiZongLiang; // 进水总量
        public List<CommonValueItem> chuShuiLiuLiang; // 出水流量
        public List<CommonValueItem> chuShuiZongLiang; // 出水总量
        public List<CommonValueItem> jinShuiZhuoDu; // 进水浊度
        public List<CommonValueItem> chuShuiZhuoDu; // 出水浊度
        /// <summary>
        /// The CW and NW lists split outflow and its total into the two parts their comments name,
        /// separate from the combined chuShuiLiuLiang and chuShuiZongLiang lists above.
        /// </summary>
        public List<CommonValueItem> chuShuiLiuLiangCW; // 厂外出水流量
        public List<CommonValueItem> chuShuiLiuLiangNW; // 厂内出水流量
        public List<CommonValueItem> chuShuiZongLiangCW; // 厂外出水总量
        public List<CommonValueItem> chuShuiZongLiangNW; // 厂内出水总量
        public List<CommonValueItem> chuShuiPH; // 出水PH
        public List<CommonValueItem> chuShuiClO2; // 出水余量_clo2
        public List<CommonValueItem> dianDaoLv; // 电导率
        public List<CommonValueItem> yeWei1; // 液位1
        public List<CommonValueItem> yeWei2; // 液位2

        // service tag 2独占，service tag 1没有以下字段
        public List<CommonValueItem> yinShuiLiuLiang; // 引水流量
        /// <summary>
        /// These three tag 2 lists exist on every instance, so an item built for a tag 1 result
        /// still holds them as empty lists unless something fills them.
        /// </summary>
        public List<CommonValueItem> yinShuiZongLiang; // 引水总量
        public List<CommonValueItem> chuShuiYaLi; // 出水压力

        /// <summary>
        /// Initializes all eighteen lists, though not in declaration order; a measurement added
        /// above needs its own line here or its list stays null.
        /// </summary>
        public FactoryItem()
        {
            this.stationName = "";
            this.jinShuiLiuLiang = new List<CommonValueItem>();
            this.jinShuiZhuoDu = new List<CommonValueItem>();
            this.chuShuiZhuoDu = new List<CommonValueItem>();
            this.chuShuiLiuLiangCW = new List<CommonValueItem>();
            this.chuShuiLiuLiangNW = new List<CommonValueItem>();
            this.chuShuiZongLiangCW = new List<CommonValueItem>();
            this.chuShuiZongLiangNW = new List<CommonValueItem>();
            this.chuShuiPH = new List<CommonValueItem>();
            this.chuShuiClO2 = new List<CommonValueItem>();
            this.dianDaoLv = new List<CommonValueItem>();
            this.yeWei1 = new List<CommonValueItem>();
            this.yeWei2 = new List<CommonValueItem>();
            this.yinShuiLiuLiang = new List<CommonValueItem>();
            this.yinShuiZongLiang = new List<CommonValueItem>();
            this.chuShuiYaLi = new List<CommonValueItem>();
            this.jinShuiZongLiang = new List<CommonValueItem>();
            this.chuShuiLiuLiang = new List<CommonValueItem>();
            this.chuShuiZongLiang = new List<CommonValueItem>();
        }
    }

    /// <summary>
    /// service tag 1
    /// </summary>
    public class ErCiGongShuiFirstItem
    {
        public string stationName; // 厂站名称
        /// <summary>
        /// Each station is its own named list field, so adding or removing a station means changing
        /// both the declaration and its constructor line.
        /// </summary>
        public List<CommonValueItem> qianYFXQ; // 千亿风雪桥
        public List<CommonValueItem> shengYaYuan; // 圣亚苑
        public List<CommonValueItem> anShengCFGC; // 按升彩凤广场
        public List<CommonValueItem> duYangWenGe; // 度阳文阁CS
        public List<CommonValueItem> renMinZalnoVio; // 人民医院
        public List<CommonValueItem> mingShiJiaYuan; // 鸣世家园
        public List<CommonValueItem> yuHeYuan; // 羽和苑
        public List<CommonValueItem> huaYuanSheQu; // 花苑社区
        public List<CommonValueItem> qianFengShouFu; // 千峰首府
        public List<CommonValueItem> fuXiuShuiCheng; // 富秀水城
        public List<CommonValueItem> maZhuangXiaoQu; // 马庄校区
        public List<CommonValueItem> runFengShuiShang; // 润丰水尚GY
        public List<CommonValueItem> shuXiangMenDiNanQu; // 蜀相门第南区

        /// <summary>
        /// Station name plus thirteen station lists, all initialized.
        /// </summary>
        public ErCiGongShuiFirstItem()
        {
            this.stationName = "";
            this.qianYFXQ = new List<CommonValueItem>();
            this.shengYaYuan = new List<CommonValueItem>();
            this.anShengCFGC = new List<CommonValueItem>();
            this.duYangWenGe = new List<CommonValueItem>();
            this.renMinZalnoVio = new List<CommonValueItem>();
            this.mingShiJiaYuan = new List<CommonValueItem>();
            this.yuHeYuan = new List<CommonValueItem>();
            this.huaYuanSheQu = new List<CommonValueItem>();
            this.qianFengShouFu = new List<CommonValueItem>();
            this.fuXiuShuiCheng = new List<CommonValueItem>();
            this.maZhuangXiaoQu = new List<CommonValueItem>();
            this.runFengShuiShang = new List<CommonValueItem>();
            this.shuXiangMenDiNanQu = new List<CommonValueItem>();
        }
    }

    /// <summary>
    /// 一次加压泵数据结构
    /// service tag 2
    /// </summary>
    public class ErCiGongShuiFirstItem2
    {
        /// <summary>
        /// Tag 2 counterpart of ErCiGongShuiFirstItem; several stations appear in both under the
        /// same field name, but the sets differ. The lvJingGuoJi lists here end in DY, ZY and GY,
        /// while ErCiGongShuiSecondItem spells them DiYa, ZhongYa and GaoYa, so matching fields by
        /// name between tag 1 and tag 2 misses those.
        /// </summary>
        public string stationName; // 厂站名称
        public List<CommonValueItem> caiHongCheng; // 彩虹城
        public List<CommonValueItem> ruiTongJiaYuan; // 睿桐佳苑
        public List<CommonValueItem> duYangWenGe; // 度阳文阁
        public List<CommonValueItem> anShengCFGC; // 按升彩凤广场
        public List<CommonValueItem> haiTaiJiaYuanZY; // 海泰家园ZY
        public List<CommonValueItem> haiTaiJiaYuanGY; // 海泰家园GY
        public List<CommonValueItem> mingShiJiaYuan; // 鸣世家园
        public List<CommonValueItem> huiTongDongLanAnZY; // 辉桐东岚岸ZY
        public List<CommonValueItem> huiTongDongLanAnGY; // 辉桐东岚岸GY
        public List<CommonValueItem> renMinZalnoVio; // 人民医院
        public List<CommonValueItem> lvJingGuoJiDY; // 鹭景国际低压
        public List<CommonValueItem> lvJingGuoJiZY; // 鹭景国际中压
        public List<CommonValueItem> lvJingGuoJiGY; // 鹭景国际高压
        public List<CommonValueItem> yuHeYuan; // 羽和苑
        public List<CommonValueItem> maZhuangXiaoQu; // 马庄校区

        /// <summary>
        /// Fifteen station lists, each created empty.
        /// </summary>
        public ErCiGongShuiFirstItem2()
        {
            this.stationName = "";
            this.caiHongCheng = new List<CommonValueItem>();
            this.ruiTongJiaYuan = new List<CommonValueItem>();
            this.duYangWenGe = new List<CommonValueItem>();
            this.anShengCFGC = new List<CommonValueItem>();
            this.haiTaiJiaYuanZY = new List<CommonValueItem>();
            this.haiTaiJiaYuanGY = new List<CommonValueItem>();
            this.mingShiJiaYuan = new List<CommonValueItem>();
            this.huiTongDongLanAnZY = new List<CommonValueItem>();
            this.huiTongDongLanAnGY = new List<CommonValueItem>();
            this.renMinZalnoVio = new List<CommonValueItem>();
            this.lvJingGuoJiDY = new List<CommonValueItem>();
            this.lvJingGuoJiZY = new List<CommonValueItem>();
            this.lvJingGuoJiGY = new List<CommonValueItem>();
            this.yuHeYuan = new List<CommonValueItem>();
            this.maZhuangXiaoQu = new List<CommonValueItem>();
        }
    }

    /// <summary>
    /// service tag 1
    /// </summary>
    public class ErCiGongShuiSecondItem
    {
        /// <summary>
        /// Several stations have paired ZY and GY lists, while ruiMingLanWan and lvJingGuoJi spell
        /// their suffixes ZhongYa, GaoYa and DiYa instead.
        /// </summary>
        public string stationName; // 厂站名称
        public List<CommonValueItem> jinWangFuZY; // 金旺府ZY
        public List<CommonValueItem> jinWangFuGY; // 金旺府GY
        public List<CommonValueItem> qiTingShuiAnZY; // 棋亭水岸ZY
        public List<CommonValueItem> qiTingShuiAnGY; // 棋亭水岸GY
        public List<CommonValueItem> haiTaiJiaYuanZY; // 海泰家园ZY
        public List<CommonValueItem> haiTaiJiaYuanGY; // 海泰家园GY
        public List<CommonValueItem> ruiMingLanWanZhongYa; // 睿明.澜湾中压
        public List<CommonValueItem> ruiMingLanWanGaoYa; // 睿明.澜湾高压
        public List<CommonValueItem> lvJingGuoJiDiYa; // 鹭景国际低压
        public List<CommonValueItem> lvJingGuoJiZhongYa; // 鹭景国际中压
        public List<CommonValueItem> lvJingGuoJiGaoYa; // 鹭景国际高压
        public List<CommonValueItem> huiTongDongLanAnZY; // 辉桐东岚岸ZY
        public List<CommonValueItem> huiTongDongLanAnGY; // 辉桐东岚岸GY

        /// <summary>
        /// All thirteen station lists start empty.
        /// </summary>
        public ErCiGongShuiSecondItem()
        {
            this.stationName = "";
            this.jinWangFuZY = new List<CommonValueItem>();
            this.jinWangFuGY = new List<CommonValueItem>();
            this.qiTingShuiAnZY = new List<CommonValueItem>();
            this.qiTingShuiAnGY = new List<CommonValueItem>();
            this.haiTaiJiaYuanZY = new List<CommonValueItem>();
            this.haiTaiJiaYuanGY = new List<CommonValueItem>();
            this.ruiMingLanWanZhongYa = new List<CommonValueItem>();
            this.ruiMingLanWanGaoYa = new List<CommonValueItem>();
            this.lvJingGuoJiDiYa = new List<CommonValueItem>();
            this.lvJingGuoJiZhongYa = new List<CommonValueItem>();
            this.lvJingGuoJiGaoYa = new List<CommonValueItem>();
            this.huiTongDongLanAnZY = new List<CommonValueItem>();
            this.huiTongDongLanAnGY = new List<CommonValueItem>();
        }
    }

    /// <summary>
    /// 一次加压泵数据结构
    /// service tag 2
    /// </summary>
    public class ErCiGongShuiSecondItem2
    {
        /// <summary>
        /// Second tag 2 pump group; jinWangFu and ruiMingLanWan reappear from the tag 1 second
        /// group, the latter renamed from ZhongYa and GaoYa to ZY and GY.
        /// </summary>
        public string stationName; // 厂站名称
        public List<CommonValueItem> shengYaYuan; // 圣亚苑
        public List<CommonValueItem> runFengShuiShang; // 润丰水尚
        public List<CommonValueItem> ruiMingGuoJiZY; // 睿明国际ZY
        public List<CommonValueItem> ruiMingGuoJiGY; // 睿明国际GY
        public List<CommonValueItem> ruiMingLanWanZY; // 睿明澜湾ZY
        public List<CommonValueItem> ruiMingLanWanGY; // 睿明澜湾GY
        public List<CommonValueItem> yangGuangDiZhongHaiZY; // 阳光帝中海ZY
        public List<CommonValueItem> yangGuangDiZhongHaiGY; // 阳光帝中海GY
        public List<CommonValueItem> nanJunHuaFu; // 楠君华府
        public List<CommonValueItem> jinWangFuZY; // 金旺府ZY
        public List<CommonValueItem> jinWangFuGY; // 金旺府GY
        public List<CommonValueItem> garteRelHuaTing; // 华庭三区
        public List<CommonValueItem> huAnJiaYuan; // 湖安家园LJ
        public List<CommonValueItem> luoQingShuiAn; // 洛青水岸

        /// <summary>
        /// Fourteen station lists, each created empty.
        /// </summary>
        public ErCiGongShuiSecondItem2()
        {
            this.stationName = "";
            this.shengYaYuan = new List<CommonValueItem>();
            this.runFengShuiShang = new List<CommonValueItem>();
            this.ruiMingGuoJiZY = new List<CommonValueItem>();
            this.ruiMingGuoJiGY = new List<CommonValueItem>();
            this.ruiMingLanWanZY = new List<CommonValueItem>();
            this.ruiMingLanWanGY = new List<CommonValueItem>();
            this.yangGuangDiZhongHaiZY = new List<CommonValueItem>();
            this.yangGuangDiZhongHaiGY = new List<CommonValueItem>();
            this.nanJunHuaFu = new List<CommonValueItem>();
            this.jinWangFuZY = new List<CommonValueItem>();
            this.jinWangFuGY = new List<CommonValueItem>();
            this.garteRelHuaTing = new List<CommonValueItem>();
            this.huAnJiaYuan = new List<CommonValueItem>();
            this.luoQingShuiAn = new List<CommonValueItem>();
        }
    }

    /// <summary>
    /// 二次供水数据结构
    /// service tag 2
    /// </summary>
    public class ErCiGongShuiThirdItem
    {
        /// <summary>
        /// Some stations here have a CGY list beside ZY and GY, so one station can span two or
        /// three fields.
        /// </summary>
        public string stationName; // 厂站名称
        public List<CommonValueItem> qianFengShouFuZY; // 千峰首府ZY
        public List<CommonValueItem> qianFengShouFuGY; // 千峰首府GY
        public List<CommonValueItem> qianFengShouFuCGY; // 千峰首府超高压
        public List<CommonValueItem> jinChenGongGuanZY; // 金辰公馆ZY
        public List<CommonValueItem> jinChenGongGuanGY; // 金辰公馆GY
        public List<CommonValueItem> jinChenGongGuanCGY; // 金辰公馆超高压
        public List<CommonValueItem> shengHengGuoJiZY; // 升恒国际ZY
        public List<CommonValueItem> shengHengGuoJiGY; // 升恒国际GY
        public List<CommonValueItem> shengHengGuoJiCGY; // 升恒国际超高压
        public List<CommonValueItem> shengQingJiaYuan; // 圣庆家园
        public List<CommonValueItem> qingHuaYuan; // 青花苑
        public List<CommonValueItem> renCaiGongYu; // 人才公寓
        public List<CommonValueItem> daYuShengjingZY; // 大禹圣景ZY
        public List<CommonValueItem> daYuShengjingGY; // 大禹圣景GY
        public List<CommonValueItem> yuDaoXiangZY; // 禹道翔ZY
        public List<CommonValueItem> yuDaoXiangGY; // 禹道翔GY
        public List<CommonValueItem> jinChenGuoJiZY; // 金辰国际ZY
        public List<CommonValueItem> jinChenGuoJiGY; // 金辰国际GY
        public List<CommonValueItem> jinChenGuoJiCGY; // 金辰国际超高压

        /// <summary>
        /// Nineteen station lists, each created empty; as in the other item types, a field added
        /// above needs its own line here.
        /// </summary>
        public ErCiGongShuiThirdItem()
        {
            this.stationName = "";
            this.qianFengShouFuZY = new List<CommonValueItem>();
            this.qianFengShouFuGY = new List<CommonValueItem>();
            this.qianFengShouFuCGY = new List<CommonValueItem>();
            this.jinChenGongGuanZY = new List<CommonValueItem>();
            this.jinChenGongGuanGY = new List<CommonValueItem>();
            this.jinChenGongGuanCGY = new List<CommonValueItem>();
            this.shengHengGuoJiZY = new List<CommonValueItem>();
            this.shengHengGuoJiGY = new List<CommonValueItem>();
            this.shengHengGuoJiCGY = new List<CommonValueItem>();
            this.shengQingJiaYuan = new List<CommonValueItem>();
            this.qingHuaYuan = new List<CommonValueItem>();
            this.renCaiGongYu = new List<CommonValueItem>();
            this.daYuShengjingZY = new List<CommonValueItem>();
            this.daYuShengjingGY = new List<CommonValueItem>();
            this.yuDaoXiangZY = new List<CommonValueItem>();
            this.yuDaoXiangGY = new List<CommonValueItem>();
            this.jinChenGuoJiZY = new List<CommonValueItem>();
            this.jinChenGuoJiGY = new List<CommonValueItem>();
            this.jinChenGuoJiCGY = new List<CommonValueItem>();
        }
    }
}
