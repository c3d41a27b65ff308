/*
 * Plain data classes with no logic, made only of public properties or fields. Three of them set
 * every field to an empty string in the constructor, so new instances never hold null strings.
 * RepairGis has an empty constructor, so its two fields start as null. Several classes keep
 * identifiers, coordinates and times as strings rather than numeric or date types.
 */
namespace CitySvr_Biz_VELRONIA
{
    /// <summary>
    /// 增压站
    /// </summary>
    public class Booster
    {
        /// <summary>
        /// Every property of Booster is a string, including ID. Any conversion of times or
        /// coordinates is left to the code that uses the object.
        /// </summary>
        public string ID
        {
            get;
            set;
        }
        public string 事件编号
        {
            get;
            set;
        }
        public string 上报站点
        {
            get;
            set;
        }
        public string 上报人
        {
            get;
            set;
        }
        public string 上报时间
        {
            get;
            set;
        }

        public string 泵站名称
        {
            get;
            set;
        }

        public string 区域名称
        {
            get;
            set;
        }
        public string 坐标位置
        {
            get;
            set;
        }
        public string 图片
        {
            get;
            set;
        }
        public string 故障内容
        {
            get;
            set;
        }
    }

    /// <summary>
    /// ID and 操作顺序 are ints and default to 0. X, Y and the remaining values are strings and default
    /// to null, since this class has no constructor.
    /// </summary>
    public class ValveModel
    {
        public int ID
        {
            get;
            set;
        }
        public string 事件编号
        {
            get;
            set;
        }

        public string GIS图层
        {
            get;
            set;
        }

        public string GIS编号
        {
            get;
            set;
        }
        public string 阀门编号
        {
            get;
            set;
        }
        public string 规格
        {
            get;
            set;
        }
        public string 位置
        {
            get;
            set;
        }
        public string 图片
        {
            get;
            set;
        }
        public string X
        {
            get;
            set;
        }
        public string Y
        {
            get;
            set;
        }
        public string 完成情况
        {
            get;
            set;
        }
        public string 备注
        {
            get;
            set;
        }
        public string 操作时间
        {
            get;
            set;
        }

        public string 开关状态
        {
            get;
            set;
        }

        public string 指令内容
        {
            get;
            set;
        }

        public int 操作顺序
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 到达案件地理位置记录
    /// </summary>
    public class ArriveInRecord
    {
        /// <summary>
        /// 案件编码
        /// </summary>
        public string CaseNo { get; set; }
        /// <summary>
        /// 区域地址，编码一致
        /// </summary>
        public string XY { get; set; }
        /// <summary>
        /// 区域名称，便于显示
        /// </summary>
        public string Area { get; set; }
        /// <summary>
        /// 处理人ID
        /// </summary>
        public int UserID { get; set; }
        /// <summary>
        /// 处理人姓名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 签到时间
        /// </summary>
        public string ArriveTime { get; set; }
        /// <summary>
        /// 签到点坐标
        /// </summary>
        public string ArriveXY { get; set; }
    }

    /// <summary>
    /// 案件记录地理位置
    /// </summary>
    public class CaseCoordinate
    {
        /// <summary>
        /// 案件编码
        /// </summary>
        public string CaseNo { get; set; }
        /// <summary>
        /// 区域地址，编码一致
        /// </summary>
        public string XY { get; set; }
        /// <summary>
        /// 区域名称，便于显示
        /// </summary>
        public string Area { get; set; }
    }
    /// <summary>
    /// Public fields rather than properties. The constructor sets all eleven of them to an empty
    /// string.
    /// </summary>
    public class HiddenArrive
    {
        public string ID;
        public string caseCode;
        public string position;
        public string address;
        public string area;
        public string userID;
        public string userName;
        public string arriveTime;
        public string arrivePos;
        public string group;
        public string arriveStatus;
        public HiddenArrive()                           //在构造函数中赋初值，避免null值
        {
            ID = "";
            caseCode = "";
            position = "";
            address = "";
            area = "";
            userID = "";
            userName = "";
            arriveTime = "";
            arrivePos = "";
            group = "";
            arriveStatus = "";
        }
    }
    /// <summary>
    /// The constructor sets all seven public fields to an empty string, so reading them right after
    /// construction never gives null.
    /// </summary>
    public class HiddenMessage
    {
        public string ID;
        public string EventCode;
        public string Opinion;
        public string Reporter;
        public string ReportTime;
        public string Receiver;
        public string SendWay;
        public HiddenMessage()
        {
            ID = "";
            EventCode = "";
            Opinion = "";
            Reporter = "";
            ReportTime = "";
            Receiver = "";
            SendWay = "";
        }
    }
    /// <summary>
    /// Holds seven string fields, t1 to t7. The constructor sets each of them to an empty string.
    /// </summary>
    public class HiddenMessageFeedback
    {
        public string t1;
        public string t2;
        public string t3;
        public string t4;
        public string t5;
        public string t6;
        public string t7;
        public HiddenMessageFeedback()
        {
            t1 = "";
            t2 = "";
            t3 = "";
            t4 = "";
            t5 = "";
            t6 = "";
            t7 = "";
        }
    }
    /// <summary>
    /// Unlike the three classes above, this constructor assigns nothing, so layerName and gisNO are
    /// null until they are set.
    /// </summary>
    public class RepairGis
    {
        public string layerName;
        public string gisNO;
        public RepairGis() { }
    }
}
