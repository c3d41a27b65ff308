/*
 * Defines the JSON result shapes returned by the drawing operations: one drawing record and three
 * envelopes carrying a success flag, a message and, for listing and deletion, a list of records or
 * ids. Each envelope's constructor presets failure with an empty message and an empty list, so the
 * service sets IsSuccess true only after its work succeeds and can Add items without null checks.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.OMS.InfoExchange.supportClasses
{
	/// <summary>
	/// ID, Name and Graphics all hold the text form of the database columns, as filled by
	/// GetDynamicPaintings.
	/// </summary>
	[DataContract]
	public class DynamicDrawPainting
	{
		[DataMember(Order = 1)]
		public string ID { get; set; }
		[DataMember(Order = 2)]
		public string Name { get; set; }
		[DataMember(Order = 3)]
		public string Graphics { get; set; }
	}

	public class GetDynamicDrawPaintings
	{
		public GetDynamicDrawPaintings()
		{
			this.IsSuccess = false;
			this.Msg = "";
			this.GraphicsList = new List<DynamicDrawPainting>();
		}

		[DataMember(Order = 1)]
		public bool IsSuccess { get; set; }
		[DataMember(Order = 2)]
		public string Msg { get; set; }
		[DataMember(Order = 3)]
		public List<DynamicDrawPainting> GraphicsList { get; set; }
	}

	public class DeleteDynamicDrawPainting
	{
		public DeleteDynamicDrawPainting()
		{
			this.IsSuccess = false;
			this.Msg = "";
			this.IdList = new List<string>();
		}

		[DataMember(Order = 1)]
		public bool IsSuccess { get; set; }
		[DataMember(Order = 2)]
		public string Msg { get; set; }
		[DataMember(Order = 3)]
		public List<string> IdList { get; set; }
	}

	public class InsertDynamicDrawPainting
	{
		public InsertDynamicDrawPainting()
		{
			this.IsSuccess = false;
			this.Msg = "";
		}

		[DataMember(Order = 1)]
		public bool IsSuccess { get; set; }
		[DataMember(Order = 2)]
		public string Msg { get; set; }
	}
}
