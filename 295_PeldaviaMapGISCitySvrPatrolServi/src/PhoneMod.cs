/*
 * Holds one phone record with an ID, a number, a Phone_Used value, a maker, a model and a remark,
 * as mutable properties over private fields. It is marked [Serializable] so formatters that
 * require that attribute accept it.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    [Serializable]
    public class PhoneMod
    {
        public PhoneMod()
        {
        }

        /// <summary>
        /// Copies all six arguments into the fields with no checks; the parameterless constructor
        /// leaves ints at 0 and strings null.
        /// </summary>
        public PhoneMod(int nId, String strPhNum, int nUsed, String strFactory, String strModel, String strRemark)
        {
            nPhone_Id = nId;
            strPhone_Number = strPhNum;
            nPhone_Used = nUsed;
            strPhone_Factory = strFactory;
            strPhone_Model = strModel;
            strPhone_Remark = strRemark;
        }

        private int nPhone_Id;
        private String strPhone_Number;
        private int nPhone_Used;
        private String strPhone_Factory;
        private String strPhone_Model;
        private String strPhone_Remark;

        public int Phone_Id
        {
            get { return nPhone_Id; }
            set { nPhone_Id = value; }
        }

        public String Phone_Number
        {
            // The number is a string, so text such as 0101 keeps its leading zero, which an int
            // would drop to give 101.
            get { return strPhone_Number; }
            set { strPhone_Number = value; }
        }

        public int Phone_Used
        {
            // Phone_Used is an int with no range check, so any value is stored.
            get { return nPhone_Used; }
            set { nPhone_Used = value; }
        }

        public String Phone_Factory
        {
            get { return strPhone_Factory; }
            set { strPhone_Factory = value; }
        }

        public String Phone_Model
        {
            get { return strPhone_Model; }
            set { strPhone_Model = value; }
        }

        public String Phone_Remark
        {
            get { return strPhone_Remark; }
            set { strPhone_Remark = value; }
        }

    }
}
