/*
 * Response envelope for the REST calls: a Status plus a list of items, with a page index and a
 * total record count that only the paged box queries fill in.
 */
using System.Collections.Generic;
using MapGisCity_PRINOTO_PipeLineManager.Code;

namespace MapGisCity_PRINOTO_PipeLineManager.Code
{
    public class Results<T>
    {
        private Status _statusType;
        private List<T> _result;
        private int _currentPageIndex;
        private int _totalRcdNum;

        /// <summary>
        /// Starts with a default Status and an empty list, so callers can Add to getMe and set the
        /// say fields without null checks; both page values start at 0.
        /// </summary>
        public Results()
        {
            _statusType = new Status();
            _result = new List<T>();
            _currentPageIndex = 0;
            _totalRcdNum = 0;
        }

        public Status say
        {
            get
            {
                return _statusType;
            }
            set
            {
                _statusType = value;
            }
        }

        /// <summary>
        /// The setter replaces the whole list, which is how the box queries swap in the data
        /// layer's result for the constructor's empty list.
        /// </summary>
        public List<T> getMe
        {
            get
            {
                return _result;
            }
            set
            {
                _result = value;
            }
        }

        public int currentPageIndex
        {
            get
            {
                return _currentPageIndex;
            }
            set
            {
                _currentPageIndex = value;
            }
        }

        /// <summary>
        /// Stays 0 unless a box query assigns it.
        /// </summary>
        public int totalRcdNum
        {
            get
            {
                return _totalRcdNum;
            }
            set
            {
                _totalRcdNum = value;
            }
        }
    }
}
