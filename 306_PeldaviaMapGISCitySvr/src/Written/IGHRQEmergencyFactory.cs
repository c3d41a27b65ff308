using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.SOLDANIAEmergency
{
    /// <summary>
    /// The gas emergency plug-in that the service gets from Assembly.xml (group "SOLDANIAEmergency"): the analyses and
    /// check point edits that SOLDANIAEmergencyService does on the GIS server.
    /// </summary>
    public interface IGHRQEmergencyFactory
    {
        AccidentForGasResult MutPntAnlyForGas(string strSvrName, string strInfo, string strExtPara);

        AccidentForGasResult MidPressForGHGas(string strSvrName, string strInfo, string strExtPara);

        RtnEditCheckPoint _AppendCheckPoint(string mapServerName, string layerName, string fieldName, string fieldvalue, double dx, double dy);

        RtnEditCheckPoint _EditCheckPoint(string mapServerName, string layerName, string fieldName, string fieldvalue, double dx, double dy, long nOID);
    }
}
