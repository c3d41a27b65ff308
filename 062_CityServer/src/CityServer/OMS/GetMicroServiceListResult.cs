/*
 * Lists services with a count; each entry is a ServiceBean plus groupName, groupOrder and order,
 * and root starts empty in the constructor.
 */
using System.Collections.Generic;

namespace CityServer.OMS
{
    /// <summary>
    /// GetMicroServiceListResult 的摘要说明
    /// </summary>
    public class GetMicroServiceList : BaseResult
    {
        public int totalProperty;
        public List<MicroServiceList> root;

        public GetMicroServiceList()
        {
            this.root = new List<MicroServiceList>();
        }
    }

    public class MicroServiceList : ServiceBean
    {
        public string groupName;
        public int groupOrder;
        public int order;
    }


}
