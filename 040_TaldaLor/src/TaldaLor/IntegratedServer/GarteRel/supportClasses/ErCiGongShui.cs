/*
 * Defines plain data holders that group readings per station: each class carries a stationName
 * string plus one List<CommonValueItem> per named point, and nothing else. Each class has only a
 * constructor, which sets stationName to an empty string and gives every list field its own new
 * empty list. A caller can therefore create an instance and add items to any list straight away,
 * without null checks. Every field is public and writable, so that promise holds only until some
 * other code assigns null or swaps in a shared list. The classes have no methods, no checks and no
 * links to each other, so the order in which their lists are filled does not matter.
 */
using System.Collections.Generic;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    /// <summary>
    /// One holder for a single group of stations. Each named point gets its own list. Some names
    /// come in ZY, GY or CGY variants, and each variant is a separate list that is filled
    /// separately.
    /// </summary>
    public class ErCiGongShuiThirdItem2
    {
        /// <summary>
        /// Starts as an empty string, not null. The same holds in every class here, so string
        /// operations on it work on a new instance. An empty value means no name has been set yet.
        /// </summary>
        public string stationName;
        /// <summary>
        /// Every list field below is a separate List instance created in the constructor, so adding
        /// to one never shows up in another.
        /// </summary>
        public List<CommonValueItem> fuXiuShuiCheng;
        public List<CommonValueItem> qiTingShuiAnZY;
        public List<CommonValueItem> qiTingShuiAnGY;
        public List<CommonValueItem> nanJieZY;
        public List<CommonValueItem> nanJieGY;
        public List<CommonValueItem> jinChenGongGuanZY;
        public List<CommonValueItem> jinChenGongGuanGY;
        public List<CommonValueItem> jinChenGongGuanCGY;
        public List<CommonValueItem> huaYuanSheQu;
        public List<CommonValueItem> qingHuaYuan;
        public List<CommonValueItem> chengJiaoHan;
        public List<CommonValueItem> dongJieSheQu;
        public List<CommonValueItem> qianFengShouFu;
        public List<CommonValueItem> qianFengShouFuZY;
        public List<CommonValueItem> qianFengShouFuGY;
        public List<CommonValueItem> qianFengShouFuCGY;

        /// <summary>
        /// Creates all 16 lists that are declared above, and assigns none of them twice. If you add
        /// a field to this class, also add it here. Otherwise it stays null while all its siblings
        /// are empty lists.
        /// </summary>
        public ErCiGongShuiThirdItem2()
        {
            stationName = "";
            fuXiuShuiCheng = new List<CommonValueItem>();
            qiTingShuiAnZY = new List<CommonValueItem>();
            qiTingShuiAnGY = new List<CommonValueItem>();
            nanJieZY = new List<CommonValueItem>();
            nanJieGY = new List<CommonValueItem>();
            jinChenGongGuanZY = new List<CommonValueItem>();
            jinChenGongGuanGY = new List<CommonValueItem>();
            jinChenGongGuanCGY = new List<CommonValueItem>();
            huaYuanSheQu = new List<CommonValueItem>();
            qingHuaYuan = new List<CommonValueItem>();
            chengJiaoHan = new List<CommonValueItem>();
            dongJieSheQu = new List<CommonValueItem>();
            qianFengShouFu = new List<CommonValueItem>();
            qianFengShouFuZY = new List<CommonValueItem>();
            qianFengShouFuGY = new List<CommonValueItem>();
            qianFengShouFuCGY = new List<CommonValueItem>();
        }
    }
    #region 二次供水 第四干管
    /// <summary>
    /// Shares several field names with ErCiGongShuiFourthItem2, for example guiHeJiaYuanZY,
    /// zhiJiaoZhongXin and fuYiYaJuZY. The classes are unrelated types, though, so data put in one
    /// instance never appears in the other. Code that moves readings between them has to copy each
    /// list on its own.
    /// </summary>
    public class ErCiGongShuiFourthItem
    {
        public string stationName;
        /// <summary>
        /// The first of twelve lists. Each one starts empty in the constructor below.
        /// </summary>
        public List<CommonValueItem> garteRelHuaTing;
        public List<CommonValueItem> guiHeJiaYuanZY;
        public List<CommonValueItem> guiHeJiaYuanGY;
        public List<CommonValueItem> shuXiangMenDiNanQu;
        public List<CommonValueItem> huAnJiaYuan;
        public List<CommonValueItem> yuJingYuan;
        public List<CommonValueItem> shuiMuQingHua;
        public List<CommonValueItem> sanLiQiao;
        public List<CommonValueItem> beiJieSheQu;
        public List<CommonValueItem> zhiJiaoZhongXin;
        public List<CommonValueItem> fuYiYaJuZY;
        public List<CommonValueItem> fuYiYaJuGY;
        /// <summary>
        /// Gives all twelve declared lists a fresh empty instance, so a new object never holds null
        /// collections.
        /// </summary>
        public ErCiGongShuiFourthItem()
        {
            stationName = "";
            garteRelHuaTing = new List<CommonValueItem>();
            guiHeJiaYuanZY = new List<CommonValueItem>();
            guiHeJiaYuanGY = new List<CommonValueItem>();
            shuXiangMenDiNanQu = new List<CommonValueItem>();
            huAnJiaYuan = new List<CommonValueItem>();
            yuJingYuan = new List<CommonValueItem>();
            shuiMuQingHua = new List<CommonValueItem>();
            sanLiQiao = new List<CommonValueItem>();
            beiJieSheQu = new List<CommonValueItem>();
            zhiJiaoZhongXin = new List<CommonValueItem>();
            fuYiYaJuZY = new List<CommonValueItem>();
            fuYiYaJuGY = new List<CommonValueItem>();
        }
    }
    /// <summary>
    /// Holds 17 point lists. Some base names have two or three variants (DY, ZY, GY, CGY), and each
    /// variant is a separate field, not one list with a tag. For example, jinChenGuoJi has three
    /// fields here: DY, ZY and GY.
    /// </summary>
    public class ErCiGongShuiFourthItem2
    {
        public string stationName;
        public List<CommonValueItem> shengHengGuoJiZY;
        public List<CommonValueItem> shengHengGuoJiGY;
        public List<CommonValueItem> shengHengGuoJiCGY;
        public List<CommonValueItem> shengQingJiaYuan;
        public List<CommonValueItem> leYuDianZi;
        public List<CommonValueItem> qianYFXQ;
        public List<CommonValueItem> renCaiGongYu;
        /// <summary>
        /// The same name also appears in ErCiGongShuiFourthItem. Each class keeps its own list, so
        /// filling one leaves the other's list empty.
        /// </summary>
        public List<CommonValueItem> zhiJiaoZhongXin;
        public List<CommonValueItem> daYuShengjingZY;
        public List<CommonValueItem> daYuShengjingGY;
        public List<CommonValueItem> jinChenGuoJiDY;
        public List<CommonValueItem> jinChenGuoJiZY;
        public List<CommonValueItem> jinChenGuoJiGY;
        public List<CommonValueItem> guiHeJiaYuanZY;
        public List<CommonValueItem> guiHeJiaYuanGY;
        public List<CommonValueItem> fuYiYaJuZY;
        public List<CommonValueItem> fuYiYaJuGY;

        /// <summary>
        /// Creates exactly the 17 lists declared above, in the same order. Every one starts empty,
        /// and stationName starts as an empty string.
        /// </summary>
        public ErCiGongShuiFourthItem2()
        {
            stationName = "";
            shengHengGuoJiZY = new List<CommonValueItem>();
            shengHengGuoJiGY = new List<CommonValueItem>();
            shengHengGuoJiCGY = new List<CommonValueItem>();
            shengQingJiaYuan = new List<CommonValueItem>();
            leYuDianZi = new List<CommonValueItem>();
            qianYFXQ = new List<CommonValueItem>();
            renCaiGongYu = new List<CommonValueItem>();
            zhiJiaoZhongXin = new List<CommonValueItem>();
            daYuShengjingZY = new List<CommonValueItem>();
            daYuShengjingGY = new List<CommonValueItem>();
            jinChenGuoJiDY = new List<CommonValueItem>();
            jinChenGuoJiZY = new List<CommonValueItem>();
            jinChenGuoJiGY = new List<CommonValueItem>();
            guiHeJiaYuanZY = new List<CommonValueItem>();
            guiHeJiaYuanGY = new List<CommonValueItem>();
            fuYiYaJuZY = new List<CommonValueItem>();
            fuYiYaJuGY = new List<CommonValueItem>();
        }
    }
    #endregion
    #region 二次供水 第五干管 
    /// <summary>
    /// Holds 17 point lists. jiaNaLongShang has a single list, while most others come as ZY and GY
    /// pairs. haoDongKaiXuanGongGuan also has a CGY list, and luoQingShuiAn has only a GY list.
    /// </summary>
    public class ErCiGongShuiFifthItem
    {
        public string stationName;
        public List<CommonValueItem> huiQiaoGuoJiZY;
        public List<CommonValueItem> huiQiaoGuoJiGY;
        public List<CommonValueItem> jiaNaLongShang;
        public List<CommonValueItem> yangGuangHaoTingZY;
        public List<CommonValueItem> yangGuangHaoTingGY;
        public List<CommonValueItem> yuDaoXiangZY;
        public List<CommonValueItem> yuDaoXiangGY;
        public List<CommonValueItem> jiuHaoYuanZY;
        public List<CommonValueItem> jiuHaoYuanGY;
        public List<CommonValueItem> zhongYangGongGuanZY;
        public List<CommonValueItem> zhongYangGongGuanGY;
        public List<CommonValueItem> xianDaiChengZY;
        public List<CommonValueItem> xianDaiChengGY;
        public List<CommonValueItem> haoDongKaiXuanGongGuanZY;
        public List<CommonValueItem> haoDongKaiXuanGongGuanGY;
        public List<CommonValueItem> haoDongKaiXuanGongGuanCGY;
        /// <summary>
        /// The only luoQingShuiAn field in this class. No ZY counterpart is declared next to it.
        /// </summary>
        public List<CommonValueItem> luoQingShuiAnGY;

        /// <summary>
        /// Sets all 17 list fields and stationName. No field is left at its default null.
        /// </summary>
        public ErCiGongShuiFifthItem()
        {
            stationName = "";
            huiQiaoGuoJiZY = new List<CommonValueItem>();
            huiQiaoGuoJiGY = new List<CommonValueItem>();
            jiaNaLongShang = new List<CommonValueItem>();
            yangGuangHaoTingZY = new List<CommonValueItem>();
            yangGuangHaoTingGY = new List<CommonValueItem>();
            yuDaoXiangZY = new List<CommonValueItem>();
            yuDaoXiangGY = new List<CommonValueItem>();
            jiuHaoYuanZY = new List<CommonValueItem>();
            jiuHaoYuanGY = new List<CommonValueItem>();
            zhongYangGongGuanZY = new List<CommonValueItem>();
            zhongYangGongGuanGY = new List<CommonValueItem>();
            xianDaiChengZY = new List<CommonValueItem>();
            xianDaiChengGY = new List<CommonValueItem>();
            haoDongKaiXuanGongGuanZY = new List<CommonValueItem>();
            haoDongKaiXuanGongGuanGY = new List<CommonValueItem>();
            haoDongKaiXuanGongGuanCGY = new List<CommonValueItem>();
            luoQingShuiAnGY = new List<CommonValueItem>();
        }
    }
    #endregion
    #region 二次供水 第六干管 
    /// <summary>
    /// Holds 17 point lists. sanLiYang has DY, ZY and GY variants, and maDianXiaoQu has only DY and
    /// ZY. The other four names each have ZY, GY and CGY.
    /// </summary>
    public class ErCiGongShuiSixthItem
    {
        public string stationName;
        public List<CommonValueItem> sanLiYangDY;
        public List<CommonValueItem> sanLiYangZY;
        public List<CommonValueItem> sanLiYangGY;
        public List<CommonValueItem> maDianXiaoQuDY;
        public List<CommonValueItem> maDianXiaoQuZY;
        public List<CommonValueItem> jinQiuHuaDiZY;
        public List<CommonValueItem> jinQiuHuaDiGY;
        public List<CommonValueItem> jinQiuHuaDiCGY;
        public List<CommonValueItem> jinChenYuYuanZY;
        public List<CommonValueItem> jinChenYuYuanGY;
        public List<CommonValueItem> jinChenYuYuanCGY;
        public List<CommonValueItem> biGuiYuanZY;
        public List<CommonValueItem> biGuiYuanGY;
        public List<CommonValueItem> biGuiYuanCGY;
        public List<CommonValueItem> zhenHuaLingXiuChengZY;
        public List<CommonValueItem> zhenHuaLingXiuChengGY;
        public List<CommonValueItem> zhenHuaLingXiuChengCGY;

        /// <summary>
        /// Fills every declared field with an empty value. Callers that add to maDianXiaoQuDY or
        /// any sibling can skip null checks on a freshly built object.
        /// </summary>
        public ErCiGongShuiSixthItem()
        {
            stationName = "";
            sanLiYangDY = new List<CommonValueItem>();
            sanLiYangZY = new List<CommonValueItem>();
            sanLiYangGY = new List<CommonValueItem>();
            maDianXiaoQuDY = new List<CommonValueItem>();
            maDianXiaoQuZY = new List<CommonValueItem>();
            jinQiuHuaDiZY = new List<CommonValueItem>();
            jinQiuHuaDiGY = new List<CommonValueItem>();
            jinQiuHuaDiCGY = new List<CommonValueItem>();
            jinChenYuYuanZY = new List<CommonValueItem>();
            jinChenYuYuanGY = new List<CommonValueItem>();
            jinChenYuYuanCGY = new List<CommonValueItem>();
            biGuiYuanZY = new List<CommonValueItem>();
            biGuiYuanGY = new List<CommonValueItem>();
            biGuiYuanCGY = new List<CommonValueItem>();
            zhenHuaLingXiuChengZY = new List<CommonValueItem>();
            zhenHuaLingXiuChengGY = new List<CommonValueItem>();
            zhenHuaLingXiuChengCGY = new List<CommonValueItem>();
        }
    }
    #endregion
    #region 二次供水 第七干管 
    /// <summary>
    /// Five names have a full ZY, GY and CGY set here. The last two fields, ruiTongJiaYuanDongQu
    /// and jiaNaLongShangWoDe, have no variants.
    /// </summary>
    public class ErCiGongShuiSeventhItem
    {
        public string stationName;
        public List<CommonValueItem> hanLinYuanZY;
        public List<CommonValueItem> hanLinYuanGY;
        public List<CommonValueItem> hanLinYuanCGY;
        public List<CommonValueItem> yiJiaYaoLanZY;
        public List<CommonValueItem> yiJiaYaoLanGY;
        public List<CommonValueItem> yiJiaYaoLanCGY;
        public List<CommonValueItem> hanXuanHongFuZY;
        public List<CommonValueItem> hanXuanHongFuGY;
        public List<CommonValueItem> hanXuanHongFuCGY;
        public List<CommonValueItem> jinChenTianXiZY;
        public List<CommonValueItem> jinChenTianXiGY;
        public List<CommonValueItem> jinChenTianXiCGY;
        public List<CommonValueItem> chengQianYueFuZY;
        public List<CommonValueItem> chengQianYueFuGY;
        public List<CommonValueItem> chengQianYueFuCGY;
        public List<CommonValueItem> ruiTongJiaYuanDongQu;
        /// <summary>
        /// This is a different field from jiaNaLongShang in ErCiGongShuiFifthItem. The two share no
        /// data.
        /// </summary>
        public List<CommonValueItem> jiaNaLongShangWoDe;
        /// <summary>
        /// Creates all 17 lists declared above, so a new instance exposes only empty collections.
        /// </summary>
        public ErCiGongShuiSeventhItem()
        {
            stationName = "";
            hanLinYuanZY = new List<CommonValueItem>();
            hanLinYuanGY = new List<CommonValueItem>();
            hanLinYuanCGY = new List<CommonValueItem>();
            yiJiaYaoLanZY = new List<CommonValueItem>();
            yiJiaYaoLanGY = new List<CommonValueItem>();
            yiJiaYaoLanCGY = new List<CommonValueItem>();
            hanXuanHongFuZY = new List<CommonValueItem>();
            hanXuanHongFuGY = new List<CommonValueItem>();
            hanXuanHongFuCGY = new List<CommonValueItem>();
            jinChenTianXiZY = new List<CommonValueItem>();
            jinChenTianXiGY = new List<CommonValueItem>();
            jinChenTianXiCGY = new List<CommonValueItem>();
            chengQianYueFuZY = new List<CommonValueItem>();
            chengQianYueFuGY = new List<CommonValueItem>();
            chengQianYueFuCGY = new List<CommonValueItem>();
            ruiTongJiaYuanDongQu = new List<CommonValueItem>();
            jiaNaLongShangWoDe = new List<CommonValueItem>();
        }
    }
    #endregion
    #region 二次供水 第八干管 
    /// <summary>
    /// The smallest group: five lists. All five names also appear in ErCiGongShuiFourthItem, but
    /// each object keeps its own separate list instances.
    /// </summary>
    public class ErCiGongShuiEighthItem
    {
        public string stationName;
        public List<CommonValueItem> shuiMuQingHua;
        public List<CommonValueItem> shuXiangMenDiNanQu;
        public List<CommonValueItem> yuJingYuan;
        public List<CommonValueItem> sanLiQiao;
        public List<CommonValueItem> beiJieSheQu;
        /// <summary>
        /// Sets stationName and all five lists. Adding a field without adding it here leaves that
        /// one field null.
        /// </summary>
        public ErCiGongShuiEighthItem()
        {
            stationName = "";
            shuiMuQingHua = new List<CommonValueItem>();
            shuXiangMenDiNanQu = new List<CommonValueItem>();
            yuJingYuan = new List<CommonValueItem>();
            sanLiQiao = new List<CommonValueItem>();
            beiJieSheQu = new List<CommonValueItem>();
        }
    }
    #endregion
    #region 水质在线
    /// <summary>
    /// Eight point lists. shengQingJiaYuan is also declared in ErCiGongShuiFourthItem2, as an
    /// independent list of its own.
    /// </summary>
    public class ShuiZhiZaiXianItem
    {
        public string stationName;
        public List<CommonValueItem> fangSiZhenZF;
        public List<CommonValueItem> gaoXinQuGWH;
        public List<CommonValueItem> juZhenZhenZF;
        public List<CommonValueItem> renMinZalnoVio;
        public List<CommonValueItem> shengQingJiaYuan;
        public List<CommonValueItem> xinDianZhenZF;
        public List<CommonValueItem> garteRelBinGuan;
        public List<CommonValueItem> shuiLiJu;

        /// <summary>
        /// Does not create the lists in the order they are declared: shengQingJiaYuan comes last.
        /// Each assignment stands alone, so the order has no effect, and all eight lists still
        /// start empty.
        /// </summary>
        public ShuiZhiZaiXianItem()
        {
            stationName = "";
            fangSiZhenZF = new List<CommonValueItem>();
            gaoXinQuGWH = new List<CommonValueItem>();
            juZhenZhenZF = new List<CommonValueItem>();
            renMinZalnoVio = new List<CommonValueItem>();
            xinDianZhenZF = new List<CommonValueItem>();
            garteRelBinGuan = new List<CommonValueItem>();
            shuiLiJu = new List<CommonValueItem>();
            // When this class gets a new field, check the whole block against the declarations.
            // Checking only the end is not enough, because the order already differs from the
            // declaration order.
            shengQingJiaYuan = new List<CommonValueItem>();

        }
    }
    #endregion
    #region 农村供水 加压泵站
    /// <summary>
    /// Unlike the classes above, each list here is named for a kind of value rather than a place.
    /// One instance holds six value lists for a single station, which is named by stationName.
    /// </summary>
    public class NongCunJiaYaBengItem
    {
        public string stationName;
        public List<CommonValueItem> sheDingYaLi;
        public List<CommonValueItem> jinShuiYaLi;
        public List<CommonValueItem> chuShuiYaLi;
        public List<CommonValueItem> leiJiLiuLiang;
        public List<CommonValueItem> shunShiLiuLiang;
        public List<CommonValueItem> fanHuiPinLv;
        /// <summary>
        /// Creates all six value lists empty. An empty list means no items have been added for that
        /// value yet.
        /// </summary>
        public NongCunJiaYaBengItem()
        {
            stationName = "";
            sheDingYaLi = new List<CommonValueItem>();
            jinShuiYaLi = new List<CommonValueItem>();
            chuShuiYaLi = new List<CommonValueItem>();
            leiJiLiuLiang = new List<CommonValueItem>();
            shunShiLiuLiang = new List<CommonValueItem>();
            fanHuiPinLv = new List<CommonValueItem>();
        }
    }
    #endregion
    #region 一次供水 管网监测点 不含马村点位
    /// <summary>
    /// Fifteen point lists, of which jianCeDian18 is named with a number rather than a place. The
    /// other GuanWangJianCeDian classes also hold fifteen lists each, all with different field
    /// names.
    /// </summary>
    public class GuanWangJianCeDianOne
    {
        public string stationName;
        public List<CommonValueItem> guaZhangShuiBiaoJin;
        public List<CommonValueItem> tuZhuangShuiBiaoJin;
        public List<CommonValueItem> liuLiMiao;
        public List<CommonValueItem> jiaoZhaiZi;
        public List<CommonValueItem> siZhuangDongNan;
        public List<CommonValueItem> mengZhuang;
        public List<CommonValueItem> fenWangDong;
        public List<CommonValueItem> xiPuTianHe;
        /// <summary>
        /// The numeric suffix is part of the field name. Any code that looks the field up by name
        /// has to use exactly this spelling.
        /// </summary>
        public List<CommonValueItem> jianCeDian18;
        public List<CommonValueItem> jinZhuang;
        public List<CommonValueItem> fangShiShuiYuanJin;
        public List<CommonValueItem> xianFeng;
        public List<CommonValueItem> liuQiaoXi;
        public List<CommonValueItem> wangXinJin;
        public List<CommonValueItem> cuiLi;
        /// <summary>
        /// Creates all fifteen lists. None are shared with instances of the other
        /// GuanWangJianCeDian classes.
        /// </summary>
        public GuanWangJianCeDianOne()
        {
            stationName = "";
            guaZhangShuiBiaoJin = new List<CommonValueItem>();
            tuZhuangShuiBiaoJin = new List<CommonValueItem>();
            liuLiMiao = new List<CommonValueItem>();
            jiaoZhaiZi = new List<CommonValueItem>();
            siZhuangDongNan = new List<CommonValueItem>();
            mengZhuang = new List<CommonValueItem>();
            fenWangDong = new List<CommonValueItem>();
            xiPuTianHe = new List<CommonValueItem>();
            jianCeDian18 = new List<CommonValueItem>();
            jinZhuang = new List<CommonValueItem>();
            fangShiShuiYuanJin = new List<CommonValueItem>();
            xianFeng = new List<CommonValueItem>();
            liuQiaoXi = new List<CommonValueItem>();
            wangXinJin = new List<CommonValueItem>();
            cuiLi = new List<CommonValueItem>();

        }
    }
    /// <summary>
    /// Fifteen point lists. The constructor creates them in a slightly different order from the
    /// declarations.
    /// </summary>
    public class GuanWangJianCeDianTwo
    {
        public string stationName;
        public List<CommonValueItem> chengZhaiShuiBiaoJin;
        public List<CommonValueItem> zhangAnXi;
        public List<CommonValueItem> shiZhongBanJin;
        public List<CommonValueItem> dongXiaoWang;
        public List<CommonValueItem> yuanYingXiaoMai;
        public List<CommonValueItem> qianHe;
        public List<CommonValueItem> cheZhanSheQu;
        public List<CommonValueItem> binHe;
        public List<CommonValueItem> xiaoWu;
        public List<CommonValueItem> qianJiaJin;
        public List<CommonValueItem> suiZhuangBiaoJin;
        public List<CommonValueItem> xinDian;
        public List<CommonValueItem> yangQiaoSheQu;
        public List<CommonValueItem> tianXin;
        public List<CommonValueItem> biZhuangShuiBiaoJin;
        /// <summary>
        /// tianXin and biZhuangShuiBiaoJin are created before xinDian and yangQiaoSheQu, which is
        /// the reverse of their declaration order. The order changes nothing, and all fifteen lists
        /// still start empty.
        /// </summary>
        public GuanWangJianCeDianTwo()
        {
            stationName = "";
            chengZhaiShuiBiaoJin = new List<CommonValueItem>();
            zhangAnXi = new List<CommonValueItem>();
            shiZhongBanJin = new List<CommonValueItem>();
            dongXiaoWang = new List<CommonValueItem>();
            yuanYingXiaoMai = new List<CommonValueItem>();
            qianHe = new List<CommonValueItem>();
            cheZhanSheQu = new List<CommonValueItem>();
            binHe = new List<CommonValueItem>();
            xiaoWu = new List<CommonValueItem>();
            qianJiaJin = new List<CommonValueItem>();
            suiZhuangBiaoJin = new List<CommonValueItem>();
            // If you reorder or add fields, count the assignments against the fifteen
            // declarations. Do not rely on their position.
            tianXin = new List<CommonValueItem>();
            biZhuangShuiBiaoJin = new List<CommonValueItem>();
            xinDian = new List<CommonValueItem>();
            yangQiaoSheQu = new List<CommonValueItem>();
        }
    }
    /// <summary>
    /// Fifteen point lists. One of them, BeiQiuShuiBiaoJin, starts with a capital letter, unlike
    /// all the other fields.
    /// </summary>
    public class GuanWangJianCeDianThree
    {
        public string stationName;
        public List<CommonValueItem> chenLou;
        public List<CommonValueItem> piLiShuiBiaoJin;
        public List<CommonValueItem> lunZhenYuZhuangJin;
        public List<CommonValueItem> wangZiFu;
        public List<CommonValueItem> liuZhuangJin;
        public List<CommonValueItem> geHuTun;
        public List<CommonValueItem> shiTunZhangWangJin;
        public List<CommonValueItem> maMiao;
        public List<CommonValueItem> shiTunBianYaQiNan;
        public List<CommonValueItem> zhangAnShuiBiaoJin;
        /// <summary>
        /// The capitalised spelling is the actual field name. Any code that matches fields by name
        /// with case-sensitive comparison has to use this exact form.
        /// </summary>
        public List<CommonValueItem> BeiQiuShuiBiaoJin;
        public List<CommonValueItem> houWangJin;
        public List<CommonValueItem> shiTunBianYaQiBei;
        public List<CommonValueItem> siJiSheQu;
        public List<CommonValueItem> hongXing;

        /// <summary>
        /// Assigns all fifteen lists and stationName, so no field of a new instance is null.
        /// </summary>
        public GuanWangJianCeDianThree()
        {
            stationName = "";
            chenLou = new List<CommonValueItem>();
            piLiShuiBiaoJin = new List<CommonValueItem>();
            lunZhenYuZhuangJin = new List<CommonValueItem>();
            wangZiFu = new List<CommonValueItem>();
            liuZhuangJin = new List<CommonValueItem>();
            geHuTun = new List<CommonValueItem>();
            shiTunZhangWangJin = new List<CommonValueItem>();
            maMiao = new List<CommonValueItem>();
            shiTunBianYaQiNan = new List<CommonValueItem>();
            zhangAnShuiBiaoJin = new List<CommonValueItem>();
            BeiQiuShuiBiaoJin = new List<CommonValueItem>();
            houWangJin = new List<CommonValueItem>();
            shiTunBianYaQiBei = new List<CommonValueItem>();
            siJiSheQu = new List<CommonValueItem>();
            hongXing = new List<CommonValueItem>();
        }
    }

    /// <summary>
    /// Fifteen point lists. sanLiYang here is a single list and has no tie to the sanLiYangDY, ZY
    /// and GY fields in ErCiGongShuiSixthItem.
    /// </summary>
    public class GuanWangJianCeDianFour
    {
        public string stationName;
        public List<CommonValueItem> daPang;
        public List<CommonValueItem> wangZiFuNan;
        public List<CommonValueItem> nanSun;
        public List<CommonValueItem> juZhenTieLuXiSiZhuang;
        public List<CommonValueItem> xinZhaiSheQu;
        public List<CommonValueItem> juZhenJin;
        public List<CommonValueItem> wangZhuangJin;
        /// <summary>
        /// Named with a number, as jianCeDian18 is in GuanWangJianCeDianOne. The suffix must be
        /// kept exactly wherever the field is referred to by name.
        /// </summary>
        public List<CommonValueItem> jianCeDian57;
        public List<CommonValueItem> sanLiYang;
        public List<CommonValueItem> yaoZhuangYaLiBianSongQi;
        public List<CommonValueItem> xingDianShuiBiaoJin;
        public List<CommonValueItem> jinZhuangShuiBiaoJin;
        public List<CommonValueItem> xinShuangShuiBiaoJin;
        public List<CommonValueItem> zhangZhuangShuiBiaoJin;
        public List<CommonValueItem> liangYongXiXiaoZhang;

        /// <summary>
        /// Creates all fifteen lists, one per declared field, each starting empty.
        /// </summary>
        public GuanWangJianCeDianFour()
        {
            stationName = "";
            daPang = new List<CommonValueItem>();
            wangZiFuNan = new List<CommonValueItem>();
            nanSun = new List<CommonValueItem>();
            juZhenTieLuXiSiZhuang = new List<CommonValueItem>();
            xinZhaiSheQu = new List<CommonValueItem>();
            juZhenJin = new List<CommonValueItem>();
            wangZhuangJin = new List<CommonValueItem>();
            jianCeDian57 = new List<CommonValueItem>();
            sanLiYang = new List<CommonValueItem>();
            yaoZhuangYaLiBianSongQi = new List<CommonValueItem>();
            xingDianShuiBiaoJin = new List<CommonValueItem>();
            jinZhuangShuiBiaoJin = new List<CommonValueItem>();
            xinShuangShuiBiaoJin = new List<CommonValueItem>();
            zhangZhuangShuiBiaoJin = new List<CommonValueItem>();
            liangYongXiXiaoZhang = new List<CommonValueItem>();
        }
    }
    #endregion
}
