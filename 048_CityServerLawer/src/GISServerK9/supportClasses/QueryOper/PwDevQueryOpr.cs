/*
 * Extends PwQueryOpr with two int flags, one for the auxiliary lookup and one for record return.
 */
using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [Serializable]
    public class PwDevQueryOpr : PwQueryOpr
    {
        public int bQueryFlag;          //是否需要查询附属表
        public int bRecord;             //是否返回记录集，=0不返回，=1返回
    }
}
