/*
 * Carries summary statistics of one field (minimum, maximum, average and sum) together with its
 * existing values, all as strings. DataContract serializes them under camel-case names in the
 * fixed order 0 to 4.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
	[DataContract]
	public class FieldLimit
	{
		private string minvalue;
		private string maxvalue;
		private string averagevalue;
		private string sumvalue;
		private List<string> existingvalues;

		public FieldLimit()
		{
			// The list starts empty, so ExistingValues is non-null unless a caller sets it to
			// null.
			existingvalues = new List<string>();
		}

		[DataMember(Order = 0, Name = "minValue")]
		public string MinValue
		{
			get { return minvalue; }
			set { minvalue = value; }
		}

		/// <summary>
		/// The output name "maxValue" comes from DataMember, not from the property name MaxValule,
		/// so renaming the property leaves the output unchanged.
		/// </summary>
		[DataMember(Order = 1, Name = "maxValue")]
		public string MaxValule
		{
			get { return maxvalue; }
			set { maxvalue = value; }
		}

		[DataMember(Order = 2, Name = "averageValue")]
		public string AverageValue
		{
			get { return averagevalue; }
			set { averagevalue = value; }
		}

		[DataMember(Order = 3, Name = "sumValue")]
		public string SumValue
		{
			get { return sumvalue; }
			set { sumvalue = value; }
		}

		[DataMember(Order = 4,Name = "existingValues")]
		public List<string> ExistingValues
		{
			get { return existingvalues; }
			set { existingvalues = value; }
		}
	}
}
