/*
 * Holds one system type string, which the constructor sets to empty rather than null.
 */
namespace MapgisCity_WorkFlow.Code.Entity
{
    public class SystemParams
    {
        public SystemParams()
        {
            this.systemType = "";
        }

        public string systemType { get; set; }
    }
}
