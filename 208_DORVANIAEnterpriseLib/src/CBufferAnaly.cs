/*
 * Holds the parameters of a buffer analysis on a named layer: the source CGdbInfo, layer name and
 * XClsType, the result name FClsNameRtn, the radius, two flags, and the user's name and IP. Every
 * property is a plain get/set over its field, so callers must fill each value themselves.
 */
using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    public class CBufferAnaly
    {
        private CGdbInfo gdbInfo;

        private string layerName;

        private XClsType xClsType;

        private string fClsNameRtn;
       
        /// <summary>
        /// Starts at 0 and accepts any double, including negative values; nothing here enforces a
        /// positive radius.
        /// </summary>
        private double bufferRadius;

        /// <summary>
        /// This flag and isReCalculate start as false, so an instance that never sets them requests
        /// neither option.
        /// </summary>
        private bool isNetData;

        private bool isReCalculate;

        private string username;

        private string userIP;

        public CGdbInfo GdbInfo
        {
            get { return gdbInfo; }
            set { gdbInfo = value; }
        }
        public string LayerName
        {
            get { return layerName; }
            set { layerName = value; }
        }
        public XClsType XClsType
        {
            get { return xClsType; }
            set { xClsType = value; }
        }
        public string FClsNameRtn
        {
            get { return fClsNameRtn; }
            set { fClsNameRtn = value; }
        }
        public double BufferRadius
        {
            get { return bufferRadius; }
            set { bufferRadius = value; }
        }
        public bool IsNetData
        {
            get { return isNetData; }
            set { isNetData = value; }
        }

        public bool IsReCalculate
        {
            get { return isReCalculate; }
            set { isReCalculate = value; }
        }

        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        public string UserIP
        {
            get { return userIP; }
            set { userIP = value; }
        }
    }
}
