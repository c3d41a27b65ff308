/*
 * Carries two string maps, both created empty; @params is the field params, escaped because params
 * is a C# keyword.
 */
using System.Collections.Generic;

namespace CityServer.OMS
{
    public class GetSevenParamsConfigResult
    {
        public Dictionary<string, string> transParams;
        public Dictionary<string, string> @params;

        public GetSevenParamsConfigResult()
        {
            this.transParams = new Dictionary<string, string>();
            this.@params = new Dictionary<string, string>();
        }
    }
}
