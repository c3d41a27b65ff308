/*
 * Holds seven spatial-transform values as strings. Parsing and ToString share this comma-separated
 * order: x, y, z offsets, then x, y, z angles, then m.
 */
using System;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
	public class SEVENPARAM
	{
		public string x_off = "0";
		public string y_off = "0";
		public string z_off = "0";
		public string x_angle = "0";
		public string y_angle = "0";
		public string z_angle = "0";
		public string m = "0";

		public SEVENPARAM()
		{
		}

		/// <summary>
		/// Needs at least seven comma parts, or indexing throws.
		/// </summary>
		public SEVENPARAM(string para)
		{
			string[] arr = para.Split(new char[] { ',' });
			x_off = arr[0];
			y_off = arr[1];
			z_off = arr[2];
			x_angle = arr[3];
			y_angle = arr[4];
			z_angle = arr[5];
			m = arr[6];
		}

		public override string ToString()
		{
			return x_off + "," + y_off + "," + z_off + "," + x_angle + "," + y_angle + "," + z_angle + "," + m;
		}
	}
}
