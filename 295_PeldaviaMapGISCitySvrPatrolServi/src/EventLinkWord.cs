/*
 * Holds one record's values as plain settable properties, three backed by private fields and four
 * auto-implemented, with no validation or logic linking them, so a new instance starts with ID 0
 * and null strings.
 */
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    public class EventLinkWord
    {
        /// <summary>
        /// ID
        /// </summary>
        private int id;

        /// <summary>
        /// 表名
        /// </summary>
        private string tableName;

        /// <summary>
        /// 内容
        /// </summary>
        private string word;
        /// <summary>
        /// Both accessors pass straight through to the id field, so any int, including zero or
        /// negative, is stored unchanged.
        /// </summary>
        public int ID
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Stores whatever string is given, null or empty included, with no trimming or checks.
        /// </summary>
        public string TableName
        {
            get
            {
                return this.tableName;
            }
            set
            {
                this.tableName = value;
            }
        }

        /// <summary>
        /// This is a direct pass-through to the word field, like TableName.
        /// </summary>
        public string Word
        {
            get
            {
                return this.word;
            }
            set
            {
                this.word = value;
            }
        }

        /// <summary>
        /// 存储字段名
        /// </summary>
        public string WordName { get; set; }

        /// <summary>
        /// 显示字段名
        /// </summary>
        public string WordTitleName { get; set; }

        /// <summary>
        /// 源表名
        /// </summary>
        public string DataSource { get; set; }

        /// <summary>
        /// 事件ID类型
        /// </summary>
        public string IDType { get; set; }

    }
}
