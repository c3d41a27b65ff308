/*
 * Holds a map's name, alias and bound strings plus its layer entries.
 */
namespace DORVANIA.EnterpriseLib
{
	/// <summary>
	/// CMapInfomation。
	/// </summary>
	public class CMapInformation
	{
		public string MapName;
		public string MapAlias;
		public string MapBound;

		public CLayerInformation[] Layers;
	}
}
