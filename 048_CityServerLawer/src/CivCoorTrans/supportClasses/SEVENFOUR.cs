/*
 * Pairs seven-parameter and four-parameter string sets. A semicolon separates them, with the
 * seven-parameter part first, in both parsing and ToString.
 */
using System;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
	public class SEVENFOUR
	{
		public FOURPARAM four_param = new FOURPARAM();
		public SEVENPARAM seven_param = new SEVENPARAM();

		public SEVENFOUR()
		{
			four_param = new FOURPARAM();
			seven_param = new SEVENPARAM();
		}

		public SEVENFOUR(string para)
		{
			string[] arr = para.Split(new char[] { ';' });
			seven_param = new SEVENPARAM(arr[0]);
			four_param = new FOURPARAM(arr[1]);
		}

		public override string ToString()
		{
			return seven_param + ";" + four_param;
		}
	}
}
