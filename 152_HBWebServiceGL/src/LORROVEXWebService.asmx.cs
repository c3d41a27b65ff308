/*
 * Exposes SOAP web methods that each pass their arguments unchanged to a new GLInterfaceFor3H_New
 * object and return its FuncBackInfo reply. The service has no fields, so calls share no state
 * here and need no set order.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using RalveNia.DAL.PRINOTO_Model.SH3H;
using GISInterface_LORROVEX;

namespace HBWebService_GL
{
    /// <summary>
    /// LORROVEXWebService 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://www.gisvendor.example/civ")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class LORROVEXWebService : System.Web.Services.WebService
    {

        /// <summary>
        /// Returns a constant string without calling any other code.
        /// </summary>
        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }

        [WebMethod]
        public FuncBackInfo AcceptProject(AcceptedInfo acceptInfo, List<MaterialInfo> listMaterialInfo, DateTime operTime)
        {
            // A fresh interface object is built for each request, and this class keeps none
            // between calls.
            return (new GLInterfaceFor3H_New()).AcceptProject(acceptInfo, listMaterialInfo, operTime); 
        }


        [WebMethod]
        public FuncBackInfo PayCost(string AcceptNo, string Operator, List<int> listPayIndex, string Remark, DateTime OperTime)
        {
            return (new GLInterfaceFor3H_New()).PayCost(AcceptNo,  Operator, listPayIndex, Remark, OperTime);
        }

        /// <summary>
        /// The parameter names become the element names in the SOAP message, so renaming one
        /// changes what clients must send.
        /// </summary>
        [WebMethod]
        public FuncBackInfo AllowBuilding(string ApplyNo, List<CustRelationInfo> listCustRelnfo, DateTime OperTime)
        {
            return (new GLInterfaceFor3H_New()).AllowBuilding(ApplyNo,  listCustRelnfo, OperTime);
        }


    }
}
