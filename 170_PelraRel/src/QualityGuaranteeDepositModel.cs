/*
 * Holds one quality guarantee deposit record. It stores the project's source, number, name and
 * address, the deposit amount, due date and due confirmation, the approval date, the due and
 * handling types, and the migrant worker deposit with its return confirmation. Each public
 * property wraps a private backing field with plain get and set and adds no checks or conversions.
 * The three deposit notification classes receive lists of this type from ProjectManageOper, and
 * two of them sort by 立项日期.
 */
namespace PelraRel
{
    public class QualityGuaranteeDepositModel
    {
        /// <summary>
        /// ID
        /// </summary>
        private int _ID;
        /// <summary>
        /// 工程来源
        /// </summary>
        private string _工程来源;
        /// <summary>
        /// 工程编号
        /// </summary>
        private string _工程编号;
        /// <summary>
        /// 工程名称
        /// </summary>
        private string _工程名称;
        /// <summary>
        /// 工程地址
        /// </summary>
        private string _工程地址;
        /// <summary>
        /// 质保金金额
        /// </summary>
        private double _质保金金额;
        /// <summary>
        /// 质保金到期日期
        /// </summary>
        private string _质保金到期日期;
        /// <summary>
        /// 保质金到期确认
        /// </summary>
        private string _保质金到期确认;
        /// <summary>
        /// 立项日期
        /// </summary>
        private string _立项日期;
        /// <summary>
        /// 到期类型
        /// </summary>
        private string _到期类型;
        /// <summary>
        /// 处理类型
        /// </summary>
        private string _处理类型;
        /// <summary>
        /// 农民工保证金金额
        /// </summary>
        private string _农民工保证金金额;
        /// <summary>
        /// 农民工保证金退回确认
        /// </summary>
        private string _农民工保证金退回确认;
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public int ID
        {
            get
            {
                // Returns the stored ID. An instance that was never assigned one reads zero.
                return _ID;
            }
            set
            {
                // Keeps any value, including zero or a negative number, with no range check.
                _ID = value;
            }
        }
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public string 工程来源
        {
            get
            {
                return _工程来源;
            }
            set
            {
                // Stores the text as given and accepts both null and empty strings.
                _工程来源 = value;
            }
        }
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public string 工程编号
        {
            get
            {
                return _工程编号;
            }
            set
            {
                _工程编号 = value;
            }
        }
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public string 工程名称
        {
            get
            {
                return _工程名称;
            }
            set
            {
                _工程名称 = value;
            }
        }
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public string 工程地址
        {
            get
            {
                return _工程地址;
            }
            set
            {
                _工程地址 = value;
            }
        }
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public double 质保金金额
        {
            get
            {
                // A double amount. An unset value reads 0.0, which looks the same as a real zero
                // deposit.
                return _质保金金额;
            }
            set
            {
                _质保金金额 = value;
            }
        }
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public string 质保金到期日期
        {
            get
            {
                // The due date is plain text, so comparing or ordering dates depends on the format
                // the data source writes.
                return _质保金到期日期;
            }
            set
            {
                _质保金到期日期 = value;
            }
        }
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public string 保质金到期确认
        {
            get
            {
                return _保质金到期确认;
            }
            set
            {
                // The confirmation is free text, and this class enforces no fixed set of values.
                _保质金到期确认 = value;
            }
        }
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public string 立项日期
        {
            get
            {
                // Also plain text. Two notification queries pass 立项日期 as their ascending sort
                // column.
                return _立项日期;
            }
            set
            {
                _立项日期 = value;
            }
        }
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public string 到期类型
        {
            get
            {
                return _到期类型;
            }
            set
            {
                _到期类型 = value;
            }
        }
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public string 处理类型
        {
            get
            {
                return _处理类型;
            }
            set
            {
                _处理类型 = value;
            }
        }
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public string 农民工保证金金额
        {
            get
            {
                // Unlike 质保金金额, this amount is a string, so any sum needs an explicit parse that
                // handles empty or non-numeric text.
                return _农民工保证金金额;
            }
            set
            {
                _农民工保证金金额 = value;
            }
        }
        /// <summary>
        /// 给外部的数据字段
        /// </summary>
        public string 农民工保证金退回确认
        {
            get
            {
                return _农民工保证金退回确认;
            }
            set
            {
                // Stores the return confirmation as given, with no check on its value.
                _农民工保证金退回确认 = value;
            }
        }
    }
}
