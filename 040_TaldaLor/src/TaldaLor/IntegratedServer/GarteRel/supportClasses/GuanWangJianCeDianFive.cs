/*
 * Holds one stationName and eleven CommonValueItem lists, one per named point. There is no logic
 * beyond setting them up.
 */
using System;
using System.Collections.Generic;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class GuanWangJianCeDianFive
    {
        /// <summary>
        /// Defaults to "" and is independent of the names carried by the items in the lists.
        /// </summary>
        public String stationName;
        public List<CommonValueItem> liangMiao;
        public List<CommonValueItem> qianYouFangJin;
        public List<CommonValueItem> liTunJie;
        public List<CommonValueItem> lunZhenBeiJieJin;
        public List<CommonValueItem> zhangLiDian;
        public List<CommonValueItem> qiYao;
        public List<CommonValueItem> nanDianShuiBiaoJin;
        public List<CommonValueItem> xiaoShiLiuSheQu;
        public List<CommonValueItem> fangShiSheQuShuiBiaoJin;
        public List<CommonValueItem> sunQiao;
        public List<CommonValueItem> anRenJie;

        /// <summary>
        /// Sets stationName to "" and creates each of the eleven lists empty, so items can be
        /// appended at once. Any new list field needs its own line here, or it stays null.
        /// </summary>
        public GuanWangJianCeDianFive()
        {
            this.stationName = "";
            this.liangMiao = new List<CommonValueItem>();
            this.qianYouFangJin = new List<CommonValueItem>();
            this.liTunJie = new List<CommonValueItem>();
            this.lunZhenBeiJieJin = new List<CommonValueItem>();
            this.zhangLiDian = new List<CommonValueItem>();
            this.qiYao = new List<CommonValueItem>();
            this.nanDianShuiBiaoJin = new List<CommonValueItem>();
            this.xiaoShiLiuSheQu = new List<CommonValueItem>();
            this.fangShiSheQuShuiBiaoJin = new List<CommonValueItem>();
            this.sunQiao = new List<CommonValueItem>();
            this.anRenJie = new List<CommonValueItem>();
        }
    }
}
