/*
 * Holds a stationName and fourteen CommonValueItem lists. It keeps nine point names from
 * GuanWangJianCeDianFive but drops qianYouFangJin and liTunJie, which appear in
 * GuanWangJianCeDianFour2 instead. It also adds five others, so the two types are not
 * interchangeable.
 */
using System;
using System.Collections.Generic;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class GuanWangJianCeDianFive2
    {
        public String stationName;
        public List<CommonValueItem> liangMiao;
        public List<CommonValueItem> lunZhenBeiJieJin;
        public List<CommonValueItem> zhangLiDian;
        public List<CommonValueItem> qiYao;
        public List<CommonValueItem> nanDianShuiBiaoJin;
        public List<CommonValueItem> xiaoShiLiuSheQu;
        public List<CommonValueItem> fangShiSheQuShuiBiaoJin;
        public List<CommonValueItem> xinZhaiJiaYaBengZhan;
        public List<CommonValueItem> liangJiaJiaYaBengZhan;
        public List<CommonValueItem> lunZhenJiaYaBengZhan;
        public List<CommonValueItem> sunQiao;
        public List<CommonValueItem> anRenJie;
        public List<CommonValueItem> longWangLi;
        public List<CommonValueItem> liFaQiao;

        /// <summary>
        /// Creates all fourteen lists empty and sets stationName to "". No field is null after
        /// construction, and each instance owns its lists. Adding a field means adding its line
        /// here too.
        /// </summary>
        public GuanWangJianCeDianFive2()
        {
            this.stationName = "";
            this.liangMiao = new List<CommonValueItem>();
            this.lunZhenBeiJieJin = new List<CommonValueItem>();
            this.zhangLiDian = new List<CommonValueItem>();
            this.qiYao = new List<CommonValueItem>();
            this.nanDianShuiBiaoJin = new List<CommonValueItem>();
            this.xiaoShiLiuSheQu = new List<CommonValueItem>();
            this.fangShiSheQuShuiBiaoJin = new List<CommonValueItem>();
            this.xinZhaiJiaYaBengZhan = new List<CommonValueItem>();
            this.liangJiaJiaYaBengZhan = new List<CommonValueItem>();
            this.lunZhenJiaYaBengZhan = new List<CommonValueItem>();
            this.sunQiao = new List<CommonValueItem>();
            this.anRenJie = new List<CommonValueItem>();
            this.longWangLi = new List<CommonValueItem>();
            this.liFaQiao = new List<CommonValueItem>();
        }
    }
}
