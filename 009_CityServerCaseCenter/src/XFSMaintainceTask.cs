/*
 * Extends MaintainceTask with its own fsl field, set to zero when constructed.
 */
namespace CityServer.CaseCenter
{
    //消防设施运维专用实体类
    public class XFSMaintainceTask : MaintainceTask
    {
        public float fsl;
        private XFSMaintainceTask()
        {

            fsl = 0.00F;
        }
    }
}
