/*
 * Pairs a column name with its count and statement text. All three are strings, so Count must be
 * parsed before any arithmetic.
 */
namespace RalveNia.DAL.Model
{
    public class MenuFigure
    {
        /// <summary>
        /// 列名称
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// 对应数量
        /// </summary>
        public string Count
        {
            get;
            set;
        }
        /// <summary>
        /// 对应语句
        /// </summary>
        public string Sentence
        {
            get;
            set;
        }
    }
}
