/*
 * Parameters for clipping a layer with a circle: the source CGdbInfo, layer name and XClsType, the
 * result name FClsNameRtn, the Circle and a separate radius, two flags, a clip mode in ClipFlg,
 * and the user's name and IP. All members are plain get/set pairs with no validation and no
 * defaults beyond the language's own.
 */
using System;
using Mapgis7.WebService;
using Mapgis7.WebService.BasLib;
namespace DORVANIA.EnterpriseLib
{
    public class CClipByCircle
    {
        private CGdbInfo gdbInfo;

        private string layerName;

        private XClsType xClsType;

        private string fClsNameRtn;
        
        //圆
        private Circle circle;

        /// <summary>
        /// Held apart from the Circle object; nothing here relates the two values to each other.
        /// </summary>
        private double radius;

        private bool isNetData;

        private bool isReCalculate;
        
        /// <summary>
        /// A 16-bit field that starts at 0. The same field in CClipByPolygon documents 0 and 1 as
        /// its modes, and no value range is enforced here.
        /// </summary>
        private Int16 clipFlg;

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
        public Circle Circle
        {
            get { return circle; }
            set { circle = value; }
        }
        public double Radius
        {
            get { return radius; }
            set { radius = value; }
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

        public Int16 ClipFlg
        {
            get { return clipFlg; }
            set { clipFlg = value; }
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
