/*
 * Holds an SFGeomSet array beside an int array in two independent properties; nothing ties their
 * lengths together, and both stay null until assigned.
 */
using System.Xml.Serialization;
using System.Security.Permissions;
using Mapgis7.WebService.BasLib;


namespace DORVANIA.EnterpriseLib
{
    public class CGetGeomSet
    {
        private SFGeomSet[] sfGeomSet;
        private int[] count;

        public int[] Count
        {
            set { this.count = value; }
            get { return this.count; }
        }
        public SFGeomSet[] SfGeomSet
        {
            set { this.sfGeomSet = value; }
            get { return this.sfGeomSet; }
        }

    }
}
