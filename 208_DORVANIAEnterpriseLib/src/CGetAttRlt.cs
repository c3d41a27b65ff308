/*
 * Pairs a CAttDataSet with an int array in a mutable holder; both properties store and return the
 * same references without copying or checks, and both stay null until assigned.
 */
using System.Xml.Serialization;
using System.Security.Permissions;
using Mapgis7.WebService.BasLib;


namespace DORVANIA.EnterpriseLib
{
    public class CGetAttRlt
    {
        private CAttDataSet attDS;
        private int[] count;

        public int[] Count
        {
            set { this.count = value; }
            get { return this.count; }
        }

        public CAttDataSet AttDS
        {
            set { this.attDS = value; }
            get { return this.attDS; }
        }

    }
}
