/*
 * A request whose only field is the name of an offline task.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses.OfflineTask
{
    [System.Serializable]
    public class PwOffLineTaskOper : BaseSerialOper
    {
        public string strTaskName;      //离线任务名称
    }
}
