/*
 * Describes overlaying two stored layers. The first is given by GdbInfo, LayerName and XClsType,
 * and the second by GdbInfoOverlay and OverlayLayerName, with no XClsType of its own. The result
 * name FClsNameRtn, a radius, two flags, OverlayType, and the user's name and IP complete the
 * request.
 */
using System;
using Mapgis7.WebService;
using Mapgis7.WebService.BasLib;
namespace DORVANIA.EnterpriseLib
{
    public class COverlayByLayer
    {
        private CGdbInfo gdbInfo;

        private string layerName;

        private XClsType xClsType;

        private string fClsNameRtn;

        /// <summary>
        /// Independent of gdbInfo: the two may be different objects or the same one, and either may
        /// be null.
        /// </summary>
        private CGdbInfo gdbInfoOverlay;

        private string overlayLayerName;

        private double radius;

        /// <summary>
        /// Both flags start as false, so an instance that sets neither requests neither option.
        /// </summary>
        private bool isNetData;

        private bool isReCalculate;

        /// <summary>
        /// Starts at 0 and takes any Int16 without a range check.
        /// </summary>
        private Int16 overlayType;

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

        public CGdbInfo GdbInfoOverlay
        {
            get { return gdbInfoOverlay; }
            set { gdbInfoOverlay = value; }
        }

        public string OverlayLayerName
        {
            get { return overlayLayerName; }
            set { overlayLayerName = value; }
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
        
        
        public Int16 OverlayType
        {
            get { return overlayType; }
            set { overlayType = value; }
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
