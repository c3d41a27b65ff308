/*
 * Carries one person record of nine values: ID, login name, phone number, phone ID, name,
 * description, an integer existence flag, department and online state. The values are filled
 * either all at once through the nine-argument constructor or one by one through the properties.
 * Every property reads or writes its backing field directly, with no validation or conversion. The
 * Serializable attribute lets runtime serialization copy these private fields when an instance is
 * passed or stored.
 */
using System;

namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    ///<summary>
    ///巡检员结构类。
    ///</summary>
    [Serializable]
    public class PatrolMenMod
    {
        /// <summary>
        /// With the empty constructor, the integer fields start at 0, the online flag starts false,
        /// and the string fields stay null until they are assigned.
        /// </summary>
        private int nPTMen_ID = 0;
        private string strPTMen_Logname;
        private string strPTMen_PhoneNum;
        private int nPTMen_PhoneID = 0;
        private string strPTMen_Name;
        private string strPTMen_Detail;
        private int nPTMen_Exist = 0;
        private string strPTMen_Dept;
        private bool bIsOnline = false;

        /// <summary>
        /// 缺省构造函数
        /// </summary>
        public PatrolMenMod()
            : base()
        { }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PatrolMenMod(int nId, string strPTMenLogname, string strPhoneNum, int nPTMen_PhoneID, string strName, string strDetail, int nExist,
            string strDept,bool bIsOnline)
        {
            nPTMen_ID=nId;
            strPTMen_Logname=strPTMenLogname;
            strPTMen_PhoneNum = strPhoneNum;
            strPTMen_Name= strName;
            strPTMen_Detail=strDetail;
            nPTMen_Exist=nExist;
            strPTMen_Dept=strDept;
            // The parameters for phone ID and online state have the same names as their fields, so
            // the "this." qualifier is required. Without it, each line would assign the parameter
            // to itself and the field would keep its default of 0 or false.
            this.nPTMen_PhoneID = nPTMen_PhoneID;
            this.bIsOnline = bIsOnline;
        }
        ///<summary>
        ///巡检员ID
        ///</su
        public int PTMen_ID
        {
            get { return nPTMen_ID; }
            set { nPTMen_ID = value; }
        }

        ///<summary>
        ///巡检员登录名称
        ///</su
        public string StrPTMen_Logname
        {
            get { return strPTMen_Logname; }
            set { strPTMen_Logname = value; }
        }

        ///<summary>
        ///巡检员手机号
        ///</su
        public string PTMen_PhoneNum
        {
            get { return strPTMen_PhoneNum; }
            set { strPTMen_PhoneNum = value; }
        }

        ///<summary>
        ///手机号ID
        ///</su
        public int PTMen_PhoneNumID
        {
            get { return nPTMen_PhoneID; }
            set { nPTMen_PhoneID = value; }
        }

        ///<summary>
        ///巡检员姓名
        ///</su
        public string PTMen_Name
        {
            get { return strPTMen_Name; }
            set { strPTMen_Name = value; }
        }

        ///<summary>
        ///巡检员描述
        ///</su
        public string PTMen_Detail
        {
            get { return strPTMen_Detail; }
            set { strPTMen_Detail = value; }
        }

        ///<summary>
        ///是否存在
        ///</su
        public int PTMen_Exist
        {
            // Exposed as an int rather than a bool, so any integer passes through unchanged.
            // Callers decide which values count as present.
            get { return nPTMen_Exist; }
            set { nPTMen_Exist = value; }
        }

        ///<summary>
        ///所属部门
        ///</su
        public string PTMen_Dept
        {
            get { return strPTMen_Dept; }
            set { strPTMen_Dept = value; }
        }

        /// <summary>
        /// 是否在线
        /// </summary>
        public bool IsOnline
        {
            get { return bIsOnline; }
            set { bIsOnline = value; }
        }
    }
}
