/*
 * PatrolInterface makes CaseManagerInjection available under this type name, and its only member
 * is a constructor that calls the base constructor.
 */
using System.ServiceModel;
using System.Data.SqlClient;
using System.ServiceModel.Web;
using Robot;
using CityServer.Lawer;
using TelnoDex;
namespace CityServer.ElraDor
{
    public class PatrolInterface : CaseManagerInjection
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PatrolInterface() : base() { }
    }
}
