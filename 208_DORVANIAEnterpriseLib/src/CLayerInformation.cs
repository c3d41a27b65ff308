/*
 * Holds one layer's name, alias, bound and status as plain strings.
 */
namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// CLayerInformation。
	/// </summary>
	public class CLayerInformation
	{
		public string LayerName;
		public string LayerAlias;
		public string LayerBound;
		public string LayerStatus;
	}
}
