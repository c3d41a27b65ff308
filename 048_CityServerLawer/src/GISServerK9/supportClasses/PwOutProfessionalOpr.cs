/*
 * PwOutProfessionalOpr holds a type, a count and a list of PwProLayerOpr entries, each giving one
 * layer's geometry type, name, record count and info text.
 */
namespace CityServer.Lawer.GISServerK9.supportClasses
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class PwOutProfessionalOpr : BaseSerialOper
    {
        public short nType;
        public long count;
        /// <summary>
        /// Starts as an empty list, so entries can be added right after construction.
        /// </summary>
        public List<PwProLayerOpr> dataLst = new List<PwProLayerOpr>();
    }

    [Serializable]
    public class PwProLayerOpr : BaseSerialOper
    {
        public short nGeomType;
        public string strLayerName;
        public long rcdNum;
        public string strInfo;
    }
}
