/*
 * Declares an empty data contract with no members, so it serializes no fields.
 */
using System.Runtime.Serialization;

namespace RalveNia.DAL.CALDEMEX.Model
{
    [DataContract]
    public class ProjectAuditInfo
    {
    }
}
