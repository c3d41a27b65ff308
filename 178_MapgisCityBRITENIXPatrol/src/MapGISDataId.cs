/*
 * Identifies a GIS feature by layer name plus code, with value equality so equal pairs act as one
 * key in dictionaries and sets.
 */
using System.Data.SqlClient;

namespace MapgisCity_BRITENIX_Patrol
{
    public class MapGISDataId
    {
        public override bool Equals(object id)
        {
            if(id==null)
            {
                return false;
            }
            MapGISDataId objId=id as MapGISDataId;
            if(objId==null)
            {
                return false;
            }
            return strLayer==objId.strLayer&&strCode==objId.strCode;
        }
        public override int GetHashCode()
        {
            // XOR of both hashes, consistent with Equals using both fields.
            return strLayer.GetHashCode()^strCode.GetHashCode();
        }
        public string strLayer="";
        public string strCode="";
    }
}
