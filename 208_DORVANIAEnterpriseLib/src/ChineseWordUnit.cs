using System.Xml.Serialization;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// 汉字单元
    /// </summary>
    public struct ChineseWordUnit
    {
        //汉字单元的汉字
        private string _word;
        //汉字单元的拼音
        private string _power;

        /// <summary>
        /// 取得汉字单元的汉字
        /// </summary>
        public string word
        {
            get { return _word; }
        }
        /// <summary>
        /// 取得汉字单元的拼音
        /// </summary>
        public string power
        {
            get { return _power; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="word">汉字</param>
        /// <param name="power">拼音</param>
        public ChineseWordUnit(string word, string power)
        {
            _word = word;
            _power = power;
        }
    }
}
