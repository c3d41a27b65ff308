/*
 * Bundles readings for one group of stations: a stationName and seventeen lists of
 * CommonValueItem, one list per named measuring point. The type only holds data, and which
 * readings go into which list is decided by the code that fills it.
 */
using System;
using System.Collections.Generic;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class ChengQuLiuLiangJiItem
    {
        /// <summary>
        /// Starts as "" and is separate from the stationName inside each CommonValueItem; nothing
        /// here keeps the two in step.
        /// </summary>
        public String stationName;
        public List<CommonValueItem> shiTunSheQu;
        public List<CommonValueItem> longZeSYXX;
        public List<CommonValueItem> yingBinHanHuai;
        public List<CommonValueItem> yingBinLu;
        public List<CommonValueItem> dianShiTaZhuGuan;
        public List<CommonValueItem> qiLuZhongXue;
        public List<CommonValueItem> beiJieZhuGuan;
        public List<CommonValueItem> gongAnJuXiMen;
        public List<CommonValueItem> jinKaiDaSha;
        public List<CommonValueItem> maoYiDaSha;
        public List<CommonValueItem> gaoJinQiaoNan;
        public List<CommonValueItem> gaoJinQiaoBei;
        public List<CommonValueItem> zhiYeJiaoYu;
        public List<CommonValueItem> shiZhongXingZhen;
        public List<CommonValueItem> renMinLuZhuGuan;
        public List<CommonValueItem> jiDiGang;
        public List<CommonValueItem> tongQuLu;

        /// <summary>
        /// Gives every list field its own new empty list, so callers can Add at once and no two
        /// instances share a list. A list field added above without a matching line here stays
        /// null.
        /// </summary>
        public ChengQuLiuLiangJiItem()
        {
            this.stationName = "";
            this.shiTunSheQu = new List<CommonValueItem>();
            this.longZeSYXX = new List<CommonValueItem>();
            this.yingBinHanHuai = new List<CommonValueItem>();
            this.yingBinLu = new List<CommonValueItem>();
            this.dianShiTaZhuGuan = new List<CommonValueItem>();
            this.qiLuZhongXue = new List<CommonValueItem>();
            this.beiJieZhuGuan = new List<CommonValueItem>();
            this.gongAnJuXiMen = new List<CommonValueItem>();
            this.jinKaiDaSha = new List<CommonValueItem>();
            this.maoYiDaSha = new List<CommonValueItem>();
            this.gaoJinQiaoNan = new List<CommonValueItem>();
            this.gaoJinQiaoBei = new List<CommonValueItem>();
            this.zhiYeJiaoYu = new List<CommonValueItem>();
            this.shiZhongXingZhen = new List<CommonValueItem>();
            this.renMinLuZhuGuan = new List<CommonValueItem>();
            this.jiDiGang = new List<CommonValueItem>();
            this.tongQuLu = new List<CommonValueItem>();
        }
    }
}
