/*
 * Converts between Baidu Mercator coordinates and BD09 longitude/latitude by passing both values
 * straight to MCObject and returning its array.
 */
namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
	/// <summary>
	/// 百度坐标转换格式
	/// </summary>

	public class BaiduConver
	{
		
			  public static double[] Mercator2BD09(double x, double y)
			  {
					return MCObject.convertMC2LL(x, y);
			  }
			  public static double[] BD09Mercator2(double lng09, double lat09)
			  {
					return MCObject.convertLL2MC(lng09, lat09);
			  }
			  }
			
		
	}
