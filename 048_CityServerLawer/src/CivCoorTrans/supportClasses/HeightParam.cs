/*
 * Height correction value plus fitting parameters kept as an unparsed string.
 */
namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
	public class HeightParam
	{
		public double  h_correct;	
		public string h_fitting_params;
	}
}
