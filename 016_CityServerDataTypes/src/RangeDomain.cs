/*
 * A range domain defined by minValue and maxValue, whose type and range properties are computed.
 */
namespace CityServer.DataTypes
{
    public class RangeDomain : Domain
    {

        /**
	 * 表示范围域的JSON表示的关键字段。
	 */
        public string type
        {
            get
            {
                return RANGE;
            }
            set { }
        }

        /**
		 * 表示范围域的JSON表示中的显示字段的值。
		 */
        public string name { get; set; }
        /**
		 * 范围域的最小值与最大值
		 */
        public double[] range
        {
            // Builds a new two-element array on each read, so minValue 0 and maxValue 100 give [0,
            // 100]. The empty setter ignores assignments, so set minValue and maxValue directly;
            // changing the returned array changes nothing.
            get { return new double[] { this.minValue, this.maxValue }; }
            set { }
        }

        /**
		 * 范围域的最小值。
		 */
        public double minValue { get; set; }
        /**
		 * 范围域的最大值。
		 */
        public double maxValue { get; set; }

    }
}
