/*
 * Holds a two-value x/y offset as strings, parsed from and written back to "x_off,y_off".
 */
using System;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
	public class TWOPARAM
	{
		public string x_off = "0";
		public string y_off = "0";

		public TWOPARAM()
		{
		}

		public TWOPARAM(string para)
		{
			string[] arr = para.Split(new char[] { ',' });
			x_off = arr[0];
			y_off = arr[1];
		}

		public override string ToString()
		{
			return x_off + "," + y_off;
		}
	}
}
