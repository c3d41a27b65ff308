/*
 * Holds one water user's account, meter and location details as string properties, so coordinates,
 * caliber, dates and readings arrive as text and need parsing by callers. The map-attributes
 * region repeats several of these concepts under other names, such as X with 横坐标, 用户名 with 户名 and
 * 水表口径 with 口径. Nothing in this class links such pairs: setting one leaves the other unchanged, so
 * a record can hold differing values for the same concept.
 */
namespace CityServer.RenmeVex
{
    /// <summary>
    /// 用户信息类
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// OID has no default and stays null until set, like every property in this class.
        /// </summary>
        public string OID { get; set; }
        /// <summary>
        /// 用户编号
        /// </summary>
        public string 用户号 { get; set; }
        /// <summary>
        /// 接水点编码
        /// </summary>
        public string 接水点编号 { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string 用户名 { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string 联系人 { get; set; }
        /// <summary>
        /// 主要联系电话
        /// </summary>
        public string 主要联系电话 { get; set; }
        /// <summary>
        /// 备用联系电话
        /// </summary>
        public string 备用联系电话 { get; set; }
        /// <summary>
        /// 用户状态
        /// </summary>
        public string 用户状态 { get; set; }
        /// <summary>
        /// 用户类型
        /// </summary>
        public string 用户类型 { get; set; }
        /// <summary>
        /// 水表厂家
        /// </summary>
        public string 水表厂家 { get; set; }
        /// <summary>
        /// 水表类型
        /// </summary>
        public string 水表类型 { get; set; }
        /// <summary>
        /// 水表口径
        /// </summary>
        public string 水表口径 { get; set; }
        /// <summary>
        /// 用户地址
        /// </summary>
        public string 用户地址 { get; set; }
        /// <summary>
        /// 水表号
        /// </summary>
        public string 水表号 { get; set; }
        /// <summary>
        /// 水表条形码
        /// </summary>
        public string 水表条形码 { get; set; }
        /// <summary>
        /// 水表钢印号
        /// </summary>
        public string 水表钢印号 { get; set; }
        /// <summary>
        /// 水表状态
        /// </summary>
        public string 水表状态 { get; set; }
        /// <summary>
        /// 抄表方式
        /// </summary>
        public string 抄表方式 { get; set; }
        /// <summary>
        /// 抄表周期
        /// </summary>
        public string 抄表周期 { get; set; }
        /// <summary>
        /// 装表日期
        /// </summary>
        public string 装表日期 { get; set; }
        /// <summary>
        /// 通水日期
        /// </summary>
        public string 通水日期 { get; set; }
        /// <summary>
        /// 停用日期
        /// </summary>
        public string 停用日期 { get; set; }
        /// <summary>
        /// 所属营业所
        /// </summary>
        public string 所属营业所 { get; set; }
        /// <summary>
        /// X坐标
        /// </summary>
        public string X { get; set; }
        /// <summary>
        /// Y坐标
        /// </summary>
        public string Y { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public string Lon { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public string Lat { get; set; }

        #region 地图属性
        /// <summary>
        /// 本点号 and the properties below are plain auto-properties with no validation, so an empty
        /// or missing source value is stored as given.
        /// </summary>
        public string 本点号
        {
            get;
            set;
        }

        public string 给水号
        {
            get;
            set;
        }

        /// <summary>
        /// 横坐标 and 纵坐标 are independent of X and Y above; changing one pair does not update the
        /// other.
        /// </summary>
        public string 横坐标
        {
            get;
            set;
        }

        public string 纵坐标
        {
            get;
            set;
        }

        public string 户表备注
        {
            get;
            set;
        }

        public string 编码
        {
            get;
            set;
        }

        /// <summary>
        /// 户名, 地址 and the two phone properties parallel 用户名, 用户地址 and the contact phones above
        /// without being linked to them.
        /// </summary>
        public string 户名
        {
            get;
            set;
        }

        public string 地址
        {
            get;
            set;
        }

        public string 联系电话1
        {
            get;
            set;
        }

        public string 联系电话2
        {
            get;
            set;
        }

        /// <summary>
        /// 单价 is text, so any arithmetic on it needs an explicit parse; 单价标志 is not checked against
        /// it here.
        /// </summary>
        public string 单价
        {
            get;
            set;
        }

        public string 单价标志
        {
            get;
            set;
        }

        public string 最后一次抄表
        {
            get;
            set;
        }

        public string 口径
        {
            get;
            set;
        }

        public string 钢印号
        {
            get;
            set;
        }

        public string 表名
        {
            get;
            set;
        }

        /// <summary>
        /// 起度 and 止度 are separate strings, so a usage figure from them must be computed by the
        /// caller after parsing both.
        /// </summary>
        public string 起度
        {
            get;
            set;
        }

        public string 止度
        {
            get;
            set;
        }

        /// <summary>
        /// 平均水量 is stored as given and is not derived from 起度 and 止度 here.
        /// </summary>
        public string 平均水量
        {
            get;
            set;
        }

        public string 集中器号
        {
            get;
            set;
        }

        public string 地址码
        {
            get;
            set;
        }

        /// <summary>
        /// GUID is a plain string with no format check.
        /// </summary>
        public string GUID
        {
            get;
            set;
        }
        #endregion
    }
}
