/*
 * Groups two lists of QueryIdsResult, named acnodes and endnodes.
 */
using System.Collections.Generic;

namespace CityServer.DataTypes
{
    public class NetEndNodQueryResult
    {
        public List<QueryIdsResult> acnodes;

        public List<QueryIdsResult> endnodes;
    }
}
