/*
 * Holds one record that pairs an integer ID with a location string. The two-argument constructor
 * fills both fields in one step. The empty constructor leaves the ID at 0 and the location null
 * until the properties are set.
 */
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model
{
    public class CurLocationMod
    {
        /// <summary>
        /// 空构造
        /// </summary>
        public CurLocationMod()
            : base()
        { }

        /// <summary>
        /// 构造方法
        /// </summary>
        public CurLocationMod(int nID, string strCur)
        {
            nPCC_PTManID = nID;
            strCur_Location = strCur;
        }

        /// <summary>
        /// 巡检工ID
        /// </summary>
        private int nPCC_PTManID;

        ///<summary>
        ///巡检工ID
        ///</su
        public int PccPTManID
        {
            get { return nPCC_PTManID; }
            set { nPCC_PTManID = value; }
        }
        /// <summary>
        /// 当前位置
        /// </summary>
        private string strCur_Location;
        ///<summary>
        ///当前位置
        ///</su
        public string CurLocate
        {
            // The stored string is returned exactly as given, with no null or format check, so any
            // caller that parses the location must handle null or malformed text.
            get { return strCur_Location; }
            set { strCur_Location = value; }
        }
    }
}
