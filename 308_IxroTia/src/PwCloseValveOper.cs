/*
 * Request object sent through GisSeverClient.SendRequest, adding one string argument to
 * BaseSerialOper.
 */
using System;
using Peldavia.MapgisK9.GisSever.Client.SerialDefine;

namespace IxroTia
{
    [Serializable]
    public class PwCloseValveOper : BaseSerialOper
    {
        public string strMeterNo;
    }
}
