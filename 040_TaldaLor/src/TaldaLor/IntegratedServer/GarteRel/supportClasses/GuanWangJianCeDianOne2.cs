/*
 * Holds a stationName and sixteen CommonValueItem lists, one per named point. The type carries
 * data only.
 */
using System;
using System.Collections.Generic;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class GuanWangJianCeDianOne2
    {
        /// <summary>
        /// Defaults to "" and is set independently of the stationName that each CommonValueItem
        /// carries.
        /// </summary>
        public String stationName;
        public List<CommonValueItem> guaZhangShuiBiaoJin;
        public List<CommonValueItem> tuZhuangShuiBiaoJin;
        public List<CommonValueItem> liuLiMiao;
        public List<CommonValueItem> jiaoZhaiZi;
        public List<CommonValueItem> siZhuangDongNan;
        public List<CommonValueItem> mengZhuang;
        public List<CommonValueItem> fenWangDong;
        public List<CommonValueItem> xiPuTianHe;
        public List<CommonValueItem> jianCeDian18;
        public List<CommonValueItem> jinZhuang;
        public List<CommonValueItem> fangShiShuiYuanJin;
        public List<CommonValueItem> xianFeng;
        public List<CommonValueItem> liuQiaoXi;
        public List<CommonValueItem> wangXinJin;
        public List<CommonValueItem> cuiLi;
        public List<CommonValueItem> chengZhaiShuiBiaoJin;

        /// <summary>
        /// Creates all sixteen lists as new empty instances in declaration order. After
        /// construction no list is null and none is shared between instances. A list field added
        /// without a line here stays null.
        /// </summary>
        public GuanWangJianCeDianOne2()
        {
            this.stationName = "";
            this.guaZhangShuiBiaoJin = new List<CommonValueItem>();
            this.tuZhuangShuiBiaoJin = new List<CommonValueItem>();
            this.liuLiMiao = new List<CommonValueItem>();
            this.jiaoZhaiZi = new List<CommonValueItem>();
            this.siZhuangDongNan = new List<CommonValueItem>();
            this.mengZhuang = new List<CommonValueItem>();
            this.fenWangDong = new List<CommonValueItem>();
            this.xiPuTianHe = new List<CommonValueItem>();
            this.jianCeDian18 = new List<CommonValueItem>();
            this.jinZhuang = new List<CommonValueItem>();
            this.fangShiShuiYuanJin = new List<CommonValueItem>();
            this.xianFeng = new List<CommonValueItem>();
            this.liuQiaoXi = new List<CommonValueItem>();
            this.wangXinJin = new List<CommonValueItem>();
            this.cuiLi = new List<CommonValueItem>();
            this.chengZhaiShuiBiaoJin = new List<CommonValueItem>();
        }
    }
}
