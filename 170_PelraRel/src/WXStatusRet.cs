/*
 * Carries a single error message string as a status result.
 */
namespace PelraRel
{
    public  class WXStatusRet
    {
        public string errMsg;
    }
}
