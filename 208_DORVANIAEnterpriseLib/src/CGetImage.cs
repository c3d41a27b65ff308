/*
 * Gathers the inputs for an image request: a CLayerAccessInfo, a Rect, an integer width and
 * height, and an ImgFormat, each behind a plain get/set pair. No constructor assigns them, so each
 * keeps its type default until set.
 */
using System.Xml.Serialization;
using System.Security.Permissions;
using Mapgis7.WebService.BasLib;


namespace DORVANIA.EnterpriseLib
{
    public class CGetImage
    {
        private CLayerAccessInfo layerAccessInfo;
        private Rect disRect;
        /// <summary>
        /// Width and Height accept any int, including zero or negative, and nothing ties them to
        /// the proportions of DisRect.
        /// </summary>
        private int width;
        private int height;
        private  ImgFormat imgFormat;

        public Rect DisRect
        {
            set { this.disRect = value; }
            get { return this.disRect; }
        }
        public CLayerAccessInfo LayerAccessInfo
        {
            set { this.layerAccessInfo = value; }
            get { return this.layerAccessInfo; }
        }
        public int Width
        {
            set { this.width = value; }
            get { return this.width; }
        }
        public int Height
        {
            set { this.height = value; }
            get { return this.height; }
        }
        public ImgFormat ImgFormat
        {
            set { this.imgFormat = value; }
            get { return this.imgFormat; }
        }

    }
}
