/*
 * Holds a stationName and fifteen CommonValueItem lists, one per named point. Its qianYouFangJin
 * and liTunJie share names with lists in GuanWangJianCeDianFive. There is no behaviour beyond
 * construction.
 */
using System;
using System.Collections.Generic;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class GuanWangJianCeDianFour2
    {
        /// <summary>
        /// Starts empty and is not derived from the items in the lists.
        /// </summary>
        public String stationName;
        public List<CommonValueItem> nanSun;
        public List<CommonValueItem> juZhenTieLuXiSiZhuang;
        public List<CommonValueItem> xinZhaiSheQu;
        public List<CommonValueItem> juZhenJin;
        public List<CommonValueItem> wangZhuangJin;
        public List<CommonValueItem> jianCeDian57;
        public List<CommonValueItem> sanLiYang;
        public List<CommonValueItem> yaoZhuangYaLiBianSongQi;
        public List<CommonValueItem> xingDianShuiBiaoJin;
        public List<CommonValueItem> jinZhuangShuiBiaoJin;
        public List<CommonValueItem> xinShuangShuiBiaoJin;
        public List<CommonValueItem> zhangZhuangShuiBiaoJin;
        public List<CommonValueItem> liangYongXiXiaoZhang;
        public List<CommonValueItem> qianYouFangJin;
        public List<CommonValueItem> liTunJie;

        /// <summary>
        /// Sets stationName to "" and gives each of the fifteen lists a fresh empty instance, so
        /// code can append readings without null checks and instances never share a list. A list
        /// declared above but missing here would stay null.
        /// </summary>
        public GuanWangJianCeDianFour2()
        {
            this.stationName = "";
            this.nanSun = new List<CommonValueItem>();
            this.juZhenTieLuXiSiZhuang = new List<CommonValueItem>();
            this.xinZhaiSheQu = new List<CommonValueItem>();
            this.juZhenJin = new List<CommonValueItem>();
            this.wangZhuangJin = new List<CommonValueItem>();
            this.jianCeDian57 = new List<CommonValueItem>();
            this.sanLiYang = new List<CommonValueItem>();
            this.yaoZhuangYaLiBianSongQi = new List<CommonValueItem>();
            this.xingDianShuiBiaoJin = new List<CommonValueItem>();
            this.jinZhuangShuiBiaoJin = new List<CommonValueItem>();
            this.xinShuangShuiBiaoJin = new List<CommonValueItem>();
            this.zhangZhuangShuiBiaoJin = new List<CommonValueItem>();
            this.liangYongXiXiaoZhang = new List<CommonValueItem>();
            this.qianYouFangJin = new List<CommonValueItem>();
            this.liTunJie = new List<CommonValueItem>();
        }
    }
}
