/*
 * Pairs seven-parameter and two-parameter string sets. A semicolon separates them, with the
 * seven-parameter part first, in both parsing and ToString.
 */
using System;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
	public class SEVENTWO
	{
		public TWOPARAM two_param = new TWOPARAM();
		public SEVENPARAM seven_param = new SEVENPARAM();

		public SEVENTWO()
		{
			two_param = new TWOPARAM();
			seven_param = new SEVENPARAM();
		}

		public SEVENTWO(string para)
		{
			string[] arr = para.Split(new char[] { ';' });
			seven_param = new SEVENPARAM(arr[0]);
			two_param = new TWOPARAM(arr[1]);
		}

		public override string ToString()
		{
			return seven_param + ";" + two_param;
		}
	}
}
