/*
 * Holds one column's description: its data type, maximum length and precision, and whether it is
 * nullable and unique.
 */
namespace CityServer.OMS
{
    /// <summary>
    /// DBFieldValue 的摘要说明
    /// </summary>
    public class ColumnStruct
    {
        /// <summary>
        /// dataType
        /// </summary>
        public string dataType;
        /// <summary>
        /// max_length
        /// </summary>
        public string max_length;
        /// <summary>
        /// precision
        /// </summary>
        public string precision;
        /// <summary>
        /// nullable
        /// </summary>
        public bool nullable;
        /// <summary>
        /// unique
        /// </summary>
        public bool unique;
        /// <summary>
        /// precision is not a parameter here, so it stays null unless it is set afterwards;
        /// max_length is kept as a string exactly as given.
        /// </summary>
        public ColumnStruct(string dataType, string max_length, bool nullable, bool unique)
        {
            this.dataType = dataType;
            this.max_length = max_length;
            this.nullable = nullable;
            this.unique = unique;
        }


    }
}
