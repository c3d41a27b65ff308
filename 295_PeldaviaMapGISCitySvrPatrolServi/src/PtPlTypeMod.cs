/*
 * Holds one type record with an ID, a name and a Ppt_HasFdBkField value, as mutable [Serializable]
 * properties over private fields.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    [Serializable]
    public class PtPlTypeMod
    {
        public PtPlTypeMod()
        {
        }

        public PtPlTypeMod(int nID, String strName, int nHasFdBkFd)
        {
            nPpt_ID = nID;
            strPpt_Name = strName;
            nPpt_HasFdBkField = nHasFdBkFd;
        }

        private int nPpt_ID;
        private String strPpt_Name;
        private int nPpt_HasFdBkField;

        public int Ppt_ID
        {
            get { return nPpt_ID; }
            set { nPpt_ID = value; }
        }

        public String Ppt_Name
        {
            get { return strPpt_Name; }
            set { strPpt_Name = value; }
        }

        public int Ppt_HasFdBkField
        {
            // Ppt_HasFdBkField is an int rather than a bool, so any number is stored; nothing here
            // limits it to 0 or 1.
            get { return nPpt_HasFdBkField; }
            set { nPpt_HasFdBkField = value; }
        }
    }
}
