/*
 * Declares one report as serializable data contracts: a header result holding three row lists, one
 * item type per list, and small results for saving and exporting. The header's constructor only
 * allocates empty lists. Init resets every text field and refills the lists with fixed row labels
 * and blank values, so a caller that wants a filled-in template must call Init, and anything
 * already in the lists is replaced. All quantities are carried as strings, so nothing in this file
 * parses or adds them.
 */
using System.Collections.Generic;

namespace CityServer.IntegratedServer
{
    // 获取供水量报表信息的结果（头）
    [System.Runtime.Serialization.DataContractAttribute()]
    public class GetGongShuiLiangReportInfoResult
    {
        /// <summary>
        /// The Order values fix the sequence in which members are serialized, so a new member needs
        /// an unused Order value placed where it should appear.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string message;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string date;

        // 供水
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public List<GongShuiLiangItem> gongShuiLiang;
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string zuiGaoRiGongShui;
        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public string gongShuiLiangBeiZhu;

        // 调水
        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public List<DiaoShuiLiangItem> diaoShuiLiang;

        // 用水
        [System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
        public List<YongShuiLiangItem> yongShuiLiang;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 8)]
        public string bianZhi;
        [System.Runtime.Serialization.DataMemberAttribute(Order = 9)]
        public string jiaoHe;
        [System.Runtime.Serialization.DataMemberAttribute(Order = 10)]
        public string buMen;


        /// <summary>
        /// Only the three lists are allocated here. success stays false and every string field
        /// stays null until Init or the caller sets them.
        /// </summary>
        public GetGongShuiLiangReportInfoResult()
        {
            gongShuiLiang = new List<GongShuiLiangItem>();
            diaoShuiLiang = new List<DiaoShuiLiangItem>();
            yongShuiLiang = new List<YongShuiLiangItem>();
        }

