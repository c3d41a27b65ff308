namespace CityServer.SCADAServer.supportClasses
{
    /// <summary>
    /// One alert condition of an alert plan (AlertProject.AlertInfoList): the level it raises and the
    /// value it is judged against, as SCADAAlertInfo carries them (alertState, alertReferValue).
    /// </summary>
    public class ProAlertInfo
    {
        public int ID { get; set; }
        public string alertState { get; set; }
        public string alertReferValue { get; set; }
    }
}
