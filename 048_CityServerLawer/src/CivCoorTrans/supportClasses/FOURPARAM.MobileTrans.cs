/*
 * Holds four plane-transform values as strings. The comma-separated constructor and ToString use
 * the same field order: x_off, y_off, m, angle.
 */
using System;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
	public class FOURPARAM
	{
		public string x_off = "0";
		public string y_off = "0";
		public string m = "0";
		public string angle = "0";

		public FOURPARAM()
		{
		}

		/// <summary>
		/// The input needs at least four comma-separated parts, or indexing throws.
		/// </summary>
		public FOURPARAM(string para)
		{
			string[] arr = para.Split(new char[] { ',' });
			x_off = arr[0];
			y_off = arr[1];
			m = arr[2];
			angle = arr[3];
		}

		public override string ToString()
		{
			return x_off + "," + y_off + "," + m + "," + angle;
		}
	}
}
