/*
 * Holds six values as strings: local and GPS origin x and y, angle, and m. The comma-separated
 * constructor expects six parts, and ToString writes them back in the same order.
 */
using System;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
	public class SIXPARAM
	{
		public string x0_local = "0";
		public string y0_local = "0";
		public string x0_gps = "0";
		public string y0_gps = "0";
		public string angle = "0";
		public string m = "0";

		public SIXPARAM()
		{
		}

		public SIXPARAM(string para)
		{
			string[] arr = para.Split(new char[] { ',' });
			x0_local = arr[0];
			y0_local = arr[1];
			x0_gps = arr[2];
			y0_gps = arr[3];
			angle = arr[4];
			m = arr[5];
		}

		public override string ToString()
		{
			return x0_local + "," + y0_local + "," + x0_gps + "," + y0_gps + "," + angle + "," + m;
		}
	}
}
