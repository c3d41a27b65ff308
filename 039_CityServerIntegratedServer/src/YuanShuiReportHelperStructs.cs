/*
 * Declares the data contracts of a second report. An upload result carries a date range, a list of
 * YuanShuiItem rows and three note strings, alongside save, export, list-entry and single-entry
 * result types. The upload result's Init builds a fixed 37-row template with empty values, so
 * callers fill rows rather than create them. Every quantity is a string, and no member is computed
 * from another.
 */
using System.Collections.Generic;

namespace CityServer.IntegratedServer
{
    // 上传源水信息表的结果
    [System.Runtime.Serialization.DataContractAttribute()]
    public class UpLoadYuanShuiFilePostResult
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string message;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string startDate;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string endDate;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public List<YuanShuiItem> yuanShuiList;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public string beiZhu;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public string bianZhi;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
        public string jiaoHe;

        /// <summary>
        /// Marks the result as failed and blanks the note strings. startDate and endDate stay null
        /// and the list stays empty; only Init sets the dates to empty strings and adds rows.
        /// </summary>
        public UpLoadYuanShuiFilePostResult()
        {
            success = false;
            message = "";
            yuanShuiList = new List<YuanShuiItem>();
            beiZhu = "";
            bianZhi = "";
            jiaoHe = "";
        }

        /// <summary>
        /// Sets success to true and replaces yuanShuiList with a new list, so rows added before the
        /// call are discarded.
        /// </summary>
        public void Init()
        {
            success = true;
            message = "";
            startDate = "";
            endDate = "";
            beiZhu = "";
            bianZhi = "";
            jiaoHe = "";
            yuanShuiList = new List<YuanShuiItem>();
            // Rows are grouped by their first argument, with nine, six, two, nine, five, four and
            // two rows per group in this order, 37 in total. Each uses the two-argument
            // constructor, so its four value fields are empty strings, not null.
            yuanShuiList.Add(new YuanShuiItem("定海", "虹桥"));
            yuanShuiList.Add(new YuanShuiItem("定海", "岑港"));
            yuanShuiList.Add(new YuanShuiItem("定海", "城北"));
            yuanShuiList.Add(new YuanShuiItem("定海", "蚂蝗山"));
            yuanShuiList.Add(new YuanShuiItem("定海", "红卫"));
            yuanShuiList.Add(new YuanShuiItem("定海", "黄金湾"));
            yuanShuiList.Add(new YuanShuiItem("定海", "狭门"));
            yuanShuiList.Add(new YuanShuiItem("定海", "叉河"));
            yuanShuiList.Add(new YuanShuiItem("定海", "龙潭"));
            yuanShuiList.Add(new YuanShuiItem("普陀", "应家湾"));
            yuanShuiList.Add(new YuanShuiItem("普陀", "沙田岙"));
            yuanShuiList.Add(new YuanShuiItem("普陀", "南岙"));
            yuanShuiList.Add(new YuanShuiItem("普陀", "大使岙"));
            yuanShuiList.Add(new YuanShuiItem("普陀", "展茅"));
            yuanShuiList.Add(new YuanShuiItem("普陀", "勾山"));
            yuanShuiList.Add(new YuanShuiItem("临城", "陈岙"));
            yuanShuiList.Add(new YuanShuiItem("临城", "洞岙"));
            yuanShuiList.Add(new YuanShuiItem("岛北", "长春岭"));
            yuanShuiList.Add(new YuanShuiItem("岛北", "昌门"));
            yuanShuiList.Add(new YuanShuiItem("岛北", "白泉岭"));
            yuanShuiList.Add(new YuanShuiItem("岛北", "金山"));
            yuanShuiList.Add(new YuanShuiItem("岛北", "金林"));
            yuanShuiList.Add(new YuanShuiItem("岛北", "团结"));
            yuanShuiList.Add(new YuanShuiItem("岛北", "南洞"));
            yuanShuiList.Add(new YuanShuiItem("岛北", "东岙弄"));
            yuanShuiList.Add(new YuanShuiItem("岛北", "姚家湾"));
            yuanShuiList.Add(new YuanShuiItem("普陀山", "芦东"));
            yuanShuiList.Add(new YuanShuiItem("普陀山", "合兴"));
            yuanShuiList.Add(new YuanShuiItem("普陀山", "天竺"));
            yuanShuiList.Add(new YuanShuiItem("普陀山", "三甲塘"));
            yuanShuiList.Add(new YuanShuiItem("普陀山", "龙沙"));
            yuanShuiList.Add(new YuanShuiItem("金塘", "龙皇堂"));
            yuanShuiList.Add(new YuanShuiItem("金塘", "金岗川"));
            yuanShuiList.Add(new YuanShuiItem("金塘", "南石弄"));
            yuanShuiList.Add(new YuanShuiItem("金塘", "肚斗"));
            yuanShuiList.Add(new YuanShuiItem("岱山", "小高亭"));
            yuanShuiList.Add(new YuanShuiItem("岱山", "枫树"));
        }
    }

    [System.Runtime.Serialization.DataContractAttribute()]
    public class YuanShuiItem
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public string quYu;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string kuMing;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string jiBenKuRong;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string baoKuKuRong;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string shangQiXuShui;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public string benQiXuShui;

        /// <summary>
        /// Leaves every field null; unlike the two-argument form, it does not blank the value
        /// fields.
        /// </summary>
        public YuanShuiItem()
        {

        }

        /// <summary>
        /// Sets the two labels and blanks the four value fields to empty strings, so a template row
        /// serializes empty values instead of nulls.
        /// </summary>
        public YuanShuiItem(string str0, string str1)
        {
            quYu = str0;
            kuMing = str1;
            jiBenKuRong = "";
            baoKuKuRong = "";
            shangQiXuShui = "";
            benQiXuShui = "";
        }

        /// <summary>
        /// Positional: str0 and str1 are the labels, and str2 to str5 fill the four value fields in
        /// declaration order.
        /// </summary>
        public YuanShuiItem(string str0, string str1, string str2, string str3, string str4, string str5)
        {
            quYu = str0;
            kuMing = str1;
            jiBenKuRong = str2;
            baoKuKuRong = str3;
            shangQiXuShui = str4;
            benQiXuShui = str5;

        }
    }


    [System.Runtime.Serialization.DataContractAttribute()]
    public class SetYuanShuiReportInfoResult
    {
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string message;
    }
 

    /// <summary>
    /// Same members and the same Order numbering, starting at 1, as the other report's export
    /// result, so both serialize in the same shape.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class ExportYuanShuiReportResult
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
    
    // 获取源水调度-源水列表 结果项
    [System.Runtime.Serialization.DataContractAttribute()]
    public class GetYuanShuiListResultItem
    {
        /// <summary>
        /// Holds just a range as two strings, with no parsing or ordering check between them.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public string startDate;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string endDate;
    }


    // 获取某月的源水信息数据的结果
    [System.Runtime.Serialization.DataContractAttribute()]
    public class GetYuanShuiLastInfoResult
    {
        /// <summary>
        /// These member names are all lowercase, unlike the matching YuanShuiItem fields. Data
        /// contract member names default to field names, so the same quantities appear under
        /// different names in the two contracts. Three further values and lastTime have no
        /// YuanShuiItem counterpart.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 0)]
        public bool success;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string message;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string jibenkurong;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string baokukurong;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string shangqixushui;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public string benqixushui;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public string bianhuaqingkuang;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
        public string xushuilv;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 8)]
        public string quniantongqi;

        [System.Runtime.Serialization.DataMemberAttribute(Order = 9)]
        public string lastTime;
    }
}
