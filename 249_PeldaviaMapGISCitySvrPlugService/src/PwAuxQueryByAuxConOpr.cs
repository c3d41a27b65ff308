/*
 * Extends the general query request, keeping its default single layer, and adds an auxiliary table
 * and its filter condition.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;
using Peldavia.MapgisK9.GisSever.Client.BasDefine;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    [Serializable]
    public class PwAuxQueryByAuxConOpr : PwQueryOpr
    {
        public string strAuxTableName;   //要素的附属表
        public string strCon;            //要素附属表的查询条件
    }
}
