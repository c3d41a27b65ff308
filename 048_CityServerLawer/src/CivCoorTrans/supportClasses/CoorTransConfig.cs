/*
 * Describes one coordinate conversion job: forward and inverse parameters, the source and target
 * projection settings, and the input coordinates as strings.
 */
using System.Collections.Generic;

namespace CityServer.Lawer.CivCoorTrans.supportClasses
{
	public class CoorTransConfig
	{
		public string description;
		public BaseParam transParam;
		public BaseParam transParamInverse;
		public ProjectInfo sourceProjectInfo;
		public ProjectInfo targetProjectInfo;
		public List<string> XYs;
		public string XYType;

		public static CoorTransConfig fromJSON(string json)
		{
			// JsonParamConverter reads the paramType field to build each BaseParam property as a
			// SevenParam, FourParam or TwoParam.
			return Newtonsoft.Json.JsonConvert.DeserializeObject<CoorTransConfig>(json, new JsonParamConverter());
		}
	}
}
