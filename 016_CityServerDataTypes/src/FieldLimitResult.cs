/*
 * Wraps a list of FieldLimit with a string success flag that starts as "false", an empty message
 * and an empty list.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
	[DataContract]
	public class FieldLimitResult
	{
		[DataMember(Order = 0)]
		public string Success;
		[DataMember(Order = 1)]
		public string Message;
		[DataMember(Order = 2)]
		public List<FieldLimit> data;

		public FieldLimitResult()
		{
			Success = "false";
			Message = "";
			data = new List<FieldLimit>();
		}
	}
}
