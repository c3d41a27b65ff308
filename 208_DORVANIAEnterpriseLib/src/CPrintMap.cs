/*
 * Collects the settings for a print call: a CLayerAccessInfo, a file name, a double resolution, a
 * ColorMode, three Rect values and a Boolean, each behind its own get/set property. The class
 * keeps them side by side and applies no relation between the map, layer and page rectangles, so a
 * caller must keep them consistent itself.
 */
using System;
using System.Xml.Serialization;
using System.Security.Permissions;
using Mapgis7.WebService.BasLib;


namespace DORVANIA.EnterpriseLib
{
    public class CPrintMap
    {
        private CLayerAccessInfo layerAccessInfo;
        /// <summary>
        /// strFileName is null until set, and the setter applies no path or format check.
        /// </summary>
        private string strFileName;
        /// <summary>
        /// Resolution is stored as given, so zero or negative values pass through unchanged.
        /// </summary>
        private double resolution;
        private ColorMode colorMode;
        private Rect mapRect;
        private Rect layerRect;
        private Rect pageRect;
        /// <summary>
        /// sOrig is false unless a caller sets SOrig.
        /// </summary>
        private Boolean sOrig;


        public CLayerAccessInfo LayerAccessInfo
        {
            set { this.layerAccessInfo = value; }
            get { return this.layerAccessInfo; }
        }
        public string StrFileName
        {
            set { this.strFileName = value; }
            get { return this.strFileName; }
        }
        public double Resolution
        {
            set { this.resolution = value; }
            get { return this.resolution; }
        }
        public ColorMode ColorMode
        {
            set { this.colorMode = value; }
            get { return this.colorMode; }
        }
        public Rect MapRect
        {
            set { this.mapRect = value; }
            get { return this.mapRect; }
        }
        public Rect LayerRect
        {
            set { this.layerRect = value; }
            get { return this.layerRect; }
        }
        public Rect PageRect
        {
            set { this.pageRect = value; }
            get { return this.pageRect; }
        }
        public Boolean SOrig
        {
            set { this.sOrig = value; }
            get { return this.sOrig; }
        }

    }
}
