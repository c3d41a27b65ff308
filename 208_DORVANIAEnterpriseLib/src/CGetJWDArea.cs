/*
 * Bundles a GRegion, an EnumProjAngleUnit and an EnumSphereType as three independent settable
 * properties; the class does no computation itself.
 */
using System.Xml.Serialization;
using System.Security.Permissions;
using Mapgis7.WebService.BasLib;


namespace DORVANIA.EnterpriseLib
{
    public class CGetJWDArea
    {
        /// <summary>
        /// No constructor assigns these fields, so each keeps its type default until a caller sets
        /// it.
        /// </summary>
        private GRegion region;
        private EnumProjAngleUnit projAngleUnit;
        private EnumSphereType sphereType;

        public GRegion Region
        {
            set { this.region = value; }
            get { return this.region; }
        }
        public EnumProjAngleUnit ProjAngleUnit
        {
            set { this.projAngleUnit = value; }
            get { return this.projAngleUnit; }
        }
        public EnumSphereType SphereType
        {
            set { this.sphereType = value; }
            get { return this.sphereType; }
        }

    }
}
