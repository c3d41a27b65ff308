/*
 * Describes an overlay between two sets of features picked by ID in an opened map. Each side has
 * its own map window index, layer index and feature ID array, marked by the suffixes 1 and 2.
 * MapName, the result name FClsNameRtn, the radius, the two flags, OverlayType and the user's name
 * and IP are shared by both sides. Only the first set of indexes carries doc comments, but both
 * sets are plain accessors alike.
 */
using System;

using Mapgis7.WebService.BasLib;

namespace DORVANIA.EnterpriseLib
{
    public class COverlayByFID
    {
        private int mapDocIndex1;

        private int layerIndex1;

        /// <summary>
        /// Both ID arrays are kept by reference and may differ in length, be empty or be null;
        /// nothing pairs them element by element.
        /// </summary>
        private long[] featureID1;

        private int mapDocIndex2;

        private int layerIndex2;

        private long[] featureID2;

        private string fClsNameRtn;

        private double radius;

        private bool isNetData;

        private bool isReCalculate;

        /// <summary>
        /// Starts at 0 and takes any Int16; no list of valid overlay modes appears in this class.
        /// </summary>
        private Int16 overlayType;

        private string username;

        private string userIP;

        /// <summary>
        /// Has no access modifier, so it is private by C# default, like the other fields.
        /// </summary>
        COpenMap mapName;
        public COpenMap MapName
        {
            get { return mapName; }
            set { mapName = value; }
        }
        /// <summary>
        /// 地图窗口索引
        /// </summary>
        public int MapDocIndex1
        {
            get { return mapDocIndex1; }
            set { mapDocIndex1 = value; }
        }
        /// <summary>
        /// 图层索引
        /// </summary>
        public int LayerIndex1
        {
            get { return layerIndex1; }
            set { layerIndex1 = value; }
        }
        /// <summary>
        /// 要素索引
        /// </summary>
        public long[] FeatureID1
        {
            get { return featureID1; }
            set { featureID1 = value; }
        }

        public int MapDocIndex2
        {
            get { return mapDocIndex2; }
            set { mapDocIndex2 = value; }
        }

        public int LayerIndex2
        {
            get { return layerIndex2; }
            set { layerIndex2 = value; }
        }

        public long[] FeatureID2
        {
            get { return featureID2; }
            set { featureID2 = value; }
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

    }
}
