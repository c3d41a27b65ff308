/*
 * Holds a stationName and sixteen CommonValueItem lists, one per named point. Unlike the other
 * fields, BeiQiuShuiBiaoJin begins with a capital letter, so anything that finds members by name
 * must match that case exactly.
 */
using System;
using System.Collections.Generic;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class GuanWangJianCeDianThree2
    {
        /// <summary>
        /// Starts as "" rather than null.
        /// </summary>
        public String stationName;
        public List<CommonValueItem> piLiShuiBiaoJin;
        public List<CommonValueItem> lunZhenYuZhuangJin;
        public List<CommonValueItem> wangZiFu;
        public List<CommonValueItem> liuZhuangJin;
        public List<CommonValueItem> geHuTun;
        public List<CommonValueItem> shiTunZhangWangJin;
        public List<CommonValueItem> maMiao;
        public List<CommonValueItem> shiTunBianYaQiNan;
        public List<CommonValueItem> zhangAnShuiBiaoJin;
        public List<CommonValueItem> BeiQiuShuiBiaoJin;
        public List<CommonValueItem> houWangJin;
        public List<CommonValueItem> shiTunBianYaQiBei;
        public List<CommonValueItem> siJiSheQu;
        public List<CommonValueItem> hongXing;
        public List<CommonValueItem> daPang;
        public List<CommonValueItem> wangZiFuNan;

        /// <summary>
        /// Creates each of the sixteen lists empty, so readings can be appended at once and
        /// instances never share a list. Any list field not listed here would be left null.
        /// </summary>
        public GuanWangJianCeDianThree2()
        {
            this.stationName = "";
            this.piLiShuiBiaoJin = new List<CommonValueItem>();
            this.lunZhenYuZhuangJin = new List<CommonValueItem>();
            this.wangZiFu = new List<CommonValueItem>();
            this.liuZhuangJin = new List<CommonValueItem>();
            this.geHuTun = new List<CommonValueItem>();
            this.shiTunZhangWangJin = new List<CommonValueItem>();
            this.maMiao = new List<CommonValueItem>();
            this.shiTunBianYaQiNan = new List<CommonValueItem>();
            this.zhangAnShuiBiaoJin = new List<CommonValueItem>();
            this.BeiQiuShuiBiaoJin = new List<CommonValueItem>();
            this.houWangJin = new List<CommonValueItem>();
            this.shiTunBianYaQiBei = new List<CommonValueItem>();
            this.siJiSheQu = new List<CommonValueItem>();
            this.hongXing = new List<CommonValueItem>();
            this.daPang = new List<CommonValueItem>();
            this.wangZiFuNan = new List<CommonValueItem>();
        }
    }
}
