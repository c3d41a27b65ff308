/*
 * Describes clipping that involves two layers. One is named through GdbInfo, LayerName and
 * XClsType, the other through GdbInfoClip and ClipLayerName. The result name, a radius, two flags,
 * ClipFlg and the user's name and IP complete the request, and every value is stored and returned
 * as given.
 */
using System;
using Mapgis7.WebService;
using Mapgis7.WebService.BasLib;
namespace DORVANIA.EnterpriseLib
{
    public class CClipByLayer
    {
        private CGdbInfo gdbInfo;

        private string layerName;

        private XClsType xClsType;

        //被裁剪数据资料库
        private CGdbInfo gdbInfoClip;

        private string clipLayerName;

        private string fClsNameRtn;

        /// <summary>
        /// Starts at 0; nothing here rejects negative values.
        /// </summary>
        private double radius;

        private bool isNetData;

        private bool isReCalculate;
        
        /// <summary>
        /// Starts at 0 and takes any Int16; no check limits it to particular modes.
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

        public CGdbInfo GdbInfoClip
        {
            get { return gdbInfoClip; }
            set { gdbInfoClip = value; }
        }

        public string ClipLayerName
        {
            get { return clipLayerName; }
            set { clipLayerName = value; }
        }
        public string FClsNameRtn
        {
            get { return fClsNameRtn; }
            set { fClsNameRtn = value; }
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
