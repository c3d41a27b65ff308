/*
 * Implements the test operation with a fixed reply and defines Results<T>, an envelope pairing a
 * Status (code plus message) with a list of items, a page index and a total record count.
 * FlowManageOper has no members.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Script.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace DortaTo
{
    public class SystemSetREST : ISystemSetREST
    {

        public string test()
        {
            // Returns the same text on every call, with no input or state, so it only shows that
            // the service answered.
            return "success";
        }
    }

    public class Results<T>
    {

        private Status _say;
        private List<T> _getMe;
        private int _currentPageIndex;
        private int _totalRcdNum;

        public Results()
        {
            // A new envelope has a non-null status and list, so items can be added at once; the
            // setters still accept null.
            say = new Status();
            getMe = new List<T>();
            currentPageIndex = 0;
            totalRcdNum = 0;
        }

        public Status say

        {
            get { return _say; }
            set { _say = value; }
        }

        public List<T> getMe
        {
            get { return _getMe; }
            set { _getMe = value; }
        }

        public int currentPageIndex
        {
            get { return _currentPageIndex; }
            set { _currentPageIndex = value; }
        }

        public int totalRcdNum
        {
            get { return _totalRcdNum; }
            set { _totalRcdNum = value; }
        }
    }

    public class Status
    {
        private string _statusCode;
        private string _errMsg;

        public Status()
        {
            // The default status is code "0000" with an empty message until a caller assigns
            // others.
            statusCode = "0000";
            errMsg = "";
        }

        public string statusCode
        {
            get { return _statusCode; }
            set { _statusCode = value; }
        }

        public string errMsg
        {
            get { return _errMsg; }
            set { _errMsg = value; }
        }


    }

    public class FlowManageOper { }
}
