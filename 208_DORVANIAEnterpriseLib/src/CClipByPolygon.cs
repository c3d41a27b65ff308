/*
 * Parameters for clipping a layer with a single GRegion: the source CGdbInfo, layer name and
 * XClsType, the result name FClsNameRtn, the region, a radius, two flags, the clip mode, and the
 * user's name and IP. It matches CClipByCircle field for field, except that the region takes the
 * place of the Circle.
 */
using System;
using Mapgis7.WebService;
using Mapgis7.WebService.BasLib;
namespace DORVANIA.EnterpriseLib
{
    public class CClipByPolygon
    {
        private CGdbInfo gdbInfo;

        private string layerName;

        private XClsType xClsType;

        private string fClsNameRtn;
        
        /// <summary>
        /// One region rather than an array, unlike the buffer inputs; null is accepted.
        /// </summary>
        private GRegion region;

        private double radius;

        private bool isNetData;

        private bool isReCalculate;
        
        /// <summary>
        /// The field starts at 0, so an instance whose ClipFlg is never set carries the mode listed
        /// as 0. Values other than 0 and 1 are stored without complaint.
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

        //裁剪面
        public GRegion Region
        {
            get { return region; }
            set { region = value; }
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
         //裁剪方式
        //0 范围内部要素
        //1 范围外部要素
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
