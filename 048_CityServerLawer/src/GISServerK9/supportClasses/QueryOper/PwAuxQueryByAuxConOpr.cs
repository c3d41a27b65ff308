/*
 * Extends PwQueryOpr with an auxiliary table name and an attribute condition.
 */
using System;

namespace CityServer.Lawer.GISServerK9.supportClasses.QueryOper
{
    [Serializable]
    public class PwAuxQueryByAuxConOpr:PwQueryOpr
    {
        public string strAuxTableName;      //附属数据表名
        public string strCon;               //属性条件
    }
}
