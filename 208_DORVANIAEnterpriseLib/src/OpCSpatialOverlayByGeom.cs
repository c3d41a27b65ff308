/*
 * Serializes an overlay request as the overlay type followed by two complete feature geometries.
 * Each geometry goes through OpCFeatureGeometry.ClassToXML with the same fieldValues, loop and
 * index, so the second geometry's values and loop slots come right after the first's.
 */
namespace DORVANIA.EnterpriseLib
{
    /// <summary>
    /// OpCSpatialOverlayByGeom。
    /// </summary>
    public class OpCSpatialOverlayByGeom : IXMLSerializable
    {
        private int overlaytype;
        public int OverlayType
        {
            get { return overlaytype; }
            set { overlaytype = value; }
        }

        /// <summary>
        /// Both geometries start as new empty objects. An unset geometry therefore still serializes
        /// as three zero counts and three zero loop slots.
        /// </summary>
        private OpCFeatureGeometry fObj1 = new OpCFeatureGeometry();
        public OpCFeatureGeometry FeatureGeometry1
        {
            get { return fObj1; }
            set { fObj1 = value; }
        }

        private OpCFeatureGeometry fObj2 = new OpCFeatureGeometry();
        public OpCFeatureGeometry FeatureGeometry2
        {
            get { return fObj2; }
            set { fObj2 = value; }
        }


        #region IXMLSerializable 成员

        public void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
            fieldValues.Add(overlaytype);
            fObj1.ClassToXML(ref fieldValues, ref loop, ref index);
            fObj2.ClassToXML(ref fieldValues, ref loop, ref index);
        }

        public void XMLToClass(System.Collections.IEnumerator myEnumerator)
        {

        }


        #endregion
    }
}
