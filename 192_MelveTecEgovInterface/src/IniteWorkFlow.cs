/*
 * Exposes one static call that loads the WorkFlowCensorate add-ins through its Initializtion
 * class.
 */
using MelveTec.WorkFlowCensorate;
namespace MelveTec.EgovInterface
{
    public  class IniteWorkFlow
    {

       public  static void Inite()
       {
           MelveTec.WorkFlowCensorate.Initializtion.LoadAddins();
       }
    }
}
