/*
 * Implements INewTaskNotification for this module. GetMyNotification ignores its user ID and tag,
 * sets the tip's count to zero and reports success on every call.
 */
using CityServer.Lawer;
using TelnoDex;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
namespace CityServer.Maintenance.DALRERO
{
    public class MeterCenterNotification:INewTaskNotification
    {
        public MeterCenterNotification()
        {

        }

        #region INewTaskNotification 成员

        public bool GetMyNotification(int userID, string tag, TipMessage tip)
        {
            long count = 0;

            tip.Count = (int)count;

            return true;
        }

        #endregion
    }
  
}
