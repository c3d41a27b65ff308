namespace CityServer.DataTypes
{
    /// <summary>
    /// 测量单位
    /// </summary>
    public class Units
    {
        /// <summary>
        /// 未知单位。
        /// </summary>
        public const string UNKNOWN_UNITS = "civUnknownUnits";
        /// <summary>
        /// 英寸。
        /// </summary>
        public const string INCHES = "civInches";
        /// <summary>
        /// 英尺。
        /// </summary>
        public const string FEET = "civFeet";
        /// <summary>
        /// 码。
        /// </summary>
        public const string YARDS = "civYards";
        /// <summary>
        /// 英里。
        /// </summary>
        public const string MILES = "civMiles";
        /// <summary>
        /// 海里。
        /// </summary>
        public const string NAUTICAL_MILES = "civNauticalMiles";
        /// <summary>
        /// 毫米。
        /// </summary>
        public const string MILLIMETERS = "civMillimeters";
        /// <summary>
        /// 厘米。
        /// </summary>
        public const string CENTIMETERS = "civCentimeters";
        /// <summary>
        /// 公寸。
        /// </summary>
        public const string DECIMETERS = "civDecimeters";
        /// <summary>
        /// 米。
        /// </summary>
        public const string METERS = "civMeters";
        /// <summary>
        /// 千米。
        /// </summary>
        public const string KILOMETERS = "civKilometers";
        /// <summary>
        /// 十进制度。
        /// </summary>
        public const string DECIMAL_DEGREES = "civDecimalDegrees";
        /// <summary>
        /// 所有点。
        /// </summary>
        public const string POINTS = "civPoints";
        /// <summary>
        /// 英亩。
        /// </summary>
        public const string ACRES = "civAcres";
        /// <summary>
        /// 公亩。
        /// </summary>
        public const string ARES = "civAres";
        /// <summary>
        /// 平方千米。
        /// </summary>
        public const string SQUARE_KILOMETERS = "civSquareKilometers";
        /// <summary>
        /// 平方英里。
        /// </summary>
        public const string SQUARE_MILES = "civSquareMiles";
        /// <summary>
        /// 平方英尺。
        /// </summary>
        public const string SQUARE_FEET = "civSquareFeet";
        /// <summary>
        /// 平方米。
        /// </summary>
        public const string SQUARE_METERS = "civSquareMeters";
        /// <summary>
        /// 顷。
        /// </summary>
        public const string HECTARES = "civHectares";
        /// <summary>
        /// 平方码。
        /// </summary>
        public const string SQUARE_YARDS = "civSquareYards";
        /// <summary>
        /// 平方英寸。
        /// </summary>
        public const string SQUARE_INCHES = "civSquareInches";
        /// <summary>
        /// 平方毫米。
        /// </summary>
        public const string SQUARE_MILLIMETERS = "civSquareMillimeters";
        /// <summary>
        /// 平方厘米。
        /// </summary>
        public const string SQUARE_CENTIMETERS = "civSquareCentimeters";
        /// <summary>
        /// 平方分米。
        /// </summary>
        public const string SQUARE_DECIMETERS = "civSquareDecimeters";
    }
}
