/*
 * Holds a stationName and fifteen CommonValueItem lists, one per named point. There is no logic
 * beyond construction.
 */
using System;
using System.Collections.Generic;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class GuanWangJianCeDianTwo2
    {
        /// <summary>
        /// Defaults to ""; nothing here ties it to the contents of the lists.
        /// </summary>
        public String stationName;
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
        public List<CommonValueItem> chenLou;

        /// <summary>
        /// Sets stationName to "" and gives each of the fifteen lists its own empty instance, so
        /// appending works immediately and no list is shared. A new list field needs a matching
        /// line here, or it stays null.
        /// </summary>
        public GuanWangJianCeDianTwo2()
        {
            this.stationName = "";
            this.zhangAnXi = new List<CommonValueItem>();
            this.shiZhongBanJin = new List<CommonValueItem>();
            this.dongXiaoWang = new List<CommonValueItem>();
            this.yuanYingXiaoMai = new List<CommonValueItem>();
            this.qianHe = new List<CommonValueItem>();
            this.cheZhanSheQu = new List<CommonValueItem>();
            this.binHe = new List<CommonValueItem>();
            this.xiaoWu = new List<CommonValueItem>();
            this.qianJiaJin = new List<CommonValueItem>();
            this.suiZhuangBiaoJin = new List<CommonValueItem>();
            this.xinDian = new List<CommonValueItem>();
            this.yangQiaoSheQu = new List<CommonValueItem>();
            this.tianXin = new List<CommonValueItem>();
            this.biZhuangShuiBiaoJin = new List<CommonValueItem>();
            this.chenLou = new List<CommonValueItem>();
        }
    }
}