        /// <summary>
        /// Turns the object into a blank template. success is set to true before any data exists,
        /// and every text field becomes empty except buMen, which gets a fixed label. Each list is
        /// replaced by a new one whose row labels are fixed and whose value columns are empty
        /// strings.
        /// </summary>
        public void Init()
        {
            success = true;
            message = "";
            zuiGaoRiGongShui = "";
            gongShuiLiangBeiZhu = "";
            date = "";
            bianZhi = "";
            jiaoHe = "";
            buMen = "供水服务调度（指挥）中心";

            // Twelve rows in a fixed order, each with its label in the first field and four empty
            // value strings. These labels are among the names the formula texts further down refer
            // to.
            gongShuiLiang = new List<GongShuiLiangItem>();
            gongShuiLiang.Add(new GongShuiLiangItem("虹桥", "", "", "", ""));
            gongShuiLiang.Add(new GongShuiLiangItem("城北", "", "", "", ""));
            gongShuiLiang.Add(new GongShuiLiangItem("临城", "", "", "", ""));
            gongShuiLiang.Add(new GongShuiLiangItem("平阳浦", "", "", "", ""));
            gongShuiLiang.Add(new GongShuiLiangItem("应家湾", "", "", "", ""));
            gongShuiLiang.Add(new GongShuiLiangItem("普陀山", "", "", "", ""));
            gongShuiLiang.Add(new GongShuiLiangItem("金塘", "", "", "", ""));
            gongShuiLiang.Add(new GongShuiLiangItem("岛北", "", "", "", ""));
            gongShuiLiang.Add(new GongShuiLiangItem("南洞", "", "", "", ""));
            gongShuiLiang.Add(new GongShuiLiangItem("展茅", "", "", "", ""));
            gongShuiLiang.Add(new GongShuiLiangItem("岱山公司", "", "", "", ""));
            gongShuiLiang.Add(new GongShuiLiangItem("总公司", "", "", "", ""));

            // Nine rows built the same way. The formula texts below add or subtract these labels;
            // for example, the first formula names three of them.
            diaoShuiLiang = new List<DiaoShuiLiangItem>();
            diaoShuiLiang.Add(new DiaoShuiLiangItem("定沈", "", "", "", ""));
            diaoShuiLiang.Add(new DiaoShuiLiangItem("定白", "", "", "", ""));
            diaoShuiLiang.Add(new DiaoShuiLiangItem("定岑", "", "", "", ""));
            diaoShuiLiang.Add(new DiaoShuiLiangItem("临沈(荷花)", "", "", "", ""));
            diaoShuiLiang.Add(new DiaoShuiLiangItem("临沈(海运)", "", "", "", ""));
            diaoShuiLiang.Add(new DiaoShuiLiangItem("临定", "", "", "", ""));
            diaoShuiLiang.Add(new DiaoShuiLiangItem("岛岑", "", "", "", ""));
            diaoShuiLiang.Add(new DiaoShuiLiangItem("调普陀山", "", "", "", ""));
            diaoShuiLiang.Add(new DiaoShuiLiangItem("调朱家尖", "", "", "", ""));


            // Eight rows whose last field holds a formula as plain text. The first formula adds
            // two labels from the first list and one from the second, and subtracts three more
            // from the second. Nothing here evaluates these strings, and the last row carries a
            // dash placeholder instead of a formula.
            yongShuiLiang = new List<YongShuiLiangItem>();
            yongShuiLiang.Add(new YongShuiLiangItem("定海", "", "", "公式=虹桥+城北+临定-定沈-定白-定岑"));
            yongShuiLiang.Add(new YongShuiLiangItem("临城", "", "", "公式=临城-临沈(荷花、海运)-临定"));
            yongShuiLiang.Add(new YongShuiLiangItem("普陀", "", "", "公式=平阳浦+展茅+普陀山+临沈(荷花)"));
            yongShuiLiang.Add(new YongShuiLiangItem("岛北", "", "", "公式=岛北-岛岑+定白"));
            yongShuiLiang.Add(new YongShuiLiangItem("岑港", "", "", "公式=定岑+岛岑"));
            yongShuiLiang.Add(new YongShuiLiangItem("金塘", "", "", "公式=金塘"));
            yongShuiLiang.Add(new YongShuiLiangItem("岱山", "", "", "公式=岱山公司"));
            yongShuiLiang.Add(new YongShuiLiangItem("合计", "", "", "-------"));

        }
    }

    // 获取水厂日供水量 条目
    [System.Runtime.Serialization.DataContractAttribute()]
    public class GongShuiLiangItem
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public string shuiChang;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string benZhouZongLiang;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string benZhouRiJun;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string shangZhouRiJun;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string shangNianRiJun;

        /// <summary>
        /// Arguments map by position: str goes to the label, and num1 to num4 go to the four value
        /// fields in declaration order, so swapping arguments silently swaps columns.
        /// </summary>
        public GongShuiLiangItem(string str, string num1, string num2,string num3,string num4)
        {
            shuiChang = str;
            benZhouZongLiang = num1;
            benZhouRiJun = num2;
            shangZhouRiJun = num3;
            shangNianRiJun = num4;
        }
    }

    //获取调水量 条目  
    [System.Runtime.Serialization.DataContractAttribute()]
    public class DiaoShuiLiangItem
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public string quYu;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string benZhouZongLiang;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string benZhouRiJun;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string shangZhouRiJun;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string shangNianRiJun;

        /// <summary>
        /// Same positional mapping as GongShuiLiangItem. Only the first field's name differs, which
        /// also changes its serialized member name.
        /// </summary>
        public DiaoShuiLiangItem(string str, string num1, string num2, string num3, string num4)
        {
            quYu = str;
            benZhouZongLiang = num1;
            benZhouRiJun = num2;
            shangZhouRiJun = num3;
            shangNianRiJun = num4;
        }
    }

    // 获取用水量 条目
    [System.Runtime.Serialization.DataContractAttribute()]
    public class YongShuiLiangItem
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public string yingYeSuo;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string benZhouRiJun;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string shangZhouRiJun;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string gongShi;

        /// <summary>
        /// Unlike the other two item types, this one has three value fields, and the last argument
        /// is the formula text rather than a number.
        /// </summary>
        public YongShuiLiangItem(string str, string num1, string num2 ,string num3)
        {
            yingYeSuo = str;
            benZhouRiJun = num1;
            shangZhouRiJun = num2;
            gongShi = num3;
        }
    }

    /// <summary>
    /// Carries only a success flag and a message, with no report data.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class SetGongShuiLiangReportInfoResult
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string message;
    }

    /// <summary>
    /// Order starts at 1 here instead of 0, but only relative order matters, so members still
    /// serialize as success, message, fileType, fileName.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class ExportGongShuiLiangReport
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string message;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string fileType;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string fileName;
    }

}
