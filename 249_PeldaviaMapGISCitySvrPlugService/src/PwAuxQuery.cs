/*
 * Serializable request naming a layer, an auxiliary record and a feature; the OID starts empty.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
	//查询操作封装
	[Serializable]
	public class PwAuxQuery : BaseSerialOper
	{
        public long nLayerID;
		public long nAuxID;
        public string nOID = string.Empty;
	}
}
