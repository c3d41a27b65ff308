/*
 * Wraps one page of typed results with a Status, the items of type T, the current page index and
 * the total record count. A new instance starts with a default Status, an empty list and both
 * counters at zero, so callers can fill in only the parts they need.
 */
using System.Collections.Generic;
namespace CityServer.Sydaza.CaseManage
{
    public class Results<T>
    {
        /// <summary>
        /// Default Status from its own constructor, with statusCode "0000" and an empty errMsg.
        /// </summary>
        private Status _say;
        private List<T> _getMe;
        private int _currentPageIndex;
        /// <summary>
        /// Total number of records across all pages, which can exceed getMe.Count when only one
        /// page is loaded.
        /// </summary>
        private int _totalRcdNum;

        public Results()
        {
            this._say = new Status();
            this._getMe = new List<T>();
            this._currentPageIndex = 0;
            this._totalRcdNum = 0;
        }

        public Status say
        {
            get
            {
                return this._say;
            }
            set
            {
                this._say = value;
            }
        }

        public List<T> getMe
        {
            get
            {
                return this._getMe;
            }
            set
            {
                this._getMe = value;
            }
        }

        public int currentPageIndex
        {
            get
            {
                return this._currentPageIndex;
            }
            set
            {
                this._currentPageIndex = value;
            }
        }

        public int totalRcdNum
        {
            get
            {
                return this._totalRcdNum;
            }
            set
            {
                this._totalRcdNum = value;
            }
        }
    }
}
