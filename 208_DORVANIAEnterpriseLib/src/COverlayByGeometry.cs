/*
 * Holds two SFeatureGeometry values to overlay with each other, plus the result name FClsNameRtn,
 * a radius, two flags, OverlayType, and the user's name and IP. Unlike the other overlay inputs,
 * it references no CGdbInfo or map.
 */
using System;
using Mapgis7.WebService;
using Mapgis7.WebService.BasLib;
namespace DORVANIA.EnterpriseLib
{
    public class COverlayByGeometry
    {
        /// <summary>
        /// Both geometries start null, because the empty constructor sets nothing; nothing here
        /// requires them to be set or to be of matching kind, and the radius, flags and OverlayType
        /// likewise keep their defaults until assigned.
        /// </summary>
        private SFeatureGeometry sFeatureGeometry1;

        private SFeatureGeometry sFeatureGeometry2;

        private string fClsNameRtn;

        private double radius;

        private bool isNetData;

        private bool isReCalculate;

        /// <summary>
        /// Starts at 0; any Int16 is stored unchanged.
        /// </summary>
        private Int16 overlayType;

        private string username;

        private string userIP;

        public SFeatureGeometry SFeatureGeometry1
        {
            get { return sFeatureGeometry1; }
            set { sFeatureGeometry1 = value; }
        }
        public SFeatureGeometry SFeatureGeometry2
        {
            get { return sFeatureGeometry2; }
            set { sFeatureGeometry2 = value; }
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
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public COverlayByGeometry()
        {

        }
    }
}
