/*
 * Carries a data server name, login name and password, a GDB name and an XClsType, each as a plain
 * get/set pair. It repeats the three server fields of CGetGdbList and adds the GDB name and the
 * XClsType.
 */
using Mapgis7.WebService;
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    public class CGetXClsList
    {
        //数据库服务名
         private string gdbSvrName;

         public string GdbSvrName
         {
             get { return gdbSvrName; }
             set { gdbSvrName = value; }
         }
         //数据服务器登陆名
         private string gdbSvrUser;

         public string GdbSvrUser
         {
             get { return gdbSvrUser; }
             set { gdbSvrUser = value; }
         }
         //数据服务器登陆密码
         private string gdbSvrPwds;

         public string GdbSvrPwds
         {
             get { return gdbSvrPwds; }
             set { gdbSvrPwds = value; }
         }
        //GDB名
         private string gdbName;

         public string GdbName
         {
             get { return gdbName; }
             set { gdbName = value; }
         }
        //要素类型
         private XClsType xclsType;

         /// <summary>
         /// Nothing here checks that GdbName is set, or that it names an existing GDB.
         /// </summary>
         public XClsType XclsType
         {
             get { return xclsType; }
             set { xclsType = value; }
         }
    }
}
