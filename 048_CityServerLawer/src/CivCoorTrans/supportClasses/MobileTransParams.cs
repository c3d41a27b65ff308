/*
 * Bundles the string-based mobile transformation parameter sets with default settings. Each member
 * is created at construction, so none is null until it is reassigned.
 */
using System;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
	public class MobileTransParams
	{
		public FOURPARAM four_param = new FOURPARAM();
		public SIXPARAM six_param = new SIXPARAM();
		public SEVENTWO seven_two = new SEVENTWO();
		public SEVENFOUR seven_four = new SEVENFOUR();

		public TWOPARAM two_param = new TWOPARAM();

		public SEVENTWO seven_two_rev = new SEVENTWO();

		//椭球类型
		public int ellipseType = 1; //椭球类型 
		//中央子午线 
		public double middleLine = 120;
		//方式
		public Int16 transType = 1;
		//方向
		public int rev = 1; //方向正反
		public HeightParam height_param = new HeightParam();
	}
}
