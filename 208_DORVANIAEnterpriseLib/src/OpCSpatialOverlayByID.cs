/*
 * Serializes an overlay request that names features by ID. It sends the map, the overlay type, the
 * two layer indexes and the two list lengths, then both ID lists back to back, with one combined
 * loop slot.
 */
namespace DORVANIA.EnterpriseLib
{
    public class OpCSpatialOverlayByID : IXMLSerializable
    {

        private long mapID;
        public long MapID
        {
            // MapID has only a setter, and its value is the first one ClassToXML sends.
            set { mapID = value; }
        }

        private short overlayType;
        public short OverLayerType
        {
            get { return overlayType; }
            set { overlayType = value; }
        }

        private long layerIndex1;
        public long LayerIndex1
        {
            get { return layerIndex1; }
            set { layerIndex1 = value; }
        }

        private long layerIndex2;
        public long LayerIndex2
        {
            get { return layerIndex2; }
            set { layerIndex2 = value; }
        }

        private int iNumOfLst1;
        public int NumofList1
        {
            get { return iNumOfLst1; }
            set { iNumOfLst1 = value; }
        }

        private int iNumOfLst2;
        public int NumofList2
        {
            get { return iNumOfLst2; }
            set { iNumOfLst2 = value; }
        }


        private long[] pFeatureIDLst1;
        public long[] FIDList1
        {
            get { return pFeatureIDLst1; }
            set { pFeatureIDLst1 = value; }
        }

        private long[] pFeatureIDLst2;
        public long[] FIDList2
        {
            get { return pFeatureIDLst2; }
            set { pFeatureIDLst2 = value; }
        }

        private string feaRltName;
        public string FeatureRltName
        {
            get { return feaRltName; }
            set { feaRltName = value; }
        }

        #region IXMLSerializable 成员

        public void ClassToXML(ref System.Collections.ArrayList fieldValues, ref ushort[] loop, ref ushort index)
        {
            fieldValues.Add(mapID);
            fieldValues.Add(overlayType);
            fieldValues.Add(layerIndex1);
            fieldValues.Add(layerIndex2);
            // Both counts go out before any ID, which lets the receiver split the combined run.
            // The first NumofList1 IDs belong to the first layer and the rest to the second.
            fieldValues.Add(iNumOfLst1);
            fieldValues.Add(iNumOfLst2);
            int i = 0;
            // IDs are read from the arrays by count, so FIDList1 and FIDList2 need at least
            // NumofList1 and NumofList2 entries.
            for (i = 0; i < iNumOfLst1; i++)
            {
                fieldValues.Add(pFeatureIDLst1[i]);
            }
            for (i = 0; i < iNumOfLst2; i++)
            {
                fieldValues.Add(pFeatureIDLst2[i]);
            }
            // A single loop slot holds the sum of both counts cast to ushort; for example, lists
            // of 3 and 4 IDs record 7. The sum must stay within 0..65535.
            loop[index++] = (ushort)(iNumOfLst1 + iNumOfLst2);
        }

        public void XMLToClass(System.Collections.IEnumerator myEnumerator)
        {

        }


        #endregion
    }
}
