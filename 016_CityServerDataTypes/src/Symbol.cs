/*
 * Base for the symbol types, holding the type code strings that each subclass returns from its
 * fixed type property.
 */
using Newtonsoft.Json;

namespace CityServer.DataTypes
{
    public class Symbol
    {
        /// <summary>
        /// 表示用于标识界面对象的符号的基类。
        /// </summary>

        public Symbol() { }

        public const string SIMPLE_MARKER_SYMBOL = "civSMS";

        public const string PICTURE_MARKER_SYMBOL = "civPMS";

        public const string SIMPLE_LINE_SYMBOL = "civSLS";

        public const string SIMPLE_FILL_SYMBOL = "civSFS";

        public const string PICTURE_FILL_SYMBOL = "civPFS";

        public const string TEXT_SYMBOL = "civTS";

        /// <summary>
        /// Builds a new base Symbol; the base has no instance state, so there is nothing to copy.
        /// </summary>
        public Symbol Clone()
        {
            Symbol s = new Symbol();
            return s;
        }
    }
}
