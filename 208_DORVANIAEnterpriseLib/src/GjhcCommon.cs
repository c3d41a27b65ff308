/*
 * Declares the Rank and SearchType enums; Rank uses explicit values 0, 2, 4 and 5.
 */
using MapgisWS.DorvaNiaDllMethod;
using System.Data.SqlClient;
using System.Xml.Serialization;
 
namespace DORVANIA.EnterpriseLib
{
    public enum Rank
    {
        none=0,
        begin=2,
        end=4,
        end_dl =5
    }
    public enum SearchType
    {
        LeastTransfer,
        TimeSave
    }
}
