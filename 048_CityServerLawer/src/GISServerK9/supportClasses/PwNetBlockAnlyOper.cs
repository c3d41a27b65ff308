/*
 * Serializable operation object that adds only a net name to what BaseSerialOper holds.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses
{
    using System;

    [Serializable]
    public class PwNetBlockAnlyOper : BaseSerialOper
    {
        public string strNetName;	//渠网名称
    };
}
